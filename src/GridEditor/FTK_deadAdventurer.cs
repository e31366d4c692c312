/*
 * Data for a dead adventurer entry: its art, where it may spawn, the map type it appears as,
 * journal and lore strings and item drops, plus a name-to-ID parser.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_deadAdventurer : GEDataBase
	{
		public enum ID
		{
			None = -1,
			/// <summary>
			/// Values are positional: corpseA is 0, backer0A 6, backer35 42, corpseF 43 and
			/// corpseWaterA 50; inserting a name shifts all later numbers.
			/// </summary>
			corpseA, 
			corpseB,
			corpseC,
			corpseD,
			corpseE,
			corpseH,
			backer0A,
			backer0B,
			backer1,
			backer2,
			backer3,
			backer4,
			backer5,
			backer6,
			backer7,
			backer8,
			backer9,
			backer10,
			backer11,
			backer12,
			backer13,
			backer14,
			backer15,
			backer16,
			backer17,
			backer18,
			backer19,
			backer20,
			backer21,
			backer22,
			backer23,
			backer24,
			backer25,
			backer26,
			backer27,
			backer28,
			backer29,
			backer30,
			backer31,
			backer32,
			backer33,
			backer34,
			backer35,
			corpseF,
			corpseG,
			backer36,
			backer37,
			backer38,
			backer39,
			backer40,
			corpseWaterA,
		}
		public enum SpawnOption
		{
			Overworld,
			Dungeon,
			Any,
			Ocean,
		}

		public bool						m_Backer;
		public string					m_Name;
		public GameObject				m_ArtAsset;
		/// <summary>
		/// Defaults to SpawnOption.Any for rows that don't set it.
		/// </summary>
		public SpawnOption				m_Spawn = SpawnOption.Any;
								   
		public HexLand.Type 			m_AppearAs;
		public string					m_JournalEntry;
		[LookupString( typeof( FTK_statisticDB ), "m_ID" )]
		public string					m_LoreUnlock;

		public FTK_enemyCombat.ItemDrops	m_ItemDrops;
		public FTK_deadAdventurer()
		{

		}

		public static FTK_deadAdventurer.ID GetEnum(string _id)
		{
			try
			{
				// Parsing ignores case and returns None, after a warning, for unmatched or null
				// names.
				return (FTK_deadAdventurer.ID)Enum.Parse(typeof(FTK_deadAdventurer.ID), _id, true);
			}
			catch ( ArgumentException e )
			{
				Debug.LogWarning( _id + "- not found in FTK_deadAdventurer" );
				return FTK_deadAdventurer.ID.None;
			}
		}
	}//

}//namespace
