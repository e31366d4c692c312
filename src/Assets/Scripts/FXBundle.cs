using System;
using System.Collections.Generic;
using UnityEngine;

// A named effect on a character: particle prefabs spawned at the character and a sound.
[Serializable]
public class FXBundle
{
	public List<GameObject> m_Particles = new List<GameObject>();
	public string m_AudioEvent;
	public bool m_AtChest = true;
	public float m_LifeTime = 3f;

	public void Play(CharacterEventListener _listener)
	{
		if (_listener == null)
			return;
		Transform at = m_AtChest && _listener.m_TargetChest ? _listener.m_TargetChest : _listener.transform;
		foreach (GameObject prefab in m_Particles)
		{
			if (prefab == null)
				continue;
			GameObject fx = UnityEngine.Object.Instantiate(prefab, at.position, at.rotation);
			UnityEngine.Object.Destroy(fx, m_LifeTime);
		}
		if (!string.IsNullOrEmpty(m_AudioEvent))
			_listener.AudioEvent(m_AudioEvent);
	}
}
