using System;
using System.Collections.Generic;
using System.Text;
using FullInspector;
using Google2u;
using GridEditor;
using UnityEngine;

// A quest of the party: a story quest (made from a StoryQuest of the game definition, possibly with sub quests) or a
// side quest offered by a town (made from a quest template). It knows where it leads, what it asks and gives, and when
// it is done; GameLogic keeps all quests by id and GameEventManager checks them when a character stops on a hex.
// Message parameters: {0} quest giver, {1} destination, {2} talker, {3} current player, {4} second destination's realm,
// {5} destination's realm, {6} item or encounter, {7} enemy, {8} dungeon, {9} second destination.
[Serializable]
public class Quest
{
	public enum Type
	{
		Visit,
		Delivery,
		Fetch,
		Fetch2,
		Bounty,
		Dungeon,
		MiniEncounter,
		Escort,
		Multi,
		MultiSequential,
		MultiMainDungeons,
		RandomPickOne,
		RandomPickOneSideQuest,
	}

	public enum VisitType
	{
		Town,
		RealmMiniEncounter,
		OpenHex,
	}

	public enum DeliveryType
	{
		None,
		Pickup,
	}

	public enum Reward
	{
		None,
		Gold,
		XP,
		Item,
		Life,
		Chaos,
	}

	const int MESSAGE_PARAM_COUNT = 10;

	public int m_QuestID;
	public Type m_Type;
	public int m_StoryQuestID;
	[NonSerialized]
	public StoryQuest m_StoryQuest;
	public int m_MasterQuestID;
	public List<int> m_SubQuestIDs = new List<int>();
	public int m_AdditionalCommenceQuest;

	public HexLandID m_StartHex = HexLandID.NullHexLandID;
	public HexLandID m_Destination = HexLandID.NullHexLandID;
	public HexLandID m_Destination2 = HexLandID.NullHexLandID;
	public FTK_realm.ID m_DestRealm = FTK_realm.ID.None;
	public FTK_realm.ID m_DestRealm2 = FTK_realm.ID.None;
	public int m_CommenceAtRound = -1;

	public bool m_GeneratedProperly;
	public bool m_IsCompleted;
	public bool m_IsForceComplete;
	public bool m_IsItemPickedUp;
	public bool m_IsLastQuest;
	public bool m_IsLootGiven;
	public bool m_ShowLootsWhenComplete;
	public bool m_IsSpecialQuestTemplate;
	public bool m_IsStapleQuest;
	public int m_QuestTemplateID = -1;

	public FTK_itembase.ID m_DeliveryItem = FTK_itembase.ID.None;
	public DeliveryType m_DeliveryType = DeliveryType.None;
	public bool m_RemoveGivenItems = true;
	public FTK_enemySet.ID m_EnemySetID = FTK_enemySet.ID.None;
	public FTK_enemyCombat.ID[] m_Enemies = new FTK_enemyCombat.ID[0];
	public FTK_miniEncounter.ID m_MiniEncounterID = FTK_miniEncounter.ID.None;

	public Reward m_RewardType = Reward.None;
	public int m_RewardAmount;
	public FTK_itembase.ID m_RewardItem = FTK_itembase.ID.None;
	public List<FTK_itembase.ID> m_StoryRewardItems = new List<FTK_itembase.ID>();
	public FTK_chooseReward.ID m_ChooseReward = FTK_chooseReward.ID.None;

	public string m_SideQuestDescriptionID = string.Empty;
	public string[] m_MessageParams = new string[MESSAGE_PARAM_COUNT];

	public Quest()
	{
	}

