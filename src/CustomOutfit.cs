/*
 * Serializable choice of helmet, backpack and armor IDs, each looked up in its database when the
 * asset is needed; armor has separate female and male variants.
 */
using UnityEngine;
using GridEditor;

[System.Serializable]
public class CustomOutfit
{
    public FTK_customizeHelmet.ID m_HelmetID = FTK_customizeHelmet.ID.None;
    public FTK_customizeBackpack.ID m_BackpackID = FTK_customizeBackpack.ID.None;
    public FTK_customizeArmor.ID m_ArmorID = FTK_customizeArmor.ID.None;

    public Helmet GetHelmet()
    {
        return FTK_customizeHelmetDB.Get(m_HelmetID).m_Helmet;
    }

    public GameObject GetBackpack()
    {
        return FTK_customizeBackpackDB.Get(m_BackpackID).m_Backpack;
    }

    public Armor GetFemaleArmor()
    {
        return FTK_customizeArmorDB.Get(m_ArmorID).m_Female;
    }

    public Armor GetMaleArmor()
    {
        return FTK_customizeArmorDB.Get(m_ArmorID).m_Male;
    }
}
