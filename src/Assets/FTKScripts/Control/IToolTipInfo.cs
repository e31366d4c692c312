using UnityEngine;

// What the tooltip manager asks of anything that shows a tooltip.
public interface IToolTipInfo
{
    bool IsShowToolTip();
    string GetToolTip();
    string GetMoreToolTip();
    RectTransform GetRectTransform();
    Vector2 GetToolTipOffset();
    bool IsFollowHoriz();
    Sprite GetSprite();
    Sprite GetMouseSprite();
    bool IsFocus();
    uiPoiButton GetPoiButton();
    uiBattleButton GetBattleButton();
}
