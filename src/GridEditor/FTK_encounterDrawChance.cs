/*
 * Defines the encounter draw-chance table, whose rows each carry a float probability keyed by the
 * ID enum, and the database that looks rows up. Names are parsed case-insensitively into ID values
 * and cast to int for the inherited table lookups. The static Get overloads reach the shared DB
 * through TableManager.
 */
using UnityEngine;
using System;

namespace GridEditor
{
	[System.Serializable]
	public class FTK_encounterDrawChance : GEDataBase
	{
		/// <summary>
		/// None is -1 while Null is a real member numbered 4, so the two are distinct:
		/// GetEnum("Null") returns Null, not None.
		/// </summary>
		public enum ID
		{
			None = -1,
			Common,
			Uncommon,
			Rare,
            SuperRare,
			Null
		}

		public float m_Probability;

		public static FTK_encounterDrawChance.ID GetEnum(string _id)
		{
			try
			{
				return (FTK_encounterDrawChance.ID)System.Enum.Parse (typeof(FTK_encounterDrawChance.ID), _id, true);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_encounterDrawChance");
				return FTK_encounterDrawChance.ID.None;
			}
		}
	}

	public class FTK_encounterDrawChanceDB : GEDataArray<FTK_encounterDrawChance>
	{
		public override int GetIntFromID(string _id)
		{
			try
			{
				return (int) System.Enum.Parse(typeof(FTK_encounterDrawChance.ID), _id, true);
			}
			catch (ArgumentException)
			{
				return (int)FTK_encounterDrawChance.ID.None;
			}
		}

		public bool IsContain(FTK_encounterDrawChance.ID _enumID)
		{
			return IsContainInt ((int)_enumID);
		}
		/// <summary>
		/// An ArgumentException raised by the inherited lookup is logged with the enum name and
		/// turned into null, so callers must check the result.
		/// </summary>
		public FTK_encounterDrawChance GetEntry(FTK_encounterDrawChance.ID _enumID)
		{
			try
			{
				return GetEntryByInt ((int)_enumID);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning (_enumID.ToString () + " - not found in FTK_encounterDrawChanceDB");
				return null;
			}
		}
		public static FTK_encounterDrawChance Get(FTK_encounterDrawChance.ID _id)
		{
			return TableManager.Instance.Get<FTK_encounterDrawChanceDB>().GetEntry(_id);
		}

		public static FTK_encounterDrawChance Get(string _s)
		{
			return TableManager.Instance.Get<FTK_encounterDrawChanceDB>().GetEntry(FTK_encounterDrawChance.GetEnum (_s));
		}
		public static FTK_encounterDrawChanceDB GetDB()
		{
			return TableManager.Instance.Get<FTK_encounterDrawChanceDB>();
		}
	}
	
}
