/*
 * Cosmetic backpack option holding a localized display name and the backpack GameObject, plus a
 * name-to-ID parser.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_customizeBackpack : GEDataBase
	{
		public enum ID
		{
			/// <summary>
			/// Values count up from 0 after None, so backpackMerchant is 0 and backpackPumpkin 11;
			/// adding a name anywhere but the end shifts every later value.
			/// </summary>
			None = -1,
			backpackMerchant,
			backpackBarrel,
			backpackWarrior,
			backpackQuiver,
			backpackKS,
			backpackBasket,
			backpackPelt,
			backpackDemon,
			backpackNoble, 
			backpackTreasureChest,
			backpackSailor,
			backpackPumpkin,

		}

		public string						m_DisplayName;
		public GameObject					m_Backpack;

		public FTK_customizeBackpack()
		{

		}

		public string						GetDisplayName()
		{
			return FTKHub.Localized<Google2u.TextMenu>(m_DisplayName);
		}

		public static FTK_customizeBackpack.ID GetEnum(string _id)
		{
			try
			{
				return (FTK_customizeBackpack.ID)Enum.Parse(typeof(FTK_customizeBackpack.ID), _id, true);
			}
			catch ( ArgumentException e )
			{
				Debug.LogWarning( _id + "- not found in FTK_customizeBackpack" );
				return FTK_customizeBackpack.ID.None;
			}
		}
	}//

}//namespace
