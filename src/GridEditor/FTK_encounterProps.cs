/*
 * Defines the encounter props table, which maps each chest ID to an EncounterProps value, and its
 * database with name parsing, existence checks and lookups. The static Get overloads fetch the DB
 * from TableManager on each call and pass the parsed ID to GetEntry, which logs and returns null
 * when the lookup throws ArgumentException.
 */
using UnityEngine;
using System;

namespace GridEditor
{
	[System.Serializable]
	public class FTK_encounterProps : GEDataBase
	{
		/// <summary>
		/// LowChest is 0 and RoyalChest is 3; None (-1) is the value that failed parses produce.
		/// </summary>
		public enum ID
		{
			None = -1,
            // chest
            LowChest,
            MidChest,
            HighChest,
            RoyalChest
		}

		public EncounterProps m_Props;

		public static FTK_encounterProps.ID GetEnum(string _id)
		{
			try
			{
				// Enum.Parse throws ArgumentNullException, a subclass of ArgumentException, for
				// null, so a null name also lands in this catch and becomes None.
				return (FTK_encounterProps.ID)System.Enum.Parse (typeof(FTK_encounterProps.ID), _id, true);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_encounterProps");
				return FTK_encounterProps.ID.None;
			}
		}
	}

	public class FTK_encounterPropsDB : GEDataArray<FTK_encounterProps>
	{
		public override int GetIntFromID(string _id)
		{
			try
			{
				return (int) System.Enum.Parse(typeof(FTK_encounterProps.ID), _id, true);
			}
			catch (ArgumentException)
			{
				return (int)FTK_encounterProps.ID.None;
			}
		}

		public bool IsContain(FTK_encounterProps.ID _enumID)
		{
			return IsContainInt ((int)_enumID);
		}
		public FTK_encounterProps GetEntry(FTK_encounterProps.ID _enumID)
		{
			try
			{
				return GetEntryByInt ((int)_enumID);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning (_enumID.ToString () + " - not found in FTK_encounterPropsDB");
				return null;
			}
		}
		public static FTK_encounterProps Get(FTK_encounterProps.ID _id)
		{
			return TableManager.Instance.Get<FTK_encounterPropsDB>().GetEntry(_id);
		}

		public static FTK_encounterProps Get(string _s)
		{
			return TableManager.Instance.Get<FTK_encounterPropsDB>().GetEntry(FTK_encounterProps.GetEnum (_s));
		}
		public static FTK_encounterPropsDB GetDB()
		{
			return TableManager.Instance.Get<FTK_encounterPropsDB>();
		}
	}
	
}
