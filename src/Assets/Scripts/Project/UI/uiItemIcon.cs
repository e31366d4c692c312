/*
 * An item icon button in an item container UI: it is built from a prefab, bound to an item ID, an
 * inventory container and its UI container, and it shows the item's name and count. Clicks and
 * select/deselect go to the UI container's handlers and to the tooltip manager, and the icon
 * supplies its own tooltip data. Static helpers set explicit controller navigation between
 * Selectables: a single link, a pair of links, a submenu inserted after an entry, and a two-row
 * quick item bar.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using GridEditor;
using static PlayerInventory;

public class uiItemIcon : uiFTKButton,
IPointerClickHandler,
IPointerEnterHandler,
IPointerExitHandler,
IToolTipInfo
{
	public FTK_itembase.ID m_ItemName;
	public Text m_CountText;
	public Text m_NameText;
	public Text m_CostText;
	public Image m_HighLight;
	public Button m_Button;
	public bool m_IsShowToolTip;
	public Vector2 m_ToolTipOffset;
	public float m_AccordionContentXOffset;

	[NonSerialized]
	public int m_ListIndex;

	/// <summary>
	/// Set only by CreateInstance; GetContainerID and GetItemCount dereference it, so icons made
	/// another way must not call them.
	/// </summary>
	private ItemContainer m_ItemContainer;
	private uiItemContainerBase m_UIItemContainer;
	public FTK_itembase m_ItemInfo;
	public Image m_Image;

	public ContainerID GetContainerID()
	{
		return m_ItemContainer.m_ID;
	}

	public void SetItemInfo( FTK_itembase.ID _itemID )
	{
		m_ItemInfo = FTK_itembase.GetItemBase( _itemID );
		m_ItemName = _itemID;
	}

	public uiItemContainerBase GetUIContainer()
	{
		return m_UIItemContainer;
	}

    public override void Awake()
    {
        // Base setup runs first so the inherited select, click and right-click hooks exist before
        // this class assigns them.
        base.Awake();

        m_OnDeselect = new SelectableDelegate( InputDeselect );
        m_OnSelect = new SelectableDelegate( InputSelect );
        AssignButtonClickAction( new UnityEngine.Events.UnityAction( InputLeftClick ) );
        m_OnRightClick = new SelectableDelegate( InputRightClick );
	}

	/// <summary>
	/// The prefab is cloned, bound to both containers, given its item info, and its highlight is
	/// hidden; the list index defaults to 0.
	/// </summary>
	public static uiItemIcon CreateInstance( uiItemIcon _uiItemIconPrefab, FTK_itembase.ID _itemID
	                                        , ItemContainer _itemContainer, uiItemContainerBase _uiItemContainer
	                                        , int _listIndex = 0 )
	{
		uiItemIcon instance = (uiItemIcon)Instantiate( _uiItemIconPrefab );
		instance.m_ItemContainer = _itemContainer;
		instance.m_UIItemContainer = _uiItemContainer;
		instance.SetItemInfo( _itemID );
		instance.SetHighLight( false );
		instance.m_ListIndex = _listIndex;
		return instance;
	}

	public void ChangeItemID( FTK_itembase.ID _id )
	{
		SetItemInfo( _id );
	}

	public int GetItemCount()
	{
		return m_ItemContainer.GetItemCount( m_ItemName, null );
	}

	/// <summary>
	/// Needs SetItemInfo to have run. The container is queried twice; for a count of 3 the name
	/// reads as the localized name plus "(3)" and the count text reads "3".
	/// </summary>
	public void UpdateItemCount()
	{
		m_NameText.text = m_ItemInfo.GetLocalizedName() + "(" + GetItemCount().ToString() + ")";
		m_CountText.text = GetItemCount().ToString();
	}

	void InputLeftClick()
	{
		// A fresh event built from the current EventSystem is passed, not the pointer data of the
		// actual click.
		PointerEventData data = new PointerEventData( EventSystem.current );
		// A click is dropped when the container has no handler or the button is not interactable.
		if( m_UIItemContainer.m_OnClickHandler != null && m_Button.interactable )
			m_UIItemContainer.m_OnClickHandler( this, data );
	}

	void InputRightClick()
	{
	}

	/// <summary>
	/// Selection lights the highlight, opens the tooltip, and tells the container the icon is now
	/// focused (true).
	/// </summary>
	void InputSelect()
	{
		var pointerEventData1 = new PointerEventData(EventSystem.current);
		this.SetHighLight(true);
		uiToolTipManager.Instance.ClientOnPointerEnter(this, pointerEventData1);
		if (this.m_UIItemContainer.m_PointerHandler != null)
			this.m_UIItemContainer.m_PointerHandler(this, true);
	}

	/// <summary>
	/// Deselection closes the tooltip and reports false to the container's pointer handler.
	/// </summary>
	void InputDeselect()
	{
        var pointerEventData1 = new PointerEventData(EventSystem.current);
        uiToolTipManager.Instance.ClientOnPointerExit(this, pointerEventData1);
		if (this.m_UIItemContainer.m_PointerHandler != null)
			this.m_UIItemContainer.m_PointerHandler(this, false);
    }
	public void SetHighLight( bool _on )
	{
		if( m_HighLight )
			m_HighLight.gameObject.SetActive( _on );
	}

	public bool IsShowToolTip()
	{
		return m_IsShowToolTip;
	}

	public string GetMoreToolTip()
	{
		return null;
	}

	/// <summary>
	/// With no item info the tooltip text is empty, not null.
	/// </summary>
	public string GetToolTip()
	{
		if( m_ItemInfo != null )
		{
			return m_ItemInfo.GetLocalizedName();
		}
		return string.Empty;
	}

	/// <summary>
	/// The tooltip is placed against the image's rect, not the button's own transform.
	/// </summary>
	public RectTransform GetRectTransform()
	{
		return m_Image.rectTransform;
	}

	public Vector2 GetToolTipOffset()
	{
		return m_ToolTipOffset;
	}

	/// <summary>
	/// Returns the child at index i, or null when i is out of range.
	/// </summary>
	static Transform GetSibling( Transform _t, int i )
	{
		if( i >= 0 && i<_t.childCount )
			return _t.GetChild( i );
		return null;
	}

	/// <summary>
	/// Each side is set only if present, and a missing partner clears the other side's link. With
	/// _down null, _up's down link becomes null.
	/// </summary>
	public static void SetNavigatePairUpDown( Transform _up, Transform _down )
	{
		if( _up )
			SetNavigate( _up
			            , NavDir.down
			            , _down );
		if( _down )
			SetNavigate( _down
			            , NavDir.up
			            , _up );
	}

	public static void SetNavigatePairLeftRight( Transform _left, Transform _right )
	{
		if( _left )
			SetNavigate( _left
			            , NavDir.right
			            , _right );
		if( _right )
			SetNavigate( _right
			            , NavDir.left
			            , _left );
	}

	public enum NavDir
	{
		up = 0,
		down = 1,
		left = 2,
		right = 3,
	}

	/// <summary>
	/// Finds the first FTKSelectable under _s and edits the Selectable on that same object. Without
	/// one, nothing changes. A null or selectable-less target clears the link in that direction.
	/// </summary>
	public static void SetNavigate( Transform _s, NavDir _dir, Transform _t )
	{
		var source = _s.GetComponentInChildren<FTKSelectable>();
		if (source == null)
		{
			return;
		}
		var selectable1 = source.GetComponent<Selectable>();
		var navigation = selectable1.navigation;
		// Explicit mode is needed; otherwise Unity ignores the selectOn fields.
		navigation.mode = Navigation.Mode.Explicit;
		Selectable selectable2 = null;
		if (_t)
		{
			var componentInChildren = _t.GetComponentInChildren<FTKSelectable>();
			if (componentInChildren)
				selectable2 = componentInChildren.GetComponent<Selectable>();
		}
		switch (_dir)
		{
			case NavDir.up:
				navigation.selectOnUp = selectable2;
				break;
			case NavDir.down:
				navigation.selectOnDown = selectable2;
				break;
			case NavDir.left:
				navigation.selectOnLeft = selectable2;
				break;
			case NavDir.right:
				navigation.selectOnRight = selectable2;
				break;
		}
		// Navigation is a struct, so the edited copy must be assigned back to take effect.
		selectable1.navigation = navigation;
	}

	public static void SetMenuNavigate( Transform _thisEntry, Transform _parent, uiItemMenu _menu )
	{
		// Finds _thisEntry's index among its siblings so the menu can be placed right after it.
		int i = 0;
		for( i = 0; i<_parent.childCount; i++ )
		{
			if( _parent.GetChild( i ) == _thisEntry )
				break;
		}

		var componentInChildren = _thisEntry.GetComponentInChildren<FTKSelectable>();
		Selectable selectable = componentInChildren.GetComponent<Selectable>();
		Navigation nav = selectable.navigation;

		// The old down, down-of-down and up links are read before any link is rewritten, since the
		// entry's down link is about to point into the menu.
		Transform okDown = nav.selectOnDown ? nav.selectOnDown.transform : null;
		Transform okOkDown = nav.selectOnDown && nav.selectOnDown.navigation.selectOnDown ? nav.selectOnDown.navigation.selectOnDown.transform : null;
		Transform okUp = nav.selectOnUp ? nav.selectOnUp.transform : null;

		_menu.transform.SetParent( _parent, false );
		_menu.transform.localScale = Vector3.one;
		_menu.transform.SetSiblingIndex( i+1 );
		SetNavigate( _thisEntry, NavDir.up, okUp );

		uiFTKButton[] bs = _menu.m_ActiveRoot.GetComponentsInChildren<uiFTKButton>();
		// From the entry, down now leads to the first menu button.
		SetNavigate( _thisEntry, NavDir.down, bs[0].transform );

		for( i = 0; i<bs.Length; i++ )
		{
			uiFTKButton bb = bs[i];
			// Every menu button takes the entry's input focus, then the buttons are chained left
			// and right. Up returns to the entry, and down skips to the entry's former down
			// neighbour.
			bb.m_InputFocus = componentInChildren.m_InputFocus;
			SetNavigate( bb.transform
			            , NavDir.right
			            , i >= bs.Length-1 ? null : bs[i+1].transform );
			SetNavigate( bb.transform
			            , NavDir.left
			            , i <= 0 ? null : bs[i-1].transform );
			SetNavigate( bb.transform
			            , NavDir.up
			            , _thisEntry );
			SetNavigate( bb.transform
			            , NavDir.down
			            , okDown );
		}
		// The former down neighbour now points up to the first menu button, and its down is reset
		// to what it was.
		if( okDown )
		{
			SetNavigate( okDown
			            , NavDir.up
			            , bs[0].transform );
			SetNavigate( okDown
			            , NavDir.down
			            , okOkDown );
		}
		_menu.m_NavigationNext = okDown;
		if( bs.Length > 0 )
			FTKInput.SetSelected( bs[0] );
	}

	/// <summary>
	/// Fills two rows. downs holds the first half list items, with the gold menu in its last slot.
	/// ups holds the rest from slot 0, then the inventory and status buttons in its last two slots,
	/// and the page button third from last when active. With half=4, downs has 5 slots and ups has
	/// 6.
	/// </summary>
	public static void SetQuickItemNavigate( List<Transform> _list, Transform _inventoryButton
	                                        , Transform _goldMenu, Transform _statusButton, Transform _pageButton, int half )
	{
		Selectable[] downs = new Selectable[half+1];
		Selectable[] ups = new Selectable[half+1+1];

		int i = 0;
		foreach( Transform t in _list)
		{
			if( i<half )
				downs[i] = t.GetComponent<Selectable>();
			else
				ups[i-half] = t.GetComponent<Selectable>();
			i++;
		}
		downs[downs.Length-1] = _goldMenu.GetComponent<Selectable>();
		ups[ups.Length-2] = _inventoryButton.GetComponent<Selectable>();
		ups[ups.Length-1] = _statusButton.GetComponent<Selectable>();
		if( _pageButton.gameObject.activeSelf )
			ups[ups.Length-3] = _pageButton.GetComponent<Selectable>();

		// Each interactable top-row entry links right and left to the nearest interactable
		// neighbour, skipping null or disabled slots. With no neighbour, that link is left as it
		// was. Up is cleared.
		for( i = 0; i<downs.Length; i++ )
		{
			if( downs[i] && downs[i].interactable )
			{
				int j;
				for( j = i+1; j<downs.Length && (downs[j] == null || !downs[j].interactable) ; j++ )
				{
				}
				if( j<downs.Length )
					SetNavigate( downs[i].transform, NavDir.right, downs[j].transform );

				for( j = i-1; j>=0 && (downs[j] == null || !downs[j].interactable) ; j-- )
				{
				}
				if( j>=0 )
					SetNavigate( downs[i].transform, NavDir.left, downs[j].transform );

				SetNavigate( downs[i].transform, NavDir.up, null );

				// Down goes to the bottom-row slot at the same index, or the nearest usable one
				// before it, or else the nearest one after it.
				for( j = i; j>=0 && (ups[j] == null || !ups[j].interactable) ; j-- )
				{
				}
				if( j>=0 )
				{
					SetNavigate( downs[i].transform, NavDir.down, ups[j].transform );
				}
				else
				{
					for( j = i; j<ups.Length && (ups[j] == null || !ups[j].interactable) ; j++ )
					{
					}
					if( j<ups.Length )
						SetNavigate( downs[i].transform, NavDir.down, ups[j].transform );
				}
			}
		}

		// The same rules apply to the bottom row, mirrored. Down is cleared and up searches the
		// top row.
		for( i = 0; i<ups.Length; i++ )
		{
			if( ups[i] && ups[i].interactable )
			{
				int j;
				for( j = i+1; j<ups.Length && (ups[j] == null || !ups[j].interactable) ; j++ )
				{
				}
				if( j<ups.Length )
					SetNavigate( ups[i].transform, NavDir.right, ups[j].transform );

				for( j = i-1; j>=0 && (ups[j] == null || !ups[j].interactable) ; j-- )
				{
				}
				if( j>=0 )
					SetNavigate( ups[i].transform, NavDir.left, ups[j].transform );

				SetNavigate( ups[i].transform, NavDir.down, null );

				// ups is one slot longer than downs, so for an index past the top row's end, the
				// search starts from the last top-row slot and only looks backwards.
				j = i;
				if( j < downs.Length )
				{
					for( j = i; j>=0 && (downs[j] == null || !downs[j].interactable) ; j-- )
					{
					}
					if( j>=0 )
					{
						SetNavigate( ups[i].transform, NavDir.up, downs[j].transform );
					}
					else
					{
						for( j = i; j<downs.Length && (downs[j] == null || !downs[j].interactable) ; j++ )
						{
						}
						if( j<downs.Length )
							SetNavigate( ups[i].transform, NavDir.up, downs[j].transform );
					}
				}
				else
				{
					for( ; j>=downs.Length; j-- )
					{
					}
					for( ; j>=0 && (downs[j] == null || !downs[j].interactable) ; j-- )
					{
					}
					if( j>=0 )
					{
						SetNavigate( ups[i].transform, NavDir.up, downs[j].transform );
					}
				}
			}
		}
	}

	public bool IsFollowHoriz()
	{
		return false;
	}

	public Sprite GetSprite()
	{
		return null;
	}

	public Sprite GetMouseSprite()
	{
		return null;
	}

	public bool IsFocus()
	{
		return false;
	}

	public uiPoiButton GetPoiButton()
	{
		return null;
	}

	public uiBattleButton GetBattleButton()
	{
		return null;
	}
}
