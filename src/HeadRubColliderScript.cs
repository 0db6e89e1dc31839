/*
 * Turns touch input on the mascot's head into pat and rub calls on MainMenuScript. BD and FS start
 * tracking. Once a touch has been held for 0.1 s a pat starts, and after 0.5 s each moving touch
 * starts or extends a rub. The rub ends 0.25 s after the last movement, and BU, DF or lifting
 * every finger ends the pat.
 */
using UnityEngine;

public class HeadRubColliderScript : RayCastGUIButtonScript
{
	protected bool down = false;
	protected float stopHeadRubDelayTimer;
	
	protected float holdTimer;
	
	protected bool patting;
	
	protected override void baseAwake()
	{
		base.baseAwake();
	}
	
	private void Update()
	{
		// This counts down before the down check, so a rub still ends 0.25 s after the last move
		// even once the finger is lifted.
		if (this.stopHeadRubDelayTimer > 0)
		{
			this.stopHeadRubDelayTimer -= Time.deltaTime;
			if (this.stopHeadRubDelayTimer <= 0)
			{
				MainMenuScript.INSTANCE.StopHeadRub();
			}
		}
		
		if (this.down == false)
		{
			return;
		}
		
		if (Input.touchCount <= 0)
		{
			if (this.down == true)
			{
				this.BU();
			}
			return;
		}
		
		this.holdTimer += Time.deltaTime;
		if (this.patting == false && this.holdTimer >= 0.1f)
		{
			this.patting = true;
			MainMenuScript.INSTANCE.StartHeadPat();
		}
		
		if (this.patting == false)
		{
			return;
		}
		
		switch (Input.GetTouch(0).phase)
		{
			case TouchPhase.Moved:
				if (this.holdTimer > 0.5f)
				{
					if (this.stopHeadRubDelayTimer <= 0)
					{
						MainMenuScript.INSTANCE.StartHeadRub();
					}
					this.stopHeadRubDelayTimer = 0.25f;
				}
				break;
				
			case TouchPhase.Stationary:
				break;
		}
	}
	
	public override void BD()
	{
		this.down = true;
		this.patting = false;
		this.holdTimer = 0;
	}
	
	public override void FS()
	{
		this.down = true;
		this.patting = false;
		this.holdTimer = 0;
	}
	
	public override void BU()
	{
		this.down = false;
		MainMenuScript.INSTANCE.EndHeadPat();
		this.patting = false;
	}
	
	public override void DF()
	{
		MainMenuScript.INSTANCE.EndHeadPat();
		this.down = false;
		this.patting = false;
	}
}
