/*
 * Defines pipe tiers: each FTK_pipe row names the item that stands for it and the herb bonuses it
 * grants, and FTK_pipeDB holds the rows keyed by pipe1 to pipe4. GetItemCardDescription turns a
 * row's numbers into localized text, one line per herb. Beyond the usual lookups, the DB adds two
 * helpers. GetNextPipe steps a character's current pipe up one tier, and GetPipeEntryFromItem maps
 * an item ID back to its row by scanning the array.
 */
using UnityEngine;
using System;

namespace GridEditor
{
	[System.Serializable]
	public class FTK_pipe  : GEDataBase
	{
		//*******************************************************************/
		 public enum ID
		{
	     None = -1,
	   	pipe1,
		pipe2,
		pipe3,
		pipe4,
		}
		//*******************************************************************/
		// construction
		public FTK_pipe()
		{

		}

		//   not a fan of this
		public static ID GetEnum(string _id)
		{
			try
			{
				return (ID)Enum.Parse(typeof(ID), _id, true);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_pipe");
				return ID.None;
			}

		}

		public string m_DisplayName;
		public Sprite m_Icon;
		public FTK_itembase.ID m_PipeItem;
		public int m_Heal;
		public int m_Poison;
		public int m_Xp;
		public int m_Focus;
		public int m_Action;
		public int m_TurnSpan;

		public string GetItemCardDescription()
		{
			// The order of this array sets the order of the lines in the returned text.
			FTK_itembase.ID[] items = { FTK_itembase.ID.herbGodsbeard1, FTK_itembase.ID.herbPanax1, FTK_itembase.ID.herbFocus1, FTK_itembase.ID.herbAction1, FTK_itembase.ID.herbXp1 };

			string descAll = string.Empty;
			for (int i = 0; i < items.Length; i++)
			{
				string desc = FTKHub.Instance.GetItemDisplayName(items[i]) + ": ";

				switch (items[i])
				{
					// Each case pairs a herb with its matching field and a localized format string
					// that takes that one value as its argument.
					case FTK_itembase.ID.herbGodsbeard1: desc += string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_HudHpGain"), m_Heal); break;
					case FTK_itembase.ID.herbPanax1: desc += string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_poisondmg"), m_Poison); break;
					case FTK_itembase.ID.herbFocus1: desc += string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_HudFocusGain"), m_Focus); break;
					case FTK_itembase.ID.herbAction1: desc += string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_HudExtraAction"), m_Action); break;
					case FTK_itembase.ID.herbXp1: desc += string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_HudXpGain"), m_Xp); break;
				}

				// The newline goes only between entries, so five herbs give five lines with no
				// trailing break.
				if (i < items.Length - 1)
				{
					desc += "\n";
				}

				descAll += desc;

			}

			return descAll;
		}

	}
	public class FTK_pipeDB : GEDataArray<FTK_pipe>
	{

		public FTK_pipeDB()
		{

		}
		public override int GetIntFromID(string _id)
		{
			try
			{
				return (int)Enum.Parse(typeof(FTK_pipe.ID), _id, true);
			}
			catch (ArgumentException)
			{
				return (int)FTK_pipe.ID.None;
			}
			
		}
		public bool IsContain(FTK_pipe.ID _enumID)
		{
			return IsContainInt((int)_enumID);
		}

		public  FTK_pipe GetEntry(FTK_pipe.ID _enumID)
		{
			try
			{
				return GetEntryByInt((int)_enumID);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_enumID.ToString() + " - not found in FTK_pipeDB");
				return null;
			}
		}

		//
		// static helper methods 
		// 
		
		public static FTK_pipe Get(FTK_pipe.ID _id)
		{
			return TableManager.Instance.Get<FTK_pipeDB>().GetEntry(_id);
		}
		
		public static FTK_pipe Get(string _s)
		{
			return TableManager.Instance.Get<FTK_pipeDB>().GetEntry(FTK_pipe.GetEnum(_s));
		}
		
		
		public static FTK_pipeDB GetDB()
		{
			return TableManager.Instance.Get<FTK_pipeDB>();
		}

		public FTK_pipe.ID GetNextPipe(CharacterOverworld _cow)
		{
			// Any pipe below pipe4 moves up one: pipe2 gives pipe3, and None (-1) gives pipe1.
			// pipe4 has no successor and yields None.
			if(_cow.m_CharacterStats.m_Pipe < FTK_pipe.ID.pipe4)
			{
				FTK_pipe.ID nextPipe = _cow.m_CharacterStats.m_Pipe + 1; 
				return nextPipe;
			}

			return FTK_pipe.ID.None;
		}

		public FTK_pipe GetPipeEntryFromItem(FTK_itembase.ID _pipeItem)
		{
			// Linear scan that returns the first row whose m_PipeItem matches, or null when none
			// does.
			foreach(FTK_pipe p in m_Array)
			{
				if(p.m_PipeItem == _pipeItem)
				{
					return p;
				}
			}

			return null;
		}
	}
}
