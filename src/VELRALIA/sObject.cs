/*
 * Defines three record types, each with a matching description type: a statistic with flags and an
 * optional value, a per-player achievement flag, and a per-player named value. Each record keeps
 * its fields in private members, and every property setter also adds the field's name to the
 * inherited _InitializedFields. Writes through Set and direct property writes are therefore both
 * recorded. Get, Set and ToDictionary give string-keyed access using the same names each
 * description lists in _FieldNames, and each description pairs those names with a SQL-style type
 * string. GetsObjectDescription links a record to its description, and two of the descriptions
 * also name a trigger type.
 */
using System;
using System.Collections.Generic;

namespace VELRALIA
{
    /// <summary>
    /// Adds nine fields on top of Id, CreatedDateTime and LastModifiedDateTime, which it reaches
    /// through this but does not declare.
    /// </summary>
    public class sStatistic : sObject
    {
        private String _Name;
        private String _Label;
        private bool _IsPerRun;
        private bool _Active;
        private String _RevealStat;
        /// <summary>
        /// Nullable so that a missing value can be told apart from 0. Boxing a Nullable&lt;int&gt;
        /// with no value gives null, so Get and ToDictionary hand out plain null in that case.
        /// </summary>
        private System.Nullable<int> _StatValue;
        private bool _ShareStatsRequireAll;
        private bool _HouseRulesEasyEnabled;
        private bool _IsIncrementOnly;
        /// <summary>
        /// Passes null to the base constructor, then sets the same object name the description uses
        /// as _sObjectName.
        /// </summary>
        public sStatistic() : base(null)
        {
            SetsObjectName("sStatistic");
        }

        /// <summary>
        /// The base constructor runs first with pValues, so SetsObjectName takes effect only after
        /// whatever the base does with those values.
        /// </summary>
        public sStatistic(Dictionary<String, System.Object> pValues) : base(pValues)
        {
            SetsObjectName("sStatistic");
        }

        public String Name
        {
            get { return _Name; }
            // Every write records Name in _InitializedFields before storing the value, even when
            // the value is unchanged; each setter in this file follows the same two steps.
            set
            {
                _InitializedFields.Add("Name");
                _Name = value;
            }

        }

        public String Label
        {
            get { return _Label; }
            set
            {
                _InitializedFields.Add("Label");
                _Label = value;
            }

        }

        public bool IsPerRun
        {
            get { return _IsPerRun; }
            set
            {
                _InitializedFields.Add("IsPerRun");
                _IsPerRun = value;
            }

        }

        public bool Active
        {
            get { return _Active; }
            set
            {
                _InitializedFields.Add("Active");
                _Active = value;
            }

        }

        public String RevealStat
        {
            get { return _RevealStat; }
            set
            {
                _InitializedFields.Add("RevealStat");
                _RevealStat = value;
            }

        }

        public System.Nullable<int> StatValue
        {
            get { return _StatValue; }
            // Assigning null still counts as initialized, because the name is recorded whatever
            // the value.
            set
            {
                _InitializedFields.Add("StatValue");
                _StatValue = value;
            }

        }

        public bool ShareStatsRequireAll
        {
            get { return _ShareStatsRequireAll; }
            set
            {
                _InitializedFields.Add("ShareStatsRequireAll");
                _ShareStatsRequireAll = value;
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

        public bool IsIncrementOnly
        {
            get { return _IsIncrementOnly; }
            set
            {
                _InitializedFields.Add("IsIncrementOnly");
                _IsIncrementOnly = value;
            }

        }

        /// <summary>
        /// Returns a field's current value through a case-sensitive string switch. A name outside
        /// the twelve listed, such as name in lower case, falls through to null, which looks the
        /// same as a real null like an unset Label.
        /// </summary>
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
                case "Label":
                    returnValue = this.Label;
                    break;
                case "IsPerRun":
                    // Bool fields come back boxed, so callers must unbox them, e.g.
                    // (bool)Get("IsPerRun").
                    returnValue = this.IsPerRun;
                    break;
                case "Active":
                    returnValue = this.Active;
                    break;
                case "RevealStat":
                    returnValue = this.RevealStat;
                    break;
                case "StatValue":
                    returnValue = this.StatValue;
                    break;
                case "ShareStatsRequireAll":
                    returnValue = this.ShareStatsRequireAll;
                    break;
                case "HouseRulesEasyEnabled":
                    returnValue = this.HouseRulesEasyEnabled;
                    break;
                case "IsIncrementOnly":
                    returnValue = this.IsIncrementOnly;
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// Converts the incoming object to the field's type, then goes through the property setter,
        /// so each handled name is also recorded in _InitializedFields. An unknown name is ignored
        /// without error. Text fields use System.Convert.ToString, so Set("Label", 42) stores the
        /// text 42.
        /// </summary>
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
                case "Label":
                    this.Label = System.Convert.ToString(pValue);
                    break;
                case "IsPerRun":
                    this.IsPerRun = Converters.ConvertToBool(pValue);
                    break;
                case "Active":
                    this.Active = Converters.ConvertToBool(pValue);
                    break;
                case "RevealStat":
                    this.RevealStat = System.Convert.ToString(pValue);
                    break;
                case "StatValue":
                    // StatValue uses the same Converters.ConvertToInt call as Id, so both follow
                    // one integer conversion rule.
                    this.StatValue = Converters.ConvertToInt(pValue);
                    break;
                case "ShareStatsRequireAll":
                    this.ShareStatsRequireAll = Converters.ConvertToBool(pValue);
                    break;
                case "HouseRulesEasyEnabled":
                    this.HouseRulesEasyEnabled = Converters.ConvertToBool(pValue);
                    break;
                case "IsIncrementOnly":
                    this.IsIncrementOnly = Converters.ConvertToBool(pValue);
                    break;
            }

        }

