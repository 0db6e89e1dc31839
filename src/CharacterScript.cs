using UnityEngine;
using System.Collections;

/// <summary>
/// The tomato a player steers: stays alive while it stands in a light, catches the produce that
/// touches it and shows its player's name above itself.
/// </summary>
public class CharacterScript : MonoBehaviour
{
	public bool PullMode = true;
	public float PullPower = 2000f;
	
	[HideInInspector]
	public Transform Trans;
	[HideInInspector]
	public bool Lost;
	[HideInInspector]
	public GeneralNetClient Owner;
	
	protected Vector3 spawnPos;
	protected ArrayList lights = new ArrayList();
	protected DisplayTextScript displayText;
	protected float textTimer;
	
	void Awake()
	{
		Trans = transform;
		displayText = (DisplayTextScript)Trans.GetComponentInChildren(typeof(DisplayTextScript));
		displayText.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Characters register from here, after SceneManagerScript.Start has made its lists.
	/// </summary>
	public void Initialise()
	{
		spawnPos = Trans.position;
		SceneManagerScript.INSTANCE.RegisterCharacter(this);
	}
	
	void Update()
	{
		if (textTimer > 0)
		{
			textTimer -= Time.deltaTime;
			if (textTimer <= 0)
				displayText.gameObject.SetActive(false);
		}
		
		// Only this device's tomato is judged here, every frame it stands in no light, so that the
		// death reaches a host whose round starts later; the other peer reports its own death.
		if (SceneManagerScript.INSTANCE.State == SceneManagerScript.SceneStateE.Play && lights.Count == 0 && IsLocal())
			SceneManagerScript.INSTANCE.TomatoLost(this);
	}
	
	public bool IsLocal()
	{
		return GeneralNetworkManagerScript.INSTANCE.PeerType == NetworkPeerType.Disconnected || Owner.UID == GeneralNetworkManagerScript.INSTANCE.LocalUID;
	}
	
	public void RegisterLight(LightAreaScript lightArea)
	{
		if (!lights.Contains(lightArea))
			lights.Add(lightArea);
	}
	
	public void UnregisterLight(LightAreaScript lightArea)
	{
		lights.Remove(lightArea);
	}
	
	public void Lose()
	{
		Lost = true;
		EffectsManagerScript.INSTANCE.SpawnParticle(0, Trans.position);
		SoundManagerScript.INSTANCE.PlaySound(SoundManagerScript.Sound.TomatoSplash1);
	}
	
	public void RestartGame()
	{
		Trans.position = spawnPos;
		Lost = false;
		lights.Clear();
	}
	
	void OnCollisionEnter(Collision col)
	{
		TObjectScript tObject = (TObjectScript)col.collider.GetComponent(typeof(TObjectScript));
		if (tObject == null || tObject.State != TObjectScript.ObjectStatesE.Active)
			return;
		tObject.Die(false);
		if (tObject.Type == TObjectScript.TObjectTypeE.Tomato)
			SceneManagerScript.INSTANCE.GetScore(this, 1);
	}
	
	public void ShowText(string text, float seconds)
	{
		displayText.gameObject.SetActive(true);
		displayText.SetText(text);
		textTimer = seconds;
	}
	
	/// <summary>
	/// x and y of the value are the world x and z, z is the scale, as PlayerControllerScript sends them.
	/// </summary>
	public void OnNetSync(Vector3 value)
	{
		Trans.position = new Vector3(value.x, Trans.position.y, value.y);
		Trans.localScale = new Vector3(value.z, value.z, value.z);
	}
}
