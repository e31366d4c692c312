/*
 * Drives a list or dictionary editor whose keys are typed as plain text. The constructor's
 * parameter names the key kind, and OnAdd2 stores only int or string keys. For a dictionary,
 * typing disables the Add button when the text already matches a key. Add goes through the query
 * callback, a default dictionary value or a created key object, and OnAdd2 skips any key whose
 * text is already listed.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UIWidgets;

public class FTKDataListTextInput : FTKDataUIListBase.TypeHandler
{
	public InputField m_InputField;
	System.Type m_InputType;
	
	public FTKDataListTextInput(FTKDataUIListBase _listbase, System.Object _param, AddQueryCallback _callback) : base(_listbase, _param, _callback)
	{
		// The cast throws if the parameter is not a Type.
		m_InputType = (System.Type)_param;
	}
	
	public override void InitUI()
	{
		// uGUI stuff
		m_InputField = m_ListBase.m_EnumCombo.GetComponent<InputField>();
		m_ListBase.m_EnumCombo.ToggleButton.gameObject.SetActive(false);
		m_InputField.onValueChanged.RemoveAllListeners();
		m_InputField.onValueChanged.AddListener( OnStringChange );

		m_ListBase.m_ListView.OnSelectObject.RemoveAllListeners();
		m_ListBase.m_ListView.OnSelectObject.AddListener(OnListSelect);
				
		m_ListBase.m_ListView.OnDeselectObject.RemoveAllListeners();
		m_ListBase.m_ListView.OnDeselectObject.AddListener(m_ListBase.OnListDeselected);
		
		m_ListBase.m_AddButton.onClick.RemoveAllListeners();
		m_ListBase.m_AddButton.onClick.AddListener(OnAdd);
	}
	
	public void OnStringChange(string _s)
	{
		if(m_ListBase is FTKDataUIDict)
		{
			bool contain = false;
			foreach(var i in m_ListBase.m_DataStringList)
			{
				if(i.s == _s)
				{
					contain = true;
					break;
				}
			}
			m_ListBase.m_AddButton.interactable = !contain;
		}
		else
		{
			// always interactable		
			m_ListBase.m_AddButton.interactable = true;
		}
	}
	
	public override void OnListSelect(int _i)
	{
		m_ListBase.OnListSelect (_i);
		
		m_InputField.text = m_ListBase.m_DataStringList[_i].s;
	}
	
	public void OnAdd()
	{
		string s = m_InputField.text;
		
		if(m_ListBase is FTKDataUIDict)
		{
			if(m_AddQueryCallback != null)
			{
				m_AddQueryCallback(this, s);
			}
			else
			{
				object o = ((FTKDataUIDict)m_ListBase).CreateDictionaryValue();
				OnAdd2(s, o);
			}
		}
		else
		{
			if(FTKDataUI.IsSimpleType(m_ListBase.m_ListKeyType))
			{
				OnAdd2(s, null);
			}
			else
			{
				if(m_AddQueryCallback != null)
				{
					m_AddQueryCallback(this, s);
				}
				else
				{
					object v = m_ListBase.CreateKeyVaule();
					OnAdd2(v, null);
				}
			}
		}
	}
	
	public override void OnAdd2(object _k, object _val)
	{
		// The duplicate check compares the key's ToString with each listed entry, and it applies
		// to lists as well as dictionaries.
		if(!FTKDataUI.Contains(m_ListBase.m_DataStringList, _k.ToString()))
		{
            if (m_ListBase.m_Value == null)
			{
				m_ListBase.CreateValue();
			}

            // A type other than int or string adds nothing, but the view is still refreshed and
            // deselected.
            if (m_InputType == typeof(int))
            {
				// int.Parse throws on text such as "abc"; "12" is stored as the integer 12.
				m_ListBase.Add(int.Parse(_k.ToString()), _val);
			}
            else if (m_InputType == typeof(string))
            {
				m_ListBase.Add(_k.ToString(), _val);
			}

            m_ListBase.UpdateUI();
            m_ListBase.DeselectAll();
		}
	}
	
	public override void UpdateUI()
	{
	}
	
}//class FTKDataListTextInput
