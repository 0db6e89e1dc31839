/*
 * Moves the object between its Awake-time rest position and a given up position with a small
 * overshoot. ReelUp first dips below rest for 15% of the time, then travels to upPosition.
 * ReelDown travels from upPos to the dip below rest and settles back during the last 15%. Awake
 * and Update only forward to virtual methods, which subclasses may override.
 */
using UnityEngine;

public class ReelUpScript : MonoBehaviour {
	
	protected const float _reelBounceTimePercentage = 0.15f;
	/// <summary>
	/// The dip is 5% of the distance between upPos and the rest position.
	/// </summary>
	protected const float _reelBounceDistFactor = 0.05f;
	
	public bool Down;
	
	protected float realBounceTime;
	
	protected float totalGivenTime;
	
	protected float curTimer;
	
	protected Vector3 originalPos;
	
	protected Vector3 upPos;
	
	protected Transform trans;
	
	protected float bounceDist;
	
	protected bool finished;
	
	void Awake () {
		baseAwake();
	}
	
	protected virtual void baseAwake() {/*Awake code*/
		trans = transform;
		
		originalPos = trans.position;
	}
	
	void Update () {
		baseUpdate();
	}
	
	protected virtual void baseUpdate() {/*Update code*/
		// Runs only while time remains; the final frame snaps exactly to the end point, so
		// overshooting curTimer leaves no error.
		if (curTimer < totalGivenTime) {
			curTimer += Time.deltaTime;
			
			if (Down) {
				
				// Down, e.g. timeGiven 1: from 0 to 0.85 s it travels from upPos to the dip point,
				// and from 0.85 to 1 s it rises back to rest.
				if (curTimer <= totalGivenTime - realBounceTime) {
					Vector3 newPos = originalPos + Vector3.down * bounceDist;
					
					trans.position = Vector3.Lerp(upPos, newPos, curTimer / (totalGivenTime - realBounceTime));

				}
				else {
					Vector3 newPos = originalPos;
					
					trans.position = Vector3.Lerp(originalPos + Vector3.down * bounceDist, newPos, (curTimer - (totalGivenTime - realBounceTime)) / realBounceTime);

				}
				
			}
			else {
				
				// Up, e.g. timeGiven 2 and distance 10: the first 0.3 s drop 0.5 below rest, and
				// the remaining 1.7 s travel to upPos.
				if (curTimer < realBounceTime) {
					Vector3 newPos = originalPos + Vector3.down * bounceDist;

					
					trans.position = Vector3.Lerp(originalPos, newPos, curTimer / realBounceTime);
				}
				else {	
					Vector3 newPos = upPos;
					
					trans.position = Vector3.Lerp(originalPos + Vector3.down * bounceDist, newPos, (curTimer - realBounceTime) / (totalGivenTime - realBounceTime));
				}
				
			}
				
			if (curTimer >= totalGivenTime) {
				if (Down) {
					trans.position = originalPos;
				}
				else {
					trans.position = upPos;
				}
			}
		}
	}
	
	public virtual void ReelUp(float timeGiven, Vector3 upPosition) {
		curTimer = 0;
		
		upPos = upPosition;
		
		totalGivenTime = timeGiven;
		
		realBounceTime = timeGiven * _reelBounceTimePercentage;
		
		bounceDist = Vector3.Distance(upPos, originalPos) * _reelBounceDistFactor;
		
		Down = false;
	}
	
	/// <summary>
	/// Reuses upPos and bounceDist from the last ReelUp, so it depends on one having run.
	/// </summary>
	public virtual void ReelDown(float timeGiven) {
		curTimer = 0;
		
		totalGivenTime = timeGiven;

		realBounceTime = timeGiven * _reelBounceTimePercentage;
		
		Down = true;
	}
}
