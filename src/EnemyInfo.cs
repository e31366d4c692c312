/*
 * Combat data for one enemy: its combat table row, current health, stolen loot and synced cooldown
 * flags. StartCombat fills health from the row's total. The getters combine the row's base values
 * with the dummy's modifiers into armor, resist and evade.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GridEditor;

public class EnemyInfo : CharacterDummy {
    
    public FTK_enemyCombat m_EnemyCombat;

    [NonSerialized]
    public string m_Type;

    public int m_CurrentHealth;
    public int m_StolenGold;

    public List<FTK_itembase.ID> m_StolenItems = new List<FTK_itembase.ID>();

    [ExplicitSync]
    public bool m_AttemptToFlee;

    [ExplicitSync]
    public bool m_ProfCoolDown;

    [ExplicitSync]
    public bool m_DodgeCoolDown;

    /// <summary>
    /// The log name pairs the object name with the combat row's ID.
    /// </summary>
    public override string GameLogID
    {
        get { return name + "(" + m_EnemyCombat.m_ID + ")"; }
    }

    public void StartCombat()
    {
        CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();

        m_CurrentHealth = m_EnemyCombat.GetHealthTotal();
    }

    public override int GetCurrentHealth()
    {
        return m_CurrentHealth;
    }

    public int GetArmor()
    {
        return FTKUtil.RoundToInt(m_EnemyCombat.BaseDefPhys + ArmorMod);
    }

    public int GetResist()
    {
        return  FTKUtil.RoundToInt(m_EnemyCombat.BaseDefMag + ResistMod);
    }

    /// <summary>
    /// Evasive enemies report 1 and a dodge cooldown reports 0. Otherwise it is the base rating
    /// plus EvadeMod, e.g. 0.2 + 0.1 = 0.3.
    /// </summary>
    public float GetEVDRating()
    {
        if(IsEvasive())
            return 1f;

        if (m_DodgeCoolDown)
            return 0f;

        return m_EnemyCombat.m_EvadeRating + EvadeMod;
    }

    /// <summary>
    /// Evasion is lost while Wet or with a negative EvadeMod.
    /// </summary>
    public bool IsEvasive()
    {
        return m_EnemyCombat.m_Evasive && EvadeMod >= 0 && !Wet;
    }

    public void SetEnemyStats(string _enemyType, FTK_enemyCombat _enemyCombatRow)
    {
        m_EnemyCombat = _enemyCombatRow;
        m_Type = _enemyType;
        m_EnemyCombat.GetEnemyScale();
    }
}
