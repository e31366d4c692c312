/*
 * Skill-test menu: it shows the Attempt button and readies the slot panel, and Attempt rolls those
 * slots.
 */
using UnityEngine;
using GridEditor;

public class uiSkillTestMenu : MiniEncounterMenuBase
{
	public override void GenerateMenu(uiEncounterMenu _owner)
	{
		base.GenerateMenu(_owner);
		m_Buttons[SubPanelBaseBase.ButtonID.Attempt].gameObject.SetActive(true);
		// Attempt is locked once the hex has been consumed.
		m_Buttons[SubPanelBaseBase.ButtonID.Attempt].SetButtonLock(ThisHex().m_HasBeenConsumed);
		FTK_slotOutput fTK_slotOutput = FTK_slotOutputDB.Get(ThisHex().GetDBEntry().m_SlotRoll);
		// A non-empty override in the slot output entry replaces the button's title with localized
		// text.
		if (!string.IsNullOrEmpty(fTK_slotOutput.m_AttemptTitleOverride))
		{
			m_Buttons[SubPanelBaseBase.ButtonID.Attempt].m_ButtonText.text = FTKHub.Localized<Google2u.TextMenu>(fTK_slotOutput.m_AttemptTitleOverride);
		}
		// Uses the same slot roll and skill roll that UseAttemptButton later rolls.
		m_Owner.m_SlotPanel.PrepareSlots(CurrentCow, ThisHex().GetDBEntry().m_SlotRoll, ThisHex().m_SkillRoll);
	}

	public void UseAttemptButton()
	{
		m_Owner.m_SlotPanel.RollSlots(ThisHex().GetDBEntry().m_SlotRoll, ThisHex().m_SkillRoll, CurrentCow);
	}
}
