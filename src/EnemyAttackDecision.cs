/*
 * Holds an enemy's chosen action for its turn and carries it out. The action is either an attack
 * with an optional proficiency, a flee attempt, or a reload that goes straight to the damage
 * calculator. Each action also sets the enemy's turn marker.
 */
using UnityEngine;
using GridEditor;

public class EnemyAttackDecision {

    public FTK_proficiencyTable.ID m_Prof = FTK_proficiencyTable.ID.None;

    public EnemyAttackDecision()
    {
    }

    public EnemyAttackDecision(FTK_proficiencyTable.ID _prof)
    {
        m_Prof = _prof;
    }

    public void DoAttack(CharacterOverworld _victim, EnemyDummy _attacker)
    {
        FTKUI.Instance.m_EnemySlots.ComputeAttackSlotResults(_victim, false, m_Prof);

        // The marker shows area targeting when the proficiency's entry has a target type other
        // than None.
        bool targetArea = false;
        if (m_Prof != FTK_proficiencyTable.ID.None)
        {
            targetArea = FTK_proficiencyTableDB.Get(m_Prof).m_Target != CharacterDummy.TargetType.None;
        }

        _attacker.SetTurnMarker(targetArea);

    }

    public void DoFlee(CharacterOverworld _victim, EnemyDummy _attacker)
    {
        FTKUI.Instance.m_EnemySlots.ComputeFleeSlotResults(_victim, false);
        _attacker.SetTurnMarker(false);
    }

    public void DoReload(CharacterOverworld _victim, EnemyDummy _attacker)
    {
        _attacker.m_SpecialAttack = CharacterDummy.SpecialAttack.WeaponReload;

        // Reload runs as a full-success attack (1f, no focused slots, no proficiency), tagged
        // WeaponReload through the special attack set above.
        GameLogic.Instance.m_DamageCalculator.StartEngageAttack(_attacker, _victim.GetCurrentDummy(), 1f, 0, FTK_proficiencyTable.ID.None, false, SlotControl.AttackCheatType.None);
        _attacker.SetTurnMarker(false);
    }
}
