/*
 * Describes lore-store entries: category, unlock target, lore cost, unlock stage, card art and DLC
 * link, plus the table that looks them up by ID. Unlocking and affordability go through
 * LorePersistence; reveal state comes either from a per-entry statistic or from a stage of the
 * KILLVEXOR game definition, chosen by m_UnlockStageIndex. Shared unlock state is read as bit
 * flags from GameLogic, indexed by the entry's enum value.
 */
using UnityEngine;

namespace GridEditor
{
	[System.Serializable]
	public class FTK_loreItem:GEDataBase
	{
		public enum ID
		{
			None = -1,
			WoodCutter,
			Busker,
			Herbalist,
			Trapper,
			ItemKuroMask,
			ItemPrincessHat,
			ItemBootsofPower,
			ItemAegisShield,
			ItemCrownHelm,
			ItemUnihorn,
			ItemOutwornBuckler,
			ItemBootsOfQuickness,
			ItemEmbraceDagger,
			ItemRazorPolearm,
			ItemWaldharPolearm,
			ItemGoatStaff,
			ItemZeusBlade,
			ItemFrostKeytar,
			ItemRoyalBlade,
			ItemRoyalLute,
			ItemRoyalBow,
			KrakenWards,
			AlluringPools,
			DarkCarnival,
			TravelingHealer,
			Trainer,
			PrimordialOak,
			GamblingDen,
			WarriorsArena,
			RoyalAcademy,
			NightMarket,
			FriendlyCamper,
			StoneTable,
			RocNest,
			StoneHeroBronze,
			StoneHeroSilver,
			StoneHeroGold,
			Pipesmith,
			ItemRoyalHammer,
			ItemVardemoder,
			ItemChaosStaff,
			ItemChaosTome,
			ItemWhelkHelm,
			Hobo,
			GSanctum09,
			GSanctum02,
			GSanctum03,
			GSanctum04,
			GSanctum06,
			GSanctum07,
			GSanctum08,
			GSanctum01,
			Monk,
			SkinUndead,
			SkinCat,
			BackpackMerchant,
			BackpackQuiver,
			BackpackBasket,
			BackpackBarrel,
			BackpackWarrior,
			HelmetWinter,
			HelmetMoose,
			HelmetBucket,
			BackpackKS,
			HelmetTophat,
			HelmetExplorer,
			HelmetKS,
			ItemHellHelm,
			ItemHellArmor,
			ItemHellBoots,
			HelmetDemon,
			SkinDemon,
			BackpackDemon,
			ItemHildebrantsReserve,
			HelmetMead,
			HelmetNoble,
			HelmetMasquerade,
			BackpackNoble,
			ArmorNoble,
			ArmorCultist,
			HelmetCultist,
			BackpackTreasureChest,
			HelmetSailor,
			ArmorSailor,
			BackpackSailor,
			NightBoat,
			Lighthouse,
			SeaDock,
			HelpfulFisher,
			Mermaids,
			Pirate,
			ItemGoldenGun,
			ItemHandCannon,
			ItemBoneHarpoon,
			HelmetPumpkin,
			ArmorPumpkin,
			BackpackPumpkin,
		}
		
		[EnumFilter]
		public FTK_loreCategory.ID m_Category;
		/// <summary>
		/// Interpreted as a value of the enum type returned by GetItemIDType, which depends on
		/// m_Category.
		/// </summary>
		[LookupDepend("GetItemIDType")]
		public int m_UnlockID;
		/// <summary>
		/// -1 selects statistic-based reveal in IsReveal; any other value is a stage index.
		/// </summary>
		public int m_UnlockStageIndex;
		public int m_LoreCost;
		[LocalizationTable(typeof(Google2u.TextLoreStore))]
		public string m_CardDescription;
		[PropertyPage("Visuals")]
		public Sprite m_Render;
		[PropertyPage("Options")]
		public bool m_Ignore;
		public bool m_OptionalDLC;
		public FTK_dlc.ID m_DLC = FTK_dlc.ID.None;

        public static ID GetEnum(string _id)
        {
            try
            { return (ID)System.Enum.Parse(typeof(ID), _id, true); }
            catch (System.ArgumentException)
            {
                Debug.LogWarning(_id + "- not found in FTK_loreItem");
                return ID.None;
            }
        }

        /// <summary>
        /// Maps the category to the ID enum that m_UnlockID belongs to; the four extra* categories
        /// share one enum, and categories without a case, such as realms, log an error and fall
        /// back to the item enum.
        /// </summary>
        public System.Type GetItemIDType()
        {
            switch (m_Category)
            {
                case FTK_loreCategory.ID.classes:
                    return typeof(FTK_playerGameStart.ID);
                case FTK_loreCategory.ID.items:
					return typeof(FTK_itembase.ID);
				case FTK_loreCategory.ID.miniencounters:
                    return typeof(FTK_miniEncounter.ID);
                case FTK_loreCategory.ID.pois:
                    return typeof(FTK_lorePois.ID);
                case FTK_loreCategory.ID.extraSkin:
                case FTK_loreCategory.ID.extraBackpack:
                case FTK_loreCategory.ID.extraHelmet:
                case FTK_loreCategory.ID.extraArmor:
                    return typeof(FTK_loreExtraUnlock.ID);
                default:
                    Debug.LogErrorFormat("FTK_loreItem GetItemIDType unknown {0}", m_Category);
                    return typeof(FTK_itembase.ID);
            }
        }

