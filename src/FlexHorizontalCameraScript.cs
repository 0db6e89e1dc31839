/*
 * Once, in Awake, places the main camera for the current screen aspect by interpolating position,
 * facing and orthographic size between two reference setups tuned for SmallestRatio and
 * WidestRatio.
 */
using UnityEngine;

public class FlexHorizontalCameraScript : MonoBehaviour {
	
	public enum AspectRatio {
		iPhone16x9, iPhone9x16, iPhone3x2, iPhone2x3, iPad4x3, iPad3x4
	}
	
	public AspectRatio SmallestRatio;
	
	public Transform SmallestPos;
	
	public AspectRatio WidestRatio;
	
	public Transform WidestPos;
	
	public float OrthSmallestSize = 24;
	
	public float OrthWidestSize = 21;
	
	public bool UseOrthographic = true;
	
	void Awake () {
		float curRatio = (float)Screen.width / Screen.height;
		
		float smallSize = GetRatio(SmallestRatio);
		
		// 0 at SmallestRatio and 1 at WidestRatio; e.g. from 2x3 to 16x9 a 3x2 screen gives (1.5 -
		// 0.667) / (1.778 - 0.667) ≈ 0.75. The Lerp calls clamp, so aspects outside the range use
		// the nearer end.
		float scale = (curRatio - smallSize) / (GetRatio(WidestRatio) - smallSize);

		Camera cam = Camera.main;
		
		Transform camTrans = cam.transform;
		
		camTrans.position = Vector3.Lerp(SmallestPos.position, WidestPos.position, scale);
		
		camTrans.forward = Vector3.Lerp(SmallestPos.forward, WidestPos.forward, scale);
		
		cam.orthographicSize = Mathf.Lerp(OrthSmallestSize, OrthWidestSize, scale);
	}
	
	void Start () {
	
	}
	
	void Update () {
	
	}
	
	/// <summary>
	/// Width over height for each preset; any other value gives -1.
	/// </summary>
	public static float GetRatio(AspectRatio toGet) {
		switch (toGet) {
			case AspectRatio.iPad3x4:
				return 0.75f;
			case AspectRatio.iPad4x3:
				return 1.3333334f;
			case AspectRatio.iPhone2x3:
				return 0.6666667f;
			case AspectRatio.iPhone3x2:
				return 1.5f;
			case AspectRatio.iPhone16x9:
				return 1.7777778f;
			case AspectRatio.iPhone9x16:
				return 0.5625f;
		}
		
		return -1;
	}
}
