using UnityEngine;

/// <summary>
/// Button handler that opens the Google Play leaderboard through the manager.
/// </summary>
public class GooglePlayLeaderboardButtonScript : MonoBehaviour {

	public void BU()
	{
		GooglePlayServiceManagerScript.INSTANCE.ViewLeaderBoardUI();
	}
}
