/*
 * Lists treasure chest skin IDs with, for each skin, an encounter props asset and two display-name
 * strings, one of them for the locked state, plus a table class resolving rows by enum or by
 * case-insensitive name through TableManager.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_treasureChestSkins : GEDataBase
	{
		/// <summary>
		/// Ordinals from 0 are the integer table keys; None = -1 is what failed name parses return.
		/// </summary>
		public enum ID
		{
		    None = -1,
		    Regular,
		    Royal,
		    Evil,
		    Clam,
		    RoyalClam,
		}

		public static ID GetEnum(string _id)
		{
			try{
				return (ID) Enum.Parse(typeof(ID), _id, true);
			}
			catch(System.ArgumentException){
				Debug.LogWarning(_id + "- not found in FTK_treasureChestSkins");
				return ID.None;
			}
		}

	public EncounterProps m_Asset;
	public string m_DisplayName;
	public string m_DisplayNameLocked;
	}

// databases

	public class FTK_treasureChestSkinsDB : GEDataArray<FTK_treasureChestSkins>
	{
		/// <summary>
		/// Unknown or null names map to -1 silently, while GetEnum logs a warning for them.
		/// </summary>
		public override int GetIntFromID (string _id)
		{
			try{
				return (int)System.Enum.Parse(typeof(FTK_treasureChestSkins.ID), _id, true);
			}
			catch(System.ArgumentException){
				return (int)FTK_treasureChestSkins.ID.None;
			}
		}

		public bool IsContain(FTK_treasureChestSkins.ID _enumID)
		{
			return IsContainInt((int)_enumID);
		}

		/// <summary>
		/// A lookup that throws ArgumentException logs a warning and returns null, so callers must
		/// check for null.
		/// </summary>
		public FTK_treasureChestSkins GetEntry(FTK_treasureChestSkins.ID _enumID)
		{
			try{
				return GetEntryByInt((int)_enumID);
			}
			catch(System.ArgumentException){
				UnityEngine.Debug.LogWarning(_enumID.ToString() + " - not found in FTK_treasureChestSkinsDB");
				return default(FTK_treasureChestSkins);
			}
		}

		public static FTK_treasureChestSkins Get(FTK_treasureChestSkins.ID _id)
		{
			return TableManager.Instance.Get<FTK_treasureChestSkinsDB>().GetEntry(_id);
		}

		public static FTK_treasureChestSkins Get(string _s)
		{
			return TableManager.Instance.Get<FTK_treasureChestSkinsDB>().GetEntry(FTK_treasureChestSkins.GetEnum(_s));
		}

		public static FTK_treasureChestSkinsDB GetDB()
		{
			return TableManager.Instance.Get<FTK_treasureChestSkinsDB>();
		}
	}
}
