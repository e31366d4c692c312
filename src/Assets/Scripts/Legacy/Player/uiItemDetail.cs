/*
 * Fills one item card panel with either a game item's icon, title, rarity and detail panel, or a
 * lore card's category icon, title and description. The panel shows one of three detail panels,
 * picked by the item's object type. Show and the two lore methods set which panels are visible and
 * set the flags that Update reads every frame. Update opens the extra weapon panel only while the
 * WeaponInfo button is held and both m_WeaponDetailShowing and m_AllowExtraWeaponDetail are true.
 * Each display path tints the objects in m_TintUi: Show uses the item's rarity colour and the lore
 * methods use the common rarity colour.
 */
using UnityEngine;
using System.Collections.Generic;
using Google2u;
using GridEditor;
using FTKHelp;
using UnityEngine.UI;

public class uiItemDetail : MonoBehaviour
{
    public UnityEngine.UI.Text m_ItemTitle;

    public UnityEngine.UI.Text m_ItemRarityDisplay;

    public UnityEngine.UI.Image m_ItemIcon;

    public uiWeaponDetail m_WeaponDetail;

    public uiWeaponExtraDetail m_WeaponExtraDetail;

    public Transform m_ArmorPanel;

    public Transform m_ItemPanel;

    public UnityEngine.UI.Text m_EquippableProperties;

    public UnityEngine.UI.Text m_ItemEffect;

    /// <summary>
    /// Objects recoloured by FTKUI.TintUi; Show may add the button prompt prefab here, and it
    /// checks first so the prefab is added only once.
    /// </summary>
    public List<GameObject> m_TintUi;

    /// <summary>
    /// Parent the panel moves under in Inventory mode.
    /// </summary>
    public RectTransform m_InventoryTarget;

    /// <summary>
    /// Parent the panel moves under in Shop mode.
    /// </summary>
    public RectTransform m_ShopTarget;

    /// <summary>
    /// Item last passed to Show; Update uses it to look up weapon stats when the extra weapon panel
    /// opens.
    /// </summary>
    private FTK_itembase.ID m_ItemShowing = FTK_itembase.ID.None;

    /// <summary>
    /// When false, Update keeps the extra weapon panel closed even if the weapon panel is up.
    /// </summary>
    private bool m_AllowExtraWeaponDetail = true;

    /// <summary>
    /// Set only by Show, after it clears the flag at the start of every call, for weapons the
    /// viewer may inspect.
    /// </summary>
    private bool m_WeaponDetailShowing;

    /// <summary>
    /// Tracks whether the extra panel is open, so Update opens it once on press and closes it once
    /// on release instead of every frame.
    /// </summary>
    private bool m_WeaponExtraDetailShowing;

    public uiButtonPromptTag m_ButtonPromptTag;

    /// <summary>
    /// ItemDisplay and LoreStore leave the panel where it already sits in the hierarchy; only
    /// Inventory and Shop reparent it.
    /// </summary>
    public enum Mode
    {
        ItemDisplay,
        Inventory,
        Shop,
        LoreStore
    }

