/*
 * Bridges Unity pointer events and controller focus for one UI element. Awake caches the
 * Selectable on the same object, which the other methods dereference, and remembers its normal
 * sprite. Setup links an FTKInputFocus; without it the multiplayer character-select visuals,
 * dropdown tracking and pointer bookkeeping are skipped. Hover marks the element selected through
 * FTKInput, Select and Deselect run the owner's callbacks, and SetGraphicState redraws the element
 * by hand to match the Selectable's transition type.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FTKSelectable : MonoBehaviour, IPointerClickHandler, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler
{
	public bool m_CanClickAnywhere;

	public FTKSelectable.SelectableDelegate m_OnSelect;

	public FTKSelectable.SelectableDelegate m_OnDeselect;

	public FTKSelectable.SelectableDelegate m_OnRightClick;

	public FTKInputFocus m_InputFocus;

	public Selectable m_UnitySelectable;

	public Sprite m_NormalSprite;

	/// <summary>
	/// When set, hovering still selects the element but does not record it as the input focus's
	/// pointer selection.
	/// </summary>
	public bool m_MouseOnly;

	/// <summary>
	/// Marks the element as sitting in a scrolling list, so Select asks FTKUI to check it against
	/// the enclosing ScrollRect.
	/// </summary>
	public bool m_IsListItem;

	[NonSerialized]
	public bool m_Focusible;

	public virtual void Awake()
	{
		this.m_UnitySelectable = base.GetComponent<Selectable>();
		if (this.m_UnitySelectable.transition == Selectable.Transition.ColorTint)
		{
		}
		else if (this.m_UnitySelectable.transition == Selectable.Transition.SpriteSwap)
		{
			// Unity's SpriteState holds no normal sprite, so the starting sprite is kept for
			// SetGraphicState to restore.
			this.m_NormalSprite = this.m_UnitySelectable.image.sprite;
		}
	}

	/// <summary>
	/// Lets controller input fire the same onClick listeners a mouse click would; does nothing if
	/// the selectable has no Button.
	/// </summary>
	public void OnControllerClick()
	{
		Button component = this.m_UnitySelectable.GetComponent<Button>();
		if (component)
		{
			if (component.onClick != null)
			{
				component.onClick.Invoke();
			}
		}
	}

	public void AssignButtonClickAction(UnityAction a)
	{
		base.GetComponent<Button>().onClick.AddListener(a);
	}

	public void Setup(FTKInputFocus _if)
	{
		this.m_InputFocus = _if;
	}

	/// <summary>
	/// Applies a state directly to the image or Animator according to the Selectable's transition
	/// mode, so the look can be set outside Unity's own event-driven transitions. With
	/// Transition.None nothing changes.
	/// </summary>
	public void SetGraphicState(FTKSelectable.GraphicState _s)
	{
		if (this.m_UnitySelectable.transition == Selectable.Transition.ColorTint)
		{
			if (_s == FTKSelectable.GraphicState.Normal)
			{
				this.m_UnitySelectable.image.color = this.m_UnitySelectable.colors.normalColor;
			}
			else if (_s == FTKSelectable.GraphicState.Highlight)
			{
				this.m_UnitySelectable.image.color = this.m_UnitySelectable.colors.highlightedColor;
			}
			else if (_s == FTKSelectable.GraphicState.Pressed)
			{
				this.m_UnitySelectable.image.color = this.m_UnitySelectable.colors.pressedColor;
			}
			else if (_s == FTKSelectable.GraphicState.Disabled)
			{
				this.m_UnitySelectable.image.color = this.m_UnitySelectable.colors.disabledColor;
			}
		}
		else if (this.m_UnitySelectable.transition == Selectable.Transition.SpriteSwap)
		{
			if (_s == FTKSelectable.GraphicState.Normal)
			{
				this.m_UnitySelectable.image.sprite = this.m_NormalSprite;
			}
			else if (_s == FTKSelectable.GraphicState.Highlight)
			{
				this.m_UnitySelectable.image.sprite = this.m_UnitySelectable.spriteState.highlightedSprite;
			}
			else if (_s == FTKSelectable.GraphicState.Pressed)
			{
				this.m_UnitySelectable.image.sprite = this.m_UnitySelectable.spriteState.pressedSprite;
			}
			else if (_s == FTKSelectable.GraphicState.Disabled)
			{
				this.m_UnitySelectable.image.sprite = this.m_UnitySelectable.spriteState.disabledSprite;
			}
		}
		else if (this.m_UnitySelectable.transition == Selectable.Transition.Animation)
		{
			// Requires an Animator on the same object with states named Normal, Highlighted,
			// Pressed and Disabled.
			if (_s == FTKSelectable.GraphicState.Normal)
			{
				this.m_UnitySelectable.GetComponent<Animator>().Play ("Normal");
			}
			else if (_s == FTKSelectable.GraphicState.Highlight)
			{
				this.m_UnitySelectable.GetComponent<Animator>().Play("Highlighted");
			}
			else if (_s == FTKSelectable.GraphicState.Pressed)
			{
				this.m_UnitySelectable.GetComponent<Animator>().Play("Pressed");
			}
			else if (_s == FTKSelectable.GraphicState.Disabled)
			{
				this.m_UnitySelectable.GetComponent<Animator>().Play("Disabled");
			}
		}
	}

	public virtual void OnPointerClick(PointerEventData eventData)
	{
		// Only the left button is handled; RightClick is never reached from here.
		if (eventData.button == PointerEventData.InputButton.Left)
		{
			this.LeftClick();
		}
	}

	public virtual void OnPointerEnter(PointerEventData eventData)
	{
		// Hover is ignored entirely while FTKInput.m_WaitingForPopup is set.
		if (FTKInput.Instance.m_WaitingForPopup)
		{
			return;
		}
		if (this.m_UnitySelectable.IsInteractable())
		{
			VisualParams.Instance.SetCursor(this.IsShowFocusCursor());
			FTKInput.SetSelected(this);
			if (!this.m_MouseOnly && this.m_InputFocus)
			{
				this.m_InputFocus.m_PointerSelected = this;
			}
		}
	}

	public virtual void OnPointerExit(PointerEventData eventData)
	{
		// Unlike enter, exit also runs for non-interactable elements and while a popup is pending,
		// and always clears the focus's m_NewSelected and resets the cursor.
		if (this.m_InputFocus)
		{
			this.m_InputFocus.m_NewSelected = null;
			if (this.m_InputFocus.m_PointerExitCallback != null)
			{
				this.m_InputFocus.m_PointerExitCallback(this);
			}
		}
		VisualParams.Instance.SetCursor(false);
	}

	public virtual void Select()
	{
		if (this.m_InputFocus && this.m_UnitySelectable)
		{
			// Highlighting on select needs both the mode and its on-switch, whereas Deselect
			// resets to Normal on the mode alone.
			if (this.m_InputFocus.m_IsMPCharacterSelectMode && this.m_InputFocus.m_IsMPCharacterSelectModeOn)
			{
				this.SetGraphicState(FTKSelectable.GraphicState.Highlight);
			}
			// Once selection moves to something that is neither the tracked dropdown nor inside
			// it, the focus forgets the dropdown.
			if (this.m_InputFocus.m_DropDown && this.m_InputFocus.m_DropDown != this.m_UnitySelectable && !this.m_UnitySelectable.transform.IsChildOf(this.m_InputFocus.m_DropDown.transform))
			{
				this.m_InputFocus.m_DropDown = null;
			}
		}
		if (this.m_IsListItem)
		{
			ScrollRect componentInParent = base.GetComponentInParent<ScrollRect>();
			if (componentInParent)
			{
				FTKUI.Instance.CheckItemInScrollRect(base.transform, componentInParent, base.transform.parent);
			}
		}
		if (this.m_OnSelect != null)
		{
			this.m_OnSelect();
		}
	}

	public virtual void Deselect()
	{
		if (this.m_InputFocus && this.m_InputFocus.m_IsMPCharacterSelectMode)
		{
			this.SetGraphicState(FTKSelectable.GraphicState.Normal);
		}
		IToolTipInfo component = base.GetComponent<IToolTipInfo>();
		// The tooltip is closed only if it belongs to this element, so moving off one item does
		// not close another item's tooltip.
		if (component != null && uiToolTipManager.Instance.m_CurrentToolTip == component)
		{
			uiToolTipManager.Instance.CloseToolTip();
		}
		if (this.m_OnDeselect != null)
		{
			this.m_OnDeselect();
		}
	}

	public void LeftClick()
	{
		if (this.m_InputFocus && this.m_InputFocus.m_IsMPCharacterSelectMode)
		{
			this.SetGraphicState(FTKSelectable.GraphicState.Pressed);
		}
	}

	public void RightClick()
	{
		if (this.m_OnRightClick != null)
		{
			this.m_OnRightClick();
		}
	}

	/// <summary>
	/// Decides the hover cursor in OnPointerEnter; subclasses can override the m_Focusible default.
	/// </summary>
	public virtual bool IsShowFocusCursor()
	{
		return this.m_Focusible;
	}

	public enum GraphicState
	{
		Normal,
		Highlight,
		Pressed,
		Disabled
	}

	public delegate void SelectableDelegate();
}
