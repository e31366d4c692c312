// Stand-in for Mono.Data.Sqlite (SqliteConnection): a real SQLite file, the work handed on to Microsoft.Data.Sqlite.
using System;

namespace Mono.Data.Sqlite
{
	public class SqliteConnection : IDisposable
	{
		static SqliteConnection()
		{
			SQLitePCL.raw.SetProvider(new SQLitePCL.SQLite3Provider_e_sqlite3());
		}

		internal Microsoft.Data.Sqlite.SqliteConnection m_Inner;
		internal SqliteTransaction m_Transaction;

		public SqliteConnection(string connectionString)
		{
			m_Inner = new Microsoft.Data.Sqlite.SqliteConnection(Translate(connectionString));
		}

		// Mono's "URI=file:PATH;UTF8Encoding=True;" and "Data Source=PATH" both name the file; other keys have no counterpart.
		static string Translate(string connectionString)
		{
			string path = null;
			foreach (string part in connectionString.Split(';'))
			{
				int eq = part.IndexOf('=');
				if (eq < 0)
					continue;
				string key = part.Substring(0, eq).Trim().ToLowerInvariant();
				string value = part.Substring(eq + 1).Trim();
				if (key == "uri")
					path = value.StartsWith("file://") ? value.Substring(7) : value.StartsWith("file:") ? value.Substring(5) : value;
				else if (key == "data source" || key == "datasource")
					path = value;
			}
			var builder = new Microsoft.Data.Sqlite.SqliteConnectionStringBuilder { DataSource = path, Pooling = false };
			return builder.ToString();
		}

		public System.Data.ConnectionState State { get { return m_Inner.State; } }

		public void Open()
		{
			m_Inner.Open();
		}

		public void Close()
		{
			m_Transaction = null;
			m_Inner.Close();
		}

		// As with Mono, a disposed connection only closes and may be opened again.
		public void Dispose()
		{
			Close();
		}

		public SqliteCommand CreateCommand()
		{
			return new SqliteCommand(this);
		}

		public SqliteTransaction BeginTransaction()
		{
			m_Transaction = new SqliteTransaction(this, m_Inner.BeginTransaction());
			return m_Transaction;
		}
	}
}
