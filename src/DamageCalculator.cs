/*
 * Turns one combat attack into damage results and plays them. StartEngageAttack works out the
 * animation, damage type, weapon break and proficiency effects. GenerateAttackAttempt packs these
 * into an AttackAttempt. The attack then goes to FinishEngageAttack, either directly or after
 * WaitForUserPickTarget waits for the player to choose a friendly target through
 * m_UserPickAttackTarget. FinishEngageAttack runs CalcDamage once for the main target and once per
 * area target, with DummyAttackProperties gathering attacker and victim stats, and hands the
 * results to PlayAttackSequence. AttackAttempt is a struct, so each CalcDamage call works on its
 * own copy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GridEditor;

public class DamageCalculator : MonoBehaviour
{
    /// <summary>
    /// Set from outside this class when the player picks a target. WaitForUserPickTarget polls it
    /// every frame, and StartEngageAttack clears it first so an earlier pick is not reused.
    /// </summary>
    [System.NonSerialized]
    public CharacterDummy m_UserPickAttackTarget;

    /// <summary>
    /// Snapshot of the numbers CalcDamage needs, chosen by who attacks whom. Fields not set for a
    /// case keep their default of zero, so enemy friendly fire and player friendly or PvP hits meet
    /// no armor or resist.
    /// </summary>
    public class DummyAttackProperties
    {
        public int m_MaxWeaponDamage;
        public float m_ChanceToCrit;

        public float m_EvadeRating;
        public int m_Armor;
        public int m_Resist;
        public int m_HealthStart;

        public DummyAttackProperties(AttackAttempt _atkAttempt)
        {
            CharacterDummy attacker = _atkAttempt.m_AttackingDummy;
            CharacterDummy damaged = _atkAttempt.m_DamagedDummy;

            m_HealthStart = damaged.GetCurrentHealth();

            if (attacker is EnemyDummy)
            {
                EnemyDummy ed = (EnemyDummy)attacker;
                m_MaxWeaponDamage = (int)ed.m_EnemyCombat.MaxDamage;
                // Scales the base by the enemy's attack modifier, e.g. MaxDamage 10 with
                // AttackDmgMod 0.2 gives 10 × 1.2 = 12.
                m_MaxWeaponDamage = FTKUtil.RoundToInt(m_MaxWeaponDamage * (1f + (ed.AttackDmgMod)));
                m_ChanceToCrit = ed.m_EnemyCombat.m_ChanceToCrit;

                if (damaged is EnemyDummy)//enemy friendly fire
                {
                    m_EvadeRating =  0f; //wont dodge
                }
                else//attacking player
                {
                    m_EvadeRating =  damaged.m_CharacterOverworld.m_CharacterStats.EvadeRating;
                    m_Resist =  damaged.m_CharacterOverworld.m_CharacterStats.DefenseMagic;
                    m_Armor =  damaged.m_CharacterOverworld.m_CharacterStats.DefensePhysical;
                }
            }
            else//player attacker
            {
                EnemyDummy ed = null;
                // ed stays null when the target is the attacker itself or not an enemy, which
                // sends the hit down the friendly or PvP branch.
                if (damaged != attacker && damaged is EnemyDummy)
                    ed = (EnemyDummy)damaged;

                if (ed)// attcking Enemy
                {
                    m_MaxWeaponDamage = attacker.m_CharacterOverworld.m_CharacterStats.GetWeaponMaxDamage(ed.m_EnemyCombat.m_RaceTypes);
                    m_Resist = ed.GetResist();
                    m_Armor = ed.GetArmor();
                    m_EvadeRating = ed.GetEVDRating();

                    //100% always hits
                    if (_atkAttempt.m_SlotSuccessPercent == 1f)
                        m_EvadeRating = 0;

                    // Building these properties has a side effect: an enemy's dodge cooldown, if
                    // set, is switched off here, once for each CalcDamage call against it.
                    if (ed.m_DodgeCoolDown)
                        ed.ToggleDodgeCoolDown(false);
                }
                else// friendly or pvp
                {
                    m_MaxWeaponDamage = attacker.m_CharacterOverworld.m_CharacterStats.GetWeaponMaxDamage(null);
                    m_EvadeRating = 0f;
                }

                // Crit chance comes from the attacker's stats for every player hit, whichever
                // branch above ran.
                m_ChanceToCrit = attacker.m_CharacterOverworld.m_CharacterStats.ChanceToCrit;
            }
        }
    }

    /// <summary>
    /// All data for one attack on one target, passed by value. FinishEngageAttack copies it per
    /// target, and CalcDamage fills the damage and response fields on its own copy before wrapping
    /// it in a DummyDamageInfo.
    /// </summary>
    public struct AttackAttempt
    {
        public CharacterDummy m_AttackingDummy;
        public CharacterDummy m_DamagedDummy;
        public FTK_proficiencyTable.ID m_AttackProficiency;
        public bool m_ProfSuccess;
        public FTK_weaponStats2.DamageType m_DamageType;
        public CharacterDummy.AttackResponse m_AttackResponse;
        public CharacterDummy.SpecialAttack m_SpecialAttack;
        public bool m_Harmless;
        /// <summary>
        /// Fraction of slots that succeeded. 1 is a full success (evasion skipped, full-slot
        /// proficiencies allowed) and 0 is none (the weapon may break). CalcDamage scales damage
        /// linearly by it.
        /// </summary>
        public float m_SlotSuccessPercent;
        /// <summary>
        /// Each focused slot halves a non-evasive enemy target's evade rating in CalcDamage.
        /// </summary>
        public int m_AttackFocused;//focused slots

        public bool m_IgnoresArmor;

        /// <summary>
        /// Filled by CalcDamage. Only one of the magic or physical totals is set, chosen by
        /// m_DamageType.
        /// </summary>
        public int m_TotalDMGMag;
        public int m_TotalDMGPhys;
        public int m_TotalDMGCrit;
        public int m_TotalReceivedDMG;
        public int m_TotalDMG;
        public int m_TotalDefendedDMG;
        public int m_DefendedMag;
        public int m_DefendedPhys;
        public int m_ReceivedDMGMag;
        public int m_ReceivedDMGPhys;
        public int m_VictimHealthStart;
        public int m_VictimHealthAfter;
        public CharacterDummy.AttackAnim m_AttackAnim;
        public CharacterEventListener.CombatAnimTrigger m_AttackAnimOverride;
        public Weapon.WeaponType m_WeaponType;
        public Weapon.WeaponSubType m_WeaponSubType;

        /// <summary>
        /// World position of the target given to GenerateAttackAttempt, taken before any friendly
        /// pick changes m_DamagedDummy.
        /// </summary>
        public Vector3 m_HudPos;

        /// <summary>
        /// Filled by FinishEngageAttack from EncounterSession. The list object is shared by every
        /// copy of the struct.
        /// </summary>
        public List<CharacterDummy> m_AoeTargets;
    }
    
    /// <summary>
    /// Entry point for a resolved slot roll. Settings are worked out in order, and later steps
    /// override earlier ones: break check, animation, damage type, cheats, proficiency, called
    /// shot, then friendly targeting.
    /// </summary>
    public void StartEngageAttack(CharacterDummy _attackingDummy, CharacterDummy _damagedDummy, float _slotSuccessPercent, int _focusedSlots, FTK_proficiencyTable.ID _prof, bool _consumable, SlotControl.AttackCheatType _cheatType)
    {
        m_UserPickAttackTarget = null;

        bool breakWeapon = false;
        // True means a zero-success roll may break the weapon. It is turned off for dummies with
        // no overworld character, for kill cheats, and for automation runs that forbid breaking.
        bool isAttemptingToRepair = true;

        if(_attackingDummy.m_CharacterOverworld == null
            || _cheatType == SlotControl.AttackCheatType.KillAll
            ||_cheatType == SlotControl.AttackCheatType.KillSingle
            || (CombatAutomation.Auto  && !CombatAutomation.Instance.GetInstructions(_attackingDummy).m_AllowBreakWeapon))
        {
            isAttemptingToRepair  = false;
        }

        CharacterDummy.AttackAnim anim = CharacterDummy.AttackAnim.Attack;
        CharacterEventListener.CombatAnimTrigger animOverrideTrigger = CharacterEventListener.CombatAnimTrigger.None;
        
        // Consumable attacks are checked before the break test, so an item use skips it.
        if (_consumable)
            anim = CharacterDummy.AttackAnim.DirectAttack;
        else if (isAttemptingToRepair && _attackingDummy.m_CharacterOverworld && _slotSuccessPercent == 0)
        {
            // The weapon can only break on a total failure. If the weapon table says it cannot
            // break, the animation stays Attack and breakWeapon stays false.
            FTK_weaponStats2 ws = FTK_weaponStats2DB.GetDB().GetEntry(_attackingDummy.m_CharacterOverworld.m_WeaponID);
            if (ws.m_CanBreak)
                anim = CharacterDummy.AttackAnim.WeaponBreak; 
            breakWeapon = ws.m_CanBreak;
        }
        else
        {
            breakWeapon = false;
            anim = CharacterDummy.AttackAnim.Attack;
        }

        // The Miss cheat forces a weapon-break result after everything above.
        if (_cheatType == SlotControl.AttackCheatType.Miss)
        {
            anim = CharacterDummy.AttackAnim.WeaponBreak;
            breakWeapon = true;
        }

        FTK_weaponStats2.DamageType dmgtype = FTK_weaponStats2.DamageType.none;
        // Damage type comes from the enemy's combat row or the player's weapon table. A
        // proficiency may override it below.
        if (_attackingDummy is EnemyDummy)
        {
            EnemyDummy ed = (EnemyDummy)_attackingDummy;
            dmgtype = ed.m_EnemyCombat._dmgtype;
        }
        else
        {
            FTK_weaponStats2 ws = FTK_weaponStats2DB.GetDB().GetEntry(_attackingDummy.m_CharacterOverworld.m_WeaponID);
            dmgtype = ws._dmgtype;
        }

        float dmgMod = 1f;
        float dmgModAoe = 1f;
        CharacterDummy.TargetType targetType = CharacterDummy.TargetType.None;
        bool targetFriendly = false;

        //proficiency success
        bool profSuccess = false;
        bool oneHit = false;
        bool harmless = false;

        // KillAll swaps in a fixed proficiency and marks the hit as oneHit, so the full-slots rule
        // below cannot cancel it. The GameCheat proficiency does the same.
        if (_cheatType == SlotControl.AttackCheatType.KillAll)
        {
            oneHit = true;
            _prof = FTK_proficiencyTable.ID.firestorm2;
        }

        if(GameCheat.Instance.m_CheatProficiency != FTK_proficiencyTable.ID.None)
        {
            _prof = GameCheat.Instance.m_CheatProficiency;
            oneHit = true;
        }

        if (_prof != FTK_proficiencyTable.ID.None)
        {
            profSuccess = false;

            // A proficiency only takes effect when the weapon did not break. Otherwise profSuccess
            // stays false and dmgMod stays 1.
            if (!breakWeapon)
            {
                profSuccess = true;

                FTK_proficiencyTable prof = FTK_proficiencyTableDB.GetDB().GetEntry(_prof);

                if (prof.m_DmgTypeOverride != FTK_weaponStats2.DamageType.none)
                {
                    dmgtype = prof.m_DmgTypeOverride;
                }

                dmgMod = prof.m_DmgMultiplier;
                targetFriendly = prof.m_TargetFriendly;

                //overwrite event
                if (_attackingDummy.m_EventListener.m_Weapon.m_ProficiencyEffects.ContainsKey(new ProficiencyID(_prof)))
                {
                    // The weapon can map this proficiency to a hit effect whose animation trigger
                    // ID is parsed into a CombatAnimTrigger by name. Enum.Parse throws if the ID
                    // names no member.
                    HitEffect hit = _attackingDummy.m_EventListener.m_Weapon.m_ProficiencyEffects[new ProficiencyID(_prof)];

                    if (!string.IsNullOrEmpty(hit.m_AnimTrigger.m_ID))
                        animOverrideTrigger = (CharacterEventListener.CombatAnimTrigger)System.Enum.Parse(typeof(CharacterEventListener.CombatAnimTrigger), hit.m_AnimTrigger.m_ID);
                }

                // Harmless proficiencies zero the multiplier, so CalcDamage computes no damage,
                // and they switch to the proficiency animation.
                if (prof.m_Harmless)
                {
                    dmgMod = 0;
                    harmless = true;
                    anim = CharacterDummy.AttackAnim.AttackProf;
                }

                targetType = prof.m_Target;

                // Proficiencies that need every slot fail on a partial roll when there is no cheat
                // and the hit is not oneHit. For example, m_FullSlots with 0.67 success clears
                // profSuccess. The target type is then dropped when there is no prefab or the
                // proficiency targets friends.
                if (!oneHit && _cheatType == SlotControl.AttackCheatType.None && prof.m_FullSlots && _slotSuccessPercent != 1f)
                {
                    profSuccess = false;

                    if (prof.m_ProficiencyPrefab == null)
                        targetType = CharacterDummy.TargetType.None;
                    else if (prof.m_TargetFriendly)
                        targetType = CharacterDummy.TargetType.None;
                }
            }
        }

        // A called shot overrides any trigger chosen from the weapon's proficiency effects.
        if (_attackingDummy.m_SpecialAttack == CharacterDummy.SpecialAttack.CalledShot)
        {
            animOverrideTrigger = CharacterEventListener.CombatAnimTrigger.CalledShot;
        }

        // Friendly proficiencies start aimed at the attacker itself, and PickFriendly may redirect
        // them below.
        if(targetFriendly)
            _damagedDummy = _attackingDummy;

        bool chosenTarget = false;
        List<CharacterDummy> party = new List<CharacterDummy>();
        // Enemies cannot pick, so their pick is dropped. A player with at least one other combat
        // party member gets a choice, while a lone player keeps itself as the target.
        if(targetFriendly && targetType == CharacterDummy.TargetType.PickFriendly)
        {
            if (_attackingDummy is EnemyDummy)
            {
                targetType = CharacterDummy.TargetType.None;
            }
            else
            {
                party.Add ( _attackingDummy );
                party.AddRange( EncounterSession.Instance.GetOtherCombatPlayerMembers(_attackingDummy));

                if (party.Count > 1)
                    chosenTarget = true;
            }

        }

        AttackAttempt attack = GenerateAttackAttempt(anim, animOverrideTrigger, _attackingDummy, _damagedDummy, dmgtype, _slotSuccessPercent, _focusedSlots, harmless, _prof, profSuccess);

        // The coroutine finishes the attack later with the picked dummy. Otherwise the attack
        // completes within this call.
        if (chosenTarget)
        {
            StartCoroutine(WaitForUserPickTarget(party, attack, dmgMod, dmgModAoe, targetType, targetFriendly, _consumable, _cheatType));
        }
        else
        {
            FinishEngageAttack(attack, dmgMod, dmgModAoe, targetType, targetFriendly, _consumable, _cheatType);
        }
    }

    /// <summary>
    /// Computes results for the main target and any area targets, then starts playback.
    /// </summary>
    public void FinishEngageAttack(AttackAttempt _aa, float _dmgMod, float _aoeDmgMod, CharacterDummy.TargetType _targetType, bool _targetFriendly, bool _consumable, SlotControl.AttackCheatType _cheatType)
    {
        CharacterDummy.SpecialAttack sa = _aa.m_SpecialAttack;
        switch (sa)
        {
            // Justice turns a single-target hit into a splash. Frenzy changes nothing here.
            case CharacterDummy.SpecialAttack.Justice:
                {
                    if (_targetType == CharacterDummy.TargetType.None)
                        _targetType = CharacterDummy.TargetType.Splash;
                    break;
                }
            case CharacterDummy.SpecialAttack.Frenzy:
                break;
        }

        DummyDamageInfo mainTargetDmgInfo = null;
        // OthersFriendly spares the main target. It uses a copy with no proficiency, marked
        // harmless, with multiplier 0, so the target takes no damage unless a kill cheat applies.
        if (_targetType == CharacterDummy.TargetType.OthersFriendly)//no friendly damage
        {
            AttackAttempt aa = _aa;
            aa.m_AttackProficiency = FTK_proficiencyTable.ID.None;
            aa.m_Harmless = true;

            mainTargetDmgInfo = CalcDamage(aa, 0, _consumable, _cheatType);
        }
        else
            mainTargetDmgInfo = CalcDamage(_aa, _dmgMod * _aoeDmgMod, _consumable, _cheatType);



        // Area targets are looked up after the main target's damage is computed, so the attempt
        // passed for the main target still holds the empty list from GenerateAttackAttempt.
        _aa.m_AoeTargets = EncounterSession.Instance.GetAoeTargets(_aa.m_DamagedDummy, _targetType, null);

        List<DummyDamageInfo> dmgInfos = new List<DummyDamageInfo>();


        if (_aa.m_AoeTargets.Count > 0)
        {
            foreach (CharacterDummy cd in _aa.m_AoeTargets)
            {
                // Struct copy: each area target gets its own attempt with the victim and starting
                // health swapped in.
                AttackAttempt aa = _aa;

                aa.m_DamagedDummy = cd;
                aa.m_VictimHealthStart = aa.m_DamagedDummy.GetCurrentHealth();

                // Splash forces the area multiplier to 0.5. For example, dmgMod 1.5 gives 0.75 per
                // splashed target, while the main target got the full 1.5 because
                // StartEngageAttack passes an area modifier of 1.
                if (_targetType == CharacterDummy.TargetType.Splash)
                    _aoeDmgMod = .5f;

                dmgInfos.Add(CalcDamage(aa, _dmgMod * _aoeDmgMod, _consumable, _cheatType));
            }
        }
        // Only the first two area results are passed on, and missing ones go as null.
        PlayAttackSequence(_aa, mainTargetDmgInfo, dmgInfos.Count > 0 ? dmgInfos[0] : null, dmgInfos.Count > 1 ? dmgInfos[1] : null);

    }

    /// <summary>
    /// Opens the target menu and yields once per frame until m_UserPickAttackTarget is set, then
    /// resumes the attack with that dummy as the victim. GenerateAttackAttempt already ran, so
    /// m_HudPos still holds the earlier target's position.
    /// </summary>
    public IEnumerator WaitForUserPickTarget(List<CharacterDummy> _party, AttackAttempt _av, float _dmgMod, float _aoeDmgMod, CharacterDummy.TargetType _targetType, bool _targetFriendly, bool _consumable, SlotControl.AttackCheatType _cheatType)
    {
        FTKUI.Instance.m_ChooseRewardMenu.InitializeTargetDummyCombat(_party, _av.m_AttackingDummy.m_CharacterOverworld);
        while (m_UserPickAttackTarget == null)
            yield return null;

        _av.m_DamagedDummy = m_UserPickAttackTarget;

        FinishEngageAttack(_av, _dmgMod, _aoeDmgMod, _targetType, _targetFriendly, _consumable, _cheatType);
    }

    /// <summary>
    /// Steps run in order: properties, evade changes, raw damage, cheats, split by type, crit,
    /// frozen, defense, dodge roll, then response and death rules. Returns the filled copy wrapped
    /// in a DummyDamageInfo.
    /// </summary>
    public DummyDamageInfo CalcDamage(AttackAttempt _atk, float _dmgMultiplier, bool _itemAttack, SlotControl.AttackCheatType _cheatType)
    {
        DummyAttackProperties dap = new DummyAttackProperties(_atk);
        
        // Item attacks ignore evade and take their damage from the proficiency's custom value
        // instead of the weapon.
        if (_itemAttack)
        {
            FTK_proficiencyTable prof = FTK_proficiencyTableDB.GetDB().GetEntry(_atk.m_AttackProficiency);
            ProficiencyBase pb = ProficiencyManager.Instance.Get(_atk.m_AttackProficiency);
            _atk.m_SpecialAttack = CharacterDummy.SpecialAttack.ItemAttack;
            dap.m_EvadeRating =  0;
            dap.m_MaxWeaponDamage = (int)pb.m_CustomValue;
        }
        else if (_atk.m_DamagedDummy is EnemyDummy)
        {
            EnemyDummy ed = (EnemyDummy)_atk.m_DamagedDummy;
            if (!ed.IsEvasive())
            {
                // Each focused slot halves evade: 0.4 with 2 focused slots gives 0.1. Evasive
                // enemies skip this loop.
                for (int i = 0; i < _atk.m_AttackFocused; ++i)
                {
                    dap.m_EvadeRating =  dap.m_EvadeRating / 2;
                }
            }
        }

        if(_atk.m_IgnoresArmor)
        {
            dap.m_Resist = 0;
            dap.m_Armor = 0;
        }

        // Example: 0.8 success × 20 max damage × 1.5 multiplier = 24.
        _atk.m_TotalDMG= FTKUtil.RoundToInt( _atk.m_SlotSuccessPercent * dap.m_MaxWeaponDamage * _dmgMultiplier);

        // Cheats and automation then replace the computed total, checked in this order.
        if(_cheatType == SlotControl.AttackCheatType.KillAll || _cheatType == SlotControl.AttackCheatType.KillSingle)
        {
            _atk.m_TotalDMG = 1000;
        }
        else if(_cheatType == SlotControl.AttackCheatType.Miss)
        {
            _atk.m_TotalDMG = 0;
        }
        else if (GameCheat.Instance.m_EnemyNoDamage && _atk.m_AttackingDummy is EnemyDummy)
        {
            _atk.m_TotalDMG = 0;
        }
        else if(CombatAutomation.Auto && !CombatAutomation.Instance.GetInstructions(_atk.m_DamagedDummy).m_AllowTakeDamage)
        {
             _atk.m_TotalDMG = 0;
        }



        // With no valid damage type neither bucket is filled, so no damage is received below.
        if (_atk.m_DamageType == FTK_weaponStats2.DamageType.physical)
        {
            _atk.m_TotalDMGPhys = _atk.m_TotalDMG;
        }
        else if (_atk.m_DamageType == FTK_weaponStats2.DamageType.magic)
        {
            _atk.m_TotalDMGMag = _atk.m_TotalDMG;
        }
        else
        {
            Debug.LogError("Error, no damage type assigned");
        }

        // The crit bonus is a share of the total, added to the bucket before defense is
        // subtracted. For example, if m_CritDmgPercent were 0.5, a total of 24 adds 12.
        if (_atk.m_AttackingDummy.m_CriticalStrike)
        {
            _atk.m_TotalDMGCrit =  FTKUtil.RoundToInt(_atk.m_TotalDMG * GameFlow.Instance.m_CritDmgPercent);
        }

        _atk.m_VictimHealthStart = dap.m_HealthStart;
        _atk.m_VictimHealthAfter = dap.m_HealthStart;

        // Resist is subtracted from magic plus crit, floored at 0. Example: 10 magic, no crit,
        // resist 3, start health 30 gives received 7, defended 3, health after 23.
        if (_atk.m_TotalDMGMag > 0)
        {
            if(_atk.m_DamagedDummy.Frozen)
            {
                _atk.m_TotalDMGMag = FTKUtil.RoundToInt(_atk.m_TotalDMGMag * GameFlow.Instance.m_FrozenDmgPercent);
            }

             _atk.m_ReceivedDMGMag = _atk.m_TotalDMGMag + _atk.m_TotalDMGCrit - dap.m_Resist;
             _atk.m_ReceivedDMGMag = Mathf.Clamp(_atk.m_ReceivedDMGMag, 0, int.MaxValue);
             _atk.m_DefendedMag = _atk.m_TotalDMGMag - _atk.m_ReceivedDMGMag;
             _atk.m_VictimHealthAfter = _atk.m_VictimHealthStart - _atk.m_ReceivedDMGMag;
             _atk.m_VictimHealthAfter = Mathf.Clamp(_atk.m_VictimHealthAfter, 0, int.MaxValue);
        }

        // Physical works the same way with armor, but received is capped at 1000. Each branch sets
        // health after from start health alone, which holds because only one bucket is nonzero.
        if (_atk.m_TotalDMGPhys > 0)
        {
            if(_atk.m_DamagedDummy.Frozen)
            {
                _atk.m_TotalDMGPhys = FTKUtil.RoundToInt(_atk.m_TotalDMGPhys * GameFlow.Instance.m_FrozenDmgPercent);
            }


            _atk.m_ReceivedDMGPhys = _atk.m_TotalDMGPhys + _atk.m_TotalDMGCrit - dap.m_Armor;
             _atk.m_ReceivedDMGPhys = Mathf.Clamp(_atk.m_ReceivedDMGPhys, 0, 1000);
             _atk.m_DefendedPhys = _atk.m_TotalDMGPhys - _atk.m_ReceivedDMGPhys;
             _atk.m_VictimHealthAfter = _atk.m_VictimHealthStart - _atk.m_ReceivedDMGPhys;
             _atk.m_VictimHealthAfter = Mathf.Clamp(_atk.m_VictimHealthAfter, 0, int.MaxValue);
        }

        // For attempts built by GenerateAttackAttempt, this total starts from zero.
        _atk.m_TotalReceivedDMG += _atk.m_ReceivedDMGPhys; 
        _atk.m_TotalReceivedDMG += _atk.m_ReceivedDMGMag;
        _atk.m_TotalDefendedDMG = _atk.m_DefendedMag + _atk.m_DefendedPhys;

        bool dodge = false;

        // A dodge needs a victim that is not entangled or stunned, no cheat, and Random.value
        // below the rating; a rating of 0.25 dodges about a quarter of the time. A dodge zeroes
        // the received total and restores health, but leaves the per-type fields set.
        if (!_atk.m_DamagedDummy.Entangled && !_atk.m_DamagedDummy.Stunned && _cheatType == SlotControl.AttackCheatType.None && Random.value < dap.m_EvadeRating)
        {
            _atk.m_TotalReceivedDMG = 0;
            _atk.m_VictimHealthAfter = _atk.m_VictimHealthStart;

            _atk.m_AttackResponse = CharacterDummy.AttackResponse.Dodge;
            dodge = true;
        }

        if (!dodge)
        {
            // r is the remaining health fraction. Start health is above zero here, because a zero
            // start gives zero after and lands in the death branch.
            if (_atk.m_VictimHealthAfter > 0)//not death
            {
                float r = ((float)_atk.m_VictimHealthAfter) / _atk.m_VictimHealthStart;

                // Unhurt. The block is physical when physical defended is at least magic defended,
                // and a harmless attack replaces either response.
                if (r == 1)//no damage
                {
                    if (_atk.m_TotalDMG == 0 && _atk.m_TotalDefendedDMG == 0)
                        _atk.m_AttackResponse = CharacterDummy.AttackResponse.Block;
                    else if (_atk.m_DefendedPhys >= _atk.m_DefendedMag)
                        _atk.m_AttackResponse = CharacterDummy.AttackResponse.Block;
                    else
                        _atk.m_AttackResponse = CharacterDummy.AttackResponse.MagicBlock;

                    if (_atk.m_Harmless)
                        _atk.m_AttackResponse = CharacterDummy.AttackResponse.HarmlessAttack;
                }
                else
                {
                    // Example with start 30: after 20 gives r 0.67 (Damaged), and after 10 gives
                    // 0.33 (DamagedHeavy).
                    if (r >= .5f)
                        _atk.m_AttackResponse = CharacterDummy.AttackResponse.Damaged;
                    else
                        _atk.m_AttackResponse = CharacterDummy.AttackResponse.DamagedHeavy;

                    // SteadFast chance grows with damage taken but stays within 7% to 22%: r 0.9
                    // gives 0.1, and r 0.33 gives 0.22. It needs a shield, the skill and a hit
                    // with no magic damage, and it cancels the damage, crit and proficiency.
                    float chance = 1 - r;
                    chance = Mathf.Clamp(chance, .07f, .22f);
                    if (_atk.m_DamagedDummy.m_CharacterOverworld && _atk.m_DamagedDummy.m_CharacterOverworld.m_ShieldID != FTK_itembase.ID.None
                        && Random.value < chance && _atk.m_TotalDMGMag == 0 && _atk.m_DamagedDummy.m_CharacterOverworld.m_CharacterStats.m_CharacterSkills.m_SteadFast)
                    {
                        _atk.m_AttackResponse = CharacterDummy.AttackResponse.SteadFast;
                        _atk.m_VictimHealthAfter = _atk.m_VictimHealthStart;
                        _atk.m_TotalReceivedDMG = 0;
                        _atk.m_TotalDMGCrit = 0;
                        _atk.m_AttackProficiency = FTK_proficiencyTable.ID.None;
                    }
                }
            }
            else
            {
                // Overworld victims may survive: resist death leaves 1 health, or else a sanctum
                // revives them to max health times the difficulty's revive gain. A dying victim
                // without an overworld character can instead trigger the attacker's Discipline
                // ability.
                _atk.m_AttackResponse = CharacterDummy.AttackResponse.Death;

                if (_atk.m_DamagedDummy.m_CharacterOverworld)
                {
                    if(_atk.m_DamagedDummy.IsResistDeath)
                        {
                            _atk.m_VictimHealthAfter = 1;
                            _atk.m_AttackResponse = CharacterDummy.AttackResponse.ResistDeath;
                            
                        }
                    else if (_atk.m_DamagedDummy.m_CharacterOverworld.m_CharacterStats.m_MySanctumID != FTK_sanctumStats.ID.None)
                    {
                        _atk.m_VictimHealthAfter = FTKUtil.RoundToInt(_atk.m_DamagedDummy.m_CharacterOverworld.m_CharacterStats.MaxHealth * GameFlow.Instance.GameDifficulty.m_ReviveMaxHealthGain);
                        _atk.m_AttackResponse = CharacterDummy.AttackResponse.ResistDeathSanctum;
                    }
                }
                else if(_atk.m_AttackingDummy.m_CharacterOverworld && CharacterAbility.Discipline(_atk.m_AttackingDummy.m_CharacterOverworld, true))
                {
                    _atk.m_SpecialAttack = CharacterDummy.SpecialAttack.Discipline;
                }

                // Automation that forbids dying overrides all of the above with 1 health.
                if (CombatAutomation.Auto && !CombatAutomation.Instance.GetInstructions(_atk.m_DamagedDummy).m_AllowDie)
                {
                    _atk.m_VictimHealthAfter = 1;
                    _atk.m_AttackResponse = CharacterDummy.AttackResponse.ResistDeath;
                }
            }
        }

        DummyDamageInfo ddi = new DummyDamageInfo(_atk);

        return ddi;
    }

    /// <summary>
    /// Sends the whole sequence through the attacker's RPCAllSelf under the name
    /// "PlayAttackSequence". The second and third infos are null when fewer area targets exist.
    /// </summary>
    void PlayAttackSequence(AttackAttempt _atk, DummyDamageInfo _ddi0, DummyDamageInfo _ddi1, DummyDamageInfo _ddi2)
    {
        _atk.m_AttackingDummy.RPCAllSelf("PlayAttackSequence", _atk.m_AttackAnim, _atk.m_AttackAnimOverride, _ddi0, _ddi1, _ddi2);
    }

    /// <summary>
    /// Copies the inputs and pulls the special attack and weapon type from the attacker's current
    /// state. Damage fields stay zero for CalcDamage.
    /// </summary>
    AttackAttempt GenerateAttackAttempt(CharacterDummy.AttackAnim _attackAnim, CharacterEventListener.CombatAnimTrigger _attackAnimOverride, CharacterDummy _attackingDummy, CharacterDummy _damagedDummy, FTK_weaponStats2.DamageType _dmgType, float _slotSuccessPercent, int _focusedSlots, bool _harmless, FTK_proficiencyTable.ID _prof, bool _profSuccess)
    {
        AttackAttempt attack = new AttackAttempt();
        attack.m_AttackingDummy = _attackingDummy;
        attack.m_DamagedDummy = _damagedDummy;
        attack.m_SlotSuccessPercent = _slotSuccessPercent;
        attack.m_AttackFocused = _focusedSlots;
        attack.m_AttackProficiency = _prof;
        attack.m_ProfSuccess = _profSuccess;

        attack.m_SpecialAttack = _attackingDummy.m_SpecialAttack;
        attack.m_Harmless = _harmless;

        attack.m_DamageType = _dmgType;
        attack.m_HudPos =_damagedDummy.transform.position;

        attack.m_AttackAnim = _attackAnim;
        attack.m_AttackAnimOverride = _attackAnimOverride;
        attack.m_WeaponType = _attackingDummy.m_EventListener.m_Weapon.m_WeaponType;
        attack.m_WeaponSubType = _attackingDummy.m_EventListener.m_Weapon.m_WeaponSubType;
        attack.m_AoeTargets = new List<CharacterDummy>();

        // Armor is ignored only for successful proficiencies whose table entry says so.
        if (_prof != FTK_proficiencyTable.ID.None)
        {
            if(_profSuccess)
            {
            attack.m_IgnoresArmor = FTK_proficiencyTableDB.GetDB().GetEntry(_prof).m_IgnoresArmor;
            }
        }

        return attack;
    }
}
