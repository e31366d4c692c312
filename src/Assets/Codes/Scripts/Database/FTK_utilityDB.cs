/*
 * The table of utility rows, reached through TableManager, with lookup by enum or by name.
 * GetIntFromID maps an unknown name to -1, and GetEntry turns an ArgumentException from the row
 * lookup into a warning and null.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace GridEditor
{
	public class FTK_utilityDB : GEDataArray<FTK_utility> 
    {
		public override int GetIntFromID( string _id )
		{
			try
			{
				return ( int )System.Enum.Parse( typeof( FTK_utility.ID ), _id, true );
			}
			catch ( System.ArgumentException _err )
			{
				return -1;
			}
		}
		
		public bool IsContain( FTK_utility.ID _enumID )
		{
			return this.IsContainInt( ( int )_enumID );
		}
		
		public FTK_utility GetEntry( FTK_utility.ID _enumID )
		{
			try
			{
				return GetEntryByInt( ( int )_enumID );
			}
			catch ( System.ArgumentException _err )
			{
				Debug.LogWarning( _enumID.ToString() + " - not found in FTK_utilityDB" );
				return null;
			}
		}
		
		
		
		public static FTK_utility Get(FTK_utility.ID _id)
		{
			return TableManager.Instance.Get<FTK_utilityDB>().GetEntry( _id );
		}
		
		/// <summary>
		/// The string is parsed before lookup; an unknown name reaches GetEntry as None.
		/// </summary>
		public static FTK_utility Get(string _s)
		{
			return TableManager.Instance.Get<FTK_utilityDB>().GetEntry(FTK_utility.GetEnum(_s));
		}
		public static FTK_utilityDB GetDB()
		{
			return TableManager.Instance.Get<FTK_utilityDB>();
		}
	}
}
