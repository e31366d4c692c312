/*
 * Defines slot-roll outcome entries, each with display text, an audio cue, a good, bad or neutral
 * rating, flags for online HUD bypass and non-zero values, and a hit effect, plus the table that
 * finds them by ID. Names parse case-insensitively to an ID enum whose integer value is the table
 * key, through the shared TableManager instance. Unknown names become None or -1 with a warning
 * instead of throwing.
 */
using UnityEngine;

namespace GridEditor
{
	[System.Serializable]
	public class FTK_slotOutputMeaning:GEDataBase
	{
		/// <summary>
		/// Integer values are table keys: Nothing is 0 and ShipRepair is 53, and None (-1) matches
		/// the failure result of GetIntFromID.
		/// </summary>
		public enum ID
		{
			None = -1,
			Nothing,
			Damage,
			Death,
			Poison,
			Unlucky,
			GainHP,
			GainXP,
			Fight,
			ChaosUp,
			Success,
			Failure,
			LoseAllFocus,
			GainAllFocus,
			TreasureChest,
			RoyalChest,
			NextLevel,
			DoubleGold,
			LoseAllGold,
			GainItem,
			SkipTurn,
			MaxFocus,
			LoseAllXP,
			GainGold,
			RandomHex,
			LoseBeltItem,
			LosePackItem,
			LoseEquippedItem,
			Feeble,
			Blind,
			Lethargic,
			Clumsy,
			Unwell,
			Foolish,
			RandomCurse,
			ResetChaos,
			DungeonBack,
			Scared,
			FullHeal,
			PartyDamage,
			PartyDeath,
			ShipWreck,
			ShipDamage,
			FullPartyHeal,
			ChaosDown,
			PartyCurse,
			MaxChaos,
			LoseXP,
			LoseGold,
			LifePoolUp,
			LifePoolDown,
			AddMovement,
			DungeonForward,
			LoseMovement,
			ShipRepair,
		}
		
		public enum SlotSuccessLevel
		{
			Good,
			Bad,
			Neutral
		}
		
		/// <summary>
		/// Declared order fixes the integer values: the four negative cues are 0 to 3, the three
		/// success cues 4 to 6 and the neutral cue 7.
		/// </summary>
		public enum SlotSuccessAudioID
		{
			Play_mus_slot_success_neg_1,
			Play_mus_slot_success_neg_2,
			Play_mus_slot_success_neg_3,
			Play_mus_slot_success_neg_4,
			Play_mus_slot_success_suc_1,
			Play_mus_slot_success_suc_2,
			Play_mus_slot_success_suc_3,
			Play_mus_slot_success_neu,
		}

		
		public string m_Display;
		public SlotSuccessAudioID m_AudioId;
		public SlotSuccessLevel m_SlotSuccess;
		public bool m_BypassOnlineHud;
		public bool m_RequiresNonZeroValue;
		public HitEffect m_HitEffectOnResult;
        public FTK_slotOutputMeaning()
        {
        }

        /// <summary>
        /// Unknown, empty or null names log a warning and return None.
        /// </summary>
        public static ID GetEnum(string _id)
        {
            try
            { return (ID)System.Enum.Parse(typeof(ID), _id, true); }
            catch (System.ArgumentException)
            {
                Debug.LogWarning(_id + "- not found in FTK_slotOutputMeaning");
                return ID.None;
            }
        }
	}

	public class FTK_slotOutputMeaningDB:GEDataArray<FTK_slotOutputMeaning>
	{
		public FTK_slotOutputMeaningDB():base()
		{
		}
		
		/// <summary>
		/// Case-insensitive; unknown names return -1.
		/// </summary>
		public override int GetIntFromID(string _id)
		{
            try
            { return (int)System.Enum.Parse(typeof(FTK_slotOutputMeaning.ID), _id, true); }
            catch (System.ArgumentException)
            { return -1; }
		}

        public bool IsContain(FTK_slotOutputMeaning.ID _enumID)
        {
            return IsContainInt((int)_enumID);
        }

		
		/// <summary>
		/// A lookup ArgumentException is logged and becomes null.
		/// </summary>
		public FTK_slotOutputMeaning GetEntry(FTK_slotOutputMeaning.ID _enumID)
		{
            try
            { return GetEntryByInt((int)_enumID); }
            catch (System.ArgumentException)
            {
                Debug.LogWarning(_enumID.ToString() + " - not found in FTK_slotOutputMeaningDB");
                return null;
            }
		}
		
		public static FTK_slotOutputMeaning Get(FTK_slotOutputMeaning.ID _id)
		{
			return TableManager.Instance.Get<FTK_slotOutputMeaningDB>().GetEntry(_id);
		}

        public static FTK_slotOutputMeaning Get(string _s)
        {
            return TableManager.Instance.Get<FTK_slotOutputMeaningDB>().GetEntry(FTK_slotOutputMeaning.GetEnum(_s));
        }
		
		public static FTK_slotOutputMeaningDB GetDB()
		{
			return TableManager.Instance.Get<FTK_slotOutputMeaningDB>();
		}
	}
}
