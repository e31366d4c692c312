// Stand-in for iTween: RotateBy turns the target's transform over time with its easing, as a component the player loop updates.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInOutSine,
	}

	public enum LoopType
	{
		none,
	}

	Vector3 m_Amount;
	float m_Time, m_Delay, m_Elapsed;
	EaseType m_EaseType;
	Space m_Space;
	Quaternion m_Start;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			h[args[i]] = args[i + 1];
		return h;
	}

	// "amount" is in whole turns about each axis.
	public static void RotateBy(GameObject target, Hashtable args)
	{
		iTween t = target.AddComponent<iTween>();
		t.m_Amount = args.ContainsKey("amount") ? (Vector3)args["amount"] : Vector3.zero;
		t.m_Time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		t.m_Delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		t.m_EaseType = args.ContainsKey("easetype") ? (EaseType)Enum.Parse(typeof(EaseType), args["easetype"].ToString()) : EaseType.linear;
		t.m_Space = args.ContainsKey("space") ? (Space)args["space"] : Space.Self;
		t.m_Start = t.m_Space == Space.Self ? target.transform.localRotation : target.transform.rotation;
	}

	void Update()
	{
		m_Elapsed += Time.deltaTime;
		if (m_Elapsed < m_Delay)
			return;
		float p = m_Time > 0f ? Mathf.Clamp01((m_Elapsed - m_Delay) / m_Time) : 1f;
		float e = m_EaseType == EaseType.easeInOutSine ? -0.5f * (Mathf.Cos(Mathf.PI * p) - 1f) : p;
		Quaternion turn = Quaternion.Euler(m_Amount * 360f * e);
		if (m_Space == Space.Self)
			transform.localRotation = m_Start * turn;
		else
			transform.rotation = turn * m_Start;
		if (p >= 1f)
			Destroy(this);
	}
}
