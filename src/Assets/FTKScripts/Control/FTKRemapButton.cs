/*
 * Displays one bindable input action as a label plus two key slots, and hands those slots to
 * uiRemapButton for capture. AssignInput stores the action name, its RemapKeyInfo and which side
 * it shows, draws the labels, and wires each of the two child buttons with a back-reference and a
 * slot index. uiRemapButton later writes the captured key into that slot of the shared
 * RemapKeyInfo and calls Refresh to redraw.
 */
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

	/// <summary>
	/// m_KeyButtons needs at least two entries; only indexes 0 and 1 are used.
	/// </summary>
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
			// Each slot's label is its modifier names, each followed by '+', then the key text, so
			// two modifiers and a key give 'A+B+Key'; with no modifiers only the key text shows.
			for (int i = 0; i < 2; i++)
			{
				string keyDisplay = FTKInput.RemapKeyInfo.GetKeyDisplay(this.m_RemapInfo.m_PosKeys[i]);
				List<KeyCode> modifierKeys = FTKInput.GetKeyFromModifier(this.m_RemapInfo.m_PosMods[i]);
				string modifierPrefix = string.Empty;
				foreach (KeyCode key in modifierKeys)
				{
					modifierPrefix = modifierPrefix + FTKInput.Instance.m_ModKeyStrings[key] + "+";
				}
				if (string.IsNullOrEmpty(modifierPrefix))
				{
					this.m_KeyButtons[i].m_Text.text = keyDisplay;
				}
				else
				{
					this.m_KeyButtons[i].m_Text.text = modifierPrefix + keyDisplay;
				}
			}
		}
		else
		{
			this.m_DisplayName.text = FTKHub.Localized<TextMenu>(this.m_RemapInfo.m_DisplayNameNeg);
			for (int j = 0; j < 2; j++)
			{
				// The negative side uses the raw KeyCode and modifier enum names rather than the
				// display tables, and shows an empty label for KeyCode.None.
				string negKeyDisplay = (this.m_RemapInfo.m_NegKeys[j] == KeyCode.None) ? string.Empty : this.m_RemapInfo.m_NegKeys[j].ToString();
				List<KeyCode> negModifierKeys = FTKInput.GetKeyFromModifier(this.m_RemapInfo.m_NegMods[j]);
				string negModifierPrefix = string.Empty;
				foreach (KeyCode keyCode in negModifierKeys)
				{
					negModifierPrefix = negModifierPrefix + keyCode.ToString() + "+";
				}
				if (string.IsNullOrEmpty(negModifierPrefix))
				{
					this.m_KeyButtons[j].m_Text.text = negKeyDisplay;
				}
				else
				{
					this.m_KeyButtons[j].m_Text.text = negModifierPrefix + negKeyDisplay;
				}
			}
		}
	}
}
