// Stand-in for Unity (UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer): inert, keeps materials, property block and flags; draws nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material[] m_Materials = new Material[0];
		[SerializeField] bool m_UseLightProbes = true;
		readonly HashSet<Material> m_Own = new HashSet<Material>(ReferenceEqualityComparer.Instance);
		readonly MaterialPropertyBlock m_Block = new MaterialPropertyBlock();

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool useLightProbes { get { return m_UseLightProbes; } set { m_UseLightProbes = value; } }

		public Material sharedMaterial { get { return m_Materials.Length > 0 ? m_Materials[0] : null; } set { SetFirst(value); } }
		public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); } }
		// Like Unity, reading material(s) gives this renderer its own copies of shared materials.
		public Material material { get { Material[] m = materials; return m.Length > 0 ? m[0] : null; } set { SetFirst(value); } }
		public Material[] materials
		{
			get
			{
				for (int i = 0; i < m_Materials.Length; i++)
				{
					Material m = m_Materials[i];
					if (m == null || m_Own.Contains(m)) continue;
					m_Materials[i] = new Material(m) { name = m.name + " (Instance)" };
					m_Own.Add(m_Materials[i]);
				}
				return (Material[])m_Materials.Clone();
			}
			set { sharedMaterials = value; }
		}
		void SetFirst(Material m)
		{
			if (m_Materials.Length == 0) m_Materials = new Material[1];
			else m_Materials = (Material[])m_Materials.Clone();
			m_Materials[0] = m;
		}

		public void SetPropertyBlock(MaterialPropertyBlock properties) { m_Block.Clear(); if (properties != null) properties.m_Props.CopyTo(m_Block.m_Props); }
		public void GetPropertyBlock(MaterialPropertyBlock dest) { dest.Clear(); m_Block.m_Props.CopyTo(dest.m_Props); }
		public void UpdateGIMaterials() { }
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		[SerializeField] Mesh m_Mesh;
		[SerializeField] bool m_UpdateWhenOffscreen;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
		public bool updateWhenOffscreen { get { return m_UpdateWhenOffscreen; } set { m_UpdateWhenOffscreen = value; } }
	}
}
