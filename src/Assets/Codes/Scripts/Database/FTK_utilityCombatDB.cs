using System;
using UnityEngine;

namespace GridEditor
{
	public class FTK_utilityCombatDB : GEDataArray<FTK_utilityCombat>
	{
		public override int GetIntFromID(string _id)
		{
			try
			{
				return (int)Enum.Parse(typeof(FTK_utilityCombat.ID), _id, true);
			}
			catch (ArgumentException)
			{
				return -1;
			}
		}

		public bool IsContain(FTK_utilityCombat.ID _enumID)
		{
			return IsContainInt((int)_enumID);
		}

		public FTK_utilityCombat GetEntry(FTK_utilityCombat.ID _enumID)
		{
			try
			{
				return GetEntryByInt((int)_enumID);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_enumID.ToString() + " - not found in FTK_utilityCombatDB");
				return null;
			}
		}

		public static FTK_utilityCombat Get(FTK_utilityCombat.ID _id)
		{
			return TableManager.Instance.Get<FTK_utilityCombatDB>().GetEntry(_id);
		}

		public static FTK_utilityCombat Get(string _s)
		{
			return TableManager.Instance.Get<FTK_utilityCombatDB>().GetEntry(FTK_utilityCombat.GetEnum(_s));
		}

		public static FTK_utilityCombatDB GetDB()
		{
			return TableManager.Instance.Get<FTK_utilityCombatDB>();
		}
	}
}
