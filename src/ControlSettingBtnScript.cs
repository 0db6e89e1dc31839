using UnityEngine;

/// <summary>
/// One script serves the calibrate, default and save buttons of the control settings; Action
/// picks which, and the shown sensitivity is refreshed after.
/// </summary>
public class ControlSettingBtnScript : RayCastGUIButtonScript
{
	public enum Setting
	{
		Calibrate,
		Default,
		Save
	}
	
	public Setting Action;
	
	public override void BU()
	{
		base.BU();
		
		switch (this.Action)
		{
			case Setting.Calibrate:
				GameManager.GetInstance().CalibrateTiltControl();
				break;
			case Setting.Default:
				GameManager.GetInstance().DefaultControlSetting();
				break;
			case Setting.Save:
				GameManager.GetInstance().SaveControlSettings();
				break;
		}
		
		MainMenuScript.INSTANCE.UpdateControlSensitivityControlDisplay();
	}
}
