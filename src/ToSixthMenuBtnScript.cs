/*
 * BU runs the base handler, then requests the move to the sixth menu.
 */
using UnityEngine;

public class ToSixthMenuBtnScript : RayCastGUIButtonScript
{	
	public override void BU()
	{
		base.BU();
		
		MainMenuScript.INSTANCE.GoSixthMenu();
	}
}
