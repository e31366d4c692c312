/*
 * Table of FTK_talkingHead rows, reached through TableManager.Instance. Enum and string IDs are
 * turned into integers for the base lookups, and a failed entry lookup yields null with a warning.
 */
using System;
using UnityEngine;
using Google2u;

namespace GridEditor
{	
	public class FTK_talkingHeadDB : GEDataArray<FTK_talkingHead>
	{
		public FTK_talkingHeadDB ()
		{
		}

		public override int GetIntFromID(string _id)
		{
			try
			{
				// Returns -1 for an unknown name instead of throwing.
				return (int)Enum.Parse(typeof(FTK_talkingHead.ID), _id, true);
			}
			catch(System.ArgumentException)
			{
				return -1;
			}	
		}
		public bool IsContain(FTK_talkingHead.ID _enumID)
		{
			return IsContainInt ((int)_enumID);
		}

		public FTK_talkingHead GetEntry(FTK_talkingHead.ID _enumID)
		{		
			try
			{
				// When the base lookup throws ArgumentException, a warning is logged and null is
				// returned.
				return GetEntryByInt((int)_enumID);
			}	
			catch(System.ArgumentException)
			{
				Debug.LogWarning(_enumID.ToString() + " - not found in FTK_talkingHeadDB");
				return null;
			}
		}
		public static FTK_talkingHead Get(FTK_talkingHead.ID _id)
		{
			return TableManager.Instance.Get<FTK_talkingHeadDB>().GetEntry(_id);
		}
		public static FTK_talkingHead Get(string _s)
		{
			// An unknown name becomes None with a warning before the entry lookup.
			return TableManager.Instance.Get<FTK_talkingHeadDB>().GetEntry((FTK_talkingHead.GetEnum(_s)));
		}
		
		public static FTK_talkingHeadDB GetDB ()
		{
			return TableManager.Instance.Get<FTK_talkingHeadDB>();
		}
	}	
}
