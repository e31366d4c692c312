/*
 * Fades a help overlay in and out over m_FadeTime. Show picks overworld help while the overworld
 * camera is enabled and diorama help otherwise. It also temporarily hides the location menu if
 * that menu is open, and Hide reshows it. m_Showinging stops repeated Show or Hide calls from
 * restarting the fades.
 */
using System.Collections;
using UnityEngine;
public class uiOverworldHelp : MonoBehaviour
{
	public CanvasGroup m_CanvasGroup;
	public RectTransform m_OverworldHelp;
	public RectTransform m_DioramadHelp;
	public float m_FadeTime;

	/// <summary>
	/// Records whether Show hid the location menu, so Hide reshows only a menu that Show hid.
	/// </summary>
	private bool m_HideLocation;
	private bool m_Showinging;

	public void Show()
	{
		if (!m_Showinging)
		{
			if (OverworldCamera.Instance.m_Camera.enabled)
			{
				m_OverworldHelp.gameObject.SetActive(true);
				m_DioramadHelp.gameObject.SetActive(false);
			}
			else
			{
				m_OverworldHelp.gameObject.SetActive(false);
				m_DioramadHelp.gameObject.SetActive(true);
			}
			m_Showinging = true;
			if (uiLocationMenuDisplay.Instance.m_DisplayRoot.gameObject.activeSelf)
			{
				uiLocationMenuDisplay.Instance.HideTemporarily();
				m_HideLocation = true;
			}
			base.gameObject.SetActive(true);
			// Stops a running HideCoroutine, which would otherwise deactivate the object at its
			// end, after it has been shown again.
			StopAllCoroutines();
			StartCoroutine(ShowCoroutine());
		}
	}

	public void Hide()
	{
		if (m_Showinging)
		{
			m_Showinging = false;
			if (m_HideLocation)
			{
				uiLocationMenuDisplay.Instance.Reshow();
				m_HideLocation = false;
			}
			StartCoroutine(HideCoroutine());
		}
	}

	public void ShowOptions()
	{
		uiOptionsMenu.Instance.Show();
	}

	/// <summary>
	/// Alpha rises linearly: with m_FadeTime = 0.5 and 0.25 s elapsed, alpha is 0.5. Input is
	/// enabled only once the fade completes. A m_FadeTime of 0 skips the loop entirely.
	/// </summary>
	private IEnumerator ShowCoroutine()
	{
		float stopTime = Time.time + m_FadeTime;

		while (Time.time < stopTime)
		{
			float normTime = Time.time;
			float diff = stopTime - normTime;
			float ratioComplete = diff / m_FadeTime;
			float progress = 1f - ratioComplete;
			float alpha = Mathf.Clamp01(progress);
			m_CanvasGroup.alpha = Mathf.Lerp(0f, 1f, alpha);
			yield return null;
		}
		m_CanvasGroup.alpha = 1f;
		m_CanvasGroup.interactable = true;
		m_CanvasGroup.blocksRaycasts = true;
	}

	/// <summary>
	/// The mirror of ShowCoroutine: input is blocked and the object is deactivated only after alpha
	/// reaches 0.
	/// </summary>
	private IEnumerator HideCoroutine()
	{
		float stopTime = Time.time + m_FadeTime;
		while (Time.time < stopTime)
		{
			float normTime = Time.time;
			float diff = stopTime - normTime;
			float ratioComplete = diff / m_FadeTime;
			float progress = 1f - ratioComplete;
			float alpha = Mathf.Clamp01(progress);
			m_CanvasGroup.alpha = Mathf.Lerp(1f, 0f, alpha);
			yield return null;
		}
		m_CanvasGroup.alpha = 0f;
		m_CanvasGroup.interactable = false;
		m_CanvasGroup.blocksRaycasts = false;
		base.gameObject.SetActive(false);
	}
}
