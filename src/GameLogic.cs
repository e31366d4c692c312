/*
 * Holds the per-match overworld state for a networked hex-map game and coordinates its manager
 * components, the scheduled event timeline, quests, encounter drawing, saving and loading. Map
 * setup runs InitializeHexConnections to link hexes, group bodies of water and build shore lines;
 * InitializePOIMapData, CreateTown, CreatePorts and CreateOceanPois then read those structures.
 * Each turn, UpdateTurn drives the managers one after another on the master client, while
 * UpdateTurnLocal runs a chain of steps and coroutines on the local client that animates the
 * timeline and finally hands control on through a ContinueFSM. Many changes go out as Photon RPCs
 * to all clients including the sender, so the RPC handlers are where shared state actually
 * changes. Saving collects per-player data before writing, and loading reloads the main scene and
 * then restores managers, quests and POIs in a fixed order.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using HutongGames.PlayMaker;
using FullInspector;
using FullSerializer;
using Google2u;
using GridEditor;
using StatsAchievements;

// <summary>
// Main Game Class
// </summary>

public class GameLogic : FTKNetworkMC
{
	public static float HEX_UNIT = 2.8866f;

    /// <summary>
    /// Key shared by WaitForClientReady in DeserializeFinal and ClientReady in DeserializeFinalRPC;
    /// both sides must use the same string for the wait to complete.
    /// </summary>
    private static string DeserializeFinalSync = "DeserializeFinalSync";

	[InspectorDivider][InspectorHeader("Dummys")]
	public float			m_DummyRunSpeed					= 2f;
	public AnimationCurve	m_DummyRunCurve;
	public List<ProficiencyBase.Category>
							m_LimitEnemyBehaviour			= new List<ProficiencyBase.Category>();

	/// <summary>
	/// Both bounds start at the widest possible range; InitializeHexConnections overwrites them
	/// with the real extents of all hex pieces.
	/// </summary>
	[NonSerialized]
	public Vector3			m_MapMinBounds					= -Vector3.one * float.MaxValue;
	[NonSerialized]
	public Vector3			m_MapMaxBounds					= Vector3.one * float.MaxValue;

	public List<Weapon.WeaponType>
							m_AlwaysHitFxDefault			= new List<Weapon.WeaponType>();
	public List<FTK_itembase.ID>
							m_CantSellOrDiscardItems		= new List<FTK_itembase.ID>();

	private static int DEFAULT_MAX_SIDEQUEST_COUNT = 3;
	/// <summary>
	/// Instance-level cap on side quests, defaulting to the static value of three.
	/// </summary>
	public int m_MaxSideQuestCount = DEFAULT_MAX_SIDEQUEST_COUNT;

	/// <summary>
	/// Filled by InitializePOIMapData with the mean position of each realm's big hexes, then used
	/// to measure realm-to-realm distances.
	/// </summary>
	[NonSerialized]
	public Dictionary<FTK_realm.ID,Vector3> m_RealmAverageCenters = new Dictionary<FTK_realm.ID,Vector3>();

	[NonSerialized]
	public float m_Duration = 0f;
	
	[NonSerialized]
	public SharedUnlocks[] m_SharedUnlocks;

	/// <summary>
	/// When set, Save appends an increasing three-digit index to the resume filename so each save
	/// gets its own file.
	/// </summary>
	[NonSerialized]
	public bool m_IsDebugSaveFile;
	private int m_DebugSaveFileIndex;

	/// <summary>
	/// Cached singleton behind the Instance property.
	/// </summary>
	private static GameLogic			gGameLogic;

	/// <summary>
	/// These statics survive the scene reload done by LoadGame, LoadMap and RestartFadeOutFinish;
	/// gAction tells CheckLoadGame in the new scene what to do with gLoadFilename, and is cleared
	/// once handled.
	/// </summary>
	public static string				gAction = string.Empty;
	public static string				gLoadFilename = string.Empty;
	public static GameMode 				gGameMode = GameMode.SinglePlayer;
	public static int					gGamePlayed = 0;
	public static bool					gEnableGreyWorld = true;

	private bool 						m_IsFirstFrame = true;

	/// <summary>
	/// Bit flags, so one value can be both Unlocked and Revealed (0x01 | 0x02 = 0x03).
	/// </summary>
	[Flags]
	public enum SharedUnlocks
	{
		Unlocked=0x01,
		Revealed=0x02
	}

	public enum GameMode
	{
		SinglePlayer,
		Multiplayer,
		LocalMultiplayer
	}

	public enum EventType
	{
		None = -1,
		Chaos,
		Scourge,
		Kraken
	}

	/// <summary>
	/// One entry on the event timeline: its kind, how many rounds remain until it fires, and the
	/// hex it targets, which the Scourge case reads. QueueEventRPC keeps the list sorted by
	/// m_RoundCount with no two entries sharing a round.
	/// </summary>
	public class ScheduleEvent
	{
		[FTKSerialize]
		public EventType m_Type;
		[FTKSerialize]
		public int m_RoundCount;
		[FTKSerialize]
		public HexLandID m_HexlandID;

		public ScheduleEvent (EventType _t, int _r, HexLandID _hexID)
		{
			m_Type = _t;
			m_RoundCount = _r;
			m_HexlandID = _hexID;
		}
	}

	[InspectorDivider][InspectorHeader("Managers")]
	public HazardHexManager			m_HazardHexManager; // HazardHexing
	public AlluringPoolManager		m_AlluringPoolManager; // Alluringing
	public TownManager				m_TownManager;
	public DayManager				m_DayManager;
	public HauntManager				m_HauntManager;
	public SanctumManager			m_SanctumManager;
	public MiscManager				m_MiscManager;
	public VolcanoManager			m_VolcanoManager;
	public EnemyManager				m_EnemyManager;
	public GameEventManager			m_GameEventManager;
	public WeatherManager			m_WeatherManager;
	public MiniEncounterManager		m_MiniEncounterManager;
	/// <summary>
	/// Every GameLogicManagerBase found under this object in Awake, in hierarchy order; that order
	/// is the order of initialization, turn updates and state serialization.
	/// </summary>
	[NonSerialized]
	public List<GameLogicManagerBase> m_Managers;

	/// <summary>
	/// POIs grouped by type; AddPOI and GetPOIList create a type's list on first use.
	/// </summary>
	[NonSerialized]
	public Dictionary<MiniHexInfo.MiniHexType, List<MiniHexInfo>> m_MiniHexList = new Dictionary<MiniHexInfo.MiniHexType, List<MiniHexInfo>>();
	
	public PlayMakerFSM				m_DungeonFlow;	
	public DungeonScroller			m_DungeonScroller;
	public DamageCalculator			m_DamageCalculator;

	public List<HexLand>		m_AllLandHexes 			= new List<HexLand>();
	public List<HexLand>		m_AllWaterHexes			= new List<HexLand>();
	public List<HexLand> 		m_AllNonWalkableHexes	= new List<HexLand>();
	public List<HexLand> 		m_AllPortsShoreHexes	= new List<HexLand>();
	public List<HexLand> 		m_AllShoreHexes			= new List<HexLand>();
	/// <summary>
	/// ResetMapInfo seeds this with an empty list for every realm ID so lookups by realm never
	/// miss.
	/// </summary>
	public Dictionary<FTK_realm.ID, List<HexLand>> m_HexInRealm = new Dictionary<FTK_realm.ID, List<HexLand>>();
	public Dictionary<FTK_realm.ID, List<HexInfo>> m_BigHexInRealm = new Dictionary<FTK_realm.ID, List<HexInfo>>();
	[NonSerialized]
	public Dictionary<FTK_realm.ID, Dictionary<FTK_realm.ID, float>> m_RealmDistances = new Dictionary<FTK_realm.ID, Dictionary<FTK_realm.ID, float>>();

	/// <summary>
	/// Per-realm big hexes that may hold story quest destinations, filled at the end of
	/// InitializeHexConnections.
	/// </summary>
	public Dictionary<FTK_realm.ID, List<HexInfo>> m_StoryQuestRealmQueue = new Dictionary<FTK_realm.ID, List<HexInfo>>();

	/// <summary>
	/// Each inner list is one ordered run of connected shore hexes built by BuildShoreLine;
	/// CreatePorts walks these runs to place docks.
	/// </summary>
	public List<List<HexLand>> 	m_PortsShoreLines	= new List<List<HexLand>>(); // a ship bay
	/// <summary>
	/// Each inner list is one connected group of water-realm big hexes found by flood fill in
	/// InitializeHexConnections.
	/// </summary>
	public List<List<HexInfo>> 	m_BodiesOfWater		= new List<List<HexInfo>>(); // the world of water

	public List<AirShip> m_AirShips = new List<AirShip>();

	/// <summary>
	/// Set by a manager through SetWaitRound to make UpdateTurnCR pause after that manager's
	/// UpdateTurn, and cleared with ResumeWaitRound.
	/// </summary>
	private bool				m_GameLogicUpdating = false;

	[NonSerialized]
	[ExplicitSync]
	public GameMode					m_GameMode						= GameMode.SinglePlayer;	// Only master client sync
	[NonSerialized][FTKSerialize]
	public FTKPlayerID				m_CurrentPlayer					= FTKPlayerID.Null;			// Current player ID. Only Master Client sync
	/// <summary>
	/// Last quest ID handed out by RegisterQuest; it starts at -1 so the first quest gets 0.
	/// </summary>
	[NonSerialized][FTKSerialize]
	public int						m_QuestID						= -1;
	/// <summary>
	/// Quests by ID on every client; story quests are stored under negative keys.
	/// </summary>
	[NonSerialized]
	public Dictionary<int, Quest>	m_QuestTable					= new Dictionary<int, Quest>();
	[NonSerialized][FTKSerialize]
	public HexLandID				m_StartTownID					= HexLandID.NullHexLandID;			// All Client sync at start of the game
	[NonSerialized]
	public string					m_PhotonDisconnectCause			= string.Empty;
	[FTKSerialize]
	public Dictionary<FTK_statistic.ID, int>
									m_PerRunStats					= new Dictionary<FTK_statistic.ID, int>();

	/// <summary>
	/// Saved form of the dungeon entrant and dungeon hex; ClientDeserializeFinalRPC turns them back
	/// into GameFlow references.
	/// </summary>
	[NonSerialized][FTKSerialize]
	public FTKPlayerID				m_DungeonEnterCow				= FTKPlayerID.Null;
	[NonSerialized][FTKSerialize]
	public HexLandID				m_DungeonEntered				= HexLandID.NullHexLandID;

	[NonSerialized]
	public bool						m_GameAborted					= false;					// If someone left
	[NonSerialized]
	public bool						m_FirstTurn						= true;						// First Turn
	[NonSerialized]
	public bool						m_FirstFrameAfterResChange		= true;
	/// <summary>
	/// Seed that InitializeHexConnections feeds to m_MapGenRandom so all clients produce the same
	/// map random sequence.
	/// </summary>
	[NonSerialized][ExplicitSync]
	public int						m_MapGenRandomSeed 				= 0;		// Only master client sync
	/// <summary>
	/// Counter polled by WaitForDecayFinishRPC_CR, whose continuation runs once it drops to zero.
	/// </summary>
	[NonSerialized]
	public int						m_DecayingHexCount				= 0;

	// GameFlow's IncreaseChaos Temp Variables
	private ContinueFSM				m_UpdateTurnCFM					= null;
	/// <summary>
	/// These two carry the continuation and round flag from UpdateTurnLocal across the animation
	/// steps until UpdateTurnLocal_2 uses them.
	/// </summary>
	private bool					m_TmpIsNewRound					= false;

	public FTKRandom				m_MapGenRandom;
	/// <summary>
	/// Per-player data gathered by ReceivePlayerSerializeData; the save file is written once it has
	/// an entry for each in-game player.
	/// </summary>
	private Dictionary<FTKPlayerID, PlayerSerialize>
									m_PlayerSerializeData			= new Dictionary<FTKPlayerID, PlayerSerialize>();
	private string					m_SaveGameFilename				= string.Empty;
	private bool 					m_IsAutoSave					= false;

	private string 					m_ScreenshotFilename			= string.Empty;
	/// <summary>
	/// For autosaves the screenshot write is deferred and flushed later in RestartFadeOutFinish.
	/// </summary>
	private bool					m_DelaySaveScreenShot			= false;

	/// <summary>
	/// Timeline of upcoming events; QueueEventRPC keeps it ordered and AdvanceScheduleEvent counts
	/// it down.
	/// </summary>
	[FTKSerialize]
	public List<ScheduleEvent>		m_ScheduleEvents				= new List<ScheduleEvent>();
    [NonSerialized]
	public List<HexLand>			m_InRangeHexLand				= new List<HexLand>();
    [NonSerialized]
	public List<CharacterEventListener>
									m_InRangeCharacters				= new List<CharacterEventListener>();
	/// <summary>
	/// Manager name mapped to that manager's serialized state string, rebuilt in
	/// StateDataSerializePrepare before each save.
	/// </summary>
	[FTKSerialize]
	public Dictionary<String, String>
									m_ManagersData					= null;
	/// <summary>
	/// Visibility and navigator scale each character had before DimWorld changed them, put back by
	/// UndimWorld.
	/// </summary>
	private Dictionary<CharacterOverworld, bool>
									m_CowDimStates					= new Dictionary<CharacterOverworld, bool>();
	private Dictionary<CharacterOverworld, float>
									m_CowDimScales					= new Dictionary<CharacterOverworld, float>();
	private System.Action			m_DeserializeFinalAction		= null;

	private bool					m_InRangeShowing				= false;
	private MiniHexInfo				m_DimVehicle					= null;

	/// <summary>
	/// Four parallel arrays for recreating POIs on resume, filled by separate ResumeObjectList
	/// calls and indexed together by ResumeMiniHex.
	/// </summary>
	private object[]				ResumeObjects;
	private object[]				ResumeVids;
	private object[]				ResumeInitParams;
	private object[]				ResumeObjectState;

	private bool					m_DoReconnect;

	[NonSerialized]
	public bool m_HasFocus = true;

	[InspectorDivider][InspectorHeader("Cow Movement")]
	public float		m_GroupRadius		= 0.2f;
	public float		m_MicroMoveSpeed	= 0.1f;
	public float		m_HexAttackPosScale	= 0.3f;
	public float		m_HexSneakDist		= 0.2f;

	[InspectorDivider][InspectorHeader("Cloud")]
	public int			m_PlayerRevealRadius	= 3;
	public int			m_SpellRevealRadius		= 3;
	public Vector3		CloudRevealDirection	= new Vector3(0f, 1f, 0.5f);

	public int			m_MinCloudReveal		= 2;
	public float		m_HexLandCloudRadius	= 3f;

	public float		m_CloudRevealRatio		= 0.4f;
	public float		m_LookAtTurnRate		= 0.2f;

	[InspectorDivider][InspectorHeader("Map Generation")]
	public float		m_MapBoundScale			= 0.8f;

	[InspectorDivider][InspectorHeader("Penalty")]
	public float		m_PoisonStatPenalty = 0.05f;
	public int			m_PoisonDmgPerLvl = 3;
	public float		m_CurseStatMultiplier = 0.65f;
	public float		m_TownTeleportSkillMod = 0.02f;

	[InspectorDivider][InspectorHeader("Misc")]
	public int			m_EncounterScanRadius = 2;
	public float		m_WeaponBaseCritChance = 0.05f;

 	[InspectorHeader("Enemy Spawning")]
 	[InspectorTooltip("The percent of total realm enemies to start on the map when morning comes")]
	public float		m_StartMorningEnemyPercent = 0.6f;
 	[InspectorTooltip("The percent of total realm enemies to start on the map when night comes")]
	public float		m_StartNightEnemyPercent = 0.7f;
	public int			m_HoboCharityPrice = 40;
	public int			m_SideQuestLifeTime = 20;

	/// <summary>
	/// Finds the scene's GameLogic on first access and caches it; it stays null until such an
	/// object exists.
	/// </summary>
	public static GameLogic Instance
	{
		get
		{
			if (gGameLogic == null)
			{
				gGameLogic = FindObjectOfType<GameLogic>();
			}
			return gGameLogic;
		}
	}

	public bool IsSinglePlayer()	    { return (m_GameMode == GameMode.SinglePlayer); }
	public bool IsMultiplayer()		    { return (m_GameMode == GameMode.Multiplayer); }
	public bool IsLocalMultiplayer()	{ return (m_GameMode == GameMode.LocalMultiplayer); }

	public CharacterOverworld GetCurrentCOW()
	{
		return FTKHub.Instance.GetCharacterOverworldByFID(m_CurrentPlayer);
	}

	public CharacterOverworld GetCurrentCombatCOW()
	{
        // Reads the character from the global PlayMaker variable compCombatOverworld, so it is
        // only as current as whatever FSM last wrote it.
        return (CharacterOverworld)FsmVariables.GlobalVariables.GetFsmObject("compCombatOverworld").Value;
	}

	/// <summary>
	/// Adds the POI to the list for its type, creating that list the first time the type is seen.
	/// </summary>
	public void AddPOI(MiniHexInfo _mini)
	{
		MiniHexInfo.MiniHexType mType = _mini.m_MiniHexType;
		if (!m_MiniHexList.ContainsKey(mType))
		{
			m_MiniHexList[mType] = new List<MiniHexInfo>();
		}
		System.Collections.IList minis = m_MiniHexList[_mini.m_MiniHexType];
		minis.Add(_mini);
	}

	// No need to actually send anything over for clients to know that there is a POI. ie: HexFight
	public void RemovePOI(MiniHexInfo _mini)
	{
		// The type's list must already exist through AddPOI or GetPOIList, otherwise the
		// dictionary lookup throws.
		m_MiniHexList[_mini.m_MiniHexType].Remove(_mini);
	}

	/// <summary>
	/// Never returns null: an unseen type gets an empty list stored and returned, so callers may
	/// add to it directly.
	/// </summary>
	public List<MiniHexInfo> GetPOIList(MiniHexInfo.MiniHexType _t)
	{
		if (!m_MiniHexList.ContainsKey(_t))
		{
			m_MiniHexList[_t] = new List<MiniHexInfo>();
		}
		return m_MiniHexList[_t];
	}

	/// <summary>
	/// Linear search of the town POIs, casting every entry of the Town list to MiniHexTown; returns
	/// null when no town has the ID.
	/// </summary>
	public MiniHexTown GetTown(FTK_townStats.ID _townID)
	{
		List<MiniHexInfo> minis = GetPOIList(MiniHexInfo.MiniHexType.Town);
		foreach (MiniHexInfo mini in minis)
		{
			MiniHexTown town = (MiniHexTown)mini;
			if (town.m_ID == _townID)
			{
				return town;
			}
		}
		return null;
	}

	public List<MiniHexTown> GetRealmTowns (FTK_realm.ID _realm)
	{
		List<MiniHexInfo> minis = GetPOIList(MiniHexInfo.MiniHexType.Town);
		List<MiniHexTown> ret = new List<MiniHexTown>();
		foreach (MiniHexInfo mini in minis)
		{
			MiniHexTown town = (MiniHexTown)mini;
			if (town.m_HexLand.m_HexInfo.m_Realm == _realm)
			{
				ret.Add(town);
			}
		}
		return ret;
	}

	/// <summary>
	/// Example: a realm radius of 3 becomes 2 only when it is both night and raining; either
	/// condition alone leaves it at 3.
	/// </summary>
	public int GetCombatRadius(FTK_realm.ID _realm)
	{
		int combatRadius = FTK_realmDB.GetDB().GetEntry(_realm).m_CombatRadius;
		if (FTKHub.Instance.m_TimeOfDayProperties.IsItNight() && m_WeatherManager.IsItRaining())
		{
			combatRadius--;
		}
		return combatRadius;
	}

	/// <summary>
	/// Linear search by dungeon ID returning the first match, or null with a log line.
	/// </summary>
	public MiniHexDungeon GetSpecificDungeon(FTK_dungeonEncounter.ID _dungeon)
	{
		List<MiniHexInfo> minis = GetPOIList(MiniHexInfo.MiniHexType.Dungeon);
		foreach (MiniHexInfo mini in minis)
		{
			MiniHexDungeon dungeon = (MiniHexDungeon)mini;
			if (dungeon.m_ID == _dungeon)
			{
				return dungeon;
			}
		}
		Debug.Log(_dungeon + " does not exist in game");
		return null;
	}

	/// <summary>
	/// Returns the first dungeon of Main type whose hex lies in the realm, or null with an error
	/// log.
	/// </summary>
	public MiniHexDungeon GetRealmMainDungeon(FTK_realm.ID _realm)
	{
		List<MiniHexInfo> minis = GetPOIList(MiniHexInfo.MiniHexType.Dungeon);
		foreach (MiniHexInfo mini in minis)
		{
			MiniHexDungeon dungeon = (MiniHexDungeon)mini;
			if (dungeon.m_Type == MiniHexDungeon.DungeonType.Main && dungeon.m_HexLand.m_HexInfo.m_Realm == _realm)
			{
				return dungeon;
			}
		}
		Debug.LogError("Main dungeon not found in: " + _realm.ToString());
		return null;
	}

	/// <summary>
	/// Averages the world positions of each realm's big hexes; for example hexes at x = 0, 10 and
	/// 20 give a center at x = 10.
	/// </summary>
	public Dictionary<FTK_realm.ID, Vector3> GetAverageRealmPositions ()
	{
		Dictionary<FTK_realm.ID, Vector3> ret = new Dictionary<FTK_realm.ID, Vector3>();
		foreach (FTK_realm.ID id in Instance.m_BigHexInRealm.Keys)
		{
			Vector3 total = Vector3.zero;
			foreach (HexInfo h in Instance.m_BigHexInRealm[id])
			{
				total += h.transform.position;
			}
			total /= Instance.m_BigHexInRealm[id].Count;
			ret.Add(id, total);
		}
		return ret;
	}

	/// <summary>
	/// Empties the flow's hex lists and replaces every map collection here with a new instance, so
	/// references held elsewhere to the old lists keep their old contents.
	/// </summary>
	public void ResetMapInfo()
	{
		GameFlowMC.Instance.m_HexInfos.Clear();
		GameFlowMC.Instance.m_BorderHexInfos.Clear();
		
		GameFlowMC.Instance.m_HexInfoLand.Clear();
		GameFlowMC.Instance.m_HexInfoWater.Clear();
		
		m_AllLandHexes			= new List<HexLand>();
		m_AllWaterHexes 		= new List<HexLand>();
		m_AllNonWalkableHexes	= new List<HexLand>();

		m_HexInRealm			= new Dictionary<FTK_realm.ID, List<HexLand>>();
		m_BigHexInRealm			= new Dictionary<FTK_realm.ID, List<HexInfo>>();

		m_StoryQuestRealmQueue	= new Dictionary<FTK_realm.ID, List<HexInfo>>();

		m_PortsShoreLines		= new List<List<HexLand>>();
		m_BodiesOfWater			= new List<List<HexInfo>>();

		// Every realm ID gets an empty list so later code can add without checking.
		foreach (FTK_realm.ID id in Enum.GetValues(typeof(FTK_realm.ID)))
		{
			m_HexInRealm[id] = new List<HexLand>();
		}
		m_MiniHexList = new Dictionary<MiniHexInfo.MiniHexType, List<MiniHexInfo>>();
	}

	/// <summary>
	/// Resets map data, publishes this object and the dungeon scroller as PlayMaker globals, and
	/// captures the manager list that every later manager loop walks.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		ResetMapInfo();

		FTKUtil.SetFSMGlobalObject("compGameLogic", Instance);
		FTKUtil.SetFSMGlobalObject("compDungeonScroller", Instance.m_DungeonScroller);

		GameLogicManagerBase[] managers = GetComponentsInChildren<GameLogicManagerBase>();
		m_Managers = new List<GameLogicManagerBase>(managers.Length);
		foreach (GameLogicManagerBase man in managers)
		{
			m_Managers.Add(man);
		}

		m_IsFirstFrame = true;
	}

	//
	// PUBLICLY ACCESSIBLE METHODS
	//

	public void InitializeGame(bool _isLoadGame)
	{
		// Lets each manager set up for a new or a loaded game, then refreshes the timeline
		// display.
		foreach (GameLogicManagerBase man in m_Managers)
		{
			man.Initialize(_isLoadGame);
		}

		uiGameTrackerHUD.Instance.m_ConveyorBelt.UpdateConveyorBelt();		
	}

	//
	// RPC CALLABLE METHODS
	//
	[PunRPC]
	public void QueueEventRPC (EventType _t, int _roundFromNow, HexLandID _hexID)
	{
		// Inserts an event so the list stays ordered by round with no shared rounds; a clash
		// pushes the new event one round later and the scan goes on. Example: rounds 2, 3, 5 and a
		// new event at 2: it meets 2 and becomes 3, meets 3 and becomes 4, then 5 is larger so it
		// is inserted before it, giving 2, 3, 4, 5.
		int idx = -1;
		for (int i = 0; i < m_ScheduleEvents.Count; i++)
		{
			ScheduleEvent sce = m_ScheduleEvents[i];
			if (_roundFromNow < sce.m_RoundCount) // Compare and push
			{
				idx = i;
				break;
			}
			else if (_roundFromNow == sce.m_RoundCount) // Increment self and continue
			{
				_roundFromNow++;
				continue;
			}
		}
		// No later round was found, so the event goes at the end.
		if (idx == -1)
		{
			m_ScheduleEvents.Add(new ScheduleEvent(_t, _roundFromNow, _hexID));
		}
		else
		{
			m_ScheduleEvents.Insert(idx, new ScheduleEvent(_t, _roundFromNow, _hexID));
		}

		uiGameTrackerHUD.Instance.m_ConveyorBelt.UpdateConveyorBelt();
	}
	/// <summary>
	/// Sends the request to all clients including this one so every timeline stays identical.
	/// </summary>
	public void QueueEvent(EventType _t, int _roundFromNow, HexLandID _hexID = null)
	{
		RPCAllSelf("QueueEventRPC", _t, _roundFromNow, _hexID);
	}

	public bool ScheduleEventsHasEventType (EventType _type)
	{
		foreach (ScheduleEvent sce in m_ScheduleEvents)
		{
			if (sce.m_Type == _type)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Removes up to _amount events of the type, earliest first, with the amount capped at the list
	/// length. The foreach is left right after each Remove, so the list is never enumerated after
	/// being changed.
	/// </summary>
	[PunRPC]
	public void RemoveEventOfType(EventType _type, int _amount)
	{
		_amount = Mathf.Min(_amount, m_ScheduleEvents.Count);

		bool changed = false;
		for (int i = 0; i < _amount; i++)
		{
			foreach (ScheduleEvent sce in m_ScheduleEvents)
			{
				if (sce.m_Type == _type)
				{
					m_ScheduleEvents.Remove(sce);
					changed = true;
					break;
				}
			}
		}

		if (changed)
		{
			uiGameTrackerHUD.Instance.m_ConveyorBelt.UpdateConveyorBelt();
		}
	}

	//
	// QUEST TABLE
	//
	public void RegisterQuest(Quest _quest)
	{
		// Takes the next ID from the counter and stores the quest locally before sending it to the
		// other clients. Example: counter at 4 gives a side quest ID 5, or -5 for a story quest.
		_quest.m_QuestID = ++m_QuestID;

		// Story Quest need to have negative value to make it id unique from genericQuests in gfx.
		if (_quest.m_StoryQuest != null)
		{
			_quest.m_QuestID *= -1;
		}
        
		m_QuestTable[_quest.m_QuestID] = _quest;

        RPCAllButSelf("RegisterQuestRPC", _quest);
    }

	/// <summary>
	/// Other clients store the quest under the ID the sender chose and then run its
	/// post-deserialize setup.
	/// </summary>
	[PunRPC]
	public void RegisterQuestRPC(Quest _quest)
	{
		m_QuestTable[_quest.m_QuestID] = _quest;
		_quest.PostDeserialized();
	}

	/// <summary>
	/// Applies the destinations locally first, then sends the same values to the other clients.
	/// </summary>
	public void SyncQuestDestination(int _qid, HexLandID _hid, HexLandID _hid2)
	{
		SyncQuestDestinationRPC(_qid, _hid, _hid2);
		RPCAllButSelf("SyncQuestDestinationRPC", _qid, _hid, _hid2);
	}

	/// <summary>
	/// Sets both destinations and derives their realms from the hexes, so both IDs must resolve to
	/// hexes; then rebuilds the quest's message parameters.
	/// </summary>
	[PunRPC]
	public void SyncQuestDestinationRPC(int _qid, HexLandID _hid, HexLandID _hid2)
	{
		Quest quest = m_QuestTable[_qid];
		quest.m_Destination = _hid;
		quest.m_Destination2 = _hid2;

		quest.m_DestRealm	= quest.m_Destination.GetHexLand().m_HexInfo.m_Realm;
		quest.m_DestRealm2	= quest.m_Destination2.GetHexLand().m_HexInfo.m_Realm;

		quest.SetMessageParams();
	}

	public void RemoveQuests(int[] _qids, bool _isCompleted)
	{
		RPCAllSelf("RemoveQuestsRPC", _qids, _isCompleted);
	}

	/// <summary>
	/// Runs on every client with the same ID list.
	/// </summary>
	[PunRPC]
	public void RemoveQuestsRPC(int[] _qids, bool _isCompleted)
	{
		foreach (int qid in _qids)
		{
			RemoveQuest(qid, _isCompleted);
		}
	}

	/// <summary>
	/// Marks the quest, clears the second destination's highlight, updates side-quest tracking or
	/// story rewards, and removes or decays its markers. The ID must be present in m_QuestTable.
	/// </summary>
	private void RemoveQuest(int _qid, bool _isCompleted)
	{
		Quest quest = m_QuestTable[_qid];
		quest.m_IsCompleted = _isCompleted;

		// Destination2 may not be known before Destination reached.
		// Just make sure it is removed in the end
		if (!HexLandID.IsNull(quest.m_Destination2))
		{
			if (quest.m_Destination2.GetHexLand().m_POI)
			{
				quest.m_Destination2.GetHexLand().m_POI.HighlightHex(false);
			}
		}

		// Quests without a story part, and story quests that became side quests, are handled as
		// side quests.
		if (!quest.IsStoryQuest() || quest.m_StoryQuest.m_BecomeSideQuest)
		{
			if (_isCompleted)
			{
				FTKGameStats.Inst.m_SideQuestCompleted++;
				StatsAchievements.StatsAchievements.TryPlayerStatisticAddValue(FTK_statistic.ID.STAT_SIDE_QUESTS_COMPLETED, 1);
			}

			// Side Quest.
			GameEventManager.Instance.m_SideQuestIDs.Remove(_qid);
			uiGameTrackerHUD.Instance.RefreshSideQuestDisplay();
		}
		else if (_isCompleted)
		{
            // Story Quest
            GameStage stage = GameDefinition.Instance.GetGameStage();		
			// XP is given only on the master client, and characters waiting to respawn get none.
			if (quest.m_StoryQuest.m_XpReward != 0 && IsMasterClient)
			{
				int xp = stage.GetXpReward(quest.m_StoryQuest.m_XpReward, FTK_progressionTier.ID.None);
				foreach (CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds)
				{
					if (!cow.m_WaitForRespawn)
					{
						cow.m_CharacterStats.UpdateXP(xp);
					}
				}
			}

			// Add Achievement
			{
				FTK_achievement.ID achievementID = (FTK_achievement.ID)FTKUtil.GetGridEditorIDValue<FTK_achievement.ID>(quest.m_StoryQuest.m_AchievementID);
				StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved(achievementID, true);
			}
		}

		// Remove Marker
		if (quest.m_CommenceAtRound >= 0)
		{
			// Markers exist only for quests that have commenced, meaning a round of zero or more;
			// destination-based types clear the marker on the destination POI if it holds one for
			// this quest.
			switch (quest.m_Type)
			{
				// Destination based quest
				case Quest.Type.Visit:
				case Quest.Type.Delivery:
				case Quest.Type.Bounty:
				case Quest.Type.Dungeon:
				case Quest.Type.MiniEncounter:
					MiniHexInfo poi = quest.m_Destination.GetHexLand().m_POI;
					if (poi && poi.m_QuestMarkers.ContainsKey(quest.m_QuestID))
					{
						poi.SetQuestMarker(false, quest.m_QuestID);
					}
					break;
				// Special Destination based quest
				case Quest.Type.Fetch:
				case Quest.Type.Fetch2:
					// For fetch quests the marker sits on the first destination until the item is
					// picked up, then on the second destination.
					MiniHexInfo poi2 = quest.m_Destination.GetHexLand().m_POI;
					if (quest.m_IsItemPickedUp)
					{
						poi2 = quest.m_Destination2.GetHexLand().m_POI;
					}
					if (poi2)
					{
						poi2.SetQuestMarker(false, quest.m_QuestID);
					}
					break;
			}

			// Destroy After destination is reached
			if (quest.m_Type == Quest.Type.Bounty && !quest.IsStoryQuest())
			{
				// Bounty hexes of side quests decay for everyone once the quest ends.
				MiniHexInfo poi = quest.m_Destination.GetHexLand().m_POI;
				if (poi)
				{
					poi.RPCAllSelf("DecayHexRPC", FTK_hexDecayTime.ID.Slow);
				}
			}

			// Remove Story Quest Markers
			if (quest.IsStoryQuest())
			{
				if (quest.m_Type == Quest.Type.Visit || quest.m_Type == Quest.Type.Delivery)
				{
					if (quest.m_StoryQuest.m_VisitType == Quest.VisitType.RealmMiniEncounter)
					{
						MiniEncounter me = (MiniEncounter)quest.m_Destination.GetHexLand().GetPOI();
						if (quest.m_StoryQuest.m_DestroyOnVisit && !me.m_Decaying)
						{
							me.RPCAllSelf("DecayHexRPC", FTK_hexDecayTime.ID.Slow);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Sends a SendGameData request carrying this player's Photon ID.
	/// </summary>
	public void JoinGame()
	{
		RPC("SendGameData", PhotonNetwork.player.ID);
	}
	public bool IsWaiting()
	{
		return m_GameLogicUpdating;
	}
	public void SetWaitRound ()
	{
		m_GameLogicUpdating = true;
	}
	public void ResumeWaitRound ()
	{
		m_GameLogicUpdating = false;
	}
	/// <summary>
	/// Only the master client runs the manager updates; every caller logs the round summary when a
	/// new round starts.
	/// </summary>
	public void UpdateTurn(bool _isNewRound)
	{
		if (IsMasterClient)
		{
			StartCoroutine(UpdateTurnCR(_isNewRound));
		}
		if (_isNewRound)
		{
			Debug.Log(
				"Game Round: " + GameFlow.Instance.m_RoundCount
				+ ", Stage Percent: " + (FTKUtil.RoundToInt(GameDefinition.Instance.GetGameStage().GetStagePassedPercent() * 100f).ToString()) + "%"
				+ ", Stage Progression: " + GameDefinition.Instance.GetGameStage().GetCurrentProgressionTier()
				+ ", Player Progression: " + GridEditor.FTK_progressionTierDB.GetDB().GetNaturalProgressionTierOfParty());
		}
        
    }

	/// <summary>
	/// Calls each manager's UpdateTurn in order and, if that manager called SetWaitRound, yields
	/// frame by frame until ResumeWaitRound, so managers never overlap. The flow flag is cleared at
	/// the end to mark the turn update finished.
	/// </summary>
	private IEnumerator UpdateTurnCR(bool _isNewRound)
	{
		float t = Time.realtimeSinceStartup;
		foreach (GameLogicManagerBase man in m_Managers)
		{
			man.UpdateTurn(_isNewRound);
			float tt = Time.realtimeSinceStartup;
			while (IsWaiting())
			{
				yield return null;
			}
			t = Time.realtimeSinceStartup;
		}
        
        // Turn update has ended
        GameFlowMC.Instance.m_GameLogicUpdating = false;
	}

	/// <summary>
	/// Counts every event down one round and drops the head once it goes below zero; only the head
	/// is checked. Example: rounds 0 and 2 become -1 and 1, and the first is removed.
	/// </summary>
	public void AdvanceScheduleEvent ()
	{
		foreach (GameLogic.ScheduleEvent sce in m_ScheduleEvents)
		{
			sce.m_RoundCount--;
		}
		if (m_ScheduleEvents.Count > 0 && m_ScheduleEvents[0].m_RoundCount < 0)
		{
			m_ScheduleEvents.RemoveAt(0);
		}
	}

	/// <summary>
	/// First step of the local turn chain: removes quest-marker holders with no markers and no
	/// children, stores the continuation and round flag, and shifts the timeline on a new round
	/// after the first turn before continuing in UpdateTurnLocal_1.
	/// </summary>
	public void UpdateTurnLocal (bool _isNewRound, ContinueFSM _cfm)
	{
		// Destroy QuestMarkers that is not being used anywhere
		foreach (Transform quests in uiQuestMarkerManager.Instance.transform)
		{
			uiMarkerHolder mh = quests.GetComponent<uiMarkerHolder>();
			if (mh && mh.m_MarkerCount == 0 && quests.childCount == 0)
			{
				Destroy(quests.gameObject);
			}
		}

		m_UpdateTurnCFM		= _cfm;
		m_TmpIsNewRound			= _isNewRound;

		if (_isNewRound && !m_FirstTurn)		// conveyour belt shift
		{
			uiGameTrackerHUD.Instance.m_ConveyorBelt.Advance(new ContinueFSM(UpdateTurnLocal_1, ContinueFSM.WaitClients.Self));
		}
		else
		{
			UpdateTurnLocal_1();
		}

		m_FirstTurn = false;
	}
	
	/// <summary>
	/// Checks whether the head event fires this round, meaning a round count of 0. Chaos and Kraken
	/// animate a chaos marker unless chaos is already full; Scourge runs the haunt sequence. Those
	/// animations call UpdateTurnLocal_2 themselves; otherwise it is called here after any
	/// tutorials.
	/// </summary>
	private void UpdateTurnLocal_1 ()
	{
		// Check if new COW is getting anything that is scheduled to arrive on the conveyer belt
		bool doAnim = false;

		if (m_ScheduleEvents.Count > 0)
		{
			ScheduleEvent sce = m_ScheduleEvents[0];
            if (sce.m_RoundCount == 0)
            {
                switch(sce.m_Type)
                {
                    case EventType.Chaos:
                    case EventType.Kraken:
                        if (!GameFlow.Instance.FullChaos)
						{
							doAnim = true;
							// Only the master sets the shared flag saying the chaos increase
							// should show.
							if (IsMasterClient)
	                        {
		                        GameFlowMC.Instance.m_ShowChaosIncr = true;
	                        }
							StartCoroutine(AnimateIncrChaosCR());
				        }
                        break;
                    case EventType.Scourge:
				        doAnim = true;

				        HexLandID hexId = m_ScheduleEvents[0].m_HexlandID;
				        StartCoroutine(HauntActivateSequence(hexId));
                        break;
                }
            }
        }

		if (!doAnim)
		{
            if (GameFlow.Instance.m_RoundCount > FTKHelp.FTKTutorial.Instance.m_ShowTimeLineRound)
            {
                FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.Timeline);
            }

            // Shows the scourge tutorial for the first scourge on the belt's visible squares if it
            // is no more than the tutorial's round away.
            foreach (ScheduleEvent sce in Instance.m_ScheduleEvents)
            {
		        if (sce.m_RoundCount < uiGameTrackerHUD.Instance.m_ConveyorBelt.m_Squares.Count && sce.m_Type == EventType.Scourge)
			    {
					if (sce.m_RoundCount <= FTKHelp.FTKTutorial.Instance.m_ShowScourgeRound)
					{
						FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.Scourges);
					}
					break;
			    }
            }

			UpdateTurnLocal_2();
		}
	}

	/// <summary>
	/// Last step of the chain; it is an RPC so HauntMessageCompleted can run it on all clients.
	/// Updates the day cycle with the stored round flag and passes the stored continuation to the
	/// timeline.
	/// </summary>
	[PunRPC]
	private void UpdateTurnLocal_2 ()
	{
		OverworldCamera.Instance.m_RtsCamera.m_TargetShift = 0f;

		m_DayManager.UpdateTurn(m_TmpIsNewRound);
		uiGameTrackerHUD.Instance.SetCurrentGameTimeDisplay();

		// HUD scrolling will be called from conveyer object
		uiGameTrackerHUD.Instance.m_ConveyorBelt.UpdateTurn(m_UpdateTurnCFM);
	}

	/// <summary>
	/// Waits briefly, clears the current timeline square and the head event's type, and points the
	/// camera at the haunt. The master activates it and, after a second, shows the haunt message
	/// whose completion sends UpdateTurnLocal_2 to every client. With no haunt POI on the hex, the
	/// chain continues locally at once.
	/// </summary>
	private IEnumerator HauntActivateSequence (HexLandID _hexID)
	{
		HexLand hl = FTKHub.Instance.GetHexLand(_hexID);
		MiniHexHaunt haunt = null;
		if (hl.GetPOI() && (hl.GetPOI() is MiniHexHaunt))
		{
			haunt = (MiniHexHaunt)hl.GetPOI();
		}

		if (haunt)
		{
			yield return new WaitForSeconds(0.25f);
			uiGameTrackerHUD.Instance.m_ConveyorBelt.m_CurrentSquare.ResetEvent();
	        m_ScheduleEvents[0].m_Type = GameLogic.EventType.None;

			haunt.m_FollowHelper.SetCameraTarget(true);

			if (PhotonNetwork.isMasterClient)
			{
				haunt.ActivateHaunt();

				yield return new WaitForSeconds(1f);
				MessageCoordinator.Instance.CoordinateMsg
				(
					new ContinueFSM(HauntMessageCompleted, ContinueFSM.WaitClients.Self),
					MessageCoordinator.MessageType.Haunt,
					haunt.m_HexLand.GetHexLandID()	// extra parameters
				);
			}
		}
		else
		{
			UpdateTurnLocal_2();
		}
	}

	public void HauntMessageCompleted ()
	{
		RPCAllSelf("UpdateTurnLocal_2");
	}

	/// <summary>
	/// Moves the chaos icon from the current timeline square to the marker for the current chaos
	/// level over m_ChaosMoveTime seconds, then returns it to its square, clears the head event's
	/// type and continues the chain.
	/// </summary>
	private IEnumerator AnimateIncrChaosCR()
	{
		float startTime = Time.time;

		// Trick LayoutElement into returning the position I want
		Transform icon = uiGameTrackerHUD.Instance.m_ConveyorBelt.m_CurrentSquare.m_ChaosIcon.transform;
		// The layout is refreshed before the icon is detached so its start position matches where
		// it is drawn; moving it to the main canvas keeps the layout from pulling it back during
		// the flight.
		uiGameTrackerHUD.Instance.m_ConveyorBelt.ForceLayoutUpdate();
		icon.SetParent(FTKUI.Instance.m_MainCanvas, true);
		Vector3 startPos = icon.position;

		Vector3 endPos = uiGameTrackerHUD.Instance.m_ChaosMarkerIcons[GameFlow.Instance.m_Chaos].transform.position;

		while (true)
		{
			// Example: with a move time of 2 seconds, after 0.5 seconds alpha is 0.25 and the icon
			// is a quarter of the way; the clamp makes alpha exactly 1 at the end, which ends the
			// loop.
			float alpha = Mathf.Clamp01( (Time.time - startTime) / VisualParams.Instance.m_ChaosMoveTime );
			Vector3 pos = Vector3.Lerp(startPos, endPos, alpha);
			icon.position = pos;

			if (alpha == 1f)
			{
				break;
			}
			yield return null;
		}
		icon.SetParent(uiGameTrackerHUD.Instance.m_ConveyorBelt.m_CurrentSquare.m_Frame, true);
		uiGameTrackerHUD.Instance.m_ConveyorBelt.m_CurrentSquare.ResetEvent();
        m_ScheduleEvents[0].m_Type = GameLogic.EventType.None;

		UpdateTurnLocal_2();
	}

	/// <summary>
	/// Does nothing when lives are infinite.
	/// </summary>
	public void AnimateDecLife (Transform _t)
	{
		if (GameFlow.Instance.IsInfiniteLives)
		{
			return;
		}
		StartCoroutine(AnimateDecLifeCR(_t));
	}

	/// <summary>
	/// Flies the top remaining life icon toward the target's screen position, then puts it back and
	/// lowers the life pool by one. The icon index is m_LifePool - 1, so at least one life must
	/// remain.
	/// </summary>
	private IEnumerator AnimateDecLifeCR (Transform _t)
	{
		float startTime = Time.time;
		Transform icon = uiGameTrackerHUD.Instance.m_LifeMeterIcons[GameFlow.Instance.m_LifePool - 1].GetChild(0);
		Transform originalParent = icon.parent;

		icon.SetParent(FTKUI.Instance.m_MainCanvas, true);
		
		Vector3 startPos = uiGameTrackerHUD.Instance.m_LifeMeterIcons[GameFlow.Instance.m_LifePool - 1].transform.position;
		Vector3 endPos;

		while (true)
		{
			float alpha = Mathf.Clamp01( (Time.time - startTime) / VisualParams.Instance.m_ChaosMoveTime );

			// The end point is recomputed every frame through whichever camera is active, so the
			// icon follows a moving target.
			if (OverworldCamera.Instance.m_Camera.enabled)
			{
				endPos = RectTransformUtility.WorldToScreenPoint(OverworldCamera.Instance.m_Camera, _t.transform.position);
			}
			else
			{
				endPos = RectTransformUtility.WorldToScreenPoint(OverlayCamera.Instance.m_Camera, _t.transform.position);
			}

			Vector3 pos = Vector3.Lerp(startPos, endPos, alpha);
			icon.position = pos;

			if (alpha == 1f)
			{
				break;
			}
			yield return null;
		}

		icon.SetParent(originalParent);

		GameFlow.Instance.SetLifePool(GameFlow.Instance.m_LifePool - 1);
	}

	public void InstantiateGameObjectOnHexland (string _goName, HexLandID _hid, string _audioevent)
	{
		RPCAllSelf("InstantiateGameObjectOnHexlandRPC", _goName, _hid, _audioevent);
	}

	[PunRPC]
	public void InstantiateGameObjectOnHexlandRPC (string _goName, HexLandID _hid, string _audioevent)
	{
		// Loads the prefab by resource path and spawns it at the hex; a missing prefab only logs,
		// and the audio event still plays when given.
		GameObject go = Resources.Load(_goName) as GameObject;
		if (go)
		{
			HexLand hl = FTKHub.Instance.GetHexLand(_hid);
			Instantiate(go, hl.transform.position, Quaternion.identity);
		}
		else
		{
			Debug.Log(_goName + " not found in any Resources Folder!");
		}

		if (!string.IsNullOrEmpty(_audioevent))
		{
			AudioManager.Instance.AudioEvent(_audioevent);
		}
	}

	/// <summary>
	/// Replaces the list contents in place: randomizable enemies are redrawn at their own level for
	/// the character's hex, the rest are kept, and all are written back as ID strings in the same
	/// order.
	/// </summary>
	public void RandomizeEnemyEncounter(List<string> _original, CharacterOverworld _currentCow)
	{
		List<FTK_enemyCombat.ID> newLevel = new List<FTK_enemyCombat.ID>();

		foreach (string overworldEnemyId in _original)
		{
			FTK_enemyCombat enemyCombat = FTK_enemyCombatDB.GetDB().GetEntryByStringID(overworldEnemyId);

			if (enemyCombat.CanBeRandomized())
            {
				newLevel.Add(GetOverworldEnemyEncounter(_currentCow.m_HexLand, enemyCombat.m_EnemyLevel));
			}
			else
            {
				newLevel.Add(FTK_enemyCombat.GetEnum(overworldEnemyId));
			}
		}

		_original.Clear();
		foreach (FTK_enemyCombat.ID id in newLevel)
        {
			_original.Add(id.ToString());
		}
	}

	// Only dungeon realms can have different backgrounds as they are "Realm Generated" (not Unique)
	public string GetRandomRealmDiorama(FTK_realm.ID _sourceRealm)
	{
		// A realm marked not for random use keeps its own diorama; otherwise the pick is uniform
		// among other realms that allow it and have a code, falling back to the source realm when
		// none qualify.
		if (FTK_realmDB.Get(_sourceRealm).m_DontUseAsRandom)
			return FTK_realmDB.Get(_sourceRealm).m_DioramaCode;

		List<string> dioramas = new List<string>();
		foreach (FTK_realm r in FTK_realmDB.GetDB().m_Array)
		{
			if (r.m_DontUseAsRandom) continue;
			if (FTK_realm.GetEnum(r.m_ID) == _sourceRealm)	continue;
			if (string.IsNullOrEmpty(r.m_DioramaCode))	continue;
			
			dioramas.Add(r.m_DioramaCode);
		}
		if (dioramas.Count == 0)
		{
			Debug.Log("No dioramas to pick from! Check parameters, returning source");
			dioramas.Add(FTK_realmDB.Get(_sourceRealm).m_DioramaCode);
		}
		return dioramas[UnityEngine.Random.Range(0, dioramas.Count)];
	}

	/// <summary>
	/// Creates a town on every hex marked with a town ID.
	/// </summary>
	public void CreateTown()
	{
		foreach (HexInfo _hexinfo in GameFlowMC.Instance.m_HexInfos)
		{
			if (_hexinfo.m_TownID != FTK_townStats.ID.None)
			{
				_hexinfo.CreateTown(false, string.Empty);
			}
		}
	}

	/// <summary>
	/// Shuffles 29 dock name rows, then on each shore line starts at a random index, skips hexes
	/// that cannot take a port, spawns a dock and jumps 12 hexes ahead, repeating to the end. The
	/// name index advances for each chosen hex even when its realm has ports turned off.
	/// </summary>
	public void CreatePorts()
	{
		List<Google2u.BoatDockNames.rowIds> pool = new List<Google2u.BoatDockNames.rowIds>();

		for(int c = 0; c < 29; c++)
		{
			pool.Add((Google2u.BoatDockNames.rowIds)c);
		}
        FTKUtil.Shuffle(pool); // Shuffle the collected pool

		int boatDockNumber = 0;

		foreach (List<HexLand> currentLine in m_PortsShoreLines)
		{
			// Integer Random.Range excludes the upper bound, so a line of 20 hexes starts at index
			// 2 to 5 and a line of 4 starts at index 2.
			int shoreIndex = UnityEngine.Random.Range(Mathf.Min(currentLine.Count - 1, 2), Mathf.Min(currentLine.Count - 1, 6));

			while (shoreIndex < currentLine.Count)
			{
				// A hex qualifies only if its realm allows ports, it has no POI, it is land, its
				// water body is larger than 3 and it passes the POI spacing check.
				while (shoreIndex < currentLine.Count && 
					(!currentLine[shoreIndex].RealmHasPort() ||
					currentLine[shoreIndex].m_POI != null ||
					currentLine[shoreIndex].m_Type != HexLand.Type.Land ||
					currentLine[shoreIndex].BodyOfWaterSize() <= 3 ||
					!currentLine[shoreIndex].IsGoodPoiHex(1))
					)
				{
					shoreIndex++;
				}

				if (shoreIndex < currentLine.Count)
				{
                    if (GameDefinition.Instance.GetRealmProperties(currentLine[shoreIndex].GetRealm()).m_HasPorts)
                    {
                        GameFlowMC.Instance.RPC("SpawnBoatDockHex", currentLine[shoreIndex].m_ParentIndex, currentLine[shoreIndex].m_Index, pool[boatDockNumber].ToString());
                    }
					shoreIndex += 12;

					boatDockNumber++;
				}
			}
		}
	}

	// Must set dungeon spawn first.
	public int GetNextDungeonInstanceID (FTK_dungeonEncounter.ID _dungeonID)
	{
		// Counts dungeons of this type already in the POI list, so numbering is only right when
		// each earlier dungeon was registered before the next is requested. Example: two sea caves
		// present gives 2.
		List<MiniHexInfo> dungeons = Instance.GetPOIList(MiniHexInfo.MiniHexType.Dungeon).FindAll(delegate (MiniHexInfo x) { return ((MiniHexDungeon)x).m_ID == _dungeonID; });
		return dungeons.Count;
	}

	// More dungeon/Utility POIs in the Ocean realm can be described as ocean POIs
	public void CreateOceanPois()
	{
		// Spreads kraken wards, lighthouses and sea caves over bodies of water larger than 4 big
		// hexes in proportion to their size, using up each total as it goes and stopping once all
		// are placed or after 100 bodies.
		FTK_realm.ID oceanRealmID = GameDefinition.Instance.m_OceanRealm;
		int startingSeaDungeons = GameDefinition.Instance.m_SeaCaveCount;
		int startingKrakenWards = 0;
		int startingLighthouses = 0;

        if (GameDefinition.Instance.m_HasKraken && GridEditor.FTK_lorePoisDB.GetDB().IsUtilityUnlocked(GridEditor.FTK_utility.ID.KrakenWard))
        {
            startingKrakenWards = GameDefinition.Instance.m_KrakenWardCount;
        }

        if (GridEditor.FTK_lorePoisDB.GetDB().IsUtilityUnlocked(GridEditor.FTK_utility.ID.Lighthouse))
        {
            startingLighthouses = GameDefinition.Instance.m_LightHouseCount;
        }

        if (startingKrakenWards > 0 || startingSeaDungeons > 0)
		{
			int clearRadius = GridEditor.FTK_realmDB.GetDB().GetEntry(oceanRealmID).m_PoiClearRadius;
			// Seacave can be anywhere as long as it is not on the same hex as another POI
			float hexPerKrakenWard = (float)(m_BigHexInRealm[oceanRealmID].Count) / startingKrakenWards;
			// Big ocean hexes per item; a body's share is its size divided by this, rounded.
			// Example: 40 ocean hexes and 4 sea caves give 10 per cave, so a body of 23 hexes gets
			// 2, capped by how many remain.
			float hexPerSeaCave = (float)(m_BigHexInRealm[oceanRealmID].Count) / startingSeaDungeons;
            float hexPerLighthouse = (float)(m_BigHexInRealm[oceanRealmID].Count) / startingLighthouses;
            int numOfSeaCave = 100;

			foreach (List<HexInfo> bodyOfWater2 in m_BodiesOfWater)
			{
				if (bodyOfWater2.Count > 4)
				{
					// Get hexLand from list of hexInfo
					List<HexLand> hexesWithoutPoI = new List<HexLand>();
					foreach (HexInfo h in bodyOfWater2)
					{
						hexesWithoutPoI.AddRange(h.m_HexLands);
					}

					// The number of Kraken wards in this body of water
					int kwHere = FTKUtil.RoundToInt(bodyOfWater2.Count / hexPerKrakenWard);
					kwHere = Mathf.Min(kwHere, startingKrakenWards);

					// Each placement picks a hex from this body's pieces, keeping clearRadius from
					// other POIs.
					for(int i = 0; i < kwHere; i++)
					{
                        // Call MiniHex via server so that beingness is propagated to offline game
						GameObject poi = HexGenerator.Instance.GetPoiTargetFromList(hexesWithoutPoI, clearRadius, true, false);
                        FTKHub.Instance.NetworkInstantisateMiniHex("MMutility", poi,
							FTK_utility.ID.KrakenWard                           // ID
						);
					}
					startingKrakenWards -= kwHere;

                    // Then lighthouse
                    int lighthouseNumber = FTKUtil.RoundToInt(bodyOfWater2.Count / hexPerLighthouse);
                    lighthouseNumber = Mathf.Min(lighthouseNumber, startingLighthouses);
                    for (int i = 0; i < lighthouseNumber; i++)
                    {
                        GameObject poi = HexGenerator.Instance.GetPoiTargetFromList(hexesWithoutPoI, clearRadius, true, false);
						FTKHub.Instance.NetworkInstantisateMiniHex("MMutility", poi,
							FTK_utility.ID.Lighthouse);
                    }
                    startingLighthouses -= lighthouseNumber;

					// The number of sea caves in this body of water
					int scHere = FTKUtil.RoundToInt(bodyOfWater2.Count / hexPerSeaCave);
					scHere = Mathf.Min(scHere, startingSeaDungeons);

					for(int i = 0; i < scHere; i++)
					{
						// The instance number counts sea caves already spawned, so each cave in
						// this loop takes the next number.
						GameObject poi = HexGenerator.Instance.GetPoiTargetFromList(hexesWithoutPoI, clearRadius, true, false);
                        // Call MiniHex via server so that beingness is propagated to offline game
						FTKHub.Instance.NetworkInstantisateMiniHex("MMdungeon", poi, 
							FTK_dungeonEncounter.ID.SeaCave,					//m_ID
							MiniHexDungeon.DungeonType.SeaCave,					//m_Type
							GetNextDungeonInstanceID(FTK_dungeonEncounter.ID.SeaCave)		//m_InstanceNumber
						);
					}
					startingSeaDungeons -= scHere;

					if (startingKrakenWards <= 0 && startingSeaDungeons <= 0 && startingLighthouses <= 0)
					{
						break;
					}
				}
				// Counts every body visited, small ones included, toward the limit of 100.
				numOfSeaCave--;
				if (numOfSeaCave <= 0)
				{
					break;
				}
			}
		}
	}

	/// <summary>
	/// Builds all adjacency and derived map structures and must run identically on every client. In
	/// order: seeded random, big-hex neighbors by distance, ocean visuals, piece neighbors and map
	/// bounds, top and bottom resolution, shore lists, bodies of water, shore lines for ports, and
	/// the story quest queue. Each later step reads links made by the earlier ones.
	/// </summary>
	public static void InitializeHexConnections ()
	{
		// This has to be deterministic on ALL clients
		Instance.m_MapGenRandom = new FTKRandom(Instance.m_MapGenRandomSeed);

		// Hex infos made by the master still need their PostAwake on the other clients.
		if (!Instance.IsMasterClient)
		{
			// Initialize Master Client Generated HexInfo
			foreach (HexInfo _hexInfo in GameFlowMC.Instance.m_HexInfos)
			{
				_hexInfo.PostAwake();
			}
		}

		// Bounds start inverted so the first Min and Max calls set them to a real position.
		Instance.m_MapMinBounds = new Vector3(1000000, 1000000, 1000000);
		Instance.m_MapMaxBounds = new Vector3(-1000000, -1000000, -1000000);

		// Links each big hex to all others within 16 units by checking every pair; neighbors
		// beyond the array length are logged and dropped, and pairs closer than 1 unit are logged.
		foreach (HexInfo hi in GameFlowMC.Instance.m_HexInfos)
		{
			hi.m_NeighborCount = 0;
			foreach(HexInfo c in GameFlowMC.Instance.m_HexInfos)
			{
				if (hi != c)
				{
					float d = Vector3.Distance(hi.transform.position, c.transform.position);
					if (d <= 16f)
					{
						if (d < 1)
						{
							Debug.Log(hi.name + "   " + c.name);
						}
						if (hi.m_NeighborCount < hi.m_Neighbors.Length)
						{
							hi.m_Neighbors[hi.m_NeighborCount++] = c;
						}
						else
						{
							Debug.Log("InitializeHexConnect Error");
						}
					}
				}
			}
		}

		foreach (HexInfo hi in GameFlowMC.Instance.m_HexInfos)
		{
			if (FTK_realmDB.Get(hi.m_Realm).m_IsOcean)
			{
				hi.CreateOceanVisual();
			}
		}

		List<HexLand> _hexLands = new List<HexLand>(Instance.m_AllLandHexes);
		_hexLands.AddRange(Instance.m_AllWaterHexes);
		_hexLands.AddRange(Instance.m_AllNonWalkableHexes);

		int _thisMany = 0;
		// For each piece, links pieces within 3.47 units from its own big hex and from that big
		// hex's neighbors, since edge pieces touch pieces of adjacent big hexes.
		foreach (HexLand gameObject in _hexLands)
		{	
			gameObject.m_NeighborCount = 0;

			// Reset Hexes to Identity rotation
			gameObject.transform.rotation = Quaternion.identity;
			
			gameObject.SetIdle();

			List<HexLand> tmpNeigh = new List<HexLand>();

			Instance.m_MapMinBounds = Vector3.Min(Instance.m_MapMinBounds, gameObject.transform.position);
			Instance.m_MapMaxBounds = Vector3.Max(Instance.m_MapMaxBounds, gameObject.transform.position);

			foreach (HexLand c in gameObject.m_HexInfo.m_HexLands)
			{
				if (gameObject != c)
				{
					float d = Vector3.Distance(gameObject.transform.position, c.transform.position);
					if (d <= 3.47f)
					{
						tmpNeigh.Add(c);
						gameObject.AssignSpatialNeighbor(c);
					}
				}
			}
			
			// Add in neighbors from other pieces, but only if the contact is significant (ie not a minimal overlap)
			for (_thisMany = 0; _thisMany < gameObject.m_HexInfo.m_NeighborCount; _thisMany++)
			{
				HexInfo n = gameObject.m_HexInfo.m_Neighbors[_thisMany];
				foreach(HexLand c in n.m_HexLands)
				{
					if (gameObject != c)
					{
						float d = Vector3.Distance(gameObject.transform.position, c.transform.position);
						if (d <= 3.47f)
						{
							tmpNeigh.Add(c);
							gameObject.AssignSpatialNeighbor(c);
						}
					}
				}
			}
			gameObject.m_Neighbors = FTKUtil.ListToArray(tmpNeigh);
			gameObject.m_NeighborCount = gameObject.m_Neighbors.Length;
		}


		// Runs only after every piece has its final neighbor array.
		foreach (HexLand h in _hexLands)
		{
			h.ResolveTopAndBottom();
		}
		
		// Land shore hexes go to the shore list; those outside water or ocean realms also become
		// port candidates.
		foreach (HexLand h in Instance.m_AllLandHexes)
		{	
			if (h.IsShore())
			{
				Instance.m_AllShoreHexes.Add(h);
				h.m_IsShore = true;
				if (!h.IsWaterOrOceanRealm())
				{
					Instance.m_AllPortsShoreHexes.Add(h);
				}
			}
		}


		List<HexInfo> allWater = new List<HexInfo>();
		foreach (FTK_realm.ID rID in Instance.m_BigHexInRealm.Keys)
		{
			if (FTK_realmDB.Get(rID).m_IsWater)
			{
				allWater.AddRange(Instance.m_BigHexInRealm[rID]);
			}
		}

		// Repeatedly takes a remaining water hex and flood-fills its connected group, which also
		// removes that group from allWater, so each hex ends up in exactly one body.
		while (allWater.Count > 0)
		{
			HexInfo h = allWater[0];
			allWater.RemoveAt(0);
			Instance.m_BodiesOfWater.Add(GatherBodyOfWater(h, allWater));
		}

		// Each hex remembers the size of the body it belongs to.
		foreach (List<HexInfo> bodyOfWater in Instance.m_BodiesOfWater)
		{
			foreach (HexInfo h in bodyOfWater)
			{
				h.m_WaterSize = bodyOfWater.Count;
			}
		}

		// Port Placement
		List<HexLand> unFoundPortsShoreHexes = new List<HexLand>(Instance.m_AllPortsShoreHexes);	// collection
		// Non-walkable shore hexes outside water realms are also port candidates, though they are
		// not added to the shore lists.
		foreach (HexLand _hex in Instance.m_AllNonWalkableHexes)		// larger region
		{
			if (_hex.IsShore())
			{
				_hex.m_IsShore = true;
				if (!_hex.IsWaterOrOceanRealm())
				{
					unFoundPortsShoreHexes.Add(_hex);
				}
			}
		}

		// Group Shore Together
		while (unFoundPortsShoreHexes.Count > 0)
		{
			// Each remaining candidate seeds a new shore line, which removes the hexes it uses
			// from the pool.
			HexLand _startShoreLine = unFoundPortsShoreHexes[0];
			unFoundPortsShoreHexes.RemoveAt(0);
			Instance.m_PortsShoreLines.Add(BuildShoreLine(_startShoreLine, unFoundPortsShoreHexes));
		}

		// Queues every non-town big hex per realm for story quests, skipping water realm hexes
		// that have no land hexes.
		foreach (List<HexInfo> _list in Instance.m_BigHexInRealm.Values)
		{
			foreach (HexInfo _h in _list)
			{
				if ( !Instance.m_StoryQuestRealmQueue.ContainsKey(_h.m_Realm) )
				{
					Instance.m_StoryQuestRealmQueue[_h.m_Realm] = new List<HexInfo>();
				}

				if (_h.m_TownID == FTK_townStats.ID.None)
				{
					bool spawnable = true;
					if (_h.m_Realm == FTK_realm.ID.WaterRealm)
					{
						if (_h.m_WaterRealmLandHexes == null || _h.m_WaterRealmLandHexes.Count == 0)
						{
							spawnable = false;
						}
					}

					if (spawnable)
					{
						Instance.m_StoryQuestRealmQueue[_h.m_Realm].Add(_h);
					}
				}
			}
		}
	}

	private static List<HexInfo> GatherBodyOfWater(HexInfo _wh, List<HexInfo> _allWH)
	{
		List<HexInfo> ret = new List<HexInfo>();

		AddNeighborHexInfo(ret, _wh, _allWH);

		return ret;
	}

	/// <summary>
	/// Recursive flood fill over big-hex neighbors in water realms; the Contains check stops
	/// revisits, and recursion depth can reach the size of the body.
	/// </summary>
	private static void AddNeighborHexInfo(List<HexInfo> _bw, HexInfo _hi, List<HexInfo> _allWH)
	{
		if (!_bw.Contains(_hi))
		{
			_allWH.Remove(_hi);
			_bw.Add(_hi);

			for (int i = 0; i < _hi.m_NeighborCount; i++)
			{
				if (FTK_realmDB.Get(_hi.m_Neighbors[i].m_Realm).m_IsWater)
				{
					AddNeighborHexInfo(_bw, _hi.m_Neighbors[i], _allWH);
				}
			}
		}
	}

	/// <summary>
	/// Collects the start hex's shore neighbors, then walks a chain from each: the first chain is
	/// appended after the start and every later one is prepended before it. Example: start S with
	/// shore neighbors A and B gives B's chain, then S, then A's chain. All these hexes are removed
	/// from the pool.
	/// </summary>
	private static List<HexLand> BuildShoreLine (HexLand _startShoreLine, List<HexLand> _allShoreLines)
	{
		List<HexLand> ret = new List<HexLand>();
		for (int i = 0; i < _startShoreLine.m_NeighborCount; i++)
		{
			HexLand _nb = _startShoreLine.m_Neighbors[i];
			if (_nb.m_IsShore)
			{
				ret.Add(_nb);
				_allShoreLines.Remove(_nb);
			}
		}
		// Extract all shorelines in the list that are connected to _startShoreLineHex
		List<HexLand> currentLine = new List<HexLand>();
		currentLine.Add(_startShoreLine);

        int dir = 0;

        foreach (HexLand _nb in ret)
		{
            HexLand _current = _nb;
			HexLand _next;
			if (dir == 0)
			{
		        do 
		        {
			        // The current last hex is passed as the one to avoid, so the walk never steps
			        // straight back.
			        _next = GetNextShoreLine(currentLine, _current, _allShoreLines, currentLine[currentLine.Count - 1], dir);
			        _current = _next;
		        } while (_next != null);
			}
			else
			{
				do 
		        {
			        _next = GetNextShoreLine(currentLine, _current, _allShoreLines, currentLine[0], dir);
			        _current = _next;
		        } while (_next != null);
			}
			dir++;
		}

		return currentLine;
	}

	/// <summary>
	/// Adds _current at the end or the front, then looks for its first shore neighbor other than
	/// _last. The walk goes on only if that neighbor was still in the pool; a neighbor already
	/// used, an empty pool or no such neighbor ends the chain.
	/// </summary>
	private static HexLand GetNextShoreLine (List<HexLand> _currentLine, HexLand _current, List<HexLand> _allShoreLines, HexLand _last, int _dir)
	{
		if (_dir == 0)
		{
			_currentLine.Add(_current);
		}
		else
		{
			_currentLine.Insert(0, _current);
		}
		if (_allShoreLines.Count == 0)
		{
			return null;
		}

		for (int i = 0; i < _current.m_NeighborCount; i++)
		{
			HexLand _nb = _current.m_Neighbors[i];
			if (_nb.m_IsShore && _nb != _last)
			{
				if (_allShoreLines.Remove(_nb))
				{
					return _nb;
				}
				else
				{
					return null;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Computes realm centers and the distance between every pair of realms, each realm to itself
	/// being 0, then lets each big hex gather its clouds.
	/// </summary>
	public void InitializePOIMapData()
	{
		m_RealmAverageCenters = GetAverageRealmPositions();

		float largestDist = 0f;
		foreach (FTK_realm.ID r1 in Instance.m_BigHexInRealm.Keys)
		{
			foreach (FTK_realm.ID r2 in Instance.m_BigHexInRealm.Keys)
			{
				if (!m_RealmDistances.ContainsKey(r1))
				{
					m_RealmDistances[r1] = new Dictionary<FTK_realm.ID, float>();
				}
				Vector3 v1 = m_RealmAverageCenters[r1];
				Vector3 v2 = m_RealmAverageCenters[r2];
				float dist = (v1 - v2).magnitude;
				if (dist > largestDist)
				{
					largestDist = dist;
				}
				m_RealmDistances[r1][r2] = dist;
			}
		}

		// Reveal Clouds
		foreach (HexInfo hi in GameFlowMC.Instance.m_HexInfos)
		{
			hi.CollectClouds();
		}
	}

	// Encounter drawing.
	// For creating structures and spawning enemies on the overworld
	public string DrawEncounter(HexLand _hexLand, bool _forceEnemy)
	{
		// Make sure that the current cow can fight

		CharacterOverworld currentCOW = GetCurrentCOW();
		// Picks what appears on a hex the current character reaches and returns "enemy",
		// "deadadventurer", "miniencounter" or "nothing", switching to "nothing" when a spawn
		// cannot happen. Spawns go out as RPCs on the flow object, and cheat settings override the
		// draw. Nothing is drawn near a hidden POI, on an occupied hex, while the character stands
		// on a non-boat POI, or for a ghost.
		if (FTKHex.Instance.GetHiddenPoiInRange(_hexLand, currentCOW) != null)
			return "nothing";

		if (_hexLand.m_PlayersInHex.Count > 0) return "nothing";
		if (currentCOW.m_HexLand.m_POI && !(currentCOW.m_HexLand.m_POI is MiniHexBoat)) return "nothing";

		if (currentCOW.m_CharacterStats.IsGhost)
		{
			return "nothing";
		}

		if (GameCheat.Instance.m_ForceMiniEncounter != FTK_miniEncounter.ID.None)
		{
			if (DrawMiniEncounter(_hexLand, GameCheat.Instance.m_ForceMiniEncounter))
			{
				return "miniencounter";
			}
			return "nothing";
		}
		else if (GameCheat.Instance.m_ForceEnemyEncounter != FTK_enemyCombat.ID.None)
		{
			string enemyKey2 = FTK_enemyCombatDB.Get(GameCheat.Instance.m_ForceEnemyEncounter).m_ID;
			
			GameFlowMC.Instance.RPC("SpawnEnemyHex", _hexLand.m_ParentIndex, _hexLand.m_Index, enemyKey2);
			return "enemy";
		}
		else if (GameCheat.Instance.m_ForceDeadAdventurer)
		{
			GameFlowMC.Instance.RPC("SpawnDeadAdventurerHex", _hexLand.m_ParentIndex, _hexLand.m_Index);
			return "deadadventurer";
		}
		else
		{
			FTK_enemyCombat.ID enemyKey = FTK_enemyCombat.ID.None;

			// Use the realm to pick the encounter
			FTK_realm realm = FTK_realmDB.GetDB().GetEntry(_hexLand.m_HexInfo.m_Realm);
			float enemyWeight = realm.m_EnemyWeight;
			float deadAdvWeight = realm.m_DeadAdventurerWeight;
			float encounterWeight = realm.m_MiniEncounterWeight;
			float nothingWeight = 0f;

			// tick down enemy weight for # of enemies within a few hexes
			int nearbyEnemies = 0;

			// Enemy weight is split by the number of nearby enemies and the removed part moves to
			// "nothing". Example: weight 6 with 3 nearby enemies gives 2 for enemy and adds 4 to
			// nothing; a single nearby enemy changes nothing.
			List<HexLand> nearbyHexlands = new List<HexLand>();
			_hexLand.GetRange(m_EncounterScanRadius, HexLand.SelectType.Same, nearbyHexlands);

			foreach (HexLand hexland in nearbyHexlands)
			{
				if (hexland && hexland.m_POI && (hexland.m_POI is MiniHexEnemy))
				{
					nearbyEnemies++;
				}
			}

			if (nearbyEnemies > 1)
			{
				float updatedEnemyWeight = enemyWeight / (float)nearbyEnemies;

				nothingWeight += (enemyWeight - updatedEnemyWeight);
				enemyWeight = updatedEnemyWeight;
			}

			// Have no enemy if in the area with a enough kill count
			if (m_EnemyManager.KillCountAchieved(_hexLand.GetRealm()))
			{
				// Once the realm's kill count is reached, the enemy and dead adventurer weights
				// move to nothing.
				nothingWeight += enemyWeight + deadAdvWeight;
				enemyWeight = 0f;
				deadAdvWeight = 0f;
			}

			// Stage complete has no enemy
			GameStage stage = GameDefinition.Instance.GetRealmStage(_hexLand.GetRealm());
			if (stage && stage.IsCompleted)
			{
				nothingWeight = 1f;
				enemyWeight = 0f;
				deadAdvWeight = 0f;
				encounterWeight = 0f;
			}

			// Full chaos is checked last, so it overrides a completed stage and leaves only an
			// enemy draw.
			if (GameFlow.Instance.FullChaos)
			{
				nothingWeight = 0f;
				enemyWeight = 1f;
				deadAdvWeight = 0f;
				encounterWeight = 0f;
			}
			
			string type = (string)FTKUtil.RandomStringWeighted(null, "enemy", enemyWeight, "deadadventurer", deadAdvWeight, "miniencounter", encounterWeight, "nothing", nothingWeight);
			// These overrides replace whatever the weighted draw chose.
			if (GameFlow.Instance.m_DisableMiniEncounter)
			{
				type = "enemy";
			}
			if (_forceEnemy)
			{
				type = "enemy";
			}
			switch(type)
			{
				case "nothing":
					return type;
				case "enemy":
					// Kraken and Kraken wards take precedence and are concentrated in the ocean realm
					CharacterOverworld cow = GetCurrentCOW();
					// The kraken can appear only when the game has it, its cooldown is zero, and
					// both the target hex and the character's m_LastHexLand are kraken water.
					bool krakenSpawn = GameDefinition.Instance.m_HasKraken && GameFlow.Instance.m_KrakenCoolDownTime == 0 && (_hexLand.IsKrakenWater() ? cow.m_LastHexLand.IsKrakenWater() : false);
					if (krakenSpawn)
					{
						bool hasKrakenWard = false;						
						bool isImmune = false;

						// Only a character on a boat that is not kraken immune draws the kraken
						// head; anyone else gets nothing here.
						if (cow.m_HexLand.m_POI && cow.m_HexLand.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.Boat)
						{
							MiniHexBoat mhb = (MiniHexBoat)cow.m_HexLand.m_POI;
							isImmune = mhb.KrakenImmune;
							hasKrakenWard = true;
						}

						if (!isImmune && hasKrakenWard)
						{
							enemyKey = FTK_enemyCombat.ID.krakenHead;
						}
						else
						{
							type = "nothing";
						}
					}
					else if (_hexLand.IsWater())
					{
						// Ordinary enemies never spawn on water hexes.
						type = "nothing";
					}
					else // Normal overworld enemy draw
					{
						int difficultyLevel = GetOverworldDifficultyLevel(_hexLand.GetRealm(), false);
						enemyKey = GetOverworldEnemyEncounter(_hexLand, difficultyLevel); 
					}

					if (enemyKey != FTK_enemyCombat.ID.None)
					{
						string enemyKey3 = enemyKey.ToString();
						GameFlowMC.Instance.RPC("SpawnEnemyHex", _hexLand.m_ParentIndex, _hexLand.m_Index, enemyKey3);					
					}
					else
					{
						type = "nothing";
					}
					break;
				case "deadadventurer":
					GameFlowMC.Instance.RPC("SpawnDeadAdventurerHex", _hexLand.m_ParentIndex, _hexLand.m_Index);
					break;
				case "miniencounter":
					if (!DrawMiniEncounter(_hexLand, GetMiniEncounter(_hexLand, FTK_miniEncounter.SpawnOption.Surprise)))
					{
						type = "nothing";
					}
					break;
			}
			
			return type;
		}
	}

	/// <summary>
	/// Refuses None and any hex next to an existing mini encounter; otherwise asks the flow object
	/// to spawn it and reports true.
	/// </summary>
	public bool DrawMiniEncounter (HexLand _hexLand, FTK_miniEncounter.ID _mid)
	{
		if (_mid == FTK_miniEncounter.ID.None)
		{
			return false;
		}

		foreach(HexLand _nb in _hexLand.m_Neighbors)
		{
            // Encounter cannot be placed adjacent to Mini Encounters
			if (_nb && _nb.m_POI && _nb.m_POI is MiniEncounter)
			{
                return false;
			}
		}
		GameFlowMC.Instance.RPC("SpawnMiniEncounterHex", _hexLand.m_ParentIndex, _hexLand.m_Index, (int)_mid, true, false);	
        return true;
	}

	/// <summary>
	/// Maps the arrival event name to the enemy panel mode; for an encounter, the character's
	/// initiative against the enemy type decides between spotting it and being ambushed. Other
	/// event names leave the mode unchanged.
	/// </summary>
	public void SetEnemyPOIMode (string _event, CharacterOverworld _cow)
	{
		if (_event == "Arrive_EnemyPOI")
		{
			FTKUI.Instance.m_EncounterMenu.m_EnemyPanel.m_Mode = uiEnemyPoiMenu.Mode.AttackEnemy;
		}
		else if (_event == "Arrive_EnemyPOISneak")
		{
			FTKUI.Instance.m_EncounterMenu.m_EnemyPanel.m_Mode = uiEnemyPoiMenu.Mode.AttemptSneak;
		}
		else if (_event == "Arrive_EnemyEncounter")
		{
			// Check if AIs have encounter initiative
            MiniHexEnemy enemyPoi = (MiniHexEnemy)_cow.m_HexLand.m_POI;
            string enemyId = enemyPoi.m_EnemyType;
			// Has encounter initiative
			if (_cow.m_CharacterStats.HaveEncounterInitiative (enemyId))
			{
				FTKUI.Instance.m_EncounterMenu.m_EnemyPanel.m_Mode = uiEnemyPoiMenu.Mode.SpotEnemy;
			}
			else // You got ambushed!! Or not! ...
			{
				// Ambushed by enemy encounters
				FTKUI.Instance.m_EncounterMenu.m_EnemyPanel.m_Mode = uiEnemyPoiMenu.Mode.AmbushedByEnemy;
			}
		}
	}

	//
	// FILTERED ENUM DRAWS
	//
	public FTK_treasureChests GetBasicTreasureChest ()
	{
		// Picks uniformly among chests flagged as random options.
		List<FTK_treasureChests> enumList = new List<FTK_treasureChests>();
		FTK_treasureChestsDB tableDB = TableManager.Instance.Get<FTK_treasureChestsDB>();
		foreach (FTK_treasureChests tc in tableDB.m_Array)
		{
			 if(tc.m_RandomOption)
			 {
			 	enumList.Add(tc);
			 }
		}
		int randomIndex = UnityEngine.Random.Range(0, enumList.Count);

		return enumList[randomIndex];
	}

	/// <summary>
	/// When it is raining and the realm's weather roll passes on a surprise spawn, only the realm's
	/// rain list is used; otherwise every table entry is tried after dropping ones already on the
	/// map, outside the realm, used once this session, or hidden by a shared lore reveal. An entry
	/// qualifies if it passes either its main or its alternative condition set. A lore-locked draw
	/// becomes None rather than being redrawn.
	/// </summary>
	public FTK_miniEncounter.ID GetMiniEncounter (HexLand _hex, FTK_miniEncounter.SpawnOption _spawnOption)
	{
		// Search for valid eligibility
		List<FTK_miniEncounter.ID> encounterList = new List<FTK_miniEncounter.ID>();

		FTK_realm realm = FTK_realmDB.GetDB().GetEntry(_hex.m_HexInfo.m_Realm);
		FTK_realm.ID realmID = FTK_realm.GetEnum(realm.m_ID);

        // Mini encounter types that are already on the map
        List<string> activeEncounters = new List<string>();
        // In games without chaos, encounters whose slot roll can affect chaos are left out.
        bool filterChaos = !GameFlow.Instance.GameHasChaos;

        foreach (MiniEncounter me in GetPOIList(MiniHexInfo.MiniHexType.MiniEncounter))
        {
            activeEncounters.Add(me.m_Type.ToString());
        }

        // Search through the rain encounters table
        if (m_WeatherManager.IsItRaining() && UnityEngine.Random.value < realm.m_ChanceOfWeatherEncounter && _spawnOption == FTK_miniEncounter.SpawnOption.Surprise)
        {
            for (int weatherEncounterSlot = 0; weatherEncounterSlot < realm.m_RainEncounters.Length; weatherEncounterSlot++)
            {

                FTK_miniEncounter mini = FTK_miniEncounterDB.Get(realm.m_RainEncounters[weatherEncounterSlot]);
                if (TestMiniEncounterConditions(mini, _hex, _spawnOption, false, filterChaos) || TestMiniEncounterConditions(mini, _hex, _spawnOption, true, filterChaos) )
                {
                    encounterList.Add(FTK_miniEncounter.GetEnum(mini.m_ID));
                }
            }
        }
        // Normal tables
        else
        {
            for (int srt = 0; srt < FTK_miniEncounterDB.GetDB().m_Array.Length; srt++)
            {
                FTK_miniEncounter mini = FTK_miniEncounterDB.GetDB().GetEntryByIndex(srt);
                if (activeEncounters.Contains(mini.m_ID))
                {
                    continue;
                }
                if (!IsValidInRealm(realmID, mini.m_RealmInclude, mini.m_RealmExclude))
                {
                    continue;
                }
                if (m_MiniEncounterManager.HasOncePerSessionEntry( FTK_miniEncounter.GetEnum(mini.m_ID)))
                {
                    continue;
                }
                if (!String.IsNullOrEmpty(mini.m_LoreItemUnlock) && mini.m_DontSpawnIfLoreReveal && FTK_loreItemDB.Get(mini.m_LoreItemUnlock).IsRevealShared())
                {
                    continue;
                }
                if (TestMiniEncounterConditions(mini, _hex, _spawnOption, false, filterChaos) || TestMiniEncounterConditions(mini, _hex, _spawnOption, true, filterChaos) )
                {
                    encounterList.Add(FTK_miniEncounter.GetEnum(mini.m_ID));
                }
            }
        }

		if (encounterList.Count == 0)
		{
			Debug.Log("No MiniEncounter for " + _hex.m_Type + " type in " + _hex.m_HexInfo.m_Realm.ToString());
			return FTK_miniEncounter.ID.None;
		}

		object[] option = BuildMiniEncounterStringWeightArray(encounterList);
		FTK_miniEncounter.ID ret = (FTK_miniEncounter.ID)FTKUtil.RandomStringWeighted(null, option);

		if (!FTK_miniEncounterDB.GetDB().IsMiniEncounterUnlocked(ret, false))
		{
			Debug.Log(ret.ToString() + " is lore locked, returning nothing");
			ret = FTK_miniEncounter.ID.None;
		}

		return ret;
	}

	/*
	 * Weighted spawn by the probability specified in the DB for each enemy.
	 *  NOTE:
	 *  -- THIS SYSTEM ALLOWS YOU TO EXCLUDE/INCLUDE BY A SPECIFIC REALM BY "REALM ID"
	 *  -- NOT THE REALM IDs USED / DEFINED BY THE DIORAMA SYSTEM
	 */
	public FTK_enemyCombat.ID GetOverworldEnemyEncounter (HexLand _hexland, int _level)
	{
		// Collects enemies for the level under the first matching rule: Demis takes any
		// realm-valid enemy of that exact level; HangMan allows only its listed enemies at the
		// level or one above; night needs night spawners; otherwise day spawners. Bosses, scourges
		// and enemies without an asset never qualify.
		List<FTK_enemyCombat.ID> encounterList = new List<FTK_enemyCombat.ID>();
		object[] option = new object[0];
		object[] option2 = new object[0];

		bool isItHanging = HauntManager.IsHangManActive (false);
		bool isItDemis = HauntManager.IsDemisActive (false);
		bool isItNightTime = FTKHub.Instance.m_TimeOfDayProperties.IsItNight();

		FTK_realm.ID sourceRealm = _hexland.m_HexInfo.m_Realm;
		foreach (FTK_enemyCombat enemyCombat in FTK_enemyCombatDB.GetDB().m_Array)
		{
			// Neither of Boss nor Scourge will be drawn as random encounter
			if (enemyCombat.m_IsBoss || enemyCombat.m_IsScourge || enemyCombat.m_EnemyAsset == null)
				continue;

			bool valid = IsValidInRealm(_hexland.m_HexInfo.m_Realm, enemyCombat.m_RealmInclude, enemyCombat.m_RealmExclude);
			if (!valid)
				continue;

			FTK_enemyCombat.ID enemyId = FTK_enemyCombat.GetEnum(enemyCombat.m_ID);

			if (isItDemis)
			{
				if (enemyCombat.GetEnemyLevel() == _level)
				{
					encounterList.Add(enemyId);
				}
				// The realm weight multiplier is dropped for Demis and night draws.
				sourceRealm = FTK_realm.ID.None;
			}
			else if (isItHanging)
			{
				// Can spawn at Scourge associated enemies only
				if (!m_HauntManager.m_HangManEnemies.Contains(enemyId))
				{
					continue;
				}

				if (enemyCombat.GetEnemyLevel() == _level || enemyCombat.GetEnemyLevel() == _level + 1)
				{
					encounterList.Add(enemyId);
				}
			}
			else if (isItNightTime)
			{
				if (!enemyCombat.m_SpawnNight)
				{
					continue;
				}

				if (enemyCombat.GetEnemyLevel() != _level)
				{
					continue;
				}

				encounterList.Add(FTK_enemyCombat.GetEnum( enemyCombat.m_ID ));
				sourceRealm = FTK_realm.ID.None;
			}
			else if (enemyCombat.m_SpawnDay)	// day only
			{
			 	if (enemyCombat.GetEnemyLevel() != _level)
				{
					continue;
				}
				encounterList.Add(FTK_enemyCombat.GetEnum( enemyCombat.m_ID ));
			}
		}
		option = BuildEnemyStringWeightArray(encounterList, sourceRealm);

		FTK_enemyCombat.ID ret = FTK_enemyCombat.ID.None;
		if (option.Length > 0)
		{
			ret = (FTK_enemyCombat.ID)FTKUtil.RandomStringWeighted(null, option);
		}
		else
		{
			// With no candidates it logs an error and falls back to a fixed enemy.
			ret = FTK_enemyCombat.ID.batA;
			Debug.LogError("No enemy solution, check parameters");
		}

		// Full chaos with the difficulty's chaos beast option replaces any result.
		if (GameFlow.Instance.FullChaos && GameFlow.Instance.GameDifficulty.m_ChaosBeast)
		{
			ret = FTK_enemyCombat.ID.chaosBeast;
		}

		return ret;
	}


	// Dungeon level should not exceed limit!
	public List<FTK_enemyCombat.ID> GetRandomDungeonEnemyEncounter (MiniHexDungeon _dungeon, int _level, FTKRandom _random)
	{
		// Builds a dungeon fight with the level capped at the game maximum: the main enemy is
		// drawn from those exactly at the level, allies from the level and one below. Example:
		// level 4 gives a level 4 main enemy and allies of levels 3 and 4. The passed random
		// source is used for every draw, and the first enemy is sent to the dungeon through
		// SetLastEnemy.
		_level = Mathf.Min(_level, GameFlow.Instance.m_MaxEnemyLevel);

		// Possible enemy encounters
		List<FTK_enemyCombat.ID> encounterList = new List<FTK_enemyCombat.ID>();

		// Resulting encounter
		List<FTK_enemyCombat.ID> newEncounterList = new List<FTK_enemyCombat.ID>();

		// Possible spread enemies
		object[] option = new object[0];
		object[] option2 = new object[0];

		List<FTK_enemyCombat.ID> mainList = new List<FTK_enemyCombat.ID>();

		int lowerLevel = _level - 1;
		int upperLevel = _level;
		FTK_enemyCombatDB cdb = TableManager.Instance.Get<FTK_enemyCombatDB>();

		List<FTK_enemyCombat.ID> totalExclude = new List<FTK_enemyCombat.ID>();

		bool doFilter = true;
		if (_dungeon.GetDungeonDefinition().m_AllowAllEnemies)
		{
			doFilter = false;
		}

		// Unless the dungeon allows all enemies, crews it excludes are removed and only dungeon
		// spawners whose realm exclusions leave out this dungeon's realm count.
		if (doFilter)
		{
			// Exclude enemies if they are part of the exclusion
			foreach (FTK_enemyCrew.ID eacID in _dungeon.GetDBEntry().m_CrewExclude)
			{
				totalExclude.AddRange(FTK_enemyCrewDB.Get(eacID).m_CrewOptions);
			}
		}

		foreach (FTK_enemyCombat e in cdb.m_Array)
		{
			FTK_enemyCombat.ID encounterId = FTK_enemyCombat.GetEnum(e.m_ID);
			if (totalExclude.Contains(encounterId))	continue;

			//Only the dungeon entry allows these enemies to spawn in dungeons
			if (doFilter && !e.m_SpawnDungeon)
				continue;

			List<FTK_realm.ID> excludeRealms = FTKUtil.ArrayToList(e.m_RealmExclude);

			// If this dungeon specifically excludes this realm from its enemy pool, it will not draw this enemy.
			if (doFilter && excludeRealms.Contains(_dungeon.m_HexLand.GetRealm()))
				continue;

			// In the right range
			if (e.GetEnemyLevel() >= lowerLevel && e.GetEnemyLevel() <= upperLevel)
			{
				// Enemies with level = _level to spawn, add to this extra list
				if (e.GetEnemyLevel() == upperLevel)
				{
					mainList.Add(FTK_enemyCombat.GetEnum(e.m_ID));
				}

				encounterList.Add(encounterId);
			}
		}

		// The dungeon's own include list adds enemies in the same level window without duplicates,
		// still subject to crew exclusions.
		foreach (FTK_enemyCombat.ID _include in _dungeon.GetDBEntry().m_EnemyInclude)
		{
			if (totalExclude.Contains(_include))	continue;
			
			FTK_enemyCombat enemy = FTK_enemyCombatDB.GetDB().GetEntry(_include);
			if (enemy.GetEnemyLevel() >= lowerLevel && enemy.GetEnemyLevel() <= upperLevel)
			{
				if (enemy.GetEnemyLevel() == upperLevel)
				{
					if (!mainList.Contains(_include))
					{
						mainList.Add(_include);
					}
				}

				if (!encounterList.Contains(_include))
				{
					encounterList.Add(_include);
				}
			}
		}

		// Prevent the player from getting the same fight.
		if (mainList.Contains(_dungeon.m_LastSourceEnemy) && mainList.Count > 1)
		{
			// Drops the previous fight's main enemy when another choice exists.
			mainList.Remove(_dungeon.m_LastSourceEnemy);
		}

		option = BuildEnemyStringWeightArray(mainList, FTK_realm.ID.None);
		option2 = BuildEnemyStringWeightArray(encounterList, FTK_realm.ID.None);

		// Get the main encounter
		FTK_enemyCombat.ID ret = (FTK_enemyCombat.ID)FTKUtil.RandomStringWeighted(_random, option);

		int maxCount = GameFlow.Instance.GetMaxEnemyCountForCombat();

		// A Heavy main enemy keeps further Heavy allies out.
		bool skipElite = cdb.GetEntry(ret).m_ArchType == FTK_enemyCombat.EnemyArchType.Heavy;

		// See if we are a singleton enemy, if so then the battle is just done here w/ 1 enemy
		if (cdb.GetEntry(ret).m_Group == FTK_enemyCombat.EnemyGroup.Solo)
		{
			newEncounterList.Add(ret);

		}
		else//We found a little jerk to make friends with, so build a battle with them
		{
			newEncounterList.Add(ret);

			List<FTK_enemyCombat.ID> allies = new List<FTK_enemyCombat.ID>();

			// Allies are non-solo enemies no stronger than the main one.
			foreach (FTK_enemyCombat.ID e in encounterList)
			{
				FTK_enemyCombat enemy = cdb.GetEntry(e);
				if (enemy.m_Group != FTK_enemyCombat.EnemyGroup.Solo &&
					enemy.GetEnemyLevel() <= cdb.GetEntry(ret).GetEnemyLevel())
				{
					if (skipElite)
					{
						if (enemy.m_ArchType != FTK_enemyCombat.EnemyArchType.Heavy)
						{
							allies.Add(e);
						}
					}
					else
					{
						allies.Add(e);
					}
				}
			}
			option2 = BuildEnemyStringWeightArray(allies);

			// Draws allies until the fight is full; once a Heavy is present, later Heavy draws are
			// thrown away and drawn again.
			while (maxCount != newEncounterList.Count)
			{
				if (newEncounterList.Count >= maxCount)
				{
					break;
				}

				FTK_enemyCombat.ID tmpMember = (FTK_enemyCombat.ID)FTKUtil.RandomStringWeighted(_random, option2);
				if (skipElite)
				{
					if (cdb.GetEntry(tmpMember).m_ArchType != FTK_enemyCombat.EnemyArchType.Heavy)
					{
						newEncounterList.Add(tmpMember);
					}
				}
				else
				{
					newEncounterList.Add(tmpMember);
					if (cdb.GetEntry(tmpMember).m_ArchType == FTK_enemyCombat.EnemyArchType.Heavy)
					{
						skipElite = true;
					}
				}
			}

		}
		
		_dungeon.RPCAllSelf("SetLastEnemy", newEncounterList[0]);
		if (newEncounterList.Count == 0)
		{
			Debug.Log("");
		}
		return newEncounterList;
	}

	// Queried by dungeons and overworld.
	// Base on realm, stage progression and game difficulty
	public int GetOverworldDifficultyLevel (FTK_realm.ID _realmID, bool _inDungeon)
	{
		// Returns an enemy level for the realm. In the current stage it interpolates from the
		// stage's minimum to its maximum by progress; example: low 2, high 6 at 50% gives 4.
		// Completed stages give the high end, other stages the low end, and realms outside any
		// stage use the current tier's maximum.
		int ret = 0;

		int low = 0; // minlevel
		int high = GameFlow.Instance.m_MaxEnemyLevel; // maxlevel

		GameStage stage = GameDefinition.Instance.GetRealmStage(_realmID);

		if (stage != null)
		{
			low = GridEditor.FTK_progressionTierDB.Get(stage.m_ProgressionStart).m_OverworldMinDifficulty;
			high = GridEditor.FTK_progressionTierDB.Get(stage.m_ProgressionEnd).m_OverworldMaxDifficulty;
			if (GameDefinition.Instance.StageID == stage.name)
			{
				int diff = high - low;
				float percent = stage.GetStagePassedPercent();

				float rangedDifficulty = low + diff * percent;

				ret = FTKUtil.RoundToInt(rangedDifficulty);
			}
			else if (stage.IsCompleted)
			{
				ret = high;
			}
			else
			{
				ret = low;
			}

		}
		else
		{
			// Not in stage
			stage = GameDefinition.Instance.GetGameStage();
			low = GridEditor.FTK_progressionTierDB.Get(stage.GetCurrentProgressionTier()).m_OverworldMinDifficulty;
			high = GridEditor.FTK_progressionTierDB.Get(stage.GetCurrentProgressionTier()).m_OverworldMaxDifficulty;

			ret = high;
		}

		// Remove limit -- special case if we are an ocean realm
		if (FTK_realmDB.Get(_realmID).m_IsOcean)
		{
			// Ocean realms return here, skipping the player-level raise, the night adjustment and
			// the final clamp.
			return ret;
		}

		// difficulty based on player's natural level if...
		if (stage.m_ProgressionType == GameStage.ProgressionType.PlayerLevel && ret < GameFlow.Instance.AveragePlayerLevel)
		{
			// With player-level progression, a result below the party average is raised to that
			// average, clamped to the range.
			ret = (int)Mathf.Clamp(GameFlow.Instance.AveragePlayerLevel, low, high);
		}

		// On the overworld at night or in full chaos an even level is bumped to the next odd one,
		// e.g. 4 to 5; the final clamp brings it back to 4 if 4 is the high end.
		if (!_inDungeon)
		{
			if (FTKHub.Instance.m_TimeOfDayProperties.IsItNight() || GameFlow.Instance.FullChaos)
			{
				// If EVEN
				if ((ret % 2) == 0)
				{
					ret++;
				}
			}
		}

		return Mathf.Clamp(ret, low, high);
	}

	/// <summary>
	/// Picks an enemy at the realm's current overworld level that can spawn on this hex type at
	/// this time, excluding zero-rarity and end-of-turn enemies; full chaos counts as night.
	/// Returns None with a log when nothing fits.
	/// </summary>
	public FTK_enemyCombat.ID GetRealmSpawnEnemy (FTK_realm.ID _realm, HexLand.Type _t)
	{
		List<FTK_enemyCombat.ID> enemyPool = new List<FTK_enemyCombat.ID>();

		FTK_enemyCombatDB combatDB = FTK_enemyCombatDB.GetDB();

		int useLevel = GetOverworldDifficultyLevel(_realm, false);

		bool isItNightTime = FTKHub.Instance.m_TimeOfDayProperties.IsItNight() || GameFlow.Instance.FullChaos;

		bool water = FTK_realmDB.Get(_realm).m_IsOcean;

		foreach (FTK_enemyCombat ec in combatDB.m_Array)
		{
			if (ec.GetEnemyLevel() != useLevel)
				continue;

			if (GetEncounterRarity(ec.m_Rarity) == 0f)
				continue;

			if (ec.m_DestroyHex == FTK_enemyCombat.DestroyHex.EndOfTurn)
				continue;

			if (_t == HexLand.Type.Land && !ec.m_SpawnLand)
				continue;

			if (_t == HexLand.Type.Sea && !ec.m_SpawnWater)
				continue;

			if (isItNightTime && !ec.m_SpawnNight)
				continue;

			if (!isItNightTime && !ec.m_SpawnDay)
				continue;

			if (!IsValidInRealm(_realm, ec.m_RealmInclude, ec.m_RealmExclude))
				continue;

			enemyPool.Add(FTK_enemyCombat.GetEnum(ec.m_ID));
		}

		if (enemyPool.Count > 0)
		{
			return (FTK_enemyCombat.ID)FTKUtil.RandomStringWeighted(null, BuildEnemyStringWeightArray(enemyPool, _realm));
		}

		Debug.Log("No enemy pool for: " + _realm.ToString());
		return FTK_enemyCombat.ID.None;
	}

    /// <summary>
    /// Picks a random name row using the encounter session's random source.
    /// </summary>
    public string GetRandomGhostOrWraithName (bool _ghost)
    {
        if (_ghost)
        {
            int randomIndex = EncounterSession.Instance.m_Random.Next(0, Google2u.BackerGhosts.Instance.Rows.Count);
            Google2u.BackerGhostsRow ghost = Google2u.BackerGhosts.Instance.Rows[randomIndex];
            return ghost._en;
        }
        else
        {
            int randomIndex = EncounterSession.Instance.m_Random.Next(0, Google2u.BackerWraiths.Instance.Rows.Count);
            Google2u.BackerWraithsRow wraith = Google2u.BackerWraiths.Instance.Rows[randomIndex];
            return wraith._en;
        }
    }

    /// <summary>
    /// None and Null rarities give weight 0, which GetRealmSpawnEnemy treats as never drawn.
    /// </summary>
    public float GetEncounterRarity(string _rarityID)
    {
        FTK_encounterDrawChance.ID rarityID = FTK_encounterDrawChance.GetEnum(_rarityID);

        if (rarityID == FTK_encounterDrawChance.ID.None || rarityID == FTK_encounterDrawChance.ID.Null)
        {
            return 0f;
        }
        return FTK_encounterDrawChanceDB.Get(rarityID).m_Probability;
    }

	
	//
	// UTILITY FUNCTIONS
	//

	public object[] BuildItemStringWeightArray(List<FTK_itembase> _list)
	{
		// Builds the alternating id and weight array that RandomStringWeighted reads, looking each
		// item up in the item table and then the weapon table for its rarity draw chance.
		object[] ret = new object[_list.Count * 2];

		FTK_itemsDB itemTable = TableManager.Instance.Get<FTK_itemsDB>();
		FTK_weaponStats2DB weaponTable = TableManager.Instance.Get<FTK_weaponStats2DB>();
	
		int j = 0;
		foreach (FTK_itembase item in _list)
		{	
			if (itemTable.IsContainID(item.m_ID))
			{
				FTK_items i = itemTable.GetEntryByStringID(item.m_ID);
				ret[j] = item.m_ID;
				ret[j+1] = FTK_itemRarityLevelDB.GetDB().GetEntry(i.m_ItemRarity).m_DrawChance;	
				j += 2;
			}
			else if (weaponTable.IsContainID(item.m_ID))
			{
				FTK_weaponStats2 i = weaponTable.GetEntryByStringID(item.m_ID);
				ret[j] = item.m_ID;
				ret[j+1] = FTK_itemRarityLevelDB.GetDB().GetEntry(i.m_ItemRarity).m_DrawChance;
				j += 2;
			}
			else
			{
				Debug.LogError("BuildItemStringWeightArray Error");
			}
		}
		return ret;
	}

	/// <summary>
	/// Alternating encounter ID and rarity weight pairs.
	/// </summary>
	public object[] BuildMiniEncounterStringWeightArray(List<FTK_miniEncounter.ID> _list)
	{
		object[] ret = new object[_list.Count * 2];

		FTK_miniEncounterDB encounterTable = TableManager.Instance.Get<FTK_miniEncounterDB>();
		int j = 0;
		foreach (FTK_miniEncounter.ID c in _list)
		{
			ret[j] = c;
			ret[j + 1] = GetEncounterRarity(encounterTable.GetEntry(c).m_Rarity);
			j += 2;
		}
		return ret;
	}

	/// <summary>
	/// Alternating enemy ID and rarity weight. Enemies with no realm include list count as generic
	/// and have their weight multiplied by the realm's multiplier; example: rarity 0.5 with
	/// multiplier 2 becomes 1.0. With the realm None the multiplier stays 1.
	/// </summary>
	private object[] BuildEnemyStringWeightArray(List<FTK_enemyCombat.ID> _list, FTK_realm.ID _realm = FTK_realm.ID.None)
	{
		object[] ret = new object[_list.Count * 2];

		FTK_enemyCombatDB enemyTable = TableManager.Instance.Get<FTK_enemyCombatDB>();
		float mul = 1f;
		if (_realm != FTK_realm.ID.None)
		{
			FTK_realm realm = FTK_realmDB.Get(_realm);
			mul = realm.m_GenericEnemyMultiplier;
		}

		int j = 0;
		foreach (FTK_enemyCombat.ID encounterId in _list)
		{
			FTK_enemyCombat c = enemyTable.GetEntry(encounterId);
			ret[j] = encounterId;
			ret[j + 1] = GetEncounterRarity(enemyTable.GetEntry(encounterId).m_Rarity);
			if (c.m_RealmInclude.Length == 0)
			{
				ret[j + 1] = (float)ret[j + 1] * mul;
			}

			j += 2;
		}

		return ret;
	}

	// Item drop functions
	public void FillLootDropList(ArrayList _arrayList, int _playerCount, FTK_enemyCombat.ItemDrops[] _itemDrops,
		int[] _itemDropLevels, FTK_itembase.ID[] _extraLootItems, int _extraGold, int _extraXP, int _extraChaos,
		int _extraLife, int _extraLore, ref int _perPlayerGold, ref int _perPlayerXP, bool _endDungeon)
	{
		// Rebuilds the loot list as strings: extra item IDs, "_xp_", "_gold_" and "_life_" tokens
		// for extras, a "_gold_" token for drop gold, a "_lore_" token for drop lore plus extra
		// lore, then dropped item IDs. _itemDrops and _itemDropLevels are read as parallel arrays.
		// Drop XP is split per player, e.g. 10 XP for 3 players gives 3 each, while extra XP stays
		// its own token.
		_arrayList.Clear();

		if (_extraLootItems != null)
		{
			foreach (FTK_itembase.ID id in _extraLootItems)
			{
				_arrayList.Add(id.ToString());
			}
		}

		if (_extraXP > 0)
		{
			_arrayList.Add("_xp_" + _extraXP);
		}

		if (_extraGold > 0)
		{
			_arrayList.Add("_gold_" + _extraGold);
		}

		if (_extraLife > 0)
		{
			_arrayList.Add("_life_" + _extraLife);
		}

		int total = 0;

		// gold
		for (int i = 0; i < _itemDrops.Length; i++)
		{
			FTK_progressionTier.ID tier = FTK_progressionTierDB.GetDB().GetNaturalProgressionOfLootLevel(_itemDropLevels[i]);
			total += _itemDrops[i].GetGold(tier);
		}
		if (total > 0)
		{
			_arrayList.Add("_gold_" + total);
		}
			
		// lore
		int total2 = 0;
		
		for (int i = 0; i < _itemDrops.Length; i++)
		{
			FTK_progressionTier.ID tier = FTK_progressionTierDB.GetDB().GetNaturalProgressionOfLootLevel(_itemDropLevels[i]);
			total2 += _itemDrops[i].GetLore(tier);
		}
		total2 += _extraLore;

		if (total2 > 0)
		{
			_arrayList.Add("_lore_" + total2);
		}

		// item and xp
		float total3 = 0;
		for (int i = 0; i < _itemDrops.Length; i++)
		{
			FTK_progressionTier.ID tier = FTK_progressionTierDB.GetDB().GetNaturalProgressionOfLootLevel(_itemDropLevels[i]);
			total3 += _itemDrops[i].GetXP(tier);
			List<FTK_itembase.ID> itemNames = _itemDrops[i].GetLootItems(_itemDropLevels[i], _endDungeon);
			foreach (FTK_itembase.ID id in itemNames)
			{
				_arrayList.Add(id.ToString());
			}
		}
		_perPlayerXP = FTKUtil.RoundToInt(total3 / _playerCount);
	}


	/// <summary>
	/// Runs the identify sequence as a coroutine.
	/// </summary>
	[PunRPC]
	public void IdentifyMiniEncounterRPC (HexLandID _hexID, FTK_enemyCombat.ID _enemyID, ContinueFSM _cfsm)
	{
		StartCoroutine(IdentifyMiniEncounterSequence(_hexID, _enemyID, _cfsm));
	}
		
	/// <summary>
	/// Makes the mini encounter on the hex known. For an unidentified treasure chest, a given enemy
	/// ID means thieves: the chest decays very fast, a fail sound plays and the routine waits for
	/// the decay; otherwise the chest becomes identified. The continuation runs in every case, even
	/// when no mini encounter is found.
	/// </summary>
	private IEnumerator IdentifyMiniEncounterSequence (HexLandID _hexID, FTK_enemyCombat.ID _enemyID, ContinueFSM _cfsm)
	{
		AudioManager.Instance.AudioEvent("Play_gui_ex_identify_scroll");

		HexLand hl = FTKHub.Instance.GetHexLand(_hexID);

		if (hl.GetPOI() && (hl.GetPOI() is MiniEncounter))
		{
			MiniEncounter m = (MiniEncounter)hl.GetPOI();
			string soundEvent = "Play_abi_treasure_rev_success";
			
			if (!m.m_Known)
			{
				m.SetAsKnown();
			}
			
			// Only treasurechests are revealed by Telesight.
			if (m.m_Type == FTK_miniEncounter.ID.TreasureChest)
			{
				if (!m.m_Identified)
				{
					if (_enemyID != FTK_enemyCombat.ID.None)
					{
						soundEvent = "Play_abi_treasure_rev_fail";

						// Kill thieves
						m.DecayHexRPC(FTK_hexDecayTime.ID.VeryFast);
						while (hl.m_IsDecaying)
						{
							yield return null;
						}
					}
					else
					{
						m.m_Identified = true;
					}
				}
				else
				{
					m.m_Identified = true;
				}
			}

			InstantiateGameObjectOnHexlandRPC("fxIdentifyOverworld", hl.GetHexLandID(), soundEvent);
		}
		else
		{
			Debug.Log("No miniencounter found");
		}

		_cfsm.Continue();
	}

	//displays messages at the top of the screen
	[PunRPC]
	public void SendMessageAlertRPC(string[] _alert)
	{
		FTKUI.Instance.DisplayMessageAlert(_alert);
	}

	/// <summary>
	/// True once the POI has lived at least _maxTurns turns.
	/// </summary>
	public bool IsCleanUpHex(int _maxTurns, MiniHexInfo _minihex)
	{
		if (_minihex.m_TurnCount >= _maxTurns)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Decides whether a POI should be removed under a destroy rule; a missing POI, one without a
	/// hex, or one that does not allow decay is never removed. The full-round rules use 3, 6 and 9
	/// turns.
	/// </summary>
	public bool IsCleanUpHex(FTK_enemyCombat.DestroyHex _destroy, MiniHexInfo _minihex, bool _isNewRound)
	{
		if (_minihex == null || _minihex.m_HexLand == null || !_minihex.m_AllowDecay)
		{
			return false;
		}

		bool ret = false;
		switch (_destroy)
		{
			case FTK_enemyCombat.DestroyHex.DayTime:
				if (!FTKHub.Instance.m_TimeOfDayProperties.IsItNight())
				{
					ret = true;
				}
				break;
			case FTK_enemyCombat.DestroyHex.NightTime:
				if (FTKHub.Instance.m_TimeOfDayProperties.IsItNight())
				{
					ret = true;
				}

				break;
			// A POI with a negative round count is not removed by a new round.
			case FTK_enemyCombat.DestroyHex.NextRound:

				// Only post first turned POIs
				if (_minihex.m_RoundCount >= 0)
				{
					if (_isNewRound)
					{
						ret = true;
					}
				}
				break;

			case FTK_enemyCombat.DestroyHex.EndOfTurn:
				ret = true; // after the player does 1 battle it destroys this hex.
				break;

			case FTK_enemyCombat.DestroyHex.OneFullRound:
				if (_minihex.m_TurnCount >= 3)
				{
					ret = true;
				}
				break;
			case FTK_enemyCombat.DestroyHex.TwoFullRound:
				if (_minihex.m_TurnCount >= 6)
				{
					ret = true;
				}
				break;
			case FTK_enemyCombat.DestroyHex.ThreeFullRound:
				if (_minihex.m_TurnCount >= 9)
				{
					ret = true;
				}
				break;
            case FTK_enemyCombat.DestroyHex.Raining:
                if (m_WeatherManager.IsItRaining())
                {
                    ret = true;
                }
                break;
            case FTK_enemyCombat.DestroyHex.NotRaining:
                if (!m_WeatherManager.IsItRaining()) 
                {
                    ret = true;
                }
                break;
            case FTK_enemyCombat.DestroyHex.FullChaos:
                if (GameFlow.Instance.FullChaos)
                {
                    ret = true;
                }
                break;
            case FTK_enemyCombat.DestroyHex.NotFullChaos:
                if (!GameFlow.Instance.FullChaos)
                {
                    ret = true;
                }
                break;
            case FTK_enemyCombat.DestroyHex.NoChaos:
                if (!GameFlow.Instance.IsThereChaos)
                {
                    ret = true;
                }
                break;
            case FTK_enemyCombat.DestroyHex.HalfDay:
                // Integer division: with 5 rounds per day this is 5 / 2 * 3 = 6, so more than 6
                // turns are needed.
                if (_minihex.m_TurnCount > GameFlow.Instance.RoundsPerDay / 2 * 3)
                {
                    ret = true;
                }
                break;
            case FTK_enemyCombat.DestroyHex.FourFullRoundsDayLight:
                if (_minihex.m_TurnCount > 12 || FTKHub.Instance.m_TimeOfDayProperties.IsItNight())
                {
                    ret = true;
                }
                break;
            case FTK_enemyCombat.DestroyHex.RealmActComplete:
				GameStage gameRealmStage = GameDefinition.Instance.GetRealmStage(_minihex.m_HexLand.m_HexInfo.m_Realm);
				if (gameRealmStage && gameRealmStage.IsCompleted)
				{
					ret = true;
				}
				break;
			case FTK_enemyCombat.DestroyHex.LifePoolEmpty:
				if (GameFlow.Instance.m_LifePool == 0)
				{
					ret = true;
				}
				break;
			case FTK_enemyCombat.DestroyHex.FiveRoundsOrDaytime:
				if (_minihex.m_TurnCount > 15 || !FTKHub.Instance.m_TimeOfDayProperties.IsItNight())
				{
					ret = true;
				}
				break;
		}

		return ret;
	}

	/// <summary>
	/// True when the hex and world state meet the single requirement; None always passes and
	/// unlisted values fail.
	/// </summary>
	public bool IsEncounterCondition(FTK_miniEncounter.MiniEncounterRequirements _requires, HexLand _thisHex)
	{
		switch (_requires)
		{
			case GridEditor.FTK_miniEncounter.MiniEncounterRequirements.None:
				return true;
			case GridEditor.FTK_miniEncounter.MiniEncounterRequirements.DayTime:
				if (!FTKHub.Instance.m_TimeOfDayProperties.IsItNight())
				{
					return true;
				}

				break;
			case GridEditor.FTK_miniEncounter.MiniEncounterRequirements.NightTime:
				if (FTKHub.Instance.m_TimeOfDayProperties.IsItNight())
				{
					return true;
				}

				break;
			case GridEditor.FTK_miniEncounter.MiniEncounterRequirements.Land:
				if (!_thisHex.IsWaterOrOceanRealm())
				{
					return true;
				}
				break;
			case GridEditor.FTK_miniEncounter.MiniEncounterRequirements.Island:
				if (_thisHex.IsIsland())
				{
					return true;
				}
				break;
			case GridEditor.FTK_miniEncounter.MiniEncounterRequirements.Sea:
				if (_thisHex.IsWater())
				{
					return true;
				}
				break;
			case GridEditor.FTK_miniEncounter.MiniEncounterRequirements.Raining:
				if (m_WeatherManager.IsItRaining())
				{
					return true;
				}
				break;
			case GridEditor.FTK_miniEncounter.MiniEncounterRequirements.NotRaining:
				if (!m_WeatherManager.IsItRaining())
				{
					return true;
				}
				break;
			case GridEditor.FTK_miniEncounter.MiniEncounterRequirements.FullChaos:
				if (GameFlow.Instance.FullChaos)
				{
					return true;
				}
				break;
			case GridEditor.FTK_miniEncounter.MiniEncounterRequirements.NotFullChaos:
				if (!GameFlow.Instance.FullChaos)
				{
					return true;
				}
				break;
			case GridEditor.FTK_miniEncounter.MiniEncounterRequirements.SomeChaos:
				if (GameFlow.Instance.m_Chaos > 0)
				{
					return true;
				}
				break;
			case GridEditor.FTK_miniEncounter.MiniEncounterRequirements.LifePoolEmpty:
				if (GameFlow.Instance.m_LifePool == 0)
				{
					return true;
				}
				break;
			default:
				return false;
		}
		return false;
	}

	/// <summary>
	/// Checks one condition set of a mini encounter, the main one or the alternative; all three of
	/// its conditions must hold. Tier range, spawn option and game mode are checked first.
	/// </summary>
	private bool TestMiniEncounterConditions(FTK_miniEncounter _mini, HexLand _hex, FTK_miniEncounter.SpawnOption _spawnOption, bool _testOrConditions, bool _filterChaos)
	{
		FTK_miniEncounter.MiniEncounterRequirements req1 = !_testOrConditions ? _mini.m_Requires1 : _mini.m_OrRequires1;
		FTK_miniEncounter.MiniEncounterRequirements req2 = !_testOrConditions ? _mini.m_Requires2 : _mini.m_OrRequires2;
		FTK_miniEncounter.MiniEncounterRequirements req3 = !_testOrConditions ? _mini.m_Requires3 : _mini.m_OrRequires3;
		

		// An alternative set with no conditions counts as failed, so an encounter cannot pass
		// trivially through it.
		if (_testOrConditions && req1 == GridEditor.FTK_miniEncounter.MiniEncounterRequirements.None && req2 == GridEditor.FTK_miniEncounter.MiniEncounterRequirements.None && req3 == GridEditor.FTK_miniEncounter.MiniEncounterRequirements.None)
		{
			return false;
		}

		// Do not allow chaos encounter to be drawn.
		// Beyond this point:
		// req1, req2 and req3 are all either "and" or "or" conditions
		if (_filterChaos && _mini.m_SlotRoll != FTK_slotOutput.ID.None)
		{
			// Any slot output meaning whose name contains "Chaos" rules the encounter out.
			foreach (FTK_slotOutputMeaning.ID meaning in FTK_slotOutputDB.Get(_mini.m_SlotRoll).m_OutputMeanings)
			{
				if (meaning.ToString().Contains("Chaos"))
				{
					return false;
				}
			}
		}

		
		bool spawnable = true;

		// realm progression
		FTK_progressionTier.ID realmLocatedIn = GameDefinition.Instance.GetRealmStage(_hex.m_HexInfo.m_Realm).GetCurrentProgressionTier();

		// Uses the progression tier of the stage owning the hex's realm.
		if (_mini.m_MinTier != FTK_progressionTier.ID.None && realmLocatedIn < _mini.m_MinTier)
		{
			spawnable = false;
		}

		if (_mini.m_MaxTier != FTK_progressionTier.ID.None && realmLocatedIn > _mini.m_MaxTier)
		{
			spawnable = false;
		}

		if (spawnable)
		{
			// Spawn mode
			if (_mini.m_Spawn != FTK_miniEncounter.SpawnOption.Any && _mini.m_Spawn != _spawnOption)
			{
				spawnable = false;
			}

			// Game Mode
			if (_mini.m_RequiresMode != FTK_miniEncounter.GameMode.Any)
			{
				// LocalOnly encounters need single or local multiplayer, OnlineOnly ones need
				// online multiplayer.
				if (IsSinglePlayer() || IsLocalMultiplayer())
				{
					if (_mini.m_RequiresMode != FTK_miniEncounter.GameMode.LocalOnly)
					{
						spawnable = false;
					}
				}
				if (IsMultiplayer())
				{
					if (_mini.m_RequiresMode != FTK_miniEncounter.GameMode.OnlineOnly)
					{
						spawnable = false;
					}
				}
			}
		}

		// In progression tier and passed the SpawnOption and PlayModeOption
		if ( spawnable )
		{
			// Test Common Requirement stuff.
			if ( IsEncounterCondition(req1, _hex) && IsEncounterCondition(req2, _hex) && IsEncounterCondition(req3, _hex) )
			{
				return true;
			}
		}

		return false;
	}

 	/// <summary>
 	/// With an include list the realm must be in it and not excluded; with an empty one only the
 	/// exclusion applies. Example: no include list and exclude [A] allows every realm except A.
 	/// </summary>
 	public bool IsValidInRealm(FTK_realm.ID _realm, FTK_realm.ID[] _include, FTK_realm.ID[] _exclude)
	{
		List<FTK_realm.ID> real = FTKUtil.ArrayToList(_include);
 		List<FTK_realm.ID> excl = FTKUtil.ArrayToList(_exclude);

		if (real.Count > 0)
		{
			return (real.Contains(_realm) && !excl.Contains(_realm));
		}
		else
		{
			return (!excl.Contains(_realm));
		}
	}

	/// <summary>
	/// Records achievements and kill stats, ends a scourge's haunt with a cooldown, and on the
	/// master client sets kraken cooldowns: the head sets 10000, tentacles the configured amount.
	/// </summary>
	public void OnEnemyDie (EnemyDummy _ed)
	{
		FTK_enemyCombat.ID enemyID = FTK_enemyCombat.GetEnum(_ed.m_EnemyCombat.m_ID);

		FTK_achievement.ID achievementID = (FTK_achievement.ID)FTKUtil.GetGridEditorIDValue<FTK_achievement.ID>(_ed.m_EnemyCombat.m_AchievementID);
		StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved(achievementID, true);

		foreach(string statsID in _ed.m_EnemyCombat.m_KillStatIDs)
		{
			FTK_statistic.ID killStat = (FTK_statistic.ID)FTKUtil.GetGridEditorIDValue<FTK_statistic.ID>(statsID);
			StatsAchievements.StatsAchievements.TryPlayerStatisticAddValue(killStat, 1);
		}
		StatsAchievements.StatsAchievements.TryPlayerStatisticAddValue(FTK_statistic.ID.STAT_KILLED_TOTAL_COUNT, 1);

		// Atleast by standard party
		if (_ed.m_StolenGold > 0 || _ed.m_StolenItems.Count > 0)
		{
			if (_ed.m_AttemptToFlee)
			{
				StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved(FTK_achievement.ID.ACH_KILL_THIEF_FLEE, true);
			}
		}

		if (_ed.m_EnemyCombat.m_IsScourge && HauntManager.GetHaunt (enemyID) != null)
		{
			MiniHexHaunt mhh = HauntManager.GetHaunt (enemyID);
			mhh.DisableHaunt (true);
			m_HauntManager.AddHauntCoolDownTimer (m_HauntManager.m_HauntCoolDown);
		}

		if (GameFlowMC.Instance.IsMasterClient)
		{
			switch (FTK_enemyCombat.GetEnum(_ed.m_EnemyCombat.m_ID))
			{
				case GridEditor.FTK_enemyCombat.ID.krakenHead:
					GameFlow.Instance.UpdateKrakenCoolDown(10000);
					break;
				case GridEditor.FTK_enemyCombat.ID.krakenTentacle:
				case GridEditor.FTK_enemyCombat.ID.krakenTentacleMirror:
					GameFlow.Instance.UpdateKrakenCoolDown(GameFlow.Instance.m_KrakenCoolDownAmount);
					break;
				case GridEditor.FTK_enemyCombat.ID.chaosBeast:
					break;
			}
		}
	}
		
	/// <summary>
	/// Extra action points for the current character, rolled once per turn after the start; the
	/// start-of-turn call returns 0 and leaves the check flag unset. On a boat or flying airship
	/// there is a 20% chance of 3 points; otherwise 15% for 2, and if that fails the energy boost
	/// skill supplies its amount. Curses, rain and chaos weather, plus night, a POI or skipped
	/// turns on land, set the chance to zero.
	/// </summary>
	public int GetModdedActionPoints(bool _startTurn)
	{
		CharacterOverworld cow = GetCurrentCOW();
		if (cow.m_CheckedForExtraActionPoints)
		{
			return 0;
		}
		int nicestrongAP = 0;

		if (!_startTurn)
		{
			cow.m_CheckedForExtraActionPoints = true;
			if (cow.IsInBoat() || (cow.IsInAirShip() && cow.IsInAir()))
			{
				float strongroll = 0.2f;
				if (cow.m_CharacterStats.IsCursed || m_WeatherManager.IsItRaining() || m_WeatherManager.IsItChaosWeather())
				{
					strongroll = 0f;
				}
				if (UnityEngine.Random.value < strongroll)
				{
					cow.PlayCharacterAbilityEvent(FTKHub.Localized<TextMisc>("STR_HudStrongBreeze"), string.Empty);
					nicestrongAP = 3;
				}
			}
			else
			{
				float nicedayroll = 0.15f;
				if (cow.m_CharacterStats.IsCursed || (cow.GetIsInPOI()) || cow.m_SkipTurnHistory.Count > 0 || FTKHub.Instance.m_TimeOfDayProperties.IsItNight() || m_WeatherManager.IsItRaining() || m_WeatherManager.IsItChaosWeather())
				{
					nicedayroll = 0f;
				}
				if (UnityEngine.Random.value < nicedayroll)
				{
					nicestrongAP = 2;
					cow.PlayCharacterAbilityEvent(FTKHub.Localized<TextMisc>("STR_HudNiceDay"), string.Empty);
				}
				else if (cow.m_CharacterStats.m_CharacterSkills.m_EnergyBoost)
				{
					nicestrongAP = CharacterAbility.GetEnergyBoost(cow);
				}
			}
		}

		if (nicestrongAP > 0)
		{
			string actionText = FTKHub.Localized<TextMisc>("STR_HudExtraAction");
			actionText = string.Format(actionText, nicestrongAP.ToString());
			GetCurrentCOW().SpawnHudText(actionText, "Play_mus_slot_success_neu", false);
		}

		return nicestrongAP;
	}

	/// <summary>
	/// Lists other active characters outside dungeons with the same flight state whose realm is
	/// associated with the source's; a character in a boat also counts when an adjacent hex is in
	/// the source realm.
	/// </summary>
	public List<FTKPlayerID> GetOtherPlayersInSameRealm(CharacterOverworld _source)
	{
		List<FTKPlayerID> ret = new List<FTKPlayerID>();
		List<FTK_realm.ID> realmRelatedList = GridEditor.FTK_realmDB.Get(_source.m_HexLand.GetRealm()).GetAssociatedRealms();
		foreach (CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds)
		{
			if(cow == _source)
			{
				continue;
			}
			if (!cow.m_WaitForRespawn && !cow.IsInDungeon() && cow.IsInAir() == _source.IsInAir())
			{
                if (realmRelatedList.Contains(cow.m_HexLand.GetRealm()))
				{
					ret.Add(cow.m_FTKPlayerID);
				}
				else if (cow.IsInBoat())
				{
					foreach (HexLand h in cow.m_HexLand.m_Neighbors)
					{
						if (h)
						{
							if (h.GetRealm() == _source.m_HexLand.GetRealm())
							{
								ret.Add(cow.m_FTKPlayerID);
								break;
							}
						}
					}
				}
			}
		}
		return ret;
	}

	/// <summary>
	/// Characters within the radius that are flying, not respawning and not in a dungeon; the
	/// source hex itself is skipped.
	/// </summary>
	public List<FTKPlayerID> GetActivePlayersInAreaInAir(HexLand _source, int _radius)
	{
		List<HexLand> _hexes = new List<HexLand>();
		List<FTKPlayerID> _ret = new List<FTKPlayerID>();
		_source.GetRange(_radius, HexLand.SelectType.All, _hexes);
		foreach (HexLand _h in _hexes)
		{
			foreach (CharacterOverworld _cow in _h.m_PlayersInHex)
			{
				if (_h != _source && !_cow.m_WaitForRespawn && !_cow.IsInDungeon() && _cow.IsInAir())
				{
					_ret.Add(_cow.m_FTKPlayerID);
				}
			}
		}

		return _ret;
	}
	
	/// <summary>
	/// Same as the air version but for characters on the ground.
	/// </summary>
	public List<FTKPlayerID> GetActivePlayersInAreaOnLand(HexLand _source, int _radius)
	{
		List<HexLand> _hexes = new List<HexLand>();
		List<FTKPlayerID> _ret = new List<FTKPlayerID>();
		_source.GetRange(_radius, HexLand.SelectType.All, _hexes);
		foreach (HexLand _h in _hexes)
		{
			foreach (CharacterOverworld _cow in _h.m_PlayersInHex)
			{
				if (_h != _source && !_cow.m_WaitForRespawn && !_cow.IsInDungeon() && !_cow.IsInAir())
				{
					_ret.Add(_cow.m_FTKPlayerID);
				}
			}
		}

		return _ret;
	}

	/// <summary>
	/// Searches the source's big hex plus the source's direct neighbors, listing each other ground
	/// character once.
	/// </summary>
	public List<FTKPlayerID> GetOtherPlayersOnIsland(HexLand _source, CharacterOverworld _sourceCow)
	{
		HexInfo info = _source.m_HexInfo;
		List<FTKPlayerID> found = new List<FTKPlayerID>();

		List<HexLand> _hexes = FTKUtil.ArrayToList(info.m_HexLands);

		// Add the neighbors just in case they are associated together
		for (int i = 0; i < _source.m_NeighborCount; i++)
		{
			if (!_hexes.Contains(_source.m_Neighbors[i]))
			{
				_hexes.Add(_source.m_Neighbors[i]);
			}
		}

		foreach(HexLand _h in _hexes)
		{
			foreach (CharacterOverworld _cow in _h.m_PlayersInHex)
			{
				if (_sourceCow != _cow && !found.Contains(_cow.m_FTKPlayerID) && !_cow.m_WaitForRespawn && !_cow.IsInDungeon() && !_cow.IsInAir())
				{
					found.Add(_cow.m_FTKPlayerID);
				}
			}
		}

		return found;
	}

	/// <summary>
	/// m_FirstFrameAfterResChange makes the cursor lock skip one frame after a resolution change;
	/// otherwise the cursor is confined while the option is on.
	/// </summary>
	public void Update()
	{
		if (m_IsFirstFrame)
		{
			m_IsFirstFrame = false;
		}
		if (m_FirstFrameAfterResChange)
		{
			m_FirstFrameAfterResChange = false;
		}
		else if (uiOptionsMenu.Instance.m_GameOptions.m_LockCursor.isOn)
        {
	        if (Cursor.lockState != CursorLockMode.Confined)
	        {
	            Cursor.lockState = CursorLockMode.Confined;
	        }
        }
	}

	//
	// NETWORK EVENTS --------------------------
	//

	public void CheckLoadGame ()
	{
		// Runs the action that LoadGame, LoadMap or a restart left in gAction before the scene
		// reload, then clears it so it runs only once.
		if (gAction == "loadgame") // If we're waiting to load a file, do it here
		{
			_LoadGame(gLoadFilename);
		}
		else if (gAction == "loadmap")
		{
			_LoadMap(gLoadFilename);
		}
		else if (gAction == "restart")
		{
			_RestartGame();
		}

		gAction = string.Empty;
	}


	// Open a room (server) or a room (client)
	public void CreateOnlineRoom(string _roomName, bool _isOpen)
	{
		// Room visibility follows _isOpen; single player rooms hold 1 player, others 3.
		PhotonNetwork.offlineMode = false;
		RoomOptions roomOptions = new RoomOptions();
		TypedLobby customLobby = new TypedLobby();

		roomOptions.isOpen = _isOpen;
		roomOptions.isVisible = _isOpen;

		if (m_GameMode == GameMode.SinglePlayer)
		{
			roomOptions.maxPlayers = 1;
		}
		else
		{
			roomOptions.maxPlayers = 3;
		}
		customLobby.Type = LobbyType.Default;

		PhotonNetwork.CreateRoom(_roomName, roomOptions, customLobby);
	}

	public void CreateOfflineRoom(string _roomName)
	{
		PhotonNetwork.offlineMode = true;
		RoomOptions roomOptions = new RoomOptions();
		TypedLobby customLobby = new TypedLobby();

		// Offline mode can only have 1 player
		roomOptions.isOpen = false;
		roomOptions.isVisible = false;
		roomOptions.maxPlayers = 1;
		customLobby.Type = LobbyType.Default;

		PhotonNetwork.CreateRoom(_roomName, roomOptions, customLobby);
	}

	public void SaveMap(string _mapName)
	{
		HexMapSerialize.Save(_mapName);
	}

	/// <summary>
	/// Stores the target name, starts the screenshot, collects each in-game player's data and, when
	/// asked, fades out to end the session. The screenshot name swaps the last three characters for
	/// jpg, e.g. "slot1.sav" becomes "slot1.jpg".
	/// </summary>
	public void SaveGame(string _gameName, bool _quitWhenDone, bool _isAutoSave)
	{
		m_SaveGameFilename = _gameName;

		// Cleared so the count check in ReceivePlayerSerializeData reflects only this save.
		m_PlayerSerializeData.Clear();

		m_IsAutoSave = _isAutoSave;

		m_ScreenshotFilename = m_SaveGameFilename.Substring(0, m_SaveGameFilename.Length - 3);
		m_ScreenshotFilename += "jpg";

		if (m_IsAutoSave)
			m_DelaySaveScreenShot = true;
		else
			m_DelaySaveScreenShot = false;
		FTKScreenshot.CaptureScreenshot(0.5f, FTKScreenshot.FILE_TYPE.JPG, m_ScreenshotFilename, 75, m_DelaySaveScreenShot);

		foreach(FTKPlayerID id in GameFlowMC.Instance.m_IngamePlayerIDs)
		{
			GetPlayerSerializeData(id, PhotonNetwork.player.ID);
		}

		// QuitGame WHEN SAVING DONE, THE BACK DOOR METHOD - Use Save Menu instead.
		if (_quitWhenDone)
		{
			FTKUI.ScreenFadeInfo[] _screenInfo = 
			{
				new FTKUI.ScreenFadeInfo(0f, 1f, 0.5f, new ContinueFSM(RestartFadeOutFinish, ContinueFSM.WaitClients.Self))
			};
			FTKUI.Instance.ScreenFade(Color.black, _screenInfo, false);
		}
	}

	/// <summary>
	/// Serializes the character and passes the result straight to ReceivePlayerSerializeData along
	/// with its turn index.
	/// </summary>
	public void GetPlayerSerializeData(FTKPlayerID _cowID, int _requesterID)
	{
		CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(_cowID);

		PlayerSerialize ps = new PlayerSerialize();
		ps.Serialize(_cowID);

		ReceivePlayerSerializeData(ps.m_InstData, ps.m_PlayerID, ps.m_StateCOWData, ps.m_StateCSData, cow.m_FTKPlayerID.TurnIndex);
	}

	/// <summary>
	/// Stores the data under the in-game player whose turn index matches, and writes the save file
	/// once every in-game player has an entry.
	/// </summary>
	public void ReceivePlayerSerializeData(object[] _instData, FTKPlayerID _playerID, string _cowData, string _csData, int _turnID)
	{
		FTKPlayerID foundID = FTKPlayerID.Null;
		foreach (FTKPlayerID fid in GameFlowMC.Instance.m_IngamePlayerIDs)
		{
			if (fid.TurnIndex == _turnID)
			{
				foundID = fid;
				break;
			}	
		}

		PlayerSerialize targetSerialize = new PlayerSerialize();

		targetSerialize.m_InstData = _instData;
		targetSerialize.m_PlayerID = _playerID;
		targetSerialize.m_StateCOWData = _cowData;
		targetSerialize.m_StateCSData = _csData;

		m_PlayerSerializeData[foundID] = targetSerialize;

		if (m_PlayerSerializeData.Count == GameFlowMC.Instance.m_IngamePlayerIDs.Count)
		{
			GameSerialize.Save(m_SaveGameFilename, m_PlayerSerializeData, m_IsAutoSave);
		}
	}

	// will have to retain these next two args for MP loading, collected from own client
	public void LoadMap(string _mapName)
	{
		// Stops audio, disables the live game objects, records the map for CheckLoadGame,
		// disconnects and reloads the main scene.
		AudioManager.Instance.StopAllSound();

		Instance.gameObject.SetActive(false);
		GameFlow.Instance.gameObject.SetActive(false);
		gAction = "loadmap";
		gLoadFilename = _mapName;
        
		if (PhotonNetwork.connectionState == ConnectionState.Connected)
		{
			PhotonNetwork.Disconnect();
		}
		SceneManager.LoadScene("FTK_main");
	}
	private void _LoadMap(string _mapName)
	{
		m_GameMode = GameMode.SinglePlayer;
		uiStartGame.Instance.SetLoadMap(_mapName);
	}
	public void SaveAndQuit()
	{
		SaveAndQuitFadeFinish();
	}

	private void SaveAndQuitFadeFinish()
	{
		FTKGameStats.Inst.SendEndSession(null);
		uiOptionsMenu.Instance.PauseGame(false);
		gAction = string.Empty;
		AudioManager.Instance.StopAllSound();

		Save(true, false);
	}

	/// <summary>
	/// Uses the resume filename, generating one if none exists, remembers it in PlayerPrefs as
	/// LastSave and saves. Debug saves add a numbered suffix: "resume.sav" at index 7 becomes
	/// "resume_007.sav".
	/// </summary>
	private void Save (bool _quitWhenDone, bool _isAutoSave)
	{
		string resumeFilename = uiStartGame.Instance.GetResumeFilename();
		if (string.IsNullOrEmpty(resumeFilename))
		{
			uiStartGame.Instance.GenerateResumeFilename();
			resumeFilename = uiStartGame.Instance.GetResumeFilename();
		}

		if (m_IsDebugSaveFile)
		{
			int extensionIndex = resumeFilename.LastIndexOf('.');
			string baseName = resumeFilename.Substring(0, extensionIndex);
			string extension = resumeFilename.Substring(extensionIndex, resumeFilename.Length - baseName.Length);
			resumeFilename = baseName + "_" + m_DebugSaveFileIndex.ToString("000") + extension;
			m_DebugSaveFileIndex++;
		}

		PlayerPrefs.SetString("LastSave", resumeFilename);
		GameLogic.Instance.SaveGame(resumeFilename, _quitWhenDone, _isAutoSave);
	}

	public void AutoSave()
	{
		Debug.Log("Auto Saving");
		FTKUI.Instance.ShowAutoSave();
		Save(false, true);
	}

	/// <summary>
	/// Fades to black and then tears down the session in RestartFadeOutFinish.
	/// </summary>
	[PunRPC]
	public void RestartGame()
	{
		FTKUI.ScreenFadeInfo[] _screenInfo = 
		{
			new FTKUI.ScreenFadeInfo(0f, 1f, 0.5f, new ContinueFSM(RestartFadeOutFinish, ContinueFSM.WaitClients.Self))
		};
		FTKUI.Instance.ScreenFade(Color.black, _screenInfo, false);
	}

	/// <summary>
	/// Same as RestartGame but the fade runs in real time.
	/// </summary>
	public void RestartGameRT()
	{
		FTKUI.ScreenFadeInfo[] _screenInfo = 
		{
			new FTKUI.ScreenFadeInfo(0f, 1f, 0.5f, new ContinueFSM(RestartFadeOutFinish, ContinueFSM.WaitClients.Self))
		};
		FTKUI.Instance.ScreenFadeRealtime(Color.black, _screenInfo, false);
	}

	/// <summary>
	/// Ends the session: commits lore, reports the session end, leaves any Steam lobby, unpauses,
	/// writes a deferred screenshot, stops audio, releases Photon views, disconnects and reloads
	/// the main scene.
	/// </summary>
	public void RestartFadeOutFinish()
	{
		LorePersistence.Instance.CommitPendingLores();
		FTKGameStats.Inst.SendEndSession(null);
		if (uiStartGame.Instance.m_SteamLobbyID != 0)
		{
			Steamworks.SteamMatchmaking.LeaveLobby((Steamworks.CSteamID)uiStartGame.Instance.m_SteamLobbyID);
		}
		uiOptionsMenu.Instance.PauseGame(false);

		if (m_DelaySaveScreenShot)
		{
			FTKScreenshot.DelaySaveNow();
		}

		gAction = string.Empty;

		AudioManager.Instance.AudioEvent("Mute_All_Exploration_Audio");
		AudioManager.Instance.StopAllSound();

		FTKHub.Instance.ReleaseAllPhotonView();

		PhotonNetwork.Disconnect();
		SceneManager.LoadScene("FTK_main");
	}

	private void _RestartGame()
	{
		uiStartGame.Instance.ShowStartPage();
	}

	public void LoadGame(string _gameName)
	{
		AudioManager.Instance.StopAllSound();

		Instance.gameObject.SetActive(false);
		GameFlow.Instance.gameObject.SetActive(false);
		gAction = "loadgame";
		gLoadFilename = _gameName;

		if (PhotonNetwork.connectionState == ConnectionState.Connected)
		{
			PhotonNetwork.Disconnect();
		}
		SceneManager.LoadScene("FTK_main");
	}

	private void _LoadGame(string _gameName)
	{
		Debug.LogError("_LoadGame Shouldn't be called");
	}

	/// <summary>
	/// Before saving, captures each manager's state under its object name, the dungeon entrant and
	/// dungeon hex as IDs, and the per-run statistics keyed by parsing their names into the
	/// statistic enum.
	/// </summary>
	public override void StateDataSerializePrepare()
	{
		base.StateDataSerializePrepare();

		m_ManagersData = new Dictionary<String, String>();

		foreach (GameLogicManagerBase man in m_Managers)
		{
			string stateData = man.StateDataSerialize(true);

			m_ManagersData[man.name] = stateData;
		}

		if (GameFlow.Instance.m_DungeonEnterCow)
		{
			m_DungeonEnterCow = GameFlow.Instance.m_DungeonEnterCow.m_FTKPlayerID;
		}

		if (GameFlow.Instance.m_DungeonEntered)
		{
			m_DungeonEntered = GameFlow.Instance.m_DungeonEntered.m_HexLand.GetHexLandID();
		}

		// Serialize Statistics that will persist between runs
		m_PerRunStats.Clear();
		foreach (VELRALIA.sPlayerStatistic _stat in StatsAchievements.StatsAchievements.GetAllPlayerPerRunStatistics())
		{
			FTK_statistic.ID id = (FTK_statistic.ID)System.Enum.Parse(typeof(FTK_statistic.ID), _stat.Name);
			m_PerRunStats[id] = _stat.Value.Value;
		}
	}

	/// <summary>
	/// Restores each manager from the entry saved under its name, so a renamed manager makes the
	/// lookup throw; then runs post-load setup on every quest and writes the per-run statistics
	/// back.
	/// </summary>
	public override void StateDataDeserializeDone()
	{
		foreach (GameLogicManagerBase man in m_Managers)
		{
			man.StateDataDeserialize(m_ManagersData[man.name], true);
		}

		foreach (Quest q in m_QuestTable.Values)
		{
			q.PostDeserialized();
		}

		// Load per run stats
		foreach (KeyValuePair<FTK_statistic.ID, int> statidpersist in m_PerRunStats)
		{
            StatsAchievements.StatsAchievements.TryPlayerStatisticSetValue(statidpersist.Key, statidpersist.Value);
		}

		base.StateDataDeserializeDone();
	}

	/// <summary>
	/// Hands _onFinished to WaitForClientReady under the DeserializeFinalSync key, which
	/// DeserializeFinalRPC answers with ClientReady, then sends the saved game logic, flow and
	/// quest data to all clients including this one.
	/// </summary>
	public void DeserializeFinal(GameSerialize _gameSerialize, System.Action _onFinished)
	{
		m_DeserializeFinalAction = _onFinished;
		WaitForClientReady(DeserializeFinalSync, m_DeserializeFinalAction);

		RPCAllSelf("ClientDeserializeFinalRPC"
			, _gameSerialize.m_GameStates.m_GameLogicStates
			, _gameSerialize.m_GameStates.m_GameFlowStates
			, _gameSerialize.m_GameStates.m_QuestIDs
			, _gameSerialize.m_GameStates.m_QuestList);
	}

	/// <summary>
	/// Runs each POI's final deserialize step, yielding a frame whenever more than m_YieldTime
	/// seconds have passed, then sends DeserializeFinalRPC so the ready report follows the POI
	/// pass.
	/// </summary>
	private IEnumerator DeserializeFinalCR ()
	{
		float lastTime = Time.realtimeSinceStartup;
		if (SerializeGO.Instance.m_ShowLog)
		{
			Debug.Log("ClientDeserializeFinalRPC");
		}

		int mhiCalled = 0;

		lastTime = Time.realtimeSinceStartup;

		// Preconstruct POIs
		foreach (MiniHexInfo.MiniHexType t in m_MiniHexList.Keys)
		{
			foreach (MiniHexInfo mhi in m_MiniHexList[t])
			{
				mhiCalled++;
				mhi.DeserializeFinalRPC();

				if (Time.realtimeSinceStartup - lastTime > SerializeGO.Instance.m_YieldTime)
				{
					yield return null;
					lastTime = Time.realtimeSinceStartup;
				}
			}
		}

		RPC("DeserializeFinalRPC");
	}

	/// <summary>
	/// Non-master clients rebuild state from the sent strings and quests; every client then
	/// restores sanctums, refreshes character stats, rebuilds dungeon references and starts the POI
	/// pass.
	/// </summary>
	[PunRPC]
	public void ClientDeserializeFinalRPC (string _gameLogicData, string _gameFlowData, int[] _questIDs, Quest[] _quests)
	{
		if (!IsMasterClient)
		{
			GameStatesSerialize s = new GameStatesSerialize();
			s.m_GameLogicStates = _gameLogicData;
			s.m_GameFlowStates = _gameFlowData;
			s.m_QuestList = _quests;
			s.m_QuestIDs = _questIDs;
			s.Deserialize();
		}

		m_SanctumManager.DeserializeSanctum();

		// Assume STATS ARE DESERIALIZED ALREADY, this func is for local UI updating
		// Update once
		foreach (CharacterOverworld _cow in FTKHub.Instance.m_CharacterOverworlds)
		{
			_cow.m_CharacterStats.UpdateAllCharacterStats();
		}

		// If someone is in dungeon
		if (FTKHub.Instance.AnyPlayersInDungeon())
		{
			bool cowID = !FTKPlayerID.IsNull(m_DungeonEnterCow);
			bool hlID = !HexLandID.IsNull(m_DungeonEntered);

			// The cow and hex IDs are expected to be both set or both null.
			if (cowID != hlID)
			{
				Debug.LogErrorFormat("DungeonEnterCow and m_DungeonEntered don't not match {0} {1}", cowID, hlID);
			}

			if (cowID)
			{
				GameFlow.Instance.m_DungeonEnterCow = FTKHub.Instance.GetCharacterOverworldByFID(m_DungeonEnterCow);
			}
			if (hlID)
			{
				HexLand hl = m_DungeonEntered.GetHexLand();
				GameFlow.Instance.m_DungeonEntered = (MiniHexDungeon)(hl.m_POI != null ? hl.m_POI : hl.m_AirPOI);
			}

			// Set current player, so that HUD Update Vid can read this "m_CurrentPlayer".
			int playerCount = FTKHub.Instance.m_CharacterOverworlds.Count;
            // Example: turn index 0 with 3 players gives (0 - 1 + 3) % 3 = 2.
            int prevPlayerIndex = (GameFlowMC.Instance.m_PlayerCurrentTurn.m_TurnIndex - 1 + playerCount) % playerCount;
			foreach (CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds)
			{
				if (cow.m_FTKPlayerID.m_TurnIndex == prevPlayerIndex)
				{
					GameFlowMC.Instance.m_PlayerCurrentTurn = cow.m_FTKPlayerID;
					break;
				}
			}
		}

		// MiniHexInfo
		StartCoroutine(DeserializeFinalCR());
	}

	/// <summary>
	/// Reports this client ready for the final sync.
	/// </summary>
	[PunRPC]
	public void DeserializeFinalRPC()
	{
		ClientReady(DeserializeFinalSync);
	}

	/// <summary>
	/// Reveals every land and water piece.
	/// </summary>
	public void RevealMap()
	{
		foreach (HexLand hexl in m_AllLandHexes)
		{
			hexl.Reveal();
		}

		foreach (HexLand hexl in m_AllWaterHexes)
		{
			hexl.Reveal();
		}

	}

	/// <summary>
	/// Hides all pieces, then re-reveals the area around each character with the player reveal
	/// radius.
	/// </summary>
	public void UnrevealMap()
	{
		foreach (HexLand hexl in m_AllLandHexes)
		{
			hexl.Unreveal();
		}

		foreach (HexLand hexl in m_AllWaterHexes)
		{
			hexl.Unreveal();
		}

		foreach (CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds)
		{
			cow.m_HexLand.CheckReveal(GameLogic.Instance.m_PlayerRevealRadius, true);
		}
	}

	public void RevealHexLand(HexLand _hl, int _radius)
	{
		RPCAllSelf("RevealHexLandRPC", _hl.GetHexLandID(), _radius);
	}

	/// <summary>
	/// Reveals around the hex and marks every hex within the radius as discovered.
	/// </summary>
	[PunRPC]
	public void RevealHexLandRPC(HexLandID _hid, int _radius)
	{
		HexLand _hl = _hid.GetHexLand();
		_hl.CheckReveal(_radius, true);

		List<HexLand> _hlList = new List<HexLand>();
		_hl.GetRange(_radius, HexLand.SelectType.All, _hlList);
		
		for (int i = 0; i < _hlList.Count; i++)
        {
			_hlList[i].m_IsDiscovered = true;
        }
	}

	public void UnrevealHexLand (HexLand _hl, int _radius = 1)
	{
		RPCAllSelf("UnrevealHexLandRPC", _hl.GetHexLandID(), _radius);
	}

	[PunRPC]
	public void UnrevealHexLandRPC(HexLandID _hid, int _radius)
	{
		HexLand _hl = _hid.GetHexLand();
		_hl.CheckUnreveal(_radius);
	}

	public bool InRangeShowing
	{
		get
		{
			return m_InRangeShowing;
		}
	}

	/// <summary>
	/// While dimmed, overwrites the character's saved state so UndimWorld leaves it hidden and
	/// tiny.
	/// </summary>
	public void SetCowShrinkWhileDim(CharacterOverworld _cow)
	{
		if (m_InRangeShowing)
		{
			m_CowDimStates[_cow]	= false;
			m_CowDimScales[_cow]	= CharacterOverworld.SCALE_TINY;
		}
	}

	/// <summary>
	/// Greys out the world except the given characters and vehicle. Each character's original
	/// visibility and scale is recorded only the first time, so repeated calls keep the true
	/// originals. With grey-world on, _hexlands must not be empty, since its first hex is checked
	/// against the movement paths.
	/// </summary>
	public void DimWorld(List<HexLand> _hexlands, List<CharacterEventListener> _chars, float scale, MiniHexInfo _mh)
	{
		m_InRangeShowing = true;
		m_InRangeHexLand = _hexlands;
		m_InRangeCharacters = _chars;
		
		if (gEnableGreyWorld)
		{
			// Set to layer 2 so they don't get greyscaled as well!
			foreach (CharacterEventListener cel in _chars)
			{
				if (cel)
				{
					if (cel.m_CharacterOverworld)
					{
						if (!m_CowDimStates.ContainsKey(cel.m_CharacterOverworld))
						{
							m_CowDimStates[cel.m_CharacterOverworld] = cel.m_CharacterOverworld.IsVisible();
						}
						if (!m_CowDimScales.ContainsKey(cel.m_CharacterOverworld))
						{
							m_CowDimScales[cel.m_CharacterOverworld] = cel.m_CharacterOverworld.m_Navigator.localScale.x;
						}
						
						cel.m_CharacterOverworld.SetVisible(true);
						cel.m_CharacterOverworld.m_Navigator.localScale = Vector3.one;
					}
					FTKHub.SetGreyScaleLayer(cel.gameObject);
				}
			}

			// Dimming mechanism for boats (since they are "moving" while the rest of the world is frozen)
			float boatDim = 1f;
			// Boats, airships and utilities move while the rest is frozen, so they leave greyscale
			// too and scale the effect strength by the pickup alpha.
			if (_mh is MiniHexBoat || _mh is MiniHexAirShip || _mh is MiniHexUtility)
			{
				boatDim = VisualParams.Instance.m_PickupInRangeAlpha;
				m_DimVehicle = _mh;
				FTKHub.SetGreyScaleLayer(_mh.m_AttachedObject);
			}


			if (Movement.Instance.m_LastDrawPathMode == FTKHex.ActiveMode.OutOfRange || 
				(Movement.Instance.m_HexList.Contains(_hexlands[0]) == false && Movement.Instance.m_HexListPartial.Contains(_hexlands[0]) == false))
			{
				OverworldCamera.Instance.SetGreyScale (true, false, scale * boatDim);
			}
			else
			{
				OverworldCamera.Instance.SetGreyScale (true, true, scale * boatDim);
			}
		}

		if (FTKUI.Instance.m_EncounterMenu.m_MenuOn) 
		{
			if (FTKHelp.FTKTutorial.Instance.WillShowFlasher(FTKHelp.FTKTutorial.Type.Radius))
			{
				FTKHelp.FTKTutorial.Instance.ShowTutorial (FTKHelp.FTKTutorial.Type.Radius);
			}
			else if (FTKHelp.FTKTutorial.Instance.WillShowFlasher(FTKHelp.FTKTutorial.Type.EnemyShip) && _mh != null && _mh.m_MiniHexType == MiniHexInfo.MiniHexType.EnemyCamp && ((MiniHexEnemyCamp)_mh).IsBoat())
            {
				FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.EnemyShip);
            }
		}

		// Portraits fade as the dim grows; scale 0.3 leaves alpha 0.7.
		uiPortraitHolderManager.Instance.GetComponent<CanvasGroup>().alpha = 1f-scale;
	}

	/// <summary>
	/// Restores recorded visibility and scale, layers and camera, then clears the records.
	/// </summary>
	public void UndimWorld()
	{
		if (gEnableGreyWorld)
		{
			foreach(CharacterEventListener cel in m_InRangeCharacters)
			{
				if (cel)
				{
					if (cel.m_CharacterOverworld)
					{
						if (m_CowDimStates.ContainsKey(cel.m_CharacterOverworld))
						{
							cel.m_CharacterOverworld.SetVisible(m_CowDimStates[cel.m_CharacterOverworld]);
						}
						if (m_CowDimScales.ContainsKey(cel.m_CharacterOverworld))
						{
							float scale = m_CowDimScales[cel.m_CharacterOverworld];
							cel.m_CharacterOverworld.m_Navigator.localScale = new Vector3(scale, scale, scale);
						}
					}
					FTKHub.SetOverworlLayer(cel.gameObject);
				}
			}

			// Return boat to its official layer
			if (m_DimVehicle)
			{
				FTKHub.SetOverworlLayer(m_DimVehicle.m_AttachedObject);
				m_DimVehicle = null;
			}

			OverworldCamera.Instance.SetGreyScale (false, false, 0f);
		}
		m_InRangeShowing = false;
		m_CowDimStates.Clear();
		m_CowDimScales.Clear();

		uiPortraitHolderManager.Instance.GetComponent<CanvasGroup>().alpha = 1f;
	}

	/// <summary>
	/// Listeners without a character are counted as enemies.
	/// </summary>
	public int GetInRangeEnemyCount()
	{
		int ret = 0;
		foreach(CharacterEventListener cel in m_InRangeCharacters)
		{
			if (cel.m_CharacterOverworld == null)
			{
				ret++;
			}
		}
		return ret;
	}

	/// <summary>
	/// Only the master can save, and only while movement is tracking, a stop-at-hex state is
	/// active, or the current character is choosing to proceed or leave.
	/// </summary>
	public bool CanSave()
	{
		if (!IsMasterClient)
		{
			return false;
		}
		bool ret = Movement.Instance.m_MovementFSM.ActiveStateName == "Tracking";
		if (!ret)
		{
			ret = FTKUtil.GetCurrentSubFSM(Movement.Instance.m_MovementFSM).ActiveStateName == "OnStopAtHex2";
			if (!ret)
			{
				CharacterOverworld currentCOW = Instance.GetCurrentCOW();
				if (currentCOW && currentCOW.m_TurnEngage.ActiveStateName == "Proceed or Leave")
				{
					ret = true;
				}
			}
		}
		return ret;
	}

	public void OnApplicationQuit()
	{
		VELRALIA.DML.CloseAllConnections();
		Debug.Log("GameLogic::OnApplicationQuit");
	}

	/// <summary>
	/// Marks the game aborted and hides the turn UI.
	/// </summary>
	public void PrepareToDisconnect()
	{
		Debug.Log("PrepareToDisconnect");
		m_GameAborted = true;
		uiActionPointLabel.Instance.Hide();
		uiPortraitHolderManager.Instance.gameObject.SetActive(false);
	}

	public void SetNewLore()
	{
		PlayerPrefs.SetInt(StartGameFE.MainScreen.NEW_LORE, 1);
		if (uiGameTrackerHUD.Instance.gameObject.activeSelf)
		{
			uiGameTrackerHUD.Instance.m_FlagAlert.DisplayFlagAlert(FTKHub.Localized<TextMenu>("STR_LoreStoreUpdated"));
		}
	}

	/// <summary>
	/// Marks the pickup locally and on the other clients.
	/// </summary>
	public void SetQuestItemPickup(Quest _quest)
	{
		m_QuestTable[_quest.m_QuestID].m_IsItemPickedUp = true;
		RPCAllButSelf("SetQuestItemPickupRPC", _quest.m_QuestID);
	}

	[PunRPC]
	public void SetQuestItemPickupRPC (int _questID)
	{
		m_QuestTable[_questID].m_IsItemPickedUp = true;
	}

	/// <summary>
	/// Waits until no hex is decaying, then continues.
	/// </summary>
	[PunRPC]
	public void WaitForDecayFinishRPC (ContinueFSM _cfsm)
	{
		StartCoroutine(WaitForDecayFinishRPC_CR(_cfsm));
	}

	private IEnumerator WaitForDecayFinishRPC_CR (ContinueFSM _cfsm)
	{
		while (m_DecayingHexCount > 0)
		{
			yield return null;
		}

		_cfsm.Continue();
	}

	public static void DebugLog(FTKLog.LogGroup _g, string _s)
	{
		if (!Application.isEditor)
		{
			Debug.LogFormat("{0}: {1}", _g.ToString(), _s);
		}
	}

	/// <summary>
	/// Deletes the save and, if that worked, its preview image named by swapping the last three
	/// characters for jpg; failures only log.
	/// </summary>
	public static void DeleteSaveFile(string _s)
	{
		bool deleted = true;
		try
		{
			File.Delete(_s);
		}
		catch(Exception ex)
		{
			Debug.LogFormat("Exception deleting save file {0}: {1}", _s, ex.ToString());
			deleted = false;
		}
		
		// Attempt to delete preview image as well
		if (deleted)
		{
			string imageName = _s.Substring(0, _s.Length - 3);
			imageName += "jpg";
			try
			{
				File.Delete(imageName);
			}
			catch(Exception ex)
			{
				Debug.LogFormat("Exception deleting save image file {0}: {1}", imageName, ex.ToString());
			}
		}
	}

	public void OnApplicationFocus(bool _f)
	{
		m_HasFocus = _f;
	}

	/// <summary>
	/// Stores one of the four resume arrays; the call with _startProcessing set starts creating the
	/// POIs, so all four must have arrived by then, and the continuation runs after creation.
	/// </summary>
	[PunRPC]
	public void ResumeObjectList (GameLogic.ResumeListType t, object[] _ht, bool _startProcessing, ContinueFSM _cfsm)
	{
		switch (t)
		{
			case GameLogic.ResumeListType.Prefab:
				ResumeObjects = _ht;
				break;
			case GameLogic.ResumeListType.ViewID:
				ResumeVids = _ht;
				break;
			case GameLogic.ResumeListType.InitParams:
				ResumeInitParams = _ht;
				break;
			case GameLogic.ResumeListType.StateParams:
				ResumeObjectState = _ht;
				break;
		}
		
		if (_startProcessing)
		{
			StartCoroutine(ResumeCreateObject_CR(_cfsm));
		}
		else
		{
			_cfsm.Continue();
		}
	}

	//NOTE //WARNING: if you split this iteratively to solve performance issues, like we end up with these things flickering
	// throttling batch & sleep timeframes properly is key - flickers from released objects showing up before this is done processing
	public static void ResumeMiniHex(int k, object[] _prefabs, object[] _vids, object[] _states, object[] _init)
	{
		// Recreates POI k from the parallel arrays: prefab path, view ID, init data whose entries
		// 1 and 2 give the hex coordinates, and state string. The view ID and data are set before
		// Awake2 and state deserialization.
		string pathname = (string)_prefabs[k];
		object[] val = (object[])_init[k];
		HexLandID hl = new HexLandID((int)val[1], (int)val[2]);
		HexLand hlm = FTKHub.Instance.GetHexLand(hl);

		GameObject go = (GameObject)Instantiate(Resources.Load(pathname), hlm.transform.position, Quaternion.identity);
		PhotonView photonView = go.GetComponent<PhotonView>();
		photonView.instantiationData = val;
		photonView.viewID = (int)_vids[k];

		MiniHexInfo mhi = go.GetComponent<MiniHexInfo>();
		mhi.Awake2();
		mhi.StateDataDeserialize((string)_states[k], true);

	}

	/// <summary>
	/// Creates all objects, yielding a frame after every batchSize of them; with a batch of 10 it
	/// yields after the 10th, 20th and so on. The arrays are released after the continuation.
	/// </summary>
	private IEnumerator ResumeCreateObject_CR (ContinueFSM _cfsm)
	{
		// create a batch of the processed items
		int batchSize = SerializeGO.Instance.m_OnlineResumeBatchSize2;

		int yieldNum = batchSize;
		for (int i = 0; i < ResumeObjects.Length; i++)
		{
			ResumeMiniHex (i, ResumeObjects, ResumeVids, ResumeObjectState, ResumeInitParams);

			if ((i + 1) % batchSize == 0)
			{
				yield return null;
			}
		}

		_cfsm.Continue();
		ResumeObjects = null;
		ResumeVids = null;
		ResumeInitParams = null;
		ResumeObjectState = null;
	}

	/// <summary>
	/// Prices come from the town manager; boat repair is fixed at 15 and other types cost 0.
	/// </summary>
	public int GetServiceBaseCost (MiniHexServiceType _serviceType)
	{
		int ret = 0;
		switch (_serviceType)
		{
			case MiniHexServiceType.Inn:
				ret = Instance.m_TownManager.m_BaseInnCost;
				break;
			case MiniHexServiceType.Healer:
				ret = Instance.m_TownManager.m_BaseHealerCost;
				break;
			case MiniHexServiceType.Priest:
				ret = Instance.m_TownManager.m_BasePriestCost;
				break;
			case MiniHexServiceType.Meditation:
				ret = Instance.m_TownManager.m_BaseMeditationCost;
				break;
			case MiniHexServiceType.BoatRepair:
				ret = 15;
				break;
		}
		return ret;
	}

	#region Photon Networking Functions

	/// <summary>
	/// Records and reports the cause; these causes set the reconnect flag.
	/// </summary>
	public override void OnConnectionFail(DisconnectCause cause)
	{
		base.OnConnectionFail(cause);

		m_PhotonDisconnectCause = cause.ToString();
		FTKGameStats.Inst.SendDisconnect(m_PhotonDisconnectCause);

		Debug.LogFormat("GameLogic::OnConnectionFail: {0}", cause);
		switch (cause)
		{
			case DisconnectCause.ExceptionOnConnect:
			case DisconnectCause.Exception:
			case DisconnectCause.InvalidRegion:
			case DisconnectCause.MaxCcuReached:
			case DisconnectCause.InvalidAuthentication:
            m_DoReconnect = true;
            break;

		}
	}

	public override void OnJoinedRoom()
	{
		base.OnJoinedRoom();

		if (!uiStartGame.Instance.m_GameStarted) // Not a real game scene, ignoring
		{
			return;
		}

		Debug.Log("GameLogic::OnJoinedRoom");
	}

	public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
	{
		base.OnPhotonCreateRoomFailed(codeAndMsg);

		if (!uiStartGame.Instance.m_GameStarted) // Not a real game scene, ignoring
		{
			return;
		}

		Debug.LogFormat("GameLogic::OnPhotonJoinRoomFailed: {0}", codeAndMsg[1]);
	}

	public override void OnFailedToConnectToPhoton(DisconnectCause cause)
	{
		base.OnFailedToConnectToPhoton(cause);

		if (!uiStartGame.Instance.m_GameStarted) // Not a real game scene, ignoring
		{
			return;
		}

		Debug.LogFormat("GameLogic::OnFailedToConnectToPhoton: {0}", cause.ToString());
	}

	/// <summary>
	/// Ignored outside a started game; otherwise ends the match, shows a message that restarts on
	/// confirmation when the global message panel is active, and posts to chat.
	/// </summary>
	public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
	{
		if (!uiStartGame.Instance.m_GameStarted) // Not a real game scene, ignoring
		{
			return;
		}

		Debug.Log("GameLogic::OnPhotonPlayerDisconnected");

		base.OnPhotonPlayerDisconnected(otherPlayer);

		m_PhotonDisconnectCause = "playerLeft";

		PrepareToDisconnect();

		string s = FTKHub.Localized<TextMisc>("STR_chat_player_left");
		s = string.Format(s, otherPlayer.NickName);
		if (FTKUI.Instance.m_GlobalMessage.gameObject.activeInHierarchy)
		{
        	MessageCoordinator.Instance.ClearMessageInstance();
			FTKUI.Instance.EnableGlobalMessage(s, new ContinueFSM(RestartGame,ContinueFSM.WaitClients.Self),0f, FTKInput.InputMode.SystemUI, true, true);
		}
		if(uiChatBox.Instance)
		{
			uiChatBox.Instance.AddMessage (Color.white, string.Empty, s);
		}
	}

	/// <summary>
	/// Every disconnect ends the match; the restart message shows when the global message panel is
	/// active.
	/// </summary>
	public override void OnDisconnectedFromPhoton()
	{
		Debug.Log("GameLogic::OnDisconnectedFromPhoton");

		base.OnDisconnectedFromPhoton();

		// Both player and server disconnect lands here
		PrepareToDisconnect();

		if (FTKUI.Instance.m_GlobalMessage.gameObject.activeInHierarchy)
		{
	        MessageCoordinator.Instance.ClearMessageInstance();
	        string s = FTKHub.Localized<TextMisc>("STR_chat_currentPlayer_left");
			FTKUI.Instance.EnableGlobalMessage(s, new ContinueFSM(RestartGame, ContinueFSM.WaitClients.Self), 0f, FTKInput.InputMode.SystemUI, true, true);
		}
	}

	#endregion

	/// <summary>
	/// Which resume array a ResumeObjectList call carries.
	/// </summary>
	public enum ResumeListType
	{
		Prefab,
		ViewID,
		InitParams,
		StateParams
	}
}
