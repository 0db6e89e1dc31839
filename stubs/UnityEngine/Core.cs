// Stand-in for the Unity engine's object model: Object (destroyed objects equal null), GameObject, Component,
// Behaviour, MonoBehaviour, and Instantiate's deep clone of a hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		/// <summary>A component's name is its GameObject's.</summary>
		public string name
		{
			get { return this is Component c ? c.gameObject.name : objectName; }
			set { if (this is Component c) c.gameObject.name = value; else objectName = value; }
		}

		/// <summary>
		/// This gives the type's short name, such as "Mascot (GameObject)". Unity prints the full
		/// name with its namespace, as in "(UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>Destroyed at the end of the frame.</summary>
		public static void Destroy(Object obj) { if (!IsNull(obj)) Engine.pendingDestroy.Add(obj); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		/// <summary>Components of the type (or GameObjects) on active scene objects, in creation order.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Engine.objects)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				// Asking for Object or another base of GameObject returns only the GameObjects
				// here, never their components. Unity instead returns every loaded object of that
				// type, components included.
				if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
				else foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}

		public static Object Instantiate(Object original) { return Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }

		/// <summary>Clones the whole hierarchy of a GameObject (or of a component's GameObject) and returns the clone's
		/// counterpart of original; references inside the hierarchy point at the clone's own objects.</summary>
		static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (IsNull(src)) throw new ArgumentException("Instantiate: the object to clone is null or not a GameObject or component");
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var made = new List<GameObject>();
			GameObject root = CloneTree(src.transform, null, map, made);
			foreach (var pair in map)
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			root.name = src.name + "(Clone)";
			root.transform.position = place ? position : src.transform.position;
			root.transform.rotation = place ? rotation : src.transform.rotation;
			if (!Engine.building)
				foreach (GameObject go in made) Engine.AwakeScripts(go);
			return map[original];
		}

		static GameObject CloneTree(Transform s, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
		{
			GameObject g = new GameObject(s.gameObject.name) { tag = s.gameObject.tag, layer = s.gameObject.layer };
			g.active = s.gameObject.active;
			Transform t = g.transform;
			map[s.gameObject] = g;
			map[s] = t;
			made.Add(g);
			t.localPos = s.localPos;
			t.localRot = s.localRot;
			t.localScl = s.localScl;
			if (parent != null) { t.parentT = parent; parent.children.Add(t); }
			foreach (Component c in s.gameObject.components)
				if (!(c is Transform)) map[c] = g.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			foreach (Transform child in s.children) CloneTree(child, t, map, made);
			return g;
		}

		/// <summary>Engine components: every field; scripts: public and [SerializeField] fields; only values of the
		/// kinds Unity serializes (primitives, enums, strings, structs, Objects, arrays and Lists of those).</summary>
		static void CopyFields(Component s, Component d, Dictionary<Object, Object> map)
		{
			bool engine = s.GetType().Namespace == "UnityEngine";
			if (s is Behaviour b) ((Behaviour)d).enabled = b.enabled;
			for (Type t = s.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || !Copyable(f.FieldType)) continue;
					if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					f.SetValue(d, Remap(f.GetValue(s), map));
				}
		}

		static bool Copyable(Type t)
		{
			if (t.IsArray) return Copyable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(t.GetGenericArguments()[0]);
			// A field holding a plain [Serializable] class is not copied here. It keeps whatever
			// the clone's constructor gave it, whereas Unity serializes such a field into the
			// clone as a copy.
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t);
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out Object clone) ? clone : o;
			if (v is Array a)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
				return copy;
			}
			if (v is IList list && !(v is Array))
			{
				IList copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in list) copy.Add(Remap(e, map));
				return copy;
			}
			return v;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, keep, asset;
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			transform = (Transform)Attach(new Transform());
			Engine.objects.Add(this);
		}

		public Transform transform { get; }
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			Engine.ActiveChanged(this, was);
		}

		internal Component Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		/// <summary>At run time a new script on an active scene object gets Awake at once.</summary>
		public T AddComponent<T>() where T : Component
		{
			T c = (T)Attach((Component)Activator.CreateInstance(typeof(T), true));
			if (c is MonoBehaviour mb && !Engine.building) Engine.AwakeScripts(this, mb);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		/// <summary>Depth first over this object and its children; only active objects.</summary>
		internal void Collect(Type type, List<Component> found, bool firstOnly)
		{
			if (!activeInHierarchy) return;
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) { found.Add(c); if (firstOnly) return; }
			foreach (Transform child in transform.children.ToArray())
			{
				child.gameObject.Collect(type, found, firstOnly);
				if (firstOnly && found.Count > 0) return;
			}
		}

		/// <summary>Calls the method (any visibility, no or one parameter) on every enabled script of this active object.</summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			if (!destroyed && activeInHierarchy)
				foreach (Component c in components.ToArray())
				{
					if (!(c is MonoBehaviour mb) || !mb.enabled || mb.destroyed) continue;
					MethodInfo m = Engine.FindMethod(mb.GetType(), methodName, value != null);
					if (m == null) continue;
					received = true;
					Engine.Invoke(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
				}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Collider collider => GetComponent<Collider>();
		public Renderer renderer => GetComponent<Renderer>();

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public Component GetComponentInChildren(Type type)
		{
			var found = new List<Component>();
			gameObject.Collect(type, found, true);
			return found.Count > 0 ? found[0] : null;
		}
		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			var found = new List<Component>();
			gameObject.Collect(typeof(T), found, false);
			return found.ConvertAll(c => (T)c).ToArray();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

		/// <summary>Starts the coroutine method of that name (any visibility, no or one parameter).</summary>
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName, value != null);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started on " + name);
				return null;
			}
			return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal Coroutine() { }
	}

	/// <summary>Resumes the coroutine once this much scaled time has passed.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
