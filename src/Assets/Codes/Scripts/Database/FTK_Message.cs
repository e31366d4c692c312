/*
 * A serializable data row that pairs a talking-head ID with an ordered list of message strings.
 * GenerateEngageEvents turns those strings into one story event whose dialogues keep the array's
 * order, and GetEnum maps a stored text ID to the ID enum.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GridEditor;

using Object = UnityEngine.Object;

namespace GridEditor
{
	[Serializable]
	public class FTK_Message : GEDataBase 
	{
		public enum ID 
		{
			None = -1, 
			HildebrantCellar1,
			HildebrantCellar2,
			HildebrantCellar3
		}

		public FTK_talkingHead.ID m_TalkingHead =  FTK_talkingHead.ID.None;
		public string[] m_Messages;
		
		
		/// <summary>
		/// Parsing ignores case, so "hildebrantcellar1" matches HildebrantCellar1. An unknown name
		/// logs a warning and returns None. A null name throws ArgumentNullException, which derives
		/// from ArgumentException, so it is caught here too.
		/// </summary>
		public static FTK_Message.ID GetEnum( string _id ) 
		{
			try 
			{
				return ( FTK_Message.ID )System.Enum.Parse( typeof( FTK_Message.ID ), _id, true );
			}
			catch ( System.ArgumentException _err ) 
			{
				Debug.LogWarning( _id + "- not found in FTK_Message" );
				return FTK_Message.ID.None;
			}
		}

		public List<StoryEvent.Event> GenerateEngageEvents() 
		{
			// A null or empty message array returns null rather than an empty list, so callers
			// must check for null.
			if ( this.m_Messages == null || this.m_Messages.Length == 0) { return null; }

			StoryEvent.Event lore = new StoryEvent.Event();
			lore.m_Talker = this.m_TalkingHead;
			// The dialogue list is pre-sized to the message count, since every message becomes
			// exactly one dialogue.
			lore.m_Dialogues = new List<StoryEvent.Dialogue>(this.m_Messages.Length);

			foreach(string msg in this.m_Messages) 
			{
				lore.m_Dialogues.Add(new StoryEvent.Dialogue(msg));	
			}
			
			return new List<StoryEvent.Event>(){lore};
		}

	}
	

}
