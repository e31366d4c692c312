/*
 * Holds the hex decay time table: each FTK_hexDecayTime row carries one float, m_Time, and
 * FTK_hexDecayTimeDB stores the rows keyed by the five-speed ID enum. Lookups go from name to ID
 * by case-insensitive parse, then from ID to entry through GetEntryByInt. The static helpers reach
 * the shared table through TableManager.
 */
using UnityEngine;
using System;

namespace GridEditor
{
	[System.Serializable]
	public class FTK_hexDecayTime  : GEDataBase
	{
		//*******************************************************************/
		 public enum ID
		{
	     /// <summary>
	     /// With None at -1, VerySlow is 0 and VeryFast is 4.
	     /// </summary>
	     None = -1,
	   	VerySlow,
		Slow,
		Average,
		Fast,
		VeryFast
		}
		//*******************************************************************/
		// construction
		public FTK_hexDecayTime()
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
				Debug.LogWarning(_id + "- not found in FTK_hexDecayTime");
				return ID.None;
			}

		}
		public float m_Time;
	}
	public class FTK_hexDecayTimeDB : GEDataArray<FTK_hexDecayTime>
	{

		public FTK_hexDecayTimeDB()
		{

		}
		public override int GetIntFromID(string _id)
		{
			try
			{
				return (int)Enum.Parse(typeof(FTK_hexDecayTime.ID), _id, true);
			}
			catch (ArgumentException)
			{
				return (int)FTK_hexDecayTime.ID.None;
			}
			
		}
		public bool IsContain(FTK_hexDecayTime.ID _enumID)
		{
			return IsContainInt((int)_enumID);
		}

		public  FTK_hexDecayTime GetEntry(FTK_hexDecayTime.ID _enumID)
		{
			try
			{
				// An ArgumentException from the base lookup becomes a warning and a null result,
				// so callers must check for null.
				return GetEntryByInt((int)_enumID);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_enumID.ToString() + " - not found in FTK_hexDecayTimeDB");
				return null;
			}
		}

		//
		// static helper methods 
		// 
		
		public static FTK_hexDecayTime Get(FTK_hexDecayTime.ID _id)
		{
			return TableManager.Instance.Get<FTK_hexDecayTimeDB>().GetEntry(_id);
		}
		
		public static FTK_hexDecayTime Get(string _s)
		{
			return TableManager.Instance.Get<FTK_hexDecayTimeDB>().GetEntry(FTK_hexDecayTime.GetEnum(_s));
		}
		
		
		public static FTK_hexDecayTimeDB GetDB()
		{
			return TableManager.Instance.Get<FTK_hexDecayTimeDB>();
		}
	}
}
