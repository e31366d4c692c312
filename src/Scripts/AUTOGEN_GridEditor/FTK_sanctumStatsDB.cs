/*
 * Table of FTK_sanctumStats rows, reached through TableManager.Instance. Lookups turn enum or
 * string IDs into integers for the base GEDataArray methods and return null with a warning when
 * the entry lookup fails.
 */
using System;
using UnityEngine;
using Google2u;

namespace GridEditor
{	
	public class FTK_sanctumStatsDB : GEDataArray<FTK_sanctumStats>
	{
		public FTK_sanctumStatsDB ()
		{
		}

		public override int GetIntFromID(string _id)
		{
			try
			{
				// Returns -1 for unknown names without logging.
				return (int)Enum.Parse(typeof(FTK_sanctumStats.ID), _id, true);
			}
			catch(System.ArgumentException)
			{
				return -1;
			}	
		}
		public bool IsContain(FTK_sanctumStats.ID _enumID)
		{
			return IsContainInt ((int)_enumID);
		}

		public FTK_sanctumStats GetEntry(FTK_sanctumStats.ID _enumID)
		{		
			try
			{
				// A failed base lookup is reported as a warning and a null result rather than an
				// exception.
				return GetEntryByInt((int)_enumID);
			}	
			catch(System.ArgumentException)
			{
				Debug.LogWarning(_enumID.ToString() + " - not found in FTK_sanctumStatsDB");
				return null;
			}
		}
		public static FTK_sanctumStats Get(FTK_sanctumStats.ID _id)
		{
			return TableManager.Instance.Get<FTK_sanctumStatsDB>().GetEntry(_id);
		}
		public static FTK_sanctumStats Get(string _s)
		{
			// An unrecognized name becomes None, with a warning, before the entry lookup.
			return TableManager.Instance.Get<FTK_sanctumStatsDB>().GetEntry((FTK_sanctumStats.GetEnum(_s)));
		}
		
		public static FTK_sanctumStatsDB GetDB ()
		{
			return TableManager.Instance.Get<FTK_sanctumStatsDB>();
		}
	}	
}
