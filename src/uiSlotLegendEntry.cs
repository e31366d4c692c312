/*
 * One legend row: SetEntryDisplay writes its outcome text, index and optional chance, and
 * HighlightEntry either marks it as the rolled result or dims it.
 */
using Google2u;
using GridEditor;
using UnityEngine;
using UnityEngine.UI;

public class uiSlotLegendEntry : MonoBehaviour
{
	public int m_Index;

	public Image m_SlotBacker;

	public Image m_HighlightBacker;

	public Text m_IndexDisplay;

	public Text m_EntryName;

	public Text m_PercentDisplay;

	public CanvasGroup m_CanvasGroup;

	private void Awake()
	{
		// The highlight backer stays off until this row is chosen as the result.
		m_HighlightBacker.gameObject.SetActive(value: false);
	}

	public void HighlightEntry(bool _toggle, uiSlotLegend.SlotOutput _output)
	{
		// The chosen row reveals the real outcome text even when it was hidden, hides its chance
		// and enlarges its name. It then plays the outcome's audio event and tints the name and
		// backer by the outcome's success level. Levels not listed keep their current colours.
		if (_toggle)
		{
			m_HighlightBacker.gameObject.SetActive(value: true);
			m_PercentDisplay.gameObject.SetActive(value: false);
			m_EntryName.transform.localScale = Vector3.one * 1.3f;
			m_EntryName.text = _output.GetDisplayName(_true: true);
			AudioManager.Instance.AudioEvent(FTK_slotOutputMeaningDB.GetDB().GetEntry(_output.m_Meaning).m_AudioId.ToString());
			switch (FTK_slotOutputMeaningDB.GetDB().GetEntry(_output.m_Meaning).m_SlotSuccess)
			{
			case FTK_slotOutputMeaning.SlotSuccessLevel.Good:
				m_EntryName.color = VisualParams.Instance.m_ColorTints.m_GoodStatColor;
				m_SlotBacker.color = VisualParams.Instance.m_ColorTints.m_GoodStatColor;
				break;
			case FTK_slotOutputMeaning.SlotSuccessLevel.Bad:
				m_EntryName.color = VisualParams.Instance.m_ColorTints.m_BadStatColor;
				m_SlotBacker.color = VisualParams.Instance.m_ColorTints.m_BadStatColor;
				break;
			case FTK_slotOutputMeaning.SlotSuccessLevel.Neutral:
				m_EntryName.color = VisualParams.Instance.m_ColorTints.m_Gold;
				m_SlotBacker.color = VisualParams.Instance.m_ColorTints.m_Gold;
				break;
			}
		}
		else
		{
			// Rows that were not rolled fade to 35% opacity.
			m_CanvasGroup.alpha = 0.35f;
		}
	}

	public void SetEntryDisplay(string _nameDisplay, int _index, int _percent = -1)
	{
		m_EntryName.text = _nameDisplay;
		m_IndexDisplay.text = _index.ToString();
		// A value of -1 means no chance is shown, and the percent text is cleared.
		if (_percent != -1)
		{
			// The rich text built from the localized percentage string is wrapped in italic
			// parentheses and used as a format string, with the chance filling its placeholder.
			string text = "<i>(" + FTKUI.GetKeyInfoRichText(m_PercentDisplay.color, true, FTKHub.Localized<TextMisc>("STR_Percentage")) + ")</i>";
			m_PercentDisplay.text = string.Format(text, _percent.ToString());
		}
		else
		{
			m_PercentDisplay.text = string.Empty;
		}
	}
}
