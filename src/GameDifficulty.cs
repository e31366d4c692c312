/*
 * Holds the tuning for one difficulty level: numeric modifiers, starting and town items, the
 * default house-rule parameters in m_CustomizableRules, and the chaos settings. Parameter values
 * are read through GetParamValues, which logs and yields 0 for a missing key; the chaos, life-pool
 * and inflation properties wrap it. The static ConvertDiffType overloads map older integer, enum
 * and string ids onto DifficultyType, falling back to Easy. The text methods compare a player's
 * rules with these defaults and build localized lines, which the two description builders join
 * with newlines.
 */
using System;
using System.Collections.Generic;
using FullInspector;
using UnityEngine;

[Serializable]
public class GameDifficulty
{
    /// <summary>
    /// Easy to Hard are 0 to 2, the range that ConvertDiffType(int) casts straight through.
    /// </summary>
    public enum DifficultyType
    {
        None = -1,

        Easy = 0,
        Medium,
        Hard,
    };

    public string m_DisplayName;

    public int m_MaxHealthMod;
    public int m_ExtraFocus;
    public int m_ExtraGold;
    public float m_LootDropChanceScale = 1.0f;
    public float m_ItemSellValue = 0.2f;
    public float m_EnemyHealthMultiplier = 1.0f;
    /// <summary>
    /// A fraction shown as a percent in the description, e.g. 0.15 shows "+15"; zero hides that
    /// line.
    /// </summary>
    public float m_StatBonus;
    public float m_TownRespawnXpLoss = 0.25f;
    public float m_ReviveMaxHealthGain = 0.33f;
    public int m_TownRespawnWait = 0;
    public float m_HealthGainBonus = 0.0f;
    public float m_BaseScavengeChance = 0.1f;
    public float m_InnMaxHealthGain = 0.7f;
    public int m_InnFocusGain = 2;
    public int m_LevelUpFocusGain = 2;
    public int m_ReviveFocusGain = 1;
    public float m_PartyHealMultiplier = 0.75f;
    public float m_LevelUpHealthDifference = 0.0f;
    public bool m_EndTurnHealthGain = true;


    /// <summary>
    /// Listed after any extra gold in the starting-items line of the description.
    /// </summary>
    [PropertyPage("Items")]
    public List<GridEditor.FTK_itembase.ID> m_PlayerStart = new List<GridEditor.FTK_itembase.ID>();
    [PropertyPage("Items")]
    public List<GridEditor.FTK_itembase.ID> m_TownStaples = new List<GridEditor.FTK_itembase.ID>();
    public bool m_TownTeleportItem = true;


    [PropertyPage("House Rules")]
    public float m_LoreMultiplier = 1.0f;
    public GameFlow.Rules2 m_CustomizableRules = new GameFlow.Rules2();

    [PropertyPage("Lore Life Chaos")]
    public bool m_AllowCultDeviceReveal = false;
    /// <summary>
    /// Chooses the chaos or flood wording in GetChaosFrequencyText; any other type yields empty
    /// text, which the description builders drop.
    /// </summary>
    [PropertyPage("Lore Life Chaos")]
    public GameLogic.EventType m_ChaosType = GameLogic.EventType.Chaos;
    /// <summary>
    /// A value of zero or less hides the chaos line in the description.
    /// </summary>
    [PropertyPage("Lore Life Chaos")]
    public int m_MaxChaosCounter;
    [PropertyPage("Lore Life Chaos")]
    public float m_EnemyHealthPerChaos = 0.0f;
    [PropertyPage("Lore Life Chaos")]
    public float m_ChaosHexesMultiplier;
    [PropertyPage("Lore Life Chaos")]
    public bool m_ChaosBeast;

    [PropertyPage("Text")]
    public string m_InfoText;

    /// <summary>
    /// Converts a legacy difficulty by copying each parameter it lists, with the value it reports;
    /// every other field keeps its initializer.
    /// </summary>
    public GameDifficulty(GridEditor.FTK_gameDifficulty _oldD)
    {
        // Cleared first so the result holds only the legacy difficulty's parameters.
        m_CustomizableRules.m_Params.Clear();
        foreach (GridEditor.FTK_gameParams.ID pid in _oldD.m_GameParams)
        {
            m_CustomizableRules.m_Params.Add(pid, _oldD.GetParamValues(pid));
        }
    }

