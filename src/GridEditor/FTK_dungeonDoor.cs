/*
 * Dungeon door type holding a display string and two FTK_slotOutput IDs, one for an ordinary bash
 * and one for a skilled bash.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_dungeonDoor : GEDataBase
	{
		public enum ID
		{
			None = -1,
			woodDoor,
			stoneDoor,
			metalDoor,
			magicDoor,
		}

		public string						m_Display = "#######";
		/// <summary>
		/// Rows that leave these unset keep doorBash and skilledDoorBash.
		/// </summary>
		public FTK_slotOutput.ID			m_Bash = FTK_slotOutput.ID.doorBash;
		public FTK_slotOutput.ID			m_SkilledBash = FTK_slotOutput.ID.skilledDoorBash;

		
		public FTK_dungeonDoor()
		{

		}

		public static FTK_dungeonDoor.ID GetEnum(string _id)
		{
			try
			{
				return (FTK_dungeonDoor.ID)Enum.Parse(typeof(FTK_dungeonDoor.ID), _id, true);
			}
			catch ( ArgumentException e )
			{
				Debug.LogWarning( _id + "- not found in FTK_dungeonDoor" );
				return FTK_dungeonDoor.ID.None;
			}
		}
	}//

}//namespace
