/*
 * An encounter sub-panel button whose actions come from m_ButtonInfo. Clicks, select and deselect
 * call methods on the owning panel by name through SendMessage. Lock state dims the button and
 * blocks these calls. SetAsCharacterAbility switches the look to ability styling.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Google2u;
using GridEditor;
using UnityEngine.EventSystems;
using FullInspector;

public class uiPoiButton : uiFTKButton
{
	[NonSerialized]
	public SubPanelBaseBase m_Owner;

	[NonSerialized]
	public SubPanelBaseBase.ButtonInfo m_ButtonInfo;

	[NonSerialized]
	public CanvasGroup m_CanvasGroup;

	[NonSerialized]
	public Button m_Button;

	[NonSerialized]
	public Text m_ButtonText;

	[NonSerialized]
	public bool m_ButtonLock;

	[NonSerialized]
	public FTKSelectable m_Selectable;

	public override void Awake()
	{
		base.Awake();
		m_CanvasGroup = GetComponent<CanvasGroup>();
		m_Button = GetComponent<Button>();
		m_ButtonText = GetComponentInChildren<Text>();
		// Wires the handlers only when no selectable is set yet, so they are not assigned again.
		if (m_Selectable == null)
		{
			m_Selectable = this;
			m_Selectable.m_OnDeselect = OnDeselect;
			m_Selectable.m_OnSelect = OnSelect;
			m_Selectable.AssignButtonClickAction(OnLeftClick);
			m_Selectable.m_OnRightClick = OnRightClick;
		}
	}

	private void OnEnable()
	{
		// When the button becomes enabled while already selected under the mouse, its enter
		// function runs again, since no new select event would arrive.
		if (FTKUI.IsMouseOverUI() && EventSystem.current.currentSelectedGameObject == base.gameObject && !m_ButtonLock && !string.IsNullOrEmpty(m_ButtonInfo.m_EnterFunc))
		{
			m_Owner.SendMessage(m_ButtonInfo.m_EnterFunc);
		}
	}

	public void SetTextDisplay()
	{
		string text = string.Empty;
		if (string.IsNullOrEmpty(m_ButtonInfo.m_DisplayAs))
		{
			// With no display key, the button type name wrapped in exclamation marks is shown
			// instead of localized text.
			text = "!" + m_ButtonInfo.m_ButtonType.ToString() + "!";
		}
		else
		{
			text = FTKHub.Localized<TextMenu>(m_ButtonInfo.m_DisplayAs);
		}
		m_ButtonText.text = text;
	}

	public void OnLeftClick()
	{
		if (!m_ButtonLock)
		{
			if (m_ButtonInfo.m_SendArgument)
			{
				// When m_SendArgument is set, the integer argument is passed along with the method
				// name.
				m_Owner.SendMessage(m_ButtonInfo.m_Func, m_ButtonInfo.m_Arguments.m_Int);
			}
			else
			{
				m_Owner.SendMessage(m_ButtonInfo.m_Func);
			}
			// Steps run in order: the owner method, floating text from the label, locking every
			// button for slot buttons, then reporting the chosen action.
			m_Owner.CurrentCow.SpawnHudText(m_ButtonText.text);
			if (m_ButtonInfo.m_SlotButton)
			{
				m_Owner.SetAllButtonLock(true);
			}
			MessageCoordinator.Instance.SelectEncounterAction(m_ButtonInfo.m_ButtonType);
		}
	}

	public void OnRightClick()
	{
		if (m_ButtonInfo.m_SlotButton && !m_ButtonLock)
		{
			m_Owner.FocusSlot();
		}
	}

	public void SetButtonLock(bool _lock)
	{
		if (_lock)
		{
			// Locked buttons are drawn at half opacity, and the Button is made non-interactable
			// too.
			m_CanvasGroup.alpha = 0.5f;
		}
		else
		{
			m_CanvasGroup.alpha = 1f;
		}
		m_ButtonLock = _lock;
		m_Button.interactable = !_lock;
	}

	public void SetAsCharacterAbility(bool _ability)
	{
		Button component = GetComponent<Button>();
		if (_ability)
		{
			component.spriteState = FTKUI.Instance.m_ButtonAbility;
			// The pressed sprite is used as the resting image for both styles.
			component.GetComponent<Image>().sprite = FTKUI.Instance.m_ButtonAbility.pressedSprite;
			m_ButtonText.color = VisualParams.Instance.m_ColorTints.m_Gold;
		}
		else
		{
			component.spriteState = FTKUI.Instance.m_ButtonGeneric;
			component.GetComponent<Image>().sprite = FTKUI.Instance.m_ButtonGeneric.pressedSprite;
			m_ButtonText.color = Color.white;
		}
	}

	public void OnSelect()
	{
		// Select is ignored until the owner's zoom has finished, or while the button is locked.
		if (m_Owner.m_ZoomFinished && !m_ButtonLock)
		{
			m_Owner.CurrentCow.FocusInterrupt(m_Owner);
			if (!string.IsNullOrEmpty(m_ButtonInfo.m_EnterFunc))
			{
				m_Owner.SendMessage(m_ButtonInfo.m_EnterFunc);
			}
		}
	}

	public void OnDeselect()
	{
		if (!m_ButtonLock && !string.IsNullOrEmpty(m_ButtonInfo.m_ExitFunc))
		{
			m_Owner.SendMessage(m_ButtonInfo.m_ExitFunc);
		}
	}

	public override bool IsShowFocusCursor()
	{
		// Only unlocked slot buttons show the focus cursor.
		return m_ButtonInfo.m_SlotButton && !m_ButtonLock;
	}
}
