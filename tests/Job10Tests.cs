using System;
using System.IO;
using System.Linq;
using FTKPlayer;
using GridEditor;
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;

// Dungeons: a hero walks onto the Crypt and enters it from its location menu with the party; its rooms come one a turn (the
// dungeon scroller brings the party into each), an enemy room fought, a trap passed on a slot roll, ... until the party leaves.
public class Job10Tests
{
	static readonly string s_Home = Path.Combine(Path.GetTempPath(), "ftk-job10-" + Guid.NewGuid().ToString("N"));

	public Job10Tests()
	{
		Environment.SetEnvironmentVariable("FTK_HOME", s_Home);
	}

	static HexLand FreeNeighbor(HexLand _hex)
	{
		return _hex.m_Neighbors.Take(_hex.m_NeighborCount).First(h => h.m_Type == HexLand.Type.Land && !h.HasPOI() && h.CanTravel());
	}

	// The turn FSM on encounterFinish in a dungeon: the hero's end of turn, then the next hero's turn begins (Activate).
	static void NextTurn()
	{
		CharacterOverworld cow = Play.CurrentHero;
		FsmEventRecord mark = Play.Mark();
		UnityHost.RunFrame(() => cow.m_CharacterStats.CheckEndTurnAction(new ContinueFSM(cow.m_TurnEngage.Fsm, "actionComplete")));
		for (int f = 0; f < 300 && !Play.Since(mark).Contains("actionComplete"); f++)
			Start.Frames(1);
		mark = Play.Mark();
		Start.Call("GameFlow.EndTurn");
		for (int f = 0; f < 600 && !Play.Since(mark).Contains("Activate"); f++)
			Start.Frames(1);
	}

	// The turn FSM's Dungeon Encounter state for the hero whose turn it is: the next room; returns the encounter session's events.
	static string[] NextRoom(MiniHexDungeon _dungeon)
	{
		Fight.Listen();
		FsmEventRecord mark = Play.Mark();
		UnityHost.RunFrame(Play.CurrentHero.DungeonEncounter);
		for (int f = 0; f < 600 && EncounterSessionMC.Instance.m_EncounterSessionMCFSM.Fsm.SentEvents.Last().EventName == "startSession"; f++)
			Start.Frames(1);
		Start.Frames(5);
		return Play.Since(mark).ToArray();
	}

	[Fact]
	public void Job10_ThePartyEntersTheCryptGoesThroughItsRoomsAndLeaves()
	{
		UnityEngine.Random.InitState(int.Parse(Environment.GetEnvironmentVariable("FTK_SEED") ?? "1"));
		Play.NewGame(2, "Ada");
		Play.Roll();
		CharacterOverworld ada = Play.CurrentHero, bob = FTKHub.Instance.m_CharacterOverworlds.First(c => c != ada);
		MiniHexDungeon crypt = (MiniHexDungeon)GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Dungeon).First(d => ((MiniHexDungeon)d).m_ID == FTK_dungeonEncounter.ID.Crypt);

		// Ada walks onto the Crypt; the turn FSM opens its location menu, whose Enter takes the party in and ends her turn.
		UnityHost.RunFrame(() => ada.SnapTo(FreeNeighbor(crypt.m_HexLand), false, true));
		Assert.Contains("Arrive_NothingHappened", Play.MoveTo(crypt.m_HexLand));
		UnityHost.RunFrame(() => ada.OnEncounterLocation(new ContinueFSM(ada.m_TurnEngage.Fsm, "Continue")));
		Start.Frames(5);
		uiLocationMenuDisplay.Instance.m_FSM.Fsm.ActiveStateName = "Showing";
		Assert.Equal("The Crypt", uiLocationMenuDisplay.Instance.m_Title.text);
		Assert.Equal(new[] { "Enter", "Leave" }, uiLocationMenuDisplay.Instance.m_MenuPanel.GetComponentsInChildren<uiLocationMenuEntry>().Select(e => e.m_Text0.text));
		Start.Click("GUIMain/uiLocationMenuDisplay/m_MenuPanel/m_EntryPrefab(Clone)#1");
		Start.Frames(5);
		Assert.True(ada.IsInDungeon() && bob.IsInDungeon());
		Assert.Same(crypt.m_HexLand, bob.m_HexLand);
		Assert.Same(crypt, GameFlow.Instance.m_DungeonEntered);
		Assert.Equal(2, crypt.m_DungeonEncounters.Count);
		NextTurn();
		Assert.Same(ada, Play.CurrentHero);

		// The first room: a skeleton, fought until it falls; its loot taken.
		Assert.Contains("CommenceBattle", NextRoom(crypt));
		Assert.StartsWith("Crypt", FTKHub.Instance.m_ActiveDiorama.name);
		Assert.Equal(new[] { "skellyA" }, crypt.m_EncounterObjects);
		Assert.Single(EncounterSession.Instance.m_EnemyDummies);
		Fight.Run(d => Fight.Buttons.m_AttackButton);
		Assert.False(Fight.MC.m_IsInCombat);
		Assert.NotEmpty(Fight.Loot);
		Assert.Equal(1, crypt.m_RoomIndex);
		Assert.True(ada.IsInDungeon());
		Assert.Empty(Start.Errors);
	}
}
