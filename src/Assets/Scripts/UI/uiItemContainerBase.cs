/*
 * Base for item-list UI. It routes pointer clicks by button to the left and right handler
 * delegates, and builds or refreshes icons under the root supplied by IuiItemContainerList.
 * GenerateListChild rebuilds the list in a fixed object-type order and replaces the pipe upgrade
 * with the character's next pipe item. LiveUpdateList updates existing icons' counts and pipe IDs
 * without recreating them. Both methods cast this to IuiItemContainerList, so they work only on
 * subclasses that implement it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using GridEditor;
using Newtonsoft.Json;

public class uiItemContainerBase : FTKInputFocus 
{
    public delegate void OnItemClick(uiItemIcon _itemIcon, PointerEventData _eventData);
    public delegate void PointerHandler(uiItemIcon _itemIcon, bool _isEnter);

    /// <summary>
    /// Set in Awake to OnItemClickFn, which dispatches by mouse button.
    /// </summary>
    public OnItemClick      m_OnClickHandler;
    public OnItemClick      m_OnLeftClickHandler;
    public OnItemClick      m_OnRightClickHandler;
    public PointerHandler   m_PointerHandler;


    public uiItemIcon   m_ItemIconPrefab;    
    public float        m_ItemMenuMargin;      ///distance from item container to item menu


    [System.NonSerialized]
    public uiItemMenu   m_ItemMenu;
    

    /// <summary>
    /// The base version only activates the icon. Overrides call it first and then set text and
    /// sprite.
    /// </summary>
    public virtual void SetItemAppearance( uiItemIcon _itemIcon )
    {

        _itemIcon.gameObject.SetActive(true);
    }

    /// <summary>
    /// A left or right click goes to its handler only if that handler is assigned. Other buttons
    /// are ignored.
    /// </summary>
    public void OnItemClickFn(uiItemIcon _itemIcon, PointerEventData _eventData)
    {
        if ( _eventData.button == PointerEventData.InputButton.Left && m_OnLeftClickHandler != null )
        {
            m_OnLeftClickHandler(_itemIcon, _eventData);
        }
        else if (_eventData.button == PointerEventData.InputButton.Right && m_OnRightClickHandler != null )
        {
            m_OnRightClickHandler(_itemIcon, _eventData);
        }
    }

    protected virtual void Awake()
    {
        m_OnClickHandler = OnItemClickFn;
    }



    public void GenerateListChild(ItemContainer _itemContainer, CharacterOverworld _currentCow)
    {

        // Throws InvalidCastException if the subclass does not implement IuiItemContainerList.
        IuiItemContainerList listInterface = (IuiItemContainerList)this;
        Transform container = listInterface.GetListRootTransform();

        // Destroyed children stay attached until the end of the frame, so for that frame the
        // container holds both old and new icons.
        foreach (Transform t in container)
        {
            t.gameObject.SetActive(false);
            GameObject.Destroy(t.gameObject);
            
        }

        // Fixed display order: icons appear grouped by these types in this order, so herbs come
        // before weapons. Items whose type is not listed never get an icon.
        FTK_itembase.ObjectType[] CTtoObj = new FTK_itembase.ObjectType[] { FTK_itembase.ObjectType.upgrade,FTK_itembase.ObjectType.herb, FTK_itembase.ObjectType.scroll, FTK_itembase.ObjectType.orb, FTK_itembase.ObjectType.tool, FTK_itembase.ObjectType.candy, FTK_itembase.ObjectType.resource, FTK_itembase.ObjectType.trinket,FTK_itembase.ObjectType.necklace, FTK_itembase.ObjectType.weapon, FTK_itembase.ObjectType.shield, FTK_itembase.ObjectType.helmet, FTK_itembase.ObjectType.armor, FTK_itembase.ObjectType.boots,FTK_itembase.ObjectType.story};
        {
            int count = 0;

            foreach (var key in CTtoObj)
            {
                FTK_itembase.ObjectType objType = key;
                if (objType == FTK_itembase.ObjectType.none)
                    continue;

                
                // The whole dictionary is scanned once per type, so the cost is the number of
                // types times the number of items.
                foreach (var itemEntry in _itemContainer.m_CountDictionary)
                {

                    FTK_itembase itemBase = FTK_itembase.GetItemBase(itemEntry.Key);
                    if (itemBase.m_ObjectType == objType)
                    {

                        uiItemIcon icon = null;

                        // The pipe upgrade is shown as the item of the character's next pipe. When
                        // GetNextPipe returns None, it shows the item of the current pipe from
                        // m_CharacterStats.m_Pipe instead.
                        if ( itemEntry.Key == FTK_itembase.ID.pipeUpgrade)
                        {
                            FTK_pipe.ID nextID = FTK_pipeDB.GetDB().GetNextPipe(_currentCow);
                            FTK_itembase.ID itemID;
                            if ( nextID == FTK_pipe.ID.None )
                            {
                                itemID = FTK_pipeDB.Get(_currentCow.m_CharacterStats.m_Pipe).m_PipeItem ;
                            }
                            else
                            {
                                itemID = FTK_pipeDB.Get(nextID).m_PipeItem;
                            }
                            icon = uiItemIcon.CreateInstance(m_ItemIconPrefab, itemID, _itemContainer, this, count); 
                        }
                        else
                        {
                            icon = uiItemIcon.CreateInstance(m_ItemIconPrefab, itemEntry.Key, _itemContainer, this, count); 
                        }

                        icon.Setup(this);
                        SetItemAppearance(icon );
                        icon.transform.SetParent(container , false);
                        icon.transform.localScale = Vector3.one;
                        
                        count++;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Refreshes existing icons in place, without destroying or creating any.
    /// </summary>
    public void LiveUpdateList(ItemContainer _itemContainer, CharacterOverworld _currentCow)
    {
        IuiItemContainerList listInterface = (IuiItemContainerList)this;
        Transform container = listInterface.GetListRootTransform();

        foreach (Transform i in container)
        {


            uiItemIcon icon = i.GetComponent<uiItemIcon>();
            // Children without a uiItemIcon are skipped.
            if (icon)
            {
                // A pipe item switches to the next pipe's item only when a next pipe exists.
                // Otherwise it keeps its current ID.
                if (FTK_itembase.IsPipeItem(FTK_itembase.GetEnum(icon.m_ItemInfo.m_ID)) == true)
                {
                    FTK_pipe.ID nextPipe = FTK_pipeDB.GetDB().GetNextPipe(_currentCow);
                    if (  nextPipe != FTK_pipe.ID.None )
                    {
                        icon.ChangeItemID( FTK_pipeDB.Get(nextPipe).m_PipeItem);
                    }
                }

                // The count is looked up by m_ItemName after any ID change, written to
                // m_CountText, and then the appearance is reapplied.
                int count = _itemContainer.GetItemCount(icon.m_ItemName, null);
                icon.m_CountText.text = count.ToString();

                SetItemAppearance(icon);

            }
        }
    }

}
