/*
 * Shows a talking-head message panel with a portrait, speaker name, title and text, then closes it
 * and notifies whatever is waiting. InitializeMessage fills the panel, decides whether clicking
 * may close it, and starts a coroutine that opens the panel after a delay. That coroutine zooms
 * the panel in, low during an engage message and high otherwise, and plays an optional sound.
 * ZoomInFinished, from the implemented zoom interface, marks the panel fully open and, if
 * clickable, arms click-anywhere focus bound to UseOkayButton. Closing waits m_DeactivateDelay,
 * runs OkayButton to continue FSMs and notify the client and callback, clears state and hides the
 * panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class uiPortraitMessageHud : FTKClickAnywhereFocus, uiWorldSpaceZoom.IWorldSpaceZoom
{
    public Image m_Portrait;

    public Text m_Speaker;

    public Text m_SpeakerTitle;

    public Text m_Message;

    public RectTransform m_MessagePanel;

    public uiWorldSpaceZoom m_WorldSpaceZoom;

    /// <summary>
    /// InitializeMessage always sets this to true. When it is false, UseOkayButton only forwards to
    /// the client's DialogYes and leaves the panel open.
    /// </summary>
    [NonSerialized]
    public bool m_CloseOnOkay;

    public float m_DeactivateDelay = 0.1f;

    /// <summary>
    /// If set, this FSM receives m_ExpectedEvent when the message closes.
    /// </summary>
    private PlayMakerFSM m_ReceivingFSM;

    private ContinueFSM m_ContiueFSM;

    private string m_ExpectedEvent;

    /// <summary>
    /// Cleared by OkayButton after DialogYes is called. It must be set whenever m_CloseOnOkay is
    /// false.
    /// </summary>
    private uiPortraitMessageHud.IClient m_Client;

    private Action m_OnMessageClosed;

    private bool m_Clickable;

    [NonSerialized]
    public bool m_IsFullyOpened;

    public uiPortraitMessageHud()
    {
    }

    public void InitializeMessage(GridEditor.FTK_talkingHead _ID, string _message, Action _onMessageClosed, float _delay, bool _showButton, bool _interactableButton, GameObject _zoomFrom, string _audioEvent)
    {
        m_IsFullyOpened = false;
        m_OnMessageClosed = _onMessageClosed;
        m_Portrait.sprite = _ID.m_Portrait;
        m_Speaker.text = _ID.GetDisplayName();
        m_SpeakerTitle.text = _ID.GetDisplayTitle();
        m_Message.text = _message;
        // The panel is clickable only when the button is both shown and interactable; a hidden
        // button never makes it clickable.
        if (_showButton)
        {
            m_Clickable = _interactableButton;
        }
        else
        {
            m_Clickable = false;
        }
        m_CloseOnOkay = true;
        UpdateButtonPrompt();
        StartCoroutine(ActivateMessagePanel(_delay, _zoomFrom, _audioEvent));
    }

    public bool IsMessagePanelOpen()
    {
        return m_MessagePanel.gameObject.activeSelf;
    }

    private IEnumerator ActivateMessagePanel(float _delay, GameObject _zoomFrom, string _audioEvent)
    {
        float time = 0f;
        // The do-while always waits at least one frame, even when the delay is 0.
        do
        {
            time += Time.deltaTime;
            yield return null;
        }
        while (time < _delay);
        m_MessagePanel.gameObject.SetActive(true);
        // A low zoom is used only while the message loop FSM is enabled and an engage message is
        // active.
        if (MessagePresenter.Instance.m_MessageLoopFSM.enabled && MessagePresenter.Instance.m_IsEngageMessage)
        {
            m_WorldSpaceZoom.StartZoom(_zoomFrom, uiWorldSpaceZoom.VerticalPos.Low, false);
        }
        else
        {
            m_WorldSpaceZoom.StartZoom(_zoomFrom, uiWorldSpaceZoom.VerticalPos.High, false);
        }
        if (!string.IsNullOrEmpty(_audioEvent))
        {
            AudioManager.Instance.AudioEvent(_audioEvent, null);
        }
        yield break;
    }

    public void ZoomInFinished()
    {
        m_IsFullyOpened = true;
        if (m_Clickable)
        {
            Activate(new ContinueFSM(new Action(UseOkayButton), ContinueFSM.WaitClients.Self));
        }
    }

    private IEnumerator DeactivateMessagePanel(float _delay, DeactivateFinished _deactiveFinished)
    {
        // The panel stops counting as fully open at once, although it is hidden only after the
        // delay.
        m_IsFullyOpened = false;
        float time = 0f;
        do
        {
            time += Time.deltaTime;
            yield return null;
        }
        while (time < _delay);
        if (_deactiveFinished != null)
        {
            // The finish callback runs before the panel is hidden.
            _deactiveFinished();
        }
        m_MessagePanel.gameObject.SetActive(false);
        yield break;
    }

    public void UseOkayButton()
    {
        if (m_CloseOnOkay)
        {
            StartCoroutine(DeactivateMessagePanel(m_DeactivateDelay, new DeactivateFinished(OkayButton)));
        }
        else
        {
            m_Client.DialogYes();
        }
    }

    public void CloseManually()
    {
        // Hides the panel without OkayButton, so no FSM is continued, no client or callback is
        // notified, and stored state stays until the next InitializeMessage.
        StartCoroutine(DeactivateMessagePanel(m_DeactivateDelay, null));
    }

    private void OkayButton()
    {
        // Order on close: continue the FSM, send the FSM event, notify the client, clear it, run
        // the closed callback, then reset the remaining fields.
        if (m_ContiueFSM != null)
        {
            m_ContiueFSM.Continue();
        }
        if (m_ReceivingFSM)
        {
            m_ReceivingFSM.SendEvent(m_ExpectedEvent);
        }
        if (m_Client != null)
        {
            m_Client.DialogYes();
        }
        m_Client = null;
        if (m_OnMessageClosed != null)
        {
            m_OnMessageClosed();
        }
        ResetMessage();
    }

    public void EnableButton()
    {
        // Arms click-to-close regardless of m_Clickable, so a caller can enable it after the
        // message opened.
        Activate(new ContinueFSM(new Action(UseOkayButton), ContinueFSM.WaitClients.Self));
    }

    private void ResetMessage()
    {
        m_ContiueFSM = null;
        m_ReceivingFSM = null;
        m_OnMessageClosed = null;
        m_ExpectedEvent = string.Empty;
    }

    /// <summary>
    /// Of these members, this class calls only DialogYes.
    /// </summary>
    public interface IClient
    {
        bool IsEnableYes();

        void DialogYes();

        void DialogNo();
    }

    private delegate void DeactivateFinished();
}
