// Stand-in for the Unity engine's rendering, light, particle, audio, text and animation components: nothing is
// drawn or heard, each holds the state that the game gives it.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Material : Object
	{
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		[NonSerialized] bool instanced;
		/// <summary>This renderer's own copy of its material, made on first use.</summary>
		public Material material
		{
			get
			{
				if (!instanced)
				{
					sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
					instanced = true;
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; instanced = true; }
		}
	}

	public class Light : Behaviour
	{
		public float spotAngle = 30;
		public Texture cookie;
	}

	public class ParticleSystem : Component
	{
		public bool loop = true;
		const float duration = 1;
		bool playing;
		float startTime;
		// A system that does not loop stops by itself once its duration of a second has passed.
		public bool isPlaying { get { return playing && (loop || Time.time - startTime < duration); } }
		public void Play() { Set(true); }
		public void Stop() { Set(false); }
		void Set(bool play)
		{
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) { p.playing = play; p.startTime = Time.time; }
			playing = play;
			startTime = Time.time;
		}
	}

	public class AudioClip : Object { }

	public class AudioListener : Behaviour
	{
		public static float volume = 1;
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		/// <summary>Nothing is heard here, and a one-shot leaves no state that the game reads.</summary>
		public void PlayOneShot(AudioClip clip) { }
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public struct AnimatorStateInfo
	{
		public int nameHash { get; internal set; }
	}

	/// <summary>Has no clips: keeps the parameters it is given and always stays in Base.Idle.</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		[field: NonSerialized] public string LastTrigger { get; private set; }
		public void SetTrigger(string name) { LastTrigger = name; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { nameHash = StringToHash("Base.Idle") };

		/// <summary>CRC-32 of the UTF-8 name, as Unity computes it.</summary>
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in Encoding.UTF8.GetBytes(name))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return (int)~crc;
		}
	}

	public struct LayerMask
	{
		static readonly Dictionary<string, int> layers = new Dictionary<string, int> { ["Default"] = 0 };
		/// <summary>"Default" is 0; any other name gets the next free number from 8 up.</summary>
		public static int NameToLayer(string layerName)
		{
			lock (layers)
			{
				if (!layers.TryGetValue(layerName, out int layer)) layers[layerName] = layer = 7 + layers.Count;
				return layer;
			}
		}
	}
}
