/// <summary>
/// BU lowers the control sensitivity when down is set and raises it otherwise, then refreshes the
/// menu's sensitivity readout.
/// </summary>
public class SensitivityUpBtnScript : RayCastGUIButtonScript
{
	public bool down;
	
	public override void BU()
	{
		base.BU();
		
		if (this.down)
		{
			GameManager.GetInstance().ControlSensitivityDown();
		}
		else
		{
			GameManager.GetInstance().ControlSensitivityUp();
		}
		
		MainMenuScript.INSTANCE.UpdateControlSensitivityControlDisplay();
	}
}
