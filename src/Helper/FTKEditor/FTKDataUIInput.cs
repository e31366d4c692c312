/*
 * Drives one editor row that shows a single value and picks its controls by the value's type.
 * Enums get a drop-down, bools a toggle, and ints, floats and strings a typed text field. Any
 * other type gets a read-only label with an edit button. Initialize wires the controls only on the
 * first Bind. The edit-state methods then switch interactivity depending on whether the row sits
 * in a parent list and is selected. UpdateUI pushes the value into the controls. Text edits go
 * either to OnValueChange or, for dictionary rows, to a key rename. CommitDataToSource parses the
 * control contents back into m_Value before the base class writes it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Reflection;
using UnityEngine.UI;
using UIWidgets;

public class FTKDataUIInput : FTKDataUI {

	public CanvasGroup m_CanvasGroup;

    public EnumComboBox m_ComboBox;
	public UnityEngine.UI.Toggle m_Toggle;
	public UnityEngine.UI.Button m_EditButton;
    public UnityEngine.UI.Button m_DrillDownButton;
    public FTKItemButton m_SelectButton;
	public UnityEngine.Transform m_InputRoot;
	public UnityEngine.UI.Text m_ChildCountText;

    /// <summary>
    /// Only read for simple types other than bool, int and float. When set, the field accepts
    /// newlines and the lookup drop-down button is never shown.
    /// </summary>
    public bool m_MultiLineInput = false;

    /// <summary>
    /// Assigned only by the standalone Bind. When non-null, UpdateUI fills the drop-down with these
    /// strings in preference to enum names.
    /// </summary>
    private UIWidgets.ObservableList<string> m_StringLookupTable;

    /// <summary>
    /// Excluded from Unity serialization. OnEdit reads its Index for the after-edit callback, and
    /// UpdateUI's dictionary-key path needs it non-null.
    /// </summary>
    [NonSerialized]
	public FTKDataUIListItem m_ListItem = null;

	/// <summary>
	/// Applied after every standalone Bind. Enums get their drop-down button, non-bool simple types
	/// get an editable text field, and complex types get the edit button.
	/// </summary>
	void SetStandaloneEditOn ()
	{
        m_SelectButton.gameObject.SetActive(false);
        Type t = GetValueType();

        if (t.IsEnum)
        {
            m_ComboBox.ToggleButton.gameObject.SetActive(true);
        }
        else if (IsSimpleType(t))
        {
            // Bool rows need nothing here; the toggle configured in Initialize already accepts
            // input.
            if (t == typeof(bool))
            {
            }
            else
            {
                m_ComboBox.Editable = true;
                m_ComboBox.GetComponent<Image>().raycastTarget = true;
            }
        }
        else
        {
            m_EditButton.gameObject.SetActive(true);
            bool filterTextChangeOn = false;
            // In a string-keyed dictionary the shown text is the key, so it stays typeable so the
            // key can be renamed.
            if (m_ParentData is FTKDataUIDict && m_ParentData.m_ListKeyType == typeof(string))
            {
                filterTextChangeOn = true;
            }
            m_ComboBox.Editable = filterTextChangeOn;
            m_ComboBox.GetComponent<Image>().raycastTarget = filterTextChangeOn;

            InputField inputfield = m_ComboBox.GetComponent<InputField>();
            inputfield.textComponent.raycastTarget = filterTextChangeOn;
            inputfield.interactable = filterTextChangeOn;
        }

        m_DrillDownButton.gameObject.SetActive(false);
    }

	/// <summary>
	/// Called when the row is selected inside a parent list. Unlike the standalone case, the edit
	/// button is shown for every non-enum type.
	/// </summary>
	void SetEditOn ()
	{
        m_SelectButton.gameObject.SetActive(false);
        Type t = GetValueType();
        if (t.IsEnum)
        {
            m_ComboBox.ToggleButton.gameObject.SetActive(true);
        }
        else
        {
            m_ComboBox.Editable = true;

            m_ComboBox.GetComponent<Image>().raycastTarget = true;

            m_EditButton.gameObject.SetActive(true);

            bool filterTextChangeOn = false;
            if (m_ParentData is FTKDataUIDict && m_ParentData.m_ListKeyType == typeof(string))
            {
                filterTextChangeOn = true;
            }
            m_ComboBox.Editable = filterTextChangeOn;
            m_ComboBox.GetComponent<Image>().raycastTarget = filterTextChangeOn;

            InputField inputfield = m_ComboBox.GetComponent<InputField>();
            inputfield.textComponent.raycastTarget = filterTextChangeOn;
            inputfield.interactable = filterTextChangeOn;
        }

        // Drill-down is offered only when the parent supports it and the source object is a
        // MonoBehaviour.
        bool drilldownOn = false;
        if (m_ParentData is FTKDataUIDrillDown &&
            m_SourceObject is MonoBehaviour)
        {
            drilldownOn = true;
        }
        m_DrillDownButton.gameObject.SetActive(drilldownOn);
    }

    void SetEditOff()
	{
        // Uses Unity's bool conversion of the parent object, so the select button shows only while
        // a live parent exists.
        m_SelectButton.gameObject.SetActive(m_ParentData);

        Type t = GetValueType ();
        // Without a value type, the remaining controls keep their current state.
        if (t == null)
            return;
        
		if (t.IsEnum)
		{
			m_ComboBox.ToggleButton.gameObject.SetActive (false);
		}
		else
		{
			m_ComboBox.Editable = false;

			m_ComboBox.GetComponent<Image> ().raycastTarget = false;

			InputField inputfield = m_ComboBox.GetComponent<InputField> ();
			inputfield.textComponent.raycastTarget = false;

			inputfield.interactable = false;

			m_EditButton.gameObject.SetActive (false);
        }

        m_DrillDownButton.gameObject.SetActive(false);
    }

	/// <summary>
	/// Chooses the visible controls and input content type for the value's type. It also hooks
	/// change listeners that route edits back through this class.
	/// </summary>
	void Initialize ()
	{
		Type t = GetValueType ();

		m_InputRoot.gameObject.SetActive (true);
		if (t.IsEnum)
		{
			m_Toggle.gameObject.SetActive (false);
			m_ComboBox.gameObject.SetActive (true);

			m_ComboBox.Editable = false;

            // Listeners are cleared before adding, so a repeated Initialize never leaves duplicate
            // handlers.
            m_ComboBox.GetComponent<InputField>().onValueChanged.RemoveAllListeners ();
			m_ComboBox.GetComponent<InputField>().onValueChanged.AddListener (_OnValueChange);

			m_EditButton.gameObject.SetActive (false);
		}
		else
		{
			m_ComboBox.ToggleButton.gameObject.SetActive (false);
			if (IsSimpleType (t))
			{
				m_EditButton.gameObject.SetActive (false);
				if (t == typeof(bool))
				{
					m_Toggle.gameObject.SetActive (true);
					m_ComboBox.gameObject.SetActive (false);
					m_Toggle.onValueChanged.RemoveAllListeners ();
					m_Toggle.onValueChanged.AddListener (_OnValueChangeBool);
				}
				else
				{
					m_Toggle.gameObject.SetActive (false);
					m_ComboBox.gameObject.SetActive (true);
					InputField inputfield = m_ComboBox.GetComponent<InputField> ();
					if (t == typeof(int))
					{
						inputfield.contentType = InputField.ContentType.IntegerNumber;
					}
					else if (t == typeof(float))
					{
						inputfield.contentType = InputField.ContentType.DecimalNumber;
					}
                    else
                    {
                        if( m_MultiLineInput )
                        {
                            inputfield.contentType = InputField.ContentType.Standard;
                            inputfield.lineType = InputField.LineType.MultiLineNewline;
                        }
                        else
                        {
                            inputfield.contentType = InputField.ContentType.Standard;
                            inputfield.lineType = InputField.LineType.SingleLine;

                            if (m_StringLookupTable != null)
                            {
                                m_ComboBox.ToggleButton.gameObject.SetActive( true );
                            }
                        }
                    }
                    inputfield.onValueChanged.RemoveAllListeners ();
					inputfield.onValueChanged.AddListener (_OnValueChange);

					m_EditButton.onClick.RemoveAllListeners ();
					m_EditButton.onClick.AddListener (OnEdit);
				}
			}
			else
			{
				// Complex values show their text only inside a parent list and cannot be typed
				// into, except in the dictionary-key case below.
				m_InputRoot.gameObject.SetActive(m_ParentData != null);
                m_Toggle.gameObject.SetActive(false);
                m_ComboBox.gameObject.SetActive(m_ParentData != null);
				m_ComboBox.Editable = false;

				m_EditButton.onClick.RemoveAllListeners ();
				m_EditButton.onClick.AddListener (OnEdit);

				// Make editable if it's dictionary key
				if (m_ParentData is FTKDataUIDict && m_ParentData.m_ListKeyType == typeof(string)) {
					m_ComboBox.gameObject.SetActive(true);
					InputField inputfield = m_ComboBox.GetComponent<InputField> ();
					inputfield.onValueChanged.RemoveAllListeners ();
					inputfield.onValueChanged.AddListener (_OnValueChange);
				}
			}
		}

        // Only drill-down parents get the click handler, because OnDrillDown casts the parent to
        // that type.
        if( m_ParentData is FTKDataUIDrillDown )
        {
            m_DrillDownButton.onClick.RemoveAllListeners();
            m_DrillDownButton.onClick.AddListener(OnDrillDown);
        }

    }

    /// <summary>
    /// Passes this row's position in the parent list so the parent knows which entry to open.
    /// </summary>
    void OnDrillDown()
    {
        ((FTKDataUIDrillDown)m_ParentData).OnDrillDown( m_ListComponent.Index );
    }

    // using this method if created by ObserverList (for easier management of adding/remiving item)
    public override void Bind(FTKDataUIListBase _parent, FTKDataUIListItem _index, bool _isDictEntry = false)
	{
		// Read before base.Bind changes the bound state, so Initialize runs only if the row was
		// not already bound.
		bool oldState = m_Binded;
		base.Bind (_parent, _index, _isDictEntry);
		if (!oldState)
		{
			Initialize ();
		}

		// List rows start read-only; OnSelected turns editing on when the row is picked.
		SetEditOff ();
	}

    // using this method if used standalone
    public override void Bind(object _dataObject, string _fieldname, bool _showLabel, string _labelTitle, ObservableList<string> _lookupTable, string _toolTip = null)
    {
        bool oldState = m_Binded;

        // Stored before Initialize runs, because Initialize shows the drop-down button only when a
        // table is present.
        m_StringLookupTable = _lookupTable;

        base.Bind(_dataObject, _fieldname, _showLabel, _labelTitle, _lookupTable, _toolTip);
        if (!oldState)
        {
            Initialize();
        }

        SetStandaloneEditOn();
    }

    void _OnValueChangeBool( bool _b )
	{
		OnValueChange ();
	}

	/// <summary>
	/// Example: with keys "a" and "b", typing "b" into the row for "a" is ignored. An empty string
	/// skips the duplicate check and is passed straight to RenameKey.
	/// </summary>
	void _OnValueChange( string _s)
	{
		// There is one special case that this input field is connected to the dictonary
		// We need to rename the key of that dictionary with the new value and we need to verify
		// that the new value isn't duplicated in other item's key
		if (m_ParentData is FTKDataUIDict)
		{
            // Check existing string
            System.Collections.IDictionary dict = (System.Collections.IDictionary)(m_ParentData.GetSourceValue());
            if (!string.IsNullOrEmpty(_s) && dict.Contains(_s))
            {
                // there is an existing entry that has same string, we refuse to change it
                return;
            }
            ((FTKDataUIDict)m_ParentData).RenameKey( m_ListComponent.Index, _s);
            
        }
        else
        {
			OnValueChange ();
		}
	}

	/// <summary>
	/// Selection turns editing on and deselection turns it off; the key flag does not change the
	/// outcome.
	/// </summary>
	public void OnSelected( bool _isKey, bool _selected)
	{
		if (_selected)
		{
			SetEditOn ();
		}
		else
		{
			SetEditOff ();
		}
	}

	public override void UpdateUI ()
	{
		base.UpdateUI ();

		m_ChildCountText.gameObject.SetActive (false);
		{
			Type t = GetValueType ();

            // The combo box is started lazily so UpdateUI can run before Unity calls Start on it.
            if (!m_ComboBox.isComboboxInited)
                m_ComboBox.Start(); 

			// Other lists are filled once, but enum lists are refilled on every update; a lookup
			// table wins over enum names.
			if ( !m_ComboBox.m_BoxFilled || t.IsEnum)
			{
                if(m_StringLookupTable!=null)
                {
                    m_ComboBox.m_TypeName = typeof(string).Name;
                    m_ComboBox.FillListBox( m_StringLookupTable );
                }
                else if (t.IsEnum)
                {
					m_ComboBox.m_TypeName = t.FullName;
					m_ComboBox.FillListBox (null);
				}
		    }

            // Dictionary rows display their key string, taken from the parent by index, instead of
            // the value.
            if (m_ListItem != null && m_ParentData is FTKDataUIDict)
            {
                m_ComboBox.InputValue = ((FTKDataUIDict)m_ParentData).GetKeyString(m_ListComponent.Index);
            }
            else 
            {
                if (t.IsEnum)
                {
                    m_ComboBox.InputValue = (m_Value != null) ? m_Value.ToString() : null;
                }
                else if (t == typeof(string))
                {
                    m_ComboBox.InputValue = (m_Value != null) ? m_Value.ToString() : null;

                }
                else if (t == typeof(int))
                {
                    m_ComboBox.InputValue = ((int)m_Value).ToString();
                }
                else if (t == typeof(float))
                {
                    m_ComboBox.InputValue = ((float)m_Value).ToString();
                }
                else if (t == typeof(bool))
                {
                    m_Toggle.isOn = (bool)m_Value;
                }
                else
                {
                    // Other types display text from the FTKMakerListEntryName attribute, searched
                    // with inheritance. Without it, the field keeps its previous text.
                    object[] attribute = t.GetCustomAttributes(typeof(FTKMakerListEntryName), true);
                    if (attribute.Length > 0)
                    {
                        m_ComboBox.InputValue = (((FTKMakerListEntryName)attribute[0]).GetListEntry(this));
                    }
                }
            }

			// show how many child under the item
			if (m_ParentData == true) // typecasting null gameobject
			{
				// Story events show their child object count, e.g. three children gives "[3]";
				// zero hides the label.
				if (t == typeof (StoryEventBase))
				{
					int childrencount = ((StoryEventBase)m_Value).transform.childCount;
					if (childrencount > 0) 
					{
						m_ChildCountText.text = string.Format ("[{0}]", childrencount);
						m_ChildCountText.gameObject.SetActive (true);
					}
					else
					{
						m_ChildCountText.gameObject.SetActive (false);
					}
				}
				else
				{
					m_ChildCountText.gameObject.SetActive (false);
				}
			}
			else
			{
				m_ChildCountText.gameObject.SetActive (false);
			}
        }
    }

	/// <summary>
	/// Converts the control state back to the typed value, e.g. text "12" becomes int 12.
	/// Enum.Parse, int.Parse and float.Parse throw on text they cannot parse. For types outside
	/// these five, m_Value is left as is.
	/// </summary>
	public override void CommitDataToSource ()
	{
		// Source Type
		Type t = GetValueType ();
		if (t.IsEnum)
		{
			InputField inputfield = m_ComboBox.GetComponent<InputField> ();

			m_Value = Enum.Parse (GetValueType(), m_ComboBox.InputValue);
		}
		else if (t == typeof (bool))
		{
			m_Value = m_Toggle.isOn;
		}
		else if (t == typeof (int))
		{
			m_Value = int.Parse (m_ComboBox.InputValue);
		}
		else if (t == typeof (float))
		{
			m_Value = float.Parse (m_ComboBox.InputValue);
		}
		else if (t == typeof (string))
		{
			m_Value = m_ComboBox.InputValue;
		}

		base.CommitDataToSource ();
	}

	/// <summary>
	/// Opens the shared edit dialog for this row. With a live parent, it also supplies a callback
	/// that reports this row's index to the parent's OnAfterEdit.
	/// </summary>
	public void OnEdit()
	{
		System.Action callback = null;
		if (m_ParentData == true)  // typecasting null gameobject
		{
			callback = () => 
			{
				m_ParentData.OnAfterEdit(m_ListItem.Index); 
			};
		}
        FTKMaker.Instance.ShowEditDialog(this, callback);
    }

	/// <summary>
	/// Forwards clicks to the list component, which handles selecting the row.
	/// </summary>
	public virtual void OnPointerClick (UnityEngine.EventSystems.PointerEventData eventData)
	{
		m_ListComponent.OnPointerClick (eventData);
	}

    /// <summary>
    /// Each frame, calls the reflected check method on the source object and uses its bool result
    /// to enable or disable the whole row through the canvas group.
    /// </summary>
    public override void Update()
    {
        base.Update();
        if (m_FieldCheckInteractableMethod != null)
        {
            m_CanvasGroup.interactable = (bool)m_FieldCheckInteractableMethod.Invoke(m_SourceObject, null);
        }
    }
}
