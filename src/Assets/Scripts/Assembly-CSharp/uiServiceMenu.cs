/*
 * Menu for service hexes: Collect opens treasure chests, and Give pays gold to unlock the
 * HoboUnlock encounter. GenerateMenu decides which of these buttons show and whether they are
 * locked.
 */
using Google2u;
using GridEditor;
using UnityEngine;

public class uiServiceMenu : MiniEncounterMenuBase
{
	public override void GenerateMenu(uiEncounterMenu _owner)
	{
		base.GenerateMenu(_owner);
		// Both buttons start hidden; each one is shown only when its condition below holds.
		m_Buttons[SubPanelBaseBase.ButtonID.Collect].gameObject.SetActive(false);
		m_Buttons[SubPanelBaseBase.ButtonID.Give].gameObject.SetActive(false);
		if (ThisHex().GetDBEntry().m_Collect)
		{
			bool flag = false;
			m_Buttons[SubPanelBaseBase.ButtonID.Collect].gameObject.SetActive(true);
			// Collect stays visible but locked once the hex has been consumed.
			m_Buttons[SubPanelBaseBase.ButtonID.Collect].SetButtonLock(ThisHex().m_HasBeenConsumed);
			// Only land and water treasure chests, for a character with the MimicWhisper skill,
			// get the ability styling.
			if (ThisHex().m_Type == FTK_miniEncounter.ID.TreasureChest || ThisHex().m_Type == FTK_miniEncounter.ID.TreasureChestWater)
			{
				if (CurrentCow.m_CharacterStats.m_CharacterSkills.m_MimicWhisper)
				{
					flag = true;
				}
			}
			m_Buttons[SubPanelBaseBase.ButtonID.Collect].SetAsCharacterAbility(flag);
		}
		if (ThisHex().m_Type == FTK_miniEncounter.ID.HoboUnlock)
		{
			int cost = ThisHex().GetCost(CurrentCow);
			SetGoldCostDisplay(cost, _display: true);
			m_Buttons[SubPanelBaseBase.ButtonID.Give].gameObject.SetActive(true);
			// Give is locked when the character cannot afford the cost.
			m_Buttons[SubPanelBaseBase.ButtonID.Give].SetButtonLock(!CurrentCow.m_CharacterStats.CanAfford(cost));
		}
	}

	public void UseGiveButton()
	{
		switch (ThisHex().m_Type)
		{
		case FTK_miniEncounter.ID.HoboUnlock:
		{
			// The cost is worked out again at click time and taken off as a negative gold change.
			CurrentCow.m_CharacterStats.ChangeGold(-ThisHex().GetCost(CurrentCow));
			ThisHex().UseMiniEncounter(CurrentCow.m_FTKPlayerID);
			m_Owner.DisplayLeaveOrEndTurnMessage(FTKHub.Localized<TextMisc>("STR_HoboThanks"), 0.75f);
			break;
		}
		}
	}

	public void UseCollectButton()
	{
		switch (ThisHex().m_Type)
		{
		case FTK_miniEncounter.ID.TreasureChest:
		case FTK_miniEncounter.ID.TreasureChestWater:
		case FTK_miniEncounter.ID.TreasureChestClam:
		case FTK_miniEncounter.ID.RoyalChest:
			// All four chest types open through the same path; any other type logs an error and
			// does nothing.
			m_Owner.OpenOverworldTreasureChest(ThisHex(), CurrentCow.m_FTKPlayerID, this);
			break;
		default:
			Debug.LogError("No good");
			break;
		}
	}
}
