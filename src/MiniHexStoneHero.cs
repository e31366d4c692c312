/*
 * Models a hero statue on the hex map that a character can pay tribute to once, after which the
 * statue is deactivated. Awake2 reads the statue's ID and tier from the network instantiation
 * data, spawns its art and recolors it. Initialize then applies the hidden and deactivated state.
 * OnPayTribute broadcasts OnTributeStoneHero, which deactivates the hex and calls TributeStoneHero
 * to grant focus, XP and tier-specific party bonuses. The same rewards are described to players
 * through GetTributeRewardString, and a persisted tribute counter decides when a lore entry is
 * unlocked.
 */
using UnityEngine;
using System.Collections.Generic;

public class MiniHexStoneHero : MiniHexInfo
{
    /// <summary>
    /// Indices into the PhotonView instantiation data: this class reads slot 3 for the ID and slot
    /// 4 for the tier, so COUNT is 5; lower slots are not read here.
    /// </summary>
    public enum InstantiationDataStoneHero
    {
        StoneHeroID = 3,
        StoneHeroType,
        COUNT
    }

    /// <summary>
    /// Statue tiers; Regular gives only the base tribute, while Bronze, Silver and Gold each add
    /// one party-wide bonus in TributeStoneHero and GetTributeRewardString.
    /// </summary>
    public enum StoneHeroType
    {
        StoneHeroRegular = 0,
        StoneHeroGold,
        StoneHeroBronze,
        StoneHeroSilver,
        COUNT
    }

    /// <summary>
    /// Flat bonuses added to max health and max focus by Silver and Gold tributes, shared by every
    /// statue because they are static.
    /// </summary>
    private static int m_PartyMaxHP     = 3;
    private static int m_PartyMaxFocus  = 1;
    /// <summary>
    /// XP tiers fed to GetStatueXP: the tributing character always earns the High tier, and the Mid
    /// tier is the Bronze party bonus.
    /// </summary>
    private static GameStage.GenericRewardTier m_TributeXp = GameStage.GenericRewardTier.High;
    private static GameStage.GenericRewardTier m_PartyXp = GameStage.GenericRewardTier.Mid;

    //these are for save / load
    [FTKSerialize, HideInInspector]
    public GridEditor.FTK_stoneHero.ID m_ID;
    [FTKSerialize, HideInInspector]
    public StoneHeroType m_StoneHeroType;

    public override void Awake2()
    {
        base.Awake2();
        // The ID must be read before GetDBEntry below, because that lookup uses m_ID.
        m_ID = (GridEditor.FTK_stoneHero.ID)m_PhotonView.instantiationData[(int)InstantiationDataStoneHero.StoneHeroID];
        m_StoneHeroType = (StoneHeroType)m_PhotonView.instantiationData[(int)InstantiationDataStoneHero.StoneHeroType];

        // The art has to be attached before SetStoneHeroType, which finds the MeshRenderer among
        // the children.
        AttachGameObject(Instantiate(GetDBEntry().m_ArtAsset) as GameObject);
        SetStoneHeroType(m_StoneHeroType);
    }

    public override void Initialize()
    {
        base.Initialize();

        // Only a fresh spawn takes the hidden flag from the game definition; a loaded statue keeps
        // its saved m_Hidden.
        if (m_IsDeserializing == false)
        {
            m_Hidden = GameDefinition.Instance.m_HideStoneHeroes;
        }

        if (m_Hidden)
        {
            HidePoi();
        }

        // A statue restored as already tributed is put back into its deactivated look here.
        if (m_Deactivated)
        {
            ActiveFxToggle(false);
            DeactivateHex();
        }
        else
        {
            ActiveFxToggle(true);
        }
    }

    /// <summary>
    /// Uses the first MeshRenderer found in the children and replaces every material slot with the
    /// single material mapped to _type in FTKHex. The array is edited and then assigned back,
    /// because in Unity changing the array returned by materials does not update the renderer.
    /// </summary>
    public void SetStoneHeroType(StoneHeroType _type)
    {
        MeshRenderer meshRenderer = GetComponentInChildren<MeshRenderer>();

        Material[] mats = (Material[])meshRenderer.materials.Clone();
        for (int index = 0; index < mats.Length; index++)
        {
            mats[index] = FTKHex.Instance.m_StoneHeroMaterials[_type];
        }
        meshRenderer.materials = mats;
    }

    /// <summary>
    /// Besides the base deactivation, this turns off the active effect and flashes the POI effect;
    /// Initialize and OnTributeStoneHero both reach it.
    /// </summary>
    public override void DeactivateHex()
    {
        base.DeactivateHex();

        ActiveFxToggle(false);
        FlashPoiFx();
    }

