/*
 * SetText writes one caption into all three state text meshes, so the up, down and disabled looks
 * of the button show the same label.
 */
using UnityEngine;

public class BasicGUIBtnScript : RayCastGUIButtonScript {
	
	public TextMesh UpText;
	public TextMesh DownText;
	public TextMesh DisabledText;
	
	
	public virtual void SetText(string message) {
		UpText.text = message;
		DownText.text = message;
		DisabledText.text = message;
	}
}
