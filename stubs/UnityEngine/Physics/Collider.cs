// Stand-in for Unity (UnityEngine.Collider, BoxCollider, SphereCollider, CapsuleCollider, MeshCollider): inert shapes with world bounds from the transform,
// hit by Physics queries (spheres as spheres, the others by their world bounds).
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] bool m_IsTrigger;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

		// World axis-aligned box around a local box.
		internal Bounds WorldBox(Vector3 center, Vector3 size)
		{
			Vector3 e = size * 0.5f;
			Bounds b = new Bounds(transform.TransformPoint(center - e), Vector3.zero);
			for (int i = 1; i < 8; i++)
				b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
			return b;
		}
		public virtual Bounds bounds { get { return WorldBox(Vector3.zero, Vector3.one); } }
		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

		// Sweeps a sphere of the given radius (0: a ray) along the ray; t is the distance travelled at first contact.
		internal virtual bool Sweep(Ray ray, float radius, out float t, out Vector3 point, out Vector3 normal)
		{
			Bounds b = bounds;
			b.Expand(radius * 2f);
			t = 0f; point = normal = Vector3.zero;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			Vector3 o = ray.origin, d = ray.direction, n = Vector3.zero;
			for (int a = 0; a < 3; a++)
			{
				if (Math.Abs(d[a]) < 1e-8f) { if (o[a] < b.min[a] || o[a] > b.max[a]) return false; continue; }
				float t1 = (b.min[a] - o[a]) / d[a], t2 = (b.max[a] - o[a]) / d[a];
				Vector3 axis = Vector3.zero; axis[a] = d[a] > 0f ? -1f : 1f;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tmin) { tmin = t1; n = axis; }
				tmax = Math.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			if (tmax < 0f) return false;
			if (tmin < 0f) return radius > 0f && Overlap(o, radius, out t, out point, out normal);
			t = tmin; normal = n;
			point = bounds.ClosestPoint(ray.GetPoint(t));
			return true;
		}
		internal virtual bool Overlap(Vector3 center, float radius, out float t, out Vector3 point, out Vector3 normal)
		{
			t = 0f; point = Vector3.zero; normal = Vector3.zero;
			return (bounds.ClosestPoint(center) - center).sqrMagnitude <= radius * radius;
		}
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] Vector3 m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }
		public override Bounds bounds { get { return WorldBox(m_Center, m_Size); } }
	}

	public class SphereCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] float m_Radius = 0.5f;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		Vector3 WorldCenter { get { return transform.TransformPoint(m_Center); } }
		float WorldRadius { get { Vector3 s = transform.lossyScale; return m_Radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
		public override Bounds bounds { get { float r = WorldRadius; return new Bounds(WorldCenter, new Vector3(r, r, r) * 2f); } }

		internal override bool Sweep(Ray ray, float radius, out float t, out Vector3 point, out Vector3 normal)
		{
			Vector3 c = WorldCenter, oc = ray.origin - c;
			float R = WorldRadius, r = R + radius;
			t = 0f; point = normal = Vector3.zero;
			float b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r;
			if (q <= 0f) return radius > 0f && Overlap(ray.origin, radius, out t, out point, out normal);
			float disc = b * b - q;
			if (b > 0f || disc < 0f) return false;
			t = -b - (float)Math.Sqrt(disc);
			normal = (ray.GetPoint(t) - c).normalized;
			point = c + normal * R;
			return true;
		}
		internal override bool Overlap(Vector3 center, float radius, out float t, out Vector3 point, out Vector3 normal)
		{
			t = 0f; point = Vector3.zero; normal = Vector3.zero;
			float r = WorldRadius + radius;
			return (center - WorldCenter).sqrMagnitude <= r * r;
		}
	}

	public class CapsuleCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] float m_Radius = 0.5f;
		[SerializeField] float m_Height = 2f;
		[SerializeField] int m_Direction = 1;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }
		public int direction { get { return m_Direction; } set { m_Direction = value; } }
		public override Bounds bounds
		{
			get { Vector3 s = Vector3.one * (m_Radius * 2f); s[m_Direction] = Math.Max(m_Height, m_Radius * 2f); return WorldBox(m_Center, s); }
		}
	}

	public class MeshCollider : Collider
	{
		[SerializeField] Mesh m_SharedMesh;
		[SerializeField] bool m_Convex;

		public Mesh sharedMesh { get { return m_SharedMesh; } set { m_SharedMesh = value; } }
		public bool convex { get { return m_Convex; } set { m_Convex = value; } }
		public override Bounds bounds { get { return m_SharedMesh != null ? WorldBox(m_SharedMesh.bounds.center, m_SharedMesh.bounds.size) : WorldBox(Vector3.zero, Vector3.zero); } }
	}
}
