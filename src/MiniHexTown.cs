/*
 * Models a town on the hex map with a market, side quests, services and an optional boat launch.
 * Awake2 reads the town ID from network instantiation data, registers the start POI, creates its
 * name tag and finds its night light. UpdateMarketItems and UpdateSideQuest rebuild the stock and
 * quest offers and set the "new" icon counters. UpdateTurn counts those counters down each round,
 * and the quest list is sent to other clients by RPC. Entering the town first passes through
 * PreShowLocationMenu, which can detour into a boat-launch choice that keeps the caller's
 * ContinueFSM in m_StoredContinueFSM until the launch finishes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GridEditor;

public class MiniHexTown : MiniHexInfo
{
    /// <summary>
    /// Index into the PhotonView instantiation data; the town ID is read from slot 3.
    /// </summary>
    public enum InstantiationDataTown
    {
        TownID = 3,
        COUNT
    }

    /// <summary>
    /// Inn, healer, priest and meditation are offered in every town; shore towns get these plus
    /// boat repair through ServicesWithRepair.
    /// </summary>
    private static MiniHexServiceType[] BaseServices = new MiniHexServiceType[]{ MiniHexServiceType.Inn,
                                                                                MiniHexServiceType.Healer,
                                                                                MiniHexServiceType.Priest,
                                                                                MiniHexServiceType.Meditation,
                                                                               };
    /// <summary>
    /// Built lazily by GetServices on first use and then shared by all shore towns, because the
    /// field is static.
    /// </summary>
    private static MiniHexServiceType[] ServicesWithRepair = null;

    //these are for save / load
    [FTKSerialize]
    public FTK_townStats.ID m_ID;
    [FTKSerialize]
    private bool m_CheatStartStock;

    /// <summary>
    /// Rounds left to show the new-quest and new-shop icons. A refresh sets each to a VisualParams
    /// round count, UpdateTurn lowers them by one per round down to zero, and they are synced by
    /// member name.
    /// </summary>
    [FTKSerialize, ExplicitSync]
    public int m_NewQuestCounter = 0;
    [FTKSerialize, ExplicitSync]
    public int m_NewShopCounter = 0;

    /// <summary>
    /// Running counts of market and quest refreshes, used only in the log lines.
    /// </summary>
    [FTKSerialize]
    public int m_MarketRefreshHistory = 0;
    [FTKSerialize]
    public int m_QuestRefreshHistory = 0;

    /// <summary>
    /// IDs of the side quests currently offered here; UpdateSideQuest rebuilds it and
    /// RemoveQuestRPC empties it.
    /// </summary>
    [FTKSerialize]
    public List<int> m_QuestList = new List<int>();

    /// <summary>
    /// Incremented on every client each time RemoveQuestRPC runs.
    /// </summary>
    [FTKSerialize]
    public int m_QuestTaken = 0;

    public Light m_NightLight = null;

    /// <summary>
    /// The ContinueFSM passed to PreShowLocationMenu when the boat prompt is shown. The accept path
    /// resumes it later, after the player has picked a boat.
    /// </summary>
    private ContinueFSM m_StoredContinueFSM = null;

    [NonSerialized]
    public uiPoiNameTag m_NameTag;

    public override void Awake2()
    {
        base.Awake2();
        m_ID = (FTK_townStats.ID)m_PhotonView.instantiationData[(int)InstantiationDataTown.TownID];

        // When the game definition marks this town as the start POI, it is recorded on the hub.
        if(GameDefinition.Instance.IsStartPOI(this))
        {
            FTKHub.Instance.m_StartPOI = this;
        }

        // The name tag is created only once, under the shared name-tag container, and is bound to
        // this town.
        if (m_NameTag == null)
        {
            m_NameTag = Instantiate(FTKUI.Instance.m_PoiNameTagPrefab);
            m_NameTag.transform.SetParent(FTKUI.Instance.m_PoiNameTags.transform, false);
            m_NameTag.transform.localScale = Vector3.one;
            m_NameTag.Initialize(this);
        }

        m_HexLand.name = m_ID.ToString();

        // The night light is optional and is found by child name; SetLightIntensity checks for
        // null before using it.
        Transform lightTransform = m_HexLand.m_HexInfo.transform.Find("nightLightHex");
        if(lightTransform != null)
        {
            m_NightLight = lightTransform.GetComponent<Light>();
        }

        InstantiateLockFX(FTKHex.Instance.m_FxQuestLock);
    }

    public override void Initialize()
    {
        base.Initialize();
        // The lock effect created in Awake2 is shown only while the town is locked.
        m_LockFx.SetActive(m_Locked);

        // A loaded stock that lacks pipeUpgrade gets one added, with both max and current set to
        // 1, matching UpdateMarketItems, which always adds it.
        if (m_IsDeserializing)
        {
            if (!m_ShopItemStock.ContainsKey(GridEditor.FTK_itembase.ID.pipeUpgrade))
            {
                m_ShopItemStock.Add(GridEditor.FTK_itembase.ID.pipeUpgrade, 1);
                m_ShopItemStockCurrent.Add(GridEditor.FTK_itembase.ID.pipeUpgrade, 1);
            }
        }
    }

    /// <summary>
    /// Three cases: a locked town shows a message and goes no further, and a character with a boat
    /// item gets the launch prompt or an error. Any other character goes on to the base menu. With
    /// a boat, a vacant water neighbor is needed for launching.
    /// </summary>
    public override void PreShowLocationMenu(CharacterOverworld _cow, bool _isStartTurn, ContinueFSM _cfsm)
    {
        if(m_Locked)
        {
            string message = "This town is not accessible";
            MessageCoordinator.Instance.CoordinateMsg(_cfsm, MessageCoordinator.MessageType.GlobalMessageCOW, message, 0.0f);
        }
        else if(_cow.HasInventoryBoatItem())
        {   
            if(m_HexLand.HasVacantWaterNeighbor())
            {
                string message = FTKHub.Localized<Google2u.TextMisc>("STR_LaunchBoatMessage");
                string item = FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_StoryQuestColor, true, FTKHub.Localized<Google2u.TextItems>("STR_boatGeneric"));
                message = string.Format(message, item);
                ContinueFSM cfsmConfirmBoat = new ContinueFSM(OnAcceptBoatLaunch, ContinueFSM.WaitClients.Self);
                // Declining the boat prompt resumes the caller's FSM directly, and accepting it
                // goes through OnAcceptBoatLaunch, which later resumes the stored copy.
                ContinueFSM cfsmFast = _cfsm;

                m_StoredContinueFSM = _cfsm;

                FTKUI.Instance.m_GlobalMessage.InitializeChoiceMessage(message, cfsmConfirmBoat, cfsmFast, 0.0f);
            }
            else
            {
                MessageCoordinator.Instance.CoordinateMsg(_cfsm, MessageCoordinator.MessageType.GlobalMessageCOW, FTKHub.Localized<Google2u.TextMisc>("STR_LaunchBoatError"), 0.0f);
            }
        }
        else
        {
            base.PreShowLocationMenu(_cow, _isStartTurn, _cfsm);
        }
    }

    public override bool ShowLocationMenu()
    {
        if (m_Locked)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The in-range display is drawn only while a siege quest is active; hiding the menu always
    /// clears it.
    /// </summary>
    public override void OnShowLocationMenu(CharacterOverworld _cow)
    {
        if (HasSiegeQuest())
        {
            DrawInRange(true, false);
        }
    }

    public override void OnHideLocationMenu()
    {
        DrawInRange(false, false);
    }

    /// <summary>
    /// With exactly one boat choice, the boat is removed from the backpack and a BuyDoneRPC is sent
    /// with a price of 0 before the stored FSM resumes. Any other count, including zero, opens the
    /// choose menu, which resumes the stored FSM through ChooseRewardCompleteStoredFSM.
    /// </summary>
    public void OnAcceptBoatLaunch()
    {
        CharacterOverworld currentCow = GameLogic.Instance.GetCurrentCOW();
        List<MultiChoose> boatChoices = currentCow.m_CharacterStats.GetAllBoatLaunchChoices();
        if (boatChoices.Count == 1)
        {
            currentCow.RemoveItemFromBackpack(boatChoices[0].m_Item);
            RPCAllSelf("BuyDoneRPC", currentCow.m_FTKPlayerID, boatChoices[0].m_Item, 0, false);
            m_StoredContinueFSM.Continue();
        }
        else
        {
            FTKUI.Instance.m_ChooseRewardMenu.InitializeLaunchBoat(GameLogic.Instance.GetCurrentCOW(), new ContinueFSM(ChooseRewardCompleteStoredFSM, ContinueFSM.WaitClients.Self));
        }
    }

    /// <summary>
    /// Hands the chosen value and the FSM saved in PreShowLocationMenu to the shared accept
    /// handler.
    /// </summary>
    void ChooseRewardCompleteStoredFSM(object _v)
    {
        uiChooseRewardMenu.AcceptChooseReward(_v, m_StoredContinueFSM);
    }

    public override bool ShowInRange()
    {
        return HasSiegeQuest();
    }

    public override string GetIDString()
    {
        return m_ID.ToString();
    }

    public override MenuPOIDisplayValues GetMenuDisplayValues()
    {
        MenuPOIDisplayValues displayValues = new MenuPOIDisplayValues(this);
        // A siege quest replaces the usual town popup and lore text with the siege versions.
        if(HasSiegeQuest())
        {
            displayValues.m_Top = FTKHub.Localized<Google2u.TextLore>("STR_siegeTownPopup");
            displayValues.m_Bottom = FTKHub.Localized<Google2u.TextLore>("STR_siegeLore");
        }
        else
        {
            displayValues.m_Top = FTKHub.Localized<Google2u.TextLore>("STR_" + GetIDString() + "Popup");
            displayValues.m_Bottom = FTKHub.Localized<Google2u.TextLore>("STR_TownLore");
        }

        return displayValues;
    }

    public override PoiProfile GetPOIProfile()
    {
        PoiProfile profile = new PoiProfile();
        profile.m_Title = GetPOIDisplayValue();

        if (HasSiegeQuest())
        {
            profile.m_Effect = FTKHub.Localized<Google2u.TextLore>("STR_siegeTownPopup");
        }
        else
        {
            // The effect key is built from the base class's ID string, not from this class's
            // override.
            profile.m_Effect = FTKHub.Localized<Google2u.TextInfo>("STR_" + base.GetIDString() + "Effect");
        }
        profile.m_EffectColor = VisualParams.Instance.m_ColorTints.m_CharacterModTypeColor[GridEditor.FTK_characterModifier.ModType.StatMod];
        profile.m_StateLocked = m_Locked;

        return profile;
    }

    public override string GetBuyMenuDisplayTitle()
    {
        return FTKHub.Localized<Google2u.TextMenu>("STR_TownMarket");
    }

    public TownProperties GetTownProperties()
    {
        return GameDefinition.Instance.GetTownProperties(m_ID);
    }

    /// <summary>
    /// Adds the realm's town cost multiplier to the character's shop price modifier, and doubles
    /// the sum while the Bandit King is active. For example, 1.0 + 0.1 = 1.1 becomes 2.2.
    /// </summary>
    public override float GetCostMultiplier(CharacterOverworld _cow)
    {
        float priceMultiplier = GameDefinition.Instance.GetRealmProperties(m_HexLand.m_HexInfo.m_Realm).m_TownCostMultiplier + _cow.m_CharacterStats.ShopPriceModifier;
        if (HauntManager.IsBanditKingActive())
        {
            priceMultiplier += priceMultiplier;
        }
        return priceMultiplier;
    }

    [PunRPC]
    public void RestockItemsRPC()
    {
        foreach (FTK_itembase.ID id in m_ShopItemStock.Keys)
        {
            int amnt = m_ShopItemStockCurrent.GetItemCount(id);
            int max = m_ShopItemStock[id];
            if (amnt < max)
            {
                m_ShopItemStockCurrent.Add(id, 1);
            }
        }
    }

    /// <summary>
    /// A positive intensity turns the light on, and zero or below turns it off; towns without a
    /// night light ignore the call.
    /// </summary>
    public void SetLightIntensity(float _intensity)
    {
        if (m_NightLight)
        {
            m_NightLight.enabled = _intensity > 0;
            m_NightLight.intensity = _intensity;
        }
    }

    public override void UpdateTurn(bool _isNewRound)
    {
        base.UpdateTurn(_isNewRound);

        if (_isNewRound)
        {
            // The new-icon counters pause while a siege quest is active, but they are still synced
            // every new round.
            if (!HasSiegeQuest())
            {
                m_NewQuestCounter = Mathf.Max(m_NewQuestCounter - 1, 0);
                m_NewShopCounter = Mathf.Max(m_NewShopCounter - 1, 0);
            }

            SyncMembers("m_NewQuestCounter", "m_NewShopCounter");
        }
    }

    /// <summary>
    /// Throws away both the max-stock dictionary and the current container, then refills them from
    /// several sources. These are the difficulty staples, the realm staples, the simple armor for
    /// the current progression tier, pipeUpgrade, and boats on shore. Each item's amount comes from
    /// its _shopStock entry. The town's own shops are then generated, the stock is synced, and the
    /// new-shop icon is started.
    /// </summary>
    public void UpdateMarketItems()
    {
        m_MarketRefreshHistory++;
        Debug.Log(GetIDString() + " market refresh: " + m_MarketRefreshHistory);

        m_ShopItemStock = new Dictionary<GridEditor.FTK_itembase.ID, int>();
        m_ShopItemStockCurrent = new ItemContainer();

        List<FTK_itembase.ID> townItems = new List<FTK_itembase.ID>(GameFlow.Instance.GameDifficulty.m_TownStaples);
        townItems.AddRange(GridEditor.FTK_realmDB.GetDB().GetEntry(m_HexLand.m_HexInfo.m_Realm).m_TownStapleItems);
        townItems.AddRange(GameLogic.Instance.m_TownManager.GetSimpleArmorItems(GameDefinition.Instance.GetGameStage().GetCurrentProgressionTier()));
        townItems.Add(FTK_itembase.ID.pipeUpgrade);
        if (m_HexLand.IsShore())
        {
            townItems.AddRange(GetBoatItemsForSale());
        }
        foreach (GridEditor.FTK_itembase.ID id in townItems)
        {
            int num = GridEditor.FTK_itemsDB.GetDB().GetEntry(id)._shopStock;

            m_ShopItemStock[id] = num;
            m_ShopItemStockCurrent.Add(id, num);
        }

        for (int i = 0; i < GetTownDBEntry().m_Shops.Length; i++)
        {
            GameLogic.Instance.m_TownManager.CreateShopInventory(GetTownDBEntry().m_ItemsPerShop[i], GetTownDBEntry().m_Shops[i], this, true, false);
        }
        SyncShopStock();
        m_NewShopCounter = VisualParams.Instance.m_NewShopIconRound;
    }

    /// <summary>
    /// Fills m_QuestList up to the town's side-quest count. Each pass picks the first staple
    /// reward, in the dictionary's enumeration order, that has not been used yet and whose AssignTo
    /// fits this town. If none fits, the reward is None. A quest is kept only if it generated
    /// properly.
    /// </summary>
    public void UpdateSideQuest()
    {
        m_QuestRefreshHistory++;
        Debug.Log(GetIDString() + " side quest refresh: " + m_QuestRefreshHistory);

        GameStage stage = GameDefinition.Instance.GetGameStage();
        m_QuestList.Clear();

        int sideQuestsAvail = GameDefinition.Instance.GetTownProperties(m_ID).m_SideQuestsAvailable;

        List<Quest.Reward> generatedSideQuests = new List<Quest.Reward>();
        Quest.Reward sideQuestReward = Quest.Reward.None;

        int maxLoopCount = 0;

        while (m_QuestList.Count < sideQuestsAvail)
        {
            sideQuestReward = Quest.Reward.None;

            foreach (Quest.Reward reward in GameDefinition.Instance.m_StapleQuests.Keys)
            {
                if (generatedSideQuests.Contains(reward))
                {
                    continue;
                }

                // All always matches, Capitals and NonCapitals depend on the realm-capital flag,
                // and Random never picks a reward in this loop.
                switch(GameDefinition.Instance.m_StapleQuests[reward].m_AssignTo)
                {
                    case StapleQuestProperties.AssignTo.All:
                        sideQuestReward = reward;
                        break;
                    case StapleQuestProperties.AssignTo.Capitals:
                        if(GetDBEntry().m_RealmCapital == true)
                        {
                            sideQuestReward = reward;
                        }
                        break;
                    case StapleQuestProperties.AssignTo.NonCapitals:
                        if (GetDBEntry().m_RealmCapital == false)
                        {
                            sideQuestReward = reward;
                        }
                        break;
                    case StapleQuestProperties.AssignTo.Random:
                        break;
                }
          
                if (sideQuestReward != Quest.Reward.None)
                {
                    generatedSideQuests.Add(sideQuestReward);
                    break;
                }
            }

            // The current list is passed in with the new quest, and only its ID is stored.
            Quest sideQuest = new Quest(m_HexLand, stage, m_QuestList, sideQuestReward);
            if (sideQuest.m_GeneratedProperly)
            {
                m_QuestList.Add(sideQuest.m_QuestID);
            }

            // Caps the loop at 21 attempts in case quests keep failing to generate. On the 21st,
            // Debug.Break pauses the Unity editor and the loop stops with whatever was gathered.
            maxLoopCount++;
            if (maxLoopCount > 20)
            {
                Debug.Break();
                break;
            }
        }

        ShowMarketRefreshAlert();

        // The new-quest icon is shown only if at least one quest was generated.
        if (m_QuestList.Count > 0)
        {
            m_NewQuestCounter = VisualParams.Instance.m_NewQuestIconRound;
        }
        else
        {
            m_NewQuestCounter = 0;
        }

        // Other clients get the list by RPC and apply the same icon rule in SyncQuestListRPC.
        RPCAllButSelf("SyncQuestListRPC", FTKUtil.ListToArray(m_QuestList));
    }

    [PunRPC]
    public void SyncQuestListRPC(int[] _questList)
    {
        ShowMarketRefreshAlert();
        m_QuestList = new List<int>(_questList);

        if (m_QuestList.Count > 0)
        {
            m_NewQuestCounter = VisualParams.Instance.m_NewQuestIconRound;
        }
        else
        {
            m_NewQuestCounter = 0;
        }
    }

    /// <summary>
    /// Routes through the RPC so that every client, including this one, updates its counter and
    /// list.
    /// </summary>
    public void RemoveQuest(int _questID)
    {
        RPCAllSelf("RemoveQuestRPC", _questID);
    }

    [PunRPC]
    public void RemoveQuestRPC(int _questID)
    {
        m_QuestTaken++;

        m_QuestList.Clear();
    }

    /// <summary>
    /// Looks the entry up by enum ID, while GetTownDBEntry looks it up by the ID's string name.
    /// </summary>
    public FTK_townStats GetDBEntry()
    {
        return FTK_townStatsDB.GetDB().GetEntry(m_ID);
    }

    public void ShowMarketRefreshAlert()
    {
        // No alert is shown in round zero, so the first refresh at game start stays silent.
        if (GameFlow.Instance.m_RoundCount == 0)
        {
            return;
        }
        uiGameTrackerHUD.Instance.m_FlagAlert.DisplayFlagAlert(FTKHub.Localized<Google2u.TextMisc>("STR_townRefresh"));
    }

    public override void OnMouseOver()
    {
        m_NameTag.HightlightNameTag();
    }

    public override void OnMouseOff()
    {
        m_NameTag.ResetHighlight();
    }

    public void OnVisitShop(CharacterOverworld _cow)
    {
        uiBuyMenuHud.Instance.EnableMenu(GetPOIDisplayValue(), null, this, _cow.m_FTKPlayerID);
    }

    public void OnFastTravel(CharacterOverworld _cow)
    {
        uiFastTravelMenu.Instance.EnableMenu(GetPOIDisplayValue(), null, this, _cow.m_FTKPlayerID);
    }

    public bool OnFastTravelCheck(CharacterOverworld _cow, bool _isStartOfTurn)
    {
        return false;
    }

    public void OnGetQuest(CharacterOverworld _cow)
    {
        uiGetQuestMenu.Instance.EnableMenu(GetPOIDisplayValue(), null, this, _cow.m_FTKPlayerID);
    }

    public void OnTownService(CharacterOverworld _cow)
    {
        uiTownServiceMenu.Instance.EnableMenu(GetPOIDisplayValue(), null, this, _cow.m_FTKPlayerID);
    }

    /// <summary>
    /// Entries are matched by method name: demo mode disables the inn, healer, priest and quest
    /// buttons, and peeking disables fighting.
    /// </summary>
    public override void SetMenuEntryAppearance(CharacterOverworld _cow, bool _isStartOfTurn, uiLocationMenuEntry _entry, bool _isPeep)
    {
        base.SetMenuEntryAppearance(_cow, _isStartOfTurn, _entry, _isPeep);

        switch (_entry.m_MethodInfo.Name)
        {
            case "OnStayAtInn":
            case "OnVisitHealer":
            case "OnVisitPriest":
            case "OnGetQuest":
                if (GameCheat.Instance.m_DemoMode)
                {
                    _entry.DisableButton();
                }
                break;

            case "OnFight":
                if (_isPeep)
                {
                    _entry.DisableButton();
                }
                break;
        }        
    }

    public FTK_townStats GetTownDBEntry()
    {
        return FTK_townStatsDB.GetDB().GetEntryByStringID(GetIDString());
    }

    public override MiniHexServiceType[] GetServices()
    {
        if (m_HexLand.IsShore())
        {
            if(ServicesWithRepair == null)
            {
                ServicesWithRepair = new MiniHexServiceType[BaseServices.Length + 1];
                BaseServices.CopyTo(ServicesWithRepair, 0);
                ServicesWithRepair[BaseServices.Length] = MiniHexServiceType.BoatRepair;
            }
            return ServicesWithRepair;
        }
        else
        {
            return BaseServices;
        }
    }

    /// <summary>
    /// The base cost comes from GameLogic and is scaled by GetCostMultiplier. With _priceScale set,
    /// FTKUtil.Price does the scaling; otherwise the product is just rounded, so a cost of 10 at
    /// 1.5 gives 15.
    /// </summary>
    public override int GetServiceCost(MiniHexServiceType _serviceType, CharacterOverworld _cow, bool _priceScale = true)
    {
        int centerCost = GameLogic.Instance.GetServiceBaseCost(_serviceType);
        if (_priceScale)
        {
            return FTKUtil.Price(centerCost, GetCostMultiplier(_cow));
        }
        else
        {
            return FTKUtil.RoundToInt(((float)centerCost) * GetCostMultiplier(_cow));
        }
    }
}
