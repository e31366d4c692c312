/*
 * Lookup table for FTK_dungeonDoor rows; IDs map to the base class's ints by their declared order.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	public class FTK_dungeonDoorDB : GEDataArray< FTK_dungeonDoor >
	{
		public override int GetIntFromID( string _id )
		{
			try
			{
				// woodDoor is 0 through magicDoor at 3, so "MetalDoor" gives 2; a failed parse
				// gives -1 without logging.
				return (int)Enum.Parse( typeof( FTK_dungeonDoor.ID ), _id, true );
			}
			catch ( ArgumentException e )
			{
				return -1;
			}
		}

		public bool IsContain( FTK_dungeonDoor.ID _enumID )
		{
			return IsContainInt( (int)_enumID );
		}

		/// <summary>
		/// Unlike GetIntFromID, a failure here is logged before null is returned.
		/// </summary>
		public FTK_dungeonDoor GetEntry( FTK_dungeonDoor.ID _enumID )
		{
			try
			{
				return GetEntryByInt( (int)_enumID );
			}
			catch ( ArgumentException e )
			{
				Debug.LogWarning( _enumID.ToString() + " - not found in FTK_dungeonDoorDB" );
				return null;
			}
		}

		public static FTK_dungeonDoor Get( FTK_dungeonDoor.ID _id )
		{
			return TableManager.Instance.Get< FTK_dungeonDoorDB >().GetEntry( _id );
		}

		public static FTK_dungeonDoor Get( string _s )
		{
			return TableManager.Instance.Get< FTK_dungeonDoorDB >().GetEntry( FTK_dungeonDoor.GetEnum( _s ) );
		}

		public static FTK_dungeonDoorDB GetDB()
		{
			return TableManager.Instance.Get< FTK_dungeonDoorDB >();
		}
	}//

}//namespace