	// Story quest: _determineDestination false leaves the destination to LateDetermineDestinations (sequential sub quests).
	public Quest(StoryQuest _storyQuest, HexLandID _startHex, bool _determineDestination, int _masterQuestID, List<HexLand> _usedHexes)
	{
		m_StoryQuest = _storyQuest;
		m_StoryQuestID = _storyQuest.m_Hash;
		m_Type = _storyQuest.m_Type;
		m_StartHex = _startHex;
		m_MasterQuestID = _masterQuestID;
		m_DeliveryItem = _storyQuest.m_DeliveryItem;
		m_DeliveryType = _storyQuest.m_DeliveryType;
		m_RemoveGivenItems = _storyQuest.m_RemoveGivenItems;
		m_EnemySetID = _storyQuest.m_EnemySet;
		m_MiniEncounterID = _storyQuest.m_MiniEncounterID;
		m_ChooseReward = _storyQuest.m_ChooseReward;
		_storyQuest.m_Quest = this;

		if (_storyQuest.m_RewardItems != null)
		{
			m_StoryRewardItems.AddRange(_storyQuest.m_RewardItems);
		}
		if (_storyQuest.m_IsRewardRandomItems)
		{
			for (int i = 0; i < _storyQuest.m_RewardRandomItemsCount; ++i)
			{
				FTK_itembase.ID item = QuestGenerator.GetRandomRewardItem(_storyQuest.m_Stage);
				if (item != FTK_itembase.ID.None)
				{
					m_StoryRewardItems.Add(item);
				}
			}
		}
		m_ShowLootsWhenComplete = m_StoryRewardItems.Count > 0;

		if (_usedHexes == null)
		{
			_usedHexes = new List<HexLand>();
		}
		if (_determineDestination)
		{
			DetermineDestination(_usedHexes);
		}
		m_GeneratedProperly = true;
		GameLogic.Instance.RegisterQuest(this);

		switch (m_Type)
		{
			case Type.Multi:
			case Type.MultiMainDungeons:
				foreach (StoryQuest sub in _storyQuest.m_SubQuests.Values)
				{
					m_SubQuestIDs.Add(new Quest(sub, _startHex, _determineDestination, m_QuestID, _usedHexes).m_QuestID);
				}
				break;
			case Type.MultiSequential:
			{
				bool first = true;
				foreach (StoryQuest sub in _storyQuest.m_SubQuests.Values)
				{
					m_SubQuestIDs.Add(new Quest(sub, _startHex, first && _determineDestination, m_QuestID, _usedHexes).m_QuestID);
					first = false;
				}
				break;
			}
			case Type.RandomPickOne:
			case Type.RandomPickOneSideQuest:
			{
				List<StoryQuest> subs = new List<StoryQuest>(_storyQuest.m_SubQuests.Values);
				if (subs.Count > 0)
				{
					StoryQuest pick = subs[UnityEngine.Random.Range(0, subs.Count)];
					if (m_Type == Type.RandomPickOne)
					{
						m_SubQuestIDs.Add(new Quest(pick, _startHex, _determineDestination, m_QuestID, _usedHexes).m_QuestID);
					}
					else
					{
						m_AdditionalCommenceQuest = new Quest(pick, _startHex, true, 0, _usedHexes).m_QuestID;
					}
				}
				break;
			}
		}

		SetMessageParams();
		if (m_SubQuestIDs.Count > 0 || m_AdditionalCommenceQuest != 0)
		{
			GameLogic.Instance.RPCAllButSelf("RegisterQuestRPC", this);
		}
	}

	// Side quest offered by the town on _townHexLand: made from a quest template of the stage (a staple reward first).
	public Quest(HexLand _townHexLand, GameStage _stage, List<int> _currentQuests, Reward _assignStaple)
	{
		m_StartHex = _townHexLand.GetHexLandID();
		m_GeneratedProperly = false;

		FTK_questTemplateSpecial special = PickSpecialTemplate(_stage, _currentQuests, _assignStaple);
		if (special != null)
		{
			special.Generate(this, _stage, _currentQuests, _assignStaple);
			if (m_GeneratedProperly)
			{
				return;
			}
		}

		FTK_questTemplateDistDB distDB = FTK_questTemplateDistDB.GetDB();
		if (distDB != null && distDB.m_Array != null && distDB.m_Array.Length > 0)
		{
			List<FTK_questTemplateDist> templates = new List<FTK_questTemplateDist>(distDB.m_Array);
			templates.Shuffle();
			foreach (FTK_questTemplateDist t in templates)
			{
				t.GenerateQuest(this, _stage, _currentQuests);
				if (m_GeneratedProperly)
				{
					return;
				}
			}
		}

		// No template could be used: a plain visit quest.
		QuestGenerator.GenerateVisitQuest(this, QuestGenerator.DEFAULT_DIST_SCALE, _currentQuests, _stage);
		if (m_GeneratedProperly)
		{
			QuestGenerator.AssignDistQuestReward(this, _stage);
			QuestGenerator.AssignRandomDescription(this);
			GameLogic.Instance.RegisterQuest(this);
		}
	}

	static FTK_questTemplateSpecial PickSpecialTemplate(GameStage _stage, List<int> _currentQuests, Reward _assignStaple)
	{
		FTK_questTemplateSpecialDB db = FTK_questTemplateSpecialDB.GetDB();
		if (db == null || db.m_Array == null)
		{
			return null;
		}
		FTK_progressionTier.ID tier = _stage != null ? _stage.GetCurrentProgressionTier() : FTK_progressionTier.ID.None;
		List<FTK_questTemplateSpecial> candidates = new List<FTK_questTemplateSpecial>();
		if (_assignStaple != Reward.None)
		{
			foreach (FTK_questTemplateSpecial t in db.m_Array)
			{
				if (!t.m_Ignore && t.m_StapleQuest && t.m_RewardType == _assignStaple && t.m_Tier <= tier)
				{
					candidates.Add(t);
				}
			}
			if (candidates.Count == 0)
			{
				foreach (FTK_questTemplateSpecial t in db.m_Array)
				{
					if (!t.m_Ignore && t.m_StapleQuest && t.m_RewardType == _assignStaple)
					{
						candidates.Add(t);
					}
				}
			}
		}
		else
		{
			int specialCount = 0;
			if (_currentQuests != null)
			{
				foreach (int id in _currentQuests)
				{
					Quest q;
					if (GameLogic.Instance.m_QuestTable.TryGetValue(id, out q) && q.m_IsSpecialQuestTemplate)
					{
						specialCount++;
					}
				}
			}
			if (specialCount >= GameDefinition.Instance.m_SpecialQuestsPerTown)
			{
				return null;
			}
			foreach (FTK_questTemplateSpecial t in db.m_Array)
			{
				if (!t.m_Ignore && !t.m_StapleQuest && t.m_Tier == tier)
				{
					candidates.Add(t);
				}
			}
		}
		if (candidates.Count == 0)
		{
			return null;
		}
		return candidates[UnityEngine.Random.Range(0, candidates.Count)];
	}

