using System;
using System.Collections.Generic;
using UnityEngine;

public class FTKTrailFragment : MonoBehaviour
{
	public void Init(FTKTrail _trail)
	{
		this.m_Trail = _trail;
		this.m_TrackPos = _trail.transform;
		Vector3 vector = base.transform.position = _trail.m_LastPos;
		this.m_LastPos = vector;
		base.GetComponent<MeshRenderer>().sharedMaterial = _trail.m_Material;
		this.m_Tracking = true;
		base.gameObject.layer = _trail.gameObject.layer;
		this.m_Options.CopyFrom(this.m_Trail.m_Options);
	}

	private void Awake()
	{
		this.m_ControlPoints = new List<Vector3>();
		this.m_ControlUps = new List<Vector4>();
	}

	private void OnEnable()
	{
		if (this.m_ControlPoints.Count != 0)
		{
			Debug.LogError("FTKTrailFragment Error");
		}
		this.m_Dead = false;
		this.m_Average = Vector3.zero;
	}

	private void OnDisable()
	{
		this.m_ControlPoints.Clear();
		this.m_ControlUps.Clear();
	}

	public void LateUpdate()
	{
		if (this.m_TrackPos == null)
		{
			this.m_Tracking = false;
		}
		if (this.m_Tracking)
		{
			Vector3 vector = this.m_TrackPos.position - this.m_LastPos;
			this.m_Average = vector;
			float magnitude = vector.magnitude;
			if (magnitude > this.m_Options.m_MinControlPointDist)
			{
				Vector3 vector2 = this.m_LastPos + vector;
				this.m_LastPos = vector2;
				Vector3 a = vector / magnitude;
				Vector3 b = this.m_TrackPos.up;
				Vector3 vector3 = Vector3.Cross(a, b);
				vector3.Normalize();
				Vector3 lhs = Vector3.Cross(vector3, a);
				lhs.Normalize();
				this.m_ControlPoints.Add(base.transform.InverseTransformPoint(vector2));
				Vector3 vector4 = base.transform.InverseTransformDirection(lhs);
				Vector4 item = new Vector4(vector4.x, vector4.y, vector4.z, this.m_Options.m_LifeTime);
				this.m_ControlUps.Add(item);
			}
		}
		this.m_Dead = true;
		float deltaTime = Time.deltaTime;
		for (int i = 0; i < this.m_ControlUps.Count; i++)
		{
			Vector4 value = this.m_ControlUps[i];
			value.w -= deltaTime;
			this.m_ControlUps[i] = value;
			this.m_Dead = (this.m_Dead && value.w <= 0f);
		}
		if (this.m_Dead)
		{
			FTKTrailManager.Instance.RetireFragment(this);
		}
		else if (this.m_ControlPoints.Count >= 2)
		{
			this.GenerateFragment();
		}
	}

