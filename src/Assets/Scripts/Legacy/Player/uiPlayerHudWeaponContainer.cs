/*
 * HUD weapon slot that draws its item icon to fill the target transform and hides the count and
 * name text. While the object is active it answers tooltip queries with the item's localized name;
 * the other tooltip queries return fixed defaults.
 */
using GridEditor;
using UnityEngine;
using UnityEngine.EventSystems;

public class uiPlayerHudWeaponContainer : uiInventory1ItemContainer, IToolTipInfo
{
    public RectTransform m_RectTransform;
    public Vector2 m_ToolTipOffset;

    /// <summary>
    /// Turns off left-click use and the right-click menu and clears the pointer handler, so right
    /// clicks go to m_BaseRightClick.
    /// </summary>
    new public void Awake()
    {
        base.Awake();
        m_IsLeftClickToUse = false;
        m_IsRightClickMenu = false;
        m_OnRightClickHandler = m_BaseRightClick;
        m_PointerHandler = null;
    }

    public override void SetItemAppearance(uiItemIcon _itemIcon)
    {
        base.SetItemAppearance(_itemIcon);
        m_ItemIcon = _itemIcon;

        _itemIcon.m_CountText.enabled = false;
        _itemIcon.m_NameText.enabled = false;

        // Unlike the belt container, the icon is placed immediately rather than on a later Update,
        // copying the target's world position and size.
        RectTransform rTrans = GetTargetTransform().GetComponent<RectTransform>();
        _itemIcon.m_Image.sprite = (Sprite)FTKHub.Instance.m_ItemIconTable[_itemIcon.m_ItemName];
        _itemIcon.m_Image.rectTransform.position = rTrans.position;
        _itemIcon.m_Image.rectTransform.sizeDelta = rTrans.sizeDelta;
    }

    /// <summary>
    /// The tooltip shows only while this object itself is active.
    /// </summary>
    public bool IsShowToolTip()
    {
        return this.gameObject.activeSelf;
    }

    /// <summary>
    /// Returns an empty string when the slot holds no icon.
    /// </summary>
    public string GetToolTip()
    {
        if (GetItemIcon() != null)
            return GetItemIcon().m_ItemInfo.GetLocalizedName();
        return string.Empty;
    }

    public RectTransform GetRectTransform()
    {
        return m_RectTransform;
    }

    public Vector2 GetToolTipOffset()
    {
        return m_ToolTipOffset;
    }

    public string GetMoreToolTip()
    {
        return null;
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
