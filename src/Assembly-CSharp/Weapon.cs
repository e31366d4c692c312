/*
 * Behaviour for a weapon model, carrying the type, subtype and material used to pick hit effects
 * and break sounds. Each frame it tracks a smoothed velocity of its HIT_TARGET child. It lists its
 * proficiencies from the effect map. On Break it shatters into loose physics pieces that are
 * registered with the active diorama's cleanup list.
 */
using FullInspector;
using GridEditor;
using System;
using System.Collections.Generic;
using UnityEngine;


public class Weapon : FullInspector.BaseBehavior
{
    public enum WeaponType
    {
        bladed,
        blunt,
        magic,
        ranged,
        spear,
        unarmed,
        music,
        axe,
        staff,
        book,
        monster,
        firearm
    }

    public enum WeaponSubType
    {
        none,
        fire,
        ice,
        lightning,
        chaos,
        water
    }

    public enum WeaponMaterial
    {
        Geneneric,
        Glass
    }

    public enum IdleAnimOverride
    {
        None,
        Cannon,
        Spear2H,
        Musket
    }

    public string m_WeaponHolderName = "WEAPON_HOLDER";

    /// <summary>
    /// Keyed by ProficiencyID, so entries match by proficiency name.
    /// </summary>
    public Dictionary<ProficiencyID, HitEffect> m_ProficiencyEffects;

    public RuntimeAnimatorController m_AnimationController;

    public WeaponType m_WeaponType;

    public WeaponSubType m_WeaponSubType;

    public WeaponMaterial m_WeaponMaterial;

    public IdleAnimOverride m_IdleAnimOverride;

    public int m_AmmoCapacity;

    [HideInInspector]
    public AkEventID m_ImpactSound;

    public AkEventID m_ImpactSoundOverride;

    public Transform m_BreakRoot;

    public GameObject m_Particles;

    public MagicParticle m_AttackParticle;

    public bool m_IsDetachAttackParticle;

    public bool m_IsPlayAttackParticleWhenDrop;

    public bool m_IsHideWeaponWhenDrop;

    public Transform m_ParticleTarget;

    public float m_DropWeaponVelScale = 0.5f;

    public BowStringRenderer m_BowStringRenderer;

    public AkLuteSoundID m_LuteHit;

    public AkLuteSoundID m_LuteMiss;

    public Transform m_HitTarget;

    public FTK_ragdollDeath.ID m_WeaponSize;

    private Vector3 m_HitTargetLastPos;

    [NonSerialized]
    public Vector3 m_HitTargetVel;

    private void Start()
    {
        if (m_HitTarget)
        {
            // Start runs after Awake, so this reads the child that Awake found.
            m_HitTargetLastPos = m_HitTarget.position;
        }
    }

    private void Update()
    {
        if (m_HitTarget)
        {
            // Raw velocity is blended 70% new and 30% previous. Moving 0.1 units in 0.02 s gives 5
            // units/s, so from rest the stored value becomes 3.5.
            Vector3 a = (m_HitTarget.position - m_HitTargetLastPos) / Time.deltaTime;
            m_HitTargetVel = a * 0.7f + m_HitTargetVel * 0.3f;
            m_HitTargetLastPos = m_HitTarget.position;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // Replaces any inspector value, and becomes null when no child named HIT_TARGET exists.
        m_HitTarget = base.transform.Find("HIT_TARGET");
        if (m_AttackParticle)
        {
            m_AttackParticle.gameObject.SetActive(false);
        }
        if (m_BreakRoot)
        {
            m_BreakRoot.gameObject.SetActive(false);
        }
    }

    public List<FTK_proficiencyTable.ID> GetProficiencyIDs()
    {
        // A null effect map yields an empty list.
        List<FTK_proficiencyTable.ID> list = new List<FTK_proficiencyTable.ID>();
        if (m_ProficiencyEffects != null)
        {
            foreach (ProficiencyID key in m_ProficiencyEffects.Keys)
            {
                // Keys are converted back to enum values from their stored names.
                list.Add(FTK_proficiencyTable.GetEnum(key.m_ID));
            }
        }
        return list;
    }

    public void Break(Vector3 _vel)
    {
        if (m_Particles)
        {
            FTKHub.Instance.m_ActiveDiorama.m_DioramaCleanup.Add(UnityEngine.Object.Instantiate(m_Particles, m_ParticleTarget.position, m_ParticleTarget.rotation));
        }
        BreakOff(m_BreakRoot, _vel);
        switch (m_WeaponMaterial)
        {
            case WeaponMaterial.Geneneric:
                AudioManager.Instance.AudioEvent("Play_com_wep_break");
                break;
            case WeaponMaterial.Glass:
                AudioManager.Instance.AudioEvent("Play_com_wep_break_glass");
                break;
        }
    }

    /// <summary>
    /// Works depth-first, so every descendant breaks off before its parent.
    /// </summary>
    private void BreakOff(Transform _t, Vector3 _vel)
    {
        float magnitude = _vel.magnitude;
        // Child 0 is taken repeatedly because each recursive call unparents it, which shrinks
        // childCount. Each child flies outward from the weapon's origin at its parent's speed.
        while (_t.childCount > 0)
        {
            Transform transform = _t.GetChild(0);
            Vector3 vector = transform.gameObject.transform.position - base.transform.position;
            vector.Normalize();
            BreakOff(transform, vector * magnitude);
        }
        _t.gameObject.SetActive(true);
        _t.SetParent(null);
        FTKHub.Instance.m_ActiveDiorama.m_DioramaCleanup.Add(_t.gameObject);
        // Every piece needs a Rigidbody. For example, speed 4 with a scale of 0.5 sends each piece
        // off at 2 units/s.
        Rigidbody component = _t.gameObject.GetComponent<Rigidbody>();
        component.isKinematic = false;
        component.velocity = _vel * m_DropWeaponVelScale;
    }

    public void CleanUp()
    {
    }
}
