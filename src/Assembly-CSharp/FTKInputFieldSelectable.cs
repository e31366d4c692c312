/*
 * Shows a text field as a button until it is clicked, then swaps the button for an editable input
 * field and back again once editing ends. Clicking runs the click callback, makes the field
 * editable, hides the button, selects the field and turns off all keyboard mappings. Finishing an
 * edit hides the field, shows and selects the button, copies the text onto its label, turns
 * keyboard mappings back on, then raises the finish event and callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class FTKInputFieldSelectable : FTKSelectable
{

	[Serializable]
	public class StringEvent : UnityEvent<string>{}

	public FTKSelectable m_TextButton;

	public Text m_ButtonText;

	public InputField m_InputField;

	public AkEventID m_TextChangeSound;

	public FTKInputFieldSelectable.StringEvent m_TextEditFinished;
	public FTKInputFieldSelectable.StringEvent m_TextEditChanged;

	/// <summary>
	/// Setting writes both the field and the button label so they start in step; getting reads only
	/// the field.
	/// </summary>
	public new string text
	{
		set
		{
			this.m_InputField.text = value;
			this.m_ButtonText.text = value;
		}
		get
		{
			return this.m_InputField.text;
		}
	}

	public void SetNonInteractable()
	{
		this.m_InputField.interactable = false;
		this.m_TextButton.gameObject.SetActive(false);
	}

	public void SetInteractable(bool _en, bool _setSelect)
	{
		this.m_InputField.interactable = _en;
		// The button is hidden exactly while the field is editable, and shown otherwise.
		this.m_TextButton.m_UnitySelectable.gameObject.SetActive(!_en);
		if(_en)
		{
			FTKInput.SetSelected(this.m_InputField.gameObject);
			this.m_TextButton.m_InputFocus.m_FirstFrameAfterSetFocus = true;
			// Keyboard mappings stay off for the whole edit and are turned back on only in
			// OnEditFinished.
			FTKInput.Instance.SetAllKeyboardMapping (false);
		}
		else if (_setSelect)
		{
			this.m_TextButton.m_UnitySelectable.gameObject.SetActive(true);
			FTKInput.SetSelected(this.m_TextButton);
			this.m_TextButton.m_InputFocus.m_FirstFrameAfterSetFocus = true;
		}
	}

	public void OnTextButtonClick()
	{
		if (m_OnClickCallback != null)
			m_OnClickCallback ();
		SetInteractable(true, false);
	}

	public void OnEditFinished(string _t)
	{
		this.SetInteractable (false, true);
		this.m_ButtonText.text = this.m_InputField.text;
		FTKInput.Instance.SetAllKeyboardMapping (true);
		this.m_TextEditFinished.Invoke (_t);

		if (m_OnNameFinishCallback != null)
		{
			m_OnNameFinishCallback ();
		}

	}
	public void OnTextChanged(string _s)
	{
		// Sound and change event fire only during a real edit, with the field editable and the
		// button hidden; text set from code outside an edit stays silent.
		if (this.m_InputField.interactable && !this.m_TextButton.m_UnitySelectable.gameObject.activeSelf)
		{
			AudioManager.Instance.AudioEvent (m_TextChangeSound.m_EventID, null);
			this.m_TextEditChanged.Invoke (_s);
		}
	}

	public override void Deselect()
	{
		// The focus's pending selection is saved before base.Deselect and written back after, so
		// whatever the base call does to it, its earlier value is kept.
		var selected = m_InputFocus.m_NewSelected;
		m_InputField.DeactivateInputField();
		base.Deselect();
		m_InputFocus.m_NewSelected = selected;
	}

	public System.Action m_OnClickCallback;
	public System.Action m_OnNameFinishCallback;
}
