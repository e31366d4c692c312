/*
 * A small encounter placed inside a dungeon: its rarity, encounter object, display text, slot
 * roll, drops, enemy pool, sounds, lore item and engage dialogue. The Generate methods turn the
 * start and end dialogue arrays into story events, the Has methods report whether those would
 * return anything, and GetEnemy picks from the enemy pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_dungeonMiniEncounter : GEDataBase
	{
		/// <summary>
		/// Positional from 0 after None: KingsMazeSignPost is 0 and WhaleRescue 13.
		/// </summary>
		public enum ID
		{
			None = -1,
			KingsMazeSignPost,
			HealingFountain,
			VexorGenerator,
			DungeonMerchant,
			ChaosPortal,
			MonkInCave,
			FrozenHealingFountain,
			MountainShortcut,
			CatRescue,
			DeadAdventurer,
			Sanctum,
			StoneHero,
			SeaKingFountain,
			WhaleRescue,
		}

		/// <summary>
		/// In both sound enums None is 0, so an unset sound field reads as None.
		/// </summary>
		public enum DungeonSoundsStart
		{
			None,
			Play_com_mag_healing_fountain_lp,
			Play_sfx_chaos_gen_lp,
		}

		public enum DungeonSoundsStop
		{
			None,
			Stop_com_mag_healing_fountain_lp,
			Stop_sfx_chaos_gen_lp,
		}

		[LookupString( typeof( FTK_encounterDrawChanceDB ), "m_ID", false )]
		public string							m_Rarity;

		public DungeonEncounterBase				m_EncounterObject;
		public string							m_DisplayName;
		public string							m_DisplayButton;
		public FTK_slotOutput.ID				m_SlotRoll = FTK_slotOutput.ID.None;
		[PropertyPage("Drops")]
		public FTK_enemyCombat.ItemDrops		m_ItemDrops;
		public bool 							m_CanPass;
		public string							m_CallBack;
		[PropertyPage("Enemies")]
		public FTK_enemyCombat.ID[]					m_Enemies;
		[PropertyPage("Enemies")]
		public int									m_EnemyCount;
		[PropertyPage("Sound")]
		public DungeonSoundsStart				m_StartSound;
		[PropertyPage("Sound")]
		public DungeonSoundsStop				m_StopSound;

		[LookupString( typeof( FTK_loreItemDB ), "m_ID" )]
		public string							m_LoreItemUnlock;
		public bool								m_DontSpawnIfLoreReveal;
		public EncounterSessionMC.VoteType		m_VoteType = EncounterSessionMC.VoteType.Attempt;
		[PropertyPage("EngageDialogue")]
		public FTK_talkingHead.ID				m_TalkingHead = FTK_talkingHead.ID.None;
		[PropertyPage("EngageDialogue")]
		public string[]							m_StartDialogue;
		[PropertyPage("EngageDialogue")]
		public string[]							m_EndDialogue;

		public FTK_dungeonMiniEncounter()
		{

		}

		/// <summary>
		/// Returns null, not an empty list, when there is no start dialogue; otherwise a
		/// one-element list whose single event uses m_TalkingHead and holds one Dialogue per
		/// string, in array order. E.g. two strings give one event with two dialogues.
		/// </summary>
		public List<StoryEvent.Event>			GenerateStartEngageEvents()
		{
			if ( m_StartDialogue == null || m_StartDialogue.Length == 0 )
				return null;

			StoryEvent.Event e = new StoryEvent.Event();
			e.m_Talker = m_TalkingHead;
			e.m_Dialogues = new List<StoryEvent.Dialogue>( m_StartDialogue.Length );
			foreach ( string d in m_StartDialogue )
				e.m_Dialogues.Add( new StoryEvent.Dialogue( d ) );
			return new List<StoryEvent.Event>() { e };
		}

		/// <summary>
		/// Applies the same null-or-empty test as GenerateStartEngageEvents, so true means that
		/// method returns a list rather than null.
		/// </summary>
		public bool								HasStartEngageEvents()
		{
			if ( m_StartDialogue == null || m_StartDialogue.Length == 0 )
				return false;
			return true;
		}

		/// <summary>
		/// Mirrors the start version for m_EndDialogue, with the same null return when there is
		/// nothing to say.
		/// </summary>
		public List<StoryEvent.Event>			GenerateEndEngageEvents()
		{
			if ( m_EndDialogue == null || m_EndDialogue.Length == 0 )
				return null;

			StoryEvent.Event e = new StoryEvent.Event();
			e.m_Talker = m_TalkingHead;
			e.m_Dialogues = new List<StoryEvent.Dialogue>( m_EndDialogue.Length );
			foreach ( string d in m_EndDialogue )
				e.m_Dialogues.Add( new StoryEvent.Dialogue( d ) );
			return new List<StoryEvent.Event>() { e };
		}

		public bool								HasEndEngageEvents()
		{
			if ( m_EndDialogue == null || m_EndDialogue.Length == 0 )
				return false;
			return true;
		}

		public FTK_enemyCombat.ID GetEnemy()
		{
			// Random.Range with ints excludes the upper bound, so three enemies give indices 0 to
			// 2 with equal chance.
			if ( m_Enemies.Length > 0 )
				return m_Enemies[ UnityEngine.Random.Range( 0, m_Enemies.Length ) ];
			else
				Debug.LogError( "FTK_dungeonMiniEncounter Error" );

			// An empty pool logs an error and falls back to batA instead of returning None.
			return FTK_enemyCombat.ID.batA;
		}
		
		public static FTK_dungeonMiniEncounter.ID GetEnum(string _id)
		{
			try
			{
				return (FTK_dungeonMiniEncounter.ID)Enum.Parse(typeof(FTK_dungeonMiniEncounter.ID), _id, true);
			}
			catch ( ArgumentException e )
			{
				Debug.LogWarning( _id + "- not found in FTK_dungeonMiniEncounter" );
				return FTK_dungeonMiniEncounter.ID.None;
			}
		}
	}//

}//namespace