	private void GenerateFragment()
	{
		MeshFilter component = base.GetComponent<MeshFilter>();
		Mesh mesh = component.mesh;
		float num = this.m_Options.m_Width * 0.5f;
		FTKTrailFragment.SplineSegmentCatmull splineSegmentCatmull = new FTKTrailFragment.SplineSegmentCatmull();
		Vector3[] array = this.m_ControlPoints.ToArray();
		Vector4[] array2 = this.m_ControlUps.ToArray();
		int i = 0;
		Vector3 vector = new Vector3(array2[i].x, array2[i].y, array2[i].z);
		Vector3 vector2 = array[i];
		byte b = (byte)(Mathf.Clamp01(array2[i].w / this.m_Options.m_LifeTime) * 255f);
		Vector3 vector3 = vector2;
		FTKTrailManager.gVertexBuffer[0] = vector2;
		FTKTrailManager.gColorBuffer[0] = new Color32(this.m_Options.m_Color.r, this.m_Options.m_Color.g, this.m_Options.m_Color.b, b);
		FTKTrailManager.gVertexBuffer[1] = vector;
		FTKTrailManager.gColorBuffer[1] = new Color32(this.m_Options.m_Color.r, this.m_Options.m_Color.g, this.m_Options.m_Color.b, b);
		FTKTrailManager.gDistanceBuffer[0] = 0f;
		int j = 2;
		int num2 = 1;
		int num3 = 0;
		float num4 = 0f;
		int num5 = 0;
		Vector3 vector4 = array[1] - array[0];
		Vector3 p = array[0] - vector4 * 0.5f;
		Vector3 p2;
		if (array.Length > 2)
		{
			p2 = array[2];
		}
		else
		{
			p2 = array[1] + vector4 * 0.5f;
		}
		int num6 = array.Length - 1;
		while (num6 - i >= 1)
		{
			Vector3 vector5 = array[i + 1] - array[i];
			float magnitude = vector5.magnitude;
			splineSegmentCatmull.Set(p, array[i], array[i + 1], p2);
			int num7 = Mathf.Max(1, (int)(magnitude / this.m_Options.m_SubDDist + 0.5f));
			float num8 = 1f / (float)num7;
			float num9 = num8;
			Vector3 a = new Vector3(array2[i].x, array2[i].y, array2[i].z);
			Vector3 b2 = new Vector3(array2[i + 1].x, array2[i + 1].y, array2[i + 1].z);
			float a2 = (float)((byte)(Mathf.Clamp01(array2[i].w / this.m_Options.m_LifeTime) * 255f));
			float to = (float)((byte)(Mathf.Clamp01(array2[i + 1].w / this.m_Options.m_LifeTime) * 255f));
			p = array[i];
			if (num6 - i > 2)
			{
				p2 = array[i + 3];
			}
			else if (num6 - i > 1)
			{
				Vector3 vector6 = array[i + 2] - array[i + 1];
				p2 = array[i + 2] + vector6 * 0.5f;
			}
			do
			{
				vector2 = splineSegmentCatmull.Eval(num9);
				vector5 = vector2 - vector3;
				float magnitude2 = vector5.magnitude;
				if (num2 >= FTKTrailManager.gMaxPointSize)
				{
					return;
				}
				FTKTrailManager.gDistanceBuffer[num2] = magnitude2;
				num4 += magnitude2;
				vector = Vector3.Slerp(a, b2, num9);
				b = (byte)Mathf.Lerp(a2, to, num9);
				Color32 color = new Color32(this.m_Options.m_Color.r, this.m_Options.m_Color.g, this.m_Options.m_Color.b, b);
				FTKTrailManager.gVertexBuffer[j] = vector2;
				FTKTrailManager.gColorBuffer[j] = color;
				j++;
				FTKTrailManager.gVertexBuffer[j] = vector;
				FTKTrailManager.gColorBuffer[j] = color;
				j++;
				if (j > FTKTrailManager.gVertexBuffer.Length)
				{
					Debug.LogError("Buffer Full");
				}
				vector3 = vector2;
				num3++;
				num2++;
				if (num2 > FTKTrailManager.gMaxPointSize)
				{
					Debug.LogError("Buffer full");
					break;
				}
				num9 += num8;
				num7--;
			}
			while (num7 > 0);
			num5++;
			i++;
		}
		j = 0;
		float num10 = 0f;
		for (int k = 0; k < num2; k++)
		{
			num10 += FTKTrailManager.gDistanceBuffer[k];
			float time = num10 / num4;
			float num11 = this.m_Options.m_AlphaOverLength.Evaluate(time);
			float t = this.m_Options.m_WidthOverLength.Evaluate(time);
			Vector3 vector7 = FTKTrailManager.gVertexBuffer[j];
			Vector3 vector8 = FTKTrailManager.gVertexBuffer[j + 1];
			FTKTrailManager.gVertexBuffer[j] = vector7 + vector8 * num * t;
			Color32 color2 = FTKTrailManager.gColorBuffer[j];
			color2.a = (byte)((float)color2.a / 255f * num11 * 255f);
			FTKTrailManager.gColorBuffer[j] = color2;
			j++;
			FTKTrailManager.gVertexBuffer[j] = vector7 - vector8 * num * t;
			FTKTrailManager.gColorBuffer[j] = color2;
			j++;
		}
		float num12 = 0f;
		if (this.m_Options.m_TextureStretch)
		{
			num12 = 0f;
			float num13 = 0f;
			int num14 = 0;
			for (int l = 0; l < num2; l++)
			{
				num13 += FTKTrailManager.gDistanceBuffer[l];
				num12 = num13 / num4;
				FTKTrailManager.gUVBuffer[num14] = new Vector2(num12, 0f);
				num14++;
				FTKTrailManager.gUVBuffer[num14] = new Vector2(num12, 1f);
				num14++;
			}
		}
		else
		{
			num12 = 0f;
			float num15 = 0f;
			int num16 = 0;
			for (int m = 0; m < num2; m++)
			{
				num15 += FTKTrailManager.gDistanceBuffer[m];
				num12 = num15 / this.m_Options.m_TextureRepeatDistance;
				FTKTrailManager.gUVBuffer[num16] = new Vector2(num12, 0f);
				num16++;
				FTKTrailManager.gUVBuffer[num16] = new Vector2(num12, 1f);
				num16++;
			}
		}
		if (num3 > 0)
		{
			int[] array3 = new int[num3 * 2 * 3];
			for (int n = 0; n < num3; n++)
			{
				int num17 = n * 6;
				int num18 = n * 2;
				array3[num17] = num18;
				array3[num17 + 1] = num18 + 2;
				array3[num17 + 2] = num18 + 1;
				array3[num17 + 3] = num18 + 2;
				array3[num17 + 4] = num18 + 3;
				array3[num17 + 5] = num18 + 1;
			}
			mesh.vertices = FTKTrailManager.gVertexBuffer;
			mesh.uv = FTKTrailManager.gUVBuffer;
			mesh.colors32 = FTKTrailManager.gColorBuffer;
			mesh.triangles = array3;
			mesh.RecalculateBounds();
		}
	}

