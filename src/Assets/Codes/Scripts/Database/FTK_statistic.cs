/*
 * A row describing one tracked statistic or lore unlock: a label, per-run and active flags, and an
 * optional reveal statistic with a threshold. CheckRevealStat reads the reveal statistic's counter
 * from LorePersistence and compares it with m_StatValue. DoLoreReveal uses that check to raise the
 * counter by one, marking new lore through GameLogic first. Both rely on m_RevealStat holding the
 * name of an ID member, which GetEnum converts to the enum.
 */
using System;
using UnityEngine;
using GridEditor;

namespace GridEditor
{
    [Serializable]
    public class FTK_statistic : GEDataBase
    {
        /// <summary>
        /// After None, members number from 0 in order. GetEnum and FTK_statisticDB.GetIntFromID
        /// match names case-insensitively, so a stored name must spell a member exactly apart from
        /// case.
        /// </summary>
        public enum ID
        {
            None = -1, 
            STAT_SEA_CAVES_CLEARED, 
            STAT_SIDE_QUESTS_COMPLETED, 
            STAT_GOLD_WALLET, 
            STAT_TRAPS_DISARMED, 
            STAT_USED_SCROLLS, 
            STAT_USED_CANDIES, 
            STAT_USED_HERBS, 
            STAT_SANCTUMS_DEVOTED, 
            STAT_HERO_STATUES_TRIBUTED, 
            STAT_ATTR_ARMOUR, 
            STAT_ATTR_RESISTANCE, 
            STAT_ATTR_EVASION, 
            STAT_KILLED_TOTAL_COUNT, 
            STAT_KILLED_BEASTMEN, 
            STAT_KILLED_SKELETONS, 
            STAT_KILLED_HAGS, 
            STAT_KILLED_TRICLOPS, 
            STAT_KILLED_MIMICS, 
            STAT_KILLED_CRAGS, 
            STAT_KILLED_IMPS, 
            STAT_LORE_ENTRIES_UNLOCKED, 
            STAT_DEAD_ADVENTURER, 
            STAT_LU_WOODCUTTER, 
            STAT_LU_BUSKER, 
            STAT_LU_HERBALIST, 
            STAT_LU_TRAPPER, 
            STAT_LU_ITEMKUROMASK, 
            STAT_LU_ITEMPRINCESSHAT, 
            STAT_LU_ITEMBOOTSOFPOWER, 
            STAT_LU_ITEMAEGISSHIELD, 
            STAT_LU_ITEMCROWNHELM, 
            STAT_LU_ITEMUNIHORN, 
            STAT_LU_ITEMOUTWORNBUCKLER, 
            STAT_LU_ITEMBOOTSOFQUICKNESS, 
            STAT_LU_ITEMEMBRACEDAGGER, 
            STAT_LU_ITEMRAZORPOLEARM, 
            STAT_LU_ITEMWALDHARPOLEARM, 
            STAT_LU_ITEMGOATSTAFF, 
            STAT_LU_ITEMZEUSBLADE, 
            STAT_LU_ITEMFROSTKEYTAR, 
            STAT_LU_ITEMROYALBLADE, 
            STAT_LU_ITEMROYALLUTE, 
            STAT_LU_ITEMROYALBOW, 
            STAT_LU_KRAKENWARDS, 
            STAT_LU_ALLURINGPOOLS, 
            STAT_LU_DARKCARNIVAL, 
            STAT_LU_TRAVELINGHEALER, 
            STAT_LU_TRAINER, 
            STAT_LU_PRIMORDIALOAK, 
            STAT_LU_GAMBLINGDEN, 
            STAT_LU_WARRIORSARENA, 
            STAT_LU_ROYALACADEMY, 
            STAT_LU_NIGHTMARKET, 
            STAT_LU_FRIENDLYCAMPER, 
            STAT_LU_STONETABLE, 
            STAT_LU_ROCNEST, 
            STAT_LU_STONEHEROBRONZE, 
            STAT_LU_STONEHEROSILVER, 
            STAT_LU_STONEHEROGOLD, 
            STAT_LU_PIPESMITH, 
            STAT_LU_ITEMROYALHAMMER, 
            STAT_LU_ITEMVARDEMODER, 
            STAT_LU_ITEMCHAOSSTAFF, 
            STAT_LU_ITEMCHAOSTOME, 
            STAT_LU_ITEMWHELKHELM, 
            STAT_LU_HOBO, 
            STAT_LU_TOTAL_LORE, 
            STAT_ATTR_FOCUS, 
            STAT_CHARACTER_LEVEL, 
            STAT_SANCTUM01_DEVOTED, 
            STAT_SANCTUM02_DEVOTED, 
            STAT_SANCTUM03_DEVOTED, 
            STAT_SANCTUM04_DEVOTED, 
            STAT_SANCTUM05_DEVOTED, 
            STAT_SANCTUM06_DEVOTED, 
            STAT_SANCTUM07_DEVOTED, 
            STAT_SANCTUM08_DEVOTED, 
            STAT_SANCTUM09_DEVOTED, 
            STAT_LU_HOBO_CHARITY, 
            STAT_LU_STONE_HERO_TRIBUTES, 
            STAT_LU_PROGRESS_ACTI, 
            STAT_LU_PROGRESS_ACTII, 
            STAT_LU_PROGRESS_ACTIII, 
            STAT_LU_PROGRESS_ACTIV, 
            STAT_LU_GSANCTUM01, 
            STAT_LU_GSANCTUM02, 
            STAT_LU_GSANCTUM03, 
            STAT_LU_GSANCTUM04, 
            STAT_LU_GSANCTUM05, 
            STAT_LU_GSANCTUM06, 
            STAT_LU_GSANCTUM07, 
            STAT_LU_GSANCTUM08, 
            STAT_LU_GSANCTUM09, 
            STAT_PARTY_WIPES,
            STAT_LU_MONK_RESCUE,
            STAT_LU_MONK,
            STAT_LU_SKINUNDEAD, 
            STAT_LU_SKINUNDEAD_REVEAL, 
            STAT_LU_SKINCAT, 
            STAT_LU_SKINCAT_REVEAL, 
            STAT_LU_BACKPACKMERCHANT, 
            STAT_LU_BACKPACKMERCHANT_REVEAL, 
            STAT_LU_BACKPACKQUIVER, 
            STAT_LU_BACKPACKQUIVER_REVEAL, 
            STAT_LU_BACKPACKBASKET, 
            STAT_LU_BACKPACKBASKET_REVEAL, 
            STAT_LU_BACKPACKBARREL, 
            STAT_LU_BACKPACKBARREL_REVEAL, 
            STAT_LU_BACKPACKWARRIOR, 
            STAT_LU_BACKPACKWARRIOR_REVEAL, 
            STAT_LU_HELMETWINTER, 
            STAT_LU_HELMETWINTER_REVEAL, 
            STAT_LU_HELMETMOOSE, 
            STAT_LU_HELMETMOOSE_REVEAL, 
            STAT_LU_HELMETBUCKET, 
            STAT_LU_HELMETBUCKET_REVEAL, 
            STAT_LU_BACKPACKKS, 
            STAT_LU_BACKPACKKS_REVEAL, 
            STAT_KILLED_SNOWMEN, 
            STAT_GAMEWIN_KV_1, 
            STAT_GAMEWIN_KV_2, 
            STAT_GAMEWIN_KV_3, 
            STAT_GAMEWIN_DC_1, 
            STAT_GAMEWIN_DC_2, 
            STAT_GAMEWIN_DC_3, 
            STAT_GAMEWIN_FA_1, 
            STAT_GAMEWIN_FA_2, 
            STAT_GAMEWIN_FA_3, 
            STAT_LU_HELMETTOPHAT, 
            STAT_LU_HELMETTOPHAT_REVEAL, 
            STAT_LU_HELMETEXPLORER, 
            STAT_LU_HELMETEXPLORER_REVEAL, 
            STAT_LU_HELMETKS, 
            STAT_LU_HELMETKS_REVEAL, 
            STAT_CELLAR_LEVEL_DEPTH, 
            STAT_LU_ITEMHILDEBRANTSRESERVE, 
            STAT_LU_HELMETMEAD, 
            STAT_LU_HELMETDEMON, 
            STAT_LU_BACKPACKDEMON, 
            STAT_LU_ITEMHELLBOOTS, 
            STAT_LU_ITEMHELLHELM, 
            STAT_LU_ITEMHELLARMOR, 
            STAT_LU_SKINDEMON, 
            STAT_LU_HELMETNOBLE, 
            STAT_LU_ARMORWINTER, 
            STAT_LU_ARMORCULTIST, 
            STAT_CELLAR_ROOM_COUNT, 
            STAT_LU_HELMETMASQUERADE, 
            STAT_LU_BACKPACKNOBLE, 
            STAT_LU_ARMORNOBLE, 
            STAT_LU_HELMETCULTIST, 
            STAT_BEATCULTISTCAMP, 
            STAT_CLEARED_WATER_TEMPLES, 
            STAT_TREASURE_CHESTS_OPENED, 
            STAT_SHIPWRECKS, 
            STAT_NIGHT_MARKET_PURCHASES, 
            STAT_ARMOURED_BOATS_PURCHASED, 
            STAT_PRISMATIC_FISH, 
            STAT_DEATH_AT_SEA, 
            STAT_TREASURE_BOATS_DEFEATED, 
            STAT_KILLED_FISH, 
            STAT_FIREARM_KILLS, 
            STAT_GAMEWIN_PA_1, 
            STAT_GAMEWIN_PA_2, 
            STAT_GAMEWIN_PA_3, 
            STAT_LU_BACKPACKTREASURECHEST, 
            STAT_LU_ARMORSAILOR, 
            STAT_LU_HELMETSAILOR, 
            STAT_LU_BACKPACKSAILOR, 
            STAT_LU_NIGHTBOAT, 
            STAT_LU_SEADOCK, 
            STAT_LU_HELPFULFISHER, 
            STAT_LU_MERMAIDS, 
            STAT_LU_PIRATE, 
            STAT_LU_PIRATE_REVEAL, 
            STAT_LU_ITEMGOLDENGUN, 
            STAT_LU_ITEMBONEHARPOON, 
            STAT_LU_LIGHTHOUSE, 
            STAT_LU_ITEMHANDCANNON, 
            STAT_LU_HELMETPUMPKIN, 
            STAT_LU_ARMORPUMPKIN, 
            STAT_LU_BACKPACKPUMPKIN, 
            STAT_LU_HELMETPUMPKIN_REVEAL, 
            STAT_LU_ARMORPUMPKIN_REVEAL, 
            STAT_LU_BACKPACKPUMPKIN_REVEAL, 
            STAT_GAMEWIN_GR_1, 
            STAT_GAMEWIN_GR_2, 
            STAT_GAMEWIN_GR_3
        }
        
        
		public string m_Label;
		