	#region Destinations

	// Chooses (and spawns when needed) where this story quest leads.
	void DetermineDestination(List<HexLand> _usedHexes)
	{
		if (m_StoryQuest == null || IsMultiMany() || IsMultiOne() || m_Type == Type.RandomPickOneSideQuest)
		{
			return;
		}
		FTK_realm.ID realm = ChooseDestinationRealm();
		HexLand dest = null;
		HexLand dest2 = null;
		switch (m_Type)
		{
			case Type.Visit:
			case Type.Delivery:
				if (m_StoryQuest.m_VisitType == VisitType.RealmMiniEncounter)
				{
					dest = QuestGenerator.SpawnMiniEncounter(realm, m_MiniEncounterID, m_StoryQuest.m_HiddenDestination, _usedHexes);
				}
				else
				{
					dest = QuestGenerator.FindTown(realm, GetStartHexLand(), _usedHexes);
				}
				break;
			case Type.Bounty:
			{
				if (m_EnemySetID != FTK_enemySet.ID.None)
				{
					m_Enemies = FTK_enemySetDB.Get(m_EnemySetID).GetEnemySet();
				}
				if (m_StoryQuest.m_VisitType == VisitType.Town)
				{
					dest = QuestGenerator.FindTown(realm, GetStartHexLand(), _usedHexes);
				}
				else if (m_StoryQuest.m_VisitType == VisitType.RealmMiniEncounter)
				{
					dest = QuestGenerator.SpawnMiniEncounter(realm, m_MiniEncounterID, m_StoryQuest.m_HiddenDestination, _usedHexes);
				}
				else
				{
					dest = QuestGenerator.SpawnEnemies(QuestGenerator.GetRealmHexes(realm, false), m_Enemies, _usedHexes);
				}
				break;
			}
			case Type.Dungeon:
			{
				MiniHexDungeon dungeon = null;
				if (m_StoryQuest.m_DungeonID != FTK_dungeonEncounter.ID.None)
				{
					dungeon = GameLogic.Instance.GetSpecificDungeon(m_StoryQuest.m_DungeonID);
				}
				if (dungeon == null)
				{
					dungeon = GameLogic.Instance.GetRealmMainDungeon(realm);
				}
				dest = dungeon ? dungeon.m_HexLand : null;
				break;
			}
			case Type.MiniEncounter:
				dest = QuestGenerator.SpawnMiniEncounter(realm, m_MiniEncounterID, m_StoryQuest.m_HiddenDestination, _usedHexes);
				break;
			case Type.Fetch:
				dest = QuestGenerator.FindTown(realm, GetStartHexLand(), _usedHexes);
				dest2 = GetStartHexLand();
				break;
			case Type.Fetch2:
			case Type.Escort:
				dest = QuestGenerator.FindTown(realm, GetStartHexLand(), _usedHexes);
				if (dest)
				{
					_usedHexes.Add(dest);
				}
				dest2 = QuestGenerator.FindTown(realm, dest, _usedHexes);
				break;
		}
		if (dest == null)
		{
			Debug.LogErrorFormat("Quest {0}: no destination found in {1}", m_StoryQuest.name, realm);
			return;
		}
		if (!_usedHexes.Contains(dest))
		{
			_usedHexes.Add(dest);
		}
		SetDestinations(dest, dest2);
	}

	FTK_realm.ID ChooseDestinationRealm()
	{
		FTK_realm.ID realm = FTK_realm.ID.None;
		if (m_StoryQuest.m_DestinationRealmType == FTK_storyQuest.DestinationRealmType.Allocated && m_StoryQuest.m_Stage != null
			&& m_StoryQuest.m_Stage.GetAllocDestRealmCount() > 0)
		{
			realm = m_StoryQuest.m_Stage.PopDestRealm();
		}
		else if (m_StoryQuest.m_DestinationRealmType == FTK_storyQuest.DestinationRealmType.Specified)
		{
			realm = m_StoryQuest.m_SpecifiedRealm;
		}
		if (realm == FTK_realm.ID.None || !GameLogic.Instance.m_BigHexInRealm.ContainsKey(realm))
		{
			HexLand start = GetStartHexLand();
			realm = start ? start.GetRealm() : realm;
		}
		return realm;
	}

	public void SetDestinations(HexLand _dest, HexLand _dest2)
	{
		m_Destination = _dest ? _dest.GetHexLandID() : HexLandID.NullHexLandID;
		m_Destination2 = _dest2 ? _dest2.GetHexLandID() : HexLandID.NullHexLandID;
		m_DestRealm = _dest ? _dest.GetRealm() : FTK_realm.ID.None;
		m_DestRealm2 = _dest2 ? _dest2.GetRealm() : FTK_realm.ID.None;
	}

