using UnityEngine;

/// <summary>
/// Steers its character by the device's tilt during play, read as TiltSimulatorScript reads it,
/// and sends the position to the other players in an online game.
/// </summary>
public class PlayerControllerScript : MonoBehaviour
{
	public float Speed = 8f;
	
	[HideInInspector]
	public CharacterScript MyChar;
	
	public void Initialise(CharacterScript chara)
	{
		MyChar = chara;
	}
	
	void Update()
	{
		if (SceneManagerScript.INSTANCE.State != SceneManagerScript.SceneStateE.Play || MyChar.Lost || !MyChar.IsLocal())
			return;
		
		GameManager gm = GameManager.GetInstance();
		Vector3 acc = new Vector3(Input.acceleration.x - gm.Offset.x, 0f, Input.acceleration.y - gm.Offset.y);
		float accMag = Mathf.Min(1f, acc.magnitude * 7f * (gm.ControlSensitivity / 5f));
		Vector3 pos = MyChar.Trans.position + acc * Speed * accMag * Time.deltaTime;
		
		// The area's y runs along negative z, as LightAreaScript reads it.
		Rect area = SceneManagerScript.INSTANCE.GameArea;
		pos.x = Mathf.Clamp(pos.x, area.x, area.x + area.width);
		pos.z = Mathf.Clamp(pos.z, -(area.y + area.height), -area.y);
		MyChar.Trans.position = pos;
		
		if (GeneralNetworkManagerScript.INSTANCE.PeerType != NetworkPeerType.Disconnected)
			GooglePlayMultiplayerMessenger.SyncPosition(GeneralNetworkManagerScript.INSTANCE.LocalUID, new Vector2(pos.x, pos.z), MyChar.Trans.localScale.x);
	}
}
