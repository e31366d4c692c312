/*
 * Shows one overworld character's full inventory or stats panel and routes controller and mouse
 * input inside it. ShowCharacterInventory or ShowStats first binds the character through
 * SetInventoryOwner, which subscribes to that character's item-container change events. Those
 * events refresh single equipment slots at once but only raise dirty flags for the backpack list
 * and the paper doll, which Update rebuilds once per frame. Opening an inactive panel starts the
 * ZoomIn coroutine, and m_ZoomIn stays false until it ends, which blocks closing, hotkeys and the
 * item card. Five input focuses wired in Awake hand focus to one another through their edge
 * callbacks.
 */
using GridEditor;
using Rewired;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Singleton handle used by OnOffManager; InitializeSingleton overrides whatever the lazy Instance
/// lookup found.
/// </summary>
public class uiPlayerInventory : MonoBehaviour, OnOffManager.ISingleton {
    /// <summary>
    /// Filter button GameObject names are parsed into these values with Enum.Parse and compared
    /// with ToString, so each button must be named exactly after one of these identifiers.
    /// OnBackpackLeftRight steps through the values in this declared order.
    /// </summary>
    public enum BackpackCatagory {
        Quick = 0,
        All,
        Weapons,
        Armors,
        Magics,
        Herbs,
        Others,
        Count
    }

    /// <summary>
    /// Not stored anywhere; GetMode derives it from which root object is active.
    /// </summary>
    public enum Mode {
        Inventory = 0,
        Stats
    }

    public Image m_HeaderBG;
    public RectTransform m_InventoryRoot;
    public RectTransform m_StatsRoot;
    public uiPlayerStats m_PlayerStats;

    public Text m_playerNameDisplay;
    public Text m_playerClassDisplay;
    public Text m_playerLevelDisplay;
    public Text m_playerGoldDisplay;
    public Text m_playerLoreDisplay;

    public Text m_playerDefenseEvade;
    public Text m_playerDefenseMagic;
    public Text m_playerDefensePhysical;
    public Text m_playerStatsClassDisplay;
    public Text m_CurrentHealth;
    public Text m_MaxWeaponDmg;
    public Text m_CurrentFocus;

    public Text m_Fortitude;
    public Text m_Toughness;
    public Text m_Quickness;
    public Text m_Awareness;
    public Text m_Vitality;
    public Text m_Talent;
    public Text m_Luck;

    public RawImage m_PaperDoll;
    public Image m_StatusCurse;
    public Image m_StatusPoison;
    public Image m_StatusParagon;
    public Image m_StatusDeath;
    public Image m_StatusGhost;

    public uiToolTipGeneral m_SanctumToolTip;
    public uiControllerImageButton m_CyclePlayerLeft;
    public uiControllerImageButton m_CyclePlayerRight;

    public Button m_GoldMenuButton;

    /// <summary>
    /// Change this only through SetInventoryOwner, so that container event subscriptions stay
    /// paired with the owner.
    /// </summary>
    public CharacterOverworld m_InventoryOwner = null;

    // have a handle for all the ui item containers
    public uiInventory1ItemContainer m_RightHandUIContainer;
    public uiInventory1ItemContainer m_LeftHandUIContainer;
    public uiInventory1ItemContainer m_HelmetUIContainer;
    public uiInventory1ItemContainer m_ArmourUIContainer;
    public uiInventory1ItemContainer m_BootUIContainer;
    public uiInventory1ItemContainer m_TrinketUIContainer;
    public uiInventory1ItemContainer m_NecklaceUIContainer;
    public uiInventoryMultiListContainer m_BackpackUIContainer;
    public Transform m_PlayerStatsRoot = null;
    public Transform m_TargetPosition = null;

    public List<uiBackpackCategoryButton> m_FilterButtons;
    public Text m_EmptyListMessage;
    [NonSerialized]
    public bool m_IsUpdateBackpack = false;
    [NonSerialized]
    public bool m_IsUpdatePaperDoll = false;
    public bool m_IsShowing = false;
    /// <summary>
    /// Fetched in ShowCharacterInventory only. UpdatePaperDoll and CloseInventory dereference it,
    /// so they depend on inventory mode having been shown at least once.
    /// </summary>
    private OffscreenCamera m_OffscreenCamera = null;
    [NonSerialized]
    public BackpackCatagory m_CurrentCatageory;
    /// <summary>
    /// Currently highlighted icon. It may belong to the backpack list or to an equipment slot.
    /// </summary>
    private uiItemIcon m_CurrentItem;
    public Color m_CatagoryActiveColor = Color.red;
    public Color m_CatagoryInactiveColor = Color.gray;
    public CanvasGroup m_CanvasGroup;
    public float m_FadeTime;
    /// <summary>
    /// Maps normalized fade time (0..1) to the lerp factor used by FadeOut and FadeIn.
    /// </summary>
    public AnimationCurve m_SlideCurve;
    public FTKInputFocus m_CategoryInputFocus = null;
    public FTKInputFocus m_EquipInputFocus = null;
    public FTKInputFocus m_GoldMenuButtonInputFocus = null;

    public FTKInputFocus m_InventoryScrollInputFocus = null;
    public FTKSelectable m_InventoryScrollLeft;
    public FTKSelectable m_InventoryScrollRight;

    /// <summary>
    /// Cached instance. The Instance getter fills it lazily and InitializeSingleton assigns it
    /// directly.
    /// </summary>
    private static uiPlayerInventory gPlayerInventory = null;

    private RectTransform m_ThisRectTransform;

    public static uiPlayerInventory Instance {
        get {
            if (gPlayerInventory == null) {
                gPlayerInventory = FindObjectOfType<uiPlayerInventory>();
            }
            return gPlayerInventory;
        }
    }

    public void InitializeSingleton() {
        gPlayerInventory = this;
    }

