/*
 * Drives one character's main HUD panel: name bar, portrait, health, XP, focus pips, gold, the
 * optional stat bar, the sanctum icon, the belt quick-item buttons, and the rise-and-fade
 * animation on that character's turn. Public request methods such as UpdateHud, RepopQuickItems,
 * RefreshQuickItems and SetInteraction only raise flags, and Update consumes them once per frame
 * in a fixed order. A full refresh queues a quick-item refresh, and a repop does too, so both
 * settle in the same frame. Awake wires the belt container as the input focus for the HUD buttons,
 * and Start reads the character and sets the off-turn look. Turn changes run through SetTurnUi or
 * SetCombatTurnUi into coroutines that share m_IsScaledUp, m_IsFullyOpaque and m_CanvasGroup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using GridEditor;

public class uiPlayerMainHud : MonoBehaviour
{
	
    public int m_PortraitSize = 144;

    /// <summary>
    /// Character whose stats this HUD shows; Start and Update read it without null checks, so it
    /// must be assigned before Start runs.
    /// </summary>
    public CharacterOverworld m_Cow;

    public Transform m_DisplayRoot;
    /// <summary>
    /// Resting local position of the display root, captured in Start before any turn coroutine
    /// moves it; both coroutines lerp relative to it.
    /// </summary>
    [System.NonSerialized]
    Vector3 m_DisplayRootOrigin;

    public Image m_TurnGlow;
    public Image m_TurnGlowStats;
    /// <summary>
    /// Distance the display root rises on this character's turn, e.g. an origin y of 0 ends at 15.
    /// </summary>
    private static float m_HudUpAmount = 15.0f;
    /// <summary>
    /// True while the root is raised; set at the start of HudMyTurnCoroutine and cleared at the
    /// start of HudResetCoroutine, so the Start* guards see the target state even mid-animation.
    /// </summary>
    bool m_IsScaledUp = false;
    /// <summary>
    /// Whether the canvas alpha is at or heading to 1; the coroutines read it for their start alpha
    /// before overwriting it.
    /// </summary>
    [System.NonSerialized]
    public bool m_IsFullyOpaque = false;
    /// <summary>
    /// Duration of both turn transitions, 0.15 seconds.
    /// </summary>
    static float m_TransitonTime = 0.15f;

    //ui elements
    public RawImage m_Portrait;
    public Text m_NameText;
    public Image m_NameBar;
    public uiTransitionBar m_HealthSlider;
    public uiTransitionBar m_XpSlider;
    public Text m_HealthText;
    public Text m_HealthTextBold;
    public Text m_XpText;
    public Text m_LevelText;
    public Text m_PipeValueDisplay;
    public Text m_GoldValueDisplay;
    public Button m_GoldMenuButton;
    public Button m_StatusButton;
    public Button m_NextBeltItems;
    [HideInInspector]
    public List<FTK_itembase.ID> m_HudBeltItems = new List<FTK_itembase.ID>();
    /// <summary>
    /// Page size for belt buttons; with 9 per page, 20 items span pages 0, 1 and 2.
    /// </summary>
    int m_MaxHudBeltItems = 9;

    public GameObject m_StatBar;
    public Image m_AttackPowerIcon;
    public Text m_AttackPower;
    public Text m_Toughness;
    public Text m_Awareness;
    public Text m_Quickness;
    public Text m_Vitality;
    public Text m_Talent;
    public Text m_Fortitude;
    public Text m_Luck;
    public Button m_OpenInventory;
    public Text m_EvadeDef;
    public Text m_PhysicalDef;
    public Text m_MagicDef;
    public uiPlayerMainHudStatus m_PlayerHudStatus;

    public Image m_ParagonIcon;
    public uiToolTipGeneral m_SanctumToolTip;

    public GameObject m_DeathIcon;

    public List<Image> m_FocusPoints;
    public Image m_MasterFocusPoint;

    public VoteButtonContainer m_LootCollectionButtons;
    public uiInfoTextManager m_InfoTextManager;

    public Image m_WeaponIcon;
    public uiPlayerBeltContainer m_BeltIcons;

    /// <summary>
    /// Current belt page; OnNextBeltItems advances and wraps it, and DoRepopQuickItems pulls it
    /// back one page when items shrink.
    /// </summary>
    int m_BeltItemPageIndex = 0;

    public CanvasGroup m_VoteButtonCanvasGroup;
    public CanvasGroup m_HudInventoryCG;

    public CanvasGroup m_QuickItemCanvasGroup;
    public uiQuickItemUseButton m_QuickItemMaster;

    public Transform m_InventoryButton;
    public Transform AilmentCirlce;
    public Transform m_FocusCirlce;

    // triggers a refresh of the hud
    bool m_UpdateHud = false;
    public bool m_RepopQuickItems = false;
    public bool m_RefreshQuickItems = false;

    // Sound
    public AkEventID m_OpenInventorySound;
    public AkEventID m_CloseInventorySound;

    public Image m_TurnIndicator;
    public float m_NotMyTurnAlpha = 0.5f;

    public Text m_RemoteInfo;

    /// <summary>
    /// Fetched only in Start, so the turn coroutines need Start to have run before they fade the
    /// alpha.
    /// </summary>
    CanvasGroup m_CanvasGroup;

    /// <summary>
    /// Makes the belt container the input focus that owns the inventory, gold, status and next-page
    /// buttons, so controller navigation and cancel handling reach them alongside the belt items.
    /// </summary>
    void Awake()
    {
        m_QuickUseInput = m_BeltIcons.gameObject.GetComponent<uiPlayerBeltContainer>();
        m_QuickUseInput.m_SelectableParent = m_BeltIcons.transform;
        FTKSelectable sel = m_OpenInventory.GetComponent<FTKSelectable>();
        sel.Setup(m_QuickUseInput);
        m_QuickUseInput.AddSelectables(sel);
        // The three uiFTKButton components are held in the FTKSelectable variable, so they are
        // registered the same way as the inventory selectable.
        sel = m_GoldMenuButton.GetComponent<uiFTKButton>();
        sel.Setup(m_QuickUseInput);
        m_QuickUseInput.AddSelectables(sel);
        sel = m_StatusButton.GetComponent<uiFTKButton>();
        sel.Setup(m_QuickUseInput);
        m_QuickUseInput.AddSelectables(sel);
        sel = m_NextBeltItems.GetComponent<uiFTKButton>();
        sel.Setup(m_QuickUseInput);
        m_QuickUseInput.AddSelectables(sel);
        m_QuickUseInput.m_InputMode = FTKInput.InputMode.InGameUI;
        // Cancel from the belt and pointer exit are routed to this class to decide where focus
        // goes next.
        m_QuickUseInput.m_Cancel = OnBackFromQuickButton;
        m_QuickUseInput.m_PointerExitCallback = QuickItemPointerExit;

        // Turn visuals and remote info start hidden; HudMyTurnCoroutine turns on one of the two
        // glows.
        m_TurnIndicator.gameObject.SetActive(false);
        m_TurnGlow.gameObject.SetActive(false);
        m_TurnGlowStats.gameObject.SetActive(false);
        m_RemoteInfo.gameObject.SetActive(false);
    }

    /// <summary>
    /// Order matters here: the canvas group and display-root origin must be captured before
    /// SetTurnUi, because it can start HudResetCoroutine, which uses both.
    /// </summary>
    void Start()
    {
        m_CanvasGroup = GetComponent<CanvasGroup>();
        // Starts at the not-my-turn alpha, 0.5 by default, which the reset coroutine also treats
        // as the faded value.
        m_CanvasGroup.alpha = m_NotMyTurnAlpha;

        m_NameText.text = m_Cow.m_CharacterStats.m_CharacterName;
        m_NameBar.color = VisualParams.Instance.m_ColorTints.GetColorCorrect(m_Cow.m_CharacterStats.m_ColorMain);

        SetHealthUiColors(VisualParams.Instance.m_ColorTints.m_HealthyColor);

        m_DisplayRootOrigin = m_DisplayRoot.localPosition;

        // Off-turn scale is 0.85, the same value the turn coroutines apply.
        m_DisplayRoot.localScale = Vector3.one * m_OffTurnScale;

        m_MasterFocusPoint.gameObject.SetActive(false);

        // Kept off until UpdateInteraction copies m_InventoryToggleEnabled onto it; Update only
        // opens the inventory by input while it is interactable.
        m_OpenInventory.interactable = false;


        m_QuickItemMaster.gameObject.SetActive(false);
        m_StatBar.SetActive(false);

        // Disables quick items, inventory and gold, and flags m_UpdateInteractable so the next
        // Update pushes these values to the canvas groups and buttons.
        SetInteraction(false, false);

        SetTurnUi(m_Cow.m_CharacterStats.m_IsMyTurn);
        // Forces the stat bar visible and stores 1 in the "PlayerStatBar" preference, whatever was
        // stored before.
        ShowStatBar(true);

		UpdateHud();
    }

    /// <summary>
    /// Tints the health bar fill and bold health text; Update sets the healthy color when poison is
    /// 0 and the poison color every frame while poison is above 0.
    /// </summary>
    public void SetHealthUiColors(Color _color)
    {
        m_HealthSlider.m_MainSlider.fillRect.GetComponent<Image>().color = _color;
        m_HealthTextBold.color = _color;
    }

    /// <summary>
    /// Syncs belt slot icons with the container in three passes. First it hides icons whose item
    /// count is 0. Then it reactivates an existing icon for each counted item. Otherwise it gives
    /// the item the first slot that is empty or holds a zero-count icon. Example: slots [A, empty];
    /// A drops to 0 and B is added; A is hidden, then slot 0 is reused for B, not the empty slot 1.
    /// If no slot qualifies, the item gets no icon.
    /// </summary>
    public void BeltChangedEventHandler(ItemContainer _ic)
    {
        foreach (RectTransform slotRT in m_BeltIcons.m_BeltSlots)
        {
            if (slotRT.transform.childCount > 0)
            {
                Transform iconRT = slotRT.transform.GetChild(0);
                uiItemIcon ui = iconRT.GetComponent<uiItemIcon>();
                if (_ic.GetItemCount(ui.m_ItemName) == 0)
                {
                    ui.gameObject.SetActive(false);
                }
            }

        }
        // Each dictionary entry is placed at most once, and icons found here are shown again even
        // if the first pass hid them.
        foreach (KeyValuePair<FTK_itembase.ID, int> pair in _ic.m_CountDictionary)
        {
            bool isIn = false;
            foreach (RectTransform slotRT in m_BeltIcons.m_BeltSlots)
            {
                if (slotRT.transform.childCount > 0)
                {
                    Transform iconRT = slotRT.transform.GetChild(0);
                    uiItemIcon ui = iconRT.GetComponent<uiItemIcon>();
                    if (ui.m_ItemName == pair.Key)
                    {
                        isIn = true;
                        ui.gameObject.SetActive(true);
                        break;
                    }
                }
            }
            if (!isIn)
            {
                foreach (RectTransform slotRT in m_BeltIcons.m_BeltSlots)
                {
                    // Reset per slot; the first slot that takes the item ends the search, so one
                    // item never fills two slots.
                    bool done = false;
                    if (slotRT.transform.childCount == 0)
                    {
                        done = true;
                        uiItemIcon ui = uiItemIcon.CreateInstance(m_BeltIcons.m_ItemIconPrefab, pair.Key, _ic, m_BeltIcons);
                        ui.transform.SetParent(slotRT.transform, false);
                        ui.transform.localPosition = Vector3.zero;
                        ui.transform.localScale = Vector3.one;
                        m_BeltIcons.SetItemAppearance(ui);
                    }
                    else if (slotRT.transform.childCount > 0)
                    {
                        Transform iconRT = slotRT.transform.GetChild(0);
                        uiItemIcon ui = iconRT.GetComponent<uiItemIcon>();

                        // A zero-count icon is repurposed in place with SetItemInfo instead of
                        // creating a new icon.
                        if (_ic.GetItemCount(ui.m_ItemName) == 0)
                        {
                            ui.SetItemInfo(pair.Key);
                            m_BeltIcons.SetItemAppearance(ui);
                            done = true;
                        }
                    }
                    if (done)
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Points the belt container at this character and subscribes the slot-sync handler to belt
    /// changes.
    /// </summary>
    public void HookupPlayerInventory()
    {
        m_BeltIcons.m_CharacterOverworld = m_Cow;
        m_Cow.m_PlayerInventory.m_ContainerBelt.ChangeEvent += BeltChangedEventHandler;

    }
			
    /// <summary>
    /// Renders the character avatar into the portrait texture through the shared "Portrait"
    /// offscreen camera. The texture is allocated once at the rect size times the anti-alias
    /// factor, e.g. a 144x144 rect with factor 2 gives 288x288. The width is cast to int before
    /// multiplying, so 143.6 becomes 143 first.
    /// </summary>
    public void AssignPortrait()
    {
		if (m_Portrait.texture == null)
        {
			m_Portrait.texture = new Texture2D((int)m_Portrait.rectTransform.rect.width * FTKHub.Instance.m_OffscreenPortraitAA,
                (int)m_Portrait.rectTransform.rect.height * FTKHub.Instance.m_OffscreenPortraitAA,
                TextureFormat.ARGB32, false, false);
            m_Portrait.texture.wrapMode = TextureWrapMode.Clamp;
        }

        // Requests the camera at the same pixel size as the texture so the snapshot fills it
        // exactly.
        OffscreenCamera osc = OffscreenCamManager.Instance.GetOSC("Portrait", (int)m_Portrait.rectTransform.rect.width * FTKHub.Instance.m_OffscreenPortraitAA,
            (int)m_Portrait.rectTransform.rect.height * FTKHub.Instance.m_OffscreenPortraitAA);
        osc.Snapshot(m_Cow.m_Avatar, (Texture2D)m_Portrait.texture, "PortraitCam", null, CharacterEventListener.DisplayLayer.Encounter, 0, true);
        // take initial snapshot twice since initial snapshot is showing up as a pink square on first load
        if (FTKHub.Instance.m_FirstPortrait)
        {
            osc.Snapshot(m_Cow.m_Avatar, (Texture2D)m_Portrait.texture, "PortraitCam", null, CharacterEventListener.DisplayLayer.Encounter, 0, true);
            // Cleared on the hub, so only the first portrait in the session gets the second
            // snapshot.
            FTKHub.Instance.m_FirstPortrait = false;
        }

    }

    /// <summary>
    /// Toggles the stat bar on every character's HUD together: it reads the stored preference (1
    /// means shown) and applies the opposite to all of them.
    /// </summary>
    public void StatBarToggleAll()
    {
        bool new_show = PlayerPrefs.GetInt("PlayerStatBar") == 1;
        foreach(CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds)
        {
            cow.m_UIPlayMainHud.ShowStatBar(!new_show);
        }
    }

    /// <summary>
    /// Showing the bar sets m_UpdateHud so the stat texts are filled on the next Update; hiding
    /// clears the flag, which drops any refresh requested earlier in the frame.
    /// </summary>
    public void ShowStatBar(bool _show)
    {
        m_StatBar.SetActive(_show);
        PlayerPrefs.SetInt("PlayerStatBar", _show ? 1 : 0);

        // The glows are only swapped when one is already on, i.e. during this HUD's turn, so
        // toggling the bar off-turn never lights a glow.
        if (m_TurnGlow.gameObject.activeSelf || m_TurnGlowStats.gameObject.activeSelf)
        {
            m_TurnGlow.gameObject.SetActive(!_show);
            m_TurnGlowStats.gameObject.SetActive(_show);
        }
        m_UpdateHud = _show;
    }

    /// <summary>
    /// Deferred to Update, so several requests in one frame cost one refresh.
    /// </summary>
    public void UpdateHud()
	{
		m_UpdateHud = true;
	}

    /// <summary>
    /// Deferred; Update rebuilds belt buttons once and then refreshes them in the same frame.
    /// </summary>
    public void RepopQuickItems()
    {
        m_RepopQuickItems = true;
    }

    /// <summary>
    /// Deferred; handled after the full refresh and repop in Update.
    /// </summary>
    public void RefreshQuickItems()
    {
        m_RefreshQuickItems = true;
    }

    /// <summary>
    /// Closes the inventory if it is open, then returns input focus to the moving character when
    /// the camera mode is Movement or Spectator. Both branches end in the same focus call; the only
    /// difference is closing the inventory.
    /// </summary>
    void RefocusQuickItemInOverworld()
    {
        if (uiPlayerInventory.Instance.m_IsShowing)
        {
            uiPlayerInventory.Instance.OnClose();
            if (Movement.Instance.m_Mode == Movement.TrackingMode.Movement || Movement.Instance.m_Mode == Movement.TrackingMode.Spectator)
            {
                FTKInput.Instance.SetFocus(Movement.Instance.m_CharacterOverworld.m_InputFocus, null, false);
            }
        }
        else if (Movement.Instance.m_Mode == Movement.TrackingMode.Movement || Movement.Instance.m_Mode == Movement.TrackingMode.Spectator)
        {
            FTKInput.Instance.SetFocus(Movement.Instance.m_CharacterOverworld.m_InputFocus, null, false);
        }
    }

    /// <summary>
    /// Cancel handler for the belt input focus. During a vote other than None or Loot, focus goes
    /// back to the vote UI. Otherwise it goes to the overworld when the overworld camera is
    /// enabled.
    /// </summary>
    void OnBackFromQuickButton()
    {
        if (uiPlayerInventory.Instance.m_IsShowing)
        {
            uiPlayerInventory.Instance.OnClose();
        }

        if (m_LootCollectionButtons.m_VoteType != EncounterSessionMC.VoteType.None && m_LootCollectionButtons.m_VoteType != EncounterSessionMC.VoteType.Loot)
        {
            if (EncounterSession.Instance.m_VoteInputFocusFirstButtons.ContainsKey(m_Cow)) // if contains return to council first button
            {
                FTKSelectable sel = EncounterSession.Instance.m_VoteInputFocusFirstButtons[m_Cow];
                FTKInput.Instance.SetFocus(EncounterSession.Instance.m_VoteInputFocus, sel, false);
            }
            else if(EncounterSession.Instance.m_VoteInputFocusFirstButtons.Count > 0) //other wise go bakc to the first available
            {
                // Takes the first entry in the dictionary's enumeration order that is still a live
                // Unity object; destroyed selectables test false.
                foreach (FTKSelectable sel in EncounterSession.Instance.m_VoteInputFocusFirstButtons.Values)
                {
                    if(sel)
                    {
                        FTKInput.Instance.SetFocus(EncounterSession.Instance.m_VoteInputFocus, sel, false);
                        break;
                    }
                }
            }

        }
        else if (OverworldCamera.Instance.m_Camera.enabled)
        {
            RefocusQuickItemInOverworld();
        }

    }

    /// <summary>
    /// Update UI according to m_UpdateHud flag.
    /// </summary>
    public void Update()
	{
        // Nothing on the HUD is updated once the game is aborted.
        if (GameLogic.Instance.m_GameAborted)
            return;

        // While the battle stance buttons are active, Inventory or UICancel hands focus back to
        // them instead of toggling the inventory.
        if(FTKUI.Instance.m_BattleStanceButtons.m_Initialized)
        {
            if(m_QuickUseInput.GetButtonDown("Inventory") || m_QuickUseInput.GetButtonDown("UICancel"))
            {
                FTKInput.Instance.SetFocus(FTKUI.Instance.m_BattleStanceButtons.m_InputFocus, FTKUI.Instance.m_BattleStanceButtons.m_InputFocus.m_CurrentSelected);
            }
        }
        else if (m_OpenInventory.interactable && m_QuickUseInput.GetButtonDown("Inventory"))
        {
            // Toggles to the opposite of the panel's current visibility, through the character's
            // own sequence.
            StartCoroutine(m_Cow.InventoryToggleSequence(!FTKUI.Instance.m_PlayerInventory.gameObject.activeSelf));
        }

        //m_HexLand have to be here to keep portrait updated while inventory is on
        if (m_Cow.m_HexLand && m_Cow.m_HexLand.m_PortraitHolder)
        {
            m_Cow.m_HexLand.m_PortraitHolder.UpdateDisplay();
        }

        // Full refresh: writes every displayed value from the character stats, then queues a
        // quick-item refresh.
        if (m_UpdateHud)
        {
            SetXpDisplay();
            SetFocusMeter();

            // The cast drops any fractional part, e.g. 3.7 would show as 3.
            int pipe = (int)m_Cow.m_CharacterStats.m_Pipe;
            m_PipeValueDisplay.text = pipe.ToString();

            m_GoldValueDisplay.text = m_Cow.m_CharacterStats.m_Gold.ToString();

            
            m_PhysicalDef.text = m_Cow.m_CharacterStats.DefensePhysical.ToString();
            // Evade rating is a fraction shown as a whole percent, e.g. 0.25 shows as 25.
            m_EvadeDef.text = FTKUtil.RoundToInt(m_Cow.m_CharacterStats.EvadeRating * 100.0f).ToString();
            m_MagicDef.text = m_Cow.m_CharacterStats.DefenseMagic.ToString();

            // The healthy color is restored only when poison is 0; while poisoned, the end of
            // Update applies the poison color every frame.
            if (m_Cow.m_CharacterStats.m_PoisonLvl == 0)
            {
                SetHealthUiColors(VisualParams.Instance.m_ColorTints.m_HealthyColor);
            }

            if (m_Cow.m_CharacterStats.m_MySanctumID != FTK_sanctumStats.ID.None)
            {
                // The grand flag comes from the devoted sanctum object when one is set, otherwise
                // from the sanctum manager by ID.
                bool isGrand = false;
                if (m_Cow.m_CharacterStats.m_DevotedSanctum)
                {
                    isGrand = m_Cow.m_CharacterStats.m_DevotedSanctum.m_Grand;
                }
                else
                {
                    isGrand = GameLogic.Instance.m_SanctumManager.GetDungeonSanctumIsGrand(m_Cow.m_CharacterStats.m_MySanctumID);
                }

                
                m_ParagonIcon.gameObject.SetActive(true);
                FTK_sanctumStats stat = FTK_sanctumStatsDB.Get(m_Cow.m_CharacterStats.m_MySanctumID);
                m_ParagonIcon.sprite = stat.m_SanctumIcon;
                m_ParagonIcon.color = stat.m_SanctumColor;

                m_SanctumToolTip.m_Info = MiniHexSanctum.GetSanctumPOIDisplayValue(m_Cow.m_CharacterStats.m_MySanctumID, isGrand);
                m_SanctumToolTip.m_DetailInfo = MiniHexSanctum.GetModDisplay(m_Cow.m_CharacterStats.m_MySanctumID, isGrand, false);
            }
            else
            {
                m_ParagonIcon.gameObject.SetActive(false);
            }

            SetHealthDisplay(m_Cow.m_CharacterStats.m_HealthCurrent, m_Cow.m_CharacterStats.MaxHealth);

            m_DeathIcon.SetActive(m_Cow.m_WaitForRespawn);

            m_PlayerHudStatus.SetStatusIcons(m_Cow);

            // The full refresh also reapplies the interaction flags, independent of
            // m_UpdateInteractable.
            UpdateInteraction();

            // Only the panel belonging to this character is refreshed, not one open for another
            // player.
            if (FTKUI.Instance.m_PlayerInventory.gameObject.activeSelf && FTKUI.Instance.m_PlayerInventory.m_InventoryOwner == m_Cow)
            {
                FTKUI.Instance.m_PlayerInventory.UpdateStatsText();
                FTKUI.Instance.m_PlayerInventory.UpdateStatusIcons();
            }

            m_WeaponIcon.sprite = (Sprite)FTKHub.Instance.m_ItemIconTable[m_Cow.m_WeaponID];

            // Stat texts are written only while the preference says the bar is shown; while hidden
            // they keep old values until a later refresh with the bar on, which ShowStatBar(true)
            // requests.
            if (PlayerPrefs.GetInt("PlayerStatBar") == 1)
            {
				m_AttackPower.text = m_Cow.m_CharacterStats.GetWeaponMaxDamage().ToString();
                FTK_weaponStats2 weaponStats = FTK_weaponStats2DB.GetDB().GetEntry(m_Cow.m_WeaponID);
                // Attack power is tinted for magic weapons and white for any other damage type.
                if (weaponStats._dmgtype == FTK_weaponStats2.DamageType.magic)
                {
                    m_AttackPower.color = VisualParams.Instance.m_ColorTints.m_MagDamageColor;
                }
                else
                {
                    m_AttackPower.color = Color.white;
                }

                CharacterStats.SkillDisplay fort = m_Cow.m_CharacterStats.GetSkillDisplay(FTK_weaponStats2.SkillType.fortitude);
                CharacterStats.SkillDisplay tuf = m_Cow.m_CharacterStats.GetSkillDisplay(FTK_weaponStats2.SkillType.toughness);
                CharacterStats.SkillDisplay quick = m_Cow.m_CharacterStats.GetSkillDisplay(FTK_weaponStats2.SkillType.quickness);
                CharacterStats.SkillDisplay aware = m_Cow.m_CharacterStats.GetSkillDisplay(FTK_weaponStats2.SkillType.awareness);
                CharacterStats.SkillDisplay vital = m_Cow.m_CharacterStats.GetSkillDisplay(FTK_weaponStats2.SkillType.vitality);
                CharacterStats.SkillDisplay tal = m_Cow.m_CharacterStats.GetSkillDisplay(FTK_weaponStats2.SkillType.talent);
                CharacterStats.SkillDisplay luck = m_Cow.m_CharacterStats.GetSkillDisplay(FTK_weaponStats2.SkillType.luck);

                m_Fortitude.text = fort.m_Value;              
                m_Fortitude.color = fort.m_Color;

                m_Toughness.text = tuf.m_Value;
                m_Toughness.color = tuf.m_Color;

                m_Quickness.text = quick.m_Value;
                m_Quickness.color = quick.m_Color;

                m_Awareness.text = aware.m_Value;
                m_Awareness.color = aware.m_Color;

                m_Vitality.text = vital.m_Value;
                m_Vitality.color = vital.m_Color;

                m_Talent.text = tal.m_Value;
                m_Talent.color = tal.m_Color;

                m_Luck.text = luck.m_Value;
                m_Luck.color = luck.m_Color;
            }

            // Sets the flag that is checked further down in this same Update, so quick items
            // refresh this frame.
            RefreshQuickItems();

            m_UpdateHud = false;
        }

        // Repop runs before refresh: DoRepopQuickItems itself calls RefreshQuickItems, and the
        // check just below then gives new buttons their usable state and counts in the same frame.
        if (m_RepopQuickItems)
        {
            DoRepopQuickItems();
            m_RepopQuickItems = false;
        }
        if (m_RefreshQuickItems)
        {
            DoRefreshQuickItems();
            m_RefreshQuickItems = false;
        }

        // Applies flags stored by SetInteraction; starts true so the first Update applies the
        // initial state.
        if (m_UpdateInteractable)
        {
            UpdateInteraction();
            m_UpdateInteractable = false;
        }

        // Manual poison color
        if (m_Cow.m_CharacterStats.m_PoisonLvl > 0)
        {
            SetHealthUiColors(VisualParams.Instance.m_ColorTints.GetPoisonColor());
        }
    }

    /// <summary>
    /// Flies the highest filled pip not already in flight to the next unfilled slot. Pip index is
    /// focus minus 1 minus flights in progress; slot index is spent focus plus flights. Example: 3
    /// focus, 0 spent, no flights sends pip 2 to slot 0; a second call before it lands sends pip 1
    /// to slot 1. An out-of-range pip index skips the animation but still fires the callback, so
    /// the caller is not left waiting.
    /// </summary>
    public void AnimateUseFocus(SlotSystemBase _slotSystem, IFocusSlotCallBack _focusCallBack)
    {
        int i_frt = m_Cow.m_CharacterStats.m_FocusPoints - 1 - m_FocusAnimatingCount;
        if (i_frt < 0 || i_frt >= m_FocusPoints.Count)
        {
            Debug.Log("Animate focus index is " + i_frt + ", array is length of " + m_FocusPoints.Count + ", skipping focus anim, forcing callback. Check parameters");
            _focusCallBack.FocusSlotAnimateFinish(_slotSystem);
            return;
        }
        RectTransform frt = m_FocusPoints[i_frt].transform.GetChild(0).GetComponent<RectTransform>();
        int i_destFoSlot = m_Cow.m_CharacterStats.SpentFocus + m_FocusAnimatingCount;
        RectTransform destRT = _slotSystem.m_Slots[i_destFoSlot].GetComponent<RectTransform>();

        // Counted before the coroutine starts, so a call in the same frame picks the next pip and
        // slot.
        m_FocusAnimatingCount++;

        StartCoroutine(AnimateUseFocusCoroutine(_slotSystem, _focusCallBack, frt, destRT));
    }
    /// <summary>
    /// Number of focus flights in progress; raised in AnimateUseFocus and lowered when a flight's
    /// coroutine finishes.
    /// </summary>
    [System.NonSerialized]
    public int m_FocusAnimatingCount = 0;

    /// <summary>
    /// Moves the pip's inner image from its start to the slot, scaling from 1 toward
    /// FocusAnimFinalScale. Progress is 1 minus remaining time over the duration, e.g. with a 0.5 s
    /// duration and 0.2 s left, alpha is 0.6. It follows the slot's current position each frame.
    /// </summary>
    IEnumerator AnimateUseFocusCoroutine(SlotSystemBase _slotSystem, IFocusSlotCallBack _focusCallBack, RectTransform _frt, RectTransform _destRT)
    {
        float stopTime = Time.time + VisualParams.Instance.FocusAnimTime;

        Vector3 startPos = _frt.position;

        while (Time.time < stopTime)
        {
            // Re-activated every frame so the pip stays visible for the whole flight even if the
            // focus meter hides it meanwhile.
            _frt.gameObject.SetActive(true);
            float alpha = 1.0f - Mathf.Clamp01(stopTime - Time.time) / VisualParams.Instance.FocusAnimTime;
            _frt.position = Vector3.Lerp(startPos, _destRT.transform.position, alpha);
            float scale = Mathf.Lerp(1.0f, VisualParams.Instance.FocusAnimFinalScale, alpha);
            _frt.localScale = new Vector3(scale, scale, scale);

            yield return null;
        }

        // The inner image snaps back under its pip at full scale; SetFocusMeter then shows or
        // hides it from the current focus count.
        _frt.localPosition = Vector3.zero;
        _frt.localScale = Vector3.one;
        _focusCallBack.FocusSlotAnimateFinish(_slotSystem);
        SetFocusMeter();
        // Lowered last, after the callback and meter update, so calls made during the callback
        // still see this flight counted.
        m_FocusAnimatingCount--;

    }

    /// <summary>
    /// Below the level cap the bar shows progress; at the cap it is full and the bar fill and level
    /// text take the ability color.
    /// </summary>
    void SetXpDisplay()
    {
        if (m_Cow.m_CharacterStats.m_PlayerLevel < GameFlow.Instance.m_MaxCharacterLevels)
        {
            m_XpSlider.SetValue(m_Cow.m_CharacterStats.GetXpPercent());
            m_LevelText.text = m_Cow.m_CharacterStats.m_PlayerLevel.ToString();
        }
        else
        {
            m_XpSlider.SetValue(1.0f);
            m_XpSlider.m_MainSlider.fillRect.GetComponent<Image>().color = VisualParams.Instance.m_ColorTints.m_CharacterAbilityColor;
            m_LevelText.text = m_Cow.m_CharacterStats.m_PlayerLevel.ToString();
            m_LevelText.color = VisualParams.Instance.m_ColorTints.m_CharacterAbilityColor;
        }

        m_XpText.text = m_Cow.m_CharacterStats.GetXpDisplayString();
    }

    /// <summary>
    /// Health fraction for the bar, e.g. 30 of 40 gives 0.75. Float division by a _max of 0 gives
    /// infinity or NaN rather than throwing.
    /// </summary>
    public void SetHealthDisplay(int _is, int _max, bool _byPassUiTransition = false)
    {
        float percent = (float)_is / (float)_max;

		m_HealthSlider.SetValue(percent, new Text[] { m_HealthTextBold }, (int)_is, (int)_max, _byPassUiTransition);

        m_HealthText.text = m_Cow.m_CharacterStats.GetHealthDisplayString();
    }

    /// <summary>
    /// Resizes the pip list to MaxFocus, then fills the first m_FocusPoints pips. Example: 3 pips
    /// and MaxFocus 5 gives ic 2, so two clones are appended. MaxFocus 2 gives ic -1, so one pip is
    /// removed from the front. With focus 1, only pip 0 shows its inner image.
    /// </summary>
    void SetFocusMeter()
    {
        int ic = m_Cow.m_CharacterStats.MaxFocus - m_FocusPoints.Count;

        if (ic > 0)
        {
            while (m_FocusPoints.Count != m_Cow.m_CharacterStats.MaxFocus)
            {
                // Clones the master pip, which Start hid, so each clone is activated explicitly
                // and its inner image re-centered.
                Image instImg = Instantiate(m_MasterFocusPoint);
                instImg.transform.SetParent(m_MasterFocusPoint.transform.parent);
                instImg.transform.localScale = Vector3.one;
                instImg.transform.GetChild(0).transform.localPosition = Vector3.zero;
                m_FocusPoints.Add(instImg);
                instImg.gameObject.SetActive(true);
            }
        }

        if (ic < 0)
        {
            List<Image> destroyList = new List<Image>();
            // Counts i down from 0 to just above ic, i.e. removes exactly -ic pips, always the
            // current first one, so the remaining pips shift toward index 0.
            for (int i = 0; i > ic; i--)
            {
                destroyList.Add(m_FocusPoints[0]);
                m_FocusPoints.Remove(m_FocusPoints[0]);
            }
            foreach (Image i in destroyList)
            {
                Destroy(i.gameObject);
            }
        }

        foreach (Image pointImg in m_FocusPoints)
        {
            // A pip's list position decides fill, so pips fill from the front.
            if (m_FocusPoints.IndexOf(pointImg) < m_Cow.m_CharacterStats.m_FocusPoints)
            {
                pointImg.transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                pointImg.transform.GetChild(0).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Moves the overworld camera to this character's player.
    /// </summary>
    public void OnPortraiteClick()
    {
        FTKUI.Instance.FocusOverworldCamera(m_Cow.m_FTKPlayerID);
    }

    /// <summary>
    /// Handles four cases. With this character's panel open in Stats mode, it closes the panel,
    /// plays the close sound and re-enables End Turn. With this character's panel open in another
    /// mode, it switches to stats. With another character's panel open, it closes that panel and
    /// any item card, then opens this one. With nothing open, it opens stats.
    /// </summary>
    public void OnStatsToggle()
    {
        if (FTKUI.Instance.m_PlayerInventory.gameObject.activeSelf)
        {
            if (FTKUI.Instance.m_PlayerInventory.m_InventoryOwner == m_Cow)
            {
                if (FTKUI.Instance.m_PlayerInventory.GetMode() == uiPlayerInventory.Mode.Stats)
                {
                    FTKUI.Instance.m_PlayerInventory.OnClose();
                    AudioManager.Instance.AudioEvent(m_CloseInventorySound, null);
                    FTKUI.Instance.EnableEndTurnButton(true, m_Cow);
                }
                else
                {
                    OpenStats();
                }
            }
            else
            {
                FTKUI.Instance.m_PlayerInventory.OnClose();
                if (FTKUI.Instance.m_ItemCardDisplay.gameObject.activeInHierarchy)
                {
                    FTKUI.Instance.m_ItemCardDisplay.CloseImmediately();
                }
                OpenStats();
            }
        }
        else
        {
            OpenStats();
        }
    }

    /// <summary>
    /// Same four cases as OnStatsToggle, keyed on Inventory mode and opening the inventory view.
    /// </summary>
    public void OnInventoryToggle()
    {
        if (FTKUI.Instance.m_PlayerInventory.gameObject.activeSelf)
        {
            if (FTKUI.Instance.m_PlayerInventory.m_InventoryOwner == m_Cow)
            {
                if (FTKUI.Instance.m_PlayerInventory.GetMode() == uiPlayerInventory.Mode.Inventory)
                {
                    FTKUI.Instance.m_PlayerInventory.OnClose();
                    AudioManager.Instance.AudioEvent(m_CloseInventorySound, null);
                    FTKUI.Instance.EnableEndTurnButton(true, m_Cow);
                }
                else
                {
                    OpenInventory();
                }
            }
            else
            {
                FTKUI.Instance.m_PlayerInventory.OnClose();
                if (FTKUI.Instance.m_ItemCardDisplay.gameObject.activeInHierarchy)
                {
                    FTKUI.Instance.m_ItemCardDisplay.CloseImmediately();
                }
                OpenInventory();
            }
        }
        else
        {
            OpenInventory();
        }
    }

    /// <summary>
    /// Closes the mini inventory, opens the full panel for this character and disables End Turn for
    /// it; the close branches of the toggles re-enable it.
    /// </summary>
    void OpenInventory()
    {
        AudioManager.Instance.AudioEvent(m_OpenInventorySound, null);
        FTKUI.Instance.m_PlayerMiniInventory.OnClose();
        FTKInput.InputMode inputMode = FTKInput.InputMode.InGameUI;
        if (EncounterSession.Instance.m_VoteType != EncounterSessionMC.VoteType.None)
        {
            inputMode = FTKInput.InputMode.InGameVoteUI;
        }
        FTKUI.Instance.m_PlayerInventory.ShowCharacterInventory(m_Cow);
        FTKUI.Instance.EnableEndTurnButton(false, m_Cow);
    }

    /// <summary>
    /// Same as OpenInventory but opens the stats view.
    /// </summary>
    void OpenStats()
    {
        AudioManager.Instance.AudioEvent(m_OpenInventorySound, null);
        FTKUI.Instance.m_PlayerMiniInventory.OnClose();
        FTKInput.InputMode inputMode = FTKInput.InputMode.InGameUI;
        if (EncounterSession.Instance.m_VoteType != EncounterSessionMC.VoteType.None)
        {
            inputMode = FTKInput.InputMode.InGameVoteUI;
        }
        FTKUI.Instance.m_PlayerInventory.ShowStats(m_Cow);
        FTKUI.Instance.EnableEndTurnButton(false, m_Cow);
    }

    /// <summary>
    /// Advances the belt page and wraps to 0 once the page start passes the item count. Example: 20
    /// items at 9 per page; from page 2, page 3 starts at 27, which is at least 20, so it wraps to
    /// 0.
    /// </summary>
    public void OnNextBeltItems()
    {
        m_BeltItemPageIndex++;
        int count = m_Cow.m_CharacterStats.GetBeltItems().Count;
        if (m_BeltItemPageIndex * m_MaxHudBeltItems >= count)
        {
            m_BeltItemPageIndex = 0;
        }
        RepopQuickItems();
    }

    public void OnParagonClick()
    {
        MiniHexSanctum sanctum = GameLogic.Instance.m_SanctumManager.GetSanctumByID(m_Cow.m_CharacterStats.m_MySanctumID);
        // Returns without acting when no sanctum matches the ID, including when none is set.
        if (sanctum)
        {
            sanctum.m_FollowHelper.SetCameraTarget(false);
        }
    }

    /// <summary>
    /// Rebuilds buttons for the current page. If items shrank below the page start, the page steps
    /// back one, never below 0. The page window is [min, max): page 1 covers indices 9 to 17.
    /// Example: page 2 with 10 items; 10 is at most 18, so page 1 shows only index 9.
    /// </summary>
    void DoRepopQuickItems()
    {
        List<FTK_itembase.ID> bItems = m_Cow.m_CharacterStats.GetBeltItems();
        if (bItems.Count <= m_MaxHudBeltItems * m_BeltItemPageIndex)
        {
            m_BeltItemPageIndex = Mathf.Max(0, m_BeltItemPageIndex - 1);
        }
        int maxIndex = (m_MaxHudBeltItems * (m_BeltItemPageIndex + 1));
        int minIndex = maxIndex - m_MaxHudBeltItems;
        List<FTK_itembase.ID> itemIds = new List<FTK_itembase.ID>();
        foreach (FTK_itembase.ID bit in bItems)
        {
            int ind = bItems.IndexOf(bit);
            bool canUse = ind >= 0 && ind < maxIndex && ind >= minIndex ;
            if (canUse)
            {
                itemIds.Add(bit);
            }
        }
        {
            // The next-page button appears only when items exceed one page.
            m_NextBeltItems.gameObject.SetActive(bItems.Count > m_MaxHudBeltItems);
            // remove
            List<Transform> removes = new List<Transform>();
            // Removes buttons whose item is no longer held or is not on this page; the master
            // template is skipped. Destroy takes effect later in the frame, so those transforms
            // are still children below and are excluded by the removes list.
            foreach (Transform t in m_BeltIcons.transform)
            {
                if (t.gameObject != m_QuickItemMaster.gameObject)
                {
                    FTK_itembase.ID id = t.GetComponent<uiQuickItemUseButton>().m_ItemId;
                    if (!m_Cow.HasInventoryItem(id) || !itemIds.Contains(id))
                    {
                        removes.Add(t);
                        m_HudBeltItems.Remove(id);
                        Destroy(t.gameObject);
                    }
                }
            }
            // add
            foreach (FTK_itembase.ID id in itemIds)
            {
                // Adds a button for each page item without one, cloned from the master and wired
                // to the belt focus, owner and icon.
                if (!m_HudBeltItems.Contains(id))
                {
                    uiQuickItemUseButton b = Instantiate(m_QuickItemMaster);
                    b.m_InputFocus = m_QuickUseInput;
                    b.m_UnitySelectable = b.m_Button;
                    b.SetCanUse(FTKItemName.FTKItem.Get(id).CanUse(m_Cow, false));
                    b.transform.SetParent(m_BeltIcons.transform, false);
                    b.m_ItemId = id;
                    b.m_Owner = m_Cow;
                    FTK_itembase item = FTK_itemsDB.GetDB().GetEntry(id);
					b.m_Icon.sprite = item.m_Icon;					
                    b.gameObject.SetActive(true);
                    m_HudBeltItems.Add(id);
                }
            }

            // Queues usability and quantity updates, handled later in the same Update.
            RefreshQuickItems();

            List<Transform> children = new List<Transform>();
            foreach (Transform t in m_BeltIcons.transform)
            {
                if (t.gameObject != m_QuickItemMaster.gameObject && !removes.Contains(t))
                {
                    children.Add(t);
                }
            }
            // Links navigation between the surviving buttons and the inventory, gold, status and
            // next buttons; the last argument is (9 + 1) / 2 = 5 by integer division.
            uiItemIcon.SetQuickItemNavigate(children, m_InventoryButton, m_GoldMenuButton.transform, m_StatusButton.transform, m_NextBeltItems.transform, (m_MaxHudBeltItems + 1) / 2);
        }
    }

    /// <summary>
    /// Rebuilds navigation from the buttons whose IDs are in m_HudBeltItems, unlike the repop path,
    /// which filters by its pending removals.
    /// </summary>
    public void UpdateQuickItemNavigate()
    {
        List<Transform> children = new List<Transform>();
        foreach (Transform t in m_BeltIcons.transform)
        {
            if (t.gameObject != m_QuickItemMaster.gameObject)
            {
                FTK_itembase.ID id = t.GetComponent<uiQuickItemUseButton>().m_ItemId;
                if (m_HudBeltItems.Contains(id))
                {
                    children.Add(t);
                }
            }
        }
        uiItemIcon.SetQuickItemNavigate(children, m_InventoryButton, m_GoldMenuButton.transform, m_StatusButton.transform, m_NextBeltItems.transform, (m_MaxHudBeltItems + 1) / 2);
    }

    /// <summary>
    /// Updates every child button of the belt. All are unusable while the character is in combat
    /// and confused; otherwise usability comes from the item's CanUse. Quantity is set only when
    /// the backpack counts hold the ID, so other buttons keep their shown count.
    /// </summary>
    void DoRefreshQuickItems()
    {
        foreach (Transform t in m_BeltIcons.transform)
        {
            uiQuickItemUseButton b = t.GetComponent<uiQuickItemUseButton>();
            if (m_Cow.m_CharacterStats.m_IsInCombat && m_Cow.m_CurrentDummy.Confused)
            {
                b.SetCanUse(false);
            }
            else
            {
                b.SetCanUse(FTKItemName.FTKItem.Get(b.m_ItemId).CanUse(m_Cow));
            }
            if (m_Cow.m_PlayerInventory.m_ContainerBackpack.m_ItemCounts.ContainsKey(b.m_ItemId))
            {
                b.SetQuantityDisplay(m_Cow.m_PlayerInventory.m_ContainerBackpack.m_ItemCounts[b.m_ItemId]);
            }
        }
        UpdateQuickItemNavigate();
    }

    /// <summary>
    /// Closes any tooltip, then opens the gold menu at the center of the gold button's screen rect
    /// on the main canvas.
    /// </summary>
    public void OnHudGoldOpen()
    {
        Canvas c = FTKUI.Instance.m_MainCanvas.GetComponent<Canvas>();
        uiToolTipManager.Instance.CloseToolTip();
        Rect buttonRect = FTKUtil.GetScreenRect(m_GoldMenuButton.GetComponent<RectTransform>(), c, false);
        Vector2 pos = buttonRect.center;
        FTKUI.Instance.m_GoldMenu.Show(pos, m_Cow);
    }

    /// <summary>
    /// Values stored by SetInteraction; UpdateInteraction pushes them onto the canvas groups and
    /// buttons.
    /// </summary>
    public bool m_QuickItemEnabled = false;
    public bool m_InventoryToggleEnabled = false;
    public bool m_GoldEnabled = false;

    /// <summary>
    /// Leaving the belt with the pointer during battle stance hands focus back to the stance
    /// buttons.
    /// </summary>
    public void QuickItemPointerExit(FTKSelectable _sel)
    {
        if(FTKUI.Instance.m_BattleStanceButtons.m_Initialized)
        {
            FTKInput.Instance.SetFocus(FTKUI.Instance.m_BattleStanceButtons.m_InputFocus);
        }
    }



    /// <summary>
    /// Starts the rise only when the HUD is not already both raised and opaque.
    /// </summary>
    public void StartHudMyTurn(float t)
    {
        if (!m_IsScaledUp || !m_IsFullyOpaque)
        {
            StartCoroutine(HudMyTurnCoroutine(t));
        }
    }

    /// <summary>
    /// Display-root scale for both states; both are 0.85, so turn transitions move and fade the
    /// root without a visible size change.
    /// </summary>
    static float m_OffTurnScale = 0.85f;
    static float m_OnTurnScale = 0.85f;

    /// <summary>
    /// Raises the root from origin to origin plus 15 over 0.15 s and fades from the off-turn alpha
    /// (or from 1 if already opaque) to 1. When already raised, start and end are both the raised
    /// height, so it holds. Lerp clamps its fraction, so with 0.05 s frames y goes +5, +10, +15.
    /// </summary>
    public IEnumerator HudMyTurnCoroutine(float _t)
    {
        float startAlpha = m_NotMyTurnAlpha;
        if (m_IsFullyOpaque)
        {
            startAlpha = 1.0f;
        }
        // Flags are set before animating so repeat StartHudMyTurn calls during the rise are
        // skipped.
        m_IsFullyOpaque = true;

        float startPos = m_DisplayRootOrigin.y;
        float end = startPos + m_HudUpAmount;
        float startScale = 1f;
        if (m_IsScaledUp)
        {
            startScale = 1f;
            startPos = m_DisplayRootOrigin.y + m_HudUpAmount;
            end = startPos;
        }
        m_IsScaledUp = true;
        float currentTime = 0f;
        bool statsOn = m_StatBar.gameObject.activeSelf;
        // Exactly one glow is shown, matching whether the stat bar is visible.
        m_TurnGlow.gameObject.SetActive(!statsOn);
        m_TurnGlowStats.gameObject.SetActive(statsOn);
        while (currentTime < m_TransitonTime)
        {
            currentTime = currentTime + Time.deltaTime;
            float y = Mathf.Lerp(startPos, end, currentTime / m_TransitonTime);
            float scale = Mathf.Lerp(startScale, 1.0f, currentTime / m_TransitonTime);
            Vector3 pos = m_DisplayRoot.localPosition;
            pos.y = y;
            m_DisplayRoot.localPosition = pos;
            m_DisplayRoot.localScale = Vector3.one * m_OnTurnScale;
            m_CanvasGroup.alpha = Mathf.Lerp(startAlpha, 1, currentTime / m_TransitonTime);
            yield return null;
        }
        // Forces full opacity in case the last frame's fraction landed short.
        m_CanvasGroup.alpha = 1;
        RefreshQuickItems();
    }

    /// <summary>
    /// Runs when the HUD is raised or its opacity differs from the requested one.
    /// </summary>
    public void StartHudReset(float t, bool _opaque)
    {
        if (m_IsScaledUp || m_IsFullyOpaque != _opaque)
        {
            StartCoroutine(HudResetCoroutine(t, _opaque));
        }
    }

    //Sets hud back to normal scale / position
    public IEnumerator HudResetCoroutine(float t, bool _opaque)
    {
        m_TurnGlow.gameObject.SetActive(false);
        m_TurnGlowStats.gameObject.SetActive(false);
        float startPos = m_DisplayRoot.localPosition.y;
        float startScale = 1f;
        if (!m_IsScaledUp)
        {
            startScale = m_OffTurnScale;
        }
        m_IsScaledUp = false;
        float currentTime = 0f;
        float fadeAlpha = m_NotMyTurnAlpha;

        float startAlpha = 1.0f;

        // Start alpha is 1 if it was opaque, otherwise the off-turn alpha.
        if (!m_IsFullyOpaque)
        {
            startAlpha = m_NotMyTurnAlpha;
        }
        m_IsFullyOpaque = false;

        // In combat, or when asked, the HUD stays fully visible and is marked opaque.
        if ((EncounterSession.Instance.m_IsInCombat && m_Cow.m_CharacterStats.m_IsInCombat) || _opaque)
        {
            fadeAlpha = 1.0f;
            m_IsFullyOpaque = true;
        }

        while (currentTime < t)
        {
            currentTime = currentTime + Time.deltaTime;
            float y = Mathf.Lerp(startPos, m_DisplayRootOrigin.y, currentTime / m_TransitonTime);
            float scale = m_OffTurnScale;
            Vector3 pos = m_DisplayRoot.localPosition;
            pos.y = y;
            m_DisplayRoot.localPosition = pos;
            m_DisplayRoot.localScale = Vector3.one * scale;
            m_CanvasGroup.alpha = Mathf.Lerp(startAlpha, fadeAlpha, currentTime / m_TransitonTime);
            yield return null;
        }
        // Lands on the exact target alpha after the loop.
        m_CanvasGroup.alpha = fadeAlpha;
    }

    /// <summary>
    /// On this character's turn, scrolls the HUD strip to its turn index; otherwise resets this HUD
    /// lowered but opaque.
    /// </summary>
    public void SetTurnUi(bool _en)
    {
        if (_en)
        {
            uiHudScroller.Instance.Set(m_Cow.m_FTKPlayerID.TurnIndex);
        }
        else
        {
            StartHudReset(m_TransitonTime, true);
        }
    }

    /// <summary>
    /// Refreshes quick items first. On turn it raises the HUD; off turn it drops belt input focus
    /// before resetting with the given opacity.
    /// </summary>
    public void SetCombatTurnUi(bool _en, bool _opaque)
    {
        RefreshQuickItems();

        if (_en)
        {
            StartHudMyTurn(m_TransitonTime);
        }
        else
        {
            FTKInput.Instance.LostFocus(m_QuickUseInput, false);
            StartHudReset(m_TransitonTime, _opaque);
        }
    }

    /// <summary>
    /// Gold shares the inventory flag; nothing changes on screen until the next Update applies
    /// m_UpdateInteractable.
    /// </summary>
    public void SetInteraction(bool _qi, bool _inv)
    {
        m_QuickItemEnabled = _qi;
        m_InventoryToggleEnabled = _inv;
        m_GoldEnabled = _inv;
        m_UpdateInteractable = true;
    }

    /// <summary>
    /// Applies the same flags to every other character's HUD, leaving this one unchanged.
    /// </summary>
    public void SetOtherInteraction(bool _qi, bool _inv)
    {
        foreach (CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds)
        {
            if (cow != m_Cow)
            {
                cow.m_UIPlayMainHud.SetInteraction(_qi, _inv);
            }
        }
    }

    /// <summary>
    /// Starts true so the first Update pushes the initial interaction state.
    /// </summary>
    public bool m_UpdateInteractable = true;
    /// <summary>
    /// The inventory group always blocks raycasts. The quick-item group is interactable and
    /// blocking only when enabled, and the gold button follows the inventory flag.
    /// </summary>
    public void UpdateInteraction()
    {
        m_HudInventoryCG.blocksRaycasts = true;
        m_QuickItemCanvasGroup.interactable = m_QuickItemEnabled;
        m_QuickItemCanvasGroup.blocksRaycasts = m_QuickItemEnabled;
        m_OpenInventory.interactable = m_InventoryToggleEnabled;
        m_GoldMenuButton.interactable = m_InventoryToggleEnabled;
    }

    /// <summary>
    /// Set in Awake from the belt icons object; not serialized, so it is never set from the
    /// inspector.
    /// </summary>
    [System.NonSerialized]
    public uiPlayerBeltContainer m_QuickUseInput;
}
