/*
 * Runs one map point of interest whose behaviour is chosen by m_ID, which Awake2 reads from the
 * network instantiation data. Port, NightMarket and NightBoat act as shops, while KrakenWard,
 * Lighthouse and StoneTable are activated once. Initialize turns the art and restores the
 * activation and lock visuals. ShowLocationMenu and PreShowLocationMenu decide whether an arriving
 * character gets the location menu, a plain message or a choice prompt. Most On... menu actions
 * have a matching ...Check that gates them by m_ID. Activation goes through the
 * ToggleActivateUtility RPC so every client updates, and PreShowLocationMenu keeps its
 * continuation in m_StoredContinueFSM for the accept callbacks to resume.
 */
using GridEditor;
using System;
using System.Collections.Generic;
using UnityEngine;
public class MiniHexUtility : MiniHexInfo
{
    /// <summary>
    /// Indices into m_PhotonView.instantiationData: UtilityID (3) is read in Awake2 and
    /// AlternateNameID (4) is read in Initialize for ports.
    /// </summary>
    public enum InstantiationDataUtility
    {
        UtilityID = 3,
        AlternateNameID,
        COUNT
    }

    /// <summary>
    /// Returned by GetServices; BoatRepair is the only entry, and GetServiceCost prices only that
    /// service.
    /// </summary>
    private static MiniHexServiceType[] Services = new MiniHexServiceType[]
    {
        MiniHexServiceType.BoatRepair
    };

    [HideInInspector]
    [FTKSerialize]
    public FTK_utility.ID m_ID;

    [FTKSerialize]
    public bool m_UtilityActivated;

    [HideInInspector]
    [FTKSerialize]
    public string m_AlternativeDisplayName;

    /// <summary>
    /// HasMoreInfo checks this map for m_ID, but GetMoreInfoString indexes it directly and throws
    /// KeyNotFoundException when the key is absent, so HasMoreInfo must be true first.
    /// </summary>
    public Dictionary<FTK_utility.ID, string> m_EncyclopediaPageIDs = new Dictionary<FTK_utility.ID, string>();

    /// <summary>
    /// Set by PreShowLocationMenu just before a fish-trade or boat-launch prompt.
    /// OnAcceptBoatLaunch and ChooseRewardCompleteStoredFSM later resume it, so those callbacks
    /// rely on that earlier assignment.
    /// </summary>
    private ContinueFSM m_StoredContinueFSM;

    [HideInInspector]
    private bool m_CheatStartStock;

    public override bool HasMoreInfo
    {
        get
        {
            return this.m_EncyclopediaPageIDs.ContainsKey(this.m_ID);
        }
    }

    public override void Awake2()
    {
        base.Awake2();
        // m_ID must be set before the two lines below, because GetDBEntry looks the entry up by
        // m_ID.
        this.m_ID = (FTK_utility.ID)this.m_PhotonView.instantiationData[3];
        this.m_EnterSoundEvent = this.GetDBEntry().m_SoundID;
        this.AttachGameObject(UnityEngine.Object.Instantiate<GameObject>(this.GetDBEntry().m_ArtAsset), false, 0f);
        this.m_UtilityActivated = false;
        // The lock effect is created hidden here; Initialize shows it according to m_Locked.
        this.InstantiateLockFX(FTKHex.Instance.m_FxQuestLock);
        this.m_LockFx.SetActive(false);
    }

    /// <summary>
    /// Discards the current stock and rebuilds it. Other IDs come out with an empty stock because
    /// neither branch runs. UpdateTurn calls this at the first round of each day.
    /// </summary>
    public void PopulateShopItems()
    {
        this.m_ShopItemStock = new Dictionary<FTK_itembase.ID, int>();
        this.m_ShopItemStockCurrent = new ItemContainer();
        FTK_utility.ID id = this.m_ID;
        if (id == FTK_utility.ID.NightMarket || id == FTK_utility.ID.NightBoat)
        {
			GameLogic.Instance.m_TownManager.CreateShopInventory(12, TownManager.ShopType.All, this, false, true, false, string.Empty);
            this.SyncShopStock();
        }
        else
        {
            if (id == FTK_utility.ID.Port)
            {
                // Port stock is the town manager's port staples followed by this hex's boat items.
                List<FTK_itembase.ID> compareList = FTKUtil.ArrayToList<FTK_itembase.ID>(GameLogic.Instance.m_TownManager.m_PortStaples);
                compareList.AddRange(this.GetBoatItemsForSale());
                GameLogic.Instance.m_TownManager.CreateSpecificInventory(this, FTKUtil.ListToArray<FTK_itembase.ID>(compareList));
                this.SyncShopStock();
            }
        }
    }

