/*
 * Builds and animates one trail mesh. Init binds the fragment to a trail's transform and copies
 * its options. Each LateUpdate adds a control point once the tracked transform has moved more than
 * m_MinControlPointDist, storing a local position plus a local up vector whose w holds the
 * remaining life. Life counts down every frame, and once no point has life left the fragment
 * retires itself to the manager's pool. Otherwise GenerateFragment samples a Catmull-Rom spline
 * through the points into FTKTrailManager's shared static buffers and writes a strip two vertices
 * wide into the mesh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FTKTrailFragment : MonoBehaviour
{
	public void Init(FTKTrail _trail)
	{
		this.m_Trail = _trail;
		this.m_TrackPos = _trail.transform;
		// The fragment is placed at the trail's previous-frame position. Control points are stored
		// relative to this transform, so the mesh stays in local space.
		Vector3 startPos = base.transform.position = _trail.m_LastPos;
		this.m_LastPos = startPos;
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
		// Pooled fragments are expected back with empty lists, which OnDisable ensures.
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
		// A destroyed Unity object compares equal to null, so the fragment stops adding points and
		// only fades.
		if (this.m_TrackPos == null)
		{
			this.m_Tracking = false;
		}
		if (this.m_Tracking)
		{
			Vector3 movement = this.m_TrackPos.position - this.m_LastPos;
			this.m_Average = movement;
			float magnitude = movement.magnitude;
			// Closer moves are skipped without advancing m_LastPos, so slow motion builds up until
			// the gap passes the threshold. Example: with a threshold of 0.1 and 0.04 per frame, a
			// point is added on the third frame, at 0.12.
			if (magnitude > this.m_Options.m_MinControlPointDist)
			{
				Vector3 newPos = this.m_LastPos + movement;
				this.m_LastPos = newPos;
				Vector3 direction = movement / magnitude;
				Vector3 trackUp = this.m_TrackPos.up;
				// Direction crossed with trackUp gives a side vector, and crossing that back with
				// direction gives an up that is perpendicular to the motion and leans toward the
				// tracked up. When motion is parallel to trackUp, both vectors normalize to zero.
				Vector3 sideDir = Vector3.Cross(direction, trackUp);
				sideDir.Normalize();
				Vector3 upDir = Vector3.Cross(sideDir, direction);
				upDir.Normalize();
				this.m_ControlPoints.Add(base.transform.InverseTransformPoint(newPos));
				Vector3 localUp = base.transform.InverseTransformDirection(upDir);
				// w starts at m_LifeTime and is the remaining life in seconds.
				Vector4 controlUp = new Vector4(localUp.x, localUp.y, localUp.z, this.m_Options.m_LifeTime);
				this.m_ControlUps.Add(controlUp);
			}
		}
		// m_Dead stays true only if every point's life is at or below zero. With no points it
		// stays true, so a fragment that has not yet moved past the threshold retires on its first
		// LateUpdate.
		this.m_Dead = true;
		float deltaTime = Time.deltaTime;
		for (int i = 0; i < this.m_ControlUps.Count; i++)
		{
			Vector4 controlUp = this.m_ControlUps[i];
			controlUp.w -= deltaTime;
			this.m_ControlUps[i] = controlUp;
			this.m_Dead = (this.m_Dead && controlUp.w <= 0f);
		}
		if (this.m_Dead)
		{
			FTKTrailManager.Instance.RetireFragment(this);
		}
		else if (this.m_ControlPoints.Count >= 2)
		{
			// A strip needs at least two control points.
			this.GenerateFragment();
		}
	}

	private void GenerateFragment()
	{
		MeshFilter meshFilter = base.GetComponent<MeshFilter>();
		// meshFilter.mesh gives this renderer its own mesh instance, so fragments do not share
		// geometry.
		Mesh mesh = meshFilter.mesh;
		float halfWidth = this.m_Options.m_Width * 0.5f;
		FTKTrailFragment.SplineSegmentCatmull splineSegmentCatmull = new FTKTrailFragment.SplineSegmentCatmull();
		Vector3[] controlPoints = this.m_ControlPoints.ToArray();
		Vector4[] controlUps = this.m_ControlUps.ToArray();
		int i = 0;
		// Buffer layout per sample: the even slot holds the centre point and the odd slot holds
		// the up vector for now. The second pass turns each pair into the two edge vertices.
		Vector3 pointUp = new Vector3(controlUps[i].x, controlUps[i].y, controlUps[i].z);
		Vector3 point = controlPoints[i];
		// Alpha is the remaining life over m_LifeTime, scaled to 0-255 and truncated. For example,
		// 0.25 s left of 1 s gives 63.
		byte alpha = (byte)(Mathf.Clamp01(controlUps[i].w / this.m_Options.m_LifeTime) * 255f);
		Vector3 prevPoint = point;
		FTKTrailManager.gVertexBuffer[0] = point;
		FTKTrailManager.gColorBuffer[0] = new Color32(this.m_Options.m_Color.r, this.m_Options.m_Color.g, this.m_Options.m_Color.b, alpha);
		FTKTrailManager.gVertexBuffer[1] = pointUp;
		FTKTrailManager.gColorBuffer[1] = new Color32(this.m_Options.m_Color.r, this.m_Options.m_Color.g, this.m_Options.m_Color.b, alpha);
		FTKTrailManager.gDistanceBuffer[0] = 0f;
		int j = 2;
		int pointCount = 1;
		int segmentCount = 0;
		float totalLength = 0f;
		int spanCount = 0;
		Vector3 firstSpan = controlPoints[1] - controlPoints[0];
		// The first point has no predecessor, so a phantom point half a span behind it serves as
		// the spline lead-in. The same extension is used past the last point.
		Vector3 pointBefore = controlPoints[0] - firstSpan * 0.5f;
		Vector3 pointAfter;
		if (controlPoints.Length > 2)
		{
			pointAfter = controlPoints[2];
		}
		else
		{
			pointAfter = controlPoints[1] + firstSpan * 0.5f;
		}
		int lastIndex = controlPoints.Length - 1;
		while (lastIndex - i >= 1)
		{
			Vector3 delta = controlPoints[i + 1] - controlPoints[i];
			float spanLength = delta.magnitude;
			splineSegmentCatmull.Set(pointBefore, controlPoints[i], controlPoints[i + 1], pointAfter);
			// Each span is split into spanLength / m_SubDDist steps, rounded, with a minimum of
			// one. For example, a 0.37 span with 0.1 gives 4 steps, at t = 0.25, 0.5, 0.75 and 1.
			int stepsLeft = Mathf.Max(1, (int)(spanLength / this.m_Options.m_SubDDist + 0.5f));
			float tStep = 1f / (float)stepsLeft;
			float splineT = tStep;
			Vector3 upFrom = new Vector3(controlUps[i].x, controlUps[i].y, controlUps[i].z);
			Vector3 upTo = new Vector3(controlUps[i + 1].x, controlUps[i + 1].y, controlUps[i + 1].z);
			float alphaFrom = (float)((byte)(Mathf.Clamp01(controlUps[i].w / this.m_Options.m_LifeTime) * 255f));
			float alphaTo = (float)((byte)(Mathf.Clamp01(controlUps[i + 1].w / this.m_Options.m_LifeTime) * 255f));
			// Set has already used pointBefore and pointAfter, so they are advanced here for the
			// next span. pointAfter is either the real point three ahead or an extension beyond
			// the final point.
			pointBefore = controlPoints[i];
			if (lastIndex - i > 2)
			{
				pointAfter = controlPoints[i + 3];
			}
			else if (lastIndex - i > 1)
			{
				Vector3 nextSpan = controlPoints[i + 2] - controlPoints[i + 1];
				pointAfter = controlPoints[i + 2] + nextSpan * 0.5f;
			}
			do
			{
				// Sampling starts at t = tStep, because t = 0 is the previous span's end, which is
				// already written.
				point = splineSegmentCatmull.Eval(splineT);
				delta = point - prevPoint;
				float stepLength = delta.magnitude;
				// Once gMaxPointSize samples are stored, the method returns and the mesh is left
				// unchanged this frame.
				if (pointCount >= FTKTrailManager.gMaxPointSize)
				{
					return;
				}
				FTKTrailManager.gDistanceBuffer[pointCount] = stepLength;
				totalLength += stepLength;
				pointUp = Vector3.Slerp(upFrom, upTo, splineT);
				alpha = (byte)Mathf.Lerp(alphaFrom, alphaTo, splineT);
				Color32 color = new Color32(this.m_Options.m_Color.r, this.m_Options.m_Color.g, this.m_Options.m_Color.b, alpha);
				FTKTrailManager.gVertexBuffer[j] = point;
				FTKTrailManager.gColorBuffer[j] = color;
				j++;
				FTKTrailManager.gVertexBuffer[j] = pointUp;
				FTKTrailManager.gColorBuffer[j] = color;
				j++;
				if (j > FTKTrailManager.gVertexBuffer.Length)
				{
					Debug.LogError("Buffer Full");
				}
				prevPoint = point;
				segmentCount++;
				pointCount++;
				if (pointCount > FTKTrailManager.gMaxPointSize)
				{
					Debug.LogError("Buffer full");
					break;
				}
				splineT += tStep;
				stepsLeft--;
			}
			while (stepsLeft > 0);
			spanCount++;
			i++;
		}
		// Second pass: cumulative length drives the AlphaOverLength and WidthOverLength curves,
		// from 0 at the oldest point to 1 at the newest. Each centre/up pair becomes centre plus
		// and minus up times half the width.
		j = 0;
		float lengthSoFar = 0f;
		for (int k = 0; k < pointCount; k++)
		{
			lengthSoFar += FTKTrailManager.gDistanceBuffer[k];
			float lengthFraction = lengthSoFar / totalLength;
			float alphaScale = this.m_Options.m_AlphaOverLength.Evaluate(lengthFraction);
			float widthScale = this.m_Options.m_WidthOverLength.Evaluate(lengthFraction);
			Vector3 center = FTKTrailManager.gVertexBuffer[j];
			Vector3 upDir = FTKTrailManager.gVertexBuffer[j + 1];
			FTKTrailManager.gVertexBuffer[j] = center + upDir * halfWidth * widthScale;
			Color32 fadedColor = FTKTrailManager.gColorBuffer[j];
			// Scales the life-based alpha by the curve value. For example, 200 with a scale of 0.5
			// gives 100.
			fadedColor.a = (byte)((float)fadedColor.a / 255f * alphaScale * 255f);
			FTKTrailManager.gColorBuffer[j] = fadedColor;
			j++;
			FTKTrailManager.gVertexBuffer[j] = center - upDir * halfWidth * widthScale;
			FTKTrailManager.gColorBuffer[j] = fadedColor;
			j++;
		}
		float u = 0f;
		// Stretched UVs run from 0 to 1 over the whole trail. Otherwise u grows by 1 every
		// m_TextureRepeatDistance units, so the texture tiles.
		if (this.m_Options.m_TextureStretch)
		{
			u = 0f;
			float uvLength = 0f;
			int uvIndex = 0;
			for (int l = 0; l < pointCount; l++)
			{
				uvLength += FTKTrailManager.gDistanceBuffer[l];
				u = uvLength / totalLength;
				FTKTrailManager.gUVBuffer[uvIndex] = new Vector2(u, 0f);
				uvIndex++;
				FTKTrailManager.gUVBuffer[uvIndex] = new Vector2(u, 1f);
				uvIndex++;
			}
		}
		else
		{
			u = 0f;
			float uvLength = 0f;
			int uvIndex = 0;
			for (int m = 0; m < pointCount; m++)
			{
				uvLength += FTKTrailManager.gDistanceBuffer[m];
				u = uvLength / this.m_Options.m_TextureRepeatDistance;
				FTKTrailManager.gUVBuffer[uvIndex] = new Vector2(u, 0f);
				uvIndex++;
				FTKTrailManager.gUVBuffer[uvIndex] = new Vector2(u, 1f);
				uvIndex++;
			}
		}
		if (segmentCount > 0)
		{
			// Each segment is two triangles over the vertex pairs (2n, 2n+1) and (2n+2, 2n+3). For
			// example, segment 0 uses 0,2,1 and 2,3,1.
			int[] triangles = new int[segmentCount * 2 * 3];
			for (int n = 0; n < segmentCount; n++)
			{
				int triangleIndex = n * 6;
				int firstVertex = n * 2;
				triangles[triangleIndex] = firstVertex;
				triangles[triangleIndex + 1] = firstVertex + 2;
				triangles[triangleIndex + 2] = firstVertex + 1;
				triangles[triangleIndex + 3] = firstVertex + 2;
				triangles[triangleIndex + 4] = firstVertex + 3;
				triangles[triangleIndex + 5] = firstVertex + 1;
			}
			// The full static buffers are assigned, but triangles index only the first pointCount
			// vertex pairs.
			mesh.vertices = FTKTrailManager.gVertexBuffer;
			mesh.uv = FTKTrailManager.gUVBuffer;
			mesh.colors32 = FTKTrailManager.gColorBuffer;
			mesh.triangles = triangles;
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

	/// <summary>
	/// Evaluates a uniform Catmull-Rom segment between p1 and p2, with p0 and p3 shaping the
	/// tangents. Tracing Eval, t = 0 gives p1 and t = 1 gives p2.
	/// </summary>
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
			float tSquared = _t * _t;
			float tCubed = tSquared * _t;
			Vector3 constantTerm = 2f * this.p1;
			Vector3 linearTerm = (-this.p0 + this.p2) * _t;
			Vector3 quadraticTerm = (2f * this.p0 - 5f * this.p1 + 4f * this.p2 - this.p3) * tSquared;
			Vector3 cubicTerm = (-this.p0 + 3f * this.p1 - 3f * this.p2 + this.p3) * tCubed;
			return (constantTerm + linearTerm + quadraticTerm + cubicTerm) * 0.5f;
		}

		private Vector3 p0;

		private Vector3 p1;

		private Vector3 p2;

		private Vector3 p3;
	}

	/// <summary>
	/// Cubic Hermite form. The end points come from the first and fourth arguments, and the
	/// tangents come from the first pair and the last pair.
	/// </summary>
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
			float tSquared = _t * _t;
			float tCubed = tSquared * _t;
			Vector3 startPart = this.p0 * (2f * tCubed - 3f * tSquared + 1f);
			Vector3 startTangentPart = this.m0 * (tCubed - 2f * tSquared + _t);
			Vector3 endTangentPart = this.m1 * (tCubed - tSquared);
			Vector3 endPart = this.p1 * (-2f * tCubed + 3f * tSquared);
			return startPart + startTangentPart + endTangentPart + endPart;
		}

		private Vector3 p0;

		private Vector3 p1;

		private Vector3 m0;

		private Vector3 m1;
	}
}
