/*
 * A data row for one utility location, keyed by the ID enum. It holds an art asset, the HexLand
 * type it appears as, an ignore flag and a sound event ID. GetEnum maps a stored name to the enum,
 * returning None with a warning if it is unknown.
 */
using System;
using UnityEngine;
using GridEditor;

namespace GridEditor
{
    [Serializable]
    public class FTK_utility : GEDataBase
    {
        public enum ID
        {
            None = -1, 
			StoneTable, 
			GladiatorArena, 
			University, 
			NightMarket, 
			Portal,
			Port,
			KrakenWard,
			SeaDock,
			Lighthouse,
			NightBoat
        }
        

		public GameObject m_ArtAsset;
		
		public HexLand.Type m_AppearAs;
		
		public bool m_Ignore;
		
		/// <summary>
		/// The field starts as a new AkEventID, so a row with no sound chosen still holds an object
		/// rather than null.
		/// </summary>
		[AudioEventCategory("GUI.wwu", "Play_gui_ex", "", "")]
		public AkEventID m_SoundID = new AkEventID();
		
		
		
		public static FTK_utility.ID GetEnum( string _id )
		{
			try
			{
				return ( FTK_utility.ID )System.Enum.Parse( typeof( FTK_utility.ID ), _id, true );
			}
			catch ( System.ArgumentException _err )
			{
				Debug.LogWarning( _id + "- not found in FTK_utility" );
				return FTK_utility.ID.None;
			}
		}
    }
}
