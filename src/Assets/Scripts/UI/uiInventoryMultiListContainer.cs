/*
 * Builds one scrollable list of item icons per backpack category under a shared parent and shows
 * one list at a time. Awake reuses m_ItemTarget as the list for the first category and clones it
 * for every other category. GenerateList and GenerateListChild then fill those lists from an
 * ItemContainer: the Quick list comes from the owner's quick items, and every other list holds the
 * items its filter accepts, grouped by object type. SetActive chooses which list the ScrollRect
 * scrolls. Click and hover handlers forward to the owning uiPlayerInventory, then run the
 * right-click handler that was assigned before Awake replaced it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using GridEditor;
using Newtonsoft.Json;

public class uiInventoryMultiListContainer : uiPlayerItemContainerBase
{
    public uiItemIcon   m_QuickPrefab;
    public uiPlayerInventory    m_uiPlayerInventory;

    public Transform m_ItemTarget;

    /// <summary>
    /// Maps each category to its list root. Awake fills it for every value of BackpackCatagory.
    /// </summary>
    Dictionary<uiPlayerInventory.BackpackCatagory , Transform> m_TargetTable;
    /// <summary>
    /// Number of icons the last GenerateListChild created for each category. Every entry starts at
    /// 0.
    /// </summary>
    Dictionary<uiPlayerInventory.BackpackCatagory, int> m_TargetCountTable;
    /// <summary>
    /// Holds the right-click handler that was present before Awake overrode it, so OnLeftClick and
    /// OnRightClick can still run it after their own work.
    /// </summary>
    OnItemClick m_BaseRightClick;

    /// <summary>
    /// Returns true when an item belongs in the given category's list. If no filter is assigned,
    /// every non-Quick list stays empty.
    /// </summary>
    public delegate bool FilterFunc(FTK_itembase.ID _itemID, uiPlayerInventory.BackpackCatagory _cat);
    public FilterFunc m_FilterFunc;

    protected override void Awake()
    {
        base.Awake();

        m_OnLeftClickHandler = OnLeftClick;
        m_PointerHandler = PointerHandlerFunc;
        // The old handler must be captured before it is reassigned. If these two lines were
        // swapped, m_BaseRightClick would point at OnRightClick, and OnRightClick would call
        // itself without end.
        m_BaseRightClick = m_OnRightClickHandler;
        m_OnRightClickHandler = OnRightClick;


        m_TargetTable = new Dictionary<uiPlayerInventory.BackpackCatagory, Transform>();
        // The first enum value takes m_ItemTarget itself. currentTransform is cleared after each
        // assignment, so every later category gets a fresh Instantiate clone. With three
        // categories, that gives one original and two copies.
        Transform currentTransform = m_ItemTarget;
        foreach (uiPlayerInventory.BackpackCatagory cat in System.Enum.GetValues(typeof(uiPlayerInventory.BackpackCatagory)) )
        {
            if (currentTransform == null )
                currentTransform = Instantiate(m_ItemTarget);
            m_TargetTable[cat] = currentTransform;
            currentTransform = null;
        }

        m_TargetCountTable = new Dictionary<uiPlayerInventory.BackpackCatagory, int>();
        foreach( uiPlayerInventory.BackpackCatagory cat in m_TargetTable.Keys)
        {
            // Instantiate without a parent leaves each clone at the scene root, so every list is
            // moved beside m_ItemTarget. Passing false keeps each list's local position, rotation
            // and scale.
            m_TargetTable[cat].transform.SetParent(m_ItemTarget.transform.parent , false);

            m_TargetCountTable[cat] = 0;
        }

    }

    /// <summary>
    /// Activates only _cat's list, hides the rest, points the ScrollRect's content at the chosen
    /// list, stores it as m_SelectableParent and returns it. This needs a ScrollRect on the same
    /// object.
    /// </summary>
    public Transform SetActive(uiPlayerInventory.BackpackCatagory _cat)
    {
        GameObject currentGO = null;

        foreach (uiPlayerInventory.BackpackCatagory cat in m_TargetTable.Keys)
        {
            m_TargetTable[cat].gameObject.SetActive(_cat == cat);
            if (_cat == cat)
                currentGO = m_TargetTable[cat].gameObject;
        }

        {
            ScrollRect scroll = GetComponent<ScrollRect>();
            // currentGO is always set by the loop, because Awake gave every category an entry.
            scroll.content = currentGO.GetComponent<RectTransform>();

            m_SelectableParent = m_TargetTable[_cat];
            return m_TargetTable[_cat];
        }

    }

    public Transform GetActiveList(uiPlayerInventory.BackpackCatagory _cat)
    {
        return m_TargetTable[_cat];
    }

    public int  GetItemCountInCat(uiPlayerInventory.BackpackCatagory _cat)
    {
        return m_TargetCountTable[_cat];
    }

    /// <summary>
    /// Rebuilds every category except Quick. The Quick list is built only by calling
    /// GenerateListChild with Quick directly.
    /// </summary>
    public void GenerateList(ItemContainer _itemContainer, bool _clear)
    {

        foreach ( uiPlayerInventory.BackpackCatagory cat in m_TargetTable.Keys)
        {
            if (cat == uiPlayerInventory.BackpackCatagory.Quick)
                continue;
            GenerateListChild(_itemContainer, _clear, cat);
        }
    }

    public void GenerateListChild(ItemContainer _itemContainer, bool _clear, uiPlayerInventory.BackpackCatagory _cat)
    {
        Transform container = m_TargetTable[_cat];

        if (_clear == true )
        {
            // Old children are collected first and detached after the loop, because reparenting
            // while enumerating the transform would disturb the enumeration. Destroy takes effect
            // only at the end of the frame. Detaching the old icons keeps them out of childCount
            // and out of the container while the new icons are added.
            List<Transform> oldChildList = new List<Transform>(container.childCount);
            foreach (Transform t in container )
            {
                oldChildList.Add(t.gameObject.transform );
                t.gameObject.SetActive(false);
                Destroy(t.gameObject);

            }


            foreach (Transform child in oldChildList)
            {
                child.SetParent(null);
            }
        }

        // Running index: each new icon receives it, and it becomes the category's stored count at
        // the end.
        int count = 0;

        //quick place


        if (_cat == uiPlayerInventory.BackpackCatagory.Quick)
        {

            // Creates one icon per quick item of the inventory owner, using m_QuickPrefab. No
            // filter is applied here.
            foreach (var itemID in m_uiPlayerInventory.m_InventoryOwner.m_QuickItems)
            {
                uiItemIcon prefab = m_QuickPrefab ;
                uiItemIcon icon = uiItemIcon.CreateInstance(prefab, itemID, _itemContainer, this, count); ;
                icon.Setup(this);
                SetItemAppearance(icon);
                icon.transform.SetParent(container, false);
                icon.transform.localScale = Vector3.one;
                count++;


            }
        }
        else //normal catagory
        {

            // Groups the container's item IDs by object type, and types with no items get no
            // entry. For example, a sword and an axe (both weapons) and a herb give weapon →
            // [sword, axe] and herb → [herb]. Inside each group, IDs follow the order of
            // m_CountDictionary.
            Dictionary<FTK_itembase.ObjectType, List<FTK_itembase.ID>> sorter = new Dictionary<FTK_itembase.ObjectType, List<FTK_itembase.ID>>();
            foreach (FTK_itembase.ObjectType objType in System.Enum.GetValues(typeof(FTK_itembase.ObjectType)))
            {
                foreach (var key in _itemContainer.m_CountDictionary.Keys)
                {
                    FTK_itembase itemBase = FTK_itembase.GetItemBase(key);
                    if (itemBase.m_ObjectType == objType)
                    {
                        if (sorter.ContainsKey(objType) == false)
                            sorter[objType] = new List<FTK_itembase.ID>();
                        sorter[objType].Add(key);
                    }
                }

            }



            foreach (var objType in sorter.Keys)
            {
                foreach (var key in sorter[objType])
                {
                    // The filter decides, per category, whether this item appears in the list.
                    if (m_FilterFunc != null && m_FilterFunc(key, _cat) == true)
                    {
                        uiItemIcon prefab = m_ItemIconPrefab;
                        if (_cat == uiPlayerInventory.BackpackCatagory.Quick)
                            prefab = m_QuickPrefab;
                        uiItemIcon icon = uiItemIcon.CreateInstance(prefab, key, _itemContainer, this, count);
                        icon.Setup(this);
                        SetItemAppearance(icon);
                        icon.transform.SetParent(container, false);
                        icon.transform.localScale = Vector3.one;
                        count++;
                    }
                }
            }
        }

        // GetItemCountInCat reads this value.
        m_TargetCountTable[_cat] = count;
    }


    
    /// <summary>
    /// Labels the icon "Name (count)" and sets its sprite from FTKHub's icon table, keyed by
    /// m_ItemName. The cast throws if that entry is not a Sprite.
    /// </summary>
    public override void SetItemAppearance(uiItemIcon _itemIcon)
    {
        base.SetItemAppearance(_itemIcon);
        _itemIcon.m_NameText.text = _itemIcon.m_ItemInfo.GetLocalizedName() + " (" + _itemIcon.GetItemCount().ToString() + ")";
        _itemIcon.m_Image.sprite = (Sprite)FTKHub.Instance.m_ItemIconTable[_itemIcon.m_ItemName];
    }

    /// <summary>
    /// Only when the inventory's LeftClick accepts the icon is the icon selected and the saved
    /// right-click handler run. An accepted left click therefore behaves like a right click.
    /// </summary>
    public void OnLeftClick(uiItemIcon _itemIcon , PointerEventData _eventData)
    {
        if ( m_uiPlayerInventory.LeftClick(_itemIcon))
        {
            m_uiPlayerInventory.SelectItemIcon(_itemIcon);

            m_BaseRightClick(_itemIcon, _eventData);
        }
    }

    public void OnRightClick(uiItemIcon _itemIcon, PointerEventData _eventData)
    {
        m_uiPlayerInventory.SelectItemIcon(_itemIcon);

        m_BaseRightClick(_itemIcon, _eventData);
    }

    /// <summary>
    /// Hovering over an icon selects it, and leaving clears the selection.
    /// </summary>
    public void PointerHandlerFunc(uiItemIcon _itemIcon , bool _enter )
    {
        if (_enter == true)
        {
            m_uiPlayerInventory.SelectItemIcon(_itemIcon);
        }
        else
            m_uiPlayerInventory.DeselectItemIcon();
    }

    /// <summary>
    /// Also closes any open item menu when this container loses input focus.
    /// </summary>
    public override void OnLostFocus()
    {
        base.OnLostFocus();
        uiItemMenu.Close();
    }
}
