using System;
using System.IO;
using System.Linq;
using FTKPlayer;
using GridEditor;
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;

// Dungeons: a hero walks onto the Crypt and enters it from its location menu with the party; its rooms come one a turn (the dungeon
// scroller brings the party into each, the encounter session and its vote FSM played as their graphs would): foes fought, a trap passed
// on slot rolls, a fountain, a chest, the merchant's shop, a dead adventurer, the stair down, a sanctum, a stone hero, a door bashed,
// and the chaos generator destroyed, which clears the dungeon: the party is back on the overworld. The Cave, whose last room is a fight,
// is left on the next turn (the turn FSM's LoadGame).
public class DungeonTests
{
	static readonly string s_Home = Path.Combine(Path.GetTempPath(), "ftk-dungeon-" + Guid.NewGuid().ToString("N"));

	public DungeonTests()
	{
		Environment.SetEnvironmentVariable("FTK_HOME", s_Home);
	}

	// The turn FSM on encounterFinish in a dungeon: the hero's end of turn, then the next hero's turn begins (Activate).
	static void NextTurn()
	{
		Play.EndOfTurn();
	}

	// The turn FSM's Dungeon Encounter state for the hero whose turn it is: the next room; returns the encounter session's events.
	static string[] NextRoom()
	{
		Fight.Listen();
		FsmEventRecord mark = Play.Mark();
		Start.Run("call " + Play.Q(Play.CurrentHero, "CharacterOverworld.DungeonEncounter"));
		for (int f = 0; f < 600 && EncounterSessionMC.Instance.m_EncounterSessionMCFSM.Fsm.SentEvents.Last().EventName == "startSession"; f++)
			Start.Frames(1);
		Start.Frames(5);
		return Play.Since(mark).ToArray();
	}

	// The avatar's animator controller (an asset not here) tells the dummy when a state is entered: back to idle after a hit.
	static void BackToIdle(CharacterDummy _d)
	{
		Animator a = _d.m_EventListener.m_Animator;
		if (_d.m_RunHit && !_d.m_BackToIdle && a.GetCurrentAnimatorStateInfo(0).IsName("IDLE"))
			UnityHost.RunFrame(() => _d.m_EventListener.OnAnimStateEnter(CharacterEventListener.CombatAnimTrigger.Idle, a, a.GetCurrentAnimatorStateInfo(0), 0));
	}

	// The vote FSM of a room's encounter: the buttons shown to the voter, who hovers one (its slot legend) and presses it; returns its event.
	static string Vote(VoteButton.VoteOption _option)
	{
		Start.Call("EncounterSessionMC.VoteShowButtons");
		VoteButton b = FTKInput.Instance.m_CurrentVoteCOW.m_UIPlayMainHud.m_LootCollectionButtons.m_VoteButtonTable[_option];
		Start.Run("point " + Start.NameOf(b.gameObject));
		FsmEventRecord mark = Play.Mark();
		Fight.Press(b);
		Start.Frames(3);
		return Play.Since(mark).Last();
	}

	// The vote FSM's slots state: the voter's slots rolled for the encounter (_slot as CharacterOverworld.StartDungeonSlots names it).
	static void Roll(CharacterOverworld _voter, string _slot)
	{
		FsmEventRecord mark = Play.Mark();
		Start.Call("EncounterSessionMC.SetVoteClientCount");
		Start.Run("call " + Play.Q(_voter, "CharacterOverworld.StartDungeonSlots") + " " + _slot);
		for (int f = 0; f < 600 && !Play.Since(mark).Contains("slotsFinished"); f++)
			Start.Frames(1);
	}

	// A dungeon mini-encounter attempted on a slot roll, its outcome applied; returns encounterFinished, or encounterFailed.
	static string Attempt()
	{
		Assert.Equal("attempt", Vote(VoteButton.VoteOption.Attempt));
		FsmEventRecord mark = Play.Mark();
		Roll(FTKInput.Instance.m_CurrentVoteCOW, "MiniEncounter");
		Start.Call("EncounterSessionMC.DungeonMiniEncounterCompleteMC");
		for (int f = 0; f < 600 && !Play.Since(mark).Contains("encounterFinished") && !Play.Since(mark).Contains("encounterFailed"); f++)
			Start.Frames(1);
		return Play.Since(mark).Last(e => e == "encounterFinished" || e == "encounterFailed");
	}

