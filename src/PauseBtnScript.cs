using UnityEngine;

/// <summary>
/// On release, pauses the round, or resumes it when it is paused.
/// </summary>
public class PauseBtnScript : RayCastGUIButtonScript
{
	public override void BU()
	{
		base.BU();
		
		if (SceneManagerScript.INSTANCE.State == SceneManagerScript.SceneStateE.Paused)
			SceneManagerScript.INSTANCE.Unpause();
		else
			SceneManagerScript.INSTANCE.Pause();
	}
}
