// Stand-in for SimpleBind (SimpleBind.DataBinding.Converters.IntToStringConverter): an int shown as text and read back.
using System;

namespace SimpleBind.DataBinding.Converters
{
	public class IntToStringConverter : IValueConverter
	{
		public object ConvertToTarget(object value, Type targetType, object parameter)
		{
			return value != null ? value.ToString() : null;
		}

		public object ConvertToSource(object value, Type sourceType, object parameter)
		{
			int i;
			return int.TryParse(value as string, out i) ? i : 0;
		}
	}
}
