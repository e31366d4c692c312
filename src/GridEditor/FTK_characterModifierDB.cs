/*
 * Typed lookup table for FTK_characterModifier rows, built on GEDataArray: names and enum values
 * are turned into the ints the base class indexes by, and the static helpers fetch the shared
 * instance from TableManager before looking up. Failed lookups come back as -1 or null instead of
 * an exception.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	public class FTK_characterModifierDB : GEDataArray< FTK_characterModifier >
	{
		public override int GetIntFromID( string _id )
		{
			try
			{
				// Matching ignores case, and any ArgumentException becomes -1, including the
				// ArgumentNullException a null name raises.
				return (int)Enum.Parse( typeof( FTK_characterModifier.ID ), _id, true );
			}
			catch ( ArgumentException e )
			{
				return -1;
			}
		}

		public bool IsContain( FTK_characterModifier.ID _enumID )
		{
			return IsContainInt( (int)_enumID );
		}

		public FTK_characterModifier GetEntry( FTK_characterModifier.ID _enumID )
		{
			try
			{
				return GetEntryByInt( (int)_enumID );
			}
			catch ( ArgumentException e )
			{
				Debug.LogWarning( _enumID.ToString() + " - not found in FTK_characterModifierDB" );
				return null;
			}
		}

		public static FTK_characterModifier Get( FTK_characterModifier.ID _id )
		{
			return TableManager.Instance.Get< FTK_characterModifierDB >().GetEntry( _id );
		}

		public static FTK_characterModifier Get( string _s )
		{
			return TableManager.Instance.Get< FTK_characterModifierDB >().GetEntry( FTK_characterModifier.GetEnum( _s ) );
		}

		public static FTK_characterModifierDB GetDB()
		{
			return TableManager.Instance.Get< FTK_characterModifierDB >();
		}
	}//

}//namespace
