/*
 * Looks up item entries by the item ID enum and answers two queries over item data. Lookups work
 * as in the weapon table: GetIntFromID returns -1 when parsing throws, and GetEntry logs and
 * returns null on ArgumentException. IsItemUnlocked consults the lore item table, and
 * GetAllItemsOfTypes filters this table's own entries by object type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace GridEditor
{
    public class FTK_itemsDB : GEDataArray<FTK_items>
    {
        public override int GetIntFromID(string _id)
        {
            try
            {
                return (int)Enum.Parse(typeof(FTK_itembase.ID), _id, true);
            }
            catch (ArgumentException)
            {
                return -1;
            }
        }

        public bool IsContain(FTK_itembase.ID _enumID)
        {
            return IsContainInt((int)_enumID);
        }

        public new FTK_items GetEntry(FTK_itembase.ID _enumID)
        {
            try
            {
                return GetEntryByInt((int)_enumID);
            }
            catch (ArgumentException)
            {
                Debug.LogWarning(_enumID.ToString() + " - not found in FTK_itemsDB");
                return null;
            }
        }

        public static FTK_items Get(FTK_itembase.ID _id)
        {
            return TableManager.Instance.Get<FTK_itemsDB>().GetEntry(_id);
        }
        public static FTK_items Get(string _s)
        {
            return TableManager.Instance.Get<FTK_itemsDB>().GetEntry(FTK_itembase.GetEnum(_s));
        }

        public static FTK_itemsDB GetDB()
        {
            return TableManager.Instance.Get<FTK_itemsDB>();
        }

        /// <summary>
        /// Only lore entries in the items category are checked, and the first one whose m_UnlockID,
        /// cast to the item enum, matches decides the result through IsUnlock. An item with no such
        /// entry counts as unlocked.
        /// </summary>
        public bool IsItemUnlocked(FTK_itembase.ID _item)
        {
            foreach (FTK_loreItem il in FTK_loreItemDB.GetDB().m_Array)
            {
                if (il.m_Category == FTK_loreCategory.ID.items)
                {
                    FTK_itembase.ID loreItem = (FTK_itembase.ID)il.m_UnlockID;
                    if (loreItem == _item)
                    {
                        return il.IsUnlock();
                    }
                }
            }
            return true;
        }

        //get all items
        public List<FTK_itembase.ID> GetAllItemsOfTypes (List<FTK_itembase.ObjectType> _types)
        {
            List<FTK_itembase.ID> items = new List<FTK_itembase.ID>();

            foreach (FTK_itembase item in m_Array)
            {
                // If the type of this item is included in our list of item types to search, add it to our list of items
                if (_types.Contains(item.m_ObjectType))
                {
                    // Stored string IDs go back through GetEnum, so one that fails to parse is
                    // added as ID.None after a warning. Results follow m_Array order, and an empty
                    // type list gives an empty list.
                    items.Add(FTK_itembase.GetEnum(item.m_ID));
                }
            }
            return items;
        }
    }

}
