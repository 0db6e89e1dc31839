using UnityEngine;

/// <summary>
/// Button handler that opens the Google Play achievements through the manager.
/// </summary>
public class GooglePlayAchievementButtonScript : MonoBehaviour {

	public void BU()
	{
		GooglePlayServiceManagerScript.INSTANCE.ViewAchievementUI();
	}
}
