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
public class Job12Tests
{
	static readonly string s_Home = Path.Combine(Path.GetTempPath(), "ftk-job12-" + Guid.NewGuid().ToString("N"));
	readonly List<string> m_Seen = new List<string>();
	object m_Page;
	int m_More, m_Loot;

	public Job12Tests()
	{
		Environment.SetEnvironmentVariable("FTK_HOME", s_Home);
	}

	static GameEventManager Events { get { return GameEventManager.Instance; } }

	static string Last(PlayMakerFSM _fsm) { return _fsm.Fsm.SentEvents.Count == 0 ? "" : _fsm.Fsm.SentEvents.Last().EventName; }

	static int Count(PlayMakerFSM _fsm, string _event) { return _fsm.Fsm.SentEvents.Count(e => e.EventName == _event); }

	// What a person sees and does while the game talks: MessagePresenter's loop FSMs deliver a page when a message begins and on
	// "More Message" (the start message's last page also pans to the destinations); the loot screen is taken (its vote done); each
	// page is read and clicked on.
	void Messages()
	{
		MessagePresenter mp = MessagePresenter.Instance;
		int more = Count(mp.m_MessageLoopFSM, "More Message") + Count(mp.m_StartQuestMsgLoopFSM, "More Message");
		bool deliver = more > m_More || (mp.m_Messages != null && mp.m_Messages != m_Page && (mp.m_MessageLoopFSM.enabled || mp.m_StartQuestMsgLoopFSM.enabled));
		m_Page = mp.m_Messages;
		m_More = more;
		if (deliver && mp.m_MessageLoopFSM.enabled)
			Start.Call("MessagePresenter.DeliverQuestMessagePart");
		else if (deliver)
		{
			Start.Call("MessagePresenter.DeliverStartQuestMsgPart");
			if (Last(mp.m_StartQuestMsgLoopFSM) == "Last Message")
				Start.Call("MessagePresenter.CycleDestinationStartQuestMsg");
		}
		int loot = Count(EncounterSessionMC.Instance.m_EncounterSessionMCFSM, "lootComplete");
		if (loot > m_Loot)
		{
			m_Loot = loot;
			Start.Frames(30);
			Start.Call("EncounterSessionMC.VoteComplete");
		}
		if (FTKClickAnywhere.Instance.gameObject.activeSelf)
		{
			Text shown = FTKUI.Instance.m_QuestConfirm.IsMessagePanelOpen() ? FTKUI.Instance.m_QuestConfirm.m_Message : FTKUI.Instance.m_PortraitMessage.m_Message;
			m_Seen.Add(shown.text);
			Start.Click("FTKUI/FTKClickAnywhere/Button");
		}
	}

	// One state of GameEventManager's check-quest-status FSM: its action, then the messages until the FSM's next event.
	string Run(string _method)
	{
		int n = Events.m_CheckQuestStatusFSM.Fsm.SentEvents.Count;
		Start.Call("GameEventManager." + _method);
		for (int i = 0; i < 900 && Events.m_CheckQuestStatusFSM.Fsm.SentEvents.Count == n; i++)
		{
			Messages();
			Start.Frames(1);
		}
		return Last(Events.m_CheckQuestStatusFSM);
	}

	// The check-quest-status FSM from its start to its end; a story quest completed on the last check makes the quest loop FSM
	// ("Story Quest Completed") take the next one first.
	void CheckQuests()
	{
		if (Events.m_CurrentQuest != null && Events.m_CurrentQuest.m_IsCompleted)
			Start.Call("GameEventManager.GetNextStoryQuest");
		Run("CheckStoryQuestStartMessage");
		while (Run("CheckGetFetchItem") == "next") { }
		while (Run("CheckGetFetchStatus") == "next") { }
		while (Run("CheckShowDeliveryItems") == "next") { }
		Run("CheckQuestComplete");
		Run("CheckShowLoots");
		while (Run("CheckShowPostRewardMessage") == "next") { }
		Run("CheckShowPostQuestMessage");
		Run("CheckShowPostStartMessage");
		Start.Call("GameEventManager.CheckQuestStatusDone");
	}

