using UnityEngine;

public class BasicGUIMiddleBtnScript : BasicGUIBtnScript {
	
	/// <summary>
	/// Runs the base release handling, then reports a middle-button press to the shared dialog
	/// manager.
	/// </summary>
	public override void BU ()
	{
		base.BU ();
		
		BasicGUIManagerScript.INSTANCE.MiddleButtonBU();
	}
}
