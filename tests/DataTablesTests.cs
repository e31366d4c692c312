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
	public void CharacterSkills_CopyAndAdd_KeepEverySkillHeld()
	{
		FTK_characterModifier.CharacterSkills classSkills = new FTK_characterModifier.CharacterSkills();
		classSkills.m_Flee = true;
		FTK_characterModifier.CharacterSkills itemSkills = new FTK_characterModifier.CharacterSkills();
		itemSkills.m_Sneak = true;

		FTK_characterModifier.CharacterSkills current = new FTK_characterModifier.CharacterSkills(classSkills);
		current.AddSkills(itemSkills);
		current.AddSkills(null);

		Assert.True(current.m_Flee);
		Assert.True(current.m_Sneak);
		Assert.False(current.m_Taunt);
		Assert.False(classSkills.m_Sneak);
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

	[Fact]
	public void EnemyScaleDB_IsKeyedByTheEnemy()
	{
		GameObject go = new GameObject("scale");
		go.SetActive(false);
		FTK_enemyScaleDB db = go.AddComponent<FTK_enemyScaleDB>();
		FTK_enemyScale bat = new FTK_enemyScale();
		bat.m_ID = "batA";
		bat.m_HealthTotal = new int[] { 5, 10 };
		db.m_Array = new FTK_enemyScale[] { bat };
		db.MakeIndex();

		Assert.True(db.IsContain(FTK_enemyCombat.ID.batA));
		Assert.False(db.IsContain(FTK_enemyCombat.ID.skellyA));
		Assert.Equal(10, db.GetEntry(FTK_enemyCombat.ID.batA).m_HealthTotal[1]);
		Object.DestroyImmediate(go);
	}

	[Fact]
	public void RoomDef_AddsTheRoomItHoldsAndRecordsIt()
	{
		RoomDef.Base door = new RoomDef.Base();
		door.m_Type = MiniHexDungeon.EncounterType.Door;
		door.m_EncounterObjects.Add("doorA");
		door.m_MinLevel = 1;
		door.m_MaxLevel = 2;
		RoomDef.RoomsSoFar soFar = new RoomDef.RoomsSoFar();

		Assert.False(door.IsAllowed(null, null, 0));
		Assert.True(door.IsAllowed(null, null, 2));
		Assert.False(door.IsAllowed(null, null, 3));

		MiniHexDungeon.RoomInfo room = door.AddRoom(null, null, soFar, 1, 1, new FTKRandom(1));
		Assert.Equal(MiniHexDungeon.EncounterType.Door, room.m_Type);
		Assert.Equal(new List<string> { "doorA" }, room.m_EncounterObjects);
		Assert.Single(soFar.m_Rooms);
		Assert.Same(door, soFar.m_Rooms[0].m_Generator);
		Assert.Same(room, soFar.m_Rooms[0].m_RoomInfo);

		Assert.Equal(MiniHexDungeon.EncounterType.Enemy, door.GetReplacement(null, null, soFar).m_Type);
		door.m_Replacement = new RoomDef.Base();
		Assert.Same(door.m_Replacement, door.GetReplacement(null, null, soFar));
	}
}
