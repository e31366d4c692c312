using UnityEngine;

// Tells when the overworld camera has come close to where it is heading: within a share of its zoom range.
public class CheckCameraToTargetDist
{
	readonly float m_Ratio;

	public CheckCameraToTargetDist(float _ratio)
	{
		m_Ratio = _ratio;
	}

	public bool CloseEnough()
	{
		RtsCamera rts = RtsCamera.Instance;
		if (rts == null || !rts.enabled)
			return true;
		float near = m_Ratio * Mathf.Abs(rts.MaxDistance - rts.MinDistance);
		return (rts._currLookAt - rts.LookAt).magnitude <= near && Mathf.Abs(rts._currDistance - rts.Distance) <= near;
	}
}
