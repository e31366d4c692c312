/*
 * Defines distance-based quest templates and their table. Each FTK_questTemplateDist chooses a
 * quest kind and a destination distance scale, and GenerateQuest passes these to the matching
 * QuestGenerator method. The template ID is stamped, a reward and description are assigned, and
 * the quest is registered with GameLogic only if the quest reports that it was generated properly.
 * The table class offers name-to-int conversion and enum or string lookups through
 * TableManager.Instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GridEditor
{
    [Serializable]
    public class FTK_questTemplateDist : GEDataBase
    {
        public enum ID : int
        {
            None = -1,
            d00 = 0,
            d01 = 1,
            d02 = 2,
            d03 = 3,
            d04 = 4,
            v00 = 5,
            v01 = 6,
            v02 = 7,
            f00 = 8,
            f01 = 9,
            f02 = 10,
            f03 = 11,
            f04 = 12,
            f05 = 13,
            f06 = 14,
        }

        public enum Type
        {
            Visit,
            Delivery,
            Fetch,
            Fetch2,
        }

        [PropertyPage("*")]
        [EnumFilter]
        public Type m_Type;
        [PropertyPage("*")]
        public int m_DestDistScale;
        public bool m_IsDestWater;
        /// <summary>
        /// The attributes tie this flag to the Fetch, Fetch2 and Delivery types, and these are also
        /// the only cases in GenerateQuest that pass it on, so Visit quests ignore it.
        /// </summary>
        [EnumFilterIf("m_Type", "Fetch"), EnumFilterIf("m_Type", "Fetch2"), EnumFilterIf("m_Type", "Delivery")]
        public bool m_RemoveGivenItems = true;

        public static ID GetEnum(string _id)
        {
            try
            {
                return (ID)System.Enum.Parse(typeof(ID), _id, true);
            }
            catch (ArgumentException)
            {
                Debug.LogWarning(_id + "- not found in FTK_questTemplateDist");
                return ID.None;
            }
        }

        /// <summary>
        /// The generator fills in the quest object in place rather than returning a new one, and
        /// _currentQuests and _stage are handed straight to the generator call.
        /// </summary>
        public void GenerateQuest(Quest _q, GameStage _stage, List<int> _currentQuests)
        {
            // Cleared before generation, so the flag does not carry over from an earlier use of
            // the same Quest object unless a generator sets it again.
            _q.m_IsSpecialQuestTemplate = false;

            switch (m_Type)
            {
                case Type.Visit:
                    QuestGenerator.GenerateVisitQuest(_q, m_DestDistScale, _currentQuests, _stage);
                    break;
                case Type.Delivery:
                    QuestGenerator.GenerateDeliveryQuest(_q, m_DestDistScale, m_RemoveGivenItems, _currentQuests, _stage, FTK_itembase.ID.None);
                    break;
                case Type.Fetch:
                // Fetch and Fetch2 share one generator, and the boolean argument is true only for
                // Fetch2.
                case Type.Fetch2:
                    QuestGenerator.GenerateFetchQuest(_q, m_DestDistScale, m_RemoveGivenItems, _currentQuests, m_Type == Type.Fetch2, _stage, FTK_itembase.ID.None);
                    break;
                default:
                    Debug.LogError("Non distance base quest in GenerateDistanceBasedQuest.");
                    break;
            }

            if (_q.m_GeneratedProperly)
            {
                // Stores the int form of this template's own m_ID, so "f02" becomes 10.
                _q.m_QuestTemplateID = (int)GetEnum(m_ID);
                QuestGenerator.AssignDistQuestReward(_q, _stage);
                QuestGenerator.AssignRandomDescription(_q);
                GameLogic.Instance.RegisterQuest(_q);
            }
            else
            {
                // On failure nothing is assigned or registered, and the failure is only logged.
                Debug.Log("Generate Quest Failed " + m_ID);
            }
        }
    }

    public class FTK_questTemplateDistDB : GEDataArray<FTK_questTemplateDist>
    {
        public override int GetIntFromID(string _id)
        {
            try
            {
                return (int)Enum.Parse(typeof(FTK_questTemplateDist.ID), _id, true);
            }
            catch (ArgumentException)
            {
                return -1;
            }
        }

        public bool IsContain(FTK_questTemplateDist.ID _enumID)
        {
            return IsContainInt((int)_enumID);
        }

        public FTK_questTemplateDist GetEntry(FTK_questTemplateDist.ID _enumID)
        {
            try
            {
                return GetEntryByInt((int)_enumID);
            }
            catch (ArgumentException)
            {
                Debug.LogWarning(_enumID.ToString() + " - not found in FTK_questTemplateDistDB");
                return null;
            }
        }

        public static FTK_questTemplateDist Get(FTK_questTemplateDist.ID _id)
        {
            return TableManager.Instance.Get<FTK_questTemplateDistDB>().GetEntry(_id);
        }

        public static FTK_questTemplateDist Get(string _s)
        {
            return TableManager.Instance.Get<FTK_questTemplateDistDB>().GetEntry(FTK_questTemplateDist.GetEnum(_s));
        }

        public static FTK_questTemplateDistDB GetDB()
        {
            return TableManager.Instance.Get<FTK_questTemplateDistDB>();
        }
    }
}
