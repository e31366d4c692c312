/*
 * Fills a weapon card header: tints the listed UI in the rarity colour, sets the item icon, rarity
 * label and localized name, then lists one proficiency row per attack. The rows follow
 * uiWeaponDetail's cached proficiency IDs, with a leading None for the regular attack when the
 * weapon has one.
 */
using GridEditor;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class uiWeaponExtraDetail : MonoBehaviour
{
    public List<GameObject> m_TintUI;
    public Text m_ItemTitle;
    public Text m_ItemRarityDisplay;
    public Image m_ItemIcon;
    public RectTransform m_ProfGrid;
    public uiItemCardProficiency m_ProfEntryMaster;

    public void ShowWeapon(FTK_itembase _itemInfo)
    {
        // The tint uses the item's own rarity entry, before the fallback to common below.
        Color rarityColor = FTK_itemRarityLevelDB.GetDB().GetEntry(_itemInfo.m_ItemRarity).m_Color;
        FTKUI.TintUi(rarityColor, m_TintUI);

        FTK_itembase.ID itemEnumID = FTK_itembase.GetEnum(_itemInfo.m_ID);
        m_ItemIcon.sprite = (Sprite)FTKHub.Instance.m_ItemIconTable[itemEnumID];

        FTK_itemRarityLevel.ID raritylvlID = _itemInfo.m_ItemRarity;
        // An unassigned rarity only logs and falls back to common for the label text and its
        // lookup.
        if (raritylvlID == FTK_itemRarityLevel.ID.None)
        {
            Debug.Log(_itemInfo.m_ID + " has no rarity assigned, using Common. Please assign this item a rarity in GridEditor");
            raritylvlID = FTK_itemRarityLevel.ID.common;
        }
        string rarityDisplay = FTKHub.Localized<Google2u.TextMisc>(FTK_itemRarityLevelDB.GetDB().GetEntry(raritylvlID).m_Display);
        m_ItemRarityDisplay.text = rarityDisplay.ToUpper();
        m_ItemRarityDisplay.color = rarityColor;

        m_ItemTitle.text = _itemInfo.GetLocalizedName();

        GenerateProfDetails(_itemInfo);
    }

    void GenerateProfDetails(FTK_itembase _itemInfo)
    {
        FTK_weaponStats2 weapon = (FTK_weaponStats2)_itemInfo;

        // Copied so the inserted None does not change uiWeaponDetail's cache.
        List<FTK_proficiencyTable.ID> profIDList = new List<FTK_proficiencyTable.ID>(uiWeaponDetail.GetWeaponProfIDs(weapon));
        if (!weapon.m_NoRegularAttack)
        {
            profIDList.Insert(0, FTK_proficiencyTable.ID.None);
        }


        
        // Existing rows, inactive ones included, are reused in order, extra rows are cloned from
        // m_ProfEntryMaster, and found rows after the last one used are hidden.
        uiItemCardProficiency[] entryList = m_ProfGrid.GetComponentsInChildren<uiItemCardProficiency>(true);
        int lastIndex = 0;
        for (int i = 0; i < profIDList.Count; ++i)
        {
            uiItemCardProficiency entry = null;
            if (i < entryList.Length)
                entry = entryList[i];
            else
            {
                entry = GameObject.Instantiate(m_ProfEntryMaster);
                entry.transform.SetParent(m_ProfGrid.transform, false);
            }
            entry.gameObject.SetActive(true);
            entry.Show(weapon, profIDList[i]);
            lastIndex = i;
        }

        for (int i = lastIndex + 1; i < entryList.Length; ++i)
            entryList[i].gameObject.SetActive(false);
    }
}
