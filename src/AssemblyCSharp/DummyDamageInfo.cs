/*
 * Records the outcome of one attack between two combat dummies as a flat record that can be sent
 * over the network. The constructor reads a DamageCalculator attack attempt and resolves the
 * proficiency, swapping chaos variants for a random one. It then decides whether that proficiency
 * takes effect. It also adjusts the attacker's health change and the victim's damage for life
 * drain, reflect damage, and the victim's reflecting or protected state. Serialize and Deserialize
 * use a fixed layout of two player IDs, eleven ints and six shorts, whose order must match in both
 * methods and in SerializedSize.
 */
using UnityEngine;
using System;
using ExitGames.Client.Photon;
using GridEditor;

public class DummyDamageInfo
{
    public FTKPlayerID m_VictimID;

    public FTKPlayerID m_AttackerID;

    public CharacterDummy.AttackResponse m_AttackResponse;

    public CharacterDummy.SpecialAttack m_SpecialAttack;

    public Weapon.WeaponType m_WeaponType;

    public Weapon.WeaponSubType m_WeaponSubType;

    public FTK_proficiencyTable.ID m_Prof;

    public int m_Damage;

    public int m_CritDamage;

    /// <summary>
    /// Net health change for the attacker: life drain subtracts from it, while melee reflect damage
    /// and the victim's Reflecting state add to it.
    /// </summary>
    public int m_AttackerHealthMod;

    /// <summary>
    /// Victim health after the hit; set back to the health at the start of the attack when the hit
    /// is reflected or protected.
    /// </summary>
    public int m_NewHealth;

    public int m_ProficiencyAmount;

    public FTK_weaponStats2.DamageType m_DamageType;

    public bool m_IsAOE;

    public bool m_AlwaysHitFx;

	public bool m_ProfSuccess;
	
	public bool m_ProfAffect;

    public bool m_ProfImmune;

	public bool m_ProfHasAmount;
	
	/// <summary>
	/// Used by Deserialize, which then fills every field from the byte stream.
	/// </summary>
	public DummyDamageInfo()
	{
		m_Prof = FTK_proficiencyTable.ID.None;
	}
	
