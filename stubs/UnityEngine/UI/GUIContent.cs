// Stand-in for Unity IMGUI (UnityEngine.GUIContent): a label's text and tooltip, kept as set.
namespace UnityEngine
{
	public class GUIContent
	{
		public static readonly GUIContent none = new GUIContent("");
		public string text { get; set; }
		public string tooltip { get; set; }
		public GUIContent() : this("", "") { }
		public GUIContent(string text) : this(text, "") { }
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
	}
}
