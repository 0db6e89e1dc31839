/*
 * Spins the object each frame at rotSpeed degrees per second, about its own axes if local,
 * otherwise world axes.
 */
using UnityEngine;

public class ConstantRotate: MonoBehaviour {

public Vector3 rotSpeed;
public bool local = false;

protected Transform trans;


void Awake() {

	trans = transform;

}

void Update () {

	if (local) {
		trans.Rotate (rotSpeed * Time.deltaTime, Space.Self);
	}
	else {
		trans.Rotate (rotSpeed * Time.deltaTime, Space.World);
		}

}

}
