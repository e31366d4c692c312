/*
 * Table of FTK_playerGameStart rows, held in the m_Array inherited from GEDataArray and reached
 * through TableManager.Instance. Enum or string IDs are turned into integers before the base
 * lookups run. Class unlock and reveal state come from the matching lore items.
 */
using System;
using UnityEngine;
using Google2u;

namespace GridEditor
{	
	public class FTK_playerGameStartDB : GEDataArray<FTK_playerGameStart>
	{
		public FTK_playerGameStartDB ()
		{
		}

		public override int GetIntFromID(string _id)
		{
			try
			{
				// Unlike FTK_playerGameStart.GetEnum, an unknown name here returns -1 and logs
				// nothing.
				return (int)Enum.Parse(typeof(FTK_playerGameStart.ID), _id, true);
			}
			catch(System.ArgumentException)
			{
				return -1;
			}	
		}
		public bool IsContain(FTK_playerGameStart.ID _enumID)
		{
			return IsContainInt ((int)_enumID);
		}

		public FTK_playerGameStart GetEntry(FTK_playerGameStart.ID _enumID)
		{		
			try
			{
				// When the base lookup throws ArgumentException, a warning is logged and null is
				// returned, so callers of GetEntry and Get must handle null.
				return GetEntryByInt((int)_enumID);
			}	
			catch(System.ArgumentException)
			{
				Debug.LogWarning(_enumID.ToString() + " - not found in FTK_playerGameStartDB");
				return null;
			}
		}
		public static FTK_playerGameStart Get(FTK_playerGameStart.ID _id)
		{
			return TableManager.Instance.Get<FTK_playerGameStartDB>().GetEntry(_id);
		}
		public static FTK_playerGameStart Get(string _s)
		{
			// An unknown name becomes None (-1) with a warning and is then passed to GetEntry.
			return TableManager.Instance.Get<FTK_playerGameStartDB>().GetEntry((FTK_playerGameStart.GetEnum(_s)));
		}
		
		public static FTK_playerGameStartDB GetDB ()
		{
			return TableManager.Instance.Get<FTK_playerGameStartDB>();
		}

		/// <summary>
		/// Returns the state of the first lore item in the classes category whose m_UnlockID equals
		/// the class ID. _bypassIsShare chooses IsUnlock over IsUnlockShared. A class with no such
		/// lore item counts as unlocked.
		/// </summary>
		public bool IsUnlock(FTK_playerGameStart.ID _id, bool _bypassIsShare = false)
		{
			for(int i=0; i<FTK_loreItemDB.GetDB().m_Array.Length; ++i)
			{
				var li = FTK_loreItemDB.GetDB().m_Array[i];

				if((int)li.m_Category == (int)FTK_loreCategory.ID.classes && li.m_UnlockID == (int)_id)
				{
					if(_bypassIsShare)
						return li.IsUnlock();

					return li.IsUnlockShared();
				}
			}

			return true;
		}

		/// <summary>
		/// Uses the same lore-item match as IsUnlock, but for reveal state. A class with no
		/// matching lore item counts as revealed.
		/// </summary>
		public bool IsReveal(FTK_playerGameStart.ID _id, bool _bypassIsShare = false)
		{
			for(int i=0; i<FTK_loreItemDB.GetDB().m_Array.Length; ++i)
			{
				var li = FTK_loreItemDB.GetDB().m_Array[i];
				
				if((int)li.m_Category == (int)FTK_loreCategory.ID.classes && li.m_UnlockID == (int)_id)
				{
					if(_bypassIsShare)
						return li.IsReveal();

					return li.IsRevealShared();
				}
			}
			
			return true;
		}
	}	
}
