/*
 * Binds one field of the object held by the BindingContext found on this object or above it to a
 * labelled UI element. Start writes the field name into the label and aims the child
 * BindingBehaviour's first source endpoint, two-way, at "Value." plus that name on the context's
 * BindingContext component. Update then waits until the context holds a value and a field name is
 * set, and then picks a converter once by reflecting the field's type: enums get
 * EnumToStringConverter with the enum's full name as parameter, ints get IntToStringConverter, and
 * other types are left as they are.
 */
using System.Reflection;
using SimpleBind.Common;
using SimpleBind.DataBinding;
using SimpleBind.DataBinding.Converters;
using UnityEngine;
using UnityEngine.UI;
using UIWidgets;

// This is for a GUI element that has both a text label
// and a binding for a field.
public class DataGUI : MonoBehaviour
{
	public string m_FieldName;
	public Text m_Label;
	[System.NonSerialized]
	public BindingBehaviour m_BindingBehaviour;
	[System.NonSerialized]
	public BindingContext m_BindingContext;
	/// <summary>
	/// True from Start until Update has picked the converter, so the reflection runs only once.
	/// </summary>
	bool m_ForceUpdate;

	static EnumToStringConverter EnumConvert = new EnumToStringConverter();

	void Start()
	{
		m_Label.text = m_FieldName;
		m_BindingContext = GetComponentInParent<BindingContext>();
		m_BindingBehaviour = GetComponentInChildren<BindingBehaviour>();
		m_BindingBehaviour.Binding.SourceEndpoints[0].Object
			= new ObservableGameObject(m_BindingContext.gameObject);
		m_BindingBehaviour.Binding.SourceEndpoints[0].ComponentName
			= new ObservableString("BindingContext");
		m_BindingBehaviour.Binding.SourceEndpoints[0].Path
			= new ObservableString("Value."+m_FieldName);
		m_BindingBehaviour.Binding.BindingDirection
			= BindingDirections.Both;
		m_ForceUpdate = true;
	}

	void Update()
	{
		// Wait until the active game in the binding context
		// is available before setting up the converter.
		if ( m_ForceUpdate )
		{
			object _activeGame = m_BindingContext.Value;
			if ( _activeGame == null )
				return;
				
			if ( string.IsNullOrEmpty(m_FieldName) )
				return;
				
			m_ForceUpdate = false;
			FieldInfo _fi = _activeGame.GetType().GetField(m_FieldName);
			if ( _fi.FieldType.IsEnum )
			{
				m_BindingBehaviour.Binding.ConverterName = new ObservableString("SimpleBind.DataBinding.Converters.EnumToStringConverter");
				m_BindingBehaviour.Binding.ConverterParameter = new ObservableString(_fi.FieldType.FullName);
			}
			else if ( _fi.FieldType == typeof(int) )
			{
				m_BindingBehaviour.Binding.ConverterName = new ObservableString("SimpleBind.DataBinding.Converters.IntToStringConverter");
			}
		}
	}
}