	HexLand GetStartHexLand()
	{
		return HexLandID.IsNull(m_StartHex) ? null : m_StartHex.GetHexLand();
	}

	static HexLand GetHexLand(HexLandID _id)
	{
		return HexLandID.IsNull(_id) ? null : _id.GetHexLand();
	}

	public bool IsDestinationDetermined()
	{
		if (IsMultiMany() || IsMultiOne())
		{
			foreach (int id in m_SubQuestIDs)
			{
				if (!GameLogic.Instance.m_QuestTable[id].IsDestinationDetermined())
				{
					return false;
				}
			}
			return true;
		}
		if (m_Type == Type.RandomPickOneSideQuest)
		{
			return true;
		}
		return !HexLandID.IsNull(m_Destination);
	}

	// Determines the destinations left open (sequential sub quests) now; adds the quests it set and the hexes it used.
	public void LateDetermineDestinations(List<int> _questIDs, List<HexLand> _hexLands)
	{
		foreach (Quest q in GameLogic.Instance.m_QuestTable.Values)
		{
			HexLand hl = GetHexLand(q.m_Destination);
			if (hl && !q.m_IsCompleted && !_hexLands.Contains(hl))
			{
				_hexLands.Add(hl);
			}
		}
		if (m_StoryQuest == null)
		{
			PostDeserialized();
		}
		if (HexLandID.IsNull(m_Destination) && !IsMultiMany() && !IsMultiOne())
		{
			DetermineDestination(_hexLands);
			SetMessageParams();
			_questIDs.Add(m_QuestID);
		}
		foreach (int id in m_SubQuestIDs)
		{
			Quest sub = GameLogic.Instance.m_QuestTable[id];
			if (!sub.IsDestinationDetermined())
			{
				sub.LateDetermineDestinations(_questIDs, _hexLands);
			}
		}
	}

	public List<QuestDestInfo> GetDestinationInfos()
	{
		List<QuestDestInfo> ret = new List<QuestDestInfo>();
		if (IsMultiMany())
		{
			foreach (int id in m_SubQuestIDs)
			{
				List<QuestDestInfo> sub = GameLogic.Instance.m_QuestTable[id].GetDestinationInfos();
				if (sub.Count > 0)
				{
					ret.Add(sub[0]);
				}
			}
			return ret;
		}
		if (IsMultiOne())
		{
			Quest current = GetMultiOneCurrent();
			return current != null ? current.GetDestinationInfos() : ret;
		}
		if (!HexLandID.IsNull(m_Destination))
		{
			ret.Add(new QuestDestInfo(this, m_Destination));
		}
		if ((m_Type == Type.Fetch2 || m_Type == Type.Escort) && !HexLandID.IsNull(m_Destination2))
		{
			ret.Add(new QuestDestInfo(this, m_Destination2));
		}
		return ret;
	}

	// Where the party has to go next for this quest.
	public Vector3 GetCurrentDestinationLocation()
	{
		if (IsMultiOne())
		{
			Quest current = GetMultiOneCurrent();
			if (current != null)
			{
				return current.GetCurrentDestinationLocation();
			}
		}
		HexLandID id = m_Destination;
		if ((m_Type == Type.Fetch || m_Type == Type.Fetch2 || m_Type == Type.Escort) && m_IsItemPickedUp && !HexLandID.IsNull(m_Destination2))
		{
			id = m_Destination2;
		}
		HexLand hl = GetHexLand(id);
		if (hl == null)
		{
			hl = GetStartHexLand();
		}
		return hl ? hl.transform.position : Vector3.zero;
	}

	// Length of the journey in hex units: to the destination, and on to the second destination when there is one.
	public float GetHexUnitDistance()
	{
		HexLand start = GetStartHexLand();
		HexLand dest = GetHexLand(m_Destination);
		if (start == null || dest == null)
		{
			return 0f;
		}
		float d = (dest.transform.position - start.transform.position).magnitude;
		HexLand dest2 = GetHexLand(m_Destination2);
		if (dest2 != null)
		{
			d += (dest2.transform.position - dest.transform.position).magnitude;
		}
		return d / GameLogic.HEX_UNIT;
	}

	#endregion

	#region Progress

	public bool IsStoryQuest()
	{
		return m_StoryQuest != null || m_StoryQuestID != 0;
	}

	public StoryQuest GetStoryQuest()
	{
		return m_StoryQuest;
	}

	public bool IsMultiMany()
	{
		return m_Type == Type.Multi || m_Type == Type.MultiMainDungeons;
	}

	public bool IsMultiOne()
	{
		return m_Type == Type.MultiSequential || m_Type == Type.RandomPickOne;
	}

	// The sub quest of a one-at-a-time quest that is being done now (null when all are done).
	public Quest GetMultiOneCurrent()
	{
		foreach (int id in m_SubQuestIDs)
		{
			Quest q = GameLogic.Instance.m_QuestTable[id];
			if (!q.m_IsCompleted && !q.CheckIsComplete())
			{
				return q;
			}
		}
		return null;
	}

