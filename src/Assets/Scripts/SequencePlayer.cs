using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// On a diorama: a timed list of steps (show or hide an object, fire an animator trigger) played when the diorama is set up.
public class SequencePlayer : MonoBehaviour
{
	[Serializable]
	public class Step
	{
		public float m_Time;
		public GameObject m_Target;
		public bool m_SetActive = true;
		public string m_AnimTrigger;
	}

	public List<Step> m_Steps = new List<Step>();

	private Coroutine m_Playing;

	public void Play()
	{
		if (m_Playing != null)
		{
			StopCoroutine(m_Playing);
		}
		m_Playing = StartCoroutine(PlayCR());
	}

	IEnumerator PlayCR()
	{
		List<Step> steps = new List<Step>(m_Steps);
		steps.Sort((a, b) => a.m_Time.CompareTo(b.m_Time));
		float start = Time.time;
		foreach (Step step in steps)
		{
			while (Time.time - start < step.m_Time)
			{
				yield return null;
			}
			if (step.m_Target == null)
			{
				continue;
			}
			step.m_Target.SetActive(step.m_SetActive);
			if (!string.IsNullOrEmpty(step.m_AnimTrigger))
			{
				Animator anim = step.m_Target.GetComponentInChildren<Animator>();
				if (anim)
				{
					anim.SetTrigger(step.m_AnimTrigger);
				}
			}
		}
		m_Playing = null;
	}
}
