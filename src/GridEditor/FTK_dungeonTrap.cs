/*
 * Defines the dungeon trap table row and its database: each row holds display text, sound names
 * and the slot outputs used for disarming or proceeding, keyed by the ID enum. Names are parsed
 * case-insensitively into ID values, and ID values are cast to int for lookups in the inherited
 * table. The static Get overloads fetch the shared DB from TableManager and resolve an entry in
 * one call.
 */
using UnityEngine;
using System;

namespace GridEditor
{
	[System.Serializable]
	public class FTK_dungeonTrap : GEDataBase
	{
		/// <summary>
		/// Members after None take their values from declaration order, so mineCart is 0 and
		/// magnetTrap is 16; inserting a member shifts every later number.
		/// </summary>
		public enum ID
		{
			None = -1,
			mineCart,
			axesGeneric,
			axesPoison,
			arrowsGeneric,
			spikesGeneric,
			gasCurse,
			magicTrap,
			lavaTrap,
			iceTrap, 
			caveTrap,
            avavalancheTrap,
            axesIce,
            tentacleTrap,
            acidTrap,
            poisonBarrelTrap,
            hagTrap,
            magnetTrap,
        }

        public string m_Display;
        public string m_TrapSound;
        public string m_ImpactSound;
        public FTK_slotOutput.ID m_Disarm = FTK_slotOutput.ID.trapDisarm;
        public FTK_slotOutput.ID m_Proceed = FTK_slotOutput.ID.trapProceed;
        public bool m_ActivateTrapOnSuccessfulRun = true;
        public FTK_slotOutput.ID m_SkilledDisarm = FTK_slotOutput.ID.skilledDisarm;
        public FTK_slotOutput.ID m_SkilledProceed = FTK_slotOutput.ID.skilledProceed;

		public static FTK_dungeonTrap.ID GetEnum(string _id)
		{
			try
			{
				// Parsing ignores case, so "AXESPOISON" yields axesPoison (2); a numeric string
				// such as "5" also parses.
				return (FTK_dungeonTrap.ID)Enum.Parse (typeof(FTK_dungeonTrap.ID), _id, true);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_dungeonTrap");
				return FTK_dungeonTrap.ID.None;
			}
		}
	}

	public class FTK_dungeonTrapDB : GEDataArray<FTK_dungeonTrap>
	{
		/// <summary>
		/// Unlike GetEnum, an unknown name returns -1 here without logging a warning.
		/// </summary>
		public override int GetIntFromID(string _id)
		{
			try
			{
				return (int) System.Enum.Parse(typeof(FTK_dungeonTrap.ID), _id, true);
			}
			catch (ArgumentException)
			{
				return (int)FTK_dungeonTrap.ID.None;
			}
		}

		public bool IsContain(FTK_dungeonTrap.ID _enumID)
		{
			return IsContainInt ((int)_enumID);
		}
		public FTK_dungeonTrap GetEntry(FTK_dungeonTrap.ID _enumID)
		{
			try
			{
				return GetEntryByInt ((int)_enumID);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning (_enumID.ToString () + " - not found in FTK_dungeonTrapDB");
				return null;
			}
		}
		public static FTK_dungeonTrap Get(FTK_dungeonTrap.ID _id)
		{
			return TableManager.Instance.Get<FTK_dungeonTrapDB>().GetEntry(_id);
		}

		public static FTK_dungeonTrap Get(string _s)
		{
			// A name that fails to parse becomes None (-1) after a logged warning, and that value
			// is still passed on to GetEntry.
			return TableManager.Instance.Get<FTK_dungeonTrapDB>().GetEntry(FTK_dungeonTrap.GetEnum (_s));
		}
		public static FTK_dungeonTrapDB GetDB()
		{
			return TableManager.Instance.Get<FTK_dungeonTrapDB>();
		}
	}
	
}
