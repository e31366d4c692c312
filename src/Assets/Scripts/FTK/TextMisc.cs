namespace FTK
{
	// Keys of the Google2u TextMisc table that code names directly (FTKHub.Localized<Google2u.TextMisc> takes them by name).
	public enum TextMisc
	{
		STR_DeliverToThe,
		STR_ItemReceived,
		STR_ItemReceivedMsg,
		STR_QuestObjectives,
		STR_StoneHeroTribute,
		STR_TreasureChest,
		STR_TreasureChestMsg,
		STR_YouHaveGained,
		STR_lootMessageCombat,
		STR_lootQuest,
		STR_lootQuestDelivery,
		STR_lootQuestSuccess,
		STR_lootVictory,
	}
}
