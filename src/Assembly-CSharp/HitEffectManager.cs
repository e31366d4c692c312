/*
 * Holds the scene's hit effects for each weapon kind and proficiency category, and picks one for a
 * hit. Instance finds the manager lazily and caches it. Lookups return whatever the inspector
 * assigned, which may be null.
 */
using FullInspector;
using GridEditor;
using System.Collections.Generic;
using UnityEngine;

public class HitEffectManager : FullInspector.BaseBehavior
{
    public HitEffect m_DefaultBlade;

    public HitEffect m_DefaultBlunt;

    public HitEffect m_DefaultMagic;

    public HitEffect m_DefaultRange;

    public HitEffect m_DefaultAxe;

    public HitEffect m_DefaultMusic;

    public HitEffect m_DefaultStaff;

    public HitEffect m_DefaultBook;

    public HitEffect m_DefaultSpear;

    public HitEffect m_DefaultMonster;

    public HitEffect m_DefaultMagicIce;

    public HitEffect m_DefaultMagicFire;

    public HitEffect m_DefaultMagicLightning;

    public HitEffect m_DefaultMagicWater;

    public HitEffect m_DefaultChaos;

    public HitEffect m_DefaultUnarmed;

    public HitEffect m_Fizzle;

    public HitEffect m_BoatDamage;

    public Dictionary<ProficiencyBase.Category, HitEffect> m_ProfEvents = new Dictionary<ProficiencyBase.Category, HitEffect>();

    private static HitEffectManager gInstance;

    public static HitEffectManager Instance
    {
        get
        {
            // The scene is searched again on each access while no manager exists, and the result
            // is cached once one is found.
            if (gInstance == null)
            {
                gInstance = Object.FindObjectOfType<HitEffectManager>();
            }
            return gInstance;
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Returns null for a category with no entry.
    /// </summary>
    public HitEffect GetProfEventHitEffect(ProficiencyBase.Category _c)
    {
        if (m_ProfEvents.ContainsKey(_c))
        {
            return m_ProfEvents[_c];
        }
        return null;
    }

    public HitEffect GetBoatDamageEffect()
    {
        return m_BoatDamage;
    }

    public HitEffect GetFizzleEffect()
    {
        return m_Fizzle;
    }

    public HitEffect GetDefaultHitEffect(Weapon.WeaponType _weaponType, Weapon.WeaponSubType _weaponSubType)
    {
        // The subtype takes precedence over the weapon type, so a bladed weapon with the fire
        // subtype returns the fire effect. Any non-none subtype without its own case falls to the
        // generic magic effect. Case order in a C# switch does not matter, so default still
        // catches only unlisted values.
        switch (_weaponSubType)
        {
            case Weapon.WeaponSubType.fire:
                return m_DefaultMagicFire;
            case Weapon.WeaponSubType.ice:
                return m_DefaultMagicIce;
            case Weapon.WeaponSubType.lightning:
                return m_DefaultMagicLightning;
            case Weapon.WeaponSubType.chaos:
                return m_DefaultChaos;
            case Weapon.WeaponSubType.water:
                return m_DefaultMagicWater;
            default:
                return m_DefaultMagic;
            case Weapon.WeaponSubType.none:
                // With no subtype the weapon type decides. Unlisted types such as firearm fall
                // back to the blunt effect.
                switch (_weaponType)
                {
                    case Weapon.WeaponType.bladed:
                        return m_DefaultBlade;
                    case Weapon.WeaponType.blunt:
                        return m_DefaultBlunt;
                    case Weapon.WeaponType.magic:
                        return m_DefaultMagic;
                    case Weapon.WeaponType.ranged:
                        return m_DefaultRange;
                    case Weapon.WeaponType.spear:
                        return m_DefaultSpear;
                    case Weapon.WeaponType.unarmed:
                        return m_DefaultUnarmed;
                    case Weapon.WeaponType.music:
                        return m_DefaultMusic;
                    case Weapon.WeaponType.staff:
                        return m_DefaultStaff;
                    case Weapon.WeaponType.axe:
                        return m_DefaultAxe;
                    case Weapon.WeaponType.book:
                        return m_DefaultBook;
                    case Weapon.WeaponType.monster:
                        return m_DefaultMonster;
                    default:
                        return m_DefaultBlunt;
                }

        }
    }
}
