/*
 * Keeps three fixed pools of splash effects so that effects are reused rather than created on each
 * spawn. Awake loads the TomatoSplash, WhiteTomatoSplash and PurpleTomatoSplash prefabs and
 * instantiates 20, 12 and 16 copies, parked at y = -50. SpawnParticle hands the copies out in
 * turn, so once a pool is used up the oldest copy is restarted at the new position.
 */
using UnityEngine;

public class EffectsManagerScript : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so callers can use it only after this component has woken.
	/// </summary>
	public static EffectsManagerScript INSTANCE;
	
	protected const int _poolSize = 20;
	protected const int _whitePoolSize = 12;
	protected const int _purplePoolSize = 16;
	
	protected int nextPart;
	protected int nextWhitePart;
	protected int nextPurplePart;

	// Use this for initialization
	
	void Awake () {
		INSTANCE = this;
		EffectScript prefab = (EffectScript)Resources.Load("SpawnObjects/Effects/TomatoSplash", typeof(EffectScript));
		for(int i=0; i<_poolSize; i++)
		{
			// The pool arrays are field initializers, so they already exist here even though they
			// are declared below Awake.
			particlePool[i] =  (EffectScript)Instantiate(prefab, Vector3.up*-50, Quaternion.identity);
		}
		
		prefab = (EffectScript)Resources.Load("SpawnObjects/Effects/WhiteTomatoSplash", typeof(EffectScript));
		for(int i=0; i<_whitePoolSize; i++)
		{
			whiteParticlePool[i] =  (EffectScript)Instantiate(prefab, Vector3.up*-50, Quaternion.identity);
		}
		
		prefab = (EffectScript)Resources.Load("SpawnObjects/Effects/PurpleTomatoSplash", typeof(EffectScript));
		for(int i=0; i<_purplePoolSize; i++)
		{
			purpleParticlePool[i] =  (EffectScript)Instantiate(prefab, Vector3.up*-50, Quaternion.identity);
		}
	}
	
	protected EffectScript[] particlePool = new EffectScript[_poolSize];
	protected EffectScript[] whiteParticlePool = new EffectScript[_whitePoolSize];
	protected EffectScript[] purpleParticlePool = new EffectScript[_purplePoolSize];
	public void SpawnParticle(int type, Vector3 position)
	{
		EffectScript particle = null;
		// The type values are 0, 1 and 2, matching the three pools. Any other value leaves the
		// particle null, so nothing plays.
		switch(type)
		{
		case 0:
			particle = particlePool[nextPart];
			// This is a round-robin cursor. After slot 19 it wraps to 0, so the 21st splash reuses
			// the first copy.
			nextPart = (nextPart+1) % _poolSize;
			break;
		case 1:
			particle = whiteParticlePool[nextWhitePart];
			nextWhitePart = (nextWhitePart+1) % _whitePoolSize;
			break;
		case 2:
			particle = purpleParticlePool[nextPurplePart];
			nextPurplePart = (nextPurplePart+1) % _purplePoolSize;
			break;
		}
		if(particle == null)
			return;
		// Stopping before Play restarts an effect that may still be running from its last use.
		particle.Stop();
		particle.Trans.position = position;
		particle.Play();
	}
}
