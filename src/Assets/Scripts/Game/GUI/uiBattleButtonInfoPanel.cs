/*
 * Fills a tooltip-style panel for a battle action with up and down markers for accuracy and
 * damage, and labels the damage as physical or magic. Awake centres the two roots, sets the
 * accuracy title, and caches the RectTransform of every LayoutGroup under the panel, inactive ones
 * included. SetDisplay first hides every marker and then turns markers back on from the
 * character's curses, poison, proficiency and damage modifier. It finishes by rebuilding the
 * cached layouts so the toggled icons are laid out at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiBattleButtonInfoPanel : MonoBehaviour
{
    private void Awake()
    {
        this.m_ACCRoot.transform.localPosition = Vector3.zero;
        this.m_DMGRoot.transform.localPosition = Vector3.zero;
        this.m_ACCTitle.text = FTKHub.Localized<Google2u.TextMisc>("STR_perSlotACC");
        LayoutGroup[] componentsInChildren = base.GetComponentsInChildren<LayoutGroup>(true);
        this.m_AllLayoutGroupRects = new RectTransform[componentsInChildren.Length];
        for (int i = 0; i < componentsInChildren.Length; i++)
        {
            this.m_AllLayoutGroupRects[i] = componentsInChildren[i].GetComponent<RectTransform>();
        }
    }

    public void SetDisplay(CharacterOverworld _cow, GridEditor.FTK_weaponStats2.SkillType _skill, GridEditor.FTK_weaponStats2.DamageType _dmgType, GridEditor.FTK_proficiencyTable.ID _prof, uiBattleButton _battleButton)
    {
        this.m_DMGGenericUp.SetActive(false);
        this.m_DMGGenericDown.SetActive(false);
        this.m_ACCCurseDown.SetActive(false);
        this.m_ACCPoisonDown.SetActive(false);
        this.m_ACCGenericDown.SetActive(false);
        // A curse tied to the action's skill shows both the specific curse icon and the generic
        // accuracy-down marker.
        if (_cow.m_CharacterStats.HasCurse(FTKUI.Instance.m_SkillCurseAssociation[_skill]))
        {
            this.m_ACCCurseDown.SetActive(true);
            this.m_ACCGenericDown.SetActive(true);
            this.m_ACCCurseDown.GetComponent<Image>().sprite = FTKUI.Instance.m_CurseIcons[FTKUI.Instance.m_SkillCurseAssociation[_skill]];
        }
        if (_prof != GridEditor.FTK_proficiencyTable.ID.None)
        {
            GridEditor.FTK_proficiencyTable entry = GridEditor.FTK_proficiencyTableDB.GetDB().GetEntry(_prof);
            // Only a multiplier above 1 counts as a boost; lower multipliers show nothing.
            if (entry.m_DmgMultiplier > 1f)
            {
                this.m_DMGGenericUp.SetActive(true);
            }
        }
        if (_cow.m_CurrentDummy.AttackDmgMod != 0f)
        {
            if (_cow.m_CurrentDummy.AttackDmgMod > 0f)
            {
                this.m_DMGGenericUp.SetActive(true);
            } else
            {
                // A negative modifier overrides an earlier boost: a 1.5 proficiency multiplier
                // turns the up marker on, then a mod of -0.2 turns it off and shows the down
                // marker.
                this.m_DMGGenericUp.SetActive(false);
                this.m_DMGGenericDown.SetActive(true);
            }
        }
        if (_cow.m_CharacterStats.m_PoisonLvl > 0)
        {
            this.m_ACCPoisonDown.SetActive(true);
            this.m_ACCGenericDown.SetActive(true);
        }
        if (_dmgType == GridEditor.FTK_weaponStats2.DamageType.physical)
        {
            this.m_DamageValue.color = Color.white;
            this.m_DamageTitle.text = FTKHub.Localized<Google2u.TextMenu>("STR_battleButtonsPhysDmg");
        } else
        {
            this.m_DamageValue.color = VisualParams.Instance.m_ColorTints.m_MagDamageColor;
            this.m_DamageTitle.text = FTKHub.Localized<Google2u.TextMenu>("STR_battleButtonsMagDmg");
        }
        // The layouts are rebuilt in the same frame because the markers just switched on or off
        // change the panel's sizes.
        foreach (RectTransform rectTransform in this.m_AllLayoutGroupRects)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
        }
    }

    public Text[] m_Description;

    public Text m_DamageValue;

    public Text m_DamageTitle;

    public Text m_ACCValue;

    public Text m_ACCTitle;

    public GameObject m_ACCRoot;

    public GameObject m_DMGRoot;

    public GameObject m_ACCPoisonDown;

    public GameObject m_ACCCurseDown;

    public GameObject m_ACCGenericDown;

    public GameObject m_DMGGenericUp;

    public GameObject m_DMGGenericDown;

    public RectTransform[] m_AllLayoutGroupRects;
}
