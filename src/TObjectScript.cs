/*
 * Controls a pooled vegetable object through the states Deactive → Activating → Active →
 * Deactivating → Deactive. Spawn places the object, picks one of its child models at random and
 * plays a splash. Activating then holds it still for one second. While Active, each character
 * pulls or pushes it in FixedUpdate. Die reports the loss to TObjectManagerScript, plays a splash,
 * and hides the object either in the next Update or at once. The shadow is detached and kept 0.925
 * below the object every frame.
 */
using UnityEngine;

public class TObjectScript : MonoBehaviour
{
	private const float _spawnTime = 1.0F;
	private const float _deathTime = 0.0F;
	
	public int IndexID = -1;
	
	public enum ObjectStatesE
	{
		Deactive = 0,
		Activating = 1,
		Active = 2,
		Deactivating = 3
	}
	public enum TObjectTypeE
	{
		Tomato = 0,
		Potato = 1,
		Eggplant = 2,
		Cabbage = 3
	}
	protected float curTimer;
	
	public ObjectStatesE State;
	public TObjectTypeE Type;
	public Transform ShadowTrans;
	
	[HideInInspector]
	public Rigidbody Rigid;
	[HideInInspector]
	public Transform Trans;
	
	protected GameObject[] models;
	protected int curModel;
    // Use this for initialization
    void Awake ()
    {
		baseAwake();
    }
	
	protected virtual void baseAwake()
	{
        Trans = transform;
        Rigid = rigidbody;

        goDeactive();
        // Detached so that the shadow can be placed in world space and hidden separately from the
        // object.
        ShadowTrans.parent = null;
		
		// Each direct child counts as one model variant, and getRandomModel shows one of them.
		models = new GameObject[Trans.childCount];
		for(int i=0; i<models.Length; i++)
			models[i] = Trans.GetChild(i).gameObject;
	}

    void Update ()
    {
		baseUpdate();
    }
	protected virtual void baseUpdate()
	{
		ShadowTrans.position = new Vector3(Trans.position.x, Trans.position.y-0.925F, Trans.position.z);
		
		switch(State)
		{
		case ObjectStatesE.Activating:
			curTimer-=Time.deltaTime;
			// Velocity is zeroed every frame while the object is fading in or out, so collisions
			// cannot move it.
			Rigid.velocity = Vector3.zero;
			
			if(curTimer <= 0)
				goActive();
			break;
		case ObjectStatesE.Deactivating:
			curTimer-=Time.deltaTime;
			Rigid.velocity = Vector3.zero;
			if(curTimer <= 0)
				goDeactive();
			break;
		}
	}
	void FixedUpdate()
	{
		baseFixedUpdate();
	}
	protected virtual void baseFixedUpdate()
	{
		if(SceneManagerScript.INSTANCE.State != SceneManagerScript.SceneStateE.Play)
			return;
		
		if(State != ObjectStatesE.Active)
			return;
		
		foreach(CharacterScript c in SceneManagerScript.INSTANCE.Characters)
		{
			Vector3 force;
			// This gives a unit vector towards the character, flipped to point away unless
			// PullMode is on. Each character adds its own force, scaled by PullPower.
			force = (c.Trans.position - Trans.position).normalized;
			if(!c.PullMode)
				force*=-1;
			Rigid.AddForce(force * c.PullPower * Time.deltaTime);
		}
	}
		
	void OnCollisionEnter(Collision col)
	{
		baseOnCollisionEnter(col);
	}
	protected virtual void baseOnCollisionEnter(Collision col)
	{
		TObjectScript tObject = (TObjectScript)col.collider.GetComponent(typeof(TObjectScript));
		if(tObject != null)
		{
			// Collisions with other objects of this type destroy this object. The other object
			// handles the same contact in its own callback.
			Die(false);
		}
	}
	
	public void Spawn(Vector3 spawnPos)
	{
		State = ObjectStatesE.Activating;
		curTimer = _spawnTime;
		Trans.position = spawnPos;
		getRandomModel();
		ShadowTrans.position = new Vector3(Trans.position.x, Trans.position.y-0.925F, Trans.position.z);
		this.gameObject.SetActive(true);
		ShadowTrans.gameObject.SetActive(true);
		// Tomato uses pool 0, Potato pool 1 and Cabbage pool 2. Eggplant has no case and spawns
		// with no splash.
		switch(Type)
		{
		case TObjectTypeE.Tomato:
			EffectsManagerScript.INSTANCE.SpawnParticle(0, Trans.position);
			break;
		case TObjectTypeE.Cabbage:
			EffectsManagerScript.INSTANCE.SpawnParticle(2, Trans.position);
			break;
		case TObjectTypeE.Potato:
			EffectsManagerScript.INSTANCE.SpawnParticle(1, Trans.position);
			break;
		}
	}
	public void Die(bool instant)
	{
		// An object already dying is not counted or splashed again.
		if(State == ObjectStatesE.Deactivating)
			return;
		State = ObjectStatesE.Deactivating;
		TObjectManagerScript.INSTANCE.TObjectDestroyed((int)Type);
		
		switch(Type)
		{
		case TObjectTypeE.Tomato:
			EffectsManagerScript.INSTANCE.SpawnParticle(0, Trans.position);
			break;
		case TObjectTypeE.Cabbage:
			EffectsManagerScript.INSTANCE.SpawnParticle(2, Trans.position);
			break;
		case TObjectTypeE.Potato:
			EffectsManagerScript.INSTANCE.SpawnParticle(1, Trans.position);
			break;
		}
		
		if(!instant)
			curTimer = _deathTime;
		else
			goDeactive();
	}
	
	protected void goActive()
	{
		State = ObjectStatesE.Active;
	}
	protected void goDeactive()
	{
		State = ObjectStatesE.Deactive;
		ShadowTrans.gameObject.SetActive(false);
		// Disabling the game object also stops its Update and FixedUpdate until Spawn enables it
		// again.
		this.gameObject.SetActive(false);
	}

	protected void getRandomModel()
	{
		models[curModel].SetActive(false);
		
		// This can pick the same model again. With three children the index is 0, 1 or 2.
		curModel = Random.Range(0, models.Length);
		
		models[curModel].SetActive(true);
	}
}
