/*
 * Dialog data carried by a StoryEvent component: a list of events, each naming a talker and
 * holding dialogue lines. GameStage.Initialize reads m_StoryEvents from these components and hands
 * the events to story quests by their place in the hierarchy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using FullInspector;

[FTKMakerChooseType]
public class StoryEventBase : BaseBehavior
{
}

public class StoryEvent : StoryEventBase
{
	#region Class definition
	[Serializable]
	[FTKMakerListEntryName("Dialog", true, "GetPreview")]
	public class Dialogue
	{
		[UserTextLookup]
		public string m_Text;

		public Dialogue() { }
		public Dialogue(string _txt)
		{
			m_Text = _txt;
		}

		/// <summary>
		/// Returns up to the first 50 characters as an editor preview, so a 120-character line
		/// shows its first 50. Null or empty text gives an empty string.
		/// </summary>
		public string GetPreview()
		{
			if (!string.IsNullOrEmpty(m_Text))
			{
				return m_Text.Substring(0, Mathf.Min(m_Text.Length, 50));
			}
			return string.Empty;
		}
	}

	[Serializable]
	[FTKMakerListEntryName("Dialog Event", false, "GetPreview")]
	public class Event
	{
		public GridEditor.FTK_talkingHead.ID m_Talker = GridEditor.FTK_talkingHead.ID.None;
		public List<Dialogue> m_Dialogues = new List<Dialogue>();

		public string GetPreview()
		{
			// The preview is the talker enum's name; None shows as "None".
			return m_Talker.ToString();
		}
	}
	#endregion Class definition
	public List<Event> m_StoryEvents = new List<Event>();
}
