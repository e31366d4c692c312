using System;
using UnityEngine;

namespace GridEditor
{
	// rows are keyed by the enemy they scale (FTK_enemyCombat.ID)
	public class FTK_enemyScaleDB : GEDataArray<FTK_enemyScale>
	{
		public override int GetIntFromID(string _id)
		{
			try
			{
				return (int)Enum.Parse(typeof(FTK_enemyCombat.ID), _id, true);
			}
			catch (ArgumentException)
			{
				return -1;
			}
		}

		public bool IsContain(FTK_enemyCombat.ID _enumID)
		{
			return IsContainInt((int)_enumID);
		}

		public FTK_enemyScale GetEntry(FTK_enemyCombat.ID _enumID)
		{
			return GetEntryByInt((int)_enumID);
		}

		// the scale of an enemy, null when it has fixed stats
		public static FTK_enemyScale GetEnemyScale(FTK_enemyCombat.ID _id)
		{
			FTK_enemyScaleDB db = GetDB();
			if (db == null || !db.IsContain(_id))
				return null;
			return db.GetEntry(_id);
		}

		public static FTK_enemyScaleDB GetDB()
		{
			return TableManager.Instance.Get<FTK_enemyScaleDB>();
		}
	}
}
