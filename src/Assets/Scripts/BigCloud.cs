/*
 * Each late frame, holds the cloud at its start position, pushed along z by an amount that depends
 * on the camera tilt.
 */
using System;
using UnityEngine;


public class BigCloud : MonoBehaviour
{
	private void Awake()
	{
	}

	private void Start()
	{
	}

	private void LateUpdate()
	{
		// 0.0174532924 converts the tilt from degrees to radians; for tilts between 0 and 90
		// degrees, a lower tilt gives a larger shift.
		float d = VisualParams.Instance.m_CloudShift / Mathf.Tan(RtsCamera.Instance._currTilt * 0.0174532924f);
		this.transform.position = new Vector3(this.m_StartPos.x, this.m_StartPos.y, this.m_StartPos.z + d);
	}

	/// <summary>
	/// Not saved by Unity, so it must be set by code; otherwise it stays at zero.
	/// </summary>
	[NonSerialized]
	public Vector3 m_StartPos;
}
