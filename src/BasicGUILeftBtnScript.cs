/*
 * Runs the base release handling, then reports a left-button press to the shared dialog manager.
 */
using UnityEngine;

public class BasicGUILeftBtnScript : BasicGUIBtnScript {
	
	public override void BU ()
	{
		base.BU ();
		
		BasicGUIManagerScript.INSTANCE.LeftButtonBU();
	}
}
