/*
 * Turns a character's current state into the visibility of a fixed set of HUD status icons.
 * SetStatusIcons reads poison level, curses, ghost state and immunities from the character's stats
 * on every call. It then reads combat buffs, debuffs and conditions from the character's current
 * dummy, but only while that dummy exists and the stats say the character is in combat. Each icon
 * is shown or hidden by activating its GameObject, and the component keeps no state beyond its
 * icon references, so calls need no particular order.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiPlayerMainHudStatus : MonoBehaviour
{
    /// <summary>
    /// Every Image here is assigned in the Inspector; SetStatusIcons toggles its GameObject, so an
    /// unassigned one makes that call throw.
    /// </summary>
    public Image m_GhostIcon;

    public Image m_ResilientIcon;

    /// <summary>
    /// Up and down icons come in pairs driven by the sign of one modifier: positive shows the up
    /// icon, negative shows the down icon, and exactly zero shows neither.
    /// </summary>
    public Image m_EvadeUp;

    public Image m_EvadeDown;

    public Image m_ResistUp;

    public Image m_ResistDown;

    public Image m_ArmorUp;

    public Image m_ArmorDown;

    public Image m_SpeedUp;

    public Image m_SpeedDown;

    public Image m_AttackUp;

    public Image m_AttackDown;

    public Image m_Confused;

    public Image m_Burning;

    public Image m_Frozen;

    public Image m_Shocked;

    public Image m_Bleeding;

    public Image m_Stunned;

    public Image m_DeathMark;

    public Image m_Scared;

    public Image m_Acid;

    public Image m_Entangled;

    public Image m_wet;

    /// <summary>
    /// Poison uses three stacked icons, one per poison level, rather than a single icon.
    /// </summary>
    public Image m_PoisonIcon1;

    public Image m_PoisonIcon2;

    public Image m_PoisonIcon3;

    public Image m_UnluckyIcon;

    public Image m_FeebleIcon;

    public Image m_ClumsyIcon;

    public Image m_FoolishIcon;

    public Image m_UnwellIcon;

    public Image m_BlindIcon;

    public Image m_LethargicIcon;

    /// <summary>
    /// Immunity icons, refreshed from the character's stats whether or not the character is in
    /// combat.
    /// </summary>
    public Image m_AmbushImmunityIcon;

    public Image m_BleedImmunityIcon;

    public Image m_ConfuseImmunityIcon;

    public Image m_CurseImmunityIcon;

    public Image m_DeathmarkImmunityIcon;

    public Image m_FireImmunityIcon;

    public Image m_FreezeImmunityIcon;

    public Image m_PoisonImmunityIcon;

    public Image m_ScareImmunityIcon;

    public Image m_ShockImmunityIcon;

    public Image m_StealImmunityIcon;

    public Image m_StunImmunityIcon;

    public Image m_AcidImmunityIcon;

    public Image m_WetImmunityIcon;

    public uiPlayerMainHudStatus()
    {
    }

    /// <summary>
    /// Expects a non-null character with stats. Each icon's visibility is recomputed from current
    /// state on every call, so a repeat call simply overwrites the previous result.
    /// </summary>
    public void SetStatusIcons(CharacterOverworld _cow)
    {
        // The thresholds stack the poison icons: level 0 shows none, level 2 shows icons 1 and 2,
        // and any level of 3 or above shows all three.
        this.m_PoisonIcon1.gameObject.SetActive(_cow.m_CharacterStats.m_PoisonLvl > 0);
        this.m_PoisonIcon2.gameObject.SetActive(_cow.m_CharacterStats.m_PoisonLvl > 1);
        this.m_PoisonIcon3.gameObject.SetActive(_cow.m_CharacterStats.m_PoisonLvl > 2);
        this.m_UnluckyIcon.gameObject.SetActive(_cow.m_CharacterStats.HasCurse(CharacterStats.CurseType.Unlucky));
        this.m_BlindIcon.gameObject.SetActive(_cow.m_CharacterStats.HasCurse(CharacterStats.CurseType.Blind));
        this.m_ClumsyIcon.gameObject.SetActive(_cow.m_CharacterStats.HasCurse(CharacterStats.CurseType.Clumsy));
        this.m_LethargicIcon.gameObject.SetActive(_cow.m_CharacterStats.HasCurse(CharacterStats.CurseType.Lethargic));
        this.m_UnwellIcon.gameObject.SetActive(_cow.m_CharacterStats.HasCurse(CharacterStats.CurseType.Unwell));
        this.m_FoolishIcon.gameObject.SetActive(_cow.m_CharacterStats.HasCurse(CharacterStats.CurseType.Foolish));
        this.m_FeebleIcon.gameObject.SetActive(_cow.m_CharacterStats.HasCurse(CharacterStats.CurseType.Feeble));
        this.m_GhostIcon.gameObject.SetActive(_cow.m_CharacterStats.IsGhost);
        // Ambush immunity reads a stats flag directly, while the others query HasImmunity by
        // category. Several categories differ from the icon names: freeze reads Ice, shock reads
        // Lightning, steal reads StealGold, deathmark reads Death and wet reads Water.
        this.m_AmbushImmunityIcon.gameObject.SetActive(_cow.m_CharacterStats.m_ImmuneAmbush);
        this.m_BleedImmunityIcon.gameObject.SetActive(_cow.m_CharacterStats.HasImmunity(ProficiencyBase.Category.Bleed));
        this.m_ConfuseImmunityIcon.gameObject.SetActive(_cow.m_CharacterStats.HasImmunity(ProficiencyBase.Category.Confuse));
        this.m_CurseImmunityIcon.gameObject.SetActive(_cow.m_CharacterStats.HasImmunity(ProficiencyBase.Category.Curse));
        this.m_DeathmarkImmunityIcon.gameObject.SetActive(_cow.m_CharacterStats.HasImmunity(ProficiencyBase.Category.Death));
        this.m_FireImmunityIcon.gameObject.SetActive(_cow.m_CharacterStats.HasImmunity(ProficiencyBase.Category.Fire));
        this.m_FreezeImmunityIcon.gameObject.SetActive(_cow.m_CharacterStats.HasImmunity(ProficiencyBase.Category.Ice));
        this.m_PoisonImmunityIcon.gameObject.SetActive(_cow.m_CharacterStats.HasImmunity(ProficiencyBase.Category.Poison));
        this.m_ScareImmunityIcon.gameObject.SetActive(_cow.m_CharacterStats.HasImmunity(ProficiencyBase.Category.Scare));
        this.m_ShockImmunityIcon.gameObject.SetActive(_cow.m_CharacterStats.HasImmunity(ProficiencyBase.Category.Lightning));
        this.m_StealImmunityIcon.gameObject.SetActive(_cow.m_CharacterStats.HasImmunity(ProficiencyBase.Category.StealGold));
        this.m_StunImmunityIcon.gameObject.SetActive(_cow.m_CharacterStats.HasImmunity(ProficiencyBase.Category.Stunned));
        this.m_AcidImmunityIcon.gameObject.SetActive(_cow.m_CharacterStats.HasImmunity(ProficiencyBase.Category.Acid));
        this.m_WetImmunityIcon.gameObject.SetActive(_cow.m_CharacterStats.HasImmunity(ProficiencyBase.Category.Water));
        // The dummy test uses Unity's object truth check, so a destroyed dummy counts as missing.
        // Both a live dummy and the in-combat flag are required before any dummy value is read.
        if (_cow.m_CurrentDummy && _cow.m_CharacterStats.m_IsInCombat)
        {
            this.m_ResilientIcon.gameObject.SetActive(_cow.m_CurrentDummy.IsResistDeath);
            // Example: an EvadeMod of -0.2 shows EvadeDown and hides EvadeUp, while 0 hides both.
            this.m_EvadeUp.gameObject.SetActive(_cow.m_CurrentDummy.EvadeMod > 0f);
            this.m_EvadeDown.gameObject.SetActive(_cow.m_CurrentDummy.EvadeMod < 0f);
            this.m_ArmorUp.gameObject.SetActive(_cow.m_CurrentDummy.ArmorMod > 0);
            this.m_ArmorDown.gameObject.SetActive(_cow.m_CurrentDummy.ArmorMod < 0);
            this.m_ResistUp.gameObject.SetActive(_cow.m_CurrentDummy.ResistMod > 0);
            this.m_ResistDown.gameObject.SetActive(_cow.m_CurrentDummy.ResistMod < 0);
            this.m_SpeedUp.gameObject.SetActive(_cow.m_CurrentDummy.QuicknessMod > 0f);
            this.m_SpeedDown.gameObject.SetActive(_cow.m_CurrentDummy.QuicknessMod < 0f);
            this.m_AttackUp.gameObject.SetActive(_cow.m_CurrentDummy.AttackDmgMod > 0f);
            this.m_AttackDown.gameObject.SetActive(_cow.m_CurrentDummy.AttackDmgMod < 0f);
            // Condition icons mirror the dummy's boolean flags one to one.
            this.m_Bleeding.gameObject.SetActive(_cow.m_CurrentDummy.Bleed);
            this.m_Frozen.gameObject.SetActive(_cow.m_CurrentDummy.Frozen);
            this.m_Shocked.gameObject.SetActive(_cow.m_CurrentDummy.Shocked);
            this.m_Stunned.gameObject.SetActive(_cow.m_CurrentDummy.Stunned);
            this.m_DeathMark.gameObject.SetActive(_cow.m_CurrentDummy.DeathMarked);
            this.m_Confused.gameObject.SetActive(_cow.m_CurrentDummy.Confused);
            this.m_Scared.gameObject.SetActive(_cow.m_CurrentDummy.Scared);
            this.m_Burning.gameObject.SetActive(_cow.m_CurrentDummy.Burning);
            this.m_Acid.gameObject.SetActive(_cow.m_CurrentDummy.Acid);
            this.m_Entangled.gameObject.SetActive(_cow.m_CurrentDummy.Entangled);
            this.m_wet.gameObject.SetActive(_cow.m_CurrentDummy.Wet);
        }
        else
        {
            // Without a live dummy or outside combat, each icon from the resilient icon through
            // the entangled icon is switched off instead of read.
            this.m_ResilientIcon.gameObject.SetActive(false);
            this.m_EvadeUp.gameObject.SetActive(false);
            this.m_EvadeDown.gameObject.SetActive(false);
            this.m_ArmorUp.gameObject.SetActive(false);
            this.m_ArmorDown.gameObject.SetActive(false);
            this.m_ResistUp.gameObject.SetActive(false);
            this.m_ResistDown.gameObject.SetActive(false);
            this.m_SpeedUp.gameObject.SetActive(false);
            this.m_SpeedDown.gameObject.SetActive(false);
            this.m_AttackUp.gameObject.SetActive(false);
            this.m_AttackDown.gameObject.SetActive(false);
            this.m_Bleeding.gameObject.SetActive(false);
            this.m_Frozen.gameObject.SetActive(false);
            this.m_Shocked.gameObject.SetActive(false);
            this.m_Stunned.gameObject.SetActive(false);
            this.m_DeathMark.gameObject.SetActive(false);
            this.m_Confused.gameObject.SetActive(false);
            this.m_Scared.gameObject.SetActive(false);
            this.m_Burning.gameObject.SetActive(false);
            this.m_Acid.gameObject.SetActive(false);
            this.m_Entangled.gameObject.SetActive(false);
        }
    }
}
