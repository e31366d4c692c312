/*
 * Sets empty hover handlers as its select and deselect delegates in Start, and its click override
 * only calls the base. m_OnlineWarning is not read in this code.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

//6-7-15 Do not use. Use uiFTKGameModeButton.
public class uiFTKPlayScreenButton : uiFTKButton
{
    public bool m_OnlineWarning;    //Used in VQ

    private void Start()
    {
        m_OnSelect = new SelectableDelegate(OnHover);
        m_OnDeselect = new SelectableDelegate(OnHoverOff);
    }
    

    public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
    }

    public void OnHover()
    {
    }

    public void OnHoverOff()
    {

    }
}
