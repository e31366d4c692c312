/*
 * A play-screen button configured at runtime through Initialize. Initialize sets its label, a
 * click action that receives the stored data, and a function that produces hover text. Selecting
 * it shows that text localized in m_InfoText, and deselecting clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

//6-7-17 This now handles all 4 types of play menu buttons (Quickplay, Create game, etc.) See constructor Initialize.
public class uiFTKGameModeButton : uiFTKButton
{
    public Text m_InfoText;
    public delegate string GetInfoText(object t);
    private GetInfoText m_GetInfoTextFunc = null;


    public object m_Data;
    private System.Action<object> m_ClickAction;

    // super  awkward to do, but the way the play screen was built
    public void Initialize(string _displayName, System.Action<object> _action, GetInfoText _getInfoFunc, object _data)
    {
        m_OnSelect = new SelectableDelegate(OnHoverDifficulty);
        m_OnDeselect = new SelectableDelegate(OnHoverOff);
        m_Data = _data;
        m_ClickAction = _action;


        m_GetInfoTextFunc = _getInfoFunc;

        // The cast requires the underlying selectable to be a Button.
        Button button = (Button)m_UnitySelectable;

        // The lambda reads m_ClickAction and m_Data at click time, so later changes apply. Each
        // Initialize call adds another listener, though.
        button.onClick.AddListener(() => { m_ClickAction(m_Data); });

        // Labels the first Text found on this object or its children.
        GetComponentInChildren<Text>().text =_displayName;
    }

    public void OnUseButton()
    {
        Debug.Log("OnUseButton");
    }

    public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
    }
        
    public void OnHoverDifficulty()
    {
        // Does nothing unless both a text function and a target Text are set. The function's
        // result is used as the localization key.
        if (m_GetInfoTextFunc != null)
            if (m_InfoText != null)
                m_InfoText.text = FTKHub.Localized<Google2u.TextInfo>(m_GetInfoTextFunc(m_Data));
    }

    public void OnHoverOff()
    {
        if (m_InfoText != null)
            m_InfoText.text = string.Empty;
    }
}
