using UnityEngine;

public class BasicGUIRightBtnScript : BasicGUIBtnScript {
	
	/// <summary>
	/// Runs the base release handling, then reports a right-button press to the shared dialog
	/// manager.
	/// </summary>
	public override void BU ()
	{
		base.BU ();
		
		BasicGUIManagerScript.INSTANCE.RightButtonBU();
	}
}
