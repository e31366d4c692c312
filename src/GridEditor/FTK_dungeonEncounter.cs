/*
 * Configuration for a full dungeon: its art, diorama code and music state, which mini encounters
 * and enemies may appear, statistic and achievement names, layout flags and merchant shops. The
 * class holds data only, and parsing names into ID is its one method.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_dungeonEncounter : GEDataBase
	{
		/// <summary>
		/// Values are positional from 0: SnowCave is 0, SeaCave2 24 and SeaKingQuest 25; appending
		/// keeps existing numbers, inserting shifts every later one.
		/// </summary>
		public enum ID
		{
			None = -1,
			SnowCave,
			WaterTemple,
			MageDungeon,
			Maze,
			Mine,
			LavaDungeon,
			FloodedCrypt,
			Harazuel,
			BuriedTemple,
			JungleTemple,
			SeaCave,
            Crypt,
            Cave,
            FireCave,
            DemonCave,
            LicheCrypt,
            DragonTemple,
            SnowMountain,
            YetiCave,
            HildebrantsCellar,
            ForestPath,
            Inferno,
            Cavern,
            WhaleDungeon,
			SeaCave2,
            SeaKingQuest,
		}

		/// <summary>
		/// Unlike ID, this enum has no -1 entry; its None is 0, the default value of an unset field
		/// of this type.
		/// </summary>
		public enum DungeonSpecial
		{
			None,
			SpecialMiniEncounter,
			SpecialChest,
			SpecialEnemy,
		}

		public GameObject 				m_ArtAsset;
		public string 					m_DioramaCode;
		public string					m_MusicState;
		/// <summary>
		/// Both mini encounter fields are tagged for the MiniEncounter page; the single special
		/// encounter defaults to None.
		/// </summary>
		[PropertyPage("MiniEncounter")]
		public FTK_dungeonMiniEncounter.ID	m_SpecialEncounter = FTK_dungeonMiniEncounter.ID.None;
		[PropertyPage("MiniEncounter")]
		public FTK_dungeonMiniEncounter.ID[]	m_PossibleEncounters;

		[PropertyPage("FlavorEnemies")]
		public FTK_enemyCombat.ID			m_FeaturedEnemy = FTK_enemyCombat.ID.None;
		[PropertyPage("FlavorEnemies")]
		public FTK_enemyCombat.ID[]			m_EnemyInclude;
		[PropertyPage("FlavorEnemies")]
		public FTK_enemyCrew.ID[]			m_CrewExclude;

		[PropertyPage("Achievements")]
		[LookupString( typeof( FTK_achievementDB ), "m_ID" )]
		public string							m_Achievement;

		[PropertyPage("Achievements")]
		[LookupString( typeof( FTK_statisticDB ), "m_ID" )]
		public string[]							m_ClearedStats;
		[PropertyPage( "Achievements" )]
		[LookupString( typeof( FTK_statisticDB ), "m_ID" )]
		public string							m_LoreUnlock;
		[PropertyPage( "Achievements" )]
		[LookupString( typeof( FTK_statisticDB ), "m_ID" )]
		public string							m_TotalRooms;

		[PropertyPage( "Achievements" )]
		[LookupString( typeof( FTK_statisticDB ), "m_ID" )]
		public string							m_LevelDepth;


		[PropertyPage("Flags")]
		public bool								m_GoesUp;
		[PropertyPage("Flags")]
		public bool								m_AirDock;
		[PropertyPage("Flags")]
		public bool								m_FindLock;
		[PropertyPage("Flags")]
		public MiniHexDungeon.DungeonType		m_Type;
		[PropertyPage("Flags")]
		public HexLand.Type						m_AppearAs;

		[PropertyPage("Dungeon Merchant")]
		public TownManager.ShopType[]		m_Shops;

		[PropertyPage("Dungeon Merchant")]
		public int[]						m_ItemsPerShop;

		public FTK_dungeonEncounter()
		{

		}

		public static FTK_dungeonEncounter.ID GetEnum(string _id)
		{
			try
			{
				return (FTK_dungeonEncounter.ID)Enum.Parse(typeof(FTK_dungeonEncounter.ID), _id, true);
			}
			catch ( ArgumentException e )
			{
				Debug.LogWarning( _id + "- not found in FTK_dungeonEncounter" );
				return FTK_dungeonEncounter.ID.None;
			}
		}
	}//

}//namespace
