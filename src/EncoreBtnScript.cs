using UnityEngine;

/// <summary>
/// On release, plays again: offline the round restarts and the encore is counted; online a
/// re-match is asked of the others.
/// </summary>
public class EncoreBtnScript : RayCastGUIButtonScript
{
	public override void BU()
	{
		base.BU();
		
		if (GeneralNetworkManagerScript.INSTANCE.PeerType == NetworkPeerType.Disconnected)
		{
			SceneManagerScript.INSTANCE.RestartGame();
			GameManager.GetInstance().Encored();
		}
		else
		{
			SceneManagerScript.INSTANCE.WaitForRematchReplay();
		}
	}
}
