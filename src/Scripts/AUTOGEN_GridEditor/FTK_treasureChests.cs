/*
 * Editor-data row for a treasure chest type: whether it can be picked randomly, whether it is
 * royal, its skin, its item drops and its mimic enemy. The ID enum names every row, and GetEnum
 * maps a name to it case-insensitively, falling back to None with a warning.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using Google2u;

namespace GridEditor
{
	[Serializable]
	public class FTK_treasureChests : GEDataBase
	{
		public FTK_treasureChests()
		{
			
		}		
		public enum ID
		{
			None = -1,
			treasureA = 0,
			treasureB = 1,
			treasureC = 2,
			treasureD = 3,
			treasureE = 4,
			treasureF = 5,
			treasureRoyal = 6,
			treasureSeaCave = 7,
			treasureDemonCave = 8,
			treasureLicheCrypt = 9,
			treasureHarazuel = 10,
			treasureArmory = 11,
			treasureEndless = 12,
			treasureClamA = 13,
			treasureClamB = 14,
			treasureClamC = 15,
			treasureClamD = 16,
			treasureGraveRobber = 17,
		}
		
		public static ID GetEnum(string _id)
		{
			try
			{
				return (ID)Enum.Parse(typeof(ID), _id, true);
			}
			catch(System.ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_treasureChests");
				return ID.None;
			}	
		}
		
		/// <summary>
		/// New rows default to being a random option.
		/// </summary>
		public bool m_RandomOption = true;
		public bool m_RoyalChest;
		public FTK_treasureChestSkins.ID m_Skin;
		public FTK_enemyCombat.ItemDrops m_ItemDrops;
		
		/// <summary>
		/// New rows default to mimicA as their mimic enemy.
		/// </summary>
		public FTK_enemyCombat.ID m_MimicID = FTK_enemyCombat.ID.mimicA;
	}
	
}