    public GameDifficulty()
    {
    }

    /// <summary>
    /// Values 0 to 2 are cast directly, e.g. 1 gives Medium; 3 to 13 are read as legacy ids and
    /// converted by name; anything else, including -1, gives Easy.
    /// </summary>
    public static DifficultyType ConvertDiffType(int _oldID)
    {
        if (_oldID > -1 && _oldID <= (int)DifficultyType.Hard)
        {
            return (DifficultyType)_oldID;
        }
        else if (_oldID > -1 && _oldID <= 13)
        {
            GridEditor.FTK_gameDifficulty.ID id = (GridEditor.FTK_gameDifficulty.ID)_oldID;
            return ConvertDiffType(id);
        }

        // default to easy
        return DifficultyType.Easy;
    }

    public static DifficultyType ConvertDiffType(GridEditor.FTK_gameDifficulty.ID _oldID)
    {
        // DifficultyType has no member with this name, so this id maps to Medium explicitly; any
        // other id converts only if its name matches a DifficultyType member, else it gives Easy.
        if (_oldID == GridEditor.FTK_gameDifficulty.ID.InfiniteDungeon)
        {
            return DifficultyType.Medium;
        }
        return ConvertDiffType(_oldID.ToString());
    }

    /// <summary>
    /// Enum.Parse matches names case-sensitively and throws on an unknown name; the catch maps that
    /// to Easy.
    /// </summary>
    public static DifficultyType ConvertDiffType(string _oldID)
    {
        try
        {
            return (DifficultyType)Enum.Parse(typeof(DifficultyType), _oldID);
        }
        catch (Exception)
        {
            return DifficultyType.Easy;
        }

    }

    /// <summary>
    /// A trailing star marks rules that differ from this difficulty's defaults; null rules give the
    /// bare localized name.
    /// </summary>
    public string GetDisplayName(GameFlow.Rules2 _rules)
    {
        string sDisplay = FTKHub.Localized<Google2u.TextMenu>(m_DisplayName);
        if (_rules != null)
        {
            // check for the star
            if (m_CustomizableRules.IsCustomized(_rules))
            {
                return sDisplay + "*";
            }
        }
        return sDisplay;
    }

    /// <summary>
    /// A missing parameter is logged and read as 0, so for that difficulty IsInfiniteLives is
    /// false, the life pool is 0 and the chaos line is hidden.
    /// </summary>
    public float GetParamValues(GridEditor.FTK_gameParams.ID _p)
    {
        if (!m_CustomizableRules.m_Params.ContainsKey(_p))
        {
            Debug.LogErrorFormat("Game Difficulty {0} has no param {1}", GetDisplayName(null), _p.ToString());
            return 0;
        }
        return m_CustomizableRules.m_Params[_p];
    }

    /// <summary>
    /// The cast truncates toward zero, so a stored 2.9 gives 2.
    /// </summary>
    public int m_ChaosFrequency
    {
        get
        {
            return (int)GetParamValues(GridEditor.FTK_gameParams.ID.chaos);
        }
    }

    public int m_StartLifePool
    {
        get
        {
            return (int)GetParamValues(GridEditor.FTK_gameParams.ID.lifepool);
        }
    }

    public float m_Inflation
    {
        get
        {
            return GetParamValues(GridEditor.FTK_gameParams.ID.inflation);
        }
    }

    /// <summary>
    /// Customized rules replace the per-difficulty text with the house-rules string; otherwise the
    /// key is built from the type name, e.g. Hard reads "STR_DiffHard".
    /// </summary>
    public string GetDiffDescription(DifficultyType _dt, GameFlow.Rules2 _rules)
    {
        if (_rules != null && _rules.IsCustomized(m_CustomizableRules))
        {
            return FTKHub.Localized<Google2u.TextMenu>("STR_gameDefInfoHouseRules");
        }
        return FTKHub.Localized<Google2u.TextMenu>("STR_Diff" + _dt.ToString());
    }

