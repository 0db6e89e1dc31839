/*
 * Shows the device's tilt on screen: a child "Phone" is rotated to follow smoothed accelerometer
 * input, and a child "TiltChara", reparented under the phone, slides across it within fixed
 * bounds. The smoothed reading is published to the GameManager, whose Offset and
 * ControlSensitivity shape the response. Disable freezes updates at a fixed pose; Enable and Reset
 * recenter the character and restore the starting rotation.
 */
using UnityEngine;

public class TiltSimulatorScript : MonoBehaviour {
	public int YRotLimit = 20;
	public int XRotLimit = 20;
	protected float tiltCharaXLimit = 1.3f;
	protected float tiltCharaZLimit = 0.8f;
	protected float moveSpd = 5f;
	protected bool disabled = false;

	protected Transform phoneTrans;
	protected Vector3 defaultRot;

	protected Transform tiltChara;

	protected Vector3 prevAcc;

	protected void Awake() {
		Transform trans = transform;
		phoneTrans = trans.FindChild("Phone");
		defaultRot = phoneTrans.rotation.eulerAngles;
		tiltChara = trans.FindChild("TiltChara");
		// Parenting under the phone makes the character tilt with it.
		tiltChara.parent = phoneTrans;

		Disable();
	}

	protected void Update() {
		if(disabled)
			return;

		// Low-pass filter: each frame moves a fraction Time.deltaTime*3 of the way toward the raw
		// reading.
		prevAcc = Vector3.Lerp(prevAcc, Input.acceleration, Time.deltaTime*3f);
		GameManager.GetInstance().Acc = prevAcc;

		// Offset-corrected tilt times twice the limit: a y difference of 0.5 with YRotLimit 20
		// adds 20 degrees about x.
		phoneTrans.rotation = Quaternion.Euler(defaultRot + new Vector3((prevAcc.y-GameManager.GetInstance().Offset.y)*(YRotLimit*2), 0f, -(prevAcc.x-GameManager.GetInstance().Offset.x)*(XRotLimit*2)));

		Vector3 Acc = new Vector3(prevAcc.x-GameManager.GetInstance().Offset.x,0f,prevAcc.y-GameManager.GetInstance().Offset.y);

		// Speed scale capped at 1: with sensitivity 5 and tilt magnitude 0.1, 0.1*7*1 = 0.7.
		float accMag = Mathf.Min(1f,Acc.magnitude*7f*(GameManager.GetInstance().ControlSensitivity/5f));
		Vector3 newPos = tiltChara.localPosition + Acc*moveSpd*accMag*Time.deltaTime;

		// Clamps to plus or minus 1.3 on x and 0.8 on z in the phone's local space.
		if(newPos.x > tiltCharaXLimit)
			newPos.x = tiltCharaXLimit;
		else if(newPos.x < -tiltCharaXLimit)
			newPos.x = -tiltCharaXLimit;

		if(newPos.z > tiltCharaZLimit)
			newPos.z = tiltCharaZLimit;
		else if(newPos.z < -tiltCharaZLimit)
			newPos.z = -tiltCharaZLimit;

		tiltChara.localPosition = newPos;
	}

	public void Disable() {
		// Fixed resting rotation while disabled.
		phoneTrans.rotation = Quaternion.Euler(275f,0f,0f);
		disabled = true;
	}

	public void Enable() {
		disabled = false;
		tiltChara.localPosition = new Vector3(0f, tiltChara.localPosition.y, 0f);
		phoneTrans.rotation = Quaternion.Euler(defaultRot);
	}

	/// <summary>
	/// Same recentering as Enable, without changing the disabled flag.
	/// </summary>
	public void Reset() {
		tiltChara.localPosition = new Vector3(0f, tiltChara.localPosition.y, 0f);
		phoneTrans.rotation = Quaternion.Euler(defaultRot);
	}
}
