/*
 * Same lookup pattern as the other DB tables, specialised for FTK_chooseReward rows held by
 * TableManager.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	public class FTK_chooseRewardDB : GEDataArray< FTK_chooseReward >
	{
		public override int GetIntFromID( string _id )
		{
			try
			{
				// Case-insensitive: "fishmarket" gives 4 and CultDevice1 gives 0; unknown or null
				// names give -1.
				return (int)Enum.Parse( typeof( FTK_chooseReward.ID ), _id, true );
			}
			catch ( ArgumentException e )
			{
				return -1;
			}
		}

		public bool IsContain( FTK_chooseReward.ID _enumID )
		{
			return IsContainInt( (int)_enumID );
		}

		public FTK_chooseReward GetEntry( FTK_chooseReward.ID _enumID )
		{
			try
			{
				return GetEntryByInt( (int)_enumID );
			}
			catch ( ArgumentException e )
			{
				Debug.LogWarning( _enumID.ToString() + " - not found in FTK_chooseRewardDB" );
				return null;
			}
		}

		public static FTK_chooseReward Get( FTK_chooseReward.ID _id )
		{
			return TableManager.Instance.Get< FTK_chooseRewardDB >().GetEntry( _id );
		}

		/// <summary>
		/// An unknown string becomes ID.None in GetEnum, which logs a warning, and that -1 is then
		/// passed on to GetEntry.
		/// </summary>
		public static FTK_chooseReward Get( string _s )
		{
			return TableManager.Instance.Get< FTK_chooseRewardDB >().GetEntry( FTK_chooseReward.GetEnum( _s ) );
		}

		public static FTK_chooseRewardDB GetDB()
		{
			return TableManager.Instance.Get< FTK_chooseRewardDB >();
		}
	}//

}//namespace
