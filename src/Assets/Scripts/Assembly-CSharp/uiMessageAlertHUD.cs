/*
 * Shows queued alerts one at a time in a header. Each entry's [0] is an upper-cased title and [1]
 * is extra text. Adding an alert starts the display coroutine only when nothing is showing. Each
 * run waits, hides the header, removes the front entry and starts the next one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class uiMessageAlertHUD : MonoBehaviour
{
	public Text m_AlertText;
	public Text m_AlertExtra;
	public GameObject m_AlertHeader;
	public bool m_Displaying;

	private List<string[]> m_AlertQue = new List<string[]>();

	public void AddToAlertQue(string[] _alert)
	{
		m_AlertQue.Add(_alert);
		StartAlertQue();
	}

	private void StartAlertQue()
	{
		if (m_AlertQue.Count > 0 && !m_Displaying)
		{
			StartCoroutine(DisplayNextAlert());
		}
	}

	private IEnumerator DisplayNextAlert()
	{
		m_Displaying = true;
		m_AlertHeader.SetActive(true);
		m_AlertText.text = m_AlertQue[0][0].ToUpperInvariant();
		m_AlertExtra.text = m_AlertQue[0][1];
		// The display time is 0.15 s per title character, clamped to 2.5 to 4 s: 10 characters
		// gives 1.5, raised to 2.5, and 30 characters gives 4.5, lowered to 4.
		float time = m_AlertQue[0][0].Length * 0.15f;
		time = Mathf.Clamp(time, 2.5f, 4f);
		yield return new WaitForSeconds(time);
		m_AlertHeader.SetActive(false);
		m_AlertText.text = string.Empty;
		m_Displaying = false;
		// m_Displaying is cleared before StartAlertQue is called so that the next entry can start.
		m_AlertQue.Remove(m_AlertQue[0]);
		StartAlertQue();
	}
}
