/*
 * Lookup table for FTK_dlc rows keyed by the two-value ID enum through the GEDataArray base.
 */
using System;
using UnityEngine;
namespace GridEditor
{
	public class FTK_dlcDB : GEDataArray< FTK_dlc >
	{
		public override int GetIntFromID( string _id )
		{
			try
			{
				// "Backers" gives 0 and "BackersPlus" 1, matched without regard to case; anything
				// else gives -1.
				return (int)Enum.Parse( typeof( FTK_dlc.ID ), _id, true );
			}
			catch ( ArgumentException e )
			{
				return -1;
			}
		}

		public bool IsContain( FTK_dlc.ID _enumID )
		{
			return IsContainInt( (int)_enumID );
		}

		public FTK_dlc GetEntry( FTK_dlc.ID _enumID )
		{
			try
			{
				return GetEntryByInt( (int)_enumID );
			}
			catch ( ArgumentException e )
			{
				Debug.LogWarning( _enumID.ToString() + " - not found in FTK_dlcDB" );
				return null;
			}
		}

		public static FTK_dlc Get( FTK_dlc.ID _id )
		{
			return TableManager.Instance.Get< FTK_dlcDB >().GetEntry( _id );
		}

		public static FTK_dlc Get( string _s )
		{
			// Resolves the name first, then the row, so an unknown name reaches GetEntry as None.
			return TableManager.Instance.Get< FTK_dlcDB >().GetEntry( FTK_dlc.GetEnum( _s ) );
		}

		public static FTK_dlcDB GetDB()
		{
			return TableManager.Instance.Get< FTK_dlcDB >();
		}
	}//

}//namespace
