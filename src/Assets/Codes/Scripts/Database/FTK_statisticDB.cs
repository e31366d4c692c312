/*
 * The table of statistic rows, reached through TableManager, with lookup by enum or by name.
 * GetIntFromID turns a name into its enum number, or into -1 when no member matches, which equals
 * None. GetEntry and the Get overloads log a warning and return null when the row lookup throws an
 * ArgumentException.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace GridEditor
{
	public class FTK_statisticDB : GEDataArray<FTK_statistic> 
    {
		public override int GetIntFromID( string _id )
		{
			try
			{
				return ( int )System.Enum.Parse( typeof( FTK_statistic.ID ), _id, true );
			}
			catch ( System.ArgumentException _err )
			{
				return -1;
			}
		}
		
		public bool IsContain( FTK_statistic.ID _enumID )
		{
			return this.IsContainInt( ( int )_enumID );
		}
		
		public FTK_statistic GetEntry( FTK_statistic.ID _enumID )
		{
			try
			{
				return GetEntryByInt( ( int )_enumID );
			}
			catch ( System.ArgumentException _err )
			{
				Debug.LogWarning( _enumID.ToString() + " - not found in FTK_statisticDB" );
				return null;
			}
		}
		
		
		
		public static FTK_statistic Get(FTK_statistic.ID _id)
		{
			return TableManager.Instance.Get<FTK_statisticDB>().GetEntry( _id );
		}
		
		/// <summary>
		/// The name is parsed by FTK_statistic.GetEnum first, so an unknown name logs a warning
		/// there and then looks up None.
		/// </summary>
		public static FTK_statistic Get(string _s)
		{
			return TableManager.Instance.Get<FTK_statisticDB>().GetEntry(FTK_statistic.GetEnum(_s));
		}
		public static FTK_statisticDB GetDB()
		{
			return TableManager.Instance.Get<FTK_statisticDB>();
		}
	}
}
