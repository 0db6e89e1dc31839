/*
 * Tweens ToTrans's scale between the default scale taken in Start and BigScale or SmallScale
 * multiples of it, while TextObj holds the shown text. LerpState starts a timed tween from the
 * current scale. With bounceBack, reaching Big or Small flips direction and tweens back to
 * default. GoState snaps the scale at once, and the three-argument LerpState snaps first and then
 * tweens.
 */
using UnityEngine;

public class DisplayTextScript : MonoBehaviour {
	public enum State {
		Default,
		Big,
		Small
	}
	
	public TextMesh TextObj;
	
	public Transform ToTrans;
	
	public float ShrinkTime = 0.1f;
	public float GrowTime = 0.1f;
	
	protected float curTimer;
	
	protected Vector3 defaultScale;
	
	public float BigScale = 1f;
	public float SmallScale = 1f;
	
	protected bool returnToDefault;
	
	protected State goalState;
	
	/// <summary>
	/// Chooses the branch in Update: growing tweens over GrowTime, shrinking over ShrinkTime.
	/// </summary>
	protected bool growing;
	
	protected Vector3 startScale;
	
	void Start() {
		defaultScale = ToTrans.localScale;
	}
	
	void Update () {
		
		// Before any call, startScale is zero and curTimer zero, so the first ShrinkTime seconds
		// tween ToTrans up from zero to its default scale.
		if (growing) {
			
			// Once the timer passes the limit, Update leaves the scale alone until LerpState
			// resets curTimer.
			if (curTimer < GrowTime) {
				curTimer += Time.deltaTime;
				
				Vector3 goalScale = defaultScale;
				
				if (goalState == State.Big) {
					goalScale = defaultScale * BigScale;
				}
				
				ToTrans.localScale = Vector3.Lerp(startScale, goalScale, curTimer / GrowTime);
				
				// Bounce: once Big is reached, the tween switches to the shrink branch and starts
				// from the Big scale back to default; e.g. BigScale 1.2 goes up to 1.2x in
				// GrowTime, then back to 1x in ShrinkTime.
				if (curTimer >= GrowTime && returnToDefault && goalState == State.Big) {
					curTimer = 0;
					growing = false;
					
					returnToDefault = false;
					
					goalState = State.Default;
					
					startScale = defaultScale * BigScale;
				}
			}
			
		}
		else {
			
			if (curTimer < ShrinkTime) {
				curTimer += Time.deltaTime;
				
				Vector3 goalScale = defaultScale;
				
				if (goalState == State.Small) {
					goalScale = defaultScale * SmallScale;
				}
				
				ToTrans.localScale = Vector3.Lerp(startScale, goalScale, curTimer / ShrinkTime);
				
				if (curTimer >= ShrinkTime && returnToDefault && goalState == State.Small) {
					curTimer = 0;
					growing = true;
					
					goalState = State.Default;
					
					returnToDefault = false;
					
					startScale = defaultScale * SmallScale;
				}
			}
			
		}
		
	}
	
	public void LerpState(State goal, bool bounceBack) {
		returnToDefault = bounceBack;
		
		curTimer = 0;
		
		goalState = goal;
		
		startScale = ToTrans.localScale;
		
		switch (goal) {
		case State.Big:
			growing = true;
			break;
		case State.Small:
			growing = false;
			break;
		case State.Default:
			
			// For a Default goal, direction comes from the x scale alone: below default grows,
			// anything else shrinks.
			if (ToTrans.localScale.x < defaultScale.x) {
				growing = true;
			}
			else {
				growing = false;
			}
			
			break;
		}
	}
	
	public void LerpState(State goal, bool bounceBack, State from) {
		GoState(from);
		LerpState(goal, bounceBack);
	}
	
	/// <summary>
	/// Does not reset curTimer, so a tween still running continues from the new start scale.
	/// </summary>
	public void GoState(State goal) {
		
		goalState = goal;
		
		switch (goal) {
		case State.Default:
			startScale = defaultScale;
			ToTrans.localScale = defaultScale;
			break;
		case State.Big:
			startScale = defaultScale * BigScale;
			ToTrans.localScale = defaultScale * BigScale;
			break;
		case State.Small:
			startScale = defaultScale * SmallScale;
			ToTrans.localScale = defaultScale * SmallScale;
			break;
		}
	}
	
	public void SetText(string text) {
		TextObj.text = text;
	}
}