	// The room's encounter opened by the voter (the vote FSM's accept: VoteAccept), until the event _until.
	static void Open(string _until)
	{
		Start.Call("EncounterSessionMC.VotePrepare");
		FsmEventRecord mark = Play.Mark();
		Assert.Equal("accept", Vote(VoteButton.VoteOption.Open));
		Start.Call("EncounterSessionMC.VoteAccept", "false");
		for (int f = 0; f < 300 && !Play.Since(mark).Contains(_until); f++)
			Start.Frames(1);
	}

	// The vote over: the encounter finished and the turn FSM told (encounterFinish).
	static void VoteComplete()
	{
		FsmEventRecord mark = Play.Mark();
		Start.Call("EncounterSessionMC.VoteComplete");
		for (int f = 0; f < 600 && !Play.Since(mark).Contains("encounterFinish"); f++)
			Start.Frames(1);
		Assert.Contains("encounterFinish", Play.Since(mark));
		Start.Frames(30);
	}

	[Fact]
	public void ThePartyEntersTheCryptGoesThroughItsRoomsAndLeaves()
	{
		UnityEngine.Random.InitState(int.Parse(Environment.GetEnvironmentVariable("FTK_SEED") ?? "3"));
		Play.NewGame(2, "Ada");
		Play.Roll();
		CharacterOverworld ada = Play.CurrentHero, bob = FTKHub.Instance.m_CharacterOverworlds.First(c => c != ada);
		MiniHexDungeon crypt = (MiniHexDungeon)GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Dungeon).First(d => ((MiniHexDungeon)d).m_ID == FTK_dungeonEncounter.ID.Crypt);
		// The rooms are drawn by the dungeon's own unseeded random: its chest is made no mimic, so that the run is always the same.
		crypt.GetDungeonDefinition().m_MimicChance = 0f;

		// Ada walks onto the Crypt; the turn FSM opens its location menu, whose Enter takes the party in and ends her turn.
		UnityHost.RunFrame(() => ada.SnapTo(Play.FreeNeighbor(crypt.m_HexLand), false, true));
		Assert.Contains("Arrive_NothingHappened", Play.MoveTo(crypt.m_HexLand));
		Start.Run("call " + Play.Q(ada, "CharacterOverworld.OnEncounterLocation") + " " + Play.Q(ada.m_TurnEngage, "Continue"));
		Start.Frames(5);
		Start.Run("fsm GUIMain/uiLocationMenuDisplay/m_FSM Showing");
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
		Assert.Contains("CommenceBattle", NextRoom());
		Assert.StartsWith("Crypt", FTKHub.Instance.m_ActiveDiorama.name);
		Assert.Equal(crypt.GetCurrentRoom().m_EncounterObjects, crypt.m_EncounterObjects);
		Assert.Equal(crypt.m_EncounterObjects.Count, EncounterSession.Instance.m_EnemyDummies.Count);
		Fight.Run(d => Fight.Buttons.m_AttackButton);
		Assert.False(Fight.MC.m_IsInCombat);
		Assert.NotEmpty(Fight.Loot);
		Assert.Equal(1, crypt.m_RoomIndex);
		Assert.True(ada.IsInDungeon());