	public DummyDamageInfo(DamageCalculator.AttackAttempt _atk)
	{
		m_AttackerID = _atk.m_AttackingDummy.FID;
		
		m_VictimID = _atk.m_DamagedDummy.FID;
		
		m_AttackResponse = _atk.m_AttackResponse;
		
		m_SpecialAttack = _atk.m_SpecialAttack;
		
		m_WeaponType = _atk.m_WeaponType;
		
		m_WeaponSubType = _atk.m_WeaponSubType;
		
		m_ProfSuccess = _atk.m_ProfSuccess;

        m_Prof = _atk.m_AttackProficiency;
		
		m_Damage = _atk.m_TotalReceivedDMG;
		
		m_CritDamage = _atk.m_TotalDMGCrit;

        m_NewHealth = _atk.m_VictimHealthAfter;

		// Tested on the enum name before the chaos substitution below, so a chaos ID swapped for
		// another proficiency keeps the AOE flag of its original name.
		m_IsAOE = (m_Prof.ToString().Contains("Aoe"));
		
		m_DamageType = _atk.m_DamageType;
		
		m_ProficiencyAmount = 0;
		m_ProfHasAmount = false;
		
		CharacterDummy _dummy = EncounterSession.Instance.GetDummyByFID(m_VictimID);
		
		bool _isFriendly = false;
		
        // Proficiency effects, the friendly flag and the table's always-hit flag are resolved only
        // when the ID is in the table. Otherwise _isFriendly stays false and the prof flags keep
        // their default of false.
        if (FTK_proficiencyTableDB.GetDB().IsContain(m_Prof))
		{
            if (m_Prof == FTK_proficiencyTable.ID.enChaosSplash ||
                m_Prof == FTK_proficiencyTable.ID.enChaosGroup ||
                m_Prof == FTK_proficiencyTable.ID.enChaos ||
                m_Prof == FTK_proficiencyTable.ID.enChaosHoundBite ||
                m_Prof == FTK_proficiencyTable.ID.enChaosHowl ||
                m_Prof == FTK_proficiencyTable.ID.enChaosGroupLite ||
                m_Prof == FTK_proficiencyTable.ID.enChaosKnight)
            {
                // Each listed chaos variant is replaced by a random chaos attack from the table,
                // and every later lookup uses the replacement.
                m_Prof = FTK_proficiencyTableDB.GetDB().GetRandomChaosAttack();
            }
            
            FTK_proficiencyTable _fpt = FTK_proficiencyTableDB.Get(m_Prof);
			
            ProficiencyBase _pb = ProficiencyManager.Instance.Get(m_Prof);

			m_AlwaysHitFx = _fpt.m_AlwaysHitFx;
			
			_isFriendly = _fpt.m_TargetFriendly;

			if (_atk.m_AttackResponse != CharacterDummy.AttackResponse.Dodge)
			{
				if (m_ProfSuccess)
				{
					if (_pb)
					{
						m_ProfImmune = _pb.IsImmune(_dummy);
						
						m_ProfAffect = !_pb.IsIgnore(_dummy);
						
						// A hit that is not immune and not harmless but dealt zero damage does not
						// apply its proficiency.
						if (m_ProfImmune == false &&
		                    _atk.m_Harmless == false &&
		                    _atk.m_TotalReceivedDMG == 0)
						{
							m_ProfAffect = false;
						}
					}
					else if (_fpt.m_IgnoresArmor)
					{
						// An entry with no ProficiencyBase applies on a successful roll only if it
						// ignores armor; other such entries keep both flags false.
						m_ProfAffect = true;
						m_ProfImmune = false;
					}
				}
				else
				{
					m_ProfAffect = false;
					m_ProfImmune = false;
				}
			
			}
			else
			{
				m_ProfAffect = false;
				m_ProfImmune = false;
			}
			
			if (_pb &&
			    m_ProfImmune == false &&
			    m_ProfAffect)
			{
				switch(_pb.m_Category)
				{
				case ProficiencyBase.Category.LifeDrain:
					// Example: 12 damage received with m_CustomValue 0.25 gives _hpMod 3, which
					// lowers m_AttackerHealthMod by 3.
					int _hpMod = FTKUtil.RoundToInt(_atk.m_TotalReceivedDMG * _pb.m_CustomValue);
					m_AttackerHealthMod -= _hpMod;
					break;
				}
			}
		}
		
		if (m_AttackResponse != CharacterDummy.AttackResponse.Dodge &&
		    _atk.m_VictimHealthAfter > 0)
		{
			// Only these weapon types trigger reflect damage, and only on a non-dodged hit that
			// the victim survives.
			if (_atk.m_WeaponType == Weapon.WeaponType.axe ||
				_atk.m_WeaponType == Weapon.WeaponType.bladed ||
				_atk.m_WeaponType == Weapon.WeaponType.blunt ||
				_atk.m_WeaponType == Weapon.WeaponType.spear ||
				_atk.m_WeaponType == Weapon.WeaponType.monster)
			{
				// Enemies take their reflect amount from their combat data, other dummies from
				// their overworld character stats.
				if (_dummy is EnemyDummy)
				{
					EnemyDummy _ed = (EnemyDummy)_dummy;
					m_AttackerHealthMod += _ed.m_EnemyCombat.m_ReflectDmg;
				}
				else
				{
					m_AttackerHealthMod += _dummy.m_CharacterOverworld.m_CharacterStats.m_ReflectDamage;
				}
				
				// Caps the attacker health change at the attack's total damage: reflect 8 against
				// 5 total damage gives 5. A negative life-drain value passes through unchanged.
				m_AttackerHealthMod = Mathf.Min(m_AttackerHealthMod, _atk.m_TotalDMG);
			}
		}
		
		// The Reflecting and Protected states only block proficiencies that do not target
		// friendlies.
		if (_isFriendly == false)
		{
			if(_dummy.Reflecting &&
			   _atk.m_TotalDMG > 0)
			{
				// The whole hit is turned back: half the total damage is added to the attacker's
				// health change, and the victim keeps its starting health.
				m_AttackerHealthMod += FTKUtil.RoundToInt(_atk.m_TotalDMG / 2);
				m_Damage = 0;
				m_CritDamage = 0;
				m_AttackResponse = CharacterDummy.AttackResponse.Reflect;
				m_NewHealth = _atk.m_VictimHealthStart;
				m_ProfAffect = false;
			}
			else if (_dummy.Protected)
			{
				// Protected blocks the hit the same way as reflecting but adds nothing to the
				// attacker's health change.
				m_Damage = 0;
				m_CritDamage = 0;
				m_AttackResponse = CharacterDummy.AttackResponse.Protect;
				m_NewHealth = _atk.m_VictimHealthStart;
				m_ProfAffect = false;
			}
		}
		
		// Weapon types listed in m_AlwaysHitFxDefault force the hit effect when no proficiency is
		// used or the proficiency is not harmless.
		if (m_AlwaysHitFx == false &&
		    GameLogic.Instance.m_AlwaysHitFxDefault.Contains(m_WeaponType))
		{
			if (m_Prof == FTK_proficiencyTable.ID.None)
			{
				m_AlwaysHitFx = true;
			}
            else
            {
                if (FTK_proficiencyTableDB.Get(m_Prof).m_Harmless == false)
                {
                    m_AlwaysHitFx = true;
                }
            }
		}
    }

