/*
 * BU shows slide one with Next, MsgResponse1 shows slide two with Close, and MsgResponse2 ends the
 * chain. The responses are named by string, so renames must match.
 */
using UnityEngine;

public class TutorialBtnScript : RayCastGUIButtonScript
{
	public GameObject TutorialSlide1;
	public GameObject TutorialSlide2;
	
	public override void BU()
	{
		base.BU();
		
		BasicGUIManagerScript.INSTANCE.ShowModel(this.TutorialSlide1, gameObject, "MsgResponse1", string.Empty, "Next", string.Empty, 12.5f);
	}
	
	public void MsgResponse1(int resp)
	{
		BasicGUIManagerScript.INSTANCE.ShowModel(this.TutorialSlide2, gameObject, "MsgResponse2", string.Empty, "Close", string.Empty, 12.5f);
	}	
	
	public void MsgResponse2(int resp)
	{
	}
}