        /// <summary>
        /// Builds a new dictionary on each call, adding all twelve keys in the same order as
        /// _FieldNames. Each key is added once, so Add never meets a duplicate. Unset nullable or
        /// string fields appear as null entries.
        /// </summary>
        public override Dictionary<String, System.Object> ToDictionary()
        {
            Dictionary<String, System.Object> result = new Dictionary<String, System.Object>();
            result.Add("Id", this.Id);
            result.Add("CreatedDateTime", this.CreatedDateTime);
            result.Add("LastModifiedDateTime", this.LastModifiedDateTime);
            result.Add("Name", this.Name);
            result.Add("Label", this.Label);
            result.Add("IsPerRun", this.IsPerRun);
            result.Add("Active", this.Active);
            result.Add("RevealStat", this.RevealStat);
            result.Add("StatValue", this.StatValue);
            result.Add("ShareStatsRequireAll", this.ShareStatsRequireAll);
            result.Add("HouseRulesEasyEnabled", this.HouseRulesEasyEnabled);
            result.Add("IsIncrementOnly", this.IsIncrementOnly);
            return result;
        }

        /// <summary>
        /// Creates a fresh description on each call, so every caller gets its own set of field
        /// description objects.
        /// </summary>
        public override sObjectDescription GetsObjectDescription()
        {
            return new sStatisticDescription();
        }
    }

    /// <summary>
    /// Fixed shape of sStatistic: its object name, its field names in order, and one field
    /// description per name carrying a SQL type string.
    /// </summary>
    public class sStatisticDescription : sObjectDescription
    {
        private sObjectFieldDescription _Id;
        private sObjectFieldDescription _CreatedDateTime;
        private sObjectFieldDescription _LastModifiedDateTime;
        private sObjectFieldDescription _Name;
        private sObjectFieldDescription _Label;
        private sObjectFieldDescription _IsPerRun;
        private sObjectFieldDescription _Active;
        private sObjectFieldDescription _RevealStat;
        private sObjectFieldDescription _StatValue;
        private sObjectFieldDescription _ShareStatsRequireAll;
        private sObjectFieldDescription _HouseRulesEasyEnabled;
        private sObjectFieldDescription _IsIncrementOnly;
        /// <summary>
        /// _sObjectName is filled first because every field description below is built with it.
        /// Unlike the other two description constructors in this file, this one assigns no
        /// _Trigger.
        /// </summary>
        public sStatisticDescription()
        {
            _sObjectName = "sStatistic";
            // These names must equal the switch labels in Get and Set and the keys in
            // ToDictionary, since those places use the same literal strings.
            _FieldNames = new List<String>
            {
                "Id",
                "CreatedDateTime",
                "LastModifiedDateTime",
                "Name",
                "Label",
                "IsPerRun",
                "Active",
                "RevealStat",
                "StatValue",
                "ShareStatsRequireAll",
                "HouseRulesEasyEnabled",
                "IsIncrementOnly"
            };
            // Each field's C# type is paired with a type string: int? fields get INTEGER, strings
            // TEXT, bools BOOLEAN, and the two timestamps DATETIME.
            _Id = new sObjectFieldDescription(_sObjectName, "Id", "INTEGER");
            _CreatedDateTime = new sObjectFieldDescription(_sObjectName, "CreatedDateTime", "DATETIME");
            _LastModifiedDateTime = new sObjectFieldDescription(_sObjectName, "LastModifiedDateTime", "DATETIME");
            _Name = new sObjectFieldDescription(_sObjectName, "Name", "TEXT");
            _Label = new sObjectFieldDescription(_sObjectName, "Label", "TEXT");
            _IsPerRun = new sObjectFieldDescription(_sObjectName, "IsPerRun", "BOOLEAN");
            _Active = new sObjectFieldDescription(_sObjectName, "Active", "BOOLEAN");
            _RevealStat = new sObjectFieldDescription(_sObjectName, "RevealStat", "TEXT");
            _StatValue = new sObjectFieldDescription(_sObjectName, "StatValue", "INTEGER");
            _ShareStatsRequireAll = new sObjectFieldDescription(_sObjectName, "ShareStatsRequireAll", "BOOLEAN");
            _HouseRulesEasyEnabled = new sObjectFieldDescription(_sObjectName, "HouseRulesEasyEnabled", "BOOLEAN");
            _IsIncrementOnly = new sObjectFieldDescription(_sObjectName, "IsIncrementOnly", "BOOLEAN");
        }