    /// <summary>
    /// Displays a game item. _cow supplies the character for descriptions and prompts.
    /// _showingEquip makes a pipe item describe the character's own equipped pipe. _loreCard, when
    /// given, receives the title and limits the extra weapon panel to revealed or unlocked lore
    /// items.
    /// </summary>
    public void Show(FTK_itembase.ID _itemID, uiItemDetail.Mode _mode, CharacterOverworld _cow, bool _showingEquip, uiLoreCard _loreCard = null)
    {
        m_ItemShowing = _itemID;
        if (_mode == Mode.Inventory)
        {
            // SetParent with false keeps the local transform values, and the local position is
            // then zeroed so the panel sits at the target's origin.
            base.transform.SetParent(m_InventoryTarget, false);
            base.transform.localPosition = Vector3.zero;
        }
        else if (_mode == Mode.Shop)
        {
            base.transform.SetParent(m_ShopTarget, false);
            base.transform.localPosition = Vector3.zero;
        }
        else if (_mode == Mode.LoreStore)
        {
        }

        m_ItemIcon.sprite = (Sprite)FTKHub.Instance.m_ItemIconTable[_itemID];
        FTK_itembase itemBase = FTK_itembase.GetItemBase(_itemID);
        FTK_itemRarityLevel.ID rarity = itemBase.m_ItemRarity;
        // Example: an item whose rarity is None gets a log message and is labelled with the common
        // rarity text instead.
        if (rarity == FTK_itemRarityLevel.ID.None)
        {
            Debug.Log(itemBase.m_ID + " has no rarity assigned, using Common. Please assign this item a rarity in GridEditor");
            rarity = FTK_itemRarityLevel.ID.common;
        }
        var _itemRarity = FTKHub.Localized<TextMisc>(FTK_itemRarityLevelDB.GetDB().GetEntry(rarity).m_Display);
        m_ItemRarityDisplay.text = _itemRarity.ToUpper();

        gameObject.SetActive(true);
        m_ItemTitle.text = itemBase.GetLocalizedName();
        if (_loreCard != null)
        {
            _loreCard.m_CardTitle = itemBase.GetLocalizedName();
        }
        // All three flags are reset before branching, so a previous weapon's state never carries
        // over; non-weapon items leave them false.
        m_WeaponExtraDetailShowing = false;
        m_WeaponDetailShowing = false;
        m_AllowExtraWeaponDetail = false;
        if (itemBase.m_ObjectType == FTK_itembase.ObjectType.weapon)
        {
            m_WeaponDetail.gameObject.SetActive(true);
            m_ArmorPanel.gameObject.SetActive(false);
            m_ItemPanel.gameObject.SetActive(false);
            m_WeaponDetail.ShowWeapon(itemBase);
            if (_loreCard)
            {
                // On a lore card, the extra details are allowed only if the lore item is revealed
                // or unlocked, and both flags take that same result.
                bool flag = (m_AllowExtraWeaponDetail = (m_WeaponDetailShowing = _loreCard.m_LoreItem.IsReveal() || _loreCard.m_LoreItem.IsUnlock()));
            }
            else
            {
                m_AllowExtraWeaponDetail = true;
                m_WeaponDetailShowing = true;
            }
            FTKTutorial.Instance.ShowTutorial(FTKTutorial.Type.WeaponCard, notAllowClose: false, isNormalSequence: true);
        }
        else if (itemBase.m_ObjectType == FTK_itembase.ObjectType.armor || itemBase.m_ObjectType == FTK_itembase.ObjectType.shield || itemBase.m_ObjectType == FTK_itembase.ObjectType.helmet || itemBase.m_ObjectType == FTK_itembase.ObjectType.boots || itemBase.m_ObjectType == FTK_itembase.ObjectType.shield || itemBase.m_ObjectType == FTK_itembase.ObjectType.trinket || itemBase.m_ObjectType == FTK_itembase.ObjectType.necklace)
        {
            m_WeaponDetail.gameObject.SetActive(false);
            m_ArmorPanel.gameObject.SetActive(true);
            m_ItemPanel.gameObject.SetActive(false);
            // Equipment stats come from the character modifier table, keyed by the item ID; a
            // missing entry shows a visible error text instead.
            if (FTK_characterModifierDB.GetDB().IsContainID(itemBase.m_ID))
            {
                FTK_characterModifier entry = FTK_characterModifierDB.Get(itemBase.m_ID);
                m_EquippableProperties.text = FTK_characterModifier.GetModDisplay(entry, true);
                // Stats are always coloured with the StatMod colour, whatever modifier types the
                // entry holds.
                m_EquippableProperties.color = VisualParams.Instance.m_ColorTints.m_CharacterModTypeColor[FTK_characterModifier.ModType.StatMod];
            }
            else
            {
                m_EquippableProperties.text = "#DATABASE ERROR#";
            }
        }
        else if (FTK_itembase.IsPipeItem(_itemID))
        {
            m_WeaponDetail.gameObject.SetActive(false);
            m_ArmorPanel.gameObject.SetActive(false);
            m_ItemPanel.gameObject.SetActive(true);
            // This path reads the pipe the character has equipped, which may differ from _itemID,
            // so _cow must be non-null here; otherwise the pipe entry is found from the item
            // itself.
            if (_showingEquip)
            {
                m_ItemEffect.text = FTK_pipeDB.Get(_cow.m_CharacterStats.m_Pipe).GetItemCardDescription();
            }
            else
            {
                m_ItemEffect.text = FTK_pipeDB.GetDB().GetPipeEntryFromItem(_itemID).GetItemCardDescription();
            }
        }
        else
        {
            m_WeaponDetail.gameObject.SetActive(false);
            m_ArmorPanel.gameObject.SetActive(false);
            m_ItemPanel.gameObject.SetActive(true);
            FTKItemName.FTKItem fTKItem = FTKItemName.FTKItem.Get(_itemID);
            // An item with no FTKItem entry leaves the effect text unchanged.
            if (fTKItem != null)
            {
                m_ItemEffect.text = fTKItem.GetDescription(_cow);
            }
        }
        // The prompt tag is optional in this method; when it is present it is shown and then set
        // up according to its prompt type.
        if (m_ButtonPromptTag)
        {
            m_ButtonPromptTag.gameObject.SetActive(true);
            // A WeaponInfo prompt stays visible only while the weapon detail is showing, and its
            // prefab joins m_TintUi so the tint below reaches it.
            if (m_ButtonPromptTag.m_PromptType == uiButtonPromptTag.PromptType.WeaponInfo)
            {
                if (m_WeaponDetailShowing)
                {
                    m_ButtonPromptTag.Initialize(_cow);
                    if (!m_TintUi.Contains(m_ButtonPromptTag.m_Prefab.gameObject))
                    {
                        m_TintUi.Add(m_ButtonPromptTag.m_Prefab.gameObject);
                    }
                }
                else
                {
                    m_ButtonPromptTag.gameObject.SetActive(false);
                }
            }
            else if (m_ButtonPromptTag.m_PromptType == uiButtonPromptTag.PromptType.Equipped)
            {
                m_ButtonPromptTag.Initialize(_cow);
            }
        }
        // Tinting runs last, so it also colours a prompt prefab that was just added to m_TintUi.
        Color color = FTK_itemRarityLevelDB.GetDB().GetEntry(itemBase.m_ItemRarity).m_Color;
        FTKUI.TintUi(color, m_TintUi);
    }

