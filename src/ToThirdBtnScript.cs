/*
 * BU runs the base handler, then requests the move to the third menu.
 */
using UnityEngine;

public class ToThirdBtnScript : RayCastGUIButtonScript
{	
	private void Start()
	{
		
	}
	
	public override void BU()
	{
		base.BU();
		
		MainMenuScript.INSTANCE.GoThirdMenu();
	}
}
