/*
 * Typed access to the achievement table: enum values and names become the integer keys that the
 * base array is indexed by. Static helpers fetch the shared table from TableManager. GetEntry
 * turns an ArgumentException from the base lookup into a logged warning and a null result.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	public class FTK_achievementDB : GEDataArray<FTK_achievement>
	{
		public FTK_achievementDB ()
		{
		}

		override public int GetIntFromID(string _id)
		{
			try {
				// Parsing ignores case, and unknown names return -1 instead of throwing;
				// Enum.Parse also accepts numeric text, so "3" yields 3.
				return (int)Enum.Parse(typeof(FTK_achievement.ID), _id, true);
			} catch (ArgumentException) {
				return -1;
			}
		}

		public bool IsContain(FTK_achievement.ID _enumID)
		{
			return IsContainInt((int)_enumID);
		}

		public FTK_achievement GetEntry(FTK_achievement.ID _enumID)
		{
			try {
				return this.GetEntryByInt((int)_enumID);
			} catch (ArgumentException) {
				Debug.LogWarning(_enumID.ToString() + " - not found in FTK_achievementDB");
				return null;
			}
		}

		static public FTK_achievement Get(FTK_achievement.ID _id)
		{
			return TableManager.Instance.Get<FTK_achievementDB>().GetEntry(_id);
		}

		static public FTK_achievement Get(string _s)
		{
			return TableManager.Instance.Get<FTK_achievementDB>().GetEntry(FTK_achievement.GetEnum(_s));
		}

		static public FTK_achievementDB GetDB()
		{
			return TableManager.Instance.Get<FTK_achievementDB>();
		}
	}

}