        /// <summary>
        /// Getter-only access over private fields that only the constructor assigns, so these
        /// descriptions are fixed once construction ends.
        /// </summary>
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

        public sObjectFieldDescription Label
        {
            get { return _Label; }
        }

        public sObjectFieldDescription IsPerRun
        {
            get { return _IsPerRun; }
        }

        public sObjectFieldDescription Active
        {
            get { return _Active; }
        }

        public sObjectFieldDescription RevealStat
        {
            get { return _RevealStat; }
        }

        public sObjectFieldDescription StatValue
        {
            get { return _StatValue; }
        }

        public sObjectFieldDescription ShareStatsRequireAll
        {
            get { return _ShareStatsRequireAll; }
        }

        public sObjectFieldDescription HouseRulesEasyEnabled
        {
            get { return _HouseRulesEasyEnabled; }
        }

        public sObjectFieldDescription IsIncrementOnly
        {
            get { return _IsIncrementOnly; }
        }
    }

    /// <summary>
    /// Records whether one named achievement is achieved, with two fields of its own beyond the
    /// base Id and timestamps.
    /// </summary>
    public class sPlayerAchievement : sObject
    {
        private String _Name;
        private bool _IsAchieved;
        public sPlayerAchievement() : base(null)
        {
            SetsObjectName("sPlayerAchievement");
        }

        public sPlayerAchievement(Dictionary<String, System.Object> pValues) : base(pValues)
        {
            SetsObjectName("sPlayerAchievement");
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

        /// <summary>
        /// Defaults to false, so a record that never had IsAchieved set still reports false from
        /// Get and ToDictionary, even though the name is absent from _InitializedFields.
        /// </summary>
        public bool IsAchieved
        {
            get { return _IsAchieved; }
            set
            {
                _InitializedFields.Add("IsAchieved");
                _IsAchieved = value;
            }

        }

        /// <summary>
        /// Same lookup as sStatistic.Get over five names; any other name returns null.
        /// </summary>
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
                case "IsAchieved":
                    returnValue = this.IsAchieved;
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// Same convert-then-setter path as sStatistic.Set, limited to five names; any other name
        /// is dropped.
        /// </summary>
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
                case "IsAchieved":
                    this.IsAchieved = Converters.ConvertToBool(pValue);
                    break;
            }

        }

        /// <summary>
        /// Five entries, added in the order this record's description lists them.
        /// </summary>
        public override Dictionary<String, System.Object> ToDictionary()
        {
            Dictionary<String, System.Object> result = new Dictionary<String, System.Object>();
            result.Add("Id", this.Id);
            result.Add("CreatedDateTime", this.CreatedDateTime);
            result.Add("LastModifiedDateTime", this.LastModifiedDateTime);
            result.Add("Name", this.Name);
            result.Add("IsAchieved", this.IsAchieved);
            return result;
        }

