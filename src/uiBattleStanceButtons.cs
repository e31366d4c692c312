/*
 * Drives the in-combat action bar for the character whose turn it is. Initialize decides which
 * fixed buttons are shown and usable, clones one button per weapon proficiency, and builds the
 * controller navigation list. Hovering a button runs DisplayBattleActionInfo, which fills the info
 * panel and stores a CombatActionProfile that the focus animation callbacks later read and update.
 * Pressing a button starts the matching slot roll or menu and then hides the bar through
 * BattleButtonsOff. While the bar is initialized, Update keeps input focus on it, applies
 * refreshes queued by inventory events, and handles enemy targeting by mouse or by the previous
 * and next buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using GridEditor;

public class uiBattleStanceButtons : MonoBehaviour, IFocusSlotCallBack
{
    public GameObject m_DisplayRoot;
    public bool m_Initialized;
    /// <summary>
    /// Set by RefreshBattleButtons and consumed by Update, which then runs Initialize(true) once,
    /// so repeated events in one frame cause only one rebuild.
    /// </summary>
    bool m_Refresh;
    public uiBattleButton m_FleeButton;
    public uiBattleButton m_EquipWeaponButton;
    public uiBattleButton m_PartyHealButton;
    public uiBattleButton m_AttackButton;
    public uiBattleButton m_ShieldTauntButton;
    public uiBattleButton m_ReloadButton;
    public uiBattleButton m_ReviveButton;
    /// <summary>
    /// Template for the per-proficiency buttons. Awake hides it, and each proficiency gets an
    /// active clone placed under the same parent.
    /// </summary>
    public uiBattleButton m_ProficiencyButtonMaster;
    public Text m_BattleActionDisplay;
    public float m_ButtonScaleValue;
    public uiBattleButtonInfoPanel m_InfoPanel;
    public GameObject m_DebugPanel;
    public Transform m_BattleStanceRoot;
    public AkEventID m_ProficiencySoundID;
    public bool m_CanFocus;
    PlayMakerFSM m_CombatAnimsFSM;
    /// <summary>
    /// True from the moment FocusSlot starts the focus animation until FocusSlotAnimateFinish runs.
    /// The attack, proficiency, taunt and flee handlers do nothing while it is set.
    /// </summary>
    public bool m_Focusing = false;
    /// <summary>
    /// Set by FocusSlotAnimateInterrupt during a running animation, so that the next finish
    /// callback is discarded and no focus point is spent.
    /// </summary>
    public bool m_FocusInterrupt = false;
    /// <summary>
    /// Event handles from Awake; -1 means not registered, and OnDestroy only unregisters handles
    /// that differ from -1.
    /// </summary>
    int m_AddEventID = -1;
    int m_RemoveEventID = -1;

    [System.NonSerialized]
    public FTKInputFocus m_InputFocus;
    [HideInInspector]
    public CombatActionProfile m_CombatActionProfile = new CombatActionProfile();
    /// <summary>
    /// One entry per cloned proficiency button. It is rebuilt on each Initialize and searched by
    /// button reference to find which proficiency a button stands for.
    /// </summary>
    List<ProfValues> m_Proficiencies = new List<ProfValues>();

    /// <summary>
    /// m_ShowSlot is the slot style passed to SetPreSlotRoll, m_Slots the slot count of the action,
    /// and m_NoFocus blocks focusing in FocusSlot.
    /// </summary>
    public struct CombatActionProfile
    {
        public uiBattleButton m_Button;
        public string m_ShowSlot;
        public int m_Slots;
        public bool m_NoFocus;
    }

    public struct ProfValues
    {
        public uiBattleButton m_Button;
        public FTK_proficiencyTable.ID m_Prof;
    }



    /// <summary>
    /// Looked up again from GameLogic on every access, so it always follows whichever character
    /// currently has the combat turn.
    /// </summary>
    public CharacterOverworld CombatCow
    {
        get
        {
            return GameLogic.Instance.GetCurrentCombatCOW();
        }
    }

    void Awake()
    {
        // The stance root is turned on, but the bar itself stays hidden: BattleButtonsOff clears
        // m_Initialized and hides m_DisplayRoot until Initialize is called.
        m_BattleStanceRoot.gameObject.SetActive(true);
        m_ProficiencyButtonMaster.gameObject.SetActive(false);
        BattleButtonsOff(false);
        if (!m_InputFocus)
        {
            m_InputFocus = gameObject.AddComponent<FTKInputFocus>();
            m_InputFocus.m_InputMode = FTKInput.InputMode.InCombatUI;
        }
        m_DebugPanel.SetActive(false);
        // Both events lead to the payload overload of RefreshBattleButtons, which only queues a
        // rebuild for the next Update.
        m_AddEventID = FTKHub.Instance.m_Events.RegisterEvent("oncowinvadd", new System.Action<FTKEventManager.EventPayload>(RefreshBattleButtons));
        m_RemoveEventID = FTKHub.Instance.m_Events.RegisterEvent("oncowinvremove", new System.Action<FTKEventManager.EventPayload>(RefreshBattleButtons));
    }

    void OnDestroy()
    {
        // The hub may already be gone during teardown, so the handles are released only if it
        // still exists.
        if (FTKHub.Instance)
        {
            if (m_AddEventID != -1)
            {
                FTKHub.Instance.m_Events.UnregisterEventById(m_AddEventID);
            }
            if (m_RemoveEventID != -1)
            {
                FTKHub.Instance.m_Events.UnregisterEventById(m_RemoveEventID);
            }
        }
    }

    /// <summary>
    /// Runs at the start of the turn with _refresh false, and from Update with _refresh true after
    /// a queued refresh. The refresh path rebuilds buttons and focus but skips the mouse status
    /// update, the end turn button and the vibration.
    /// </summary>
    public void Initialize(bool _refresh = false)
    {
        CharacterOverworld combatCow = CombatCow;
        m_Initialized = true;
        m_Focusing = false;
        m_DisplayRoot.SetActive(true);
        // Sets the current enemy as the target before the proficiency buttons are rebuilt, so the
        // target type comes from the list as it stood before.
        SelectEnemyDummy(EncounterSession.Instance.GetCurrentEnemy().FID);

        Weapon weapon = CombatCow.m_CurrentDummy.m_EventListener.m_Weapon;
        FTK_weaponStats2 wep2 = FTK_weaponStats2DB.GetDB().GetEntry(CombatCow.m_WeaponID);
        bool canFlee = true;
        bool canFleeCapable = combatCow.CanFlee();
        // Each fixed button gets two separate settings. The first decides whether it is shown at
        // all, and SetCanUse decides whether a shown button can be used.
        m_FleeButton.gameObject.SetActive(canFlee);
        m_FleeButton.SetCanUse(canFleeCapable);

        // A reload is needed only for weapons that hold ammo (capacity above 0) whose current
        // dummy has none left, e.g. capacity 2 with 0 rounds left.
        bool needsReload = weapon.m_AmmoCapacity > 0 && combatCow.GetCurrentDummy().m_CurrentAmmo == 0;
        bool canReload = needsReload;

        m_ReloadButton.gameObject.SetActive(needsReload);
        m_ReloadButton.SetCanUse(canReload);

        bool canAttack = !wep2.m_NoRegularAttack;
        bool canAttackCapable = true;
        m_AttackButton.gameObject.SetActive(canAttack);
        m_AttackButton.SetCanUse(canAttackCapable);

        bool hasSomethingToEquip = combatCow.m_CharacterStats.GetPackItems(FTK_itembase.ObjectType.weapon, true).Count > 0;
        bool hasSomethingToEquipCapable = true;
        m_EquipWeaponButton.gameObject.SetActive(hasSomethingToEquip);
        m_EquipWeaponButton.SetCanUse(hasSomethingToEquipCapable);

        // Revive is offered only outside permadeath games and only when another player in this
        // combat is dead.
        bool hasDeadPlayers = !GameFlow.Instance.IsPermaDeath && EncounterSession.Instance.HasOtherCombatDeadPlayers(combatCow);
        bool hasDeadPlayersCapable = true;
        m_ReviveButton.gameObject.SetActive(hasDeadPlayers);
        m_ReviveButton.SetCanUse(hasDeadPlayersCapable);

        bool partyHeal = combatCow.m_CharacterStats.m_CharacterSkills.m_PartyHeal && EncounterSession.Instance.HasOtherCombatPlayers(combatCow);
        // Party heal is shown when the skill exists and other players take part, but it can only
        // be used while the character carries the herb item.
        bool partyHealCapable = combatCow.HasInventoryItem(FTK_itembase.ID.herbGodsbeard1);
        m_PartyHealButton.gameObject.SetActive(partyHeal);
        m_PartyHealButton.SetCanUse(partyHealCapable);

        bool canShieldTaunt = combatCow.CanTaunt();
        bool canShieldTauntCapable = true;
        m_ShieldTauntButton.gameObject.SetActive(canShieldTaunt);
        m_ShieldTauntButton.SetCanUse(canShieldTauntCapable);

        // canReload is passed on so that gun-shot proficiencies are disabled while the weapon is
        // empty.
        CreateWeaponProficiencyButtons(CombatCow.m_CurrentDummy.m_EventListener.m_Weapon, canReload);

        if (m_AttackButton.gameObject.activeSelf)
        {
            m_AttackButton.gameObject.GetComponent<Image>().sprite = wep2.m_Icon;
        }

        // The navigation list is cleared and refilled in a fixed order: flee, party heal, equip,
        // attack, taunt, reload, revive, then the proficiency buttons. Only buttons that are
        // active are added.
        m_InputFocus.m_Selectables.Clear();

        if (m_FleeButton.gameObject.activeSelf)
        {
            m_InputFocus.AddSelectables(m_FleeButton.m_Selectable);
        }
        if (m_PartyHealButton.gameObject.activeSelf)
        {
            m_InputFocus.AddSelectables(m_PartyHealButton.m_Selectable);
        }
        if (m_EquipWeaponButton.gameObject.activeSelf)
        {
            m_InputFocus.AddSelectables(m_EquipWeaponButton.m_Selectable);
        }
        if (m_AttackButton.gameObject.activeSelf)
        {
            m_InputFocus.AddSelectables(m_AttackButton.m_Selectable);
        }
        if (m_ShieldTauntButton.gameObject.activeSelf)
        {
            m_InputFocus.AddSelectables(m_ShieldTauntButton.m_Selectable);
        }
        if (m_ReloadButton.gameObject.activeSelf)
        {
            m_InputFocus.AddSelectables(m_ReloadButton.m_Selectable);
        }
        if (m_ReviveButton.gameObject.activeSelf)
        {
            m_InputFocus.AddSelectables(m_ReviveButton.m_Selectable);
        }

        foreach (ProfValues pv in m_Proficiencies)
        {
            if (pv.m_Button.gameObject.activeSelf)
            {
                m_InputFocus.AddSelectables(pv.m_Button.m_Selectable);
            }
        }

        // The first selected button is chosen in this order: a usable reload button, then the
        // attack button, then the first proficiency button. If none applies, only an error is
        // logged and the field keeps its old value.
        if (m_ReloadButton.gameObject.activeSelf && m_ReloadButton.m_CanUse)
        {
            m_InputFocus.m_FirstSelected = m_ReloadButton.m_Selectable;
        }
        else if (m_AttackButton.gameObject.activeSelf)
        {
            m_InputFocus.m_FirstSelected = m_AttackButton.m_Selectable;
        }
        else if (m_Proficiencies.Count > 0)
        {
            m_InputFocus.m_FirstSelected = m_Proficiencies[0].m_Button.m_Selectable;
        }
        else
        {
            Debug.LogError("Bad Weapon Attack Assignment");
        }

        FTKInput.Instance.SetFocus(m_InputFocus, m_InputFocus.m_FirstSelected);

        if (!_refresh)
        {
            FTKUI.Instance.UpdatePlayerMouseInputStatus();
            FTKUI.Instance.EnableEndTurnButton(true, CombatCow);
            CombatCow.Vibrate();
        }
    }


    /// <summary>
    /// Stores the hovered action's data for the focus callbacks. An illuminated attacker changes
    /// the slot style to "illuminate", and otherwise a darkened one changes it to "darkness". The
    /// illuminate check runs first, so it wins when both flags are set.
    /// </summary>
    void SetCombatActionProfile(CharacterDummy _attacker, uiBattleButton _button, string _showSlot, int _slots,bool _noFocus)
    {
        m_CombatActionProfile.m_Button = _button;
        m_CombatActionProfile.m_ShowSlot = _showSlot;
        m_CombatActionProfile.m_Slots = _slots;
        m_CombatActionProfile.m_NoFocus = _noFocus;

        if (_attacker.Illuminated)
        {
            m_CombatActionProfile.m_ShowSlot = "illuminate";
        }
        else if (_attacker.Darkness)
        {
            m_CombatActionProfile.m_ShowSlot = "darkness";
        }
    }


    /// <summary>
    /// Destroys the clones from the previous call before making new ones, so buttons do not pile up
    /// across refreshes. The null check skips buttons that were already destroyed.
    /// </summary>
    void CreateWeaponProficiencyButtons(Weapon _weapon, bool _needsReload)
    {
        foreach (ProfValues pv in m_Proficiencies)
        {
            if (pv.m_Button)
            {
                Destroy(pv.m_Button.gameObject);
            }
        }
        m_Proficiencies.Clear();

        List<FTK_proficiencyTable.ID> profIDs = _weapon.GetProficiencyIDs();
        for (int i = 0; i < profIDs.Count; i++)
        {
            ProfValues pv;
            pv.m_Prof = profIDs[i];
            pv.m_Button = Instantiate(m_ProficiencyButtonMaster);
            // Passing false keeps the clone's local layout relative to the shared parent rather
            // than its world position.
            pv.m_Button.transform.SetParent(m_ProficiencyButtonMaster.transform.parent, false);
            pv.m_Button.gameObject.SetActive(true);
            pv.m_Button.gameObject.GetComponent<Image>().sprite = FTK_proficiencyTableDB.GetDB().GetEntry(profIDs[i]).m_BattleButton;
            // A proficiency is disabled only when its table entry is a gun shot and a reload is
            // pending. Every other proficiency stays usable.
            bool gunShot = FTK_proficiencyTableDB.GetDB().GetEntry(profIDs[i]).m_GunShot && _needsReload;
            pv.m_Button.SetCanUse(!gunShot);
            m_Proficiencies.Add(pv);
        }
    }

    /// <summary>
    /// Starts one focus step for the displayed action. It needs the character to be able to focus,
    /// fewer focus points spent than the action's slot count, and no no-focus flag on the profile.
    /// Otherwise it turns off the focus cursor and gCanFocus. The animation receives this object,
    /// which implements IFocusSlotCallBack, as the target for its finish callback.
    /// </summary>
    public void FocusSlot(uiBattleButton _button)
    {
        if (!m_Focusing)
        {
            if (CombatCow.m_CharacterStats.CanFocus() && CombatCow.m_CharacterStats.SpentFocus < m_CombatActionProfile.m_Slots && !m_CombatActionProfile.m_NoFocus)
            {
                m_Focusing = true;
                CombatCow.m_UIPlayMainHud.AnimateUseFocus(FTKUI.Instance.m_PlayerSlots, this);
            }
            else
            {
                VisualParams.Instance.SetCursor(false);
                uiToolTipFocusable.gCanFocus = false;
            }
        }
    }


    /// <summary>
    /// Finish callback of the focus animation. Unless an interrupt was flagged, it spends one focus
    /// point, redraws the slots with the new spent count and refreshes the info panel. Focusing is
    /// switched off once points run out or every slot is focused, e.g. with 3 slots and SpentFocus
    /// going from 2 to 3.
    /// </summary>
    public void FocusSlotAnimateFinish(SlotSystemBase _slotSystem)
    {
        m_Focusing = false;
        if (m_FocusInterrupt)
        {
            m_FocusInterrupt = false;
            // An interrupted animation only clears the flag, so the spent count and focus points
            // stay as they were.
            return;
        }
        CombatCow.m_CharacterStats.SpentFocus += 1;
        CombatCow.m_CharacterStats.UpdateFocusPoints(-1, true);
        _slotSystem.SetPreSlotRoll(m_CombatActionProfile.m_Slots, CombatCow.m_CharacterStats.SpentFocus, m_CombatActionProfile.m_ShowSlot, false, true);

        DisplayBattleActionInfo(m_CombatActionProfile.m_Button, true);
        if (CombatCow.m_CharacterStats.m_FocusPoints == 0 || CombatCow.m_CharacterStats.SpentFocus == m_CombatActionProfile.m_Slots)
        {
            VisualParams.Instance.SetCursor(false);
            uiToolTipFocusable.gCanFocus = false;
        }
    }

    public void FocusSlotAnimateInterrupt()
    {
        // Flags only while an animation runs and no flag is set yet, so an interrupt outside the
        // animation has no effect on the next one.
        if (m_Focusing && !m_FocusInterrupt)
        {
            m_FocusInterrupt = true;
        }
    }

    public void RefreshBattleButtons()
    {
        RefreshBattleButtons(null);
    }

    /// <summary>
    /// The payload is ignored. The flag is only raised while the bar is initialized, so events
    /// during hidden phases do not trigger a rebuild later.
    /// </summary>
    public void RefreshBattleButtons(FTKEventManager.EventPayload _payload)
    {
        if (m_Initialized)
        {
            m_Refresh = true;
        }
        else
        {
            m_Refresh = false;
        }
    }



    /// <summary>
    /// With _on true it builds the title, two description lines and the damage and accuracy display
    /// for the given button. For buttons with a slot roll it also stores the CombatActionProfile
    /// and previews the roll. With _on false it only turns off gCanFocus.
    /// </summary>
    public void DisplayBattleActionInfo(uiBattleButton _button, bool _on)
    {
        SlotSystemBase slotSys = FTKUI.Instance.m_PlayerSlots;
        if (_on)
        {
            EnemyDummy CombatEnemy = EncounterSession.Instance.GetCurrentEnemy();

            string title = string.Empty;
            string[] description = new string[2];
            // The second description line defaults to the greyed standard attack text. Cases that
            // set description[1] themselves replace it.
            description[1] = FTKUI.GetKeyInfoRichText(Color.gray, false, FTKHub.Localized<Google2u.TextMenu>("STR_battleButtonsStandardAttack"));
            bool dmg = false;
            bool acc = false;
            FTK_weaponStats2 wep = FTK_weaponStats2DB.GetDB().GetEntry(CombatCow.m_WeaponID);
            FTK_weaponStats2.DamageType DMGTYPE = wep._dmgtype;
            // Maximum weapon damage against the current enemy's race types. A frozen enemy scales
            // it, e.g. 10 damage with a percent value of 0.5 becomes 5.
            int dmgVal = CombatCow.m_CharacterStats.GetWeaponMaxDamage(CombatEnemy.m_EnemyCombat.m_RaceTypes);
            if (CombatEnemy.Frozen)
            {
                dmgVal = FTKUtil.RoundToInt(dmgVal * GameFlow.Instance.m_FrozenDmgPercent);
            }
            float slotpercent = 0.0F;
            int SLOTS = 0;
            FTK_weaponStats2.SkillType SKILLTEST = wep._skilltest;
            FTK_proficiencyTable.ID TESTID = FTK_proficiencyTable.ID.None;
            // noFocus holds whether focusing is offered. It starts as the inverse of the weapon's
            // m_NoFocus, individual cases override it, and the final value goes to gCanFocus.
            bool noFocus = !wep.m_NoFocus;

            switch (_button.m_ButtonType)
            {
                case uiBattleButton.BattleButtonType.flee:
                    acc = true;
                    noFocus = true;
                    SKILLTEST = FTK_weaponStats2.SkillType.quickness;
                    // Flee rolls quickness over the default slot count. The flee skill reduces
                    // this to a single slot.
                    SLOTS = GameFlow.Instance.m_DefaultSlots;
                    if (CombatCow.m_CharacterStats.m_CharacterSkills.m_Flee)
                    {
                        SLOTS = 1;
                        title = FTKHub.Localized<Google2u.TextMenu>("STR_battleButtonsEliteFlee");
                    }
                    else
                    {
                        title = FTKHub.Localized<Google2u.TextMenu>("STR_battleButtonsFlee");
                    }
                    description[0] = FTKHub.Localized<Google2u.TextMenu>("STR_battleButtonsTargetSelf");
                    if (CombatCow.CanFlee())
                    {
                        float couldBePercent = CombatCow.m_CharacterStats.CalculateFullSkillChance(SKILLTEST, SLOTS, 0f);
                        string textBit = FTKHub.Localized<Google2u.TextMenu>("STR_battleButtonsLeaveCombat");
                        description[1] = FTKUI.GetPerfectDescriptionFormatted(couldBePercent, textBit);
                        slotpercent = CombatCow.m_CharacterStats.GetSkillValue(SKILLTEST, true);

                        // When the focus spent equals the slot count, every slot is already
                        // certain, so the displayed chance becomes 100%.
                        if (SLOTS == CombatCow.m_CharacterStats.SpentFocus)
                        {
                            slotpercent = 1;
                        }

                        SetCombatActionProfile(CombatCow.GetCombatDummy(), _button, SKILLTEST.ToString(), SLOTS,false);
                        slotSys.SetPreSlotRoll(SLOTS, CombatCow.m_CharacterStats.SpentFocus, m_CombatActionProfile.m_ShowSlot, false, true);
                    }
                    else
                    {
                        // A character that cannot flee sees the greyed no-flee text, no accuracy
                        // and no focus, and the slot preview is cleared.
                        acc = false;
                        noFocus = false;
                        description[1] = FTKUI.GetKeyInfoRichText(Color.gray, false, FTKHub.Localized<Google2u.TextMenu>("STR_battleButtonsNoFlee"));
                        slotSys.ResetSlots();
                    }
                    break;

                // Equip weapon, party heal, reload and revive have no slot roll, so these cases
                // clear the slots and disallow focus.
                case uiBattleButton.BattleButtonType.equipweapon:
                    slotSys.ResetSlots();
                    title = FTKHub.Localized<Google2u.TextMenu>("STR_battleButtonsEquipWeapon");
                    description[0] = FTKHub.Localized<Google2u.TextMenu>("STR_battleButtonsTargetSelf");
                    description[1] = FTKHub.Localized<Google2u.TextMenu>("STR_equipWeaponDescription");
                    noFocus = false;
                    break;

                case uiBattleButton.BattleButtonType.partyheal:
                    dmg = false;
                    acc = false;
                    noFocus = false;
                    title = FTKHub.Localized<Google2u.TextMenu>("STR_battleButtonsPartyHeal");
                    description[0] = FTKHub.Localized<Google2u.TextMenu>("STR_battleButtonsTargetParty");
                    if (CombatCow.HasInventoryItem(FTK_itembase.ID.herbGodsbeard1))
                    {
                        description[1] = FTKHub.Localized<Google2u.TextMenu>("STR_battleButtonsPartyHealGodsbeard");
                    }
                    else
                    {
                        description[1] = FTKUI.GetKeyInfoRichText(Color.gray, false, FTKHub.Localized<Google2u.TextMenu>("STR_battleButtonsPartyHealNoGodsbeard"));
                    }
                    slotSys.ResetSlots();
                    break;

                case uiBattleButton.BattleButtonType.attack:
                    SLOTS = wep._slots;
                    dmg = true;
                    acc = true;
                    title = wep.GetAttackDisplay();
                    description[0] = FTKHub.Localized<Google2u.TextMenu>("STR_battleButtonsSingleTarget");
                    slotpercent = CombatCow.m_CharacterStats.GetSkillValue(wep._skilltest, true);
                    if (SLOTS == CombatCow.m_CharacterStats.SpentFocus)
                    {
                        slotpercent = 1;
                    }
                    // The attack uses the weapon's slot count and skill test. The weapon's
                    // no-focus flag goes into the profile, so FocusSlot refuses for such weapons.
                    SetCombatActionProfile(CombatCow.GetCombatDummy(), _button, wep._skilltest.ToString(), SLOTS, wep.m_NoFocus);
                    FTKUI.Instance.m_PlayerSlots.SetPreSlotRoll(SLOTS, CombatCow.m_CharacterStats.SpentFocus, m_CombatActionProfile.m_ShowSlot, false, false);
                    break;

                case uiBattleButton.BattleButtonType.shieldtaunt:
                    // Taunt always uses the taunt proficiency entry. It rolls vitality over the
                    // default slot count, with that entry's per-slot roll passed to GetSkillValue.
                    noFocus = true;
                    TESTID = FTK_proficiencyTable.ID.taunt;
                    FTK_proficiencyTable profTauntEntry = FTK_proficiencyTableDB.GetDB().GetEntry(TESTID);
                    SLOTS = GameFlow.Instance.m_DefaultSlots;
                    SKILLTEST = FTK_weaponStats2.SkillType.vitality;
                    acc = true;
                    slotpercent = CombatCow.m_CharacterStats.GetSkillValue(SKILLTEST, true, profTauntEntry.m_PerSlotSkillRoll);
                    if (SLOTS == CombatCow.m_CharacterStats.SpentFocus)
                    {
                        slotpercent = 1;
                    }
                    title = FTKHub.Localized<Google2u.TextMisc>("STR_profTaunt");
                    {
                        float couldBePercent = CombatCow.m_CharacterStats.CalculateFullSkillChance(SKILLTEST, SLOTS, 0f);
                        description[0] = FTKHub.Localized<Google2u.TextMenu>("STR_battleButtonsTargetSelf");
                        description[1] = FTKUI.GetPerfectDescriptionFormatted(couldBePercent, FTKHub.Localized<Google2u.TextMenu>("STR_battleButtonsDrawAttention"));
                        SetCombatActionProfile(CombatCow.GetCombatDummy(), _button, SKILLTEST.ToString(), SLOTS, false);
                        FTKUI.Instance.m_PlayerSlots.SetPreSlotRoll(SLOTS, CombatCow.m_CharacterStats.SpentFocus, m_CombatActionProfile.m_ShowSlot, false, false);
                    }
                    break;

                case uiBattleButton.BattleButtonType.proficiency:
                    acc = true;
                    // Finds which proficiency this cloned button stands for. If none matches,
                    // TESTID stays None and the table lookup below uses it.
                    foreach (ProfValues pv in m_Proficiencies)
                    {
                        if (pv.m_Button == _button)
                        {
                            TESTID = pv.m_Prof;
                            break;
                        }
                    }
                    {
                        FTK_proficiencyTable prof = FTK_proficiencyTableDB.GetDB().GetEntry(TESTID);
                        if (!prof.m_Harmless)
                        {
                            dmg = true;
                        }
                        // A positive slot override on the proficiency replaces the weapon's slot
                        // count.
                        if (prof.m_SlotOverride > 0)
                        {
                            SLOTS = prof.m_SlotOverride;
                        }
                        else
                        {
                            SLOTS = wep._slots;
                        }
                        title = prof.GetDisplayTitle();
                        description = prof.GetBattleButtonInfo(CombatCow);
                        slotpercent = CombatCow.m_CharacterStats.GetSkillValue(wep._skilltest, true, prof.m_PerSlotSkillRoll);
                        if (SLOTS == CombatCow.m_CharacterStats.SpentFocus)
                        {
                            slotpercent = 1;
                        }
                        // Damage is scaled by the proficiency multiplier, e.g. 10 with a
                        // multiplier of 1.5 gives 15. It comes after any frozen scaling, so both
                        // apply.
                        dmgVal = FTKUtil.RoundToInt(dmgVal * prof.m_DmgMultiplier);

                        if (prof.m_DmgTypeOverride != FTK_weaponStats2.DamageType.none)
                        {
                            DMGTYPE = prof.m_DmgTypeOverride;
                        }

                        SetCombatActionProfile(CombatCow.GetCombatDummy(), _button, wep._skilltest.ToString(), SLOTS, wep.m_NoFocus);
                        FTKUI.Instance.m_PlayerSlots.SetPreSlotRoll(SLOTS, CombatCow.m_CharacterStats.SpentFocus, m_CombatActionProfile.m_ShowSlot, false, false);
                    }
                    break;
                case uiBattleButton.BattleButtonType.reload:
                    slotSys.ResetSlots();
                    title = FTKHub.Localized<Google2u.TextMenu>("STR_battleButtonsReloadWeapon");
                    description[0] = FTKHub.Localized<Google2u.TextMenu>("STR_battleButtonsTargetSelf");
                    // The reload text is shown as required only when the dummy has no ammo left.
                    // Otherwise the greyed no-reload text is shown.
                    if (CombatCow.GetCurrentDummy().m_CurrentAmmo == 0)
                    {
                        description[1] = FTKHub.Localized<Google2u.TextMenu>("STR_battleButtonsYouMustReloadWeapon");
                    }
                    else
                    {
                        description[1] = FTKUI.GetKeyInfoRichText(Color.gray, false, FTKHub.Localized<Google2u.TextMenu>("STR_battleButtonsNoReload"));
                    }
                    noFocus = false;
                    break;

                case uiBattleButton.BattleButtonType.revive:
                    slotSys.ResetSlots();
                    title = FTKHub.Localized<Google2u.TextMenu>("STR_RevivePlayer");
                    description[0] = FTKHub.Localized<Google2u.TextMenu>("STR_battleButtonsTargetFriendly");
                    description[1] = FTKHub.Localized<Google2u.TextMenu>("STR_battleButtonsReviveInfo");
                    noFocus = false;
                    break;

            }

            m_InfoPanel.gameObject.SetActive(true);
            // The title is upper-cased for display. The two description strings go to the panel's
            // two text fields in order.
            m_BattleActionDisplay.text = title.ToUpper();
            m_InfoPanel.m_Description[0].text = description[0];
            m_InfoPanel.m_Description[1].text = description[1];

            m_InfoPanel.SetDisplay(CombatCow, SKILLTEST, DMGTYPE, TESTID, _button);

            // The damage and accuracy sections appear only for cases that set dmg or acc. For
            // example, equip weapon shows neither.
            m_InfoPanel.m_DMGRoot.SetActive(dmg);
            m_InfoPanel.m_ACCRoot.SetActive(acc);

            if (dmg)
            {
                m_InfoPanel.m_DamageValue.gameObject.SetActive(true);
                m_InfoPanel.m_DamageValue.text = dmgVal.ToString();
            }
            if (acc)
            {
                m_InfoPanel.m_ACCValue.gameObject.SetActive(true);
                // The chance is shown as a whole percent, e.g. 0.75 becomes "75%".
                m_InfoPanel.m_ACCValue.text = FTKUtil.RoundToInt(slotpercent * 100.0f) + "%";
            }

            if (noFocus)
            {
                // Even where focusing is offered, it is turned off when the character cannot focus
                // or has already spent as much focus as the action has slots.
                if (!CombatCow.m_CharacterStats.CanFocus() || CombatCow.m_CharacterStats.SpentFocus >= SLOTS)
                {
                    noFocus = false;
                }
            }
            uiToolTipFocusable.gCanFocus = noFocus;
            // Re-sends the current target so its target type matches the action just shown.
            SelectEnemyDummy(EncounterSession.Instance.GetCurrentEnemy().FID);
        }
        else
        {
            uiToolTipFocusable.gCanFocus = false;
        }
    }

    /// <summary>
    /// All combat actions go through BattleButtonsOff(true) after starting, which refreshes the
    /// quick items and hides the bar until the next Initialize.
    /// </summary>
    public void Attack()
    {
        if (!m_Focusing)
        {//Resolve Enemy Damage
            FTKUI.Instance.m_PlayerSlots.ComputeAttackSlotResults(CombatCow, true, FTK_proficiencyTable.ID.None);
            EncounterSession.Instance.AddCombatEventToActiveLogEntry(CombatCow.m_CurrentDummy.GameLogID + " is attempting normal attack", true);
            BattleButtonsOff(true);
        }
    }

    public void AttackProficiency(uiBattleButton _button)
    {
        if (!m_Focusing)
        {
            // The proficiency ID comes from the button's entry in m_Proficiencies, and the log
            // line names it.
            FTK_proficiencyTable.ID wid = GetProfValue(_button).m_Prof;
            FTKUI.Instance.m_PlayerSlots.ComputeAttackSlotResults(CombatCow, true, wid);
            EncounterSession.Instance.AddCombatEventToActiveLogEntry(CombatCow.m_CurrentDummy.GameLogID + " is attempting prof attack("+wid.ToString()+")", true);
            BattleButtonsOff(true);
        }
    }

    public void EngageShieldTaunt()
    {
        if (!m_Focusing)
        {
            EncounterSession.Instance.AddCombatEventToActiveLogEntry(CombatCow.m_CurrentDummy.GameLogID + " is attempting shield taunt", true);
            FTKUI.Instance.m_PlayerSlots.ComputeShieldTauntSlotResults(CombatCow, true);
            BattleButtonsOff(true);
        }
    }

    public void EngageFlee()
    {
        if (!m_Focusing)
        {
            EncounterSession.Instance.AddCombatEventToActiveLogEntry(CombatCow.m_CurrentDummy.GameLogID + " is attempting to flee", true);
            FTKUI.Instance.m_PlayerSlots.ComputeFleeSlotResults(CombatCow, true);
            BattleButtonsOff(true);
        }
    }

    ProfValues GetProfValue(uiBattleButton _button)
    {
        foreach (ProfValues pv in m_Proficiencies)
        {
            if (pv.m_Button == _button)
            {
                return pv;
            }
        }
        Debug.LogError("No prof values");
        return new ProfValues();
    }

    /// <summary>
    /// The cheat methods set the slot system's cheat mode before the attack is computed, so the
    /// computation sees it. They hide the bar without a HUD refresh.
    /// </summary>
    public void CheatKillSingle()
    {
        FTKUI.Instance.m_PlayerSlots.m_CheatAttack = SlotControl.AttackCheatType.KillSingle; // KillSingle
        FTKUI.Instance.m_PlayerSlots.ComputeAttackSlotResults(CombatCow, true, FTK_proficiencyTable.ID.None);
        BattleButtonsOff(false);
    }

    public void CheatKillAll()
    {
        FTKUI.Instance.m_PlayerSlots.m_CheatAttack = SlotControl.AttackCheatType.KillAll;
        FTKUI.Instance.m_PlayerSlots.ComputeAttackSlotResults(CombatCow, true, FTK_proficiencyTable.ID.None);
        BattleButtonsOff(false);
    }

    public void CheatMiss()
    {
        FTKUI.Instance.m_PlayerSlots.m_CheatAttack = SlotControl.AttackCheatType.Miss; // Miss
        FTKUI.Instance.m_PlayerSlots.ComputeAttackSlotResults(CombatCow, true, FTK_proficiencyTable.ID.None);
        BattleButtonsOff(false);
    }

    /// <summary>
    /// Clearing m_Initialized also stops Update's input handling and any queued refresh until
    /// Initialize runs again.
    /// </summary>
    public void BattleButtonsOff(bool _refreshHud)
    {
        m_Initialized = false;

        if (_refreshHud)
        {
            CombatCow.m_UIPlayMainHud.RefreshQuickItems();
        }
        m_DisplayRoot.SetActive(false);

        // Closes the inventory stats panel if it is open, so it does not stay on screen after the
        // bar is hidden.
        if (uiPlayerInventory.Instance.m_StatsRoot.gameObject.activeSelf)
        {
            uiPlayerInventory.Instance.OnClose();
        }
    }

    /// <summary>
    /// Opens the combat equip menu. Its continuation runs ChooseRewardComplete, which accepts the
    /// choice and then ends the turn through DoSkipCombatTurn.
    /// </summary>
    public void EngageEquipWeapon()
    {
        FTKUI.Instance.m_ChooseRewardMenu.InitializeEquipWeaponCombat(CombatCow, new ContinueFSM(ChooseRewardComplete, ContinueFSM.WaitClients.Self));
        BattleButtonsOff(true);
    }

    void ChooseRewardComplete(object _v)
    {
        uiChooseRewardMenu.AcceptChooseReward(_v, new ContinueFSM(DoSkipCombatTurn, ContinueFSM.WaitClients.Self));
    }

    void CombatReviveComplete(object _v)
    {
        DoSkipCombatTurn();
    }

    /// <summary>
    /// Ends the combat turn without a slot roll for the current dummy.
    /// </summary>
    public void DoSkipCombatTurn()
    {
        FTKUI.Instance.m_PlayerSlots.BypassCombatSlots(CombatCow.m_CurrentDummy, true, false, false);
    }

    /// <summary>
    /// Heals first, logs the attempt, then ends the turn without a slot roll. Unlike the other
    /// actions, it does not call BattleButtonsOff itself.
    /// </summary>
    public void EngagePartyHeal()
    {
        CombatCow.DoPartyHeal();
        EncounterSession.Instance.AddCombatEventToActiveLogEntry(CombatCow.m_CurrentDummy.GameLogID + " is attempting to party heal", true);
        FTKUI.Instance.m_PlayerSlots.BypassCombatSlots(CombatCow.m_CurrentDummy, true, false, false);
    }

    public void EngageReload()
    {
        CharacterDummy CombatPlayer = CombatCow.GetCurrentDummy();
        CharacterDummy CombatEnemy = EncounterSession.Instance.GetCurrentEnemy();
        // The last argument of this bypass call differs from the other turn-ending calls. The
        // reload then goes through the damage calculator as a special attack with factor 1.0 and
        // value 0.
        FTKUI.Instance.m_PlayerSlots.BypassCombatSlots(CombatCow.m_CurrentDummy, true, false, true);
        CombatPlayer.m_SpecialAttack = CharacterDummy.SpecialAttack.WeaponReload;
        GameLogic.Instance.m_DamageCalculator.StartEngageAttack(CombatPlayer, CombatEnemy, 1.0F, 0, FTK_proficiencyTable.ID.None, false, SlotControl.AttackCheatType.None);
    }

    /// <summary>
    /// Opens the combat revive menu. Its continuation ends the turn through CombatReviveComplete.
    /// </summary>
    public void EngageCombatRevive()
    {
        FTKUI.Instance.m_ChooseRewardMenu.InitializeCombatRevive(CombatCow, new ContinueFSM(CombatReviveComplete, ContinueFSM.WaitClients.Self));
        BattleButtonsOff(true);
    }

    void Update()
    {
        // Nothing below runs while the bar is hidden, so queued refreshes wait until the next
        // Initialize.
        if (m_Initialized)
        {
            if (m_Refresh)
            {
                m_Refresh = false;
                Initialize(true);
            }
            // Takes input focus back to the first selected button. This is skipped while a
            // tutorial flasher is shown, while the options menu is open, or while the quick-use
            // input holds focus.
            if (!m_InputFocus.m_HasInputFocus)
            {
                bool notbycomponents = false;
                bool optionsOpenWhatNot = uiOptionsMenu.Instance.m_MainOptions.gameObject.activeInHierarchy;

                if (FTKHelp.FTKTutorial.Instance.m_CurrentFlasher != null)
                {
                    notbycomponents = true;
                }

                if (!notbycomponents && !optionsOpenWhatNot && !CombatCow.m_UIPlayMainHud.m_QuickUseInput.m_HasInputFocus)
                {
                    FTKInput.Instance.SetFocus(m_InputFocus, m_InputFocus.m_FirstSelected);
                }
            }
            if (FTKInput.Instance.m_CurrentInputFocus == m_InputFocus)
            {
                // While the bar has focus, an open item card is closed at once.
                uiInventoryItemDisplay inventoryItem = FTKUI.Instance.m_ItemCardDisplay;
                if (inventoryItem.gameObject.activeInHierarchy)
                {
                    inventoryItem.CloseImmediately();
                }
            }

            if (m_InputFocus.GetButtonDown("UICancel"))
            {
                if (uiPlayerInventory.Instance.m_StatsRoot.gameObject.activeSelf)
                {
                    uiPlayerInventory.Instance.OnClose();
                }
            }

            if (m_InputFocus.GetButtonDown("Inventory"))
            {
                // The Inventory button hands focus to the quick-use bar, switched to the in-combat
                // input mode. Otherwise EndTurn ends the turn if the end turn button is
                // interactable.
                CombatCow.m_UIPlayMainHud.m_QuickUseInput.m_InputMode = FTKInput.InputMode.InCombatUI;
                FTKInput.Instance.SetFocus(CombatCow.m_UIPlayMainHud.m_QuickUseInput);
            }
            else if (m_InputFocus.GetButtonDown("EndTurn"))
            {
                if (uiEndTurnButton.Instance.interactable)
                {
                    uiEndTurnButton.Instance.OnEndTurn();
                }
            }

            if ((!FTKUI.IsMouseOverUI()) && CombatCow.m_IsUseMouse)
            {
                if (Input.GetMouseButton(0))
                {
                    Ray clickRay = OverlayCamera.Instance.m_Camera.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit = new RaycastHit();
                    // Mouse targeting casts a 100-unit ray from the overlay camera against the
                    // DummyCapsule layer only. The EnemyDummy sits on the parent of the capsule
                    // collider.
                    if (Physics.Raycast(clickRay, out hit, 100.0F, 1 << LayerMask.NameToLayer("DummyCapsule")))
                    {
                        EnemyDummy enemydummy = hit.collider.transform.parent.GetComponent<EnemyDummy>();
                        if (enemydummy)
                        {
                            // Enemy clicks are ignored while the shown proficiency targets friends
                            // or an area. After a change the info panel is redrawn for the new
                            // target.
                            if (CanSelectEnemy())
                            {
                                SelectEnemyDummy(enemydummy.FID);
                                if (m_CombatActionProfile.m_Button)
                                {
                                    DisplayBattleActionInfo(m_CombatActionProfile.m_Button, true);
                                }
                            }
                        }
                    }
                }
            }

            // While the stats panel is open, the previous and next enemy buttons cycle the
            // inventory instead.
            if (uiPlayerInventory.Instance.m_StatsRoot.gameObject.activeInHierarchy)
            {
                if (FTKInput.Instance.GetButtonDown(CombatCow.m_RewiredPlayer, "EnemyPrev"))
                {
                    uiPlayerInventory.Instance.OnLeftCycle(false);
                }
                else if (FTKInput.Instance.GetButtonDown(CombatCow.m_RewiredPlayer, "EnemyNext"))
                {
                    uiPlayerInventory.Instance.OnRightCycle(false);
                }
            }
            else
            {
                int prevOrNext = 0;
                if (FTKInput.Instance.GetButtonDown(CombatCow.m_RewiredPlayer, "EnemyPrev"))
                {
                    prevOrNext = 1; // inventory uses 1 as prev, yes it is weird
                }
                else if (FTKInput.Instance.GetButtonDown(CombatCow.m_RewiredPlayer, "EnemyNext"))
                {
                    prevOrNext = -1;
                }

                if (prevOrNext != 0)
                {
                    EnemyDummy ed = EncounterSession.Instance.GetCurrentEnemy();
                    int startPosition = ed.m_DioramaTargetIndex;
                    // When no enemy can be picked, valid starts true and the search loop is
                    // skipped.
                    bool valid = !(CanSelectEnemy());
                    int curpos = startPosition;
                    while (!valid)
                    {
                        // Steps the diorama index with wrap-around. For example, if gMaxEnemies
                        // were 4, index 0 stepped by -1 gives (0 - 1 + 4) % 4 = 3.
                        curpos = (curpos + prevOrNext + GameFlowMC.gMaxEnemies) % GameFlowMC.gMaxEnemies;
                        foreach (var kvp in EncounterSession.Instance.m_EnemyDummies)
                        {
                            EnemyDummy enemy = kvp.Value;

                            if (enemy.m_IsAlive)
                            {
                                if (enemy.m_DioramaTargetIndex == curpos)
                                {
                                    // Finding the enemy that is already selected, after a full
                                    // lap, ends the search without a change. Any other living
                                    // enemy at the index becomes the new target.
                                    if (enemy != ed)
                                    {
                                        SelectEnemyDummy(enemy.FID);
                                        if (m_CombatActionProfile.m_Button)
                                        {
                                            DisplayBattleActionInfo(m_CombatActionProfile.m_Button, true);
                                        }
                                    }
                                    valid = true;
                                    break; // breaks out of foreach
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns false when the displayed proficiency targets a friendly pick, an area, or friends.
    /// With no proficiency shown, enemies can always be picked.
    /// </summary>
    bool CanSelectEnemy()
    {
        FTK_proficiencyTable tableentry = null;
        bool canSelect = true;
        if (GetCurrentSelectedProf() != FTK_proficiencyTable.ID.None)
        {
            tableentry = FTK_proficiencyTableDB.GetDB().GetEntry(GetCurrentSelectedProf());
            if (tableentry.m_Target == CharacterDummy.TargetType.PickFriendly || tableentry.m_Target == CharacterDummy.TargetType.Aoe || tableentry.m_TargetFriendly)
            {
                canSelect = false; // we have a non-enemy selected
            }
        }
        return canSelect;
    }

    /// <summary>
    /// While the item card shows an orb whose proficiency targets enemies, the target type is
    /// forced to Aoe so that no single enemy is picked. Otherwise the target type comes from the
    /// displayed proficiency. The result is applied locally and sent to the other clients through
    /// RPCAllButSelf.
    /// </summary>
    public void SelectEnemyDummy(FTKPlayerID _victim)
    {
        CharacterDummy.TargetType ta = CharacterDummy.TargetType.None;
        bool friendly = false;
        bool isItem = false;

        if (FTKUI.Instance.m_ItemCardDisplay.gameObject.activeInHierarchy)
        {
            FTK_itembase.ID itemID = FTKUI.Instance.m_ItemCardDisplay.GetCurrentItemID();
            if (itemID != FTK_itembase.ID.None)
            {
                FTKItemName.FTKItem curItem = FTKItemName.FTKItem.Get(itemID);
                if (curItem is FTKItemName.OrbItemBase)
                {
                    FTKItemName.OrbItemBase orbItem = (FTKItemName.OrbItemBase)curItem;

                    if (orbItem.ProficiencyToUse != FTK_proficiencyTable.ID.None)
                    {
                        FTK_proficiencyTable fp = FTK_proficiencyTableDB.Get(orbItem.ProficiencyToUse);
                        if (!fp.m_TargetFriendly)
                        {
                            friendly = false; // item proficiency to use is an enemy targeting one
                            ta = CharacterDummy.TargetType.Aoe; // treat as an Aoe to disable selection
                            isItem = true;
                        }
                    }
                }
            }
        }

        if (!isItem)
        {
            FTK_proficiencyTable.ID currentPID = GetCurrentSelectedProf();
            GetTargetInfo(currentPID, out ta, out friendly);
        }

        CombatCow.m_CurrentDummy.SetEnemyDummy(_victim, ta, friendly);
        CombatCow.m_CurrentDummy.RPCAllButSelf("SetEnemyDummy", _victim, ta, friendly);
    }

    /// <summary>
    /// Finds the proficiency whose button is the profile's button. The fixed buttons have no entry,
    /// so they give None.
    /// </summary>
    public FTK_proficiencyTable.ID GetCurrentSelectedProf()
    {
        foreach (ProfValues pv in m_Proficiencies)
        {
            if (m_CombatActionProfile.m_Button == pv.m_Button)
            {
                return pv.m_Prof;
            }
        }
        return FTK_proficiencyTable.ID.None;
    }

    /// <summary>
    /// None gives TargetType.None with a non-friendly target. Any other ID takes both values from
    /// its proficiency table entry.
    /// </summary>
    public void GetTargetInfo(FTK_proficiencyTable.ID pid, out CharacterDummy.TargetType _targetType, out bool _targetFriendly)
    {
        if (pid != FTK_proficiencyTable.ID.None)
        {
            FTK_proficiencyTable profTab = FTK_proficiencyTableDB.Get(pid);
            _targetFriendly = profTab.m_TargetFriendly;
            _targetType = profTab.m_Target;
        }
        else
        {
            _targetType = CharacterDummy.TargetType.None;
            _targetFriendly = false;
        }
    }


}
