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

	private Image m_SFrame;

	public void SetBG(bool isHud, FTKPlayerID _pid)
	{
		if (isHud)
		{
			m_HudBG.gameObject.SetActive(value: true);
			if ((bool)m_BG)
			{
				m_BG.gameObject.SetActive(value: false);
			}
			m_HudRawImage.texture = m_RawImage.texture;
			if ((bool)m_HudSelectFrame)
			{
				((Component)m_HudSelectFrame).gameObject.SetActive(value: true);
			}
			((Component)m_SelectFrame).gameObject.SetActive(value: false);
			m_SFrame = m_HudSelectFrame;
			m_Dummy = null;
		}
		else
		{
			m_BG.gameObject.SetActive(value: true);
			m_HudBG.gameObject.SetActive(value: false);
			((Component)m_HudSelectFrame).gameObject.SetActive(value: false);
			((Component)m_SelectFrame).gameObject.SetActive(value: true);
			m_SFrame = m_SelectFrame;
			m_Dummy = EncounterSession.Instance.m_Dummies[_pid];
		}
		SetStunned(_b: false);
		if ((bool)m_SFrame)
		{
			((Component)m_SFrame).gameObject.SetActive(value: false);
		}
	}

	public void SetStunned(bool _b)
	{
		if ((bool)m_ProficiencyRoot)
		{
			((Component)m_ProficiencyRoot).gameObject.SetActive(_b);
		}
	}

	public void SetCurrent(bool _cur)
	{
		((Component)m_SFrame).gameObject.SetActive(_cur);
	}
}
