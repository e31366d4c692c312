/*
 * Shows the combat details of a weapon item: skill slot icons, maximum damage and its type, attack
 * names with property icons, and any stat modifier tied to the weapon. Attack names come from
 * proficiency IDs read once per weapon from its prefab and cached statically, and
 * uiWeaponExtraDetail reads the same cache through GetWeaponProfIDs. When the weapon has a regular
 * attack, a None ID is placed first to stand for it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using GridEditor;

public class uiWeaponDetail : MonoBehaviour
{
    public GameObject m_SkillIconGrid;
    public GameObject m_TwoHandedIcon;
    public GameObject m_BreakableIcon;
    public GameObject m_NoFocusIcon;
    public GameObject m_AoeIcon;
    public GameObject m_SplashIcon;
    public GameObject m_SingleTargetIcon;
    public GameObject m_PierceAttackIcon;
    public GameObject m_HeavyAttackIcon;
 
    public Text m_WeaponDamage;
    public Text m_WeaponDamageType;
    public Text m_WeaponStatDisplay;

    /// <summary>
    /// Shared by every instance and keyed by enum item ID; lists are handed out directly, so
    /// callers copy them before changing them.
    /// </summary>
    static Dictionary<FTK_itembase.ID, List<FTK_proficiencyTable.ID>> m_WeaponProfLookUp = new Dictionary<FTK_itembase.ID, List<FTK_proficiencyTable.ID>>();

    public virtual void ShowWeapon(FTK_itembase _itemInfo)
    {      
        gameObject.SetActive(true);
        // The cast throws InvalidCastException if the item is not an FTK_weaponStats2.
        FTK_weaponStats2 weapon = (FTK_weaponStats2)_itemInfo;
        GenerateSkillIcons(m_SkillIconGrid, weapon._skilltest, weapon._slots);

        m_WeaponDamage.text = weapon._maxdmg.ToString();

        // Only physical and magic set the type label and colour; any other damage type leaves both
        // as they were.
        if (weapon._dmgtype == FTK_weaponStats2.DamageType.physical)
        {
            m_WeaponDamageType.text = FTKHub.Localized<Google2u.TextMisc>("STR_charModPhysicalDamage");
            m_WeaponDamage.color = Color.white;
        }
        else if (weapon._dmgtype == FTK_weaponStats2.DamageType.magic)
        {
            m_WeaponDamageType.text = FTKHub.Localized<Google2u.TextMisc>("STR_charModMagicDamage");
            m_WeaponDamage.color = VisualParams.Instance.m_ColorTints.m_MagDamageColor;
        }

        m_BreakableIcon.SetActive(weapon.m_CanBreak);
        m_TwoHandedIcon.SetActive(weapon.m_ObjectSlot == FTK_itembase.ObjectSlot.twoHands);
        m_NoFocusIcon.SetActive(weapon.m_NoFocus);
        // Icons are reset here before the proficiency loop, which may turn Aoe, Splash or
        // single-target on again.
        m_SingleTargetIcon.SetActive(!weapon.m_NoRegularAttack);
        m_AoeIcon.SetActive(false);
        m_SplashIcon.SetActive(false);

        string attackStr = string.Empty;
        string bonusStr = string.Empty;

        // Copied so inserting the regular-attack marker does not change the cached list.
        List<FTK_proficiencyTable.ID> profIDList = new List<FTK_proficiencyTable.ID>(GetWeaponProfIDs(weapon));
        if(!weapon.m_NoRegularAttack)
        {
            profIDList.Insert(0, FTK_proficiencyTable.ID.None);
        }

        bool heavyAttackIconShow = false;
        bool pierceAttackIconShow = false;
        for (int i = 0; i < profIDList.Count; ++i)
        {
            FTK_proficiencyTable profTable = null;
            // The None marker stands for the regular attack and uses the weapon's own display
            // text; having no proficiency table, it sets no icons.
            if(profIDList[i] == FTK_proficiencyTable.ID.None)
            {
                attackStr += weapon.GetAttackDisplay();
            }
            else
            {
                attackStr += FTK_proficiencyTableDB.GetDB().GetEntry(profIDList[i]).GetDisplayTitle();
                profTable = FTK_proficiencyTableDB.Get(profIDList[i]);
            }

            // A comma goes between names but not after the last, giving "A, B, C".
            if(i < profIDList.Count - 1)
            {
                attackStr += ", ";
            }

            // Proficiencies aimed at friendly targets add no attack icons.
            if(profTable != null && !profTable.m_TargetFriendly)
            {
                switch (profTable.m_Target)
                {
                    case CharacterDummy.TargetType.Aoe:
                        m_AoeIcon.SetActive(true);
                        break;
                    case CharacterDummy.TargetType.Splash:
                        m_SplashIcon.SetActive(true);
                        break;
                    case CharacterDummy.TargetType.None:
                        m_SingleTargetIcon.SetActive(true);
                        break;
                }

                // Any offensive proficiency with a damage multiplier above 1, such as 1.5, turns
                // on the heavy-attack icon; one that ignores armour turns on the pierce icon.
                if(profTable.m_DmgMultiplier > 1.0f)
                {
                    heavyAttackIconShow = true;
                }

                if(profTable.m_IgnoresArmor)
                {
                    pierceAttackIconShow = true;
                }
            }
        }
        m_HeavyAttackIcon.SetActive(heavyAttackIconShow);
        m_PierceAttackIcon.SetActive(pierceAttackIconShow);

        Color proficiencyColor = VisualParams.Instance.m_ColorTints.m_CharacterModTypeColor[FTK_characterModifier.ModType.Proficiency];
        attackStr = FTKUI.GetKeyInfoRichText(proficiencyColor, false, attackStr);

        // The stat modifier is looked up by the weapon's string ID, so it appears only when the
        // modifier database has an entry under that same ID.
        if (FTK_characterModifierDB.GetDB().IsContainID(weapon.m_ID))
        {
            FTK_characterModifier charMod = FTK_characterModifierDB.GetDB().GetEntryByStringID(weapon.m_ID);
            bonusStr = FTK_characterModifier.GetModDisplay(charMod, true);
            bonusStr = FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_CharacterModTypeColor[FTK_characterModifier.ModType.StatMod], false, bonusStr);
        }

        m_WeaponStatDisplay.text = attackStr + "\n" + bonusStr + "\n";
    }

    /// <summary>
    /// Shows _slots icons in _grid, each using the sprite named after the skill plus Bold. Child
    /// images, inactive ones included, are reused in order, extra ones are cloned from the first,
    /// and found images past the last shown index are hidden; with 3 images and 2 slots the third
    /// is hidden, and with 5 slots two clones are added.
    /// </summary>
    public static void GenerateSkillIcons(GameObject _grid, FTK_weaponStats2.SkillType _skill, int _slots)
    {
        _grid.SetActive(true);
        Image[] slots = _grid.GetComponentsInChildren<Image>(true);
        int lastIndex = 0;
        for (int i = 0; i < _slots; ++i)
        {
            Image skillSlot = null;
            if (i < slots.Length)
                skillSlot = slots[i];
            else
            {
                skillSlot = GameObject.Instantiate(slots[0]);
                skillSlot.transform.SetParent(_grid.transform, false);
            }
            skillSlot.gameObject.SetActive(true);
            skillSlot.sprite = FTKUI.Instance.GetSlotIconSprite(_skill.ToString() + "Bold");
            lastIndex = i;
        }

        for (int i = lastIndex + 1; i < slots.Length; ++i)
            slots[i].gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the cached list itself, building it on the first request for each weapon.
    /// </summary>
    public static List<FTK_proficiencyTable.ID> GetWeaponProfIDs(FTK_weaponStats2 _weapon)
    {
        FTK_itembase.ID enumID = FTK_itembase.GetEnum(_weapon.m_ID);
        if (!m_WeaponProfLookUp.ContainsKey(enumID))
        {
            // On a cache miss the prefab is instantiated only to read the IDs from its Weapon
            // component, then destroyed; Unity carries out Destroy at the end of the frame.
            GameObject weapGo = GameObject.Instantiate(_weapon._prefab);
            Weapon profSource = weapGo.GetComponentInChildren<Weapon>();
            m_WeaponProfLookUp[enumID] = profSource.GetProficiencyIDs();
            GameObject.Destroy(weapGo);
        }
        return m_WeaponProfLookUp[enumID];
    }
}
