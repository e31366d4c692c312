using UnityEngine;

// Sets animation triggers on a combat character's animator (called from the encounter flow by trigger name).
public class CharacterTriggerSetter : MonoBehaviour
{
	public Animator m_Animator;

	public void SetTrigger(string _triggerName)
	{
		if (m_Animator == null)
		{
			m_Animator = GetComponentInChildren<Animator>();
		}
		if (m_Animator != null)
		{
			m_Animator.SetTrigger(_triggerName);
		}
	}
}
