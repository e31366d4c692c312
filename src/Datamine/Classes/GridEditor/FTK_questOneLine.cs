/*
 * Declares the record that pairs a quest type with a localization key for one-line quest text, and
 * the table of those records keyed by the oneline0 to oneline15 IDs. The table class converts
 * names and enum values to int keys and reaches its shared instance through TableManager.Instance.
 */
using System;
using UnityEngine;

namespace GridEditor
{
    [Serializable]
    public class FTK_questOneLine : GEDataBase
    {
        public enum ID : int
        {
            None = -1,
            oneline0 = 0,
            oneline1 = 1,
            oneline2 = 2,
            oneline3 = 3,
            oneline4 = 4,
            oneline5 = 5,
            oneline6 = 6,
            oneline7 = 7,
            oneline8 = 8,
            oneline9 = 9,
            oneline10 = 10,
            oneline11 = 11,
            oneline12 = 12,
            oneline13 = 13,
            oneline14 = 14,
            oneline15 = 15,
        }

        [EnumFilter]
        public Quest.Type m_Type;
        /// <summary>
        /// Holds a string key rather than text, and its attribute links it to the quest
        /// localization table.
        /// </summary>
        [LocalizationTable(typeof(Google2u.TextQuest))]
        public string m_QuestOneLineID;

        /// <summary>
        /// Matches names ignoring case, so "ONELINE3" gives oneline3 (3); a name that does not
        /// match is logged and returns None (-1).
        /// </summary>
        public static ID GetEnum(string _id)
        {
            try
            {
                return (ID)System.Enum.Parse(typeof(ID), _id, true);
            }
            catch (ArgumentException)
            {
                Debug.LogWarning(_id + "- not found in FTK_questOneLine");
                return ID.None;
            }
        }
    }

    public class FTK_questOneLineDB : GEDataArray<FTK_questOneLine>
    {
        /// <summary>
        /// Returns -1 for a name that does not parse, without the warning that GetEnum logs.
        /// </summary>
        public override int GetIntFromID(string _id)
        {
            try
            {
                return (int)Enum.Parse(typeof(FTK_questOneLine.ID), _id, true);
            }
            catch (ArgumentException)
            {
                return -1;
            }
        }

        public bool IsContain(FTK_questOneLine.ID _enumID)
        {
            return IsContainInt((int)_enumID);
        }

        /// <summary>
        /// A lookup that raises ArgumentException is logged and turned into a null result.
        /// </summary>
        public FTK_questOneLine GetEntry(FTK_questOneLine.ID _enumID)
        {
            try
            {
                return GetEntryByInt((int)_enumID);
            }
            catch (ArgumentException)
            {
                Debug.LogWarning(_enumID.ToString() + " - not found in FTK_questOneLineDB");
                return null;
            }
        }

        public static FTK_questOneLine Get(FTK_questOneLine.ID _id)
        {
            return TableManager.Instance.Get<FTK_questOneLineDB>().GetEntry(_id);
        }

        public static FTK_questOneLine Get(string _s)
        {
            return TableManager.Instance.Get<FTK_questOneLineDB>().GetEntry(FTK_questOneLine.GetEnum(_s));
        }

        public static FTK_questOneLineDB GetDB()
        {
            return TableManager.Instance.Get<FTK_questOneLineDB>();
        }
    }
}
