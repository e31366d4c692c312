/*
 * A tuning row for one progression tier. It holds reward sizes for XP, gold, health and lore,
 * difficulty and level thresholds, a shop item level and price multiplier, and side-quest reward
 * rates. FTK_progressionTierDB scans m_GeneralDifficulty, m_ExpectedPartyLevel and m_ItemLevel
 * across all rows to choose a tier. The Assign methods write this tier's quest values into a
 * Quest, setting the reward type, the amount and the show-loot flag together.
 */
using System;
using UnityEngine;
using GridEditor;

namespace GridEditor
{
    [Serializable]
    public class FTK_progressionTier : GEDataBase
    {
        public enum ID
        {
            None = -1, 
			Tier1, 
			Tier2, 
			Tier3, 
			Tier4, 
			Tier5, 
			Tier6
        }
        
        
        [PropertyPage("XP")]
        public int m_VeryLowXpReward;
        [PropertyPage("XP")]
        public int m_LowXpReward;
        [PropertyPage("XP")]
        public int m_MidXpReward;
        [PropertyPage("XP")]
        public int m_HighXpReward;
        [PropertyPage("XP")]
        public int m_HugeXpReward;
        [PropertyPage("XP")]
        public int m_GroupLowXpReward;
        [PropertyPage("XP")]
        public int m_GroupMidXpReward;
        [PropertyPage("XP")]
        public int m_GroupHighXpReward;

        
		[PropertyPage("Gold")]
		public int m_VeryLowGoldReward;
        [PropertyPage("Gold")]
        public int m_LowGoldReward;
        [PropertyPage("Gold")]
        public int m_MidGoldReward;
        [PropertyPage("Gold")]
        public int m_HighGoldReward;
        [PropertyPage("Gold")]
        public int m_HugeGoldReward;
        
        
		[PropertyPage("Health Gain or Lose")]
		public int m_VeryLowHealth;
        [PropertyPage("Health Gain or Lose")]
        public int m_LowHealth;
        [PropertyPage("Health Gain or Lose")]
        public int m_MidHealth;
        [PropertyPage("Health Gain or Lose")]
        public int m_HighHealth;
        [PropertyPage("Health Gain or Lose")]
        public int m_HugeHealth;
        
        
		[PropertyPage("Lore")]
        public int m_LowLore;
        [PropertyPage("Lore")]
        public int m_MidLore;
        [PropertyPage("Lore")]
        public int m_HighLore;
        
        
        /*----------------Difficulty------------*/
        
		[PropertyPage("Difficulty")]
		public int m_GeneralDifficulty;
		[PropertyPage("Difficulty")]
		public int m_EnemyScaleLevel;
		/// <summary>
		/// Compared with the party's average level in
		/// FTK_progressionTierDB.GetNaturalProgressionTierOfParty. The row with the highest value
		/// not above that average sets the tier.
		/// </summary>
		[PropertyPage("Difficulty")]
		public int m_ExpectedPartyLevel;
		[PropertyPage("Difficulty")]
		public int m_MainDungeonDifficulty;
		[PropertyPage("Difficulty")]
		public int m_MiniDungeonDifficulty;
		[PropertyPage("Difficulty")]
		public int m_SeaCaveDifficulty;
		[PropertyPage("Difficulty")]
		public int m_OverworldMinDifficulty;
		[PropertyPage("Difficulty")]
		public int m_OverworldMaxDifficulty;
		[PropertyPage("Difficulty")]
        public int m_PoisonLevelCap;
        
        
        /*--------------------Shop&Items---------------*/
        
		[PropertyPage("Shops and Items")]
		public int m_ItemLevel;
		/// <summary>
		/// A float, unlike the other settings here, so it can hold a fractional multiplier.
		/// </summary>
		[PropertyPage("Shops and Items")]
		public float m_PriceMultiplier;
        
        
       
        /*-------------------Side Quests-------------------*/
		[PropertyPage("Quest Reward")]
        public int m_BountyGold;
        [PropertyPage("Quest Reward")]
        public int m_BountyXP;
        /// <summary>
        /// Per-hex rates: the AssignDistance methods multiply these by the quest's hex distance,
        /// while m_BountyGold and m_BountyXP are flat amounts.
        /// </summary>
        [PropertyPage("Quest Reward")]
		public int m_DistPerHexGold;
        [PropertyPage("Quest Reward")]
		public int m_DistPerHexXP;
        
		
		/// <summary>
		/// Parses case-insensitively; an unknown name logs a warning and yields None instead of
		/// throwing.
		/// </summary>
		public static FTK_progressionTier.ID GetEnum( string _id )
		{
			try
			{
				return ( FTK_progressionTier.ID )System.Enum.Parse( typeof( FTK_progressionTier.ID ), _id, true );
			}
			catch ( System.ArgumentException _err )
			{
				Debug.LogWarning( _id + "- not found in FTK_progressionTier" );
				return FTK_progressionTier.ID.None;
			}
		}

		
        public void AssignDistanceXPReward(Quest _quest, GameStage _stage) {
			// With a distance of 7 hexes and m_DistPerHexXP of 15, the reward is 105 XP. If the
			// distance is fractional, the int cast truncates toward zero, so 6.5 × 15 = 97.5
			// becomes 97.
			int xpAmount = (int)(_quest.GetHexUnitDistance() * this.m_DistPerHexXP);
            _quest.m_RewardType = Quest.Reward.XP;
            _quest.m_RewardAmount = xpAmount;
            _quest.m_ShowLootsWhenComplete = true;
        }

        /// <summary>
        /// The same calculation as AssignDistanceXPReward, but it uses m_DistPerHexGold and marks
        /// the reward as gold.
        /// </summary>
        public void AssignDistanceGoldReward(Quest _quest, GameStage _stage) {
			int goldAmount = (int)(_quest.GetHexUnitDistance() * this.m_DistPerHexGold);
            _quest.m_RewardType = Quest.Reward.Gold;
            _quest.m_RewardAmount = goldAmount;
            _quest.m_ShowLootsWhenComplete = true;
        }

		/// <summary>
		/// A flat reward: the amount is m_BountyXP, whatever the quest's distance.
		/// </summary>
		public void AssignBountyXPReward(Quest _quest, GameStage _stage) {
			_quest.m_RewardType = Quest.Reward.XP;
			_quest.m_RewardAmount = this.m_BountyXP;
			_quest.m_ShowLootsWhenComplete = true;
		}
		
		public void AssignBountyGoldReward(Quest _quest, GameStage _stage) {
			_quest.m_RewardType = Quest.Reward.Gold;
			_quest.m_RewardAmount = this.m_BountyGold;
			_quest.m_ShowLootsWhenComplete = true;
		}
    }
}
