/*
 * Runs the master-client side of an encounter: fights, chest, door and trap votes, ready votes,
 * loot sharing and the return to the map. InitiateCombateSessionRPC runs on every client and must
 * come first, since it resets the session state, builds one EnemyStatus per enemy and starts a
 * WaitForClientAcknowledge. Each Wait call is given the name of a method here as its
 * acknowledgement id (CommenceBattle, CommenceStair, ShowNextXPGold, ReturnToOverworld). In a
 * fight, StartNextCombatRound, UpdateTime and StartNextCombatRound2 let the head of m_FightOrder
 * act. Death and flee handlers go through RemoveCombatant, and CombatCycleEnd then picks victory,
 * defeat or another cycle. Votes share m_VoteQueue and m_VotingPlayerID, and m_VoteFSM or
 * m_LootCollectionFSM drives their steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;


using ExitGames.Client.Photon;

using HutongGames.PlayMaker;

using GridEditor;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Master client is source of truth and local authority.
/// </summary>
public class EncounterSessionMC : FTKNetworkMC
{
    /// <summary>
    /// Where the encounter happens. Only Overworld counts as outside a dungeon when SetInCombat is
    /// sent, so Diorama, Dungeon and Cellar all send isDungeon = true. Overworld also picks the
    /// other-loot screen over the combat-loot screen in CombatPlayerVictory.
    /// </summary>
    public enum EncounterLocation
    {
        Diorama, Dungeon, Overworld, Cellar
    }

    /// <summary>
    /// Kind of vote now running. It travels over RPC as an int through SetVoteType and is mirrored
    /// into EncounterSession.m_VoteType. VotePrepare, UpdateVoteQueue and VoteShowButtons all
    /// branch on it.
    /// </summary>
    public enum VoteType
    {
        Unlocked, Locked, Loot, LockedDoor, Trap, Attempt, Ready, Shop, AttemptNoSlot, Sanctum, NoVote = 9999, None = 10000
    }

    /// <summary>
    /// Backing field for Instance, filled lazily on first access.
    /// </summary>
    private static EncounterSessionMC gEncounterSession;

    /// <summary>
    /// Loot screen state machine. Every vote call routes its events here instead of m_VoteFSM while
    /// m_VoteType is Loot.
    /// </summary>
    public PlayMakerFSM m_LootCollectionFSM;

    /// <summary>
    /// Session state machine that receives progress events such as startSession, CommenceBattle,
    /// combatCycleEnd and done. Only the master client keeps it enabled during a session.
    /// </summary>
    public PlayMakerFSM m_EncounterSessionMCFSM;

    /// <summary>
    /// Vote state machine. It is turned off in Awake and whenever a battle starts, so voting and
    /// fighting never run together, and it is turned on by CommenceReadyVote and
    /// CommenceVoteEncounter2.
    /// </summary>
    public PlayMakerFSM m_VoteFSM;

    /// <summary>
    /// Delays passed as the last argument of StartEndCombatSequence. EncounterFinished2 uses this
    /// one when the encounter ended in victory and not from a dialog.
    /// </summary>
    public float m_RetWorldTimeVictory = 4;

    /// <summary>
    /// Delay used for every defeat path in CombatCycleEnd, including a sunk boat.
    /// </summary>
    public float m_RetWorldTimeDie = 6;
    /// <summary>
    /// Delay used by CheckUnloadDungeonRPC and by EncounterFinished2 when the finish came from a
    /// dialog.
    /// </summary>
    public float m_RetWorldDungeonMenu = .5f;
    /// <summary>
    /// Default delay in EncounterFinished2 when neither victory, dialog nor multiple levels
    /// applies.
    /// </summary>
    public float m_RetWorldDungeonNoMenu = 2.5f;

    /// <summary>
    /// Every player id in the encounter, alive or waiting to respawn, in the order the caller
    /// passed. It is set to null in ReturnToOverworld, so it is only valid while a session runs.
    /// </summary>
    [NonSerialized]
    public FTKPlayerID[] m_AllCombtatants;

    /// <summary>
    /// Players still fighting. RemoveCombatant drops players who die or flee, enemy victims are
    /// chosen by index into this list, and vote queues are built from it. An empty list means no
    /// player is left.
    /// </summary>
    [NonSerialized]
    public List<FTKPlayerID> m_AllCombtatantsAlive;

    /// <summary>
    /// Players allowed to act in the current vote, in turn order. The current voter is normally the
    /// one in m_VotingPlayerID, and every rebuild or rotation is pushed to clients through
    /// SyncMember.
    /// </summary>
    [NonSerialized]
    [ExplicitSync]
    public List<FTKPlayerID> m_VoteQueue = new List<FTKPlayerID>();

    /// <summary>
    /// Client ids captured when the session starts. They are the target list for every RPC_Clients
    /// call and for acknowledgement waits, and PlayerDisconnect is what shrinks them.
    /// </summary>
    [NonSerialized]
    public FTKPlayerID[] m_AllClientAtEncounterStart;

    /// <summary>
    /// Overworld characters who fled this encounter. ReturnToOverworld checks the current-turn
    /// character against it to tell EncounterFinish that they are fleeing.
    /// </summary>
    [NonSerialized]
    public List<CharacterOverworld> m_FleePlayerList;

    /// <summary>
    /// Set by both flee handlers and cleared only when a new session starts.
    /// </summary>
    [NonSerialized]
    public bool m_SomeoneFledThisTurn;

    /// <summary>
    /// Reset to 0 whenever a vote is prepared.
    /// </summary>
    [NonSerialized]
    public int m_VoteReadyCount;

    /// <summary>
    /// Acknowledgement tracker made fresh for each session and reveal battle. It holds the client
    /// list, which PlayerDisconnect also trims.
    /// </summary>
    private WaitForClientAcknowledge m_WaitForClientAck;

    /// <summary>
    /// Hexes involved in the encounter. Index 0 is the main hex, used for POI lookups, dungeon
    /// checks, reveal battles and sanctum respawns.
    /// </summary>
    private HexLandID[] m_HexLandIDs;

    /// <summary>
    /// True when hex 0 holds an EnemyCamp POI. Then every enemy is tied to hex 0, and the camp is
    /// detached only once all of them are dead.
    /// </summary>
    private bool m_IsEnemyCamp;

    /// <summary>
    /// Kind of encounter on the hex, as passed by the caller. A reveal or mini-encounter battle
    /// switches it to Enemy.
    /// </summary>
    private MiniHexDungeon.EncounterType m_EncounterType;

    private EncounterLocation m_EncounterLocation;

    /// <summary>
    /// Integer with more than one meaning. In battles it is an enemy set id, where -1 means none.
    /// For stairs, empty rooms and dungeon mini encounters it is cast to a message id and checked
    /// against None.
    /// </summary>
    private int m_EncounterContext;

    /// <summary>
    /// Status of each enemy, keyed by FTKPlayerID(index, -1). The -1 second part marks the id as an
    /// enemy, and the first enemy is always (0, -1).
    /// </summary>
    private Dictionary<FTKPlayerID, EnemyStatus> m_EnemyStatuses = new Dictionary<FTKPlayerID, EnemyStatus>();

    /// <summary>
    /// Number of living enemies per quest id. It is counted up as enemies are created and down in
    /// RemoveCombatant. A Bounty quest whose count reaches 0 pays its rewards in
    /// CombatPlayerVictory.
    /// </summary>
    private Dictionary<int, int> m_QuestEnemyCounts = new Dictionary<int, int>();

    /// <summary>
    /// Attack timeline. Entry 0 is the next combatant to act.
    /// </summary>
    [NonSerialized]
    public List<FightOrderEntry> m_FightOrder;

    [NonSerialized]
    public bool m_IsInCombat;

    /// <summary>
    /// Zeroed at session start. While it is above zero, UpdateTime keeps sending time updates
    /// before a turn.
    /// </summary>
    [NonSerialized]
    public float m_CombatTimeElapsed;

    /// <summary>
    /// Index into m_AllCombtatantsAlive of the player an enemy attacks this turn.
    /// </summary>
    private int m_VictimIndex;

    /// <summary>
    /// Character who collects the loot first. CombatPlayerVictory sets it, and UpdateVoteQueue
    /// starts the loot queue from it.
    /// </summary>
    public FTKPlayerID m_WinningPlayerID;

    /// <summary>
    /// Last player to take a turn, or in single player the first voter. CombatCycleEnd passes it to
    /// CombatPlayerVictory as the winner.
    /// </summary>
    [NonSerialized]
    public FTKPlayerID m_PlayerAttacker = FTKPlayerID.Null;

    /// <summary>
    /// Kraken tentacles removed from the fight. A non-empty list, or a removed head, makes
    /// CombatCycleEnd end the fight as a victory.
    /// </summary>
    private List<EnemyStatus> m_KrakenTentacles = new List<EnemyStatus>();

    /// <summary>
    /// Ambush lets the first player act first. Defend and FightDefend let an enemy act first and
    /// make the triggering player the victim of the opening enemy turn.
    /// </summary>
    private GameFlow.CombatType m_CombatInitiative;

    /// <summary>
    /// Player who triggered or revealed the encounter. The Locked, Sanctum and general vote queues
    /// start from them.
    /// </summary>
    private FTKPlayerID m_ThisPlayer;

    /// <summary>
    /// When true, the next StartEncounterSession is sent an empty diorama name. It only changes
    /// through SetKeepDiorama, which also syncs it.
    /// </summary>
    [ExplicitSync]
    public bool m_DoKeepDiorama;

    /// <summary>
    /// Dungeon POI of hex 0 (falling back to its air POI) for Dungeon encounters, and null for
    /// every other location. Later code casts it to MiniHexDungeon.
    /// </summary>
    private MiniHexInfo m_POI;

    /// <summary>
    /// Option from the last vote button click. VoteAccept forwards it with LootAccept.
    /// </summary>
    private VoteButton.VoteOption m_VoteOption;

    private EnemyStatus m_KrakenHead;

    public VoteType m_VoteType;

    /// <summary>
    /// Backing field for m_VotingPlayerID. Assign through the property so the vote state machine's
    /// variable stays in step.
    /// </summary>
    private FTKPlayerID m_vpid;

    /// <summary>
    /// Set by EncounterFinished2 and read once in ReturnToOverworld to send ClearedRoom, which then
    /// resets it.
    /// </summary>
    private bool m_IsEncounterCleared;

    /// <summary>
    /// True from InitiateCombateSessionRPC until ReturnToOverworld, which sends EncounterFinish
    /// instead of calling m_ContinueFSM directly while it is set.
    /// </summary>
    [NonSerialized]
    public bool m_EncounterStarted;

    /// <summary>
    /// Starts as an empty array rather than null, so CombatPlayerVictory can always turn it into a
    /// list and append stolen items.
    /// </summary>
    private GridEditor.FTK_itembase.ID[] m_ExtraLootItems = new GridEditor.FTK_itembase.ID[0];

    /// <summary>
    /// Extra rewards given by the caller. CombatPlayerVictory adds bounty rewards and stolen gold
    /// to them before filling the loot list.
    /// </summary>
    private int m_ExtraLootGold;
    private int m_ExtraLootXP;
    private int m_ExtraChaos;
    private int m_ExtraLife;
    private int m_ExtraLore;

    /// <summary>
    /// Callback that resumes whoever started the encounter. VoteComplete uses it for Ready votes
    /// and ReturnToOverworld uses it when no encounter started, and CheckUnloadDungeonRPC replaces
    /// it.
    /// </summary>
    private ContinueFSM m_ContinueFSM;

    /// <summary>
    /// For non-enemy encounters these are the object names the caller passed: [0] picks the chest,
    /// dead adventurer or mini encounter entry, and [1] names the merchant's shop. For enemy fights
    /// the array is empty.
    /// </summary>
    private string[] m_EncounterObjects;
    private int m_CallerID;

    /// <summary>
    /// Turns taken in this battle. At 0 it tells EngageBattle that this is the opening attack, and
    /// it forces the Defend victim rule.
    /// </summary>
    private int m_CombatTurnCount;

    [NonSerialized]
    public HexLandID m_BoatHex;

    /// <summary>
    /// Quest found through the markers on hex 0. CommenceBattle uses its story engage events to
    /// show a message before the fight.
    /// </summary>
    [NonSerialized]
    public Quest m_QuestOnThisHex;

    /// <summary>
    /// This flag and m_UpdateTimeFlag each make the next UpdateTime pass sync the timeline, and
    /// both are cleared once that sync is sent.
    /// </summary>
    [NonSerialized]
    public bool m_FirstCombatantDie;
    private bool m_UpdateTimeFlag;

    /// <summary>
    /// Position in m_AllCombtatantsAlive of the next player to be shown gold and XP. It is reset to
    /// 0 on the master for each loot screen.
    /// </summary>
    public int m_ShowGoldXPPlayerIndex;

    /// <summary>
    /// Dead players with a sanctum, waiting to be revived one at a time by
    /// VoteSanctumReviveContinue.
    /// </summary>
    private List<CharacterOverworld> m_SanctumeRevive;

    /// <summary>
    /// Running counter for FightOrderEntry ids on the timeline. ComputeFightOrder and
    /// FTKUtil.ExpandFightOrderList advance it.
    /// </summary>
    [NonSerialized]
    public int m_ActiveTimePortraitID;

    /// <summary>
    /// Result of the last slot roll, stored once every client has reported. VoteDoorBash and
    /// VoteDisarm read it.
    /// </summary>
    private uiSlotLegend.SlotOutput m_SlotOutput;

    /// <summary>
    /// Clients still to report a slot result. SetVoteClientCount fills it and VoteSlotFinished
    /// counts it down.
    /// </summary>
    private int m_VoteClientCount;

    /// <summary>
    /// Current voter. Each assignment also writes that player's character into the vote state
    /// machine's compVoteCOW variable, so its actions see the right character.
    /// </summary>
    private FTKPlayerID m_VotingPlayerID
    {
        get { return m_vpid; }
        set
        {
            m_vpid = value;
            m_VoteFSM.FsmVariables.GetFsmObject("compVoteCOW").Value = m_vpid.GetCow();
        }
    }

    /// <summary>
    /// Finds the scene component on first use and caches it. It returns null when no such component
    /// exists.
    /// </summary>
    public static EncounterSessionMC Instance
    {
        get
        {
            if (gEncounterSession == null)
            {
                gEncounterSession = UnityEngine.Object.FindObjectOfType<EncounterSessionMC>();
            }

            return gEncounterSession;
        }
    }

    /// <summary>
    /// Publishes this component in the PlayMaker global compEncounterSessionMC so the state
    /// machines can call back into it. Voting stays off until a vote begins, and the flee list is
    /// made here because sessions only clear it.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        FsmObject gEncounterSessionMC = FsmVariables.GlobalVariables.GetFsmObject("compEncounterSessionMC");
        gEncounterSessionMC.Value = this;

        m_IsInCombat = false;
        m_DoKeepDiorama = false;
        m_VoteFSM.enabled = false;

        m_FleePlayerList = new List<CharacterOverworld>();
    }

    /// <summary>
    /// Entry point for starting an encounter. It keeps the continuation locally, then sends the
    /// same arguments to InitiateCombateSessionRPC, which stores the continuation again on every
    /// receiver.
    /// </summary>
    public void InitiateCombateSession(FTKPlayerID _thisPlayer, FTKPlayerID[] _players, string _diorama, EncounterLocation _encounterLocation,
                                                     string _dioramaExtra, MiniHexDungeon.EncounterType _encounterType, int _encounterContext,
                                                     string[] _enemyTypes, HexLandID[] _hexLandIDs, GameFlow.CombatType _initiative, GridEditor.FTK_itembase.ID[] _extraLootItems, int _extraGold, int _extraXP,
                                                        int _extraChaos, int _extraLife, int _extraLore, string _lootTitle, string _lootMSG, HexLandID _boatHex, ContinueFSM _cfsm)
    {
        m_ContinueFSM = _cfsm;

        RPC("InitiateCombateSessionRPC", _thisPlayer, _players, _diorama, _encounterLocation, _dioramaExtra, _encounterType, _encounterContext,
                                                        _enemyTypes, _hexLandIDs, _initiative, _extraLootItems, _extraGold, _extraXP,
                                                        _extraChaos, _extraLife, _extraLore, _lootTitle, _lootMSG, _boatHex, _cfsm);
    }

    /// <summary>
    /// Puts the current-turn player first, then makes sure slot 1 holds the next turn index modulo
    /// 3. With three players [2,1,0] and current player 2, slot 1 should hold (2+1)%3 = 0, so slots
    /// 1 and 2 swap to give [2,0,1]. With two players [0,2], slot 1 is not (0+1)%3 = 1, so the two
    /// slots swap to [2,0].
    /// </summary>
    private static void ReorderPlayersArray(FTKPlayerID[] _players)
    {
        CharacterOverworld current = GameLogic.Instance.GetCurrentCOW();

        for (int i = 0; i < _players.Length; i++)
        {
            if (_players[i] == current.m_FTKPlayerID)
            {
                FTKPlayerID temp = _players[0];
                _players[0] = _players[i];
                _players[i] = temp;
                break;
            }
        }

        if (_players.Length == 3)
        {
            if (_players[1].TurnIndex != (_players[0].TurnIndex + 1) % 3)
            {
                FTKPlayerID temp = _players[1];
                _players[1] = _players[2];
                _players[2] = temp;
            }
        }
        else if (_players.Length == 2)
        {
            if (_players[1].TurnIndex != (_players[0].TurnIndex + 1) % 3)
            {
                FTKPlayerID temp = _players[0];
                _players[0] = _players[1];
                _players[1] = temp;
            }
        }
    }

    /// <summary>
    /// Runs on every client. It resets all per-encounter state, records the enemies and their quest
    /// links, then chooses which Commence step follows the clients' acknowledgements.
    /// </summary>
    [PunRPC]
    public void InitiateCombateSessionRPC(FTKPlayerID _thisPlayer, FTKPlayerID[] _players, string _diorama, EncounterLocation _encounterLocation, string _dioramaExtra, MiniHexDungeon.EncounterType _encounterType, int _encounterContext, string[] _enemyTypes, HexLandID[] _hexLandIDs, GameFlow.CombatType _initiative, GridEditor.FTK_itembase.ID[] _extraLootItems, int _extraGold, int _extraXP, int _extraChaos, int _extraLife, int _extraLore, string _lootTitle, string _lootMSG, HexLandID _boatHex, ContinueFSM _cfsm)
    {
        GameLogic.DebugLog(FTKLog.LogGroup.Combat, "InitiateCombateSessionRPC");
        m_EncounterStarted = true;
        m_ContinueFSM = _cfsm;
        // Only the master runs the session state machine. Turning it off and on gives it a new
        // enable even if it was already running, while other clients keep theirs off.
        if (IsMasterClient)
        {
            m_EncounterSessionMCFSM.enabled = false;
            m_EncounterSessionMCFSM.enabled = true;
        }
        else
        {
            m_EncounterSessionMCFSM.enabled = false;
        }

        m_EncounterType = _encounterType;
        m_EncounterLocation = _encounterLocation;

        m_IsInCombat = true;
        m_CombatInitiative = _initiative;

        m_ThisPlayer = _thisPlayer;
        // The triggering player is the default attacker, so a victory before any player turn still
        // has a winner.
        m_PlayerAttacker = m_ThisPlayer;
        m_HexLandIDs = _hexLandIDs;
        m_CombatTimeElapsed = 0;
        m_ExtraLootItems = _extraLootItems;
        m_ExtraLootGold = _extraGold;
        m_ExtraLootXP = _extraXP;
        m_ExtraChaos = _extraChaos;
        m_ExtraLife = _extraLife;
        m_ExtraLore = _extraLore;

        m_BoatHex = _boatHex;

        m_KrakenTentacles.Clear();
        m_KrakenHead = null;

        m_SomeoneFledThisTurn = false;

        m_EncounterContext = _encounterContext;

        m_QuestOnThisHex = null;
        // Only hex 0 decides whether this is an enemy camp. A missing POI fails the first test
        // before m_MiniHexType is read.
        if (_hexLandIDs[0].GetHexLand().m_POI && _hexLandIDs[0].GetHexLand().m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.EnemyCamp)
        {
            m_IsEnemyCamp = true;
        }
        else
        {
            m_IsEnemyCamp = false;
        }

        m_QuestEnemyCounts.Clear();

        // Dungeon encounters keep hex 0's POI, or its air POI when there is none, for room
        // clearing, shop generation and dungeon-cleared checks later.
        if (m_EncounterLocation == EncounterLocation.Dungeon)
        {
            m_POI = _hexLandIDs[0].GetHexLand().m_POI;

            if (m_POI == null)
            {
                m_POI = _hexLandIDs[0].GetHexLand().m_AirPOI;
            }
        }
        else
        {
            m_POI = null;
        }

        // Captured once, so the RPC targets and acknowledgement lists stay the same for the whole
        // encounter unless a client disconnects.
        m_AllClientAtEncounterStart = FTKUtil.ListToArray(GameFlowMC.Instance.GetAllCurrentClients());

        m_EnemyStatuses.Clear();

        // Each enemy gets the id FTKPlayerID(cnt, -1). For camps and dungeons every enemy is tied
        // to hex 0, otherwise enemy i comes from hex i. Three overworld enemies from three hexes
        // become (0,-1), (1,-1) and (2,-1), each on its own hex, so _hexLandIDs needs at least as
        // many entries as _enemyTypes there.
        if (m_EncounterType == MiniHexDungeon.EncounterType.Enemy)
        {
            m_EncounterObjects = new string[0];
            int cnt = 0;
            foreach (var et in _enemyTypes)
            {
                int hexlandid = cnt;
                if (m_IsEnemyCamp || m_EncounterLocation == EncounterLocation.Dungeon)
                {
                    hexlandid = 0;
                }

                HexLand hl = _hexLandIDs[hexlandid].GetHexLand();
                bool doDrops = false;
                int qid = 0;
                MiniHexInfo poi = hl.m_POI;
                if (!poi)
                {
                    poi = hl.m_AirPOI;
                }

                // The loop stops at the first Bounty or MiniEncounter quest marker, and that
                // quest's id is stored on the enemy. For hex 0, m_QuestOnThisHex ends up as the
                // last quest visited before the loop stops.
                if (poi.m_QuestMarkers != null && poi.m_QuestMarkers.Keys.Count > 0)
                {
                    foreach (int i in poi.m_QuestMarkers.Keys)
                    {
                        Quest q = GameLogic.Instance.m_QuestTable[i];

                        if (hexlandid == 0)
                        {
                            m_QuestOnThisHex = q;
                        }

                        if (q.m_Type == Quest.Type.Bounty || q.m_Type == Quest.Type.MiniEncounter)
                        {
                            // A quest's enemy set fills the context only when the caller passed
                            // -1, so an explicit context always wins.
                            if (q.m_EnemySetID != GridEditor.FTK_enemySet.ID.None && m_EncounterContext == -1)
                            {
                                m_EncounterContext = (int)q.m_EnemySetID;
                            }

                            doDrops = true;
                            qid = i;
                            break;
                        }
                    }
                }

                // doDrops only controls quest counting here, since every enemy status is built
                // with drops enabled. Two bounty enemies for quest 7 leave m_QuestEnemyCounts[7] =
                // 2.
                FTKPlayerID pid = new FTKPlayerID(cnt, -1);
                m_EnemyStatuses[pid] = new EnemyStatus(et, _hexLandIDs[hexlandid], true, qid);
                if (doDrops)
                {
                    if (!m_QuestEnemyCounts.ContainsKey(qid))
                    {
                        m_QuestEnemyCounts[qid] = 0;
                    }
                    m_QuestEnemyCounts[qid] = m_QuestEnemyCounts[qid] + 1;
                }

                cnt++;
            }
        }
        else
        {
            // Non-enemy encounters keep the names as objects, such as a chest id at [0] and a shop
            // POI name at [1], and leave m_EnemyStatuses empty.
            m_EncounterObjects = _enemyTypes;
        }

        m_AllCombtatants = new FTKPlayerID[_players.Length];
        m_AllCombtatantsAlive = new List<FTKPlayerID>(_players.Length);

        m_AllCombtatants = _players;
        // Players waiting to respawn stay in m_AllCombtatants but never enter the alive list, so
        // they are never targeted and never vote.
        foreach (FTKPlayerID pid in (m_AllCombtatants))
        {
            if (!pid.GetCow().m_WaitForRespawn)
            {
                m_AllCombtatantsAlive.Add(pid);
            }
        }

        // Make sure that Vote does not run at the same time as Battle
        m_VoteFSM.enabled = false;

        // A fresh tracker per session, built on the client snapshot, so acknowledgements from an
        // earlier encounter cannot count here.
        m_WaitForClientAck = new WaitForClientAcknowledge(m_AllClientAtEncounterStart, this);

        string ackString = null;
        m_IsEncounterCleared = false;
        // The acknowledgement id names the method that follows. Loot-only types go straight to
        // loot, dungeon props go to a vote, and any type not listed, including Enemy, goes to a
        // battle.
        if (m_EncounterType == MiniHexDungeon.EncounterType.DeadAdventurer || m_EncounterType == MiniHexDungeon.EncounterType.MiniEncounter || m_EncounterType == MiniHexDungeon.EncounterType.JustLoots)
        {
            ackString = "CommenceSinglePlayerLoot";
        }
        else if (m_EncounterType == MiniHexDungeon.EncounterType.Cleared)
        {
            ackString = "CommenceClear";
        }
        else if (m_EncounterType == MiniHexDungeon.EncounterType.Stair)
        {
            ackString = "CommenceStair";
        }
        else if (m_EncounterType == MiniHexDungeon.EncounterType.Door ||
                 m_EncounterType == MiniHexDungeon.EncounterType.LockedChest ||
                 m_EncounterType == MiniHexDungeon.EncounterType.UnlockedChest ||
                 m_EncounterType == MiniHexDungeon.EncounterType.LockedChestMimic ||
                 m_EncounterType == MiniHexDungeon.EncounterType.UnlockedChestMimic ||
                 m_EncounterType == MiniHexDungeon.EncounterType.RoyalChest ||
                 m_EncounterType == MiniHexDungeon.EncounterType.Trap1 ||
                 m_EncounterType == MiniHexDungeon.EncounterType.Trap2 ||
                 m_EncounterType == MiniHexDungeon.EncounterType.Trap3 ||
                 m_EncounterType == MiniHexDungeon.EncounterType.DungeonMiniEncounter)
        {
            ackString = "CommenceVoteEncounter";
        }
        else if (m_EncounterType == MiniHexDungeon.EncounterType.EmptyRoom)
        {
            ackString = "CommenceEmptyRoom";
        }
        else if (m_EncounterType == MiniHexDungeon.EncounterType.ExitRoom)
        {
            ackString = "CommenceExitRoom";
        }
        else if (m_EncounterType == MiniHexDungeon.EncounterType.Ready)
        {
            this.CommenceReadyVote();
            m_EncounterSessionMCFSM.SendEvent("startReadyVote");
            return;
        }
        else
        {
            ackString = "CommenceBattle";
        }

        m_WaitForClientAck.Wait(ackString, "Ready To Zoom In Battle");

        // Only the master sends the setup RPCs, and it picks one seed for all clients so their
        // encounter randomness matches.
        if (IsMasterClient)
        {
            bool isDungeon = m_EncounterLocation != EncounterLocation.Overworld;

            int randomSeed = UnityEngine.Random.Range(0, Int32.MaxValue);

            foreach (var pid in _players)
            {
                CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(pid);
                cow.RPCAllSelf("SetInCombat", isDungeon);
            }

            // A kept diorama is sent as an empty name.
            if (m_DoKeepDiorama)
            {
                _diorama = string.Empty;
            }

            // An IndexOutOfRangeException from the client RPC is logged, and the startSession
            // event below is still sent.
            try
            {
                EncounterSession.Instance.RPC_Clients("StartEncounterSession", m_AllClientAtEncounterStart, "Ready To Zoom In Battle", randomSeed,
                                                        _thisPlayer, _players, _diorama,
                                                        m_EncounterLocation, m_HexLandIDs, _dioramaExtra,
                                                        m_EncounterType, m_EncounterContext, _enemyTypes, _lootTitle, _lootMSG, m_BoatHex);
            }
            catch (IndexOutOfRangeException)
            {
                Debug.Log("Huh?");
            }
        }

        m_EncounterSessionMCFSM.SendEvent("startSession");
    }

    /// <summary>
    /// Clients call this when they finish a step. It passes the id to the current tracker, which
    /// counts the sender.
    /// </summary>
    [PunRPC]
    public void Acknowledge(string _ackId, int _id)
    {
        WaitForClientAcknowledge.AcknowledgeReceived(m_WaitForClientAck, _ackId, _id);
    }

    /// <summary>
    /// Chooses a message to show before the fight. A story quest with engage events comes before
    /// enemy set dialogue, and a context of -1 skips both. Either way CommenceBattle2 runs when the
    /// local message finishes.
    /// </summary>
    private void CommenceBattle()
    {
        GameLogic.DebugLog(FTKLog.LogGroup.Combat, "CommenceBattle");
        m_EncounterSessionMCFSM.SendEvent("CommenceBattle");

        bool doMessage = false;
        bool doEnemySetMessage = false;
        if (m_EncounterContext != -1)
        {
            if (m_QuestOnThisHex != null && m_QuestOnThisHex.m_StoryQuest != null && m_QuestOnThisHex.m_StoryQuest.m_EngageEvents != null && m_QuestOnThisHex.m_StoryQuest.m_EngageEvents.Count > 0)
            {
                doMessage = true;
            }

            if (!doMessage)
            {
                GridEditor.FTK_enemySet ftk_enemySet = GridEditor.FTK_enemySetDB.Get((GridEditor.FTK_enemySet.ID)m_EncounterContext);

                if (ftk_enemySet.m_Dialogue != null && ftk_enemySet.m_Dialogue.Length > 0)
                {
                   doEnemySetMessage = true;
                }
            }
        }

        if (doMessage)
        {
            MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(CommenceBattle2, ContinueFSM.WaitClients.Self), MessageCoordinator.MessageType.StoryQuestMessage, m_QuestOnThisHex.m_QuestID, GameEventManager.QuestMessageType.Engage);
        }
        else if (doEnemySetMessage)
        {
            MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(CommenceBattle2, ContinueFSM.WaitClients.Self), MessageCoordinator.MessageType.EngageMessage, MessageCoordinator.EngageMessageType.EnemySet, m_EncounterContext);
        }
        else
        {
            CommenceBattle2();
        }
    }

    /// <summary>
    /// Copies the initiative order into an array for the RPC, so every client builds its timeline
    /// in CommenceBattleRPC from the same order.
    /// </summary>
    private void CommenceBattle2()
    {
        List<FTKPlayerID> fightOrder = ComputeCombatInitiative();

        FTKPlayerID[] fo = new FTKPlayerID[fightOrder.Count];
        int index = 0;

        foreach (var pid in fightOrder)
        {
            fo[index++] = pid;
        }

        Instance.RPC("CommenceBattleRPC", fo);
    }

    /// <summary>
    /// Turns the current encounter into a fight against the given enemies, such as a revealed
    /// chest. The enemies have no hex, Defend makes an enemy open, and the context is set to -1
    /// before the clients are told, so no enemy set message or enemy set drop applies.
    /// </summary>
    [PunRPC]
    public void CommenceRevealBattle(string[] _enemyIDs, FTKPlayerID _playerID)
    {
        GameLogic.DebugLog(FTKLog.LogGroup.Combat, "CommenceRevealBattle");
        m_ThisPlayer = _playerID;

        // Make sure that Vote does not run at the same time as Battle
        m_VoteFSM.enabled = false;

        m_EncounterType = MiniHexDungeon.EncounterType.Enemy;
        m_EncounterObjects = new string[0];

        m_EnemyStatuses.Clear();
        for (int i = 0; i < _enemyIDs.Length; i++)
        {
            FTKPlayerID pid = new FTKPlayerID(i, -1);
            m_EnemyStatuses[pid] = new EnemyStatus(_enemyIDs[i], null, true, 0);
        }

        m_CombatInitiative = GameFlow.CombatType.Defend;
        m_WaitForClientAck = new WaitForClientAcknowledge(m_AllClientAtEncounterStart, this);
        m_WaitForClientAck.Wait("CommenceBattle", "Ready Reveal Battle");

        m_EncounterContext = -1;

        if (IsMasterClient)
        {
            EncounterSession.Instance.RPC_Clients("StartEncounterRevealBattle", m_AllClientAtEncounterStart, "Ready Reveal Battle",
                                            m_ThisPlayer, m_AllCombtatants, _enemyIDs, m_EncounterLocation, m_HexLandIDs[0], m_EncounterContext);
        }
    }

    /// <summary>
    /// Tells the session state machine that the mini encounter is over without a fight.
    /// </summary>
    public void CommenceMiniEncounterFinished(FTKPlayerID _playerID)
    {
        m_EncounterSessionMCFSM.SendEvent("others");
    }

    /// <summary>
    /// Starts a one-enemy fight from a dungeon mini encounter. The active diorama is cast to
    /// DioramaDungeon, so this runs only in dungeons, and the clients receive -1 as the context.
    /// </summary>
    [PunRPC]
    public void CommenceMiniEncounterBattle(FTKPlayerID _playerID, GridEditor.FTK_enemyCombat.ID _enemy)
    {
        var dungeon = (DioramaDungeon)FTKHub.Instance.m_ActiveDiorama;
        dungeon.m_DungeonEncounter.HideAsset();

        m_EncounterSessionMCFSM.SendEvent("fight");
        m_ThisPlayer = _playerID;

        FTKHub.Instance.m_ActiveDiorama.ClearCurrentEncounterProps();

        // Make sure that Vote does not run at the same time as Battle
        m_VoteFSM.enabled = false;

        m_EncounterType = MiniHexDungeon.EncounterType.Enemy;
        m_EncounterObjects = new string[0];

        m_EnemyStatuses.Clear();
        FTKPlayerID pid = new FTKPlayerID(0, -1);
        m_EnemyStatuses[pid] = new EnemyStatus(_enemy.ToString(), null, true, 0);

        m_CombatInitiative = GameFlow.CombatType.Defend;
        m_WaitForClientAck = new WaitForClientAcknowledge(m_AllClientAtEncounterStart, this);
        m_WaitForClientAck.Wait("CommenceBattle", "Ready Reveal Battle");

        if (IsMasterClient)
        {
            EncounterSession.Instance.RPC_Clients("StartEncounterRevealBattle", m_AllClientAtEncounterStart, "Ready Reveal Battle",
                                            m_ThisPlayer, m_AllCombtatants, new string[] { _enemy.ToString() }, m_EncounterLocation, m_HexLandIDs[0],
                                            -1);
        }
    }

    /// <summary>
    /// The context is read as a message id. When it is set, the message plays first and
    /// CommenceStair2 runs after it, otherwise CommenceStair2 runs at once.
    /// </summary>
    public void CommenceStair()
    {
        GridEditor.FTK_Message.ID messageID = (GridEditor.FTK_Message.ID)m_EncounterContext;
        bool anyMessage = false;
        if (messageID != GridEditor.FTK_Message.ID.None)
        {
            anyMessage = true;
            MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(CommenceStair2, ContinueFSM.WaitClients.Self), MessageCoordinator.MessageType.EngageMessage, MessageCoordinator.EngageMessageType.MessageID, messageID);
        }

        if (!anyMessage)
        {
            CommenceStair2();
        }
    }

    /// <summary>
    /// Tells the session state machine the stair step started and asks the triggering player's
    /// owner to show the dungeon menu.
    /// </summary>
    public void CommenceStair2()
    {
        m_EncounterSessionMCFSM.SendEvent("CommenceStair");
        m_ThisPlayer.GetCow().RPCOwner("ShowDungeonMenu");
    }

    private void CommenceClear()
    {
        m_EncounterSessionMCFSM.SendEvent("CommenceClear");
    }

    /// <summary>
    /// Sets the Ready vote type everywhere, then enables the vote state machine, which starts its
    /// own sequence.
    /// </summary>
    private void CommenceReadyVote()
    {
        m_VoteType = VoteType.Ready;
        RPCAllSelf("SetVoteType", (int)m_VoteType);
        m_VoteFSM.enabled = true;
    }

    /// <summary>
    /// Picks the vote state machine branch by encounter type. Chest_Door is the default for doors
    /// and plain chests. For a dungeon merchant, shop items are generated from the POI name at
    /// m_EncounterObjects[1], or from an empty name when there is none.
    /// </summary>
    private void CommenceVoteEncounter()
    {
        m_EncounterSessionMCFSM.SendEvent("CommenceVoteEncounter");

        this.m_FightOrder = new List<FightOrderEntry>(3);

        bool triggeredDboff = false;

        string voteSTR = "Chest_Door";
        if (m_EncounterType == MiniHexDungeon.EncounterType.UnlockedChestMimic || m_EncounterType == MiniHexDungeon.EncounterType.LockedChestMimic)
        {
            voteSTR = "Mimic";
        }
        else if (m_EncounterType == MiniHexDungeon.EncounterType.Trap1 || m_EncounterType == MiniHexDungeon.EncounterType.Trap2 || m_EncounterType == MiniHexDungeon.EncounterType.Trap3)
        {
            voteSTR = "Trap";
        }
        else if (m_EncounterType == MiniHexDungeon.EncounterType.DungeonMiniEncounter)
        {
            voteSTR = "MiniEncounter";

            // Change dungeon prop states.
            var dungeonMiniEcnounterID = FTKHub.Instance.GetDioramaDungeon().m_DungeonEncounter.m_EncounterObject.m_DungeonMiniEncounterID;
            // Only the merchant changes props before the vote, and every other mini encounter goes
            // on unchanged.
            switch (dungeonMiniEcnounterID)
            {
                case GridEditor.FTK_dungeonMiniEncounter.ID.DungeonMerchant:
                    MiniHexDungeon dungeon = ((MiniHexDungeon)m_POI);
                    string poiName = String.Empty;
                    if (m_EncounterObjects.Length > 1)
                    {
                        poiName = m_EncounterObjects[1];
                    }
                    dungeon.GenerateShopItems(poiName);
                    break;

                default:
                    break;
            }

            var dme = GridEditor.FTK_dungeonMiniEncounterDB.Get(dungeonMiniEcnounterID);
            triggeredDboff = dme.HasStartEngageEvents();
        }

        m_EncounterSessionMCFSM.SendEvent(voteSTR);

        // Start engage events come before the context message id, and when neither applies
        // CommenceVoteEncounter2 runs at once.
        if (triggeredDboff)
        {
            MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(CommenceVoteEncounter2, ContinueFSM.WaitClients.Self), MessageCoordinator.MessageType.EngageMessage, MessageCoordinator.EngageMessageType.DungeonMiniEncounterStart, FTKHub.Instance.GetDioramaDungeon().m_DungeonEncounter.m_EncounterObject.m_DungeonMiniEncounterID);
        }
        else
        {
            if (m_EncounterType == MiniHexDungeon.EncounterType.DungeonMiniEncounter)
            {
                GridEditor.FTK_Message.ID messageID = (GridEditor.FTK_Message.ID)m_EncounterContext;
                if (messageID != GridEditor.FTK_Message.ID.None)
                {
                    triggeredDboff = true;
                    MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(CommenceVoteEncounter2, ContinueFSM.WaitClients.Self), MessageCoordinator.MessageType.EngageMessage, MessageCoordinator.EngageMessageType.MessageID, messageID);
                }
            }

            if(!triggeredDboff)
            {
                CommenceVoteEncounter2();
            }
        }
    }

    /// <summary>
    /// Fills the fight order with each living player, all with entry id 0, picks the vote type from
    /// the encounter type, publishes it and enables voting. Encounter types not listed keep the
    /// previous m_VoteType.
    /// </summary>
    private void CommenceVoteEncounter2()
    {
        foreach (var pid in m_AllCombtatantsAlive)
        {
            m_FightOrder.Add(new FightOrderEntry(pid, 0));
        }

        switch (m_EncounterType)
        {
            case MiniHexDungeon.EncounterType.DeadAdventurer:
            case MiniHexDungeon.EncounterType.UnlockedChest:
            case MiniHexDungeon.EncounterType.UnlockedChestMimic:
            case MiniHexDungeon.EncounterType.RoyalChest:
                m_VoteType = VoteType.Unlocked;
                break;
            case MiniHexDungeon.EncounterType.LockedChest:
            case MiniHexDungeon.EncounterType.LockedChestMimic:
                m_VoteType = VoteType.Locked;
                break;
            case MiniHexDungeon.EncounterType.Door:
                m_VoteType = VoteType.LockedDoor;
                break;
            case MiniHexDungeon.EncounterType.Trap1:
            case MiniHexDungeon.EncounterType.Trap2:
            case MiniHexDungeon.EncounterType.Trap3:
                m_VoteType = VoteType.Trap;
                break;
            case MiniHexDungeon.EncounterType.DungeonMiniEncounter:
                {
                    // Dungeon mini encounters take their vote type from their database entry.
                    var entry = FTKHub.Instance.GetDioramaDungeon().m_DungeonEncounter.m_EncounterObject.GetDBEntry();
                    m_VoteType = entry.m_VoteType;
                }
                break;
        }

        RPCAllSelf("SetVoteType", (int)m_VoteType);

        m_VoteFSM.enabled = true;
    }

    /// <summary>
    /// Server RPC must be called only when all players have ackowledged to avoid time drift
    /// </summary>
    /// <param name="_fightOrder"></param>
    [PunRPC]
    public void CommenceBattleRPC(FTKPlayerID[] _fightOrder)
    {
        // Picks who is forced to act first. Ambush gives the first player. Defend against a kraken
        // head picks tentacle slot 1 or 2 at even odds (Random.value above 0.5 gives 1), so the
        // head never opens. Any other Defend gives enemy (0,-1), and other initiatives force
        // nobody. Defend requires an enemy with id (0,-1).
        GameLogic.DebugLog(FTKLog.LogGroup.Combat, "CommenceBattleRPC");

        m_CombatTurnCount = 0;
        FTKPlayerID firstAttacker = FTKPlayerID.Null;
        if (m_CombatInitiative == GameFlow.CombatType.Ambush)
        {
            firstAttacker = new FTKPlayerID(m_AllCombtatants[0]);
        }
        else if (m_CombatInitiative == GameFlow.CombatType.Defend || m_CombatInitiative == GameFlow.CombatType.FightDefend)
        {
            if (m_EnemyStatuses[new FTKPlayerID(0, -1)].m_EnemyType == GridEditor.FTK_enemyCombat.ID.krakenHead.ToString())
            {
                FTKPlayerID pid1 = new FTKPlayerID(UnityEngine.Random.value > .5f ? 1 : 2, -1);
                firstAttacker = new FTKPlayerID(pid1);
            }
            else
            {
                firstAttacker = new FTKPlayerID(0, -1);
            }
        }

        // Time to attack for each combatant, taken from combat quickness. ComputeFightOrder shifts
        // these values, and the shifted table is then copied into a Photon Hashtable for the
        // clients.
        Dictionary<FTKPlayerID, float> stt = new Dictionary<FTKPlayerID, float>();

        foreach (var pid in _fightOrder)
        {
            stt[pid] = FTKUtil.GetQuicknessToTime(EncounterSession.Instance.GetDummyByFID(pid).GetCombatQuickness(true));
        }

        m_FightOrder = ComputeFightOrder(_fightOrder, firstAttacker, stt);

        ExitGames.Client.Photon.Hashtable ht = new ExitGames.Client.Photon.Hashtable();

        foreach (var kv in stt)
        {
            ht[kv.Key] = kv.Value;
        }

        FightOrderEntry[] fo = FTKUtil.ListToArray(m_FightOrder);

        // Only the master starts the timeline on the clients, and the first round starts once all
        // of them have continued.
        if (IsMasterClient) EncounterSession.Instance.RPC_Clients("InitAttackTimeline", m_AllClientAtEncounterStart, fo, ht, new ContinueFSM(StartNextCombatRound, ContinueFSM.WaitClients.All));
    }

    /// <summary>
    /// Same message-then-continue pattern as CommenceStair, ending the room through
    /// CommenceEmptyRoom2.
    /// </summary>
    public void CommenceEmptyRoom()
    {
        GridEditor.FTK_Message.ID messageID = (GridEditor.FTK_Message.ID)m_EncounterContext;
        bool anyMessage = false;
        if (messageID != GridEditor.FTK_Message.ID.None)
        {
            anyMessage = true;
            MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(CommenceEmptyRoom2, ContinueFSM.WaitClients.Self), MessageCoordinator.MessageType.EngageMessage, MessageCoordinator.EngageMessageType.MessageID, messageID);
        }

        if (!anyMessage)
        {
            CommenceEmptyRoom2();
        }
    }

    public void CommenceEmptyRoom2()
    {
        // Ends the empty room as a victory that did not come from a dialog.
        EncounterFinished(true, false);
    }

    /// <summary>
    /// Shows the explore-dungeon menu on this client only.
    /// </summary>
    public void CommenceExitRoom()
    {
        m_EncounterSessionMCFSM.SendEvent("CommenceExitRoom");
        FTKUI.Instance.EnableExploreDungeonMenu();
    }

    /// <summary>
    /// Enemy types that were killed, not fled, and that drop loot. With three enemies where one
    /// fled and one is alive, the result holds one type. It is empty for non-enemy encounters,
    /// whose status map stays empty.
    /// </summary>
    private string[] GetEnemiesDrops()
    {
        List<string> eDrop = new List<string>();
        foreach (var es in m_EnemyStatuses.Values)
        {
            if (!es.m_Alive && !es.m_Fled && es.m_DoDrops)
            {
                eDrop.Add(es.m_EnemyType);
            }
        }

        return FTKUtil.ListToArray(eDrop);
    }

    /// <summary>
    /// Loot without a fight. The objects give the loot table and the triggering player wins.
    /// </summary>
    public void CommenceSinglePlayerLoot()
    {
        m_EncounterSessionMCFSM.SendEvent("CommenceSinglePlayerLoot");
        Instance.CombatPlayerVictory(m_EncounterObjects, GetEnemiesDrops(), m_ThisPlayer);
    }

    /// <summary>
    /// The field is marked ExplicitSync, so it is pushed to other clients by name each time it
    /// changes.
    /// </summary>
    public void SetKeepDiorama(bool _keep)
    {
        m_DoKeepDiorama = _keep;
        SyncMember("m_DoKeepDiorama");
    }

    // Calls the CharacterDummy.EngagBattle several times
    public void StartNextCombatRound()
    {
        // A sunk boat ends the cycle before any turn. Otherwise m_UpdateTimeFlag makes the first
        // UpdateTime pass sync the timeline.
        GameLogic.DebugLog(FTKLog.LogGroup.Combat, "StartNextCombatRound");
        if (EncounterSession.Instance.m_Boat)
        {
            MiniHexBoat boat = EncounterSession.Instance.m_Boat;
            if (boat.m_Health <= 0)
            {
                CombatCycleEnd();
                return;
            }
        }

        m_FirstCombatantDie = false;
        m_UpdateTimeFlag = true;

        UpdateTime(0);
    }

    /// <summary>
    /// One pass of a loop that syncs the timeline before a turn. Each sync round trip calls back
    /// with _debugCount + 1, and past 50 passes it logs an error and pauses the editor. The flags
    /// are cleared by one pass, but while m_CombatTimeElapsed stays above zero every pass syncs
    /// again.
    /// </summary>
    private void UpdateTime(int _debugCount)
    {
        if (_debugCount > 50)
        {
            Debug.LogError("Combat Error Detected, get Morgan!");
            Debug.Break();
        }

        // These end checks repeat on every pass, because combatants can be removed between round
        // trips.
        if (m_AllCombtatantsAlive.Count == 0)
        {
            CombatCycleEnd();
            return;
        }

        bool everyEnemyDead = true;
        foreach (var es in m_EnemyStatuses.Values)
        {
            if (es.m_Alive)
            {
                everyEnemyDead = false;
                break;
            }
        }

        if (everyEnemyDead)
        {
            CombatCycleEnd();
            return;
        }

        if (m_UpdateTimeFlag || m_FirstCombatantDie || m_CombatTimeElapsed > 0)
        {
            m_FirstCombatantDie = false;
            m_UpdateTimeFlag = false;

            // The entries are copied, so later changes to m_FightOrder do not alter what is sent.
            FightOrderEntry[] fightOrder = FTKUtil.DupFightOrderListToArray(m_FightOrder);
            StartCoroutine(CallUpdateTime(fightOrder, _debugCount));
        }
        else
        {
            StartNextCombatRound2();
        }
    }

    /// <summary>
    /// Waits one frame, then asks all encounter clients to update the timeline and calls UpdateTime
    /// again once every client has continued.
    /// </summary>
    private IEnumerator CallUpdateTime(FightOrderEntry[] fightOrder, int _debugCount)
    {
        yield return null;
        EncounterSession.Instance.RPC_Clients("UpdateTime", m_AllClientAtEncounterStart, m_CombatTimeElapsed, fightOrder, m_ActiveTimePortraitID, new ContinueFSM(() => { UpdateTime(_debugCount + 1); }, ContinueFSM.WaitClients.All));
    }

    /// <summary>
    /// Lets the head of m_FightOrder act. All clients use the same seed from EncounterSession's
    /// random source, and the cheer roll can be forced on by VisualParams.
    /// </summary>
    public void StartNextCombatRound2()
    {
        GameLogic.DebugLog(FTKLog.LogGroup.Combat, "StartNextCombatRound2");
        if (m_AllCombtatantsAlive.Count == 0)
        {
            CombatCycleEnd();
            return;
        }

        bool everyEnemyDead = true;
        foreach (var es in m_EnemyStatuses.Values)
        {
            if (es.m_Alive)
            {
                everyEnemyDead = false;
                break;
            }
        }

        if (everyEnemyDead)
        {
            CombatCycleEnd();
            return;
        }

        FTKPlayerID attackerID = m_FightOrder[0].m_Pid;
        bool cheer = (UnityEngine.Random.value < VisualParams.Instance.m_ChanceCheerWhenDie || VisualParams.Instance.m_AlwaysCheerWhenDie);

        int seed = EncounterSession.Instance.m_Random.LastRandom();

        // Player turns send no victim, and the player becomes m_PlayerAttacker for a later
        // victory.
        if (attackerID.IsPlayer())
        {
            m_PlayerAttacker = attackerID;

            CharacterDummy cd = FTKHub.Instance.GetCharacterOverworldByFID(attackerID).m_CurrentDummy;
            if (IsMasterClient) cd.RPCAllSelf("EngageBattle", seed, (m_CombatTurnCount == 0), null, cheer);
        }
        else
        {
            // The enemy's victim is chosen in priority order: a random taunting or target-override
            // player, then the proficiency tendency target if its weight roll succeeds, then the
            // last attacker if the enemy retaliates and that player is still in combat, then a
            // random player. For the random case with 3 players and a value of 0.5, (int)(0.5 × 3)
            // = 1.
            EnemyDummy cd = (EnemyDummy)EncounterSession.Instance.GetDummyByFID(attackerID);
            List<FTKPlayerID> tauntTargets = new List<FTKPlayerID>();

            CharacterStats.EnemyTendency enemyTendency = CharacterStats.EnemyTendency.None;
            EnemyAttackDecision ead = cd.SetAttackDecision();
            if (ead.m_Prof != FTK_proficiencyTable.ID.None)
            {
                if (UnityEngine.Random.value < FTK_proficiencyTableDB.Get(ead.m_Prof).m_TendencyWeight)
                {
                    enemyTendency = FTK_proficiencyTableDB.Get(ead.m_Prof).m_Tendency;
                }
            }

            foreach (var pid in m_AllCombtatantsAlive)
            {
                if (EncounterSession.Instance.GetDummyByFID(pid).Taunting ||
                    EncounterSession.Instance.GetDummyByFID(pid).m_CharacterOverworld.m_CharacterStats.m_EnemyTargetOverride)
                {
                    tauntTargets.Add(pid);
                }
            }

            if (tauntTargets.Count > 0)
            {
                FTKPlayerID victimPID = tauntTargets[UnityEngine.Random.Range(0, tauntTargets.Count)];
                m_VictimIndex = m_AllCombtatantsAlive.IndexOf(victimPID);
            }
            else if (enemyTendency != CharacterStats.EnemyTendency.None)
            {
                CharacterOverworld potentialTarget = EncounterSession.Instance.GetPlayerTargetByTendency(enemyTendency);
                m_VictimIndex = m_AllCombtatantsAlive.IndexOf(potentialTarget.m_FTKPlayerID);

                if (Application.isEditor && FTKVersion.Instance.m_BuildType == FTKVersion.BuildType.Development)
                {
                    Debug.Log("Enemy Tendency: " + enemyTendency + ", Target: " + potentialTarget.m_CharacterStats.m_CharacterName);
                }
            }
            else if (cd.m_EnemyCombat.m_Retaliates && cd.m_LastAttackedBy != null && !cd.m_LastAttackedBy.m_CharacterOverworld.m_WaitForRespawn && cd.m_LastAttackedBy.m_CharacterOverworld.m_CharacterStats.m_IsInCombat)
            {
                m_VictimIndex = m_AllCombtatantsAlive.IndexOf(cd.m_LastAttackedBy.FID);
            }
            else
            {
                m_VictimIndex = (int)(UnityEngine.Random.value * m_AllCombtatantsAlive.Count);
            }

            // On the opening turn of a defend battle the triggering player is the victim,
            // overriding every choice above.
            if (m_CombatInitiative == GameFlow.CombatType.Defend || m_CombatInitiative == GameFlow.CombatType.FightDefend)
            {
                if (m_CombatTurnCount == 0)
                {
                    for (int i = 0; i < m_AllCombtatantsAlive.Count; i++)
                    {
                        if (m_AllCombtatantsAlive[i] == m_ThisPlayer)
                        {
                            m_VictimIndex = i;
                        }
                    }
                }
            }

            FTKPlayerID victimID = m_AllCombtatantsAlive[m_VictimIndex];

            if (IsMasterClient) cd.RPCAllSelf("EngageBattle", seed, (m_CombatTurnCount == 0), victimID, cheer);
        }

        // Only turns counted here reset the opening-turn checks, since nothing else in this class
        // changes the counter during a battle.
        m_CombatTurnCount++;
    }

    [PunRPC]
    public void CombatCycleEnd()
    {
        // Decides how the cycle ends, in this order: sunk boat means defeat, a killed kraken part
        // means victory, all enemies dead means victory if any player lives, then another cycle
        // while players live, and defeat otherwise.
        m_EncounterSessionMCFSM.SendEvent("combatCycleEnd");

        bool anyPlayerAlive = true;
        if (m_AllCombtatantsAlive.Count == 0)
        {
            anyPlayerAlive = false;
        }

        bool everyEnemyDead = true;
        foreach (var es in m_EnemyStatuses.Values)
        {
            if (es.m_Alive)
            {
                everyEnemyDead = false;
                break;
            }
        }

        // Defeat sequence. It waits for the return acknowledgement, keeps the diorama only in
        // EndlessDungeon mode, and runs the death delay.
        System.Action cfsm = () =>
        {
            m_EncounterSessionMCFSM.SendEvent("noMorePlayers");

            m_WaitForClientAck.Wait("ReturnToOverworld", "Wait for Return To Overworld");

            if (IsMasterClient)
            {
                if (GameDefinition.Instance.m_ModeType == GameDefinition.ModeType.EndlessDungeon)
                {
                    SetKeepDiorama(true);
                }
                else
                {
                    SetKeepDiorama(false);
                }

                EncounterSession.Instance.RPC_Clients("StartEndCombatSequence", m_AllClientAtEncounterStart, "Wait for Return To Overworld", true, m_RetWorldTimeDie);
            }
        };

        if (EncounterSession.Instance.m_Boat && EncounterSession.Instance.m_Boat.m_Health <= 0)
        {
            m_EncounterSessionMCFSM.SendEvent("boatSunk");
            m_WaitForClientAck.Wait("ReturnToOverworld", "Wait for Return To Overworld");

            if (IsMasterClient)
            {
                SetKeepDiorama(false);
                EncounterSession.Instance.RPC_Clients("StartEndCombatSequence", m_AllClientAtEncounterStart, "Wait for Return To Overworld", true, m_RetWorldTimeDie);
            }
        }
        else if (m_KrakenHead != null || m_KrakenTentacles.Count > 0)
        {
            // Killing any kraken part ends the fight: every enemy still alive plays its death
            // animation and hex 0's POI is detached.
            foreach (KeyValuePair<FTKPlayerID, EnemyStatus> kv in m_EnemyStatuses)
            {
                if (kv.Value.m_Alive)
                {
                    var dummy = EncounterSession.Instance.GetDummyByFID(kv.Key);
                    dummy.PlayAnim(CharacterEventListener.CombatAnimTrigger.Death);
                }
            }

            HexLand hl = FTKHub.Instance.GetHexLand(m_HexLandIDs[0]);
            if (hl.m_POI)
            {
                hl.m_POI.RPCAllSelf("DetachPOI", true);
            }

            m_EncounterSessionMCFSM.SendEvent("noMoreEnemies");

            FTKPlayerID playerID = m_PlayerAttacker;
            EncounterSession.Instance.RPCAllSelf("CombatDummyVictory", FTKUtil.ListToArray(m_AllCombtatantsAlive));

            CombatPlayerVictory(m_EncounterObjects, GetEnemiesDrops(), playerID);
        }
        else if (everyEnemyDead)
        {
            if (anyPlayerAlive)
            {
                m_EncounterSessionMCFSM.SendEvent("noMoreEnemies");
                FTKPlayerID playerID = m_PlayerAttacker;
                EncounterSession.Instance.RPCAllSelf("CombatDummyVictory", FTKUtil.ListToArray(m_AllCombtatantsAlive));

                CombatPlayerVictory(m_EncounterObjects, GetEnemiesDrops(), playerID);
            }
            else
            {
                cfsm.Invoke();
            }
        }
        else if (anyPlayerAlive)
        {
            m_EncounterSessionMCFSM.SendEvent("nextCycle");
            // Another cycle rebuilds the timeline on all clients, and the next round starts from
            // there.
            UpdateFightOrder();
        }
        else
        {
            cfsm.Invoke();
        }
    }

    [PunRPC]
    public void CombatPlayerFlee(FTKPlayerID _fid)
    {
        m_EncounterSessionMCFSM.SendEvent("combatFlee");
        CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(_fid);
        m_SomeoneFledThisTurn = true;
        if (!cow.IsInDungeon())
        {
            m_FleePlayerList.Add(cow);
        }
        RemoveCombatant(_fid);
    }

    /// <summary>
    /// The fled flag is set before removal, which also marks the enemy not alive. A fled enemy
    /// therefore gives no drops and stops the enemy set reward.
    /// </summary>
    public void CombatEnemyFlee(FTKPlayerID _enemyID)
    {
        m_EncounterSessionMCFSM.SendEvent("enemyFlee");
        m_EnemyStatuses[_enemyID].m_Fled = true;
        m_SomeoneFledThisTurn = true;

        RemoveCombatant(_enemyID);
    }

    [PunRPC]
    public void CombatPlayerDie(FTKPlayerID _victim, FTKPlayerID _attacker)
    {
        m_EncounterSessionMCFSM.SendEvent("combatDie");
        RemoveCombatant(_victim);
    }

    [PunRPC]
    public void CombatEnemyDie(FTKPlayerID _victim, FTKPlayerID _attacker)
    {
        m_EncounterSessionMCFSM.SendEvent("enemyDie");
        RemoveCombatant(_victim);
    }

    /// <summary>
    /// Takes a combatant off the timeline. A player also leaves combat on every encounter client,
    /// is dropped from the alive list found by a linear scan, and raises m_PlayerJustDie. An enemy
    /// is marked dead, tracked if it is a kraken part, lowers its quest count (2 becomes 1, then 0)
    /// and adds a kill in the current player's realm.
    /// </summary>
    public void RemoveCombatant(FTKPlayerID _fid)
    {
        FTKUtil.RemoveFromFightList(m_FightOrder, _fid);

        if (_fid.IsPlayer())
        {
            int pindex = 0;
            FTKHub.Instance.GetCharacterOverworldByFID(_fid).RPC_Clients("SetInCombat", m_AllClientAtEncounterStart, false);

            foreach (var pid in m_AllCombtatantsAlive)
            {
                if (pid == _fid)
                {
                    break;
                }
                pindex++;
            }

            m_AllCombtatantsAlive.RemoveAt(pindex);

            EncounterSession.Instance.m_PlayerJustDie = true;
            EncounterSession.Instance.SyncMember("m_PlayerJustDie");
        }
        else
        {
            if (m_EnemyStatuses[_fid].m_EnemyType == GridEditor.FTK_enemyCombat.ID.krakenTentacle.ToString() ||
                m_EnemyStatuses[_fid].m_EnemyType == GridEditor.FTK_enemyCombat.ID.krakenTentacleMirror.ToString())
            {
                m_KrakenTentacles.Add(m_EnemyStatuses[_fid]);
            }

            if (m_EnemyStatuses[_fid].m_EnemyType == GridEditor.FTK_enemyCombat.ID.krakenHead.ToString())
            {
                m_KrakenHead = m_EnemyStatuses[_fid];
            }

            m_EnemyStatuses[_fid].m_Alive = false;

            int qid = m_EnemyStatuses[_fid].m_QuestID;
            if (m_QuestEnemyCounts.ContainsKey(qid))
            {
                m_QuestEnemyCounts[qid] = m_QuestEnemyCounts[qid] - 1;
            }

            GameLogic.Instance.m_EnemyManager.AddToKillCount(GameLogic.Instance.GetCurrentCOW().m_HexLand.m_HexInfo.m_Realm);

            UpdateEnemyStatus();
        }

        m_EncounterSessionMCFSM.SendEvent("done");
    }

    /// <summary>
    /// Master-only. It updates the map after an enemy leaves: dungeons receive the names of the
    /// enemies still alive (null when none), camps detach once all are gone, siege quests and mini
    /// encounters finish when none is alive, and otherwise each dead enemy's own MiniHexEnemy hex
    /// is detached.
    /// </summary>
    public void UpdateEnemyStatus()
    {
        if (m_HexLandIDs == null || m_HexLandIDs.Length == 0)
        {
            return;
        }

        HexLand hl = FTKHub.Instance.GetHexLand(m_HexLandIDs[0]);
        if (!IsMasterClient)
        {
            return;
        }

        if (hl.GetPOI() && hl.GetPOI() is MiniHexDungeon)
        {
            MiniHexDungeon dungeon = (MiniHexDungeon)hl.GetPOI();

            int enemyCount = 0;
            foreach (var es in m_EnemyStatuses.Values)
            {
                if (es.m_Alive)
                {
                    enemyCount++;
                }
            }

            string[] enemyStatuses = null;
            if (enemyCount > 0)
            {
                enemyStatuses = new string[enemyCount];
                int index = 0;
                foreach (var es in m_EnemyStatuses.Values)
                {
                    if (es.m_Alive)
                    {
                        enemyStatuses[index++] = es.m_EnemyType;
                    }
                }
            }

            dungeon.RPCAllSelf("UpdateEnemy", enemyStatuses);
        }
        else if (m_EncounterType == MiniHexDungeon.EncounterType.Enemy)
        {
            if (m_IsEnemyCamp)
            {
                // foundAlive starts true and stays true only when every status is not alive, so
                // the camp is detached only after its last enemy.
                bool foundAlive = true;
                foreach (var es in m_EnemyStatuses.Values)
                {
                    foundAlive = foundAlive && !es.m_Alive;
                }

                if (foundAlive)
                {
                    hl.m_POI.RPCAllSelf("DetachPOI", true);
                    GameLogic.Instance.m_EnemyManager.AddToEnemyTargetCoolDown(hl);
                }
            }
            else
            {
                Quest siegeQuest = null;
                bool foundAlive = false;

                foreach (EnemyStatus es in m_EnemyStatuses.Values)
                {
                    if (es.m_QuestID != 0)
                    {
                        var q = GameLogic.Instance.m_QuestTable[es.m_QuestID];
                        if (q.IsSiegeQuest())
                        {
                            siegeQuest = q;
                        }
                    }

                    // Siege quest and mini encounter checks need every enemy gone, while the
                    // per-hex branch below removes each dead enemy's hex.
                    foundAlive |= es.m_Alive;
                }

                if (siegeQuest != null)
                {
                    if (!foundAlive)
                    {
                        siegeQuest.m_IsForceComplete = true;
                    }
                }
                else if (m_HexLandIDs[0].GetHexLand().m_POI && m_HexLandIDs[0].GetHexLand().m_POI is MiniEncounter)
                {
                    if (!foundAlive)
                    {
                        MiniEncounter miniEnc = (MiniEncounter)m_HexLandIDs[0].GetHexLand().m_POI;
                        miniEnc.UseMiniEncounter(FTKPlayerID.Null, true, true, true);
                    }
                }
                else
                {
                    foreach (var es in m_EnemyStatuses.Values)
                    {
                        if (!es.m_Alive)
                        {
                            if (es.m_HexLandID != null)
                            {
                                HexLand hl2 = es.m_HexLandID.GetHexLand();

                                if (hl2.m_POI)
                                {
                                    bool removePOI = false;
                                    if (hl2.m_POI is MiniHexEnemy)
                                    {
                                        removePOI = true;
                                    }

                                    if (removePOI)
                                    {
                                        hl2.m_POI.RPCAllSelf("DetachPOI", true);
                                        GameLogic.Instance.m_EnemyManager.AddToEnemyTargetCoolDown(hl2);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds and opens the loot. It stops every dummy on the master, replaces a winner who is
    /// waiting to respawn, collects drop tables and levels, adds bounty or enemy set rewards and
    /// stolen goods, fills the loot list, then switches to the Loot vote.
    /// </summary>
    public void CombatPlayerVictory(string[] _nonEnemyDrop, string[] _enemyDrop, FTKPlayerID _winningPlayerID)
    {
        foreach (var pid in m_AllCombtatants)
        {
            CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(pid);
            CharacterDummy cd = cow.m_CurrentDummy;
            if (IsMasterClient)
                cd.RPCAllSelf("StopDummyFSM", null);
        }

        if (IsMasterClient)
            foreach (var ed in EncounterSession.Instance.m_EnemyDummies.Values)
            {
                ed.RPCAllSelf("StopDummyFSM", null);
            }

        CharacterOverworld cowWinningPlayerID = FTKHub.Instance.GetCharacterOverworldByFID(_winningPlayerID);

        m_WinningPlayerID = _winningPlayerID;

        GridEditor.FTK_enemySet.ID enemySetID = (GridEditor.FTK_enemySet.ID)m_EncounterContext;

        bool isFinalLevel = false;
        MiniHexDungeon.EncounterType actualEncounterType = cowWinningPlayerID.GetActualDungeonEncounter(m_EncounterType);
        
        // A dead winner is replaced by the first living player among the player dummies. If none
        // lives, the dead winner stays and a log entry notes it.
        if (cowWinningPlayerID.m_WaitForRespawn)
        {
            foreach (var pid in EncounterSession.Instance.m_PlayerDummies.Keys)
            {
                _winningPlayerID = pid;
                cowWinningPlayerID = FTKHub.Instance.GetCharacterOverworldByFID(_winningPlayerID);
                if (!cowWinningPlayerID.m_WaitForRespawn)
                {
                    m_WinningPlayerID = _winningPlayerID;
                    break;
                }
            }

            if (cowWinningPlayerID.m_WaitForRespawn)
            {
                Debug.Log("CombatPlayerVictory: all characters are dead?");
            }
        }

        PlayMakerArrayListProxy alp = FTKUtil.GetPlaymakerListByName(Instance.gameObject, "lootDropItems");
        // In a dungeon the level is the lower of the stage level and the dungeon's loot level, so
        // stage 5 in a level 3 dungeon gives 3.
        int lootLevel = GameDefinition.Instance.GetGameStage().GetItemLevel();

        if (cowWinningPlayerID.IsInDungeon())
        {
            MiniHexDungeon d = (MiniHexDungeon)cowWinningPlayerID.m_HexLand.GetPOI();
            if (d)
            {
                lootLevel = Mathf.Min(lootLevel, d.GetDungeonLootLevel());
            }
            else
            {
                Debug.Log("ERROR, NOT IN DUNGEON");
            }

            isFinalLevel = (GameDefinition.Instance.m_EndDungeon == d.m_ID);
        }

        // Non-enemy drops come first, then the enemy drops. A fight with two killed enemies has no
        // objects and fills indices 0 and 1 from the enemy database.
        GridEditor.FTK_enemyCombat.ItemDrops[] itemDrops = new GridEditor.FTK_enemyCombat.ItemDrops[_nonEnemyDrop.Length + _enemyDrop.Length];
        int[] lootLevels = new int[itemDrops.Length];
        int stolenGold = 0;

        List<GridEditor.FTK_itembase.ID> bonusItems = new List<GridEditor.FTK_itembase.ID>();

        if (actualEncounterType == MiniHexDungeon.EncounterType.Enemy)
        {
            foreach (var ed in EncounterSession.Instance.m_EnemyDummies.Values)
            {
                if (!m_EnemyStatuses[ed.FID].m_Alive)
                {
                    if (!m_EnemyStatuses[ed.FID].m_Fled && m_EnemyStatuses[ed.FID].m_DoDrops)
                    {
                        bonusItems.AddRange(ed.m_StolenItems);
                        stolenGold += ed.m_StolenGold;
                    }

                    // A killed kraken head replaces the enemy set, so the kraken set's drops
                    // apply.
                    if (ed.m_EnemyType == GridEditor.FTK_enemyCombat.ID.krakenHead.ToString())
                    {
                        enemySetID = GridEditor.FTK_enemySet.ID.kraken;
                    }
                }
            }
        }
        else if (actualEncounterType == MiniHexDungeon.EncounterType.DeadAdventurer)
        {
            itemDrops[0] = GridEditor.FTK_deadAdventurerDB.GetDB().GetEntryByStringID(_nonEnemyDrop[0]).m_ItemDrops;
            lootLevels[0] = lootLevel;
        }
        else if (actualEncounterType == MiniHexDungeon.EncounterType.MiniEncounter)
        {
            GridEditor.FTK_miniEncounter.ID miniEncounter = GridEditor.FTK_miniEncounter.GetEnum(_nonEnemyDrop[0]);
            if (miniEncounter != GridEditor.FTK_miniEncounter.ID.TreasureChest &&
                miniEncounter != GridEditor.FTK_miniEncounter.ID.TreasureChestWater &&
                miniEncounter != GridEditor.FTK_miniEncounter.ID.TreasureChestClam)
            {
                itemDrops[0] = GridEditor.FTK_miniEncounterDB.GetDB().GetEntry(miniEncounter).m_ItemDrops;
                lootLevels[0] = lootLevel;
            }
            else
            {
                itemDrops[0] = GameLogic.Instance.GetBasicTreasureChest().m_ItemDrops;
                lootLevels[0] = lootLevel;
            }
        }
        else if (actualEncounterType == MiniHexDungeon.EncounterType.DungeonMiniEncounter)
        {
            itemDrops[0] = GridEditor.FTK_deadAdventurerDB.GetDB().GetEntryByStringID(_nonEnemyDrop[0]).m_ItemDrops;
            lootLevels[0] = lootLevel;
        }
        else if (actualEncounterType == MiniHexDungeon.EncounterType.UnlockedChest ||
            actualEncounterType == MiniHexDungeon.EncounterType.LockedChest ||
            actualEncounterType == MiniHexDungeon.EncounterType.RoyalChest)
        {
            GridEditor.FTK_treasureChests tc = GridEditor.FTK_treasureChestsDB.GetDB().GetEntryByStringID(_nonEnemyDrop[0]);
            if (tc != null)
            {
                itemDrops[0] = tc.m_ItemDrops;
            }
            else
            {
                // An unknown chest id falls back to treasureA.
                itemDrops[0] = GridEditor.FTK_treasureChestsDB.GetDB().GetEntryByStringID(GridEditor.FTK_treasureChests.ID.treasureA.ToString()).m_ItemDrops;
            }

            lootLevels[0] = lootLevel;
        }

        for (int i = 0; i < _enemyDrop.Length; i++)
        {
            GridEditor.FTK_enemyCombat fec = GridEditor.FTK_enemyCombatDB.GetDB().GetEntryByStringID(_enemyDrop[i]);
            itemDrops[_nonEnemyDrop.Length + i] = fec.m_ItemDrops;
            lootLevels[_nonEnemyDrop.Length + i] = fec.GetEnemyLootLevel(lootLevel);
        }

        // A Bounty quest whose enemies are all dead pays its rewards into the extra-loot fields
        // and skips the enemy set drop below.
        bool killConditionSuccess = false;
        foreach (var kv in m_QuestEnemyCounts)
        {
            Quest q = GameLogic.Instance.m_QuestTable[kv.Key];

            if (kv.Value == 0 && q.m_Type == Quest.Type.Bounty)
            {
                q.GetRewards(ref m_ExtraLootGold, ref m_ExtraLootXP, ref m_ExtraChaos, ref m_ExtraLore, ref m_ExtraLootItems, ref m_ExtraLife);
                q.m_IsLootGiven = true;
                killConditionSuccess = true;
            }
        }

        if (!killConditionSuccess)
        {
            bool foundFled = false;

            foreach (var kv in m_EnemyStatuses)
            {
                if (kv.Value.m_Fled)
                {
                    foundFled = true;
                    break;
                }
            }

            // Enemy fights with an enemy set get one more drop table at the base level, unless an
            // enemy fled. Two enemy drops plus the set make three tables and three levels.
            if (actualEncounterType == MiniHexDungeon.EncounterType.Enemy && enemySetID != GridEditor.FTK_enemySet.ID.None)
            {
                List<GridEditor.FTK_enemyCombat.ItemDrops> dropList = new List<GridEditor.FTK_enemyCombat.ItemDrops>();
                foreach (GridEditor.FTK_enemyCombat.ItemDrops i in itemDrops)
                {
                    dropList.Add(i);
                }

                if (!foundFled)
                {
                    dropList.Add(GridEditor.FTK_enemySetDB.Get(enemySetID).m_ItemDrops);
                }

                itemDrops = FTKUtil.ListToArray(dropList);

                List<int> lootLevelList = new List<int>();
                foreach (int i in lootLevels)
                {
                    lootLevelList.Add(i);
                }

                lootLevelList.Add(lootLevel);
                lootLevels = FTKUtil.ListToArray(lootLevelList);
            }
        }

        if (itemDrops == null)
        {
            Debug.LogError("CombatPlayerVictory Error");
        }

        int gold = 0;
        int xp = 0;

        // Gold and items stolen by killed enemies are given back through the extra loot.
        m_ExtraLootGold += stolenGold;

        if (bonusItems.Count > 0)
        {
            List<GridEditor.FTK_itembase.ID> bonusExtraLoot = FTKUtil.ArrayToList(m_ExtraLootItems);
            bonusExtraLoot.AddRange(bonusItems);
            m_ExtraLootItems = FTKUtil.ListToArray(bonusExtraLoot);
        }

        GameLogic.Instance.FillLootDropList(alp.arrayList, m_AllCombtatantsAlive.Count,
                                                                                    itemDrops, lootLevels, m_ExtraLootItems, m_ExtraLootGold, m_ExtraLootXP,
                                                                                    m_ExtraChaos, m_ExtraLife, m_ExtraLore, ref gold, ref xp, isFinalLevel);
        // Set locally on every client that runs this, not through an RPC. The loot counts are
        // written into the loot state machine before the master opens the screen.
        SetVoteType((int)VoteType.Loot);

        m_LootCollectionFSM.FsmVariables.GetFsmInt("goldCount").Value = gold;
        m_LootCollectionFSM.FsmVariables.GetFsmInt("xpCount").Value = xp;
        m_LootCollectionFSM.FsmVariables.GetFsmInt("chaosCount").Value = m_ExtraChaos;
        m_VoteType = VoteType.Loot;

        if (IsMasterClient)
        {
            m_ShowGoldXPPlayerIndex = 0;
            if (m_EncounterLocation == EncounterLocation.Overworld)
            {
                m_LootCollectionFSM.SendEvent("initializeOtherLootScreen");
            }
            else
            {
                m_LootCollectionFSM.SendEvent("initializeCombatLootScreen");
            }
        }

        m_EncounterSessionMCFSM.SendEvent("lootComplete");
    }

    /// <summary>
    /// Shows gold and XP to each living player in turn, waiting for the acknowledgement before
    /// moving on. With two players it sends to index 0, then 1, then continues. Zero gold and XP
    /// skip straight to Continue.
    /// </summary>
    public void CheckShowXPGold(int _xp, int _gold)
    {
        if (_xp == 0 && _gold == 0)
        {
            m_LootCollectionFSM.SendEvent("Continue");
        }
        else if (m_ShowGoldXPPlayerIndex < m_AllCombtatantsAlive.Count)
        {
            m_WaitForClientAck.Wait("ShowNextXPGold", "ShowXPGold");
            EncounterSession.Instance.RPC_Clients("GiveOutLootXPGold", m_AllClientAtEncounterStart, "ShowXPGold", m_AllCombtatantsAlive[m_ShowGoldXPPlayerIndex],
                                                    _xp, _gold);
            m_ShowGoldXPPlayerIndex++;
        }
        else
        {
            m_LootCollectionFSM.SendEvent("Continue");
        }
    }

    /// <summary>
    /// A chaos decrease is shown as a negative change from the current chaos, and the loot state
    /// machine continues when that message closes. Zero skips the message.
    /// </summary>
    public void CheckShowChaos(int _decChaos)
    {
        if (_decChaos == 0)
        {
            m_LootCollectionFSM.SendEvent("Continue");
            return;
        }

        MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(ShowChaosComplete, ContinueFSM.WaitClients.Self), MessageCoordinator.MessageType.ChaosChange, GameFlow.Instance.m_Chaos, -_decChaos);
    }

    public void ShowChaosComplete()
    {
        m_LootCollectionFSM.SendEvent("Continue");
    }

    [PunRPC]
    public void ShowNextXPGold()
    {
        m_LootCollectionFSM.SendEvent("nextPlayer");
    }

    #region VoteSequence

    [PunRPC]
    public void SetVoteType(int _voteType)
    {
        m_VoteType = (VoteType)_voteType;
        EncounterSession.Instance.m_VoteType = m_VoteType;
    }

    /// <summary>
    /// Returns false for reward pseudo-items whose id contains _gold_, _xp_, _lore_, _chaos_ or
    /// _life_, and for quest-rarity items. Any other item depends on
    /// HauntManager.IsFergusActive(true).
    /// </summary>
    public bool CheckLeprechaunScourge(string _item)
    {
        if (_item.Contains("_gold_") ||
            _item.Contains("_xp_") ||
            _item.Contains("_lore_") ||
            _item.Contains("_chaos_") ||
            _item.Contains("_life_"))
        {
            return false;
        }

        if (GridEditor.FTK_itembase.GetItemBase(GridEditor.FTK_itembase.GetEnum(_item)).m_ItemRarity == GridEditor.FTK_itemRarityLevel.ID.quest)
        {
            return false;
        }
        return HauntManager.IsFergusActive(true);
    }

    /// <summary>
    /// Rebuilds the queue and starts the vote. In multiplayer, Loot always goes to the next player.
    /// An empty queue ends as noSlot for AttemptNoSlot, or otherwise shows a no-vote message and
    /// switches to NoVote. In single player the listed types run even with an empty queue.
    /// </summary>
    public void VotePrepare()
    {
        PlayMakerFSM vf;
        if (m_VoteType == VoteType.Loot)
        {
            vf = m_LootCollectionFSM;
        }
        else
        {
            vf = m_VoteFSM;
        }

        m_VoteReadyCount = 0;

        UpdateVoteQueue();

        if (GameLogic.Instance.IsMultiplayer() || GameLogic.Instance.IsLocalMultiplayer())
        {
            if (m_VoteType == VoteType.Loot)
            {
                m_LootCollectionFSM.SendEvent("nextPlayer");
            }
            else if (m_VoteQueue.Count == 0)
            {
                if (m_VoteType == VoteType.AttemptNoSlot)
                {
                    vf.SendEvent("noSlot");
                    m_EncounterSessionMCFSM.SendEvent("noVote");
                }
                else
                {
                    string noMSG = FTKHub.Localized<Google2u.TextMisc>("STR_no_tool_open");
                    if (m_VoteType == VoteType.Sanctum)
                    {
                        noMSG = FTKHub.Localized<Google2u.TextMisc>("STR_noOneCanDevote");
                    }

                    m_VoteType = VoteType.NoVote;
                    RPCAllSelf("SetVoteType", (int)m_VoteType);
                    MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(vf.Fsm, "noVote", ContinueFSM.WaitClients.Self), MessageCoordinator.MessageType.GlobalMessageCOW, noMSG, 0f);

                    m_EncounterSessionMCFSM.SendEvent("noVote");
                }
            }
            else
            {
                m_VoteFSM.SendEvent("nextPlayer");
            }
        }
        else
        {
            if (m_VoteType == VoteType.Loot || m_VoteType == VoteType.Locked
                || m_VoteType == VoteType.Unlocked
                || m_VoteType == VoteType.LockedDoor
                || m_VoteType == VoteType.Trap
                || m_VoteType == VoteType.Attempt)
            {
                vf.SendEvent("singlePlayer");
            }
            else if (m_VoteQueue.Count > 0)
            {
                vf.SendEvent("singlePlayer");
            }
            else if (m_VoteType == VoteType.AttemptNoSlot)
            {
                vf.SendEvent("noSlot");
                m_EncounterSessionMCFSM.SendEvent("noVote");
            }
            else
            {
                string noMSG = FTKHub.Localized<Google2u.TextMisc>("STR_no_tool_open");
                if (m_VoteType == VoteType.Sanctum)
                {
                    noMSG = FTKHub.Localized<Google2u.TextMisc>("STR_noOneCanDevote");
                }

                m_VoteType = VoteType.NoVote;
                RPCAllSelf("SetVoteType", (int)m_VoteType);
                MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(vf.Fsm, "noVote", ContinueFSM.WaitClients.Self), MessageCoordinator.MessageType.GlobalMessageCOW, noMSG, 0f);
                m_EncounterSessionMCFSM.SendEvent("noVote");
            }
        }
    }

    /// <summary>
    /// Does nothing for known vote types and logs an error for any other, such as NoVote or
    /// AttemptNoSlot.
    /// </summary>
    public void VoteNextPlayer()
    {
        switch (m_VoteType)
        {
            case VoteType.Loot:
                break;
            case VoteType.Locked:
                break;
            case VoteType.Unlocked:
            case VoteType.LockedDoor:
            case VoteType.Trap:
            case VoteType.Attempt:
            case VoteType.Ready:
            case VoteType.Shop:
            case VoteType.Sanctum:
                break;
            default:
                Debug.LogErrorFormat("VoteNextPlayer {0}", m_VoteType.ToString());
                break;
        }
    }

    /// <summary>
    /// Builds the vote queue by going round the alive list from the revealing player, or from the
    /// winner for Loot. With [A,B,C] and B revealing, the order is [B,C,A]. Locked keeps only
    /// lockpick holders and Sanctum only players without a sanctum, while AttemptNoSlot leaves the
    /// queue empty and makes the first living player the voter.
    /// </summary>
    public void UpdateVoteQueue()
    {
        m_VoteQueue.Clear();

        if (m_VoteType == VoteType.AttemptNoSlot)
        {
        }
        else if (m_VoteType == VoteType.Locked)
        {
            // m_ThisPlayer is the player that is revealing.
            int ind = m_AllCombtatantsAlive.FindIndex(t => t == m_ThisPlayer);

            for (int i = 0; i < m_AllCombtatantsAlive.Count; i++)
            {
                CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(m_AllCombtatantsAlive[ind]);
                if (cow.HasInventoryItem(FTK_itembase.ID.conLockpicks))
                {
                    m_VoteQueue.Add(m_AllCombtatantsAlive[ind]);
                }

                ind = (ind + 1) % m_AllCombtatantsAlive.Count;
            }
        }
        else if (m_VoteType == VoteType.Sanctum)
        {
            int ind = m_AllCombtatantsAlive.FindIndex(t => t == m_ThisPlayer);

            for (int i = 0; i < m_AllCombtatantsAlive.Count; i++)
            {
                CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(m_AllCombtatantsAlive[ind]);
                if (cow.m_CharacterStats.m_MySanctumID == GridEditor.FTK_sanctumStats.ID.None)
                {
                    m_VoteQueue.Add(m_AllCombtatantsAlive[ind]);
                }

                ind = (ind + 1) % m_AllCombtatantsAlive.Count;
            }
        }
        else
        {
            // m_ThisPlayer is the player that is revealing.
            int ind = m_AllCombtatantsAlive.FindIndex(t => t == m_ThisPlayer);

            if (m_VoteType == VoteType.Loot)
            {
                int winningIndex = m_AllCombtatantsAlive.FindIndex(t => t == m_WinningPlayerID);
                if (winningIndex >= 0)
                {
                    ind = winningIndex;
                }
            }

            // When the starting player is not alive, general votes start from index 0.
            if (ind == -1)
            {
                ind = 0;
            }

            for (int i = 0; i < m_AllCombtatantsAlive.Count; i++)
            {
                m_VoteQueue.Add(m_AllCombtatantsAlive[ind]);
                ind = (ind + 1) % m_AllCombtatantsAlive.Count;
            }
        }

        if (m_VoteType != VoteType.AttemptNoSlot)
        {
            m_VotingPlayerID = FTKPlayerID.Null;
            if (m_VoteQueue.Count > 0)
            {
                m_VotingPlayerID = m_VoteQueue[0];
            }
        }
        else
        {
            m_VotingPlayerID = m_AllCombtatantsAlive[0];
        }

        SyncMember(m_VoteQueue);
    }

    private void UpdateVotePlayerFSM()
    {
        m_VoteFSM.FsmVariables.GetFsmObject("compVoteCOW").Value = this;
    }

    /// <summary>
    /// In multiplayer, a turnless dungeon shows Ready and Shop buttons to the whole queue at once,
    /// and every other case shows them only to the current voter. In single player every eligible
    /// local character gets buttons and input focus, with lockpicks needed for Locked and queue
    /// membership for Trap and Sanctum.
    /// </summary>
    public void VoteShowButtons()
    {
        if (GameLogic.Instance.IsMultiplayer() || GameLogic.Instance.IsLocalMultiplayer())
        {
            if (GameLogic.Instance.IsMultiplayer() && EncounterSession.Instance.m_IsTurnlessDungeon &&
                (m_VoteType == VoteType.Ready || m_VoteType == VoteType.Shop)
                )
            {
                FTKPlayerID[] pid = new FTKPlayerID[m_VoteQueue.Count];
                int ind = 0;
                foreach (FTKPlayerID m in m_VoteQueue)
                {
                    pid[ind++] = m;
                }

                EncounterSession.Instance.RPCAllSelf("ShowVoteButton", pid, m_VoteType, true);
            }
            else
            {
                FTKPlayerID pid = m_VotingPlayerID;
                EncounterSession.Instance.RPCAllSelf("ShowVoteButton", new FTKPlayerID[] { pid }, m_VoteType, true);
            }
        }
        else
        {
            m_PlayerAttacker = m_VoteQueue[0];

            EncounterSession.Instance.m_VoteInputFocus.m_Selectables.Clear();
            EncounterSession.Instance.m_VoteInputFocusFirstButtons.Clear();
            EncounterSession.Instance.m_VoteInputFocus.m_FirstSelected = null;

            foreach (FTKPlayerID pid in m_AllCombtatantsAlive)
            {
                CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(pid);
                bool show = !cow.m_WaitForRespawn;
                if (m_VoteType == VoteType.Locked)
                {
                    show = false;
                    if (cow.HasInventoryItem(FTK_itembase.ID.conLockpicks))
                    {
                        show = true;
                    }
                }
                else if (m_VoteType == VoteType.Trap)
                {
                    show = m_VoteQueue.Contains(cow.m_FTKPlayerID);
                }
                else if (m_VoteType == VoteType.Sanctum)
                {
                    show = m_VoteQueue.Contains(cow.m_FTKPlayerID);
                }

                if (show)
                {
                    EncounterSession.Instance.m_VoteType = m_VoteType;
                    // Loot and None keep the HUD's own interaction buttons hidden.
                    bool showSelfButtons = m_VoteType != VoteType.None && m_VoteType != VoteType.Loot;
                    cow.m_UIPlayMainHud.SetInteraction(showSelfButtons, showSelfButtons);
                    cow.m_UIPlayMainHud.SetCombatTurnUi(false, false);

                    cow.ShowVoteButtons(m_VoteType);
                }
            }

            EncounterSession.Instance.m_VoteInputFocus.FixNavigation();
            FTKInput.Instance.m_CurrentVoteCOW = FTKHub.Instance.GetCharacterOverworldByFID(m_PlayerAttacker);
            FTKInput.Instance.SetFocus(EncounterSession.Instance.m_VoteInputFocus);
            FTKUI.Instance.UpdatePlayerMouseInputStatus();
        }
    }

    /// <summary>
    /// Loot accepts give the item to the current voter and move them to the back of the queue.
    /// Other accepts open the door, chest or mini encounter. A lockpick door or locked chest then
    /// uses up a lockpick from the backpack, while bashing is left to the vote state machine.
    /// </summary>
    public void VoteAccept(bool _isBashDoor)
    {
        CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(m_VotingPlayerID);
        if (m_VoteType == VoteType.Loot)
        {
            cow.m_RecievedItemThisTurn = true;

            EncounterSession.Instance.RPC_Client("LootAccept", cow.m_FTKPlayerID, cow.m_FTKPlayerID, m_VoteOption);

            ReQueue(m_VotingPlayerID);
        }
        else
        {
            m_EncounterSessionMCFSM.SendEvent("voteAccept");

            bool useLockPick = false;

            switch (m_EncounterType)
            {
                case MiniHexDungeon.EncounterType.Door:
                    if (_isBashDoor)
                    {
                        m_VoteFSM.SendEvent("bashDoor");
                    }
                    else
                    {
                        useLockPick = true;
                        cow.RPCAllSelf("DoorOpen", true, false);
                    }

                    break;
                case MiniHexDungeon.EncounterType.LockedChest:
                case MiniHexDungeon.EncounterType.LockedChestMimic:
                    cow.RPCAllSelf("EncounterOpen");
                    useLockPick = true;
                    break;
                case MiniHexDungeon.EncounterType.UnlockedChest:
                case MiniHexDungeon.EncounterType.UnlockedChestMimic:
                case MiniHexDungeon.EncounterType.RoyalChest:
                    cow.RPCAllSelf("EncounterOpen");
                    break;
                case MiniHexDungeon.EncounterType.DungeonMiniEncounter:
                    var dungeon = FTKHub.Instance.GetDioramaDungeon();
                    cow.RPCAllSelf("EncounterOpen");
                    break;
            }

            if (useLockPick)
            {
                FTKItemName.FTKItem ii = FTKItemName.FTKItem.Get(FTK_itembase.ID.conLockpicks);
                ii.OnUse(cow, cow.m_PlayerInventory.m_ContainerBackpack.m_ID);
                ii.UsingFinished(true, false, false);
            }
        }
    }

    /// <summary>
    /// For Loot in multiplayer, a pass by the last player in the queue starts a new round and hides
    /// the item. For Unlocked, Locked, Shop, Ready and Sanctum, a pass by the last player completes
    /// the vote. Traps and doors keep cycling, and single player completes at once.
    /// </summary>
    public void VotePass()
    {
        if (m_VoteType == VoteType.Loot)
        {
            if (GameLogic.Instance.IsMultiplayer() || GameLogic.Instance.IsLocalMultiplayer())
            {
                if (VoteNextQueue())
                {
                    m_LootCollectionFSM.SendEvent("newRound");
                    EncounterSession.Instance.RPCAllSelf("HideLootItem");
                }
                else
                {
                    m_LootCollectionFSM.SendEvent("nextPlayer");
                }
            }
            else
            {
                EncounterSession.Instance.RPCAllSelf("HideLootItem");
            }
        }
        else
        {
            m_EncounterSessionMCFSM.SendEvent("votePass");

            if (GameLogic.Instance.IsMultiplayer() || GameLogic.Instance.IsLocalMultiplayer())
            {
                if (m_VoteType == VoteType.Unlocked
                    || m_VoteType == VoteType.Locked
                    || m_VoteType == VoteType.Shop
                    || m_VoteType == VoteType.Ready
                    || m_VoteType == VoteType.Sanctum)
                {
                    // other encounter, once person passed, end of vote
                    if (VoteNextQueue())
                    {
                        m_VoteFSM.SendEvent("voteComplete");
                    }
                    else
                    {
                        m_VoteFSM.SendEvent("nextPlayer");
                    }
                }
                else
                {
                    // Trap door, keeps rotating.
                    VoteNextQueue();
                    m_VoteFSM.SendEvent("nextPlayer");
                }
            }
            else
            {
                m_VoteFSM.SendEvent("voteComplete");
            }
        }
    }

    /// <summary>
    /// Ready votes resume the caller. Chests, traps and mini encounters end as victories, and any
    /// other type ends as a non-victory from a dialog.
    /// </summary>
    public void VoteComplete()
    {
        m_EncounterSessionMCFSM.SendEvent("done");

        if (m_EncounterType == MiniHexDungeon.EncounterType.Ready)
        {
            m_ContinueFSM.Continue();
            return;
        }
        else if (m_EncounterType == MiniHexDungeon.EncounterType.LockedChest ||
           m_EncounterType == MiniHexDungeon.EncounterType.UnlockedChest ||
           m_EncounterType == MiniHexDungeon.EncounterType.UnlockedChestMimic ||
           m_EncounterType == MiniHexDungeon.EncounterType.LockedChestMimic ||
           m_EncounterType == MiniHexDungeon.EncounterType.Trap1 ||
           m_EncounterType == MiniHexDungeon.EncounterType.Trap2 ||
           m_EncounterType == MiniHexDungeon.EncounterType.Trap3 ||
            m_EncounterType == MiniHexDungeon.EncounterType.DungeonMiniEncounter)
        {
            EncounterFinished(true, false);
        }
        else
        {
            EncounterFinished(false, true);
        }
    }

    /// <summary>
    /// Moves the vote round the queue. It returns true when the current voter was last, so [A,B,C]
    /// with C voting returns true and hands the vote to A.
    /// </summary>
    public bool VoteNextQueue()
    {
        int ind = m_VoteQueue.FindIndex(x => x == m_VotingPlayerID);

        bool showResult = false;

        if (ind == m_VoteQueue.Count - 1)
        {
            showResult = true;
        }

        m_VotingPlayerID = m_VoteQueue[(ind + 1) % m_VoteQueue.Count];

        return showResult;
    }

    /// <summary>
    /// Picks the next voter before removing the player. Removing B from [A,B,C] leaves voter C and
    /// queue [A,C], and removing the last player C picks index 0. It returns true once the queue is
    /// empty.
    /// </summary>
    public bool RemoveFromQueue(FTKPlayerID _playerID)
    {
        if (m_VoteQueue.Count == 0)
        {
            return true;
        }

        int ind = m_VoteQueue.FindIndex(x => x == _playerID);
        m_VotingPlayerID = m_VoteQueue[(ind + 1) % m_VoteQueue.Count];

        m_VoteQueue.RemoveAt(ind);

        if (m_VoteQueue.Count == 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Moves the player to the back and makes the new front the voter. [A,B,C] with A becomes
    /// [B,C,A] with B voting, returns false, and the rotation is synced.
    /// </summary>
    public bool ReQueue(FTKPlayerID _playerID)
    {
        int ind = m_VoteQueue.FindIndex(x => x == _playerID);

        bool showResult = false;

        if (ind == m_VoteQueue.Count - 1)
        {
            showResult = true;
        }

        CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(m_VoteQueue[ind]);
        m_VoteQueue.Remove(cow.m_FTKPlayerID);

        m_VoteQueue.Add(cow.m_FTKPlayerID);

        m_VotingPlayerID = m_VoteQueue[0];

        SyncMember(m_VoteQueue);

        return showResult;
    }

    /// <summary>
    /// Maps the clicked option to a state machine event, with accept for any unlisted option, and
    /// picks the loot or vote state machine. The event waits until the end of the frame, while the
    /// quick items refresh now for the voter set before that.
    /// </summary>
    [PunRPC]
    public void VoteButtonClick(FTKPlayerID _playerID, VoteButton.VoteOption _voteOption)
    {
        m_VoteOption = _voteOption;
        string evt;
        if (_voteOption == VoteButton.VoteOption.Pass)
        {
            evt = "pass";
        }
        else if (_voteOption == VoteButton.VoteOption.Ready)
        {
            evt = "ready";
        }
        else if (_voteOption == VoteButton.VoteOption.Knockdown)
        {
            evt = "bashDoor";
        }
        else if (_voteOption == VoteButton.VoteOption.Disarm)
        {
            evt = "trapDisarm";
        }
        else if (_voteOption == VoteButton.VoteOption.Proceed)
        {
            evt = "trapProceed";
        }
        else if (_voteOption == VoteButton.VoteOption.Attempt)
        {
            evt = "attempt";
        }
        else if (_voteOption == VoteButton.VoteOption.Identify)
        {
            evt = "identifyChest";
        }
        else if (_voteOption == VoteButton.VoteOption.Shop)
        {
            evt = "shop";
        }
        else if (_voteOption == VoteButton.VoteOption.Destroy)
        {
            evt = "destroyTrap";
        }
        else if (_voteOption == VoteButton.VoteOption.PartyHeal)
        {
            evt = "partyHeal";
        }
        else if (_voteOption == VoteButton.VoteOption.DungeonRest)
        {
            evt = "dungeonRest";
        }
        else
        {
            evt = "accept";
        }

        PlayMakerFSM fsm = null;
        if (m_VoteType == VoteType.Loot)
        {
            fsm = m_LootCollectionFSM;
        }
        else
        {
            fsm = m_VoteFSM;
        }

        StartCoroutine(DelaySendVoteFSMEvent(_playerID, fsm, evt));
        FTKHub.Instance.GetCharacterOverworldByFID(m_VotingPlayerID).m_UIPlayMainHud.RefreshQuickItems();       
    }

    /// <summary>
    /// Makes the clicker the voter. In a turnless multiplayer dungeon during Ready or Shop, ready
    /// and pass remove them and complete the vote once the queue is empty, shop opens their shop,
    /// and heal or rest shows their buttons again afterwards. Everywhere else ready is sent as
    /// pass.
    /// </summary>
    private IEnumerator DelaySendVoteFSMEvent(FTKPlayerID _playerID, PlayMakerFSM _fsm, string _event)
    {
        yield return new WaitForEndOfFrame();
        m_VotingPlayerID = _playerID;
        if (GameLogic.Instance.IsMultiplayer() && EncounterSession.Instance.m_IsTurnlessDungeon &&
                (m_VoteType == VoteType.Ready || m_VoteType == VoteType.Shop)
                )
        {
            if (_event == "ready" || _event == "pass")
            {
                RemoveFromQueue(m_VotingPlayerID);
                SyncMember(m_VoteQueue);
                if (m_VoteQueue.Count == 0)
                {
                    VoteComplete();
                }
            }
            else if (_event == "shop")
            {
                EncounterSession.Instance.RPC_Client("ShowDungeonShopRPC", m_VotingPlayerID, new ContinueFSM(ContinueFSM.WaitClients.Self), m_VotingPlayerID);
            }
            else if (_event == "partyHeal" || _event == "dungeonRest")
            {
                CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(m_VotingPlayerID);
                if (_event == "partyHeal")
                {
                    cow.RPCAllSelf("PartyHeal");
                }
                else
                {
                    cow.RPCAllSelf("PartyRest");
                }
                EncounterSession.Instance.RPCAllSelf("ShowVoteButton", new FTKPlayerID[] { m_VotingPlayerID }, m_VoteType, true);
            }
            else
            {
                _fsm.SendEvent(_event);
            }
        }
        else
        {
            if (_event == "ready")
            {
                _event = "pass";
            }
            _fsm.SendEvent(_event);
        }
    }

    /// <summary>
    /// This method should be obsolete by setting various limitations on the voting.
    /// </summary>
    public int VoteGetFirstPlayerWithLockPick(int _startAt)
    {
        // Searches the alive list in a circle from _startAt for a backpack holding lockpicks and
        // returns -1 if none has any. With 3 players and _startAt 2, it checks 2, 0, 1.
        for (int i = 0; i < m_AllCombtatantsAlive.Count; i++)
        {
            int ind = (_startAt + i) % m_AllCombtatantsAlive.Count;
            CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(m_AllCombtatantsAlive[ind]);
            Dictionary<FTK_itembase.ID, int> lookup = cow.m_PlayerInventory.Get(PlayerInventory.ContainerID.Backpack).m_CountDictionary;

            if (lookup.ContainsKey(FTK_itembase.ID.conLockpicks))
            {
                int itemCount = lookup[FTK_itembase.ID.conLockpicks];
                if (itemCount > 0)
                {
                    return ind;
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// The continuation is made to wait for all clients before the current voter's dummy runs with
    /// it.
    /// </summary>
    public void SendVotePlayerRunning(ContinueFSM _cfsm)
    {
        CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(m_VotingPlayerID);

        _cfsm.MakeWaitAllClient();

        cow.m_CurrentDummy.Run(_cfsm);
    }

    // Weird hack to make the master client wait for the client to run down the dungeon.
    private bool m_BlockRunLoop = true;

    /// <summary>
    /// Clears m_BlockRunLoop, which the trap run coroutine polls each frame while a dummy runs, so
    /// the next runner can start.
    /// </summary>
    private void RunComplete()
    {
        m_BlockRunLoop = false;
    }

    public void RunAllTrapPlayers(ContinueFSM _cfsm)
    {
        StartCoroutine(RunAllTrapPlayersSequence(_cfsm));
    }

    /// <summary>
    /// Takes the current voter out of the queue, waits a second, then runs every other queued
    /// player one at a time, each waiting for RunComplete. The current voter runs last with the
    /// caller's continuation, so [A,B,C] with B voting runs A, C, then B.
    /// </summary>
    private IEnumerator RunAllTrapPlayersSequence(ContinueFSM _cfsm)
    {
        m_VoteQueue.Remove(m_VotingPlayerID);
        yield return new WaitForSeconds(1);

        while (m_VoteQueue.Count > 0)
        {
            FTKPlayerID nextPlayerID = m_VoteQueue[0];
            m_VoteQueue.RemoveAt(0);

            CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(nextPlayerID);

            m_BlockRunLoop = true;
            cow.m_CurrentDummy.Run(new ContinueFSM(RunComplete, ContinueFSM.WaitClients.Self));

            while (m_BlockRunLoop)
            {
                yield return null;
            }
        }

        m_VoteQueue.Clear();

        FTKHub.Instance.GetCharacterOverworldByFID(m_VotingPlayerID).m_CurrentDummy.Run(_cfsm);
    }
    #endregion

    /// <summary>
    /// Counts down the reporting clients. Only the report that reaches 0 stores its values and
    /// fires slotsFinished, so three players count 3, 2, 1, 0. SetVoteClientCount must run before
    /// the rolls start.
    /// </summary>
    [PunRPC]
    public void VoteSlotFinished(SlotSystemBase.SlotType _type, FTK_slotOutputMeaning.ID _meaning, int _value, bool _passed,
   GameStage.GenericRewardTier _xpReward)
    {
        m_VoteClientCount--;
        if (m_VoteClientCount == 0)
        {
            m_SlotOutput = new uiSlotLegend.SlotOutput();

            m_SlotOutput.m_Meaning = _meaning;
            m_SlotOutput.m_Value = _value;
            m_SlotOutput.m_Passed = _passed;
            m_SlotOutput.m_XpReward = _xpReward;

            m_VoteFSM.SendEvent("slotsFinished");
        }
    }

    public void SetVoteClientCount()
    {
        // One count per player in the Photon room.
        m_VoteClientCount = PhotonNetwork.playerList.Length;
    }

    /// <summary>
    /// Turns the stored slot result into a true or false event for the vote state machine.
    /// VoteDisarm does the same for traps.
    /// </summary>
    public void VoteDoorBash()
    {
        if (m_SlotOutput.m_Passed)
        {
            m_VoteFSM.SendEvent("true");
        }
        else
        {
            m_VoteFSM.SendEvent("false");
        }
    }

    public void VoteDisarm()
    {
        if (m_SlotOutput.m_Passed)
        {
            m_VoteFSM.SendEvent("true");
        }
        else
        {
            m_VoteFSM.SendEvent("false");
        }
    }

    public enum VoteClientsAction
    {
        StartDoorBashSlots, StartTrapProceedSlots, StartTrapDisarmSlots,
        IdentifyChest, DoorOpen, DoorFail, DisarmTrap, DisarmTrapFail, DestroyTrap, ChestOpen, DungeonMiniEncounter
    }

    /// <summary>
    /// Timeline entry. It is ordered by time to attack, with ties broken by entry id, and is sent
    /// as the player id bytes, then the float time, then the int id.
    /// </summary>
    public class FightOrderEntry : IComparable
    {
        public FTKPlayerID m_Pid;
        public float m_TTA;
        public int m_EntryID;

        public FightOrderEntry(FTKPlayerID _pid, int _entryID)
        {
            // The time is taken from the dummy's current quickness, so a dummy for the player id
            // must exist.
            m_Pid = new FTKPlayerID(_pid);

            m_TTA = FTKUtil.GetQuicknessToTime(EncounterSession.Instance.GetDummyByFID(m_Pid).GetCombatQuickness(true));
            m_EntryID = _entryID;
        }

        public FightOrderEntry(FightOrderEntry _foe)
        {
            m_Pid = new FTKPlayerID(_foe.m_Pid);
            m_TTA = _foe.m_TTA;
            m_EntryID = _foe.m_EntryID;
        }

        /// <summary>
        /// Lower time sorts first, and a null compares as smaller. Equal times of 1.2 with ids 3
        /// and 5 return -1, so id 3 comes first.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return 1;
            }

            FightOrderEntry foe = (FightOrderEntry)obj;

            if (this.m_TTA > foe.m_TTA)
            {
                return 1;
            }
            else if (this.m_TTA < foe.m_TTA)
            {
                return -1;
            }

            return this.m_EntryID.CompareTo(foe.m_EntryID);
        }

        public static byte[] Serialize(object customobject)
        {
            FightOrderEntry foe = (FightOrderEntry)customobject;

            // The player id bytes go first, and their length must match
            // FTKPlayerID.SerializedSize, because Deserialize starts reading the float at that
            // offset.
            byte[] pids = FTKPlayerID.Serialize(foe.m_Pid);

            byte[] bytes = new byte[SerializedSize()];
            int newIndex;

            for (newIndex = 0; newIndex < pids.Length; newIndex++)
            {
                bytes[newIndex] = pids[newIndex];
            }

            int compressedIndex = pids.Length;
            Protocol.Serialize(foe.m_TTA, bytes, ref compressedIndex);
            Protocol.Serialize(foe.m_EntryID, bytes, ref compressedIndex);

            return bytes;
        }

        public static object Deserialize(byte[] bytes)
        {
            // Rebuilds through the normal constructor, which needs the dummy on this client, then
            // overwrites its computed time with the sent one.
            FTKPlayerID pid = (FTKPlayerID)(FTKPlayerID.Deserialize(bytes));

            int index = FTKPlayerID.SerializedSize();

            float tta;
            int entryID;

            Protocol.Deserialize(out tta, bytes, ref index);
            Protocol.Deserialize(out entryID, bytes, ref index);

            return new FightOrderEntry(pid, entryID) { m_TTA = tta };
        }

        public static int SerializedSize()
        {
            return sizeof(int) + sizeof(float) + FTKPlayerID.SerializedSize();
        }

        public void AdvanceTime(float _t)
        {
            // Lowers the time and floors it at zero, so 0.8 advanced by 1.0 gives 0.
            m_TTA -= _t;
            m_TTA = Mathf.Clamp(m_TTA, 0, m_TTA);
        }
    }

    /// <summary>
    /// Per-enemy record. m_Alive becomes false for both killed and fled enemies, and only m_Fled
    /// tells them apart. m_Initiative is filled by ComputeCombatInitiative.
    /// </summary>
    private class EnemyStatus
    {
        public string m_EnemyType;
        public bool m_Alive;
        public bool m_Fled;
        public bool m_DoDrops;
        public HexLandID m_HexLandID;
        public float m_Initiative;

        // If q id is present then this enemy will drop quest items.
        public int m_QuestID;

        public EnemyStatus(string _type, HexLandID _hl, bool _doDrops, int _qid)
        {
            m_EnemyType = _type;
            m_Alive = true;
            m_Fled = false;

            m_HexLandID = _hl;
            m_DoDrops = _doDrops;
            m_QuestID = _qid;
        }
    }

    /// <summary>
    /// Temporary sort list, could be removed once balance is sorted.
    /// </summary>
    class InitList
    {
        /// <summary>
        /// Pair of combatant and initiative used only for sorting in ComputeCombatInitiative.
        /// </summary>
        public FTKPlayerID player;
        public float initiative;

        public InitList(FTKPlayerID _player, float _init)
        {
            this.player = _player;
            this.initiative = _init;
        }
    }

    /// <summary>
    /// Who initiates the battle
    /// </summary>
    /// <returns>An ordered list of the player, the person who initiates the encounter is the last on the list</returns>
    public List<FTKPlayerID> ComputeCombatInitiative()
    {
        // Initiative is awareness plus a random value for each enemy and Talent plus a random
        // value for each player, then the list is sorted highest first. A player with Talent 2 and
        // a roll of 0.3 (2.3) comes before an enemy with awareness 1 and a roll of 0.9 (1.9).
        FTK_enemyCombatDB ecdb = TableManager.Instance.Get<FTK_enemyCombatDB>();
        foreach (var es in m_EnemyStatuses.Values)
        {
            FTK_enemyCombat enemy = ecdb.GetEntryByStringID(es.m_EnemyType);
            es.m_Initiative = enemy.m_AwarenessMod + UnityEngine.Random.value;
        }

        List<InitList> combatantList = new List<InitList>();
        for (int i = 0; i < m_AllCombtatants.Length; i++)
        {
            CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(m_AllCombtatants[i]);
            float initVal = cow.m_CharacterStats.Talent + UnityEngine.Random.value;

            combatantList.Add(new InitList(m_AllCombtatants[i], initVal));
        }

        int index = 0;
        foreach (var pid in m_EnemyStatuses.Keys)
        {
            float initiative = m_EnemyStatuses[pid].m_Initiative;
            combatantList.Add(new InitList(pid, initiative));

            index++;
        }

        combatantList.Sort(delegate (InitList x, InitList y) { return x.initiative.CompareTo(y.initiative) * -1; });

        List<FTKPlayerID> fo = new List<FTKPlayerID>(combatantList.Count);
        for (int i = 0; i < combatantList.Count; i++)
        {
            fo.Add(combatantList[i].player);
        }

        return fo;
    }

    /// <summary>
    /// Stores each speed on its dummy and expands the entries from the shortest time. It then
    /// shifts every entry so the first returned one sits at 0: times 1.0, 1.5 and 2.0 become 0, 0.5
    /// and 1.0. The speed table is shifted the same way, and a forced first attacker is put in
    /// front at time 0 with a new id.
    /// </summary>
    private List<FightOrderEntry> ComputeFightOrder(FTKPlayerID[] _fightOrder, FTKPlayerID _firstAttacker, Dictionary<FTKPlayerID, float> _speedTable)
    {
        List<FightOrderEntry> foe = new List<FightOrderEntry>();

        m_ActiveTimePortraitID = 0;

        float shortestTime = float.MaxValue;

        List<FTKPlayerID> pids = new List<FTKPlayerID>();

        foreach (var kv in _speedTable)
        {
            pids.Add(kv.Key);

            CharacterDummy dummy = EncounterSession.Instance.m_Dummies[kv.Key];
            dummy.m_TimeToAttack = kv.Value;
            shortestTime = Mathf.Min(shortestTime, dummy.m_TimeToAttack);
        }

        FTKUtil.ExpandFightOrderList(pids, shortestTime, foe, ref m_ActiveTimePortraitID);

        float t = foe[0].m_TTA;
        foreach (FightOrderEntry ff in foe)
        {
            ff.AdvanceTime(t);
        }

        foe.Sort();

        List<FTKPlayerID> spl = new List<FTKPlayerID>(_speedTable.Keys);

        foreach (var pid in spl)
        {
            _speedTable[pid] = Mathf.Max(0, _speedTable[pid] - t);
        }

        if (_firstAttacker != FTKPlayerID.Null)
        {
            FightOrderEntry ff = new FightOrderEntry(_firstAttacker, m_ActiveTimePortraitID++);
            ff.m_TTA = 0;
            foe.Insert(0, ff);
            _speedTable[_firstAttacker] = 0;
        }


        return foe;
    }

    private void UpdateFightOrder()
    {
        // Sends a copy of the timeline to every client including this one, and the next round
        // starts once all have continued.
        FightOrderEntry[] fightOrder = FTKUtil.DupFightOrderListToArray(m_FightOrder);
        EncounterSession.Instance.RPCAllSelf("UpdateAttackTimeline", true, fightOrder, m_ActiveTimePortraitID, new ContinueFSM(StartNextCombatRound, ContinueFSM.WaitClients.All));
    }

    /// <summary>
    /// Inserts before the first entry whose time is equal or greater, so in [0.2, 0.5, 0.5] a new
    /// 0.5 goes to index 1, ahead of entries with equal time.
    /// </summary>
    public static void InsertFightOrder(List<FightOrderEntry> _foes, FightOrderEntry _foe)
    {
        int i = 0;
        for (; i < _foes.Count && _foe.m_TTA > _foes[i].m_TTA; i++) { }

        _foes.Insert(i, _foe);
    }

    public void WaitForTrapReset()
    {
        StartCoroutine(WaitForTrapReset_CR());
    }

    /// <summary>
    /// Polls each frame until the active trap's base animator layer is in Idle, then tells the vote
    /// state machine. The active diorama must be a dungeon.
    /// </summary>
    private IEnumerator WaitForTrapReset_CR()
    {
        Diorama dio = FTKHub.Instance.m_ActiveDiorama;
        DioramaDungeon dd = (DioramaDungeon)dio;

        while (!dd.m_ActiveTrap.m_Animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
        {
            yield return null;
        }

        m_VoteFSM.SendEvent("WaitTrapReset");
    }

    /// <summary>
    /// Collects the dead players who have a sanctum and starts reviving them one by one.
    /// </summary>
    public void AnyPlayerLeft()
    {
        m_SanctumeRevive = new List<CharacterOverworld>();
        foreach (FTKPlayerID pid in m_AllCombtatants)
        {
            CharacterOverworld cow = pid.GetCow();
            if (cow.m_WaitForRespawn && cow.m_CharacterStats.m_MySanctumID != GridEditor.FTK_sanctumStats.ID.None)
            {
                m_SanctumeRevive.Add(cow);
            }
        }

        VoteSanctumReviveContinue();
    }

    /// <summary>
    /// Revives one queued player at hex 0 and calls itself again once all clients continue. When no
    /// one is left, it sends true if anyone can still vote and false otherwise.
    /// </summary>
    private void VoteSanctumReviveContinue()
    {
        if (m_SanctumeRevive.Count == 0)
        {
            if (m_VoteQueue.Count > 0)
            {
                m_VoteFSM.SendEvent("true");
            }
            else
            {
                // nobody!
                m_VoteFSM.SendEvent("false");
            }
        }
        else
        {
            CharacterOverworld cow = m_SanctumeRevive[0];
            m_SanctumeRevive.RemoveAt(0);
            cow.RPCAllSelf("RespawnRPC", m_HexLandIDs[0], CharacterOverworld.ResurrectionType.Sanctum, new ContinueFSM(VoteSanctumReviveContinue, ContinueFSM.WaitClients.All));
        }
    }

    public void DungeonMiniEncounterCompleteMC()
    {
        // Tells every client the current voter finished the dungeon mini encounter.
        EncounterSession.Instance.RPCAllSelf("DungeonMiniEncounterComplete", m_VotingPlayerID);
    }

    public void ShowDungeonShop()
    {
        // Opens the shop for the current voter only, and the vote state machine gets closeShop
        // when it closes.
        EncounterSession.Instance.RPC_Client("ShowDungeonShopRPC", m_VotingPlayerID, new ContinueFSM(m_VoteFSM.Fsm, "closeShop", ContinueFSM.WaitClients.Self), m_VotingPlayerID);
    }

    public void CheckUnloadDungeon(ContinueFSM _cfsm)
    {
        // Sent to every client, so each one stores the continuation.
        RPC("CheckUnloadDungeonRPC", _cfsm);
    }

    [PunRPC]
    public void CheckUnloadDungeonRPC(ContinueFSM _cfsm)
    {
        // When the diorama is not kept, the continuation is only stored. Otherwise the keep flag
        // is cleared and the return sequence runs with the menu delay.
        m_ContinueFSM = _cfsm;

        if (!m_DoKeepDiorama)
        {
            return;
        }

        SetKeepDiorama(false);

        m_WaitForClientAck.Wait("ReturnToOverworld", "Wait for Return To Overworld");
        if (IsMasterClient)
        {
            EncounterSession.Instance.RPC_Clients("StartEndCombatSequence", m_AllClientAtEncounterStart, "Wait for Return To Overworld", false, m_RetWorldDungeonMenu);
        }
    }

    /// <summary>
    /// Dungeon mini encounters with end events show their message first and finish after it, and
    /// all other encounters finish at once.
    /// </summary>
    [PunRPC]
    public void EncounterFinished(bool _encounterVictory, bool _callFromDialog)
    {
        bool triggeredDboff = false;
        if (m_EncounterLocation == EncounterLocation.Dungeon && m_EncounterType == MiniHexDungeon.EncounterType.DungeonMiniEncounter)
        {
            var dmeID = FTKHub.Instance.GetDioramaDungeon().m_DungeonEncounter.m_EncounterObject.m_DungeonMiniEncounterID;
            var dme = GridEditor.FTK_dungeonMiniEncounterDB.Get(dmeID);
            if (dme.HasEndEngageEvents())
            {
                triggeredDboff = true;
                ContinueFSM cfsm = new ContinueFSM(() =>
                    {
                        EncounterFinished2(_encounterVictory, _callFromDialog);
                    }
                     , ContinueFSM.WaitClients.Self);

                MessageCoordinator.Instance.CoordinateMsg(cfsm, MessageCoordinator.MessageType.EngageMessage, MessageCoordinator.EngageMessageType.DungeonMiniEncounterEnd, dmeID);
            }
        }

        if (!triggeredDboff)
        {
            EncounterFinished2(_encounterVictory, _callFromDialog);
        }
    }

    /// <summary>
    /// Records the result, keeps the diorama when the dungeon is not cleared and the next player is
    /// in the same dungeon or the mode is EndlessDungeon, and starts the return sequence. The delay
    /// defaults to the no-menu time, victory replaces it, a dialog finish replaces that, and
    /// multiple levels force 0.
    /// </summary>
    private void EncounterFinished2(bool _encounterVictory, bool _callFromDialog)
    {
        m_IsEncounterCleared = _encounterVictory;

        bool multipleLevels = false;
        bool shouldClearDungeon = false;
        if (m_EncounterLocation == EncounterLocation.Dungeon)
        {
            MiniHexDungeon dungeon = (MiniHexDungeon)m_POI;
            shouldClearDungeon = dungeon.IsDungeonCleared();
        }

        if (!shouldClearDungeon && m_HexLandIDs != null && m_HexLandIDs.Length > 0)
        {
            HexLand hl = FTKHub.Instance.GetHexLand(m_HexLandIDs[0]);
            if (hl.GetPOI() && hl.GetPOI().m_MiniHexType == MiniHexInfo.MiniHexType.Dungeon)
            {
                if (GameFlowMC.Instance.IsNexPlayerInSameDungeon(hl.GetPOI()))
                {
                    multipleLevels = true;
                }
                else if (GameDefinition.Instance.m_ModeType == GameDefinition.ModeType.EndlessDungeon)
                {
                    multipleLevels = true;
                }
            }
        }

        SetKeepDiorama(multipleLevels);

        m_WaitForClientAck.Wait("ReturnToOverworld", "Wait for Return To Overworld");
        if (IsMasterClient)
        {
            float wt = m_RetWorldDungeonNoMenu;
            if (_encounterVictory)
            {
                wt = m_RetWorldTimeVictory;
            }

            if (_callFromDialog)
            {
                wt = m_RetWorldDungeonMenu;
            }

            if (multipleLevels)
            {
                wt = 0;
            }

            EncounterSession.Instance.RPC_Clients("StartEndCombatSequence", m_AllClientAtEncounterStart, "Wait for Return To Overworld", false, wt);
        }

        m_EncounterSessionMCFSM.SendEvent("done");
    }

    /// <summary>
    /// On the master it takes players out of combat, marks a cleared dungeon room once, detects a
    /// flee from an enemy hex, and hands off to the current-turn character's owner through
    /// EncounterFinish (or resumes the caller if no encounter started). Every client then drops the
    /// session lists.
    /// </summary>
    private void ReturnToOverworld()
    {
        m_IsInCombat = false;

        if (IsMasterClient)
        {
            if (m_AllCombtatants != null)
            {
                foreach (var pid in m_AllCombtatants)
                {
                    CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(pid);
                    cow.RPCAllSelf("SetInCombat", false);
                }
            }

            bool isInDungeon = false;
            HexLand poiHL = FTKHub.Instance.GetHexLand(m_HexLandIDs[0]);

            if (m_HexLandIDs != null && m_HexLandIDs.Length > 0 &&
                poiHL.GetPOI() &&
                poiHL.GetPOI().m_MiniHexType == MiniHexInfo.MiniHexType.Dungeon)
            {
                isInDungeon = true;
            }

            if (m_EncounterLocation == EncounterLocation.Dungeon && m_IsEncounterCleared)
            {
                MiniHexDungeon d = (MiniHexDungeon)m_POI;
                d.RPCAllSelf("ClearedRoom");
                m_IsEncounterCleared = false;
            }

            bool isFleeing = false;

            CharacterOverworld cowTurn = FTKHub.Instance.GetCharacterOverworldByFID(GameFlowMC.Instance.m_PlayerCurrentTurn);
            if (poiHL.GetPOI() && poiHL.GetPOI() is MiniHexEnemy && m_FleePlayerList.Contains(cowTurn) && cowTurn.m_HexLand == poiHL)
            {
                isFleeing = true;
            }

            if (m_EncounterStarted)
            {
                m_EncounterStarted = false;
                cowTurn.RPCOwner("EncounterFinish", false, isInDungeon, isFleeing, m_ContinueFSM);
            }
            else
            {
                m_ContinueFSM.Continue();
            }
        }

        m_AllCombtatants = null;

        if (m_FightOrder != null)
        {
            m_FightOrder.Clear();
        }
        m_AllCombtatantsAlive.Clear();

        m_FleePlayerList.Clear();
    }

    /// <summary>
    /// Tells each of the leaving client's dummies about the disconnect using the client list from
    /// before removal. The client is then removed from the alive list, combatants, client list,
    /// fight order and the pending acknowledgement, so no later step targets or waits for them.
    /// </summary>
    public void PlayerDisconnect(PhotonPlayer otherPlayer)
    {
        FTKPlayerID[] final = m_AllClientAtEncounterStart;

        foreach (FTKPlayerID pid in m_AllClientAtEncounterStart)
        {
            if (pid.PhotonID == otherPlayer.ID)
            {
                CharacterDummy cd = FTKHub.Instance.GetCharacterOverworldByFID(pid).m_CurrentDummy;
                cd.RPCAllCombat("Disconnect", final, otherPlayer, null);
            }
        }

        FTKUtil.RemoveFIDFromList(m_AllCombtatantsAlive, otherPlayer.ID);

        FTKUtil.RemoveFIDFromArray(ref m_AllCombtatants, otherPlayer.ID);
        FTKUtil.RemoveFIDFromArray(ref m_AllClientAtEncounterStart, otherPlayer.ID);

        FTKUtil.RemoveFightEntryFromList(m_FightOrder, otherPlayer.ID);

        FTKUtil.RemoveFIDFromArray(ref m_WaitForClientAck.m_AllClients, otherPlayer.ID);
        FTKUtil.RemoveIntFromList(m_WaitForClientAck.m_WaitList, otherPlayer.ID);
    }
}
