// Stand-in for Unity (UnityEngine.Physics, RaycastHit, QueryTriggerInteraction): ray and sphere casts tested for real against the enabled colliders in the scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

	public struct RaycastHit
	{
		internal Collider m_Collider;
		internal Vector3 m_Point, m_Normal;
		internal float m_Distance;

		public Collider collider { get { return m_Collider; } }
		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public const int IgnoreRaycastLayer = 4;
		public const int AllLayers = -1;

		static Physics() { UnityHost.Resetting += () => { queriesHitTriggers = true; gravity = new Vector3(0f, -9.81f, 0f); }; }
		public static bool queriesHitTriggers { get; set; } = true;
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(ray, out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
		{
			RaycastHit[] hits = Cast(ray, 0f, maxDistance, layerMask, queryTriggerInteraction);
			hitInfo = new RaycastHit();
			foreach (RaycastHit h in hits) if (hitInfo.m_Collider == null || h.m_Distance < hitInfo.m_Distance) hitInfo = h;
			return hitInfo.m_Collider != null;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return Cast(ray, 0f, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal); }
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance, int layerMask) { return Cast(ray, radius, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal); }
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask) { return Cast(new Ray(origin, direction), radius, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal); }

		static bool Candidate(Collider c, int layerMask, QueryTriggerInteraction q)
		{
			if (!c.enabled || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0) return false;
			return !c.isTrigger || q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
		}
		static RaycastHit[] Cast(Ray ray, float radius, float maxDistance, int layerMask, QueryTriggerInteraction q)
		{
			List<RaycastHit> r = new List<RaycastHit>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!Candidate(c, layerMask, q)) continue;
				float t; Vector3 p, n;
				if (c.Sweep(ray, radius, out t, out p, out n) && t <= maxDistance)
					r.Add(new RaycastHit { m_Collider = c, m_Distance = t, m_Point = p, m_Normal = n });
			}
			return r.ToArray();
		}
	}
}
