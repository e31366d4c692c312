/*
 * A dungeon point of interest on the hex map: it reads its dungeon ID, type and instance number
 * from the Photon instantiation data, resolves a DungeonDefinition, and builds a per-level list of
 * RoomInfo entries that it then walks through with m_Level and m_RoomIndex. OnLoadParty or
 * OnLoadInfiniteDungeon must generate m_DungeonEncounters before Encounter runs, because the room
 * lookups index that dictionary directly. Encounter copies the current room into m_EncounterType,
 * m_EncounterObjects and m_EncounterContext, sends them to the other clients, and starts an
 * encounter session for the party inside. ClearedRoom then advances the position, moving to the
 * next level at the end of a level and generating more levels for infinite dungeons. The class
 * also stocks a dungeon shop, builds menu and profile text, and saves and restores the seed of its
 * own random generator around serialization.
 */
using System;
using System.Collections.Generic;
using GridEditor;
using Photon;
using StatsAchievements;
using UnityEngine;

public class MiniHexDungeon : MiniHexInfo
{
	/// <summary>
	/// Slot numbers in m_PhotonView.instantiationData: DungeonID is 3, so DungeonType is 4,
	/// InstanceID is 5 and COUNT is 6. LoadDBInfo and Awake2 read these same slots with the literal
	/// numbers 3, 4 and 5.
	/// </summary>
	public enum InstantiationDataDungeon
	{
		DungeonID = 3,
		DungeonType,
		InstanceID,
		COUNT
	}

	/// <summary>
	/// Picks the fallback definition in GetDungeonDefinition when no per-ID override exists. Main
	/// also selects the main-dungeon found and lore strings, while both other values use the
	/// mini-dungeon strings.
	/// </summary>
	public enum DungeonType
	{
		Main,
		Mini,
		SeaCave
	}

	/// <summary>
	/// Next is the neutral value that ResetEncounterType and Awake2 set, and Cleared is set by
	/// SetClear. NextEncounter handles only the room types it lists and logs an error for any other
	/// type.
	/// </summary>
	public enum EncounterType
	{
		Next,
		Enemy,
		Trap1,
		Trap2,
		Trap3,
		DeadAdventurer,
		MiniEncounter,
		UnlockedChest,
		LockedChest,
		UnlockedChestMimic,
		LockedChestMimic,
		RoyalChest,
		Door,
		Stair,
		EmptyRoom,
		ExitRoom,
		JustLoots,
		Cleared,
		DungeonMiniEncounter,
		Ready
	}

	[Serializable]
	public class RoomInfo
	{
		public EncounterType m_Type;

		public List<string> m_EncounterObjects;

		public int m_Context = -1;

		public RoomInfo(EncounterType _type, int _context = -1)
		{
			m_Type = _type;
			m_EncounterObjects = new List<string>();
			m_Context = _context;
		}

		/// <summary>
		/// Copies the array into a new list, so later changes to the caller's array do not reach
		/// the room.
		/// </summary>
		public RoomInfo(EncounterType _type, string[] _objects, int _context = -1)
		{
			m_Type = _type;
			m_EncounterObjects = new List<string>(_objects);
			m_Context = _context;
		}

		/// <summary>
		/// Copies the list, so the room and the caller never share one list instance.
		/// </summary>
		public RoomInfo(EncounterType _type, List<string> _objects, int _context = -1)
		{
			m_Type = _type;
			m_EncounterObjects = new List<string>(_objects);
			m_Context = _context;
		}

		/// <summary>
		/// Builds an Enemy room from a database enemy set, storing each enemy ID as its enum name
		/// in set order. The context keeps the set ID so the set can be identified again later.
		/// </summary>
		public RoomInfo(FTK_enemySet.ID _setID)
		{
			m_Type = EncounterType.Enemy;
			string[] enemyNames = new string[FTK_enemySetDB.Get(_setID).GetEnemySet().Length];
			int index = 0;
			FTK_enemyCombat.ID[] enemySet = FTK_enemySetDB.Get(_setID).GetEnemySet();
			foreach (FTK_enemyCombat.ID enemyID in enemySet)
			{
				enemyNames[index++] = enemyID.ToString();
			}
			m_EncounterObjects = new List<string>(enemyNames);
			m_Context = (int)_setID;
		}

		/// <summary>
		/// Like the enemy-set constructor, but it takes an explicit enemy list and a caller-chosen
		/// type and context instead of a set ID.
		/// </summary>
		public RoomInfo(EncounterType _type, List<FTK_enemyCombat.ID> _enemyList, int _context = -1)
		{
			m_Type = _type;
			string[] enemyNames = new string[_enemyList.Count];
			int index = 0;
			foreach (FTK_enemyCombat.ID _enemy in _enemyList)
			{
				enemyNames[index++] = _enemy.ToString();
			}
			m_EncounterObjects = new List<string>(enemyNames);
			m_Context = _context;
		}
	}

	/// <summary>
	/// Comes from instantiation slot 3. It keys both the database entry and any per-ID definition
	/// override.
	/// </summary>
	[FTKSerialize]
	[HideInInspector]
	public FTK_dungeonEncounter.ID m_ID;

	[FTKSerialize]
	[HideInInspector]
	public int m_InstanceID;

	[FTKSerialize]
	[HideInInspector]
	public DungeonType m_Type;

	[FTKSerialize]
	public EncounterType m_EncounterType;

	[FTKSerialize]
	public int m_EncounterContext;

	/// <summary>
	/// Object names for the encounter in progress. NextEncounter replaces this list with a copy of
	/// the room's list, so clearing it never empties the stored RoomInfo.
	/// </summary>
	[FTKSerialize]
	public List<string> m_EncounterObjects = new List<string>(3);

	/// <summary>
	/// Cursor into the definition's enemy schedule. GetNextEnemyFromSchedule wraps it back to 0.
	/// </summary>
	[FTKSerialize]
	public int m_EnemyScheduleIndex;

	public FTK_dungeonMiniEncounter.ID m_CurrentDungeonMiniEncounter;

	public string m_Diorama;

	[NonSerialized]
	[ExplicitSync]
	[FTKSerialize]
	public int m_Level;

	[NonSerialized]
	[ExplicitSync]
	[FTKSerialize]
	public int m_RoomIndex;

	[FTKSerialize]
	[ExplicitSync]
	public Dictionary<int, List<RoomInfo>> m_DungeonEncounters = new Dictionary<int, List<RoomInfo>>();

	[FTKSerialize]
	public int m_DungeonSeed;

	public FTKRandom m_DungeonRandom;

	[NonSerialized]
	[FTKSerialize]
	public FTK_enemyCombat.ID m_LastSourceEnemy = FTK_enemyCombat.ID.None;