    /// <summary>
    /// Reads fields in exactly the order Serialize writes them; _index advances through the two
    /// IDs, then 11 ints, then 6 shorts.
    /// </summary>
    public static object Deserialize(byte[] bytes)
    {
        DummyDamageInfo _ddi = new DummyDamageInfo();
        int _index = 0;
        _ddi.m_AttackerID = (FTKPlayerID) FTKPlayerID.Deserialize(bytes, ref _index);
        _ddi.m_VictimID = (FTKPlayerID) FTKPlayerID.Deserialize(bytes, ref _index);

        int[] _intVals = new int[11];
        for (int i = 0; i < _intVals.Length; i++)
        {
            Protocol.Deserialize(out _intVals[i], bytes, ref _index);
        }

        _ddi.m_AttackResponse = (CharacterDummy.AttackResponse)_intVals[0];
        _ddi.m_SpecialAttack = (CharacterDummy.SpecialAttack)_intVals[1];
        _ddi.m_WeaponType = (Weapon.WeaponType)_intVals[2];
        _ddi.m_WeaponSubType = (Weapon.WeaponSubType)_intVals[3];
        _ddi.m_Prof = (FTK_proficiencyTable.ID)_intVals[4];
        _ddi.m_Damage = _intVals[5];
        _ddi.m_CritDamage = _intVals[6];
        _ddi.m_AttackerHealthMod = _intVals[7];
        _ddi.m_NewHealth = _intVals[8];
        _ddi.m_ProficiencyAmount = _intVals[9];
        _ddi.m_DamageType = (FTK_weaponStats2.DamageType)_intVals[10];

        short[] _shortVals = new short[6];
        for(int i = 0; i < _shortVals.Length; ++i)
        {
            Protocol.Deserialize(out _shortVals[i], bytes, ref _index);
        }

        // Any nonzero short reads as true.
        _ddi.m_IsAOE = _shortVals[0] != 0;
        _ddi.m_AlwaysHitFx = _shortVals[1] != 0;
        _ddi.m_ProfSuccess = _shortVals[2] != 0;
        _ddi.m_ProfAffect = _shortVals[3] != 0;
        _ddi.m_ProfImmune = _shortVals[4] != 0;
        _ddi.m_ProfHasAmount = _shortVals[5] != 0;

