/*
 * Shows its GameObject when fired and hides it once its timer, ticked each frame, stops counting.
 */
using UnityEngine;

public class MagicParticle : MonoBehaviour 
{
	public FTKTimer m_Duration;
	public AkEventID m_AudioEvent;

	public void Fire()
	{
		m_Duration.StartCountdown ();
		this.gameObject.SetActive (true);
	}

	void Update()
	{
		m_Duration.Update ();

		if (!m_Duration.IsStillCounting ()) 
		{
			this.gameObject.SetActive (false);
		}
	}
}