	[NonSerialized]
	[FTKSerialize]
	public FTK_dungeonMiniEncounter.ID m_LastMiniEncounter = FTK_dungeonMiniEncounter.ID.None;

	public int GetLevelCount()
	{
		return GetDungeonDefinition().m_DungeonLevels.Count;
	}

	public int GetRoomCount(int _lvl)
	{
		return GetDungeonDefinition().m_DungeonLevels[_lvl].m_DungeonRooms.Count;
	}

	public RoomInfo GetCurrentRoom()
	{
		// Returns null only when no levels have been generated. Otherwise it expects m_Level and
		// m_RoomIndex to point at an existing room.
		if (m_DungeonEncounters.Count > 0)
		{
			return m_DungeonEncounters[m_Level][m_RoomIndex];
		}
		return null;
	}

	public RoomInfo GetPreviousRoom()
	{
		if (m_DungeonEncounters.Count > 0)
		{
			// At the first room of a level, the previous room is the last room of the level
			// before. For example, level 2 room 0 yields the final entry of level 1, which is its
			// Stair room. At level 0 room 0 the method returns null.
			if (m_RoomIndex == 0)
			{
				int previousLevel = m_Level - 1;
				if (m_DungeonEncounters.ContainsKey(previousLevel))
				{
					int index = m_DungeonEncounters[previousLevel].Count - 1;
					return m_DungeonEncounters[previousLevel][index];
				}
			}
			else
			{
				int previousRoomIndex = m_RoomIndex - 1;
				if (previousRoomIndex >= 0 && previousRoomIndex < m_DungeonEncounters[m_Level].Count)
				{
					return m_DungeonEncounters[m_Level][previousRoomIndex];
				}
			}
		}
		return null;
	}

	protected override void LoadDBInfo()
	{
		base.LoadDBInfo();
		// Leaves behind only a log of the object's name when instantiation data is missing.
		if (m_PhotonView.instantiationData == null)
		{
			Debug.Log(base.name);
		}
		m_ID = (FTK_dungeonEncounter.ID)m_PhotonView.instantiationData[3];
		FTK_dungeonEncounter dbEntry = GetDBEntry();
		// Copies the find-lock and air-dock flags from the database entry onto the base POI.
		m_FindLock = dbEntry.m_FindLock;
		m_AirDock = dbEntry.m_AirDock;
	}

	public override void Awake2()
	{
		base.Awake2();
		m_ID = (FTK_dungeonEncounter.ID)m_PhotonView.instantiationData[3];
		// Slots 4 and 5 are optional. Shorter data falls back to the database type and to instance
		// 0.
		if (m_PhotonView.instantiationData.Length > 4)
		{
			m_Type = (DungeonType)m_PhotonView.instantiationData[4];
		}
		else
		{
			m_Type = GetDBEntry().m_Type;
		}
		if (m_PhotonView.instantiationData.Length > 5)
		{
			m_InstanceID = (int)m_PhotonView.instantiationData[5];
		}
		else
		{
			m_InstanceID = 0;
		}
		GameObject artObject = UnityEngine.Object.Instantiate(GetDBEntry().m_ArtAsset);
		AttachGameObject(artObject);
		GameObject questLockFXPrefab = FTKHex.Instance.m_FxQuestLock;
		// Harazuel uses its own quest-lock effect prefab, and every other dungeon uses the shared
		// one.
		if (m_ID == FTK_dungeonEncounter.ID.Harazuel)
		{
			questLockFXPrefab = FTKHex.Instance.m_FxHarazuelQuestLock;
		}
		InstantiateLockFX(questLockFXPrefab);
		// A fresh dungeon starts at the neutral encounter state with no context.
		m_EncounterType = EncounterType.Next;
		m_EncounterContext = -1;
		DungeonDefinition dungeonDefinition = GetDungeonDefinition();
		// Locked and hidden flags come from the resolved definition, and both default to false
		// when no definition resolves.
		if (dungeonDefinition != null)
		{
			m_Locked = GetDungeonDefinition().m_Locked;
			m_Hidden = GetDungeonDefinition().m_Hidden;
		}
		else
		{
			m_Locked = false;
			m_Hidden = false;
		}
	}

	public override void Initialize()
	{
		base.Initialize();
		// A cleared dungeon hides both the lock and active effects. Otherwise exactly one of them
		// shows, depending on m_Locked.
		if (m_Deactivated)
		{
			ActiveFxToggle(false, false);
			m_LockFx.SetActive(false);
		}
		else
		{
			m_LockFx.SetActive(m_Locked);
			ActiveFxToggle(!m_Locked, false);
		}
		if (m_Hidden)
		{
			HidePoi();
		}
		else
		{
			FindPoi(false);
		}
		PoiEffectToggle(!m_Deactivated);
	}

	public void GenerateShopItems(string _marketLookUp = "")
	{
		// Rebuilds the stock from scratch. Without a market lookup, the must-have items come from
		// the difficulty's town staples and the shops come from the database entry. With a lookup,
		// the must-have items, shop types and per-shop counts all come from the lookup.
		m_ShopItemStock = new Dictionary<FTK_itembase.ID, int>();
		m_ShopItemStockCurrent = new ItemContainer();
		GameDefinition.MarketProperties marketLookUpProperties = GameDefinition.Instance.GetMarketLookUpProperties(_marketLookUp);
		List<FTK_itembase.ID> mustHaveItems = new List<FTK_itembase.ID>();
		List<TownManager.ShopType> shopTypes = new List<TownManager.ShopType>();
		List<int> itemsPerShop = new List<int>();
		Dictionary<FTK_itembase.ID, int> itemQuantityOverride = new Dictionary<FTK_itembase.ID, int>();
		if (marketLookUpProperties == null)
		{
			mustHaveItems = new List<FTK_itembase.ID>(GameFlow.Instance.GameDifficulty.m_TownStaples);
			shopTypes = new List<TownManager.ShopType>(GetDBEntry().m_Shops);
			itemsPerShop = new List<int>(GetDBEntry().m_ItemsPerShop);
		}
		else
		{
			mustHaveItems = new List<FTK_itembase.ID>(marketLookUpProperties.m_MustHaveItems);
			if (marketLookUpProperties.m_SimpleArmor)
			{
				// Adds simple armor for the current progression tier of the game stage.
				mustHaveItems.AddRange(GameLogic.Instance.m_TownManager.GetSimpleArmorItems(GameDefinition.Instance.GetGameStage().GetCurrentProgressionTier()));
			}
			if (marketLookUpProperties.m_PipeUpgrade)
			{
				mustHaveItems.Add(FTK_itembase.ID.pipeUpgrade);
			}
			// Keys and Values of one Dictionary enumerate in matching order, so shopTypes[i] pairs
			// with itemsPerShop[i] in the loop below.
			shopTypes = new List<TownManager.ShopType>(marketLookUpProperties.m_ShopTypes.Keys);
			itemsPerShop = new List<int>(marketLookUpProperties.m_ShopTypes.Values);
			itemQuantityOverride = new Dictionary<FTK_itembase.ID, int>(marketLookUpProperties.m_ItemQuantityOverride);
		}
		foreach (FTK_itembase.ID item in mustHaveItems)
		{
			int stock = 0;
			int goldValue = 0;
			// Items missing from the general item database are looked up in the weapon database
			// instead.
			if (FTK_itemsDB.GetDB().IsContain(item))
			{
				stock = FTK_itemsDB.GetDB().GetEntry(item)._shopStock;
				goldValue = FTK_itemsDB.GetDB().GetEntry(item)._goldValue;
			}
			else
			{
				stock = FTK_weaponStats2DB.GetDB().GetEntry(item)._shopStock;
				goldValue = FTK_weaponStats2DB.GetDB().GetEntry(item)._goldValue;
			}
			// A lookup quantity override replaces the database stock. For example, a staple with a
			// shop stock of 2 and an override of 5 is stocked at 5.
			if (marketLookUpProperties != null && marketLookUpProperties.m_ItemQuantityOverride.ContainsKey(item))
			{
				stock = marketLookUpProperties.m_ItemQuantityOverride[item];
			}
			m_ShopItemStock[item] = stock;
			m_ShopItemStockCurrent.Add(item, stock);
		}
		for (int i = 0; i < shopTypes.Count; i++)
		{
			// Each shop type adds its generated inventory to this POI's stock. SyncShopStock then
			// sends the finished stock once all shops are built.
			GameLogic.Instance.m_TownManager.CreateShopInventory(itemsPerShop[i], shopTypes[i], this, true, false, true, _marketLookUp);
		}
		SyncShopStock();
	}

