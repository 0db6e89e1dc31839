/*
 * Play and Stop forward to the single assigned Part1 particle system.
 */
using UnityEngine;

public class EffectScript : MonoBehaviour
{	
	public Transform Trans;
	
	public ParticleSystem Part1;
	
	public void Play()
	{
		this.Part1.Play();
	}
	
	public void Stop()
	{
		this.Part1.Stop();
	}
}
