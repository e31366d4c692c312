/*
 * Declares the data record for a quest delivery slot, which names one item by its FTK_itembase.ID.
 * It also declares the table that holds these records, with name-to-int conversion and enum or
 * string lookups through the shared TableManager instance.
 */
using System;
using UnityEngine;

namespace GridEditor
{
    [Serializable]
    public class FTK_questDelivery : GEDataBase
    {
        /// <summary>
        /// Values 0 to 7 are the int keys GetEntry passes to the inherited lookup; None is -1,
        /// matching the failure result of GetIntFromID.
        /// </summary>
        public enum ID : int
        {
            None = -1,
            item0 = 0,
            item1 = 1,
            item2 = 2,
            item3 = 3,
            item4 = 4,
            item5 = 5,
            item6 = 6,
            item7 = 7,
        }

        public FTK_itembase.ID m_Delivery;

        /// <summary>
        /// Case-insensitive parse, where a name that does not parse is logged and gives None rather
        /// than an exception.
        /// </summary>
        public static ID GetEnum(string _id)
        {
            try
            {
                return (ID)System.Enum.Parse(typeof(ID), _id, true);
            }
            catch (ArgumentException)
            {
                Debug.LogWarning(_id + "- not found in FTK_questDelivery");
                return ID.None;
            }
        }
    }

    public class FTK_questDeliveryDB : GEDataArray<FTK_questDelivery>
    {
        public override int GetIntFromID(string _id)
        {
            try
            {
                return (int)Enum.Parse(typeof(FTK_questDelivery.ID), _id, true);
            }
            catch (ArgumentException)
            {
                return -1;
            }
        }

        public bool IsContain(FTK_questDelivery.ID _enumID)
        {
            return IsContainInt((int)_enumID);
        }

        public FTK_questDelivery GetEntry(FTK_questDelivery.ID _enumID)
        {
            try
            {
                return GetEntryByInt((int)_enumID);
            }
            catch (ArgumentException)
            {
                Debug.LogWarning(_enumID.ToString() + " - not found in FTK_questDeliveryDB");
                return null;
            }
        }

        public static FTK_questDelivery Get(FTK_questDelivery.ID _id)
        {
            return TableManager.Instance.Get<FTK_questDeliveryDB>().GetEntry(_id);
        }

        /// <summary>
        /// A bad name reaches GetEntry as None (-1), after GetEnum has already logged a warning.
        /// </summary>
        public static FTK_questDelivery Get(string _s)
        {
            return TableManager.Instance.Get<FTK_questDeliveryDB>().GetEntry(FTK_questDelivery.GetEnum(_s));
        }

        public static FTK_questDeliveryDB GetDB()
        {
            return TableManager.Instance.Get<FTK_questDeliveryDB>();
        }
    }
}
