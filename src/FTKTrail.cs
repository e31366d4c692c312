/*
 * Emits a trail from this transform. While m_Emit is set, Update takes a pooled FTKTrailFragment
 * from FTKTrailManager and binds it here. When that fragment reports m_Dead, the reference is
 * dropped and the next frame spawns a new one. When emission stops, the fragment is told to stop
 * tracking and is released to fade on its own. m_LastPos is refreshed every frame and seeds each
 * new fragment's start.
 */
using System;
using UnityEngine;

public class FTKTrail : MonoBehaviour
{
	private void OnEnable()
	{
		this.m_LastPos = base.transform.position;
	}

	private void Start()
	{
	}

	private void Update()
	{
		if (this.m_Emit)
		{
			if (this.m_Fragment == null)
			{
				this.m_Fragment = FTKTrailManager.Instance.SpawnFragment();
				this.m_Fragment.Init(this);
			}
			else if (this.m_Fragment && this.m_Fragment.m_Dead)
			{
				this.m_Fragment = null;
			}
		}
		else if (this.m_Fragment != null)
		{
			this.m_Fragment.m_Tracking = false;
			this.m_Fragment = null;
		}
		// This runs after the spawn check, so Init receives the previous frame's position as the
		// fragment's start.
		this.m_LastPos = base.transform.position;
	}

	public FTKTrail()
	{
	}

	public FTKTrail.FTKTrailOption m_Options;

	public Material m_Material;

	public bool m_Emit;

	private FTKTrailFragment m_Fragment;

	[NonSerialized]
	public Vector3 m_LastPos;

	[NonSerialized]
	public Vector3 m_CpZeroMniusOne;

	[NonSerialized]
	public Vector3 m_CpLastPlusOne;

	private int[] m_TriangleIndinces;

	[Serializable]
	public class FTKTrailOption
	{
		public Color32 m_Color;

		public float m_LifeTime = 1f;

		public float m_Width = 0.1f;

		public bool m_TextureStretch;

		public float m_TextureRepeatDistance = 1f;

		public float m_MinTriggerDist = 0.1f;

		public float m_MinControlPointDist = 0.1f;

		public float m_SubDDist = 0.1f;

		public AnimationCurve m_WidthOverLength;

		public AnimationCurve m_AlphaOverLength;

		public float m_MotionSmoothing;

		/// <summary>
		/// Copies field by field. The AnimationCurve fields are reference assignments, so both
		/// options share the same curve objects.
		/// </summary>
		public void CopyFrom(FTKTrail.FTKTrailOption _from)
		{
			this.m_Color = _from.m_Color;
			this.m_LifeTime = _from.m_LifeTime;
			this.m_Width = _from.m_Width;
			this.m_TextureStretch = _from.m_TextureStretch;
			this.m_TextureRepeatDistance = _from.m_TextureRepeatDistance;
			this.m_MinTriggerDist = _from.m_MinTriggerDist;
			this.m_MinControlPointDist = _from.m_MinControlPointDist;
			this.m_SubDDist = _from.m_SubDDist;
			this.m_WidthOverLength = _from.m_WidthOverLength;
			this.m_AlphaOverLength = _from.m_AlphaOverLength;
			this.m_MotionSmoothing = _from.m_MotionSmoothing;
		}
	}
}
