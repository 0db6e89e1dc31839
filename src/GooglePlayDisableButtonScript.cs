using UnityEngine;

/// <summary>
/// Button handler that turns Google Play online play off through the assigned manager.
/// </summary>
public class GooglePlayDisableButtonScript : MonoBehaviour {

public GooglePlayServiceManagerScript main;
	
	public void BU()
	{
		main.DisableGooglePlay();
	}
}
