/*
 * Shows a global message panel in one of two modes: a single message that ends in UseOkayButton,
 * or a yes/no choice that ends in UseYesButton or UseNoButton. Either Initialize call stores the
 * receivers and the text. A coroutine then waits the given delay before it shows the panel and
 * takes input by click-anywhere or by focus. Each button handler notifies its receiver and then
 * calls ResetMessage, which clears every receiver and hides the panel for the next message.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class uiGlobalMessageHUD : FTKInputFocus, uiWorldSpaceZoom.IWorldSpaceZoom {
    public delegate void MessageCallBack();

    MessageCallBack m_MessageCallBack;

    PlayMakerFSM m_ReceivingFSM;
    ContinueFSM m_ContinueFSM;
    ContinueFSM m_YesFSM;
    ContinueFSM m_NoFSM;
    HutongGames.PlayMaker.Fsm m_FSM;
    string m_ExpectedEvent;

    public RectTransform m_ClickToContinue;
    public FTKClickAnywhereFocus m_ClickAnywhere;

    public RectTransform m_ChoiceButtonPanel;

    public Button m_YesButton;
    public Button m_NoButton;

    public Text m_Message;

    public RectTransform m_MessagePanel;

    public uiWorldSpaceZoom m_WorldSpaceZoom;

    bool m_IsClickAnywhere;

    [NonSerialized] public bool m_IsFullyOpened = false;

    /// <summary>
    /// _enableButton picks click-anywhere dismissal, which ends in UseOkayButton, over plain input
    /// focus; _isOnlyLocal forces the button prompt to the local player.
    /// </summary>
    public void InitializeMessage(string _message, ContinueFSM _receiver, float _delay, FTKInput.InputMode _inputMode, bool _enableButton, bool _isOnlyLocal = false) {
        m_IsFullyOpened = false;
        m_InputMode = _inputMode;
        m_ContinueFSM = _receiver;
        m_Message.text = _message;
        m_IsClickAnywhere = _enableButton;
        m_ChoiceButtonPanel.gameObject.SetActive(false);
        m_ButtonPromptTag.m_AlwaysLocalPrompt = _isOnlyLocal;
        m_ClickAnywhere.UpdateButtonPrompt();
        StartCoroutine(ActivateMessagePanel(_delay));
    }

    /// <summary>
    /// Yes/no mode always takes input focus instead of click-anywhere, and it hides the
    /// click-to-continue marker, which ResetMessage shows again.
    /// </summary>
    public void InitializeChoiceMessage(string _message, ContinueFSM _yes, ContinueFSM _no, float _delay) {
        m_IsFullyOpened = false;
        m_InputMode = FTKInput.InputMode.InGameUI;
        m_YesFSM = _yes;
        m_NoFSM = _no;
        m_Message.text = _message;
        m_IsClickAnywhere = false;
        m_ClickToContinue.gameObject.SetActive(false);
        m_ChoiceButtonPanel.gameObject.SetActive(true);
        m_ButtonPromptTag.m_AlwaysLocalPrompt = false;
        StartCoroutine(ActivateMessagePanel(_delay));
    }

    IEnumerator ActivateMessagePanel(float _delay) {
        float time = 0;
        // The do-while waits at least one frame even for a zero delay, and summing Time.deltaTime
        // makes the delay follow scaled game time.
        do {
            time += Time.deltaTime;
            yield return null;
        } while (time < _delay);

        m_MessagePanel.gameObject.SetActive(true);
        if (m_IsClickAnywhere) {
            m_ClickAnywhere.Activate(new ContinueFSM(UseOkayButton, ContinueFSM.WaitClients.Self), true, true);
        }
        else {
            FTKInput.Instance.SetFocus(this);
        }

        // The yes and no buttons are registered as selectables only when the choice panel is
        // showing.
        if (m_ChoiceButtonPanel.gameObject.activeSelf) {
            AddSelectables(m_YesButton.GetComponent<uiFTKButton>());
            AddSelectables(m_NoButton.GetComponent<uiFTKButton>());
            SetFirstSelect();
        }

        AudioManager.Instance.AudioEvent("Play_gui_ex_text_dsplay", null);
    }

    /// <summary>
    /// Implements the zoom callback; every Initialize call and ResetMessage clear this flag again.
    /// </summary>
    public void ZoomInFinished() {
        m_IsFullyOpened = true;
    }

    void ResetMessage() {
        m_ReceivingFSM = null;
        m_FSM = null;
        m_MessageCallBack = null;
        m_ContinueFSM = null;
        m_YesFSM = null;
        m_NoFSM = null;
        m_Message.text = string.Empty;
        m_ClickToContinue.gameObject.SetActive(true);
        m_ChoiceButtonPanel.gameObject.SetActive(false);
        m_ClickAnywhere.gameObject.SetActive(false);
        m_MessagePanel.gameObject.SetActive(false);
        m_IsFullyOpened = false;
    }

    /// <summary>
    /// Only the first non-null receiver is notified, in the order ContinueFSM, receiving FSM, raw
    /// FSM, callback. The reset afterwards drops all of them, so a second click reaches none.
    /// </summary>
    public void UseOkayButton() {
        if (m_ContinueFSM != null) {
            m_ContinueFSM.Continue(null);
        }
        else if (m_ReceivingFSM != null) {
            m_ReceivingFSM.SendEvent(m_ExpectedEvent);
        }
        else if (m_FSM != null) {
            m_FSM.Event(m_ExpectedEvent);
        }
        else if (m_MessageCallBack != null) {
            m_MessageCallBack();
        }
        ResetMessage();
    }

    /// <summary>
    /// Expects m_YesFSM and m_NoFSM to have been set by InitializeChoiceMessage; the continuation
    /// runs before the reset clears them.
    /// </summary>
    public void UseYesButton() {
        m_YesFSM.Continue(null);
        ResetMessage();
    }

    public void UseNoButton() {
        m_NoFSM.Continue(null);
        ResetMessage();
    }
}
