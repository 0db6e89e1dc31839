/*
 * BU runs the base handler, then asks the main menu to start survival.
 */
using UnityEngine;

public class SurvivalBtnScript : RayCastGUIButtonScript
{
	public override void BU()
	{
		base.BU();
		
		MainMenuScript.INSTANCE.StartSurvival();
	}
}
