/*
 * Bobs the object around its starting position, mixing two offset vectors through sine and cosine
 * of time.
 */
using UnityEngine;

public class Float : MonoBehaviour {

public Vector3 MovementScale1;
public Vector3 MovementScale2;
public float Speed = 1.0f;

protected Transform trans;
protected Vector3 orignalPos;
protected float rand;

void Awake() {

	trans = transform;
	orignalPos = trans.position;
	// A random factor between 0 and 1 gives each instance its own frequency, so copies drift out
	// of step.
	rand = Random.value;

}

void Update () {

	trans.position = orignalPos + MovementScale1 * Mathf.Sin (Time.time * rand * Speed) + MovementScale2 * Mathf.Cos (Time.time * rand * Speed);

}

}
