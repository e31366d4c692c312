using System;
using FTKItemName;
using GridEditor;
using UnityEngine;
using UnityEngine.UI;

// The menu opened on an item icon: use, equip, unequip, add to or take off the quick list, discard, buy, sell.
// One menu is shared, made from FTKHub's prefab; only the buttons that apply are shown under m_ActiveRoot.
public class uiItemMenu : MonoBehaviour
{
	public Transform m_ActiveRoot;
	public Button m_UseButton;
	public Button m_EquipButton;
	public Button m_UnequipButton;
	public Button m_QuickButton;
	public Button m_DiscardButton;
	public Button m_BuyButton;
	public Button m_BuyEquipButton;
	public Button m_SellButton;

	[NonSerialized]
	public Transform m_NavigationNext;

	private static uiItemMenu gItemMenu;

	uiItemContainerBase m_Container;
	CharacterOverworld m_Cow;
	uiItemIcon m_ItemIcon;

	static uiItemMenu GetMenu()
	{
		if (gItemMenu == null && FTKHub.Instance && FTKHub.Instance.m_ItemMenuPrefab)
		{
			gItemMenu = Instantiate(FTKHub.Instance.m_ItemMenuPrefab);
			Transform canvas = FTKUI.Instance ? FTKUI.Instance.m_MainCanvas : null;
			if (canvas)
				gItemMenu.transform.SetParent(canvas, false);
		}
		return gItemMenu;
	}

	void Awake()
	{
		Hook(m_UseButton, OnUse);
		Hook(m_EquipButton, OnEquip);
		Hook(m_UnequipButton, OnUnequip);
		Hook(m_QuickButton, OnQuick);
		Hook(m_DiscardButton, OnDiscard);
		Hook(m_BuyButton, OnBuy);
		Hook(m_BuyEquipButton, OnBuyEquip);
		Hook(m_SellButton, OnSell);
	}

	static void Hook(Button _b, UnityEngine.Events.UnityAction _a)
	{
		if (_b)
			_b.onClick.AddListener(_a);
	}

	static void ShowButton(Button _b, bool _on)
	{
		if (_b)
			_b.gameObject.SetActive(_on);
	}

	public static void Show(uiItemContainerBase _container, Vector2 _pos, CharacterOverworld _cow, uiItemIcon _itemIcon, bool _useInMenu)
	{
		uiItemMenu menu = GetMenu();
		if (menu == null || _itemIcon == null || _cow == null)
			return;
		menu.Open(_container, _pos, _cow, _itemIcon, _useInMenu);
	}

	public static void Close()
	{
		if (gItemMenu)
		{
			gItemMenu.m_Container = null;
			gItemMenu.m_Cow = null;
			gItemMenu.m_ItemIcon = null;
			gItemMenu.gameObject.SetActive(false);
		}
	}

	void Open(uiItemContainerBase _container, Vector2 _pos, CharacterOverworld _cow, uiItemIcon _itemIcon, bool _useInMenu)
	{
		m_Container = _container;
		m_Cow = _cow;
		m_ItemIcon = _itemIcon;
		_container.m_ItemMenu = this;

		FTK_itembase.ID id = _itemIcon.m_ItemName;
		FTK_itembase itemBase = _itemIcon.m_ItemInfo;
		bool mine = _cow.IsOwner;
		bool buying = _container is uiBuyMenuHud;
		bool slot = _container is IuiItemContainerOne;
		bool useable = itemBase != null && itemBase.m_Useable;
		bool keep = itemBase == null || itemBase.m_ItemRarity == FTK_itemRarityLevel.ID.quest || GameLogic.Instance.m_CantSellOrDiscardItems.Contains(id);

		bool selling = buying && ((uiBuyMenuHud)_container).m_IsSellingToShop;
		ShowButton(m_BuyButton, buying && !selling);
		ShowButton(m_BuyEquipButton, buying && !selling && itemBase != null && itemBase.m_Equippable);
		ShowButton(m_SellButton, selling && mine && !keep);
		ShowButton(m_UseButton, mine && !buying && _useInMenu && useable && FTKItem.Get(id).CanUse(_cow, false));
		ShowButton(m_EquipButton, mine && !buying && !slot && itemBase != null && itemBase.m_Equippable);
		ShowButton(m_UnequipButton, mine && slot && id != FTK_itembase.ID.unarmed);
		ShowButton(m_QuickButton, mine && !buying && !slot && useable);
		ShowButton(m_DiscardButton, mine && !buying && !slot && !keep);

		transform.position = new Vector3(_pos.x, _pos.y, 0f);
		gameObject.SetActive(true);
		if (FTKInput.Instance.GetButtonDown("Ok"))
			uiItemIcon.SetMenuNavigate(_itemIcon.transform, _itemIcon.transform.parent, this);
	}

	void Done()
	{
		uiItemContainerBase container = m_Container;
		Close();
		if (container)
			container.m_ItemMenu = null;
	}

	void OnUse()
	{
		if (m_ItemIcon)
		{
			FTKItem item = FTKItem.Get(m_ItemIcon.m_ItemName);
			if (item.CanUse(m_Cow, false))
				item.OnUse(m_Cow, m_ItemIcon.GetContainerID());
		}
		Done();
	}

	void OnEquip()
	{
		if (m_ItemIcon)
		{
			if (PlayerInventory.CanForceEquip(m_ItemIcon.m_ItemName))
				m_Cow.ForceEquip(m_ItemIcon.m_ItemName, false);
			else
				m_Cow.EquipItem(m_ItemIcon.m_ItemName, false);
		}
		Done();
	}

	void OnUnequip()
	{
		if (m_ItemIcon)
			m_Cow.UnequipItem(m_ItemIcon.m_ItemName, true);
		Done();
	}

	void OnQuick()
	{
		if (m_ItemIcon)
		{
			FTK_itembase.ID id = m_ItemIcon.m_ItemName;
			if (!m_Cow.m_QuickItems.Remove(id))
				m_Cow.m_QuickItems.Add(id);
			if (uiPlayerInventory.Instance)
				uiPlayerInventory.Instance.m_IsUpdateBackpack = true;
		}
		Done();
	}

	void OnDiscard()
	{
		if (m_ItemIcon)
			m_Cow.RemoveItemFromBackpack(m_ItemIcon.m_ItemName);
		Done();
	}

	void OnBuy()
	{
		if (uiBuyMenuHud.Instance)
			uiBuyMenuHud.Instance.BuyCurrentItem();
		Done();
	}

	// Sold to the shop: the item leaves the backpack for its sell value in gold.
	void OnSell()
	{
		if (m_ItemIcon && uiBuyMenuHud.Instance)
		{
			int gold = m_ItemIcon.m_ItemInfo.GetSellValue(m_Cow, uiBuyMenuHud.Instance.m_ThisHex);
			m_Cow.RemoveItemFromBackpack(m_ItemIcon.m_ItemName);
			m_Cow.m_CharacterStats.ChangeGold(gold, true);
		}
		Done();
	}

	void OnBuyEquip()
	{
		if (uiBuyMenuHud.Instance)
			uiBuyMenuHud.Instance.BuyAndEquipCurrentItem();
		Done();
	}
}
