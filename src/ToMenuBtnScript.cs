using UnityEngine;

/// <summary>
/// On release, leaves the round for the main menu.
/// </summary>
public class ToMenuBtnScript : RayCastGUIButtonScript
{
	public override void BU()
	{
		base.BU();
		
		GameManager.GetInstance().ToMenu();
	}
}
