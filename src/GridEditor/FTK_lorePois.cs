/*
 * Links lore unlocks to map features, namely utilities, POI hex types, mini encounters, stone
 * heroes and sanctums, and answers whether a given one is unlocked. m_POIType picks which enum the
 * row's integer m_UnlockID belongs to. Each check finds rows of the right type whose m_UnlockID
 * equals the requested value, then the lore item in the pois category whose m_UnlockID equals the
 * ordinal of the row's own ID, and returns IsUnlockShared for it. Without a matching row or item,
 * POI types and utilities count as unlocked while stone heroes and sanctums count as locked.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_lorePois : GEDataBase
	{
		/// <summary>
		/// Selects the enum that m_UnlockID is read as in GetItemIDType.
		/// </summary>
		public enum POIType
		{
			Utility,
			POIs,
			MiniEncounter,
			StoneHero,
			Sanctum,
		}

		/// <summary>
		/// These ordinals are what lore items in the pois category store in m_UnlockID;
		/// darkCarnival, for example, is 2.
		/// </summary>
		public enum ID
		{
		    None = -1,
		    krakenWard,
		    alluringPool,
		    darkCarnival,
		    gamblingDen,
		    warriorsArena,
		    royalAcademy,
		    nightMarket,
		    stoneHeroGold,
		    stoneTable,
		    stoneHeroBronze,
		    stoneHeroSilver,
		    sanctum09,
		    sanctum02,
		    sanctum03,
		    sanctum04,
		    sanctum06,
		    sanctum07,
		    sanctum08,
		    sanctum01,
		    lighthouse,
		    seaDock,
		    nightBoat,
		}

		public static ID GetEnum(string _id)
		{
			try{
				return (ID) Enum.Parse(typeof(ID), _id, true);
			}
			catch(System.ArgumentException){
				Debug.LogWarning(_id + "- not found in FTK_lorePois");
				return ID.None;
			}
		}

		[EnumFilter]
		public POIType m_POIType;
		[LookupDepend("GetItemIDType")]
		public int m_UnlockID;

		/// <summary>
		/// Any type value outside the listed cases falls back to the mini-hex type.
		/// </summary>
		public System.Type GetItemIDType()
		{
			switch(m_POIType)
			{
			case POIType.Utility:
				return typeof(FTK_utility.ID);
			case POIType.POIs:
				return typeof(MiniHexInfo.MiniHexType);
			case POIType.MiniEncounter:
				return typeof(FTK_miniEncounter.ID);
			case POIType.StoneHero:
				return typeof(MiniHexStoneHero.StoneHeroType);
			case POIType.Sanctum:
				return typeof(FTK_sanctumStats.ID);
			default:
				return typeof(MiniHexInfo.MiniHexType);
			}
		}
	}

// databases

	public class FTK_lorePoisDB : GEDataArray<FTK_lorePois>
	{
		public override int GetIntFromID (string _id)
		{
			try{
				return (int)System.Enum.Parse(typeof(FTK_lorePois.ID), _id, true);
			}
			catch(System.ArgumentException){
				return (int)FTK_lorePois.ID.None;
			}
		}

		public bool IsContain(FTK_lorePois.ID _enumID)
		{
			return IsContainInt((int)_enumID);
		}

		public FTK_lorePois GetEntry(FTK_lorePois.ID _enumID)
		{
			try{
				return GetEntryByInt((int)_enumID);
			}
			catch(System.ArgumentException){
				UnityEngine.Debug.LogWarning(_enumID.ToString() + " - not found in FTK_lorePoisDB");
				return default(FTK_lorePois);
			}
		}

		public static FTK_lorePois Get(FTK_lorePois.ID _id)
		{
			return TableManager.Instance.Get<FTK_lorePoisDB>().GetEntry(_id);
		}

		public static FTK_lorePois Get(string _s)
		{
			return TableManager.Instance.Get<FTK_lorePoisDB>().GetEntry(FTK_lorePois.GetEnum(_s));
		}

		public static FTK_lorePoisDB GetDB()
		{
			return TableManager.Instance.Get<FTK_lorePoisDB>();
		}

        // utilities, shops and POIs
        public bool IsPOIUnlocked(MiniHexInfo.MiniHexType _poiID)
        {
			foreach(FTK_lorePois row in GetDB().m_Array)
			{
                if (row.m_POIType == FTK_lorePois.POIType.POIs)
                {
                    MiniHexInfo.MiniHexType id = (MiniHexInfo.MiniHexType)(row.m_UnlockID);
                    if (id == _poiID)
                    {
                        foreach (FTK_loreItem item in FTK_loreItemDB.GetDB().GetArray())
                        {
                            if (item.m_Category != FTK_loreCategory.ID.pois)
                                continue;
                            // All four checks search the same pois category, so rows of different
                            // POI types are told apart only by the ordinals of their own IDs.
                            if (((int)FTK_lorePois.GetEnum(row.m_ID)) == item.m_UnlockID)
                                return item.IsUnlockShared();
                        }
                    }
                }
            }

            // A POI type with no gating row, or whose row has no pois lore item, counts as
            // unlocked.
            return true;
        }

        public bool IsUtilityUnlocked(FTK_utility.ID _utilityID)
        {
			foreach(FTK_lorePois row in GetDB().m_Array)
			{
                if (row.m_POIType == FTK_lorePois.POIType.Utility)
                {
                    FTK_utility.ID id = (FTK_utility.ID)(row.m_UnlockID);
                    if (id == _utilityID)
                    {
                        foreach (FTK_loreItem item in FTK_loreItemDB.GetDB().GetArray())
                        {
                            if (item.m_Category != FTK_loreCategory.ID.pois)
                                continue;
                            if (((int)FTK_lorePois.GetEnum(row.m_ID)) == item.m_UnlockID)
                                return item.IsUnlockShared();
                        }
                    }
                }
            }

            // Utilities default to unlocked in the same way as POI types.
            return true;
        }

        public bool IsStoneHeroTypeUnlocked(MiniHexStoneHero.StoneHeroType _type)
        {
			foreach(FTK_lorePois row in GetDB().m_Array)
			{
                // Compares the stored integer with the enum's integer directly instead of casting
                // the row value.
                if (row.m_POIType == FTK_lorePois.POIType.StoneHero && row.m_UnlockID == (int)_type)
                {
                    foreach (FTK_loreItem item in FTK_loreItemDB.GetDB().GetArray())
                    {
                        if (item.m_Category != FTK_loreCategory.ID.pois)
                            continue;
                        if (((int)FTK_lorePois.GetEnum(row.m_ID)) == item.m_UnlockID)
                            return item.IsUnlockShared();
                    }
                }
            }

            // Stone hero types without a row or lore item stay locked, the opposite default from
            // POI types and utilities.
            return false;
        }

        public bool IsGrandSanctumTypeUnlocked(FTK_sanctumStats.ID _type)
        {
			foreach(FTK_lorePois row in GetDB().m_Array)
			{
                if (row.m_POIType == FTK_lorePois.POIType.Sanctum && row.m_UnlockID == (int)_type)
                {
                    foreach (FTK_loreItem item in FTK_loreItemDB.GetDB().GetArray())
                    {
                        if (item.m_Category != FTK_loreCategory.ID.pois)
                            continue;
                        if (((int)FTK_lorePois.GetEnum(row.m_ID)) == item.m_UnlockID)
                            return item.IsUnlockShared();
                    }
                }
            }

            // Sanctum IDs without a row or lore item stay locked, like stone heroes.
            return false;
        }
    }
}