    private void Awake() {
        // The backpack container calls this to decide which items belong in each category list.
        m_BackpackUIContainer.m_FilterFunc = FilterBackpack;
        m_BackpackUIContainer.OnLostFocus();

        // The category and equipment focuses are created at runtime. The gold-button and scroll
        // focuses below are serialized fields and must already be assigned, because Awake
        // dereferences them.
        m_CategoryInputFocus = this.gameObject.AddComponent<FTKInputFocus>();
        m_CategoryInputFocus.m_Cancel = OnClose;
        m_CategoryInputFocus.m_InputMode = FTKInput.InputMode.InGameUI;
        m_CategoryInputFocus.m_VerticalCallback = OnCategoryUpDown;

        m_BackpackUIContainer.m_Cancel = OnClose;
        m_BackpackUIContainer.m_EndsCallback = OnBackpackEndsCallback;
        m_BackpackUIContainer.m_InputMode = FTKInput.InputMode.InGameUI;
        m_BackpackUIContainer.m_HorizontalCallback = OnBackpackLeftRight;
        m_BackpackUIContainer.m_NoSelectionCallback = OnEmptyBackpack;
        m_BackpackUIContainer.m_NavigationSetup = FTKInputFocus.NavigationSetup.Vertical;

        m_EquipInputFocus = this.gameObject.AddComponent<FTKInputFocus>();
        m_EquipInputFocus.m_Cancel = OnClose;
        m_EquipInputFocus.m_EndsCallback = OnEqupidEndsCallback;
        m_EquipInputFocus.m_InputMode = FTKInput.InputMode.InGameUI;
        // Every FTKSelectable under the right-hand slot's parent becomes part of the equipment
        // column, so all equip slots must share that parent.
        m_EquipInputFocus.m_SelectableParent = m_RightHandUIContainer.transform.parent;
        m_EquipInputFocus.m_NoSelectionCallback = OnNothingEquiped;
        m_EquipInputFocus.m_NavigationSetup = FTKInputFocus.NavigationSetup.Vertical;

        // All seven slots report to the same equip focus, so the equipment column acts as a single
        // vertical navigation group.
        m_RightHandUIContainer.m_ActualInputFocus = m_EquipInputFocus;
        m_LeftHandUIContainer.m_ActualInputFocus = m_EquipInputFocus;
        m_HelmetUIContainer.m_ActualInputFocus = m_EquipInputFocus;
        m_ArmourUIContainer.m_ActualInputFocus = m_EquipInputFocus;
        m_BootUIContainer.m_ActualInputFocus = m_EquipInputFocus;
        m_TrinketUIContainer.m_ActualInputFocus = m_EquipInputFocus;
        m_NecklaceUIContainer.m_ActualInputFocus = m_EquipInputFocus;

        m_GoldMenuButtonInputFocus.m_Cancel = OnClose;
        m_GoldMenuButtonInputFocus.m_EndsCallback = OnGoldMenuButtonEndsCallback;
        m_GoldMenuButtonInputFocus.m_InputMode = FTKInput.InputMode.InGameUI;

        m_InventoryScrollInputFocus.m_Cancel = OnClose;
        m_InventoryScrollInputFocus.m_InputMode = FTKInput.InputMode.InGameUI;
        m_InventoryScrollInputFocus.m_VerticalCallback = OnInventoryScrollEndsCallback;

        m_ThisRectTransform = GetComponent<RectTransform>();
    }

    /// <summary>
    /// Any state where the inventory root is inactive counts as Stats.
    /// </summary>
    public Mode GetMode() {
        if (m_InventoryRoot.gameObject.activeSelf) {
            return Mode.Inventory;
        }
        else {
            return Mode.Stats;
        }
    }

    /// <summary>
    /// Moving up past the top of the backpack list jumps to the category row. Other directions are
    /// ignored here.
    /// </summary>
    private void OnBackpackEndsCallback(uiItemIcon.NavDir _dir) {
        if (_dir == uiItemIcon.NavDir.up) {
            DeselectItemIcon();
            FTKInput.Instance.SetFocus(m_CategoryInputFocus);
        }
    }

    /// <summary>
    /// Equipment column neighbours: up leads to the gold button and down to the category row. The
    /// highlight and item card are dropped before leaving.
    /// </summary>
    private void OnEqupidEndsCallback(uiItemIcon.NavDir _dir) {
        if (_dir == uiItemIcon.NavDir.up) {
            DeselectItemIcon();
            FTKInput.Instance.SetFocus(m_GoldMenuButtonInputFocus);
        }
        else if (_dir == uiItemIcon.NavDir.down) {
            DeselectItemIcon();
            FTKInput.Instance.SetFocus(m_CategoryInputFocus);
        }
    }

    /// <summary>
    /// Converts the button's rect to screen space on the main canvas and opens the gold menu
    /// centred on it, for the current owner.
    /// </summary>
    public void OnShowGoldMenu() {
        Canvas c = FTKUI.Instance.m_MainCanvas.GetComponent<Canvas>();
        Rect r = FTKUtil.GetScreenRect(m_GoldMenuButton.GetComponent<RectTransform>(), c, false);
        Vector2 toPos = r.center;
        FTKUI.Instance.m_GoldMenu.Show(toPos, m_InventoryOwner);
    }
    /// <summary>
    /// Up goes to the character cycler row. Down enters the equipment column at its first slot, and
    /// focus stays put if the column has no selectables.
    /// </summary>
    private void OnGoldMenuButtonEndsCallback(uiItemIcon.NavDir _dir) {
        if (_dir == uiItemIcon.NavDir.up) {
            FTKInput.Instance.SetFocus(m_InventoryScrollInputFocus);
        }
        else if (_dir == uiItemIcon.NavDir.down) {
            FTKSelectable[] sls = m_EquipInputFocus.m_SelectableParent.GetComponentsInChildren<FTKSelectable>();
            if (sls.Length > 0) {
                FTKInput.Instance.SetFocus(m_EquipInputFocus, sls[0]);
            }
        }
    }

    /// <summary>
    /// In Stats mode, pressing down from the cycler does nothing.
    /// </summary>
    private void OnInventoryScrollEndsCallback(uiItemIcon.NavDir _updown) {
        if (_updown == uiItemIcon.NavDir.down && GetMode() == uiPlayerInventory.Mode.Inventory) {
            FTKInput.Instance.SetFocus(m_GoldMenuButtonInputFocus, null, true);
        }
    }

    /// <summary>
    /// The backpack's selectable parent is re-pointed at the current category's list first, so that
    /// focus lands in the visible list. Down enters it only if it has children. Any other direction
    /// goes to the last, bottom-most equipment slot.
    /// </summary>
    private void OnCategoryUpDown(uiItemIcon.NavDir _updown) {
        m_BackpackUIContainer.m_SelectableParent = m_BackpackUIContainer.GetActiveList(m_CurrentCatageory);
        if (_updown == uiItemIcon.NavDir.down) {
            if (m_BackpackUIContainer.m_SelectableParent.childCount > 0) {
                FTKInput.Instance.SetFocus(m_BackpackUIContainer);
            }
        }
        else {
            // goto the lowest equiup row
            FTKSelectable[] sls = m_EquipInputFocus.m_SelectableParent.GetComponentsInChildren<FTKSelectable>();
            if (sls.Length > 0) {
                FTKInput.Instance.SetFocus(m_EquipInputFocus, sls[sls.Length - 1]);
            }
        }
    }

