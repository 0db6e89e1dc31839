/*
 * Each frame multiplies in a small turn whose pitch follows a cosine and yaw a sine of time, so
 * the forward axis wobbles in a loop; the turns build up rather than being set.
 */
using UnityEngine;

public class DrawCircleWithForward : MonoBehaviour {
	
	public float XSpeed = 1f;
	public float YSpeed = 1f;
	
	public float XScale = 0.1f;
	public float YScale = 0.1f;
	
	protected Transform trans;
	protected Vector2 offset;
	
	void Awake () {
		trans = transform;
		
		offset = Vector3.zero;
	}
	
	void Update () {
		offset.x = Mathf.Sin(Time.time * XSpeed) * XScale;
		offset.y = Mathf.Cos(Time.time * YSpeed) * YScale;
		
		trans.rotation *= Quaternion.Euler(offset.y, offset.x, 0f);
	}
}
