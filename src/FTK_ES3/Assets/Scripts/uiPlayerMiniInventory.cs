/*
 * Drives a compact inventory panel for one character, m_InventoryOwner, with equipment slot
 * widgets, a trinket list, a backpack list filtered by category and a stat readout. Changes to the
 * hand, head, body and foot containers redraw their slot widget at once. Backpack and trinket
 * changes only raise a flag that Update consumes, so several changes in one frame cause one
 * rebuild. Picking a category parses its name, stores it on the owner, switches the backpack list
 * and restyles the filter buttons, and closing deactivates the panel and detaches its handlers
 * from the owner's seven containers.
 */
using UnityEngine.UI;
using GridEditor;
using UnityEngine;
using System.Collections.Generic;
using FTKItemName;
using System;

public class uiPlayerMiniInventory : MonoBehaviour
{
	public Text m_playerNameDisplay;
	public Text m_playerDefenseEvade;
	public Text m_playerDefenseMagic;
	public Text m_playerDefensePhysical;
	public Text m_Fortitude;
	public Text m_Toughness;
	public Text m_Quickness;
	public Text m_Awareness;
	public Text m_Vitality;
	public Text m_Talent;
    public CharacterOverworld m_InventoryOwner;
    public uiInventory1ItemContainer m_RightHandUIContainer;
    public uiInventory1ItemContainer m_LeftHandUIContainer;
	public uiInventory1ItemContainer m_HelmetUIContainer;
	public uiInventory1ItemContainer m_ArmourUIContainer;
	public uiInventory1ItemContainer m_BootUIContainer;
	public uiInventoryListContainer m_TrinketUIContainer;
	public uiInventoryMultiListContainerMini m_BackpackUIContainer;
	/// <summary>
	/// Each button is matched to a category by its GameObject name, which must equal the enum
	/// member name exactly.
	/// </summary>
	public List<uiBackpackCategoryButton> m_FilterButtons;
	public Text m_EmptyListMessage;
	public Color m_CatagoryActiveColor = Color.red;
	public Color m_CatagoryInactiveColor = Color.gray;

    /// <summary>
    /// Public but excluded from Unity serialization, so other code can request a backpack rebuild
    /// and the value is never stored in a scene or prefab; Update clears it and rebuilds.
    /// </summary>
    [System.NonSerialized]
    public bool m_IsUpdateBackpack = false;

    bool m_IsUpdateTrinkets = false;

    /// <summary>
    /// Holds the enum's default value until SetBackpackCatagory runs; LeftClick, CheckEmptyMessage
    /// and the button highlighting all read it.
    /// </summary>
    uiPlayerInventory.BackpackCatagory m_CurrentCatageory;
    /// <summary>
    /// Icon currently highlighted; SelectItemIcon replaces it, while DeselectItemIcon only turns
    /// its highlight off and keeps the reference.
    /// </summary>
    uiItemIcon m_CurrentItem;

    void Awake()
    {
        // The backpack list asks FilterBackpack, per item and category, whether the item belongs
        // in that category's view.
        m_BackpackUIContainer.m_FilterFunc = FilterBackpack;
    }

    public void OpenFullInventory()
    {
        CloseMiniInventory();
    }

    public void DeselectItemIcon()
    {
        // Unity's object truth test is false for null and for a destroyed icon, so a stale
        // reference is skipped.
        if (m_CurrentItem)
        {
            m_CurrentItem.SetHighLight(false);
        }
    }

    public void SelectItemIcon(uiItemIcon _itemIcon)
    {
        if (m_CurrentItem)
        {
            m_CurrentItem.SetHighLight(false);
        }
        m_CurrentItem = _itemIcon;
        _itemIcon.SetHighLight(true);
    }

    public bool LeftClick(uiItemIcon _itemIcon)
    {
        // In the Quick category a click uses the item right away, passing the backpack container's
        // ID as its source, and returns false; in any other category it does nothing and returns
        // true.
        if (m_CurrentCatageory == uiPlayerInventory.BackpackCatagory.Quick)
        {
            FTKItem.Get(_itemIcon.m_ItemName).OnUse(m_InventoryOwner, m_InventoryOwner.m_PlayerInventory.m_ContainerBackpack.m_ID);

            return false;
        }
        return true;
    }

