/*
 * Registers with the main menu so DisableButtons can block it; while disabled, BU returns early
 * without starting multiplayer.
 */
using UnityEngine;

public class MultiplayerBtnScript : RayCastGUIButtonScript
{
	private void Start()
	{
		MainMenuScript.INSTANCE.RegisterButton(this);
	}
	
	public override void BU()
	{
		if (disabled)
			return;
		
		base.BU();
		
		GooglePlayServiceManagerScript.INSTANCE.StartMultiplayer();
	}
}
