/*
 * Shows one row in the scourge status list. SetScourgeEntry fills the portrait, name and tooltip
 * and stores the haunt the row refers to. HighlightEntry plays a one-off pulse that shrinks the
 * row from m_HighlightScale back to normal while fading from the scourge tint to m_BaseColor.
 * Clicking the portrait points the camera at the stored haunt.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class uiScourgeStatusEntry : MonoBehaviour
{
	public Image m_ScourgePortrait;

	public Text m_ScourgeName;

	public Image m_Backer;

	public Color m_BaseColor;

	public float m_HighlightTime;

	public float m_HighlightScale = 1.2f;

	public uiToolTipGeneral m_ToolTip;

	/// <summary>
	/// Set while the pulse coroutine runs, so repeated calls do not start overlapping pulses.
	/// </summary>
	private bool m_Highlighting;

	private MiniHexHaunt m_Haunt;

	public void SetScourgeEntry(Sprite _portrait, string _name, string _effect, MiniHexHaunt _haunt)
	{
		m_ScourgePortrait.sprite = _portrait;
		m_Haunt = _haunt;
		m_ScourgeName.text = _name;
		m_ScourgeName.color = m_BaseColor;
		m_ToolTip.m_Info = _effect;
	}

	public void HighlightEntry()
	{
		if (!m_Highlighting)
		{
			StartCoroutine(HighlightEntrySequence());
		}
	}

	private IEnumerator HighlightEntrySequence()
	{
		m_Highlighting = true;
		float time = 0f;
		// If m_HighlightTime is zero or less, the loop is skipped and only the final resets run.
		// On the last frame time/m_HighlightTime can pass 1, which Lerp clamps. Example: with
		// m_HighlightTime 0.5 and the default scale 1.2, the scale at 0.25 s is 1.1.
		while (time < m_HighlightTime)
		{
			time += Time.deltaTime;
			base.transform.localScale = Vector3.Lerp(Vector3.one * m_HighlightScale, Vector3.one, time / m_HighlightTime);
			Color colorLerp = Color.Lerp(VisualParams.Instance.m_ColorTints.m_ScourgeColor, m_BaseColor, time / m_HighlightTime);
			m_ScourgePortrait.color = colorLerp;
			m_ScourgeName.color = colorLerp;
			m_Backer.color = colorLerp;
			yield return null;
		}
		m_ScourgeName.transform.localScale = Vector3.one;
		m_ScourgeName.color = m_BaseColor;
		m_Backer.color = m_BaseColor;
		m_Highlighting = false;
	}

	public void ClickPortrait()
	{
		// Does nothing when no haunt was assigned.
		if (m_Haunt)
		{
			m_Haunt.m_FollowHelper.SetCameraTarget(_on: true);
		}
	}
}
