/*
 * Forwards Unity messages to TObjectScript like the other TObj scripts, but overrides
 * baseFixedUpdate without calling the base version.
 */
using UnityEngine;

public class TObjEggplantScript : TObjectScript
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
	
	
	protected override void baseFixedUpdate()
	{
		if (SceneManagerScript.INSTANCE.State != SceneManagerScript.SceneStateE.Play)
		{
			return;
		}
		
		if (this.State != TObjectScript.ObjectStatesE.Active)
		{
			return;
		}
		
		// Each character adds a force of PullPower times the step time, pointing away from it, or
		// toward it in PullMode, regardless of distance. Inside FixedUpdate, Time.deltaTime is the
		// fixed step.
		foreach (CharacterScript chara in SceneManagerScript.INSTANCE.Characters)
		{
			Vector3 dir = chara.Trans.position - this.Trans.position;
			
			dir = -(dir.normalized);
			if (chara.PullMode)
			{
				dir = -dir;
			}
			this.Rigid.AddForce(chara.PullPower * (dir * Time.deltaTime));
		}
	}
}
