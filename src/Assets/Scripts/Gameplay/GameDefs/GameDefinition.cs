/*
 * Holds the settings of one playable game definition, plus the stage and story-quest order built
 * at runtime from its child objects. Awake collects the GameStage children by name. Initialize
 * then fixes the stage order, picks a start realm for each stage, gathers every stage's story
 * quests and links each quest to the next. ComputeMapInfo later indexes all quests and sub-quests
 * by hash. StartGame attaches a Data object holding the current stage and quest IDs, which
 * GetGameStage, GetCurrentStoryQuest and AdvanceStoryQuest read and update; the other lookups
 * check an override before falling back to a default.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GridEditor;
using Google2u;
using FullInspector;
using StatsAchievements;

public class GameDefinition : BaseBehavior
{
    public ModeType m_ModeType;

    public enum ModeType
    {
        Staged,
        Open,
        EndlessDungeon,
    }

    /// <summary>
    /// Compared against GUIDs held by GameDefManager in IsPirateAdventure and IsGraveRobber, so
    /// these checks depend on this value and not on the object's name.
    /// </summary>
    [FTKMakerHide]
    public System.Guid m_GUID;

    /// <summary>
    /// Keyed by the stage GameObject's name and filled by GatherGameStages. If two stages share a
    /// name, the one found later replaces the earlier one, so stage names must be unique.
    /// </summary>
    [System.NonSerialized]
    public Dictionary<string, GameStage> m_Stages;

    /// <summary>
    /// Built in Initialize: each stage name maps to the stage after it in m_StagesArray. The last
    /// stage has no entry, which is how Initialize tells that a stage has no successor.
    /// </summary>
    [System.NonSerialized]
    public Dictionary<string, GameStage> m_NextStages;

    /// <summary>
    /// Story quests of every stage, keyed by GameObject name and filled in Initialize.
    /// GetCurrentStoryQuest and GetNextStoryQuest index it with the ID stored in m_GameDefData, so
    /// that ID must name a quest that is present here.
    /// </summary>
    [System.NonSerialized]
    Dictionary<string, StoryQuest> _StoryQuests;

    /// <summary>
    /// Quest name to the name of the following quest, in the order _StoryQuests enumerates its
    /// keys. The last quest has no entry, so GetNextStoryQuest returns null there and
    /// AdvanceStoryQuest returns false.
    /// </summary>
    [System.NonSerialized]
    public Dictionary<string, string> m_NextStoryQuestID;

    [System.NonSerialized]
    public GameStage[] m_StagesArray;

    [System.NonSerialized]
    public StoryQuest[] m_StoryQuestsArray;

    /// <summary>
    /// Filled by ComputeMapInfo with top-level quests and, recursively, all their sub-quests.
    /// Dictionary.Add throws on a repeated key, so every quest hash in the tree must be distinct.
    /// </summary>
    [System.NonSerialized]
    public Dictionary<int, StoryQuest> m_AllQuestsByHash;

    [System.NonSerialized]
    public Dictionary<FTK_realm.ID, GameStage> m_RealmStage;

    /// <summary>
    /// Set only by StartGame. The StageID and StoryQuestID properties dereference it, so the stage
    /// and quest lookups need StartGame to have run first.
    /// </summary>
    [System.NonSerialized]
    [HideInInspector]
    public Data m_GameDefData;

    /// <summary>
    /// Recorded by Initialize only when it chooses the start realms itself, with one entry per
    /// stage in stage order. Passing this array back into Initialize makes it reuse the same
    /// choices.
    /// </summary>
    [System.NonSerialized]
    public FTK_realm.ID[] m_PreferredStartRealms;

    //*********************************************************

    public GameDefShow m_Filter;

    /// <summary>
    /// These read-only flags drive InspectorShowIf, so the inspector shows only the field group
    /// that matches the value chosen in m_Filter.
    /// </summary>
    bool FilterDungeon { get { return m_Filter == GameDefShow.Dungeon; } }
    bool FilterEconomy { get { return m_Filter == GameDefShow.Economy; } }
    bool FilterOverworld { get { return m_Filter == GameDefShow.Overworld; } }
    bool FilterOcean { get { return m_Filter == GameDefShow.Ocean; } }
    bool FilterGeneral { get { return m_Filter == GameDefShow.General; } }
    bool FilterDifficulty { get { return m_Filter == GameDefShow.Difficulty; } }
    bool FilterWeather { get { return m_Filter == GameDefShow.Weather; } }
    bool FilterUserText { get { return m_Filter == GameDefShow.UserText; } }

    /// <summary>
    /// Always false, so any field gated on it is never shown in the inspector.
    /// </summary>
    bool FilterNever { get { return false; } }

    //********************************************************
    [System.NonSerialized]
    [HideInInspector]
    public string m_ModFolderPath = string.Empty;
    public FTKVersion.BuildType m_BuildState = FTKVersion.BuildType.Release;

    [FullInspector.InspectorShowIf("FilterGeneral")]
    [UserTextLookup]
    public string m_DisplayName;

    [FullInspector.InspectorShowIf("FilterGeneral")]
    public string m_SaveFilename;

    [FullInspector.InspectorShowIf("FilterGeneral")]
    public bool m_UnlockProgress;

    [FullInspector.InspectorShowIf("FilterGeneral")]
    public bool m_HasTextIntro;

    [FullInspector.InspectorShowIf("FilterGeneral")]
    [LocalizationTable(typeof(TextStory))]
    [UserTextLookup]
    public string m_IntroTitle;

    [FullInspector.InspectorShowIf("FilterGeneral")]
    [LocalizationTable(typeof(TextStory))]
    [UserTextLookup]
    public string m_IntroBody;

    [FullInspector.InspectorShowIf("FilterGeneral")]
    public FTK_talkingHead.ID m_GeneralMessageTalker;

    [FullInspector.InspectorShowIf("FilterGeneral")]
    public bool m_ShowLastChaosWarning = false;

    [FullInspector.InspectorShowIf("FilterGeneral")]
    [UserTextLookup]
    public string m_LastChaosWarning = "End is near";

    [FullInspector.InspectorShowIf("FilterGeneral")]
    public int m_RoundBeforeChaosWarning = 5;

    [FullInspector.InspectorShowIf("FilterGeneral")]
    [LocalizationTable(typeof(TextInfo))]
    public string m_EndMessageID;

    [FullInspector.InspectorShowIf("FilterGeneral")]
    public bool m_EndGameAfterLastQuest = false;
    [FullInspector.InspectorShowIf("FilterGeneral")]
    public bool m_EndGameOnFullChaos;

    [FullInspector.InspectorShowIf("FilterGeneral")]
    [UserTextLookup]
    public string m_GameInfoText;

    [FullInspector.InspectorShowIf("FilterGeneral")]
    public Sprite m_AttractImage;

    [FullInspector.InspectorShowIf("FilterGeneral")]
    public Sprite m_EndGameImage;

    [FullInspector.InspectorShowIf("FilterGeneral")]
    public bool m_StoneHeroEndImage = false;

    [FullInspector.InspectorShowIf("FilterGeneral")]
    public bool m_TwoStageEndGameMusic;

    [FullInspector.InspectorShowIf("FilterGeneral")]
    public bool m_RandomStartPlayer;

    public static string ATTRACT_IMAGE = "AttractImage";
    public static string ENDGAME_IMAGE = "EndGameImage";
    public static string PREVIEW_IMAGE = "PreviewImage";
    public static string KILLVEXOR = "KillVexor";

    /// <summary>
    /// Keys are the raw text keys stored in fields such as m_DisplayName. When a key is present,
    /// GetUserModText returns its m_UserText in place of the localized string.
    /// </summary>
    [FullInspector.InspectorShowIf("FilterUserText")]
    public Dictionary<string, UserText> m_UserModTexts = new Dictionary<string, UserText>();

    public class UserText
    {
        public string m_UserText;
    }

    [FullInspector.InspectorShowIf("FilterOverworld")]
    public int m_DayRounds = 10;

    [FullInspector.InspectorShowIf("FilterOverworld")]
    public int m_NightRounds = 5;

    [FullInspector.InspectorShowIf("FilterOverworld")]
    public bool m_HideStoneHeroes;

    [FullInspector.InspectorShowIf("FilterOverworld")]
    public bool m_HideHaunts;

    [FullInspector.InspectorShowIf("FilterOverworld")]
    public bool m_HideSanctums = false;

    [FullInspector.InspectorShowIf("FilterOverworld")]
    public bool m_HideAlluringPools;

    [FullInspector.InspectorShowIf("FilterOverworld")]
    public bool m_HideCultDevices;

    [FullInspector.InspectorShowIf("FilterOverworld")]
    public bool m_HideFairyFountain;

    [FullInspector.InspectorShowIf("FilterOverworld")]
    public int m_MaxStoneTables;

    [FullInspector.InspectorShowIf("FilterOverworld")]
    public int m_MaxFairyFountains;

    [FTKMakerHide]
    [FullInspector.InspectorShowIf("FilterOverworld")]
    public List<string> m_MapLayouts = new List<string>();

    [FullInspector.InspectorShowIf("FilterOverworld")]
    public Dictionary<FTK_miniEncounter.ID, float> m_MiniEncounterOverride = new Dictionary<FTK_miniEncounter.ID, float>();

    /// <summary>
    /// Read by GetRealmProperties for every realm except m_OceanRealm, which uses
    /// m_OceanRealmProperties instead.
    /// </summary>
    [FullInspector.InspectorShowIf("FilterOverworld")]
    public Dictionary<FTK_realm.ID, RealmProperties> m_RealmProperties;

    [FullInspector.InspectorShowIf("FilterOverworld")]
    public MiniHexInfo.MiniHexType m_StartPOI;

    //Rain and Weather start here

    [FullInspector.InspectorShowIf("FilterWeather")]
    public float m_ChanceOfRain = 0.2f;

    [FullInspector.InspectorShowIf("FilterWeather")]
    public float m_ChanceOfStorm = 0.4f;

    [FullInspector.InspectorShowIf("FilterWeather")]
    public int m_HoldRainForTurns = 3;

    [FullInspector.InspectorShowIf("FilterWeather")]
    public int m_HoldNoRainForTurns = 12;

    [FullInspector.InspectorShowIf("FilterWeather")]
    public WeatherManager.RainType m_RainType = WeatherManager.RainType.Normal;

    [FullInspector.InspectorShowIf("FilterWeather")]
    public bool m_OverrideRainType;

    [FullInspector.InspectorShowIf("FilterWeather")]
    public bool m_OverrideStormType;

    [FullInspector.InspectorShowIf("FilterWeather")]
    public WeatherManager.StormType m_StormType;

    [FullInspector.InspectorShowIf("FilterOcean")]
    public bool m_HasKraken = false;

    [FullInspector.InspectorShowIf("FilterOcean")]
    public int m_KrakenWardCount;

    [FullInspector.InspectorShowIf("FilterOcean")]
    public int m_SeaCaveCount;

    [FullInspector.InspectorShowIf("FilterOcean")]
    public int m_LightHouseCount;

    /// <summary>
    /// GetRealmProperties checks this realm before it looks in m_RealmProperties, so the ocean
    /// realm does not need an entry in that dictionary.
    /// </summary>
    [FullInspector.InspectorShowIf("FilterOcean")]
    public FTK_realm.ID m_OceanRealm = FTK_realm.ID.Ocean;

    [FullInspector.InspectorShowIf("FilterOcean")]
    public RealmProperties m_OceanRealmProperties;

    [FullInspector.InspectorShowIf("FilterEconomy")]
    public RefreshProperties m_QuestRefresh;

    [FullInspector.InspectorShowIf("FilterEconomy")]
    public RefreshProperties m_MarketRefresh;

    [FullInspector.InspectorShowIf("FilterEconomy")]
    public Dictionary<Quest.Reward, StapleQuestProperties> m_StapleQuests = new Dictionary<Quest.Reward, StapleQuestProperties>();

    [FullInspector.InspectorShowIf("FilterEconomy")]
    public int m_SpecialQuestsPerTown = 1;

    [FullInspector.InspectorShowIf("FilterEconomy")]
    public TownProperties m_TownProperties;

    /// <summary>
    /// Per-town entries here replace m_TownProperties as a whole in GetTownProperties; they are not
    /// merged field by field.
    /// </summary>
    [FullInspector.InspectorShowIf("FilterEconomy")]
    public Dictionary<FTK_townStats.ID, TownProperties> m_TownOverride = new Dictionary<FTK_townStats.ID, TownProperties>();

    [FullInspector.InspectorShowIf("FilterEconomy")]
    public float m_DungeonPriceScale = 1.5f;

    [FullInspector.InspectorShowIf("FilterEconomy")]
    public float m_MerchantPriceScale = 0.75f;

    /// <summary>
    /// Looked up by string key in GetMarketLookUpProperties, which returns null for a missing key
    /// instead of throwing.
    /// </summary>
    [FullInspector.InspectorShowIf("FilterEconomy")]
    public Dictionary<string, MarketProperties> m_MarketLookup = new Dictionary<string, MarketProperties>();

    [FullInspector.InspectorShowIf("FilterEconomy")]
    public List<FTK_itembase.ID> m_DontDropItems = new List<FTK_itembase.ID>();

    [FullInspector.InspectorShowIf("FilterDungeon")]
    public bool m_LimitMainDungeons;

    [FullInspector.InspectorShowIf("FilterDungeon")]
    public int m_LimitMainDungeonsAmount = 1;

    [FullInspector.InspectorShowIf("FilterDungeon")]
    public FTK_dungeonEncounter.ID m_EndDungeon = FTK_dungeonEncounter.ID.None;

    /// <summary>
    /// Fallback used by GetDungeonDifficultyLevel when the encounter ID has no entry in
    /// m_DungeonDefOverride. The dungeon type being asked for must then have an entry here, or the
    /// indexer throws.
    /// </summary>
    [FullInspector.InspectorShowIf("FilterDungeon")]
    public Dictionary<MiniHexDungeon.DungeonType, DungeonDefinition> m_DungeonDefType = new Dictionary<MiniHexDungeon.DungeonType, DungeonDefinition>();

    /// <summary>
    /// Per-encounter definitions that take priority over the per-type entry in m_DungeonDefType.
    /// </summary>
    [FullInspector.InspectorShowIf("FilterDungeon")]
    public Dictionary<FTK_dungeonEncounter.ID, DungeonDefinition> m_DungeonDefOverride = new Dictionary<FTK_dungeonEncounter.ID, DungeonDefinition>();

    [FullInspector.InspectorShowIf("FilterDungeon")]
    public Dictionary<MiniHexDungeon.DungeonType, List<int>> m_DungeonTypeLvlUp;

    [FullInspector.InspectorShowIf("FilterNever")]
    public Dictionary<string, MapLayoutData> m_UserDefinedMapLayout = new Dictionary<string, MapLayoutData>();

    [FTKMakerHide]
    public List<FTK_gameDifficulty.ID> m_Difficulties;


    /// <summary>
    /// The enumeration order of these keys defines the numeric indexes used by GetDiffTypeByIndex
    /// and GetIndexByDiff.
    /// </summary>
    [FullInspector.InspectorShowIf("FilterDifficulty")]
    public Dictionary<GameDifficulty.DifficultyType, GameDifficulty> m_GameDifficulties = new Dictionary<GameDifficulty.DifficultyType, GameDifficulty>();

    [FullInspector.InspectorShowIf("FilterDifficulty")]
    public List<string> m_DifficultyAchievement = new List<string>();

    [FullInspector.InspectorShowIf("FilterDifficulty")]
    public List<string> m_DifficultyStat = new List<string>();

    [FullInspector.InspectorShowIf("FilterDifficulty")]
    public int m_ScourgeFrequency = 15;

    [FullInspector.InspectorTooltip("Allow only one scourge on timeline")]
    [FullInspector.InspectorShowIf("FilterDifficulty")]
    public bool m_ScourgeLimit = true;

    [FullInspector.InspectorShowIf("FilterDifficulty")]
    public float m_GoldMultiplier = 1;

    [FullInspector.InspectorShowIf("FilterDifficulty")]
    public float m_XpMultiplier = 1;

    [FullInspector.InspectorShowIf("FilterDifficulty")]
    public float m_LoreMultiplier = 1;

    [FullInspector.InspectorShowIf("FilterDifficulty")]
    public float m_EncounterChanceMultiplier = 1;

    [FullInspector.InspectorShowIf("FilterDifficulty")]
    public string m_ChaosIncreaseSecondaryMessage;

    [FullInspector.InspectorShowIf("FilterDifficulty")]
    public string m_ChaosDecreaseMessage;

    [FullInspector.InspectorShowIf("FilterDifficulty")]
    public string m_ChaosDecreaseMessageSecondary;

    [FullInspector.InspectorShowIf("FilterDifficulty")]
    public List<string> m_ChaosIncreaseMessage = new List<string>();

    [FullInspector.InspectorShowIf("FilterGeneral")]
    public RankBy m_PlayersRankBy;

    /// <summary>
    /// Each mode listed here is removed from GameTypes in GetSupportedGameMode.
    /// </summary>
    [FullInspector.InspectorShowIf("FilterGeneral")]
    public List<GameLogic.GameMode> m_ExcludeGameMode = new List<GameLogic.GameMode>();

    /// <summary>
    /// Full set of game modes that GetSupportedGameMode starts from before it applies
    /// m_ExcludeGameMode.
    /// </summary>
    static GameLogic.GameMode[] GameTypes =
    {
        GameLogic.GameMode.SinglePlayer,
        GameLogic.GameMode.Multiplayer,
        GameLogic.GameMode.LocalMultiplayer
    };

    public enum GameArea
    {
        All,
        Stage,
    }

    public enum GameDefShow
    {
        None,
        Overworld,
        Economy,
        Dungeon,
        Ocean,
        Difficulty,
        General,
        Weather,
        UserText
    }

    public enum RankBy
    {
        None,
        Gold,
        XP,
    }

    /// <summary>
    /// This should be the only way for others to access the GameDefinition.
    /// </summary>
    public static GameDefinition Instance
    {
        get
        {
            // Uses the definition named in uiStartGame when that name is non-empty and registered.
            // Otherwise it falls back to the definition under GameDefManager.m_FirstGameDef, so an
            // unknown or empty name never throws here.
            if ((string.IsNullOrEmpty(uiStartGame.Instance.m_GameDefName) == true) || 
                (GameDefManager.Instance.m_GameDefinitions.ContainsKey(uiStartGame.Instance.m_GameDefName) == false))
            {
                return GameDefManager.Instance.m_GameDefinitions[GameDefManager.Instance.m_FirstGameDef];
            }
            return GameDefManager.Instance.m_GameDefinitions[uiStartGame.Instance.m_GameDefName];
        }
    }

    /// <summary>
    /// Inspector button that wraps this definition and its whole stage and quest hierarchy in a
    /// GameDefinitionSerialize, turns it into JSON and writes the text to a fixed file path,
    /// replacing any existing file.
    /// </summary>
    [FullInspector.InspectorButton]
    public void Serialize()
    {
        // construct the Json helper object with the class I want to convert 
        GameDefinitionSerialize test = new GameDefinitionSerialize(this);
        // convert the object in Json data format 
        string json = JsonUtility.ToJson(test);
        // write the Json data into a file for reading back 
        System.IO.File.WriteAllText("d:\\KrakenGod.ftk", json);
    }

    [Serializable]
    public class GameDefinitionSerialize
    {
        /// <summary>
        /// Name for the GameObject that LoadGameDefinition recreates.
        /// </summary>
        public string m_GOName;
        /// <summary>
        /// JSON of the GameDefinition component's own fields; the child hierarchy is stored
        /// separately in m_GameStages.
        /// </summary>
        public string m_GameDefinition;

        [Serializable]
        public class QuestData
        {
            public string m_GOName;

            public enum DataType
            {
                StoryQuest,
                StoryEvent
            }
            /// <summary>
            /// Selects which component LoadQuestData adds before it applies m_Data.
            /// </summary>
            public DataType m_Type;

            public string m_Data;

            /// <summary>
            /// Quest data for the StoryEvent or StoryQuest children directly under this node, each
            /// holding its own children in turn, so the list mirrors the Transform tree.
            /// </summary>
            public List<QuestData> m_SubEvents;

            /// <summary>
            /// Stores the event's fields as indented JSON, then records its child events and quests
            /// through Traverse. The constructor and Traverse call each other, so the whole subtree
            /// is captured.
            /// </summary>
            public QuestData(StoryEvent _se)
            {
                m_GOName = _se.gameObject.name;
                m_Type = DataType.StoryEvent;
                m_Data = JsonUtility.ToJson(_se, true);
                m_SubEvents = new List<QuestData>();
                Traverse(m_SubEvents, _se.transform);
            }
            public QuestData(StoryQuest _sq)
            {
                m_GOName = _sq.gameObject.name;
                m_Type = DataType.StoryQuest;
                m_Data = JsonUtility.ToJson(_sq, true);
                m_SubEvents = new List<QuestData>();
                Traverse(m_SubEvents, _sq.transform);
            }

            /// <summary>
            /// Rebuilds the node as a new GameObject: it adds the component matching m_Type and
            /// overwrites its fields from m_Data, then loads each sub-event recursively and parents
            /// it under the result. Child order follows m_SubEvents.
            /// </summary>
            public GameObject LoadQuestData()
            {
                GameObject result = new GameObject(m_GOName);
                if (m_Type == DataType.StoryEvent)
                {
                    StoryEvent newEvent = result.AddComponent<StoryEvent>();
                    JsonUtility.FromJsonOverwrite(m_Data, newEvent);
                }
                else
                {
                    StoryQuest newQuest = result.AddComponent<StoryQuest>();
                    JsonUtility.FromJsonOverwrite(m_Data, newQuest);
                }
                foreach (QuestData qd in m_SubEvents)
                {
                    GameObject go = qd.LoadQuestData();
                    go.transform.parent = result.transform;
                }
                return result;
            }

            /// <summary>
            /// Visits only the direct children of _parent. A child with both components is stored
            /// as a StoryEvent because that check comes first. A child with neither is skipped
            /// along with its whole subtree, since recursion happens only through the QuestData
            /// constructors.
            /// </summary>
            public static void Traverse(List<QuestData> _list, Transform _parent)
            {
                foreach(Transform gobj in _parent)
                {
                    StoryEvent se = gobj.GetComponent<StoryEvent>();
                    if (se != null)
                    {
                        _list.Add(new QuestData(se));
                    }
                    else
                    {
                        StoryQuest sq = gobj.GetComponent<StoryQuest>();
                        if(sq != null)
                        {
                            _list.Add(new QuestData(sq));
                        }
                    }
                }
            }
        }

        [Serializable]
        public class StageData
        {
            public string m_GOName;
            public string m_Data;

            public List<QuestData> m_SubEvents;

            /// <summary>
            /// Captures the stage's fields as JSON and the event and quest tree under it.
            /// </summary>
            public StageData(GameStage _gs)
            {
                m_GOName = _gs.gameObject.name;
                m_Data = JsonUtility.ToJson(_gs, true);
                m_SubEvents = new List<QuestData>();
                QuestData.Traverse(m_SubEvents, _gs.transform);
            }

            /// <summary>
            /// Creates the stage GameObject with a GameStage component already attached, fills it
            /// from JSON and reattaches the rebuilt quest children. GatherEvents runs last so the
            /// stage picks up the children just parented to it.
            /// </summary>
            public GameObject LoadGameStage()
            {
                GameObject gsGO = new GameObject(m_GOName, typeof(GameStage));
                GameStage gs = gsGO.GetComponent<GameStage>();
                JsonUtility.FromJsonOverwrite(m_Data, gs);
                foreach (QuestData qd in m_SubEvents)
                {
                    GameObject go = qd.LoadQuestData();
                    go.transform.parent = gsGO.transform;
                }
                gs.GatherEvents();
                return gsGO;
            }
        }
        public List<StageData> m_GameStages;

        /// <summary>
        /// Treats every direct child of the definition as a stage, so each child's GameStage is
        /// serialized through StageData.
        /// </summary>
        public GameDefinitionSerialize(GameDefinition _gdef)
        {
            m_GameDefinition = JsonUtility.ToJson(_gdef, true);
            m_GOName = _gdef.gameObject.name;
            m_GameStages = new List<StageData>();
            foreach (Transform t in _gdef.transform)
            {
                m_GameStages.Add(new StageData(t.GetComponent<GameStage>()));
            }
        }

        /// <summary>
        /// Mirrors the constructor: it recreates the definition object, applies its JSON and
        /// rebuilds the stages under it. GatherGameStages is then called so m_Stages reflects the
        /// rebuilt children, because these were added after the new component's Awake had already
        /// run.
        /// </summary>
        public GameObject LoadGameDefinition()
        {
            GameObject gdefGO = new GameObject(m_GOName, typeof(GameDefinition));
            GameDefinition gdef = gdefGO.GetComponent<GameDefinition>();
            JsonUtility.FromJsonOverwrite(m_GameDefinition, gdef);
            foreach (StageData sd in m_GameStages)
            {
                GameObject gsGO = sd.LoadGameStage();
                gsGO.transform.parent = gdefGO.transform;
            }
            gdef.GatherGameStages();
            return gdefGO;
        }
    }

    public class MarketProperties
    {
        public bool m_PipeUpgrade = false;

        public DungeonMerchant.DungeonMerchantType m_DungeonMerchantType;

        public List<FTK_itembase.ID> m_MustHaveItems = new List<FTK_itembase.ID>();

        public Dictionary<FTK_itembase.ID, int> m_ItemQuantityOverride = new Dictionary<FTK_itembase.ID, int>();

        public bool m_SimpleArmor;

        public Dictionary<TownManager.ShopType, int> m_ShopTypes = new Dictionary<TownManager.ShopType, int>();
    }

    /// <summary>
    /// Per-stage rotation of destination realms, kept inside Data so the rotation position is saved
    /// with the game.
    /// </summary>
    [System.Serializable]
    public class AllocDestRealmData
    {
        public int m_AllocDestUsedIndex;

        public List<FTK_realm.ID> m_AllocDestRealm;

        /// <summary>
        /// Keeps only the realms whose database entry is marked m_Allocated, shuffles them once and
        /// starts the rotation at index 0.
        /// </summary>
        public AllocDestRealmData(List<FTK_realm.ID> _stageRealms)
        {
            m_AllocDestRealm = new List<FTK_realm.ID>();
            for (int i = 0; i < _stageRealms.Count; i++)
            {
                if (FTK_realmDB.Get(_stageRealms[i]).m_Allocated == true)
                {
                    m_AllocDestRealm.Add(_stageRealms[i]);
                }
            }
            FTKUtil.Shuffle(m_AllocDestRealm);

            m_AllocDestUsedIndex = 0;
        }

        /// <summary>
        /// Returns realms in the shuffled order and wraps around. With three realms the calls
        /// return indexes 0, 1, 2, 0 and so on. The list needs at least one realm, because the
        /// indexer and the modulo both need a non-empty list.
        /// </summary>
        public FTK_realm.ID PopDestRealm()
        {
            FTK_realm.ID result = m_AllocDestRealm[m_AllocDestUsedIndex];
            m_AllocDestUsedIndex = ((m_AllocDestUsedIndex + 1) % m_AllocDestRealm.Count);
            return result;
        }
    }

    /// <summary>
    /// Persistent data of the game definition(e.g. Number of dungeon cleared, which stage we're at etc.)
    /// </summary>
    [System.Serializable]
    public class Data
    {
        public int m_MainDungeonCleared;

        public int m_MiniDungeonCleared;

        public int m_SeaCaveCleared;

        public string m_StageID;

        public string m_StoryQuestID;

        public List<bool> m_StageCompleted;

        public List<AllocDestRealmData> m_AllocDestRealm;

        public int m_ProgressionTier;

        /// <summary>
        /// Builds a fresh save state from an initialized definition. It needs Initialize to have
        /// filled m_StagesArray and m_StoryQuestsArray, each with at least one entry, because index
        /// 0 of both is read.
        /// </summary>
        public Data(GameDefinition _gdef)
        {
            m_StageCompleted = new List<bool>(_gdef.m_StagesArray.Length);

            m_AllocDestRealm = new List<AllocDestRealmData>(_gdef.m_StagesArray.Length);

            // Builds one completion flag and one realm rotation per stage, so both lists line up
            // with m_StagesArray by index.
            foreach (GameStage gs in _gdef.m_StagesArray)
            {
                AllocDestRealmData ard = new AllocDestRealmData(gs.m_ActualRealms);
                m_AllocDestRealm.Add(ard);
                m_StageCompleted.Add(false);
            }
            // A new game starts at the first stage and the first story quest in array order.
            m_StageID = _gdef.m_StagesArray[0].name;
            m_StoryQuestID = _gdef.m_StoryQuestsArray[0].name;
            m_MainDungeonCleared = 0;
            m_MiniDungeonCleared = 0;
            m_SeaCaveCleared = 0;
            m_ProgressionTier = 0;
        }

        /// <summary>
        /// Increments the counter matching the dungeon's type; a type other than Main, Mini or
        /// SeaCave changes no counter. After that it still grants the dungeon's achievement, adds 1
        /// to each stat listed in m_ClearedStats and reveals the lore entry when one is set.
        /// </summary>
        public void AddClearedDungeon(MiniHexDungeon _dungeon)
        {
            MiniHexDungeon.DungeonType dt = _dungeon.GetDungeonType();
            switch (dt)
            {
                case MiniHexDungeon.DungeonType.Main:
                    m_MainDungeonCleared++;
                    break;
                case MiniHexDungeon.DungeonType.Mini:
                    m_MiniDungeonCleared++;
                    break;
                case MiniHexDungeon.DungeonType.SeaCave:
                    m_SeaCaveCleared++;
                    break;
            }

            // Set achievement for clearing dungeon
            FTK_achievement.ID achieveID = (FTK_achievement.ID)FTKUtil.GetGridEditorIDValue<FTK_achievement.ID>(_dungeon.GetDBEntry().m_Achievement);
            // The achievement ID is converted from the database entry's text through the grid
            // editor ID lookup before it is passed on.
            StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved(achieveID, true);


            // Each listed stat gets exactly 1 added per clear, so the same stat listed twice
            // counts twice.
            foreach (string statId in _dungeon.GetDBEntry().m_ClearedStats)
            {
                FTK_statistic.ID statType = (FTK_statistic.ID)FTKUtil.GetGridEditorIDValue<FTK_statistic.ID>(statId);
                StatsAchievements.StatsAchievements.TryPlayerStatisticAddValue(statType, 1);
            }

            // Lore is revealed only when the entry names a lore statistic; an empty or null name
            // skips this step.
            if(!string.IsNullOrEmpty(_dungeon.GetDBEntry().m_LoreUnlock))
            {
                var lore = FTK_statistic.GetEnum(_dungeon.GetDBEntry().m_LoreUnlock);
                FTK_statisticDB.Get(lore).DoLoreReveal();
            }
            
        }
    }

    /// <summary>
    /// Localizes the key from the menu text table, then lets a user mod text with the same raw key
    /// replace the result. The same pattern is used by the intro and warning getters below.
    /// </summary>
    public string GetDisplayName()
    {
        string disp_name = FTKHub.Localized<TextMenu>(m_DisplayName);
        return GetUserModText(m_DisplayName, disp_name);
    }

    public string GetDisplayInfoText()
    {
        string info_text = FTKHub.Localized<TextMenu>(m_GameInfoText);
        return GetUserModText(m_GameInfoText, info_text);
    }

    public string GetIntroTitle()
    {
        string title = FTKHub.Localized<TextStory>(m_IntroTitle);
        return GetUserModText(m_IntroTitle, title);
    }

    public string GetIntroBody()
    {
        string body = FTKHub.Localized<TextStory>(m_IntroBody);
        return GetUserModText(m_IntroBody, body);
    }

    /// <summary>
    /// When chaos is almost max and gives warnings before final end game cinematics.
    /// </summary>
    public string GetLastChaosWarning()
    {
        string warning = FTKHub.Localized<TextStory>(m_LastChaosWarning);
        return GetUserModText(m_LastChaosWarning, warning);
    }

    /// <summary>
    /// Returns an empty string when no talker is set; otherwise it returns the talker's localized
    /// quest-failed line.
    /// </summary>
    public string GetQuestHasFailedMsg()
    {
        if (m_GeneralMessageTalker == FTK_talkingHead.ID.None)
        {
            return string.Empty;
        }

        FTK_talkingHead talker = FTK_talkingHeadDB.Get(m_GeneralMessageTalker);
        return FTKHub.Localized<TextMisc>(talker.m_QuestHasFailed);
    }

    /// <summary>
    /// The key is the raw, unlocalized string, so mod texts override by key and not by the
    /// translated text.
    /// </summary>
    public string GetUserModText(string _str, string _ifNotExist)
    {
        if (m_UserModTexts.ContainsKey(_str))
        {
            return m_UserModTexts[_str].m_UserText;
        }
        return _ifNotExist;
    }

    /// <summary>
    /// Without a mod folder path, the configured save filename is used. With a mod folder path set,
    /// the GameObject name becomes the save ID.
    /// </summary>
    public string GetSaveFileID()
    {
        if (string.IsNullOrEmpty(this.m_ModFolderPath))
        {
            return m_SaveFilename;
        }
        return gameObject.name;
    }

    /// <summary>
    /// Walks the difficulty keys and counts _index down to zero. For example, with keys Easy,
    /// Normal, Hard, index 2 returns Hard. Any index past the end, such as 5, returns Easy.
    /// </summary>
    public GameDifficulty.DifficultyType GetDiffTypeByIndex(int _index)
    {
        foreach (GameDifficulty.DifficultyType dt in m_GameDifficulties.Keys)
        {
            if (_index == 0)
            {
                return dt;
            }
            _index--;
        }

        return GameDifficulty.DifficultyType.Easy;
    }

    /// <summary>
    /// Inverse of GetDiffTypeByIndex over the same key order. It returns -1 when the difficulty is
    /// not configured.
    /// </summary>
    public int GetIndexByDiff(GameDifficulty.DifficultyType _d)
    {
        int i = 0;
        foreach (GameDifficulty.DifficultyType dt in m_GameDifficulties.Keys)
        {
            if (dt == _d)
            {
                return i;
            }
            i++;
        }

        return -1;
    }

    public string Name
    {
        get
        {
            return this.gameObject.name;
        }
    }

    [HideInInspector]
    public string StageID
    {
        get
        {
            return m_GameDefData.m_StageID;
        }
    }

    [HideInInspector]
    public string StoryQuestID
    {
        get
        {
            return m_GameDefData.m_StoryQuestID;
        }
    }

    /// <summary>
    /// The stage dictionary is built at Awake, so Initialize can run later without rescanning the
    /// children.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        GatherGameStages();
    }

    /// <summary>
    /// Includes GameStage components on this object and all of its descendants. m_Stages is
    /// replaced each time this runs.
    /// </summary>
    private void GatherGameStages()
    {
        GameStage[] gsList = this.GetComponentsInChildren<GameStage>();
        m_Stages = new Dictionary<string, GameStage>();
        foreach (GameStage gs in gsList)
        {
            m_Stages[gs.name] = gs;
        }
    }

    /// <summary>
    /// Must run after GatherGameStages and before StartGame or ComputeMapInfo, since those read the
    /// arrays and links built here. A non-null _preferredStartRealm must hold at least one realm
    /// per stage, in stage order.
    /// </summary>
    public void Initialize(FTK_realm.ID[] _preferredStartRealm = null)
    {
        // Stage order is the order in which m_Stages enumerates its values, and the same order is
        // used for each stage's index below.
        m_StagesArray = new GameStage[m_Stages.Count];
        m_Stages.Values.CopyTo(m_StagesArray, 0);
        m_NextStages = new Dictionary<string, GameStage>();
        for (int i = 0; i < m_StagesArray.Length - 1; i++)
        {
            m_NextStages[m_StagesArray[i].name] = m_StagesArray[i + 1];
        }

        int idx = 0;
        foreach (GameStage gs in m_Stages.Values)
        {
            string next = null;
            if (m_NextStages.ContainsKey(gs.name))
            {
                next = m_NextStages[gs.name].name;
            }

            // A stage that already has a preferred realm keeps it; only stages set to None get a
            // random pick.
            if (_preferredStartRealm == null)
            {
                if (gs.m_PreferredStartRealm == FTK_realm.ID.None)
                {
                    // Shuffles the stage's realms, keeps those whose database entry allows a start
                    // and picks one at random. If none allow it, an error is logged and any realm
                    // of the stage is used, which needs the stage to have at least one realm.
                    List<FTK_realm.ID> l = new List<FTK_realm.ID>(gs.m_RealmsInStage);
                    FTKUtil.Shuffle(l);
                    List<FTK_realm.ID> canBeStart = new List<FTK_realm.ID>();
                    foreach (FTK_realm.ID r in l)
                    {
                        if (FTK_realmDB.Get(r).m_CanBeStartRealm)
                        {
                            canBeStart.Add(r);
                        }
                    }
                    if (canBeStart.Count > 0)
                    {
                        gs.m_PreferredStartRealm = canBeStart[UnityEngine.Random.Range(0, canBeStart.Count)];
                    }
                    else
                    {
                        Debug.LogError("Cannot find start realm for Stage " + this.name);
                        gs.m_PreferredStartRealm = l[UnityEngine.Random.Range(0, l.Count)];
                    }
                }
            }
            else
            {
                gs.m_PreferredStartRealm = _preferredStartRealm[idx];
            }

            // Passes the name of the next stage (null for the last one), the running stage index
            // and the chosen start realm. Each stage's index therefore matches its position in
            // m_StagesArray.
            gs.Initialize(next, idx++, gs.m_PreferredStartRealm);
        }

        if (_preferredStartRealm == null)
        {
            m_PreferredStartRealms = new FTK_realm.ID[m_Stages.Values.Count];
            int i = 0;
            foreach (GameStage gs in m_Stages.Values)
            {
                m_PreferredStartRealms[i++] = gs.m_PreferredStartRealm;
            }
        }

        // Flattens every stage's story quests into one name-keyed dictionary. A quest name reused
        // in another stage replaces the earlier entry.
        _StoryQuests = new Dictionary<string, StoryQuest>();
        foreach (GameStage gs in m_Stages.Values)
        {
            foreach (StoryQuest sq in gs.m_StoryQuests.Values)
            {
                _StoryQuests[sq.name] = sq;
            }
        }

        m_StoryQuestsArray = new StoryQuest[_StoryQuests.Count];
        _StoryQuests.Values.CopyTo(m_StoryQuestsArray, 0);

        // Links quest names in key order. For example, keys A, B, C give A to B and B to C, and C
        // has no successor.
        m_NextStoryQuestID = new Dictionary<string, string>();
        string[] allKeys = new string[_StoryQuests.Keys.Count];
        _StoryQuests.Keys.CopyTo(allKeys, 0);
        for (int i = 0; i < allKeys.Length - 1; i++)
        {
            m_NextStoryQuestID[allKeys[i]] = allKeys[i + 1];
        }
    }

    /// <summary>
    /// Will be called after all realms are create. And the stages merge its realms with all realms.
    /// </summary>
    public void ComputeMapInfo()
    {
        foreach (GameStage gs in m_Stages.Values)
        {
            gs.ComputeMapInfo();
        }

        m_AllQuestsByHash = new Dictionary<int, StoryQuest>();
        foreach (StoryQuest sq in m_StoryQuestsArray)
        {
            m_AllQuestsByHash.Add(sq.m_Hash, sq);
            GetSubQuests(sq);
        }
    }

    /// <summary>
    /// Depth-first walk of the sub-quest tree that adds every quest to m_AllQuestsByHash.
    /// </summary>
    void GetSubQuests(StoryQuest _sq)
    {
        foreach (StoryQuest sq in _sq.m_SubQuests.Values)
        {
            m_AllQuestsByHash.Add(sq.m_Hash, sq);
            GetSubQuests(sq);
        }
    }

    /// <summary>
    /// Reuses loaded data when it is given, which keeps saved progress. With null it creates a new
    /// Data from this definition. The result is also kept in m_GameDefData for the stage and quest
    /// lookups.
    /// </summary>
    public Data StartGame(Data _gameDefData)
    {
        if (_gameDefData != null)
        {
            m_GameDefData = _gameDefData;
        }
        else
        {
            m_GameDefData = new Data(this);
        }
        return m_GameDefData;
    }

    /// <summary>
    /// Returns the first stage whose realm list contains the realm. If no stage has it, the current
    /// stage is returned instead of null.
    /// </summary>
    public GameStage GetRealmStage(FTK_realm.ID _realmID)
    {
        foreach (var gs in m_Stages.Values)
        {
            foreach (var realm in gs.m_RealmsInStage)
            {
                if (realm == _realmID)
                {
                    return gs;
                }
            }
        }

        return GetGameStage();
    }

    /// <summary>
    /// Capped version of GetRealmStage, never returns a stage further out than the current one
    /// </summary>
    public GameStage GetCappedStage(FTK_realm.ID _realm)
    {
        // Finds the stage containing the realm. If that stage has a higher index than the current
        // stage, or no stage contains the realm, the current stage is returned. For example, a
        // realm in stage 2 while stage 1 is current gives stage 1.
        GameStage realmStage = null;
        foreach (var gs in m_Stages.Values)
        {
            foreach (var realm in gs.m_RealmsInStage)
            {
                if (realm == _realm)
                {
                    realmStage = gs;
                    break;
                }
            }
        }

        {
            GameStage allowedStage = GetGameStage();
            if ((realmStage != null && realmStage.m_StageIndex > allowedStage.m_StageIndex) || realmStage == null)
            {
                realmStage = allowedStage;
            }
            return realmStage;
        }
    }

    /// <summary>
    /// Throws if m_GameDefData holds a stage ID that is not a key of m_Stages.
    /// </summary>
    public GameStage GetGameStage()
    {
        return m_Stages[StageID];
    }

    public StoryQuest GetCurrentStoryQuest()
    {
        return _StoryQuests[StoryQuestID];
    }

    /// <summary>
    /// Also counts a taken quest in FTKGameStats on every call, even when there is no next quest
    /// and null is returned.
    /// </summary>
    public StoryQuest GetNextStoryQuest()
    {
        FTKGameStats.Inst.m_QuestTaken++;
        if (m_NextStoryQuestID.ContainsKey(StoryQuestID))
        {
            return _StoryQuests[m_NextStoryQuestID[StoryQuestID]];
        }

        return null;
    }

    /// <summary>
    /// Advances the stored quest ID to the next quest. When that quest belongs to another stage,
    /// the current stage is marked completed before the stage ID changes; the order matters because
    /// GetGameStage reads the stored stage ID. Returns false, changing nothing in the save data,
    /// when there is no next quest.
    /// </summary>
    public bool AdvanceStoryQuest()
    {
        StoryQuest nextSQ = GetNextStoryQuest();
        if (nextSQ == null)
        {
            return false;
        }

        m_GameDefData.m_StoryQuestID = nextSQ.name;

        if (m_GameDefData.m_StageID != nextSQ.m_Stage.name)
        {
            GetGameStage().SetCompleted();
            m_GameDefData.m_StageID = nextSQ.m_Stage.name;
        }

        GameEventManager.Instance.SetStoryQuest(nextSQ);

        return true;
    }

    /// <summary>
    /// Scans the child components on every call and returns null when i is at or past the count.
    /// The order here is the hierarchy order of the children, not m_StagesArray order.
    /// </summary>
    public GameStage GetStageByIndex(int i)
    {
        GameStage[] allGameStages = GetComponentsInChildren<GameStage>();
        if (i >= allGameStages.Length)
        {
            return null;
        }
        return allGameStages[i];
    }

    public TownProperties GetTownProperties(FTK_townStats.ID _townID)
    {
        if (m_TownOverride.ContainsKey(_townID))
        {
            return m_TownOverride[_townID];
        }
        return this.m_TownProperties;
    }

    public EnviroHealthProperties GetEnviroHealth(FTK_realm.ID _realm)
    {
        return GetRealmProperties(_realm).m_EnvironmentHealth;
    }

    /// <summary>
    /// The ocean realm is checked first. Any other realm missing from m_RealmProperties logs an
    /// error and yields null, which GetEnviroHealth would then dereference.
    /// </summary>
    public RealmProperties GetRealmProperties(FTK_realm.ID _realm)
    {
        if (_realm == m_OceanRealm)
        {
            return m_OceanRealmProperties;
        }
        if (m_RealmProperties.ContainsKey(_realm))
        {
            return m_RealmProperties[_realm];
        }
        Debug.LogError(_realm + " is not in m_RealmProperties");
        return null;
    }

    public MarketProperties GetMarketLookUpProperties(string _key)
    {
        if (m_MarketLookup.ContainsKey(_key))
        {
            return m_MarketLookup[_key];
        }
        return null;
    }

    /// <summary>
    /// An entry for the specific encounter ID wins; otherwise the dungeon type's definition decides
    /// the difficulty.
    /// </summary>
    public int GetDungeonDifficultyLevel(FTK_dungeonEncounter.ID _id, MiniHexDungeon.DungeonType _type, FTK_realm.ID _realm, int _level, int _instanceID)
    {
        if (m_DungeonDefOverride.ContainsKey(_id))
        {
            return m_DungeonDefOverride[_id].GetDifficulty(_id, _type, _realm, _level, _instanceID);
        }

        return m_DungeonDefType[_type].GetDifficulty(_id, _type, _realm, _level, _instanceID);
    }

    /// <summary>
    /// The definition-wide override wins over everything. Realm None gives Normal rain; any other
    /// realm uses its database entry. GetStormType follows the same order.
    /// </summary>
    public WeatherManager.RainType GetRainType(FTK_realm.ID _realm)
    {
        if (m_OverrideRainType == true)
        {
            return m_RainType;
        }

        if (_realm == FTK_realm.ID.None)
        {
            return WeatherManager.RainType.Normal;
        }

        return FTK_realmDB.Get(_realm).m_RainType;
    }

    public WeatherManager.StormType GetStormType(FTK_realm.ID _realm)
    {
        if (m_OverrideStormType == true)
        {
            return m_StormType;
        }

        if (_realm == FTK_realm.ID.None)
        {
            return WeatherManager.StormType.None;
        }

        return FTK_realmDB.Get(_realm).m_StormType;
    }


    /// <summary>
    /// Matches either a Main dungeon or a capital town, depending on m_StartPOI, but only in the
    /// start realm of the first stage of the active Instance, not necessarily of this object.
    /// </summary>
    public bool IsStartPOI(MiniHexInfo _minihexInfo)
    {
        if (m_StartPOI == MiniHexInfo.MiniHexType.Dungeon)
        {
            if (_minihexInfo.m_MiniHexType == MiniHexInfo.MiniHexType.Dungeon)
            {
                MiniHexDungeon dungeon = (MiniHexDungeon)_minihexInfo;
                bool isMainQuest = dungeon.m_ParentHexInfo.m_Realm == Instance.m_StagesArray[0].m_PreferredStartRealm;
                if (isMainQuest && dungeon.m_Type == MiniHexDungeon.DungeonType.Main)
                {
                    return true;
                }
            }
        }
        else
        {
            if (_minihexInfo.m_MiniHexType == MiniHexInfo.MiniHexType.Town)
            {
                MiniHexTown town = (MiniHexTown)_minihexInfo;
                bool isMainQuest = town.m_ParentHexInfo.m_Realm == Instance.m_StagesArray[0].m_PreferredStartRealm;
                if (isMainQuest && town.GetTownDBEntry().m_RealmCapital)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool IsPirateAdventure()
    {
        return this.m_GUID == GameDefManager.Instance.m_PirateGUID;
    }

    public bool IsGraveRobber()
    {
        return this.m_GUID == GameDefManager.Instance.m_GraveRobberGUID;
    }

    /// <summary>
    /// Copies the base mode list and removes each excluded mode; excluded modes that are not in the
    /// list are ignored.
    /// </summary>
    public GameLogic.GameMode[] GetSupportedGameMode()
    {
        List<GameLogic.GameMode> temp = new List<GameLogic.GameMode>(GameTypes);
        foreach(GameLogic.GameMode _excludeMode in m_ExcludeGameMode)
        {
            temp.Remove(_excludeMode);
        }
        return FTKUtil.ListToArray(temp);
    }
     
    /// <summary>
    /// Each mode is mapped to its name key in uiStartGame.m_GameModeNames and then localized, so
    /// every mode passed in needs an entry there.
    /// </summary>
    public static string[] GetSupportedGameModeString(GameLogic.GameMode[] gameModes)
    {
        string[] results = new string[gameModes.Length];
        for (int i = 0; i < gameModes.Length; i++)
        {
            results[i] = FTKHub.Localized<TextMenu>(uiStartGame.Instance.m_GameModeNames[gameModes[i]]);
        }
        return results;
    }

    /// <summary>
    /// With RankBy.None every character gets bronze. Otherwise the current character gets gold.
    /// With two characters the other one gets silver. With three, the other two are compared by
    /// gold or XP: a tie gives both silver, otherwise the higher value gets silver and the lower
    /// bronze. For example, 50 gold against 30 gold gives silver to the first and bronze to the
    /// second.
    /// </summary>
    public Dictionary<CharacterOverworld, MiniHexStoneHero.StoneHeroType> GetPlayersRanking()
    {
        Dictionary<CharacterOverworld, MiniHexStoneHero.StoneHeroType> result = new Dictionary<CharacterOverworld, MiniHexStoneHero.StoneHeroType>();
        if (m_PlayersRankBy == RankBy.None)
        {
            foreach (CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds)
            {
                result.Add(cow, MiniHexStoneHero.StoneHeroType.StoneHeroBronze);
            }
            return result;
        }

        List<CharacterOverworld> list = new List<CharacterOverworld>(FTKHub.Instance.m_CharacterOverworlds);
        result.Add(GameLogic.Instance.GetCurrentCOW(), MiniHexStoneHero.StoneHeroType.StoneHeroGold);
        list.Remove(GameLogic.Instance.GetCurrentCOW());
        // With one character, or more than three, only the current character gets a rank from this
        // method.
        if (FTKHub.Instance.m_CharacterOverworlds.Count == 2)
        {
            result.Add(list[0], MiniHexStoneHero.StoneHeroType.StoneHeroSilver);
        }
        else if (FTKHub.Instance.m_CharacterOverworlds.Count == 3)
        {
            Func<CharacterOverworld, int> valueGetter;
            if (m_PlayersRankBy == RankBy.Gold)
            {
                valueGetter = x => { return x.m_CharacterStats.m_Gold; };
            }
            else
            {
                valueGetter = x => { return x.m_CharacterStats.m_PlayerXP; };
            }

            if (valueGetter(list[0]) == valueGetter(list[1]))
            {
                result.Add(list[0], MiniHexStoneHero.StoneHeroType.StoneHeroSilver);
                result.Add(list[1], MiniHexStoneHero.StoneHeroType.StoneHeroSilver);
            }
            else if (valueGetter(list[0]) > valueGetter(list[1]))
            {
                result.Add(list[0], MiniHexStoneHero.StoneHeroType.StoneHeroSilver);
                result.Add(list[1], MiniHexStoneHero.StoneHeroType.StoneHeroBronze);
            }
            else
            {
                result.Add(list[1], MiniHexStoneHero.StoneHeroType.StoneHeroSilver);
                result.Add(list[0], MiniHexStoneHero.StoneHeroType.StoneHeroBronze);
            }
        }
        return result;
    }
}
