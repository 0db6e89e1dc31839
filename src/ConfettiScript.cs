/*
 * Caches every ParticleSystem on this object and its children in Awake, so Play and Stop can start
 * or halt them together.
 */
using UnityEngine;

public class ConfettiScript : MonoBehaviour
{
	protected ParticleSystem[] allParts;
	
	private void Awake()
	{
		this.allParts = this.transform.GetComponentsInChildren<ParticleSystem>();
		
	}
	
	public void Play()
	{
		foreach (ParticleSystem part in this.allParts)
		{
			part.Play();
		}
	}
	
	public void Stop()
	{
		foreach (ParticleSystem part in this.allParts)
		{
			part.Stop();
		}
	}
}