	public FTK_enemySet.ID GetNextEnemyFromSchedule()
	{
		DungeonDefinition dungeonDefinition = GetDungeonDefinition();
		// Wraps the cursor. With a schedule of 3 entries and an index of 3, the index resets to 0,
		// entry 0 is returned, and the index becomes 1. An empty schedule logs an error and
		// returns None.
		if (m_EnemyScheduleIndex >= dungeonDefinition.m_EnemySchedule.Count)
		{
			m_EnemyScheduleIndex = 0;
		}
		if (m_EnemyScheduleIndex < dungeonDefinition.m_EnemySchedule.Count)
		{
			FTK_enemySet.ID enemySet = dungeonDefinition.m_EnemySchedule[m_EnemyScheduleIndex];
			m_EnemyScheduleIndex++;
			return enemySet;
		}
		Debug.LogError("Could not find a scheduled enemuy, check parameters!");
		return FTK_enemySet.ID.None;
	}

	/// <summary>
	/// Builds the full room layout for a dungeon from the given random source. Every level shares
	/// one RoomsSoFar, so level generation can account for rooms already placed in earlier levels.
	/// </summary>
	public static Dictionary<int, List<RoomInfo>> GenerateDungeonEncounters(MiniHexDungeon _dungeon, FTKRandom _rand)
	{
		FTKRandom rand = _rand;
		Dictionary<int, List<RoomInfo>> dungeonEncounters = new Dictionary<int, List<RoomInfo>>();
		DungeonDefinition dungeonDefinition = _dungeon.GetDungeonDefinition();
		int levelCount = _dungeon.GetLevelCount();
		// This development cheat cuts a finite dungeon to one level. It has no effect on infinite
		// dungeons, because the infinite branch below overrides the count.
		if (FTKVersion.Instance.m_IsDevelopment && GameCheat.Instance.m_ShortDungeons)
		{
			levelCount = 1;
		}
		RoomDef.RoomsSoFar roomsSoFar = new RoomDef.RoomsSoFar();
		if (dungeonDefinition.m_IsInfinite)
		{
			// Infinite dungeons start with as many levels as the first level loop asks for.
			DungeonDefinition.DungeonLevelLoop dungeonLevelLoop = _dungeon.GetDungeonDefinition().m_DungeonLevelLoop[0];
			levelCount = dungeonLevelLoop.GetNumLevelToGenerate();
		}
		for (int i = 0; i < levelCount; i++)
		{
			// Difficulty is computed per level from the dungeon ID, type, realm, level index and
			// instance.
			int difficulty = dungeonDefinition.GetDifficulty(_dungeon.m_ID, _dungeon.GetDungeonType(), _dungeon.m_HexLand.GetRealm(), i, _dungeon.m_InstanceID);
			dungeonEncounters[i] = dungeonDefinition.m_DungeonLevels[i].GenerateLevel(GameDefinition.Instance, _dungeon, roomsSoFar, difficulty, i, rand);
			// Every level gets a closing Stair room except the last level of a finite dungeon.
			// With 3 levels, levels 0 and 1 end in a Stair and level 2 does not.
			if (dungeonDefinition.m_IsInfinite || i < levelCount - 1)
			{
				dungeonEncounters[i].Add(new RoomInfo(EncounterType.Stair));
			}
		}
		return dungeonEncounters;
	}

	public override HexLand.Type AppearAs()
	{
		return GetDBEntry().m_AppearAs;
	}

	public float GetEnemyHealthDungeonMod()
	{
		// The health bonus depends on the current level.
		return GetDungeonDefinition().m_AddEnemyHealthPercent.GetEnemyHealthMod(m_Level);
	}

	public override string GetPOIDisplayValue()
	{
		DungeonDefinition dungeonDefinition = GetDungeonDefinition();
		if (dungeonDefinition != null && dungeonDefinition.m_LocationDisplayOverride.Count > 0)
		{
			string displayID = null;
			// Overrides are scanned in enumeration order and the scan stops at the first key above
			// m_Level, so the value of the last key at or below the level wins. With keys 0 and 5,
			// level 3 uses key 0's text and level 6 uses key 5's.
			foreach (KeyValuePair<int, string> levelOverride in dungeonDefinition.m_LocationDisplayOverride)
			{
				if (m_Level >= levelOverride.Key)
				{
					displayID = levelOverride.Value;
					continue;
				}
				break;
			}
			return FTKHub.Localized<Google2u.TextLore>(displayID);
		}
		return base.GetPOIDisplayValue();
	}

	public override string GetBuyMenuDisplayTitle()
	{
		return FTKHub.Localized<Google2u.TextMisc>("STR_dungeonDungeonMerchant");
	}

	public override float GetCostMultiplier(CharacterOverworld _cow)
	{
		return GameDefinition.Instance.m_DungeonPriceScale;
	}