        return (_ddi);
    }

    public static byte[] Serialize(object customobject)
    {
        DummyDamageInfo _ddi = (DummyDamageInfo)customobject;
        // The buffer is sized once from SerializedSize, so adding a field means updating that
        // count, the array order here and Deserialize together.
        byte[] _retVal = new byte[ SerializedSize() ];
        int _index = 0;
        FTKPlayerID.Serialize(_ddi.m_AttackerID, _retVal, ref _index);
        FTKPlayerID.Serialize(_ddi.m_VictimID, _retVal, ref _index);

        int[] _intValues = new int[]
        {
            (int)_ddi.m_AttackResponse,
            (int)_ddi.m_SpecialAttack,
            (int)_ddi.m_WeaponType,
            (int)_ddi.m_WeaponSubType,
            (int)_ddi.m_Prof,
            _ddi.m_Damage,
            _ddi.m_CritDamage,
            _ddi.m_AttackerHealthMod,
            _ddi.m_NewHealth,
            _ddi.m_ProficiencyAmount,
            (int)_ddi.m_DamageType
        };

        for (int i = 0; i < _intValues.Length; i++)
        {
            Protocol.Serialize(_intValues[i], _retVal, ref _index);
        }

        short[] _shortValues = new short[]
        {
            (short)(_ddi.m_IsAOE ? 1 : 0),
            (short)(_ddi.m_AlwaysHitFx ? 1 : 0),
            (short)(_ddi.m_ProfSuccess ? 1 : 0),
            (short)(_ddi.m_ProfAffect ? 1 : 0),
            (short)(_ddi.m_ProfImmune ? 1 : 0),
            (short)(_ddi.m_ProfHasAmount ? 1 : 0)
        };

        for (int i = 0; i < _shortValues.Length; ++i)
        {
            Protocol.Serialize(_shortValues[i], _retVal, ref _index);
        }

        return (_retVal);
    }

    public static int SerializedSize()
    {
        // Two IDs plus 11 ints of 4 bytes and 6 shorts of 2 bytes gives twice the ID size plus 56
        // bytes.
        return (FTKPlayerID.SerializedSize() * 2 + (sizeof(int) * 11) + (sizeof(short) * 6));
    }

    public void Set(DummyDamageInfo _ddi)
    {
        // Builds new FTKPlayerID instances from the source's IDs instead of assigning them. The
        // remaining fields are enums, ints and bools, so they are copied by value.
        m_VictimID = new FTKPlayerID(_ddi.m_VictimID);
        m_AttackerID = new FTKPlayerID(_ddi.m_AttackerID);
        m_AttackResponse = _ddi.m_AttackResponse;
        m_SpecialAttack = _ddi.m_SpecialAttack;
        m_WeaponType = _ddi.m_WeaponType;
        m_WeaponSubType = _ddi.m_WeaponSubType;
        m_Prof = _ddi.m_Prof;
        m_Damage = _ddi.m_Damage;
        m_CritDamage = _ddi.m_CritDamage;
        m_AttackerHealthMod = _ddi.m_AttackerHealthMod;
        m_NewHealth = _ddi.m_NewHealth;
        m_ProficiencyAmount = _ddi.m_ProficiencyAmount;
        m_DamageType = _ddi.m_DamageType;
        m_IsAOE = _ddi.m_IsAOE;
        m_AlwaysHitFx = _ddi.m_AlwaysHitFx;
        m_ProfSuccess = _ddi.m_ProfSuccess;
        m_ProfAffect = _ddi.m_ProfAffect;
        m_ProfImmune = _ddi.m_ProfImmune;
        m_ProfHasAmount = _ddi.m_ProfHasAmount;

    }

    /// <summary>
    /// Clears only the attack response; damage, health and proficiency fields keep their last
    /// values.
    /// </summary>
    public void Reset()
    {
        m_AttackResponse = CharacterDummy.AttackResponse.None;
    }
}