		// Bob's turn, the next room: a trap of axes. Each hero in turn proceeds on a slot roll and runs past it, hit when he fails.
		NextTurn();
		Assert.Contains("Trap", NextRoom());
		DungeonTrap trap = FTKHub.Instance.GetDioramaDungeon().m_ActiveTrap;
		Assert.Equal(FTK_dungeonTrap.ID.axesGeneric, trap.m_ID);
		Start.Call("EncounterSessionMC.VotePrepare");
		int health = ada.m_CharacterStats.m_HealthCurrent + bob.m_CharacterStats.m_HealthCurrent;
		int hits = 0;
		string left = "true";
		while (left == "true")
		{
			Assert.Equal("trapProceed", Vote(VoteButton.VoteOption.Proceed));
			Assert.True(uiSlotLegend.Instance.m_LegendOn);
			CharacterOverworld voter = FTKInput.Instance.m_CurrentVoteCOW;
			Roll(voter, "TrapProceed");
			if (!trap.m_TrapOutput.m_Passed)
				hits++;
			FsmEventRecord mark = Play.Mark();
			Start.Run("call EncounterSessionMC.SendVotePlayerRunning " + Play.Q(Fight.MC.m_VoteFSM, "runFinished"));
			for (int f = 0; f < 900 && !Play.Since(mark).Contains("runFinished"); f++)
			{
				Start.Frames(1);
				BackToIdle(voter.m_CurrentDummy);
			}
			Assert.Equal(trap.m_TrapOutput.m_Passed ? "runFinished" : "takeDamage", Play.Since(mark).First());
			Start.Call("EncounterSessionMC.WaitForTrapReset");
			Start.Frames(60);
			Start.Call("EncounterSessionMC.AnyPlayerLeft");
			left = Story.Last(Fight.MC.m_VoteFSM);
		}
		Assert.Equal("false", left);
		VoteComplete();
		Assert.Equal(hits > 0, ada.m_CharacterStats.m_HealthCurrent + bob.m_CharacterStats.m_HealthCurrent < health);
		Assert.Equal(2, crypt.m_RoomIndex);

		// Ada's turn: a healing fountain; she drinks from it on a slot roll.
		NextTurn();
		Assert.Contains("MiniEncounter", NextRoom());
		Assert.Equal(FTK_dungeonMiniEncounter.ID.HealingFountain, crypt.m_CurrentDungeonMiniEncounter);
		Start.Call("EncounterSessionMC.VotePrepare");
		Attempt();
		Assert.NotNull(FTKHub.Instance.GetDioramaDungeon().m_DungeonEncounter.m_SlotOutput);
		VoteComplete();
		Assert.Equal(3, crypt.m_RoomIndex);

		// Bob's turn: a treasure chest, identified with his Identify Scroll (spent), opened; its loot taken on the loot screen.
		NextTurn();
		Assert.Contains("Chest_Door", NextRoom());
		Start.Run("call " + Play.Q(bob, "CharacterOverworld.AddItemToBackpack") + " scrollidentify false");
		Start.Call("EncounterSessionMC.VotePrepare");
		Assert.Equal("identifyChest", Vote(VoteButton.VoteOption.Identify));
		FsmEventRecord identify = Play.Mark();
		Start.Run("call " + Play.Q(FTKInput.Instance.m_CurrentVoteCOW, "CharacterOverworld.IdentifyChest"));
		for (int f = 0; f < 300 && !Play.Since(identify).Contains("identifyChestComplete"); f++)
			Start.Frames(1);
		Assert.Contains("identifyChestComplete", Play.Since(identify));
		Assert.False(bob.HasInventoryItem(FTK_itembase.ID.scrollidentify));
		Fight.Loot.Clear();
		FsmEventRecord opened = Play.Mark();
		Open("lootComplete");
		Start.Frames(30);
		Fight.LootScreen();
		Assert.NotEmpty(Fight.Loot);
		Start.Frames(120);
		Assert.Contains("encounterFinish", Play.Since(opened));
		Assert.Equal(4, crypt.m_RoomIndex);

