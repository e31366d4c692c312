// Stand-in for Unity (UnityEngine.GeometryUtility): real frustum-plane and plane-box math.
using System;

namespace UnityEngine
{
	public static class GeometryUtility
	{
		// Planes in Unity's order: left, right, bottom, top, near, far; normals point inside.
		public static Plane[] CalculateFrustumPlanes(Camera camera) { return CalculateFrustumPlanes(camera.projectionMatrix * camera.worldToCameraMatrix); }
		public static Plane[] CalculateFrustumPlanes(Matrix4x4 worldToProjectionMatrix)
		{
			Plane[] planes = new Plane[6];
			CalculateFrustumPlanes(worldToProjectionMatrix, planes);
			return planes;
		}
		public static void CalculateFrustumPlanes(Camera camera, Plane[] planes) { CalculateFrustumPlanes(camera.projectionMatrix * camera.worldToCameraMatrix, planes); }
		public static void CalculateFrustumPlanes(Matrix4x4 m, Plane[] planes)
		{
			if (planes == null || planes.Length != 6) throw new ArgumentException("Planes array must be of length 6.");
			Vector4 r0 = m.GetRow(0), r1 = m.GetRow(1), r2 = m.GetRow(2), r3 = m.GetRow(3);
			planes[0] = Make(r3 + r0); planes[1] = Make(r3 - r0);
			planes[2] = Make(r3 + r1); planes[3] = Make(r3 - r1);
			planes[4] = Make(r3 + r2); planes[5] = Make(r3 - r2);
		}
		static Plane Make(Vector4 p)
		{
			Vector3 n = new Vector3(p.x, p.y, p.z);
			float len = n.magnitude;
			return len > 0f ? new Plane(n / len, p.w / len) : new Plane(Vector3.up, 0f);
		}

		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			Vector3 c = bounds.center, e = bounds.extents;
			foreach (Plane p in planes)
			{
				Vector3 n = p.normal;
				float r = e.x * Math.Abs(n.x) + e.y * Math.Abs(n.y) + e.z * Math.Abs(n.z);
				if (p.GetDistanceToPoint(c) + r < 0f) return false;
			}
			return true;
		}
	}
}
