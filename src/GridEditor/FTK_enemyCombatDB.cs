using System;
using UnityEngine;

namespace GridEditor
{
	public class FTK_enemyCombatDB : GEDataArray<FTK_enemyCombat>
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

		public FTK_enemyCombat GetEntry(FTK_enemyCombat.ID _enumID)
		{
			try
			{
				return GetEntryByInt((int)_enumID);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_enumID.ToString() + " - not found in FTK_enemyCombatDB");
				return null;
			}
		}

		public static FTK_enemyCombat Get(FTK_enemyCombat.ID _id)
		{
			return TableManager.Instance.Get<FTK_enemyCombatDB>().GetEntry(_id);
		}

		public static FTK_enemyCombat Get(string _s)
		{
			return TableManager.Instance.Get<FTK_enemyCombatDB>().GetEntry(FTK_enemyCombat.GetEnum(_s));
		}

		public static FTK_enemyCombatDB GetDB()
		{
			return TableManager.Instance.Get<FTK_enemyCombatDB>();
		}
	}
}
