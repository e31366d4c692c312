/// use this attribute for strings that represent row ID's in DB-tables
public class IndexTable : System.Attribute
{
    public IndexTable() { }
}

/// <summary>
/// Records the table and column a string member looks up, and whether it may be empty; the setters
/// allow changes after construction.
/// </summary>
public class LookupString : System.Attribute
{
    protected string m_Table;
    protected string m_Column;
    protected bool m_AllowEmpty;
    /// <summary>
    /// The column defaults to m_ID and empty values are allowed unless stated.
    /// </summary>
    public LookupString(string _table, string _column = "m_ID", bool _allowEmpty = true)
    {
        m_Table = _table;
        m_Column = _column;
        m_AllowEmpty = _allowEmpty;
    }
    public string Table { get { return m_Table; } set { m_Table = value; } }
    public string Column { get { return m_Column; } set { m_Column = value; } }
    public bool AllowEmpty { get { return m_AllowEmpty; } set { m_AllowEmpty = value; } }

}