	public override string GetIDString()
	{
		return base.GetIDString() + m_ID.ToString();
	}

	public override string GetFoundInfoString()
	{
		if (m_Type == DungeonType.Main)
		{
			return FTKHub.Localized<Google2u.TextInfo>("STR_DungeonFoundInfo1");
		}
		return FTKHub.Localized<Google2u.TextInfo>("STR_MiniDungeonFoundInfo1");
	}

	public override MenuPOIDisplayValues GetMenuDisplayValues()
	{
		MenuPOIDisplayValues menuPOIDisplayValues = new MenuPOIDisplayValues(this);
		menuPOIDisplayValues.m_Top = FTKHub.Localized<Google2u.TextLore>("STR_" + GetIDString() + "Popup");
		if (m_Type == DungeonType.Main)
		{
			menuPOIDisplayValues.m_Bottom = FTKHub.Localized<Google2u.TextLore>("STR_DungeonLore");
		}
		else
		{
			menuPOIDisplayValues.m_Bottom = FTKHub.Localized<Google2u.TextLore>("STR_MiniDungeonLore");
		}
		return menuPOIDisplayValues;
	}

	public override PoiProfile GetPOIProfile()
	{
		PoiProfile poiProfile = new PoiProfile();
		poiProfile.m_Title = GetPOIDisplayValue();
		poiProfile.m_Effect = FTKHub.Localized<Google2u.TextInfo>("STR_" + base.GetIDString() + "Effect");
		poiProfile.m_EffectColor = VisualParams.Instance.m_ColorTints.m_CharacterModTypeColor[FTK_characterModifier.ModType.StatMod];
		poiProfile.m_StateCleared = m_Deactivated;
		poiProfile.m_StateDifficulty = !m_Deactivated;
		poiProfile.m_StateLocked = m_Locked;
		// The displayed difficulty is that of the deepest defined level, not the current one.
		poiProfile.m_StateDifficultyValue = GameDefinition.Instance.GetDungeonDifficultyLevel(m_ID, GetDungeonType(), m_HexLand.GetRealm(), GetLevelCount() - 1, m_InstanceID);
		return poiProfile;
	}

	public string GetDungeonLevelDisplayValue()
	{
		// m_Level is zero-based, so the first level shows as "Level 1".
		return GetPOIDisplayValue() + " - Level " + (m_Level + 1);
	}

