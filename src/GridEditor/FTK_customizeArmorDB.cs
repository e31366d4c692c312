/*
 * Lookup table for FTK_customizeArmor rows, converting names or ID values to the int the
 * GEDataArray base uses and returning null with a warning when that base lookup throws
 * ArgumentException.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	public class FTK_customizeArmorDB : GEDataArray< FTK_customizeArmor >
	{
		public override int GetIntFromID( string _id )
		{
			try
			{
				// ID values follow declaration order after None: cultist is 0 and pumpkin is 4, so
				// "PUMPKIN" gives 4.
				return (int)Enum.Parse( typeof( FTK_customizeArmor.ID ), _id, true );
			}
			catch ( ArgumentException e )
			{
				return -1;
			}
		}

		public bool IsContain( FTK_customizeArmor.ID _enumID )
		{
			return IsContainInt( (int)_enumID );
		}

		public FTK_customizeArmor GetEntry( FTK_customizeArmor.ID _enumID )
		{
			try
			{
				return GetEntryByInt( (int)_enumID );
			}
			catch ( ArgumentException e )
			{
				Debug.LogWarning( _enumID.ToString() + " - not found in FTK_customizeArmorDB" );
				return null;
			}
		}

		public static FTK_customizeArmor Get( FTK_customizeArmor.ID _id )
		{
			return TableManager.Instance.Get< FTK_customizeArmorDB >().GetEntry( _id );
		}

		/// <summary>
		/// Both static Get overloads resolve the table through TableManager on every call.
		/// </summary>
		public static FTK_customizeArmor Get( string _s )
		{
			return TableManager.Instance.Get< FTK_customizeArmorDB >().GetEntry( FTK_customizeArmor.GetEnum( _s ) );
		}

		public static FTK_customizeArmorDB GetDB()
		{
			return TableManager.Instance.Get< FTK_customizeArmorDB >();
		}
	}//

}//namespace
