using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// The data source is what binds the data, but it must have
// an object to do the binding to.  This object is stored here.
// If the object changes, the binding must be refreshed.
public class FTKDataSource : MonoBehaviour
{
	public object m_SourceObject;
	[System.NonSerialized]
	public bool m_Dirty = false;
	public Type m_DataSourceType;
	
	/// <summary>
	/// Sets the flag, which LateUpdate clears, so it stays set for one frame's Update calls. _sb
	/// must not be null.
	/// </summary>
	public void SetSource(object _sb)
	{
		m_SourceObject = _sb;
        m_DataSourceType = m_SourceObject.GetType();
        m_Dirty = true;
	}

	// FieldInfo and the object are the field and object for
	// a path, which can be one or more levels deep.
	//
	// For example the path "Conditions" of type List<Condition> and the
	// source object of type GameDefinition would return the
	// source object, and FieldInfo of GameDefinition.Condtiions
	public bool GetFieldAndObject(string _path, out FieldInfo _fi, out object _source)
	{
		// Levels are separated by backslashes, and leading ones are dropped. For "A\B", _fi is
		// field B and _source is the value of field A. An empty path returns true with a null
		// field and the source object. An unknown name returns false with both outputs null.
		string _truncatedpath = _path;
		if ( _truncatedpath.StartsWith("\\") )
		{
			_truncatedpath = _truncatedpath.TrimStart('\\');
		}
		string[] _levels = _truncatedpath.Split('\\');
		Type _checktype = m_DataSourceType;
		FieldInfo _outfield = null;
		object _parentobj = m_SourceObject;
		if ( _levels.Length > 0 && _levels[0] != string.Empty  )
		{
			// For now assume that empty strings in the field name are
			// invalid paths
			bool _match = false;
			foreach(string _l in _levels)
			{
				FieldInfo[] _fields = _checktype.GetFields(BindingFlags.Public| BindingFlags.Instance);
				_match = false;
				if ( _outfield != null )
				{
					// The parent lags one level behind the field, so _source is the object that
					// owns _fi.
					_parentobj = _outfield.GetValue(_parentobj);
				}
				foreach(FieldInfo _f in _fields)
				{
					if ( _f.Name == _l )
					{
						_checktype = _f.FieldType;
						_outfield = _f;
						_match = true;
						break;
					}
				}
				if ( !_match )
				{
					break;
				}
			}
			if ( _match )
			{
				_fi = _outfield;
				_source = _parentobj;
			}
			else
			{
				_fi = null;
				_source = null;
			}
			return _match;
		}
		_fi = null;
		_source = m_SourceObject;
		return true;
	}

    void LateUpdate()
    {
        m_Dirty = false;
    }

}
