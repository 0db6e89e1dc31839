/*
 * BU runs the base handler, then requests the move to the fifth menu.
 */
using UnityEngine;

public class ToFifthMenuBtnScript : RayCastGUIButtonScript
{	
	private void Start()
	{
		
	}
	
	public override void BU()
	{
		base.BU();
		
		MainMenuScript.INSTANCE.GoFifthMenu();
	}
}
