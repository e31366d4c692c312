/*
 * Drives a list or dictionary editor whose keys are enum values typed into a combobox. Each
 * keystroke runs OnEnumChange, which enables Add only when the text parses as the key enum and,
 * for a dictionary, is in the combo's list and not yet a key. Add either passes the text to the
 * query callback or builds a default dictionary value. OnAdd2 then parses the text into the enum,
 * stores it through the list base and refreshes the view.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UIWidgets;

public class FTKDataListEnum : FTKDataUIListBase.TypeHandler
{
	public FTKDataListEnum(FTKDataUIListBase _listbase, System.Object _param, AddQueryCallback _callback) : base(_listbase, _param, _callback)
	{
	}
	
	/// <summary>
	/// Each binding clears earlier listeners first, so calling InitUI again does not stack
	/// handlers.
	/// </summary>
	public override void InitUI()
	{
		// uGUI stuff
		m_ListBase.m_EnumCombo.GetComponent<InputField>().onValueChanged.RemoveAllListeners();
		m_ListBase.m_EnumCombo.GetComponent<InputField>().onValueChanged.AddListener( OnEnumChange );

		m_ListBase.m_ListView.OnSelectObject.RemoveAllListeners();
		m_ListBase.m_ListView.OnSelectObject.AddListener(OnListSelect);
				
		m_ListBase.m_ListView.OnDeselectObject.RemoveAllListeners();
		m_ListBase.m_ListView.OnDeselectObject.AddListener(m_ListBase.OnListDeselected);
		
		m_ListBase.m_AddButton.onClick.RemoveAllListeners();
		m_ListBase.m_AddButton.onClick.AddListener(OnAdd);
	}
	
	public void OnEnumChange(string _s)
	{
		bool interactable = false;
		try
		{
			// Enum.Parse throws for text that names no member, which leaves interactable false;
			// the parsed value itself is discarded.
			object data = Enum.Parse(System.Type.GetType(m_ListBase.m_ListKeyType.FullName), _s.ToString());
			interactable = true;
		}
		catch (Exception)
		{
		} 
	
		if(m_ListBase is FTKDataUIDict)
		{
			bool contain = FTKDataUI.Contains(m_ListBase.m_DataStringList, _s);
			bool inlist = m_ListBase.m_EnumCombo.ListView.DataSource.Contains(_s);
			
			// Example: text that parses, is in the combo list and is not yet a key gives true,
			// false, true, so Add is enabled; failing any one test disables it.
			m_ListBase.m_AddButton.interactable = (interactable == false || contain == true || inlist == false) ? false : true;
		}
		else
		{
			m_ListBase.m_AddButton.interactable = interactable;
		}
	}
	
	public override void OnListSelect(int _i)
	{
		m_ListBase.OnListSelect (_i);
		
		m_ListBase.m_EnumCombo.InputValue = m_ListBase.m_DataStringList[_i].s;
	}
	
	public void OnAdd()
	{
		string s = m_ListBase.m_EnumCombo.InputValue;
		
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
			OnAdd2(s, null);
		}
	}
	
	public override void OnAdd2(object _k, object _v)
	{
		if(m_ListBase.m_Value == null)
		{
			m_ListBase.CreateValue();
		}
		
        if (m_ListBase.m_Value == null)
        {
            m_ListBase.CreateValue();
        }
		
		m_ListBase.Add (System.Enum.Parse(System.Type.GetType(m_ListBase.m_ListKeyType.FullName), _k.ToString()), _v);
		
		m_ListBase.UpdateUI();
        m_ListBase.DeselectAll();
	}
	
	/// <summary>
	/// The combo is set to the key enum's type and filled only once, guarded by its init flag.
	/// </summary>
	public override void UpdateUI ()
	{
        // Init combobox
		if(m_ListBase.m_EnumCombo.isComboboxInited == false)
		{
			m_ListBase.m_EnumCombo.m_TypeName = m_ListBase.m_ListKeyType.FullName;
			m_ListBase.m_EnumCombo.Start();
			m_ListBase.m_EnumCombo.FillListBox(null);
		}
	}
}
