/*
 * Moves a spotlit area across the play field and tells characters when they enter or leave it.
 * Each Update in the Play state moves the area along dir. The area bounces off the edges of the
 * scene manager's GameArea, and in offline play each bounce adds a random deviation. Separately,
 * MoveLight and ReturnLight blend the spotlight's pose and cone angle towards a target over a
 * given time, and ForwardMove adds a sway. GameRestart resets the area; on a server it also picks
 * a new direction and sends it to the other peers, using the index obtained from RegisterLight.
 */
using UnityEngine;
using System.Collections;

public class LightAreaScript : MonoBehaviour {
	
	protected const float _randomDirAddPerBounce = 0.5F;
	
	public Vector2 Size;
	
	
	public Light SpotLight;
	public Texture2D[] cookies;
	
	[HideInInspector]
	public Transform Trans;
	[HideInInspector]
	public Rigidbody Rigid;
	
	protected Vector3 startPos;
	protected Vector2 startSize;
	protected Collider col;
	
	protected Rect limitArea;
	protected float initSpotAngle;
	protected Transform lightInitPosTrans;
	protected Transform lightTrans;
	
	protected Transform startTrans;
	protected Transform returnStartTrans;
	protected float startAngle;
	protected Transform endTrans;
	protected float endAngle;
	protected float endTime;
	protected bool moveLight;
	protected bool moveForward;
	
	protected float curTimer;
	
	protected float spd = 3.0F;
	public Vector2 dir = Vector2.zero;
	protected Vector2 offset = Vector2.zero;
	protected int index = -1;
	
	// Use this for initialization
	void Awake () {
		Trans = this.transform;
		Rigid = this.rigidbody;
		startPos = Trans.position;
		
		Size.x = Trans.localScale.x;
		Size.y = Trans.localScale.z;
		startSize = new Vector2(Size.x, Size.y);
		
		col = this.collider;
		
		SpotLight = (Light)Trans.GetComponentInChildren(typeof(Light));
		initSpotAngle = SpotLight.spotAngle;
		lightTrans = SpotLight.transform;
		// The light's parent serves as its resting pose. MoveLight starts from it, and ReturnLight
		// goes back to it.
		lightInitPosTrans = lightTrans.parent;
		
		dir = new Vector2(1F,0F);
	}
	void Start()
	{
		// The index identifies this light in SyncLight messages.
		index = SceneManagerScript.INSTANCE.RegisterLight(this);
		limitArea = SceneManagerScript.INSTANCE.GameArea;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Sways the light about endTrans, by ±15° yaw and ±5° pitch over time. This needs endTrans
		// to have been set by an earlier MoveLight or ReturnLight.
		if(this.moveForward)
		{
			offset.x = Mathf.Sin(Time.time*1)*15F;
			offset.y = Mathf.Cos(Time.time*1)*5F;
			
			lightTrans.rotation = endTrans.rotation * Quaternion.Euler(offset.y, offset.x, 0);
		}
		
		if(this.moveLight)
		{
			// Blends over the scene manager's LastDeltaTime, not Time.deltaTime. For example, with
			// endTime 2, after 1 s frac = 0.5, giving the midpoint pose. Unity's Lerp clamps frac
			// above 1 to the end value.
			curTimer += SceneManagerScript.INSTANCE.LastDeltaTime;
			float frac = curTimer/endTime;
			
			lightTrans.position = Vector3.Lerp(startTrans.position, endTrans.position, frac);
			// This runs after the sway, so during a move the blended forward direction overrides
			// the sway rotation.
			lightTrans.forward = Vector3.Lerp(startTrans.forward, endTrans.forward, frac);
			SpotLight.spotAngle = Mathf.Lerp(startAngle, endAngle, frac);
			
			if(frac >= 1)
				this.moveLight = false;
		}
		
		// Light transitions above keep running outside Play, but the area itself moves only in
		// Play.
		if(SceneManagerScript.INSTANCE.State != SceneManagerScript.SceneStateE.Play)
			return;
		
		if(dir == Vector2.zero)
			dir = new Vector2(1F,0F);
		
		dir.Normalize();
		
		Vector3 pos = Trans.position + new Vector3(dir.x, 0,dir.y)*spd*Time.deltaTime;
		
		// While connected, rand is 0, so bounces only mirror the direction and add no random
		// deviation.
		float rand = GeneralNetworkManagerScript.INSTANCE.PeerType == NetworkPeerType.Disconnected ? Random.value : 0;
		// GameArea's y runs along negative world z. The area bounces when its near or far edge
		// passes -(y + height) or -y.
		if(pos.z - Size.y*0.5F <= -(limitArea.y + limitArea.height))
		{
			dir.y = Mathf.Abs(dir.y);
			// rand in [0,1) gives an added deviation of rand·0.5 − 0.25, in [-0.25, 0.25), before
			// the direction is normalized again.
			if(rand != 0)
				dir.x += rand*_randomDirAddPerBounce - _randomDirAddPerBounce*0.5F;
			dir.Normalize();
		}
		else if(pos.z + Size.y*0.5F >= -limitArea.y)
		{
			dir.y = -Mathf.Abs(dir.y);
			if(rand != 0)
				dir.x += rand*_randomDirAddPerBounce - _randomDirAddPerBounce*0.5F;
			dir.Normalize();
		}
		
		rand = GeneralNetworkManagerScript.INSTANCE.PeerType == NetworkPeerType.Disconnected ?Random.value : 0;
		if(pos.x - Size.x*0.5F <= limitArea.x)
		{
			dir.x = Mathf.Abs(dir.x);
			if(rand != 0)
				dir.y += rand*_randomDirAddPerBounce - _randomDirAddPerBounce*0.5F;
			dir.Normalize();
		}
		else if(pos.x + Size.x*0.5F >= limitArea.x+limitArea.width)
		{
			dir.x = -Mathf.Abs(dir.x);
			if(rand != 0)
				dir.y += rand*_randomDirAddPerBounce - _randomDirAddPerBounce*0.5F;
			dir.Normalize();
		}
		
		Trans.position = pos;
		// The height scale follows Size.x, so the area's y scale always equals its x scale.
		Trans.localScale = new Vector3(Size.x, Size.x, Size.y);
	}
	
