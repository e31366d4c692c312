using System;
using System.Collections.Generic;

namespace VELRALIA
{
    public class sAchievementDescription : sObjectDescription
    {
        private sObjectFieldDescription _Id;
        private sObjectFieldDescription _CreatedDateTime;
        private sObjectFieldDescription _LastModifiedDateTime;
        private sObjectFieldDescription _Name;
        private sObjectFieldDescription _TriggerStatistic;
        private sObjectFieldDescription _TriggerStatisticValue;
        private sObjectFieldDescription _OnAchievementStatistic;
        private sObjectFieldDescription _HouseRulesEasyEnabled;
        public sAchievementDescription()
        {
            _sObjectName = "sAchievement";
            _FieldNames = new List<String>
            {
                "Id",
                "CreatedDateTime",
                "LastModifiedDateTime",
                "Name",
                "TriggerStatistic",
                "TriggerStatisticValue",
                "OnAchievementStatistic",
                "HouseRulesEasyEnabled"
            };
            _Id = new sObjectFieldDescription(_sObjectName, "Id", "INTEGER");
            _CreatedDateTime = new sObjectFieldDescription(_sObjectName, "CreatedDateTime", "DATETIME");
            _LastModifiedDateTime = new sObjectFieldDescription(_sObjectName, "LastModifiedDateTime", "DATETIME");
            _Name = new sObjectFieldDescription(_sObjectName, "Name", "TEXT");
            _TriggerStatistic = new sObjectFieldDescription(_sObjectName, "TriggerStatistic", "TEXT");
            _TriggerStatisticValue = new sObjectFieldDescription(_sObjectName, "TriggerStatisticValue", "INTEGER");
            _OnAchievementStatistic = new sObjectFieldDescription(_sObjectName, "OnAchievementStatistic", "TEXT");
            _HouseRulesEasyEnabled = new sObjectFieldDescription(_sObjectName, "HouseRulesEasyEnabled", "BOOLEAN");
        }

        public sObjectFieldDescription Id
        {
            get { return _Id; }
        }

        public sObjectFieldDescription CreatedDateTime
        {
            get { return _CreatedDateTime; }
        }

        public sObjectFieldDescription LastModifiedDateTime
        {
            get { return _LastModifiedDateTime; }
        }

        public sObjectFieldDescription Name
        {
            get { return _Name; }
        }

        public sObjectFieldDescription TriggerStatistic
        {
            get { return _TriggerStatistic; }
        }

        public sObjectFieldDescription TriggerStatisticValue
        {
            get { return _TriggerStatisticValue; }
        }

        public sObjectFieldDescription OnAchievementStatistic
        {
            get { return _OnAchievementStatistic; }
        }

        public sObjectFieldDescription HouseRulesEasyEnabled
        {
            get { return _HouseRulesEasyEnabled; }
        }
    }
}
