// Stand-in for uTween: AddTween calls back with the eased progress 0..1 each frame over the duration, as a component the player loop updates.
using System;
using UnityEngine;

public class uTween : MonoBehaviour
{
	public enum EasingCurvesType
	{
		Linear,
		EaseInOutCubic,
	}

	float m_Duration, m_Elapsed;
	bool m_DestroyOnComplete;
	Action<float> m_OnUpdate;
	EasingCurvesType m_Curve;

	// destroyOnComplete: the GameObject is removed once the tween has ended.
	public static uTween AddTween(GameObject go, bool destroyOnComplete, float duration, Action<float> onUpdate, EasingCurvesType curve)
	{
		uTween t = go.AddComponent<uTween>();
		t.m_DestroyOnComplete = destroyOnComplete;
		t.m_Duration = duration;
		t.m_OnUpdate = onUpdate;
		t.m_Curve = curve;
		return t;
	}

	void Update()
	{
		m_Elapsed += Time.deltaTime;
		float p = m_Duration > 0f ? Mathf.Clamp01(m_Elapsed / m_Duration) : 1f;
		float e = p;
		if (m_Curve == EasingCurvesType.EaseInOutCubic)
			e = p < 0.5f ? 4f * p * p * p : 1f - Mathf.Pow(-2f * p + 2f, 3f) / 2f;
		if (m_OnUpdate != null)
			m_OnUpdate(e);
		if (p < 1f)
			return;
		if (m_DestroyOnComplete)
			Destroy(gameObject);
		else
			Destroy(this);
	}
}
