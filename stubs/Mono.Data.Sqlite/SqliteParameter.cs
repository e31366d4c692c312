// Stand-in for Mono.Data.Sqlite (SqliteParameter, SqliteParameterCollection): name and value, bound when the command runs.
using System.Collections;
using System.Collections.Generic;

namespace Mono.Data.Sqlite
{
	public class SqliteParameter
	{
		public string ParameterName { get; set; }
		public object Value { get; set; }

		public SqliteParameter()
		{
		}

		public SqliteParameter(string parameterName, object value)
		{
			ParameterName = parameterName;
			Value = value;
		}
	}

	public class SqliteParameterCollection : IEnumerable<SqliteParameter>
	{
		List<SqliteParameter> m_List = new List<SqliteParameter>();

		public int Count { get { return m_List.Count; } }

		public int Add(SqliteParameter parameter)
		{
			m_List.Add(parameter);
			return m_List.Count - 1;
		}

		public SqliteParameter AddWithValue(string parameterName, object value)
		{
			var p = new SqliteParameter(parameterName, value);
			m_List.Add(p);
			return p;
		}

		public void Clear()
		{
			m_List.Clear();
		}

		public IEnumerator<SqliteParameter> GetEnumerator()
		{
			return m_List.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_List.GetEnumerator();
		}
	}
}
