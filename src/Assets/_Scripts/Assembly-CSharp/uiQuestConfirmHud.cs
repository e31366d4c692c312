/*
 * Shows a quest confirmation panel with a header and the quest's one-line description, then
 * continues a waiting ContinueFSM once the player confirms. InitializeMessage stores the input
 * mode, quest and FSM, starts story quests that have no start message, and after a delay opens the
 * panel with a sound and a high zoom. ZoomInFinished marks the panel open, arms click-anywhere
 * confirmation if allowed and plays an objective sound. UseOkayButton waits m_DeactivateDelay,
 * continues the FSM and then hides the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class uiQuestConfirmHud : FTKClickAnywhereFocus, uiWorldSpaceZoom.IWorldSpaceZoom
{
    public Text m_MessageHeader;

    public Text m_Message;

    public RectTransform m_MessagePanel;

    public uiWorldSpaceZoom m_WorldSpaceZoom;

    private ContinueFSM m_ContinueFSM;

    private Quest m_Quest;

    private bool m_ClickEnable;

    [NonSerialized]
    public bool m_IsFullyOpened;

    public float m_DeactivateDelay = 0.1f;

    public uiQuestConfirmHud()
    {
    }

    public void InitializeMessage(FTKInput.InputMode _inputMode, Quest _quest, string _messageHeader, bool _enableOkButton, ContinueFSM _cfsm, float _delay)
    {
        m_InputMode = _inputMode;
        m_Quest = _quest;
        m_ContinueFSM = _cfsm;
        m_MessageHeader.text = _messageHeader;
        m_Message.text = _quest.GetLocalizedOneLineDesc();
        UpdateButtonPrompt();
        m_ClickEnable = _enableOkButton;
        // Only story quests without a start message are commenced here, at the moment the panel is
        // set up.
        if (m_Quest.IsStoryQuest() && !m_Quest.HasStartQuestMessage())
        {
            m_Quest.Commence();
        }
        m_IsFullyOpened = false;
        StartCoroutine(ActivateMessagePanel(_delay));
    }

    public bool IsMessagePanelOpen()
    {
        return m_MessagePanel.gameObject.activeSelf;
    }

    private IEnumerator ActivateMessagePanel(float _delay)
    {
        float time = 0f;
        do
        {
            time += Time.deltaTime;
            yield return null;
        }
        while (time < _delay);
        m_MessagePanel.gameObject.SetActive(true);
        AudioManager.Instance.AudioEvent("Play_gui_ex_text_dsplay", null);
        m_WorldSpaceZoom.StartZoom(null, uiWorldSpaceZoom.VerticalPos.High, false);
        yield break;
    }

    public void ZoomInFinished()
    {
        m_IsFullyOpened = true;
        if (m_ClickEnable)
        {
            Activate(new ContinueFSM(new Action(UseOkayButton), ContinueFSM.WaitClients.Self));
        }
        AudioManager.Instance.AudioEvent("Play_gui_ex_quest_objective", null);
    }

    private IEnumerator DeactivateMessagePanel(float _delay, DeactivateFinished _deactiveFinished)
    {
        m_IsFullyOpened = false;
        float time = 0f;
        do
        {
            time += Time.deltaTime;
            yield return null;
        }
        while (time < _delay);
        // The callback runs before the panel is hidden; the only caller passes OkayButton.
        _deactiveFinished();
        m_MessagePanel.gameObject.SetActive(false);

        yield break;
    }

    public void UseOkayButton()
    {
        StartCoroutine(DeactivateMessagePanel(m_DeactivateDelay, new DeactivateFinished(OkayButton)));
    }

    private void OkayButton()
    {
        if (m_ContinueFSM != null)
        {
            m_ContinueFSM.Continue();
        }
        // Clearing the FSM means a second confirm finds nothing to continue, so the FSM advances
        // only once per message.
        m_ContinueFSM = null;
    }

    private delegate void DeactivateFinished();
}
