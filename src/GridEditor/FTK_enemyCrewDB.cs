using System;
using UnityEngine;

namespace GridEditor
{
	public class FTK_enemyCrewDB : GEDataArray<FTK_enemyCrew>
	{
		public override int GetIntFromID(string _id)
		{
			try
			{
				return (int)Enum.Parse(typeof(FTK_enemyCrew.ID), _id, true);
			}
			catch (ArgumentException)
			{
				return -1;
			}
		}

		public bool IsContain(FTK_enemyCrew.ID _enumID)
		{
			return IsContainInt((int)_enumID);
		}

		public FTK_enemyCrew GetEntry(FTK_enemyCrew.ID _enumID)
		{
			try
			{
				return GetEntryByInt((int)_enumID);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_enumID.ToString() + " - not found in FTK_enemyCrewDB");
				return null;
			}
		}

		public static FTK_enemyCrew Get(FTK_enemyCrew.ID _id)
		{
			return TableManager.Instance.Get<FTK_enemyCrewDB>().GetEntry(_id);
		}

		public static FTK_enemyCrew Get(string _s)
		{
			return TableManager.Instance.Get<FTK_enemyCrewDB>().GetEntry(FTK_enemyCrew.GetEnum(_s));
		}

		public static FTK_enemyCrewDB GetDB()
		{
			return TableManager.Instance.Get<FTK_enemyCrewDB>();
		}
	}
}
