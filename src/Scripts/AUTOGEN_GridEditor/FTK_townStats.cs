/*
 * Editor-data row for a town: its render asset, whether it is a realm capital, its shop types and
 * an item count array. The ID enum names every row, and GetEnum maps a name to it
 * case-insensitively, falling back to None with a warning.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using Google2u;

namespace GridEditor
{
	[Serializable]
	public class FTK_townStats : GEDataBase
	{
		public FTK_townStats()
		{
			
		}		
		/// <summary>
		/// Values run contiguously from 0 to 26 and are the integers used by the base lookups,
		/// which is why names are not grouped by region.
		/// </summary>
		public enum ID
		{
			None = -1,
			PlainsTown01 = 0,
			PlainsTown02 = 1,
			JungleTown01 = 2,
			JungleTown02 = 3,
			DesertTown01 = 4,
			DesertTown02 = 5,
			ForestVillage01 = 6,
			ForestVillage02 = 7,
			SwampTown01 = 8,
			SwampTown02 = 9,
			DropstoneTown01 = 10,
			DropstoneTown02 = 11,
			BurningTown01 = 12,
			BurningTown02 = 13,
			WaterTown01 = 14,
			ArcticTown01 = 15,
			ArcticTown02 = 16,
			TundraTown01 = 17,
			TundraTown02 = 18,
			FrozenSeaTown01 = 19,
			ForestIslesTown01 = 20,
			VolcanicIslesTown01 = 21,
			ForestIslesTown02 = 22,
			VolcanicIslesTown02 = 23,
			WaterTown02 = 24,
			MidnightTown01 = 25,
			MidnightTown02 = 26,
		}
		
		public static ID GetEnum(string _id)
		{
			try
			{
				// Case-insensitive, so "plainstown01" gives PlainsTown01 (0).
				return (ID)Enum.Parse(typeof(ID), _id, true);
			}
			catch(System.ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_townStats");
				return ID.None;
			}	
		}
		

		public UnityEngine.GameObject m_RenderAsset;
		/// <summary>
		/// Defaults to false for new rows.
		/// </summary>
		public bool m_RealmCapital;
		public TownManager.ShopType[] m_Shops;
		public int[] m_ItemsPerShop;
	}
	
}
