using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using UIWidgets;
using UnityEngine.EventSystems;

/// <summary>
/// Editor UI for a collection field. It shows each element as a display string and raises events
/// after every change.
/// </summary>
public class FTKDataUIListBase : FTKDataUI
{
	public EnumComboBox m_EnumCombo;
	public FTKDataUIListView m_ListView;

	public Type m_ListKeyType = null;
	public Type m_ListValueType = null;

	public UnityEngine.UI.Button m_AddButton = null;

	public ObservableList<FTKDataUIListDisplay> m_DataStringList;

    public TypeHandler m_TypeHandler;

    public override void InitUI()
    {
        base.InitUI();
        // Widgets come from the ListUIs component on the same object. m_TypeHandler must already
        // be assigned, which the TypeHandler constructor does.
        m_Label = GetComponent<Text>();
        ListUIs pf = GetComponent<ListUIs>();
        m_AddButton = pf.m_AddButton;
        m_ListView = pf.m_ListView;
        m_EnumCombo = pf.m_ComboBox;

        m_DataStringList = new ObservableList<FTKDataUIListDisplay>();
       
        m_ListView.m_DataParent = this;
        m_ListView.DataSource = m_DataStringList;

		m_TypeHandler.InitUI ();
    }

	void OnDeselect(BaseEventData _be)
	{
		foreach (Transform tr in m_ListView.Container)
		{
			FTKDataUIListItem i = tr.GetComponent<FTKDataUIListItem> ();
			i.OnSelected (false);
		}
	}

    public override void Bind(object _dataObject, string _fieldname, bool _showLabel, string _labelTitle, ObservableList<string> _lookuptable, string _toolTip = null)
	{
		base.Bind (_dataObject, _fieldname, _showLabel, _labelTitle, _lookuptable, _toolTip);

		m_ListView.DataSource = m_DataStringList;
		Type t = _dataObject.GetType ();

		m_AddButton.interactable = false;
		// Adding is enabled only when the bound object's own type is neither simple nor generic.
		if (!IsSimpleType (t) && !t.IsGenericType )
		{
			m_AddButton.interactable = true;
		} 
	}

	public virtual void OnListSelect( int _i)
	{
		foreach (Transform tr in m_ListView.Container)
		{
			FTKDataUIListItem li = tr.GetComponent<FTKDataUIListItem> ();
			// Rows without a list component are skipped.
			if (li && li.m_ListComponent)
			{
				if (li.m_ListComponent.Index == _i)
				{
					li.OnSelected (true);
				}
				else
				{
					li.OnSelected (false);
				}
			}
		}

		CallbackSelect (_i);
	}

	public virtual void OnListDeselected( int _i)
	{
		foreach (Transform tr in m_ListView.Container)
		{
			FTKDataUIListItem li = tr.GetComponent<FTKDataUIListItem> ();
			if (li.m_ListComponent && li.m_ListComponent.Index == _i)
			{
				li.OnSelected (false);
				break;
			}
		}
	}

	// This function was separated from UpdateUI() for special reason.
	// If we directly refer the value from m_Value and perform list operation to it
	// the value itself gets changed by reference which we don't want in some cases. 
	// By overriding this function, we can handle any other collection type 
	// so we can convert it to our list easily.
	// See FtkDataList for example.
	protected virtual System.Collections.ICollection GetDisplayListCollection()
	{
		return (System.Collections.ICollection)m_Value;
	}

	public override void UpdateUI ()
	{
		base.UpdateUI ();

        m_TypeHandler.UpdateUI();

        // Cleared before the null check, so a null collection shows an empty list.
        m_DataStringList.Clear ();

		System.Collections.ICollection col = GetDisplayListCollection();
		if (col == null)
			return;

		// Putting all strings into new observable object.
		var tmplist = new List<FTKDataUIListDisplay>();
		if (col != null)
		{
			foreach (var x in col)
			{
				// Elements must be non-null, since ToString is called on each one.
				tmplist.Add (new FTKDataUIListDisplay (x.ToString ()));
			}
		}

		// This should help performance boost.
		m_DataStringList.AddRange (tmplist);

		m_ListView.DataSource = m_DataStringList;
    }

	public virtual void OnRemove( FTKDataUIListItem _li)
	{
		System.Collections.IList l = (System.Collections.IList)m_Value;
		int idx = _li.m_ListComponent.Index;
		// Indices shift after removal, so the display is rebuilt and every row is deselected.
		// Listeners receive the removed index.
		l.RemoveAt (idx);
		this.UpdateUI ();

		foreach (Transform tr in m_ListView.Container)
		{
			FTKDataUIListItem li = tr.GetComponent<FTKDataUIListItem> ();
			li.OnSelected (false);
		}

		CallbackRemove (idx);
	}

