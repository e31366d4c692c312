using System;

namespace IOUI.Attributes
{
	// The help text of a field; FTK Maker joins a field's tooltips and shows them on its input.
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
	public class Tooltip : Attribute
	{
		public string ToolTipText;

		public Tooltip(string _text)
		{
			ToolTipText = _text;
		}
	}
}
