/*
 * BU runs the base handler, then requests the move to the fourth menu.
 */
using UnityEngine;

public class ToFourthMenuBtnScript : RayCastGUIButtonScript
{	
	private void Start()
	{
		
	}
	
	public override void BU()
	{
		base.BU();
		
		MainMenuScript.INSTANCE.GoFourthMenu();
	}
}
