/*
 * Defines lore categories (sort priority, display names, description, icon) and their lookup
 * table. Names parse case-insensitively to an ID enum whose integer value is the table key;
 * lookups go through the shared TableManager instance, and unknown names map to None or -1 with a
 * warning rather than an exception.
 */
using UnityEngine;

namespace GridEditor
{
	[System.Serializable]
	public class FTK_loreCategory:GEDataBase
	{
		/// <summary>
		/// Integer values are table keys: classes is 0, and None (-1) matches the failure result of
		/// GetIntFromID.
		/// </summary>
		public enum ID
		{
			None = -1,
			classes,
			items,
			miniencounters,
			realms,
			pois,
			extraSkin,
			extraBackpack,
			extraHelmet,
			extraArmor,
		}
		
		public int m_SortPriority;
		public string m_DisplayName;
		public string m_DisplaySubName;
		[LocalizationTable(typeof(Google2u.TextLoreStore))]
		public string m_CategoryDescription;
		public Sprite m_CategoryIcon;

        /// <summary>
        /// Unknown, empty or null names log a warning and return None.
        /// </summary>
        public static ID GetEnum(string _id)
        {
            try
            { return (ID)System.Enum.Parse(typeof(ID), _id, true); }
            catch (System.ArgumentException)
            {
                Debug.LogWarning(_id + "- not found in FTK_loreCategory");
                return ID.None;
            }
        }
	}

	public class FTK_loreCategoryDB:GEDataArray<FTK_loreCategory>
	{
		public FTK_loreCategoryDB():base()
		{
		}
		
		/// <summary>
		/// Case-insensitive; unknown names return -1.
		/// </summary>
		public override int GetIntFromID(string _id)
		{
            try
            { return (int)System.Enum.Parse(typeof(FTK_loreCategory.ID), _id, true); }
            catch (System.ArgumentException)
            { return -1; }
		}

        public bool IsContain(FTK_loreCategory.ID _enumID)
        {
            return IsContainInt((int)_enumID);
        }

		
		/// <summary>
		/// An ArgumentException from the lookup is logged and turned into null.
		/// </summary>
		public FTK_loreCategory GetEntry(FTK_loreCategory.ID _enumID)
		{
            try
            { return GetEntryByInt((int)_enumID); }
            catch (System.ArgumentException)
            {
                Debug.LogWarning(_enumID.ToString() + " - not found in FTK_loreCategoryDB");
                return null;
            }
		}
		
		public static FTK_loreCategory Get(FTK_loreCategory.ID _id)
		{
			return TableManager.Instance.Get<FTK_loreCategoryDB>().GetEntry(_id);
		}

        public static FTK_loreCategory Get(string _s)
        {
            return TableManager.Instance.Get<FTK_loreCategoryDB>().GetEntry(FTK_loreCategory.GetEnum(_s));
        }
		
		public static FTK_loreCategoryDB GetDB()
		{
			return TableManager.Instance.Get<FTK_loreCategoryDB>();
		}
	}
}
