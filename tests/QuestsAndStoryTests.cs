using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FTKPlayer;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Quests and story: Act I of Kill Vexor begins with the Queen's word and the first quest marked on the map; a hero reaching the
// forest town completes it and the Crypt quest begins; the chaos meter; the party's death ends the game back at the title.
public class QuestsAndStoryTests
{
	static readonly string s_Home = Path.Combine(Path.GetTempPath(), "ftk-story-" + Guid.NewGuid().ToString("N"));
	readonly Story m_Story = new Story();

	public QuestsAndStoryTests()
	{
		Environment.SetEnvironmentVariable("FTK_HOME", s_Home);
	}

	static GameEventManager Events { get { return GameEventManager.Instance; } }

	static bool Marked(Quest _quest)
	{
		HexLand dest = _quest.m_Destination.GetHexLand();
		return uiQuestMarkerManager.Instance.GetComponentsInChildren<uiQuestMarker>(true).Any(m => m.m_QuestID == _quest.m_QuestID && m.m_MarkerHolder.m_HexLand == dest);
	}

	[Fact]
	public void TheStoryRunsFromTheFirstQuestToTheNextAndThePartysEnd()
	{
		Play.NewGame(2, "Ada");
		CharacterOverworld ada = Play.CurrentHero;

		// The quest loop's Start Game: Act I's first quest, the Queen's word, the objective; its destination marked.
		Quest visit = m_Story.Begin();
		MiniHexTown forest = (MiniHexTown)visit.m_Destination.GetHexLand().GetPOI();
		Assert.Equal("ActI", GameDefinition.Instance.GetGameStage().m_ProgressID);
		Assert.Equal(Quest.Type.Visit, visit.m_Type);
		Assert.Equal(GridEditor.FTK_realm.ID.GuardianForest, forest.m_HexLand.GetRealm());
		Assert.StartsWith("<i>Heroes, Fahrul needs you.", m_Story.Seen[0]);
		Assert.Equal("Go to " + forest.GetPOIDisplayValue() + " in Guardian Forest", m_Story.Seen[1]);
		Assert.True(Marked(visit));
		Assert.Equal(0, GameFlow.Instance.m_Chaos);
		Assert.Equal(5, GameFlow.Instance.MaxChaosCounter);

		// Ada reaches the forest town (the game's town teleport): the quest is done, the scout speaks, the reward is given.
		int xp = ada.m_CharacterStats.m_PlayerXP;
		m_Story.Reach(visit);
		Assert.True(visit.m_IsCompleted);
		Assert.Contains(m_Story.Seen, s => s.Contains("The cult hides in the old crypt of the plains."));
		Assert.Equal("The Queen's Scout", FTKUI.Instance.m_PortraitMessage.m_SpeakerTitle.text);
		Assert.True(ada.m_CharacterStats.m_PlayerXP > xp);
		Assert.False(Marked(visit));

		// The next check: the Crypt quest begins, its destination marked.
		m_Story.CheckQuests();
		Quest crypt = Events.m_CurrentQuest;
		Assert.Equal(Quest.Type.Dungeon, crypt.m_Type);
		Assert.Contains(m_Story.Seen, s => s.Contains("The crypt lies beneath the plains.") && s.Contains("Get to The Crypt in Golden Plains"));
		Assert.True(Marked(crypt));
		Assert.Empty(Start.Errors);

		// Both heroes fall: at the next turn the party is dead, the game is lost and goes back to the title.
		foreach (CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds)
			UnityHost.RunFrame(() => cow.m_CharacterStats.TakeSecondaryDamageNonCombat(200, CharacterStats.SecondayDamageType.Default));
		Play.EndTurn();
		for (int i = 0; i < 120 && Story.Count(GameFlowMC.Instance.GetComponent<PlayMakerFSM>(), "NewGame") == 0; i++)
		{
			m_Story.Messages();
			Start.Frames(1);
		}
		Assert.Equal("The party has fallen. Fahrul is lost.", m_Story.Seen.Last());
		Start.Call("GameLogic.RestartGame");                 // GameFlowMC's NewGame
		Start.Frames(60);
		Start.Call("uiStartGame.ShowStartPage");             // fsm event NewGameLoadScene
		Assert.True(Start.MainMenuUp());
		Assert.Empty(Start.Errors);
	}

