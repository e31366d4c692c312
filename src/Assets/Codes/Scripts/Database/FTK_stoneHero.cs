/*
 * A data row for one stone hero, keyed by the ID enum, with an art asset and an ignore flag.
 * GetEnum maps a stored name to the enum case-insensitively, returning None with a warning when
 * nothing matches.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace GridEditor
{
    [Serializable]
    public class FTK_stoneHero : GEDataBase
    {
        public enum ID
        {
            None = -1, 
			StoneHero01, 
			StoneHero02, 
			StoneHero03, 
			StoneHero04, 
			StoneHero05, 
			StoneHero06, 
			StoneHero07, 
			StoneHero08
        }
        

		public GameObject m_ArtAsset;
		
		public bool m_Ignore;
		
		
		public static FTK_stoneHero.ID GetEnum( string _id )
		{
			try
			{
				return ( FTK_stoneHero.ID )System.Enum.Parse( typeof( FTK_stoneHero.ID ), _id, true );
			}
			catch ( System.ArgumentException _err )
			{
				Debug.LogWarning( _id + "- not found in FTK_stoneHero" );
				return FTK_stoneHero.ID.None;
			}
		}
    }
}