	public override void PreShowLocationMenu(CharacterOverworld _cow, bool _isStartTurn, ContinueFSM _cfsm)
	{
		// Nothing is shown while the character is loading. The checks below run in order: locked,
		// cleared, party not ready, then the normal menu.
		if (_cow.m_IsLoading)
		{
			return;
		}
		if (!m_Deactivated && m_Locked)
		{
			base.PreShowLocationMenu(_cow, _isStartTurn, _cfsm);
			return;
		}
		if (m_Deactivated)
		{
			string clearMessage = FTKHub.Localized<Google2u.TextMisc>("STR_DungeonClear");
			MessageCoordinator.Instance.CoordinateMsg(_cfsm, MessageCoordinator.MessageType.GlobalMessageCOW, clearMessage, 0f);
			return;
		}
		if (!EntirePartyReady(_cow))
		{
			string partyMessage = FTKHub.Localized<Google2u.TextMisc>("STR_EntirePartyReady");
			// The not-ready message names the realm so players know where the party must gather.
			string keyInfoRichText = FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_StoryQuestColor, true, m_HexLand.GetRealmDisplayValue());
			partyMessage = string.Format(partyMessage, keyInfoRichText);
			MessageCoordinator.Instance.CoordinateMsg(_cfsm, MessageCoordinator.MessageType.GlobalMessageCOW, partyMessage, 0f);
			return;
		}
		base.PreShowLocationMenu(_cow, _isStartTurn, _cfsm);
	}

	public bool IsDungeonCleared()
	{
		// An infinite dungeon never counts as cleared. A finite one is cleared once ClearedRoom
		// has moved m_Level past its last level.
		if (GetDungeonDefinition() != null && GetDungeonDefinition().m_IsInfinite)
		{
			return false;
		}
		return m_Level >= GetLevelCount();
	}

	public bool IsInLastRoom()
	{
		if (GetDungeonDefinition().m_IsInfinite)
		{
			return false;
		}
		// Returns false for the first encounter after a resume, even at the final room.
		return !EncounterSession.Instance.m_IsFirstEncounterAfterResume && m_Level == GetLevelCount() - 1 && m_RoomIndex == GetRoomCount(m_Level) - 1;
	}

	public bool IsAtLastLevel()
	{
		if (GetDungeonDefinition().m_IsInfinite)
		{
			return false;
		}
		return m_Level == GetLevelCount() - 1;
	}

	public List<CharacterOverworld> GetAlivePlayersInside()
	{
		List<CharacterOverworld> alivePlayers = new List<CharacterOverworld>();
		foreach (CharacterOverworld cow in m_HexLand.m_PlayersInHex)
		{
			// Counts only players who have entered the dungeon and are not waiting to respawn.
			if (!cow.m_WaitForRespawn && cow.IsInDungeon())
			{
				alivePlayers.Add(cow);
			}
		}
		return alivePlayers;
	}

	public Quest GetQuest()
	{
		// Returns the first incomplete story quest that has this dungeon as a destination, or
		// null.
		foreach (int questID in m_DestForQuests)
		{
			Quest quest = GameLogic.Instance.m_QuestTable[questID];
			if (quest.m_StoryQuest && !quest.m_IsCompleted)
			{
				return quest;
			}
		}
		return null;
	}

	public bool IsQuestDungeon()
	{
		return GetQuest() != null;
	}

	public FTK_dungeonEncounter GetDBEntry()
	{
		return FTK_dungeonEncounterDB.GetDB().GetEntry(m_ID);
	}

	public DungeonDefinition GetDungeonDefinition()
	{
		GameDefinition gameDefinition = GameDefinition.Instance;
		// The per-ID override takes precedence over the per-type definition. If neither exists,
		// the method logs an error and returns null.
		if (gameDefinition.m_DungeonDefOverride.ContainsKey(m_ID))
		{
			return gameDefinition.m_DungeonDefOverride[m_ID];
		}
		if (gameDefinition.m_DungeonDefType.ContainsKey(m_Type))
		{
			return gameDefinition.m_DungeonDefType[m_Type];
		}
		Debug.LogError(m_ID + " not defined in Game Definition: " + gameDefinition.name);
		return null;
	}

	public string GetDioramaCode(int _level = 0)
	{
		// A per-level diorama override wins. Otherwise the database entry's diorama code is used.
		string dioramaCode = GetOverrideDungeonDio(_level);
		if (string.IsNullOrEmpty(dioramaCode))
		{
			dioramaCode = GetDBEntry().m_DioramaCode;
		}
		return dioramaCode;
	}

	public void Encounter(FTKPlayerID _fid, ContinueFSM _cfsm = null)
	{
		// A cleared dungeon starts no encounter.
		if (m_Deactivated)
		{
			return;
		}
		if (GameCheat.Instance.m_DungeonCheatOn)
		{
			EncounterCheat(_fid, _cfsm);
			// After a cheat encounter, every client advances m_Level by one, starting from the
			// level the cheat just set.
			RPCAllSelf("EnterNewLevel");
			return;
		}
		// All clients drop any leftover encounter type and mini-encounter before the new room is
		// resolved.
		RPCAllSelf("ResetEncounterType");
		// On the first encounter after a resume, a room that is neither room 0 nor a Stair is
		// shown as an empty room. The synced flag then makes ClearedRoom skip advancing, so the
		// real room is played on the next encounter.
		if (EncounterSession.Instance.m_IsFirstEncounterAfterResume && m_RoomIndex != 0 && m_DungeonEncounters[m_Level][m_RoomIndex].m_Type != EncounterType.Stair)
		{
			EncounterSession.Instance.m_IsFakeEmptyGeneratedAlready = true;
			EncounterSession.Instance.SyncMember("m_IsFakeEmptyGeneratedAlready");
			m_EncounterType = EncounterType.EmptyRoom;
			m_EncounterContext = -1;
			m_EncounterObjects.Clear();
		}
		else
		{
			NextEncounter(_fid);
			string[] enemyType = FTKUtil.ListToArray(m_EncounterObjects);
			// Other clients receive the type and objects through SetEncounterObjects. The context
			// is not sent.
			RPCAllButSelf("SetEncounterObjects", (int)m_EncounterType, enemyType);
		}
		EncounterCommon(_fid, _cfsm);
	}

	public RoomInfo GetEncounterRoomInfo()
	{
		// Unlike GetCurrentRoom, this does not check whether any levels exist.
		return m_DungeonEncounters[m_Level][m_RoomIndex];
	}

	public void EncounterCheat(FTKPlayerID _fid, ContinueFSM _cfsm = null)
	{
		// The cheat sets the level directly. A Stair cheat keeps the current type and objects.
		m_Level = GameCheat.Instance.m_DungeonLevel;
		switch (GameCheat.Instance.m_DungeonEncounterType)
		{
		case EncounterType.Stair:
			break;
		case EncounterType.Door:
		case EncounterType.EmptyRoom:
		case EncounterType.ExitRoom:
			m_EncounterType = GameCheat.Instance.m_DungeonEncounterType;
			m_EncounterObjects.Clear();
			break;
		case EncounterType.UnlockedChest:
		case EncounterType.LockedChest:
		case EncounterType.UnlockedChestMimic:
		case EncounterType.LockedChestMimic:
			m_EncounterType = GameCheat.Instance.m_DungeonEncounterType;
			m_EncounterObjects.Clear();
			m_EncounterObjects.Add(FTK_treasureChests.ID.treasureA.ToString());
			break;
		case EncounterType.RoyalChest:
			m_EncounterType = GameCheat.Instance.m_DungeonEncounterType;
			m_EncounterObjects.Clear();
			m_EncounterObjects.Add(FTK_treasureChestSkins.ID.Royal.ToString());
			break;
		case EncounterType.DungeonMiniEncounter:
			m_EncounterType = GameCheat.Instance.m_DungeonEncounterType;
			m_EncounterObjects.Clear();
			m_EncounterObjects.Add(GameCheat.Instance.m_DungeonEncounterID.ToString());
			break;
		case EncounterType.Trap1:
		case EncounterType.Trap2:
		case EncounterType.Trap3:
			m_EncounterType = GameCheat.Instance.m_DungeonEncounterType;
			m_EncounterObjects.Clear();
			m_EncounterObjects.Add("Trap");
			break;
		case EncounterType.Enemy:
		{
			m_EncounterType = EncounterType.Enemy;
			m_EncounterObjects.Clear();
			int enemyCount = 0;
			if (GameCheat.Instance.m_DungeonEnemies.Count > 0)
			{
				for (int i = 0; i < GameCheat.Instance.m_DungeonEnemies.Count; i++)
				{
					// Null and empty cheat enemy names are skipped.
					if (GameCheat.Instance.m_DungeonEnemies[i] != null && !(GameCheat.Instance.m_DungeonEnemies[i] == string.Empty))
					{
						m_EncounterObjects.Add(GameCheat.Instance.m_DungeonEnemies[i]);
						enemyCount++;
					}
				}
			}
			else
			{
				Debug.LogError("EncounterCheat");
			}
			break;
		}
		}
		string[] enemyType = FTKUtil.ListToArray(m_EncounterObjects);
		RPCAllButSelf("SetEncounterObjects", (int)m_EncounterType, enemyType);
		EncounterCommon(_fid, _cfsm);
	}

	public void SkipRoomsAndShuffleDungeon(int _addRoomIndex)
	{
		// Moves a signed number of rooms, crossing level boundaries. When it reaches the first or
		// last room of the whole dungeon, it clamps there and stops.
		int direction = ((_addRoomIndex > 0) ? 1 : (-1));
		_addRoomIndex = Mathf.Abs(_addRoomIndex);
		int roomIndex = m_RoomIndex + direction;
		for (int i = 0; i < _addRoomIndex; i++)
		{
			if (roomIndex >= m_DungeonEncounters[m_Level].Count)
			{
				if (m_Level + 1 < m_DungeonEncounters.Count)
				{
					m_Level++;
					roomIndex = 0;
					continue;
				}
				roomIndex = m_DungeonEncounters[m_Level].Count - 1;
				break;
			}
			if (roomIndex < 0)
			{
				if (m_Level > 0)
				{
					m_Level--;
					roomIndex = m_DungeonEncounters[m_Level].Count - 1;
					continue;
				}
				roomIndex = 0;
				break;
			}
			// Going forward, the walk advances only over rooms with context -1 and stops at the
			// first room that has a context.
			if (direction == 1)
			{
				if (m_DungeonEncounters[m_Level][roomIndex].m_Context == -1)
				{
					m_RoomIndex = roomIndex;
					roomIndex += direction;
					if (roomIndex >= m_DungeonEncounters[m_Level].Count)
					{
						if (m_Level + 1 < m_DungeonEncounters.Count)
						{
							m_Level++;
							roomIndex = 0;
							continue;
						}
						roomIndex -= direction;
						break;
					}
					continue;
				}
				break;
			}
			// Going backward, the walk steps one room per iteration without checking context. It
			// moves to the last room of the previous level when it passes room 0.
			roomIndex += direction;
			if (roomIndex < 0)
			{
				if (m_Level > 0)
				{
					m_Level--;
					roomIndex = m_DungeonEncounters[m_Level].Count - 1;
					continue;
				}
				roomIndex -= direction;
				break;
			}
		}
		// m_RoomIndex is left one below the room the walk reached. For example, forward by 2 from
		// room 2 through rooms 3 and 4 with context -1 reaches index 5 and stores 4. If room 4 has
		// a context instead, the walk stops there and stores 3.
		m_RoomIndex = roomIndex;
		m_RoomIndex--;
		if (direction == -1)
		{
			// A backward move regenerates every level from the session random. Rooms already
			// visited can therefore change while the position is kept.
			m_DungeonEncounters = GenerateDungeonEncounters(this, EncounterSession.Instance.m_Random);
		}
		uiGameTrackerHUD.Instance.ToggleGameTrackerMode(uiGameTrackerHUD.GameTrackerMode.Dungeon);
	}

	[PunRPC]
	public void ResetEncounterType()
	{
		m_EncounterType = EncounterType.Next;
		m_CurrentDungeonMiniEncounter = FTK_dungeonMiniEncounter.ID.None;
	}

	[PunRPC]
	public void EnterNewLevel()
	{
		// Moves to the start of the next level without checking that the level exists.
		m_Level++;
		m_RoomIndex = 0;
		uiGameTrackerHUD.Instance.ToggleGameTrackerMode(uiGameTrackerHUD.GameTrackerMode.Dungeon);
	}

	[PunRPC]
	public void SetLastEnemy(FTK_enemyCombat.ID _id)
	{
		// Received over RPC to record which enemy was the last source.
		m_LastSourceEnemy = _id;
	}

	public void NextEncounter(FTKPlayerID _fid)
	{
		RoomInfo roomInfo = m_DungeonEncounters[m_Level][m_RoomIndex];
		// Copies the room's object list, so later clears or edits of m_EncounterObjects leave the
		// stored room unchanged.
		if (roomInfo.m_Type == EncounterType.UnlockedChest || roomInfo.m_Type == EncounterType.LockedChest || roomInfo.m_Type == EncounterType.UnlockedChestMimic || roomInfo.m_Type == EncounterType.LockedChestMimic || roomInfo.m_Type == EncounterType.RoyalChest || roomInfo.m_Type == EncounterType.Door || roomInfo.m_Type == EncounterType.ExitRoom || roomInfo.m_Type == EncounterType.EmptyRoom)
		{
			m_EncounterObjects = new List<string>(roomInfo.m_EncounterObjects);
		}
		else if (roomInfo.m_Type == EncounterType.DungeonMiniEncounter || roomInfo.m_Type == EncounterType.Trap1 || roomInfo.m_Type == EncounterType.Trap2 || roomInfo.m_Type == EncounterType.Trap3 || roomInfo.m_Type == EncounterType.Enemy)
		{
			m_EncounterObjects = new List<string>(roomInfo.m_EncounterObjects);
		}
		else if (roomInfo.m_Type == EncounterType.Stair)
		{
			// Stairs carry no objects.
			m_EncounterObjects.Clear();
		}
		else
		{
			Debug.LogError("Unknown encounter type: " + roomInfo.m_Type);
		}
		m_EncounterType = roomInfo.m_Type;
		if (roomInfo.m_Type == EncounterType.Stair)
		{
			// The generated level index is mapped to its definition level, which can differ in
			// infinite dungeons. The stair message ID comes from that definition level.
			int definitionLevel = GetDungeonDefinition().GetDefinitionLevel(m_Level);
			m_EncounterContext = (int)GetDungeonDefinition().m_DungeonLevels[definitionLevel].m_StairMessageID;
		}
		else
		{
			m_EncounterContext = roomInfo.m_Context;
		}
	}

	public void EncounterCommon(FTKPlayerID _currentPlayer, ContinueFSM _cfsm)
	{
		// The party is everyone in the hex who has entered the dungeon and is not waiting to
		// respawn. It is counted first so the ID array can be sized exactly.
		int partyCount = 0;
		foreach (CharacterOverworld cow in m_HexLand.m_PlayersInHex)
		{
			if (!cow.m_WaitForRespawn && cow.m_EnteredDungeon)
			{
				partyCount++;
			}
		}
		FTKPlayerID[] party = new FTKPlayerID[partyCount];
		int partyIndex = 0;
		foreach (CharacterOverworld cow in m_HexLand.m_PlayersInHex)
		{
			if (!cow.m_WaitForRespawn && cow.m_EnteredDungeon)
			{
				party[partyIndex++] = cow.m_FTKPlayerID;
			}
		}
		CharacterOverworld currentCow = FTKHub.Instance.GetCharacterOverworldByFID(_currentPlayer);
		string victoryTitle = FTKHub.Localized<Google2u.TextMisc>(Google2u.TextMisc.rowIds.STR_lootVictory);
		string victoryMessage = FTKHub.Localized<Google2u.TextMisc>(Google2u.TextMisc.rowIds.STR_lootMessageCombat);
		switch (m_EncounterType)
		{
		// Plain chests use treasure-chest victory text. Mimic chests and every other type keep the
		// combat loot text.
		case EncounterType.LockedChest:
		case EncounterType.UnlockedChest:
		case EncounterType.RoyalChest:
			victoryTitle = FTKHub.Localized<Google2u.TextMisc>(Google2u.TextMisc.rowIds.STR_TreasureChest);
			victoryMessage = FTKHub.Localized<Google2u.TextMisc>(Google2u.TextMisc.rowIds.STR_TreasureChestMsg);
			break;
		}
		// With a caller FSM, the session starts through the RPC variant. Without one, it continues
		// the current player's turn FSM with the "encounterFinish" event.
		if (_cfsm != null)
		{
			EncounterSessionMC.Instance.InitiateCombateSessionRPC(_currentPlayer, party, GetDioramaCode(0), EncounterSessionMC.EncounterLocation.Dungeon, string.Empty, m_EncounterType, m_EncounterContext, FTKUtil.ListToArray(m_EncounterObjects), new HexLandID[1]
			{
				new HexLandID(m_HexLand)
			}, GameFlow.CombatType.Fight, null, 0, 0, 0, 0, 0, victoryTitle, victoryMessage, HexLandID.NullHexLandID, _cfsm);
		}
		else
		{
			EncounterSessionMC.Instance.InitiateCombateSession(_currentPlayer, party, GetDioramaCode(0), EncounterSessionMC.EncounterLocation.Dungeon, string.Empty, m_EncounterType, m_EncounterContext, FTKUtil.ListToArray(m_EncounterObjects), new HexLandID[1]
			{
				new HexLandID(m_HexLand)
			}, GameFlow.CombatType.Fight, null, 0, 0, 0, 0, 0, victoryTitle, victoryMessage, HexLandID.NullHexLandID, new ContinueFSM(currentCow.m_TurnEngage.Fsm, "encounterFinish", ContinueFSM.WaitClients.Self));
		}
	}

	[PunRPC]
	public void ClearedRoom()
	{
		// The first clear after a resume ends resume mode. If that encounter was the fake empty
		// room, the method returns without advancing, so the real room comes next.
		if (EncounterSession.Instance.m_IsFirstEncounterAfterResume)
		{
			EncounterSession.Instance.m_IsFirstEncounterAfterResume = false;
			if (GameLogic.Instance.GetCurrentCOW().IsMasterClient)
			{
				GameLogic.Instance.GetCurrentCOW().m_CharacterStats.m_SkipCheckEndTurnAction = true;
			}
			if (EncounterSession.Instance.m_IsFakeEmptyGeneratedAlready)
			{
				return;
			}
		}
		m_RoomIndex++;
		if (!string.IsNullOrEmpty(GetDBEntry().m_TotalRooms))
		{
			// The total-rooms statistic counts from level 1 onward, through
			// GetRoomOverallIndex(1).
			StatsAchievements.StatsAchievements.TryPlayerStatisticSetValue(GetDBEntry().m_TotalRooms, GetRoomOverallIndex(1));
		}
		// The method returns early unless the room just cleared was the last one in its level.
		if (m_RoomIndex != m_DungeonEncounters[m_Level].Count)
		{
			return;
		}
		m_RoomIndex = 0;
		m_Level++;
		if (!string.IsNullOrEmpty(GetDBEntry().m_LevelDepth))
		{
			StatsAchievements.StatsAchievements.TryPlayerStatisticSetValue(GetDBEntry().m_LevelDepth, m_Level);
		}
		// If the next level already exists, or the dungeon is finite, nothing more is done. For a
		// finite dungeon this leaves m_Level equal to the level count, which IsDungeonCleared
		// reports as cleared.
		if (m_DungeonEncounters.ContainsKey(m_Level))
		{
			return;
		}
		DungeonDefinition dungeonDefinition = GetDungeonDefinition();
		if (!dungeonDefinition.m_IsInfinite)
		{
			return;
		}
		DungeonDefinition.DungeonLevelLoop loop;
		int loopIndex = dungeonDefinition.GetDungeonLevelLoop(m_Level, out loop);
		int numLevelToGenerate = loop.GetNumLevelToGenerate();
		Debug.LogFormat("Generating Dungeon Level {0} based on def {1}.", m_Level, loopIndex);
		FTKRandom random = EncounterSession.Instance.m_Random;
		RoomDef.RoomsSoFar roomsSoFar = new RoomDef.RoomsSoFar();
		// Infinite dungeons generate a batch of levels starting at the new m_Level, using
		// consecutive definition levels from the loop's start index. Each level ends in a Stair.
		// For example, a loop generating 2 levels at m_Level 4 fills keys 4 and 5.
		for (int i = 0; i < numLevelToGenerate; i++)
		{
			int startLevelIndex = loop.m_StartLevelIndex + i;
			int difficulty = dungeonDefinition.GetDifficulty(m_ID, GetDungeonType(), m_HexLand.GetRealm(), m_Level + i, m_InstanceID);
			m_DungeonEncounters[m_Level + i] = dungeonDefinition.m_DungeonLevels[startLevelIndex].GenerateLevel(GameDefinition.Instance, this, roomsSoFar, difficulty, m_Level + i, random);
			m_DungeonEncounters[m_Level + i].Add(new RoomInfo(EncounterType.Stair));
		}
	}

	[PunRPC]
	public void SetClear()
	{
		// Marks the POI as cleared, turns off its effects, takes every player in the hex out of
		// the dungeon, and records the clear in the game definition data.
		DeactivateHex();
		ActiveFxToggle(false, false);
		PoiEffectToggle(false);
		m_EncounterObjects.Clear();
		m_EncounterType = EncounterType.Cleared;
		SetAllEnteredDungeon(false);
		GameDefinition.Instance.m_GameDefData.AddClearedDungeon(this);
	}

	[PunRPC]
	public void SetAllEnteredDungeon(bool _entered)
	{
		// Applies to every character in the hex, whether or not they are alive.
		foreach (CharacterOverworld cow in m_HexLand.m_PlayersInHex)
		{
			cow.SetEnteredDungeon(_entered);
		}
	}

	public DungeonType GetDungeonType()
	{
		return m_Type;
	}

	public int GetDungeonLootLevel()
	{
		// Loot level is half the current level's difficulty, clamped to 0..4. Integer division
		// means difficulty 7 gives 3, and difficulty 12 or more gives 4.
		int lootLevel = GameDefinition.Instance.GetDungeonDifficultyLevel(m_ID, GetDungeonType(), m_HexLand.GetRealm(), m_Level, m_InstanceID);
		lootLevel = Mathf.Clamp(lootLevel / 2, 0, 4);
		Debug.Log("Dungeon Loot Lvl: " + lootLevel);
		return lootLevel;
	}

	[PunRPC]
	public void SetEncounterObjects(int _encounterType, string[] _enemyType)
	{
		// Receives the broadcasts sent by Encounter and EncounterCheat.
		m_EncounterType = (EncounterType)_encounterType;
		m_EncounterObjects = FTKUtil.ArrayToList(_enemyType);
	}

	[PunRPC]
	public void UpdateEnemy(string[] _enemyTypes)
	{
		// Replaces only the object names and leaves the encounter type as it is.
		m_EncounterObjects = FTKUtil.ArrayToList(_enemyTypes);
	}

	public bool DisplayDungeonWarning(CharacterOverworld _source)
	{
		// Averages the player levels of the party that would load in and compares the rounded
		// result with the difficulty of the current level. For example, players at levels 3 and 5
		// average 4, so a difficulty of 5 triggers the warning. The party always contains the
		// source, so the divisor is at least 1.
		float partyLevel = 0f;
		List<FTKPlayerID> loadPartyPlayers = GetLoadPartyPlayers(_source);
		foreach (FTKPlayerID playerID in loadPartyPlayers)
		{
			CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(playerID);
			partyLevel += (float)cow.m_CharacterStats.m_PlayerLevel;
		}
		partyLevel /= (float)loadPartyPlayers.Count;
		int dungeonDifficultyLevel = GameDefinition.Instance.GetDungeonDifficultyLevel(m_ID, GetDungeonType(), m_HexLand.GetRealm(), m_Level, m_InstanceID);
		return FTKUtil.RoundToInt(partyLevel) < dungeonDifficultyLevel;
	}

	private bool EntirePartyReady(CharacterOverworld _source)
	{
		// Harazuel never waits for the party.
		if (m_ID == FTK_dungeonEncounter.ID.Harazuel)
		{
			return true;
		}
		List<FTKPlayerID> loadPartyPlayers = GetLoadPartyPlayers(_source);
		int missingCount = 0;
		foreach (CharacterOverworld characterOverworld in FTKHub.Instance.m_CharacterOverworlds)
		{
			if (loadPartyPlayers.Contains(characterOverworld.m_FTKPlayerID))
			{
				continue;
			}
			// Under permadeath, characters waiting to respawn are not required. Every other
			// character outside the load party counts as missing.
			if (GameFlow.Instance.IsPermaDeath && characterOverworld.m_WaitForRespawn)
			{
				continue;
			}
			missingCount++;
		}
		return missingCount == 0;
	}

	public override List<FTKPlayerID> GetLoadPartyPlayers(CharacterOverworld _source)
	{
		List<FTKPlayerID> party = new List<FTKPlayerID>();
		// The source is always listed first.
		party.Add(_source.m_FTKPlayerID);
		if (m_ID == FTK_dungeonEncounter.ID.Harazuel)
		{
			// Harazuel takes every other character that is not waiting to respawn, wherever they
			// are. Other dungeons take the players in the source's realm.
			foreach (CharacterOverworld characterOverworld in FTKHub.Instance.m_CharacterOverworlds)
			{
				if (characterOverworld != _source && !characterOverworld.m_WaitForRespawn)
				{
					party.Add(characterOverworld.m_FTKPlayerID);
				}
			}
		}
		else
		{
			party.AddRange(GameLogic.Instance.GetOtherPlayersInSameRealm(_source));
		}
		return party;
	}

	public override void OnPlayerEnter(CharacterOverworld _cow)
	{
		base.OnPlayerEnter(_cow);
	}

	public override bool ShowLocationMenu()
	{
		// The menu is hidden when the dungeon is cleared, the party is not gathered, or the
		// dungeon is locked.
		if (m_Deactivated || !EntirePartyReady(GameLogic.Instance.GetCurrentCOW()))
		{
			return false;
		}
		return !m_Locked;
	}

	public void OnLoadInfiniteDungeon()
	{
		// Every player becomes the party. A new random generator is created for this dungeon run.
		List<FTKPlayerID> playerIDs = new List<FTKPlayerID>(FTKHub.Instance.m_PlayersOverworldByFID.Keys);
		FTKPlayerID[] party = FTKUtil.ListToArray(playerIDs);
		RPCAllSelf("PartyEnterHex", party);
		m_DungeonRandom = new FTKRandom();
		m_DungeonEncounters = GenerateDungeonEncounters(this, m_DungeonRandom);
		m_RoomIndex = 0;
		m_Level = 0;
		// The generated layout and the reset position are synced so every client starts at level
		// 0, room 0 of the same layout.
		SyncMember(m_DungeonEncounters);
		SyncMembers("m_RoomIndex", "m_Level");
	}

	public void OnLoadParty(CharacterOverworld _cow)
	{
		List<FTKPlayerID> loadPartyPlayers = GetLoadPartyPlayers(_cow);
		FTKPlayerID[] party = FTKUtil.ListToArray(loadPartyPlayers);
		RPCAllSelf("PartyEnterHex", party);
		// Ends the turn and closes the location menu before generating the dungeon for the loaded
		// party.
		FTKHub.Instance.EndTurn();
		_cow.m_TurnEngage.SendEvent("movementFinish");
		uiLocationMenuDisplay.Instance.Shutdown();
		m_DungeonRandom = new FTKRandom();
		m_DungeonEncounters = GenerateDungeonEncounters(this, m_DungeonRandom);
		m_RoomIndex = 0;
		m_Level = 0;
		SyncMember(m_DungeonEncounters);
		SyncMembers("m_RoomIndex", "m_Level");
	}

	public override void SetMenuEntryAppearance(CharacterOverworld _cow, bool _isStartOfTurn, uiLocationMenuEntry _entry, bool _isPeep)
	{
		base.SetMenuEntryAppearance(_cow, _isStartOfTurn, _entry, _isPeep);
		string methodName = _entry.m_MethodInfo.Name;
		// When only peeking at the location menu, the entry that loads the party is disabled.
		if (methodName != null && methodName == "OnLoadParty" && _isPeep)
		{
			_entry.DisableButton();
		}
	}

	public string GetOverrideDungeonDio(int _level)
	{
		// Follows the same scan as the display overrides: the last key at or below the level wins.
		// It returns null when no key qualifies or no overrides exist.
		if (GetDungeonDefinition().m_DioramaOverride.Count > 0)
		{
			string dioramaCode = null;
			foreach (KeyValuePair<int, string> levelOverride in GetDungeonDefinition().m_DioramaOverride)
			{
				if (_level >= levelOverride.Key)
				{
					dioramaCode = levelOverride.Value;
					continue;
				}
				break;
			}
			return dioramaCode;
		}
		return null;
	}

	public DioramaDungeon GetDioramaPrefab(int _level)
	{
		// Looks up the diorama for that level's code and casts it to the dungeon diorama type.
		Diorama diorama = DioramaManager.Instance.m_DioramaTable[GetDioramaCode(_level)];
		return (DioramaDungeon)diorama;
	}

	public override void StateDataSerializePrepare()
	{
		base.StateDataSerializePrepare();
		// Drawing the seed advances m_DungeonRandom. After a load, numbers continue from the new
		// seed rather than from the saved generator state.
		m_DungeonSeed = m_DungeonRandom.Next();
	}

	public override void StateDataDeserializeDone()
	{
		base.StateDataDeserializeDone();
		// A saved seed of zero falls back to a fixed seed.
		if (m_DungeonSeed == 0)
		{
			m_DungeonRandom = new FTKRandom(6789);
		}
		else
		{
			m_DungeonRandom = new FTKRandom(m_DungeonSeed);
		}
	}

	public int GetRoomOverallIndex(int _startLevel = 0)
	{
		// Sums the room counts of the generated levels from _startLevel up to the level before
		// m_Level, then adds m_RoomIndex. Stair rooms are included. For example, at level 2 room 3
		// with levels of 5 and 6 rooms, the result is 14 from level 0 and 9 from level 1.
		if (m_Level < _startLevel)
		{
			return 0;
		}
		int roomCount = 0;
		for (int i = _startLevel; i < m_Level; i++)
		{
			if (m_DungeonEncounters.ContainsKey(i))
			{
				roomCount += m_DungeonEncounters[i].Count;
			}
		}
		return roomCount + m_RoomIndex;
	}
}
