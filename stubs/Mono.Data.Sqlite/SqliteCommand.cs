// Stand-in for Mono.Data.Sqlite (SqliteCommand): runs on Microsoft.Data.Sqlite inside the connection's pending transaction.
using System;
using System.Collections.Generic;

namespace Mono.Data.Sqlite
{
	public class SqliteCommand : IDisposable
	{
		SqliteConnection m_Connection;
		Microsoft.Data.Sqlite.SqliteCommand m_Inner = new Microsoft.Data.Sqlite.SqliteCommand();

		public SqliteParameterCollection Parameters { get; private set; }
		public System.Data.CommandType CommandType { get; set; }

		internal SqliteCommand(SqliteConnection connection)
		{
			m_Connection = connection;
			Parameters = new SqliteParameterCollection();
			CommandType = System.Data.CommandType.Text;
		}

		public string CommandText
		{
			get { return m_Inner.CommandText; }
			set { m_Inner.CommandText = value; }
		}

		public int ExecuteNonQuery()
		{
			Prepare();
			return m_Inner.ExecuteNonQuery();
		}

		public SqliteDataReader ExecuteReader()
		{
			Prepare();
			return new SqliteDataReader(m_Inner.ExecuteReader());
		}

		// Binds the parameters by name (a name added twice takes its last value, as in Mono), null as NULL.
		void Prepare()
		{
			m_Inner.Connection = m_Connection.m_Inner;
			m_Inner.Transaction = m_Connection.m_Transaction != null ? m_Connection.m_Transaction.m_Inner : null;
			var values = new Dictionary<string, object>();
			var names = new List<string>();
			foreach (SqliteParameter p in Parameters)
			{
				string name = p.ParameterName ?? string.Empty;
				if (!values.ContainsKey(name))
					names.Add(name);
				values[name] = p.Value ?? DBNull.Value;
			}
			m_Inner.Parameters.Clear();
			foreach (string name in names)
				m_Inner.Parameters.AddWithValue(name, values[name]);
		}

		public void Dispose()
		{
			m_Inner.Dispose();
		}
	}
}
