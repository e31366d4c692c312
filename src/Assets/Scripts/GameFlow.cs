/*
 * Holds the match-wide rules and counters for the overworld, such as round count, chaos, shared
 * life pool, difficulty and its customizable rule set, and derives day, time of day, chaos and
 * life-pool state from them. Rule sets live in Rules2 dictionaries that are copied from the chosen
 * difficulty, compared against it for house rules and lore payout, and sent through Photon custom
 * types registered in Awake. Setters clamp counters, then call SyncMember by field name or refresh
 * the HUD. Turn RPCs store a wait ID, run the local turn update and acknowledge to GameFlowMC.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic; // dictionaries

using ExitGames.Client.Photon;

using FTK;
using FTKHelp; // tutorial


/// <summary>
/// This class is in charge of managing the rules of the game flow. 
/// It isn't a fsm, but it defines the main wheel of the flow for characters and monsters when 
/// advancing on the overworld.
/// </summary>
public class GameFlow : FTKNetworkNonMC
{
    public float m_MaxQuicknessOverdrive = 120.0f;
    public int m_CausticInkTurns = 9;
    public int m_PartyEnterRadius = 2;
    public float m_MoveSpeed = 4.0f;
    public float m_MoveSneakSpeed = 3.0f;
    public float m_MoveSpeedMin = 1.0f;
    public float m_LookCompleteAt = 0.2f;
    public float m_MoveAcceleration = 0.2f;
    public float m_MoveDecceleration = 1.0f;
    public float m_BoatMoveSpeed = 4.0f;
    public float m_BoatMoveSpeedMin = 1.0f;
    public float m_BoatLookCompleteAt = 0.2f;
    public float m_BoatMoveAcceleration = 0.2f;
    public float m_BoatMoveDecceleration = 1.0f;
    public float m_FullSpeedAt = 0.5f;
    public float m_BoatSlowDownFactor = 0.65f;

    // Always replicates,but always explicitly synced
    [FTKSerialize]
    [ExplicitSync]
    public Rules2 m_Rules = new Rules2();

    /// <summary>
    /// Indexes GameDefinition.Instance.m_GameDifficulties through the GameDifficulty property, so
    /// it must name a defined entry before any chaos, life-pool or rule query runs;
    /// SetGameModeDifficulty stores it without syncing, and StateDataDeserializeDone pushes it from
    /// the master client.
    /// </summary>
    [System.NonSerialized][FTKSerialize][ExplicitSync]
    public GameDifficulty.DifficultyType m_GameDifficultyType;

    /// <summary>
    /// Rounds elapsed in the whole game; CurrentGameDay, CurrentGameLevel and TimeIndex are all
    /// derived from it, and Awake resets it to zero.
    /// </summary>
    [FTKSerialize][ExplicitSync]
    public int m_RoundCount;

    /// <summary>
    /// Current chaos level, kept within 0..MaxChaosCounter by SetChaos and changed only while
    /// GameHasChaos is true.
    /// </summary>
    [System.NonSerialized][FTKSerialize]
    public int m_Chaos;
    
    [System.NonSerialized][FTKSerialize]
    public int m_KrakenGod;
    
    /// <summary>
    /// Shared lives left, clamped to 0..MaxLifePool by SetLifePool; reaching 0 means permadeath
    /// unless the difficulty has infinite lives.
    /// </summary>
    [System.NonSerialized][FTKSerialize]
    public int m_LifePool;
    
    /// <summary>
    /// Extra capacity on top of the rules' starting life pool; SetLifePool raises it whenever a
    /// value above the current maximum is set, so the pool can grow past its starting size.
    /// </summary>
    [System.NonSerialized][FTKSerialize]
    public int m_LifePoolMaxMod;
 
    /// <summary>
    /// Changed only in relative steps by UpdateKrakenCoolDown, which syncs it afterwards.
    /// </summary>
    [System.NonSerialized][FTKSerialize][ExplicitSync]
    public int m_KrakenCoolDownTime;

    [System.NonSerialized][FTKSerialize][ExplicitSync]
    public bool m_FindHerbRoundCoolDown;

    [System.NonSerialized][FTKSerialize][ExplicitSync]
    // This is to prevent chaos beasts from never spawning. This allows the player to
    // save themselves from getting beasts 2 extra times.
    public int m_ChaosSaves;

    [ExplicitSync][FTKSerialize][System.NonSerialized]
    public int m_StartTurnIndex;
    // Replicated on load game
    [System.NonSerialized][FTKSerialize]
    public int m_RandomSeed;
    public bool m_AutoEndTurnOverworld;
    public int m_MaxGameLevels;
    public int m_MaxEnemyLevel;
    public int m_CharacterHpBaseValue;
    public int m_MaxCharacterLevels;
    public float m_MinCharacterStat;
    public float m_MaxCharacterStat;
    public int m_MaxQuickItems;
    public float m_CritDmgPercent;
	public float m_FrozenDmgPercent;
    /// <summary>
    /// Cumulative XP totals per level; GetXpLevelPercent reads the gap between neighbouring
    /// entries, so the values must rise with the index.
    /// </summary>
    public int[] m_LevelXpValues;
    public bool m_DisableMiniEncounter;
    public float m_LuckPercentValue;
    public int m_KrakenWardRadius;
    public int m_AlluringPoolCoolDownAmount;
    public int m_KrakenCoolDownAmount;
    public int m_DefaultSlots;
    public int m_MaxSlots;
    public float m_MaxCharacterViewRadius;
    /// <summary>
    /// Scaled by a character's Fortitude stat in HexWithinFortitudeRange to give a world-space
    /// distance limit.
    /// </summary>
    public float m_MaxFortitudeDistance;

    //these are hardcoded enemies for new spawns
    public string[] m_PresetEnemies;

    public float AveragePlayerLevel
    {
        get
        {
            // Mean m_PlayerLevel of the overworld characters, or 0 when there are none, so the
            // division never sees a zero count; levels 2, 3 and 5 give 3.33. Combat setup
            // truncates it to an int to pick an enemy crew level.
            int playerCount = FTKHub.Instance.m_CharacterOverworlds.Count;
            if (playerCount > 0)
            {
                float total = 0.0f;
                foreach (CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds)
                {
                    total += cow.m_CharacterStats.m_PlayerLevel;
                }
                return total / playerCount;
            }
            return 0;
        }
    }

    public int CurrentGameLevel
    {
        get
        {
            // Days past m_MaxGameLevels keep the top level instead of rising further.
            return Mathf.Clamp(CurrentGameDay, 0, m_MaxGameLevels);
        }
    }

    public int CurrentGameDay
    {
        get
        {
            // Whole days elapsed: with 6 rounds per day (say 4 day plus 2 night), round 13 gives
            // 13 / 6 = 2.17, truncated to day 2.
            var f = (float)m_RoundCount / (float)RoundsPerDay;
            return (int)f;
        }
    }

    public int TimeIndex
    {
        get
        {
            // Position of the round inside its day, 0..RoundsPerDay-1; round 13 with 6 rounds per
            // day gives 1. RoundsPerDay must be non-zero or the integer modulo throws.
            return m_RoundCount % RoundsPerDay;  
        }
    }

    public int RoundsPerDay
    {
        get
        {
            return GameDefinition.Instance.m_DayRounds + GameDefinition.Instance.m_NightRounds;
        }
    }

    public static bool IsChaosType(GameLogic.EventType _e)
    {
        // Only the Chaos and Kraken event types count as chaos; GameHasChaos applies this to the
        // difficulty's configured type.
        return _e == GameLogic.EventType.Chaos
            || _e == GameLogic.EventType.Kraken;
    }

    public GameLogic.EventType ChaosType
    {
        get
        {
            return GameDifficulty.m_ChaosType;
        }
    }

    public bool GameHasChaos
    {
         get
         {
            // Chaos is active only when the difficulty allows a positive counter and uses a chaos
            // event type; SetChaos and ReduceChaos do nothing otherwise.
            return MaxChaosCounter > 0 && IsChaosType(ChaosType);
         }
    }

    public int ChaosFrequency
    {
        get
        {
            return m_Rules.m_ChaosFrequency;
        }
    }

    public int MaxChaosCounter
    {
        get
        {
            return GameDifficulty.m_MaxChaosCounter;
        }
    }
     
    public bool IsThereChaos
    {
        get
        {
            return m_Chaos > 0;
        }
    }

    public bool FullChaos
    {
        get
        {
            if (!GameHasChaos)
            {
                return false;
            }

            // Exact equality is enough here because SetChaos clamps m_Chaos to MaxChaosCounter.
            return m_Chaos == MaxChaosCounter;
        }
    }

    public bool FullChaosCompare(int _chaos)
    {
        // Takes arbitrary chaos values, as GetChaosSummaryString does, hence the >= test rather
        // than ==; always false when the game has no chaos.
        if (!GameHasChaos)
        {
            return false;
        }

        return _chaos >= MaxChaosCounter;
    }

    public bool IsInfiniteLives
    {
        get
        {
            return GameDifficulty.IsInfiniteLives();
        }
    }

    public bool IsPermaDeath
    {
        get
        {
            // Infinite lives never count as permadeath, even with an empty pool; otherwise an
            // empty pool is permadeath.
            if (IsInfiniteLives)
            {
                return false;
            }
            return m_LifePool == 0;
        }
    }

    public int MaxLifePool
    {
        get
        {
            // Starting pool from the rules plus any growth recorded in m_LifePoolMaxMod; a start
            // of 3 with a mod of 2 gives 5.
            return m_Rules.m_StartLifePool + m_LifePoolMaxMod;
        }
    }

    public GameDifficulty GameDifficulty
    {
        get
        {
            // Looks up the definition for the current difficulty type; most chaos and life-pool
            // properties read through this.
            return GameDefinition.Instance.m_GameDifficulties[m_GameDifficultyType];
        }
    }

    // rules house rule

    // Testing and making hard copies

    [System.Serializable]
    public class Rules
    {
        /// <summary>
        /// Field-based three-value rule set; a chaos frequency of -1 marks an unset copy, and a
        /// starting life pool of -1 means infinite lives, as IsInfiniteLives tests.
        /// </summary>
        public int m_ChaosFrequency = -1;
        public int m_StartLifePool = -1;
        public float m_Inflation = -1;

        // hard copy from difficulty rule
        public Rules(Rules _r, GridEditor.FTK_gameDifficulty.ID _diffID)
        {
            // When the source is unset (chaos frequency -1), all three values come from the
            // difficulty database entry; otherwise they are copied from the source as they are.
            if (_r.m_ChaosFrequency == -1)
            {
                var diff = GridEditor.FTK_gameDifficultyDB.Get(_diffID);
                m_ChaosFrequency = diff.m_ChaosFrequency;
                m_StartLifePool = diff.m_StartLifePool;
                m_Inflation = diff.m_Inflation;
            }
            else
            {
                m_ChaosFrequency = _r.m_ChaosFrequency;
                m_StartLifePool = _r.m_StartLifePool;
                m_Inflation = _r.m_Inflation;
            }
        }

        public Rules(Rules _r)
        {
            // Copying an unset source only logs an error and leaves this instance at its -1
            // defaults.
            if (_r.m_ChaosFrequency == -1)
            {
                Debug.LogError("Rules constructor");
            }
            else
            {
                m_ChaosFrequency = _r.m_ChaosFrequency;
                m_StartLifePool = _r.m_StartLifePool;
                m_Inflation = _r.m_Inflation;
            }
        }

        public Rules()
        {

        }

        public bool IsHouseRule(string _diffID)
        {
            // The string overloads convert the difficulty name to its ID and defer to the ID
            // versions below.
            GridEditor.FTK_gameDifficulty.ID id = GridEditor.FTK_gameDifficulty.GetEnum(_diffID);
            return IsHouseRule(id);
        }

        public float GetLorePayout(string _diffID)
        {
            GridEditor.FTK_gameDifficulty.ID id = GridEditor.FTK_gameDifficulty.GetEnum(_diffID);
            return GetLorePayout(id);
        }

        public bool IsHouseRule(GridEditor.FTK_gameDifficulty.ID _diff)
        {
            GridEditor.FTK_gameDifficulty diff = GridEditor.FTK_gameDifficultyDB.Get(_diff);
            // Any one of the three values differing from the database difficulty makes this a
            // house rule; the float is compared exactly.
            if (m_ChaosFrequency != diff.m_ChaosFrequency
                || m_StartLifePool != diff.m_StartLifePool
                || m_Inflation != diff.m_Inflation)
            {
                return true;
            }
            return false;
        }

        public bool IsInfiniteLives()
        {
            return m_StartLifePool == -1;
        }

        public float GetLorePayout(GridEditor.FTK_gameDifficulty.ID _diff)
        {
            GridEditor.FTK_gameDifficulty diff = GridEditor.FTK_gameDifficultyDB.Get(_diff);
            // Customized rules that are also easier than the difficulty pay out a fixed 0.5 lore
            // multiplier; unchanged or harder rules get the difficulty's own multiplier.
            if (IsHouseRule(_diff) && IsEasier(_diff))
            {
                return 0.5f;
            }
            return diff.m_LoreMultiplier;
        }

        public bool IsEasier(GridEditor.FTK_gameDifficulty.ID _diff)
        {
            GridEditor.FTK_gameDifficulty diff = GridEditor.FTK_gameDifficultyDB.Get(_diff);
            // A single test is enough to count as easier: a larger chaos frequency value, a larger
            // starting life pool, or lower inflation. The values are not weighed against each
            // other, so one easier value outweighs any harder ones.
            if (m_ChaosFrequency > diff.m_ChaosFrequency)
            {
                return true;
            }

            if (m_StartLifePool > diff.m_StartLifePool)
            {
                return true;
            }

            if (m_Inflation < diff.m_Inflation)
            {
                return true;
            }

            return false;
        }

        // sync int int float

        public int SerializedSize()
        {
            // Three 4-byte values, two ints and one float, written in that order by Serialize, for
            // 12 bytes.
            return 4 * 3;
        }

        public static byte[] Serialize(object customobject)
        {
            Rules r = (Rules)customobject;

            byte[] a = new byte[r.SerializedSize()];

            int index = 0;

            // Protocol.Serialize writes at index and advances it, so this order must match
            // Deserialize exactly.
            Protocol.Serialize(r.m_ChaosFrequency, a, ref index);
            Protocol.Serialize(r.m_StartLifePool, a, ref index);
            Protocol.Serialize(r.m_Inflation, a, ref index);

            return a;
        }

        public static object Deserialize(byte[] bytes)
        {
            Rules r = new Rules();

            int index = 0;

            // Reads back in the order Serialize wrote, overwriting the fresh instance's -1
            // defaults.
            Protocol.Deserialize(out r.m_ChaosFrequency, bytes, ref index);
            Protocol.Deserialize(out r.m_StartLifePool, bytes, ref index);
            Protocol.Deserialize(out r.m_Inflation, bytes, ref index);

            return r;
        }
        
    }

    /// <summary>
    /// Rule set stored as a parameter-ID to float dictionary; the chaos, life pool and inflation
    /// properties are typed views of three keys. Reading a property whose key is absent throws
    /// KeyNotFoundException, and the int properties truncate the stored float.
    /// </summary>
    [System.Serializable]
    public class Rules2
    {
        public Dictionary<GridEditor.FTK_gameParams.ID, float> m_Params = new Dictionary<GridEditor.FTK_gameParams.ID, float>();

        public int m_ChaosFrequency { get { return (int)m_Params[GridEditor.FTK_gameParams.ID.chaos]; } set { m_Params[GridEditor.FTK_gameParams.ID.chaos] = value; } }
        public int m_StartLifePool { get { return (int)m_Params[GridEditor.FTK_gameParams.ID.lifepool]; } set { m_Params[GridEditor.FTK_gameParams.ID.lifepool] = value; } }
        public float m_Inflation { get { return m_Params[GridEditor.FTK_gameParams.ID.inflation]; } set { m_Params[GridEditor.FTK_gameParams.ID.inflation] = value; } }

        public Rules2(Rules _r)
        {
            // Converts the field-based Rules into the three dictionary entries; -1 values carry
            // over unchanged.
            m_Params.Clear();
            m_Params.Add(GridEditor.FTK_gameParams.ID.chaos, _r.m_ChaosFrequency);
            m_Params.Add(GridEditor.FTK_gameParams.ID.lifepool, _r.m_StartLifePool);
            m_Params.Add(GridEditor.FTK_gameParams.ID.inflation, _r.m_Inflation);
        }

        public Rules2(Rules2 _r)
        {
            // An empty source only logs an error and leaves this copy empty; otherwise every pair
            // is copied into this instance's own dictionary, so later edits to either side stay
            // separate.
            if (_r.m_Params.Count == 0)
            {
                Debug.LogError("Rules constructor");
            }
            else
            {
                m_Params.Clear();
                foreach (KeyValuePair<GridEditor.FTK_gameParams.ID, float> pair in _r.m_Params)
                {
                    m_Params.Add(pair.Key, pair.Value);
                }
            }
        }

        public Rules2(ExitGames.Client.Photon.Hashtable _ht)
        {
            m_Params.Clear();

            // Reads the format written by SetHashTable, where keys are the enum names as strings
            // and values are boxed floats. Parameters missing from the table are skipped, so the
            // result can lack keys, and its typed properties then throw.
            GridEditor.FTK_gameParams.ID[] types = (GridEditor.FTK_gameParams.ID[])System.Enum.GetValues(typeof(GridEditor.FTK_gameParams.ID));
            foreach (GridEditor.FTK_gameParams.ID type in types)
            {
                string id = type.ToString();
                if (_ht.ContainsKey(id))
                {
                    m_Params.Add(type, (float)_ht[id]);
                }
            }
        }

        // hard copy from difficulty rule
        public Rules2(Rules _r, GridEditor.FTK_gameDifficulty.ID _diffID)
        {
            // Same -1 fallback to the difficulty database as the Rules constructor of this shape,
            // but it fills dictionary entries instead of fields.
            m_Params.Clear();
            if (_r.m_ChaosFrequency == -1)
            {
                var diff = GridEditor.FTK_gameDifficultyDB.Get(_diffID);
                m_Params.Add(GridEditor.FTK_gameParams.ID.chaos, diff.m_ChaosFrequency);
                m_Params.Add(GridEditor.FTK_gameParams.ID.lifepool, diff.m_StartLifePool);
                m_Params.Add(GridEditor.FTK_gameParams.ID.inflation, diff.m_Inflation);
            }
            else
            {
                m_Params.Add(GridEditor.FTK_gameParams.ID.chaos, _r.m_ChaosFrequency);
                m_Params.Add(GridEditor.FTK_gameParams.ID.lifepool, _r.m_StartLifePool);
                m_Params.Add(GridEditor.FTK_gameParams.ID.inflation, _r.m_Inflation);
            }
        }

        public Rules2()
        {

        }

        public bool IsCustomized(Rules2 _r)
        {
            // Iterates this set's keys only: a key missing from _r, or a different value, counts
            // as customized, while keys that exist only in _r are ignored.
            foreach (KeyValuePair<GridEditor.FTK_gameParams.ID, float> pair in m_Params)
            {
                if (!_r.m_Params.ContainsKey(pair.Key)
                    || _r.m_Params[pair.Key] != pair.Value)
                {
                    return true;
                }
            }
            return false;
        }

        // to hashtable for player properties and room properties

        public void SetHashTable(ExitGames.Client.Photon.Hashtable _ht)
        {
            // Writes one entry per parameter under its enum name and overwrites existing keys;
            // Rules2(Hashtable) reads this back.
            foreach (KeyValuePair<GridEditor.FTK_gameParams.ID, float> pair in m_Params)
            {
                _ht[pair.Key.ToString()] = pair.Value;
            }
        }

        public static bool IsSame(Rules2 _r1, Rules2 _r2)
        {
            return !IsDifferent(_r1, _r2);
        }

        public static bool IsDifferent(Rules2 _r1, Rules2 _r2)
        {
            // Only _r1's keys are compared; a key absent from _r2 makes the indexer throw instead
            // of counting as a difference.
            foreach (KeyValuePair<GridEditor.FTK_gameParams.ID, float> pair in _r1.m_Params)
            {
                if (pair.Value != _r2.m_Params[pair.Key])
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsInfiniteLives()
        {
            return m_StartLifePool == -1;
        }

        public static bool IsEasier(Rules2 _r1, Rules2 _r2)
        {
            // Same three one-sided tests as Rules.IsEasier, with _r1 as the candidate and _r2 as
            // the reference.
            if (_r1.m_ChaosFrequency > _r2.m_ChaosFrequency)
            {
                return true;
            }

            if (_r1.m_StartLifePool > _r2.m_StartLifePool)
            {
                return true;
            }

            if (_r1.m_Inflation < _r2.m_Inflation)
            {
                return true;
            }

            return false;
        }

        public static byte[] Serialize(object customobject)
        {
            Rules2 r = (Rules2)customobject;
            // Hands the whole dictionary to Photon's Protocol serializer; Awake registers this
            // pair as the custom type for Rules2.
            byte[] a = Protocol.Serialize(r.m_Params);
            return a;
        }

        public static object Deserialize(byte[] bytes)
        {
            Rules2 r = new Rules2();
            // Expects the payload to deserialize as a Dictionary<int, float> and casts each int
            // key back to a parameter ID; any other payload type makes the cast throw.
            Dictionary<int, float> ht = (Dictionary<int, float>)Protocol.Deserialize(bytes);
            r.m_Params = new Dictionary<GridEditor.FTK_gameParams.ID, float>();

            foreach (KeyValuePair<int, float> pair in ht)
            {
                r.m_Params.Add((GridEditor.FTK_gameParams.ID)pair.Key, pair.Value);
            }
            return r;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // Create a global variable to access the game controller
        HutongGames.PlayMaker.FsmGameObject _variableGameController = 
            HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmGameObject("goGameFlow");

        // Publishes this GameObject and component through PlayMaker global variables so that FSMs
        // can reach the game flow.
        HutongGames.PlayMaker.FsmObject _goFsm = 
            HutongGames.PlayMaker.FsmVariables.GlobalVariables.GetFsmObject("compGameFlow");

        _variableGameController.Value = this.gameObject;
        _goFsm.Value = this;

        // Registers custom types with Photon so they can travel in RPCs and synced members; the
        // shown types each get a distinct one-byte code, and registration has to happen before any
        // of them is sent.
        PhotonPeer.RegisterType(typeof(Color), (byte)'C', FTKUtil.SerializeColor, FTKUtil.DeserializeColor); // Color
        PhotonPeer.RegisterType(typeof(FTKPlayerID), (byte)'F', FTKPlayerID.Serialize, FTKPlayerID.Deserialize);
        PhotonPeer.RegisterType(typeof(GameFlowMC.FTKPlayerInfo), (byte)'H', GameFlowMC.FTKPlayerInfo.Serialize, GameFlowMC.FTKPlayerInfo.Deserialize);
        PhotonPeer.RegisterType(typeof(HexLandID), (byte)'L', HexLandID.Serialize, HexLandID.Deserialize);
        PhotonPeer.RegisterType(typeof(EncounterSessionMC.FightOrderEntry), (byte)'E', EncounterSessionMC.FightOrderEntry.Serialize, EncounterSessionMC.FightOrderEntry.Deserialize);
        PhotonPeer.RegisterType(typeof(DummyDamageInfo), (byte)'G', DummyDamageInfo.Serialize, DummyDamageInfo.Deserialize);
        PhotonPeer.RegisterType(typeof(Quest), (byte)'U', Quest.Serialize, Quest.Deserialize);
        PhotonPeer.RegisterType(typeof(ContinueFSM), (byte)'S', ContinueFSM.Serialize, ContinueFSM.Deserialize);
        PhotonPeer.RegisterType(typeof(GameFlow.Rules2), (byte)'R', GameFlow.Rules2.Serialize, GameFlow.Rules2.Deserialize);

        // Fresh queues and zeroed counters for a new session; a loaded game replaces the counters
        // when its state data is deserialized.
        m_LocalPlayerIDQueue = new List<FTKPlayerID>();
        m_LocalPlayerNameQueue = new List<string>();
        m_RoundCount = 0;
        m_Chaos = 0;

        m_IsAlreadyJoined = false;
    }

    private static GameFlow gGameFlow;
    public static GameFlow Instance
    {
        get
        {
            // Cached lazily; while no GameFlow exists the lookup returns null and is tried again
            // on the next access.
            if (gGameFlow == null)
            {
                gGameFlow = GameObject.FindObjectOfType<GameFlow>();
            }
            return gGameFlow;
        }
    }

    private System.Collections.ArrayList GetList()
    {
        // Requires a PlayMakerArrayListProxy component on the same GameObject.
        PlayMakerArrayListProxy plp = this.gameObject.GetComponent<PlayMakerArrayListProxy>();
        return plp.arrayList;
    }

    public bool IsHouseRules()
    {
        // Compares the difficulty's default rules against the active ones; the loop runs over the
        // default's keys, so extra keys in m_Rules are not counted.
        return Rules2.IsDifferent(
            GameDifficulty.m_CustomizableRules, this.m_Rules);
    }

    public bool IsDifficultyEasier()
    {
        // The lookups throw when no game or rules are set up, for example outside a match; any
        // exception is logged and treated as not easier.
        try
        {
            return Rules2.IsEasier(
                this.m_Rules, GameDifficulty.m_CustomizableRules);
        }
        catch (System.Exception e)
        {
            Debug.LogWarning("[GameFlow.IsDifficultyEasier] Handled exception when attempting to check rules. Most likely player is not in game: " + e.Message);
            return false;
        }
    }

    public void SetRulesFromGameDifficulty(GameDifficulty.DifficultyType _diffType)
    {
        // Copies the difficulty's default rules through the Rules2 copy constructor, so later rule
        // edits do not change the definition.
        m_Rules = new Rules2(GameDefinition.Instance.m_GameDifficulties[_diffType].m_CustomizableRules);
    }

    public void SetGameModeDifficulty(GameDifficulty.DifficultyType _diffType)
    {
        // Only stores the type; syncing it is left to callers, as StateDataDeserializeDone does on
        // the master client.
        m_GameDifficultyType = _diffType;
        Debug.Log("Game Difficulty Set: " + m_GameDifficultyType.ToString());
    }

    public string GetChaosSummaryString(int _chaos)
    {
        // Builds the warning text for a chaos level from up to three lines, each wrapped in the
        // bad-stat colour and joined with newlines; the result is empty when no line applies.
        GameLogic.EventType chaosType = GameDifficulty.m_ChaosType;

        List<string> lines = new List<string>();

        // Chaos 1 maps to the first hex message; levels past the end of the message list reuse the
        // last one through Mathf.Min below.
        int issueIdentifier = _chaos - 1;
        string str = string.Empty;

        if (GameDifficulty.m_EnemyHealthPerChaos != 0.0f)
        {
            str = FTKHub.Localized<Google2u.TextMisc>("STR_EnemyHealthChaosWarning");
            // Percent of base enemy health at this chaos level: with 0.1 per chaos and chaos 3, (1
            // + 0.3) * 100 = 130.
            str = string.Format(str, (1.0f + (GameDifficulty.m_EnemyHealthPerChaos * _chaos)) * 100.0f);
            lines.Add(str);
        }

        if (GameDifficulty.m_ChaosHexesMultiplier != 0.0f
            && GameEventManager.Instance.m_ChaosHexMessages.Count > 0)
        {
            var id = Mathf.Min(issueIdentifier, GameEventManager.Instance.m_ChaosHexMessages.Count - 1);
            str = FTKHub.Localized<Google2u.TextMisc>(GameEventManager.Instance.m_ChaosHexMessages[id]);
            lines.Add(str);
        }

        if (FullChaosCompare(_chaos) && GameDifficulty.m_ChaosBeast)
        {
            lines.Add(FTKHub.Localized<Google2u.TextMisc>("STR_ChaosBeastUnleashed"));
        }

        string joined = string.Empty;
        for (int i = 0; i < lines.Count; ++i)
        {
            joined += FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_BadStatColor, true, lines[i]) + "\n";
        }

        if (!string.IsNullOrEmpty(joined))
        {
            // Drops the newline added after the last line; the empty check keeps Remove from
            // running on an empty string.
            joined = joined.Remove(joined.Length - 1); // last return
        }

        return joined;
    }

    public float GetLoreMultipiler()
    {
        // The difficulty decides the lore payout from the active rules.
        return GameDifficulty.GetLorePayout(m_Rules);
    }


    // multiplayer default room for overworld

    private bool m_IsAlreadyJoined;

    public bool IsGameJoined()
    {
        return m_IsAlreadyJoined;
    }

    public void GatherCombatEnemies()
    {
    }

    // Combat through playmaker
    public int GetMaxEnemyCountForCombat()
    {
        // Exactly three players allow three enemies; any other player count gives two.
        return FTKHub.Instance.TotalPlayers == 3 ? 3 : 2;
    }

    /// <summary>
    /// The explicit values matter because encounter database entries store an int that
    /// LocalInitCombatSession casts back to this enum.
    /// </summary>
    public enum CombatType : int
    {
        Fight = 0,
        Ambush = 1,
        Defend = 2,
        FightDefend = 3,
        FightSolo = 4
    }

    public void LocalInitCombatSession(string _event, ContinueFSM _cfsm)
    {
        // Event names are matched case-insensitively; an unknown name logs an error and falls back
        // to Fight.
        _event = _event.ToLower();
        CombatType ctype = CombatType.Fight;
        switch (_event)
        {
            case "fight":
                ctype = CombatType.Fight;
                break;
            case "ambush":
                ctype = CombatType.Ambush;
                break;
            case "defend":
                ctype = CombatType.Defend;
                break;
            case "fightdefend":
                ctype = CombatType.FightDefend;
                break;
            case "fightsolo":
                ctype = CombatType.FightSolo;
                break;
            default:
                Debug.LogError("Error LocalInitCombatSession");
                break;
        }

        // Pending movement paths are cleared before combat takes over.
        Movement.Instance.ClearAllPaths();

        CharacterOverworld combatant = GameLogic.Instance.GetCurrentCOW();

        List<HexLand> _range = new List<HexLand>();
        List<HexLand> _water = new List<HexLand>();
        // Collects land and water hexes within the realm's combat radius around the combatant;
        // these lists bound which enemies and nearby players are pulled in.
        int effectCombadRadius = GameLogic.Instance.GetCombatRadius(combatant.m_HexLand.m_HexInfo.m_Realm);

        combatant.m_HexLand.GetCombatRange(effectCombadRadius, true, _range, _water);

        List<string> enemyIdList = new List<string>();
        List<HexLandID> enemyHexIdList = new List<HexLandID>();

        bool noXP = false;
        bool noLoot = false;
        bool useBase = false;

        List<MiniHexEnemy> enemyList = new List<MiniHexEnemy>();

        GridEditor.FTK_realm.ID realm = combatant.m_HexLand.m_HexInfo.m_Realm;
        string dioramaCode = GridEditor.FTK_realmDB.Get(realm).m_DioramaCode;
        int maxEnemyCount = GetMaxEnemyCountForCombat();
        GridEditor.FTK_enemySet.ID enemySet = GridEditor.FTK_enemySet.ID.None;

        // The enemies come from the point of interest on the combatant's hex: enemies and camps
        // choose their own combatants within range, haunts and mini encounters use database enemy
        // sets, and any other POI supplies siege enemies. useBase marks the branches whose diorama
        // may later be swapped for the Demis one.
        if (combatant._HexLand.m_POI is MiniHexEnemyCamp ||
            combatant._HexLand.m_POI is MiniHexEnemy)
        {
            MiniHexEnemy me = (MiniHexEnemy)combatant._HexLand.m_POI;
            GameLogic.DebugLog(FTKLog.LogGroup.Combat, string.Format("{0} encounter enemy {1}, Hex {2}-{3}", combatant.m_CharacterStats.m_CharacterName, me.m_EnemyType, me.m_HexLand.m_ParentIndex, me.m_HexLand.m_Index));
            // maxEnemyCount and dioramaCode are passed by ref and can be changed by the enemy;
            // noXP and noLoot are set here and later forwarded to GetNearByPlayers.
            me.GetEnemiesForCombat(ctype, _range, ref maxEnemyCount, enemyList, enemyIdList, enemyHexIdList, false, ref dioramaCode, out noXP, out noLoot);
            useBase = true;

        }
        else if (combatant._HexLand.m_POI is MiniHexHaunt)
        {
            MiniHexHaunt haunt = (MiniHexHaunt)combatant._HexLand.m_POI;
            enemyHexIdList.Add(haunt.m_HexLand.GetHexLandID());
            enemySet = haunt.GetHauntDBEntry().m_EnemySet;
            // All enemies of the haunt's set are placed on the haunt's own hex.
            GridEditor.FTK_enemyCombat.ID[] haunts = GridEditor.FTK_enemySetDB.GetDB().GetEntry(enemySet).GetEnemySet();
            for (int a = 0; a < haunts.Length; ++a)
            {
                enemyHexIdList.Add(haunt.m_HexLand.GetHexLandID());
                enemyIdList.Add(haunts[a].ToString());
            }

            if (!string.IsNullOrEmpty(haunt.GetHauntDBEntry().m_DioramaOverride))
            {
                dioramaCode = haunt.GetHauntDBEntry().m_DioramaOverride;
            }
            useBase = false;
        }
        else if (combatant._HexLand.m_POI is MiniEncounter)
        {
            MiniEncounter encounter = (MiniEncounter)combatant._HexLand.m_POI;

            Quest quest = null;
            // The first destination quest found in the active quest table wins, and the loop stops
            // there.
            if (encounter.m_DestForQuests.Count > 0)
            {
                for (int i = 0; i < encounter.m_DestForQuests.Count; ++i)
                {
                    if (GameLogic.Instance.m_QuestTable.ContainsKey(encounter.m_DestForQuests[i]))
                    {
                        // any destination quest,s
                        quest = GameLogic.Instance.m_QuestTable[encounter.m_DestForQuests[i]];
                        break;
                    }
                }
            }

            // A story quest's enemy set overrides the encounter's own; this path leaves useBase
            // false, so the Demis diorama swap never applies to it.
            if (quest != null && quest.m_StoryQuest != null && quest.m_StoryQuest.m_EnemySet != GridEditor.FTK_enemySet.ID.None)
            {
                enemySet = quest.m_StoryQuest.m_EnemySet;
                // Quest overwrite
                GridEditor.FTK_enemyCombat.ID[] enemies = GridEditor.FTK_enemySetDB.GetDB().GetEntry(quest.m_StoryQuest.m_EnemySet).GetEnemySet();
                for (int a = 0; a < enemies.Length; ++a)
                {
                    enemyHexIdList.Add(encounter.m_HexLand.GetHexLandID());
                    enemyIdList.Add(enemies[a].ToString());
                }
            }
            else
            {
                useBase = true;
                if (encounter.GetDBEntry().m_EnemySet != GridEditor.FTK_enemySet.ID.None)
                {
                    //encounter overwrite
                    enemySet = encounter.GetDBEntry().m_EnemySet;
                    GridEditor.FTK_enemyCombat.ID[] enemies = GridEditor.FTK_enemySetDB.GetDB().GetEntry(enemySet).GetEnemySet();
                    for (int a = 0; a < enemies.Length; ++a)
                    {
                        enemyHexIdList.Add(encounter.m_HexLand.GetHexLandID());
                        enemyIdList.Add(enemies[a].ToString());
                    }
                }
                else if (encounter.GetDBEntry().m_DrawFromEnemies != GridEditor.FTK_enemyCrew.ID.None)
                {
                    GridEditor.FTK_enemyCrew.ID crewId = encounter.GetDBEntry().m_DrawFromEnemies;
                    // Crew size is clamped to 1..the party-size maximum, and the level index is
                    // the truncated average player level plus the entry's modifier; an average of
                    // 2.7 with modifier +1 asks for level 3 as both minimum and maximum.
                    int count = Mathf.Clamp(encounter.GetDBEntry().m_EnemyCount, 1, Instance.GetMaxEnemyCountForCombat());

                    int levelIdx = (int)AveragePlayerLevel + encounter.GetDBEntry().m_EnemyLevelMod;
                    List<GridEditor.FTK_enemyCombat.ID> enemyIDs = new List<GridEditor.FTK_enemyCombat.ID>();
                    if (crewId != GridEditor.FTK_enemyCrew.ID.None)
                    {
                        enemyIDs = GridEditor.FTK_enemyCrewDB.Get(crewId).GetCrew(count, levelIdx, levelIdx);
                        foreach (GridEditor.FTK_enemyCombat.ID id in enemyIDs)
                        {
                            enemyHexIdList.Add(encounter.m_HexLand.GetHexLandID());
                            enemyIdList.Add(id.ToString());
                        }
                    }
                    else
                    {
                        Debug.LogError("No enemies assigned");
                    }
                }
            }

            if (!string.IsNullOrEmpty(encounter.GetDBEntry().m_DioramaOverride))
            {
                dioramaCode = encounter.GetDBEntry().m_DioramaOverride;
            }
            // The encounter entry's combat type replaces whatever the event string selected.
            ctype = (CombatType)encounter.GetDBEntry().m_CombatType;
        }
        else
        {
            combatant._HexLand.m_POI.GetSiegeEnemiesForCombat(enemyIdList, enemyHexIdList);
        }

        bool monsterQuest = false;
        // Only the MiniHexEnemy branch fills enemyList, so quest-carrying monsters are detected
        // only there; finding one switches the victory and first-tip text to the quest delivery
        // strings.
        foreach (MiniHexEnemy me in enemyList)
        {
            if (me.m_DestForQuests.Count > 0)
            {
                monsterQuest = true;
                break;
            }
        }

        string victoryLine = string.Empty;
        string firstTip = string.Empty;

        if (monsterQuest)
        {
            victoryLine = FTKHub.Localized<Google2u.TextMisc>(FTK.TextMisc.STR_lootQuestSuccess);
            firstTip = FTKHub.Localized<Google2u.TextMisc>(FTK.TextMisc.STR_lootQuestDelivery);
        }
        else
        {
            victoryLine = FTKHub.Localized<Google2u.TextMisc>(FTK.TextMisc.STR_lootVictory);
            firstTip = FTKHub.Localized<Google2u.TextMisc>(FTK.TextMisc.STR_lootMessageCombat);
        }


        // Water fights never take the base diorama swap.
        if (combatant.m_HexLand.IsWater())
        {
            useBase = false;
        }

        //Demis Haunt can be triggered by other haunts
        if (HauntManager.IsDemisActive(false))
        {
            // For base-eligible fights the diorama becomes baseCH and the enemy IDs are reshuffled
            // by GameLogic.
            if (useBase)
            {
                dioramaCode = "baseCH";
                GameLogic.Instance.RandomizeEnemyEncounter(enemyIdList, combatant);
            }
        }

        string[] idArray = FTKUtil.ListToArray<string>(enemyIdList);
        HexLandID[] attackHexId = FTKUtil.ListToArray<HexLandID>(enemyHexIdList);

        EncounterSessionMC.EncounterLocation location = EncounterSessionMC.EncounterLocation.Diorama;

        // Cellar mini encounters use the cellar location instead of the diorama.
        if (combatant._HexLand.m_POI is MiniEncounter)
        {
            MiniEncounter encounter = (MiniEncounter)combatant._HexLand.m_POI;
            if (encounter.m_Type == GridEditor.FTK_miniEncounter.ID.Cellar)
            {
                location = EncounterSessionMC.EncounterLocation.Cellar;
            }
        }

        HexLandID attackedHexId = HexLandID.NullHexLandID;
        List<FTKPlayerID> idList = new List<FTKPlayerID>();
        // Fills idList with the players joining this fight; a non-null returned hex marks an
        // attacked hex and forces the baseSR diorama.
        attackedHexId = combatant._HexLand.m_POI.GetNearByPlayers(ctype, noLoot, noXP, combatant, idList, _range, _water);
        if (attackedHexId != HexLandID.NullHexLandID)
        {
            //Used by C.Paladin's Ambush. 
            dioramaCode = "baseSR";
        }

        // Copies the joining players into a fixed array for the session call, keeping their order.
        FTKPlayerID[] players = new FTKPlayerID[idList.Count];
        {
            int index = 0;
            foreach (FTKPlayerID fid in idList)
            {
                players[index++] = fid;
            }
        }

        // Assumes at least one enemy hex was collected; the POI lookup here only feeds debug
        // logging.
        HexLand thisLand = attackHexId[0].GetHexLand();
        MiniHexInfo mhi = thisLand.GetPOI();
        if (mhi)
        {
            GameLogic.DebugLog(FTKLog.LogGroup.Combat,
                string.Format("POI check: Hex {0}-{1} type {2}",
                    thisLand.m_ParentIndex.ToString(),
                    thisLand.m_Index.ToString(),
                    mhi.m_MiniHexType.ToString()));
        }
        else
        {
            GameLogic.DebugLog(FTKLog.LogGroup.Combat,
                string.Format("No POI!? Hex {0}-{1}",
                    thisLand.m_ParentIndex.ToString(),
                    thisLand.m_Index.ToString()));
        }

        // The session is started on behalf of the current turn's character, with the zeros and
        // nulls filling parameters this path does not use; _cfsm is passed through to the session.
        EncounterSessionMC.Instance.InitiateCombateSession(
            GameLogic.Instance.GetCurrentCOW().m_FTKPlayerID,
            players, dioramaCode, location, null,
            MiniHexDungeon.EncounterType.Enemy, (int)enemySet,
            idArray,
            attackHexId,
            ctype,
            null,
            0,
            0,
            0,
            0,
            0,
            // Story overwrites
            victoryLine,
            firstTip,
            attackedHexId,
            _cfsm);
    }

    /// <summary>
    /// Wait ID of the latest BeginTurn, held until BeginTurnCompleted acknowledges it; a newer
    /// BeginTurn before then overwrites it.
    /// </summary>
    private string m_TmpWaitID;

    [PunRPC]
    public void BeginTurn(string _waitID, FTKPlayerID _playerThisTurn, bool _newRound, bool _isInDungeon, int _randomCheck, bool _isLoadGame, int _endTurnCount)
    {
        // After loading a save inside a dungeon with no turns ended yet, the next encounter is
        // flagged as the first one after resume.
        if (_isLoadGame)
        {
            if (_isInDungeon && _endTurnCount == 0)
            {
                EncounterSession.Instance.m_IsFirstEncounterAfterResume = true;
            }
        }

        m_TmpWaitID = _waitID;     
        // Compares the local generator's last value with _randomCheck to detect a desync; a
        // mismatch is only logged and the turn goes on.
        if( ! GameFlow.Instance.m_Random.CheckLast( _randomCheck ) )
        {
            Debug.LogError("BeginTurn random mismatch");
        }

        GameLogic.Instance.m_CurrentPlayer = _playerThisTurn;

        // Overworld turns run the local turn update and acknowledge from its continuation; dungeon
        // turns acknowledge at once.
        if (!_isInDungeon)
        {
            GameLogic.Instance.UpdateTurnLocal(_newRound, new ContinueFSM(this.BeginTurnCompleted, ContinueFSM.WaitClients.Self));
        }
        else
        {
            BeginTurnCompleted();
        }
    }

    private void BeginTurnCompleted()
    {
        // Reports completion to GameFlowMC with the stored wait ID and this client's Photon player
        // ID.
        GameFlowMC.Instance.RPC("Acknowledge", m_TmpWaitID, PhotonNetwork.player.ID);
    }

    public void EndTurn()
    {
        // Sends the skip flag with the end-turn request, then clears it locally so it applies to
        // this one turn only.
        GameFlowMC.Instance.RPC("EndTurn", FTKHub.Instance.m_SkipRound);
        FTKHub.Instance.m_SkipRound = false;
    }

    [PunRPC]
    public void BeginTurnSyncCheck(string _waitID, bool _newRound)
    {
        // Acknowledges the wait ID at once without doing any turn work.
        GameFlowMC.Instance.RPC("Acknowledge", _waitID, PhotonNetwork.player.ID);
    }

    public void UpdateFindHerbRoundCoolDown(bool _value)
    {
        m_FindHerbRoundCoolDown = _value;
        // SyncMember takes the field name as a string, so renaming the field means updating this
        // string too.
        this.SyncMember("m_FindHerbRoundCoolDown");
    }

    public void UpdateKrakenCoolDown(int _change)
    {
        // A relative change: a negative value counts the cooldown down.
        m_KrakenCoolDownTime += _change;
        this.SyncMember("m_KrakenCoolDownTime");
    }

    [PunRPC]
    public void SetGameSpeed(float _speed)
    {
        // Keeps the speed within 0.5x to 2x, so a request of 3.0 becomes 2.0.
        Time.timeScale = Mathf.Clamp(_speed, 0.5f, 2.0f);
    }

    // synchronize
    [PunRPC]
    public void SyncDummyInstructionsRPC( string _player, string _enemy)
    {
        // Instructions are forwarded only while the application is playing.
        if (Application.isPlaying)
        {
            // applied synchronized damage
            CombatAutomation.Instance.ReceiveSyncDummyInstructions(_player, _enemy);
        }
    }

    [PunRPC]
    public void TryAndSetAchievementAllClients(GridEditor.FTK_achievement.ID _a)
    {
        // Each receiving client attempts the achievement for its own player.
        StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved(_a, true);
    }

    [PunRPC]
    public void TryAndSetStatisticAllClients(GridEditor.FTK_statistic.ID _s)
    {
        StatsAchievements.StatsAchievements.TryPlayerStatisticSetValue(_s, 1);
    }

    public void SetChaosSaves(int _set)
    {
        m_ChaosSaves = _set;
        // Synced by field name, like the other explicit-sync setters.
        SyncMember("m_ChaosSaves");
    }

    [PunRPC]
    public void ReduceChaos(int _reduceBy)
    {
        // Ignored without chaos. Overshoot below zero is spent removing scheduled chaos events:
        // with m_Chaos 1 and _reduceBy 3, chaos is set to 0, newChaos is -2, and up to two events
        // of the chaos type are removed one at a time. If fewer were scheduled, the remainder sets
        // m_ChaosSaves to 1. SetChaos is called directly here, so it updates only this client.
        if (!GameHasChaos)
        {
            return;
        }
        int newChaos = m_Chaos - _reduceBy;
        SetChaos(Mathf.Clamp(newChaos, 0, MaxChaosCounter));

        if (newChaos >= 0)
        {
            // if new chaos >= 0, we are still in chaos state
            return;
        }
        // so its negative, chaos went down negatively
        int chaosEventsRemoved = Mathf.Abs(newChaos);

        // remove the extra beasts
        for(; chaosEventsRemoved > 0 && GameLogic.Instance.ScheduleEventsHasEventType(ChaosType); --chaosEventsRemoved)
        {
            GameLogic.Instance.RemoveEventOfType(ChaosType, 1);
        }

        // add back left over to save
        if (chaosEventsRemoved > 0)
        {
            m_ChaosSaves = 1;
        }
    }

    [PunRPC]
    public void SetChaos(int _set)
    {
        // Ignored when the game has no chaos; the value is clamped to 0..MaxChaosCounter before
        // the HUD meter is refreshed.
        if (!GameHasChaos)
        {
            return;
        }
        m_Chaos = _set;
        m_Chaos = Mathf.Clamp(m_Chaos, 0, MaxChaosCounter);

        uiGameTrackerHUD.Instance.SetChaosMeter();
    }

    [PunRPC]
    public void SetLifePool(int _set)
    {
        // Values above the current maximum raise the maximum: with start 3, mod 0 and _set 5, the
        // mod becomes 2, MaxLifePool 5 and the pool 5. Negative values clamp to 0.
        m_LifePool = _set;
        if (m_LifePool > MaxLifePool)
        {
            m_LifePoolMaxMod += (m_LifePool - MaxLifePool);
        }
        m_LifePool = Mathf.Clamp(m_LifePool, 0, MaxLifePool);
        
        uiGameTrackerHUD.Instance.SetLifeMeter();
    }

    public void RemoveScourge()
    {
        // Disables the oldest active haunt if there is one; otherwise removes one Scourge event on
        // all clients.
        MiniHexHaunt haunt = GameLogic.Instance.m_HauntManager.GetOldestActiveHaunt();
        if (haunt == null)
        {
            GameLogic.Instance.RPCAllSelf("RemoveEventOfType", GameLogic.EventType.Scourge, 1);
        }
        else
        {
            haunt.RPCAllSelf("DisableHaunt", true);
        }
    }

    public int GetXpLevelPercent(float _percent, int _level)
    {
        // XP span inside _level, scaled: with thresholds {100, 250} and level 1, 250 - 100 = 150,
        // times 0.2 gives 30. Level 0 uses its own threshold as the span, and _level must be a
        // valid index.
        int difference = 0;
        if (_level == 0)
        {
            difference = m_LevelXpValues[_level];
        }
        else
        {
            difference = m_LevelXpValues[_level] - m_LevelXpValues[_level - 1];
        }

        return FTKUtil.RoundToInt(difference * _percent);
    }

    public bool HexWithinFortitudeRange(CharacterOverworld _cow, HexLand _target)
    {
        // Distance is measured between hex transforms in world units: m_MaxFortitudeDistance 10
        // with Fortitude 0.5 allows targets up to 5 units away, inclusive.
        float fortitudeDistance = m_MaxFortitudeDistance * _cow.m_CharacterStats.Fortitude;
        if (Vector3.Distance(_cow.m_HexLand.transform.position, _target.transform.position) <= fortitudeDistance)
        {
            return true;
        }
        return false;
    }

    public bool GetIsAutoEndTurnOverworld()
    {
        return m_AutoEndTurnOverworld;
    }

    public override void StateDataDeserializeDone()
    {
        // After state loading, the difficulty is applied again and the master client pushes the
        // round count and difficulty type to the other clients.
        base.StateDataDeserializeDone();
        // Rule behavior on the lowest/host machine ... tweak once rules are defined.
        SetGameModeDifficulty(m_GameDifficultyType);
        if (IsMasterClient)
        {
            SyncMember("m_RoundCount");
            SyncMembers(new string[] { "m_GameDifficultyType" });
        }
    }

    [PunRPC]
    public void OnTurnStartMovementRPC()
    {
        // Shows the UI hidden during the slot phase again and makes it interactable.
        uiCanvasGroupHideDuringSlot.SetAlpha(1.0f);
        uiCanvasGroupHideDuringSlot.SetInteractable(true);
    }

    [PunRPC]
    public void AddPortraitHolderRPC(HexLandID _hexlandID)
    {
        HexLand hexlandParty = _hexlandID.GetHexLand();
        hexlandParty.AddPortraitHolder2();
    }

    // Chat box

    public void ChatMessage(string _s)
    {
        // In a running game the message goes out as the local player's character: the current
        // turn's character if it is local, otherwise the first local one found. Before the game
        // starts, the sender is the Photon player, with the lobby user name.
        if (uiStartGame.Instance.m_GameStarted)
        {
            CharacterOverworld cowTurn = GameLogic.Instance.GetCurrentCOW();
            CharacterOverworld cowMine = null;
            if (cowTurn.m_FTKPlayerID.IsLocal())
            {
                cowMine = cowTurn;
            }
            else
            {
                foreach (CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds)
                {
                    if (cow.m_FTKPlayerID.IsLocal())
                    {
                        cowMine = cow;
                        break;
                    }
                }
            }
            Instance.RPCAllSelf("Chat", cowMine.m_FTKPlayerID, _s,  null);
        }
        else
        {
            Instance.RPCAllSelf("Chat", new FTKPlayerID(PhotonNetwork.player), _s, GameStart.Instance.GetUserName());
        }
    }

    private string ColorToHex(Color32 color)
    {
        // Alpha is always written as FF, so (255, 128, 0) becomes FF8000FF.
        string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2") + "FF";
        return hex;
    }

    private Color HexToColor(string hex)
    {
        // Reads the first six hex digits as red, green and blue; alpha is always 255, and
        // characters after the sixth are ignored.
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);

        return new Color32(r, g, b, 255);
    }

    [PunRPC]
    public void Chat(FTKPlayerID _fid, string _s, string _senderName)
    {
        Color c = Color.blue;
        string name = string.Empty;
        if (uiStartGame.Instance.m_GameStarted)
        {
            // In a game, the colour and name come from the sender's character.
            CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(_fid);
            c = cow.m_CharacterStats.m_ColorMain;
            name = cow.m_CharacterStats.m_CharacterName;
        }
        else
        {
            // Before the game starts, colours cycle by Photon ID: with gMaxPlayers 3, ID 5 picks
            // chat colour 2.
            int playerIdx = _fid.PhotonID % GameFlowMC.gMaxPlayers;
            c = VisualParams.Instance.m_ChatColors[playerIdx];
            name = _senderName;
        }
        uiChatBox.Instance.AddMessage(c, name, _s);
    }

    // Spectate

    [PunRPC]
    public void SetSpectorUI(bool _on)
    {
        // Single player always turns spectator mode off and hides the overworld hex status.
        if (!GameLogic.Instance.IsMultiplayer())
        {
            m_SpectatorMode = false;
            m_SpectatorFollowBroken = false;
            FTKUI.Instance.m_HexStatusOverworld.SetEnable(false);
            return;
        }

        if (_on)
        {
            // Follow-broken is reset only on entering spectator mode, so a repeated "on" keeps its
            // current value.
            if (!m_SpectatorMode)
            {
                m_SpectatorFollowBroken = false;
            }

            m_SpectatorMode = true;

            // A local character using both controller and mouse is preferred; failing that, any
            // local character using either input. If none qualifies, the spectator camera does not
            // start.
            m_SpectatorCow = null;

            // spectate controller target over mouse controlled
            foreach (CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds)
            {
                if (cow.m_FTKPlayerID.IsLocal() 
                    && cow.m_IsUseController 
                    && cow.m_IsUseMouse)
                {
                    m_SpectatorCow = cow;
                    break;
                }
            }

            // spectate mouse
            if (m_SpectatorCow == null)
            {
                foreach (CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds)
                {
                    if (cow.m_FTKPlayerID.IsLocal())
                    {
                        if (cow.m_IsUseController || cow.m_IsUseMouse)
                        {
                            m_SpectatorCow = cow;
                            break;
                        }
                    }
                }
            }

            if (m_SpectatorCow)
            {
                FTKInput.Instance.SetFocus(m_SpectatorCow.m_InputFocus);
                Movement.Instance.StartSpectator();
            }
        }
        else
        {
            m_SpectatorMode = false;
            m_SpectatorFollowBroken = false;

            FTKUI.Instance.m_HexStatusOverworld.SetEnable(false);
            // The spectator camera is stopped only while it is tracking, and input focus is
            // released only if the spectated character holds it.
            if (Movement.Instance.m_Mode == Movement.TrackingMode.Spectator)
            {
                Movement.Instance.StopSpectator();
            }
            if (m_SpectatorCow && m_SpectatorCow.m_InputFocus.m_HasInputFocus)
            {
                FTKInput.Instance.LostFocus(m_SpectatorCow.m_InputFocus);
            }
            m_SpectatorCow = null;
        }
    }

    private void Update()
    {
        if (m_SpectatorMode)
        {
            if (OverworldCamera.Instance.m_Camera.enabled)
            {
            }
        }
    }


    // treasure map.

    [PunRPC]
    public void SpawnTreasureMapChest( HexLandID _hexID )
    {
        // The chest reveal runs as a coroutine so the camera can pan to the hex first.
        StartCoroutine(SpawnTreasureChestSequence(FTKHub.Instance.GetHexLand(_hexID)));
    }

    private IEnumerator SpawnTreasureChestSequence(HexLand _hl)
    {
        // WaitForSeconds uses scaled time, so combat speed-up or game speed changes these delays.
        yield return new WaitForSeconds(1.0f);
        OverworldCamera.Instance.m_RtsCamera.FollowPosition(_hl.transform.position, false);
        yield return new WaitForSeconds(0.5f);
        _hl.RevealNeighbor();
        
        // Only the master client requests the spawn, picking the water chest variant on water
        // hexes.
        if (IsMasterClient)
        {
            var chestType = (!_hl.IsWater()) ?  GridEditor.FTK_miniEncounter.ID.TreasureChest : GridEditor.FTK_miniEncounter.ID.TreasureChestWater;  
            GameFlowMC.Instance.RPC("SpawnMiniEncounterHex", _hl.m_ParentIndex, _hl.m_Index, (int)chestType, true, false);
        }
    }

    [PunRPC]
    public void ToggleHexPingRPC(FTKPlayerID _fid, HexLandID _hexLandID)
    {
        HexLand land = _hexLandID.GetHexLand();
        land.TogglePing(_fid.GetCow());
    }

    // end game display
    [PunRPC]
    public void ShowEndGame()
    {
        // With an end message configured, the end-game tutorial is shown and only the master
        // client continues after its flasher; without one, every receiving client continues at
        // once.
        if (!string.IsNullOrEmpty(GameDefinition.Instance.m_EndMessageID))
        {
            FTKTutorial.Instance.ShowTutorial(FTKTutorial.Type.EndGame);
            if (IsMasterClient)
            {
                FTKTutorial.Instance.ResumeAfterNextFlasher(
                    new ContinueFSM(AfterGameCompleteMessage, ContinueFSM.WaitClients.Self));
            }
        }
        else
        {
            AfterGameCompleteMessage();
        }
    }

    public void AfterGameCompleteMessage()
    {
        // Resumes the quest-status FSM through its Continue event.
        GameEventManager.Instance.m_CheckQuestStatusFSM.SendEvent("Continue");
    }

    public bool CombatSpeedUpOn
    {
        get
        {
            return m_CombatSpeedUpOn;
        }
    }

    public void EnableSpeedUp()
    {
        // The RPC is sent only while speed-up is off locally.
        if (!m_CombatSpeedUpOn)
        {
            RPCAllSelf("EnableSpeedUpRPC", null);
        }
    }

    [PunRPC]
    public void EnableSpeedUpRPC()
    {
        // The flag and icon need m_CanSpeedUp, but the time scale is raised whenever the game is
        // not paused.
        if (m_CanSpeedUp)
        {
            FTKUI.Instance.m_SkipAnimIcon.gameObject.SetActive(true);
            m_CombatSpeedUpOn = true;
            Debug.Log("Anim Speed Up");
        }
       
        if (!uiOptionsMenu.Instance.IsPaused)
        {
            Time.timeScale = VisualParams.Instance.m_CombatSpeedup;
        }
    }

    /// <summary>
    /// Must be true for EnableSpeedUpRPC to turn speed-up on; StopSpeedUp clears it.
    /// </summary>
    public bool m_CanSpeedUp = false;
    private bool m_CombatSpeedUpOn = false;

    [System.NonSerialized]
    public bool m_SpectatorMode = false;
    [System.NonSerialized]
    public bool m_SpectatorFollowBroken = false;
    [System.NonSerialized]
    public CharacterOverworld m_SpectatorCow = null;

    [System.NonSerialized]
    public CharacterOverworld m_DungeonEnterCow = null;
    [System.NonSerialized]
    public MiniHexDungeon m_DungeonEntered = null;

    /// <summary>
    /// BeginTurn compares its last value with the _randomCheck value it receives.
    /// </summary>
    [System.NonSerialized]
    public FTKRandom m_Random = null;

    [System.NonSerialized]
    public System.Collections.Generic.List<FTKPlayerID> m_LocalPlayerIDQueue;
    [System.NonSerialized]
    public System.Collections.Generic.List<string> m_LocalPlayerNameQueue;

    public void StopSpeedUp()
    {
        Debug.Log("Anim Speed Normal");
        // Clears both speed-up flags, hides the icon and, unless the game is paused, returns to
        // the options menu's in-game time scale.
        m_CombatSpeedUpOn = false;
        m_CanSpeedUp = false;
        FTKUI.Instance.m_SkipAnimIcon.gameObject.SetActive(false);
        if (!uiOptionsMenu.Instance.IsPaused)
        {
            Time.timeScale = uiOptionsMenu.Instance.InGameTimeScale;
        }
    }
}
