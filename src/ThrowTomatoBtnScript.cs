/*
 * BU runs the base handler, then asks the main menu to throw a tomato.
 */
using UnityEngine;

public class ThrowTomatoBtnScript : RayCastGUIButtonScript
{	
	public override void BU()
	{
		base.BU();
		
		MainMenuScript.INSTANCE.ThrowTomato();		
	}
}
