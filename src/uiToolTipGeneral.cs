using UnityEngine;
using UnityEngine.EventSystems;

// A tooltip on a HUD element: a title (m_Info) and a detail line (m_DetailInfo), shown on hover.
public class uiToolTipGeneral : MonoBehaviour, IToolTipInfo, IPointerEnterHandler, IPointerExitHandler
{
    public string m_Info;
    public string m_DetailInfo;
    public Vector2 m_ToolTipOffset;
    public bool m_FollowHoriz;

    public virtual string GetToolTip()
    {
        return m_Info;
    }

    public virtual string GetMoreToolTip()
    {
        return m_DetailInfo;
    }

    public bool IsShowToolTip()
    {
        return gameObject.activeInHierarchy && !string.IsNullOrEmpty(GetToolTip());
    }

    public RectTransform GetRectTransform()
    {
        return GetComponent<RectTransform>();
    }

    public Vector2 GetToolTipOffset()
    {
        return m_ToolTipOffset;
    }

    public bool IsFollowHoriz()
    {
        return m_FollowHoriz;
    }

    public Sprite GetSprite()
    {
        return null;
    }

    public Sprite GetMouseSprite()
    {
        return null;
    }

    public virtual bool IsFocus()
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

    public void OnPointerEnter(PointerEventData _eventData)
    {
        uiToolTipManager.Instance.ClientOnPointerEnter(this, _eventData);
    }

    public void OnPointerExit(PointerEventData _eventData)
    {
        uiToolTipManager.Instance.ClientOnPointerExit(this, _eventData);
    }

    private void OnDisable()
    {
        if (uiToolTipManager.Instance && uiToolTipManager.Instance.m_CurrentToolTip == (IToolTipInfo)this)
        {
            uiToolTipManager.Instance.CloseToolTip();
        }
    }
}
