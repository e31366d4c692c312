using Google2u;

public class uiDeadAdventurerPoiMenu : SubPanelBase<MiniHexDeadAdventurer>
{
	public override void GenerateMenu(uiEncounterMenu _owner)
	{
		base.GenerateMenu(_owner);
		MiniHexDeadAdventurer deadAdventurer = ThisHex();
		m_Buttons[SubPanelBaseBase.ButtonID.Loot].gameObject.SetActive(true);
		m_Buttons[SubPanelBaseBase.ButtonID.Loot].SetButtonLock(deadAdventurer.m_Looted);
		if (m_Buttons.ContainsKey(SubPanelBaseBase.ButtonID.Journal))
		{
			m_Buttons[SubPanelBaseBase.ButtonID.Journal].gameObject.SetActive(!string.IsNullOrEmpty(deadAdventurer.GetDBEntry().m_JournalEntry));
		}
	}

	public void UseLootButton()
	{
		MiniHexDeadAdventurer deadAdventurer = ThisHex();
		CharacterOverworld cow = CurrentCow;
		deadAdventurer.RPCAllSelf("LootCorpse");
		m_Owner.HideMenu();
		MiniHexInfo.DeliverLootToPlayer(cow, MiniHexDungeon.EncounterType.DeadAdventurer, deadAdventurer.m_CorpseID.ToString(), FTKHub.Localized<TextMisc>("STR_DeadAdventurer"), FTKHub.Localized<TextMisc>("STR_DeadAdventurerLoot"), new ContinueFSM(m_Owner.m_ContinueFSM, "continueMove", ContinueFSM.WaitClients.Self));
		SendSubPanelFinishedEvent();
	}

	public void UseJournalButton()
	{
		MiniHexDeadAdventurer deadAdventurer = ThisHex();
		m_Owner.ShowMoreInfo(deadAdventurer.GetPOIDisplayValue(), FTKHub.Localized<TextLore>(deadAdventurer.GetDBEntry().m_JournalEntry));
	}
}
