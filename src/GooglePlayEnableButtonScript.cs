using UnityEngine;

/// <summary>
/// Button handler that turns Google Play online play on through the assigned manager.
/// </summary>
public class GooglePlayEnableButtonScript : MonoBehaviour {

	public GooglePlayServiceManagerScript main;
	
	public void BU()
	{
		main.EnableGooglePlay();
	}
}