	// Workaround function for UIListBase system
	// Since the value type cannot be directly converted into textfield
	// For feasible case, UIListBase UI system support mainly string
	// By redefining UpdateUI() and these child value access method 
	public virtual object GetChildValue( object _index )
	{
		System.Collections.IList l = (System.Collections.IList)m_Value;
		// The index must be a boxed int. Unboxing any other type throws.
		return l [(int)_index];
	}
	public virtual void SetChildValue( object _index, object _value )
	{
		System.Collections.IList l = (System.Collections.IList)m_Value;
		l [(int)_index] = _value;
	}

	public void DeselectAll()
	{
		FTKDataUIListItem[] cont = m_ListView.Container.GetComponentsInChildren<FTKDataUIListItem> ();
		foreach ( FTKDataUIListItem li in cont)
		{
			li.OnSelected (false);
		}
	}

	public virtual void Add( object _o, object _val)
	{
		System.Collections.IList l = (System.Collections.IList)m_Value;
        l.Add(_o);

		CallbackAdd (_o, _val);
	}

	public virtual void Reorder( int _old, int _new)
	{
		System.Collections.IList l = (System.Collections.IList)m_Value;
		// _new counts after removal. For example, [A,B,C] with Reorder(0,2) gives [B,C,A]. Refresh
		// only flags rows to re-read and does not rebuild the display strings.
		object tmpLo = l [_old];
		l.RemoveAt (_old);
		l.Insert (_new, tmpLo);
		Refresh ();

		CallbackReorder (_old, _new);
	}

	public void Refresh()
	{
		FTKDataUIListItem[] cont = m_ListView.Container.GetComponentsInChildren<FTKDataUIListItem> ();
		foreach ( FTKDataUIListItem li in cont)
		{
			li.m_ForceUpdate = true;
		}
	}

	public event Action<int> m_OnRemoveItem;
	public event Action<object, object> m_OnAddItem;
	public event Action<int, int> m_OnReorder;
	public event Action<int, string> m_OnRename;
	public event Action<int> m_OnListSelect;
	public event Action<int> m_OnAfterEdit;

	protected void CallbackRemove( int _i)
	{
		if (m_OnRemoveItem != null)
			m_OnRemoveItem (_i);
	}

	// Reason about _val: for the development flexibility, in case of Statblock, we need to call item count update
	// to the enemy data set when new item is being added in EnemyInfo
	protected void CallbackAdd( object _k, object _val)
	{
		if (m_OnAddItem != null)
			m_OnAddItem (_k, _val);
	}

	protected void CallbackReorder( int _o, int _n)
	{
		if (m_OnReorder != null)
			m_OnReorder (_o, _n);
	}

	protected void CallbackRename(int _i, string _n)
	{
		if (m_OnRename != null)
			m_OnRename (_i, _n);
	}

	protected void CallbackSelect( int _i)
	{
		if (m_OnListSelect != null)
			m_OnListSelect (_i);
	}

	public void OnAfterEdit( int _i)
	{
		if (m_OnAfterEdit != null)
			m_OnAfterEdit (_i);
	}

	public object CreateKeyVaule()
	{
		// string has no parameterless constructor, so it gets an empty string. Other key types
		// need one or must be value types.
		if (m_ListKeyType == typeof(string))
		{
			return System.String.Empty;
		}
		return Activator.CreateInstance (m_ListKeyType);
	}

	public object CreateDictionaryValue()
	{
		// check if ive got monobehavior type then we need to make it by adding gameobject
		// same for the list
		Type t = m_ListValueType;
		// A Component cannot be created by Activator, so each call creates a new GameObject to
		// host it.
		if (t.IsSubclassOf(typeof(UnityEngine.Component)))
		{
			GameObject gob = new GameObject ();
			return gob.AddComponent (t);
		}
		else
		{
			if (t == typeof(string))
			{
				return System.String.Empty;
			}
			return Activator.CreateInstance(t);
		}
	}

	/// <summary>
	/// Per-type behaviour for a list. The constructor registers the handler on the list, so the
	/// last one constructed is the one used.
	/// </summary>
	public abstract class TypeHandler
	{
		public FTKDataUIListBase m_ListBase;
		public AddQueryCallback m_AddQueryCallback;

		public delegate void AddQueryCallback( TypeHandler f, object _o );

		public TypeHandler( FTKDataUIListBase _listbase, object _param, AddQueryCallback _addCallback)
		{
			m_AddQueryCallback = _addCallback;
			m_ListBase = _listbase;
			m_ListBase.m_TypeHandler = this;
        }

		public abstract void InitUI ();
        public abstract void OnListSelect(int _i);
        public abstract void UpdateUI();
        public abstract void OnAdd2(object _k, object _v);
	}
}
