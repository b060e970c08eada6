// A stand-in for the game engine's physics: bodies under gravity, colliders counted as axis-aligned
// boxes, contacts that send OnCollisionEnter, and ray casts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float drag;
		public float mass = 1;
		public bool isKinematic;
		public bool useGravity = true;
		internal Vector3 force;
		// A force over the next physics step.
		public void AddForce(Vector3 f) { force += f; }
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		internal abstract void Bounds(out Vector3 min, out Vector3 max);
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override void Bounds(out Vector3 min, out Vector3 max)
		{
			// Rotation moves the centre but not the box, which stays aligned to the world axes,
			// unlike a Unity box collider, which turns with its transform.
			Vector3 c = transform.TransformPoint(center), s = transform.lossyScale;
			Vector3 half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) / 2;
			min = c - half; max = c + half;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override void Bounds(out Vector3 min, out Vector3 max)
		{
			Vector3 c = transform.TransformPoint(center), s = transform.lossyScale;
			// The sphere is counted as its bounding cube, so contacts and rays near the corners
			// hit here but would miss a Unity sphere collider.
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			min = c - Vector3.one * r; max = c + Vector3.one * r;
		}
	}

	public class Collision
	{
		public GameObject gameObject;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

		static List<Collider> Colliders() { return World.Components<Collider>().Where(c => c.enabled).ToList(); }

		static Dictionary<Collider, Vector3[]> bounds = new Dictionary<Collider, Vector3[]>();

		static Vector3[] Box(Collider c, bool again = false)
		{
			Vector3[] b;
			if (again || !bounds.TryGetValue(c, out b)) { b = new Vector3[2]; c.Bounds(out b[0], out b[1]); bounds[c] = b; }
			return b;
		}

		static bool Overlap(Collider a, Collider b, float margin)
		{
			Vector3[] p = Box(a), q = Box(b);
			return p[0].x < q[1].x + margin && q[0].x < p[1].x + margin && p[0].y < q[1].y + margin && q[0].y < p[1].y + margin && p[0].z < q[1].z + margin && q[0].z < p[1].z + margin;
		}

		static bool Moving(Collider c) { Rigidbody rb = c.GetComponent<Rigidbody>(); return rb != null && !rb.isKinematic; }

		internal static void Step(float dt)
		{
			List<Collider> colliders = Colliders();
			bounds.Clear();
			List<Collider> solid = colliders.Where(c => !c.isTrigger && !Moving(c)).ToList();
			foreach (Rigidbody rb in World.Components<Rigidbody>().Where(r => !r.isKinematic).ToList())
			{
				if (rb.useGravity) rb.velocity += gravity * dt;
				rb.velocity += rb.force / rb.mass * dt;
				rb.force = Vector3.zero;
				rb.velocity *= Math.Max(0, 1 - rb.drag * dt);
				List<Collider> own = rb.gameObject.components.OfType<Collider>().Where(c => c.enabled && !c.isTrigger).ToList();
				// Moved one axis at a time, height first; a solid collider in the way stops it there.
				foreach (int axis in new[] { 1, 0, 2 })
				{
					float delta = Get(rb.velocity, axis) * dt;
					if (delta == 0) continue;
					rb.transform.position += Axis(axis, delta);
					foreach (Collider c in own) Box(c, true);
					foreach (Collider mine in own)
						foreach (Collider other in solid)
						{
							if (!Overlap(mine, other, 0)) continue;
							Vector3[] a = Box(mine), b = Box(other);
							rb.transform.position += Axis(axis, delta > 0 ? Get(b[0], axis) - Get(a[1], axis) : Get(b[1], axis) - Get(a[0], axis));
							rb.velocity -= Axis(axis, Get(rb.velocity, axis));
							foreach (Collider c in own) Box(c, true);
						}
				}
			}
			// Contacts: pairs of enabled, solid colliders of which at least one has a body.
			var now = new HashSet<Tuple<Collider, Collider>>();
			// Trigger colliders take no part in contacts, so nothing like Unity's OnTriggerEnter
			// is sent.
			List<Collider> solidAll = colliders.Where(c => !c.isTrigger).ToList();
			// A kinematic body counts here too, so a kinematic and a static collider send
			// OnCollisionEnter, unlike Unity, which needs a non-kinematic body for that.
			var withBody = new HashSet<Collider>(solidAll.Where(c => c.GetComponent<Rigidbody>() != null));
			foreach (Collider a in withBody)
				foreach (Collider b in solidAll)
				{
					if (b.gameObject == a.gameObject || (withBody.Contains(b) && b.GetHashCode() < a.GetHashCode()) || !Overlap(a, b, 0.01f)) continue;
					var pair = Tuple.Create(a, b);
					now.Add(pair);
					if (touching.Contains(pair)) continue;
					World.Send(a.gameObject, new Collision { gameObject = b.gameObject });
					World.Send(b.gameObject, new Collision { gameObject = a.gameObject });
				}
			touching = now;
		}

		static float Get(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }
		static Vector3 Axis(int axis, float value) { return axis == 0 ? new Vector3(value, 0, 0) : axis == 1 ? new Vector3(0, value, 0) : new Vector3(0, 0, value); }

		// Each enabled collider that the ray enters within maxDistance.
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
		{
			Vector3 d = direction.normalized;
			var hits = new List<RaycastHit>();
			foreach (Collider c in Colliders())
			{
				// Colliders are where the last physics step found them, or where they were made since.
				Vector3[] box = Box(c);
				Vector3 min = box[0], max = box[1];
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				bool miss = false;
				for (int axis = 0; axis < 3 && !miss; axis++)
				{
					float o = Get(origin, axis), dir = Get(d, axis), lo = Get(min, axis), hi = Get(max, axis);
					if (Math.Abs(dir) < 1e-8f) { miss = o < lo || o > hi; continue; }
					float t1 = (lo - o) / dir, t2 = (hi - o) / dir;
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (!miss && near <= far && near >= 0 && near <= maxDistance) hits.Add(new RaycastHit { collider = c });
			}
			return hits.ToArray();
		}
	}
}