	public int GetMultiProgress()
	{
		int done = 0;
		foreach (int id in m_SubQuestIDs)
		{
			Quest q;
			if (GameLogic.Instance.m_QuestTable.TryGetValue(id, out q) && q.m_IsCompleted)
			{
				done++;
			}
		}
		return done;
	}

	public bool IsSiegeQuest()
	{
		if (m_Type != Type.Bounty)
		{
			return false;
		}
		HexLand hl = GetHexLand(m_Destination);
		return hl != null && hl.m_POI is MiniHexTown;
	}

	// The quest is taken up: its destination is marked on the map.
	public void Commence()
	{
		if (m_CommenceAtRound < 0)
		{
			m_CommenceAtRound = GameFlow.Instance.m_RoundCount;
		}
		if (IsMultiOne())
		{
			Quest current = GetMultiOneCurrent();
			if (current != null && current.m_CommenceAtRound < 0)
			{
				current.Commence();
			}
			return;
		}
		if (IsMultiMany() || m_Type == Type.RandomPickOneSideQuest)
		{
			return;
		}
		HexLandID markerHex = m_Destination;
		if ((m_Type == Type.Fetch || m_Type == Type.Fetch2) && m_IsItemPickedUp)
		{
			markerHex = m_Destination2;
		}
		SetMarker(markerHex, true);
		if (m_Type == Type.Escort)
		{
			SetMarker(m_Destination2, true);
		}
	}

	void SetMarker(HexLandID _hex, bool _on)
	{
		HexLand hl = GetHexLand(_hex);
		if (hl == null)
		{
			return;
		}
		MiniHexInfo poi = hl.GetPOI();
		if (poi == null)
		{
			return;
		}
		if (_on != poi.m_DestForQuests.Contains(m_QuestID))
		{
			poi.SetQuestMarker(_on, m_QuestID);
		}
	}

	// Once the fetched item is picked up, the marker moves from where it was to where it goes.
	public void SetFetchMarkers()
	{
		if (!m_IsItemPickedUp || m_CommenceAtRound < 0)
		{
			return;
		}
		SetMarker(m_Destination, false);
		SetMarker(m_Destination2, true);
	}

	CharacterOverworld GetCheckingCOW()
	{
		return GameLogic.Instance.GetCurrentCOW();
	}

	bool IsCOWAt(HexLandID _hex)
	{
		CharacterOverworld cow = GetCheckingCOW();
		return cow != null && cow.m_HexLand != null && !HexLandID.IsNull(_hex) && cow.m_HexLand.GetHexLandID() == _hex;
	}

	bool COWHasDeliveryItem()
	{
		if (m_DeliveryItem == FTK_itembase.ID.None)
		{
			return true;
		}
		CharacterOverworld cow = GetCheckingCOW();
		return cow != null && cow.m_PlayerInventory != null && cow.m_PlayerInventory.m_ContainerBackpack.GetItemCount(m_DeliveryItem) > 0;
	}

	// True when the character checking the quest is where an item has to be handed to the party (it is then marked picked up).
	public bool CheckPickups()
	{
		if (m_IsCompleted || m_CommenceAtRound < 0 || m_IsItemPickedUp || m_DeliveryItem == FTK_itembase.ID.None)
		{
			return false;
		}
		switch (m_Type)
		{
			case Type.Delivery:
				return IsCOWAt(m_StartHex);
			case Type.Fetch:
			case Type.Fetch2:
			case Type.Escort:
				if (IsCOWAt(m_Destination))
				{
					GameLogic.Instance.SetQuestItemPickup(this);
					return true;
				}
				return false;
		}
		return false;
	}

	public bool CheckIsComplete()
	{
		if (m_IsCompleted)
		{
			return false;
		}
		if (m_IsForceComplete)
		{
			return true;
		}
		if (IsMultiMany() || IsMultiOne())
		{
			if (m_SubQuestIDs.Count == 0)
			{
				return m_CommenceAtRound >= 0;
			}
			foreach (int id in m_SubQuestIDs)
			{
				Quest q = GameLogic.Instance.m_QuestTable[id];
				if (!q.m_IsCompleted && !q.CheckIsComplete())
				{
					return false;
				}
			}
			return true;
		}
		if (m_CommenceAtRound < 0)
		{
			return false;
		}
		switch (m_Type)
		{
			case Type.Visit:
				return IsCOWAt(m_Destination);
			case Type.Delivery:
				return IsCOWAt(m_Destination) && (m_IsItemPickedUp || m_DeliveryItem == FTK_itembase.ID.None) && COWHasDeliveryItem();
			case Type.Fetch:
			case Type.Fetch2:
			case Type.Escort:
				return m_IsItemPickedUp && IsCOWAt(m_Destination2) && COWHasDeliveryItem();
			case Type.Bounty:
				return m_IsLootGiven;
			case Type.Dungeon:
			{
				HexLand hl = GetHexLand(m_Destination);
				MiniHexDungeon dungeon = hl ? hl.m_POI as MiniHexDungeon : null;
				return dungeon != null && dungeon.IsDungeonCleared();
			}
			case Type.MiniEncounter:
			{
				HexLand hl = GetHexLand(m_Destination);
				MiniHexInfo poi = hl ? hl.GetPOI() : null;
				MiniEncounter me = poi as MiniEncounter;
				if (me == null)
				{
					return true;
				}
				return me.m_Decaying || me.m_HasBeenConsumed || me.m_UsedBy.Count > 0;
			}
			case Type.RandomPickOneSideQuest:
				return true;
		}
		return false;
	}