    public override void Initialize()
    {
        base.Initialize();
        switch (this.m_ID)
        {
				case FTK_utility.ID.Port:
                // Picks the water neighbour with the largest z. For water neighbours at z 1, 3 and
                // 2, the target becomes 1, then 3, and 2 is skipped because 2 <= 3; on a tie the
                // first one found is kept.
                Transform lookTarget = null;
                using (IEnumerator<HexLand> neighborEnumerator = ((IEnumerable<HexLand>)this.m_HexLand.m_Neighbors).GetEnumerator())
                {
                    while (neighborEnumerator.MoveNext())
                    {
                        HexLand neighbor = neighborEnumerator.Current;
                        if (neighbor && neighbor.IsWater())
                        {
                            if (lookTarget)
                            {
                                if (lookTarget && neighbor.transform.position.z <= lookTarget.position.z)
                                {
                                    continue;
                                }
                            }
                            lookTarget = neighbor.transform;
                        }
                    }
                }
                // With no water neighbour the art keeps its spawn rotation and only an error is
                // logged.
                if (lookTarget)
                {
                    this.m_AttachedObject.transform.LookAt(lookTarget);
                }
                else
                {
                    Debug.LogError("MiniHexUtility Initialize Error");
                }
                // A port's displayed name comes from the localized dock name at instantiation
                // index 4; GetPOIDisplayValue prefers it over the base name.
                this.m_AlternativeDisplayName = FTKHub.Localized<Google2u.BoatDockNames>((string)this.m_PhotonView.instantiationData[4]);
                break;
            case FTK_utility.ID.StoneTable:
            case FTK_utility.ID.KrakenWard:
            case FTK_utility.ID.Lighthouse:
                // These utilities show their active effect only while they have not been used.
                this.ActiveFxToggle(!this.m_UtilityActivated, false);
                break;
        }
        this.PoiEffectToggle(this.m_UtilityActivated);
        // An already-activated utility re-applies its used state locally rather than through the
        // RPC.
        if (this.m_UtilityActivated)
        {
            this.ToggleActivateUtility(true, true);
        }
        this.m_LockFx.SetActive(this.m_Locked);
        // This runs last, so m_Locked sets the final active-effect state, overriding the calls
        // above.
        this.ActiveFxToggle(this.m_Locked, false);
    }

    public FTK_utility GetDBEntry()
    {
        return FTK_utilityDB.GetDB().GetEntry(this.m_ID);
    }

    public override MenuPOIDisplayValues GetMenuDisplayValues()
    {
        MenuPOIDisplayValues menuDisplayValues = base.GetMenuDisplayValues();
        if (this.m_ID == FTK_utility.ID.KrakenWard)
        {
            // For the kraken ward, the bottom text is a format string whose {0} is filled with the
            // ward radius.
            menuDisplayValues.m_Bottom = string.Format(menuDisplayValues.m_Bottom, new object[]
            {
                GameFlow.Instance.m_KrakenWardRadius
            });
        }
        return menuDisplayValues;
    }

    public override string GetIDString()
    {
        // The result feeds the localization key "STR_" + id + "Effect" built in GetPOIProfile.
        return base.GetIDString() + this.m_ID.ToString();
    }

    public override string GetMoreInfoString()
    {
        return this.m_EncyclopediaPageIDs[this.m_ID];
    }

    public override string GetPOIDisplayValue()
    {
        if (!string.IsNullOrEmpty(this.m_AlternativeDisplayName))
        {
            return this.m_AlternativeDisplayName;
        }
        return base.GetPOIDisplayValue();
    }

