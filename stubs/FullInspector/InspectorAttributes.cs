// Stand-in for FullInspector (the Inspector* attributes): markers kept for reflection (FTKMaker reads InspectorShowIf).
using System;

namespace FullInspector
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
	public sealed class InspectorShowIfAttribute : Attribute
	{
		public string ConditionalMemberName;
		public InspectorShowIfAttribute(string conditionalMemberName) { ConditionalMemberName = conditionalMemberName; }
	}

	public sealed class InspectorTooltipAttribute : Attribute
	{
		public string Tooltip;
		public InspectorTooltipAttribute(string tooltip) { Tooltip = tooltip; }
	}

	public sealed class InspectorHeaderAttribute : Attribute
	{
		public string Header;
		public InspectorHeaderAttribute(string header) { Header = header; }
	}

	public sealed class InspectorNameAttribute : Attribute
	{
		public string DisplayName;
		public InspectorNameAttribute(string displayName) { DisplayName = displayName; }
	}

	public sealed class InspectorRangeAttribute : Attribute
	{
		public float Min, Max;
		public InspectorRangeAttribute(float min, float max) { Min = min; Max = max; }
	}

	public sealed class InspectorDividerAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class InspectorButtonAttribute : Attribute { }
}