	public void StartStoryQuest()
	{
		if (m_StoryQuest == null)
		{
			return;
		}
		m_IsLastQuest = m_MasterQuestID == 0 && m_StoryQuest.IsLastQuestOfStage && m_StoryQuest.m_Stage != null && m_StoryQuest.m_Stage.IsLastStage();
		Debug.LogFormat("Story quest {0} started ({1})", m_StoryQuest.name, m_Type);
	}

	// Rewards of a bounty won in combat, added to those of the fight.
	public void GetRewards(ref int _gold, ref int _xp, ref int _chaos, ref int _lore, ref FTK_itembase.ID[] _items, ref int _life)
	{
		switch (m_RewardType)
		{
			case Reward.Gold:
				_gold += m_RewardAmount;
				break;
			case Reward.XP:
				_xp += m_RewardAmount;
				break;
			case Reward.Chaos:
				_chaos += m_RewardAmount;
				break;
			case Reward.Life:
				_life += m_RewardAmount;
				break;
		}
		FTK_itembase.ID[] rewardItems = GetRewardItemArray();
		if (rewardItems.Length > 0)
		{
			List<FTK_itembase.ID> items = new List<FTK_itembase.ID>(_items ?? new FTK_itembase.ID[0]);
			items.AddRange(rewardItems);
			_items = items.ToArray();
		}
		if (m_StoryQuest != null && m_StoryQuest.m_LoreReward != GameStage.LoreTier.None)
		{
			_lore += GameDefinition.Instance.GetGameStage().GetLoreAmount(m_StoryQuest.m_LoreReward);
		}
	}

	public FTK_itembase.ID[] GetRewardItemArray()
	{
		List<FTK_itembase.ID> ret = new List<FTK_itembase.ID>(m_StoryRewardItems);
		if (m_RewardType == Reward.Item && m_RewardItem != FTK_itembase.ID.None)
		{
			ret.Add(m_RewardItem);
		}
		return ret.ToArray();
	}

	#endregion

	#region Texts

	public string GetTypeString()
	{
		string key;
		switch (m_Type)
		{
			case Type.Fetch:
			case Type.Fetch2:
			case Type.Escort:
				key = "Fetch";
				break;
			case Type.Dungeon:
				key = "Dunegon";
				break;
			case Type.Bounty:
				key = m_RewardType == Reward.Chaos ? "Chaos" : "Bounty";
				break;
			default:
				key = m_Type.ToString();
				break;
		}
		return FTKHub.Localized<TextMenu>("STR_QuestType_" + key);
	}

	public string GetRewardTypeString()
	{
		if (m_RewardType == Reward.None)
		{
			return FTKHub.Localized<TextMenu>("STR_RewardTypeNone");
		}
		return FTKHub.Localized<TextMenu>("STR_RewardType_" + m_RewardType);
	}

	public string GetRewardString()
	{
		switch (m_RewardType)
		{
			case Reward.Item:
				return FTKHub.Instance.GetItemDisplayName(m_RewardItem);
			case Reward.None:
				return GetRewardTypeString();
			default:
				return m_RewardAmount + " " + GetRewardTypeString();
		}
	}

	string GetOneLinerKey()
	{
		if (m_StoryQuest != null && !string.IsNullOrEmpty(m_StoryQuest.m_OnelinerOverride))
		{
			return m_StoryQuest.m_OnelinerOverride;
		}
		HexLand dest = GetHexLand(m_Destination);
		if (dest && dest.m_POI && dest.m_POI.m_Hidden && GameEventManager.Instance && !string.IsNullOrEmpty(GameEventManager.Instance.m_HiddenQuestOneliner))
		{
			return GameEventManager.Instance.m_HiddenQuestOneliner;
		}
		string key;
		if (GameEventManager.Instance && GameEventManager.Instance.m_QuestOneliners.TryGetValue(m_Type, out key) && !string.IsNullOrEmpty(key))
		{
			return key;
		}
		switch (m_Type)
		{
			case Type.Bounty:
				return IsSiegeQuest() ? "STR_BountySiege_OneLine" : "STR_Bounty_OneLine";
			case Type.Dungeon:
				return IsStoryQuest() ? "STR_StoryDungeon_OneLine" : "STR_Dungeon_OneLine";
			case Type.Escort:
				return "STR_Fetch2_OneLine";
			case Type.MultiMainDungeons:
				return "STR_Multi_MainDungeonsOneLine";
			case Type.Multi:
			case Type.RandomPickOneSideQuest:
				return "STR_Multi_OneLine";
			case Type.MultiSequential:
			case Type.RandomPickOne:
			{
				Quest current = GetMultiOneCurrent();
				return current != null ? current.GetOneLinerKey() : "STR_Multi_OneLine";
			}
		}
		return "STR_" + m_Type + "_OneLine";
	}

