/*
 * Lookup table for FTK_deadAdventurer rows, with static helpers that fetch the shared instance
 * from TableManager on every call.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	public class FTK_deadAdventurerDB : GEDataArray< FTK_deadAdventurer >
	{
		public override int GetIntFromID( string _id )
		{
			try
			{
				// "backer1" parses to 8, since six corpse names and the two backer0 names come
				// first; no match gives -1.
				return (int)Enum.Parse( typeof( FTK_deadAdventurer.ID ), _id, true );
			}
			catch ( ArgumentException e )
			{
				return -1;
			}
		}

		public bool IsContain( FTK_deadAdventurer.ID _enumID )
		{
			return IsContainInt( (int)_enumID );
		}

		public FTK_deadAdventurer GetEntry( FTK_deadAdventurer.ID _enumID )
		{
			try
			{
				return GetEntryByInt( (int)_enumID );
			}
			catch ( ArgumentException e )
			{
				Debug.LogWarning( _enumID.ToString() + " - not found in FTK_deadAdventurerDB" );
				return null;
			}
		}

		public static FTK_deadAdventurer Get( FTK_deadAdventurer.ID _id )
		{
			return TableManager.Instance.Get< FTK_deadAdventurerDB >().GetEntry( _id );
		}

		/// <summary>
		/// A bad string logs one warning in GetEnum and then looks up None (-1) through GetEntry.
		/// </summary>
		public static FTK_deadAdventurer Get( string _s )
		{
			return TableManager.Instance.Get< FTK_deadAdventurerDB >().GetEntry( FTK_deadAdventurer.GetEnum( _s ) );
		}

		public static FTK_deadAdventurerDB GetDB()
		{
			return TableManager.Instance.Get< FTK_deadAdventurerDB >();
		}
	}//

}//namespace
