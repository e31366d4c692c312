using UnityEngine;

namespace SimpleBind.DataBinding.Converters
{
	// Converts an enum value to its name and back.  The parameter
	// holds the full name of the enum type.
	public class EnumToStringConverter : IValueConverter
	{
		public object ConvertToTarget(object value, System.Type targetType, object parameter)
		{
			if ( value != null )
				return value.ToString();
			return null;
		}

		/// <summary>
		/// Type.GetType finds a type by its full name only in the calling or core assembly.
		/// Enum.Parse throws on an unknown name.
		/// </summary>
		public object ConvertToSource(object value, System.Type sourceType, object parameter)
		{
			if ( value != null )
			{
				System.Type _type = System.Type.GetType((string)parameter);
				if ( _type == null )
				{
					Debug.LogFormat("Cannot get type {0}", parameter.ToString());
					return null;
				}
				return System.Enum.Parse(_type, (string)value);
			}
			return null;
		}
	}
}