		public int GetLoreCost() { return m_LoreCost; }
        /// <summary>
        /// Affordable when held lore is at least the cost, e.g. 50 lore with cost 50 passes.
        /// </summary>
        public bool CanAfford() { return LorePersistence.Instance.GetLore() >= GetLoreCost(); }
        public void Unlock()
        {
            LorePersistence.Instance.Unlock(this);
        }
        public bool IsUnlock()
        {
            return LorePersistence.Instance.IsUnlock(this);
        }

        /// <summary>
        /// The statistic branch catches every exception, so a missing statistic (null l_Stat) or a
        /// failing check is logged and reported as not revealed.
        /// </summary>
        public bool IsReveal()
        {
            if (m_UnlockStageIndex == -1)
            {
                FTK_statistic.ID loreStatID = GetStatisticID();
                FTK_statistic l_Stat = FTK_statisticDB.Get(loreStatID);
                try
                {
                    return l_Stat.CheckRevealStat();
                }
                catch (System.Exception)
                {
                    Debug.LogError("[FTK_loreItem.IsReveal] ERROR when attempting to Check the reveal stat for id: STAT_LU_" + m_ID.ToUpper() + " with reveal stat: " + ((l_Stat == null) ? "NULL" : l_Stat.m_RevealStat));
                    return false;
                }
            }
            else
            {
                // Looks up the stage at m_UnlockStageIndex in the KILLVEXOR game definition and
                // reports whether its progress ID is unlocked.
                string progressId = GameDefManager.Instance.m_GameDefinitions[GameDefinition.KILLVEXOR].GetStageByIndex(m_UnlockStageIndex).m_ProgressID;
                return LorePersistence.Instance.IsUnlockProgress(progressId);
            }
        }

        /// <summary>
        /// Bit 0 of the shared unlock value marks unlocked; a value of 3 means unlocked and
        /// revealed.
        /// </summary>
        public bool IsUnlockShared()
        {
            return ((int)GameLogic.Instance.m_SharedUnlocks[(int)GetEnum(m_ID)] & 1) > 0;
        }

        /// <summary>
        /// Bit 1 marks revealed, so a value of 2 is revealed but not unlocked.
        /// </summary>
        public bool IsRevealShared()
        {
            return ((int)GameLogic.Instance.m_SharedUnlocks[(int)GetEnum(m_ID)] & 2) > 0;
        }

        public FTK_statistic GetStatistic()
        {
            FTK_statistic.ID loreStatID = GetStatisticID();
            return FTK_statisticDB.Get(loreStatID);
        }

        /// <summary>
        /// Builds the statistic name from the upper-cased ID, e.g. "Monk" gives STAT_LU_MONK; this
        /// parse is case-sensitive, and a miss is logged (not as a warning) and returns None.
        /// </summary>
        public FTK_statistic.ID GetStatisticID()
        {
            string statName = "STAT_LU_" + m_ID.ToUpper();
            FTK_statistic.ID statID = FTK_statistic.ID.None;
            try
            {
                statID = (FTK_statistic.ID)System.Enum.Parse(typeof(FTK_statistic.ID), statName);
            }
            catch (System.ArgumentException)
            {
                Debug.LogFormat("FTK_loreItem::GetStatisticID - Cannot convert {0} to FTK_statistic.ID", m_ID);
            }
            return statID;
        }
	}

	public class FTK_loreItemDB:GEDataArray<FTK_loreItem>
	{
		public FTK_loreItemDB():base()
		{
		}
		
		/// <summary>
		/// Case-insensitive; unknown names return -1.
		/// </summary>
		public override int GetIntFromID(string _id)
		{
            try
            { return (int)System.Enum.Parse(typeof(FTK_loreItem.ID), _id, true); }
            catch (System.ArgumentException)
            { return -1; }
		}

        public bool IsContain(FTK_loreItem.ID _enumID)
        {
            return IsContainInt((int)_enumID);
        }

		
		/// <summary>
		/// A lookup ArgumentException is logged and becomes null.
		/// </summary>
		public FTK_loreItem GetEntry(FTK_loreItem.ID _enumID)
		{
            try
            { return GetEntryByInt((int)_enumID); }
            catch (System.ArgumentException)
            {
                Debug.LogWarning(_enumID.ToString() + " - not found in FTK_loreItemDB");
                return null;
            }
		}
		
		public static FTK_loreItem Get(FTK_loreItem.ID _id)
		{
			return TableManager.Instance.Get<FTK_loreItemDB>().GetEntry(_id);
		}

        public static FTK_loreItem Get(string _s)
        {
            return TableManager.Instance.Get<FTK_loreItemDB>().GetEntry(FTK_loreItem.GetEnum(_s));
        }
		
		public static FTK_loreItemDB GetDB()
		{
			return TableManager.Instance.Get<FTK_loreItemDB>();
		}
	}
}
