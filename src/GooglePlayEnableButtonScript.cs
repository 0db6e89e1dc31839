using UnityEngine;

/// <summary>
/// Button handler that turns Google Play online play on through the manager kept across levels;
/// the level's own copy is destroyed on a return to the menu.
/// </summary>
public class GooglePlayEnableButtonScript : MonoBehaviour {

	public GooglePlayServiceManagerScript main;
	
	public void BU()
	{
		GooglePlayServiceManagerScript.INSTANCE.EnableGooglePlay();
	}
}
