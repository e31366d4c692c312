/*
 * Table of FTK_townStats rows, reached through TableManager.Instance. Enum and string IDs are
 * turned into integers for the base lookups, and a failed entry lookup yields null with a warning.
 */
using System;
using UnityEngine;
using Google2u;

namespace GridEditor
{	
	public class FTK_townStatsDB : GEDataArray<FTK_townStats>
	{
		public FTK_townStatsDB ()
		{
		}

		public override int GetIntFromID(string _id)
		{
			try
			{
				// Returns -1 for an unknown name without logging.
				return (int)Enum.Parse(typeof(FTK_townStats.ID), _id, true);
			}
			catch(System.ArgumentException)
			{
				return -1;
			}	
		}
		public bool IsContain(FTK_townStats.ID _enumID)
		{
			return IsContainInt ((int)_enumID);
		}

		public FTK_townStats GetEntry(FTK_townStats.ID _enumID)
		{		
			try
			{
				// An ArgumentException from the base lookup becomes a warning and a null result.
				return GetEntryByInt((int)_enumID);
			}	
			catch(System.ArgumentException)
			{
				Debug.LogWarning(_enumID.ToString() + " - not found in FTK_townStatsDB");
				return null;
			}
		}
		public static FTK_townStats Get(FTK_townStats.ID _id)
		{
			return TableManager.Instance.Get<FTK_townStatsDB>().GetEntry(_id);
		}
		public static FTK_townStats Get(string _s)
		{
			// Name lookups go through GetEnum, so an unknown name warns twice: once as None, then
			// possibly again in GetEntry.
			return TableManager.Instance.Get<FTK_townStatsDB>().GetEntry((FTK_townStats.GetEnum(_s)));
		}
		
		public static FTK_townStatsDB GetDB ()
		{
			return TableManager.Instance.Get<FTK_townStatsDB>();
		}
	}	
}
