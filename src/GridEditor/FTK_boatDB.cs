/*
 * Defines the boat record (linked item, display name, prefab, broken asset, health, armor, slot
 * rolls and travel sounds) and its table. The table maps boat names or enum values to the base
 * array's integer keys, and static helpers reach it through TableManager. Failed lookups log a
 * warning and yield None or null.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	[System.Serializable]
	public class FTK_boat : GridEditor.GEDataBase
	{
		public enum ID
		{
			/// <summary>
			/// None is -1, so boatA through boatE get keys 0 to 4, and -1 matches what GetIntFromID
			/// returns for unknown names.
			/// </summary>
			None = -1,
			boatA,
			boatB,
			boatC,
			boatD,
			boatE
		}
		public FTK_itembase.ID m_AssociatedItem;
		public string m_DisplayName;
		public string m_Top;
		public string m_Bottom;
		public BoatPrefab m_BoatPrefab;
		public GameObject m_BrokenAsset;
		public int m_BoatHealth;
		public int m_BoatArmor;
		public int m_BaseSlotRoll;
		public int m_TerrainSlotRoll;
		[PropertyPage("Audio")]
		public string m_StartTravelSound;
		[PropertyPage("Audio")]
		public string m_EndTravelSound;
		static public FTK_boat.ID GetEnum(string _id)
		{
			try {
				// Case-insensitive; an unknown name logs a warning and maps to None.
				return (FTK_boat.ID)Enum.Parse(typeof(FTK_boat.ID), _id, true);
			}
			catch (ArgumentException) {
				Debug.LogWarning(_id + "- not found in FTK_boat");
				return FTK_boat.ID.None;
			}
		}
	}

	public class FTK_boatDB : GEDataArray<FTK_boat>
	{
		public FTK_boat.ID GetBoatFromItem(FTK_itembase.ID _item)
		{
			// Linear scan where the first match wins, so if two boats share an item, the one
			// earlier in m_Array is returned.
			foreach (FTK_boat boat in m_Array) {
				if (boat.m_AssociatedItem == _item) {
					// The matched boat's stored string ID is parsed back into its enum value.
					return FTK_boat.GetEnum(boat.m_ID);
				}
			}
			return FTK_boat.ID.None;
		}
		override public int GetIntFromID(string _id)
		{
			try {
				return (int)Enum.Parse(typeof(FTK_boat.ID), _id, true);
			} catch (ArgumentException) {
				return -1;
			}
		}

		public bool IsContain(FTK_boat.ID _enumID)
		{
			return IsContainInt((int)_enumID);
		}

		public FTK_boat GetEntry(FTK_boat.ID _enumID)
		{
			try {
				// Passing None sends key -1 to the base lookup.
				return this.GetEntryByInt((int)_enumID);
			} catch (ArgumentException) {
				Debug.LogWarning(_enumID.ToString() + " - not found in FTK_boatDB");
				return null;
			}
		}

		static public FTK_boat Get(FTK_boat.ID _id)
		{
			return TableManager.Instance.Get<FTK_boatDB>().GetEntry(_id);
		}

		static public FTK_boat Get(string _s)
		{
			// An unrecognised name becomes None before the lookup, so two warnings can be logged.
			return TableManager.Instance.Get<FTK_boatDB>().GetEntry(FTK_boat.GetEnum(_s));
		}

		static public FTK_boatDB GetDB()
		{
			return TableManager.Instance.Get<FTK_boatDB>();
		}

	}
}
