/*
 * Routes clicks on item icons in a player-owned container to item actions for
 * m_CharacterOverworld: a left click uses the item at once when m_IsLeftClickToUse is set, the
 * item info marks it usable and its CanUse check passes, and a right click opens the item menu at
 * the pointer.
 */
using UnityEngine;
using FTKItemName;
using GridEditor;

public class uiPlayerItemContainerBase : uiItemContainerBase
{
	public CharacterOverworld m_CharacterOverworld;

    public bool m_IsLeftClickToUse = false;
    public bool m_IsRightClickMenu = false;
    public bool m_IsUseInMenu = false;

    protected override void Awake()
    {
		base.Awake();
		
		m_OnRightClickHandler = OnItemRightClick;
		m_OnLeftClickHandler = OnItemLeftClick;

        // Set after base.Awake, so the right-click menu and its use option are on whatever the
        // inspector held.
        m_IsRightClickMenu = true;
        m_IsUseInMenu = true;
    }

    public void OnItemLeftClick(uiItemIcon _itemIcon, UnityEngine.EventSystems.PointerEventData _eventData)
    {
        if (m_IsLeftClickToUse && _itemIcon.m_ItemInfo.m_Useable && FTKItem.Get(_itemIcon.m_ItemName).CanUse(m_CharacterOverworld, false))
        {			
			FTKItem.Get(_itemIcon.m_ItemName).OnUse(m_CharacterOverworld, _itemIcon.GetContainerID());
        }
    }
	
	public void OnItemRightClick(uiItemIcon _itemIcon, UnityEngine.EventSystems.PointerEventData _eventData)
    {
        if(m_IsRightClickMenu)
		    uiItemMenu.Show(this, _eventData.position, m_CharacterOverworld, _itemIcon, m_IsUseInMenu);
	}
}
