/*
 * Lookup table for FTK_customizeHelmet rows, bridging ID values and strings to the int-keyed
 * GEDataArray base.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	public class FTK_customizeHelmetDB : GEDataArray< FTK_customizeHelmet >
	{
		public override int GetIntFromID( string _id )
		{
			try
			{
				// "helmetnone" parses to 3 while an unknown name gives -1, so the two "none" cases
				// stay distinct.
				return (int)Enum.Parse( typeof( FTK_customizeHelmet.ID ), _id, true );
			}
			catch ( ArgumentException e )
			{
				return -1;
			}
		}

		public bool IsContain( FTK_customizeHelmet.ID _enumID )
		{
			return IsContainInt( (int)_enumID );
		}

		/// <summary>
		/// Any ArgumentException from GetEntryByInt is logged with the ID name and turned into a
		/// null return, so callers must check for null.
		/// </summary>
		public FTK_customizeHelmet GetEntry( FTK_customizeHelmet.ID _enumID )
		{
			try
			{
				return GetEntryByInt( (int)_enumID );
			}
			catch ( ArgumentException e )
			{
				Debug.LogWarning( _enumID.ToString() + " - not found in FTK_customizeHelmetDB" );
				return null;
			}
		}

		public static FTK_customizeHelmet Get( FTK_customizeHelmet.ID _id )
		{
			return TableManager.Instance.Get< FTK_customizeHelmetDB >().GetEntry( _id );
		}

		public static FTK_customizeHelmet Get( string _s )
		{
			return TableManager.Instance.Get< FTK_customizeHelmetDB >().GetEntry( FTK_customizeHelmet.GetEnum( _s ) );
		}

		public static FTK_customizeHelmetDB GetDB()
		{
			return TableManager.Instance.Get< FTK_customizeHelmetDB >();
		}
	}//

}//namespace
