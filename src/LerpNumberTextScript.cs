/*
 * Animates an integer shown by the TextMesh on this object. Mode 1 (LerpNumber) moves by time,
 * mode 2 (IncrementToNumber) adds a fixed step each frame, and mode 0 is idle. End jumps straight
 * to the target.
 */
using UnityEngine;

public class LerpNumberTextScript : MonoBehaviour {
	
	protected TextMesh textMesh;
	
	protected int endNumber;
	protected int curNumber;
	protected int startNumber;
	
	protected float curTimer;
	
	protected int mode = 0;
	
	protected float timeLimit = 1;
	
	protected int incrementSpeed = 1;
	
	void Awake() {
		textMesh = (TextMesh)transform.GetComponent(typeof(TextMesh));
	}
	
	void Update () {
		switch (mode) {
		case 1:
			curTimer += Time.deltaTime;
			
			// Floors the interpolated value; e.g. 0 to 100 over 2 s shows 25 after 0.5 s. Lerp
			// clamps, so the last frame also lands on endNumber.
			curNumber = Mathf.FloorToInt(Mathf.Lerp(startNumber, endNumber, curTimer / timeLimit));
			
			textMesh.text = curNumber.ToString();
			
			if (curTimer >= timeLimit) {
				textMesh.text = endNumber.ToString();
				
				mode = 0;
			}
			
			break;
		case 2:
			
			// The step is per frame, not per second, and its sign picks the stop test; e.g. 0 to
			// 10 by 3 shows 3, 6, 9, then clamps to 10.
			curNumber += incrementSpeed;
			
			if (incrementSpeed < 0) {
				if (curNumber <= endNumber) {
					mode = 0;
					
					curNumber = endNumber;
				}
			}
			else {
				if (curNumber >= endNumber) {
					mode = 0;
					
					curNumber = endNumber;
				}
			}
			
			textMesh.text = curNumber.ToString();
			
			break;
		}
	}
	
	/// <summary>
	/// curNumber is not reset here, so GetCurrentNumber keeps the old value until the next Update.
	/// </summary>
	public void LerpNumber(int startNum, int endNum, float timeGiven = 1) {
		startNumber = startNum;
		endNumber = endNum;
		
		timeLimit = timeGiven;
		
		curTimer = 0;
		
		mode = 1;
	}
	
	public void IncrementToNumber(int startNum, int endNum, int increment = 1) {
		startNumber = startNum;
		endNumber = endNum;
		
		curNumber = startNum;
		
		incrementSpeed = increment;
		
		curTimer = 0;
		
		mode = 2;
	}
	
	public void End() {
		curNumber = endNumber;
		textMesh.text = endNumber.ToString();
		
		mode = 0;
	}
	
	
	public int GetCurrentNumber {
		get {
			return curNumber;
		}
	}
}
