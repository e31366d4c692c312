/*
 * Lookup table for FTK_dungeonEncounter rows, reached through TableManager by the static helpers.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	public class FTK_dungeonEncounterDB : GEDataArray< FTK_dungeonEncounter >
	{
		public override int GetIntFromID( string _id )
		{
			try
			{
				// For example "seakingquest" gives 25 and "Crypt" 11; an unknown name, empty
				// string or null gives -1 silently.
				return (int)Enum.Parse( typeof( FTK_dungeonEncounter.ID ), _id, true );
			}
			catch ( ArgumentException e )
			{
				return -1;
			}
		}

		public bool IsContain( FTK_dungeonEncounter.ID _enumID )
		{
			return IsContainInt( (int)_enumID );
		}

		/// <summary>
		/// Casts the ID to int for GetEntryByInt; an ArgumentException there is logged with the
		/// ID's name and becomes null.
		/// </summary>
		public FTK_dungeonEncounter GetEntry( FTK_dungeonEncounter.ID _enumID )
		{
			try
			{
				return GetEntryByInt( (int)_enumID );
			}
			catch ( ArgumentException e )
			{
				Debug.LogWarning( _enumID.ToString() + " - not found in FTK_dungeonEncounterDB" );
				return null;
			}
		}

		public static FTK_dungeonEncounter Get( FTK_dungeonEncounter.ID _id )
		{
			return TableManager.Instance.Get< FTK_dungeonEncounterDB >().GetEntry( _id );
		}

		public static FTK_dungeonEncounter Get( string _s )
		{
			return TableManager.Instance.Get< FTK_dungeonEncounterDB >().GetEntry( FTK_dungeonEncounter.GetEnum( _s ) );
		}

		/// <summary>
		/// Returns the table instance itself rather than a row.
		/// </summary>
		public static FTK_dungeonEncounterDB GetDB()
		{
			return TableManager.Instance.Get< FTK_dungeonEncounterDB >();
		}
	}//

}//namespace
