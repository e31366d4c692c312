/*
 * One stage of a game, as a component: its progression-tier range and how progress through it is
 * measured, its realms, and the story quests held by its child objects. Awake fills m_StoryQuests
 * from direct children. Initialize, which needs that dictionary, records the stage index and
 * next-stage ID and hands each quest the StoryEvents placed around it in the hierarchy.
 * ComputeMapInfo then narrows the configured realms to those present on the generated map. The
 * current tier comes from GetStagePassedPercent, and the reward getters read amounts for that tier
 * (or an override) from the progression-tier database, scaled by global multipliers. Completion is
 * stored in GameDefinition's data at m_StageIndex.
 */
using System.Collections.Generic;
using UnityEngine;
using FullInspector;

public class GameStage : BaseBehavior
{
	#region Progression
	public enum ProgressionType
	{
		Time,
		PlayerLevel,
		DungeonLevel,
	}
	#endregion Progression

	#region Generic Rewards
	public enum GenericRewardTier
	{
		None,
		VeryLow,
		Low,
		Mid,
		High,
		Huge,
		GroupLow,
		GroupMid,
		GroupHigh,
		COUNT,
	}
	#endregion Generic Rewards

	#region Lore Gain
	public enum LoreTier
	{
		None,
		Low,
		Mid,
		High
	}
	#endregion Lore Gain

	#region inspector properties
	public string m_StageDisplayName;

	public string m_ProgressID;

	[InspectorDivider]
	[InspectorHeader("General")]
	[InspectorTooltip("Determines generic rewards, price scaling and some difficulty values.")]
	public GridEditor.FTK_progressionTier.ID m_ProgressionStart;
	public GridEditor.FTK_progressionTier.ID m_ProgressionEnd;
	public ProgressionType m_ProgressionType;
	/// <summary>
	/// The InspectorShowIf names refer to the private ProgressionTime and ProgressionPlayer
	/// properties below, so each field shows only for its progression type.
	/// </summary>
	[InspectorShowIf("ProgressionTime")]
	public int m_AllocatedRounds;
	[InspectorShowIf("ProgressionPlayer")]
	public float m_AvgPlayerLvlMin;
	[InspectorShowIf("ProgressionPlayer")]
	public float m_AvgPlayerLvlMax;

	[InspectorTooltip("The person you want to talk when finding POI's, reducing/increasing chaos etc..")]
	public bool m_AllowScourgeAwake = true;

	public bool m_AllowPriceScale = true;

	[InspectorTooltip("The person you want to talk when finding POI's, reducing/increasing chaos etc..")]
	public GridEditor.FTK_talkingHead.ID m_RegionalMessageTalker;

	public int m_PortBoatLvlFrom;

	public int m_PortBoatLvlTo = 2;
	#endregion inspector properties
	#region explorer properties

	[InspectorDivider]
	[InspectorHeader("Realms")]
	[InspectorTooltip("Will start players from this realms capital if the realm exists in the realm list. Set to None for random")]
	public GridEditor.FTK_realm.ID m_PreferredStartRealm = GridEditor.FTK_realm.ID.None;
	[InspectorTooltip("The Realms you want included. Be sure there at least as many realms as there are Realm Casters in the map layout")]
	public List<GridEditor.FTK_realm.ID> m_RealmsInStage = new List<GridEditor.FTK_realm.ID>(
		new GridEditor.FTK_realm.ID[]
		{
			GridEditor.FTK_realm.ID.GuardianForest
		}
	);

	/// <summary>
	/// Filled by ComputeMapInfo with the configured realms that actually exist on the map.
	/// </summary>
	[HideInInspector]
	public List<GridEditor.FTK_realm.ID> m_ActualRealms = new List<GridEditor.FTK_realm.ID>();

	/// <summary>
	/// Keyed by the quest GameObject's name and built in GatherEvents.
	/// </summary>
	[HideInInspector]
	public Dictionary<string, StoryQuest> m_StoryQuests;

	/// <summary>
	/// Index into GameDefinition's per-stage arrays, m_StageCompleted and m_AllocDestRealm; set by
	/// Initialize.
	/// </summary>
	[HideInInspector]
	public int m_StageIndex;

	[HideInInspector]
	public string m_NextStageID;//empty if last stage

	[HideInInspector]
	public GridEditor.FTK_realm.ID m_BaseRealm;

