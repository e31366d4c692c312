/*
 * Holds one quest's authored settings (type, destination, rewards, event lists) plus runtime state
 * built by Initialize. Initialize stores the stage, last-of-stage flag and pre/post event lists,
 * and for the multi and pick-one types registers every child StoryQuest by name, initializing each
 * recursively. ComputeMapInfo builds one dungeon sub-quest per main dungeon on the map from the
 * first child, which serves as a template; it passes m_Stage down, so Initialize must run first.
 * m_Quest is not set here, but IsOptionalInHierarchy reads it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

public class StoryQuest : StoryEventBase
{
    public bool m_DisplaySubQuests = true;

    /// <summary>
    /// Non-serialized fields hold runtime state, not authored data; most of them are filled by
    /// Initialize.
    /// </summary>
    [System.NonSerialized]
    public GameStage            m_Stage;

    [System.NonSerialized]
    public int                  m_Hash;

    [System.NonSerialized]
    public Dictionary<string, StoryQuest>
                                m_SubQuests;

    [System.NonSerialized]
    public List<StoryEvent.Event>
                                m_PreQuestEvents;
    [System.NonSerialized]
    public List<StoryEvent.Event>      
                                m_PostQuestEvents;
    /// <summary>
    /// Set only by Initialize; sub-quests always receive false.
    /// </summary>
    private bool                m_IsLastQuestOfStage;

    [System.NonSerialized]
    public Quest                m_Quest;

    public GridEditor.FTK_storyQuest.DestinationRealmType
                                m_DestinationRealmType = GridEditor.FTK_storyQuest.DestinationRealmType.Specified;

    [FullInspector.InspectorShowIf("m_UseSpecifiedRealm")]
    public GridEditor.FTK_realm.ID
                                m_SpecifiedRealm;

    [FullInspector.InspectorShowIf("m_IsMiniEncounterQuest")]
    public GridEditor.FTK_miniEncounter.ID
                                m_MiniEncounterID = GridEditor.FTK_miniEncounter.ID.None;
    public Quest.Type           m_Type;
    public bool                 m_HiddenDestination;
    public bool                 m_RevealIfHidden;
    public bool                 m_OptionalQuest;
    [FTKMakerHide]
    public bool                 m_DummyQuest;
    public bool                 m_BecomeSideQuest;
    public bool                 m_IsInvisibleQuest;
	public bool            m_NoCameraPan;
	public bool            m_NoQuestConfirmMsg;

    //  Visit Type
    [FullInspector.InspectorShowIf("m_IsVisitQuest")]
    public Quest.VisitType      m_VisitType;

    /// <summary>
    /// Inspector condition: the visit type is shown for Visit, Bounty and Delivery quests.
    /// </summary>
    private bool m_IsVisitQuest { get { return m_Type == Quest.Type.Visit || m_Type == Quest.Type.Bounty || m_Type == Quest.Type.Delivery; } }
    /// <summary>
    /// Inspector condition: MiniEncounter quests, or Visit quests whose visit type is
    /// RealmMiniEncounter.
    /// </summary>
    private bool m_IsMiniEncounterQuest { get { return m_Type == Quest.Type.MiniEncounter || (m_Type == Quest.Type.Visit && m_VisitType == Quest.VisitType.RealmMiniEncounter); } }

    [FullInspector.InspectorShowIf("m_IsMiniEncounterQuest")]
    public bool                 m_DestroyOnVisit = true;

    [FullInspector.InspectorShowIf("m_IsDungeonQuest")]
    public GridEditor.FTK_dungeonEncounter.ID  
                                m_DungeonID = GridEditor.FTK_dungeonEncounter.ID.None;

    private bool m_IsDungeonQuest { get { return m_Type == Quest.Type.Dungeon; } }

    public GridEditor.FTK_enemySet.ID
                                m_EnemySet = GridEditor.FTK_enemySet.ID.None;

    public bool                 m_UseParentsCompleteEventsPool;
    public List<StoryEvent.Event>
                                m_StartEvents = new List<StoryEvent.Event>();

    [FTKMakerHideIfSubQuest]
    public List<StoryEvent.Event>
                                m_PostStartEvents = new List<StoryEvent.Event>();

    public List<StoryEvent.Event>
                                m_CompleteEvents = new List<StoryEvent.Event>();

    public List<StoryEvent.Event>
                                m_SubQuestCompleteEventsPool = new List<StoryEvent.Event>();

    public List<StoryEvent.Event>      
                                m_PostRewardEvents = new List<StoryEvent.Event>();

    [FTKMakerHideIfSubQuest]
    public List<StoryEvent.Event>
                                m_EngageEvents = new List<StoryEvent.Event>();

    public GameStage.GenericRewardTier
                                m_XpReward;

    public GameStage.LoreTier
	                            m_LoreReward;

    public bool                 m_IsRewardRandomItems;
    public int                  m_RewardRandomItemsCount;
    public List<GridEditor.FTK_itembase.ID>  
                                m_RewardItems;
    public GridEditor.FTK_chooseReward.ID  
                                m_ChooseReward  = GridEditor.FTK_chooseReward.ID.None;

    public Quest.DeliveryType   m_DeliveryType;
    public GridEditor.FTK_itembase.ID  
                                m_DeliveryItem;
    public bool                 m_DeliverAmountHouseRule;
    public int                  m_DeliverAmount;
    public List<GridEditor.FTK_itembase.ID>  
                                m_RemoveOnComplete;
    public bool                 m_RemoveGivenItems = true;

    private bool m_IsBountyQuest { get { return m_Type == Quest.Type.Bounty; } }

	public StoryQuest 			m_RelatedQuest;

    public string               m_AchievementID;

	public string				m_OnelinerOverride;
    public bool IsOptional()
    {
        return m_OptionalQuest;
    }

    /// <summary>
    /// A master ID of 0 means no master quest; otherwise only the direct master's own flag is read,
    /// through IsOptional, and m_Quest must already be set.
    /// </summary>
    public bool IsOptionalInHierarchy()
    {
        // need to go up the hierarchy to find out
        // if any of the our parents are optional
        if ( m_Quest.m_MasterQuestID != 0)
        {
            return m_OptionalQuest ||
                   GameLogic.Instance.m_QuestTable[ m_Quest.m_MasterQuestID].GetStoryQuest().IsOptional();
        }
        else
        {
            return m_OptionalQuest;
        }
    }

    public bool HasPostRewardEvents()
    {
        return m_PostRewardEvents != null && m_PostRewardEvents.Count > 0;
    }

    public bool IsLastQuestOfStage
    {
        get { return m_IsLastQuestOfStage;  }
    }

    private bool m_UseSpecifiedRealm { get { return m_DestinationRealmType == GridEditor.FTK_storyQuest.DestinationRealmType.Specified; } }
   
    //-------------------------------------------------
    //
    //  Initialize all the data for this encounter
    //
    public void Initialize( GameStage _stage, bool _isLast, List<StoryEvent.Event> _preQuestEvents, List<StoryEvent.Event> _postQuestEvents)
    {
        m_Stage = _stage;
        m_IsLastQuestOfStage = _isLast;

        // Depends only on the object name, so quests with equal names get equal hashes.
        m_Hash = name.GetHashCode();

        // A new dictionary on every call, so calling Initialize again drops earlier sub-quests.
        m_SubQuests            = new Dictionary<string,StoryQuest>();

        m_PreQuestEvents = _preQuestEvents;
        m_PostQuestEvents = _postQuestEvents;

        if ( m_Type == Quest.Type.Multi || m_Type == Quest.Type.MultiSequential || m_Type == Quest.Type.RandomPickOne || 
            m_Type == Quest.Type.RandomPickOneSideQuest)
        {
            // Walks direct children only; deeper levels are reached through the recursive
            // Initialize call below.
            foreach (Transform child in transform)
            {
                StoryQuest encounter = child.GetComponent<StoryQuest>();

                // Keyed by object name, so a later child with a duplicate name replaces the
                // earlier one.
                m_SubQuests[encounter.name] = encounter;

                // Sub-quests get no pre/post events and are never last of the stage.
                encounter.Initialize(_stage, false, null, null);
            }
        }
    }

    public void ComputeMapInfo()
    {
        if (m_Type == Quest.Type.MultiMainDungeons)
        {
            // we have a template
            StoryQuest encounter = transform.GetChild(0).GetComponent<StoryQuest>();

            List<MiniHexInfo> dungList = new List<MiniHexInfo>();

            // Keeps only Main dungeons; each entry in the Dungeon list is cast to MiniHexDungeon.
            foreach (MiniHexInfo hexInfo in GameLogic.Instance.m_MiniHexList[MiniHexInfo.MiniHexType.Dungeon])
            {
                MiniHexDungeon dung = (MiniHexDungeon)hexInfo;

                if (dung.m_Type == MiniHexDungeon.DungeonType.Main)
                {
                    dungList.Add(dung);
                }
            }

            int i = 0;
            foreach (MiniHexInfo hexInfo in dungList)
            {
                MiniHexDungeon dung = (MiniHexDungeon)hexInfo;

                // set up a new dungeon quest
                StoryQuest dungQuest = null;
                GameObject dung2 = null;

                // The first main dungeon reuses the template; later ones are clones named with an
                // index suffix. With three dungeons and a template named "Q", the sub-quests are
                // "Q", "Q_1" and "Q_2". If there are no main dungeons, the template keeps its
                // authored dungeon ID and is not registered.
                if (i == 0)
                {
                    dungQuest = encounter;
                    dung2 = dungQuest.gameObject;
                }
                else
                {
                    // Instantiating the component clones its whole GameObject.
                    dungQuest = Object.Instantiate(encounter) as StoryQuest;
                    dung2 = dungQuest.gameObject;
                    dung2.name = encounter.name + "_" + i.ToString();
                }
                ++i;

                // Re-parents clones under this quest; for the template this is a no-op parent
                // change.
                dung2.transform.SetParent(transform);
                dung2.transform.localPosition = Vector3.zero;
                // Converts the map dungeon's database ID into the editor enum.
                dungQuest.m_DungeonID = GridEditor.FTK_dungeonEncounter.GetEnum(dung.GetDBEntry().m_ID);
                m_SubQuests[dung2.name] = dungQuest;

                // Uses this quest's m_Stage, so Initialize must already have run on it.
                dungQuest.Initialize(m_Stage, false, null, null);

            }
        }
    }

    public Quest GetQuestObject()
    {
        return m_Quest;
    }

}
