/*
 * Shows a highlight image while the button is selected. The image is hidden at Awake, and the
 * select and deselect delegates toggle it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class uiFTKHudButton : uiFTKButton, IPointerEnterHandler, IPointerExitHandler
{
    public Image m_HighLight;

    public override void Awake()
    {
        base.Awake();
        m_OnSelect = new SelectableDelegate(OnSelect);
        m_OnDeselect = new SelectableDelegate(OnDeselect);

        m_HighLight.enabled = false;
    }

    public void OnSelect()
    {
        m_HighLight.enabled = true;
    }

    public void OnDeselect()
    {
        m_HighLight.enabled = false;
    }
}
