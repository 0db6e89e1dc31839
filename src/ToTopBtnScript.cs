/*
 * Registers with the main menu so it can be disabled; when disabled, BU skips returning to the top
 * menu.
 */
using UnityEngine;

public class ToTopBtnScript : RayCastGUIButtonScript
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
		
		MainMenuScript.INSTANCE.GoTopMenu();
	}
}
