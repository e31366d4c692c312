/*
 * Fills a character stat sheet from a CharacterOverworld in one UpdateDisplay call that rewrites
 * every row. Scalar stats go into fixed entries, with rates and multipliers turned into whole
 * percentages. Immunities, curses, class skills, equipped skills and damage-against bonuses each
 * use a fixed pool of entries: entry i shows item i of its source list, pool entries past the
 * list's end are hidden, and items beyond the pool size are not shown.
 */
using UnityEngine;
using System.Collections.Generic;
using GridEditor;

public class uiPlayerStats : MonoBehaviour
{
    public uiPlayerStatEntry m_CurrentLvl;
    public uiPlayerStatEntry m_CurrentXP;
    public uiPlayerStatEntry m_XPMultiplier;

    public uiPlayerStatEntry m_MovementBonus;
    public uiPlayerStatEntry m_Gold;
    public uiPlayerStatEntry m_GoldMultiplier;
    public uiPlayerStatEntry m_PipeLevel;

    public uiPlayerStatEntry m_AttackDMG;
    public uiPlayerStatEntry m_CritChance;
    public uiPlayerStatEntry m_Armor;
    public uiPlayerStatEntry m_Resistance;
    public uiPlayerStatEntry m_Evasion;
    public uiPlayerStatEntry m_DamageReflection;

    public uiPlayerStatEntry m_CurrentHP;
    public uiPlayerStatEntry m_HealthRegen;

    public uiPlayerStatEntry m_Focus;

    public uiPlayerStatEntry m_PoisonAilment;
    public List<uiPlayerStatEntry> m_Ailments;
    public List<uiPlayerStatEntry> m_Immunities;

    public List<uiPlayerStatEntry> m_ClassSkills;
    public List<uiPlayerStatEntry> m_EquippedSkills;
    public List<uiPlayerStatEntry> m_ElementalBonuses;

    /// <summary>
    /// Maps category names whose localization key uses a different word; Ice, for example, is
    /// looked up as STR_immuneFreeze rather than STR_immuneIce.
    /// </summary>
    static Dictionary<string, string> m_AlternateLocLookUp = new Dictionary<string, string>()
    {
        {"Ice", "Freeze"},
        {"Lightning", "Shock"},
        {"Dazed", "Stun"},
        {"Stunned", "Stun"},
        {"Death", "DeathMark"},
        {"StealItem", "Steal"},
        {"StealGold", "Steal"},
    };

