/*
 * Table of FTK_proficiencyTable rows with the usual ID lookups, plus helpers that filter rows by
 * category or by the chaos flag. Setting m_Sync makes the next Update call run one pass that flags
 * rows whose display text keys are missing from TextMisc.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Google2u;

namespace GridEditor
{	
	public class FTK_proficiencyTableDB : GEDataArray<FTK_proficiencyTable>
	{
		public FTK_proficiencyTableDB ()
		{
		}

		public override int GetIntFromID(string _id)
		{
			try
			{
				return (int)Enum.Parse(typeof(FTK_proficiencyTable.ID), _id, true);
			}
			catch(System.ArgumentException)
			{
				return -1;
			}	
		}
		public bool IsContain(FTK_proficiencyTable.ID _enumID)
		{
			return IsContainInt ((int)_enumID);
		}

		public FTK_proficiencyTable GetEntry(FTK_proficiencyTable.ID _enumID)
		{		
			try
			{
				return GetEntryByInt((int)_enumID);
			}	
			catch(System.ArgumentException)
			{
				Debug.LogWarning(_enumID.ToString() + " - not found in FTK_proficiencyTableDB");
				return null;
			}
		}
		public static FTK_proficiencyTable Get(FTK_proficiencyTable.ID _id)
		{
			return TableManager.Instance.Get<FTK_proficiencyTableDB>().GetEntry(_id);
		}
		public static FTK_proficiencyTable Get(string _s)
		{
			return TableManager.Instance.Get<FTK_proficiencyTableDB>().GetEntry((FTK_proficiencyTable.GetEnum(_s)));
		}
		
		public static FTK_proficiencyTableDB GetDB ()
		{
			return TableManager.Instance.Get<FTK_proficiencyTableDB>();
		}
		
		/// <summary>
		/// Cleared at the start of the pass, so each time it is set the check runs only once.
		/// </summary>
		public bool m_Sync =  false;
		void Update()
		{
			if(m_Sync)
			{
				m_Sync = false;

				foreach(var p in m_Array)
				{
					// m_CheckID ends up true when a non-empty m_DisplayName is not a TextMisc row
					// ID. The title is tested only if the name passed, so the flag marks rows with
					// at least one missing key, and empty strings are never flagged.
					p.m_CheckID = false;
					if(p.m_DisplayName != string.Empty)
					{
						p.m_CheckID = !Enum.IsDefined(typeof(Google2u.TextMisc.rowIds), p.m_DisplayName);
					}
					
					if(p.m_CheckID == false && p.m_DisplayTitle != string.Empty)
					{
						p.m_CheckID = !Enum.IsDefined(typeof(Google2u.TextMisc.rowIds), p.m_DisplayTitle);
					}
				}
			}
		}

		/// <summary>
		/// Collects matching rows in array order by parsing each row's m_ID string. A name that
		/// fails to parse adds None and logs a warning.
		/// </summary>
		public List<FTK_proficiencyTable.ID> GetProfiencienciesOfCategory(ProficiencyBase.Category _cat)
		{
			List<FTK_proficiencyTable.ID> ids = new List<FTK_proficiencyTable.ID>();

			foreach(var p in m_Array)
			{
				if(p.GetCategory() ==  _cat)
				{		
					ids.Add(FTK_proficiencyTable.GetEnum(p.m_ID));
				}
			}

			return ids;
		}

		/// <summary>
		/// Gathers every row with m_ChaosOption set and picks one at random.
		/// </summary>
		public FTK_proficiencyTable.ID GetRandomChaosAttack()
		{
			List<FTK_proficiencyTable.ID> ids = new List<FTK_proficiencyTable.ID>();
			
			foreach(var p in m_Array)
			{
				if(p.m_ChaosOption)
				{		
					ids.Add(FTK_proficiencyTable.GetEnum(p.m_ID));
				}
			}

			if(ids.Count>0)
			{
				// The integer Random.Range excludes its upper bound, so with 3 options the index
				// is 0, 1 or 2.
				return ids[UnityEngine.Random.Range(0,ids.Count)];
			}
			else
			{
				// With no chaos rows, an error is logged and fire1 is returned so the caller still
				// gets an ID.
				Debug.LogError("No Chaos options, returning default");
				return FTK_proficiencyTable.ID.fire1;
			}
		}
	}
}
