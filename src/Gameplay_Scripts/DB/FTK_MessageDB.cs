/*
 * Lookup table of FTK_Message entries keyed by the FTK_Message.ID enum. String IDs are parsed to
 * the enum's integer value, entries are fetched by that integer, and the static helpers reach the
 * shared instance held by TableManager.
 */
using UnityEngine;
using System;
using Google2u;

namespace GridEditor
{
	public class FTK_MessageDB : GEDataArray<FTK_Message>
	{
		public override int GetIntFromID(string _id)
		{
			try
			{
				// The match is case-insensitive, and a numeric string such as "3" also parses, to
				// 3.
				return (int)System.Enum.Parse(typeof(FTK_Message.ID), _id, true);
			}
			catch (ArgumentException)
			{
				return -1;
			}
		}

		public bool IsContain(FTK_Message.ID _enumID)
		{
			return IsContainInt((int)_enumID);
		}
		
		public FTK_Message GetEntry(FTK_Message.ID _enumID)
		{
			try
			{
				return GetEntryByInt((int)_enumID);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_enumID.ToString() + " - not found in FTK_MessageDB");
				return null;
			}
		}

		// static methods
		public static FTK_Message Get(FTK_Message.ID _id)
		{
			return TableManager.Instance.Get<FTK_MessageDB>().GetEntry(_id);
		}

		public static FTK_Message Get(string _s)
		{
			return TableManager.Instance.Get<FTK_MessageDB>().GetEntry(FTK_Message.GetEnum(_s));
		}

		public static FTK_MessageDB GetDB()
		{
			return TableManager.Instance.Get<FTK_MessageDB>();
		}
	}
}
