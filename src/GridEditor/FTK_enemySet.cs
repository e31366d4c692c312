using System;
using System.Collections.Generic;
using UnityEngine;

namespace GridEditor
{
	// a fixed group of enemies fought together (bosses, haunts, bounties, dungeon schedules), with its loot and engage dialogue
	[Serializable]
	public class FTK_enemySet : GEDataBase
	{
		public enum ID
		{
			None = -1,
			kraken = 0,
			seaKing = 1,
		}

		public static ID GetEnum(string _id)
		{
			try
			{
				return (ID)Enum.Parse(typeof(ID), _id, true);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_enemySet");
				return ID.None;
			}
		}

		[PropertyPage("Enemies")]
		public FTK_enemyCombat.ID[] m_Enemies;
		[PropertyPage("Drops")]
		public FTK_enemyCombat.ItemDrops m_ItemDrops;
		[PropertyPage("EngageDialogue")]
		public FTK_talkingHead.ID m_TalkingHead = FTK_talkingHead.ID.None;
		[PropertyPage("EngageDialogue")]
		public string[] m_Dialogue;

		public FTK_enemySet()
		{
		}

		public FTK_enemyCombat.ID[] GetEnemySet()
		{
			if (m_Enemies == null)
				return new FTK_enemyCombat.ID[0];
			return m_Enemies;
		}

		public List<StoryEvent.Event> GenerateEngageEvents()
		{
			if (m_Dialogue == null || m_Dialogue.Length == 0)
				return null;

			StoryEvent.Event e = new StoryEvent.Event();
			e.m_Talker = m_TalkingHead;
			e.m_Dialogues = new List<StoryEvent.Dialogue>(m_Dialogue.Length);
			foreach (string d in m_Dialogue)
				e.m_Dialogues.Add(new StoryEvent.Dialogue(d));
			return new List<StoryEvent.Event>() { e };
		}
	}
}