    /// <summary>
    /// Displays a lore card that is not a game item. The icon and rarity-line text come from the
    /// lore category, the description comes from the card, and the title comes from the entry that
    /// m_UnlockID names.
    /// </summary>
    public void ShowOtherLoreItemDetail(uiLoreCard _loreCard)
    {
        m_ItemIcon.sprite = FTK_loreCategoryDB.GetDB().GetEntry(_loreCard.m_LoreItem.m_Category).m_CategoryIcon;
        var _color = FTK_itemRarityLevelDB.GetDB().GetEntry(FTK_itemRarityLevel.ID.common).m_Color;
        FTKUI.TintUi(_color, m_TintUi);
        gameObject.SetActive(true);
        m_WeaponDetail.gameObject.SetActive(false);
        m_ArmorPanel.gameObject.SetActive(false);
        m_ItemPanel.gameObject.SetActive(true);
        m_ButtonPromptTag.gameObject.SetActive(false);
        // This disables the extra weapon panel, so Update closes it even if m_WeaponDetailShowing
        // is still set from an earlier Show.
        m_AllowExtraWeaponDetail = false;
        // The title stays empty for any category or subtype the switch does not handle, and that
        // empty title is written to both the card and the panel.
        var _title = string.Empty;
        string _itemRarity = FTKHub.Localized<TextMisc>(FTK_loreCategoryDB.GetDB().GetEntry(_loreCard.m_LoreItem.m_Category).m_DisplaySubName);
        // This is the default description; only the classes case replaces it, with the class
        // flavor text.
        m_ItemEffect.text = FTKHub.Localized<TextLoreStore>(_loreCard.m_LoreItem.m_CardDescription);
        switch (_loreCard.m_LoreItem.m_Category)
        {
            case FTK_loreCategory.ID.classes:
                {
                    // m_UnlockID is a plain number whose meaning depends on the category, so each
                    // case casts it to its own ID enum.
                    FTK_playerGameStart data = FTK_playerGameStartDB.GetDB().GetEntry((FTK_playerGameStart.ID)_loreCard.m_LoreItem.m_UnlockID);
                    _title = data.GetDisplayName();
                    m_ItemEffect.text = FTKHub.Localized<TextCharacters>(data.m_Flavor);
                }
                break;
            case FTK_loreCategory.ID.miniencounters:
                {
                    FTK_miniEncounter data = FTK_miniEncounterDB.GetDB().GetEntry((FTK_miniEncounter.ID)_loreCard.m_LoreItem.m_UnlockID);
                    _title = data.GetDisplayName();
                }
                break;
            case FTK_loreCategory.ID.pois:
                {
                    FTK_lorePois data = FTK_lorePoisDB.GetDB().GetEntry((FTK_lorePois.ID)_loreCard.m_LoreItem.m_UnlockID);
                    // Points of interest carry a second type and their own m_UnlockID, which
                    // together pick the table or enum used for the title.
                    switch (data.m_POIType)
                    {
                        case FTK_lorePois.POIType.MiniEncounter:
                            {
                                FTK_miniEncounter encounter = FTK_miniEncounterDB.GetDB().GetEntry((FTK_miniEncounter.ID)data.m_UnlockID);
                                _title = (encounter.GetDisplayName());
                            }
                            break;
                        case FTK_lorePois.POIType.POIs:
                            {
                                MiniHexInfo.MiniHexType mh = (MiniHexInfo.MiniHexType)data.m_UnlockID;
                                // The enum value's name is joined into a localization key, so a
                                // type named X gives STR_XDisplay.
                                _title = (FTKHub.Localized<TextLore>("STR_" + mh + "Display"));

                            }

                            break;
                        case FTK_lorePois.POIType.StoneHero:
                            {
                                MiniHexStoneHero.StoneHeroType hs = (MiniHexStoneHero.StoneHeroType)data.m_UnlockID;
                                _title = (FTKHub.Localized<TextLore>("STR_" + hs + "Display"));
                            }
                            break;
                        case FTK_lorePois.POIType.Utility:
                            {
                                FTK_utility.ID uID = (FTK_utility.ID)data.m_UnlockID;
                                // Utility keys carry an extra prefix, so an ID named X gives
                                // STR_UtilityXDisplay.
                                _title = (FTKHub.Localized<TextLore>("STR_Utility" + uID + "Display"));
                            }
                            break;
                        case FTK_lorePois.POIType.Sanctum:
                            {
                                FTK_sanctumStats.ID sID = (FTK_sanctumStats.ID)data.m_UnlockID;
                                _title = (FTKHub.Localized<TextLore>("STR_" + sID + "Display"));
                                // The localized sanctum name is inserted into the STR_sanctumGrand
                                // format string.
                                _title = (string.Format(FTKHub.Localized<TextMisc>("STR_sanctumGrand"), _title));

                            }
                            break;
                    }

                }
                break;
            case FTK_loreCategory.ID.realms:
                {
                    FTK_realm data = FTK_realmDB.GetDB().GetEntry((FTK_realm.ID)_loreCard.m_LoreItem.m_UnlockID);
                }
                break;
            case FTK_loreCategory.ID.extraSkin:
            case FTK_loreCategory.ID.extraBackpack:
            case FTK_loreCategory.ID.extraHelmet:
            case FTK_loreCategory.ID.extraArmor:
                {
                    // The card's m_UnlockID names an extra unlock entry, whose own m_ExtraType and
                    // m_UnlockID pick the customization table and the entry in it.
                    FTK_loreExtraUnlock.ID ID = (FTK_loreExtraUnlock.ID)_loreCard.m_LoreItem.m_UnlockID;
                    FTK_loreExtraUnlock data = FTK_loreExtraUnlockDB.Get(ID);

                    switch (data.m_ExtraType)
                    {
                        case FTK_loreExtraUnlock.ExtraType.Armor:
                            {
                                FTK_customizeArmor _busEquip = FTK_customizeArmorDB.Get((FTK_customizeArmor.ID)data.m_UnlockID);
                                _title = _busEquip.m_DisplayName;
                                // m_DisplayName is a localization key, so the title is the
                                // localized text for that key.
                                _title = FTKHub.Localized<TextMenu>(_title);
                            }
                            break;
                        case FTK_loreExtraUnlock.ExtraType.BackPack:
                            {
                                FTK_customizeBackpack _busEquip = FTK_customizeBackpackDB.Get((FTK_customizeBackpack.ID)data.m_UnlockID);
                                _title = _busEquip.m_DisplayName;
                                _title = FTKHub.Localized<TextMenu>(_title);
                            }
                            break;
                        case FTK_loreExtraUnlock.ExtraType.Helmet:
                            {
                                FTK_customizeHelmet _busEquip = FTK_customizeHelmetDB.Get((FTK_customizeHelmet.ID)data.m_UnlockID);
                                _title = _busEquip.m_DisplayName;
                                _title = FTKHub.Localized<TextMenu>(_title);
                            }
                            break;
                        case FTK_loreExtraUnlock.ExtraType.Skin:
                            {
                                // Skins use a display name taken straight from the skin type, not
                                // a customization table.
                                _title = FTK_playerGameStart.GetSkinTypeDisplayName((FTK_playerGameStart.SkinType)data.m_UnlockID);
                            }
                            break;
                    }
                }
                break;
        }
        // The title goes to the card as well as the panel, as Show does for item cards.
        _loreCard.m_CardTitle = _title;
        m_ItemTitle.text = _title;
        m_ItemRarityDisplay.text = _itemRarity.ToUpper();
    }