    public void UpdateStatsText()
    {
		m_playerNameDisplay.text = m_InventoryOwner.m_CharacterStats.m_CharacterName;
		
		// Stats are scaled by 100 for display, so a Fortitude of 0.75 shows as 75.
		m_Fortitude.text = (m_InventoryOwner.m_CharacterStats.Fortitude * 100).ToString();
		m_Toughness.text =  (m_InventoryOwner.m_CharacterStats.Toughness * 100).ToString();
		m_Quickness.text = (m_InventoryOwner.m_CharacterStats.Quickness * 100).ToString();
		m_Awareness.text = (m_InventoryOwner.m_CharacterStats.Awareness * 100).ToString();
		m_Vitality.text = (m_InventoryOwner.m_CharacterStats.Vitality * 100).ToString();
		m_Talent.text = (m_InventoryOwner.m_CharacterStats.Talent * 100).ToString();
    }

    public void ShowCharacterMiniInventory(CharacterOverworld _cow)
    {        
		 
    }

    /// <summary>
    /// Each equipment handler redraws only its own slot widget from the container passed in by the
    /// event.
    /// </summary>
    void RightHandChangeEvent(ItemContainer _ic)
    {
        m_RightHandUIContainer.SetOneItemUI(_ic);
    }

    void LeftHandChangeEvent(ItemContainer _ic)
    {
        m_LeftHandUIContainer.SetOneItemUI(_ic);
    }

    void BodyChangeEvent(ItemContainer _ic)
    {
        m_ArmourUIContainer.SetOneItemUI(_ic);
    }

    void FootChangeEvent(ItemContainer _ic)
    {
        m_BootUIContainer.SetOneItemUI(_ic);
    }

    void HeadChangeEvent(ItemContainer _ic)
    {
        m_HelmetUIContainer.SetOneItemUI(_ic);
    }

    /// <summary>
    /// Backpack and trinket rebuilds are deferred: the handler only flags the list, and Update does
    /// the regeneration.
    /// </summary>
    void BackpackChangeEvent(ItemContainer _ic)
    {
        m_IsUpdateBackpack = true;
    }

    void TrinketChangeEvent(ItemContainer _ic)
    {
        m_IsUpdateTrinkets = true;
    }