    /// <summary>
    /// Deactivation is checked first: a used StoneTable shows as cleared with the used text, and
    /// any other deactivated utility shows as locked. The active flag applies only when the hex is
    /// not deactivated. m_Locked then forces locked regardless.
    /// </summary>
    public override MiniHexInfo.PoiProfile GetPOIProfile()
    {
        MiniHexInfo.PoiProfile poiProfile = new PoiProfile();
        poiProfile.m_Title = this.GetPOIDisplayValue();
        poiProfile.m_Effect = FTKHub.Localized<Google2u.TextInfo>("STR_" + this.GetIDString() + "Effect");
        poiProfile.m_EffectColor = VisualParams.Instance.m_ColorTints.m_CharacterModTypeColor[FTK_characterModifier.ModType.StatMod];
        if (this.m_Deactivated)
        {
            if (this.m_ID == FTK_utility.ID.StoneTable)
            {
                poiProfile.m_Effect = FTKHub.Localized<Google2u.TextInfo>("STR_PoiUsedEffect");
                poiProfile.m_StateCleared = true;
            }
            else
            {
                poiProfile.m_StateLocked = true;
            }
        }
        else
        {
            if (this.m_UtilityActivated)
            {
                poiProfile.m_StateActive = true;
            }
        }
        if (this.m_Locked)
        {
            poiProfile.m_StateLocked = true;
        }
        return poiProfile;
    }

    /// <summary>
    /// Only NightMarket is scaled; for example, a price scale of 1.2 plus a character modifier of
    /// -0.1 gives 1.1. Every other ID, NightBoat and Port included, pays the plain multiplier of 1.
    /// </summary>
    public override float GetCostMultiplier(CharacterOverworld _cow)
    {
        FTK_utility.ID id = this.m_ID;
        if (id == FTK_utility.ID.NightMarket)
        {
            return GameDefinition.Instance.m_MerchantPriceScale + _cow.m_CharacterStats.ShopPriceModifier;
        }
        return 1f;
    }

    /// <summary>
    /// KrakenWard hides the menu while it rains or once activated, Lighthouse and StoneTable hide
    /// it once used, and the night shops show it only at night. Any other ID shows it unless the
    /// hex is locked or deactivated.
    /// </summary>
    public override bool ShowLocationMenu()
    {
        switch (this.m_ID)
        {
            case FTK_utility.ID.KrakenWard:
                if (GameLogic.Instance.m_WeatherManager.IsItRaining() || this.m_UtilityActivated)
                {
                    return false;
                }
                return true;
            case FTK_utility.ID.Lighthouse:
            case FTK_utility.ID.StoneTable:
                return !this.m_UtilityActivated;
            case FTK_utility.ID.NightMarket:
            case FTK_utility.ID.NightBoat:
                return FTKHub.Instance.m_TimeOfDayProperties.IsItNight();
            default:
                return !this.m_Locked && !this.m_Deactivated;
        }
    }