	// In the Endless Dungeon's mode the party's end shows the summary screen after the Queen's word; closing it ends the game.
	[Fact]
	public void ThePartysEndInTheEndlessDungeonShowsTheSummary()
	{
		Play.NewGame(2, "Ada");
		Start.Run("set GameDefinition.m_ModeType EndlessDungeon");
		foreach (CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds)
			Start.Run("call " + Play.Q(cow, "CharacterStats.TakeSecondaryDamageNonCombat") + " 200 Default");
		Play.EndTurn();
		Start.Frames(30);
		Assert.Equal("The party has fallen. Fahrul is lost.", FTKUI.Instance.m_PortraitMessage.m_Message.text);
		Start.Click("FTKUI/FTKClickAnywhere/Button");
		Start.Frames(60);
		Assert.True(Start.Find("FTKUI/uiSummaryScreen/m_MainPanel").activeInHierarchy);
		Assert.True(uiSummaryScreen.Instance.IsOpen());
		Start.Click("FTKUI/FTKClickAnywhere/Button");
		Start.Frames(5);
		Assert.False(Start.Find("FTKUI/uiSummaryScreen/m_MainPanel").activeInHierarchy);
		Assert.Equal("NewGame", Story.Last(GameFlowMC.Instance.GetComponent<PlayMakerFSM>()));
		Assert.Empty(Start.Errors);
	}

	[Fact]
	public void ClearingTheCryptWinsTheGame()
	{
		Play.NewGame(2, "Ada");
		Quest visit = m_Story.Begin();
		m_Story.Reach(visit);
		m_Story.CheckQuests();
		Quest crypt = Events.m_CurrentQuest;
		Assert.True(crypt.m_IsLastQuest);

		// The party in the crypt's last room (its rooms made as on entering, DungeonTests plays them): the chaos generator destroyed, the
		// dungeon set clear and its last room cleared (the calls the generator's destruction and the return to the overworld make);
		// the quests are checked on the crypt's hex.
		MiniHexDungeon dungeon = (MiniHexDungeon)crypt.m_Destination.GetHexLand().GetPOI();
		UnityHost.RunFrame(() =>
		{
			dungeon.m_DungeonEncounters = MiniHexDungeon.GenerateDungeonEncounters(dungeon, new FTKRandom());
			dungeon.m_Level = dungeon.GetLevelCount() - 1;
			dungeon.m_RoomIndex = dungeon.GetRoomCount(dungeon.m_Level) - 1;
			dungeon.SetClear();
			dungeon.RPCAllSelf("ClearedRoom");
		});
		Assert.True(dungeon.IsDungeonCleared());
		m_Story.Reach(crypt);
		Assert.True(crypt.m_IsCompleted);
		Assert.Contains(m_Story.Seen, s => s.Contains("The crypt is clear and the generator broken."));
		Assert.Equal("Congratulations! Fahrul is saved and the adventure is complete.", m_Story.Seen.Last());

		// Closing the end game message ends the game: back at the title; the win's achievement and statistic are kept.
		Start.Call("uiStartGame.ShowStartPage");
		Assert.True(Start.MainMenuUp());
		Assert.True(StatsAchievements.StatsAchievements.GetPlayerAchievement(GridEditor.FTK_achievement.ID.ACH_STORY_KILL_VEXOR_EASY).IsAchieved);
		Assert.Equal(1, StatsAchievements.StatsAchievements.GetPlayerStatistic(GridEditor.FTK_statistic.ID.STAT_GAMEWIN_KV_1).Value);
		// The game setup crowns the difficulty won.
		Start.Click("m_MainScreen/NewGame");
		Start.Call("uiStartGame.ShowGameConfig");
		Assert.True(Start.Find("m_GameConfig/Trophy1/Crown").activeInHierarchy);
		Assert.False(Start.Find("m_GameConfig/Trophy2/Crown").activeInHierarchy);
		Assert.Empty(Start.Errors);
	}
}
