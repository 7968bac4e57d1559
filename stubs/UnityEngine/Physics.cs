// Stand-in for Unity's UnityEngine (not the real engine): Physics queries against collider shapes and a simple rigidbody step.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotation = 112
	}

	public enum PhysicMaterialCombine { Average = 0 }

	public class PhysicMaterial : Object
	{
		public float bounciness, dynamicFriction = 0.6f, staticFriction = 0.6f, dynamicFriction2, staticFriction2;
		public Vector3 frictionDirection, frictionDirection2;
		public PhysicMaterialCombine frictionCombine, bounceCombine;
	}

	/// <summary>
	/// Unlike Unity's RaycastHit, which also reports the surface normal, the rigidbody and more,
	/// this one holds only the collider, the distance and the point.
	/// </summary>
	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
		public Vector3 point;

		public Transform transform => collider == null ? null : collider.transform;
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
	}

	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts;

		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		static readonly bool[,] ignoredLayers = new bool[32, 32];
		static readonly HashSet<long> ignoredPairs = new HashSet<long>();
		static Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();

		class Contact { public Collider a, b; public Vector3 point, normal; }

		class Entry { public Collider collider; public Rigidbody body; public Bounds bounds; }

		public static void IgnoreCollision(Collider a, Collider b) => IgnoreCollision(a, b, true);

		public static void IgnoreCollision(Collider a, Collider b, bool ignore)
		{
			if (ignore) ignoredPairs.Add(Key(a, b)); else ignoredPairs.Remove(Key(a, b));
		}

		public static void IgnoreLayerCollision(int a, int b) => IgnoreLayerCollision(a, b, true);

		public static void IgnoreLayerCollision(int a, int b, bool ignore)
		{
			ignoredLayers[a, b] = ignore;
			ignoredLayers[b, a] = ignore;
		}

		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = default;
			bool found = false;
			foreach (RaycastHit h in Cast(ray, float.PositiveInfinity, 0f))
			{
				if (!found || h.distance < hit.distance) hit = h;
				found = true;
			}
			return found;
		}

		public static RaycastHit[] RaycastAll(Ray ray) => Cast(ray, float.PositiveInfinity, 0f).ToArray();
		public static RaycastHit[] RaycastAll(Ray ray, float distance) => Cast(ray, distance, 0f).ToArray();
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction) => RaycastAll(new Ray(origin, direction));
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance) => RaycastAll(new Ray(origin, direction), distance);
		public static RaycastHit[] SphereCastAll(Ray ray, float radius) => Cast(ray, float.PositiveInfinity, radius).ToArray();

		// Unity 4 tests the colliders' bounding boxes here.
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Object.SceneComponents<Collider>())
			{
				if (!c.enabled) continue;
				Bounds b = c.bounds;
				if ((Vector3.Min(Vector3.Max(position, b.min), b.max) - position).sqrMagnitude <= radius * radius) found.Add(c);
			}
			return found.ToArray();
		}

		// Rays skip the Ignore Raycast layer (2) and colliders that they start inside, as Unity's do.
		static List<RaycastHit> Cast(Ray ray, float maxDistance, float radius)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Object.SceneComponents<Collider>())
			{
				if (!c.enabled || c.gameObject.layer == 2) continue;
				if (c.Cast(ray, radius, out float t) && t <= maxDistance)
					hits.Add(new RaycastHit { collider = c, distance = t, point = ray.GetPoint(t) });
			}
			return hits;
		}

		static long Key(Collider a, Collider b)
		{
			long x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? (x << 32) | (uint)y : (y << 32) | (uint)x;
		}

		internal static void ResetState()
		{
			gravity = new Vector3(0f, -9.81f, 0f);
			System.Array.Clear(ignoredLayers);
			ignoredPairs.Clear();
			contacts.Clear();
		}

		// One fixed step: gravity, forces, drag, motion, push-out of overlapping boxes, OnCollisionEnter/Exit.
		internal static void Simulate(float dt)
		{
			List<Entry> entries = new List<Entry>();
			foreach (Collider c in Object.SceneComponents<Collider>())
			{
				// Trigger colliders are left out of the step entirely, so no OnTriggerEnter or
				// OnTriggerExit is ever sent here, unlike Unity.
				if (c.enabled && !c.isTrigger) entries.Add(new Entry { collider = c, body = c.attachedRigidbody, bounds = c.bounds });
			}
			Dictionary<long, Contact> now = new Dictionary<long, Contact>();
			foreach (Rigidbody rb in Object.SceneComponents<Rigidbody>())
			{
				Vector3 v = rb.velocity;
				if (!rb.isKinematic)
				{
					if (rb.useGravity) v += gravity * dt;
					v = (v + rb.acceleration * dt + rb.impulse) * Mathf.Clamp01(1f - rb.drag * dt);
				}
				rb.acceleration = rb.impulse = Vector3.zero;
				if (rb.isKinematic) continue;
				RigidbodyConstraints k = rb.constraints;
				bool[] free = { (k & RigidbodyConstraints.FreezePositionX) == 0, (k & RigidbodyConstraints.FreezePositionY) == 0, (k & RigidbodyConstraints.FreezePositionZ) == 0 };
				for (int i = 0; i < 3; i++) if (!free[i]) v = Set(v, i, 0f);
				// Only the position moves: angularVelocity and torque are never applied, so bodies
				// never rotate here, unlike Unity.
				Vector3 moved = v * dt;
				rb.transform.position += moved;
				List<Entry> own = entries.FindAll(e => e.body == rb);
				foreach (Entry e in own) e.bounds.center += moved;
				foreach (Entry mine in own)
				{
					foreach (Entry other in entries)
					{
						if (Mathf.Abs(mine.bounds.center.x - other.bounds.center.x) > mine.bounds.extents.x + other.bounds.extents.x + 0.01f) continue;
						if (other.body == rb || Ignored(mine.collider, other.collider)) continue;
						Bounds a = mine.bounds, b = other.bounds;
						// Every collider is treated as its axis-aligned bounding box, so spheres
						// and rotated boxes collide by their boxes here, unlike Unity, which uses
						// the real shapes.
						Vector3 lo = Vector3.Max(a.min, b.min), hi = Vector3.Min(a.max, b.max), overlap = hi - lo;
						if (overlap.x < -0.01f || overlap.y < -0.01f || overlap.z < -0.01f) continue;
						int axis = -1;
						for (int i = 0; i < 3; i++)
							if (free[i] && (axis < 0 || Get(overlap, i) < Get(overlap, axis))) axis = i;
						if (axis < 0) axis = 1;
						float side = Get(a.center, axis) >= Get(b.center, axis) ? 1f : -1f;
						Vector3 normal = Set(Vector3.zero, axis, side);
						if (overlap.x > 0f && overlap.y > 0f && overlap.z > 0f && free[axis])
						{
							// A loose body met is pushed aside too, by the mass share, and both keep their common speed along the normal.
							Rigidbody body = other.body != null && !other.body.isKinematic && (other.body.constraints & Freeze(axis)) == 0 ? other.body : null;
							float share = body == null ? 1f : body.mass / (rb.mass + body.mass);
							Vector3 push = normal * Get(overlap, axis);
							rb.transform.position += push * share;
							foreach (Entry e in own) e.bounds.center += push * share;
							float into = Vector3.Dot(v, normal), theirs = body == null ? 0f : Vector3.Dot(body.velocity, normal);
							if (body != null)
							{
								body.transform.position -= push * (1f - share);
								foreach (Entry e in entries) if (e.body == body) e.bounds.center -= push * (1f - share);
								if (into < theirs) body.velocity += normal * ((into - theirs) * (1f - share));
							}
							if (into < theirs) v -= normal * ((into - theirs) * share);
						}
						long key = Key(mine.collider, other.collider);
						if (!now.ContainsKey(key))
							now[key] = new Contact { a = mine.collider, b = other.collider, point = (lo + hi) * 0.5f, normal = normal };
					}
				}
				rb.velocity = v;
			}
			Dictionary<long, Contact> before = contacts;
			contacts = now;
			// Only enter and exit are sent. A contact that lasts gets no OnCollisionStay here,
			// unlike Unity, which sends it on every step while the contact lasts.
			foreach (KeyValuePair<long, Contact> p in now)
				if (!before.ContainsKey(p.Key)) Send(p.Value, "OnCollisionEnter");
			foreach (KeyValuePair<long, Contact> p in before)
				if (!now.ContainsKey(p.Key)) Send(p.Value, "OnCollisionExit");
		}

		static bool Ignored(Collider a, Collider b)
		{
			return ignoredLayers[a.gameObject.layer, b.gameObject.layer] || ignoredPairs.Contains(Key(a, b));
		}

		static void Send(Contact c, string message)
		{
			Deliver(c.a, c.b, c.point, c.normal, message);
			Deliver(c.b, c.a, c.point, -c.normal, message);
		}

		// The message goes to the object of the receiving collider's rigidbody, or of the collider itself.
		static void Deliver(Collider to, Collider other, Vector3 point, Vector3 normal, string message)
		{
			if (to == null || other == null) return;
			Rigidbody body = to.attachedRigidbody;
			GameObject target = body != null ? body.gameObject : to.gameObject;
			ContactPoint[] points = { new ContactPoint { point = point, normal = normal } };
			PlayerLoop.SendMessage(target, message, new Collision { collider = other, contacts = points });
		}

		static RigidbodyConstraints Freeze(int axis) => axis == 0 ? RigidbodyConstraints.FreezePositionX : axis == 1 ? RigidbodyConstraints.FreezePositionY : RigidbodyConstraints.FreezePositionZ;

		static float Get(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

		static Vector3 Set(Vector3 v, int i, float f)
		{
			if (i == 0) v.x = f; else if (i == 1) v.y = f; else v.z = f;
			return v;
		}
	}
}
