// Stand-in for the Unity engine's physics: rigidbodies without gravity, box colliders, contact messages and ray casts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		/// <summary>The transform of the collider's rigidbody if it has one, else of the collider.</summary>
		public Transform transform { get { Rigidbody rb = collider == null ? null : collider.attachedRigidbody; return rb != null ? rb.transform : collider == null ? null : collider.transform; } }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1;
		public bool isKinematic;
		[NonSerialized] internal Vector3 force;
		/// <summary>Adds a force (Force mode) for the next physics step.</summary>
		public void AddForce(Vector3 force) { this.force += force; }
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	public static class Physics
	{
		static readonly List<(Collider a, Collider b, bool trigger)> pairs = new List<(Collider, Collider, bool)>();

		static bool Live(Collider c) => c != null && c.enabled && c.gameObject.activeInHierarchy;

		static void LocalBox(Collider c, out Vector3 min, out Vector3 max)
		{
			BoxCollider b = c as BoxCollider;
			Vector3 half = (b != null ? b.size : Vector3.one) * 0.5f;
			min = -half;
			max = half;
		}

		static (Vector3 min, Vector3 max) WorldBox(Collider c)
		{
			LocalBox(c, out Vector3 lo, out Vector3 hi);
			Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
			for (int i = 0; i < 8; i++)
			{
				Vector3 p = c.transform.TransformPoint(new Vector3((i & 1) == 0 ? lo.x : hi.x, (i & 2) == 0 ? lo.y : hi.y, (i & 4) == 0 ? lo.z : hi.z));
				for (int k = 0; k < 3; k++) { min[k] = Math.Min(min[k], p[k]); max[k] = Math.Max(max[k], p[k]); }
			}
			return (min, max);
		}

		static bool Same((Collider a, Collider b, bool) p, (Collider a, Collider b, bool) q) =>
			ReferenceEquals(p.a, q.a) && ReferenceEquals(p.b, q.b) || ReferenceEquals(p.a, q.b) && ReferenceEquals(p.b, q.a);

		static void Send(Collider to, string message, object arg)
		{
			if (to != null) to.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>One physics step: moves the rigidbodies, then sends the contact messages of pairs that began or ended.</summary>
		public static void Simulate(float dt)
		{
			foreach (Rigidbody rb in Object.FindObjectsOfType(typeof(Rigidbody)))
			{
				if (!rb.isKinematic)
				{
					// Only added forces change the velocity here, with no gravity, drag or spin,
					// unlike Unity, whose rigidbodies fall under gravity by default.
					rb.velocity += rb.force / rb.mass * dt;
					rb.transform.position += rb.velocity * dt;
				}
				rb.force = Vector3.zero;
			}

			var cols = new List<Collider>();
			var boxes = new List<(Vector3 min, Vector3 max)>();
			var bodies = new List<Rigidbody>();
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
				if (Live(c)) { cols.Add(c); boxes.Add(WorldBox(c)); bodies.Add(c.attachedRigidbody); }
			var now = new List<(Collider a, Collider b, bool trigger)>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					if (bodies[i] == null && bodies[j] == null || ReferenceEquals(bodies[i], bodies[j])) continue;
					var (p, q) = (boxes[i], boxes[j]);
					// Contacts come from world-aligned boxes around each collider, which are
					// larger than a rotated box, and overlapping solids are never pushed apart,
					// unlike Unity, which tests the collider's own shape and resolves the contact.
					if (p.min.x <= q.max.x && q.min.x <= p.max.x && p.min.y <= q.max.y && q.min.y <= p.max.y && p.min.z <= q.max.z && q.min.z <= p.max.z)
						now.Add((cols[i], cols[j], cols[i].isTrigger || cols[j].isTrigger));
				}

			foreach (var p in pairs.ToArray())
				if (!now.Exists(n => Same(n, p)))
				{
					pairs.Remove(p);
					// Ending contacts send only OnTriggerExit: a solid pair ends without
					// OnCollisionExit, and no Stay messages are sent, unlike Unity.
					if (p.trigger) { Send(p.a, "OnTriggerExit", p.b); Send(p.b, "OnTriggerExit", p.a); }
				}
			foreach (var n in now)
				if (!pairs.Exists(p => Same(p, n)))
				{
					pairs.Add(n);
					if (n.trigger) { Send(n.a, "OnTriggerEnter", n.b); Send(n.b, "OnTriggerEnter", n.a); }
					else { Send(n.a, "OnCollisionEnter", new Collision { collider = n.b }); Send(n.b, "OnCollisionEnter", new Collision { collider = n.a }); }
				}
		}

		/// <summary>The nearest enabled collider of an active object along the ray (triggers too; not one the ray starts in).</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit();
			float best = float.PositiveInfinity;
			bool found = false;
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
			{
				if (!Live(c)) continue;
				LocalBox(c, out Vector3 lo, out Vector3 hi);
				// In local space the ray keeps its parameter: local(origin + t * dir) = o + t * d.
				Vector3 o = c.transform.InverseTransformPoint(ray.origin), d = c.transform.InverseTransformPoint(ray.origin + ray.direction) - o;
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				for (int k = 0; k < 3 && near <= far; k++)
				{
					if (Math.Abs(d[k]) < 1e-12f)
					{
						if (o[k] < lo[k] || o[k] > hi[k]) far = float.NegativeInfinity;
						continue;
					}
					float t1 = (lo[k] - o[k]) / d[k], t2 = (hi[k] - o[k]) / d[k];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near > far || near < 0 || near > best) continue;
				best = near;
				found = true;
				hit = new RaycastHit { collider = c };
			}
			return found;
		}
	}
}
