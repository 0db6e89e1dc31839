/*
 * Every Interval seconds, deactivates the current model and activates the next, wrapping to the
 * first after the last.
 */
using UnityEngine;

public class ModelFlicker : MonoBehaviour {
	
	public GameObject[] Models;
	public int CurModel;
	
	protected float curTimer;
	
	public float Interval = 0.5f;
	
	void Start(){
		curTimer = Interval;
	}
	
	void Update(){
		
		curTimer -= Time.deltaTime;
		
		if(curTimer <= 0){
			curTimer = Interval;
			
			Models[CurModel].SetActive(false);
			CurModel = (CurModel + 1)%Models.Length;
			Models[CurModel].SetActive(true);
		}
	}
}