		// Ada's turn: the dungeon merchant; she shops (buys an item), then passes on.
		NextTurn();
		Assert.Contains("MiniEncounter", NextRoom());
		Start.Call("DebugOptionMenu.CurrentPlayerAddGold");
		int gold = ada.m_CharacterStats.m_Gold;
		Start.Call("EncounterSessionMC.VotePrepare");
		Assert.Equal("shop", Vote(VoteButton.VoteOption.Shop));
		FsmEventRecord shop = Play.Mark();
		Start.Call("EncounterSessionMC.ShowDungeonShop");
		Start.Frames(5);
		Assert.Equal("Dungeon Merchant", uiBuyMenuHud.Instance.m_HeaderTitle.text);
		uiItemIcon icon = uiBuyMenuHud.Instance.m_ItemGrid.GetComponentsInChildren<uiItemIcon>().First();
		Fight.Press(icon);
		Start.Click("ItemMenuPrefab(Clone)/ActiveRoot/BuyButton");
		Start.Frames(3);
		Assert.True(ada.m_CharacterStats.m_Gold < gold);
		Start.Click("uiBuyMenuHud/m_OkayButton");
		Start.Call("uiLocationMenuDisplay.Shutdown");
		Start.Frames(3);
		Start.Call("uiLocationMenuDisplay.ShutdownComplete");
		Assert.Contains("closeShop", Play.Since(shop));
		Assert.Equal("pass", Vote(VoteButton.VoteOption.Pass));
		Start.Call("EncounterSessionMC.VotePass");
		Assert.Equal("voteComplete", Story.Last(Fight.MC.m_VoteFSM));
		VoteComplete();
		Assert.Equal(5, crypt.m_RoomIndex);

		// Bob's turn: a dead adventurer, whose belongings he takes.
		NextTurn();
		Assert.Contains("MiniEncounter", NextRoom());
		Assert.Equal(FTK_dungeonMiniEncounter.ID.DeadAdventurer, crypt.m_CurrentDungeonMiniEncounter);
		Fight.Loot.Clear();
		opened = Play.Mark();
		Open("lootComplete");
		Start.Frames(30);
		Fight.LootScreen();
		Start.Frames(120);
		Assert.NotEmpty(Fight.Loot);
		Assert.Contains("encounterFinish", Play.Since(opened));
		Assert.Equal(6, crypt.m_RoomIndex);

		// Ada's turn: the stairwell. The explore menu's ready vote (a time to use the inventory), then down the stair: the dungeon
		// flow fades out, the next level's first room comes on the same turn (the turn FSM's stairEncounter).
		NextTurn();
		Assert.Contains("CommenceStair", NextRoom());
		Assert.True(FTKUI.Instance.m_ExploreDungeonMenu.gameObject.activeSelf);
		Assert.Equal("startReadyVote", Story.Last(Fight.MC.m_EncounterSessionMCFSM));
		Start.Call("EncounterSessionMC.VotePrepare");
		Assert.Equal("pass", Vote(VoteButton.VoteOption.Ready));
		Start.Call("EncounterSessionMC.VotePass");
		FsmEventRecord stair = Play.Mark();
		Start.Call("EncounterSessionMC.VoteComplete");
		Start.Frames(5);
		Assert.Contains("fadeTransition", Play.Since(stair));
		Start.Call("DungeonScroller.ScrollToDarkness");
		for (int f = 0; f < 300 && !Play.Since(stair).Contains("fadeOutFinished"); f++)
			Start.Frames(1);
		Start.Call("DungeonScroller.StairAnotherEncounter");
		Assert.Contains("stairEncounter", Play.Since(stair));
		Assert.Equal(1, crypt.m_Level);
		Assert.Equal(0, crypt.m_RoomIndex);

		// Still Ada's turn: a sanctum in the crypt; she devotes to it.
		Assert.Contains("MiniEncounter", NextRoom());
		Assert.Equal(FTK_dungeonMiniEncounter.ID.Sanctum, crypt.m_CurrentDungeonMiniEncounter);
		DungeonSanctum sanctum = (DungeonSanctum)FTKHub.Instance.GetDioramaDungeon().m_DungeonEncounter.m_EncounterObject;
		Open("encounterFinished");
		Assert.Equal(sanctum.m_SanctumID, ada.m_CharacterStats.m_MySanctumID);
		VoteComplete();
		Assert.Equal(1, crypt.m_RoomIndex);

