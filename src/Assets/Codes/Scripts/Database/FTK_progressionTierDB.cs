/*
 * The table of progression tiers, reached through TableManager, with lookups by enum or by name.
 * Three functions map a game measure (dungeon difficulty, average party level, loot level) to a
 * tier. Each one scans every row and keeps the row with the largest threshold that does not exceed
 * the measure. When no row qualifies, the result defaults to Tier1.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

namespace GridEditor
{
	public class FTK_progressionTierDB : GEDataArray<FTK_progressionTier> 
    {
		/// <summary>
		/// Returns -1 for an unknown name instead of throwing, the same number as ID.None.
		/// </summary>
		public override int GetIntFromID( string _id )
		{
			try
			{
				return ( int )System.Enum.Parse( typeof( FTK_progressionTier.ID ), _id, true );
			}
			catch ( System.ArgumentException _err )
			{
				return -1;
			}
		}
		
		public bool IsContain( FTK_progressionTier.ID _enumID )
		{
			return this.IsContainInt( ( int )_enumID );
		}
		
		/// <summary>
		/// If GetEntryByInt throws an ArgumentException, it is logged as a warning and the method
		/// returns null.
		/// </summary>
		public FTK_progressionTier GetEntry( FTK_progressionTier.ID _enumID )
		{
			try
			{
				return GetEntryByInt( ( int )_enumID );
			}
			catch ( System.ArgumentException _err )
			{
				Debug.LogWarning( _enumID.ToString() + " - not found in FTK_progressionTierDB" );
				return null;
			}
		}
		
		
		
		public static FTK_progressionTier Get(FTK_progressionTier.ID _id)
		{
			return TableManager.Instance.Get<FTK_progressionTierDB>().GetEntry( _id );
		}
		
		public static FTK_progressionTier Get(string _s)
		{
			// An unknown name becomes None through GetEnum, and that None is then passed to
			// GetEntry.
			return TableManager.Instance.Get<FTK_progressionTierDB>().GetEntry(FTK_progressionTier.GetEnum(_s));
		}
		public static FTK_progressionTierDB GetDB()
		{
			return TableManager.Instance.Get<FTK_progressionTierDB>();
		}
		

        /// <summary>
        /// Example: rows with m_GeneralDifficulty 0, 10 and 20, and a dungeon difficulty of 15. Row
        /// 0 is taken first, row 10 replaces it because 10 &gt; 0, and row 20 is skipped because it
        /// exceeds 15, so row 10's tier is returned. Starting prevDiff at -1 lets a threshold of 0
        /// qualify. Because the test is a strict &gt;, the earlier row wins when two thresholds are
        /// equal.
        /// </summary>
        public FTK_progressionTier.ID GetNaturalProgressionTierOfDungeon(FTK_dungeonEncounter.ID _id, MiniHexDungeon.DungeonType _type, FTK_realm.ID _realm, int _lvl, int _instanceID) {
            int diff = GameDefinition.Instance.GetDungeonDifficultyLevel(_id, _type, _realm, _lvl, _instanceID);
			FTK_progressionTier.ID tierId = FTK_progressionTier.ID.Tier1;
            int prevDiff = -1;

			foreach (FTK_progressionTier tierData in m_Array) {
				if (tierData.m_GeneralDifficulty <= diff && tierData.m_GeneralDifficulty > prevDiff) {
					// The tier comes from the row's string m_ID, so a row whose ID is not an enum
					// member returns None.
					tierId = FTK_progressionTier.GetEnum(tierData.m_ID);
					prevDiff = tierData.m_GeneralDifficulty;
				}
			}
            return tierId;
        }
        
        public FTK_progressionTier.ID GetNaturalProgressionTierOfParty() {
            float level = GameFlow.Instance.AveragePlayerLevel;
			FTK_progressionTier.ID tierId = FTK_progressionTier.ID.Tier1;
            int prevDiff = -1;

			foreach (FTK_progressionTier tierData in m_Array) {
				// An int threshold is compared with the float average level, so an average of 4.5
				// qualifies a row at 4 but not one at 5.
				if (tierData.m_ExpectedPartyLevel <= level && tierData.m_ExpectedPartyLevel > prevDiff) {
					tierId = FTK_progressionTier.GetEnum(tierData.m_ID);
					prevDiff = tierData.m_ExpectedPartyLevel;
				}
			}
            return tierId;
        }

        /// <summary>
        /// The same scan keyed on m_ItemLevel: with item levels 1, 5 and 9 and _level 6, the row at
        /// 5 is chosen.
        /// </summary>
        public FTK_progressionTier.ID GetNaturalProgressionOfLootLevel(int _level)
        {
            FTK_progressionTier.ID tierId = FTK_progressionTier.ID.Tier1;
            int prevDiff = -1;

            foreach (FTK_progressionTier tierData in m_Array)
            {
                if (tierData.m_ItemLevel <= _level && tierData.m_ItemLevel > prevDiff)
                {
                    tierId = FTK_progressionTier.GetEnum(tierData.m_ID);
                    prevDiff = tierData.m_ItemLevel;
                }
            }
            return tierId;
        }
	}
}