	static bool Marked(Quest _quest)
	{
		HexLand dest = _quest.m_Destination.GetHexLand();
		return uiQuestMarkerManager.Instance.GetComponentsInChildren<uiQuestMarker>(true).Any(m => m.m_QuestID == _quest.m_QuestID && m.m_MarkerHolder.m_HexLand == dest);
	}

	[Fact]
	public void Job12_TheStoryRunsFromTheFirstQuestToTheNextAndThePartysEnd()
	{
		Play.NewGame(2, "Ada");
		CharacterOverworld ada = Play.CurrentHero;

		// The quest loop's Start Game: Act I's first quest, the Queen's word, the objective; its destination marked.
		Start.Call("GameEventManager.GetNextStoryQuest");
		CheckQuests();
		Quest visit = Events.m_CurrentQuest;
		MiniHexTown forest = (MiniHexTown)visit.m_Destination.GetHexLand().GetPOI();
		Assert.Equal("ActI", GameDefinition.Instance.GetGameStage().m_ProgressID);
		Assert.Equal(Quest.Type.Visit, visit.m_Type);
		Assert.Equal(GridEditor.FTK_realm.ID.GuardianForest, forest.m_HexLand.GetRealm());
		Assert.StartsWith("<i>Heroes, Fahrul needs you.", m_Seen[0]);
		Assert.Equal("Go to " + forest.GetPOIDisplayValue() + " in Guardian Forest", m_Seen[1]);
		Assert.True(Marked(visit));
		Assert.Equal(0, GameFlow.Instance.m_Chaos);
		Assert.Equal(5, GameFlow.Instance.MaxChaosCounter);

		// Ada reaches the forest town (the game's town teleport): the quest is done, the scout speaks, the reward is given.
		int xp = ada.m_CharacterStats.m_PlayerXP;
		UnityHost.RunFrame(() => ada.RPCAllSelf("TownTeleport", visit.m_Destination));
		UnityHost.RunFrame(() => ada.CheckDiscoverHex(new ContinueFSM(() => { }, ContinueFSM.WaitClients.Self)));
		CheckQuests();
		Assert.True(visit.m_IsCompleted);
		Assert.Contains(m_Seen, s => s.Contains("The cult hides in the old crypt of the plains."));
		Assert.True(ada.m_CharacterStats.m_PlayerXP > xp);
		Assert.False(Marked(visit));

		// The next check: the Crypt quest begins, its destination marked.
		CheckQuests();
		Quest crypt = Events.m_CurrentQuest;
		Assert.Equal(Quest.Type.Dungeon, crypt.m_Type);
		Assert.Contains(m_Seen, s => s.Contains("The crypt lies beneath the plains.") && s.Contains("Get to The Crypt in Golden Plains"));
		Assert.True(Marked(crypt));
		Assert.Empty(Start.Errors);

		// Both heroes fall: at the next turn the party is dead, the game is lost and goes back to the title.
		foreach (CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds)
			UnityHost.RunFrame(() => cow.m_CharacterStats.TakeSecondaryDamageNonCombat(200, CharacterStats.SecondayDamageType.Default));
		Play.EndTurn();
		for (int i = 0; i < 120 && Count(GameFlowMC.Instance.GetComponent<PlayMakerFSM>(), "NewGame") == 0; i++)
		{
			Messages();
			Start.Frames(1);
		}
		Assert.Equal("The party has fallen. Fahrul is lost.", m_Seen.Last());
		Start.Call("GameLogic.RestartGame");                 // GameFlowMC's NewGame
		Start.Frames(60);
		Start.Call("uiStartGame.ShowStartPage");             // fsm event NewGameLoadScene
		Assert.True(Start.MainMenuUp());
		Assert.Empty(Start.Errors);
	}
}
