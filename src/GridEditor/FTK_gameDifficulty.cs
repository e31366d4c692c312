/*
 * Describes one difficulty setting loaded from a data table and turns its values into the
 * localized text shown to players, while a companion table class resolves entries by enum or by
 * case-insensitive name through the shared TableManager. Several numeric settings are not stored
 * as fields but read from the parallel arrays m_GameParams and m_GameParamValues through
 * GetParamValues, which the chaos, life-pool and inflation properties wrap. The text builders take
 * a GameFlow.Rules so that house-rule values, rather than this row's defaults, feed the lore
 * payout, chaos frequency, life pool and inflation lines. GetGameDefinition and
 * GetDifficultyIndexInsideGameDef search the loaded game definitions for the one that lists this
 * difficulty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_gameDifficulty : GEDataBase
	{
		/// <summary>
		/// Broad tier; GetDiffDescription builds a localization key from the member name, e.g. Hard
		/// gives "STR_DiffHard", so renaming a member changes the key looked up.
		/// </summary>
		public enum DifficultyType
		{
			Easy,
			Medium,
            Hard,
		}

		/// <summary>
		/// Ordinals start at 0 after None = -1 and serve as the integer keys of the table; names
		/// are parsed case-insensitively, so "frostlow" resolves to FrostLow.
		/// </summary>
		public enum ID
		{
		    None = -1,
		    Low,
		    Medium,
		    High,
		    FAMLow,
		    FAMMed,
		    FAMHigh,
		    FrostLow,
		    FrostMed,
		    FrostHigh,
		    InfiniteDungeon,
		    KrakenGodLow,
		    GraveRobber,
		    KrakenGodMed,
		    KrakenGodHigh,
		}

		/// <summary>
		/// Unknown names log a warning and yield None instead of throwing; since
		/// ArgumentNullException derives from ArgumentException, a null string also ends up as
		/// None.
		/// </summary>
		public static ID GetEnum(string _id)
		{
			try{
				return (ID) Enum.Parse(typeof(ID), _id, true);
			}
			catch(System.ArgumentException){
				Debug.LogWarning(_id + "- not found in FTK_gameDifficulty");
				return ID.None;
			}
		}

		/// <summary>
		/// The trailing asterisk marks a difficulty whose values the given rules override as a
		/// house rule; a null rules object gives the plain name.
		/// </summary>
		public string GetDisplayName(GameFlow.Rules _rules)
		{
			if(_rules != null && _rules.IsHouseRule(m_ID))
			{
				return FTKHub.Localized<Google2u.TextMenu>(m_DisplayName) + "*";
			}
			return FTKHub.Localized<Google2u.TextMenu>(m_DisplayName);
		}

		/// <summary>
		/// Finds the first index in m_GameParams holding _p and returns the float at the same index
		/// in m_GameParamValues, so the two arrays must stay aligned. For params {chaos, lifepool}
		/// with values {3, -1}, asking for lifepool returns -1. A match past the end of the values
		/// array logs an error and the search goes on; when no usable match exists the result is 0.
		/// </summary>
		public float GetParamValues(FTK_gameParams.ID _p)
		{
			if(FTKHelper.IsNullOrEmpty(m_GameParams) || FTKHelper.IsNullOrEmpty(m_GameParamValues))
			{
				Debug.LogErrorFormat("Game Difficulty {0} has no param {1}", m_ID, _p.ToString());
			}
			for(int i=0; i< m_GameParams.Length; ++i)
			{
				if(m_GameParams[i] == _p)
				{
					if(i < m_GameParamValues.Length)
					{
						return m_GameParamValues[i];
					}
					else
					{
						Debug.LogErrorFormat("Game Difficulty {0} has no param {1}", m_ID, _p.ToString());
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// The int properties cast the stored float, truncating toward zero, so a chaos value of
		/// 2.9 reads as 2.
		/// </summary>
		public int m_ChaosFrequency { get { return (int)GetParamValues(FTK_gameParams.ID.chaos); } }
		public int m_StartLifePool { get { return (int)GetParamValues(FTK_gameParams.ID.lifepool); } }
		public float m_Inflation { get { return GetParamValues(FTK_gameParams.ID.inflation); } }

		/// <summary>
		/// Under a house rule the tier description is replaced by one generic text; otherwise the
		/// key is built from m_Difficulty.
		/// </summary>
		public string GetDiffDescription(GameFlow.Rules _rules)
		{
			if(_rules != null && _rules.IsHouseRule(m_ID))
			{
				return FTKHub.Localized<Google2u.TextMenu>("STR_gameDefInfoHouseRules");
			}
			return FTKHub.Localized<Google2u.TextMenu>("STR_Diff" + m_Difficulty.ToString());
		}

		public string GetLorePayoutText(GameFlow.Rules _rules)
		{
			// The payout multiplier from the rules is shown as a whole percentage: 1.25 becomes
			// 125.
			int lorePayout = FTKUtil.RoundToInt(_rules.GetLorePayout(m_ID) * 100);
			string diffLore = string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_LorePayout"), lorePayout);
			return diffLore;
		}

		public string GetChaosFrequencyText(GameFlow.Rules _rules)
		{
			// Returns null when the chaos param is 0 or m_MaxChaosCounter is not positive, and the
			// summary builders then leave the line out.
			if(GetParamValues(FTK_gameParams.ID.chaos) != 0 && m_MaxChaosCounter > 0)
			{
                // An event type other than Chaos or Kraken leaves the format string empty, so the
                // result is an empty string, which the callers skip just as they skip null.
                string sDiffChaosFreq = string.Empty;
                if (m_ChaosType == GameLogic.EventType.Chaos)
                {
                    sDiffChaosFreq = FTKHub.Localized<Google2u.TextMisc>("STR_GameDiffChaosFreq");
                }
                else if(m_ChaosType == GameLogic.EventType.Kraken)
				{
                    sDiffChaosFreq = FTKHub.Localized<Google2u.TextMisc>("STR_GameDiffFloodFreq");
                }

                // The frequency shown comes from the rules, not from this row's own chaos param.
                string diffChaosFreq = string.Format(sDiffChaosFreq, _rules.m_ChaosFrequency);
				return diffChaosFreq;
			}
			return null;
		}

		public bool IsInfiniteLives()
		{
			// A life-pool value of exactly -1 stands for unlimited lives.
			return GetParamValues(FTK_gameParams.ID.lifepool) == -1;
		}

		public string GetLifePoolText(GameFlow.Rules _rules)
		{
			// With unlimited lives the localized word replaces the numeric count, so -1 is never
			// shown.
			string diffLifePool = string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_GameDiffLifePool"),
			                                    !_rules.IsInfiniteLives() ? _rules.m_StartLifePool.ToString() : FTKHub.Localized<Google2u.TextMisc>("STR_Unlimited"));
			return diffLifePool;
		}

		public string GetInflationText(GameFlow.Rules _rules)
		{
			// An inflation of 0.25 is rendered as "25%".
			string diffEconomy = string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_GameDiffEconomy"), FTKUtil.RoundToInt(_rules.m_Inflation * 100) + "%");
			return diffEconomy;
		}

		/// <summary>
		/// Builds the full summary: lore payout, the optional chaos line, life pool and inflation
		/// first, then stat bonus and extra focus only when set, enemy health and end-of-turn
		/// healing always, and starting gold and items only when any exist.
		/// </summary>
		public string GetDynamicDifficultyText(GameFlow.Rules _rules)
		{
			List<string> _lines = new List<string>();
			string line;
			_lines.Add(GetLorePayoutText(_rules));
			var chaosText = GetChaosFrequencyText(_rules);
			if(!string.IsNullOrEmpty(chaosText))
			{
				_lines.Add(chaosText);
			}
			_lines.Add(GetLifePoolText(_rules));
			_lines.Add(GetInflationText(_rules));
			if(m_StatBonus != 0)
			{
				// A bonus of 0.1 is shown as "+10%".
				line = string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_GameDiffStatBonus"),
				                                              "+" + FTKUtil.RoundToInt(m_StatBonus * 100) + "%");
				_lines.Add(line);
			}
			if(m_ExtraFocus > 0)
			{
				line = string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_GameDiffMaxFocus"), "+" + m_ExtraFocus);
				_lines.Add(line);
			}
			line = string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_GameDiffEnemyHealth"), FTKUtil.RoundToInt(m_EnemyHealthMultiplier * 100) + "%");
			_lines.Add(line);
			line = string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_GameDiffEndTurnHealth"), 
				m_EndTurnHealthGain?FTKHub.Localized<Google2u.TextMenu>("STR_buttonYes"): FTKHub.Localized<Google2u.TextMenu>("STR_buttonNo"));
			_lines.Add(line);
			// Gold comes first, then item names, comma-separated: 50 gold and two items give "+50
			// <gold word>, <item A>, <item B>"; the comma after the gold is added only when items
			// follow.
			if(m_PlayerStart.Length > 0 || m_ExtraGold > 0){
				line = FTKHub.Localized<Google2u.TextMisc>("STR_GameDiffStartItems");
				string itemsNames = string.Empty;
				if(m_ExtraGold > 0)
				{
					itemsNames += "+" + m_ExtraGold.ToString() + " " + FTKHub.Localized<Google2u.TextMisc>("STR_gold");
					if(m_PlayerStart.Length > 0)
						itemsNames += ", ";
				}
				for(int i=0; i < m_PlayerStart.Length; i++){
					itemsNames += FTKHub.Instance.GetItemDisplayName(m_PlayerStart[i]);
					if(i < m_PlayerStart.Length - 1) 
						itemsNames += ", ";
				}
				line = string.Format(line, itemsNames);
				_lines.Add(line);
			}
			// Joins the lines with "\n" between them and no trailing newline.
			string text = string.Empty;
			for(int i = 0; i < _lines.Count; i++)
			{
				text += _lines[i];
				if (i < _lines.Count - 1)
				{
					text += "\n";
				}
			}
			return text;
		}
		/// <summary>
		/// Shorter summary with only the four lines taken from the rules, joined the same way as in
		/// GetDynamicDifficultyText.
		/// </summary>
		public string GetMinDynamicDifficultyText(GameFlow.Rules _rules)
		{
			List<string> _lines = new List<string>();
			_lines.Add(GetLorePayoutText(_rules));
			var chaosText = GetChaosFrequencyText(_rules);
			if (!string.IsNullOrEmpty(chaosText))
			{
				_lines.Add(chaosText);
			}
			_lines.Add(GetLifePoolText(_rules));
			_lines.Add(GetInflationText(_rules));
			string text = string.Empty;
			for (int i = 0; i < _lines.Count; i++)
			{
				text += _lines[i];
				if (i < _lines.Count - 1)
				{
					text += "\n";
				}
			}
			return text;
		}

		/// <summary>
		/// Parses this row's m_ID on each comparison and returns the first definition, in the order
		/// the definitions collection yields them, whose m_Difficulties lists it; null when none
		/// does.
		/// </summary>
		public GameDefinition GetGameDefinition()
		{
			foreach(GameDefinition def in GameDefManager.Instance.m_GameDefinitions.Values)
			{
				foreach(FTK_gameDifficulty.ID id in def.m_Difficulties)
				{
					if(GetEnum(m_ID) == id)
						return def;
				}
			}
			return null;
		}

		/// <summary>
		/// The index restarts at 0 for each definition, so the result is the position within the
		/// first definition that lists this difficulty: a list {Low, Medium, High} gives 2 for
		/// High. -1 means no definition lists it.
		/// </summary>
		public int GetDifficultyIndexInsideGameDef()
		{
			foreach(GameDefinition def in GameDefManager.Instance.m_GameDefinitions.Values)
			{
				int index = 0;
				foreach(FTK_gameDifficulty.ID id in def.m_Difficulties)
				{
					if(GetEnum(m_ID) == id)
						return index;
					index++;
				}
			}
			return -1;
		}


		public DifficultyType m_Difficulty;
		public string m_DisplayName;
		public int m_MaxHealthMod;
		public int m_ExtraFocus;
		public int m_ExtraGold;
		public float m_StatBonus;
		public int m_TownRespawnWait;
		public float m_HealthGainBonus;
		public float m_LevelUpHealthDifference;
		public float m_LootDropChanceScale = 1.0f;
		public float m_ItemSellValue = 0.2f;
		public float m_EnemyHealthMultiplier = 1.0f;
		public float m_TownRespawnXpLoss = 0.25f;
		public float m_ReviveMaxHealthGain = 0.33f;
		public float m_BaseScavengeChance = 0.1f;
		public float m_InnMaxHealthGain = 0.7f;
		public int m_InnFocusGain = 2;
		public int m_LevelUpFocusGain = 2;
		public int m_ReviveFocusGain = 1;
		public float m_PartyHealMultiplier = 0.75f;
		public bool m_EndTurnHealthGain = true;
		public bool m_TownTeleportItem = true;

		[PropertyPage("Items")]
		public FTK_itembase.ID[] m_PlayerStart;
		[PropertyPage("Items")]
		public FTK_itembase.ID[] m_TownStaples;
		[PropertyPage("Lore Life Chaos")]
		public bool m_AllowCultDeviceReveal;
		[PropertyPage("Lore Life Chaos")]
		public GameLogic.EventType m_ChaosType;
		[PropertyPage("Lore Life Chaos")]
		public int m_MaxChaosCounter;
		[PropertyPage("Lore Life Chaos")]
		public float m_EnemyHealthPerChaos;
		[PropertyPage("Lore Life Chaos")]
		public float m_ChaosHexesMultiplier;
		[PropertyPage("Lore Life Chaos")]
		public bool m_ChaosBeast;

		/// <summary>
		/// Parallel to m_GameParamValues: entry i there is the value of parameter i here, as read
		/// by GetParamValues.
		/// </summary>
		[PropertyPage("House Rules")]
		public FTK_gameParams.ID[] m_GameParams;
		[PropertyPage("House Rules")]
		public float[] m_GameParamValues;
		[PropertyPage("House Rules")]
		public float m_LoreMultiplier = 1.0f;
		[PropertyPage("Text")]
		public string m_InfoText;
	}

	// databases

	public class FTK_gameDifficultyDB : GEDataArray<FTK_gameDifficulty>
	{
		/// <summary>
		/// Maps a row name to its integer key case-insensitively; unknown or null names give -1,
		/// the None ordinal, without the warning GetEnum logs.
		/// </summary>
		public override int GetIntFromID (string _id)
		{
			try{
				return (int)System.Enum.Parse(typeof(FTK_gameDifficulty.ID), _id, true);
			}
			catch(System.ArgumentException){
				return (int)FTK_gameDifficulty.ID.None;
			}
		}

		public bool IsContain(FTK_gameDifficulty.ID _enumID)
		{
			return IsContainInt((int)_enumID);
		}

		/// <summary>
		/// When the base lookup throws ArgumentException a warning is logged and null is returned,
		/// so callers must handle null.
		/// </summary>
		public FTK_gameDifficulty GetEntry(FTK_gameDifficulty.ID _enumID)
		{
			try{
				return GetEntryByInt((int)_enumID);
			}
			catch(System.ArgumentException){
				UnityEngine.Debug.LogWarning(_enumID.ToString() + " - not found in FTK_gameDifficultyDB");
				return default(FTK_gameDifficulty);
			}
		}

		public static FTK_gameDifficulty Get(FTK_gameDifficulty.ID _id)
		{
			return TableManager.Instance.Get<FTK_gameDifficultyDB>().GetEntry(_id);
		}

		/// <summary>
		/// The name goes through GetEnum first, so an unknown name logs a warning and then looks up
		/// None.
		/// </summary>
		public static FTK_gameDifficulty Get(string _s)
		{
			return TableManager.Instance.Get<FTK_gameDifficultyDB>().GetEntry(FTK_gameDifficulty.GetEnum(_s));
		}

		public static FTK_gameDifficultyDB GetDB()
		{
			return TableManager.Instance.Get<FTK_gameDifficultyDB>();
		}
	}
}
