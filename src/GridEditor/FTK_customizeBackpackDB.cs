/*
 * Lookup table for FTK_customizeBackpack rows; the instance methods translate IDs to the base
 * class's ints, and the static ones reach the shared table through TableManager first.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	public class FTK_customizeBackpackDB : GEDataArray< FTK_customizeBackpack >
	{
		public override int GetIntFromID( string _id )
		{
			try
			{
				// Enum.Parse also accepts digit strings, so "11" yields 11 just as
				// "backpackPumpkin" does; a name that matches nothing yields -1.
				return (int)Enum.Parse( typeof( FTK_customizeBackpack.ID ), _id, true );
			}
			catch ( ArgumentException e )
			{
				return -1;
			}
		}

		public bool IsContain( FTK_customizeBackpack.ID _enumID )
		{
			return IsContainInt( (int)_enumID );
		}

		/// <summary>
		/// None (-1) is cast and passed through unchanged; only an ArgumentException from the base
		/// lookup is turned into null.
		/// </summary>
		public FTK_customizeBackpack GetEntry( FTK_customizeBackpack.ID _enumID )
		{
			try
			{
				return GetEntryByInt( (int)_enumID );
			}
			catch ( ArgumentException e )
			{
				Debug.LogWarning( _enumID.ToString() + " - not found in FTK_customizeBackpackDB" );
				return null;
			}
		}

		public static FTK_customizeBackpack Get( FTK_customizeBackpack.ID _id )
		{
			return TableManager.Instance.Get< FTK_customizeBackpackDB >().GetEntry( _id );
		}

		public static FTK_customizeBackpack Get( string _s )
		{
			return TableManager.Instance.Get< FTK_customizeBackpackDB >().GetEntry( FTK_customizeBackpack.GetEnum( _s ) );
		}

		public static FTK_customizeBackpackDB GetDB()
		{
			return TableManager.Instance.Get< FTK_customizeBackpackDB >();
		}
	}//

}//namespace