    public void UpdateDisplay(CharacterOverworld _cow)
	{
        m_Armor.SetTextValue(_cow.m_CharacterStats.DefensePhysical.ToString());
        m_Resistance.SetTextValue(_cow.m_CharacterStats.DefenseMagic.ToString());
        // Evasion is a fraction scaled to a whole number, so an EvadeRating of 0.153 shows as 15.
        m_Evasion.SetTextValue(FTKUtil.RoundToInt(_cow.m_CharacterStats.EvadeRating * 100).ToString());

        m_CurrentXP.SetTextValue(_cow.m_CharacterStats.GetXpDisplayString());
        m_CurrentLvl.SetTextValue(_cow.m_CharacterStats.m_PlayerLevel.ToString());
        // The modifier is a multiplier where 1 means no change, so 1.25 shows as 25% and 1.0 as
        // 0%; GoldModifier below uses the same form.
        m_XPMultiplier.SetTextValue(FTKUtil.RoundToInt((_cow.m_CharacterStats.XpModifier - 1) * 100) + "%");

        // Crit chance is a fraction, so 0.05 shows as 5%.
        m_CritChance.SetTextValue(FTKUtil.RoundToInt(_cow.m_CharacterStats.ChanceToCrit * 100) + "%");

        m_Gold.SetTextValue(_cow.m_CharacterStats.m_Gold.ToString());
        m_GoldMultiplier.SetTextValue(FTKUtil.RoundToInt((_cow.m_CharacterStats.GoldModifier - 1) * 100) + "%");

        m_AttackDMG.SetTextValue(_cow.m_CharacterStats.GetWeaponMaxDamage().ToString());
        m_DamageReflection.SetTextValue(_cow.m_CharacterStats.m_ReflectDamage.ToString());
        m_MovementBonus.SetTextValue(_cow.m_CharacterStats.ExtraActions.ToString());


        m_CurrentHP.SetTextValue(_cow.m_CharacterStats.GetHealthDisplayString());
        m_HealthRegen.SetTextValue(_cow.m_CharacterStats.HealthRegen.ToString());
        m_Focus.SetTextValue(_cow.m_CharacterStats.GetFocusDisplayString());
        // The pipe value is cast to int so its number, not the enum member name, is shown.
        m_PipeLevel.SetTextValue(((int)_cow.m_CharacterStats.m_Pipe).ToString());

        
        {
            List<ProficiencyBase.Category> immunities = _cow.m_CharacterStats.GetAllActiveImmunities();
            for (int i = 0; i < m_Immunities.Count; ++i)
            {
                if (i < immunities.Count)
                {
                    // Dazed and StealItem are passed over with continue, so their entry is neither
                    // shown, hidden nor rewritten by this call.
                    if (immunities[i] == ProficiencyBase.Category.Dazed ||
                        immunities[i] == ProficiencyBase.Category.StealItem)
                        continue;
                    
                    m_Immunities[i].gameObject.SetActive(true);
                    // The key is STR_immune plus the category name unless the lookup table gives
                    // another suffix, so Lightning becomes STR_immuneShock.
                    string locName = "STR_immune" + immunities[i].ToString();                    
                    if (m_AlternateLocLookUp.ContainsKey(immunities[i].ToString()))
                    {
                        locName = "STR_immune" + m_AlternateLocLookUp[immunities[i].ToString()];
                    }
                    m_Immunities[i].SetTextValue(FTKHub.Localized<Google2u.TextInfo>(locName));
                }
                else
                {
                    m_Immunities[i].gameObject.SetActive(false);
                }
            }
        }
        
        {
            // Active curses are copied into a list so they can be read by index alongside the
            // entry pool.
            List<CharacterStats.CurseType> curses = new List<CharacterStats.CurseType>(_cow.m_CharacterStats.m_ActiveCurses);
            for (int i = 0; i < m_Ailments.Count; ++i)
            {
                if (i < curses.Count)
                {
                    // Both keys come from the curse name: STR_status plus the name for the header,
                    // and the same plus Info for the tooltip body.
                    string header = FTKHub.Localized<Google2u.TextInfo>("STR_status" + curses[i]);
                    string info = FTKHub.Localized<Google2u.TextInfo>("STR_status" + curses[i] + "Info");
                    // The entry text is the header wrapped in curse-coloured rich text, while the
                    // tooltip uses the plain header.
                    string contents = FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_CurseColor, false, header);
                    m_Ailments[i].SetToolTipInfo(header, info, true);
                    m_Ailments[i].gameObject.SetActive(true);
                    m_Ailments[i].SetTextValue(contents);
                }
                else
                {
                    m_Ailments[i].gameObject.SetActive(false);
                }
            }
            // Poison has its own entry outside the curse pool and shows its level after the label,
            // so level 3 gives the poisoned label followed by x3.
            if (_cow.m_CharacterStats.IsPoisoned)
            {
                string header = FTKHub.Localized<Google2u.TextMisc>("STR_poisoned");
                string contents = FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_PoisonColor, false, header + " x" + _cow.m_CharacterStats.m_PoisonLvl.ToString());
                m_PoisonAilment.gameObject.SetActive(true);
                m_PoisonAilment.SetTextValue(contents);
            }
            else
            {
                m_PoisonAilment.gameObject.SetActive(false);
            }
        }

        {
            // Class skills come from the class's starting data, not from the character's current
            // stats.
            FTK_characterModifier.CharacterSkills charSkills = FTK_playerGameStartDB.Get(_cow.m_CharacterStats.m_CharacterClass).m_CharacterSkills;
            {
                List<ModDisplayName> skillDisplays = charSkills.GetEachSkillDisplay();
                for (int i = 0; i < m_ClassSkills.Count; ++i)
                {
                    if (i < skillDisplays.Count)
                    {
                        m_ClassSkills[i].gameObject.SetActive(true);
                        m_ClassSkills[i].SetTextValue(skillDisplays[i].m_DisplayName);
                        m_ClassSkills[i].SetToolTipInfo(skillDisplays[i].m_DisplayName, skillDisplays[i].m_ToolTip);
                    }
                    else
                    {
                        m_ClassSkills[i].gameObject.SetActive(false);
                    }
                }
            }
            {
                // Equipped skills are read from the character's stats and laid out the same way as
                // class skills.
                FTK_characterModifier.CharacterSkills equippedSkills = _cow.m_CharacterStats.GetEquippedSkills();
                {
                    List<ModDisplayName> skillDisplays = equippedSkills.GetEachSkillDisplay();
                    for (int i = 0; i < m_EquippedSkills.Count; ++i)
                    {
                        if (i < skillDisplays.Count)
                        {
                            m_EquippedSkills[i].gameObject.SetActive(true);
                            m_EquippedSkills[i].SetTextValue(skillDisplays[i].m_DisplayName);
                            m_EquippedSkills[i].SetToolTipInfo(skillDisplays[i].m_DisplayName, skillDisplays[i].m_ToolTip);
                        }
                        else
                        {
                            m_EquippedSkills[i].gameObject.SetActive(false);
                        }
                    }
                }
                {
                    // Bonus races are the dictionary's keys, so their order follows the
                    // dictionary's enumeration order.
                    List<FTK_enemyCombat.EnemyRace> bonusList = new List<FTK_enemyCombat.EnemyRace>(_cow.m_CharacterStats.m_DamageAgainstBonus.Keys);
                    for(int i = 0; i < m_ElementalBonuses.Count; ++i)
                    {
                        if(i < bonusList.Count)
                        {
                            // The localized text is a format string whose placeholder receives the
                            // localized race name.
                            string toolTip = FTKHub.Localized<Google2u.TextMisc>("STR_charModDamageAgainst");
                            string elementName = FTKHub.Localized<Google2u.TextMenu>("STR_enemyRace" + bonusList[i].ToString());
                            toolTip = string.Format(toolTip, elementName);
                            // A bonus of 0.2 becomes +20%, and the row reads that percentage
                            // followed by the formatted description.
                            string bonusString = "+" + FTKUtil.RoundToInt(_cow.m_CharacterStats.m_DamageAgainstBonus[bonusList[i]] * 100) + "%";
                            string headerString = bonusString + " " + toolTip;
                            m_ElementalBonuses[i].gameObject.SetActive(true);
                            m_ElementalBonuses[i].SetTextValue(headerString);
                        }
                        else
                        {
                            m_ElementalBonuses[i].gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
	}
}