		// Bob's turn: a stone hero, to whom he pays tribute (his focus refilled).
		NextTurn();
		Assert.Contains("MiniEncounter", NextRoom());
		Assert.Equal(FTK_dungeonMiniEncounter.ID.StoneHero, crypt.m_CurrentDungeonMiniEncounter);
		int tributes = MiniHexStoneHero.GetStoneHeroTributeCount();
		Open("encounterFinished");
		Assert.Equal(tributes + 1, MiniHexStoneHero.GetStoneHeroTributeCount());
		Assert.Equal(bob.m_CharacterStats.MaxFocus, bob.m_CharacterStats.m_FocusPoints);
		VoteComplete();
		Assert.Equal(2, crypt.m_RoomIndex);

		// Ada's turn: a wooden door, bashed down on a slot roll (a failed bash hurts, and she tries again).
		NextTurn();
		Assert.Contains("Chest_Door", NextRoom());
		// Two shakes of the dungeon's camera a few frames apart (a bash and a hit close together): once both are over the camera is
		// back where it rested, not where the first shake had moved it when the second began.
		Transform overlay = FTKHub.Instance.m_OverlayCamera.transform;
		Vector3 rest = overlay.position;
		Start.Call("CameraShakeManager.CameraShake", "1", Start.NameOf(overlay.gameObject));
		Start.Frames(3);
		Assert.NotEqual(rest, overlay.position);
		Start.Call("CameraShakeManager.CameraShake", "2", Start.NameOf(overlay.gameObject));
		Start.Frames(30);
		Assert.Equal(rest.ToString("F4"), overlay.position.ToString("F4"));
		Start.Call("EncounterSessionMC.VotePrepare");
		FsmEventRecord door = Play.Mark();
		string bashed = "false";
		for (int i = 0; i < 8 && bashed == "false"; i++)
		{
			Assert.Equal("bashDoor", Vote(VoteButton.VoteOption.Knockdown));
			CharacterOverworld voter = FTKInput.Instance.m_CurrentVoteCOW;
			Roll(voter, "DoorBash");
			Start.Call("EncounterSessionMC.VoteDoorBash");
			bashed = Story.Last(Fight.MC.m_VoteFSM);
			Start.Run("call " + Play.Q(voter, "CharacterOverworld.DoorOpen") + " " + bashed + " true");
			Start.Frames(90);
		}
		Assert.Equal("true", bashed);
		Assert.True(FTKHub.Instance.GetDioramaDungeon().m_DoorToBash.m_IsOpen);
		Start.Frames(60);
		Assert.Contains("encounterFinish", Play.Since(door));
		Assert.Equal(3, crypt.m_RoomIndex);

		// Bob's turn: two skeletons and a hag, fought (a fallen hero revived by the other).
		NextTurn();
		Assert.Contains("CommenceBattle", NextRoom());
		Assert.Equal(3, EncounterSession.Instance.m_EnemyDummies.Count);
		Fight.Run(d => Fight.Buttons.m_ReviveButton.gameObject.activeSelf ? Fight.Buttons.m_ReviveButton : Fight.Buttons.m_AttackButton);
		Assert.False(Fight.MC.m_IsInCombat);
		Assert.Empty(crypt.m_EncounterObjects);
		Assert.Equal(4, crypt.m_RoomIndex);

		// Ada's turn, the last room: the chaos generator, destroyed on a slot roll; the dungeon is cleared and the party back out.
		NextTurn();
		Assert.Contains("MiniEncounter", NextRoom());
		Assert.Equal(FTK_dungeonMiniEncounter.ID.VexorGenerator, crypt.m_CurrentDungeonMiniEncounter);
		Start.Call("EncounterSessionMC.VotePrepare");
		string outcome = "encounterFailed";
		for (int i = 0; i < 8 && outcome == "encounterFailed"; i++)
			outcome = Attempt();
		Assert.Equal("encounterFinished", outcome);
		Assert.False(ada.IsInDungeon() || bob.IsInDungeon());
		Assert.True(crypt.m_Deactivated);
		VoteComplete();

