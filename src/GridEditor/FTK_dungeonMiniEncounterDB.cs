/*
 * Lookup table for FTK_dungeonMiniEncounter rows built on GEDataArray, with the same ID, string
 * and table accessors as the other tables.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	public class FTK_dungeonMiniEncounterDB : GEDataArray< FTK_dungeonMiniEncounter >
	{
		public override int GetIntFromID( string _id )
		{
			try
			{
				// "healingfountain" gives 1 and "WhaleRescue" 13; as in the other tables, no match
				// gives -1 with no warning.
				return (int)Enum.Parse( typeof( FTK_dungeonMiniEncounter.ID ), _id, true );
			}
			catch ( ArgumentException e )
			{
				return -1;
			}
		}

		public bool IsContain( FTK_dungeonMiniEncounter.ID _enumID )
		{
			return IsContainInt( (int)_enumID );
		}

		public FTK_dungeonMiniEncounter GetEntry( FTK_dungeonMiniEncounter.ID _enumID )
		{
			try
			{
				return GetEntryByInt( (int)_enumID );
			}
			catch ( ArgumentException e )
			{
				Debug.LogWarning( _enumID.ToString() + " - not found in FTK_dungeonMiniEncounterDB" );
				return null;
			}
		}

		public static FTK_dungeonMiniEncounter Get( FTK_dungeonMiniEncounter.ID _id )
		{
			return TableManager.Instance.Get< FTK_dungeonMiniEncounterDB >().GetEntry( _id );
		}

		/// <summary>
		/// Two warnings can appear for one bad string: GetEnum logs the name, and GetEntry logs
		/// again if looking up None throws.
		/// </summary>
		public static FTK_dungeonMiniEncounter Get( string _s )
		{
			return TableManager.Instance.Get< FTK_dungeonMiniEncounterDB >().GetEntry( FTK_dungeonMiniEncounter.GetEnum( _s ) );
		}

		public static FTK_dungeonMiniEncounterDB GetDB()
		{
			return TableManager.Instance.Get< FTK_dungeonMiniEncounterDB >();
		}
	}//

}//namespace
