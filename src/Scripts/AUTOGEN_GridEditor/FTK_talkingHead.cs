/*
 * Editor-data row for a speaking character: portrait, name and title string keys, and dialogue
 * string keys for several story events. The ID enum names every row, and GetEnum maps a name to it
 * case-insensitively, falling back to None with a warning. The display helpers localize the keys,
 * choosing the text table by whether the name matches an enemy.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using Google2u;

namespace GridEditor
{
	[Serializable]
	public class FTK_talkingHead : GEDataBase
	{
		public FTK_talkingHead()
		{
			
		}		
		public enum ID
		{
			None = -1,
			queen = 0,
			marven = 1,
			marso = 2,
			dragonfly = 3,
			yonek = 4,
			maryharsh = 5,
			grompot = 6,
			dreea = 7,
			hildebrant = 8,
			Sanctum01 = 9,
			Sanctum02 = 10,
			Sanctum03 = 11,
			Sanctum04 = 12,
			Sanctum05 = 13,
			Sanctum06 = 14,
			Sanctum07 = 15,
			Sanctum08 = 16,
			Sanctum09 = 17,
			Sanctum10 = 18,
			Haunt01 = 19,
			Haunt02 = 20,
			Haunt03 = 21,
			Haunt04 = 22,
			Haunt05 = 23,
			Haunt06 = 24,
			Haunt07 = 25,
			Haunt08 = 26,
			Haunt09 = 27,
			Haunt10 = 28,
			StoneHero01 = 29,
			StoneHero02 = 30,
			StoneHero03 = 31,
			StoneHero04 = 32,
			StoneHero05 = 33,
			StoneHero06 = 34,
			StoneHero07 = 35,
			StoneHero08 = 36,
			StoneHero09 = 37,
			StoneHero10 = 38,
			vexor = 39,
			unknownvexor = 40,
			GameCode = 41,
			BarMaid = 42,
			Pirate = 43,
			CultistLeader = 44,
			ChaosPriestess = 45,
			Lich1 = 46,
			AcidJelly = 47,
			MindLord = 48,
			FireIceCultists = 49,
			Demon = 50,
			Mummy = 51,
			HarazuelBoss1 = 52,
			HarazuelBoss2 = 53,
			HarazuelBoss3 = 54,
			HarazuelBoss4 = 55,
			TundraTownsfolk = 56,
			ArcticTownsfolk = 57,
			MummyB = 58,
			MummyC = 59,
			FrostDragon = 60,
			Yeti = 61,
			CatRescue = 62,
			MonkRescue = 63,
			PiratePete = 64,
			Fishfolk = 65,
			SeaKing = 66,
			FishBoss1 = 67,
			FishBoss2 = 68,
			FishBoss3 = 69,
			FishBoss4 = 70,
			TreasureHunterRescue = 71,
			Haunt11 = 72,
		}
		
		public static ID GetEnum(string _id)
		{
			try
			{
				// Case is ignored, so "yeti" gives Yeti (61). A numeric string also parses.
				return (ID)Enum.Parse(typeof(ID), _id, true);
			}
			catch(System.ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_talkingHead");
				return ID.None;
			}	
		}
		

		public UnityEngine.Sprite m_Portrait;
		public string m_Name;
		public string m_Title;
		
		[PropertyPage("Dialogue")]public string m_FoundQuestObjective;
		[PropertyPage("Dialogue")]public string m_FoundRandomPoi;
		/// <summary>
		/// These two dialogue keys have defaults, while the other two stay null until set.
		/// </summary>
		[PropertyPage("Dialogue")]public string m_RevealCultDevice = "STR_showCultDevice";
		[PropertyPage("Dialogue")]public string m_QuestHasFailed = "STR_PartyDeathMessage";


		public string GetDisplayName()
		{
			// Removes "STR_" from m_Name and checks the result against enemy IDs. For example,
			// "STR_Yeti" is checked as "Yeti". A match localizes the full key from TextEnemy, and
			// anything else uses TextLore. Replace removes every occurrence of "STR_", not just a
			// leading one.
			if(FTK_enemyCombatDB.GetDB().IsContainID(m_Name.Replace("STR_",string.Empty)))
				return FTKHub.Localized<Google2u.TextEnemy>(m_Name);
			
			return FTKHub.Localized<Google2u.TextLore>(m_Name);
		}

		public string GetDisplayTitle()
		{
			// Titles always come from TextLore, whether or not the name is an enemy.
			return FTKHub.Localized<Google2u.TextLore>(m_Title);
		}
	}
	
}
