/*
 * A combo box filled either with an enum's names, found by reflection from m_TypeName and cached
 * per type for all instances, or with a given observable list that it copies again on each change.
 * Typing text equal to an entry selects it, e.g. "Red" in [Blue, Red] selects index 1.
 */
using System.Collections.Generic;
using Steamworks;
using UIWidgets;
using UnityEngine;
using UnityEngine.UI;

public class EnumComboBox : Combobox
{
	[System.NonSerialized]
	public bool m_BoxFilled = false;
	
	static Dictionary<System.Type, List<string>> m_EnumCaches
		= new Dictionary<System.Type, List<string>>();

	ObservableList<string> m_LookupTable;
	public string m_TypeName;

	bool m_ForceUpdate = true;

	void Awake()
	{
		InputField _input = GetComponent<InputField>();
		_input.onValueChanged.AddListener(OnValueChange);
	}

	void OnValueChange(string s)
	{
		// Matching is exact and case-sensitive; the first match wins, and no match keeps the
		// current selection.
		int _i = 0;
		bool _bFound = false;
		foreach(var _val in ListView.DataSource)
		{
			if ( _val == s )
			{
				_bFound = true;
				break;
			}
			_i++;
		}
		if ( _bFound )
			ListView.SelectedIndex = _i;
	}

	public void FillListBox(ObservableList<string> _lookupTable)
	{
		m_BoxFilled = true;
		if ( null == _lookupTable )
		{
			System.Type _type = System.Type.GetType(m_TypeName);
			if ( !m_EnumCaches.ContainsKey(_type) )
			{
				object[] _vals = System.Enum.GetNames(_type);
				m_EnumCaches[_type] = FTKUtil.ArrayToList(
					(string[])_vals
				);
			}
			ListView.DataSource.AddRange(m_EnumCaches[_type]);
		}
		else
		{
			m_LookupTable = _lookupTable;
			_lookupTable.OnCollectionChange += LookupTableChanged;
			ListView.DataSource.AddRange(_lookupTable);
		}
	}
	
	void LookupTableChanged()
	{
		ListView.DataSource.Clear();
		ListView.DataSource.AddRange(m_LookupTable);
	}

	void Update()
	{
		if ( !m_ForceUpdate )
			return;
		m_ForceUpdate = false;
	}
}
