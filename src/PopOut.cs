/*
 * Go snaps the object to StartScale times its Awake-time scale and grows it back to full over
 * TimeGiven seconds; with the defaults, half size to full in 0.3 s.
 */
using UnityEngine;

public class PopOut : MonoBehaviour {
	
	public float TimeGiven = 0.3f;
	
	protected float curTimer;
	
	public float StartScale = 0.5f;
	
	protected Vector3 endSize;
	
	protected bool popping;
	
	protected Transform trans;
	
	void Awake () {
		trans = transform;
		
		// The target scale is taken once, so scale changes made elsewhere later do not change it.
		endSize = trans.localScale;
	}
	
	void Update () {
		if (!popping) {return;}
		
		curTimer += Time.deltaTime;
		
		trans.localScale = Vector3.Lerp(endSize * StartScale, endSize, curTimer / TimeGiven);
		
		if (curTimer >= TimeGiven) {
			popping = false;
		}
	}
	
	public void Go() {
		trans.localScale = endSize * StartScale;
		
		popping = true;
		
		curTimer = 0;
	}
}