    public void CloseMiniInventory()
    {
        // The activeSelf guard makes a repeat call do nothing, so the handlers are removed once
        // per opening; removing a handler that was never added is also a no-op for C# events.
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
            PlayerInventory inventory_owner = m_InventoryOwner.m_PlayerInventory;
            inventory_owner.m_ContainerBackpack.ChangeEvent -= BackpackChangeEvent;
            inventory_owner.m_ContainerHead.ChangeEvent -= HeadChangeEvent;
            inventory_owner.m_ContainerBody.ChangeEvent -= BodyChangeEvent;
            inventory_owner.m_ContainerFoot.ChangeEvent -= FootChangeEvent;
            inventory_owner.m_ContainerLeftHand.ChangeEvent -= LeftHandChangeEvent;
            inventory_owner.m_ContainerRightHand.ChangeEvent -= RightHandChangeEvent;
            inventory_owner.m_ContainerTrinket.ChangeEvent -= TrinketChangeEvent;
        }
    }

    public bool CanHandsHoldWeapon(FTK_itembase.ID _itemID)
    {
        // Asks the right-hand container whether it would accept the item; CanHoldShield does the
        // same with the left hand.
        return m_InventoryOwner.m_PlayerInventory.m_ContainerRightHand.CanAdd(_itemID);
    }

    public bool CanHoldShield(FTK_itembase.ID _itemID)
    {
        return m_InventoryOwner.m_PlayerInventory.m_ContainerLeftHand.CanAdd(_itemID);
    }

    public void DisplayItem(FTK_itembase.ID _item)
    {
		
    }

    public void DisplayNoItem()
    {
		
    }
	
	
	void OnEnable()
	{
		
	}

	// Update is called once per frame
	void Update ()
	{
        // Each flag is cleared before its rebuild, so a change event raised during the rebuild
        // sets it again and is handled on the next frame.
        if (m_IsUpdateBackpack)
        {
            m_IsUpdateBackpack = false;
            UpdateBackpackUI();
        }

        if(m_IsUpdateTrinkets)
        {
            m_IsUpdateTrinkets = false;
            UpdateTrinketsUI();
        }
	}

    bool FilterBackpack(FTK_itembase.ID _itemID, uiPlayerInventory.BackpackCatagory _param)
    {
        // Maps a backpack category to the object types it accepts; All accepts everything, while a
        // category with no case, or a Quick item missing from the owner's quick list, yields
        // false.
        FTK_itembase itemBase = FTK_itembase.GetItemBase(_itemID);
        switch (_param)
        {
            case uiPlayerInventory.BackpackCatagory.Quick:
                // Quick compares against the owner's quick-item list using the enum ID converted
                // from the item's m_ID.
                if (m_InventoryOwner.m_QuickItems.Contains(FTK_itembase.GetEnum(itemBase.m_ID)))
                {
                    return true;
                }
                break;
            case uiPlayerInventory.BackpackCatagory.All:
                return true;
            case uiPlayerInventory.BackpackCatagory.Armors:
                return itemBase.m_ObjectType == FTK_itembase.ObjectType.armor || itemBase.m_ObjectType == FTK_itembase.ObjectType.helmet || itemBase.m_ObjectType == FTK_itembase.ObjectType.boots;
            case uiPlayerInventory.BackpackCatagory.Weapons:
                return itemBase.m_ObjectType == FTK_itembase.ObjectType.weapon || itemBase.m_ObjectType == FTK_itembase.ObjectType.shield;
            case uiPlayerInventory.BackpackCatagory.Herbs:
                return itemBase.m_ObjectType == FTK_itembase.ObjectType.herb;
            case uiPlayerInventory.BackpackCatagory.Magics:
                return itemBase.m_ObjectType == FTK_itembase.ObjectType.candy || itemBase.m_ObjectType == FTK_itembase.ObjectType.scroll || itemBase.m_ObjectType == FTK_itembase.ObjectType.orb;
            case uiPlayerInventory.BackpackCatagory.Others:
                return itemBase.m_ObjectType == FTK_itembase.ObjectType.resource || itemBase.m_ObjectType == FTK_itembase.ObjectType.story || itemBase.m_ObjectType == FTK_itembase.ObjectType.tool;
        }

        return false;
    }

    void UpdateBackpackUI()
    {
        PlayerInventory inventory_owner = m_InventoryOwner.m_PlayerInventory;
        // Regenerates the whole backpack list from the container, then refreshes the empty message
        // because the count in the current category may have changed.
        m_BackpackUIContainer.GenerateList(inventory_owner.m_ContainerBackpack, true);
		CheckEmptyMessage();
    }

	public void SetBackpackCatagory(string _cat)
	{
        // Enum.Parse is case-sensitive here and throws ArgumentException when _cat is not a member
        // name, so a button passing "Weapons" works and "weapons" throws.
        m_CurrentCatageory = (uiPlayerInventory.BackpackCatagory)Enum.Parse(typeof(uiPlayerInventory.BackpackCatagory), _cat);
        // The choice is also copied to the owner's m_SelectedBackpackCategory.
        m_InventoryOwner.m_SelectedBackpackCategory = m_CurrentCatageory;
        SwitchBackpackCatagory();
	}
	
	void CheckEmptyMessage()
	{
		// The message shows only when the current category holds zero items; Quick gets
		// instructions on adding items, every other category a plain placeholder.
		bool show = m_BackpackUIContainer.GetItemCountInCat(m_CurrentCatageory) == 0;
		if (show)
		{
			m_EmptyListMessage.gameObject.SetActive(true);
			if(m_CurrentCatageory == uiPlayerInventory.BackpackCatagory.Quick)
			{
				m_EmptyListMessage.text = "Select an item \nand choose\n'Add To QuickItems'\n to add items here";
			}
			else
			{
				m_EmptyListMessage.text = "<Empty>";
			}		
		}
		else
			m_EmptyListMessage.gameObject.SetActive(false);
	}

	void SwitchBackpackCatagory()
	{
		// The list is switched first so the empty check counts the newly chosen category.
		m_BackpackUIContainer.SetActive(m_CurrentCatageory);
		CheckEmptyMessage();
		foreach (uiBackpackCategoryButton butt in m_FilterButtons)
		{
			// Buttons whose name matches the category get the active colour and all others the
			// inactive one.
			if (butt.name == m_CurrentCatageory.ToString())
					butt.SetHighlight(m_CatagoryActiveColor);
			else
					butt.SetHighlight(m_CatagoryInactiveColor);
		}
			
	}
    void UpdateTrinketsUI()
    {
        PlayerInventory inventory_owner = m_InventoryOwner.m_PlayerInventory;
        // Unlike the backpack list, the trinket list is built with the owner character passed
        // along.
        m_TrinketUIContainer.GenerateListChild(inventory_owner.m_ContainerTrinket, m_InventoryOwner);
    }

    /// <summary>
    /// Only deactivates the panel; unlike CloseMiniInventory it leaves the container handlers
    /// attached.
    /// </summary>
    public void OnClose()
    {
        gameObject.SetActive(false);
    }

    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData _ped)
    {
        // Logs which pointer button was pressed.
        Debug.Log(_ped.button);
    }
}
