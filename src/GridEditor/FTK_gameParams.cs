/*
 * Declares the parameter IDs that difficulty rows use as keys in their m_GameParams arrays, with
 * per-parameter slider, display and range values, plus a table class that resolves rows by enum or
 * by case-insensitive name through TableManager.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_gameParams : GEDataBase
	{
		/// <summary>
		/// Ordinals from 0 are the integer table keys; FTK_gameDifficulty reads chaos, lifepool and
		/// inflation through these IDs.
		/// </summary>
		public enum ID
		{
		    None = -1,
		    chaos,
		    lifepool,
		    inflation,
		    deliver_gold,
		}

		public static ID GetEnum(string _id)
		{
			try{
				return (ID) Enum.Parse(typeof(ID), _id, true);
			}
			catch(System.ArgumentException){
				Debug.LogWarning(_id + "- not found in FTK_gameParams");
				return ID.None;
			}
		}

	public float m_SliderOffset;
	public float m_SliderScale = 1.0f;
	public float m_DisplayScale = 1.0f;
	public string m_Title;
	public string m_Info;
	public float m_Min;
	public float m_Max;
	}

// databases

	public class FTK_gameParamsDB : GEDataArray<FTK_gameParams>
	{
		/// <summary>
		/// Unknown or null names return -1, the None ordinal, without logging; GetEnum is the
		/// variant that warns.
		/// </summary>
		public override int GetIntFromID (string _id)
		{
			try{
				return (int)System.Enum.Parse(typeof(FTK_gameParams.ID), _id, true);
			}
			catch(System.ArgumentException){
				return (int)FTK_gameParams.ID.None;
			}
		}

		public bool IsContain(FTK_gameParams.ID _enumID)
		{
			return IsContainInt((int)_enumID);
		}

		public FTK_gameParams GetEntry(FTK_gameParams.ID _enumID)
		{
			try{
				return GetEntryByInt((int)_enumID);
			}
			catch(System.ArgumentException){
				UnityEngine.Debug.LogWarning(_enumID.ToString() + " - not found in FTK_gameParamsDB");
				return default(FTK_gameParams);
			}
		}

		public static FTK_gameParams Get(FTK_gameParams.ID _id)
		{
			return TableManager.Instance.Get<FTK_gameParamsDB>().GetEntry(_id);
		}

		/// <summary>
		/// The string passes through GetEnum, so an unknown name logs a warning before None is
		/// looked up.
		/// </summary>
		public static FTK_gameParams Get(string _s)
		{
			return TableManager.Instance.Get<FTK_gameParamsDB>().GetEntry(FTK_gameParams.GetEnum(_s));
		}

		public static FTK_gameParamsDB GetDB()
		{
			return TableManager.Instance.Get<FTK_gameParamsDB>();
		}
	}
}
