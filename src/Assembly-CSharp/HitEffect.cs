/*
 * Plays the feedback for one hit on a character. That feedback is floating HUD text for damage,
 * critical hits and proficiency results, followed by particles and a sound. The flag picks which
 * half runs: Normal does both, TextOnly only the text, and ParticleOnly only the particles and
 * sound. Text goes through the target dummy's SpawnHudTextRPC. Particles are instantiated at the
 * character, or at the diorama's centre target for area attacks.
 */
using FullInspector;
using GridEditor;
using System.Collections.Generic;
using UnityEngine;

public class HitEffect : BaseBehavior
{
    public enum Flag
    {
        Normal,
        TextOnly,
        ParticleOnly
    }

    public HudTextManager.HudTextID m_DamageText;

    public WeaponAnimTriggerID m_AnimTrigger;

    public AkEventID m_SoundID = new AkEventID();

    public List<GameObject> m_Particles;

    public int m_CameraShakeLevel = -1;

    public void Play(CharacterEventListener _cel, DummyDamageInfo _ddi, Flag _flag = Flag.Normal, bool _showHud = true)
    {
        // Text needs damage info with positive damage or a harmless attack. A harmless attack
        // keeps empty damage text and the regular damage style.
        if (_ddi != null && (_ddi.m_Damage > 0 || _ddi.m_AttackResponse == CharacterDummy.AttackResponse.HarmlessAttack) && (_flag == Flag.Normal || _flag == Flag.TextOnly))
        {
            string damageText = string.Empty;
            HudTextManager.HudTextID hudTextID = HudTextManager.HudTextID.RegularDamage;
            // For example, 12 damage gives "-12". A crit picks the crit style ahead of the magic
            // style.
            if (_ddi.m_AttackResponse != CharacterDummy.AttackResponse.HarmlessAttack)
            {
                damageText = "-" + _ddi.m_Damage;
                if (_ddi.m_CritDamage > 0)
                {
                    hudTextID = HudTextManager.HudTextID.CritDamage;
                }
                else if (_ddi.m_DamageType == FTK_weaponStats2.DamageType.magic)
                {
                    hudTextID = HudTextManager.HudTextID.MagDamage;
                }
            }
            if (_ddi.m_CritDamage > 0)
            {
                // The critical label and the damage share one popup, with the label in upper case
                // on the first line.
                string critText = FTKHub.Localized<Google2u.TextMisc>("STR_HudCritical").ToUpper() + "\n";
                if (_showHud)
                {
                    _cel.m_Dummy.SpawnHudTextRPC(critText + damageText, null, hudTextID);
                }
            }
            else if (_ddi.m_Prof != FTK_proficiencyTable.ID.None && _ddi.m_ProfAffect)
            {
                // The proficiency triggered and affected the target, so damage and a separate
                // proficiency popup are both considered.
                FTK_proficiencyTable proficiency = FTK_proficiencyTableDB.Get(_ddi.m_Prof);
                string profText = proficiency.GetDisplayName().ToUpper();
                string profDetail = string.Empty;
                bool showProfText = true;
                if (_ddi.m_ProfHasAmount)
                {
                    // This damage popup is spawned regardless of _showHud.
                    _cel.m_Dummy.SpawnHudTextRPC(damageText, null, hudTextID, _ddi.m_Prof);
                    if (proficiency.m_ProficiencyPrefab)
                    {
                        // When the hit leaves the target at zero health, the proficiency popup is
                        // suppressed.
                        if (_ddi.m_NewHealth == 0)
                        {
                            showProfText = false;
                        }
                        switch (proficiency.m_ProficiencyPrefab.m_Category)
                        {
                            case ProficiencyBase.Category.Curse:
                            {
                                // The amount is read by category: a curse enum value, a focus
                                // change, gold stolen, or a stolen item id.
                                CharacterStats.CurseType curseType = (CharacterStats.CurseType)_ddi.m_ProficiencyAmount;
                                profDetail = FTKHub.Localized<Google2u.TextMisc>("STR_" + curseType.ToString().ToLower());
                                break;
                            }
                            case ProficiencyBase.Category.Focus:
                            {
                                // A positive amount uses the gain format; zero or a negative
                                // amount uses the lose format.
                                string format = ((_ddi.m_ProficiencyAmount > 0) ? FTKHub.Localized<Google2u.TextMisc>("STR_HudFocusGain") : FTKHub.Localized<Google2u.TextMisc>("STR_HudFocusLose"));
                                string amountText = _ddi.m_ProficiencyAmount.ToString();
                                profDetail = string.Format(format, amountText);
                                break;
                            }
                            case ProficiencyBase.Category.StealGold:
                            {
                                string format = FTKHub.Localized<Google2u.TextMisc>("STR_HudGoldSteal");
                                string amountText = _ddi.m_ProficiencyAmount.ToString();
                                profDetail = string.Format(format, amountText);
                                break;
                            }
                            case ProficiencyBase.Category.StealItem:
                            {
                                FTK_itembase.ID itemId = (FTK_itembase.ID)_ddi.m_ProficiencyAmount;
                                profDetail = "-" + FTKHub.Instance.GetItemDisplayName(itemId);
                                break;
                            }
                            default:
                                profDetail = _ddi.m_ProficiencyAmount.ToString();
                                break;
                        }
                    }
                    profText = profText + "\n" + profDetail;
                }
                else
                {
                    if (proficiency.m_ProficiencyPrefab)
                    {
                        if (_ddi.m_NewHealth == 0)
                        {
                            showProfText = false;
                        }
                        switch (proficiency.m_ProficiencyPrefab.m_Category)
                        {
                            case ProficiencyBase.Category.Focus:
                                profDetail = FTKHub.Localized<Google2u.TextMisc>("STR_HudNothing");
                                break;
                            case ProficiencyBase.Category.StealItem:
                            case ProficiencyBase.Category.StealGold:
                                profDetail = FTKHub.Localized<Google2u.TextMisc>("STR_HudNothingToSteal");
                                break;
                        }
                    }
                    else
                    {
                        // Without a prefab the damage text moves into the proficiency popup
                        // instead of appearing on its own.
                        _showHud = false;
                        profDetail = damageText;
                    }
                    // A newline and the detail are appended only when the category produced a
                    // detail.
                    profText += ((!string.IsNullOrEmpty(profDetail)) ? ("\n" + profDetail) : string.Empty);
                    if (_showHud)
                    {
                        _cel.m_Dummy.SpawnHudTextRPC(damageText, null, hudTextID, _ddi.m_Prof);
                    }
                }
                if (showProfText)
                {
                    _cel.m_Dummy.SpawnHudTextRPC(profText, null, HudTextManager.HudTextID.ProfDamage, _ddi.m_Prof);
                }
            }
            else if (_ddi.m_Prof != FTK_proficiencyTable.ID.None && _ddi.m_ProfSuccess && !_ddi.m_ProfAffect && !_ddi.m_ProfImmune && _ddi.m_NewHealth > 0)
            {
                // The proficiency succeeded but had no effect on a living, non-immune target.
                // Damage shows regardless of _showHud, and a no-effect note follows when the
                // proficiency has a prefab and the HUD is on.
                _cel.m_Dummy.SpawnHudTextRPC(damageText, null, hudTextID);
                FTK_proficiencyTable proficiency = FTK_proficiencyTableDB.Get(_ddi.m_Prof);
                if (proficiency.m_ProficiencyPrefab != null)
                {
                    string noEffectText = FTKHub.Localized<Google2u.TextMisc>("STR_HudNoEffect");
                    if (_showHud)
                    {
                        _cel.m_Dummy.SpawnHudTextRPC(noEffectText, null, HudTextManager.HudTextID.RegularDamage);
                    }
                }
            }
            else if (_showHud)
            {
                _cel.m_Dummy.SpawnHudTextRPC(damageText, null, hudTextID);
            }
        }
        // Only TextOnly returns here, skipping the particles and sound.
        if (_flag != Flag.Normal && _flag != Flag.ParticleOnly)
        {
            return;
        }
        Vector3 position = _cel.transform.position;
        // Area attacks play at the diorama's centre target: the enemy centre when the dummy has no
        // overworld character, otherwise the player centre. Null damage info keeps the character's
        // own position.
        if (_ddi != null && _ddi.m_IsAOE)
        {
            Diorama activeDiorama = FTKHub.Instance.m_ActiveDiorama;
            position = ((!_cel.m_Dummy.m_CharacterOverworld) ? activeDiorama.GetCenterTargetEnemy().position : activeDiorama.GetCenterTargetPlayer().position);
        }
        foreach (GameObject particle in m_Particles)
        {
            Object.Instantiate(particle, position, _cel.transform.rotation);
        }
        // An event id of zero means no sound is posted.
        if (m_SoundID.m_EventID != 0)
        {
            _cel.AudioEvent(m_SoundID);
        }
    }
}
