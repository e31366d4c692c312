/*
 * Runs story and side quest progress for the overworld. It starts or resumes the quest loop at
 * game start, ages side quests and schedules chaos events each new round, and syncs story progress
 * between clients over Photon RPCs. SetupQuestCheck rebuilds private work queues from the current
 * quest, its unfinished sub-quests and every accepted side quest, then enables
 * m_CheckQuestStatusFSM. Most Check* methods take or peek at a queue head and answer that FSM with
 * "next", "noMore", "Continue" or "complete", often only after a message or loot session finishes
 * through a ContinueFSM callback. CheckQuestStatusDone then resumes any waiting round and the
 * continuation saved by SetupQuestCheck. The remaining methods that take a ContinueFSM or an
 * object[] are story hooks for act changes, credits and the stone hero screen, and each one ends
 * by continuing its caller.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System;
using System.Collections.Generic;
using Google2u;
using System.Collections;
using FTK;
using GridEditor;

// Track current story quest
// Spawn quest narration in dialogue panel
public class GameEventManager : GameLogicManagerBase
{
	/// <summary>
	/// Top-level quest loop. Initialize enables it and sends "Start Game", "Load Game" or "Game
	/// Completed", and CheckStoryQuestStartMessage sends it "Story Quest Completed".
	/// </summary>
	public PlayMakerFSM m_QuestLoopFSM;
	/// <summary>
	/// Per-check pipeline FSM. Initialize and CheckQuestStatusDone disable it, SetupQuestCheck
	/// enables it, and the Check* methods drive it forward with the events "Continue", "next",
	/// "noMore" and "complete".
	/// </summary>
	public PlayMakerFSM m_CheckQuestStatusFSM;
	public Dictionary<Quest.Type, string> m_QuestOneliners = new Dictionary<Quest.Type, string>();
	public string m_HiddenQuestOneliner;
	public List<string> m_ChaosHexMessages = new List<string>();
	/// <summary>
	/// Seconds ShowQuestCompleteHudText waits after spawning the objective-complete text.
	/// </summary>
	public float m_QuestCompleteWaitTime = 1f;

	// STATE DATA
	[ExplicitSync]
	[FTKSerialize]
	public int m_LastActCompletedOnRound = 0;
	/// <summary>
	/// Saved id of the current story quest. StateDataSerializePrepare refreshes it from
	/// m_CurrentQuest and StateDataDeserializeDone looks it back up. A value of 0 means there is no
	/// story quest left, and a loaded game with 0 goes straight to "Game Completed".
	/// </summary>
	[FTKSerialize]
	public int m_CurrentQuestID = 0;
	/// <summary>
	/// Read only after a load: a nonzero value is moved into m_SideQuestIDs and reset to 0.
	/// </summary>
	[FTKSerialize]
	public int m_CurrentSideQuestID = 0;
	/// <summary>
	/// Runtime object for m_CurrentQuestID, rebuilt from the quest table after a load or a sync.
	/// </summary>
	[System.NonSerialized]
	public Quest m_CurrentQuest = null;
	/// <summary>
	/// Quest whose pre, start and post-start messages are still to be shown. GetNextStoryQuest and
	/// AddQuestToQueue set it, and CheckShowPostStartMessage clears it after one pass.
	/// </summary>
	[System.NonSerialized]
	public Quest m_StartMessageQuest = null;
	[System.NonSerialized]
	public Quest m_CurrentSideQuest = null;
	/// <summary>
	/// Ids into GameLogic.Instance.m_QuestTable. AcceptSideQuestRPC appends to it on every client,
	/// and UpdateTurn removes ids that have outlived m_SideQuestLifeTime.
	/// </summary>
	[System.NonSerialized]
	[FTKSerialize]
	public List<int> m_SideQuestIDs = new List<int>();

	/// <summary>
	/// Definition state returned by GameDefinition.StartGame on a new game and handed back to it on
	/// load. SyncProgressRPC overwrites its story quest and stage ids.
	/// </summary>
	[System.NonSerialized]
	[FTKSerialize]
	public GameDefinition.Data m_GameDefData = null;


	private int m_IncreaseChaosQue = 0;
	/// <summary>
	/// Continuation passed to SetupQuestCheck and resumed by ContinueFSMs at the end of the
	/// pipeline. It is null when GetNextStoryQuest starts the first quest, so nothing is resumed in
	/// that case.
	/// </summary>
	private ContinueFSM m_ContinueFSM = null;
	/// <summary>
	/// Work queues emptied and refilled by each SetupQuestCheck. A single quest can sit in several
	/// of them at once.
	/// </summary>
	private List<Quest> m_CheckFetchItem = new List<Quest>();
	private List<Quest> m_CheckFetchStatus = new List<Quest>();
	/// <summary>
	/// CheckQuestComplete and CheckShowLoots only peek at the head of this queue, and
	/// CheckShowPostRewardMessage removes it. Those three steps therefore have to run in that order
	/// for each completed quest.
	/// </summary>
	private List<Quest> m_CheckQuestComplete = new List<Quest>();
	private List<Quest> m_CheckShowLoots = new List<Quest>();
	/// <summary>
	/// Filled by CheckShowPostRewardMessage and emptied by RemoveQuests.
	/// </summary>
	private List<Quest> m_RemoveQuestList = new List<Quest>();
	/// <summary>
	/// Set when any queued quest reports complete. CheckQuestStatusComplete then refreshes the
	/// tracker HUD on all clients.
	/// </summary>
	private bool m_QuestWasCompleted = false;
	[System.NonSerialized]
	public List<Quest> m_GiveDeliveryItems = new List<Quest>();

	private static GameEventManager gGameEventManager;
	/// <summary>
	/// Lazily finds the scene instance and caches it. It stays null if no GameEventManager exists
	/// in the scene.
	/// </summary>
	public static GameEventManager Instance
	{
		get
		{
			if (gGameEventManager == null)
			{
				gGameEventManager = FindObjectOfType<GameEventManager>();
			}
			return gGameEventManager;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// Publishes this component as the PlayMaker global "compGameEventManager" so FSM actions
		// can reach it.
		FsmVariables.GlobalVariables.GetFsmObject("compGameEventManager").Value = this;
		m_CurrentQuest = null;
	}

	public void SynActProperties(object _obj, object _val)
	{

	}

	[PunRPC]
	public void InitializeNonMC(string _stageID, string _storyQuestID, bool[] _stageCompleted)
	{

	}

	public override void Initialize(bool _isLoadGame)
	{
		// The status FSM stays off until SetupQuestCheck enables it, so no quest check can run
		// before the loop starts.
		m_CheckQuestStatusFSM.enabled = false;
		m_StartMessageQuest = null;
		m_QuestLoopFSM.enabled = true;
		if (_isLoadGame)
		{
			// Passing the saved data back makes StartGame resume the same stage and story quest.
			// GetNextStoryQuest zeroes m_CurrentQuestID after the last story quest, which is why 0
			// here means the game was already finished.
			GameDefinition.Instance.StartGame(m_GameDefData);
            if (m_CurrentQuestID == 0)
            {
				m_QuestLoopFSM.SendEvent("Game Completed");
            }
            else
            {
				m_QuestLoopFSM.SendEvent("Load Game");
			}
		}
		else
		{
			// StartGame(null) builds fresh definition data, which is kept for saving and for
			// SyncProgress.
			m_GameDefData = GameDefinition.Instance.StartGame(null);
			if (GameDefinition.Instance.m_StartPOI == MiniHexInfo.MiniHexType.Dungeon)
			{
				// For a dungeon start the first character becomes the current player before the
				// start POI, cast to MiniHexDungeon, loads its infinite dungeon.
				GameLogic.Instance.m_CurrentPlayer = FTKHub.Instance.m_CharacterOverworlds[0].m_FTKPlayerID;
				MiniHexDungeon dungeon = (MiniHexDungeon)FTKHub.Instance.m_StartPOI;
				dungeon.OnLoadInfiniteDungeon();
			}

			//  start chaos off clean and make sure the lifepool is full, this fixes a few bugs
			GameFlow.Instance.RPCAllSelf("SetChaos", 0);
			GameFlow.Instance.RPCAllSelf("SetLifePool", GameFlow.Instance.MaxLifePool);
			m_QuestLoopFSM.SendEvent("Start Game");
		}
	}

	[PunRPC]
	public void ComputeMapInfo()
	{
		GameDefinition.Instance.ComputeMapInfo();
	}

	/// <summary>
	/// Runs its work only when a new round begins; ordinary turn changes do nothing.
	/// </summary>
	public override void UpdateTurn(bool _isNewRound)
	{
		// only on new Round
		if (_isNewRound)
		{
			// Remove past SideQuestIds
			if (m_SideQuestIDs.Count > 0)
			{
				List<int> idsToRemove = new List<int>();
				// A side quest expires once the rounds since m_CommenceAtRound reach
				// m_SideQuestLifeTime. For example, a quest that commenced at round 3 with a
				// lifetime of 5 is removed at round 8. Expired ids are gathered first and passed
				// to RemoveQuests in one call, with false as the second argument.
				int round = GameFlow.Instance.m_RoundCount;
				foreach (int id in m_SideQuestIDs)
				{
					Quest q = GameLogic.Instance.m_QuestTable[id];

					int deltaRounds = round - q.m_CommenceAtRound;
					if (deltaRounds >= GameLogic.Instance.m_SideQuestLifeTime)
					{
						idsToRemove.Add(id);
					}
				}
				GameLogic.Instance.RemoveQuests(FTKUtil.ListToArray<int>(idsToRemove), false);
			}

			// Check Chaos countdown
			int eventTimeLineSize = uiGameTrackerHUD.Instance.m_ConveyorBelt.m_SquareDisplayCount;
			if (GameFlow.Instance.GameHasChaos)
			{
				if (GameFlow.Instance.m_RoundCount == 0)
				{
					// Round 0 seeds every slot of the belt at once instead of adding one event at
					// the far end. ChaosFrequency must be nonzero, here and in the modulo below.
					InitializeTrickleEventOnTimeLine(GameFlow.Instance.ChaosType, GameFlow.Instance.ChaosFrequency);
				}
				else if ((GameFlow.Instance.m_RoundCount + eventTimeLineSize) % GameFlow.Instance.ChaosFrequency == 0)
				{
					// A pending chaos save cancels that event. All saves are reset to zero, not
					// just one, and nothing is queued for that slot.
					if (GameFlow.Instance.m_ChaosSaves > 0)
					{
						GameFlow.Instance.SetChaosSaves(0);
					}
					else
					{
						GameLogic.Instance.QueueEvent(GameFlow.Instance.ChaosType, eventTimeLineSize);
					}
				}
			}

			// Check Harazuel or Sea King cooldown
			if (GameFlow.Instance.m_KrakenCoolDownTime > 0)
			{
				// Cooldowns tick down by one each round until they reach 0.
				GameFlow.Instance.UpdateKrakenCoolDown(-1);
			}
			if (GameFlow.Instance.m_FindHerbRoundCoolDown)
			{
				GameFlow.Instance.UpdateFindHerbRoundCoolDown(false);
			}
		}
	}

	/// <summary>
	/// Queues every multiple of the frequency that fits on the belt. With 5 slots, a frequency of 2
	/// and round 0, extraRoundCount is 0 and the loop runs 5 times (the division binds before the
	/// addition). The candidate positions are 2, 4, 6, 8 and 10, but only 2 and 4 are within the 5
	/// slots, so only those two are queued.
	/// </summary>
	private void InitializeTrickleEventOnTimeLine(GameLogic.EventType _eventType, int _eventFrequency)
	{
		int eventTimeLineSize = uiGameTrackerHUD.Instance.m_ConveyorBelt.m_SquareDisplayCount;
		int extraRoundCount = GameFlow.Instance.m_RoundCount % _eventFrequency;
		int initialEventsCount = eventTimeLineSize + extraRoundCount / _eventFrequency;
		for (int i = 0; i < initialEventsCount; i++)
		{
			// The value passed here is the same kind of QueueEvent position that UpdateTurn passes
			// as eventTimeLineSize for the farthest slot.
			int eventPositionIndexFromEnd = _eventFrequency * (i + 1) - extraRoundCount;
			if (eventPositionIndexFromEnd >= 0 && eventPositionIndexFromEnd <= eventTimeLineSize)
			{
				GameLogic.Instance.QueueEvent(_eventType, eventPositionIndexFromEnd);
			}
		}
	}

	/// <summary>
	/// Clears the camera target shift and releases the round held during the chaos sequence.
	/// StoryQuestWarningComplete below does the same.
	/// </summary>
	public void ChaosSequenceComplete()
	{
		OverworldCamera.Instance.m_RtsCamera.m_TargetShift = 0;
		GameLogic.Instance.ResumeWaitRound();
	}

	public void StoryQuestWarningComplete()
	{
		OverworldCamera.Instance.m_RtsCamera.m_TargetShift = 0;
		GameLogic.Instance.ResumeWaitRound();
	}

	public void SyncProgress(bool _setStageComplete)
	{
		// Sends progress to the other clients only. m_GameDefData must already exist on the
		// sender.
		RPCAllButSelf("SyncProgressRPC", m_CurrentQuestID, m_GameDefData.m_StoryQuestID, m_GameDefData.m_StageID, _setStageComplete);
	}

	/// <summary>
	/// Adopts the sender's quest and stage. An unknown quest id leaves m_CurrentQuest null; only a
	/// nonzero unknown id is logged, because 0 is the normal end-of-story value. A client with no
	/// definition data first builds a fresh set.
	/// </summary>
	[PunRPC]
	public void SyncProgressRPC(int _currentQuestID, string _gameDefStoryQuestID, string _gameDefStageID, bool _setStageComplete)
	{
		m_CurrentQuestID = _currentQuestID;
		if (GameLogic.Instance.m_QuestTable.ContainsKey(m_CurrentQuestID))
		{
			m_CurrentQuest = GameLogic.Instance.m_QuestTable[m_CurrentQuestID];
		}
		else
		{
			m_CurrentQuest = null;
			if (m_CurrentQuestID != 0)
			{
				Debug.Log("SyncProgressRPC: did not find quest id " + m_CurrentQuestID);
			}
		}

		if (m_GameDefData == null)
		{
			m_GameDefData = GameDefinition.Instance.StartGame(null);
		}
		m_GameDefData.m_StoryQuestID = _gameDefStoryQuestID;
		if (_setStageComplete)
		{
			// SetCompleted runs before m_StageID is overwritten, so GetGameStage is queried while
			// the previous stage id is still in place.
			GameDefinition.Instance.GetGameStage().SetCompleted();
		}
		m_GameDefData.m_StageID = _gameDefStageID;
	}

	private bool IsDummyQuest()
	{
		return m_CurrentQuest != null && m_CurrentQuest.m_StoryQuest != null && m_CurrentQuest.m_StoryQuest.m_DummyQuest;
	}


	// return false if no more story quests
	public bool GetNextStoryQuest()
	{
		// A null current quest means the story has not started yet. The first story quest is then
		// created at the start POI's hex, the round is put on hold, and checks are queued with no
		// continuation. Otherwise the finished quest is counted and the story advances. The method
		// returns false only when AdvanceStoryQuest has no next quest, in which case the id is
		// zeroed and synced.
		if (m_CurrentQuest == null)
		{
			// The held round is released later by CheckResumeTurn once the pipeline finishes.
			GameLogic.Instance.SetWaitRound();
			List<HexLand> noHexes = new List<HexLand>();
			m_CurrentQuest = new Quest(GameDefinition.Instance.GetCurrentStoryQuest(), FTKHub.Instance.m_StartPOI.m_HexLand.GetHexLandID(), true, 0, noHexes);
			m_CurrentQuestID = m_CurrentQuest.m_QuestID;
			m_CurrentQuest.StartStoryQuest();
			SyncProgress(false);
			m_StartMessageQuest = m_CurrentQuest;
            SetupQuestCheck(null);
            return true;
		}
		else
		{
			FTKGameStats.Inst.m_QuestCompleted++;

			if (!GameDefinition.Instance.AdvanceStoryQuest())
			{
				m_CurrentQuest = null;
				m_CurrentQuestID = 0;
				SyncProgress(false);
                return false;
			}
			else
			{
				// Passing true makes the other clients mark their current stage completed before
				// they take the new stage id.
				SyncProgress(true);
                // The start-message quest is whatever m_CurrentQuest refers to after
                // AdvanceStoryQuest returns.
                m_StartMessageQuest = m_CurrentQuest;
                return true;
			}
		}
	}

	// Used in Dev Mode
	public void SetStoryQuest(StoryQuest _storyQuest)
	{
		// Requires m_CurrentQuest to be non-null, since its destination is read first.
		HexLandID hexLandID = m_CurrentQuest.m_Destination;
		if (HexLandID.IsNull(hexLandID))
		{
			hexLandID = GameLogic.Instance.GetCurrentCOW().m_HexLand.GetHexLandID();
		}
		// The new quest is always placed on the current character's hex. Unlike GetNextStoryQuest,
		// nothing is synced to other clients and no check is queued.
		hexLandID = GameLogic.Instance.GetCurrentCOW().m_HexLand.GetHexLandID();
		List<HexLand> noHexes = new List<HexLand>();
		m_CurrentQuest = new Quest(_storyQuest, hexLandID, true, 0, noHexes);
		m_CurrentQuestID = m_CurrentQuest.m_QuestID;
		m_CurrentQuest.StartStoryQuest();
	}

	// return true if there is a start message
	public bool ShowQuestStartMessage()
	{
		// Returns true only when a full start message was handed to MessageCoordinator.
		// m_StartMessageQuest must be set before this is called. A master quest id of 0 means the
		// quest has no master.
		Quest masterQuest = m_StartMessageQuest.m_MasterQuestID == 0 ? null : GameLogic.Instance.m_QuestTable[m_StartMessageQuest.m_MasterQuestID];
		// A sub-quest of a sequential master may not have a destination until it is introduced. It
		// is placed now, and every quest that received a destination is synced to the other
		// clients.
		if (masterQuest != null && masterQuest.m_Type == Quest.Type.MultiSequential && !m_StartMessageQuest.IsDestinationDetermined())
		{
			List<int> destinationQuestIDs = new List<int>();
			List<HexLand> destinationHexLands = new List<HexLand>();
			m_StartMessageQuest.LateDetermineDestinations(destinationQuestIDs, destinationHexLands);

			foreach (int questID in destinationQuestIDs)
			{
				Quest quest = GameLogic.Instance.m_QuestTable[questID];
				GameLogic.Instance.SyncQuestDestination(questID, quest.m_Destination, quest.m_Destination2);
			}

		}
		// All three paths end in QuestStartMessageDelivered, either when the message or confirm
		// closes or at once. m_StoryQuest must be non-null on the paths with no start message.
		if (m_StartMessageQuest.HasStartQuestMessage())
		{
			MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(QuestStartMessageDelivered), MessageCoordinator.MessageType.StoryQuestMessage, m_StartMessageQuest.m_QuestID, QuestMessageType.Start);
			return true;
		}
		else
		{
			if (!m_StartMessageQuest.m_StoryQuest.m_NoQuestConfirmMsg)
			{
				MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(QuestStartMessageDelivered), MessageCoordinator.MessageType.StoryQuestConfirm, m_StartMessageQuest.m_QuestID);
			}
			else
			{
				QuestStartMessageDelivered();
			}
		}
		return false;
	}

	private void QuestStartMessageDelivered()
	{
		// Moves the status FSM on once the quest intro is finished.
		m_CheckQuestStatusFSM.SendEvent("Continue");
	}

	/// <summary>
	/// Plays the completion stinger and shows the completion message or HUD text, except for
	/// invisible story quests. Returns true when a message was coordinated; its callback then sends
	/// the FSM event. On false the caller, CheckQuestComplete, sends the event itself.
	/// </summary>
	public bool ShowQuestCompleteMessage(Quest _quest)
	{
        // AUDIO ///////////////////////////////////////////////////////////////////////////////////////////////////////
        if (_quest.IsStoryQuest() == false || _quest.m_StoryQuest.m_IsInvisibleQuest == false)
        {
			AudioManager.Instance.AudioEvent("Play_mus_stinger_quest_complete", null);
		}
        ////////////////////////////////////////////////////////////////////////////////////////////////////////////////
		m_QuestCompleteMessageDelivered = _quest;
		if (_quest.HasCompleteQuestMessage())
		{
			MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(QuestCompleteMessageDelivered), MessageCoordinator.MessageType.StoryQuestMessage, m_QuestCompleteMessageDelivered.m_QuestID, QuestMessageType.Complete);
			return true;
		}
		else
		{
			if (_quest.IsStoryQuest() == false || _quest.m_StoryQuest.m_IsInvisibleQuest == false)
			{
				// The coroutine is started but not awaited, so the FSM does not wait for the HUD
				// text.
				StartCoroutine(ShowQuestCompleteHudText());
			}
		}
		return false;
	}

	private IEnumerator ShowQuestCompleteHudText()
	{
		CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();

		// Spawns the localized objective-complete text over the current character.
		cow.SpawnHudText(FTKHub.Localized<Google2u.TextMisc>("STR_HudObjectiveComplete"), string.Empty, false);
		yield return new WaitForSeconds(m_QuestCompleteWaitTime);
	}

	private void QuestCompleteMessageDelivered()
	{
		// The last quest of a chain sends "complete" instead of "Continue", matching the path in
		// CheckQuestComplete where there is no message.
		if (m_QuestCompleteMessageDelivered.m_IsLastQuest)
		{
			m_CheckQuestStatusFSM.SendEvent("complete");
		}
		else
		{
			m_CheckQuestStatusFSM.SendEvent("Continue");
		}
	}

	/// <summary>
	/// Carries the quest across the reward-choice callback into ShowQuestLoot2.
	/// </summary>
	private Quest showingLootForQuest;
	private void ShowQuestLoot(Quest _quest)
	{
		showingLootForQuest = _quest;

		// Quests with a choose-reward set pick their reward before loot is handed out. A single
		// choice is accepted automatically; two or more open the choice menu. Both paths reach
		// ShowQuestLoot2, and so does a quest with no choose-reward.
		if (_quest.m_ChooseReward != FTK_chooseReward.ID.None)
		{
			List<MultiChoose> p = FTK_chooseRewardDB.Get(_quest.m_ChooseReward).GetChoices();

			if (p.Count == 1)
			{
				ContinueFSM _cfm = new ContinueFSM(ShowQuestLoot2, ContinueFSM.WaitClients.Self);
				uiChooseRewardMenu.AcceptChooseReward(new object[] { p[0].m_Choose, p[0].m_Value, p[0].m_Item }, _cfm);
			}
			else
			{
				ContinueFSM _cfm = new ContinueFSM(SpecialRewardChoosen, ContinueFSM.WaitClients.Self);
				MessageCoordinator.Instance.CoordinateMsg(_cfm, MessageCoordinator.MessageType.ChooseReward, FTKHub.Localized<Google2u.TextMenu>("STR_Choose"), _quest.m_ChooseReward);
			}
		}
		else
		{
			ShowQuestLoot2();
		}
	}

	private void SpecialRewardChoosen(object _v)
	{
		uiChooseRewardMenu.AcceptChooseReward(_v, new ContinueFSM(ShowQuestLoot2, ContinueFSM.WaitClients.Self));
	}

	public void ShowQuestLoot2()
	{
		// Loot is handed out at most once per quest, guarded by m_IsLootGiven. Whether loot is
		// given or not, the FSM receives "Continue" through _cfm, either after the loot session
		// ends or at once.
		Quest _quest = showingLootForQuest;
		CharacterOverworld _cow = GameLogic.Instance.GetCurrentCOW();

		ContinueFSM _cfm = new ContinueFSM(m_CheckQuestStatusFSM.Fsm, "Continue", ContinueFSM.WaitClients.Self);

		if (_quest.m_ShowLootsWhenComplete && _quest.m_IsLootGiven == false)
		{
			_quest.m_IsLootGiven = true;

			// Build a list of all in hex plus current player (these people will get the rewards)
			List<FTKPlayerID> playerids = new List<FTKPlayerID>();
			// Recipients are the current character plus every other character in the same hex,
			// without duplicates. Characters waiting to respawn are skipped.
			if (_cow.m_WaitForRespawn == false)
			{
				playerids.Add(_cow.m_FTKPlayerID);
			}
			foreach (CharacterOverworld o in _cow.m_HexLand.m_PlayersInHex)
			{
				if (playerids.Contains(o.m_FTKPlayerID) == false && o.m_WaitForRespawn == false)
				{
					playerids.Add(o.m_FTKPlayerID);
				}
			}

			// if no players found (after Flood) then find a player still alive
			if (playerids.Count == 0)
			{
				// Falls back to the first living character anywhere, so that only one player gets
				// the loot.
				foreach (CharacterOverworld o in FTKHub.Instance.m_CharacterOverworlds)
				{
					if (playerids.Contains(o.m_FTKPlayerID) == false && o.m_WaitForRespawn == false)
					{
						playerids.Add(o.m_FTKPlayerID);
						break;
					}
				}
			}

			// start the loot session
			FTKPlayerID[] playerIDArray = playerids.ToArray();
			{
				// The rank passed to the session is the game stage's lore amount for the quest's
				// lore tier. It stays 0 for side quests and for story quests with no lore reward.
				int harazRank = 0;
				if (_quest.IsStoryQuest() && _quest.m_StoryQuest.m_LoreReward != GameStage.LoreTier.None)
				{
					harazRank = GameDefinition.Instance.GetGameStage().GetLoreAmount(_quest.m_StoryQuest.m_LoreReward);
				}
				EncounterSessionMC.Instance.InitiateCombateSession(_cow.m_FTKPlayerID, playerIDArray, string.Empty, EncounterSessionMC.EncounterLocation.Overworld,
				string.Empty, MiniHexDungeon.EncounterType.JustLoots, 0, new string[] { }, new HexLandID[] { _cow.m_HexLand.GetHexLandID() },
				GameFlow.CombatType.Fight, _quest.GetRewardItemArray(),
				_quest.m_RewardType == Quest.Reward.Gold ? _quest.m_RewardAmount : 0,
				_quest.m_RewardType == Quest.Reward.XP ? _quest.m_RewardAmount : 0,
				_quest.m_RewardType == Quest.Reward.Chaos ? _quest.m_RewardAmount : 0,
				_quest.m_RewardType == Quest.Reward.Life ? _quest.m_RewardAmount : 0,
				harazRank,
				FTKHub.Localized<Google2u.TextMisc>(FTK.TextMisc.STR_lootQuestSuccess),FTKHub.Localized<Google2u.TextMisc>(FTK.TextMisc.STR_lootQuestDelivery),
				HexLandID.NullHexLandID, _cfm);
			}
		}
		else
		{
			_cfm.Continue(null);
		}
	}

	/// <summary>
	/// Hands the quest's delivery item to one living character through a loot-only session and
	/// continues _cfm when that session ends.
	/// </summary>
	public void ShowQuestDeliveryItems(Quest _quest, ContinueFSM _cfm)
	{
		CharacterOverworld _cow = GameLogic.Instance.GetCurrentCOW();

		// if current character is waiting for respawn (killed before this quest) find another player to do this
		if (_cow.m_WaitForRespawn)
		{
			_cow = null;
			foreach (CharacterOverworld c in FTKHub.Instance.m_CharacterOverworlds)
			{
				if (c.m_WaitForRespawn == false)
				{
					_cow = c;
					break;
				}
			}
			if (_cow == null)
			{
				_cfm.Continue(null);
				return;
			}
		}

		string msg = FTKHub.Localized<Google2u.TextMisc>(FTK.TextMisc.STR_DeliverToThe);
		// m_MessageParams fill the placeholders of the localized "deliver to" text.
		msg = string.Format(msg, _quest.m_MessageParams);

		if (_quest.m_Type == Quest.Type.Delivery)
		{
			GameLogic.Instance.SetQuestItemPickup(_quest);
		}

		EncounterSessionMC.Instance.InitiateCombateSession(_cow.m_FTKPlayerID, new FTKPlayerID[] { _cow.m_FTKPlayerID }, string.Empty, EncounterSessionMC.EncounterLocation.Overworld,
			string.Empty, MiniHexDungeon.EncounterType.JustLoots, 0, new string[] { }, new HexLandID[] { _cow.m_HexLand.GetHexLandID() },
			GameFlow.CombatType.Fight, new FTK_itembase.ID[] { _quest.m_DeliveryItem }, 0, 0, 0, 0, 0,
			FTKHub.Localized<Google2u.TextMisc>(FTK.TextMisc.STR_lootQuest), msg, HexLandID.NullHexLandID, _cfm);
	}

	/// <summary>
	/// Sorts one quest into every queue it qualifies for. A quest with pickups, a fetch quest and a
	/// completed quest can all go into more than one queue.
	/// </summary>
	private void AddQuestToQueue(Quest _q)
	{
		if (_q.CheckPickups())
		{
			m_CheckFetchItem.Add(_q);
		}

		if ((_q.m_Type == Quest.Type.Fetch || _q.m_Type == Quest.Type.Fetch2))
		{
			m_CheckFetchStatus.Add(_q);
		}

		if (_q.CheckIsComplete())
		{
			m_QuestWasCompleted = true;
			m_CheckQuestComplete.Add(_q);
			// When a sub-quest of a one-of-many master completes, the master's current sub-quest
			// becomes the start-message quest, so its intro plays after this completion.
			if (_q.m_MasterQuestID != 0)
			{
				Quest mq = GameLogic.Instance.m_QuestTable[_q.m_MasterQuestID];
				if (mq.IsMultiOne() && mq.GetMultiOneCurrent() != null)
				{
					m_StartMessageQuest = mq.GetMultiOneCurrent();
				}
			}

		}

	}

	/// <summary>
	/// Continuation of the client that asked for a quest check, resumed by
	/// CheckQuestStatusCompleteRPC.
	/// </summary>
	private ContinueFSM m_CheckQuestStatusCFSM = null;
	/// <summary>
	/// Photon player id of the client that asked for the running check, recorded by
	/// CheckQuestStatusRPC so the reply goes back to that client only.
	/// </summary>
	private int m_CallerID = 0;

	/// <summary>
	/// Same as CheckQuestStatus, but checks at the hex where the current character stands.
	/// </summary>
	public void CheckQuestStatus2(ContinueFSM _cfsm)
	{
		CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();
		m_CheckQuestStatusCFSM = _cfsm;
		// Sends this client's Photon player id so CheckQuestStatusComplete can route the reply
		// back here.
		RPC("CheckQuestStatusRPC", PhotonNetwork.player.ID, cow.m_HexLand.GetHexLandID());
	}

	public void CheckQuestStatus(ContinueFSM _cfsm, HexLandID _hexID)
	{
		m_CheckQuestStatusCFSM = _cfsm;
		RPC("CheckQuestStatusRPC", PhotonNetwork.player.ID, _hexID);
	}

	[PunRPC]
	public void CheckQuestStatusCompleteRPC()
	{
		// Only a client that made a request has a continuation to resume; otherwise the reply does
		// nothing.
		if (m_CheckQuestStatusCFSM != null)
		{
			m_CheckQuestStatusCFSM.Continue(null);
		}
	}

	[PunRPC]
	public void UpdateGameTrackerQuest()
	{
		uiGameTrackerHUD.Instance.SetStoryQuestGoals(GameDefinition.Instance.GetGameStage());
	}

	public void CheckQuestStatusComplete()
	{
		// The caller id is wrapped in FTKPlayerID(0, m_CallerID) to address that client's reply.
		RPC_Client("CheckQuestStatusCompleteRPC", new FTKPlayerID(0, m_CallerID));
		if (m_QuestWasCompleted)
		{
			RPCAllSelf("UpdateGameTrackerQuest");
		}
	}

	/// <summary>
	/// With no story quest and no side quest there is nothing to check, so the reply is sent at
	/// once. Otherwise the check starts once the character has arrived at the hex.
	/// </summary>
	[PunRPC]
	public void CheckQuestStatusRPC(int _callerID, HexLandID _hexID)
	{
		m_CallerID = _callerID;

		if (m_CurrentQuest == null && m_SideQuestIDs.Count == 0)
		{
			CheckQuestStatusComplete();
			return;
		}
		else
		{
			StartCoroutine(WaitForCOWStop(_hexID));
		}
	}

	/// <summary>
	/// Polls once per frame and keeps polling for as long as the current character is on another
	/// hex. Only then are the queues built, with CheckQuestStatusComplete as the continuation.
	/// </summary>
	private IEnumerator WaitForCOWStop(HexLandID _hexID)
	{
		CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();
		while (cow.m_HexLand.GetHexLandID() != _hexID)
		{
			yield return null;
		}
		SetupQuestCheck(new ContinueFSM(CheckQuestStatusComplete, ContinueFSM.WaitClients.Self));
	}

	/// <summary>
	/// Depth-first walk that calls the action on each sub-quest before its own children, recursing
	/// only into multi-quests. For a master with subs B (multi, holding C and D) and then E, the
	/// order is B, C, D, E. Every id must exist in the quest table.
	/// </summary>
	public static void TraverseSubQuests(Quest _q, System.Action<Quest> _a )
	{
		foreach (int questID in _q.m_SubQuestIDs)
		{
			Quest quest = GameLogic.Instance.m_QuestTable[questID];
			_a(quest);
			if (quest.IsMultiMany() || quest.IsMultiOne())
			{
				TraverseSubQuests(quest, _a);
			}
		}
	}


	/// <summary>
	/// The continuation is stored even when there is no current character. The queues are emptied
	/// and refilled only when a character exists; otherwise the FSM starts with the queues as they
	/// were.
	/// </summary>
	public void SetupQuestCheck(ContinueFSM _cfsm)
	{
		m_ContinueFSM = _cfsm;
		m_QuestWasCompleted = false;
		CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();
		if (cow)
		{
			m_CheckFetchItem.Clear();
			m_CheckFetchStatus.Clear();
			m_CheckQuestComplete.Clear();
			m_CheckShowLoots.Clear();
			m_RemoveQuestList.Clear();

			if (m_CurrentQuest != null)
			{
				// Unfinished sub-quests are queued before their master, so their completions are
				// handled before the master's own.
				if (m_CurrentQuest.IsMultiMany() || m_CurrentQuest.IsMultiOne())
				{
					TraverseSubQuests
					(
						m_CurrentQuest,
						(Quest sq)=> { if (!sq.m_IsCompleted) AddQuestToQueue(sq); }
					);
				}

				AddQuestToQueue(m_CurrentQuest);
			}

			// Iterates over a copy, so changes to m_SideQuestIDs during the loop do not affect the
			// enumeration.
			List<int> sqlist = new List<int>(m_SideQuestIDs);
			foreach (int i in sqlist)
			{
				Quest q = GameLogic.Instance.m_QuestTable[i];
				AddQuestToQueue(q);
			}
		}
		m_CheckQuestStatusFSM.enabled = true;
	}

	// check if we are done
	public void CheckStoryQuestStartMessage()
	{
		// Also sends "Story Quest Completed" to the loop FSM when the story quest is done, and
		// then still handles any pending start message.
		m_GiveDeliveryItems.Clear();
		if (m_CurrentQuest != null && m_CurrentQuest.m_IsCompleted)
		{
			Instance.m_QuestLoopFSM.SendEvent("Story Quest Completed");
		}

		if (m_StartMessageQuest != null)
		{
			// Pre-quest events are shown first. PreQuestMessageDelivered then goes on to the
			// normal start message, so both messages play in order.
			StoryQuest startMessageQuest = GameDefinition.Instance.m_AllQuestsByHash[m_StartMessageQuest.m_StoryQuestID];

			// check if there is a pre quest message, start it
			if (startMessageQuest.m_PreQuestEvents != null && startMessageQuest.m_PreQuestEvents.Count > 0)
			{
				MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(PreQuestMessageDelivered), MessageCoordinator.MessageType.StoryQuestMessage, m_StartMessageQuest.m_QuestID, QuestMessageType.Pre);
			}
			else
			{
				ShowQuestStartMessage();
			}
		}
		else
		{
			// With no pending intro the FSM moves on straight away.
			m_CheckQuestStatusFSM.SendEvent("Continue");
		}
	}

	public void PreQuestMessageDelivered()
	{
		ShowQuestStartMessage();
	}

	public void CheckQuestStatusDone()
	{
		// The FSM is disabled before the continuations run, so a new SetupQuestCheck started from
		// them can enable it again.
		m_CheckQuestStatusFSM.enabled = false;
		ContinueFSMs();
	}

	public void CheckGetFetchItem()
	{
		// Takes one quest per call. "next" is sent by the delivery session's continuation when it
		// ends, and "noMore" is sent once the queue is empty.
		if (m_CheckFetchItem.Count == 0)
		{
			m_CheckQuestStatusFSM.SendEvent("noMore");
		}
		else
		{
			Quest _q = m_CheckFetchItem[0];
			m_CheckFetchItem.RemoveAt(0);
			ShowQuestDeliveryItems(_q, new ContinueFSM(m_CheckQuestStatusFSM.Fsm, "next", ContinueFSM.WaitClients.Self));
		}
	}

	public void CheckGetFetchStatus()
	{
		if (m_CheckFetchStatus.Count == 0)
		{
			m_CheckQuestStatusFSM.SendEvent("noMore");
		}
		else
		{
			Quest _q = m_CheckFetchStatus[0];
			m_CheckFetchStatus.RemoveAt(0);

			// Marker updates finish at once, so "next" is sent right away.
			_q.SetFetchMarkers();
			m_CheckQuestStatusFSM.SendEvent("next");
		}

	}

	public void CheckShowDeliveryItems()
	{
		if (m_GiveDeliveryItems.Count == 0)
		{
			m_CheckQuestStatusFSM.SendEvent("noMore");
		}
		else
		{
			Quest _q = m_GiveDeliveryItems[0];
			m_GiveDeliveryItems.RemoveAt(0);

			ShowQuestDeliveryItems(_q, new ContinueFSM(m_CheckQuestStatusFSM.Fsm, "next", ContinueFSM.WaitClients.Self));
		}
	}

	public void CheckQuestComplete()
	{
		if (m_CheckQuestComplete.Count == 0)
		{
			m_CheckQuestStatusFSM.SendEvent("Continue");
		}
		else
		{
			// The head is only peeked; CheckShowPostRewardMessage removes it later.
			Quest _q = m_CheckQuestComplete[0];

			if (_q.m_Type == Quest.Type.Delivery || _q.m_Type == Quest.Type.Fetch || _q.m_Type == Quest.Type.Fetch2)
			{
				// For delivery and fetch quests that keep the given item, one copy is taken from
				// the current character's backpack if it holds any.
				if (_q.m_RemoveGivenItems)
				{
					CharacterOverworld c = GameLogic.Instance.GetCurrentCOW();
					if (c.m_PlayerInventory.m_ContainerBackpack.GetItemCount(_q.m_DeliveryItem) > 0)
					{
						c.RemoveItemFromBackpack(_q.m_DeliveryItem);
					}
				}
			}

			// When no completion message was coordinated, the FSM event is sent here with the same
			// "complete" or "Continue" choice as QuestCompleteMessageDelivered.
			if (!ShowQuestCompleteMessage(_q))
			{
				if (_q.m_IsLastQuest)
				{
					m_CheckQuestStatusFSM.SendEvent("complete");
				}
				else
				{
					m_CheckQuestStatusFSM.SendEvent("Continue");
				}
			}
		}
	}

	public void CheckShowLoots()
	{
		if (m_CheckQuestComplete.Count == 0)
		{
			m_CheckQuestStatusFSM.SendEvent("Continue");
		}
		else
		{
			Quest _q = m_CheckQuestComplete[0];

			// A choose-reward quest always goes through ShowQuestLoot, even if its loot was
			// already given. The choice is still made, and ShowQuestLoot2 then skips the loot
			// session and continues.
			if ((_q.m_ShowLootsWhenComplete && _q.m_IsLootGiven == false) || _q.m_ChooseReward != FTK_chooseReward.ID.None)
			{
				ShowQuestLoot(_q);
			}
			else
			{
				m_CheckQuestStatusFSM.SendEvent("Continue");
			}
		}
	}

	//post reward message

	public void CheckShowPostRewardMessage()
	{
		// Last step for each completed quest. It strips the story quest's m_RemoveOnComplete items
		// from all players, removes the quest from the head of the queue, and marks it for
		// removal. Post-reward events delay "next" until their message closes.
		if (m_CheckQuestComplete.Count == 0)
		{
			m_CheckQuestStatusFSM.SendEvent("noMore");
		}
		else
		{
			Quest _q = m_CheckQuestComplete[0];
            if (_q.m_StoryQuest != null)
            {
				RemoveItemsFromAllPlayers(_q.m_StoryQuest.m_RemoveOnComplete);
			}
			m_CheckQuestComplete.RemoveAt(0);
			m_RemoveQuestList.Add(_q);

			if (_q.IsStoryQuest() && _q.m_StoryQuest.HasPostRewardEvents())
			{
				MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(PostRewardMessageDelivered), MessageCoordinator.MessageType.StoryQuestMessage, _q.m_QuestID, QuestMessageType.PostReward);
			}
			else
			{
				m_CheckQuestStatusFSM.SendEvent("next");
			}
		}
	}

	public void PostRewardMessageDelivered()
	{
		m_CheckQuestStatusFSM.SendEvent("next");
	}

	// remove the completed quests
	private void RemoveQuests()
	{
		// Removes the completed quests, passing true. It then gathers their unfinished sub-quests
		// and removes those as well, passing false. Each gathered sub-quest appears once, and
		// quests already in the list or already completed are left out. For a master M with sub S1
		// completed and sub S2 open, M goes in the first call and S2 in the second.
		if (m_RemoveQuestList.Count > 0)
		{
			int[] qids = new int[m_RemoveQuestList.Count];
			for (int i = 0; i < m_RemoveQuestList.Count; ++i)
			{
				qids[i] = m_RemoveQuestList[i].m_QuestID;
			}

			GameLogic.Instance.RemoveQuests(qids, true);

			List<Quest> unfinishedQuests = new List<Quest>();

			System.Action<Quest> add =
				(Quest q) =>
				{
					if ( !unfinishedQuests.Contains(q) && !m_RemoveQuestList.Contains(q) && !q.m_IsCompleted)
					{
						unfinishedQuests.Add(q);
					}
				};

			foreach (Quest q in m_RemoveQuestList)
			{
				if (q.IsMultiMany() || q.IsMultiOne())
				{
					TraverseSubQuests(q, add);
				}
			}

			qids = new int[unfinishedQuests.Count];
			for (int i = 0; i < unfinishedQuests.Count; ++i)
			{
				qids[i] = unfinishedQuests[i].m_QuestID;
			}

			GameLogic.Instance.RemoveQuests(qids, false);

			m_RemoveQuestList.Clear();
		}
	}

	// show post quest message (if any)
	public void CheckShowPostQuestMessage()
	{
		// Runs the removal on every pass, before checking whether the story quest just ended.
		RemoveQuests();

		// check to see if at end of sequence
		if (m_CurrentQuest != null && m_CurrentQuest.IsStoryQuest() && m_CurrentQuest.m_IsCompleted)
		{
			// Post-quest events are read from GameDefinition's current story quest, not from
			// m_CurrentQuest.
			if (GameDefinition.Instance.GetCurrentStoryQuest().m_PostQuestEvents != null && GameDefinition.Instance.GetCurrentStoryQuest().m_PostQuestEvents.Count > 0)
			{
				MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(PostQuestMessageDelivered), MessageCoordinator.MessageType.StoryQuestMessage, m_CurrentQuest.m_QuestID, QuestMessageType.Post);
			}
			else
			{
				PostQuestMessageDelivered();
			}
		}
		else
		{
			PostQuestMessageDelivered();
		}
	}

	private void PostQuestMessageDelivered()
	{
		m_CheckQuestStatusFSM.SendEvent("Continue");
	}

	public void CheckShowPostStartMessage()
	{
		// Both branches clear m_StartMessageQuest, so a quest's post-start message is shown at
		// most once. In the message branch it is cleared only after its id has been handed to
		// MessageCoordinator.
		System.Action done = () => { m_CheckQuestStatusFSM.SendEvent("Continue"); };

		// postStart
		if (m_StartMessageQuest != null && m_StartMessageQuest.HasPostStartMessage())
		{
			MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(done), MessageCoordinator.MessageType.StoryQuestMessage, m_StartMessageQuest.m_QuestID, QuestMessageType.PostStart);
			m_StartMessageQuest = null;
		}
		else
		{
			m_StartMessageQuest = null;
			done();
		}

	}


	/// <summary>
	/// Chooses which of a quest's message sets MessageCoordinator shows.
	/// </summary>
	public enum QuestMessageType { Pre, Post, Start, Complete, Engage, PostReward, PostStart }
	private Quest m_QuestCompleteMessageDelivered = null;

	// finale - sets stats
	public void FinalQuestCompleted(ContinueFSM _cfsm)
	{
		// In ranked games each ranked character's owner records its stone hero rank. A gold rank
		// also tries the first difficulty achievement.
		if (GameDefinition.Instance.m_PlayersRankBy != GameDefinition.RankBy.None)
		{
			// get the ranking of players
			Dictionary<CharacterOverworld, MiniHexStoneHero.StoneHeroType> playerRanks = GameDefinition.Instance.GetPlayersRanking();
			foreach (CharacterOverworld p in playerRanks.Keys)
			{
				FTK_achievement.ID achID = FTK_achievement.ID.None;
				if (playerRanks[p] == MiniHexStoneHero.StoneHeroType.StoneHeroGold)
				{
					achID = FTK_achievement.GetEnum(GameDefinition.Instance.m_DifficultyAchievement[0]);
				}
				p.RPCOwner("TryAndSetStatisticRPC", playerRanks[p], achID);
			}
		}
		else
		{
			// Unranked games award the achievement and stat for the current difficulty and every
			// lower one. Difficulty 2 with four entries awards indexes 2, 1 and 0, and a
			// difficulty outside a list's range skips that list.
			int difficultyMax = (int)GameFlow.Instance.m_GameDifficultyType;
			// stat for any lower difficulty than the current one, min 0
			if (difficultyMax >= 0 && difficultyMax < GameDefinition.Instance.m_DifficultyAchievement.Count)
			{
				for (int d = difficultyMax; d >= 0; --d)
				{
					FTK_achievement.ID achID = FTK_achievement.GetEnum(GameDefinition.Instance.m_DifficultyAchievement[d]);
					GameFlow.Instance.RPCAllSelf("TryAndSetAchievementAllClients", achID);
				}
			}
			if (difficultyMax >= 0 && difficultyMax < GameDefinition.Instance.m_DifficultyStat.Count)
			{
				for (int d = difficultyMax; d >= 0; --d)
				{
					FTK_statistic.ID statID = FTK_statistic.GetEnum(GameDefinition.Instance.m_DifficultyStat[d]);
					GameFlow.Instance.RPCAllSelf("TryAndSetStatisticAllClients", statID);
				}
			}
		}

		// achievement for finishing the game before day 4
		if (GameFlow.Instance.CurrentGameDay < 4)
		{
			// An extra achievement is tried when the story ends before game day 4.
			FTK_achievement.ID dayID = FTK_achievement.ID.ACH_STORY_COMPLETE_DAY_T1;
			GameFlow.Instance.RPCAllSelf("TryAndSetAchievementAllClients", dayID);
		}

		_cfsm.Continue(null);
	}

	public void EndGameMessageClosed()
	{
		m_CheckQuestStatusFSM.SendEvent("Continue");
	}

	public FTK_talkingHead.ID GetCurrentQuestTalker()
	{
		// The talking head comes from the current game stage, not from the quest.
		return GameDefinition.Instance.GetGameStage().m_RegionalMessageTalker;
	}

	// used for optional dugeon encounters
	public MiniHexDungeon GetCurrentDungeon()
	{
		// Returns the stage dungeon only when the current story quest is of dungeon type;
		// otherwise it returns null.
		if (m_CurrentQuest != null && m_CurrentQuest.m_StoryQuest != null && m_CurrentQuest.m_StoryQuest.m_Type == Quest.Type.Dungeon)
		{
			return GameDefinition.Instance.GetGameStage().StageDungeon;
		}
		return null;
	}

	private void ContinueFSMs()
	{
		// The held round is released before the continuation runs, so the continuation sees the
		// round moving again.
		CheckResumeTurn();

		if (m_ContinueFSM != null)
		{
			m_ContinueFSM.Continue(null);
		}
	}

	private void CheckProceedTurnEngage()
	{
		CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();

		if(cow.m_TurnEngage.ActiveStateName.Contains("Check Quest Status") )
		{ 
			cow.m_TurnEngage.SendEvent("Done");
		}
	}

	private void CheckStopAtHex()
	{
		if (FTKUtil.FSMIsActiveState(FTKHub.Instance.m_Movement, new string[1] { "OnStopAtHex" }, "CheckQuest"))
		{
			FTKUtil.SendEventMultiSubFSM(FTKHub.Instance.m_Movement, new string[1] { "OnStopAtHex" }, "Continue");
		}
	}

	private void CheckResumeTurn()
	{
		// Only resumes a round that GameLogic reports as waiting.
		if (GameLogic.Instance.IsWaiting())
		{
			GameLogic.Instance.ResumeWaitRound();
		}
	}

	public override void StateDataSerializePrepare()
	{
		if (m_CurrentQuest != null)
		{
			// The id is refreshed from the live quest before the base class serializes the state
			// fields.
			m_CurrentQuestID = m_CurrentQuest.m_QuestID;
		}
		else
		{
			m_CurrentQuestID = 0;
		}
		base.StateDataSerializePrepare();
	}

	public override void StateDataDeserializeDone()
	{
		if (m_CurrentQuestID != 0)
		{
			// Needs the quest table to be restored already; a missing id would throw here.
			m_CurrentQuest = GameLogic.Instance.m_QuestTable[m_CurrentQuestID]; ;
		}
		// A saved single side-quest id is moved into the list and the old field is cleared.
		if (m_CurrentSideQuestID != 0)
		{
			m_SideQuestIDs.Add(m_CurrentSideQuestID);
			m_CurrentSideQuestID = 0;
			m_CurrentSideQuest = null;
		}
		if (!IsMasterClient)
		{
			// Clients other than the master rebuild the game definition from the synced data; the
			// master does not.
			GameDefinition.Instance.StartGame(m_GameDefData);
		}
		base.StateDataDeserializeDone();
	}

	public void AcceptSideQuest(int _questID)
	{
		// Runs on every client, including this one, so all copies of m_SideQuestIDs stay the same.
		RPCAllSelf("AcceptSideQuestRPC", _questID);
	}

	[PunRPC]
	public void AcceptSideQuestRPC(int _questID)
	{
		m_SideQuestIDs.Add(_questID);
	}

	//ACT I
	IEnumerator RevealHarazuel()
	{
		// Waits 1 second before framing the dungeon, then 0.75 seconds before the reveal sound,
		// reveal, camera shake and FindPoi. If the dungeon is missing, an error is logged and
		// nothing else happens.
		MiniHexDungeon harazuel = GameLogic.Instance.GetSpecificDungeon(FTK_dungeonEncounter.ID.Harazuel);
		if (harazuel)
		{
			yield return new WaitForSeconds(1f);
			harazuel.m_FollowHelper.SetCameraTarget(true);

			yield return new WaitForSeconds(0.75f);
			AudioManager.Instance.AudioEvent("Play_gui_ex_poi_harazuel", null);
			harazuel.m_HexLand.Reveal();

			FTKHub.Instance.m_CameraShakeManager.CameraShake(2, OverworldCamera.Instance.m_Camera);
			harazuel.FindPoi();
		}
		else
		{
			Debug.LogError("Harazuel does not exist!");
		}
	}

	public void CompletedActI(ContinueFSM _cfsm)
	{
		// The reveal coroutine keeps running after the caller is continued, so the FSM does not
		// wait for it.
		StartCoroutine(RevealHarazuel());
		_cfsm.Continue(null);
	}

	// ACT II
	public void CompletedActII(ContinueFSM _cfsm)
	{
		// Also continues at once. The unlock happens 1 second after the camera moves to the
		// dungeon.
		StartCoroutine(UnlockHarazuelSequence());
		_cfsm.Continue(null);
	}

	IEnumerator UnlockHarazuelSequence()
	{
		MiniHexDungeon harazuel = GameLogic.Instance.GetSpecificDungeon(FTK_dungeonEncounter.ID.Harazuel);
		if (harazuel)
		{
			harazuel.m_FollowHelper.SetCameraTarget(true);
			yield return new WaitForSeconds(1f);
			harazuel.UnlockMiniHex();
		}
		else
		{
			Debug.LogError("Harazuel does not exist!");
		}
	}

	//ACT III
	public void CompletedActIII(ContinueFSM _cfsm)
	{
		// Only the master client spawns the airship; every client continues.
		if (PhotonNetwork.isMasterClient)
		{
			SpawnAirBalloonReward();
		}
		_cfsm.Continue(null);
	}

	//Frost Arc
	public void StartFrostAdventureActI(ContinueFSM _cfsm)
	{
		// Locks every Port utility; FrostAdventureUnlockPorts below unlocks them again.
		foreach (MiniHexUtility u in GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Utility))
		{
			if (u.m_ID == FTK_utility.ID.Port)
			{
				u.LockToggleMiniHex(true);
			}
		}
		_cfsm.Continue(null);
	}

	public void FrostAdventureUnlockPorts(ContinueFSM _cfsm)
	{
		foreach (MiniHexUtility u in GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Utility))
		{
			if (u.m_ID == FTK_utility.ID.Port)
			{
				u.LockToggleMiniHex(false);
			}
		}
		_cfsm.Continue(null);
	}

	/// <summary>
	/// Tries a random neighbor of the current character's hex first. If there is none, it searches
	/// rings 1 to 6 for a travel-capable land hex with no POI and no players. If that fails too, a
	/// random hex in the same realm is used, and an error is logged when even that finds nothing.
	/// </summary>
	private void SpawnAirBalloonReward()
	{
		HexLand startingHexLand = GameLogic.Instance.GetCurrentCOW().m_HexLand;
		HexLand airShipHexLand = startingHexLand.GetRandomNeighbor(true);
		int distance = 0;
		while (airShipHexLand == null)
		{
			// distance is raised before the check, so rings 1 through 6 are searched. When it
			// reaches 7 the search logs an error and stops.
			distance++;
			if (distance > 6)
			{
				Debug.LogError("SpawnAirBalloonReward Error");
				break;
			}

			List<HexLand> neighbors = new List<HexLand>();
			startingHexLand.GetRange(distance, HexLand.SelectType.Land, neighbors);

			foreach (HexLand hl in neighbors)
			{
				if (hl.CanTravel() && hl.GetPOI() == null && hl.m_PlayersInHex.Count == 0)
				{
					airShipHexLand = hl;
					break;
				}
			}
		}

		if (!airShipHexLand)
		{
			airShipHexLand = FTKHex.Instance.GetRandomRealmHex(startingHexLand.m_HexInfo.m_Realm, false, true);
		}

		if (airShipHexLand)
		{
			// The spawn goes through GameFlowMC, using the hex's parent index and index.
			GameFlowMC.Instance.RPC("SpawnAirShipMiniHex", airShipHexLand.m_ParentIndex, airShipHexLand.m_Index, Color.white, MiniHexAirShip.State.Landed);
		}
		else
		{
			Debug.LogError("No suitable hex found to place AirShip");
		}
	}

	private void RemoveItemsFromAllPlayers(List<FTK_itembase.ID> _items)
	{
		// A null list means nothing is removed. Every listed item is removed from each character's
		// backpack repeatedly while it is still present.
		if (_items == null)
		{
			return;
		}
		foreach (CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds)
		{
			foreach (FTK_itembase.ID itemId in _items)
			{
				int loop = 0;
				while (cow.HasInventoryItem(itemId))
				{
					cow.RemoveItemFromBackpack(itemId);
					loop++;
					// The break comes only after loop exceeds 10, so at most 11 copies of an item
					// are removed per character.
					if (loop > 10)
					{
						Debug.LogError("Is this correct?");
						break;
					}
				}

			}
		}
	}


	//ACT IV
	public void HarazuealExplode(object[] param)
	{
		// param comes from the FSM as a continuation followed by three numeric strings: sound
		// delay, camera distance and camera pan. They are parsed with the invariant culture, so
		// "1.5" parses the same under every locale.
		ContinueFSM _cfsm = (ContinueFSM)param[0];
		float sfxPlayTime = float.Parse((string)param[1], System.Globalization.CultureInfo.InvariantCulture);
		float camZoom = float.Parse((string)param[2], System.Globalization.CultureInfo.InvariantCulture);
		float camPanUp = float.Parse((string)param[3], System.Globalization.CultureInfo.InvariantCulture);

		AudioManager.Instance.PlayHarauelExplode();

		List<MiniHexInfo> dungeonList = GameLogic.Instance.m_MiniHexList[MiniHexInfo.MiniHexType.Dungeon];
		MiniHexDungeon harazuel = null;
		// Uses the first dungeon POI whose parent hex belongs to the Harazuel realm. One must
		// exist, because the camera calls below use it.
		foreach (MiniHexInfo mi in dungeonList)
		{
			if (mi.m_ParentHexInfo.m_Realm == FTK_realm.ID.Harazuel)
			{
				harazuel = (MiniHexDungeon)mi;
				break;
			}
		}

		RtsCamera.Instance.m_TargetShift = 0;
		harazuel.m_FollowHelper.SetCameraTarget(true);
		RtsCamera.Instance.Distance = camZoom;
		RtsCamera.Instance.FollowPosition(harazuel.transform.position + new Vector3(0, 0, camPanUp), true, false);

		Animator animator = harazuel.m_AttachedObject.GetComponentInChildren<Animator>();
		AnimEventProxy eventProxy = animator.gameObject.AddComponent<AnimEventProxy>();
		// The caller is continued by the animation's "complete" event, not by a timer, so the FSM
		// waits for the explosion clip.
		eventProxy.m_Events["complete"] = delegate { _cfsm.Continue(null); };
		animator.Play("animHarazuelExplode");

		// The destruction sound plays sfxPlayTime seconds after the animation starts.
		StartCoroutine(TriggerHazaruelExplodeSFX(sfxPlayTime));
	}

	IEnumerator TriggerHazaruelExplodeSFX(float _s)
	{
		yield return new WaitForSeconds(_s);
		AudioManager.Instance.AudioEvent("Play_gui_ex_poi_harazuel_destroyed", null);
	}

	public void Wait(object[] param)
	{
		ContinueFSM cfsm = (ContinueFSM)param[0];
		float sec = float.Parse((string)param[1], System.Globalization.CultureInfo.InvariantCulture);
		StartCoroutine(Wait_CR(cfsm, sec));
	}

	IEnumerator Wait_CR(ContinueFSM _cfsm, float _sec)
	{
		yield return new WaitForSeconds(_sec);
		_cfsm.Continue(null);
	}

	public void PlayCreditMusic(ContinueFSM _cfsm)
	{
		// With two-stage music the credit music plays now and the fanfare later in
		// ShowStoneHero_CR. Otherwise the fanfare plays now.
		if (GameDefinition.Instance.m_TwoStageEndGameMusic)
		{
			AudioManager.Instance.PlayCreditMusic();
		}
		else
		{
			AudioManager.Instance.PlayFanFareMusic();
		}
		_cfsm.Continue(null);
	}

	public void FadeToBlack(ContinueFSM _cfsm)
	{
		//make fade out to blank
		FTKUI.ScreenFadeInfo[] sfi = new FTKUI.ScreenFadeInfo[1] { new FTKUI.ScreenFadeInfo(0, 1, .5f, _cfsm) };
		FTKUI.Instance.ScreenFade(Color.black, sfi);
	}

	public void RollCredit(object[] param)
	{
		ContinueFSM _cfsm = (ContinueFSM)param[0];
		float initialWait = float.Parse((string)param[1], System.Globalization.CultureInfo.InvariantCulture);

		FTKUI.Instance.m_InGameFade.enabled = false;
		FTKUI.Instance.m_InGameFade.gameObject.SetActive(false);
		FTKUI.Instance.m_MainCanvas.GetComponent<CanvasGroup>().alpha = 0;
		if (uiChatBox.Instance)
		{
			uiChatBox.Instance.transform.SetParent(FTKVersion.Instance.transform, true);
		}
		uiCanvasGroupGameMain.Instance.m_CanvasGroup.alpha = 0;
		FTKHelp.CreditScreen.Instance.ShowEndGame();
		StartCoroutine(CycleTownFade_CR(_cfsm, initialWait));
	}

	/// <summary>
	/// Reveals the map and cycles the camera through towns. Each pass waits, fades to clear, waits
	/// while the town is visible, and fades back to black. It ends after a pass when a click was
	/// seen or the credits reach their end, and then runs the stone hero sequence in the same
	/// coroutine. At least one town is required.
	/// </summary>
	IEnumerator CycleTownFade_CR(ContinueFSM _cfsm, float _initialWait)
	{
		GameLogic.Instance.RevealMap();
		List<MiniHexInfo> towns = GameLogic.Instance.m_MiniHexList[MiniHexInfo.MiniHexType.Town];

		int townIndex = 0;
		bool skip = false;
		while(FTKHelp.CreditScreen.Instance.gameObject.activeInHierarchy)
		{
			RtsCamera.Instance.m_TargetShift = FTKHelp.CreditScreen.Instance.m_CameraTargetShift;
			towns[townIndex].m_FollowHelper.SetCameraTarget(true);
			RtsCamera.Instance.Distance = FTKHelp.CreditScreen.Instance.m_CameraHeight;

			WaitOrClick wc = null;
			// Only the first town, index 0, uses the caller's initial wait; later towns use
			// m_CreditWaitBlack.
			if(townIndex == 0)
			{
				wc = new WaitOrClick(_initialWait, false);
			}
			else
			{
				wc = new WaitOrClick(FTKHelp.CreditScreen.Instance.m_CreditWaitBlack, false);
			}
			yield return wc;			
			// Steps backwards with wrap-around. With 3 towns the order is 0, 2, 1, 0 and so on.
			townIndex--;
			townIndex = (townIndex + towns.Count) % towns.Count;
			// skip stays true once any click is seen, so the remaining fades are passed over and
			// the loop ends at the end of the pass.
			skip = skip || wc.m_Clicked;

			bool waitFade = false;
			if (skip == false && FTKHelp.CreditScreen.Instance.gameObject.activeSelf)
			{
				FTKUI.ScreenFadeInfo[] fadeInfos = new FTKUI.ScreenFadeInfo[1] { new FTKUI.ScreenFadeInfo(1, 0, FTKHelp.CreditScreen.Instance.m_FadeTimeBlackToClear, new ContinueFSM(delegate () { waitFade = false; }, ContinueFSM.WaitClients.Self)) };
				// The fade's continuation clears waitFade. The loop below polls every frame and
				// records clicks until that happens.
				waitFade = true;
				Coroutine cr = FTKHelp.CreditScreen.Instance.ScreenFade(Color.black, fadeInfos);
				while (waitFade)
				{
					skip = skip || WaitOrClick.CheckClicked();
					yield return null;
				}
			}

			wc = new WaitOrClick(FTKHelp.CreditScreen.Instance.m_CreditWaitVisible, false);
			yield return wc;
			skip = skip || wc.m_Clicked;
			if (skip == false && FTKHelp.CreditScreen.Instance.gameObject.activeSelf)
			{
				FTKUI.ScreenFadeInfo[] fadeInfos = new FTKUI.ScreenFadeInfo[1] { new FTKUI.ScreenFadeInfo(0, 1, FTKHelp.CreditScreen.Instance.m_FadeTimeClearToBlack, new ContinueFSM(delegate () { waitFade = false; }, ContinueFSM.WaitClients.Self)) };
				waitFade = true;
				Coroutine cr = FTKHelp.CreditScreen.Instance.ScreenFade(Color.black, fadeInfos);
				while (waitFade)
				{
					skip = skip || WaitOrClick.CheckClicked();
					yield return null;
				}
			}

			if (skip||FTKHelp.CreditScreen.Instance.m_EndReached)
			{
				break;
			}
		}
		yield return ShowStoneHero_CR(_cfsm);
	}

	public void ShowStoneHero(ContinueFSM _cfsm)
	{
		FTKUI.Instance.m_InGameFade.enabled = false;
		FTKUI.Instance.m_InGameFade.gameObject.SetActive(false);
		FTKUI.Instance.m_MainCanvas.GetComponent<CanvasGroup>().alpha = 0;
		if(uiChatBox.Instance)
		{
			uiChatBox.Instance.transform.SetParent(FTKVersion.Instance.transform, true);
		}
		uiCanvasGroupGameMain.Instance.m_CanvasGroup.alpha = 0;
		FTKHelp.CreditScreen.Instance.ShowEndGame();
		StartCoroutine(ShowStoneHero_CR(_cfsm));
	}

	/// <summary>
	/// Shows either the stone hero diorama or the end-game image, fades in using real time, takes a
	/// victory screenshot, and then waits for the final click. The caller's continuation is stored
	/// in _tmpCFSM for FinalClickContinue.
	/// </summary>
	IEnumerator ShowStoneHero_CR(ContinueFSM _cfsm)
	{
		FTKUI.Instance.m_InGameFade.enabled = true;
		FTKUI.Instance.m_InGameFade.gameObject.SetActive(true);
		if (GameDefinition.Instance.m_StoneHeroEndImage)
		{
			uiQuestMarkerManager.Instance.m_CanvasGroup.alpha = 0;
			FTKHelp.CreditScreen.Instance.m_EndGameImage.gameObject.SetActive(false);
			Diorama d = SelectScreenCamera.Instance.m_TitleSet.GetComponent<Diorama>();
			FTKHub.SetOverlayLayer(d.gameObject, 1);
			d.gameObject.SetActive(true);
			FTKHub.Instance.OnSetDiorama(d);
			OverworldCamera.Instance.m_RtsCamera.enabled = false;
			CameraShotManager csm = FTKHub.Instance.m_ActiveDiorama.GetCameraShotManager();
			Transform stoneHeroTransform = csm.transform.Find("StoneHeroes");
			CameraShot cs = stoneHeroTransform.GetComponent<CameraShot>();
			OverlayCamera.Instance.transform.position = stoneHeroTransform.position;
			OverlayCamera.Instance.transform.rotation = stoneHeroTransform.rotation;
			DepthOfFieldScatter dofs = OverlayCamera.Instance.GetComponent<DepthOfFieldScatter>();
			dofs.focalLength = cs.m_FocalLength;
			OverlayCamera.Instance.m_RadialBlur.enabled = false;
			OverlayCamera.Instance.m_BlendImage.enabled = false;
			OverlayCamera.Instance.m_ZoomMode = OverlayCamera.ZoomMode.None;
			OverlayCamera.Instance.m_RadialBlur.enabled = false;
			OverlayCamera.Instance.m_Camera.farClipPlane = 250;
			OverworldCamera.Instance.EnterCombat();

			FTKHelp.CreditScreen.Instance.m_FadeImage.gameObject.SetActive(false);

			SelectScreenCamera.Instance.SetForEndGame(FTKHub.Instance.m_CharacterOverworlds.Count);
			List<CharacterOverworld> charDefs = new List<CharacterOverworld>(FTKHub.Instance.m_CharacterOverworlds);

			Dictionary<CharacterOverworld, MiniHexStoneHero.StoneHeroType> winners = GameDefinition.Instance.GetPlayersRanking();

			// Characters take the stone hero target slots in m_CharacterOverworlds order. There
			// must be at least as many targets as characters, and every character must appear in
			// the ranking.
			int heroIndex = 0;
			foreach (CharacterOverworld cdef in FTKHub.Instance.m_CharacterOverworlds)
			{
				CharacterEventListener ch_DUP = GameObject.Instantiate(cdef.m_Avatar);
				ch_DUP.m_Animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;

				ch_DUP.SetVisible(true);
				ch_DUP.m_OffscreenCamera = null;
				ch_DUP.SetDisplayLayer(CharacterEventListener.DisplayLayer.Overlay);
				ch_DUP.m_UseLightProbe = false;
				ch_DUP.m_UpdateOffscreen = true;
				FTKUtil.SetLightProbe(ch_DUP.gameObject, ch_DUP.m_UseLightProbe);
				FTKUtil.SetUpdateOffscreen(ch_DUP.gameObject, ch_DUP.m_UpdateOffscreen);
				ch_DUP.RetrieveHolders();
				ch_DUP.HookupWeaponForBattle();

				AnimationClip stoneHero = null;
				foreach(AnimationClip ac in ch_DUP.m_Animator.runtimeAnimatorController.animationClips)
				{
					if(ac.name.StartsWith("stonehero"))
					{
						// If several clips match, the last one in the controller's list is used.
						// It is sampled at time 1 to freeze the pose.
						stoneHero = ac;
					}
				}
				if(stoneHero)
				{
					ch_DUP.m_Animator.Play("StoneHero");
					stoneHero.SampleAnimation(ch_DUP.gameObject, 1);
				}

				ch_DUP.transform.parent = SelectScreenCamera.Instance.m_StoneHeroesTargets[heroIndex];
				ch_DUP.transform.localPosition = Vector3.zero;
				ch_DUP.transform.rotation = Quaternion.identity;

				Renderer[] rs = ch_DUP.GetComponentsInChildren<Renderer>();
				foreach (Renderer r in rs)
				{
					Material[] m = new Material[r.materials.Length];
					for (int i = 0; i < r.materials.Length; ++i)
					{
						// Every material slot gets the same stone material, chosen by that
						// character's rank.
						m[i] = FTKHex.Instance.m_StoneHeroMaterials[winners[cdef]];
					}
					r.materials = m;
				}
				ParticleSystem[] ps = ch_DUP.GetComponentsInChildren<ParticleSystem>();
				foreach (ParticleSystem p in ps)
				{
					p.gameObject.SetActive(false);
				}
				heroIndex++;
			}
		}
		else
		{
			FTKHelp.CreditScreen.Instance.m_EndGameImage.gameObject.SetActive(true);
			FTKHelp.CreditScreen.Instance.m_EndGameImage.sprite = GameDefinition.Instance.m_EndGameImage;
		}

		if (GameDefinition.Instance.m_TwoStageEndGameMusic)
		{
			AudioManager.Instance.PlayFanFareMusic();
		}

		bool waitDone = false;
		FTKUI.ScreenFadeInfo[] fadeInfos = new FTKUI.ScreenFadeInfo[1] { new FTKUI.ScreenFadeInfo(1, 0, FTKHelp.CreditScreen.Instance.m_FadeTimeBlackToClear, new ContinueFSM(delegate () { waitDone = true; }, ContinueFSM.WaitClients.Self)) };
		// Scaled time is stopped here, so the fade and the waits after it must use real time.
		Time.timeScale = 0;
		FTKUI.Instance.ScreenFadeRealtime(Color.black, fadeInfos, true);
		while (!waitDone)
		{
			yield return null;
		}

		yield return new WaitForSecondsRealtime(1.0f);
		_tmpCFSM = _cfsm;
		// m_AfterFinalClick stays null until the screenshot step has finished, and only then is
		// given a handler.
		FTKHelp.CreditScreen.Instance.m_AfterFinalClick = null;
		FTKHelp.CreditScreen.Instance.m_FinalClickText.gameObject.SetActive(true);

		if (GameDefinition.Instance.m_PlayersRankBy != GameDefinition.RankBy.None)
		{
			FTKHelp.CreditScreen.Instance.m_WinnerName.gameObject.SetActive(true);
			FTKHelp.CreditScreen.Instance.m_WinnerName.GetComponentInChildren<UnityEngine.UI.Text>().text = GameLogic.Instance.GetCurrentCOW().m_CharacterStats.m_CharacterName;
		}
		else
		{
			FTKHelp.CreditScreen.Instance.m_WinnerName.gameObject.SetActive(false);
		}

		// screenshot
		yield return null;
		if (GameDefinition.Instance.m_StoneHeroEndImage)
		{

			string name = uiStartGame.Instance.GetResumeFilename();
			if (string.IsNullOrEmpty(name))
			{
				uiStartGame.Instance.GenerateResumeFilename();
				name = uiStartGame.Instance.GetResumeFilename();
			}
			// Drops the last four characters of the resume filename. For example, "game1.sav"
			// becomes "game1_victory.jpg".
			string filename = name.Substring(0, name.Length - 4);
			filename += "_victory.jpg";
			bool done = false;
			System.Action<string> callback =
				(string _s) =>
				{
					done = true;
				};

			FTKScreenshot.CaptureScreenshot(1, FTKScreenshot.FILE_TYPE.JPG, filename, 100, false, callback);
			// Waits until the capture callback fires before registering the screenshot with the
			// platform.
			while (done == false)
			{
				yield return null;
			}
			PublishPlatform.Instance.AddScreenShot(filename, Screen.width, Screen.height);
		}

		//wait for click to go
		if(GameDefinition.Instance.m_EndGameAfterLastQuest)
		{
			FTKHelp.CreditScreen.Instance.m_AfterFinalClick = new ContinueFSM(FinalClickEndGame, ContinueFSM.WaitClients.Self);
		}
		else
		{
			FTKHelp.CreditScreen.Instance.m_AfterFinalClick = new ContinueFSM(FinalClickContinue, ContinueFSM.WaitClients.Self);
		}
	}

	/// <summary>
	/// Restarts the game; the stored continuation is not resumed on this path.
	/// </summary>
	private void FinalClickEndGame()
	{
		GameLogic.Instance.RestartGameRT();
	}

	/// <summary>
	/// Restores the main canvas, puts the chat box back under the HUD, and resumes the continuation
	/// saved by ShowStoneHero_CR.
	/// </summary>
	private void FinalClickContinue()
	{
		FTKHelp.CreditScreen.Instance.Close();
		
		FTKUI.Instance.m_MainCanvas.GetComponent<CanvasGroup>().alpha = 1;
		if (uiChatBox.Instance)
		{
			uiChatBox.Instance.transform.SetParent(uiHudButtonRoot.Instance.m_ChatBoxTarget,false);
			uiChatBox.Instance.transform.localPosition = Vector3.zero;
			uiChatBox.Instance.transform.localScale = Vector3.one;
		}

		_tmpCFSM.Continue(null);
	}


	/// <summary>
	/// Continuation saved by ShowStoneHero_CR for FinalClickContinue.
	/// </summary>
	private ContinueFSM _tmpCFSM = null;
	public void BonusQuestAdditionalReward(ContinueFSM _cfsm)
	{
		// let master client take care of this
		if (GameLogic.Instance.IsMasterClient)
		{
			CharacterOverworld _cow = GameLogic.Instance.GetCurrentCOW();

			FTKPlayerID[] players = new FTKPlayerID[1] { _cow.m_FTKPlayerID };
			{
				EncounterSessionMC.Instance.InitiateCombateSession(_cow.m_FTKPlayerID, players, string.Empty, EncounterSessionMC.EncounterLocation.Overworld,
				string.Empty, MiniHexDungeon.EncounterType.JustLoots, 0, new string[] { }, new HexLandID[] { _cow.m_HexLand.GetHexLandID() },
				GameFlow.CombatType.Fight, new FTK_itembase.ID[] { FTK_itembase.ID.conTinderbox }, 0 ,0 ,0 ,0, 0,
				FTKHub.Localized<Google2u.TextMisc>(FTK.TextMisc.STR_lootQuestSuccess),FTKHub.Localized<Google2u.TextMisc>(FTK.TextMisc.STR_lootQuestDelivery),
				HexLandID.NullHexLandID, _cfsm);
			}
		}
		else
		{
			_cfsm.Continue(null);
		}
	}

	// attached to one of the past exit quest complete messages to delete the save game
	private void DeleteSaveGame(ContinueFSM _cfsm)
	{
		// Only the master deletes the save; every client continues.
		if (IsMasterClient)
		{
			FTKHub.Instance.CheckDeleteSaveGame();
		}
		_cfsm.Continue(null);
	}

	public void CheckShowFloodTutorial(ContinueFSM _cfsm)
	{
		// Multiplayer games skip the flood tutorial. In single player, if the flasher will show,
		// the continuation waits for it to close.
		if(GameLogic.Instance.m_GameMode == GameLogic.GameMode.Multiplayer)
		{
			_cfsm.Continue(null);
			return;
		}
		if (FTKHelp.FTKTutorial.Instance.WillShowFlasher(FTKHelp.FTKTutorial.Type.Flood))
		{
			FTKHelp.FTKTutorial.Instance.ResumeAfterNextFlasher(_cfsm);
			FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.Flood);
		}
		else
		{
			_cfsm.Continue(null);
		}
	}

	public void RevealSeaKingCloud(ContinueFSM _cfsm)
	{
		// search for the cloud encounter POI and then reveal its neighbor
		foreach (HexLand h in GameLogic.Instance.m_HexInRealm[FTK_realm.ID.SeaKing])
		{
			MiniHexInfo m = h.GetPOI();
			if (m != null && m is MiniHexEnemy)
			{
				MiniHexEnemy e = (MiniHexEnemy)m;
				if (e.m_EnemyCombat.m_ID == FTK_enemySetDB.Get(FTK_enemySet.ID.seaKing).GetEnemySet()[0].ToString())
				{
					h.RevealNeighbor();
					break;
				}
			}
		}

		_cfsm.Continue(null);
	}

}
