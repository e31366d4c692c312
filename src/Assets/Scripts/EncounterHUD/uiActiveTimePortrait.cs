/*
 * A single portrait with two display modes: timeline (m_BG, m_RawImage, m_SelectFrame) and HUD
 * (m_HudBG, m_HudRawImage, m_HudSelectFrame). SetBG picks the mode, records which select frame
 * SetCurrent toggles, and resets the stunned marker and highlight.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class uiActiveTimePortrait : MonoBehaviour
{
	public GameObject m_BG;

	public RawImage m_RawImage;

	public GameObject m_HudBG;

	public RawImage m_HudRawImage;

	public Image m_Frame;

	public Image m_SelectFrame;

	public Image m_HudSelectFrame;

	[NonSerialized]
	public CharacterDummy m_Dummy;

	public RectTransform m_ProficiencyRoot;

	/// <summary>
	/// Select frame of the current mode; it is null until SetBG runs, so SetCurrent must come after
	/// it.
	/// </summary>
	private Image m_SFrame;

	public void SetBG(bool isHud, FTKPlayerID _pid)
	{
		if (isHud)
		{
			m_HudBG.gameObject.SetActive(true);
			if (m_BG)
			{
				m_BG.gameObject.SetActive(false);
			}
			// HUD mode copies the timeline texture instead of taking its own.
			m_HudRawImage.texture = m_RawImage.texture;
			if (m_HudSelectFrame)
			{
				m_HudSelectFrame.gameObject.SetActive(true);
			}
			m_SelectFrame.gameObject.SetActive(false);
			m_SFrame = m_HudSelectFrame;
			m_Dummy = null;
		}
		else
		{
			m_BG.gameObject.SetActive(true);
			m_HudBG.gameObject.SetActive(false);
			m_HudSelectFrame.gameObject.SetActive(false);
			m_SelectFrame.gameObject.SetActive(true);
			m_SFrame = m_SelectFrame;
			// _pid must be a key in m_Dummies.
			m_Dummy = EncounterSession.Instance.m_Dummies[_pid];
		}
		SetStunned(_b: false);
		if (m_SFrame)
		{
			m_SFrame.gameObject.SetActive(false);
		}
	}

	public void SetStunned(bool _b)
	{
		if (m_ProficiencyRoot)
		{
			m_ProficiencyRoot.gameObject.SetActive(_b);
		}
	}

	public void SetCurrent(bool _cur)
	{
		m_SFrame.gameObject.SetActive(_cur);
	}
}