	[NonSerialized]
	public bool m_Tracking;

	[NonSerialized]
	public List<Vector3> m_ControlPoints;

	[NonSerialized]
	public List<Vector4> m_ControlUps;

	[NonSerialized]
	public bool m_Dead;

	[NonSerialized]
	public Vector3 m_Average;

	[NonSerialized]
	public Vector3 m_AverageRot;

	private FTKTrail m_Trail;

	private Transform m_TrackPos;

	private Vector3 m_LastPos;

	private Vector3 m_CpZeroMniusOne;

	private Vector3 m_CpLastPlusOne;

	[NonSerialized]
	public FTKTrail.FTKTrailOption m_Options = new FTKTrail.FTKTrailOption();

	private class SplineSegmentCatmull
	{
		public void Set(Vector3 _p0, Vector3 _p1, Vector3 _p2, Vector3 _p3)
		{
			this.p0 = _p0;
			this.p1 = _p1;
			this.p2 = _p2;
			this.p3 = _p3;
		}

		public Vector3 Eval(float _t)
		{
			float num = _t * _t;
			float num2 = num * _t;
			Vector3 vector = 2f * this.p1;
			Vector3 vector2 = (-this.p0 + this.p2) * _t;
			Vector3 vector3 = (2f * this.p0 - 5f * this.p1 + 4f * this.p2 - this.p3) * num;
			Vector3 vector4 = (-this.p0 + 3f * this.p1 - 3f * this.p2 + this.p3) * num2;
			return (vector + vector2 + vector3 + vector4) * 0.5f;
		}

		private Vector3 p0;

		private Vector3 p1;

		private Vector3 p2;

		private Vector3 p3;
	}

	private class SplineSegmentHermite
	{
		public void Set(Vector3 _p0, Vector3 _p1, Vector3 _p2, Vector3 _p3)
		{
			this.p0 = _p0;
			this.p1 = _p3;
			this.m0 = _p1 - _p0;
			this.m1 = _p3 - _p2;
		}

		public Vector3 Eval(float _t)
		{
			float num = _t * _t;
			float num2 = num * _t;
			Vector3 a = this.p0 * (2f * num2 - 3f * num + 1f);
			Vector3 b = this.m0 * (num2 - 2f * num + _t);
			Vector3 b2 = this.m1 * (num2 - num);
			Vector3 b3 = this.p1 * (-2f * num2 + 3f * num);
			return a + b + b2 + b3;
		}

		private Vector3 p0;

		private Vector3 p1;

		private Vector3 m0;

		private Vector3 m1;
	}
}
