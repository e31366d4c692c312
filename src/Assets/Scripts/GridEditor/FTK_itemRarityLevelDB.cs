/*
 * Defines item rarity levels: each row gives a display string, a draw chance and a Color, and
 * FTK_itemRarityLevelDB stores the rows under the lower-case ID enum. The case-insensitive parse
 * with its None fallback and the TableManager-backed static getters follow the same pattern as the
 * other GridEditor tables.
 */
using UnityEngine;
using System;

namespace GridEditor
{
	[System.Serializable]
	public class FTK_itemRarityLevel  : GEDataBase
	{
		//*******************************************************************/
		 public enum ID
		{
	     /// <summary>
	     /// None is -1, so common is 0 and lore is 5. Case is ignored when parsing, so "Rare"
	     /// matches rare.
	     /// </summary>
	     None = -1,
	   	common,
		uncommon,
		rare,
		artifact,
		quest,
		lore
		}
		//*******************************************************************/
		// construction
		public FTK_itemRarityLevel()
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
				Debug.LogWarning(_id + "- not found in FTK_itemRarityLevel");
				return ID.None;
			}

		}

		public string m_Display;
		public float m_DrawChance;
		public Color  m_Color;
		
	}
	public class FTK_itemRarityLevelDB : GEDataArray<FTK_itemRarityLevel>
	{

		public FTK_itemRarityLevelDB()
		{

		}
		public override int GetIntFromID(string _id)
		{
			try
			{
				return (int)Enum.Parse(typeof(FTK_itemRarityLevel.ID), _id, true);
			}
			catch (ArgumentException)
			{
				return (int)FTK_itemRarityLevel.ID.None;
			}
			
		}
		public bool IsContain(FTK_itemRarityLevel.ID _enumID)
		{
			return IsContainInt((int)_enumID);
		}

		public  FTK_itemRarityLevel GetEntry(FTK_itemRarityLevel.ID _enumID)
		{
			try
			{
				return GetEntryByInt((int)_enumID);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_enumID.ToString() + " - not found in FTK_itemRarityLevelDB");
				return null;
			}
		}

		//
		// static helper methods 
		// 
		
		public static FTK_itemRarityLevel Get(FTK_itemRarityLevel.ID _id)
		{
			return TableManager.Instance.Get<FTK_itemRarityLevelDB>().GetEntry(_id);
		}
		
		public static FTK_itemRarityLevel Get(string _s)
		{
			// One bad name can log two warnings: GetEnum reports the name, then GetEntry reports
			// None if the lookup of -1 throws.
			return TableManager.Instance.Get<FTK_itemRarityLevelDB>().GetEntry(FTK_itemRarityLevel.GetEnum(_s));
		}
		
		
		public static FTK_itemRarityLevelDB GetDB()
		{
			return TableManager.Instance.Get<FTK_itemRarityLevelDB>();
		}
	}
}
