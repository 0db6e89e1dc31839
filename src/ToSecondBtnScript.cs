/*
 * BU runs the base handler, then requests the move to the second menu.
 */
using UnityEngine;

public class ToSecondBtnScript : RayCastGUIButtonScript
{	
	public override void BU()
	{
		base.BU();
		
		MainMenuScript.INSTANCE.GoSecondMenu();
	}
}
