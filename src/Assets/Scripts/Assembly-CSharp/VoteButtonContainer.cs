/*
 * Drives the encounter vote panel on a player's HUD. It turns an encounter vote type into a set of
 * offered options, shows only the child VoteButtons for those options, relabels and flags them,
 * and wires them into the encounter's input focus and controller navigation. Show(VoteType) picks
 * the options from the loot item, the player's inventory, the game mode and the dungeon encounter,
 * then hands them to Show(list, ...), which does the UI work. The vote type on screen is kept in
 * m_VoteType. Hide resets it to None, and the inventory and equipment events rebuild the panel
 * through RefreshVoteButtons only while a type is set.
 */
using System;
using System.Collections.Generic;
using static FTKEventManager;
using FTKItemName;
using Google2u;
using GridEditor;
using UnityEngine;
using UnityEngine.UI;
using VoteType = EncounterSessionMC.VoteType;

public class VoteButtonContainer : MonoBehaviour
{
    public uiPlayerMainHud m_PlayerHud;
    
    public Text m_Prompt;
    
    /// <summary>
    /// Vote type currently on screen. None means the panel is hidden, and RefreshVoteButtons then
    /// skips rebuilding.
    /// </summary>
    [NonSerialized]
    public VoteType m_VoteType = VoteType.None;
    
    private VoteButton[] m_VoteButtons;
    
    /// <summary>
    /// Built in Awake from every child VoteButton, active or not, keyed by its option. If two
    /// buttons share an option, the later one in the hierarchy replaces the earlier one.
    /// </summary>
    [NonSerialized]
    public Dictionary<VoteButton.VoteOption, VoteButton> m_VoteButtonTable;
    
    /// <summary>
    /// Label text each button had when Awake ran. Show passes it to FTKHub.Localized as a key, so a
    /// label rewritten for one vote is restored on the next Show.
    /// </summary>
    private Dictionary<VoteButton.VoteOption, string> m_OriginalButtonTextLookUp = new Dictionary<VoteButton.VoteOption, string>();
    
    /// <summary>
    /// Item an option would use, filled by Show(VoteType) and copied onto the button as
    /// m_AssociatedItem. It is cleared at the start of each Show(VoteType).
    /// </summary>
    private Dictionary<VoteButton.VoteOption, FTK_itembase.ID> m_RequiredItemAssociation = new Dictionary<VoteButton.VoteOption, FTK_itembase.ID>();
    
    private Image m_Background;
    
    /// <summary>
    /// Handles of the four event registrations made in Awake. A value of -1 means not registered,
    /// and OnDestroy then skips that handle.
    /// </summary>
    private int m_AddEventID = -1;
    
    private int m_RemoveEventID = -1;

    private int m_EquipItemID = -1;

    private int m_UneqipItemId = -1;
    
    /// <summary>
    /// Indexes the buttons and their original labels, then subscribes RefreshVoteButtons to four
    /// hub events so the offered options follow changes to the player's items.
    /// </summary>
    private void Awake()
    {
        gameObject.SetActive(true);
        m_VoteButtonTable = new Dictionary<VoteButton.VoteOption, VoteButton>();
        // Passing true includes inactive children, so hidden buttons are still indexed.
        m_VoteButtons = GetComponentsInChildren<VoteButton>(true);
        foreach (VoteButton voteButton in m_VoteButtons)
        {
            m_VoteButtonTable[voteButton.m_Option] = voteButton;
            m_OriginalButtonTextLookUp[voteButton.m_Option] = voteButton.GetComponentInChildren<Text>(true).text;
        }
        m_AddEventID = FTKHub.Instance.m_Events.RegisterEvent("oncowinvadd", RefreshVoteButtons);
        m_RemoveEventID = FTKHub.Instance.m_Events.RegisterEvent("oncowinvremove", RefreshVoteButtons);
        m_EquipItemID = FTKHub.Instance.m_Events.RegisterEvent("oncowequip", RefreshVoteButtons);
        m_UneqipItemId = FTKHub.Instance.m_Events.RegisterEvent("oncowunequip", RefreshVoteButtons);
        m_Background = GetComponent<Image>();
    }
    