    /// <summary>
    /// An unlocked hex may replace the normal menu with either a choice prompt (fish trade or boat
    /// launch) or a plain message. If there is no message, or the hex is locked, the base behaviour
    /// runs; StoneTable always takes that path.
    /// </summary>
    public override void PreShowLocationMenu(CharacterOverworld _cow, bool _isStartTurn, ContinueFSM _cfsm)
    {
        if (!this.m_Locked)
        {
            bool showMessage = false;
            bool offerFishTrade = false;
            bool offerBoatLaunch = false;
            string message = string.Empty;
            switch (this.m_ID)
            {
                case FTK_utility.ID.Port:
                    // Nothing happens unless the character carries a boat item; without a vacant
                    // water neighbour, only the error message is shown and no launch is offered.
                    if (_cow.HasInventoryBoatItem())
                    {
                        if (this.m_HexLand.HasVacantWaterNeighbor())
                        {
                            showMessage = true;
                            offerBoatLaunch = true;
                            message = FTKHub.Localized<Google2u.TextMisc>("STR_LaunchBoatMessage");
                            UnityEngine.Color32 color = VisualParams.Instance.m_ColorTints.m_StoryQuestColor;
                            string boatName = FTKHub.Localized<Google2u.TextItems>("STR_boatGeneric");
                            message = string.Format(message, FTKUI.GetKeyInfoRichText(color, true, boatName));
                        }
                        else
                        {
                            showMessage = true;
                            message = FTKHub.Localized<Google2u.TextMisc>("STR_LaunchBoatError");
                        }
                    }
                    break;
                case FTK_utility.ID.StoneTable:
                    break;
                case FTK_utility.ID.KrakenWard:
                    // Rain is checked before activation, so the raining message wins even when the
                    // ward is already active.
                    if (GameLogic.Instance.m_WeatherManager.IsItRaining())
                    {
                        showMessage = true;
                        message = FTKHub.Localized<Google2u.TextMisc>("STR_KrakenWardRaining");
                        message = string.Format(message, FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_StoryQuestColor, true, this.GetPOIDisplayValue()));
                    }
                    else
                    {
                        if (this.m_UtilityActivated)
                        {
                            showMessage = true;
                            message = FTKHub.Localized<Google2u.TextMisc>("STR_KrakenWardActivated");
                            message = string.Format(message, FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_StoryQuestColor, true, this.GetPOIDisplayValue()));
                        }
                    }
                    break;
                case FTK_utility.ID.NightMarket:
                case FTK_utility.ID.NightBoat:
				// At night, a visitor without a prismatic fish gets no message and falls through
				// to the base menu.
				if (FTKHub.Instance.m_TimeOfDayProperties.IsItNight())
				{
				 if (_cow.HasInventoryItem(FTK_itembase.ID.conPrismaticFish))
					{
						offerFishTrade = true;
						showMessage = true;
						message = FTKHub.Localized<Google2u.TextMisc>("STR_PrismaticFish");
						message = string.Format(message, FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_StoryQuestColor, true, FTKHub.Instance.GetItemDisplayName(FTK_itembase.ID.conPrismaticFish)));
					}
				}
				else
				{
					showMessage = true;
					message = FTKHub.Localized<Google2u.TextMisc>("STR_ClosedDuringDay");
					message = string.Format(message, FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_StoryQuestColor, true, this.GetPOIDisplayValue()));
				}
                    break;
            }
            if (showMessage)
            {
                // Both prompts store _cfsm first, because their accept callbacks resume it later.
                if (offerFishTrade)
                {
                    ContinueFSM next = new ContinueFSM(new Action(this.OnAcceptTradePrismaticFish), ContinueFSM.WaitClients.Self);
                    this.m_StoredContinueFSM = _cfsm;
                    FTKUI.Instance.m_GlobalMessage.InitializeChoiceMessage(message, next, _cfsm, 0f);
                }
                else
                {
                    if (offerBoatLaunch)
                    {
                        ContinueFSM next = new ContinueFSM(new Action(this.OnAcceptBoatLaunch), ContinueFSM.WaitClients.Self);
                        this.m_StoredContinueFSM = _cfsm;
                        FTKUI.Instance.m_GlobalMessage.InitializeChoiceMessage(message, next, _cfsm, 0f);
                    }
                    else
                    {
                        MessageCoordinator.Instance.CoordinateMsg(_cfsm, MessageCoordinator.MessageType.GlobalMessageCOW, new object[]
                        {
                            message,
                            0f
                        });
                    }
                }
            }
            else
            {
                base.PreShowLocationMenu(_cow, _isStartTurn, _cfsm);
            }
        }
        else
        {
            base.PreShowLocationMenu(_cow, _isStartTurn, _cfsm);
        }
    }

    public void OnAcceptTradePrismaticFish()
    {
        // The fish is taken from GameLogic's current character. The FishMarket reward is then
        // offered, and its completion resumes m_StoredContinueFSM through
        // ChooseRewardCompleteStoredFSM.
        GameLogic.Instance.GetCurrentCOW().RemoveItemFromBackpack(FTK_itembase.ID.conPrismaticFish, 1);
        string strArg = FTKHub.Localized<Google2u.TextMenu>("STR_Choose");
        ContinueFSM next = new ContinueFSM(new Action<object>(this.ChooseRewardCompleteStoredFSM), ContinueFSM.WaitClients.Self);
        MessageCoordinator.Instance.CoordinateMsg(next, MessageCoordinator.MessageType.ChooseReward, new object[]
        {
            strArg,
            FTK_chooseReward.ID.FishMarket
        });
    }

    public void OnAcceptBoatLaunch()
    {
        CharacterOverworld currentCOW = GameLogic.Instance.GetCurrentCOW();
        List<MultiChoose> allBoatLaunchChoices = currentCOW.m_CharacterStats.GetAllBoatLaunchChoices();
        // With exactly one launch choice, the boat is launched directly: the item is removed,
        // BuyDoneRPC is sent with a price of 0, and the stored continuation resumes. With zero or
        // several choices, the launch menu opens instead.
        if (allBoatLaunchChoices.Count == 1)
        {
            currentCOW.RemoveItemFromBackpack(allBoatLaunchChoices[0].m_Item, 1);
            base.RPCAllSelf("BuyDoneRPC", new object[]
            {
                currentCOW.m_FTKPlayerID,
                allBoatLaunchChoices[0].m_Item,
                0,
                false
            });
            this.m_StoredContinueFSM.Continue(null);
        }
        else
        {
            ContinueFSM next = new ContinueFSM(new Action<object>(this.ChooseRewardCompleteStoredFSM), ContinueFSM.WaitClients.Self);
            FTKUI.Instance.m_ChooseRewardMenu.InitializeLaunchBoat(GameLogic.Instance.GetCurrentCOW(), next);
        }
    }

    /// <summary>
    /// Networked so every client sets the same flag and hex state. _deactivateHex true hides the
    /// active effect and deactivates the hex; false shows it and activates the hex. The callers
    /// here always pass true, true.
    /// </summary>
    [PunRPC]
    public void ToggleActivateUtility(bool _toggle, bool _deactivateHex)
    {
        this.m_UtilityActivated = _toggle;
        this.PoiEffectToggle(_toggle);
        if (_deactivateHex)
        {
            this.ActiveFxToggle(false, false);
            this.DeactivateHex();
        }
        else
        {
            this.ActiveFxToggle(true, false);
            this.ActivateHex();
        }
    }

    public void OnActivateKrakenWard(CharacterOverworld _cow)
    {
        base.RPCAllSelf("ToggleActivateUtility", new object[]
        {
            true,
            true
        });
        // The ward takes effect immediately, so the location menu closes at once.
        uiLocationMenuDisplay.Instance.StartShutdown(null);
    }

    public bool OnActivateKrakenWardCheck(CharacterOverworld _cow, bool _isStartOfTurn)
    {
        return this.m_ID == FTK_utility.ID.KrakenWard && !this.m_UtilityActivated;
    }

    public void OnUseStoneTable(CharacterOverworld _cow)
    {
        // Using the table costs 20 max HP before the CultDevice1 reward is offered.
        _cow.m_CharacterStats.AugmentCharacterOther(FTK_miniEncounter.TrainerType.MaxHP, -20f);
        base.RPCAllSelf("ToggleActivateUtility", new object[]
        {
            true,
            true
        });
        // The menu is only hidden here; ChooseRewardComplete later shuts it down through its FSM's
        // "Shutdown" event once the reward is accepted.
        uiLocationMenuDisplay.Instance.HideTemporarily();
        string strArg = FTKHub.Localized<Google2u.TextMenu>("STR_Choose");
        ContinueFSM next = new ContinueFSM(new Action<object>(this.ChooseRewardComplete), ContinueFSM.WaitClients.Self);
        MessageCoordinator.Instance.CoordinateMsg(next, MessageCoordinator.MessageType.ChooseReward, new object[]
        {
            strArg,
            FTK_chooseReward.ID.CultDevice1
        });
    }

    private void ChooseRewardComplete(object _v)
    {
        // Unlike ChooseRewardCompleteStoredFSM, this one ends in the location menu's shutdown
        // rather than the stored continuation.
        uiChooseRewardMenu.AcceptChooseReward(_v, new ContinueFSM(uiLocationMenuDisplay.Instance.m_FSM.Fsm, "Shutdown", ContinueFSM.WaitClients.Self));
    }

    private void ChooseRewardCompleteStoredFSM(object _v)
    {
        uiChooseRewardMenu.AcceptChooseReward(_v, this.m_StoredContinueFSM);
    }

    public bool OnUseStoneTableCheck(CharacterOverworld _cow, bool _isStartOfTurn)
    {
        return this.m_ID == FTK_utility.ID.StoneTable;
    }

    public void OnPurchaseBoat(CharacterOverworld _cow)
    {
        // The port buy menu is opened for the visiting player's ID, whereas the night market
        // passes FTKPlayerID.Null.
        uiBuyMenuHud.Instance.EnableMenu(this.GetPOIDisplayValue(), null, this, _cow.m_FTKPlayerID);
    }

    public bool OnPurchaseBoatCheck(CharacterOverworld _cow, bool _isStartOfTurn)
    {
        return this.m_ID == FTK_utility.ID.Port;
    }

    public void OnEnterNightMarket(CharacterOverworld _cow)
    {
        uiBuyMenuHud.Instance.EnableMenu(this.GetPOIDisplayValue(), null, this, FTKPlayerID.Null);
    }

    public bool OnEnterNightMarketCheck(CharacterOverworld _cow, bool _isStartOfTurn)
    {
        // True only for NightMarket, so NightBoat offers no enter action here.
        return this.m_ID == FTK_utility.ID.NightMarket;
    }

    public void OnActivateLightHouse(CharacterOverworld _cow)
    {
        base.RPCAllSelf("ToggleActivateUtility", new object[]
        {
            true,
            true
        });
        // The reveal radius is the spell radius plus 3; for example, 2 gives 5.
        GameLogic.Instance.RevealHexLand(this.m_HexLand, GameLogic.Instance.m_SpellRevealRadius + 3);
        GameLogic.Instance.InstantiateGameObjectOnHexland("fxVisionScroll", this.m_HexLand.GetHexLandID(), string.Empty);
        _cow.UpdatePlayerAction(9);
        // Activating the lighthouse also ends the character's visit or turn.
        this.OnLeaveOrEndTurn(_cow);
    }

    public bool OnActivateLightHouseCheck(CharacterOverworld _cow, bool _isStartOfTurn)
    {
        return this.m_ID == FTK_utility.ID.Lighthouse;
    }

    public override void SetMenuEntryAppearance(CharacterOverworld _cow, bool _isStartOfTurn, uiLocationMenuEntry _entry, bool _isPeep)
    {
        base.SetMenuEntryAppearance(_cow, _isStartOfTurn, _entry, _isPeep);
        string methodName = _entry.m_MethodInfo.Name;
        // While peeking, the StoneTable and KrakenWard actions are shown but their buttons are
        // disabled.
        if (methodName != null && (methodName == "OnUseStoneTable" || methodName == "OnActivateKrakenWard"))
        {
            if (_isPeep)
            {
                _entry.DisableButton();
            }
        }
    }

    public override HexLand.Type AppearAs()
    {
        return this.GetDBEntry().m_AppearAs;
    }

    public override void UpdateTurn(bool _isNewRound)
    {
        base.UpdateTurn(_isNewRound);
        if (_isNewRound)
        {
            // Restocking happens when the round count is a multiple of RoundsPerDay; with 3 rounds
            // per day that is rounds 0, 3, 6 and so on.
            int roundOfDay = GameFlow.Instance.m_RoundCount % GameFlow.Instance.RoundsPerDay;
            if (roundOfDay == 0)
            {
                this.PopulateShopItems();
            }
        }
    }

    public override bool ShowInRange()
    {
        return this.m_ID == FTK_utility.ID.KrakenWard;
    }

    public override int GetInRangeRadius(bool _enemyAmbushed)
    {
        // This returns the ward radius for every ID; ShowInRange limits range display to the
        // KrakenWard.
        return GameFlow.Instance.m_KrakenWardRadius;
    }

    public override void GetPickupRange(List<HexLand> _list)
    {
        // For other IDs, _list is left unchanged.
        if (this.m_ID == FTK_utility.ID.KrakenWard)
        {
            this.m_HexLand.GetRange(GameFlow.Instance.m_KrakenWardRadius, HexLand.SelectType.All, _list);
        }
    }

    public override MiniHexServiceType[] GetServices()
    {
        return MiniHexUtility.Services;
    }

    public override int GetServiceCost(MiniHexServiceType _serviceType, CharacterOverworld _cow, bool _priceScale = true)
    {
        // Any other service type is only logged, and the boat-repair price is still returned.
        if (_serviceType != MiniHexServiceType.BoatRepair)
        {
            Debug.LogErrorFormat("Does not provide service: {0}", new object[]
            {
                _serviceType
            });
        }
        // The base repair cost is scaled by GetCostMultiplier, which is 1 for a port.
        return FTKUtil.Price(GameLogic.Instance.m_MiscManager.m_BaseBoatRepairCost, this.GetCostMultiplier(_cow), true);
    }

    public void OnUtilityService(CharacterOverworld _cow)
    {
        uiTownServiceMenu.Instance.EnableMenu(this.GetPOIDisplayValue(), null, this, _cow.m_FTKPlayerID);
    }

    public bool OnUtilityServiceCheck(CharacterOverworld _cow, bool _isStartOfTurn)
    {
        return this.m_ID == FTK_utility.ID.Port;
    }
}