	#endregion explorer properties
	#region inspector methods

	private bool ProgressionTime { get { return m_ProgressionType == ProgressionType.Time; } }
	private bool ProgressionPlayer { get { return m_ProgressionType == ProgressionType.PlayerLevel; } }
	private bool ProgressionDungeon { get { return m_ProgressionType == ProgressionType.DungeonLevel; } }
	#endregion inspector methods
	#region explorer methods

	protected override void Awake()
	{
		base.Awake();
		// Gathering here means m_StoryQuests is ready before Initialize, which reads it.
		GatherEvents();
	}

	/// <summary>
	/// Iterating a Transform visits only its direct children. Two quests with the same GameObject
	/// name share one key, so the later child replaces the earlier one.
	/// </summary>
	public void GatherEvents()
	{
		m_StoryQuests = new Dictionary<string, StoryQuest>();
		foreach (Transform trans in this.transform)
		{
			StoryQuest quest = trans.GetComponent<StoryQuest>();
			if (quest)
			{
				m_StoryQuests[quest.name] = quest;
			}
		}
	}

	/// <summary>
	/// Call after GatherEvents
	/// </summary>
	public void Initialize(string _nextStageID, int _stageIndex, GridEditor.FTK_realm.ID _preferredStartRealm)
	{
		// Events are split among quests by sibling index, in the order of the quests array. For
		// children E0, Q1, E2, Q3, E4: Q1 takes E0 as init events and E2 as final events (E2 lies
		// before Q3); Q3 gets no init events because E2 is already consumed; being last, Q3 takes
		// E4 as final events.
		m_StageIndex = _stageIndex;
		m_NextStageID = _nextStageID;
		m_PreferredStartRealm = _preferredStartRealm;
		//setup dialogEvents to corresponding quests
		List<StoryEvent> storyEvents = FTKUtil.ArrayToList(GetComponentsInChildren<StoryEvent>());
		// The quests follow the dictionary's enumeration order. The split below compares each
		// quest's sibling index with the next one in this array.
		StoryQuest[] quests = new StoryQuest[m_StoryQuests.Values.Count];
		m_StoryQuests.Values.CopyTo(quests, 0);
		for(int i = 0; i < quests.Length; ++i)
		{
			bool isLast = i == quests.Length - 1;
			StoryQuest quest = quests[i];
			int questIndex = quest.transform.GetSiblingIndex();
			List<StoryEvent.Event> initEvents = new List<StoryEvent.Event>();
			List<StoryEvent.Event> finalEvents = new List<StoryEvent.Event>();
			//for dialogEvents that are before this quest and after last quest's, we attribute them to this quest
			while(storyEvents.Count > 0)
			{
				// Events are consumed from the front of the list, so each event goes to one quest
				// at most, and the scan stops at the first event at or past the bound.
				if (storyEvents[0].transform.GetSiblingIndex() < questIndex)
				{
					foreach (StoryEvent.Event _event in storyEvents[0].m_StoryEvents)
					{
						initEvents.Add(_event);
					}
					storyEvents.RemoveAt(0);
				}
				else
				{
					break;
				}
			}

			if (isLast)
			{
				// With no next quest, the bound is int.MaxValue, so the last quest takes every
				// remaining event as final events.
				questIndex = int.MaxValue;
			}
			else
			{
				questIndex = quests[i+1].transform.GetSiblingIndex();
			}

			while (storyEvents.Count > 0)
			{
				if (storyEvents[0].transform.GetSiblingIndex() < questIndex)
				{
					foreach (StoryEvent.Event _event in storyEvents[0].m_StoryEvents)
					{
						finalEvents.Add(_event);
					}
					storyEvents.RemoveAt(0);
				}
				else
				{
					break;
				}
			}
			// isLast lets the quest know no later quest follows it in this stage.
			quest.Initialize(this, isLast, initEvents, finalEvents);
		}
	}

