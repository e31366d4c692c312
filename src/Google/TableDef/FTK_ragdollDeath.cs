/*
 * Holds ragdoll death entries, each a set of force values labelled by ragdoll size, and the table
 * that finds them by ID. Names parse case-insensitively to an ID enum whose integer value is the
 * table key, through the shared TableManager instance; unknown names give None or -1 with a
 * warning.
 */
using UnityEngine;

namespace GridEditor
{
	[System.Serializable]
	public class FTK_ragdollDeath:GEDataBase
	{
		public enum ID
		{
			None = -1,
			WeaponTiny,
			WeaponSmall,
			WeaponMedium,
			WeaponBig,
			WeaponHuge,
		}
		
		/// <summary>
		/// Tiny to Huge run 0 to 4, so COUNT is 5.
		/// </summary>
		public enum RagdollSize
		{
			Tiny = 0,
			Small = 1,
			Medium = 2,
			Big = 3,
			Huge = 4,
			COUNT
		}
		
		public enum DirectionOverride
		{
			None = 0,
			Up = 1,
			Down = 2
		}

		/// <summary>
		/// Elements are labelled by RagdollSize names, so index 0 is Tiny and 4 is Huge.
		/// </summary>
		[EnumLabel(typeof(RagdollSize), true)]
		public float[] m_Forces;
		
        /// <summary>
        /// Unknown, empty or null names log a warning and return None.
        /// </summary>
        public static ID GetEnum(string _id)
        {
            try
            { return (ID)System.Enum.Parse(typeof(ID), _id, true); }
            catch (System.ArgumentException)
            {
                Debug.LogWarning(_id + "- not found in FTK_ragdollDeath");
                return ID.None;
            }
        }
	}

	public class FTK_ragdollDeathDB:GEDataArray<FTK_ragdollDeath>
	{
		public FTK_ragdollDeathDB():base()
		{
		}
		
		/// <summary>
		/// Case-insensitive; unknown names return -1.
		/// </summary>
		public override int GetIntFromID(string _id)
		{
            try
            { return (int)System.Enum.Parse(typeof(FTK_ragdollDeath.ID), _id, true); }
            catch (System.ArgumentException)
            { return -1; }
		}

        public bool IsContain(FTK_ragdollDeath.ID _enumID)
        {
            return IsContainInt((int)_enumID);
        }

		
		/// <summary>
		/// A lookup ArgumentException is logged and becomes null.
		/// </summary>
		public FTK_ragdollDeath GetEntry(FTK_ragdollDeath.ID _enumID)
		{
            try
            { return GetEntryByInt((int)_enumID); }
            catch (System.ArgumentException)
            {
                Debug.LogWarning(_enumID.ToString() + " - not found in FTK_ragdollDeathDB");
                return null;
            }
		}
		
		public static FTK_ragdollDeath Get(FTK_ragdollDeath.ID _id)
		{
			return TableManager.Instance.Get<FTK_ragdollDeathDB>().GetEntry(_id);
		}

        public static FTK_ragdollDeath Get(string _s)
        {
            return TableManager.Instance.Get<FTK_ragdollDeathDB>().GetEntry(FTK_ragdollDeath.GetEnum(_s));
        }
		
		public static FTK_ragdollDeathDB GetDB()
		{
			return TableManager.Instance.Get<FTK_ragdollDeathDB>();
		}
	}
}
