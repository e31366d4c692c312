using System;
using System.Collections.Generic;
using UnityEngine;

// Added beside an Animator: an animation event AnimEvent("name") calls the action registered under that name.
public class AnimEventProxy : MonoBehaviour
{
	public Dictionary<string, Action> m_Events = new Dictionary<string, Action>();

	public void AnimEvent(string _name)
	{
		Action a;
		if (m_Events.TryGetValue(_name, out a) && a != null)
		{
			a();
		}
	}
}
