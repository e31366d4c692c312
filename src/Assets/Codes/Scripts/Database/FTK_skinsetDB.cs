/*
 * The table of skin sets, reached through TableManager, with lookup by enum or by name.
 * GetIntFromID maps a name to its enum number, or to -1 if unknown. GetEntry and both Get
 * overloads turn an ArgumentException from the row lookup into a logged warning and null.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace GridEditor
{
	public class FTK_skinsetDB : GEDataArray<FTK_skinset> 
    {
		public override int GetIntFromID( string _id )
		{
			try
			{
				return ( int )System.Enum.Parse( typeof( FTK_skinset.ID ), _id, true );
			}
			catch ( System.ArgumentException _err )
			{
				return -1;
			}
		}
		
		public bool IsContain( FTK_skinset.ID _enumID )
		{
			return this.IsContainInt( ( int )_enumID );
		}
		
		public FTK_skinset GetEntry( FTK_skinset.ID _enumID )
		{
			try
			{
				return GetEntryByInt( ( int )_enumID );
			}
			catch ( System.ArgumentException _err )
			{
				Debug.LogWarning( _enumID.ToString() + " - not found in FTK_skinsetDB" );
				return null;
			}
		}
		
		
		
		public static FTK_skinset Get(FTK_skinset.ID _id)
		{
			return TableManager.Instance.Get<FTK_skinsetDB>().GetEntry( _id );
		}
		
		/// <summary>
		/// Parsing happens before lookup, so an unknown name reaches GetEntry as None.
		/// </summary>
		public static FTK_skinset Get(string _s)
		{
			return TableManager.Instance.Get<FTK_skinsetDB>().GetEntry(FTK_skinset.GetEnum(_s));
		}
		public static FTK_skinsetDB GetDB()
		{
			return TableManager.Instance.Get<FTK_skinsetDB>();
		}
	}
}
