/*
 * List view of a player's inventory items. Awake keeps the base left-click handler, wraps the base
 * right-click handler so the icon is selected first, and maps pointer enter and exit to selecting
 * and deselecting. SetItemAppearance fills each icon's count, localized name and sprite.
 */
using UnityEngine;
using GridEditor;
using UnityEngine.EventSystems;

public class uiInventoryListContainer : uiPlayerItemContainerBase, IuiItemContainerList
{
	public void Awake()
	{
		base.Awake();
		// Captured before it is replaced so OnRightClick can chain to it; reversing the order
		// would make OnRightClick call itself.
		this.m_BaseRightClick = this.m_OnRightClickHandler;
		this.m_OnRightClickHandler = new uiItemContainerBase.OnItemClick(this.OnRightClick);
		this.m_PointerHandler = new uiItemContainerBase.PointerHandler(this.PointerHandlerFunc);
	}

	public Transform GetListRootTransform()
	{
		return this.m_ItemTarget;
	}

	public override void SetItemAppearance(uiItemIcon _itemIcon)
	{
		base.SetItemAppearance(_itemIcon);
		_itemIcon.m_CountText.text = _itemIcon.GetItemCount().ToString();
		_itemIcon.m_NameText.text = _itemIcon.m_ItemInfo.GetLocalizedName();
		// The sprite is looked up in the hub's icon table by the icon's item name and cast to
		// Sprite, so that table entry must be a Sprite.
		_itemIcon.m_Image.sprite = (Sprite)FTKHub.Instance.m_ItemIconTable[_itemIcon.m_ItemName];
	}

	public void OnRightClick(uiItemIcon _itemIcon, PointerEventData _eventData)
	{
		this.m_uiPlayerInventory.SelectItemIcon(_itemIcon);
		this.m_BaseRightClick(_itemIcon, _eventData);
	}

	public void PointerHandlerFunc(uiItemIcon _itemIcon, bool _enter)
	{
		if (_enter)
		{
			this.m_uiPlayerInventory.SelectItemIcon(_itemIcon);
		}
		else
		{
			this.m_uiPlayerInventory.DeselectItemIcon();
		}
	}

	public uiPlayerInventory m_uiPlayerInventory;

	public Transform m_ItemTarget;

	private uiItemContainerBase.OnItemClick m_BaseRightClick;
}
