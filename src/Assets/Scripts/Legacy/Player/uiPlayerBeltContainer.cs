/*
 * Belt slot container. Setting an icon's appearance raises a layout flag, and the next Update uses
 * it to move every icon onto the position and size of its slot.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using GridEditor;

public class uiPlayerBeltContainer : uiPlayerItemContainerBase
{
    public RectTransform[] m_BeltSlots = null;

    protected bool m_UpdateLayout;

    /// <summary>
    /// Belt items are used with a left click, offer a right-click menu, and can be used while in
    /// menus.
    /// </summary>
    public void Awake()
    {
        base.Awake();
        m_IsLeftClickToUse = true;
        m_IsRightClickMenu = true;
        m_IsUseInMenu = true;

        m_UpdateLayout = false;
    }

    public override void SetItemAppearance(uiItemIcon _itemIcon)
    {
        base.SetItemAppearance(_itemIcon);
        _itemIcon.m_Image.sprite = (Sprite)FTKHub.Instance.m_ItemIconTable[_itemIcon.m_ItemName];
        m_UpdateLayout = true;
    }

    protected override void Update()
    {
        base.Update();
        if (m_UpdateLayout)
        {
            // Only the first icon found under each slot is moved, and empty slots are skipped.
            foreach (RectTransform rTrans in m_BeltSlots)
            {
                uiItemIcon icon = rTrans.GetComponentInChildren<uiItemIcon>();
                if (icon)
                {
                    icon.m_Image.rectTransform.position = rTrans.position;
                    icon.m_Image.rectTransform.sizeDelta = rTrans.sizeDelta;
                }
            }
            m_UpdateLayout = false;
        }
    }
}