    /// <summary>
    /// Left/right inside the backpack switches category and clamps at both ends without wrapping.
    /// Example: current Weapons is index 2, so left selects All at index 1, and left again from
    /// Quick at index 0 stays on Quick. Nothing happens unless a backpack item icon is selected.
    /// </summary>
    private void OnBackpackLeftRight(uiItemIcon.NavDir _leftRight) {
        if (m_BackpackUIContainer.m_CurrentSelected) {
            uiItemIcon inuico = m_BackpackUIContainer.m_CurrentSelected.GetComponent<uiItemIcon>();
            if (inuico) {
                Array vals = System.Enum.GetValues(typeof(BackpackCatagory));
                int cur = 0;
                for (int i = 0; i < vals.Length; ++i) {
                    if (m_CurrentCatageory == (BackpackCatagory)(vals.GetValue(i))) {
                        cur = i;
                        break;
                    }
                }
                if (_leftRight == uiItemIcon.NavDir.left && cur > 0) {
                    --cur;
                }
                else if (_leftRight == uiItemIcon.NavDir.right && cur < vals.Length - 1) {
                    ++cur;
                }

                SetCategoryInputFocus((BackpackCatagory)(vals.GetValue(cur)));
            }
        }
    }

    /// <summary>
    /// Linear search of the filter buttons. Returns null when no button carries that category.
    /// </summary>
    public FTKSelectable GetCatagoryButton (BackpackCatagory _cat) {
        foreach (uiBackpackCategoryButton c in m_FilterButtons) {
            if (c.m_Category == _cat) {
                return c;
            }
        }
        return null;
    }

    /// <summary>
    /// Ignored while the panel is faded out (not interactable). m_CurrentItem is kept, only
    /// un-highlighted.
    /// </summary>
    public void DeselectItemIcon() {
        if (m_CanvasGroup.interactable == false) {
            return;
        }

        if (m_CurrentItem) {
            m_CurrentItem.SetHighLight(false);
            FTKUI.Instance.m_ItemCardDisplay.Close();
        }
    }

