/*
 * Forwards each Unity message to TObjectScript's base methods so the shared object behaviour runs
 * here.
 */
using UnityEngine;

public class TObjCabbageScript : TObjectScript
{
	private void Awake()
	{
		this.baseAwake();
	}
	
	private void Update()
	{
		this.baseUpdate();
	}
	
	private void FixedUpdate()
	{
		this.baseFixedUpdate();
	}
	
	private void OnCollisionEnter(Collision col)
	{
		this.baseOnCollisionEnter(col);
	}
}
