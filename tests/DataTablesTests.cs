using System.Collections.Generic;
using GridEditor;
using UnityEngine;
using Xunit;

public class DataTablesTests
{
	// The tables as the start sets them up, looked up as the game does; a text row read in two languages.
	[Fact]
	public void TablesAnswerByIdAndStringAndTextsByLanguage()
	{
		System.Environment.SetEnvironmentVariable("FTK_HOME", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ftk-data-" + System.Guid.NewGuid().ToString("N")));
		FTKPlayer.Start.Boot();
		FTK_itemsDB items = TableManager.Instance.Get<FTK_itemsDB>();
		FTK_items herb = items.GetEntry(FTK_itembase.ID.herbGodsbeard1);
		Assert.Equal("herbGodsbeard1", herb.m_ID);
		Assert.Same(herb, FTK_itemsDB.Get("herbGodsbeard1"));
		Assert.Same(herb, items.GetEntryByStringID("herbGodsbeard1"));
		Assert.Null(items.GetEntry(FTK_itembase.ID.conWine));
		Assert.Null(items.GetEntryByStringID("noSuchItem"));

		Google2u.TextMiscRow row = Google2u.TextMisc.Instance.GetRow(Google2u.TextMisc.rowIds.STR_YouHaveGained);
		Assert.Equal("{0} has gained", row.GetStringData("en"));
		Assert.Equal("{0} a gagné", row.GetStringData("fr"));
		Assert.Equal("{0} has gained", FTKHub.Localized<Google2u.TextMisc>("STR_YouHaveGained"));
		Assert.Equal("STR_charModShockImmuntiy", FTKHub.Localized<Google2u.TextMisc>("STR_charModShockImmuntiy"));
	}

	[Fact]
	public void EnemySet_EngageEvents_OnlyWithDialogue()
	{
		FTK_enemySet set = new FTK_enemySet();
		Assert.Null(set.GenerateEngageEvents());
		Assert.Empty(set.GetEnemySet());

		set.m_TalkingHead = FTK_talkingHead.ID.SeaKing;
		set.m_Dialogue = new string[] { "STR_a", "STR_b" };
		set.m_Enemies = new FTK_enemyCombat.ID[] { FTK_enemyCombat.ID.seaKing, FTK_enemyCombat.ID.seaKingTentacleA };
		List<StoryEvent.Event> events = set.GenerateEngageEvents();

		Assert.Single(events);
		Assert.Equal(FTK_talkingHead.ID.SeaKing, events[0].m_Talker);
		Assert.Equal(new[] { "STR_a", "STR_b" }, events[0].m_Dialogues.ConvertAll(d => d.m_Text));
		Assert.Equal(FTK_enemyCombat.ID.seaKing, set.GetEnemySet()[0]);
	}

}
