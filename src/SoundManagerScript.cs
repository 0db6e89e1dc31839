/*
 * Plays sound effects through the AudioSources on this object's children, used as a pool:
 * one-shots rotate through the front channels while the last loopReserves channels are kept for
 * looping clips. Clips are loaded from Resources in Start into an array indexed by the Sound enum,
 * so PlaySound, PlayLoop and StopLoop depend on Start having run. Volume is set on the global
 * listener.
 */
using UnityEngine;

public class SoundManagerScript : MonoBehaviour {
	public static SoundManagerScript INSTANCE;
	/// <summary>
	/// Number of trailing channels that PlayLoop and StopLoop search.
	/// </summary>
	protected int loopReserves = 1;

	public enum Sound {
		TomatoWalkLoop,
		TomatoSplash1,
		TomatoSplash2,
		TomatoSplash3,
		ButtonSound1,
		ButtonSound2
	}

	protected AudioClip[] clips;

	protected AudioListener listener;
	protected AudioSource[] soundChannels;

	protected int nextChannel = 0;

	protected int numberOfSoundsTotal = 0;

	protected void Awake() {
		INSTANCE = this;
	}

	protected void Start() {
		listener = (AudioListener)transform.GetComponent(typeof(AudioListener));
		soundChannels = transform.GetComponentsInChildren<AudioSource>();
		nextChannel = 0;

		// Sized by the enum count so each Sound value indexes its own slot.
		clips = new AudioClip[System.Enum.GetValues(typeof(Sound)).Length];
		clips[(int)Sound.TomatoSplash1] = (AudioClip)Resources.Load("Sounds/tomato_splash01", typeof(AudioClip));
		clips[(int)Sound.TomatoSplash2] = (AudioClip)Resources.Load("Sounds/tomato_splash02", typeof(AudioClip));
		clips[(int)Sound.TomatoSplash3] = (AudioClip)Resources.Load("Sounds/tomato_splash04", typeof(AudioClip));
		clips[(int)Sound.TomatoWalkLoop] = (AudioClip)Resources.Load("Sounds/tomato_footsteps_loud", typeof(AudioClip));
		clips[(int)Sound.ButtonSound1] = (AudioClip)Resources.Load("Sounds/button_click", typeof(AudioClip));
		clips[(int)Sound.ButtonSound2] = (AudioClip)Resources.Load("Sounds/button_click01", typeof(AudioClip));

		SetVolume(0.5f);
	}

	public void PlaySound(Sound toPlay, float volume = 1f) {
		soundChannels[nextChannel].volume = volume;
		soundChannels[nextChannel].PlayOneShot(clips[(int)toPlay]);
		// Round-robin that skips the reserved tail: with 4 channels and loopReserves 1,
		// nextChannel goes 0, 1, 2, then (2+1)%4 = 3 is reserved and resets to 0.
		nextChannel = (nextChannel+1)%soundChannels.Length;
		if(nextChannel >= soundChannels.Length-loopReserves)
			nextChannel = 0;
	}

	public void PlayLoop(Sound toLoop, float volume = 1f) {
		// Starts the clip on the first idle reserved channel, searching from the last; if every
		// reserved channel is busy nothing plays.
		for(int i = soundChannels.Length-1; i >= soundChannels.Length-loopReserves; i--) {
			if(!soundChannels[i].isPlaying) { 
				soundChannels[i].clip = clips[(int)toLoop];
				soundChannels[i].loop = true;
				soundChannels[i].volume = volume;
				soundChannels[i].Play();
				break;
			}
		}
	}

	public void StopLoop(Sound toStop) {
		// Stops only the first reserved channel found playing that clip.
		for(int i = soundChannels.Length-1; i >= soundChannels.Length-loopReserves; i--) {
			if(soundChannels[i].clip == clips[(int)toStop] && soundChannels[i].isPlaying) { 
				soundChannels[i].Stop();
				break;
			}
		}
	}

	public void SetVolume(float volume) {
		// AudioListener.volume is static, so this scales all audio, not just these channels.
		AudioListener.volume = volume;
	}
}
