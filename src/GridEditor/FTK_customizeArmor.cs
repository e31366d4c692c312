/*
 * Cosmetic armor option holding a localized display name plus separate female and male Armor, with
 * GetEnum mapping text names to ID values.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_customizeArmor : GEDataBase
	{
		public enum ID
		{
			None = -1,
			cultist,
			winter,
			noble,
			sailor,
			pumpkin,

		}

		public string						m_DisplayName;
		public Armor						m_Female;
		public Armor						m_Male;


		public FTK_customizeArmor()
		{

		}

		public string						GetDisplayName()
		{
			return FTKHub.Localized<Google2u.TextMenu>(m_DisplayName);
		}
		
		public static FTK_customizeArmor.ID GetEnum(string _id)
		{
			try
			{
				// Matching ignores case; a failure logs a warning and returns None (-1).
				return (FTK_customizeArmor.ID)Enum.Parse(typeof(FTK_customizeArmor.ID), _id, true);
			}
			catch ( ArgumentException e )
			{
				Debug.LogWarning( _id + "- not found in FTK_customizeArmor" );
				return FTK_customizeArmor.ID.None;
			}
		}
	}//

}//namespace
