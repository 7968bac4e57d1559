// Stand-in for Unity's UnityEngine (not the real engine): colliders with world bounds and ray tests against their shapes.
using System;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool enabled = true, isTrigger;
		PhysicMaterial shared;
		bool instanced;

		public PhysicMaterial sharedMaterial
		{
			get => shared;
			set { shared = value; instanced = false; }
		}

		// Like Unity, the first read makes this collider its own copy of the shared material.
		public PhysicMaterial material
		{
			get
			{
				if (!instanced) shared = shared == null ? new PhysicMaterial() : (PhysicMaterial)Instantiate(shared);
				instanced = true;
				return shared;
			}
			set { shared = value; instanced = true; }
		}

		public abstract Bounds bounds { get; }

		internal Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		// Distance along the ray to where it enters the shape grown by radius; false when it misses or starts inside.
		internal abstract bool Cast(Ray ray, float radius, out float distance);

		internal static Bounds BoxBounds(Matrix4x4 m, Vector3 center, Vector3 size)
		{
			Bounds b = new Bounds(m.MultiplyPoint3x4(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
				b.Encapsulate(m.MultiplyPoint3x4(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1))));
			return b;
		}

		// The ray is taken into the box's local space, where the box is axis-aligned; the ray parameter is unchanged.
		internal bool BoxCast(Ray ray, Vector3 center, Vector3 size, float radius, out float distance)
		{
			distance = 0f;
			Matrix4x4 w2l = transform.worldToLocalMatrix;
			Vector3 o = w2l.MultiplyPoint3x4(ray.origin), d = w2l.MultiplyVector(ray.direction), s = transform.lossyScale;
			// The box is grown by the radius on each axis, scaled into local units, so its edges
			// and corners stay square; a Unity sphere cast sweeps a rounded shape and can miss
			// near a corner that counts as a hit here.
			Vector3 grow = radius > 0f ? new Vector3(radius / Math.Abs(s.x), radius / Math.Abs(s.y), radius / Math.Abs(s.z)) : Vector3.zero;
			Vector3 lo = center - size * 0.5f - grow, hi = center + size * 0.5f + grow;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
				float l = i == 0 ? lo.x : i == 1 ? lo.y : lo.z, h = i == 0 ? hi.x : i == 1 ? hi.y : hi.z;
				if (di == 0f)
				{
					if (oi < l || oi > h) return false;
					continue;
				}
				float t1 = (l - oi) / di, t2 = (h - oi) / di;
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			distance = tmin;
			return tmin > 0f && tmin <= tmax;
		}

		internal static bool SphereCast(Ray ray, Vector3 c, float r, out float distance)
		{
			distance = 0f;
			Vector3 m = ray.origin - c;
			float b = Vector3.Dot(m, ray.direction), q = m.sqrMagnitude - r * r, disc = b * b - q;
			if (q <= 0f || disc < 0f) return false;
			distance = -b - Mathf.Sqrt(disc);
			return distance >= 0f;
		}

		internal static float MaxAbs(Vector3 v) => Math.Max(Math.Abs(v.x), Math.Max(Math.Abs(v.y), Math.Abs(v.z)));
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;

		public override Bounds bounds => BoxBounds(transform.localToWorldMatrix, center, size);

		internal override bool Cast(Ray ray, float radius, out float distance) => BoxCast(ray, center, size, radius, out distance);
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		float worldRadius => radius * MaxAbs(transform.lossyScale);

		public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.one * (2f * worldRadius));

		internal override bool Cast(Ray ray, float r, out float distance) => SphereCast(ray, transform.TransformPoint(center), worldRadius + r, out distance);
	}

	// Upright along the local y axis, Unity's default direction.
	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2f;

		/// <summary>
		/// With no direction field, a capsule that Unity would set along x or z is still built
		/// along y here.
		/// </summary>
		void Segment(out Vector3 a, out Vector3 b, out float r)
		{
			Vector3 s = transform.lossyScale, c = transform.TransformPoint(center), up = transform.rotation * Vector3.up;
			r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z));
			float half = Math.Max(0f, height * Math.Abs(s.y) * 0.5f - r);
			a = c - up * half;
			b = c + up * half;
		}

		public override Bounds bounds
		{
			get
			{
				Segment(out Vector3 a, out Vector3 b, out float r);
				Bounds box = new Bounds(a, Vector3.one * (2f * r));
				box.Encapsulate(new Bounds(b, Vector3.one * (2f * r)));
				return box;
			}
		}

		internal override bool Cast(Ray ray, float grow, out float distance)
		{
			Segment(out Vector3 a, out Vector3 b, out float r);
			r += grow;
			distance = float.PositiveInfinity;
			Vector3 ba = b - a, oa = ray.origin - a, d = ray.direction;
			float baba = ba.sqrMagnitude, bard = Vector3.Dot(ba, d), baoa = Vector3.Dot(ba, oa);
			float along = baba > 0f ? Mathf.Clamp01(baoa / baba) : 0f;
			if ((oa - ba * along).sqrMagnitude <= r * r) return false;
			float k2 = baba - bard * bard, k1 = baba * Vector3.Dot(oa, d) - baoa * bard, k0 = baba * oa.sqrMagnitude - baoa * baoa - r * r * baba;
			float h = k1 * k1 - k2 * k0;
			if (k2 > 1e-9f && h >= 0f)
			{
				float t = (-k1 - Mathf.Sqrt(h)) / k2, y = baoa + t * bard;
				if (t >= 0f && y > 0f && y < baba) distance = t;
			}
			if (SphereCast(ray, a, r, out float ta)) distance = Math.Min(distance, ta);
			if (SphereCast(ray, b, r, out float tb)) distance = Math.Min(distance, tb);
			return distance < float.PositiveInfinity;
		}
	}

	// Tested as the box of its mesh's bounds.
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;

		public override Bounds bounds
		{
			get
			{
				if (sharedMesh == null) return new Bounds(transform.position, Vector3.zero);
				Bounds b = sharedMesh.bounds;
				return BoxBounds(transform.localToWorldMatrix, b.center, b.size);
			}
		}

		/// <summary>
		/// Unity tests the mesh's triangles, so a ray through an empty corner of the box hits here
		/// but misses there.
		/// </summary>
		internal override bool Cast(Ray ray, float radius, out float distance)
		{
			distance = 0f;
			if (sharedMesh == null) return false;
			Bounds b = sharedMesh.bounds;
			return BoxCast(ray, b.center, b.size, radius, out distance);
		}
	}
}