	public string GetLocalizedOneLineDesc()
	{
		if (IsMultiOne())
		{
			Quest current = GetMultiOneCurrent();
			if (current != null)
			{
				return current.GetLocalizedOneLineDesc();
			}
		}
		string text = FTKHub.Localized<TextQuest>(GetOneLinerKey());
		return FormatMessage(text);
	}

	string FormatMessage(string _text)
	{
		if (string.IsNullOrEmpty(_text))
		{
			return string.Empty;
		}
		try
		{
			return string.Format(_text, m_MessageParams);
		}
		catch (FormatException)
		{
			return _text;
		}
	}

	public void AssignDescription()
	{
		List<string> keys = new List<string>();
		switch (m_RewardType)
		{
			case Reward.Chaos:
				keys.AddRange(QuestGenerator.GetTextQuestKeys("STR_Chaos"));
				keys.AddRange(QuestGenerator.GetTextQuestKeys("STR_ReduceChaos"));
				break;
			case Reward.Life:
				keys.AddRange(QuestGenerator.GetTextQuestKeys("STR_GainLife"));
				break;
		}
		if (keys.Count == 0)
		{
			switch (m_Type)
			{
				case Type.Fetch2:
					keys.AddRange(QuestGenerator.GetTextQuestKeys("STR_FetchSPB"));
					break;
				default:
					keys.AddRange(QuestGenerator.GetTextQuestKeys("STR_" + m_Type + "SP"));
					break;
			}
		}
		if (keys.Count == 0)
		{
			QuestGenerator.AssignRandomDescription(this);
			return;
		}
		m_SideQuestDescriptionID = keys[UnityEngine.Random.Range(0, keys.Count)];
		SetMessageParams();
	}

	public void SetMessageParams()
	{
		if (m_MessageParams == null || m_MessageParams.Length < MESSAGE_PARAM_COUNT)
		{
			m_MessageParams = new string[MESSAGE_PARAM_COUNT];
		}
		HexLand start = GetStartHexLand();
		HexLand dest = GetHexLand(m_Destination);
		HexLand dest2 = GetHexLand(m_Destination2);
		m_MessageParams[0] = start ? GetPlaceName(start) : string.Empty;
		m_MessageParams[1] = dest ? GetPlaceName(dest) : string.Empty;
		m_MessageParams[4] = dest2 ? dest2.GetRealmDisplayValue() : string.Empty;
		m_MessageParams[5] = dest ? dest.GetRealmDisplayValue() : string.Empty;
		m_MessageParams[9] = dest2 ? GetPlaceName(dest2) : string.Empty;
		if (m_DeliveryItem != FTK_itembase.ID.None)
		{
			m_MessageParams[6] = FTKHub.Instance.GetItemDisplayName(m_DeliveryItem);
		}
		else if (dest && dest.GetPOI() is MiniEncounter)
		{
			m_MessageParams[6] = dest.GetPOI().GetPOIDisplayValue();
		}
		if (m_Enemies != null && m_Enemies.Length > 0)
		{
			FTK_enemyCombat enemy = FTK_enemyCombatDB.GetDB().GetEntry(m_Enemies[0]);
			m_MessageParams[7] = enemy != null ? enemy.GetEnemyDisplay() : m_Enemies[0].ToString();
		}
		if (dest && dest.m_POI is MiniHexDungeon)
		{
			m_MessageParams[8] = dest.m_POI.GetPOIDisplayValue();
		}
		for (int i = 0; i < m_MessageParams.Length; ++i)
		{
			if (m_MessageParams[i] == null)
			{
				m_MessageParams[i] = string.Empty;
			}
		}
	}

	static string GetPlaceName(HexLand _hl)
	{
		MiniHexInfo poi = _hl.GetPOI();
		return poi ? poi.GetPOIDisplayValue() : _hl.GetRealmDisplayValue();
	}

	// The parameters that change while the quest goes on: who is playing now.
	public void SetMessageDynamicParams()
	{
		if (m_MessageParams == null || m_MessageParams.Length < MESSAGE_PARAM_COUNT)
		{
			SetMessageParams();
		}
		CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();
		m_MessageParams[3] = cow != null ? cow.m_CharacterStats.m_CharacterName : string.Empty;
	}

	public void SetMessageTalkerParam(FTK_talkingHead.ID _talker)
	{
		if (m_MessageParams == null || m_MessageParams.Length < MESSAGE_PARAM_COUNT)
		{
			SetMessageParams();
		}
		FTK_talkingHead head = _talker == FTK_talkingHead.ID.None || _talker == FTK_talkingHead.ID.GameCode ? null : FTK_talkingHeadDB.Get(_talker);
		m_MessageParams[2] = head != null ? head.GetDisplayName() : string.Empty;
	}

	#endregion

	#region Messages