    /// <summary>
    /// Placeholder for a lore card that is still locked. It clears the icon, hides every detail
    /// panel, and shows localized unknown and locked texts instead of a title and rarity.
    /// </summary>
    public void ShowLoreLockedItemDetail(uiLoreCard _loreCard)
    {
        var _color = FTK_itemRarityLevelDB.GetDB().GetEntry(FTK_itemRarityLevel.ID.common).m_Color;
        FTKUI.TintUi(_color, m_TintUi);
        m_ItemIcon.sprite = null;
        m_WeaponDetail.gameObject.SetActive(false);
        m_ArmorPanel.gameObject.SetActive(false);
        m_ItemPanel.gameObject.SetActive(false);
        m_ButtonPromptTag.gameObject.SetActive(false);
        m_AllowExtraWeaponDetail = false;
        m_ItemTitle.text = FTKHub.Localized<TextMisc>("STR_unknownLoreCategory");
        m_ItemRarityDisplay.text = FTKHub.Localized<TextMisc>("STR_locked");
    }

    /// <summary>
    /// Runs every frame. It opens the extra weapon panel on the first frame WeaponInfo is held and
    /// closes it on the first frame it is released, swapping it with the button prompt each time.
    /// </summary>
    private void Update()
    {
        if (m_WeaponDetailShowing && m_AllowExtraWeaponDetail)
        {
            if (!m_WeaponExtraDetailShowing && FTKInput.Instance.GetButton("WeaponInfo"))
            {
                if (m_WeaponExtraDetail != null)
                {
                    m_ButtonPromptTag.gameObject.SetActive(false);
                    m_WeaponExtraDetail.gameObject.SetActive(true);
                    // The weapon stats are looked up using the item ID that Show stored.
                    m_WeaponExtraDetail.ShowWeapon(FTK_weaponStats2DB.Get(m_ItemShowing));
                    m_WeaponExtraDetailShowing = true;
                }
            }
            else if (m_WeaponExtraDetailShowing && !FTKInput.Instance.GetButton("WeaponInfo") && m_WeaponExtraDetail != null)
            {
                m_ButtonPromptTag.gameObject.SetActive(true);
                m_WeaponExtraDetail.gameObject.SetActive(false);
                m_WeaponExtraDetailShowing = false;
            }
        }
        else
        {
            // When the extra panel is not allowed, any open extra panel is closed and the flag is
            // cleared, for example after a lore method replaces a weapon card.
            if (m_WeaponExtraDetail != null)
            {
                m_WeaponExtraDetail.gameObject.SetActive(false);
            }
            m_WeaponExtraDetailShowing = false;
        }
    }
}
