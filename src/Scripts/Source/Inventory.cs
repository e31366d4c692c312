/*
 * Unity component that keeps item-ID-to-count tables for backpack, belt, equipable, left-hand and
 * right-hand slots; both hand checks answer false in every case.
 */
using UnityEngine;
using System.Collections.Generic;
using GridEditor;
public class Inventory : MonoBehaviour
{
    public Dictionary<GridEditor.FTK_itembase.ID, int> m_BackpackItemCounts;
    public Dictionary<GridEditor.FTK_itembase.ID, int> m_BeltItemCounts;
    public Dictionary<GridEditor.FTK_itembase.ID, int> m_EquipableItemCounts;
    public Dictionary<GridEditor.FTK_itembase.ID, int> m_LeftHandItemCounts;
    public Dictionary<GridEditor.FTK_itembase.ID, int> m_RightHandItemCounts;
    /// <summary>
    /// Returns false for any weapon; the argument is never read.
    /// </summary>
    public bool CanHandsHoldWeapon(FTK_weaponStats2 _weaponInfo)
    {
        bool hand1Free = false;
        return hand1Free;
    }
    /// <summary>
    /// Likewise always returns false.
    /// </summary>
    public bool CanHoldShield()
    {
        bool hand1Free = false;
        return hand1Free;
    }
}