    public string GetLorePayoutText(GameFlow.Rules2 _rules)
    {
        // The payout fraction becomes a whole percent, e.g. 0.5 shows 50.
        int iLorePayout = FTKUtil.RoundToInt(GetLorePayout(_rules)*100.0f);
        string sPayout = string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_LorePayout"), iLorePayout);
        return sPayout;
    }

    public float GetLorePayout(GameFlow.Rules2 _rules)
    {
        // Easier rules replace the payout with 0.5 whatever m_LoreMultiplier is. With a multiplier
        // of 1.0, easier rules halve it, while harder or unchanged rules keep 1.0.
        if (GameFlow.Rules2.IsDifferent(m_CustomizableRules, _rules) && GameFlow.Rules2.IsEasier(_rules, m_CustomizableRules))
        {
            // you changed rules in a way that will rob you of lore
            return 0.5f;
        }

        return m_LoreMultiplier;
    }

    public string GetChaosFrequencyText(GameFlow.Rules2 _rules)
    {
        // Whether the line shows follows this difficulty's own chaos parameter and max counter,
        // but the frequency shown comes from the player's rules, which must not be null here.
        if (GetParamValues(GridEditor.FTK_gameParams.ID.chaos) == 0 || m_MaxChaosCounter <= 0)
        {
            return null;
        }
        string text = string.Empty;
        if (m_ChaosType == GameLogic.EventType.Chaos)
        {
            text = FTKHub.Localized<Google2u.TextMisc>("STR_GameDiffChaosFreq");
        }
        else if (m_ChaosType == GameLogic.EventType.Kraken)
        {
            text = FTKHub.Localized<Google2u.TextMisc>("STR_GameDiffFloodFreq");
        }

        text = string.Format(text, (_rules.m_ChaosFrequency));
        return text;
    }

    /// <summary>
    /// A life pool of -1 marks unlimited lives.
    /// </summary>
    public bool IsInfiniteLives()
    {
        return (GetParamValues(GridEditor.FTK_gameParams.ID.lifepool) == -1);
    }

    public string GetLifePoolText(GameFlow.Rules2 _rules)
    {
        // Shows the localized word for unlimited when the player's rules have infinite lives,
        // otherwise their starting pool count.
        string text = string.Format(
                FTKHub.Localized<Google2u.TextMisc>("STR_GameDiffLifePool"),
                _rules.IsInfiniteLives() ? FTKHub.Localized<Google2u.TextMisc>("STR_Unlimited") : _rules.m_StartLifePool.ToString()
                );

        return text;
    }

    public string GetInflationText(GameFlow.Rules2 _rules)
    {
        // Inflation is shown as a whole percent, e.g. 1.25 gives 125.
        string text = string.Format(
                FTKHub.Localized<Google2u.TextMisc>("STR_GameDiffEconomy"),
                FTKUtil.RoundToInt(_rules.m_Inflation * 100.0f));

        return text;
    }

    public string GetGoldDeliverText(GameFlow.Rules2 _rules)
    {
        // Indexes the parameter directly, so callers check ContainsKey for deliver_gold first, as
        // both description builders do.
        string text = string.Format(
        FTKHub.Localized<Google2u.TextMisc>("STR_GameDiffGold"),
        FTKUtil.RoundToInt(_rules.m_Params[GridEditor.FTK_gameParams.ID.deliver_gold]));

        return text;
    }

