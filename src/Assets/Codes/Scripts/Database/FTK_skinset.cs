/*
 * A data row for one character skin set, keyed by the ID enum. It holds references to an avatar
 * event listener, armor, helmet, backpack and boot objects. GetEnum converts a stored text ID into
 * the enum, falling back to None with a warning.
 */
using System;
using UnityEngine;
using GridEditor;

namespace GridEditor
{
    [Serializable]
    public class FTK_skinset : GEDataBase
    {
        /// <summary>
        /// After None = -1, members take 0, 1, 2 and onward in order. FTK_skinsetDB casts them to
        /// int for row lookups, so inserting a member mid-list changes the number of every member
        /// after it.
        /// </summary>
        public enum ID
        {
            None = -1, 
			blacksmith_Female, 
			hunter_Male, 
			scholar_Male, 
			herbalist_Female, 
			trapper_Female, 
			minstrel_Female, 
			busker_Male, 
			woodcutter_Male, 
			monk_Male, 
			professor_Female, 
			hobo_Male, 
			gladiator_Female, 
			blacksmith_Undead,
			hunter_Undead, 
			scholar_Undead, 
			herbalist_Undead, 
			trapper_Undead, 
			minstrel_Undead, 
			busker_Undead, 
			woodcutter_Undead,
			monk_Undead, 
			professor_Undead, 
			hobo_Undead, 
			gladiator_Undead,
			blacksmith_Cat, 
			hunter_Cat,
			scholar_Cat, 
			herbalist_Cat, 
			trapper_Cat,
			busker_Cat, 
			woodcutter_Cat, 
			minstrel_Cat, 
			monk_Cat, 
			professor_Cat,
			blacksmith_Male,
			busker_Female,
			monk_Female,
			herbalist_Male,
			hobo_Female,
			hunter_Female,
			minstrel_Male,
			scholar_Female,
			trapper_Male,
			woodcutter_Female,
			hobo_Cat,
			blacksmith_Demon,
			busker_Demon,
			herbalist_Demon,
			hobo_Demon,
			hunter_Demon,
			minstrel_Demon,
			monk_Demon,
			professor_Demon,
			scholar_Demon,
			trapper_Demon,
			woodcutter_Demon,
			treasureHunter_Cat,
			treasureHunter_Demon,
			treasureHunter_Female,
			treasureHunter_Male,
			treasureHunter_Undead
        }
        
        
		public CharacterEventListener m_Avatar;

		public Armor m_Armor;
		
		public Helmet m_Helmet;
		
		public GameObject m_Backpack;

	
		public GameObject m_Boot;
		
		
		/// <summary>
		/// Name matching ignores case; a name that matches no member logs a warning and yields
		/// None.
		/// </summary>
		public static FTK_skinset.ID GetEnum( string _id )
		{
			try
			{
				return ( FTK_skinset.ID )System.Enum.Parse( typeof( FTK_skinset.ID ), _id, true );
			}
			catch ( System.ArgumentException _err )
			{
				Debug.LogWarning( _id + "- not found in FTK_skinset" );
				return FTK_skinset.ID.None;
			}
		}
    }
}
