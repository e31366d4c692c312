using System;
using System.Collections.Generic;
using Google2u;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FTKRemapButton : MonoBehaviour
{
	public Text m_DisplayName;

	public uiRemapButton[] m_KeyButtons;

	[NonSerialized]
	public string m_ActionName;

	[NonSerialized]
	public bool m_IsPositive;

	[NonSerialized]
	public FTKInput.RemapKeyInfo m_RemapInfo;

	public void AssignInput(string _actionName, FTKInput.RemapKeyInfo _remapInfo, bool _isPositive)
	{
		this.m_ActionName = _actionName;
		this.m_IsPositive = _isPositive;
		this.m_RemapInfo = _remapInfo;
		this.Refresh();
		uiItemIcon.SetNavigatePairLeftRight(this.m_KeyButtons[0].transform, this.m_KeyButtons[1].transform);
		this.m_KeyButtons[0].m_RemapButton = this;
		this.m_KeyButtons[1].m_RemapButton = this;
		this.m_KeyButtons[0].m_Index = 0;
		this.m_KeyButtons[1].m_Index = 1;
	}

	public void Refresh()
	{
		if (this.m_IsPositive)
		{
			this.m_DisplayName.text = FTKHub.Localized<TextMenu>(this.m_RemapInfo.m_DisplayName);
			for (int i = 0; i < 2; i++)
			{
				string keyDisplay = FTKInput.RemapKeyInfo.GetKeyDisplay(this.m_RemapInfo.m_PosKeys[i]);
				List<KeyCode> keyFromModifier = FTKInput.GetKeyFromModifier(this.m_RemapInfo.m_PosMods[i]);
				string text = string.Empty;
				foreach (KeyCode key in keyFromModifier)
				{
					text = text + FTKInput.Instance.m_ModKeyStrings[key] + "+";
				}
				if (string.IsNullOrEmpty(text))
				{
					this.m_KeyButtons[i].m_Text.text = keyDisplay;
				}
				else
				{
					this.m_KeyButtons[i].m_Text.text = text + keyDisplay;
				}
			}
		}
		else
		{
			this.m_DisplayName.text = FTKHub.Localized<TextMenu>(this.m_RemapInfo.m_DisplayNameNeg);
			for (int j = 0; j < 2; j++)
			{
				string text2 = (this.m_RemapInfo.m_NegKeys[j] == KeyCode.None) ? string.Empty : this.m_RemapInfo.m_NegKeys[j].ToString();
				List<KeyCode> keyFromModifier2 = FTKInput.GetKeyFromModifier(this.m_RemapInfo.m_NegMods[j]);
				string text3 = string.Empty;
				foreach (KeyCode keyCode in keyFromModifier2)
				{
					text3 = text3 + keyCode.ToString() + "+";
				}
				if (string.IsNullOrEmpty(text3))
				{
					this.m_KeyButtons[j].m_Text.text = text2;
				}
				else
				{
					this.m_KeyButtons[j].m_Text.text = text3 + text2;
				}
			}
		}
	}
}
