/*
 * Looks up weapon stat entries by the item ID enum. GetIntFromID turns a name into its enum
 * integer, ignoring case, and returns -1 (the value of ID.None) when parsing throws. The static
 * Get overloads fetch this table from TableManager and call GetEntry, which logs a warning and
 * returns null when GetEntryByInt throws ArgumentException.
 */
using System;
using UnityEngine;
namespace GridEditor
{
    public class FTK_weaponStats2DB : GEDataArray<FTK_weaponStats2>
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

        public new FTK_weaponStats2 GetEntry(FTK_itembase.ID _enumID)
        {
            try
            {
                return GetEntryByInt((int)_enumID);
            }
            catch (ArgumentException)
            {
                Debug.LogWarning(_enumID.ToString() + " - not found in FTK_weaponStats2DB");
                return null;
            }
        }
        public static FTK_weaponStats2 Get(FTK_itembase.ID _id)
        {
            return TableManager.Instance.Get<FTK_weaponStats2DB>().GetEntry(_id);
        }
        public static FTK_weaponStats2 Get(string _s)
        {
            // An unknown name becomes ID.None through GetEnum and then takes the same GetEntry
            // path.
            return TableManager.Instance.Get<FTK_weaponStats2DB>().GetEntry(FTK_itembase.GetEnum(_s));
        }

        public static FTK_weaponStats2DB GetDB()
        {
            return TableManager.Instance.Get<FTK_weaponStats2DB>();
        }
    }
}
