/*
 * Presents an IDictionary as an ordered list addressed by index. Display rows come from its keys,
 * and an index is mapped to a key or value by copying that collection into an array. Add, Reorder
 * and RenameKey copy every key and value into List instances of the key and value types and edit
 * those lists. They then clear the dictionary and re-add the pairs in list order, and each ends
 * with Refresh and a matching callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FTKDataUIDict : FTKDataUIListBase
{
	protected override ICollection GetDisplayListCollection()
	{
		if(m_Value == null)
		{
			// No dictionary yet means no rows to show.
			return null;
		}

		IDictionary dictionary = (IDictionary)m_Value;
		return dictionary.Keys;
	}
	
	public override object GetChildValue(System.Object _index)
	{	
		IDictionary dictionary = (IDictionary)m_Value;
		// Values are read in the dictionary's own enumeration order, which the key copies
		// elsewhere also use, so an index picks the value paired with that row's key.
		object[] a = new object[dictionary.Values.Count];
		dictionary.Values.CopyTo(a, 0);
		return a[(int)_index];
	}
	
	public override void SetChildValue(System.Object _index, System.Object _value)
	{
		IDictionary dictionary = (IDictionary)m_Value;
		object[] a = new object[dictionary.Keys.Count];
		dictionary.Keys.CopyTo(a, 0);
		dictionary[ a[(int)_index] ] = _value;
	}
	
	public string GetKeyString(System.Object _index)
	{
		IDictionary dictionary = (IDictionary)m_Value;
		object[] a = new object[dictionary.Keys.Count];
		dictionary.Keys.CopyTo(a, 0);
		return a[(int)_index].ToString();
	}

	public override void OnRemove (FTKDataUIListItem _li)
	{
		// remove component
		IDictionary dictionary = (IDictionary)m_Value;
		object[] arr = new object[dictionary.Keys.Count];
		dictionary.Keys.CopyTo(arr, 0);
		// The row's list index is the position of its key in the copied key array.
		int index = _li.m_ListComponent.Index;
		object o = arr[index];
		dictionary.Remove(o);
		UpdateUI();
		
		foreach (Transform i in m_ListView.Container)
		{
			i.GetComponent<FTKDataUIListItem>().OnSelected(false);
		}

		CallbackRemove(index);
	}
	
    public override void Add(object _o, object _val)
    {
		object val = null;
        val = _val;
        
        Type genericListType = typeof(System.Collections.Generic.List<>);
        // The typed lists reject a key or value not of the declared types, so _o must match
        // m_ListKeyType.
        Type concreteType = genericListType.MakeGenericType(new Type[]{m_ListKeyType});
        System.Collections.IList keys = (System.Collections.IList)Activator.CreateInstance(concreteType);
		
        concreteType = genericListType.MakeGenericType(new Type[]{m_ListValueType});
        System.Collections.IList vals = (System.Collections.IList)Activator.CreateInstance(concreteType);
		
		IDictionary dictionary = (IDictionary)m_Value;
		foreach (var key in dictionary.Keys)
		{
			keys.Add(key);
		}
		foreach (var value in dictionary.Values)
		{
			vals.Add(value);
		}
		
		// The new key must not already be present, or dictionary.Add throws after the dictionary
		// has been cleared.
		keys.Add(_o);
		vals.Add(val);
		
		// update our data
		dictionary.Clear();

		for (int i=0; i<keys.Count; ++i)
		{
			dictionary.Add(keys[i], vals[i]);
		}

		Refresh();
		CallbackAdd(_o, val);
	}
    public override void Reorder(int _old, int _new)
    {
		IDictionary dictionary = (IDictionary)m_Value;
		Type genericListType = typeof(System.Collections.Generic.List<>);
        Type concreteType = genericListType.MakeGenericType(new Type[]{m_ListKeyType});
        System.Collections.IList keys = (System.Collections.IList)Activator.CreateInstance(concreteType);
		
        concreteType = genericListType.MakeGenericType(new Type[]{m_ListValueType});
        System.Collections.IList vals = (System.Collections.IList)Activator.CreateInstance(concreteType);
		
		foreach (var key in dictionary.Keys)
		{
			keys.Add(key);
		}
		foreach (var value in dictionary.Values)
		{
			vals.Add(value);
		}

		// must have both
        object originalKey = keys[_old];
        keys.RemoveAt(_old);
        keys.Insert(_new, originalKey);
		
        originalKey = vals[_old];
        vals.RemoveAt(_old);
        vals.Insert(_new, originalKey);
		
		dictionary.Clear();

		for (int i=0; i<keys.Count; ++i)
		{
			dictionary.Add(keys[i], vals[i]);
		}

		Refresh();
		CallbackReorder(_old, _new);
	}
	
	public void RenameKey(int _index, string _newKey)
	{
        IDictionary dictionary = (IDictionary)m_Value;
        Type genericListType = typeof(System.Collections.Generic.List<>);
        Type concreteType = genericListType.MakeGenericType(new Type[] { m_ListKeyType });
        System.Collections.IList keys = (System.Collections.IList)Activator.CreateInstance(concreteType);

        concreteType = genericListType.MakeGenericType(new Type[] { m_ListValueType });
        System.Collections.IList vals = (System.Collections.IList)Activator.CreateInstance(concreteType);

        foreach (var key in dictionary.Keys)
        {
            keys.Add(key);
        }
        foreach (var value in dictionary.Values)
        {
            vals.Add(value);
        }

        int existingIndex = keys.IndexOf(_newKey);
        // Example: with keys [x, y], renaming index 1 to "x" finds x at 0, logs a warning and
        // changes nothing; renaming a key to its own name goes ahead.
        if (existingIndex >= 0 && existingIndex != _index)
        {
            Debug.LogWarning("Key already exists: " + _newKey);
            return;
        }

        // Storing a string here needs a key type that accepts strings.
        keys[_index] = _newKey;

        dictionary.Clear();

        for (int i = 0; i < keys.Count; ++i)
        {
            dictionary.Add(keys[i], vals[i]);
        }

        // The cached display text is updated directly so the row shows the new name.
        m_DataStringList[_index].s = _newKey;


        Refresh();
        CallbackRename(_index, _newKey);
    }
}