    /// <summary>
    /// In the Quick category a click uses the item straight from the backpack container and returns
    /// false to mark it as consumed. Other categories return true and leave the click unhandled
    /// here.
    /// </summary>
    public bool LeftClick(uiItemIcon _itemIcon) {
        // use item directly from the quick category
        if (m_CurrentCatageory == BackpackCatagory.Quick) {
            FTKItemName.FTKItem item = FTKItemName.FTKItem.Get(_itemIcon.m_ItemName);
            item.OnUse(m_InventoryOwner, m_InventoryOwner.m_PlayerInventory.m_ContainerBackpack.m_ID);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Swaps the highlight from the previous icon to this one, then stops any running item-card
    /// stream.
    /// </summary>
    public void SelectItemIcon(uiItemIcon _itemIcon) {
        if (m_CanvasGroup.interactable == false) {
            return;
        }

        if (m_CurrentItem) {
            m_CurrentItem.SetHighLight(false);
        }
        FTKUI.Instance.m_ItemCardDisplay.CloseStream();

        m_CurrentItem = _itemIcon;
        _itemIcon.SetHighLight(true);

        // ZoomIn calls this method again once the zoom ends, so the card shows up after the
        // animation.
        if (m_ZoomIn == false) {
            // item display does not work in fadeout zoomout transition
            return;
        }
        FTKUI.Instance.m_ItemCardDisplay.Show(_itemIcon.m_ItemName, this.transform, m_InventoryOwner, uiItemDetail.Mode.Inventory);
        // Only multi-item lists scroll. The icon's parent is passed as the scroll content so the
        // selection is kept in view.
        if (_itemIcon.GetUIContainer() is uiInventory1ItemContainer == false) {
            // no need to scroll for one item container
            FTKUI.Instance.CheckItemInScrollRect(_itemIcon.transform, _itemIcon.GetUIContainer().GetComponent<ScrollRect>(), _itemIcon.transform.parent);
        }
    }

    /// <summary>
    /// Fills the header and stats texts from the owner's CharacterStats, so m_InventoryOwner must
    /// be set first. Values are shown as current / max where relevant.
    /// </summary>
    public void UpdateStatsText() {
        m_HeaderBG.color = m_InventoryOwner.m_CharacterStats.m_ColorMain;
        m_playerNameDisplay.text = m_InventoryOwner.m_CharacterStats.m_CharacterName;
        m_playerClassDisplay.text = GridEditor.FTK_playerGameStartDB.GetDB().GetEntry(m_InventoryOwner.m_CharacterStats.m_CharacterClass).GetDisplayName();
        m_playerStatsClassDisplay.text = GridEditor.FTK_playerGameStartDB.GetDB().GetEntry(m_InventoryOwner.m_CharacterStats.m_CharacterClass).GetDisplayName();
        // The class line in the stats view is only visible in Stats mode.
        m_playerStatsClassDisplay.transform.parent.gameObject.SetActive(GetMode() == Mode.Stats);
        m_playerGoldDisplay.text = m_InventoryOwner.m_CharacterStats.m_Gold.ToString();
        // The evade rating is a fraction turned into a percent, e.g. 0.254 becomes
        // RoundToInt(25.4) = 25, shown as "25%".
        m_playerDefenseEvade.text = FTKUtil.RoundToInt(m_InventoryOwner.m_CharacterStats.EvadeRating * 100f).ToString() +"%";
        m_playerDefenseMagic.text = m_InventoryOwner.m_CharacterStats.DefenseMagic.ToString();
        m_playerDefensePhysical.text = m_InventoryOwner.m_CharacterStats.DefensePhysical.ToString();
        m_CurrentHealth.text = m_InventoryOwner.m_CharacterStats.m_HealthCurrent.ToString() + " / " + m_InventoryOwner.m_CharacterStats.MaxHealth.ToString();
        m_CurrentFocus.text = m_InventoryOwner.m_CharacterStats.m_FocusPoints.ToString() + " / " + m_InventoryOwner.m_CharacterStats.MaxFocus.ToString();
        m_MaxWeaponDmg.text = m_InventoryOwner.m_CharacterStats.GetWeaponMaxDamage().ToString();
        // Each SkillDisplay carries both the text and the colour for its label.
        CharacterStats.SkillDisplay f = m_InventoryOwner.m_CharacterStats.GetSkillDisplay(FTK_weaponStats2.SkillType.fortitude);
        CharacterStats.SkillDisplay t = m_InventoryOwner.m_CharacterStats.GetSkillDisplay(FTK_weaponStats2.SkillType.toughness);
        CharacterStats.SkillDisplay q = m_InventoryOwner.m_CharacterStats.GetSkillDisplay(FTK_weaponStats2.SkillType.quickness);
        CharacterStats.SkillDisplay a = m_InventoryOwner.m_CharacterStats.GetSkillDisplay(FTK_weaponStats2.SkillType.awareness);
        CharacterStats.SkillDisplay v = m_InventoryOwner.m_CharacterStats.GetSkillDisplay(FTK_weaponStats2.SkillType.vitality);
        CharacterStats.SkillDisplay te = m_InventoryOwner.m_CharacterStats.GetSkillDisplay(FTK_weaponStats2.SkillType.talent);
        CharacterStats.SkillDisplay l = m_InventoryOwner.m_CharacterStats.GetSkillDisplay(FTK_weaponStats2.SkillType.luck);

        m_Fortitude.text = f.m_Value;
        m_Fortitude.color = f.m_Color;
        m_Toughness.text = t.m_Value;
        m_Toughness.color = t.m_Color;
        m_Quickness.text = q.m_Value;
        m_Quickness.color = q.m_Color;
        m_Awareness.text = a.m_Value;
        m_Awareness.color = a.m_Color;
        m_Vitality.text = v.m_Value;
        m_Vitality.color = v.m_Color;
        m_Talent.text = te.m_Value;
        m_Talent.color = te.m_Color;
        m_Luck.text = l.m_Value;
        m_Luck.color = l.m_Color;
    }

    /// <summary>
    /// The death icon follows m_WaitForRespawn. The paragon icon shows only when the owner has a
    /// sanctum, using that sanctum's sprite and colour. The curse, poison and ghost icons are not
    /// changed here.
    /// </summary>
    public void UpdateStatusIcons() {
        m_StatusDeath.gameObject.SetActive(m_InventoryOwner.m_WaitForRespawn);
        if (m_InventoryOwner.m_CharacterStats.m_MySanctumID != FTK_sanctumStats.ID.None) {
            FTK_sanctumStats ss = FTK_sanctumStatsDB.Get(m_InventoryOwner.m_CharacterStats.m_MySanctumID);
            m_StatusParagon.gameObject.SetActive(true);
            m_StatusParagon.sprite = ss.m_SanctumIcon;
            m_StatusParagon.color = ss.m_SanctumColor;
        }
        else
        {
            m_StatusParagon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Places initial focus and updates the cycler prompt glyphs. When cycling came from the
    /// on-screen arrows, focus stays on the arrow that was pressed (right if it is the current
    /// selectable, otherwise left). Otherwise focus goes to the current category button.
    /// </summary>
    private void SetCycler(bool _fromUICycler) {
        if (_fromUICycler) {
            if (FTKInput.GetSelectable() == m_InventoryScrollRight) {
                FTKInput.Instance.SetFocus(m_InventoryScrollInputFocus, m_InventoryScrollRight);
            }
            else {
                FTKInput.Instance.SetFocus(m_InventoryScrollInputFocus, m_InventoryScrollLeft);
            }
        }
        else {
            // goto the current catagory button
            SetCategoryInputFocus(m_CurrentCatageory);
        }
        
        ControllerType cons = ControllerType.Mouse;
        uiButtonPromptTag.ControllerModel conmodel = uiButtonPromptTag.ControllerModel.Unknown; 
        // Outside local multiplayer the global prompt device is used. In local multiplayer each
        // owner has its own input, so its first joystick's model is used when it plays with a
        // controller, and mouse glyphs otherwise.
        if (GameLogic.Instance.m_GameMode != GameLogic.GameMode.LocalMultiplayer) {
            cons = uiStartGame.Instance.m_PromptControllerType;
            conmodel = uiStartGame.Instance.m_PromptControllerModel;
        }
        else if (GameLogic.Instance.m_GameMode == GameLogic.GameMode.LocalMultiplayer) {
            if (m_InventoryOwner.m_IsUseController && m_InventoryOwner.m_RewiredPlayer.controllers.joystickCount > 0) {
                cons = ControllerType.Joystick;
                conmodel = uiButtonPromptTag.NameToModel(m_InventoryOwner.m_RewiredPlayer.controllers.Joysticks[0].name);
            }
            else {
                cons = Rewired.ControllerType.Mouse;
                conmodel = uiButtonPromptTag.ControllerModel.Unknown;
            }
        }
        // The third argument tells the left cycler from the right one.
        m_CyclePlayerLeft.Set(cons, conmodel, true);
        m_CyclePlayerRight.Set(cons, conmodel, false);
    }

    /// <summary>
    /// Steps run in a fixed order. The paper-doll camera and container owners are set first, then
    /// SetInventoryOwner, then the zoom, and only then the texts and slots that read
    /// m_InventoryOwner. Cycling between characters while the panel is open skips the zoom, because
    /// the object is already active.
    /// </summary>
    public void ShowCharacterInventory(CharacterOverworld _cow, bool _fromUICycler = false /* from left and right direction data*/) {
        uiItemMenu.Close();
        m_IsShowing = true;
        m_InventoryRoot.gameObject.SetActive(true);
        m_StatsRoot.gameObject.SetActive(false);
        if (m_CurrentItem) {
            m_CurrentItem.SetHighLight(false);
            m_CurrentItem = null;
        }
        // The render size is the paper doll rect times the AA factor, e.g. a 256x512 rect with
        // factor 2 requests 512x1024.
        m_OffscreenCamera = OffscreenCamManager.Instance.GetOSC("PaperDoll", (int)m_PaperDoll.rectTransform.rect.width * FTKHub.Instance.m_OffscreenAA, (int)m_PaperDoll.rectTransform.rect.height * FTKHub.Instance.m_OffscreenAA);

        m_TrinketUIContainer.m_CharacterOverworld = _cow;
        m_NecklaceUIContainer.m_CharacterOverworld = _cow;
        m_BackpackUIContainer.m_CharacterOverworld = _cow;
        m_RightHandUIContainer.m_CharacterOverworld = _cow;
        m_LeftHandUIContainer.m_CharacterOverworld = _cow;
        m_HelmetUIContainer.m_CharacterOverworld = _cow;
        m_ArmourUIContainer.m_CharacterOverworld = _cow;
        m_BootUIContainer.m_CharacterOverworld = _cow;
        SetInventoryOwner(_cow);
        // m_ZoomIn is cleared before the coroutine starts so that input and close requests wait
        // for the animation to end.
        if (this.gameObject.activeSelf == false) {
            this.gameObject.SetActive(true);
            m_ZoomIn = false;
            FTKUI.Instance.IsModal = true;
            StartCoroutine(ZoomIn());
        }
        
        UpdateStatsText();
        UpdateStatusIcons();
        
        // Paragon stuff
        if (_cow.m_CharacterStats.m_MySanctumID != FTK_sanctumStats.ID.None) {
            bool grand = false;
            // A devoted sanctum object gives its own grand flag. Without one, the sanctum manager
            // is asked for the dungeon sanctum with that ID.
            if (_cow.m_CharacterStats.m_DevotedSanctum) {
                grand = _cow.m_CharacterStats.m_DevotedSanctum.m_Grand;
            }
            else {
                grand = GameLogic.Instance.m_SanctumManager.GetDungeonSanctumIsGrand(_cow.m_CharacterStats.m_MySanctumID);
            }
            m_SanctumToolTip.m_Info = MiniHexSanctum.GetSanctumPOIDisplayValue(_cow.m_CharacterStats.m_MySanctumID, grand);
            FTK_characterModifier cm = FTK_characterModifierDB.GetDB().GetEntry(MiniHexSanctum.GetSanctumModifierID(_cow.m_CharacterStats.m_MySanctumID, grand));
            m_SanctumToolTip.m_DetailInfo = FTK_characterModifier.GetModDisplay(cm);
        }

        // The change handlers are called directly to fill every slot and mark the backpack and
        // paper doll dirty, as if each container had just changed.
        PlayerInventory pl_in = m_InventoryOwner.m_PlayerInventory;
        BackpackChangeEvent(pl_in.m_ContainerBackpack);
        HeadChangeEvent(pl_in.m_ContainerHead);
        BodyChangeEvent(pl_in.m_ContainerBody);
        FootChangeEvent(pl_in.m_ContainerFoot);
        LeftHandChangeEvent(pl_in.m_ContainerLeftHand);
        RightHandChangeEvent(pl_in.m_ContainerRightHand);
        TrinketChangeEvent(pl_in.m_ContainerTrinket);
        NecklaceChangeEvent(pl_in.m_ContainerNeck);

        // The selection is reset because icons from the previous owner no longer apply.
        m_CurrentItem = null;
        m_CurrentCatageory = m_InventoryOwner.m_SelectedBackpackCategory;
        SwitchBackpackCatagory();
        // close the item dialog
        if (FTKUI.Instance.m_ItemCardDisplay.m_LastOwner == this.transform) {
            FTKUI.Instance.m_ItemCardDisplay.Close();
        }

        // Renders immediately. The dirty flags set above also cause one more render on the next
        // Update.
        UpdatePaperDoll();
        
        // Input modes are restored on every show, in case another screen changed them while this
        // panel was open.
        m_BackpackUIContainer.m_InputMode = FTKInput.InputMode.InGameUI;
        m_CategoryInputFocus.m_InputMode = FTKInput.InputMode.InGameUI;
        m_EquipInputFocus.m_InputMode = FTKInput.InputMode.InGameUI;
        m_GoldMenuButtonInputFocus.m_InputMode = FTKInput.InputMode.InGameUI;
        m_InventoryScrollInputFocus.m_InputMode = FTKInput.InputMode.InGameUI;
        SetCycler(_fromUICycler);
    }

    /// <summary>
    /// The stats view has no paper doll or slot containers to update. Focus ends on the cycler row,
    /// replacing any category focus that SetCycler set.
    /// </summary>
    public void ShowStats(CharacterOverworld _cow, bool _fromUICycler = false) {
        m_IsShowing = true;
        m_InventoryRoot.gameObject.SetActive(false);
        m_StatsRoot.gameObject.SetActive(true);

        SetInventoryOwner(_cow);
        if (this.gameObject.activeSelf == false) {
            this.gameObject.SetActive(true);
            m_ZoomIn = false;
            FTKUI.Instance.IsModal = true;
            StartCoroutine(ZoomIn());
        }

        UpdateStatsText();
        UpdateStatusIcons();
        m_PlayerStats.UpdateDisplay(m_InventoryOwner);

        SetCycler(_fromUICycler);
        FTKInput.Instance.SetFocus(m_InventoryScrollInputFocus);
    }

    /// <summary>
    /// If the category row already has focus on this category, only the selection moves. Otherwise
    /// the selectables are rebuilt from m_FilterButtons in list order, navigation is refreshed, and
    /// focus is set on the matching button.
    /// </summary>
    public void SetCategoryInputFocus (BackpackCatagory _cat) {

        if (FTKInput.Instance.InputFocus == m_CategoryInputFocus && m_CurrentCatageory == _cat) {
            // no need to refresh
            m_CategoryInputFocus.SetSelectable(GetCatagoryButton(_cat));
        }
        else {
            m_CategoryInputFocus.m_Selectables.Clear();
            foreach (var item in m_FilterButtons) {
                m_CategoryInputFocus.AddSelectables(item.gameObject.GetComponent<FTKSelectable>());
            }
            m_CategoryInputFocus.UpdateSelectables();
            m_CategoryInputFocus.RefreshNavigation(false);
            FTKInput.Instance.SetFocus(m_CategoryInputFocus, GetCatagoryButton(_cat));
        }
    }

    #region event listeners
    /// <summary>
    /// Equipment handlers refresh their slot immediately and flag the paper doll for a redraw. The
    /// trinket and necklace handlers do not flag it.
    /// </summary>
    private void RightHandChangeEvent(ItemContainer _ic) {
        m_RightHandUIContainer.SetOneItemUI(_ic);
        m_IsUpdatePaperDoll = true;
    }

    private void LeftHandChangeEvent(ItemContainer _ic) {
        m_LeftHandUIContainer.SetOneItemUI(_ic);
        m_IsUpdatePaperDoll = true;
    }

    private void BodyChangeEvent(ItemContainer _ic) {
        m_ArmourUIContainer.SetOneItemUI(_ic);
        m_IsUpdatePaperDoll = true;
    }

    private void FootChangeEvent(ItemContainer _ic) {
        m_BootUIContainer.SetOneItemUI(_ic);
        m_IsUpdatePaperDoll = true;
    }

    private void HeadChangeEvent(ItemContainer _ic) {
        m_HelmetUIContainer.SetOneItemUI(_ic);
        m_IsUpdatePaperDoll = true;
    }

    /// <summary>
    /// Only raises the flag, because rebuilding all category lists is deferred to Update.
    /// </summary>
    public void BackpackChangeEvent(ItemContainer _ic) {
        m_IsUpdateBackpack = true;
    }

    private void TrinketChangeEvent(ItemContainer _ic) {
        m_TrinketUIContainer.SetOneItemUI(_ic);
    }

    private void NecklaceChangeEvent(ItemContainer _ic) {
        m_NecklaceUIContainer.SetOneItemUI(_ic);
    }
    #endregion

    /// <summary>
    /// The previous owner's containers are unsubscribed before the new owner's are subscribed, so
    /// each container has at most one subscription from this panel. Passing the same owner removes
    /// and re-adds the handlers, and passing null only unsubscribes.
    /// </summary>
    private void SetInventoryOwner(CharacterOverworld _cow) {
        // unregister change events
        if (m_InventoryOwner) {
            PlayerInventory pl_in = m_InventoryOwner.m_PlayerInventory;
            pl_in.m_ContainerBackpack.ChangeEvent -= BackpackChangeEvent;
            pl_in.m_ContainerHead.ChangeEvent -= HeadChangeEvent;
            pl_in.m_ContainerBody.ChangeEvent -= BodyChangeEvent;
            pl_in.m_ContainerFoot.ChangeEvent -= FootChangeEvent;
            pl_in.m_ContainerLeftHand.ChangeEvent -= LeftHandChangeEvent;
            pl_in.m_ContainerRightHand.ChangeEvent -= RightHandChangeEvent;
            pl_in.m_ContainerTrinket.ChangeEvent -= TrinketChangeEvent;
            pl_in.m_ContainerNeck.ChangeEvent -= NecklaceChangeEvent;
            m_InventoryOwner = null;
        }

        m_InventoryOwner = _cow;
        // register change events
        if (m_InventoryOwner) {
            PlayerInventory pl_in = m_InventoryOwner.m_PlayerInventory;
            pl_in.m_ContainerBackpack.ChangeEvent += BackpackChangeEvent;
            pl_in.m_ContainerHead.ChangeEvent += HeadChangeEvent;
            pl_in.m_ContainerBody.ChangeEvent += BodyChangeEvent;
            pl_in.m_ContainerFoot.ChangeEvent += FootChangeEvent;
            pl_in.m_ContainerLeftHand.ChangeEvent += LeftHandChangeEvent;
            pl_in.m_ContainerRightHand.ChangeEvent += RightHandChangeEvent;
            pl_in.m_ContainerTrinket.ChangeEvent += TrinketChangeEvent;
            pl_in.m_ContainerNeck.ChangeEvent += NecklaceChangeEvent;
        }
    }

    /// <summary>
    /// Re-enables the owner's end-turn button and clears modality even if the panel is already
    /// inactive.
    /// </summary>
    public void CloseInventory() {
        FTKUI.Instance.EnableEndTurnButton(true, m_InventoryOwner);
        if (this.gameObject.activeSelf) {
            uiToolTipManager.Instance.CloseToolTip();
            m_IsShowing = false;
            if (GetMode() == Mode.Inventory) {
                m_PaperDoll.texture = null;
                // Only inventory mode fetched and streams the offscreen camera.
                m_OffscreenCamera.StopStream();
            }
            this.gameObject.SetActive(false);
            // The owner is captured before SetInventoryOwner(null) clears it, so the mini
            // inventory can be reopened for the same character.
            CharacterOverworld lastOwner = m_InventoryOwner;
            SetInventoryOwner(null);

            // close the item dialog
            if (FTKUI.Instance.m_ItemCardDisplay.m_LastOwner == this.transform) {
                FTKUI.Instance.m_ItemCardDisplay.Close();
            }
            FTKUI.Instance.m_PlayerMiniInventory.ShowCharacterMiniInventory(lastOwner);
        }
        FTKUI.Instance.IsModal = false;
    }

    /// <summary>
    /// Delegates to the right-hand container's CanAdd for the current owner.
    /// </summary>
    public bool CanHandsHoldWeapon(FTK_itembase.ID _itemID) {
        return m_InventoryOwner.m_PlayerInventory.m_ContainerRightHand.CanAdd(_itemID);
    }

    /// <summary>
    /// Checks the left-hand container instead.
    /// </summary>
    public bool CanHoldShield(FTK_itembase.ID _itemID) {
        return m_InventoryOwner.m_PlayerInventory.m_ContainerLeftHand.CanAdd(_itemID);
    }

    public void DisplayItem(FTK_itembase.ID _item) { }

    public void DisplayNoItem() { }

    private void OnEnable() { }

    /// <summary>
    /// A press counts while any of the panel's five focuses holds input, so hotkeys work wherever
    /// the cursor is inside the panel.
    /// </summary>
    private bool AnyFocusGetButton(string _s) {
        if (m_BackpackUIContainer.GetButtonDown(_s) ||
            m_EquipInputFocus.GetButtonDown(_s) ||
            m_CategoryInputFocus.GetButtonDown(_s) ||
            m_GoldMenuButtonInputFocus.GetButtonDown(_s) ||
            m_InventoryScrollInputFocus.GetButtonDown(_s)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Restores focus by the location menu's state name: the menu itself for "Showing", its submenu
    /// for the two submenu states. Any other state leaves focus unchanged.
    /// </summary>
    private void SetFocusToLocationMenu() {
        if (uiLocationMenuDisplay.Instance.m_FSM.ActiveStateName == "Showing") {
            uiLocationMenuDisplay.Instance.SetFocus();
        }
        else if (uiLocationMenuDisplay.Instance.m_FSM.ActiveStateName == "SubMenu" ||
            uiLocationMenuDisplay.Instance.m_FSM.ActiveStateName == "DirectSubMenu") {
            GeneralMenuBase gmb = (GeneralMenuBase)uiLocationMenuDisplay.Instance.m_SubMenu;
            FTKInput.Instance.SetFocus(gmb);
        }
    }

    /// <summary>
    /// False from the start of a show until ZoomIn ends. It gates hotkeys in Update, OnClose and
    /// the item card.
    /// </summary>
    private bool m_ZoomIn = false;

    /// <summary>
    /// The dirty flags are processed every frame, even during the zoom. Hotkeys are read only after
    /// it ends.
    /// </summary>
    private void Update() {
        if (m_IsUpdateBackpack) {
            m_IsUpdateBackpack = false;
            UpdateBackpackUI();
        }
        if (m_IsUpdatePaperDoll) {
            m_IsUpdatePaperDoll = false;
            UpdatePaperDoll();
        }
        if (m_ZoomIn) {
            if (AnyFocusGetButton("Inventory")) {

                if (uiLocationMenuDisplay.Instance.IsShowing()) {
                    SetFocusToLocationMenu();
                }
                else {
                    // The character whose quick-use bar should get focus is chosen before OnClose,
                    // because closing clears m_InventoryOwner. The overworld picks the spectated
                    // or current character. Off the overworld, the owner is chosen outside local
                    // multiplayer, and in local multiplayer the current voter only while a vote
                    // runs.
                    CharacterOverworld favcow = null;
                    if (OverworldCamera.Instance.m_Camera.enabled) {
                        if (GameFlow.Instance.m_SpectatorMode) {
                            favcow = GameFlow.Instance.m_SpectatorCow;
                        }
                        else {
                            favcow = GameLogic.Instance.GetCurrentCOW();
                        }
                    }
                    else {
                        if (GameLogic.Instance.m_GameMode != GameLogic.GameMode.LocalMultiplayer) {
                            favcow = m_InventoryOwner;
                        }
                        else {
                            if (EncounterSession.Instance.m_VoteType != EncounterSessionMC.VoteType.None) {
                                favcow = FTKInput.Instance.m_CurrentVoteCOW;
                            }
                        }
                    }
                    OnClose();
                    if (favcow != null) {
                        FTKInput.Instance.SetFocus(favcow.m_UIPlayMainHud.m_QuickUseInput);
                    }
                }
            }

            // The bumpers cycle characters. Whether the cycler row had focus decides where focus
            // lands afterwards, through SetCycler.
            if (AnyFocusGetButton("LeftBumper")) {
                OnLeftCycle(m_InventoryScrollInputFocus.m_HasInputFocus);
            }
            else if (AnyFocusGetButton("RightBumper")) {
                OnRightCycle(m_InventoryScrollInputFocus.m_HasInputFocus);
            }
        }

    }

    /// <summary>
    /// For filtering inventory
    /// </summary>
    private bool FilterBackpack(FTK_itembase.ID _itemID, BackpackCatagory _param) {
        // Quick matches the owner's quick-item list. All accepts everything. The other categories
        // match by object type, so a shield appears in All and Weapons only. Unhandled values such
        // as Count return false.
        FTK_itembase ib = FTK_itembase.GetItemBase(_itemID);
        BackpackCatagory cur = _param;

        switch (cur) {
            case BackpackCatagory.Quick:
                if (m_InventoryOwner.m_QuickItems.Contains(FTK_itembase.GetEnum(ib.m_ID))) {                    
                    return true;
                }
                break;
            case BackpackCatagory.All:
                return true;
            case BackpackCatagory.Armors:
                return ib.m_ObjectType == FTK_itembase.ObjectType.armor ||
                    ib.m_ObjectType == FTK_itembase.ObjectType.helmet ||
                    ib.m_ObjectType == FTK_itembase.ObjectType.boots ||
                    ib.m_ObjectType == FTK_itembase.ObjectType.necklace ||
                    ib.m_ObjectType == FTK_itembase.ObjectType.trinket;
            case BackpackCatagory.Weapons:
                return ib.m_ObjectType == FTK_itembase.ObjectType.weapon ||
                    ib.m_ObjectType == FTK_itembase.ObjectType.shield;
            case BackpackCatagory.Herbs:
                return ib.m_ObjectType == FTK_itembase.ObjectType.herb;
            case BackpackCatagory.Magics:
                return ib.m_ObjectType == FTK_itembase.ObjectType.candy ||
                    ib.m_ObjectType == FTK_itembase.ObjectType.scroll ||
                    ib.m_ObjectType == FTK_itembase.ObjectType.orb;
            case BackpackCatagory.Others:
                return ib.m_ObjectType == FTK_itembase.ObjectType.resource ||
                    ib.m_ObjectType == FTK_itembase.ObjectType.story ||
                    ib.m_ObjectType == FTK_itembase.ObjectType.tool;
            default:
                break;
        }
        return false;
    }

    /// <summary>
    /// Rebuilds every category list from the owner's backpack, then updates each button's count,
    /// parsing the button's name into its category.
    /// </summary>
    private void UpdateBackpackUI() {
        PlayerInventory pl_in = m_InventoryOwner.m_PlayerInventory;
        m_BackpackUIContainer.GenerateList(pl_in.m_ContainerBackpack, true);

        foreach (uiBackpackCategoryButton b in m_FilterButtons) {
            BackpackCatagory bc = (BackpackCatagory)System.Enum.Parse(typeof(BackpackCatagory), b.name);
            b.SetCount(m_BackpackUIContainer.GetItemCountInCat(bc));
        }

        CheckEmptyMessage();

        // Points the focus at the list for the current category again, because the rebuild may
        // have replaced its children.
        m_BackpackUIContainer.m_SelectableParent = m_BackpackUIContainer.GetActiveList(m_CurrentCatageory);
        {
            // re-select the item currently selected if it needs to be re-positioned in the list
            bool wasSelected = (FTKInput.Instance.m_CurrentInputFocus == m_BackpackUIContainer);
            if (wasSelected) {
                FTKInput.Instance.SetFocus(m_BackpackUIContainer);
            }
            // If the rebuild hid the selected icon, the active icon with the same list index is
            // selected instead. This goes through FTKInput when the backpack had focus, or through
            // SelectItemIcon otherwise.
            if (m_CurrentItem != null && m_CurrentItem.gameObject.activeSelf == false) {
                int currentindex = m_CurrentItem.m_ListIndex;
                foreach (Transform c in m_BackpackUIContainer.m_SelectableParent) {
                    if (c.gameObject.activeSelf) {
                        uiItemIcon ico = c.GetComponent<uiItemIcon>();
                        if (ico.m_ListIndex == currentindex) {
                            if (wasSelected) {
                                FTKInput.SetSelected(ico);
                            }
                            else {
                                SelectItemIcon(ico);
                            }
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// This function is used to set catagory from a button by the category name
    /// </summary>
    /// <param name="_cat">name of the category</param>
    public void SetBackpackCatagory (string _cat) {
        // Enum.Parse throws if the string is not a category name, before anything changes.
        m_CurrentCatageory = (BackpackCatagory)System.Enum.Parse(typeof(BackpackCatagory), _cat);
        m_InventoryOwner.m_SelectedBackpackCategory = m_CurrentCatageory;
        SwitchBackpackCatagory();
    }

    /// <summary>
    /// Same as the string overload, but takes the value directly. Both record the choice on the
    /// owner for later reopening.
    /// </summary>
    public void SetBackpackCatagory(BackpackCatagory _cat) {
        m_CurrentCatageory = _cat;
        m_InventoryOwner.m_SelectedBackpackCategory = m_CurrentCatageory;
        SwitchBackpackCatagory();
    }

    /// <summary>
    /// The empty-list message is hidden unconditionally.
    /// </summary>
    private void CheckEmptyMessage() {
        m_EmptyListMessage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the current category's list and colours only the button whose name equals the category
    /// as active.
    /// </summary>
    private void SwitchBackpackCatagory() {
        m_BackpackUIContainer.SetActive(m_CurrentCatageory);
        CheckEmptyMessage();
        foreach (uiBackpackCategoryButton b in m_FilterButtons) {
            if (b.name == m_CurrentCatageory.ToString()) {
                b.SetHighlight(m_CatagoryActiveColor);
            }
            else {
                b.SetHighlight(m_CatagoryInactiveColor);
            }
        }
    }

    #region event callbacks
    /// <summary>
    /// Ignored during the zoom. Focus is returned by priority: the location menu if it is showing,
    /// then the overworld character, then the encounter vote. In a vote outside local multiplayer,
    /// the owner's recorded first vote button is preferred, with the current voter's Ready button
    /// as fallback.
    /// </summary>
    public void OnClose() {
        if (m_IsShowing && m_ZoomIn) { // only respond to close event when zoom is finished
            if (uiLocationMenuDisplay.Instance.IsShowing()) {
                SetFocusToLocationMenu();
            }
            else if (OverworldCamera.Instance.m_Camera.enabled) {
                if (GameFlow.Instance.m_SpectatorMode) {
                    FTKInput.Instance.SetFocus(GameFlow.Instance.m_SpectatorCow.m_InputFocus);
                }
                else {
                    FTKInput.Instance.SetFocus(GameLogic.Instance.GetCurrentCOW().m_InputFocus);
                }
            }
            else if (EncounterSession.Instance.m_VoteType != EncounterSessionMC.VoteType.None) {
                if (GameLogic.Instance.m_GameMode != GameLogic.GameMode.LocalMultiplayer) {
                    FTKSelectable re = FTKInput.Instance.m_CurrentVoteCOW.m_UIPlayMainHud.m_LootCollectionButtons.m_VoteButtonTable[VoteButton.VoteOption.Ready].GetComponent<FTKSelectable>();
                    if (m_InventoryOwner && EncounterSession.Instance.m_VoteInputFocusFirstButtons.ContainsKey(m_InventoryOwner)) {
                        re = EncounterSession.Instance.m_VoteInputFocusFirstButtons[m_InventoryOwner];
                    }
                    FTKInput.Instance.SetFocus(EncounterSession.Instance.m_VoteInputFocus, re);
                }
                else {
                    FTKInput.Instance.SetFocus(EncounterSession.Instance.m_VoteInputFocus);
                }
            }
            // During loot votes the item card is left open. Otherwise it is closed before the
            // panel shuts.
            if (EncounterSession.Instance.m_VoteType != EncounterSessionMC.VoteType.Loot) {
                FTKUI.Instance.m_ItemCardDisplay.Close();
            }
            CloseInventory();
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Re-targets the offscreen camera at the owner's avatar each call. A new render stream starts
    /// only when snapshots are forced or no texture is bound yet.
    /// </summary>
    public void UpdatePaperDoll() {
        m_OffscreenCamera.Clear();
        m_OffscreenCamera.SetTargetObject(m_InventoryOwner.m_Avatar, "InventoryCam", CharacterEventListener.DisplayLayer.Inventory, 0, false);
        if (OffscreenCamera.ForceSnapShot) {
            m_PaperDoll.texture = m_OffscreenCamera.StartRenderStream(m_PaperDoll);
        }
        else if (m_PaperDoll.texture == null) {
            m_PaperDoll.texture = m_OffscreenCamera.StartRenderStream(m_PaperDoll);
        }
    }

    public void OnClickPaperDoll() {
        UpdatePaperDoll();
    }
    #endregion

    /// <summary>
    /// Fades the panel out without closing it or changing the owner; Reshow reverses this.
    /// </summary>
    public void HideTemp() {
        StartCoroutine(FadeOut());
    }

    public void Reshow() {
        StartCoroutine(FadeIn());
    }

    /// <summary>
    /// Input is disabled right away. The normalized time t = 1 - remaining/fadeTime, e.g. fadeTime
    /// 0.5 s with 0.25 s left gives t = 0.5, which the curve maps before alpha goes from 1 toward
    /// 0. With fadeTime 0 the loop is skipped and alpha is set straight to 0.
    /// </summary>
    private IEnumerator FadeOut() {
        m_CanvasGroup.interactable = false;
        float stopTime = Time.time + m_FadeTime;
        while (Time.time < stopTime) {
            float alpha = Mathf.Clamp01(1f - (stopTime - Time.time) / m_FadeTime);
            m_CanvasGroup.alpha = Mathf.Lerp(1f, 0f, m_SlideCurve.Evaluate(alpha));
            yield return null;
        }
        m_CanvasGroup.alpha = 0f;
    }

    /// <summary>
    /// The mirror of FadeOut. Interactivity returns only after alpha reaches 1.
    /// </summary>
    private IEnumerator FadeIn() {
        float stopTime = Time.time + m_FadeTime;
        while (Time.time < stopTime) {
            float alpha = Mathf.Clamp01(1f - (stopTime - Time.time) / m_FadeTime);
            m_CanvasGroup.alpha = Mathf.Lerp(0f, 1f, m_SlideCurve.Evaluate(alpha));
            yield return null;
        }
        m_CanvasGroup.alpha = 1f;
        m_CanvasGroup.interactable = true;
    }

    /// <summary>
    /// Steps to the previous character and wraps from index 0 to the last. If the owner is not in
    /// the list, IndexOf gives -1, which becomes -2 and also wraps to the last. The current mode is
    /// kept.
    /// </summary>
    public void OnLeftCycle(bool _fromUI) {
        int i = FTKHub.Instance.m_CharacterOverworlds.IndexOf(m_InventoryOwner);
        i--;
        if (i < 0) {
            i = FTKHub.Instance.m_CharacterOverworlds.Count - 1;
        }
        CharacterOverworld nexcow = FTKHub.Instance.m_CharacterOverworlds[i];
        if (GetMode() == Mode.Inventory) {
            ShowCharacterInventory(nexcow, _fromUI);
        }
        else {
            ShowStats(nexcow, _fromUI);
        }
    }

    /// <summary>
    /// Steps to the next character and wraps past the end to 0. An owner missing from the list (-1)
    /// goes to index 0.
    /// </summary>
    public void OnRightCycle(bool _fromUI) {
        int i = FTKHub.Instance.m_CharacterOverworlds.IndexOf(m_InventoryOwner);
        i++;
        if (i >= FTKHub.Instance.m_CharacterOverworlds.Count) {
            i = 0;
        }
        CharacterOverworld nexcow = FTKHub.Instance.m_CharacterOverworlds[i];
        if (GetMode() == Mode.Inventory) {
            ShowCharacterInventory(nexcow, _fromUI);
        }
        else {
            ShowStats(nexcow, _fromUI);
        }
    }

    /// <summary>
    /// With no equipment selectable, focus falls back to the category row.
    /// </summary>
    public void OnNothingEquiped() {
        FTKInput.Instance.SetFocus(m_CategoryInputFocus);
    }

    public void OnEmptyBackpack() {
        FTKInput.Instance.SetFocus(m_CategoryInputFocus);
    }

    /// <summary>
    /// Grows the panel from 0.1 scale at the owner's HUD inventory button to full size at
    /// m_TargetPosition. Example: with a 0.3 s zoom time, at 0.15 s alpha is 0.5 and the scale is
    /// 0.55. The do-while runs at least one frame.
    /// </summary>
    private IEnumerator ZoomIn() {
        m_ThisRectTransform = GetComponent<RectTransform>();
        float currentTime = 0f;
        Vector3 startScale = new Vector3(0.1f, 0.1f, 0.1f);
        Vector3 pos = m_InventoryOwner.m_UIPlayMainHud.m_InventoryButton.GetComponent<RectTransform>().position;
        do {
            float alpha = Mathf.Clamp01(currentTime / FTKUI.Instance.m_MenuZoomTime);
            Vector3 scale = Vector3.Lerp(startScale, Vector3.one, alpha);
            m_ThisRectTransform.localScale = scale;
            Vector3 p = Vector3.Lerp(pos, m_TargetPosition.position, alpha);
            m_ThisRectTransform.position = p;
            currentTime += Time.deltaTime;
            yield return null;
        } while (currentTime < FTKUI.Instance.m_MenuZoomTime);
        // The end values are snapped after the loop because the last lerp step can stop short of
        // 1.
        m_ZoomIn = true;
        Vector3 pp = m_TargetPosition.position;
        m_ThisRectTransform.position = pp;
        m_ThisRectTransform.localScale = Vector3.one;
        // Re-selects an item picked during the zoom, so that its card, suppressed until now, is
        // shown.
        if (m_CurrentItem != null && GetMode() == Mode.Inventory) {
            SelectItemIcon(m_CurrentItem);
        }
    }
}
