// Stand-in for Unity (UnityEngine.Mesh, MeshFilter): inert geometry holder; bounds and normals recalculated for real.
using System;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		[SerializeField] Vector3[] m_Vertices = new Vector3[0];
		[SerializeField] Vector3[] m_Normals = new Vector3[0];
		[SerializeField] Vector2[] m_UV = new Vector2[0];
		[SerializeField] Color32[] m_Colors32 = new Color32[0];
		[SerializeField] int[] m_Triangles = new int[0];
		[SerializeField] Bounds m_Bounds;

		public Mesh() { }
		internal Mesh(Mesh src)
		{
			name = src.name;
			m_Vertices = src.m_Vertices; m_Normals = src.m_Normals; m_UV = src.m_UV; m_Colors32 = src.m_Colors32; m_Triangles = src.m_Triangles; m_Bounds = src.m_Bounds;
		}

		// Arrays are copied in and out, as Unity does, so holders never share them.
		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); RecalculateBounds(); } }
		public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = value == null ? new Vector3[0] : (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])m_UV.Clone(); } set { m_UV = value == null ? new Vector2[0] : (Vector2[])value.Clone(); } }
		public Color32[] colors32 { get { return (Color32[])m_Colors32.Clone(); } set { m_Colors32 = value == null ? new Color32[0] : (Color32[])value.Clone(); } }
		public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = value == null ? new int[0] : (int[])value.Clone(); RecalculateBounds(); } }
		public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0) { m_Bounds = new Bounds(); return; }
			Vector3 min = m_Vertices[0], max = m_Vertices[0];
			foreach (Vector3 v in m_Vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
			m_Bounds = new Bounds((min + max) * 0.5f, max - min);
		}
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[m_Vertices.Length];
			for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
			{
				int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
				if (a >= n.Length || b >= n.Length || c >= n.Length) continue;
				Vector3 f = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
				n[a] += f; n[b] += f; n[c] += f;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			m_Normals = n;
		}
	}

	public sealed class MeshFilter : Component
	{
		[SerializeField] Mesh m_Mesh;
		bool m_Owned;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_Owned = false; } }
		// Like Unity, the first read gives this filter its own copy of a shared mesh.
		public Mesh mesh
		{
			get { if (!m_Owned && m_Mesh != null) { m_Mesh = new Mesh(m_Mesh) { name = m_Mesh.name + " Instance" }; } m_Owned = true; return m_Mesh; }
			set { m_Mesh = value; m_Owned = true; }
		}
	}
}