    private void OnDestroy()
    {
        // Uses Unity's object test, so nothing is unregistered when the hub is already destroyed
        // or absent.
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
            if (m_EquipItemID != -1)
            {
                FTKHub.Instance.m_Events.UnregisterEventById(m_EquipItemID);
            }
            if (m_UneqipItemId != -1)
            {
                FTKHub.Instance.m_Events.UnregisterEventById(m_UneqipItemId);
            }
        }
    }

    private void Start()
    {
        // Runs after Awake has built the button table and found m_Background, both of which Hide
        // uses.
        Hide();
    }

    /// <summary>
    /// Shows only the prompt, with the background off and the buttons left untouched. Ready votes
    /// get the waiting text, and every other type gets the deciding text.
    /// </summary>
    public void ShowDeciding(VoteType _voteType)
    {
        m_Background.enabled = false;
        m_Prompt.gameObject.SetActive(true);
        if (_voteType != VoteType.Ready)
        {
            m_Prompt.text = FTKHub.Localized<TextMenu>("STR_voteButtonsDeciding");
            return;
        }
        m_Prompt.text = FTKHub.Localized<TextMenu>("STR_voteButtonsWaiting");
    }

    /// <summary>
    /// Builds the option list for one vote type and passes it on. A type with no branch here, such
    /// as None, gives an empty list, so every button is hidden.
    /// </summary>
    public void Show(VoteType _voteType)
    {
        m_Background.enabled = true;
        m_VoteType = _voteType;
        // Associations from the previous vote must not carry over into this one.
        m_RequiredItemAssociation.Clear();
        m_Prompt.text = FTKHub.Localized<TextMenu>("STR_voteButtonsChooseAnAction");
        m_Prompt.gameObject.SetActive(true);
        var options = new List<VoteButton.VoteOption>();
        var cow = m_PlayerHud.m_Cow;
        if (_voteType == VoteType.Loot)
        {
            var lootItem = EncounterSession.Instance.m_LootItem;
            // Loot is classed by substrings of its id. Gold, xp, lore, chaos and life loot is
            // checked before the id is looked up as an item.
            if (lootItem.Contains("_gold_"))
            {
                options.Add(VoteButton.VoteOption.Collect);
                // Share is offered only when more than one cow is active in the session. With one
                // cow, gold gets only Collect and Pass.
                if (EncounterSession.Instance.GetActiveSessionCows().Count > 1)
                {
                    options.Add(VoteButton.VoteOption.Share);
                }
                options.Add(VoteButton.VoteOption.Pass);
            }
            else if (lootItem.Contains("_xp_"))
            {
                options.Add(VoteButton.VoteOption.Collect);
            }
            else if (lootItem.Contains("_lore_") || lootItem.Contains("_chaos_") || lootItem.Contains("_life_"))
            {
                options.Add(VoteButton.VoteOption.Collect);
            }
            else
            {
                var itemId = FTK_itembase.GetEnum(lootItem);
                var itemBase = FTK_itembase.GetItemBase(itemId);
                if (itemBase.m_ObjectType == FTK_itembase.ObjectType.armor ||
                    itemBase.m_ObjectType == FTK_itembase.ObjectType.boots ||
                    itemBase.m_ObjectType == FTK_itembase.ObjectType.helmet ||
                    itemBase.m_ObjectType == FTK_itembase.ObjectType.weapon ||
                    itemBase.m_ObjectType == FTK_itembase.ObjectType.trinket ||
                    itemBase.m_ObjectType == FTK_itembase.ObjectType.necklace)
                {
                    options.Add(VoteButton.VoteOption.Collect);
                    options.Add(VoteButton.VoteOption.Equip);
                    options.Add(VoteButton.VoteOption.Pass);
                }
                else if (itemBase.m_ObjectType == FTK_itembase.ObjectType.shield)
                {
                    // A shield can't be equipped beside a two-handed weapon, so Equip is left out
                    // when the cow's current weapon uses both hands.
                    var weaponStats = FTK_weaponStats2DB.Get(cow.m_WeaponID);
                    if (weaponStats.m_ObjectSlot == FTK_itembase.ObjectSlot.twoHands)
                    {
                        options.Add(VoteButton.VoteOption.Collect);
                        options.Add(VoteButton.VoteOption.Pass);
                    }
                    else
                    {
                        options.Add(VoteButton.VoteOption.Collect);
                        options.Add(VoteButton.VoteOption.Equip);
                        options.Add(VoteButton.VoteOption.Pass);
                    }
                }
                else if (itemBase.m_Beltable && cow.m_PlayerInventory.m_ContainerBelt.CanAdd(itemId))
                {
                    if (itemBase.m_Useable && FTKItem.Get(itemId).CanUse(cow, true))
                    {
                        options.Add(VoteButton.VoteOption.Collect);
                        options.Add(VoteButton.VoteOption.Use);
                        options.Add(VoteButton.VoteOption.Pass);
                    }
                    else
                    {
                        options.Add(VoteButton.VoteOption.Collect);
                        options.Add(VoteButton.VoteOption.Pass);
                    }
                }
                else if (itemBase.m_ItemRarity == FTK_itemRarityLevel.ID.quest || 
                         GameLogic.Instance.m_CantSellOrDiscardItems.Contains(itemId))
                {
                    options.Add(VoteButton.VoteOption.Collect);
                }
                else if (itemBase.m_Useable && FTKItem.Get(itemId).CanUse(cow, true))
                {
                    options.Add(VoteButton.VoteOption.Collect);
                    options.Add(VoteButton.VoteOption.Use);
                    options.Add(VoteButton.VoteOption.Pass);
                }
                else
                {
                    options.Add(VoteButton.VoteOption.Collect);
                    options.Add(VoteButton.VoteOption.Pass);
                }
            }
        }
        else if (_voteType == VoteType.Locked)
        {
            // This association is set before the branch, so Unlocked carries the lockpick item in
            // both cases below.
            m_RequiredItemAssociation[VoteButton.VoteOption.Unlocked] = FTK_itembase.ID.conLockpicks;
            if (cow.HasInventoryItem(FTK_itembase.ID.scrollidentify))
            {
                options.Add(VoteButton.VoteOption.Identify);
                options.Add(VoteButton.VoteOption.Unlocked);
                options.Add(VoteButton.VoteOption.Pass);
                m_RequiredItemAssociation[VoteButton.VoteOption.Identify] = FTK_itembase.ID.scrollidentify;
            }
            else
            {
                options.Add(VoteButton.VoteOption.Unlocked);
                options.Add(VoteButton.VoteOption.Pass);
            }
        }
        else if (_voteType == VoteType.Unlocked)
        {
            // Outside a dungeon both flags stay false, which leaves Open as the only option.
            var canIdentify = false;
            var canPass = false;
            if (cow.IsInDungeon())
            {
                // The cast expects the POI of a dungeon hex to be a MiniHexDungeon.
                var miniHexDungeon = (MiniHexDungeon)cow.m_HexLand.GetPOI();
                if (miniHexDungeon.m_EncounterType == MiniHexDungeon.EncounterType.UnlockedChest ||
                    miniHexDungeon.m_EncounterType == MiniHexDungeon.EncounterType.UnlockedChestMimic ||
                    miniHexDungeon.m_EncounterType == MiniHexDungeon.EncounterType.LockedChest ||
                    miniHexDungeon.m_EncounterType == MiniHexDungeon.EncounterType.LockedChestMimic)
                {
                    canIdentify = true;
                    canPass = true;
                }
                else if (miniHexDungeon.m_EncounterType == MiniHexDungeon.EncounterType.DungeonMiniEncounter && 
                        (miniHexDungeon.m_CurrentDungeonMiniEncounter == FTK_dungeonMiniEncounter.ID.DeadAdventurer ||
                         miniHexDungeon.m_CurrentDungeonMiniEncounter == FTK_dungeonMiniEncounter.ID.StoneHero))
                {
                    canPass = true;
                }
            }
            if (canIdentify && cow.HasInventoryItem(FTK_itembase.ID.scrollidentify))
            {
                options.Add(VoteButton.VoteOption.Identify);
                m_RequiredItemAssociation[VoteButton.VoteOption.Identify] = FTK_itembase.ID.scrollidentify;
            }
            options.Add(VoteButton.VoteOption.Open);
            if (canPass)
            {
                options.Add(VoteButton.VoteOption.Pass);
            }
        }
        else if (_voteType == VoteType.Sanctum)
        {
            options.Add(VoteButton.VoteOption.Open);
            options.Add(VoteButton.VoteOption.Pass);
        }
        else if (_voteType == VoteType.LockedDoor)
        {
            // Pass is offered here only in online or local multiplayer. Unlocked appears only when
            // the cow holds lockpicks, and then carries them as its item.
            if (GameLogic.Instance.IsMultiplayer() || GameLogic.Instance.IsLocalMultiplayer())
            {
                if (cow.HasInventoryItem(FTK_itembase.ID.conLockpicks))
                {
                    options.Add(VoteButton.VoteOption.Unlocked);
                    options.Add(VoteButton.VoteOption.Knockdown);
                    options.Add(VoteButton.VoteOption.Pass);
                    m_RequiredItemAssociation[VoteButton.VoteOption.Unlocked] = FTK_itembase.ID.conLockpicks;
                }
                else
                {
                    options.Add(VoteButton.VoteOption.Knockdown);
                    options.Add(VoteButton.VoteOption.Pass);
                }
            }
            else if (cow.HasInventoryItem(FTK_itembase.ID.conLockpicks))
            {
                options.Add(VoteButton.VoteOption.Unlocked);
                options.Add(VoteButton.VoteOption.Knockdown);
                m_RequiredItemAssociation[VoteButton.VoteOption.Unlocked] = FTK_itembase.ID.conLockpicks;
            }
            else
            {
                options.Add(VoteButton.VoteOption.Knockdown);
            }
        }
        else if (_voteType == VoteType.Trap)
        {
            // Destroy appears only when the cow holds conGolfwaxit, and then carries it as its
            // item. As with doors, Pass is offered only in multiplayer.
            if (GameLogic.Instance.IsMultiplayer() || GameLogic.Instance.IsLocalMultiplayer())
            {
                if (cow.HasInventoryItem(FTK_itembase.ID.conGolfwaxit))
                {
                    options.Add(VoteButton.VoteOption.Destroy);
                    options.Add(VoteButton.VoteOption.Disarm);
                    options.Add(VoteButton.VoteOption.Proceed);
                    options.Add(VoteButton.VoteOption.Pass);
                    m_RequiredItemAssociation[VoteButton.VoteOption.Destroy] = FTK_itembase.ID.conGolfwaxit;
                }
                else
                {
                    options.Add(VoteButton.VoteOption.Disarm);
                    options.Add(VoteButton.VoteOption.Proceed);
                    options.Add(VoteButton.VoteOption.Pass);
                }
            }
            else if (cow.HasInventoryItem(FTK_itembase.ID.conGolfwaxit))
            {
                options.Add(VoteButton.VoteOption.Destroy);
				options.Add(VoteButton.VoteOption.Disarm);
				options.Add(VoteButton.VoteOption.Proceed);
                m_RequiredItemAssociation[VoteButton.VoteOption.Destroy] = FTK_itembase.ID.conGolfwaxit;
            }
            else
            {
                options.Add(VoteButton.VoteOption.Disarm);
                options.Add(VoteButton.VoteOption.Proceed);
            }
        }
        else if (_voteType == VoteType.Attempt || _voteType == VoteType.AttemptNoSlot)
        {
            options.Add(VoteButton.VoteOption.Attempt);
            
            // Pass is always allowed in multiplayer. In single player it is allowed only when the
            // current dungeon mini encounter's DB entry has m_CanPass set.
            var pass=false;
            if (GameLogic.Instance.IsMultiplayer() || GameLogic.Instance.IsLocalMultiplayer())
            {
                pass = true;
            }
            else if (cow.m_HexLand.GetPOI() && cow.m_HexLand.GetPOI() is MiniHexDungeon)
            {
                var miniHexDungeon = (MiniHexDungeon)cow.m_HexLand.GetPOI();
                if (miniHexDungeon.m_EncounterType == MiniHexDungeon.EncounterType.DungeonMiniEncounter)
                {
                    var miniHexDungeonInfo = FTK_dungeonMiniEncounterDB.GetDB().GetEntry(miniHexDungeon.m_CurrentDungeonMiniEncounter);
                    pass = miniHexDungeonInfo.m_CanPass;
                }
            }

            if (pass)
            {
                options.Add(VoteButton.VoteOption.Pass);
            }
        }
        else if (_voteType == VoteType.Ready)
        {
            // Ready is always offered. PartyHeal is added when CanPartyHeal allows it, and
            // DungeonRest is added on dungeon stairs when the cow has a tinderbox; each is tied to
            // the item it uses.
            options.Add(VoteButton.VoteOption.Ready);
            if (cow.CanPartyHeal())
            {
                options.Insert(0, VoteButton.VoteOption.PartyHeal);
                m_RequiredItemAssociation[VoteButton.VoteOption.PartyHeal] = FTK_itembase.ID.herbGodsbeard1;
            }
            if (cow.m_HexLand.GetPOI() && cow.m_HexLand.GetPOI() is MiniHexDungeon)
            {
                var miniHexDungeon = (MiniHexDungeon) cow.m_HexLand.GetPOI();
                if (miniHexDungeon.m_EncounterType == MiniHexDungeon.EncounterType.Stair &&
                    cow.HasInventoryItem(FTK_itembase.ID.conTinderbox))
                {
                    options.Insert(0, VoteButton.VoteOption.DungeonRest);
                    m_RequiredItemAssociation[VoteButton.VoteOption.DungeonRest] = FTK_itembase.ID.conTinderbox;
                }
            }
        }
        else if (_voteType == VoteType.Shop)
        {
            options.Add(VoteButton.VoteOption.Shop);
            options.Add(VoteButton.VoteOption.Pass);
        }
        Show(options, _voteType, cow);
    }
    
    /// <summary>
    /// Activates each table button whose option is in options and hides the rest. The list is only
    /// tested for membership, so the on-screen order is the hierarchy order of the child Buttons,
    /// not the list order. Each shown button gets its item association, a localized upper-case
    /// label, a possible label override from the dungeon encounter and a character-ability flag.
    /// All active buttons are then added to the vote input focus and chained for up/down
    /// navigation.
    /// </summary>
    public void Show(List<VoteButton.VoteOption> options, VoteType _voteype, CharacterOverworld _cow)
    {
        var voteFocus = EncounterSession.Instance.m_VoteInputFocus;
        foreach (var pair in m_VoteButtonTable)
        {
            var isOffered = false;
            foreach (var option in options)
            {
                // Resets the association before the match test. A shown button gets its item back
                // just below from m_RequiredItemAssociation.
                pair.Value.m_AssociatedItem = FTK_itembase.ID.None;
                if (pair.Value.m_Option == option)
                {
                    isOffered = true;
                    break;
                }
            }
            pair.Value.gameObject.SetActive(isOffered);
            var isCharacterAbility = false;
            if (isOffered)
            {
                if (m_RequiredItemAssociation.ContainsKey(pair.Key))
                    pair.Value.m_AssociatedItem = m_RequiredItemAssociation[pair.Key];

                // Restores the default label first, so an override from an earlier vote does not
                // stay.
                m_VoteButtonTable[pair.Key].GetComponentInChildren<Text>().text = FTKHub.Localized<TextMenu>(m_OriginalButtonTextLookUp[pair.Key]).ToUpper();
                switch (pair.Key)
                {
                    case VoteButton.VoteOption.Unlocked: 
                    case VoteButton.VoteOption.Open: 
                    case VoteButton.VoteOption.Attempt: 
                    case VoteButton.VoteOption.AttemptNoRoll:
                        // Inside a dungeon, the current encounter object's DB entry may name its
                        // own label key. That key replaces the default label for these four
                        // options.
                        if (_cow.IsInDungeon())
                        {
                            var dioramaDungeon = FTKHub.Instance.GetDioramaDungeon();
                            if (dioramaDungeon.m_DungeonEncounter.m_EncounterObject)
                            {
                                var dbEntry = dioramaDungeon.m_DungeonEncounter.m_EncounterObject.GetDBEntry();
                                if (!string.IsNullOrEmpty(dbEntry.m_DisplayButton))
                                {
                                    m_VoteButtonTable[pair.Key].GetComponentInChildren<Text>().text = FTKHub.Localized<TextMenu>(dbEntry.m_DisplayButton).ToUpper();
                                }
                            }
                        }
                        break;
                }
                switch (pair.Key)
                {
                    case VoteButton.VoteOption.Open: 
                    case VoteButton.VoteOption.Unlocked:
                        // Open and Unlocked count as a character ability only on chest encounters,
                        // and only when the cow has m_MimicWhisper. Disarm, Knockdown and Proceed
                        // each map to a single skill flag.
                        if (_cow.m_HexLand.GetPOI() && _cow.m_HexLand.GetPOI() is MiniHexDungeon)
                        {
                            var miniHexDungeon = (MiniHexDungeon)_cow.m_HexLand.GetPOI();
                            if (miniHexDungeon.m_EncounterType == MiniHexDungeon.EncounterType.UnlockedChest ||
                                miniHexDungeon.m_EncounterType == MiniHexDungeon.EncounterType.UnlockedChestMimic ||
                                miniHexDungeon.m_EncounterType == MiniHexDungeon.EncounterType.LockedChest ||
                                miniHexDungeon.m_EncounterType == MiniHexDungeon.EncounterType.LockedChestMimic)
                            {
                                isCharacterAbility = _cow.m_CharacterStats.m_CharacterSkills.m_MimicWhisper;
                            }
                        }
                        break;
                    case VoteButton.VoteOption.Disarm:
                        isCharacterAbility = _cow.m_CharacterStats.m_CharacterSkills.m_TrapDisarm;
                        break;
                    case VoteButton.VoteOption.Knockdown:
                        isCharacterAbility = _cow.m_CharacterStats.m_CharacterSkills.m_DoorBash;
                        break;
                    case VoteButton.VoteOption.Proceed:
                        isCharacterAbility = _cow.m_CharacterStats.m_CharacterSkills.m_TrapProceed;
                        break;
                    case VoteButton.VoteOption.Pass:
                        var passText = FTKHub.Localized<TextMenu>("STR_buttonPass").ToUpper();
                        // In loot votes, Pass reads Discard in single player, and in other modes
                        // only for the cow last in the vote queue. For example, with a queue of
                        // three, index 2 equals Count - 1 and shows Discard, while index 0 or 1
                        // shows Pass.
                        if (m_VoteType == VoteType.Loot)
                        {
                            var discardText = FTKHub.Localized<TextMenu>("STR_buttonDiscard").ToUpper();
                            if (GameLogic.Instance.m_GameMode == GameLogic.GameMode.SinglePlayer)
                            {
                                passText = discardText;
                            }
                            else
                            {
                                var voteIndex = EncounterSessionMC.Instance.m_VoteQueue.FindIndex((FTKPlayerID cid) => cid == _cow.m_FTKPlayerID);
                                if (voteIndex == EncounterSessionMC.Instance.m_VoteQueue.Count - 1)
                                {
                                    passText = discardText;
                                }
                            }
                            m_VoteButtonTable[pair.Key].GetComponentInChildren<Text>().text = passText;
                        }
                        else
                        {
                            m_VoteButtonTable[pair.Key].GetComponentInChildren<Text>().text = passText;
                        }
                        break;
                    default:
                        break;
                }
                m_VoteButtonTable[pair.Key].SetAsCharacterAbility(isCharacterAbility);
            }
        }
        // Without the includeInactive flag only active buttons are returned, so hidden options get
        // no focus or navigation.
        var buttons = GetComponentsInChildren<Button>();
        for (int j = 0; j < buttons.Length; j++)
        {
            var voteButton = buttons[j].GetComponent<VoteButton>();
            voteFocus.AddSelectables(voteButton);
            // Default focus goes to the first button that uses no item, only for the attacking
            // player, and only if nothing has been chosen yet.
            if (EncounterSessionMC.Instance.m_PlayerAttacker == _cow.m_FTKPlayerID &&
               voteFocus.m_FirstSelected == null &&
               voteButton.m_AssociatedItem == FTK_itembase.ID.None)
            {
                voteFocus.m_FirstSelected = voteButton;
            }
            if (j == 0)
            {
                // The first active button is stored per cow as that cow's entry point into its
                // vote buttons.
                EncounterSession.Instance.m_VoteInputFocusFirstButtons[_cow] = voteButton;
            }
            var button = buttons[j];
            // Explicit navigation chains the buttons vertically with no wrap. With three buttons,
            // button 0 goes down to 1, button 1 goes up to 0 and down to 2, and button 2 has no
            // down target. Left and right are cleared.
            var navigation = default(Navigation);
            navigation.mode = Navigation.Mode.Explicit;
            if (j > 0)
            {
                navigation.selectOnUp = buttons[j - 1];
            }
            else
            {
                navigation.selectOnUp = null;
            }
            if (j < buttons.Length - 1)
            {
                navigation.selectOnDown = buttons[j + 1];
            }
            else
            {
                navigation.selectOnDown = null;
            }
            navigation.selectOnLeft = null;
            navigation.selectOnRight = null;
            button.navigation = navigation;
        }
    }
    
    /// <summary>
    /// Clears m_VoteType, so later refresh events do nothing until Show runs again. It also
    /// refreshes the HUD's quick items.
    /// </summary>
    public void Hide()
    {
        m_Background.enabled = false;
        m_VoteType = VoteType.None;
        m_Prompt.gameObject.SetActive(false);
        foreach (var pair in m_VoteButtonTable)
        {
            pair.Value.gameObject.SetActive(false);
        }
        m_PlayerHud.RefreshQuickItems();
    }
    
    /// <summary>
    /// Event callback. After the rebuild, single player also has the vote input focus repair its
    /// navigation.
    /// </summary>
    public void RefreshVoteButtons(EventPayload _payload)
    {
        RefreshVoteButtons();
        if (GameLogic.Instance.IsSinglePlayer())
        {
            EncounterSession.Instance.m_VoteInputFocus.FixNavigation();
        }
    }
    
    public void RefreshVoteButtons()
    {
        if (m_VoteType != VoteType.None)
        {
            // The type is copied first because Hide sets m_VoteType to None before Show needs it.
            var type = m_VoteType;
            Hide();
            Show(type);
        }
    }
}
