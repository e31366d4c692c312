using System;
using UnityEngine;

namespace GridEditor
{
	public class FTK_enemySetDB : GEDataArray<FTK_enemySet>
	{
		public override int GetIntFromID(string _id)
		{
			try
			{
				return (int)Enum.Parse(typeof(FTK_enemySet.ID), _id, true);
			}
			catch (ArgumentException)
			{
				return -1;
			}
		}

		public bool IsContain(FTK_enemySet.ID _enumID)
		{
			return IsContainInt((int)_enumID);
		}

		public FTK_enemySet GetEntry(FTK_enemySet.ID _enumID)
		{
			try
			{
				return GetEntryByInt((int)_enumID);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_enumID.ToString() + " - not found in FTK_enemySetDB");
				return null;
			}
		}

		public static FTK_enemySet Get(FTK_enemySet.ID _id)
		{
			return TableManager.Instance.Get<FTK_enemySetDB>().GetEntry(_id);
		}

		public static FTK_enemySet Get(string _s)
		{
			return TableManager.Instance.Get<FTK_enemySetDB>().GetEntry(FTK_enemySet.GetEnum(_s));
		}

		public static FTK_enemySetDB GetDB()
		{
			return TableManager.Instance.Get<FTK_enemySetDB>();
		}
	}
}
