/*
 * Attributes that only store metadata for members: a lookup table given as a Type, a localization
 * table, function names for calculated values and selection filters, an enum start value, an enum
 * label type and an audio event category. Each constructor copies its arguments into public fields
 * or properties, with no checks.
 */
namespace GridEditor
{
    public class LookupString : System.Attribute
    {
        protected System.Type   m_Table;
        protected string        m_Column;
        protected bool          m_AllowEmpty;
        /// <summary>
        /// Unlike the global LookupString, the table is a Type rather than a name; the defaults are
        /// the same.
        /// </summary>
        public LookupString(System.Type _table, string _column = "m_ID", bool _allowEmpty = true)
        {
            m_Table = _table;
            m_Column = _column;
            m_AllowEmpty = _allowEmpty;
        }
        public System.Type Table { get { return m_Table; } set { m_Table = value; } }
        public string Column { get { return m_Column; } set { m_Column = value; } }
        public bool AllowEmpty { get { return m_AllowEmpty; } set { m_AllowEmpty = value; } }
    }

    public class LocalizationTable : System.Attribute
    {
        public System.Type m_Table;
        public LocalizationTable(System.Type _table)
        {
            m_Table = _table;
        }
    }

    public class Calculated : System.Attribute
    {
        public string m_FuncName;
        public Calculated(string _funcName)
        {
            m_FuncName = _funcName;
        }
    }
    /// <summary>
    /// Stores a function name exactly as Calculated does.
    /// </summary>
    public class CalculatedRO : System.Attribute
    {
        public string m_FuncName;
        public CalculatedRO(string _funcName)
        {
            m_FuncName = _funcName;
        }
    };

    public class EnumStart : System.Attribute
    {
        public int m_EnumStart;
        public EnumStart(int _es) { m_EnumStart = _es; }
    }

    public class FilterSelection : System.Attribute
    {
        public string m_FuncName;
        public FilterSelection(string _f) { m_FuncName = _f; }
    }

    public class EnumLabel : System.Attribute
    {
        /// <summary>
        /// Flag given with the enum type; it is stored as given.
        /// </summary>
        public bool m_LastIsCount;
        public System.Type m_EnumType;
        public EnumLabel(System.Type _enumType, bool _lastIsCount)
        {
            m_EnumType = _enumType;
            m_LastIsCount = _lastIsCount;
        }
    }


    public class AudioEventCategory : System.Attribute
    {
        public string m_Category = string.Empty;
        public string m_Prefix = string.Empty;
        public string m_Contain = string.Empty;
        public string m_Suffix = string.Empty;
        /// <summary>
        /// The category gets the "Events\" prefix; for example, "Combat" becomes "Events\Combat".
        /// Contain and suffix default to empty strings.
        /// </summary>
        public AudioEventCategory(string _cat, string _prefix, string _contain = "", string _suffix = "")
        {
            m_Category = "Events\\" + _cat;
            m_Prefix = _prefix;
            m_Contain = _contain;
            m_Suffix = _suffix;
        }
    }
}
