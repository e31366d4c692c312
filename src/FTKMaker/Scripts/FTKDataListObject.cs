/*
 * Drives a list editor whose entries are objects with no typed key. The combobox stays visible,
 * but its text, placeholder and dropdown button are hidden. Add either asks the query callback
 * with no key or creates a fresh key value and stores it through OnAdd2. A dictionary is refused
 * with a logged error.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UIWidgets;

public class FTKDataListObject : FTKDataUIListBase.TypeHandler
{
	public FTKDataListObject(FTKDataUIListBase _listbase, System.Object _param, AddQueryCallback _callback) : base(_listbase, _param, _callback)
	{
	}
	
	public override void InitUI()
	{
		m_ListBase.m_EnumCombo.gameObject.SetActive(true);

		var inputField = m_ListBase.m_EnumCombo.GetComponent<InputField>();
		// Disabling the input field stops typing while the combo's frame stays shown.
		inputField.enabled = false;
		inputField.placeholder.gameObject.SetActive(false);
		inputField.textComponent.gameObject.SetActive(false);
		
		m_ListBase.m_EnumCombo.ToggleButton.gameObject.SetActive(false);
		
		m_ListBase.m_ListView.OnSelectObject.RemoveAllListeners();
		m_ListBase.m_ListView.OnSelectObject.AddListener(OnListSelect);
				
		m_ListBase.m_ListView.OnDeselectObject.RemoveAllListeners();
		m_ListBase.m_ListView.OnDeselectObject.AddListener(m_ListBase.OnListDeselected);
		
		m_ListBase.m_AddButton.onClick.RemoveAllListeners();
		m_ListBase.m_AddButton.onClick.AddListener(OnAdd);
	}
	
	public override void OnListSelect(int _i)
	{
		m_ListBase.OnListSelect (_i);
	}
	
	public void OnAdd()
	{
		if(m_ListBase is FTKDataUIDict)
		{
			Debug.LogError("Not Supported");
		}
		else
		{
			if(m_AddQueryCallback != null)
			{
				m_AddQueryCallback(this, null);
			}
			else
			{
				// The created object itself becomes the list entry, with no dictionary value.
				object v = m_ListBase.CreateKeyVaule();
				OnAdd2(v, null);
			}
		}
	}
	
	public override void OnAdd2(object _k, object _v)
	{
		if(m_ListBase.m_Value == null)
		{
			m_ListBase.CreateValue();
		}
		
		m_ListBase.Add (_k, _v);
		
		m_ListBase.UpdateUI();
        m_ListBase.DeselectAll();
	}
	
	public override void UpdateUI ()
	{
	}
}
