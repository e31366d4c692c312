using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Plays named camera cut sequences in the active diorama: each cut moves the overlay camera from one camera shot to
// another over a time. A name without a sequence cuts to the diorama's camera shot of that name.
public class CameraCutManager : MonoBehaviour
{
	[Serializable]
	public class CameraCut
	{
		public string m_FromShot;
		public string m_ToShot;
		public float m_Duration = 1f;
		public AnimationCurve m_Curve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
	}

	[Serializable]
	public class CameraCutSequence
	{
		public string m_Name;
		public List<CameraCut> m_Cuts = new List<CameraCut>();
	}

	public List<CameraCutSequence> m_Sequences = new List<CameraCutSequence>();
	public float m_DefaultCutTime = 0.75f;

	public static bool IsCameraCutRunning;
	public static float gCurrentCutAlpha;

	private static CameraCutManager gInstance;
	private Coroutine m_Running;
	private Vector3 m_Offset = Vector3.zero;

	public static CameraCutManager Instance
	{
		get
		{
			if (gInstance == null || !gInstance.isActiveAndEnabled)
			{
				CameraCutManager found = null;
				if (FTKHub.Instance && FTKHub.Instance.m_ActiveDiorama)
				{
					found = FTKHub.Instance.m_ActiveDiorama.GetComponentInChildren<CameraCutManager>();
				}
				if (found == null)
				{
					found = FindObjectOfType<CameraCutManager>();
				}
				if (found != null)
				{
					gInstance = found;
				}
			}
			return gInstance;
		}
	}

	void OnEnable()
	{
		gInstance = this;
	}

	void OnDisable()
	{
		if (m_Running != null)
		{
			ForceStopCameraCut();
		}
	}

	Transform GetCamera()
	{
		if (FTKHub.Instance && FTKHub.Instance.m_OverlayCamera)
		{
			return FTKHub.Instance.m_OverlayCamera.transform;
		}
		return null;
	}

	CameraShot FindShot(string _name)
	{
		if (string.IsNullOrEmpty(_name))
		{
			return null;
		}
		Diorama diorama = GetComponentInParent<Diorama>();
		if (diorama == null && FTKHub.Instance)
		{
			diorama = FTKHub.Instance.m_ActiveDiorama;
		}
		CameraShot[] shots = diorama ? diorama.GetComponentsInChildren<CameraShot>(true) : GetComponentsInChildren<CameraShot>(true);
		foreach (CameraShot shot in shots)
		{
			if (shot.name == _name)
			{
				return shot;
			}
		}
		return null;
	}

	public void PlayCameraCutSequence(string _name)
	{
		List<CameraCut> cuts = null;
		foreach (CameraCutSequence seq in m_Sequences)
		{
			if (seq.m_Name == _name)
			{
				cuts = seq.m_Cuts;
				break;
			}
		}
		if (cuts == null)
		{
			if (FindShot(_name) == null)
			{
				Debug.LogWarning("CameraCutManager: no sequence or shot named " + _name);
				return;
			}
			cuts = new List<CameraCut> { new CameraCut { m_ToShot = _name, m_Duration = m_DefaultCutTime } };
		}
		if (m_Running != null)
		{
			StopCoroutine(m_Running);
		}
		IsCameraCutRunning = true;
		gCurrentCutAlpha = 0f;
		m_Running = StartCoroutine(PlaySequence(cuts));
	}

	IEnumerator PlaySequence(List<CameraCut> _cuts)
	{
		Transform cam = GetCamera();
		foreach (CameraCut cut in _cuts)
		{
			CameraShot from = FindShot(cut.m_FromShot);
			CameraShot to = FindShot(cut.m_ToShot);
			if (cam == null || to == null)
			{
				continue;
			}
			Vector3 startPos = from ? from.transform.position + m_Offset : cam.position;
			Quaternion startRot = from ? from.transform.rotation : cam.rotation;
			Vector3 endPos = to.transform.position + m_Offset;
			Quaternion endRot = to.transform.rotation;
			float startTime = Time.time;
			float duration = Mathf.Max(cut.m_Duration, 0.0001f);
			do
			{
				float alpha = Mathf.Clamp01((Time.time - startTime) / duration);
				gCurrentCutAlpha = alpha;
				float beta = cut.m_Curve != null ? cut.m_Curve.Evaluate(alpha) : alpha;
				cam.position = Vector3.Lerp(startPos, endPos, beta);
				cam.rotation = Quaternion.Slerp(startRot, endRot, beta);
				if (alpha >= 1f)
				{
					break;
				}
				yield return null;
			}
			while (true);
		}
		gCurrentCutAlpha = 1f;
		IsCameraCutRunning = false;
		m_Running = null;
	}

	public void ForceStopCameraCut()
	{
		if (m_Running != null)
		{
			StopCoroutine(m_Running);
			m_Running = null;
		}
		IsCameraCutRunning = false;
		gCurrentCutAlpha = 1f;
	}

	// The dungeon scroller moves the diorama section: later cuts are made relative to the new position.
	public void SetPosition(Vector3 _pos)
	{
		Transform cam = GetCamera();
		if (cam != null)
		{
			m_Offset = _pos - cam.position + m_Offset;
			cam.position = _pos;
		}
	}
}
