using System;
using System.Collections.Generic;

namespace VELRALIA
{
    public class sAchievement : sObject
    {
        private String _Name;
        private String _TriggerStatistic;
        private System.Nullable<int> _TriggerStatisticValue;
        private String _OnAchievementStatistic;
        private bool _HouseRulesEasyEnabled;
        public sAchievement() : base(null)
        {
            SetsObjectName("sAchievement");
        }

        public sAchievement(Dictionary<String, System.Object> pValues) : base(pValues)
        {
            SetsObjectName("sAchievement");
        }

        public String Name
        {
            get { return _Name; }
            set
            {
                _InitializedFields.Add("Name");
                _Name = value;
            }

        }

        public String TriggerStatistic
        {
            get { return _TriggerStatistic; }
            set
            {
                _InitializedFields.Add("TriggerStatistic");
                _TriggerStatistic = value;
            }

        }

        public System.Nullable<int> TriggerStatisticValue
        {
            get { return _TriggerStatisticValue; }
            set
            {
                _InitializedFields.Add("TriggerStatisticValue");
                _TriggerStatisticValue = value;
            }

        }

        public String OnAchievementStatistic
        {
            get { return _OnAchievementStatistic; }
            set
            {
                _InitializedFields.Add("OnAchievementStatistic");
                _OnAchievementStatistic = value;
            }

        }

        public bool HouseRulesEasyEnabled
        {
            get { return _HouseRulesEasyEnabled; }
            set
            {
                _InitializedFields.Add("HouseRulesEasyEnabled");
                _HouseRulesEasyEnabled = value;
            }

        }

        public override System.Object Get(String pFieldName)
        {
            System.Object returnValue = null;
            switch (pFieldName)
            {
                case "Id":
                    returnValue = this.Id;
                    break;
                case "CreatedDateTime":
                    returnValue = this.CreatedDateTime;
                    break;
                case "LastModifiedDateTime":
                    returnValue = this.LastModifiedDateTime;
                    break;
                case "Name":
                    returnValue = this.Name;
                    break;
                case "TriggerStatistic":
                    returnValue = this.TriggerStatistic;
                    break;
                case "TriggerStatisticValue":
                    returnValue = this.TriggerStatisticValue;
                    break;
                case "OnAchievementStatistic":
                    returnValue = this.OnAchievementStatistic;
                    break;
                case "HouseRulesEasyEnabled":
                    returnValue = this.HouseRulesEasyEnabled;
                    break;
            }

            return returnValue;
        }

        public override void Set(String pFieldName, System.Object pValue)
        {
            switch (pFieldName)
            {
                case "Id":
                    this.Id = Converters.ConvertToInt(pValue);
                    break;
                case "CreatedDateTime":
                    this.CreatedDateTime = Converters.ConvertToDateTime(pValue);
                    break;
                case "LastModifiedDateTime":
                    this.LastModifiedDateTime = Converters.ConvertToDateTime(pValue);
                    break;
                case "Name":
                    this.Name = System.Convert.ToString(pValue);
                    break;
                case "TriggerStatistic":
                    this.TriggerStatistic = System.Convert.ToString(pValue);
                    break;
                case "TriggerStatisticValue":
                    this.TriggerStatisticValue = Converters.ConvertToInt(pValue);
                    break;
                case "OnAchievementStatistic":
                    this.OnAchievementStatistic = System.Convert.ToString(pValue);
                    break;
                case "HouseRulesEasyEnabled":
                    this.HouseRulesEasyEnabled = Converters.ConvertToBool(pValue);
                    break;
            }

        }

        public override Dictionary<String, System.Object> ToDictionary()
        {
            Dictionary<String, System.Object> result = new Dictionary<String, System.Object>();
            result.Add("Id", this.Id);
            result.Add("CreatedDateTime", this.CreatedDateTime);
            result.Add("LastModifiedDateTime", this.LastModifiedDateTime);
            result.Add("Name", this.Name);
            result.Add("TriggerStatistic", this.TriggerStatistic);
            result.Add("TriggerStatisticValue", this.TriggerStatisticValue);
            result.Add("OnAchievementStatistic", this.OnAchievementStatistic);
            result.Add("HouseRulesEasyEnabled", this.HouseRulesEasyEnabled);
            return result;
        }

        public override sObjectDescription GetsObjectDescription()
        {
            return new sAchievementDescription();
        }
    }
}
