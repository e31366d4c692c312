/*
 * The table of stone hero rows, reached through TableManager, with lookup by enum or by name.
 * GetIntFromID returns -1 for an unknown name, which is the number of None.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace GridEditor
{
	public class FTK_stoneHeroDB : GEDataArray<FTK_stoneHero> 
    {
		public override int GetIntFromID( string _id )
		{
			try
			{
				return ( int )System.Enum.Parse( typeof( FTK_stoneHero.ID ), _id, true );
			}
			catch ( System.ArgumentException _err )
			{
				return -1;
			}
		}
		
		public bool IsContain( FTK_stoneHero.ID _enumID )
		{
			return this.IsContainInt( ( int )_enumID );
		}
		
		/// <summary>
		/// An ArgumentException from GetEntryByInt is logged with the enum's name and turned into a
		/// null return, so callers of GetEntry and both Get overloads must check for null.
		/// </summary>
		public FTK_stoneHero GetEntry( FTK_stoneHero.ID _enumID )
		{
			try
			{
				return GetEntryByInt( ( int )_enumID );
			}
			catch ( System.ArgumentException _err )
			{
				Debug.LogWarning( _enumID.ToString() + " - not found in FTK_stoneHeroDB" );
				return null;
			}
		}
		
		
		
		public static FTK_stoneHero Get(FTK_stoneHero.ID _id)
		{
			return TableManager.Instance.Get<FTK_stoneHeroDB>().GetEntry( _id );
		}
		
		public static FTK_stoneHero Get(string _s)
		{
			return TableManager.Instance.Get<FTK_stoneHeroDB>().GetEntry(FTK_stoneHero.GetEnum(_s));
		}
		public static FTK_stoneHeroDB GetDB()
		{
			return TableManager.Instance.Get<FTK_stoneHeroDB>();
		}
	}
}
