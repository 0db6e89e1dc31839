// Stand-in for the Unity engine's player loop: the host API (Engine), frames, levels, Time, Application, Resources,
// script messages found by reflection, and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	/// <summary>What the host calls: registers levels and resources, starts the game and runs its frames.</summary>
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static string pendingLevel;
		/// <summary>True until Start has built the first level, and while a level is built: Awake waits for the Awake pass.</summary>
		internal static bool building = true;
		static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static TimeSpan lastFrameEnd;
		static double fixedTime;
		static int frameCount;

		/// <summary>What GUI.DrawTexture drew in the last frame.</summary>
		public static readonly List<(Rect rect, Texture texture, Color color)> GuiDrawn = new List<(Rect, Texture, Color)>();

		public static void RegisterLevel(string name, Action build) { levels[name] = build; }

		/// <summary>A GameObject asset and its hierarchy become a prefab: out of the scene, never updated or destroyed by loads.</summary>
		public static void RegisterResource(string path, Object asset)
		{
			resources[path] = asset;
			if (asset is GameObject go) MarkAsset(go.transform);
		}

		static void MarkAsset(Transform t)
		{
			t.gameObject.asset = true;
			objects.Remove(t.gameObject);
			foreach (Transform c in t.children) MarkAsset(c);
		}

		/// <summary>Reads PlayerPrefs, builds the first level and gives its objects Awake.</summary>
		public static void Start(string firstLevel)
		{
			PlayerPrefs.Load();
			Load(firstLevel);
			lastFrameEnd = clock.Elapsed;
		}

		/// <summary>One frame of 1/30 s times Time.timeScale, then sleeps until 1/30 s has passed since the previous frame.</summary>
		public static void Frame()
		{
			frameCount++;
			GuiDrawn.Clear();
			float dt = 1f / 30f * Time.timeScale;
			Time.time += dt;
			Time.deltaTime = dt;
			var scripts = new List<MonoBehaviour>();
			foreach (GameObject go in objects)
				foreach (Component c in go.components) if (c is MonoBehaviour mb) scripts.Add(mb);

			foreach (MonoBehaviour mb in scripts) if (Live(mb) && !mb.started) StartScript(mb);
			for (fixedTime += dt; fixedTime >= Time.fixedDeltaTime - 1e-6; fixedTime -= Time.fixedDeltaTime)
			{
				Time.deltaTime = Time.fixedDeltaTime;
				foreach (MonoBehaviour mb in scripts) if (Live(mb) && mb.started) Call(mb, "FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
			}
			Time.deltaTime = dt;
			foreach (MonoBehaviour mb in scripts)
			{
				if (!Live(mb)) continue;
				if (!mb.started) StartScript(mb);
				if (Live(mb)) Call(mb, "Update");
			}
			ResumeCoroutines();
			foreach (MonoBehaviour mb in scripts)
				if (Live(mb) && mb.started)
				{
					GUI.color = Color.white;
					GUI.skin = null;
					Call(mb, "OnGUI");
				}

			while (pendingDestroy.Count > 0)
			{
				Object[] doomed = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in doomed) DestroyNow(o);
			}
			if (pendingLevel != null) Load(pendingLevel);

			TimeSpan wait = lastFrameEnd + TimeSpan.FromSeconds(1.0 / 30) - clock.Elapsed;
			if (wait > TimeSpan.Zero) Thread.Sleep(wait);
			lastFrameEnd = clock.Elapsed;
		}

		static bool Live(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.awoken && mb.enabled && !mb.gameObject.asset && mb.gameObject.activeInHierarchy;
		}

		static void StartScript(MonoBehaviour mb)
		{
			mb.started = true;
			Call(mb, "Start");
		}

		/// <summary>Destroys the scene objects not kept by DontDestroyOnLoad, builds the level, then the Awake pass.</summary>
		static void Load(string name)
		{
			pendingLevel = null;
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && !go.transform.root.gameObject.keep) DestroyNow(go);
			if (!levels.TryGetValue(name, out Action build))
				Debug.LogError("Level '" + name + "' is not registered");
			else
			{
				Application.loadedLevelName = name;
				building = true;
				try { build(); }
				finally { building = false; }
				foreach (GameObject go in objects.ToArray()) AwakeScripts(go);
			}
			Application.isLoadingLevel = false;
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components) c.destroyed = true;
				go.destroyed = true;
				if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
				objects.Remove(go);
			}
			else if (obj is Transform)
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'");
			else
			{
				if (obj is Component c) c.gameObject.components.Remove(c);
				obj.destroyed = true;
			}
		}

		/// <summary>Awake for the not yet awoken scripts (or just the one given) of an active scene object.</summary>
		internal static void AwakeScripts(GameObject go, MonoBehaviour only = null)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (go.destroyed || go.asset || !go.activeInHierarchy) return;
				if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed && (only == null || only == mb))
				{
					mb.awoken = true;
					Call(mb, "Awake");
				}
			}
		}

		/// <summary>After a change of activeSelf or parent: newly active objects get Awake, inactive ones lose their coroutines.</summary>
		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			if (go.activeInHierarchy == wasActive) return;
			if (!wasActive) { if (!building) AwakeTree(go.transform); }
			else foreach (Routine r in routines) if (!r.owner.gameObject.activeInHierarchy) r.dead = true;
		}

		static void AwakeTree(Transform t)
		{
			if (!t.gameObject.activeInHierarchy) return;
			AwakeScripts(t.gameObject);
			foreach (Transform c in t.children.ToArray()) AwakeTree(c);
		}

		/// <summary>The method of that name with no parameter or one (preferring one when withArgument), searched from the
		/// most derived class up to MonoBehaviour, any visibility.</summary>
		internal static MethodInfo FindMethod(Type type, string name, bool withArgument)
		{
			var key = (type, name, withArgument);
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			MethodInfo none = null, one = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && (none == null || one == null); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name)
					{
						int n = m.GetParameters().Length;
						if (n == 0 && none == null) none = m;
						if (n == 1 && one == null) one = m;
					}
			return methods[key] = withArgument ? one ?? none : none ?? one;
		}

		static void Call(MonoBehaviour mb, string message)
		{
			MethodInfo m = FindMethod(mb.GetType(), message, false);
			if (m != null && m.GetParameters().Length == 0) Invoke(mb, m, null);
		}

		/// <summary>Like Unity, an exception in a script is logged and the frame goes on.</summary>
		internal static void Invoke(object target, MethodInfo m, object[] args)
		{
			try { m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
			catch (ArgumentException e) { Debug.LogError("Failed to call " + m.Name + ": " + e.Message); }
		}

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public float waitUntil;
			public int frame;
			public bool dead;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var r = new Routine { owner = owner, body = body };
			if (Step(r)) routines.Add(r);
			return new Coroutine();
		}

		/// <summary>Runs the coroutine to its next yield; false when it has ended.</summary>
		static bool Step(Routine r)
		{
			try
			{
				if (!r.body.MoveNext()) return false;
			}
			catch (Exception e)
			{
				Debug.LogError(e);
				return false;
			}
			r.frame = frameCount;
			r.waitUntil = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : float.NegativeInfinity;
			return true;
		}

		/// <summary>After Update: resumes each coroutine whose wait is over (a plain yield waits one frame).</summary>
		static void ResumeCoroutines()
		{
			foreach (Routine r in routines.ToArray())
			{
				if (r.dead) continue;
				if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) r.dead = true;
				else if (r.frame < frameCount && Time.time >= r.waitUntil && !Step(r)) r.dead = true;
			}
			routines.RemoveAll(r => r.dead);
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		/// <summary>The frame's scaled duration; inside FixedUpdate, fixedDeltaTime.</summary>
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime => 0.02f;
		public static float timeScale { get; set; } = 1;
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }
		/// <summary>True from LoadLevel until the level is loaded at the end of the frame.</summary>
		public static bool isLoadingLevel { get; internal set; }
		public static void LoadLevel(string name)
		{
			Engine.pendingLevel = name;
			isLoadingLevel = true;
		}
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isEditor => false;
		/// <summary>NotReachable when GAME_OFFLINE is 1.</summary>
		public static NetworkReachability internetReachability =>
			Environment.GetEnvironmentVariable("GAME_OFFLINE") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	public static class Resources
	{
		/// <summary>What the host registered at the path: a prefab gives its component of the type (or itself).</summary>
		public static Object Load(string path, Type type)
		{
			if (!Engine.resources.TryGetValue(path, out Object asset)) return null;
			if (type.IsInstanceOfType(asset)) return asset;
			if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			return null;
		}
	}
}
