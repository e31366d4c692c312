/*
 * Exposes the combo's text as an int by parsing it as a member name of the enum m_EnumType.
 */
using UIWidgets;
using UnityEngine;
using UnityEngine.UI;

public class EnumHelper : MonoBehaviour
{
	public string m_EnumType;
	public Combobox m_ComboBox;

	public int value
	{
		get
		{
			System.Type _type = System.Type.GetType(m_EnumType);
			return (int)System.Enum.Parse(
				_type,
				m_ComboBox.InputValue );
		}
	}
}
