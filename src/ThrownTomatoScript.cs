using UnityEngine;

/// <summary>
/// A tomato thrown at the menu's mascot: on hitting it, the mascot flinches (and cries when Cry
/// is set), then the tomato splashes and is gone.
/// </summary>
public class ThrownTomatoScript : MonoBehaviour
{
	public bool Cry;
	
	void OnCollisionEnter(Collision col)
	{
		if (col.collider.gameObject != MainMenuScript.INSTANCE.tomatoChibi.gameObject)
			return;
		
		MainMenuScript.INSTANCE.TomatoHit(this.Cry);
		EffectsManagerScript.INSTANCE.SpawnParticle(0, transform.position);
		SoundManagerScript.INSTANCE.PlaySound(SoundManagerScript.Sound.TomatoSplash1);
		Destroy(gameObject);
	}
}