	static List<StoryEvent.Event> Copy(List<StoryEvent.Event> _events)
	{
		return _events != null ? new List<StoryEvent.Event>(_events) : new List<StoryEvent.Event>();
	}

	// A side quest speaks with the regional talker and its description.
	List<StoryEvent.Event> SideQuestEvents(string _textID)
	{
		List<StoryEvent.Event> ret = new List<StoryEvent.Event>();
		if (string.IsNullOrEmpty(_textID))
		{
			return ret;
		}
		StoryEvent.Event e = new StoryEvent.Event();
		e.m_Talker = GameDefinition.Instance.GetGameStage().m_RegionalMessageTalker;
		e.m_Dialogues.Add(new StoryEvent.Dialogue(_textID));
		ret.Add(e);
		return ret;
	}

	public bool HasStartQuestMessage()
	{
		if (m_StoryQuest != null)
		{
			return m_StoryQuest.m_StartEvents != null && m_StoryQuest.m_StartEvents.Count > 0;
		}
		return !string.IsNullOrEmpty(m_SideQuestDescriptionID);
	}

	public List<StoryEvent.Event> GetStartQuestMessage()
	{
		if (m_StoryQuest != null)
		{
			return Copy(m_StoryQuest.m_StartEvents);
		}
		return SideQuestEvents(m_SideQuestDescriptionID);
	}

	public bool HasPostStartMessage()
	{
		return m_StoryQuest != null && m_StoryQuest.m_PostStartEvents != null && m_StoryQuest.m_PostStartEvents.Count > 0;
	}

	public List<StoryEvent.Event> GetPostStartMessage()
	{
		return Copy(m_StoryQuest != null ? m_StoryQuest.m_PostStartEvents : null);
	}

	StoryQuest GetMasterStoryQuest()
	{
		Quest master;
		if (m_MasterQuestID != 0 && GameLogic.Instance.m_QuestTable.TryGetValue(m_MasterQuestID, out master))
		{
			return master.m_StoryQuest;
		}
		return null;
	}

	public bool HasCompleteQuestMessage()
	{
		return GetCompleteQuestMessage().Count > 0;
	}

	// A sub quest may say one of its master's pooled complete messages instead of its own.
	public List<StoryEvent.Event> GetCompleteQuestMessage()
	{
		if (m_StoryQuest == null)
		{
			return new List<StoryEvent.Event>();
		}
		if (m_StoryQuest.m_UseParentsCompleteEventsPool)
		{
			StoryQuest master = GetMasterStoryQuest();
			if (master != null && master.m_SubQuestCompleteEventsPool != null && master.m_SubQuestCompleteEventsPool.Count > 0)
			{
				int idx = Mathf.Abs(m_QuestID) % master.m_SubQuestCompleteEventsPool.Count;
				return new List<StoryEvent.Event> { master.m_SubQuestCompleteEventsPool[idx] };
			}
		}
		return Copy(m_StoryQuest.m_CompleteEvents);
	}

	public List<StoryEvent.Event> GetPreQuestEvents()
	{
		return Copy(m_StoryQuest != null ? m_StoryQuest.m_PreQuestEvents : null);
	}

	public List<StoryEvent.Event> GetPostQuestEvents()
	{
		return Copy(m_StoryQuest != null ? m_StoryQuest.m_PostQuestEvents : null);
	}

	public List<StoryEvent.Event> GetEngageQuestEvents()
	{
		return Copy(m_StoryQuest != null ? m_StoryQuest.m_EngageEvents : null);
	}

	public List<StoryEvent.Event> GetPostRewardtEvents()
	{
		return Copy(m_StoryQuest != null ? m_StoryQuest.m_PostRewardEvents : null);
	}

	#endregion

	#region Serialization

	// After a load or a copy received over the network: finds the story quest again and refreshes the texts.
	public void PostDeserialized()
	{
		if (m_StoryQuestID != 0 && m_StoryQuest == null && GameDefinition.Instance && GameDefinition.Instance.m_AllQuestsByHash != null)
		{
			StoryQuest sq;
			if (GameDefinition.Instance.m_AllQuestsByHash.TryGetValue(m_StoryQuestID, out sq))
			{
				m_StoryQuest = sq;
				sq.m_Quest = this;
			}
		}
		if (m_SubQuestIDs == null)
		{
			m_SubQuestIDs = new List<int>();
		}
		if (m_MessageParams == null || m_MessageParams.Length < MESSAGE_PARAM_COUNT)
		{
			string[] old = m_MessageParams;
			m_MessageParams = new string[MESSAGE_PARAM_COUNT];
			if (old != null)
			{
				Array.Copy(old, m_MessageParams, old.Length);
			}
		}
	}

	public static byte[] Serialize(object _customObject)
	{
		string content = SerializationHelpers.SerializeToContent<Quest, FullSerializerSerializer>((Quest)_customObject);
		return Encoding.UTF8.GetBytes(content);
	}

	public static object Deserialize(byte[] _bytes)
	{
		Quest q = SerializationHelpers.DeserializeFromContent<Quest, FullSerializerSerializer>(Encoding.UTF8.GetString(_bytes));
		return q;
	}

	#endregion
}