    /// <summary>
    /// Reverses a tribute by reactivating the hex and its effect; it does not lower the tribute
    /// counter.
    /// </summary>
    public void CheatResetStoneHero()
    {
        ActivateHex();
        ActiveFxToggle(true);
    }

    public override bool ShowLocationMenu()
    {
        return !m_Deactivated;
    }

    /// <summary>
    /// For a tributed statue this shows a message through _cfsm and never calls the base method, so
    /// the location menu is not opened.
    /// </summary>
    public override void PreShowLocationMenu(CharacterOverworld _cow, bool _isStartTurn, ContinueFSM _cfsm)
    {
        bool showError = false;
        string errorMessage = string.Empty;
        if (m_Deactivated)
        {
            showError = true;
            errorMessage = FTKHub.Localized<Google2u.TextMisc>("STR_HeroIsTributed");
        }

        if (showError)
        {
            MessageCoordinator.Instance.CoordinateMsg(_cfsm, MessageCoordinator.MessageType.GlobalMessageCOW, errorMessage, 0.0f);
        }
        else
        {
            base.PreShowLocationMenu(_cow, _isStartTurn, _cfsm);
        }
    }

    public override string GetFoundInfoString()
    {
        return FTKHub.Localized<Google2u.TextInfo>("STR_StoneHeroFoundInfo1");
    }

    public override MenuPOIDisplayValues GetMenuDisplayValues()
    {
        MenuPOIDisplayValues displayValues = new MenuPOIDisplayValues(this);
        // The popup key is built from the ID name, for example an ID named X gives "STR_XPopup".
        displayValues.m_Top = FTKHub.Localized<Google2u.TextLore>("STR_" + GetIDString() + "Popup");
        displayValues.m_Bottom = FTKHub.Localized<Google2u.TextLore>("STR_StoneHeroLore");
        return displayValues;
    }

    public override PoiProfile GetPOIProfile()
    {
        PoiProfile profile = new PoiProfile();
        profile.m_Title = GetPOIDisplayValue();

        if (m_Deactivated)
        {
            profile.m_Effect = FTKHub.Localized<Google2u.TextMisc>("STR_HeroIsTributed");
        }
        else
        {
            // The reward text uses the realm of the statue's own hex to pick the XP values.
            string rewardString = GetTributeRewardString(m_StoneHeroType, m_HexLand.GetRealm());
            rewardString = FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_Gold, true, FTKHub.Localized<Google2u.TextMenu>("STR_PayTributeToReceive")) + "\n" + rewardString;
            profile.m_Effect = rewardString;
        }
        profile.m_EffectColor = VisualParams.Instance.m_ColorTints.m_CharacterModTypeColor[GridEditor.FTK_characterModifier.ModType.StatMod];
        profile.m_StateCleared = m_Deactivated;

