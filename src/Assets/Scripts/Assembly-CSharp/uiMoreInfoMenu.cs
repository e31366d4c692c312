/*
 * Shows a header-and-message panel after a delay and holds a ContinueFSM until the panel is
 * dismissed. Once open, it registers UseOkayButton through Activate as its click-anywhere
 * continuation. Dismissing the panel waits m_DeactivateDelay, runs the stored continuation once
 * and hides the panel. Opening a message while movement is tracking stops the tracking.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class uiMoreInfoMenu : FTKClickAnywhereFocus
{
	private delegate void DeactivateFinished();

	public float m_DeactivateDelay = 0.1f;
	public Text m_MessageHeader;
	public Text m_Message;
	public RectTransform m_MessagePanel;

	private ContinueFSM m_ContinueFSM;
	private static uiMoreInfoMenu guiMoreInfoMenu;

	/// <summary>
	/// Lazily finds the scene instance and caches it; the lookup is repeated while the result is
	/// null.
	/// </summary>
	public static uiMoreInfoMenu Instance
	{
		get
		{
			if (guiMoreInfoMenu == null)
			{
				guiMoreInfoMenu = UnityEngine.Object.FindObjectOfType<uiMoreInfoMenu>();
			}
			return guiMoreInfoMenu;
		}
	}

	public void InitializeMessage(string _messageHeader, bool _enableOkButton, string _message, ContinueFSM _cfsm, float _delay)
	{
		m_ContinueFSM = _cfsm;
		m_MessageHeader.text = _messageHeader;
		m_Message.text = _message;
		StartCoroutine(ActivateMessagePanel(_delay));
		AudioManager.Instance.AudioEvent("Play_gui_ex_text_dsplay");
		// Stops movement tracking and sends "MoreInfo" to the movement FSM, but only when that FSM
		// is in the "Tracking" state.
		if (Movement.Instance.m_MovementFSM.ActiveStateName == "Tracking")
		{
			Movement.Instance.StopTracking();
			Movement.Instance.m_MovementFSM.SendEvent("MoreInfo");
		}
	}

	public bool IsMessagePanelOpen()
	{
		return m_MessagePanel.gameObject.activeSelf;
	}

	private IEnumerator ActivateMessagePanel(float _delay)
	{
		float time = 0f;
		// The do-while yields at least one frame, even when _delay is 0.
		do
		{
			time += Time.deltaTime;
			yield return null;
		}
		while (time < _delay);
		m_MessagePanel.gameObject.SetActive(true);
		UpdateButtonPrompt();
		Activate(new ContinueFSM(UseOkayButton, ContinueFSM.WaitClients.Self), true, true);
	}

	/// <summary>
	/// Hides the panel and closes the click-anywhere focus without running the stored continuation.
	/// </summary>
	public void ForceClose()
	{
		if (IsMessagePanelOpen())
		{
			m_MessagePanel.gameObject.SetActive(false);
			FTKClickAnywhere.Instance.Close();
		}
	}

	private IEnumerator DeactivateMessagePanel(float _delay, DeactivateFinished _deactiveFinished)
	{
		float time = 0f;
		do
		{
			time += Time.deltaTime;
			yield return null;
		}
		while (time < _delay);
		// The continuation runs before the panel is deactivated.
		_deactiveFinished();
		m_MessagePanel.gameObject.SetActive(false);
	}

	public void UseOkayButton()
	{
		StartCoroutine(DeactivateMessagePanel(m_DeactivateDelay, OkayButton));
	}

	private void OkayButton()
	{
		if (m_ContinueFSM != null)
		{
			m_ContinueFSM.Continue();
		}
		// Cleared so that a repeated dismiss cannot continue the same FSM twice.
		m_ContinueFSM = null;
	}

	private void OnCancelFunc()
	{
		UseOkayButton();
	}
}
