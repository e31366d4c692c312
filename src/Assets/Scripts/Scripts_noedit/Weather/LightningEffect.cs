using UnityEngine;

// A lightning strike spawned by the weather on a hex; the weather waits until it has removed itself at the end of its lifetime.
public class LightningEffect : MonoBehaviour
{
	public float m_LifeTime = 2f;

	void Start()
	{
		Destroy(gameObject, m_LifeTime);
	}
}
