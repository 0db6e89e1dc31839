/*
 * Holds a score board with five text lines, set by enum through SetText, and a ReelUpScript on the
 * same object. Awake caches that component and a point 40 units above the board's starting world
 * position, and Start passes that point to ReelUp at once.
 */
using UnityEngine;

public class ScoreBoardScript : MonoBehaviour
{
	public enum ScoreBoardTextE
	{
		Title,
		Line1,
		Line2,
		Line3,
		Line4
	}
	
	public TextMesh TitleText;
	public TextMesh Line1;
	public TextMesh Line2;
	public TextMesh Line3;
	public TextMesh Line4;
	
	public LerpNumberTextScript LerpTotalScoreLine;
	
	protected ReelUpScript reelUpScript;
	protected Vector3 upPos;
	
	private void Awake()
	{
		Transform meTrans = this.transform;
		this.reelUpScript = (ReelUpScript)meTrans.GetComponent(typeof(ReelUpScript));
		// Fixed at Awake, so moving the board afterward does not shift this target.
		this.upPos = new Vector3(meTrans.position.x, meTrans.position.y+40, meTrans.position.z);
	}
	
	private void Start()
	{		
		this.ReelUp();
	}
	
	private void Update()
	{
		
	}
	
	public void ReelDown()
	{
		this.reelUpScript.ReelDown(1);
	}
	
	public void ReelUp()
	{
		this.reelUpScript.ReelUp(1, this.upPos);
	}
	
	public void SetText(ScoreBoardScript.ScoreBoardTextE textLine, string text)
	{
		// An enum value outside the five listed leaves every line unchanged.
		switch (textLine)
		{
			case ScoreBoardScript.ScoreBoardTextE.Title:
				this.TitleText.text = text;
				break;
			case ScoreBoardScript.ScoreBoardTextE.Line1:
				this.Line1.text = text;
				break;
			case ScoreBoardScript.ScoreBoardTextE.Line2:
				this.Line2.text = text;
				break;
			case ScoreBoardScript.ScoreBoardTextE.Line3:
				this.Line3.text = text;
				break;
			case ScoreBoardScript.ScoreBoardTextE.Line4:
				this.Line4.text = text;
				break;
		}
	}
	
	public void LerpScore(ScoreBoardScript.ScoreBoardTextE textLine, string baseText, int numFrom, int numTo, float timeGiven)
	{
	
	}
}
