/*
 * Drives the turn cycle of a networked Photon game and owns the shared player and hex lists.
 * m_PlayerInfos holds every player slot, and the client-list helpers filter it. m_IngamePlayerIDs
 * sets the turn order that EndTurn walks. A turn runs BeginTurn, then BeginTurnFinished, then
 * BeginTurnFinished2, an optional GameLogic update polled by a coroutine, then BeginTurn2 and
 * BeginTurn3; each client round trip waits on m_WaitForClientAck, which the Acknowledge RPC feeds
 * on the master client. Disconnects prune both lists and may force EndTurn, and the Spawn RPCs
 * create networked scene objects on hexes from the master client.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using StatsAchievements;

using HutongGames.PlayMaker;
using ExitGames.Client.Photon;

using FTKHelp;
using GridEditor;

public class GameFlowMC : FTKNetworkMC 
{
	/// <summary>
	/// Pairs a player ID with an entered-game flag that both constructors set to true; Serialize
	/// and Deserialize give it a fixed byte layout so Photon can send it.
	/// </summary>
	public class FTKPlayerInfo {
		public FTKPlayerID m_FTKPlayerID;
		public bool m_HasEnterGame;
		public FTKPlayerInfo (int _turnIndex, int _photonID) {
			m_FTKPlayerID = new FTKPlayerID (_turnIndex, _photonID);
			m_HasEnterGame = true; 
		}
		public FTKPlayerInfo (FTKPlayerID _id) {
			m_FTKPlayerID = _id;
			m_HasEnterGame = true;
		}
		/// <summary>
		/// Writes turn index, Photon ID, then the flag as a short, so the buffer is 4 + 4 + 2 = 10
		/// bytes; Deserialize must read in this same order. Example: turn 1, Photon 2, entered
		/// gives ints 1 and 2, then short 1.
		/// </summary>
		public static byte[] Serialize (System.Object customobject) {
			int turnIndex = ((FTKPlayerInfo)customobject).m_FTKPlayerID.TurnIndex;
			int photonID = ((FTKPlayerInfo)customobject).m_FTKPlayerID.PhotonID;
			bool hasEnterGame = ((FTKPlayerInfo)customobject).m_HasEnterGame;
			byte[] bytes = new byte[sizeof(int)+sizeof(int) + sizeof(short)];
			
			short flag = (short) (hasEnterGame? 1 : 0);
			int at = 0;
			Protocol.Serialize(turnIndex, bytes, ref at);
			Protocol.Serialize(photonID, bytes, ref at);
			Protocol.Serialize(flag, bytes, ref at);
			
			return bytes;
		}
		/// <summary>
		/// Reads the three fields in the order Serialize wrote them. The constructor always sets
		/// m_HasEnterGame true, so the flag must be written back afterwards; any nonzero short
		/// counts as true.
		/// </summary>
		public static System.Object Deserialize (byte[] bytes) {
			int turnIndex;
			int photonID;
			short flag;
			int at = 0;
			Protocol.Deserialize(out turnIndex, bytes, ref at);
			Protocol.Deserialize(out photonID, bytes, ref at);
			Protocol.Deserialize(out flag, bytes, ref at);
			
			FTKPlayerID fid = new FTKPlayerID (turnIndex, photonID);
			FTKPlayerInfo info = new FTKPlayerInfo (fid);
			info.m_HasEnterGame = flag == 0? false : true;
			return info;
		}
	}

	[System.NonSerialized]
	public float m_MapGenerationStartTime;
	public static int gMaxPlayers = 3;
    public static int gMaxEnemies = 3;
	[ExplicitSync]
	public bool m_IsMapReady;
	
	public PlayMakerFSM m_GameFlowMCFSM;

	[ExplicitSync]
	public List<FTKPlayerInfo>	m_PlayerInfos = new List<FTKPlayerInfo> ();
	/// <summary>
	/// Turn order: EndTurn treats positions in this list as turn positions. PlayerEnterGame appends
	/// in call order with no duplicate check.
	/// </summary>
	public List<FTKPlayerID>	m_IngamePlayerIDs = new List<FTKPlayerID> ();
	public List<HexInfo>		m_HexInfos = new List<HexInfo> ();
	public List<HexInfo>		m_BorderHexInfos = new List<HexInfo> ();

	/// <summary>
	/// AddHexInfo puts each added hex into exactly one of these two lists, chosen by its realm's
	/// water flag.
	/// </summary>
	public List<HexInfo>		m_HexInfoLand = new List<HexInfo> ();
	public List<HexInfo>		m_HexInfoWater = new List<HexInfo> ();
	// the single instance.
	private static GameFlowMC	gGameFlowMC;
	
	/// <summary>
	/// Set true just before GameLogic.UpdateTurn; WaitForUpdateToFinish keeps polling until other
	/// code clears it.
	/// </summary>
	public bool 				m_GameLogicUpdating;
	
	[System.NonSerialized]
	[ExplicitSync]
	public FTKPlayerID		m_PlayerCurrentTurn;

	/// <summary>
	/// Only one wait is pending at a time; BeginTurn and BeginTurn2 replace it, and Acknowledge
	/// forwards to whichever is current.
	/// </summary>
	WaitForClientAcknowledge m_WaitForClientAck;
	
	/// <summary>
	/// Together with m_EndTurnCount == 0, this marks the first turn after loading a save, which
	/// skips the GameLogic update and tells the character it is resuming.
	/// </summary>
	private bool			m_IsLoadGame;
	[System.NonSerialized]
	public int 				m_TurnCount;
	[System.NonSerialized]
	public int 				m_EndTurnCount;

	[System.NonSerialized]
	public bool 			m_ShowChaosIncr;
	/// <summary>
	/// Carries BeginTurn's newRound flag across the acknowledge wait to BeginTurnFinished2.
	/// </summary>
	bool 					tmpIsNewRound;

	[System.NonSerialized]
	public bool 			m_JustEnterDungeon;

	/// <summary>
	/// Keeps one ID per Photon ID, taking the first entered slot, so a client with several turn
	/// slots appears once. The list is read through Instance, not this.
	/// </summary>
	public List<FTKPlayerID> GetJoinedClientList () {
		List<FTKPlayerID> clients = new List<FTKPlayerID> (m_PlayerInfos.Count);
		foreach (FTKPlayerInfo info in GameFlowMC.Instance.m_PlayerInfos) {
			if (info.m_HasEnterGame && !FTKUtil.ListContainsClient (clients, info.m_FTKPlayerID.PhotonID)) {
				clients.Add (info.m_FTKPlayerID);
			}
		}
		return clients;
	}
	
	// Property
	public static GameFlowMC Instance 
	{
		get 
		{
			// Cached lazily; the scene search runs again only when the cached reference compares
			// equal to null, as a destroyed Unity object does.
			if(gGameFlowMC == null) 
				gGameFlowMC = Object.FindObjectOfType(typeof(GameFlowMC)) as GameFlowMC;
			return gGameFlowMC;
		}
	}
	
	protected override void Awake () 
	{
		base.Awake();
		// Publishes this component to a PlayMaker global variable so FSM actions can reach it.
		FsmObject fsmObject = FsmVariables.GlobalVariables.GetFsmObject("compGameFlowMC");
		fsmObject.Value = this;
		
		m_GameFlowMCFSM = GetComponent<PlayMakerFSM>();
	}

	public List<FTKPlayerID> GetAllCurrentClients () {
		List<FTKPlayerID> clients = new List<FTKPlayerID>();
		foreach (FTKPlayerInfo info in GameFlowMC.Instance.m_PlayerInfos) {
			if (info.m_HasEnterGame && !FTKUtil.ListContainsClient (clients, info.m_FTKPlayerID.PhotonID)) {
				clients.Add (info.m_FTKPlayerID);
			}
		}
		return clients;
	}

	public FTKPlayerID[] GetAllCurrentClientsArray () {
		List<FTKPlayerID> clients = GetAllCurrentClients ();
		FTKPlayerID[] ret = FTKUtil.ListToArray<FTKPlayerID> (clients);
		return ret;
	}

	/// <summary>
	/// Same filter as GetAllCurrentClients, but also drops slots owned by the local Photon player.
	/// </summary>
	public FTKPlayerID[] GetOtherClients () {
		List<FTKPlayerID> clients = new List<FTKPlayerID>();
		foreach (FTKPlayerInfo info in GameFlowMC.Instance.m_PlayerInfos) {
			if (info.m_HasEnterGame && info.m_FTKPlayerID.PhotonID != PhotonNetwork.player.ID && 
				!FTKUtil.ListContainsClient (clients, info.m_FTKPlayerID.PhotonID)) {
				clients.Add (info.m_FTKPlayerID);
			}
		}
		FTKPlayerID[] ret = FTKUtil.ListToArray<FTKPlayerID> (clients);
		return ret;
	}
	
	public void MapGenerationCompleted () {
		m_IsMapReady = true;
		// Measures real time from m_MapGenerationStartTime, which must be set when generation
		// starts; otherwise it measures from time zero.
		float generationTime = Time.realtimeSinceStartup - Instance.m_MapGenerationStartTime;
		Debug.LogFormat ("Map generation time: {0} sec.", generationTime);
	}

	public void AddHexInfo (HexInfo _hexInfo) {
		// Uses the count before the add, so m_HexInfos[i].m_Index == i holds while hexes are added
		// only through this method.
		_hexInfo.m_Index = m_HexInfos.Count;
		m_HexInfos.Add (_hexInfo);
		if (FTK_realmDB.Get (_hexInfo.m_Realm).m_IsWater) {
			m_HexInfoWater.Add (_hexInfo);
		} else {
			m_HexInfoLand.Add (_hexInfo);
		}
	}

	public void AddBorderHexInfo (HexInfo _hexInfo) {
		m_BorderHexInfos.Add (_hexInfo);
	}

	[PunRPC]
	public void SetPlayerCurrentTurn (FTKPlayerID _fid) {
		m_PlayerCurrentTurn = _fid;
	}

	[PunRPC]
	public void PlayerEnterGame (FTKPlayerID _fid) {
		// Marks only the first matching slot. The ID is appended to the turn order even when no
		// slot matched.
		foreach (FTKPlayerInfo info in m_PlayerInfos) {
			if (info.m_FTKPlayerID == _fid) {
				info.m_HasEnterGame = true;
				break;
			}
		}
		m_IngamePlayerIDs.Add (_fid);
	}
	
	public void BeginGame (bool _isLoadGame) 
	{
		// Resets both turn counters; the load flag chooses which FSM event starts the flow.
		m_TurnCount = 0;
		m_EndTurnCount = 0;
		if ( _isLoadGame ) {
			m_IsLoadGame = true;
			m_GameFlowMCFSM.SendEvent ("ContinueGame");
		}
		else {
			m_IsLoadGame = false;
			m_GameFlowMCFSM.SendEvent ("BeginNewGame");
		}
	}

	public void SyncBoardFirst () {
		FTKHelp.FTKTutorial.Instance.PromptTutorial ();
		bool inDungeon = FTKHub.Instance.AnyPlayersInDungeon ();
		// It is a new round when the current player's turn index equals the start turn index.
		BeginTurn (m_PlayerCurrentTurn.TurnIndex == GameFlow.Instance.m_StartTurnIndex, inDungeon);
	}

	void EndGame () {
		StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved(FTK_achievement.ID.ACH_FIRST_PARTY_WIPE, true);

		// The stored wipe count plus this wipe unlocks lore only on exact equality. Example: with
		// m_StatValue 3, lore is set on the third wipe and not on later ones.
		int partyWipesCounter = LorePersistence.Instance.GetCounterValue(FTK_statistic.ID.STAT_PARTY_WIPES) + 1;
		FTK_statistic triggerStat = FTK_loreItemDB.Get (FTK_loreItem.ID.StoneTable).GetStatistic();
		if (partyWipesCounter == triggerStat.m_StatValue)
		{
			GameLogic.Instance.SetNewLore();
		}

		LorePersistence.Instance.SaveCounter (FTK_statistic.ID.STAT_PARTY_WIPES, partyWipesCounter);
			
		ContinueFSM continueFSM = null;
		// Endless dungeon mode shows the summary screen after the failure message; other modes
		// continue the FSM with NewGame.
		if (GameDefinition.Instance.m_ModeType == GameDefinition.ModeType.EndlessDungeon) {
			continueFSM = new ContinueFSM(new System.Action (ShowSummary), ContinueFSM.WaitClients.Self);
		}
		else {
			continueFSM = new ContinueFSM(GetComponent<PlayMakerFSM>().Fsm, "NewGame", ContinueFSM.WaitClients.Self);
		}
		FTK_talkingHead.ID talkerID = GameDefinition.Instance.m_GeneralMessageTalker;
		string msg = GameDefinition.Instance.GetQuestHasFailedMsg();
		MessageCoordinator.Instance.CoordinateMsg (continueFSM, MessageCoordinator.MessageType.GeneralPortraitMsg,
		                                           new object[]{talkerID, msg});
		FTKHub.Instance.CheckDeleteSaveGame ();
	}

	/// <summary>
	/// A dead party ends the game. Otherwise every joined client gets the BeginTurn RPC with the
	/// current player, the round and dungeon flags, the last random value, the load flag and the
	/// end-turn count, and the flow resumes in BeginTurnFinished once acknowledgements arrive.
	/// </summary>
	public void BeginTurn (bool newRound, bool _inDungeon) {
		tmpIsNewRound = newRound;
		if (FTKHub.Instance.IsPartyDead ()) {
			FTKHelp.FTKTutorial.Instance.ShowTutorial (FTKHelp.FTKTutorial.Type.PartyDeath, false, true);
			FTKGameStats.Inst.SendEndGame (false);
			EndGame();
		}
		else {
			List<FTKPlayerID> clients = GetJoinedClientList ();
			FTKPlayerID[] clientArr = FTKUtil.ListToArray<FTKPlayerID> (clients);
			// The waiter is created before the RPC goes out, so m_WaitForClientAck already holds
			// it when Acknowledge calls arrive. Its first string matches the method the chain
			// continues with, and its second matches the label sent with the RPC.
			m_WaitForClientAck = new WaitForClientAcknowledge (clientArr, this);
			m_WaitForClientAck.Wait ("BeginTurnFinished", "BeginTurnFinished");
			// Cleared before the broadcast; BeginTurnFinished reads it once the wait completes.
			m_ShowChaosIncr = false;
			GameFlow.Instance.RPC_Clients(
				"BeginTurn", clientArr, "BeginTurnFinished", m_PlayerCurrentTurn, tmpIsNewRound, _inDungeon,
				GameFlow.Instance.m_Random.LastRandom (),
                m_IsLoadGame,
                m_EndTurnCount
			);
		}
	}
	
	public void ShowSummary () {
		// The summary uses the hex land of the current character.
		HexLand crtHexLand = GameLogic.Instance.GetCurrentCOW ().m_HexLand;
		MessageCoordinator.Instance.CoordinateMsg (
			new ContinueFSM (GetComponent<PlayMakerFSM>().Fsm, "NewGame", ContinueFSM.WaitClients.Self),
			            										MessageCoordinator.MessageType.SummaryScreen, 
			                        				new object[]{crtHexLand.GetHexLandID ()});
	}
	
	public void BeginTurnFinished () {
		bool showChaosWarningMsg = false;
		// The last-chaos warning needs chaos one below the maximum. Round counts of scheduled
		// events are summed up to and including the first Kraken, and the warning shows only if a
		// Kraken exists and that sum equals m_RoundBeforeChaosWarning. Example: events of 2 rounds
		// then 3 rounds (Kraken) sum to 5.
		if (GameDefinition.Instance.m_ShowLastChaosWarning && GameFlow.Instance.m_Chaos+1 == GameFlow.Instance.MaxChaosCounter) {
			bool hasEvent = false;
			int totalRoundCount = 0;
			foreach (GameLogic.ScheduleEvent evt in GameLogic.Instance.m_ScheduleEvents) {
				totalRoundCount += evt.m_RoundCount;
				if (evt.m_Type == GameLogic.EventType.Kraken) {
					hasEvent = true;
					break;
				}
			}
			if (hasEvent) {
				if (totalRoundCount == GameDefinition.Instance.m_RoundBeforeChaosWarning) {
					showChaosWarningMsg = true;
				}
			}
		}

		System.Action showLastWarning = null;
		if (showChaosWarningMsg) {
			showLastWarning = () => {
				MessageCoordinator.Instance.CoordinateMsg (new ContinueFSM (BeginTurnFinished2, ContinueFSM.WaitClients.Self), 
				                                           MessageCoordinator.MessageType.GeneralPortraitMsg, 
				                                           new object[]{
					GameDefinition.Instance.m_GeneralMessageTalker,
					GameDefinition.Instance.GetLastChaosWarning()});
			};
		}
		if (m_ShowChaosIncr) {
			// When this increase reaches full chaos and the game ends on full chaos, the warning
			// is skipped and the message continues straight to BeginTurnFinished2. Otherwise the
			// warning, if any, is chained after the chaos message.
			if (GameFlow.Instance.m_Chaos+1 == GameFlow.Instance.MaxChaosCounter && GameDefinition.Instance.m_EndGameOnFullChaos) {
				MessageCoordinator.Instance.CoordinateMsg (new ContinueFSM(BeginTurnFinished2, ContinueFSM.WaitClients.Self), 
				                                           MessageCoordinator.MessageType.ChaosChange, 
				                                           new object[]{GameFlow.Instance.m_Chaos, 1});
			}
			else {
				ContinueFSM nextMsg = new ContinueFSM(BeginTurnFinished2, ContinueFSM.WaitClients.Self);
				if (showChaosWarningMsg) {
					nextMsg = new ContinueFSM (showLastWarning, ContinueFSM.WaitClients.Self);
				}
				MessageCoordinator.Instance.CoordinateMsg (nextMsg, 
				                                           MessageCoordinator.MessageType.ChaosChange, 
				                                           new object[]{GameFlow.Instance.m_Chaos, 1});
			}
		}
		else if (showChaosWarningMsg) {
			showLastWarning ();
		}
		else {
			BeginTurnFinished2();
		}
	}

	void BeginTurnFinished2 () {
		// Full chaos ends the game here instead of starting the turn.
		if (GameDefinition.Instance.m_EndGameOnFullChaos && GameFlow.Instance.m_Chaos == GameFlow.Instance.MaxChaosCounter) {
			FTKGameStats.Inst.SendEndGame (false);
			EndGame();
			return;
		}
			
		// On the first turn after a load, the GameLogic update is skipped.
		if (m_IsLoadGame && m_EndTurnCount == 0) {
			BeginTurn2();
			return;
		}
		
		bool inDungeon = FTKHub.Instance.AnyPlayersInDungeon ();
		// GameLogic only updates when nobody is in a dungeon; the dungeon case goes straight to
		// the board sync.
		if (inDungeon == false) {
			m_GameLogicUpdating = true;
			GameLogic.Instance.UpdateTurn (tmpIsNewRound);
			StartCoroutine (WaitForUpdateToFinish ());
		}
		else {
			BeginTurn2 ();
		}
	}
	
	IEnumerator WaitForUpdateToFinish () {
		// Polls once per frame until m_GameLogicUpdating is cleared, then continues the chain.
		while (m_GameLogicUpdating) { 
			yield return null;
		}
		BeginTurn2 ();
	}
	
	public void BeginTurn2 () {
		// Only the master runs the second acknowledge round, labeled "Sync Board", which continues
		// in BeginTurn3; other clients do nothing here.
		if (IsMasterClient) {
			List<FTKPlayerID> clients = GetJoinedClientList ();
			FTKPlayerID[] clientArr = FTKUtil.ListToArray<FTKPlayerID> (clients);
			m_WaitForClientAck = new WaitForClientAcknowledge (clientArr, this);
			m_WaitForClientAck.Wait ("BeginTurn3", "Sync Board");
			GameFlow.Instance.RPC_Clients ("BeginTurnSyncCheck", clientArr, "Sync Board", m_PlayerCurrentTurn.TurnIndex == GameFlow.Instance.m_StartTurnIndex);
		}
	}

	public void BeginTurn3 () {
		if (IsMasterClient) {
			CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID (m_PlayerCurrentTurn);
			// Every unique client except the owner of the current character gets the spectator UI.
			// Each is addressed by Photon ID with turn index 0.
			foreach (int id in uiStartGame.Instance.m_UniqueClients) {
				GameFlow.Instance.RPC_Client ("SetSpectorUI", new FTKPlayerID (0, id), (cow.m_FTKPlayerID.PhotonID != id));
			}
			
			cow.CheckAutoSave (m_IsLoadGame);
			// The flag is true only on the first turn after a load.
			cow.RPCAllSelf ("BeginTurn", m_IsLoadGame && m_EndTurnCount == 0);
		}
	}

	/// <summary>
	/// Returns the position in m_IngamePlayerIDs whose TurnIndex equals the argument, or -1 if none
	/// matches.
	/// </summary>
	private int GetTurnIndex (int pid) {
		int i = 0;
		for (; i < m_IngamePlayerIDs.Count; i++) {
			if (m_IngamePlayerIDs[i].TurnIndex == pid) {
				return i;
			}
		}
		return -1;
	}

	[PunRPC]
	public void EndTurn (bool _advanceRound) {
		CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID (m_PlayerCurrentTurn);
		bool anyPlayerInDungeon = FTKHub.Instance.AnyPlayersInDungeon ();
		if (anyPlayerInDungeon) {
			MiniHexDungeon md = GameFlow.Instance.m_DungeonEntered;
			// After a dungeon entry, the current turn is moved to the character whose turn index
			// comes just before the one that entered, wrapping around. Example: with 3 characters
			// and the entering one at 0, tIndex = (0 + 3 − 1) % 3 = 2, so advancing one position
			// returns to 0 when positions match turn indices.
			if (m_JustEnterDungeon) {
				m_JustEnterDungeon = false;
				int turnIndexDungeon = GameFlow.Instance.m_DungeonEnterCow.m_FTKPlayerID.TurnIndex;
				
				CharacterOverworld cowDungeon = GameFlow.Instance.m_DungeonEnterCow;
				int pids = FTKHub.Instance.m_CharacterOverworlds.Count;
				int tIndex = (cowDungeon.m_FTKPlayerID.TurnIndex + pids - 1) % pids;
				foreach(CharacterOverworld nextCow in FTKHub.Instance.m_CharacterOverworlds) 
				{
					if(nextCow.m_FTKPlayerID.TurnIndex == tIndex ) 
					{
						m_PlayerCurrentTurn = nextCow.m_FTKPlayerID;
						break;
					}
				}
			}
			else if (md.IsDungeonCleared ()) {
				anyPlayerInDungeon = false;
			}
		}

		// m_TurnCount counts only overworld turns, while m_EndTurnCount counts every turn.
		if (anyPlayerInDungeon == false) {
			m_TurnCount ++;
		}
		m_EndTurnCount ++;

		bool endRPCToServer = true;
		int index = GetTurnIndex (m_PlayerCurrentTurn.TurnIndex);
		// If the current player is no longer in the turn order, for example after a disconnect,
		// counting restarts at position 0 and the character's EndTurn RPC is skipped. The turn
		// order must not be empty here.
		if (index < 0) {
			index = 0;
			m_PlayerCurrentTurn = m_IngamePlayerIDs[0];
			endRPCToServer = false;
		}
		if (IsMasterClient) {
			if (cow) {
				if (endRPCToServer) {
					cow.RPCAllSelf ("EndTurn", null);
				}
			}
		}

		// Wraps around. Example: with 3 players at position 2, the next position is 0, which is a
		// new round if m_StartTurnIndex is 0, unless someone is in a dungeon.
		int nextIndex = (index + 1) % m_IngamePlayerIDs.Count;
		bool newRound = false;
		if (nextIndex == GameFlow.Instance.m_StartTurnIndex &&
		    anyPlayerInDungeon == false) {
			newRound = true;
		}

		if (_advanceRound && anyPlayerInDungeon == false) {
			newRound = true;
		}
		m_PlayerCurrentTurn = m_IngamePlayerIDs[nextIndex];
		
		// The master applies the new turn locally and sends it to everyone else. On a new round,
		// m_RoundCount grows by GameCheat's m_AdvanceRoundCount and is synced.
		if ( IsMasterClient ) {
			SetPlayerCurrentTurn (m_PlayerCurrentTurn);
			RPCAllButSelf("SetPlayerCurrentTurn", m_PlayerCurrentTurn);
			if (newRound) {
				GameFlow.Instance.m_RoundCount += GameCheat.Instance.m_AdvanceRoundCount;
				GameFlow.Instance.SyncMember ("m_RoundCount");
			}
		}
		BeginTurn (newRound, anyPlayerInDungeon);
	}

	public bool IsNexPlayerInSameDungeon (MiniHexInfo _miniHexInfo) {

		// Finds the next character by turn index, wrapping by character count and skipping those
		// waiting to respawn; the loop stops if it comes back to the current one. If the current
		// player is not found, index is -1 and the search starts at 0.
		int index = GetTurnIndex (m_PlayerCurrentTurn.TurnIndex);
		int nextIndex = (index + 1) % FTKHub.Instance.m_CharacterOverworlds.Count;
		
		while (FTKHub.Instance.GetCOWByTurnIndex (nextIndex).m_WaitForRespawn && nextIndex != index) {
			nextIndex = (nextIndex + 1) % FTKHub.Instance.m_CharacterOverworlds.Count;
		}
		CharacterOverworld nextCOW = FTKHub.Instance.GetCOWByTurnIndex (nextIndex);
		CharacterOverworld currCOW = FTKHub.Instance.GetCharacterOverworldByFID (m_PlayerCurrentTurn);
		// True only when both characters have a hex land and the next character has entered a
		// dungeon.
		return currCOW.m_HexLand && nextCOW.m_HexLand && nextCOW.m_EnteredDungeon;
	}

	public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) 
	{
		// Before the game starts, disconnects are left entirely to the base handler.
		if ( !uiStartGame.Instance.m_GameStarted ) {
			return;
		}

		Debug.Log("Player "+otherPlayer.name+" is disconnected");
		List<FTKPlayerInfo> newPlayerInfos = new List<FTKPlayerInfo>();
		// find the player info corresponds to the player
		while ( m_PlayerInfos.Count > 0 ) {
			FTKPlayerInfo info = m_PlayerInfos[0];
			m_PlayerInfos.RemoveAt (0); 

			if (info.m_FTKPlayerID.PhotonID != otherPlayer.ID) { 
				// add info corresponds to other players to the new player infos
				newPlayerInfos.Add (info);
			}
		}
		m_PlayerInfos = newPlayerInfos;

		bool needToSyncCurrentTurn = false;
		List<FTKPlayerID> newFTKPlayerIDs = new List<FTKPlayerID> ();
		while (m_IngamePlayerIDs.Count > 0) {
			FTKPlayerID info = m_IngamePlayerIDs[0];
			m_IngamePlayerIDs.RemoveAt (0); 
			
			if (info.m_PhotonPlayer != otherPlayer) { 
				// add info corresponds to other players to the new player infos
				newFTKPlayerIDs.Add (info);
				
			} else {
				if (m_PlayerCurrentTurn.PhotonID == otherPlayer.ID) {
					needToSyncCurrentTurn = true;
				}
			}
		}
		m_IngamePlayerIDs = newFTKPlayerIDs;
		
		// Combat handles the disconnect itself. Otherwise, if the leaving player held the turn,
		// EndTurn finds the current player missing, restarts at position 0 and advances. Example:
		// order A, B, C with B leaving on its turn leaves A, C, and the turn goes to C.
		if (EncounterSessionMC.Instance.m_IsInCombat) {
			EncounterSessionMC.Instance.PlayerDisconnect(otherPlayer);
		}
		else if (needToSyncCurrentTurn) {
			Instance.RPC ("EndTurn", null);
		}
		
		base.OnPhotonPlayerDisconnected (otherPlayer);
	}
	
	[PunRPC]
	public void SpawnEnemyHex (int _bigHexIndex, int _smallHexIndex, string _enemyType) {
		if (PhotonNetwork.isMasterClient) {
			HexLand hex = FTKHub.Instance.GetHexLand (_bigHexIndex, _smallHexIndex);
			GameObject newEncounter = PhotonNetwork.InstantiateSceneObject("MMenemy", hex.transform.position, Quaternion.identity, 0, new object[] {
				false,
				_bigHexIndex,
				_smallHexIndex,
				_enemyType
			});
			newEncounter.GetComponent<MiniHexInfo>().RPCAllSelf("StateDataDeserialize", string.Empty, true);
		}
	}
	
	[PunRPC]
	public void SpawnEnemyCampHex (int _bigHexIndex, int _smallHexIndex, string _enemyType) {
		if (PhotonNetwork.isMasterClient) {
			HexLand hex = FTKHub.Instance.GetHexLand (_bigHexIndex, _smallHexIndex);
			GameObject newEncounter = PhotonNetwork.InstantiateSceneObject("MMenemycamp", hex.transform.position, Quaternion.identity, 0, new object[] {
				false,
				_bigHexIndex,
				_smallHexIndex,
				_enemyType
			});
			newEncounter.GetComponent<MiniHexInfo>().RPCAllSelf("StateDataDeserialize", string.Empty, true);
		}
	}
	
	[PunRPC]
	public void SpawnBoatHex (int _bigHexIndex, int _smallHexIndex, FTK_itembase.ID _boatType, Color _boatColor) {
		if (PhotonNetwork.isMasterClient) {
			HexLand hex = FTKHub.Instance.GetHexLand (_bigHexIndex, _smallHexIndex);
			GameObject newEncounter = PhotonNetwork.InstantiateSceneObject("MMboat", hex.transform.position, Quaternion.identity, 0, new object[] {
				false,
				_bigHexIndex,
				_smallHexIndex,
				_boatType,
				_boatColor
			});
			newEncounter.GetComponent<MiniHexInfo>().RPCAllSelf("StateDataDeserialize", string.Empty, true);
		}
	}	
	
	[PunRPC]
	public void SpawnAirShipMiniHex (int _bigHexIndex, int _smallHexIndex, Color _asColor, MiniHexAirShip.State _state) {
		if (PhotonNetwork.isMasterClient) {
			HexLand hex = FTKHub.Instance.GetHexLand (_bigHexIndex, _smallHexIndex);
			GameObject newAirShip = PhotonNetwork.InstantiateSceneObject("MMairship", hex.transform.position, Quaternion.identity, 0, new object[] {
				false,
				_bigHexIndex,
				_smallHexIndex,
				_asColor,
				_state
			});
			newAirShip.GetComponent<MiniHexInfo>().RPCAllSelf("StateDataDeserialize", string.Empty, true);
		}
	}		
	
	[PunRPC]
	public void SpawnSafeCampHex (int _bigHexIndex, int _smallHexIndex, FTKPlayerID _player) {
		if (PhotonNetwork.isMasterClient) {
			HexLand hex = FTKHub.Instance.GetHexLand (_bigHexIndex, _smallHexIndex);
			GameObject newMiniHex = PhotonNetwork.InstantiateSceneObject("MMsafecamp", hex.transform.position, Quaternion.identity, 0, new object[] {
				false,
				_bigHexIndex,
				_smallHexIndex,
				_player
			});
			newMiniHex.GetComponent<MiniHexInfo>().RPCAllSelf("StateDataDeserialize", string.Empty, true);
		}
	}
	
	[PunRPC]
	public void SpawnMiniEncounterHex (int _bigHexIndex, int _smallHexIndex, int _id, bool _known, bool _hidden) {
		if (PhotonNetwork.isMasterClient) {
			FTK_miniEncounter miniEncounter = FTK_miniEncounterDB.GetDB().GetEntryByInt(_id);
			// The skill is the slot roll's test skill, or a random pick from six skills, with luck
			// added only when the slot cannot focus. Random.Range with an int upper bound excludes
			// it, so every list entry can be picked. DarkCarnival always uses luck.
			FTK_weaponStats2.SkillType skillType = FTK_weaponStats2.SkillType.none;
			if(miniEncounter.m_SlotRoll != FTK_slotOutput.ID.None) {
				FTK_slotOutput slotOut = FTK_slotOutputDB.Get(miniEncounter.m_SlotRoll);
				skillType = slotOut.m_TestSkill;
				
				if(slotOut.m_RandomSkill) {
					List<FTK_weaponStats2.SkillType> useSkillList = new List<FTK_weaponStats2.SkillType>();
					useSkillList.Add(FTK_weaponStats2.SkillType.awareness);
					useSkillList.Add(FTK_weaponStats2.SkillType.fortitude);
					useSkillList.Add(FTK_weaponStats2.SkillType.quickness);
					useSkillList.Add(FTK_weaponStats2.SkillType.talent);
					useSkillList.Add(FTK_weaponStats2.SkillType.toughness);
					useSkillList.Add(FTK_weaponStats2.SkillType.vitality);
					if(slotOut.m_CanFocus == false) { 
						useSkillList.Add(FTK_weaponStats2.SkillType.luck); 
					}
					skillType = useSkillList[Random.Range(0, useSkillList.Count)];
				}
			}
			if (miniEncounter.m_ID == FTK_miniEncounter.ID.DarkCarnival.ToString()) {
				skillType = FTK_weaponStats2.SkillType.luck;
			}
			HexLand hex = FTKHub.Instance.GetHexLand (_bigHexIndex, _smallHexIndex);
			GameObject newMiniHex = PhotonNetwork.InstantiateSceneObject("MMminiencounter", hex.transform.position, Quaternion.identity, 0, new object[] {
				false,
				_bigHexIndex,
				_smallHexIndex,
				_id,
				_known,
				(int)skillType,
				_hidden
			});
			newMiniHex.GetComponent<MiniHexInfo>().RPCAllSelf("StateDataDeserialize", string.Empty, true);
		}
	}
	
	[PunRPC]
	public void SpawnDeadAdventurerHex (int _bigHexIndex, int _smallHexIndex) {
		if (PhotonNetwork.isMasterClient) {
			HexLand hex = FTKHub.Instance.GetHexLand (_bigHexIndex, _smallHexIndex);
			GameObject newMiniHex = PhotonNetwork.InstantiateSceneObject("MMdeadadventurer", hex.transform.position, Quaternion.identity, 0, new object[] {
				false,
				_bigHexIndex,
				_smallHexIndex,
			});
			newMiniHex.GetComponent<MiniHexInfo>().RPCAllSelf("StateDataDeserialize", string.Empty, true);
		}
	}	
	
	[PunRPC]
	public void SpawnBoatDockHex (int _bigHexIndex, int _smallHexIndex, string _nameID) {
		if (PhotonNetwork.isMasterClient) {
			HexLand hex = FTKHub.Instance.GetHexLand (_bigHexIndex, _smallHexIndex);
			// Boat docks are utility objects whose type is always Port, with the name ID passed
			// through.
			GameObject newMiniHex = PhotonNetwork.InstantiateSceneObject("MMutility", hex.transform.position, Quaternion.identity, 0, new object[] {
				false,
				_bigHexIndex,
				_smallHexIndex,
				FTK_utility.ID.Port,
				_nameID
			});
			newMiniHex.GetComponent<MiniHexInfo>().RPCAllSelf("StateDataDeserialize", string.Empty, true);
		}
	}

	public void RestartGame () {
		GameLogic.Instance.RPCAllSelf ("RestartGame", null);
	}
	
	[PunRPC]
	public void Acknowledge (string _ackID, int _id) {
		// Only the master forwards acknowledgements, and only to the current waiter.
		if (PhotonNetwork.isMasterClient) {
			WaitForClientAcknowledge.AcknowledgeReceived (m_WaitForClientAck, _ackID, _id);
		}
	}
}