    /// <summary>
    /// Lore payout, life pool, inflation, enemy health and end-turn healing always appear. Chaos,
    /// gold delivery, stat bonus, max focus and starting items appear only when their condition
    /// holds.
    /// </summary>
    public string GetDynamicDifficultyText(GameFlow.Rules2 _rules)
    {
        var diffDescription = new List<string>();

        diffDescription.Add(GetLorePayoutText(_rules));

        string sChaos = GetChaosFrequencyText(_rules);
        if (!string.IsNullOrEmpty(sChaos))
        {
            diffDescription.Add(sChaos);
        }

        diffDescription.Add(GetLifePoolText(_rules));
        diffDescription.Add(GetInflationText(_rules));

        if (_rules.m_Params.ContainsKey(GridEditor.FTK_gameParams.ID.deliver_gold))
        {
            diffDescription.Add(GetGoldDeliverText(_rules));
        }

        if (m_StatBonus != 0)
        {
            string sStatBonus = FTKHub.Localized<Google2u.TextMisc>("STR_GameDiffStatBonus");
            sStatBonus = string.Format(sStatBonus, "+" + (FTKUtil.RoundToInt(m_StatBonus * 100.0f)));
            diffDescription.Add(sStatBonus);
        }

        if (m_ExtraFocus > 0)
        {
            string sMaxFocus = FTKHub.Localized<Google2u.TextMisc>("STR_GameDiffMaxFocus");
            sMaxFocus = string.Format(sMaxFocus, "+" + m_ExtraFocus);
            diffDescription.Add(sMaxFocus);
        }

        string sEnemyHealth = FTKHub.Localized<Google2u.TextMisc>("STR_GameDiffEnemyHealth");
        // A multiplier of 1.5 shows 150.
        sEnemyHealth = string.Format(sEnemyHealth, FTKUtil.RoundToInt(m_EnemyHealthMultiplier * 100.0f));
        diffDescription.Add(sEnemyHealth);

        string sEndTurnHealth = FTKHub.Localized<Google2u.TextMisc>("STR_GameDiffEndTurnHealth");
        sEndTurnHealth = string.Format(sEndTurnHealth, !m_EndTurnHealthGain ? FTKHub.Localized<Google2u.TextMenu>("STR_buttonNo") : FTKHub.Localized<Google2u.TextMenu>("STR_buttonYes"));
        diffDescription.Add(sEndTurnHealth);

        // Extra gold comes first, then the item names separated by commas; e.g. 50 gold and two
        // items gives "+50" and the localized gold word, a comma, then both names with a comma
        // between them.
        if (m_PlayerStart.Count > 0 || m_ExtraGold > 0)
        {
            string sStarterItems = FTKHub.Localized<Google2u.TextMisc>("STR_GameDiffStartItems");
            string sItemNames = string.Empty;

            if (m_ExtraGold > 0)
            {
                sItemNames += "+" + m_ExtraGold + " " + FTKHub.Localized<Google2u.TextMisc>("STR_gold");
                if (m_PlayerStart.Count > 0)
                {
                    sItemNames += ", ";
                }
            }

            for (int i = 0; i < m_PlayerStart.Count; ++i)
            {
                sItemNames += FTKHub.Instance.GetItemDisplayName(m_PlayerStart[i]);
                if (i < m_PlayerStart.Count - 1)
                {
                    sItemNames += ", ";
                }
            }

            sStarterItems = string.Format(sStarterItems, sItemNames);
            diffDescription.Add(sStarterItems);
        }

        string sDynamicDifficulty = string.Empty;
        // Joins the entries with newlines between them and none after the last.
        for (int i = 0; i < diffDescription.Count; ++i)
        {
            sDynamicDifficulty += diffDescription[i];
            if (i < diffDescription.Count - 1)
            {
                sDynamicDifficulty += "\n";
            }
        }

        return sDynamicDifficulty;
    }

    /// <summary>
    /// Builds the same first lines as GetDynamicDifficultyText in the same order, leaving out the
    /// stat, focus, enemy-health, end-turn and starting-item lines.
    /// </summary>
    public string GetMinDynamicDifficultyText(GameFlow.Rules2 _rules)
    {
        var diffDescription = new List<string>();

        diffDescription.Add(GetLorePayoutText(_rules));

        string sChaos = GetChaosFrequencyText(_rules);
        if (!string.IsNullOrEmpty(sChaos))
        {
            diffDescription.Add(sChaos);
        }

        diffDescription.Add(GetLifePoolText(_rules));
        diffDescription.Add(GetInflationText(_rules));

        if (_rules.m_Params.ContainsKey(GridEditor.FTK_gameParams.ID.deliver_gold))
        {
            diffDescription.Add(GetGoldDeliverText(_rules));
        }

        string sDynamicDifficulty = string.Empty;
        for (int i = 0; i < diffDescription.Count; ++i)
        {
            sDynamicDifficulty += diffDescription[i];
            if (i < diffDescription.Count - 1)
            {
                sDynamicDifficulty += "\n";
            }
        }

        return sDynamicDifficulty;
    }
}
