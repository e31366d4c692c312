/*
 * Table of FTK_treasureChests rows, reached through TableManager.Instance. Enum and string IDs are
 * turned into integers for the base GEDataArray lookups, and a failed entry lookup yields null
 * with a warning.
 */
using System;
using UnityEngine;
using Google2u;

namespace GridEditor
{	
	public class FTK_treasureChestsDB : GEDataArray<FTK_treasureChests>
	{
		public FTK_treasureChestsDB ()
		{
		}

		public override int GetIntFromID(string _id)
		{
			try
			{
				// Returns -1 for unknown names instead of throwing.
				return (int)Enum.Parse(typeof(FTK_treasureChests.ID), _id, true);
			}
			catch(System.ArgumentException)
			{
				return -1;
			}	
		}
		public bool IsContain(FTK_treasureChests.ID _enumID)
		{
			return IsContainInt ((int)_enumID);
		}

		public FTK_treasureChests GetEntry(FTK_treasureChests.ID _enumID)
		{		
			try
			{
				// An ArgumentException from the base lookup becomes a warning and a null result,
				// so Get callers must check for null.
				return GetEntryByInt((int)_enumID);
			}	
			catch(System.ArgumentException)
			{
				Debug.LogWarning(_enumID.ToString() + " - not found in FTK_treasureChestsDB");
				return null;
			}
		}
		public static FTK_treasureChests Get(FTK_treasureChests.ID _id)
		{
			return TableManager.Instance.Get<FTK_treasureChestsDB>().GetEntry(_id);
		}
		public static FTK_treasureChests Get(string _s)
		{
			// An unknown name becomes None with a warning and is then passed to GetEntry.
			return TableManager.Instance.Get<FTK_treasureChestsDB>().GetEntry((FTK_treasureChests.GetEnum(_s)));
		}
		
		public static FTK_treasureChestsDB GetDB ()
		{
			return TableManager.Instance.Get<FTK_treasureChestsDB>();
		}
	}	
}
