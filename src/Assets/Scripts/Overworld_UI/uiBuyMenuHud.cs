/*
 * Runs a location's shop screen, listing either the shop's stock (buying) or the character's
 * backpack (selling) as item icons. Each icon is tinted by cost and count. Show binds the hex as
 * the shop, subscribes to its stock ChangeEvent and requests a full rebuild; Hide unsubscribes.
 * Changes only set flags, which Update consumes once per frame: a full refresh regenerates the
 * icons and reselects the previous item by ID, and otherwise the list is updated in place. Buying
 * checks gold locally, then sends BuyItemRPC to the shop's owner.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using GridEditor;

public class uiBuyMenuHud : GeneralMenuBase, IuiItemContainerList, ILocationSubMenu
{
    /// <summary>
    /// Assigned in Awake and otherwise found lazily by Instance.
    /// </summary>
    private static uiBuyMenuHud guiBuyMenuHud;

    public Text m_HeaderTitle;

    public Text m_LocationTitle;
    public Text m_PlayerGoldText;

    public Transform m_ItemGrid;
    public Text m_ShopPlayerGoldValue;
    public UnityEngine.UI.Button m_OkayButton;

    public Button m_BuyTab, m_SellTab;
    public Color m_ActiveTabColor = Color.white, m_InactiveTabColor = Color.gray;

    /// <summary>
    /// Set from m_ThisHex in Show, so it is null until the first Show; Update and Hide guard on
    /// this.
    /// </summary>
    MiniHexInfo m_ShopPOI;

    /// <summary>
    /// Dirty flag consumed by Update, so several stock changes in one frame cause a single refresh.
    /// </summary>
    [System.NonSerialized]
    public bool m_IsStockListChanged;
    /// <summary>
    /// Chooses between regenerating all icons and updating the existing ones in place; it is
    /// cleared once used.
    /// </summary>
    [System.NonSerialized]
    public bool m_IsStockListFullRefresh;

    public uiItemIcon m_CurrentItem;
    /// <summary>
    /// Kept beside the icon so the same item can be reselected after icons are regenerated.
    /// </summary>
    public FTK_itembase.ID m_CurrentItemID;

    public ISeller m_Seller;

    public ScrollRect m_ScrollRect;

    /// <summary>
    /// True between Show and Hide; it gates the per-frame gold text refresh.
    /// </summary>
    bool m_Update;

    public static uiBuyMenuHud Instance
    {
        get
        {
            if (guiBuyMenuHud == null)
            {
                guiBuyMenuHud = FindObjectOfType<uiBuyMenuHud>();
            }
            return guiBuyMenuHud;
        }
    }

    [System.NonSerialized]
    public bool m_IsSellingToShop;

    /// <summary>
    /// Wires the base menu callbacks. Clicks go to OnItemClickBuy, hover to PointerHandlerFunc, and
    /// cancel to DisableMenu; controller navigation walks the item grid's children.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        guiBuyMenuHud = this;

        m_OnClickHandler = OnItemClickBuy;
        m_CurrentItem = null;
        m_CurrentItemID = FTK_itembase.ID.None;

        m_PointerHandler = PointerHandlerFunc;

        m_InputMode = FTKInput.InputMode.InGameUI;
        m_SelectableParent = m_ItemGrid;
        m_Cancel = DisableMenu;
    }

    public override void SetItemAppearance(uiItemIcon _itemIcon)
    {
        base.SetItemAppearance(_itemIcon);
        int cost = 0;
        // Buying uses the shop price; selling uses the item's sell value for this character at
        // this shop.
        if (m_IsSellingToShop == false)
            cost = GetShopItemCost(_itemIcon.m_ItemName);
        else
            cost = _itemIcon.m_ItemInfo.GetSellValue(m_CurrentCow, m_ShopPOI);

        int count = 0;
        // Selling counts the backpack with no character filter; buying counts the shop stock as
        // seen by the current character.
        if (m_IsSellingToShop)
            count = m_CurrentCow.m_PlayerInventory.m_ContainerBackpack.GetItemCount(_itemIcon.m_ItemName, null);
        else
            count = m_ShopPOI.m_ShopItemStockCurrent.GetItemCount(_itemIcon.m_ItemName, m_CurrentCow);

        // The colour and font style come from FTKUI.GetCostDisplay, based on cost, count and the
        // buy or sell direction.
        FTKUI.CostTextDisplay costDisplay = FTKUI.GetCostDisplay(m_CurrentCow, cost, count, false, m_IsSellingToShop);
        _itemIcon.m_NameText.color = costDisplay.m_Color;
        _itemIcon.m_CostText.color = costDisplay.m_Color;
        _itemIcon.m_NameText.fontStyle = costDisplay.m_Style;

        _itemIcon.m_CostText.text = cost.ToString();

        _itemIcon.m_CountText.text = count.ToString();

        _itemIcon.m_NameText.text = _itemIcon.m_ItemInfo.GetLocalizedName();
        _itemIcon.m_Image.sprite = (Sprite)FTKHub.Instance.m_ItemIconTable[_itemIcon.m_ItemName];
    }

    public Transform GetListRootTransform()
    {
        return m_ItemGrid;
    }

	/// <summary>
	/// Handler for the stock's ChangeEvent; it only sets the flag, and the work happens in Update.
	/// </summary>
	public void StockItemChanged(ItemContainer _ic)
	{
		m_IsStockListChanged = true;
	}

    /// <summary>
    /// The hex becomes the seller and the menu starts in buy mode. Peeking skips both the remote
    /// status text and resetting the town's new-shop counter.
    /// </summary>
    public override void EnableMenu(string _header, ContinueFSM _cfsm, MiniHexInfo _hex, FTKPlayerID _fid)
    {
        base.EnableMenu(_header, _cfsm, _hex, _fid);

        m_Seller = _hex;
        m_IsSellingToShop = false;
        if (!uiLocationMenuDisplay.Instance.m_IsPeep && m_CurrentCow.m_FTKPlayerID.IsLocal())
            m_CurrentCow.UpdateRemoteInfoText(CharacterOverworld.RemoteInfoText.Shop);

        if (!uiLocationMenuDisplay.Instance.m_IsPeep && _hex.m_MiniHexType == MiniHexInfo.MiniHexType.Town)
        {
            MiniHexTown hexTown = (MiniHexTown)_hex;
            hexTown.m_NewShopCounter = 0;
        }
    }

    /// <summary>
    /// Weapons are priced from the weapon stats DB first; anything else comes from the item DB.
    /// </summary>
    public int GetShopItemCost(GridEditor.FTK_itembase.ID _item)
    {
        if (GridEditor.FTK_weaponStats2DB.GetDB().IsContain(_item))
            return GridEditor.FTK_weaponStats2DB.GetDB().GetEntry(_item).GetCost(m_CurrentCow, m_ShopPOI);
        return GridEditor.FTK_itemsDB.GetDB().GetEntry(_item).GetCost(m_CurrentCow, m_ShopPOI);
    }

    public int GetItemCountInStock(GridEditor.FTK_itembase.ID _item, CharacterOverworld _cowRef = null)
    {
        return m_ShopPOI.m_ShopItemStockCurrent.GetItemCount(_item, _cowRef);
    }

    public void UpdateStockValue(GridEditor.FTK_itembase.ID _item, uiItemIcon _icon)
    {
        // Reads the stock of the POI on the character's current hex, not m_ShopPOI, counting with
        // no character filter.
        _icon.m_CountText.text = m_CurrentCow.m_HexLand.m_POI.m_ShopItemStockCurrent.GetItemCount(_item, null).ToString();
    }

    protected override void Update()
    {
        // Runs before base.Update. The item card is shown again after the refresh so it reflects
        // the new stock.
        if (m_IsStockListChanged && m_ShopPOI)
        {
            m_IsStockListChanged = false;
            UpdateStockListDisplay();
            if (m_CurrentItem)
                FTKUI.Instance.m_ItemCardDisplay.Show(m_CurrentItem.m_ItemName, transform, m_CurrentCow, uiItemDetail.Mode.Shop);
        }

        base.Update();

        if (m_Update)
            m_PlayerGoldText.text = m_CurrentCow.m_CharacterStats.m_Gold.ToString();
    }
    /// <summary>
    /// Rebuilds the icons from the backpack or the shop stock, then tries to reselect. If an item
    /// was selected and its ID is set, the new grid is searched for a different icon with the same
    /// ID; if one is found it is highlighted, otherwise the selection is cleared. For example,
    /// after switching to sell with a Sword selected, a Sword in the backpack stays highlighted;
    /// with none, the card closes.
    /// </summary>
    private void StockListDisplayFullRefresh()
    {
        if (m_IsSellingToShop)
            GenerateListChild(m_CurrentCow.m_PlayerInventory.m_ContainerBackpack, m_CurrentCow);
        else
            GenerateListChild(m_ShopPOI.m_ShopItemStockCurrent, m_CurrentCow);

        bool notFound = false;
        if (m_CurrentItem)
            notFound = true;

        uiItemIcon oldIcon = m_CurrentItem;

        
        // If an icon was selected but the ID is None, the search is skipped and the old icon
        // reference is kept.
        if (notFound && m_CurrentItemID != FTK_itembase.ID.None)
        {
            notFound = false;

            foreach (Transform t in ((Transform)m_ItemGrid.transform))
            {
                uiItemIcon itemIcon = t.GetComponent<uiItemIcon>();
                if (itemIcon != null && itemIcon != oldIcon && itemIcon.m_ItemName == m_CurrentItemID)
                {
                    m_CurrentItem = itemIcon;
                    m_CurrentItem.SetHighLight(true);
                    notFound = true;
                    break;
                }
            }
        }

        if (!notFound)
            NoItemSelected();
    }
    private void UpdateStockListDisplay()
    {
        if (m_IsStockListFullRefresh)
        {
            m_IsStockListFullRefresh = false;
            StockListDisplayFullRefresh();
            // CheckUpdate, from the base menu, runs only after a full rebuild.
            CheckUpdate();
        }
        else
            LiveUpdateList(m_ShopPOI.m_ShopItemStockCurrent, m_CurrentCow);
    }

    public void NoItemSelected()
    {
        m_CurrentItem = null;
        m_CurrentItemID = FTK_itembase.ID.None;
        // Closes the item card only if this menu opened it, so cards owned by other menus stay
        // open.
        if (FTKUI.Instance.m_ItemCardDisplay.m_LastOwner == transform)
            FTKUI.Instance.m_ItemCardDisplay.Close();
    }

    public void OnItemClickBuy(uiItemIcon _itemIcon, PointerEventData _eventData)
    {
        // Peeking at a shop ignores clicks entirely.
        if (uiLocationMenuDisplay.Instance.m_IsPeep)
            return;
        if (m_CurrentItem)
            m_CurrentItem.SetHighLight(false);
        m_CurrentItem = _itemIcon;
        m_CurrentItem.SetHighLight(true);
        m_CurrentItemID = m_CurrentItem.m_ItemName;
        // Opens the item action menu at the pointer for the clicked icon.
        uiItemMenu.Show(this, _eventData.position, m_CurrentCow, _itemIcon, false);
    }

    public void PointerHandlerFunc(uiItemIcon _itemIcon, bool _enter)
    {
        // Hovering moves the selection and shows the card. Leaving only closes the card, so the
        // highlight and selection remain.
        if (_enter)
        {
            DeselectCurrentItem();
            SetCurrentItem(_itemIcon);
            SelectCurrentItem();
        }
        else
            FTKUI.Instance.m_ItemCardDisplay.Close();
    }

    public void SetCurrentItem(uiItemIcon _itemIcon)
    {
        m_CurrentItem = _itemIcon;
    }

    /// <summary>
    /// Needs m_CurrentItem set beforehand. It also scrolls the icon into view in m_ScrollRect.
    /// </summary>
    public void SelectCurrentItem()
    {
        m_CurrentItem.SetHighLight(true);
        m_CurrentItemID = m_CurrentItem.m_ItemName;
        FTKUI.Instance.m_ItemCardDisplay.Show(m_CurrentItem.m_ItemName, transform, m_CurrentCow, uiItemDetail.Mode.Shop);
        FTKUI.Instance.CheckItemInScrollRect(m_CurrentItem.transform, m_ScrollRect, m_CurrentItem.transform.parent);
    }

    public void DeselectCurrentItem()
    {
        if (m_CurrentItem)
            m_CurrentItem.SetHighLight(false);
    }

    public void BuyCurrentItem()
    {
        // Gold is checked locally, and the purchase is carried out by the shop's owner via RPC
        // with player ID, item, price and auto-equip false. OnServiceUse runs even when the player
        // can't afford the item.
        if (m_CurrentCow.m_CharacterStats.CanAfford(GetShopItemCost(m_CurrentItem.m_ItemName)))
        {
            m_ShopPOI.RPCOwner("BuyItemRPC", new object[] { m_CurrentCow.m_FTKPlayerID, m_CurrentItem.m_ItemName, GetShopItemCost(m_CurrentItem.m_ItemName), false });
        }
        m_CurrentCow.OnServiceUse();
    }

    public void BuyAndEquipCurrentItem()
    {
        if (m_CurrentCow.m_CharacterStats.CanAfford(GetShopItemCost(m_CurrentItem.m_ItemName)))
        {
            bool autoEquip = true;
            // Pipe items are never auto-equipped. The check reads m_CurrentItemID, which matches
            // the icon's item after any selection.
            if (GridEditor.FTK_itembase.IsPipeItem(m_CurrentItemID))
                autoEquip = false;
            m_ShopPOI.RPCOwner("BuyItemRPC", new object[] { m_CurrentCow.m_FTKPlayerID, m_CurrentItem.m_ItemName, GetShopItemCost(m_CurrentItem.m_ItemName), autoEquip });
        }
        m_CurrentCow.OnServiceUse();
    }

    /// <summary>
    /// Each Show adds one ChangeEvent handler, so Show and Hide must alternate. The next Update
    /// then does a full rebuild in buy mode with nothing selected.
    /// </summary>
    public override void Show(ContinueFSM _cfsm)
    {
        base.Show(_cfsm);

        m_Update = true;
        m_ShopPOI = m_ThisHex;
        m_ShopPOI.m_ShopItemStockCurrent.ChangeEvent += StockItemChanged;
        m_LocationTitle.text = m_ShopPOI.GetPOIDisplayValue();
        m_HeaderTitle.text = m_ShopPOI.GetBuyMenuDisplayTitle();
        m_IsStockListChanged = true;
        m_IsStockListFullRefresh = true;
        m_IsSellingToShop = false;
        NoItemSelected();
        m_OkayButton.gameObject.SetActive(true);
    }

    public override void Hide()
    {
        base.Hide();
        m_Update = false;
        // Guarded because m_ShopPOI is null if Show never ran.
        if(m_ShopPOI)
            m_ShopPOI.m_ShopItemStockCurrent.ChangeEvent -= StockItemChanged;
        NoItemSelected();
    }

    /// <summary>
    /// Switches to selling; the next Update rebuilds from the backpack and tries to keep the
    /// selected item by ID.
    /// </summary>
    public void OnSwitchToSell()
    {
        m_IsSellingToShop = true;
        m_IsStockListChanged = true;
        m_IsStockListFullRefresh = true;
    }

    /// <summary>
    /// Switches back to buying with the same full rebuild.
    /// </summary>
    public void OnSwitchToBuy()
    {
        m_IsSellingToShop = false;
        m_IsStockListChanged = true;
        m_IsStockListFullRefresh = true;
    }

    /// <summary>
    /// Requests only an in-place update, unless a full refresh is already pending.
    /// </summary>
    public override void Refresh()
    {
        m_IsStockListChanged = true;
    }
}