        public override sObjectDescription GetsObjectDescription()
        {
            return new sPlayerAchievementDescription();
        }
    }

    /// <summary>
    /// Describes sPlayerAchievement's five fields and also names a trigger type.
    /// </summary>
    public class sPlayerAchievementDescription : sObjectDescription
    {
        private sObjectFieldDescription _Id;
        private sObjectFieldDescription _CreatedDateTime;
        private sObjectFieldDescription _LastModifiedDateTime;
        private sObjectFieldDescription _Name;
        private sObjectFieldDescription _IsAchieved;
        public sPlayerAchievementDescription()
        {
            _sObjectName = "sPlayerAchievement";
            _FieldNames = new List<String>
            {
                "Id",
                "CreatedDateTime",
                "LastModifiedDateTime",
                "Name",
                "IsAchieved"
            };
            // Holds the trigger class as a Type object rather than as an instance.
            _Trigger = typeof(sPlayerAchievement_trigger);
            _Id = new sObjectFieldDescription(_sObjectName, "Id", "INTEGER");
            _CreatedDateTime = new sObjectFieldDescription(_sObjectName, "CreatedDateTime", "DATETIME");
            _LastModifiedDateTime = new sObjectFieldDescription(_sObjectName, "LastModifiedDateTime", "DATETIME");
            _Name = new sObjectFieldDescription(_sObjectName, "Name", "TEXT");
            _IsAchieved = new sObjectFieldDescription(_sObjectName, "IsAchieved", "BOOLEAN");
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

        public sObjectFieldDescription IsAchieved
        {
            get { return _IsAchieved; }
        }
    }

    /// <summary>
    /// Pairs a name with an optional integer value, nullable like sStatistic.StatValue.
    /// </summary>
    public class sPlayerStatistic : sObject
    {
        private String _Name;
        private System.Nullable<int> _Value;
        public sPlayerStatistic() : base(null)
        {
            SetsObjectName("sPlayerStatistic");
        }

        public sPlayerStatistic(Dictionary<String, System.Object> pValues) : base(pValues)
        {
            SetsObjectName("sPlayerStatistic");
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

        public System.Nullable<int> Value
        {
            get { return _Value; }
            // Setting Value to null still records Value in _InitializedFields, so being
            // initialized and having a value are separate checks.
            set
            {
                _InitializedFields.Add("Value");
                _Value = value;
            }

        }

        /// <summary>
        /// An unset Value returns null, just as an unknown name does, so the result alone cannot
        /// tell the two apart.
        /// </summary>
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
                case "Value":
                    returnValue = this.Value;
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// Value goes through Converters.ConvertToInt like Id, and Name through
        /// System.Convert.ToString.
        /// </summary>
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
                case "Value":
                    this.Value = Converters.ConvertToInt(pValue);
                    break;
            }

        }

        /// <summary>
        /// Returns a new dictionary on each call, so changes made to it do not reach this record.
        /// </summary>
        public override Dictionary<String, System.Object> ToDictionary()
        {
            Dictionary<String, System.Object> result = new Dictionary<String, System.Object>();
            result.Add("Id", this.Id);
            result.Add("CreatedDateTime", this.CreatedDateTime);
            result.Add("LastModifiedDateTime", this.LastModifiedDateTime);
            result.Add("Name", this.Name);
            result.Add("Value", this.Value);
            return result;
        }

        public override sObjectDescription GetsObjectDescription()
        {
            return new sPlayerStatisticDescription();
        }
    }

    /// <summary>
    /// Describes sPlayerStatistic's five fields, with Value typed INTEGER, and names a trigger
    /// type.
    /// </summary>
    public class sPlayerStatisticDescription : sObjectDescription
    {
        private sObjectFieldDescription _Id;
        private sObjectFieldDescription _CreatedDateTime;
        private sObjectFieldDescription _LastModifiedDateTime;
        private sObjectFieldDescription _Name;
        private sObjectFieldDescription _Value;
        public sPlayerStatisticDescription()
        {
            _sObjectName = "sPlayerStatistic";
            _FieldNames = new List<String>
            {
                "Id",
                "CreatedDateTime",
                "LastModifiedDateTime",
                "Name",
                "Value"
            };
            // Holds sPlayerStatistic_trigger as a Type; only the field descriptions that follow
            // depend on _sObjectName.
            _Trigger = typeof(sPlayerStatistic_trigger);
            _Id = new sObjectFieldDescription(_sObjectName, "Id", "INTEGER");
            _CreatedDateTime = new sObjectFieldDescription(_sObjectName, "CreatedDateTime", "DATETIME");
            _LastModifiedDateTime = new sObjectFieldDescription(_sObjectName, "LastModifiedDateTime", "DATETIME");
            _Name = new sObjectFieldDescription(_sObjectName, "Name", "TEXT");
            _Value = new sObjectFieldDescription(_sObjectName, "Value", "INTEGER");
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

        /// <summary>
        /// Field description for Value, built with INTEGER to match the int? property.
        /// </summary>
        public sObjectFieldDescription Value
        {
            get { return _Value; }
        }
    }
}
