using System;
using System.Collections.Generic;
using System.Linq;
using FTKPlayer;
using UnityEngine;
using UnityEngine.UI;

// The story as the game tells it in a running game, with the graphs that are not here played as their states would: GameEventManager's
// check-quest-status FSM, MessagePresenter's message loops (each page read and clicked on) and EncounterSessionMC's loot screen
// (each loot shown and voted on by its voter, as Vote says).
public class Story
{
	public readonly List<string> Seen = new List<string>();
	public Func<CharacterOverworld, string, VoteButton.VoteOption> Vote = (voter, loot) => VoteButton.VoteOption.Collect;
	public Action<VoteButton> Press = b => Start.Click(Start.PathOf(b.transform));
	object m_Page;
	int m_More, m_Loot;

	static GameEventManager Events { get { return GameEventManager.Instance; } }

	public static string Last(PlayMakerFSM _fsm) { return _fsm.Fsm.SentEvents.Count == 0 ? "" : _fsm.Fsm.SentEvents.Last().EventName; }

	public static int Count(PlayMakerFSM _fsm, string _event) { return _fsm.Fsm.SentEvents.Count(e => e.EventName == _event); }

	// What a person sees and does while the game talks: MessagePresenter's loop FSMs deliver a page when a message begins and on
	// "More Message" (the start message's last page also pans to the destinations); the loot screen is shown on lootComplete; each
	// page is read and clicked on.
	public void Messages()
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
			LootScreen();
		}
		if (FTKClickAnywhere.Instance.gameObject.activeSelf)
		{
			Text shown = FTKUI.Instance.m_QuestConfirm.IsMessagePanelOpen() ? FTKUI.Instance.m_QuestConfirm.m_Message : FTKUI.Instance.m_PortraitMessage.m_Message;
			Seen.Add(shown.text);
			Start.Click("FTKUI/FTKClickAnywhere/Button");
		}
	}

	// The loot screen's FSM: each loot of the list in turn is put to the vote (the queue of voters made), shown on the reward window (a
	// lore amount as the lore book) and its buttons shown to the voter, who presses one; its event (pass, else accept) is handled,
	// passing a loot on to the next voter while there is one; then the session ends.
	void LootScreen()
	{
		EncounterSessionMC mc = EncounterSessionMC.Instance;
		uiRewardWindowHUD hud = FTKUI.Instance.m_RewardWindow.GetComponent<uiRewardWindowHUD>();
		foreach (string loot in Play.Shown(Play.Q(mc), "lootDropItems"))
		{
			Start.Call("EncounterSessionMC.VotePrepare");
			Start.Run("set EncounterSession.m_LootItem " + loot);
			Start.Run("call " + Play.Q(hud, "uiRewardWindowHUD.ToggleLootPanel") + (loot.StartsWith("_lore_") ? " lorebook " + loot.Substring(6) : " " + loot + " 1"));
			string next = "nextPlayer";
			while (next == "nextPlayer")
			{
				Start.Call("EncounterSessionMC.VoteShowButtons");
				CharacterOverworld voter = FTKInput.Instance.m_CurrentVoteCOW;
				int n = mc.m_LootCollectionFSM.Fsm.SentEvents.Count;
				Press(voter.m_UIPlayMainHud.m_LootCollectionButtons.m_VoteButtonTable[Vote(voter, loot)]);
				for (int i = 0; i < 10 && mc.m_LootCollectionFSM.Fsm.SentEvents.Count == n; i++)
					Start.Frames(1);
				if (mc.m_LootCollectionFSM.Fsm.SentEvents.Count == n)
					throw new InvalidOperationException("no vote was cast on " + loot);
				n = mc.m_LootCollectionFSM.Fsm.SentEvents.Count;
				if (Last(mc.m_LootCollectionFSM) == "pass")
					Start.Call("EncounterSessionMC.VotePass");
				else
					Start.Call("EncounterSessionMC.VoteAccept", "false");
				next = mc.m_LootCollectionFSM.Fsm.SentEvents.Count > n ? Last(mc.m_LootCollectionFSM) : "";
			}
		}
		Start.Call("EncounterSessionMC.VoteComplete");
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
	public void CheckQuests()
	{
		if (Events.m_CurrentQuest != null && Events.m_CurrentQuest.m_IsCompleted)
			Start.Call("GameEventManager.GetNextStoryQuest");
		Run("CheckStoryQuestStartMessage");
		while (Run("CheckGetFetchItem") == "next") { }
		while (Run("CheckGetFetchStatus") == "next") { }
		while (Run("CheckShowDeliveryItems") == "next") { }
		if (Run("CheckQuestComplete") == "complete" && EndGameMessage())
			return;
		Run("CheckShowLoots");
		while (Run("CheckShowPostRewardMessage") == "next") { }
		Run("CheckShowPostQuestMessage");
		Run("CheckShowPostStartMessage");
		Start.Call("GameEventManager.CheckQuestStatusDone");
	}

	// The check's "complete" state (the last quest done): the final quest's stats, then GameFlow's end game display, its message
	// read and closed; true when closing it ended the game (the fade, then the title scene loaded).
	bool EndGameMessage()
	{
		Start.Run("call GameEventManager.FinalQuestCompleted " + Play.Q(Events.m_CheckQuestStatusFSM, "FINISHED"));
		int n = Events.m_CheckQuestStatusFSM.Fsm.SentEvents.Count;
		Start.Call("GameFlow.ShowEndGame");
		Seen.Add(Start.Find("FTKUI/SystemCanvas/TutorialEndGame/TutorialText").GetComponent<Text>().text);
		Start.Click("FTKUI/SystemCanvas/TutorialEndGame/TutorialClose");
		if (GameDefinition.Instance.m_EndGameAfterLastQuest)
		{
			Start.Frames(60);
			return true;
		}
		for (int i = 0; i < 60 && Events.m_CheckQuestStatusFSM.Fsm.SentEvents.Count == n; i++)
			Start.Frames(1);
		return false;
	}

	// The quest loop's Start Game: the first story quest taken and checked (its start message read).
	public Quest Begin()
	{
		Start.Call("GameEventManager.GetNextStoryQuest");
		CheckQuests();
		return Events.m_CurrentQuest;
	}

	// The current hero reaches the current quest's destination by the game's town teleport; the quests are checked there.
	public void Reach(Quest _quest)
	{
		CharacterOverworld cow = Play.CurrentHero;
		Start.Run("call " + Play.Q(cow, "CharacterOverworld.TownTeleport") + " " + Play.Q(_quest.m_Destination.GetHexLand()));
		Start.Run("call " + Play.Q(cow, "CharacterOverworld.CheckDiscoverHex") + " Movement:Continue");
		CheckQuests();
	}
}