	void OnTriggerEnter(Collider col)
	{
		CharacterScript character = (CharacterScript)col.GetComponent(typeof(CharacterScript));
		if(character != null)
		{
			character.RegisterLight(this);
		}
	}
	
	void OnTriggerExit(Collider col)
	{
		CharacterScript character = (CharacterScript)col.GetComponent(typeof(CharacterScript));
		if(character != null)
		{
			character.UnregisterLight(this);
		}
	}
	
	public void GameRestart()
	{
		this.Trans.position = this.startPos;
		this.Size.x = this.startSize.x;
		this.Size.y = this.startSize.y;
		// Disables the collider for one second, so trigger events do not fire while the area jumps
		// back to its start.
		StartCoroutine("oneSec");
		
		moveForward = false;
		
		if(GeneralNetworkManagerScript.INSTANCE.PeerType != NetworkPeerType.Client)
			this.dir = new Vector2(Random.value - 0.5F, Random.value - 0.5F).normalized;
		else
			return;
		
		if(GeneralNetworkManagerScript.INSTANCE.PeerType == NetworkPeerType.Server)
		{
			// Only the server sends its chosen direction. Clients returned above and keep their
			// direction until a sync arrives.
			GooglePlayMultiplayerMessenger.SyncLight(index, new Vector3(dir.x, dir.y, 0F), "");
			SceneManagerScript.INSTANCE.SyncLight(index, new Vector3(dir.x, dir.y, 0F));
		}
	}
	
	public void SetCookie(int n)
	{
		// n must be a valid index into cookies.
		SpotLight.cookie = cookies[n];
	}
	
	public void MoveLight(Transform to, float angle, float timeGiven)
	{
		// A move request made while another transition is running is ignored. ReturnLight has no
		// such guard and restarts the blend.
		if(moveLight)
			return;
		
		moveLight = true;
		curTimer = 0;
		this.startTrans = lightInitPosTrans;
		this.startAngle = SpotLight.spotAngle;
		this.endTrans = to;
		this.endAngle = angle;
		this.endTime = timeGiven;
	}
	
	public void ReturnLight(float timeGiven)
	{
		// Removes any sway so that the return starts from the target pose itself.
		if(this.endTrans != null)
			lightTrans.rotation = endTrans.rotation;
		moveLight = true;
		curTimer = 0;
		// The return starts from a copy of the light's pose, as the light itself moves meanwhile.
		if(returnStartTrans == null)
			returnStartTrans = new GameObject("_lightReturnStart").transform;
		returnStartTrans.position = lightTrans.position;
		returnStartTrans.rotation = lightTrans.rotation;
		this.startTrans = returnStartTrans;
		this.endTrans = lightInitPosTrans;
		this.startAngle = SpotLight.spotAngle;
		this.endAngle = initSpotAngle;
		this.endTime = timeGiven;
	}
	
	public void ForwardMove()
	{
		moveForward = true;
	}
	public void ForwardFocus()
	{
		moveForward = false;
	}
	IEnumerator oneSec()
	{
		col.enabled = false;
		yield return new WaitForSeconds(1F);
		col.enabled = true;
	}
}