	/// <summary>
	/// Checks the configured m_RealmsInStage list, not m_ActualRealms, so it holds before
	/// ComputeMapInfo runs.
	/// </summary>
	public bool ContainRealm(GridEditor.FTK_realm.ID _realmID)
	{
		foreach (var realm in m_RealmsInStage)
		{
			if (realm == _realmID)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Finds out which realm belong in this stage
	/// </summary>
	public void ComputeMapInfo()
	{
		// Keeps each configured realm that is a key of the map's m_BigHexInRealm, without
		// duplicates, in the map's key order. The base realm is simply the preferred start realm,
		// which can be None. Each quest then computes its own map info.
		m_ActualRealms = new List<GridEditor.FTK_realm.ID>();
		foreach (var item in GameLogic.Instance.m_BigHexInRealm.Keys)
		{
			foreach (var realm in m_RealmsInStage)
			{
				if (item == realm && !m_ActualRealms.Contains(item))
				{
					m_ActualRealms.Add(item);
				}
			}
		}

		//compute base realm
		m_BaseRealm = m_PreferredStartRealm;

		foreach (StoryQuest quest in m_StoryQuests.Values)
		{
			quest.ComputeMapInfo();
		}
	}

	/// <summary>
	/// Valid only after Initialize has set m_StageIndex.
	/// </summary>
	public bool IsCompleted { get { return GameDefinition.Instance.m_GameDefData.m_StageCompleted[m_StageIndex]; } }

	public void SetCompleted()
	{
		Debug.LogFormat("Stage {0} completed", m_StageDisplayName);
		GameDefinition.Instance.m_GameDefData.m_StageCompleted[m_StageIndex] = true;
		// The round recorded here is the starting point of the Time progression measure in
		// GetStagePassedPercent, so each completed act resets the next stage's progress.
		GameEventManager.Instance.m_LastActCompletedOnRound = GameFlow.Instance.m_RoundCount;
		GameDefinition gameDef = GameDefinition.Instance;
		// The next stage's progress is unlocked only once: IsUnlockProgress guards against
		// repeating the unlock and the lore refresh.
		if (gameDef.m_UnlockProgress && !string.IsNullOrEmpty(m_NextStageID))
		{
			GameStage nextStage = gameDef.m_Stages[m_NextStageID];
			if (!nextStage.IsUnlockProgress())
			{
				nextStage.UnlockProgress();
				GameLogic.Instance.SetNewLore();
				Debug.Log(name + " is completed first time, " + m_NextStageID + " next Lore Tier unlockables available.");
			}
		}
	}

	/// <summary>
	/// Number of destination realms still held in this stage's allocation, which PopDestRealm draws
	/// from.
	/// </summary>
	public int GetAllocDestRealmCount()
	{
		return GameDefinition.Instance.m_GameDefData.m_AllocDestRealm[m_StageIndex].m_AllocDestRealm.Count;
	}

	/// <summary>
	/// Pops quest destination realm ids
	/// </summary>
	/// <returns>a random realm that the player can travel through in this stage</returns>
	public GridEditor.FTK_realm.ID PopDestRealm()
	{
		GameDefinition.AllocDestRealmData _data = GameDefinition.Instance.m_GameDefData.m_AllocDestRealm[m_StageIndex];
		return _data.PopDestRealm();
	}

	/// <returns>The inventory item level for end of stage.</returns>
	public int GetItemLevel()
	{
		return GridEditor.FTK_progressionTierDB.Get(GetCurrentProgressionTier()).m_ItemLevel;
	}

	/// <summary>
	/// PlayerLevel: with min 2, max 6 and an average of 4, the result is (4-2)/(6-2) = 0.5. Time:
	/// 10 rounds since the last completed act, out of 20 allocated, gives 0.5. DungeonLevel leaves
	/// the value at 0. The result is clamped to 0..1.
	/// </summary>
	public float GetStagePassedPercent()
	{
		float _value = 0f;
		if (m_ProgressionType == ProgressionType.PlayerLevel)
		{
			_value = (GameFlow.Instance.AveragePlayerLevel - m_AvgPlayerLvlMin) / (m_AvgPlayerLvlMax - m_AvgPlayerLvlMin);
		}
		else if (m_ProgressionType == ProgressionType.Time)
		{
			int _roundsPassed = GameFlow.Instance.m_RoundCount - GameEventManager.Instance.m_LastActCompletedOnRound;
			_value = (float)_roundsPassed / (float)m_AllocatedRounds;
		}
		else if (m_ProgressionType == ProgressionType.DungeonLevel)
		{
		}

		return Mathf.Clamp(_value, 0f, 1f);
	}

	public GridEditor.FTK_progressionTier GetProgressionTierDB()
	{
		return GridEditor.FTK_progressionTierDB.Get(GetCurrentProgressionTier());
	}

	/// <returns>Progression tier of current state</returns>
	public GridEditor.FTK_progressionTier.ID GetCurrentProgressionTier()
	{
		float passPercent = GetStagePassedPercent();
		float fVal = Mathf.Lerp(((int)m_ProgressionStart), ((int)m_ProgressionEnd), passPercent);

		if (m_ProgressionType == ProgressionType.PlayerLevel)
		{
			return (GridEditor.FTK_progressionTier.ID)fVal;
		}
		else if (m_ProgressionType == ProgressionType.Time)
		{
			return (GridEditor.FTK_progressionTier.ID)fVal.RoundToInt();
		}
		else if (m_ProgressionType == ProgressionType.DungeonLevel)
		{
			// In DungeonLevel mode, the tier comes from the dungeon the current character stands
			// in; the character's POI is cast to MiniHexDungeon.
			CharacterOverworld currentCOW = GameLogic.Instance.GetCurrentCOW();
			if (currentCOW.IsInDungeon())
			{
				MiniHexDungeon dungeon = (MiniHexDungeon)currentCOW.GetPOI();
				return GridEditor.FTK_progressionTierDB.GetDB().GetNaturalProgressionTierOfDungeon(dungeon.m_ID, dungeon.GetDungeonType(), dungeon.m_HexLand.GetRealm(), dungeon.m_Level, dungeon.m_InstanceID);
			}
			else
			{
				Debug.LogError("Progression is set to Dungeon Level yet no one is in a dungeon.");
			}
		}

		// Tier1 is returned when the DungeonLevel lookup finds no one in a dungeon.
		return GridEditor.FTK_progressionTier.ID.Tier1;
	}

	public MiniHexDungeon StageDungeon
	{
		get
		{
			// Relies on m_BaseRealm, which ComputeMapInfo sets.
			return GameLogic.Instance.GetRealmMainDungeon(m_BaseRealm);
		}
	}

	#region Generic Rewards

	/// <summary>
	/// An _override other than None replaces the current tier. The group tiers and None have no
	/// gold case, so they give 0. The amount is scaled by the global gold multiplier: 40 at 1.5
	/// gives 60.
	/// </summary>
	public int GetGoldReward(GenericRewardTier _tier, GridEditor.FTK_progressionTier.ID _override = GridEditor.FTK_progressionTier.ID.None)
	{
		int _amt = 0;

		GridEditor.FTK_progressionTier.ID _progressionTier = _override != GridEditor.FTK_progressionTier.ID.None ? _override : GetCurrentProgressionTier();

		switch (_tier)
		{
			case GenericRewardTier.VeryLow:
				_amt = GridEditor.FTK_progressionTierDB.Get(_progressionTier).m_VeryLowGoldReward;
				break;
			case GenericRewardTier.Low:
				_amt = GridEditor.FTK_progressionTierDB.Get(_progressionTier).m_LowGoldReward;
				break;
			case GenericRewardTier.Mid:
				_amt = GridEditor.FTK_progressionTierDB.Get(_progressionTier).m_MidGoldReward;
				break;
			case GenericRewardTier.High:
				_amt = GridEditor.FTK_progressionTierDB.Get(_progressionTier).m_HighGoldReward;
				break;
			case GenericRewardTier.Huge:
				_amt = GridEditor.FTK_progressionTierDB.Get(_progressionTier).m_HugeGoldReward;
				break;
		}

		float gMult = GameDefinition.Instance.m_GoldMultiplier;
		return (_amt * gMult).RoundToInt();
	}

	/// <summary>
	/// Same lookup as gold, but the group tiers have XP values. Only None and COUNT give 0.
	/// </summary>
	public int GetXpReward(GenericRewardTier _tier, GridEditor.FTK_progressionTier.ID _override = GridEditor.FTK_progressionTier.ID.None)
	{
		int _amt = 0;
		GridEditor.FTK_progressionTier.ID _progressionTier = _override != GridEditor.FTK_progressionTier.ID.None ? _override : GetCurrentProgressionTier();

		switch (_tier)
		{
			case GenericRewardTier.VeryLow:
				_amt = GridEditor.FTK_progressionTierDB.Get(_progressionTier).m_VeryLowXpReward;
				break;
			case GenericRewardTier.Low:
				_amt = GridEditor.FTK_progressionTierDB.Get(_progressionTier).m_LowXpReward;
				break;
			case GenericRewardTier.Mid:
				_amt = GridEditor.FTK_progressionTierDB.Get(_progressionTier).m_MidXpReward;
				break;
			case GenericRewardTier.High:
				_amt = GridEditor.FTK_progressionTierDB.Get(_progressionTier).m_HighXpReward;
				break;
			case GenericRewardTier.Huge:
				_amt = GridEditor.FTK_progressionTierDB.Get(_progressionTier).m_HugeXpReward;
				break;
			case GenericRewardTier.GroupLow:
				_amt = GridEditor.FTK_progressionTierDB.Get(_progressionTier).m_GroupLowXpReward;
				break;
			case GenericRewardTier.GroupMid:
				_amt = GridEditor.FTK_progressionTierDB.Get(_progressionTier).m_GroupMidXpReward;
				break;
			case GenericRewardTier.GroupHigh:
				_amt = GridEditor.FTK_progressionTierDB.Get(_progressionTier).m_GroupHighXpReward;
				break;
		}

		float xpMult = GameDefinition.Instance.m_XpMultiplier;
		return (_amt * xpMult).RoundToInt();
	}

	/// <summary>
	/// None returns 0 early. Otherwise the base lore is scaled by both the GameFlow lore multiplier
	/// and the global one: 10 × 1.2 × 2 = 24.
	/// </summary>
	public int GetLoreAmount(LoreTier _tier, GridEditor.FTK_progressionTier.ID _override = GridEditor.FTK_progressionTier.ID.None)
	{
		int _baseValue = 0;
		GridEditor.FTK_progressionTier.ID _progressionTier = _override != GridEditor.FTK_progressionTier.ID.None ? _override : GetCurrentProgressionTier();

		switch (_tier)
		{
			case LoreTier.Low:
				_baseValue = GridEditor.FTK_progressionTierDB.Get(_progressionTier).m_LowLore;
				break;
			case LoreTier.Mid:
				_baseValue = GridEditor.FTK_progressionTierDB.Get(_progressionTier).m_MidLore;
				break;
			case LoreTier.High:
				_baseValue = GridEditor.FTK_progressionTierDB.Get(_progressionTier).m_HighLore;
				break;
			default:
				return 0;
		}

		float pMult = GameFlow.Instance.GetLoreMultipiler();

		return (_baseValue * pMult * GameDefinition.Instance.m_LoreMultiplier).RoundToInt();
	}

	/// <summary>
	/// Health values are returned unscaled, and the group tiers give 0.
	/// </summary>
	public int GetHealthAmount(GenericRewardTier _tier, GridEditor.FTK_progressionTier.ID _override = GridEditor.FTK_progressionTier.ID.None)
	{
		GridEditor.FTK_progressionTier.ID _progressionTier = (_override != GridEditor.FTK_progressionTier.ID.None) ? _override : GetCurrentProgressionTier();

		switch (_tier)
		{
			case GenericRewardTier.VeryLow:
				return GridEditor.FTK_progressionTierDB.Get(_progressionTier).m_VeryLowHealth;
			case GenericRewardTier.Low:
				return GridEditor.FTK_progressionTierDB.Get(_progressionTier).m_LowHealth;
			case GenericRewardTier.Mid:
				return GridEditor.FTK_progressionTierDB.Get(_progressionTier).m_MidHealth;
			case GenericRewardTier.High:
				return GridEditor.FTK_progressionTierDB.Get(_progressionTier).m_HighHealth;
			case GenericRewardTier.Huge:
				return GridEditor.FTK_progressionTierDB.Get(_progressionTier).m_HugeHealth;
		}
		return 0;
	}
	#endregion Generic Rewards

	#region Progress Unlocks

	public bool IsLastStage()
	{
		return string.IsNullOrEmpty(m_NextStageID);
	}

	/// <summary>
	/// Does nothing when GameDefinition's progress unlocking is off. Otherwise it records the
	/// unlock under m_ProgressID in LorePersistence.
	/// </summary>
	public void UnlockProgress()
	{
		if (GameDefinition.Instance.m_UnlockProgress)
		{
			LorePersistence.Instance.UnlockProgress(m_ProgressID);
		}
	}

	public bool IsUnlockProgress()
	{
		return LorePersistence.Instance.IsUnlockProgress(m_ProgressID);
	}
	#endregion Progress Unlocks
	#endregion explorer methods
}
