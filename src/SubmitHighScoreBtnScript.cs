using UnityEngine;

/// <summary>
/// On release, submits the offline high score to the leaderboard.
/// </summary>
public class SubmitHighScoreBtnScript : RayCastGUIButtonScript
{
	public override void BU()
	{
		base.BU();
		
		GooglePlayServiceManagerScript.INSTANCE.TrySubmitHighScore(GameManager.GetInstance().GetOfflineHighScore());
	}
}
