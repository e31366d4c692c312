/*
 * A base button that plays audio on click and on hover. It uses its own event when one is set and
 * nonzero, and otherwise the menu's default click or hover sound. Subclasses extend it by
 * overriding these handlers or by setting the select and deselect delegates.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class uiFTKButton : FTKSelectable, IPointerClickHandler, IPointerEnterHandler
{
    static public string OK_BUTTON = "Ok";
    static public string OK_SUBMIT = "UISubmit";
    static public string OK_CANCEL = "UICancel";

	public ButtonType m_Type;
    public ControllerUsage m_ControlBy;
    public AkEventID m_ClickSound;
    public AkEventID m_OverSound;


    public enum ButtonType  //was 'Type', but this collided with standard type below (Got weird error)
    {
        Selectable = 0,        
        ModalOk,
        ModalCancel,
    };

    public enum ControllerUsage
    {
        AnyOne = 0,
        CurrentPlayer,
    };

    public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
        // A missing sound reference and an event ID of 0 both mean none is configured, so the
        // default menu sound plays.
        if (m_ClickSound != null && m_ClickSound.m_EventID != 0)
            AudioManager.Instance.AudioEvent(m_ClickSound.m_EventID, null);
        else
            AudioManager.Instance.MainMenuButtonClick();
    }

    public override void OnPointerEnter(PointerEventData eventData)
    { 
        base.OnPointerEnter(eventData);
        if (m_OverSound != null && m_OverSound.m_EventID != 0)
            AudioManager.Instance.AudioEvent(m_OverSound.m_EventID, null);
        else
            AudioManager.Instance.MainMenuButtonOver();
    }
}
