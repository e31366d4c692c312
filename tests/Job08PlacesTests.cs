using System;
using System.IO;
using System.Linq;
using FTKPlayer;
using GridEditor;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Places met on the way: a dead adventurer looted once, and a cliff's skill test, failed then passed.
public class Job08PlacesTests
{
	static readonly string s_Home = Path.Combine(Path.GetTempPath(), "ftk-job08p-" + Guid.NewGuid().ToString("N"));

	public Job08PlacesTests()
	{
		Environment.SetEnvironmentVariable("FTK_HOME", s_Home);
	}

	// The movement FSM's encounter state opens the encounter menu; its graph initializes it on "initialize".
	static uiEncounterMenu OpenEncounterMenu(CharacterOverworld _cow)
	{
		UnityHost.RunFrame(() => FTKUI.Instance.EnableEncounterMenu(false, new ContinueFSM(FTKHub.Instance.m_Movement.Fsm, "Continue")));
		Start.Frames(5);
		Start.Call("uiEncounterMenu.InitializeMenu", "false");
		FTKUI.Instance.m_EncounterMenu.m_MenuFSM.Fsm.ActiveStateName = "EnableMenu";
		Start.Frames(10);
		return FTKUI.Instance.m_EncounterMenu;
	}

	// The hero's step after _from onto a free land hex, where the realm's draw (or the developer's forced mini-encounter) puts a place.
	static HexLand StepFrom(HexLand _from)
	{
		HexLand hex = _from.m_Neighbors.First(h => h.m_Type == HexLand.Type.Land && h.m_POI == null && h.m_PlayersInHex.Count == 0);
		Assert.Contains("Arrive_Encounter", Play.MoveTo(hex));
		return hex;
	}

	// The cliff's Attempt button: its toughness slots rolled, then the outcome's message clicked away; the menu FSM closes the menu.
	static void ClimbCliff(MiniEncounter _cliff)
	{
		uiEncounterMenu menu = OpenEncounterMenu(Play.CurrentHero);
		Assert.Equal("Cliff", menu.m_PoiName.text);
		Fight.Press(menu.m_SkillTestPanel.m_Buttons[SubPanelBaseBase.ButtonID.Attempt]);
		for (int f = 0; f < 600 && !_cliff.m_HasBeenConsumed; f++)
			Start.Frames(1);
		Start.Frames(60);
		Start.Call("uiGlobalMessageHUD.UseOkayButton");
		Start.Call("uiEncounterMenu.DisableMenu");
		Start.Frames(5);
	}

	[Fact]
	public void Job08_ADeadAdventurerIsLootedOnceAndACliffTestsToughness()
	{
		UnityEngine.Random.InitState(8);
		Play.NewGame(1, "Ada");
		CharacterOverworld ada = Play.CurrentHero;
		CharacterStats stats = ada.m_CharacterStats;
		Play.Roll();
		foreach (FTK_realm realm in FTK_realmDB.GetDB().m_Array)
			realm.m_EncounterChance = 0f;
		HexLand step = ada.m_HexLand.m_Neighbors.First(h => h.m_Type == HexLand.Type.Land && !h.HasPOI());
		Play.MoveTo(step);
		// What the realm's draw finds on the next step: a dead adventurer, whose remains are searched once.
		foreach (FTK_realm realm in FTK_realmDB.GetDB().m_Array)
		{
			realm.m_EncounterChance = 1f;
			realm.m_EnemyWeight = realm.m_MiniEncounterWeight = 0f;
			realm.m_DeadAdventurerWeight = 1f;
		}
		step = StepFrom(step);
		MiniHexDeadAdventurer corpse = (MiniHexDeadAdventurer)step.m_POI;
		uiEncounterMenu menu = OpenEncounterMenu(ada);
		Assert.Equal("Dead Adventurer", menu.m_PoiName.text);
		int gold = stats.m_Gold;
		Fight.Press(menu.m_DeadAdventurerPanel.m_Buttons[SubPanelBaseBase.ButtonID.Loot]);
		for (int f = 0; f < 300 && Fsm.EventLog.Last().EventName != "lootComplete"; f++)
			Start.Frames(1);
		Start.Call("uiEncounterMenu.DisableMenu");
		Fight.LootScreen();
		Assert.True(corpse.m_Looted);
		Assert.Contains(Fight.Loot, l => l.StartsWith("_gold_"));
		Assert.True(stats.m_Gold > gold);
		menu = OpenEncounterMenu(ada);
		Assert.False(menu.m_DeadAdventurerPanel.m_Buttons[SubPanelBaseBase.ButtonID.Loot].m_Button.interactable);
		Start.Call("uiEncounterMenu.DisableMenu");

		// Next turn, two cliffs on the way (the developer's forced mini-encounter): a failed toughness roll hurts, a passed one teaches.
		Play.EndTurn();
		Play.Roll();
		GameCheat.Instance.m_ForceMiniEncounter = FTK_miniEncounter.ID.Cliff;
		step = StepFrom(step);
		MiniEncounter cliff = (MiniEncounter)step.m_POI;
		Assert.Equal(FTK_weaponStats2.SkillType.toughness, cliff.m_SkillRoll);
		int health = stats.m_HealthCurrent;
		GameCheat.Instance.m_FailSkillRoll = true;
		ClimbCliff(cliff);
		GameCheat.Instance.m_FailSkillRoll = false;
		Assert.True(stats.m_HealthCurrent < health);
		Assert.True(cliff.m_Decaying);

		step = StepFrom(step);
		GameCheat.Instance.m_ForceMiniEncounter = FTK_miniEncounter.ID.None;
		int xp = stats.m_PlayerXP;
		GameCheat.Instance.m_AceSkillRoll = true;
		ClimbCliff((MiniEncounter)step.m_POI);
		GameCheat.Instance.m_AceSkillRoll = false;
		Assert.True(stats.m_PlayerXP > xp);
		Assert.Empty(Start.Errors);
	}
}
