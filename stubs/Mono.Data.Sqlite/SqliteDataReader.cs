// Stand-in for Mono.Data.Sqlite (SqliteDataReader): reads the rows of Microsoft.Data.Sqlite's reader.
using System;

namespace Mono.Data.Sqlite
{
	public class SqliteDataReader : IDisposable
	{
		Microsoft.Data.Sqlite.SqliteDataReader m_Inner;

		internal SqliteDataReader(Microsoft.Data.Sqlite.SqliteDataReader inner)
		{
			m_Inner = inner;
		}

		public bool HasRows { get { return m_Inner.HasRows; } }
		public int FieldCount { get { return m_Inner.FieldCount; } }

		public bool Read()
		{
			return m_Inner.Read();
		}

		public string GetName(int i)
		{
			return m_Inner.GetName(i);
		}

		public object GetValue(int i)
		{
			return m_Inner.GetValue(i);
		}

		public int GetInt32(int i)
		{
			return m_Inner.GetInt32(i);
		}

		public string GetString(int i)
		{
			return m_Inner.GetString(i);
		}

		public string GetDataTypeName(int i)
		{
			return m_Inner.GetDataTypeName(i);
		}

		public void Close()
		{
			m_Inner.Close();
		}

		public void Dispose()
		{
			m_Inner.Dispose();
		}
	}
}
