// Stand-in for Mono.Data.Sqlite (SqliteTransaction): the connection's pending transaction, which its commands join as Mono's do.
using System;

namespace Mono.Data.Sqlite
{
	public class SqliteTransaction : IDisposable
	{
		SqliteConnection m_Connection;
		internal Microsoft.Data.Sqlite.SqliteTransaction m_Inner;

		internal SqliteTransaction(SqliteConnection connection, Microsoft.Data.Sqlite.SqliteTransaction inner)
		{
			m_Connection = connection;
			m_Inner = inner;
		}

		public void Commit()
		{
			m_Inner.Commit();
			End();
		}

		public void Rollback()
		{
			m_Inner.Rollback();
			End();
		}

		public void Dispose()
		{
			m_Inner.Dispose();
			End();
		}

		void End()
		{
			if (m_Connection.m_Transaction == this)
				m_Connection.m_Transaction = null;
		}
	}
}
