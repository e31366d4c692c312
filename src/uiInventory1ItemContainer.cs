/*
 * Inventory slot view that holds a single item icon inside a player inventory screen. Awake routes
 * left clicks to an item menu, wraps the base right-click handler so the icon is selected first,
 * and maps pointer enter and exit to selecting and deselecting the icon. SetOneItemUI rebuilds the
 * view from an ItemContainer. It reuses the existing icon when there is one, and otherwise creates
 * and parents a new one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GridEditor;
using UnityEngine.EventSystems;

public class uiInventory1ItemContainer : uiPlayerItemContainerBase, IuiItemContainerOne
{
	public void Awake()
	{
		// The base handlers must be set up first, because the base right-click handler is captured
		// below before it is replaced.
		base.Awake();
		this.m_OnLeftClickHandler = new uiItemContainerBase.OnItemClick(this.OnLeftClick);
		// Saved before the override so OnRightClick can still chain to the original handler;
		// swapping these two lines would make OnRightClick call itself.
		this.m_BaseRightClick = this.m_OnRightClickHandler;
		this.m_OnRightClickHandler = new uiItemContainerBase.OnItemClick(this.OnRightClick);
		this.m_PointerHandler = new uiItemContainerBase.PointerHandler(this.PointerHandlerFunc);
	}

	public override void SetItemAppearance(uiItemIcon _itemIcon)
	{
		base.SetItemAppearance(_itemIcon);
		_itemIcon.m_NameText.text = _itemIcon.m_ItemInfo.GetLocalizedName();
	}

	public Transform GetTargetTransform()
	{
		return this.m_Target;
	}

	public uiItemIcon GetItemIcon()
	{
		return this.m_ItemIcon;
	}

	public void SetItemIcon(uiItemIcon _itemIcon)
	{
		this.m_ItemIcon = _itemIcon;
		// Each assigned icon is bound to this slot's input focus, and its appearance, including
		// the localized name, is refreshed.
		this.m_ItemIcon.GetComponent<FTKSelectable>().Setup(this.m_ActualInputFocus);
		this.SetItemAppearance(this.m_ItemIcon);
	}

	public void SetOneItemUI(ItemContainer _ic)
	{
		// An empty container hides the icon rather than destroying it, so a later call can reuse
		// it.
		if (_ic.m_CountDictionary.Count == 0)
		{
			if (this.GetItemIcon())
			{
				this.GetItemIcon().gameObject.SetActive(false);
			}
		}
		else
		{
			using (Dictionary<FTK_itembase.ID, int>.Enumerator enumerator = _ic.m_CountDictionary.GetEnumerator())
			{
				// Only the first dictionary entry is shown; if there is more than one entry, which
				// one appears depends on the dictionary's enumeration order.
				if (enumerator.MoveNext())
				{
					KeyValuePair<FTK_itembase.ID, int> keyValuePair = enumerator.Current;
					if (this.GetItemIcon())
					{
						uiItemIcon itemIcon = this.GetItemIcon();
						itemIcon.SetItemInfo(keyValuePair.Key);
						itemIcon.gameObject.SetActive(true);
						this.SetItemIcon(itemIcon);
					}
					else
					{
						uiItemIcon itemIcon2 = uiItemIcon.CreateInstance(this.m_ItemIconPrefab, keyValuePair.Key, _ic, this, 0);
						this.SetItemIcon(itemIcon2);
						// Parenting with worldPositionStays false, then zeroing the local position
						// and setting unit scale, centres the new icon on the target.
						this.GetItemIcon().transform.SetParent(this.GetTargetTransform(), false);
						this.GetItemIcon().transform.localPosition = Vector3.zero;
						this.GetItemIcon().transform.localScale = Vector3.one;
					}
				}
			}
		}
	}

	public void OnLeftClick(uiItemIcon _itemIcon, PointerEventData _eventData)
	{
		this.m_uiPlayerInventory.SelectItemIcon(_itemIcon);
		// The item menu opens at the pointer position for the inventory's owner.
		uiItemMenu.Show(this, _eventData.position, this.m_uiPlayerInventory.m_InventoryOwner, _itemIcon, false);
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

	public FTKInputFocus m_ActualInputFocus;

	public uiPlayerInventory m_uiPlayerInventory;

	public Transform m_Target;

	public uiItemIcon m_ItemIcon;

	[NonSerialized]
	public uiItemContainerBase.OnItemClick m_BaseRightClick;
}
