/*
 * Defines the haunt table: FTK_hauntStats is one serializable row and FTK_hauntStatsDB is the
 * GEDataArray that holds the rows, keyed by the ID enum. A name string becomes an ID through a
 * case-insensitive Enum.Parse, which falls back to ID.None when the name matches no member. An ID
 * then goes to GetEntryByInt as an int. The static Get helpers fetch the table from
 * TableManager.Instance and then look up the entry, so callers need not hold a table reference.
 */
using UnityEngine;
using System;

namespace GridEditor
{
	[System.Serializable]
	public class FTK_hauntStats  : GEDataBase
	{
		//*******************************************************************/
		 public enum ID
		{
	     /// <summary>
	     /// None is -1, so the real entries start at 0: Haunt01 is 0 and Haunt11 is 10.
	     /// </summary>
	     None = -1,
	   	Haunt01,
		Haunt02,
		Haunt03,
		Haunt04,
		Haunt05,
		Haunt06,
		Haunt07,
		Haunt08,
		Haunt09,
		Haunt10,
		Haunt11
		}
		//*******************************************************************/
		// construction
		public FTK_hauntStats()
		{

		}

		//   not a fan of this
		public static ID GetEnum(string _id)
		{
			try
			{
				return (ID)Enum.Parse(typeof(ID), _id, true);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_hauntStats");
				return ID.None;
			}

		}
		public GameObject m_ArtAsset;
		public FTK_enemySet.ID m_EnemySet;
		public FTK_enemyCombat.ID m_Scourge;
		public Sprite m_ScourgeIcon;
		public string m_DioramaOverride;
		public float m_AbilityChance;
		public int m_AbilityTurnCoolDown;
		public float m_AbilityWaitTime;
		public string m_AbilityFunction;
		public string m_ActivateFunction;
		public string m_KillFunction;
		public string m_HelpNotes;
		public bool m_Ignore;
		
		[PropertyPage("Map Gen")]
		public FTK_realm.ID[] m_RealmInclude;
		
		[PropertyPage("Map Gen")]
		public FTK_realm.ID[] m_RealmExclude;
	}
	
	public class FTK_hauntStatsDB : GEDataArray<FTK_hauntStats>
	{

		public FTK_hauntStatsDB()
		{

		}
		public override int GetIntFromID(string _id)
		{
			try
			{
				// Unlike GetEnum, an unknown name here returns -1 without logging a warning.
				return (int)Enum.Parse(typeof(FTK_hauntStats.ID), _id, true);
			}
			catch (ArgumentException)
			{
				return (int)FTK_hauntStats.ID.None;
			}
			
		}
		public bool IsContain(FTK_hauntStats.ID _enumID)
		{
			return IsContainInt((int)_enumID);
		}

		public  FTK_hauntStats GetEntry(FTK_hauntStats.ID _enumID)
		{
			try
			{
				return GetEntryByInt((int)_enumID);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_enumID.ToString() + " - not found in FTK_hauntStatsDB");
				return null;
			}
		}

		//
		// static helper methods 
		// 
		
		public static FTK_hauntStats Get(FTK_hauntStats.ID _id)
		{
			return TableManager.Instance.Get<FTK_hauntStatsDB>().GetEntry(_id);
		}
		
		public static FTK_hauntStats Get(string _s)
		{
			// An unknown string becomes ID.None after GetEnum's warning, and GetEntry is then
			// asked for that -1 value.
			return TableManager.Instance.Get<FTK_hauntStatsDB>().GetEntry(FTK_hauntStats.GetEnum(_s));
		}
		
		
		public static FTK_hauntStatsDB GetDB()
		{
			return TableManager.Instance.Get<FTK_hauntStatsDB>();
		}
	}
}
