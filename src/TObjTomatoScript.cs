/*
 * Forwards Awake, Update, FixedUpdate and OnCollisionEnter to TObjectScript's base methods, so the
 * shared object behaviour runs unchanged for this object.
 */
using UnityEngine;

public class TObjTomatoScript : TObjectScript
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