		public bool m_IsPerRun;
		
		public bool m_Active;
		
		/// <summary>
		/// Holds the text ID of another statistic, looked up against FTK_statisticDB by m_ID. An
		/// empty value means there is no reveal: CheckRevealStat then returns false, and
		/// DoLoreReveal logs an error.
		/// </summary>
		[LookupString( typeof( FTK_statisticDB ), "m_ID", true )]
		public string m_RevealStat;
	  
		/// <summary>
		/// The threshold for CheckRevealStat, defaulting to 1. The reveal counts as done once the
		/// reveal statistic's counter reaches this value, so with 1, a single successful
		/// DoLoreReveal is enough.
		/// </summary>
		public int m_StatValue = 1;
		
		public bool m_ShareStatsRequireAll;
		
		public bool m_IsIncrementOnly;
        
		
		/// <summary>
		/// Matching ignores case. A numeric string such as "3" also parses, to that number, even if
		/// no member has it. A name that matches nothing logs a warning and returns None.
		/// </summary>
		public static FTK_statistic.ID GetEnum( string _id )
		{
			try
			{
				return ( FTK_statistic.ID )System.Enum.Parse( typeof( FTK_statistic.ID ), _id, true );
			}
			catch ( System.ArgumentException _err )
			{
				Debug.LogWarning( _id + "- not found in FTK_statistic" );
				return FTK_statistic.ID.None;
			}
		}


		
		/// <summary>
		/// Returns true once the counter meets or exceeds m_StatValue. With m_StatValue 3, a
		/// counter of 2 gives false and a counter of 3 gives true. If the name is not a member, the
		/// counter is read under None.
		/// </summary>
		public bool CheckRevealStat()
		{
			if(string.IsNullOrEmpty(this.m_RevealStat)) return false;
			
			FTK_statistic.ID stat_enum = GetEnum(this.m_RevealStat);
			
			return LorePersistence.Instance.GetCounterValue(stat_enum) >= this.m_StatValue;
		}
		
		
		public void DoLoreReveal()
		{
			// A missing reveal stat is logged as an error here and nothing is saved, whereas
			// CheckRevealStat just returns false for the same case.
			if(string.IsNullOrEmpty(this.m_RevealStat))
			{
				Debug.LogError("No reveal stat assigned to "+this.m_ID);
				return;
			}
			
			// The counter only advances while the threshold is unmet, so repeated calls stop
			// adding once it reaches m_StatValue. For example, with a counter of 0 and m_StatValue
			// 1, the first call saves 1 and later calls change nothing.
			if(CheckRevealStat() == false)
			{
				// Lore is flagged as new before the counter is saved.
				GameLogic.Instance.SetNewLore();
				
				FTK_statistic.ID stat_enum = GetEnum(this.m_RevealStat);
				
				// Reads, adds one and writes back. The counter is keyed by the reveal statistic
				// named in m_RevealStat, not by this row's own m_ID.
				int currentCount = LorePersistence.Instance.GetCounterValue(stat_enum) + 1;
				LorePersistence.Instance.SaveCounter(stat_enum, currentCount);
				
				Debug.Log(this.m_ID+" Lore Store Reveal");
			}
		}
    }
}
