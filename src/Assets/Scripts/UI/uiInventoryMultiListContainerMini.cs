/*
 * Smaller variant of the category lists that serves a uiPlayerMiniInventory. Awake assigns seven
 * named categories explicitly: All uses m_ItemTarget itself and the other six are clones.
 * GenerateList rebuilds every category, Quick included. Non-Quick lists take the items the filter
 * accepts, in m_CountDictionary order, without grouping by type. SetActive reports whether the
 * shown list has any children.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using GridEditor;
using Newtonsoft.Json;

public class uiInventoryMultiListContainerMini : uiPlayerItemContainerBase
{
    public uiItemIcon   m_QuickPrefab;
    public uiPlayerMiniInventory    m_uiPlayerMiniInventory;

    public Transform m_ItemTarget;

    /// <summary>
    /// Only the seven categories set in Awake have entries. A lookup for any other BackpackCatagory
    /// throws KeyNotFoundException.
    /// </summary>
    Dictionary< uiPlayerInventory.BackpackCatagory , Transform> m_TargetTable;
    Dictionary<uiPlayerInventory.BackpackCatagory, int> m_TargetCountTable;

    OnItemClick m_BaseRightClick;

    public delegate bool FilterFunc(FTK_itembase.ID _itemID, uiPlayerInventory.BackpackCatagory _cat);
    public FilterFunc m_FilterFunc;

    public void Awake()
    {
        // Runs the base setup first, so any handlers it assigns exist before they are captured
        // below.
        base.Awake();

        m_OnLeftClickHandler = OnLeftClick;
        m_PointerHandler = PointerHandlerFunc;
        // Must come before the next line. Otherwise OnRightClick would capture itself and recurse
        // without end.
        m_BaseRightClick = m_OnRightClickHandler;
        m_OnRightClickHandler = OnRightClick;

        m_TargetTable = new Dictionary<uiPlayerInventory.BackpackCatagory, Transform>();
        m_TargetTable[uiPlayerInventory.BackpackCatagory.Quick] = Instantiate( m_ItemTarget);
        m_TargetTable[uiPlayerInventory.BackpackCatagory.All] = (m_ItemTarget);
        m_TargetTable[uiPlayerInventory.BackpackCatagory.Weapons] = (Instantiate(m_ItemTarget));
        m_TargetTable[uiPlayerInventory.BackpackCatagory.Armors] = (Instantiate(m_ItemTarget));
        m_TargetTable[uiPlayerInventory.BackpackCatagory.Magics] = (Instantiate(m_ItemTarget));
        m_TargetTable[uiPlayerInventory.BackpackCatagory.Herbs] = (Instantiate(m_ItemTarget));
        m_TargetTable[uiPlayerInventory.BackpackCatagory.Others] = (Instantiate(m_ItemTarget));


        m_TargetCountTable = new Dictionary<uiPlayerInventory.BackpackCatagory, int>();
        foreach (uiPlayerInventory.BackpackCatagory cat in m_TargetTable.Keys)
        {
            // Clones start at the scene root, so each list is placed beside m_ItemTarget with its
            // local transform values kept.
            m_TargetTable[cat].transform.SetParent(m_ItemTarget.transform.parent, false);

            m_TargetCountTable[cat] = 0;
        }


        
    }

    /// <summary>
    /// Activates only _cat's list, points the ScrollRect at it and returns true when it has at
    /// least one child. Children destroyed earlier in the same frame are not detached, so they
    /// still count here.
    /// </summary>
    public bool SetActive(uiPlayerInventory.BackpackCatagory _cat)
    {
        GameObject currentGO = null ;

        foreach ( uiPlayerInventory.BackpackCatagory cat in m_TargetTable.Keys)
        {
            m_TargetTable[cat].gameObject.SetActive(_cat == cat);
            if (_cat == cat)
                currentGO = m_TargetTable[cat].gameObject;
        }

        {
            ScrollRect scroll = GetComponent<ScrollRect>();
            scroll.content = currentGO.GetComponent<RectTransform>();
            return currentGO.transform.childCount > 0;
        }
    }

    public int  GetItemCountInCat(uiPlayerInventory.BackpackCatagory _cat)
    {
        return m_TargetCountTable[_cat];
    }

    /// <summary>
    /// Unlike the full container, this rebuild also covers Quick.
    /// </summary>
    public void GenerateList(ItemContainer _itemContainer, bool _clear)
    {
        {
            foreach (uiPlayerInventory.BackpackCatagory cat in m_TargetTable.Keys)
            {
                GenerateListChild(_itemContainer, _clear, cat);
            }
        }

    }

    public void GenerateListChild(ItemContainer _itemContainer, bool _clear, uiPlayerInventory.BackpackCatagory _cat)
    {
        Transform container = m_TargetTable[_cat];

        // Old icons are destroyed but stay under the container until Destroy completes at the end
        // of the frame.
        if (_clear == true)
        {

            foreach (Transform t in container)
            {
                t.gameObject.SetActive(false);
                Destroy(t.gameObject);

            }
        }

        int count = 0;
        //quick place


        if ( _cat == uiPlayerInventory.BackpackCatagory.Quick )
        {
            // Quick icons use m_QuickPrefab and are not filtered. Unlike the full container, no
            // Setup call is made on them.
            foreach (var itemID in m_uiPlayerMiniInventory.m_InventoryOwner.m_QuickItems)
            {
                uiItemIcon prefab = m_QuickPrefab;
                uiItemIcon icon = uiItemIcon.CreateInstance(prefab, itemID, _itemContainer, this, count); 
                SetItemAppearance(icon);
                icon.transform.SetParent(container, false);
                icon.transform.localScale = Vector3.one;
                count++;


            }
        }
        else
        {
            // Walks items in dictionary order. If m_FilterFunc is null, nothing is added.
            foreach (var itemEntry in _itemContainer.m_CountDictionary)
            {

                if (m_FilterFunc != null  && m_FilterFunc(itemEntry.Key, _cat) == true)
                {
                    uiItemIcon prefab = m_ItemIconPrefab;
                    uiItemIcon icon = uiItemIcon.CreateInstance(prefab, itemEntry.Key, _itemContainer, this, count); 
                    SetItemAppearance(icon);
                    icon.transform.SetParent(container, false);
                    icon.transform.localScale = Vector3.one;
                    count++;
                }

            }
        }
        // GetItemCountInCat reads this value.
        m_TargetCountTable[_cat] = count;

    }

    
    /// <summary>
    /// Same label format as the full container, except with no space before the parenthesis.
    /// </summary>
    public override void SetItemAppearance(uiItemIcon _itemIcon)
    {
        base.SetItemAppearance(_itemIcon);
        _itemIcon.m_NameText.text = _itemIcon.m_ItemInfo.GetLocalizedName() + "(" + _itemIcon.GetItemCount().ToString() + ")";
        _itemIcon.m_Image.sprite = (Sprite)FTKHub.Instance.m_ItemIconTable[_itemIcon.m_ItemName];

    }

    /// <summary>
    /// When the mini inventory accepts the left click, this runs the saved right-click handler
    /// without selecting the icon first.
    /// </summary>
    public void OnLeftClick(uiItemIcon _itemIcon , PointerEventData _eventData)
    {
        if ( m_uiPlayerMiniInventory.LeftClick( _itemIcon) )
        {
            m_BaseRightClick(_itemIcon, _eventData);
        }
    }

    /// <summary>
    /// Selects the icon and then runs the handler that was present before Awake.
    /// </summary>
    public void OnRightClick(uiItemIcon _itemIcon, PointerEventData _eventData)
    {
        m_uiPlayerMiniInventory.SelectItemIcon(_itemIcon);

        m_BaseRightClick(_itemIcon, _eventData);
    }

    /// <summary>
    /// Hovering over an icon selects it, and leaving clears the selection.
    /// </summary>
    public void PointerHandlerFunc(uiItemIcon _itemIcon , bool _enter )
    {
        if (_enter == true)
        {
            m_uiPlayerMiniInventory.SelectItemIcon(_itemIcon);
        }
        else
            m_uiPlayerMiniInventory.DeselectItemIcon();
    }
}