		// Back on the overworld: the next turn is a walk again; the cleared crypt is shut.
		NextTurn();
		Assert.True(FTKHub.Instance.m_OverworldCamera.enabled);
		Assert.False(Play.CurrentHero.IsInDungeon());
		Assert.True(Play.Roll() > 0);
		Assert.False(crypt.ShowLocationMenu());
		Assert.Empty(Start.Errors);
	}

	[Fact]
	public void ThePartyWinsTheCavesLastFightAndWalksOnTheMap()
	{
		UnityEngine.Random.InitState(int.Parse(Environment.GetEnvironmentVariable("FTK_SEED") ?? "1"));
		Play.NewGame(2, "Ada");
		Play.Roll();
		CharacterOverworld ada = Play.CurrentHero, bob = FTKHub.Instance.m_CharacterOverworlds.First(c => c != ada);
		MiniHexDungeon cave = (MiniHexDungeon)GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Dungeon).First(d => ((MiniHexDungeon)d).m_ID == FTK_dungeonEncounter.ID.Cave);

		// The party, put beside the Cave (another realm), walks onto it and enters; its first rooms (as the crypt's) are passed over.
		HexLand near = Play.FreeNeighbor(cave.m_HexLand);
		UnityHost.RunFrame(() => { ada.SnapTo(near, false, true); bob.SnapTo(near, false, true); });
		Assert.Contains("Arrive_NothingHappened", Play.MoveTo(cave.m_HexLand));
		Start.Run("call " + Play.Q(ada, "CharacterOverworld.OnEncounterLocation") + " " + Play.Q(ada.m_TurnEngage, "Continue"));
		Start.Frames(5);
		Start.Run("fsm GUIMain/uiLocationMenuDisplay/m_FSM Showing");
		Start.Click("GUIMain/uiLocationMenuDisplay/m_MenuPanel/m_EntryPrefab(Clone)#1");
		Start.Frames(5);
		Assert.True(ada.IsInDungeon() && bob.IsInDungeon());
		cave.m_RoomIndex = cave.GetRoomCount(0) - 1;
		NextTurn();

		// The last room: the bearman, fought until he falls. The dungeon is cleared after the fight, whose diorama is kept for the next hero.
		Assert.Contains("CommenceBattle", NextRoom());
		Assert.Contains("bearmanA", cave.m_EncounterObjects);
		Fight.Run(d => Fight.Buttons.m_ReviveButton.gameObject.activeSelf ? Fight.Buttons.m_ReviveButton : Fight.Buttons.m_AttackButton);
		Assert.False(Fight.MC.m_IsInCombat);
		Assert.True(cave.IsDungeonCleared());
		Assert.False(FTKHub.Instance.m_OverworldCamera.enabled);

		// The next turn begins on LoadGame: its state unloads the dungeon (the overworld back, then the turn FSM's Continue), and rolls as
		// on Activate; a hex clicked on the map is the walk's destination.
		FsmEventRecord mark = Play.Mark();
		NextTurn();
		CharacterOverworld hero = Play.CurrentHero;
		Assert.Contains("LoadGame", Play.Since(mark));
		mark = Play.Mark();
		Start.Run("call EncounterSessionMC.CheckUnloadDungeon " + Play.Q(hero.m_TurnEngage, "Continue"));
		for (int f = 0; f < 300 && !Play.Since(mark).Contains("Continue"); f++)
			Start.Frames(1);
		Assert.Contains("Continue", Play.Since(mark));
		Assert.True(FTKHub.Instance.m_OverworldCamera.enabled);
		Assert.False(FTKHub.Instance.m_ActiveDiorama.gameObject.activeSelf);
		Assert.False(ada.IsInDungeon() || bob.IsInDungeon());
		Assert.True(Play.Roll() > 0);
		Play.Track();
		Play.ClickHex(near);
		Assert.Equal(new[] { Start.NameOf(near.gameObject) }, Play.Shown("Movement", "Move Path"));
		Assert.Empty(Start.Errors);
	}
}