        return profile;
    }

    /// <summary>
    /// Builds one line per reward, joined by newlines with none after the last. Every tier gets
    /// full focus and the tribute XP line, and each non-Regular tier adds one more line. A Bronze
    /// statue, for example, gives three entries A, B and C, which become "A\nB\nC". It must stay in
    /// step with the grants in TributeStoneHero.
    /// </summary>
    public static string GetTributeRewardString(StoneHeroType _type, GridEditor.FTK_realm.ID _realm)
    {
        GameDefinition gameDef = GameDefinition.Instance;

        List<string> reward = new List<string>();
        reward.Add(FTKHub.Localized<Google2u.TextMenu>("STR_FullFocus"));
        reward.Add(string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_HudXpGain"), GetStatueXP(gameDef, _realm, m_TributeXp)));

        bool section1 = false;
        bool section2 = false;
        bool section3 = false;
        switch (_type)
        {
            case StoneHeroType.StoneHeroBronze: section1 = true; break;
            case StoneHeroType.StoneHeroSilver: section2 = true; break;
            case StoneHeroType.StoneHeroGold: section3 = true; break;
        }

        if (section1)
        {
            reward.Add(string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_PlusPartyXp"), GetStatueXP(gameDef, _realm, m_PartyXp)));
        }
        if (section2)
        {
            reward.Add(string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_PlusPartyMaxHealth"), m_PartyMaxHP)); 
        }
        if (section3)
        {
            reward.Add(string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_PlusPartyMaxFocus"), m_PartyMaxFocus));
        }

        string strResult = string.Empty;
        for (int rewardIt = 0; rewardIt < reward.Count; rewardIt++)
        {
            if (rewardIt < (reward.Count - 1))
            {
                strResult += reward[rewardIt] + "\n";
            }
            else
            {
                strResult += reward[rewardIt];
            }
        }

        return strResult;
    }

    public override string GetPOIDisplayValue()
    {
        // The key uses the tier enum's name, so a Gold statue looks up "STR_StoneHeroGoldDisplay".
        return FTKHub.Localized<Google2u.TextLore>("STR_" + m_StoneHeroType + "Display");
    }

    public GridEditor.FTK_stoneHero GetDBEntry()
    {
        return GridEditor.FTK_stoneHeroDB.GetDB().GetEntry(m_ID);
    }

    public override string GetIDString()
    {
        return m_ID.ToString();
    }

    /// <summary>
    /// The location menu is hidden during the tribute and is shut down by PayTributeFinished once
    /// the portrait message continues. The rewards are applied on every client through the
    /// OnTributeStoneHero RPC, while this client alone shows the message.
    /// </summary>
    public void OnPayTribute(CharacterOverworld _cow)
    {
        uiLocationMenuDisplay.Instance.HideTemporarily();

        string objectiveString = FTKHub.Localized<Google2u.TextMisc>(FTK.TextMisc.STR_StoneHeroTribute);
        string baseString = FTKHub.Localized<Google2u.TextMisc>(FTK.TextMisc.STR_YouHaveGained);
        baseString = string.Format(baseString, _cow.m_CharacterStats.m_CharacterName);
        string secondaryString = GetTributeRewardString(m_StoneHeroType, _cow.m_HexLand.GetRealm());
        // The portrait is chosen by looking up the statue's ID name in the talking-head enum, so
        // the two enums need matching names.
        GridEditor.FTK_talkingHead.ID portraitID = GridEditor.FTK_talkingHead.GetEnum(GetIDString());

        RPCAllSelf("OnTributeStoneHero", _cow.m_FTKPlayerID);
        MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(PayTributeFinished, ContinueFSM.WaitClients.Self), MessageCoordinator.MessageType.GeneralPortraitMsg, portraitID, FTKUI.GetPortraitMessageObjectiveString(objectiveString, baseString, secondaryString));
    }

    [PunRPC]
    public void OnTributeStoneHero(FTKPlayerID _tributed)
    {
        DeactivateHex();

        CharacterOverworld tributedCow = FTKHub.Instance.GetCharacterOverworldByFID(_tributed);
        TributeStoneHero(GameDefinition.Instance, tributedCow, m_StoneHeroType);
    }

    public void PayTributeFinished()
    {
        uiLocationMenuDisplay.Instance.StartShutdown(null);
    }

    public void OnReadInscription(CharacterOverworld _cow)
    {
        Debug.Log("OnReadInscription");
    }

    private static int GetStatueXP(GameDefinition _gameDef, GridEditor.FTK_realm.ID _realm, GameStage.GenericRewardTier _xp)
    {
        // The XP comes from the realm's capped game stage for the given reward tier, with no
        // progression tier applied.
        return _gameDef.GetCappedStage(_realm).GetXpReward(_xp, GridEditor.FTK_progressionTier.ID.None);
    }

    /// <summary>
    /// Sets flags for the tier, unlocks lore when the tier's lore statistic equals the next tribute
    /// count, and bumps the persisted counter. It then grants focus and XP to the tributing
    /// character on its owner's machine and the tier's party bonus to the other characters owned by
    /// this client, and finally records the tribute statistic.
    /// </summary>
    public static void TributeStoneHero(GameDefinition _gameDef, CharacterOverworld _cow, StoneHeroType _type)
    {
        bool refillFocus = false;
        bool allPartyXP = false;
        bool allPartyHealth = false;
        bool allPartyFocus = false;
        // Regular leaves id at -1, so it takes part in the lore check below only through that
        // value.
        int id = -1;

        GridEditor.FTK_realm.ID realmID = _cow.m_HexLand.GetRealm();

        switch (_type)
        {
            case StoneHeroType.StoneHeroRegular:
                refillFocus = true;
                break;

            case StoneHeroType.StoneHeroBronze:
                id = GridEditor.FTK_loreItemDB.GetDB().GetEntry(GridEditor.FTK_loreItem.ID.StoneHeroBronze).GetStatistic().m_StatValue;
                refillFocus = true;
                allPartyXP = true;
                break;

            case StoneHeroType.StoneHeroSilver:
                id = GridEditor.FTK_loreItemDB.GetDB().GetEntry(GridEditor.FTK_loreItem.ID.StoneHeroSilver).GetStatistic().m_StatValue;
                refillFocus = true;
                allPartyHealth = true;
                break;

            case StoneHeroType.StoneHeroGold:
                id = GridEditor.FTK_loreItemDB.GetDB().GetEntry(GridEditor.FTK_loreItem.ID.StoneHeroGold).GetStatistic().m_StatValue;
                refillFocus = true;
                allPartyFocus = true;
                break;
        }

        // Example: a lore statistic value of 3 and a stored count of 2 give 3 == 3, so new lore is
        // set and the count becomes 3.
        if (id == (GetStoneHeroTributeCount() + 1))
        {
            GameLogic.Instance.SetNewLore();
        }
        SetStoneHeroTributeCount(GetStoneHeroTributeCount() + 1);

        // Only the owner's machine applies the tributing character's gains, so they are granted
        // once even though this runs on every client. Bronze also gives this character the party
        // XP on top of the tribute XP.
        if (refillFocus && _cow.IsOwner)
        {
            _cow.m_CharacterStats.UpdateFocusPoints(_cow.m_CharacterStats.MaxFocus, true);
            int xp = GetStatueXP(_gameDef, realmID, m_TributeXp);
            if (allPartyXP)
            {
                xp += GetStatueXP(_gameDef, realmID, m_PartyXp);
            }
            _cow.m_CharacterStats.UpdateXP(xp);
            
            if (allPartyHealth)
            {
                _cow.m_CharacterStats.AugmentCharacterOther(GridEditor.FTK_miniEncounter.TrainerType.MaxHP, m_PartyMaxHP);
            }
            if (allPartyFocus)
            {
                _cow.m_CharacterStats.AugmentCharacterOther(GridEditor.FTK_miniEncounter.TrainerType.MaxFocus, m_PartyMaxFocus);
            }

            if (_cow.IsInDungeon() == true)
            {
                _cow.m_CurrentDummy.PlayCharacterAbilityEvent(CharacterEventListener.CombatAnimTrigger.ItemUse, false);
            }
        }

        //don't bother poling if it's not needed
        if (allPartyXP || allPartyHealth || allPartyFocus)
        {
            // Each client changes only the characters its PhotonView owns, which, with the RPC
            // running everywhere, should cover the whole party. The tributing character is skipped
            // because it was handled above.
            foreach (CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds)
            {
                if(cow.m_PhotonView.isMine == false)
                {
                    continue;
                }

                if(_cow == cow)
                {
                    continue;
                }

                //do not award to any party member not participating (dead / deactivated etc)
                if (cow.m_WaitForRespawn)
                {
                    continue;
                }

                bool showIcon = true;
                if (allPartyXP)
                {
                    int xp = GetStatueXP(_gameDef, realmID, m_PartyXp);
                    // When the party XP reaches or passes what is left to the next level, no
                    // ability effect is played. For example, a gain of 50 with 40 left means no
                    // icon.
                    if(xp >= cow.m_CharacterStats.GetXpTillNextPlayerLevel())
                    {
                        showIcon = false;
                    }
                    cow.m_CharacterStats.UpdateXP(xp);
                }
                if (allPartyHealth)
                {
                    cow.m_CharacterStats.AugmentCharacterOther(GridEditor.FTK_miniEncounter.TrainerType.MaxHP, m_PartyMaxHP);
                }
                if (allPartyFocus)
                {
                    cow.m_CharacterStats.AugmentCharacterOther(GridEditor.FTK_miniEncounter.TrainerType.MaxFocus, m_PartyMaxFocus);
                }

                if(showIcon)
                {
                    if (cow.IsInDungeon() == true)
                    {
                        cow.m_CurrentDummy.PlayCharacterAbilityEvent(CharacterEventListener.CombatAnimTrigger.ItemUse, false);
                    }
                    else
                    {
                        cow.PlayCharacterAbilityEvent();
                    }
                }
            }
        }

        StatsAchievements.StatsAchievements.TryPlayerStatisticAddValue(GridEditor.FTK_statistic.ID.STAT_HERO_STATUES_TRIBUTED, 1);
    }

    /// <summary>
    /// The count lives in LorePersistence under a statistic ID rather than on the statue, so it
    /// spans all statues.
    /// </summary>
    public static void SetStoneHeroTributeCount(int _value)
    {
        LorePersistence.Instance.SaveCounter(GridEditor.FTK_statistic.ID.STAT_LU_STONE_HERO_TRIBUTES, _value);
    }

    public static int GetStoneHeroTributeCount()
    {
        return LorePersistence.Instance.GetCounterValue(GridEditor.FTK_statistic.ID.STAT_LU_STONE_HERO_TRIBUTES);
    }

    public override void SetMenuEntryAppearance(CharacterOverworld _cow, bool _isStartOfTurn, uiLocationMenuEntry _entry, bool _isPeep)
    {
        base.SetMenuEntryAppearance(_cow, _isStartOfTurn, _entry, _isPeep);

        // Entries are matched by the name of the method they call, so renaming OnPayTribute would
        // silently skip this check. The tribute button is disabled while peeking.
        switch (_entry.m_MethodInfo.Name)
        {
            case "OnPayTribute":
                if (_isPeep)
                {
                    _entry.DisableButton();
                }
                break;
        }
    }
}
