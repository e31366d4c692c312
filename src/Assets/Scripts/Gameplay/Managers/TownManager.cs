/*
 * Builds shop stock for towns, dungeons and NPCs from per-shop-type pools of item categories,
 * refreshes town markets and side quests, and charges gold for town services. Initialize turns
 * each key of m_ShopDictionarys into its own shuffled ShuffleLootDrop deck, so that dictionary
 * must be filled before Initialize runs. UpdateTurn advances every town, then on the first round
 * or when the progression tier rises lets each town's refresh rules decide whether its market and
 * side quest are renewed. CreateShopInventory calls GenerateUniqueShopItem repeatedly, and each
 * call adds one not-yet-stocked item to both of the POI's stock stores.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GridEditor;

public class TownManager : GameLogicManagerBase
{
    // GUI STUFF======================================
    [Serializable]
    public class ShuffleLootDrop
    {
        /// <summary>
        /// Position of the next drop in m_ShuffleDrops; the list works like a deck, so each
        /// category is handed out once per pass before any repeats.
        /// </summary>
        public int m_ShuffleIndex;
        public TownManager.ShopType m_Type;
        public List<FTK_itembase.ObjectType> m_ShuffleDrops = new List<FTK_itembase.ObjectType>();

        /// <summary>
        /// Copies the shared category array into this object's own list, so the shuffle never
        /// reorders m_ShopDictionarys; a shop type missing from that dictionary makes the indexer
        /// throw KeyNotFoundException.
        /// </summary>
        public ShuffleLootDrop(TownManager _manager, TownManager.ShopType _shoptype)
        {
            foreach (FTK_itembase.ObjectType drop in _manager.m_ShopDictionarys[_shoptype])
            {
                m_ShuffleDrops.Add(drop);
            }
            m_Type = _shoptype;
            m_ShuffleIndex = 0;
            m_ShuffleDrops.Shuffle(null);
        }

        public FTK_itembase.ObjectType GetShuffleDropType()
        {
            // When the deck is used up it is reshuffled and restarts at 0: with 3 categories,
            // calls 1 to 3 return each once and call 4 starts a new random order. With an empty
            // list the read below throws ArgumentOutOfRangeException even after the reset.
            if (m_ShuffleIndex >= m_ShuffleDrops.Count)
            {
                m_ShuffleIndex = 0;
                m_ShuffleDrops.Shuffle(null);
                Debug.Log("Shuffle " + m_Type.ToString());
            }
            FTK_itembase.ObjectType result = m_ShuffleDrops[m_ShuffleIndex];
            ++m_ShuffleIndex;
            return result;
        }
    }

    [FullInspector.InspectorDivider()]
    [FullInspector.InspectorHeader("Service Costs")]
    public int m_BaseInnCost;
    public int m_BaseMeditationCost;
    public int m_BaseHealerCost;
    public int m_BasePriestCost;

    // GUI STUFF======================================




    // Data Driven Stuff Here NO GUI STUFF

    public enum ShopType
    {
        None = -1,
        Weapon = 0,
        Magic = 1,
        Armor = 2,
        All = 3,
        Herbs = 4,
        Scrolls = 5,
        Candy = 6,
        Tools = 7,
        Consumables = 8,
        DropArmory = 9,
        DropAll = 10,
        DropMagic = 11,
        DropConsumables = 12

    };
     
    /// <summary>
    /// Maps each shop type to the item categories it sells; GenerateUniqueShopItem indexes it
    /// directly, so any shop type passed there must be a key.
    /// </summary>
    public Dictionary<ShopType, FTK_itembase.ObjectType[]> m_ShopDictionarys;

    /// <summary>
    /// One deck per key of m_ShopDictionarys, rebuilt from scratch by every Initialize call.
    /// </summary>
    public Dictionary<ShopType, ShuffleLootDrop> m_ShuffleDictionarys = new Dictionary<ShopType, ShuffleLootDrop>();

    /// <summary>
    /// One armor list per item level; GetSimpleArmorItems picks the row using the progression
    /// tier's m_ItemLevel.
    /// </summary>
    public FTK_itembase.ID[][] m_SimpleArmorTiers;
    public FTK_itembase.ID[] m_PortStaples;
    public FTK_itembase.ID[] m_BoatTiers;
    public FTK_itembase.ID[] m_FishMarketItems;

    [FTKSerialize]
    public List<FTK_itembase.ID> m_ActiveArtifactItems = new List<FTK_itembase.ID>();
    protected override void Awake()
    {
        base.Awake();
    }





    /// <summary>
    /// Runs for new and loaded games alike, so every call clears the decks and starts each one from
    /// a fresh shuffle at index 0.
    /// </summary>
    public override void Initialize(bool _isLoadGame)
    {
        m_ShuffleDictionarys.Clear();
        foreach (ShopType shoptype in m_ShopDictionarys.Keys)
        {
            m_ShuffleDictionarys.Add(shoptype, new ShuffleLootDrop(this, shoptype));
        }
    }

    public override void UpdateTurn(bool _isNewRound)
    {
        // True only in round 0 and only when this update starts a new round; round 0 with
        // _isNewRound false gives false.
        bool isFirstRound = GameFlow.Instance.m_RoundCount == 0 ? _isNewRound : false;

        // REFRESH STOCKS!
        List<MiniHexInfo> towns = GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Town);
        // The foreach casts each MiniHexInfo to MiniHexTown, so any entry of another type in the
        // town list would throw InvalidCastException.
        foreach (MiniHexTown hexTown in towns)
        {
            hexTown.UpdateTurn(_isNewRound);
        }


        // Shops refresh on the first round or when the current tier is above the stored one. The
        // stored tier is raised at the same time, so each tier triggers only once: stored 1 and
        // current 2 refreshes and stores 2, and the next turn at tier 2 does not refresh.
        bool updateShop = false;
        if (isFirstRound)
        {
            updateShop = true;
        }
        else
        {
            FTK_progressionTier.ID newTier = GameDefinition.Instance.GetGameStage().GetCurrentProgressionTier();
            if (newTier > (FTK_progressionTier.ID)GameDefinition.Instance.m_GameDefData.m_ProgressionTier)
            {
                updateShop = true;
                GameDefinition.Instance.m_GameDefData.m_ProgressionTier = (int)newTier;
            }
        }

        if (updateShop)
        {
            List<MiniHexInfo> towns2 = GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Town);
            foreach (MiniHexTown hexTown in towns2)
            {
                MiniHexTown town = hexTown;
                GameStage gameStage = GameDefinition.Instance.GetCappedStage(hexTown.m_HexLand.GetRealm());
                // The refresh rules decide per town from its history. The market rule gets 0 as
                // its last argument, while the quest rule gets m_QuestTaken.
                if (GameDefinition.Instance.m_MarketRefresh.IsActive(town, town.m_MarketRefreshHistory, 0) == true)
                {
                    hexTown.UpdateMarketItems();
                }
                if (GameDefinition.Instance.m_QuestRefresh.IsActive(town, town.m_QuestRefreshHistory, town.m_QuestTaken) == true)
                {
                    hexTown.UpdateSideQuest();
                }
            }
        }
    }

    public void SetTownLight(float _intensity)
    {
        List<MiniHexInfo> towns = GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Town);
        foreach (MiniHexTown hexTown in towns)
        {
            hexTown.SetLightIntensity(_intensity);
        }
    }

    /// <summary>
    /// Converts the tier to an item level through the tier database and returns that level's armor
    /// row as a list; a level outside m_SimpleArmorTiers throws.
    /// </summary>
    public List<FTK_itembase.ID> GetSimpleArmorItems(FTK_progressionTier.ID _tier)
    {
        FTK_progressionTier progressionSID = FTK_progressionTierDB.Get(_tier);
        int tier = progressionSID.m_ItemLevel;
        return m_SimpleArmorTiers[tier].ArrayToList();
    }

    // create specific shop, for npcs
    public void CreateSpecificInventory(MiniHexInfo _poi, FTK_itembase.ID[] _items)
    {
        // Both stock stores are created on first use: m_ShopItemStock keeps the starting count per
        // ID and m_ShopItemStockCurrent receives the same ID and count.
        if (_poi.m_ShopItemStock == null)
        {
            _poi.m_ShopItemStock = new Dictionary<FTK_itembase.ID, int>();
        }

        if (_poi.m_ShopItemStockCurrent == null)
        {
            _poi.m_ShopItemStockCurrent = new ItemContainer();
        }

        foreach (FTK_itembase.ID id in _items)
        {
            int stock = 0;
            int val = 0;
            // IDs found in the items database take their stock from it; every other ID is looked
            // up in the weapon stats database.
            if (FTK_itemsDB.GetDB().IsContainID(id.ToString()))
            {
                stock = FTK_itemsDB.GetDB().GetEntry(id)._shopStock;
                val = FTK_itemsDB.GetDB().GetEntry(id)._goldValue;
            }
            else
            {
                stock = FTK_weaponStats2DB.GetDB().GetEntry(id)._shopStock;
                val = FTK_weaponStats2DB.GetDB().GetEntry(id)._goldValue;
            }
         
            // add to the shop in this order
            _poi.m_ShopItemStock[id] = stock;
            _poi.m_ShopItemStockCurrent.Add(id, stock);
        }
    }

    /// <summary>
    /// _maxItems is an upper bound. The loop stops early once GenerateUniqueShopItem finds no
    /// candidate, and a value of 0 or less adds nothing but still creates the stock stores.
    /// </summary>
    public void CreateShopInventory(int _maxItems, TownManager.ShopType _shop, MiniHexInfo _poi, bool _townMarket, bool _nightMarket, bool _dungeonMerch = false, string _marketLookup="")
    {
        if (_poi.m_ShopItemStock == null)
        {
            _poi.m_ShopItemStock = new Dictionary<FTK_itembase.ID, int>();
        }

        if (_poi.m_ShopItemStockCurrent == null)
        {
            _poi.m_ShopItemStockCurrent = new ItemContainer();
        }

        bool isEndDungeon = false;

        // Only a dungeon whose ID equals GameDefinition's m_EndDungeon counts as the end dungeon;
        // the item filter then drops entries flagged m_FilterEndDungeon.
        if (_poi is MiniHexDungeon)
        {
            MiniHexDungeon poi = _poi as MiniHexDungeon;
            if (GameDefinition.Instance.m_EndDungeon == poi.m_ID)
            {
                isEndDungeon = true;
            }
        }

        //get our item level to make sure it is not too strong with progressionSID tier
        int itemLevel = GameDefinition.Instance.GetGameStage().GetItemLevel();
        // The item level comes from the global game stage, not from this POI's realm, and the same
        // value is used for every pick.
        for (int i = 0; i < _maxItems; ++i)
        {
            if(!GenerateUniqueShopItem(_shop, itemLevel, _poi, _townMarket, _nightMarket, _dungeonMerch, isEndDungeon, _marketLookup))
            {
                break;//no more items
            }
        }
    }

    /// <summary>
    /// Gathers every item in the shop's categories, keeps those that pass the filters, and stocks
    /// one of them chosen uniformly at random. It returns false when nothing passes. Because IDs
    /// already in m_ShopItemStock are skipped, each successful call adds a different ID.
    /// </summary>
    private bool GenerateUniqueShopItem(TownManager.ShopType _shop, int _level, MiniHexInfo _poi, bool _townMarket, bool _nightMarket, bool _dungeonMerch, bool _endDungeon, string _marketLookUp)
    {
        List<FTK_itembase> itemList = new List<FTK_itembase>();
        // A category listed twice in the shop's array adds its items twice, which doubles their
        // chance of being picked.
        for (int i = 0; i < m_ShopDictionarys[_shop].Length; ++i)
        {
            itemList.AddRange(FTKHub.Instance.m_ItemsByCategory[m_ShopDictionarys[_shop][i]]);
        }

        //create filter list
        List<FTK_itembase> filterList = new List<FTK_itembase>();
        foreach (FTK_itembase stats in itemList)
        {
            //filter out items of incorrect level
            if (_level >= stats.m_MinLevel && _level <= stats.m_MaxLevel)
            {
                //filter out duplicates
                FTK_itembase.ID itemID = FTK_itembase.GetEnum(stats.m_ID);
                if (_poi.m_ShopItemStock.ContainsKey(itemID)) continue;
                if (FTK_itemsDB.GetDB().IsItemUnlocked(itemID) == false) continue;

                // filter out candy from end dungeon
                if (_endDungeon == true && stats.m_FilterEndDungeon) continue;

                // filter out donotdrop
                if (GameDefinition.Instance.m_DontDropItems.Contains(itemID)) continue;
                // An item passes if it matches any requested market flag. With _townMarket and
                // _nightMarket both true, an item flagged only m_NightMarket passes; with all
                // three flags false nothing passes and the call returns false.
                bool itemPass = false;
                
                //filter for shop type filler stocks
                if (_townMarket == true)
                {
                    if (stats.m_TownMarket == true)
                    {
                        itemPass = true;
                    }
                }
                //filter for shop type filler stocks
                if (_nightMarket == true)
                {
                    if (stats.m_NightMarket == true)
                    {
                        itemPass = true;
                    }
                }
                //filter dungeon shop for merchTier1
                if (_dungeonMerch == true)
                {
                    if (stats.m_DungeonMerchant == true)
                    {
                        itemPass = true;
                    }
                }
                if (itemPass == true)
                {
                    filterList.Add(stats);
                }
            }
        }

        if (filterList.Count > 0)
        {
            // The int overload of UnityEngine.Random.Range excludes the upper bound, so the index
            // is in [0, Count).
            int rndIndex = UnityEngine.Random.Range (0, filterList.Count);
            FTK_itembase.ID itemID = FTK_itembase.GetEnum(filterList[rndIndex].m_ID);

            int stock = 0;
            int val = 0;
            if (FTK_itemsDB.GetDB().IsContainID(itemID.ToString()))
            {
                stock = FTK_itemsDB.GetDB().GetEntry(itemID)._shopStock;
                val = FTK_itemsDB.GetDB().GetEntry(itemID)._goldValue;
            }
            else
            {
                stock = FTK_weaponStats2DB.GetDB().GetEntry(itemID)._shopStock;
                val = FTK_weaponStats2DB.GetDB().GetEntry(itemID)._goldValue;
            }

            // override stock for market properties
            GameDefinition.MarketProperties marketProperties = GameDefinition.Instance.GetMarketLookUpProperties(_marketLookUp);
            // A market override replaces the database stock only for IDs it lists; when no
            // properties are found, the database stock is kept.
            if (marketProperties != null)
            {
                if (marketProperties.m_ItemQuantityOverride.ContainsKey(itemID))
                {
                    stock= marketProperties.m_ItemQuantityOverride[itemID];
                }
            }

            // Both stores start with the same count for the new ID.
            _poi.m_ShopItemStock[itemID] = stock;
            _poi.m_ShopItemStockCurrent.Add(itemID, stock);
            return true;
        }
        else
        {
            return false;
        }
    }

    // Town Services
    public void StayAtInn(CharacterOverworld _cow, MiniHexInfo _town)
    {
        // The town's service cost for this character is negated to deduct gold. There is no
        // affordability check in this method, and the inn stay itself is recorded only by
        // incrementing m_InnQue.
        _cow.m_CharacterStats.ChangeGold(-_town.GetServiceCost(MiniHexServiceType.Inn, _cow), true, true);
        _cow.m_CharacterStats.m_InnQue++;
        _cow.OnServiceUse();
    }

    // Town Services
    public void Meditation(CharacterOverworld _cow, MiniHexInfo _town)
    {
        _cow.m_CharacterStats.ChangeGold(-_town.GetServiceCost(MiniHexServiceType.Meditation, _cow), true, true);
        // Sets focus to MaxFocus rather than adding a fixed amount.
        _cow.m_CharacterStats.UpdateFocusPoints(_cow.m_CharacterStats.MaxFocus, true);
        _cow.OnServiceUse();
    }

    // Town Services
    public void VisitHealer(CharacterOverworld _cow, MiniHexInfo _town)
    {
        _cow.m_CharacterStats.ChangeGold(-_town.GetServiceCost(MiniHexServiceType.Healer, _cow), true, true);
        _cow.m_CharacterStats.PlayerFullHeal2(true);
        _cow.OnServiceUse();
    }

    // Town Services
    public void VisitPriest(CharacterOverworld _cow, MiniHexInfo _town)
    {
        _cow.m_CharacterStats.ChangeGold(-_town.GetServiceCost(MiniHexServiceType.Priest, _cow), true, true);
        _cow.m_CharacterStats.RemoveAllActiveCurses(true);
        _cow.OnServiceUse();
    }

    // Town Services
    public void OnRepairBoat(CharacterOverworld _cow, MiniHexInfo _poi)
    {
        // Gold is deducted only when CanAfford passes; otherwise the method returns and no boat is
        // repaired.
        int priceRepos = _poi.GetServiceCost(MiniHexServiceType.BoatRepair, _cow);
        if (_cow.m_CharacterStats.CanAfford(priceRepos))
        {
            _cow.m_CharacterStats.ChangeGold(-priceRepos, true, true);
        }
        else
        {
            return;
        }

        List<MiniHexBoat> boats = _poi.GetRepairBoats();
        foreach (MiniHexBoat boat in boats)
        {
            // Each boat is set to its database m_BoatHealth through an RPC to all clients
            // including this one, and OnLeaveOrEndTurn runs once per repaired boat.
            boat.RPCAllSelf("RepairBoat", boat.GetDBEntry().m_BoatHealth);
            _poi.OnLeaveOrEndTurn(_cow);
        }
    }
}
