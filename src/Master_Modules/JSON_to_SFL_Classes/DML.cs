/*
 * Wraps three SQLite databases behind static insert, update, delete and select helpers keyed by
 * DBID: a main database and a player template database in the streaming assets folder, and a
 * player database in the persistent save folder. Each DBID has one cached connection, opened
 * lazily by OpenConnection, and one shared transaction with a nesting depth. Insert, Update and
 * Delete begin that transaction, construct an optional trigger before and after the write, then
 * commit, or roll back and rethrow. The overloads that take a connection string open, use and
 * close their own connection and transaction, and share no state with the DBID path.
 */
using System;
using System.Text;
using System.Collections.Generic;

using UnityEngine;

using Mono.Data.Sqlite;

namespace VELRALIA
{
	public class DML
	{
		/// <summary>
		/// Appended as a Password setting only on the second open attempt, which happens only after
		/// the first attempt fails with the "file is encrypted or is not a database" message.
		/// </summary>
		public static string connectionPassword = string.Empty;
		/// <summary>
		/// Folder holding player.db, built with the platform separator.
		/// </summary>
		public static string DBPathUser = Application.persistentDataPath + FileSystemHelper.DirectorySeparator + "save" + FileSystemHelper.DirectorySeparator;
		/// <summary>
		/// Folder holding main.db and player_template.db.
		/// </summary>
		public static string DBPathSystem = Application.streamingAssetsPath + "//db//";
		/// <summary>
		/// NONE has no slot in Transactions, TransactionDepths or Connections, so any lookup with
		/// it throws KeyNotFoundException. Insert, Update and Delete reject it first, and
		/// CloseAllConnections skips it.
		/// </summary>
		public enum DBID { NONE=0, MAIN, USER_TEMPLATE, USER_PLAYER }
		
		/// <summary>
		/// The one transaction per database. It is null when none is open, and nested
		/// BeginTransaction calls reuse it instead of creating another.
		/// </summary>
		static private Dictionary<DBID, SqliteTransaction> Transactions = new Dictionary<DBID, SqliteTransaction>() { {DBID.MAIN, null}, {DBID.USER_TEMPLATE, null}, {DBID.USER_PLAYER, null} };
		/// <summary>
		/// Counts BeginTransaction calls not yet matched by CommitTransaction. The real commit is
		/// issued only when the count returns to 0.
		/// </summary>
		static private Dictionary<DBID, int> TransactionDepths = new Dictionary<DBID, int>() { {DBID.MAIN, 0}, {DBID.USER_TEMPLATE, 0}, {DBID.USER_PLAYER, 0} };
		private static Dictionary<DBID, SqliteConnection> _Connections;
		
		/// <summary>
		/// Composite format used with String.Format and DateTime.Now to stamp CreatedDateTime and
		/// LastModifiedDateTime as text, with a 24-hour clock and whole seconds.
		/// </summary>
		public static string DateTimeFormat
		{
			get
			{
				return "{0:yyyy-MM-dd HH:mm:ss}";
			}
		}

		/// <summary>
		/// Built on first access with a null slot for MAIN, USER_PLAYER and USER_TEMPLATE. A null
		/// slot tells OpenConnection to build a new connection.
		/// </summary>
		private static Dictionary<DBID, SqliteConnection> Connections
		{
			get
			{
				if (_Connections == null)
				{
					Dictionary<DBID, SqliteConnection> connections = new Dictionary<DBID, SqliteConnection>();
					
					connections.Add(DBID.MAIN, null);
					connections.Add(DBID.USER_PLAYER, null);
					connections.Add(DBID.USER_TEMPLATE, null);
					
					_Connections = connections;
				}
				
				return _Connections;
			}
		}

		/// <summary>
		/// Chooses the connection string from the DBID, probes with a plain open, and retries with
		/// connectionPassword when SQLite reports an encrypted or foreign file. It then closes a
		/// Broken connection and calls Open on a Closed one. Callers rely on this because they use
		/// Connections[pDatabase] directly right after this call.
		/// </summary>
		private static void OpenConnection(DBID pDatabase)
		{
			if (Connections[pDatabase] == null)
			{
				string connectionString = String.Empty;
				if (pDatabase == DBID.MAIN)
				{
					connectionString = "URI=file:" + DBPathSystem + "main.db" + ";UTF8Encoding=True;";
				}
				else if (pDatabase == DBID.USER_TEMPLATE)
				{
					connectionString = "URI=file:" + DBPathSystem + "player_template.db" + ";UTF8Encoding=True;";
				}
				else if (pDatabase == DBID.USER_PLAYER)
				{
					connectionString = "URI=file:" + DBPathUser + "player.db" + ";UTF8Encoding=True;";
				}

				bool needsPassword = false;

				Connections[pDatabase] = new SqliteConnection(connectionString);
						
				try
				{
					Connections[pDatabase].Open();
				}
				catch (Exception e)
				{
					Debug.LogError("Problem initially connecting: " + e.Message);
				
					// Case-insensitive suffix match on the SQLite error text. Any other failure is
					// only logged, and Open is tried again by the state check at the end of the
					// method.
					if(e.Message != null && e.Message.ToLower().EndsWith("file is encrypted or is not a database"))
					{
						needsPassword = true;
						Debug.Log("Must set password");
					}
				}
				finally
				{
					// Runs whether or not Open succeeded. The connection object stays in its slot,
					// and the state check at the end of the method calls Open on it again.
					if (Connections[pDatabase].State != System.Data.ConnectionState.Closed)
					{
						Connections[pDatabase].Close();
					}
					
					Connections[pDatabase].Dispose();
				}
			
				if(needsPassword)
				{					
					try
					{
						// The password is added after the trailing semicolon, giving
						// "...;UTF8Encoding=True;Password=<value>;".
						Connections[pDatabase] = new SqliteConnection(connectionString + "Password=" + connectionPassword + ";");
						Connections[pDatabase].Open();							
					}
					catch(Exception e)
					{
						Debug.LogError(pDatabase.ToString() + " problem setting password: " + e.Message);
					}
					finally
					{
						if (Connections[pDatabase].State != System.Data.ConnectionState.Closed)
						{
							Connections[pDatabase].Close();
						}
						
						Connections[pDatabase].Dispose();
					}
				}
			}
			
			// A Broken connection is closed first so that the next check sees Closed and opens it.
			if (Connections[pDatabase] != null && Connections[pDatabase].State == System.Data.ConnectionState.Broken)
			{
				Connections[pDatabase].Close();
			}

			if (Connections[pDatabase].State == System.Data.ConnectionState.Closed)
			{
				Connections[pDatabase].Open();
			}
		}
		
		
		/// <summary>
		/// Every call must be matched by a CommitTransaction, or ended by Rollback, which clears
		/// the depth. A transaction is created only when the slot is null. Later calls just raise
		/// the depth and return the same transaction.
		/// </summary>
		private static SqliteTransaction BeginTransaction(DBID pDatabase)
		{
			OpenConnection(pDatabase);

			if (Transactions[pDatabase] == null)
			{
				Transactions[pDatabase] = Connections[pDatabase].BeginTransaction();
			}
			
			TransactionDepths[pDatabase]++;

			return Transactions[pDatabase];
		}
		
		/// <summary>
		/// Returns true only when this call brings the depth to 0 and commits. For example, inside
		/// an outer BeginTransaction, Insert raises the depth from 1 to 2. Insert's own commit
		/// lowers it to 1 and returns false, and the outer commit lowers it to 0 and commits.
		/// </summary>
		public static bool CommitTransaction(DBID pDatabase)
		{
			bool committed = false;

			OpenConnection(pDatabase);

			TransactionDepths[pDatabase]--;
			
			if (TransactionDepths[pDatabase] == 0)
			{
				Transactions[pDatabase].Commit();
				Transactions[pDatabase].Dispose();
				
				// The key is removed and then set to null, so it is still present for later
				// lookups.
				Transactions.Remove(pDatabase);
				Transactions[pDatabase] = null;
				
				TransactionDepths[pDatabase] = 0;
				
				committed = true;
			}

			return committed;
		}


		/// <summary>
		/// Discards the whole shared transaction whatever the depth and resets the depth to 0. Any
		/// enclosing work on the same database is therefore undone too. When no transaction is
		/// open, the depth is left unchanged.
		/// </summary>
		private static void Rollback(DBID pDatabase)
		{
			if (Transactions[pDatabase] != null)
			{
				Transactions[pDatabase].Rollback();
				Transactions[pDatabase].Dispose();
				
				Transactions.Remove(pDatabase);
				Transactions[pDatabase] = null;
				
				TransactionDepths[pDatabase] = 0;
			}
		}

		/// <summary>
		/// Writes records that all share the first record's sObject type. Each record is executed
		/// on its own and its new rowid is read back. The rowid is stored in the record's Id and in
		/// the returned list, in input order. The first field name is dropped from the column list,
		/// and the "Id" key is skipped when binding values.
		/// </summary>
		public static List<int> Insert(DBID pDatabase, List<sObject> pRecords)
		{
			if(pDatabase == DBID.NONE)
				throw new Exception("Invalid database");

			List<int> ids = new List<int>();
			
			// pRecords[0] is read without a count check, so an empty list throws
			// ArgumentOutOfRangeException here, before any transaction begins.
			string sObjectName = pRecords[0].GetsObjectName();

			List<string> fieldNames = pRecords[0].GetsObjectDescription().GetFieldNames();
			
			fieldNames.RemoveAt(0);

			String[] names = fieldNames.ToArray();
			
			// For example, names {Name, Level} on type Hero give INSERT INTO 'Hero' (Name, Level)
			// VALUES(@Name, @Level).
			String sqlInsertString = "INSERT INTO '" + sObjectName + "' (" + String.Join(", ", names) + ") VALUES(@" + String.Join(", @", names) + ")";

			// One timestamp is shared by every record in the batch.
			string now = String.Format(DateTimeFormat, DateTime.Now);
			
			OpenConnection(pDatabase);
			BeginTransaction(pDatabase);
			
			int rowsAffected;
			bool executed = true;

			// A trigger is only constructed, with the context, the records and the prior rows,
			// which are null for inserts. No method is called on the object it returns.
			Type trigger = pRecords[0].GetsObjectDescription().Trigger;
			
			try
			{
				if(trigger != null)
				{
					sObjectTrigger triggerObject = (sObjectTrigger) Activator.CreateInstance(trigger, sObjectTrigger.Context.BEFORE_INSERT, pRecords, null);
				}
				
				List<Dictionary<string, object>> insertableRecords = new List<Dictionary<string, object>>();
				foreach(sObject sobj in pRecords)
				{
					Dictionary<string, object> insertable = sobj.ToDictionary();
					// The type check runs inside the try, so a mixed batch rolls back whatever
					// this call has written.
					if(sObjectName != sobj.GetsObjectName())
					{
						throw new Exception("Records provided for insert must be of the same sObject. Original provided: " + sObjectName + " first failure: " + sobj.GetsObjectName());
					}

					// These stamps replace any values the records already carried.
					insertable["CreatedDateTime"] = now;
					insertable["LastModifiedDateTime"] = now;
					insertableRecords.Add(insertable);
				}

				using (SqliteCommand cmd = Connections[pDatabase].CreateCommand() )
				{
					cmd.CommandType = System.Data.CommandType.Text;
					cmd.CommandText = sqlInsertString;
				
					int objectIndex = 0;
					foreach(Dictionary<string, object> obj in insertableRecords)
					{
						foreach(string fieldName in obj.Keys)
						{	
							if(fieldName != "Id"){ //ignore id field
								cmd.Parameters.AddWithValue("@"+fieldName, obj[fieldName]);
							}
						}
						
						//execute command on fields
						rowsAffected = cmd.ExecuteNonQuery();
						
						//return insert id for field					
						List<List<Dictionary<string, object>>> idQueried = RawQuery(pDatabase, "SELECT last_insert_rowid()");
						// RawQuery returns rows as lists of column descriptors, so [0][0]["Value"]
						// is the first column of the first row. It runs on the same cached
						// connection, so the rowid belongs to the insert just executed.
						int fetchedId = Convert.ToInt32(idQueried[0][0]["Value"]);
						ids.Add(fetchedId);
						
						//set mutated id
						pRecords[objectIndex].Id = fetchedId;
						objectIndex++;
					}
				
					if(trigger != null)
					{
						sObjectTrigger triggerObject = (sObjectTrigger) Activator.CreateInstance(trigger, sObjectTrigger.Context.AFTER_INSERT, pRecords, null);
					}

				}
			}
			catch(Exception e)
			{
				// Every failure, including one thrown by a trigger, is logged and rolled back. It
				// is then rethrown as a new Exception that carries only the message text.
				string message = "[DML.Insert] Error. There was a problem attempting to insert records: " + e.Message;
				Debug.LogError(message);
				executed = false;
				
				Rollback(pDatabase);

				throw new Exception(message);
			}
			
			if (executed)
			{
				CommitTransaction(pDatabase);
			}
			
			return ids;
		}

		/// <summary>
		/// Merges each record with its stored row, so fields the caller never set keep their stored
		/// values. It then rewrites every row in full with INSERT OR REPLACE over all field names.
		/// Triggers receive both the new records and sObjects built from the old rows. It returns
		/// the same list it was given, mutated.
		/// </summary>
		public static List<sObject> Update (DBID pDatabase, List<sObject> pRecords)
		{
			if(pDatabase == DBID.NONE)
				throw new Exception("Invalid database");

			if(pRecords.Count == 0)
				throw new Exception("At least one record is required for Update");
						
			string sObjectName = pRecords[0].GetsObjectName();
			
			List<string> ids = new List<string>();
			foreach(sObject obj in pRecords)
			{
				Dictionary<string, object> updateable = obj.ToDictionary();
				object id = updateable["Id"];

				if(id == null)
				{
					throw new Exception("[DML.Update] Error: records provided must have ids");
				}

				ids.Add(id.ToString());
			}

			// For example, ids 3 and 7 give WHERE Id IN (3,7). Ids with no stored row are simply
			// absent from fetched.
			List<Dictionary<string, object>> fetched = RawSelect(pDatabase, "SELECT * FROM " + sObjectName + " WHERE Id IN (" + String.Join(",", ids.ToArray()) + ")");
			
			// The type is resolved by name in the VELRALIA namespace. It needs a constructor that
			// takes the row dictionary.
			Type actualType = System.Type.GetType("VELRALIA."+sObjectName);

			List<sObject> existing = new List<sObject>();
				
			Dictionary<int, Dictionary<string, object>> existingForDml = new Dictionary<int,Dictionary<string, object>>();
			// RawSelect returns null, not an empty list, when no rows match.
			foreach(Dictionary<string, object> fetchedObject in fetched ?? new List<Dictionary<string, object>>()) {
				int fetchedInt = Convert.ToInt32(fetchedObject["Id"]);
				existingForDml.Add(fetchedInt, fetchedObject);

				sObject so = (sObject) Activator.CreateInstance(actualType, fetchedObject);
				existing.Add(so);
			}


			List<string> fieldNames = pRecords[0].GetsObjectDescription().GetFieldNames();
			
			foreach(sObject currentForm in pRecords)
			{
				int currentId = currentForm.Id.Value;
				// A record with no stored row is not merged here. If it has any uninitialized
				// field, the lookup in the later loop throws KeyNotFoundException, which leads to
				// a rollback.
				if(existingForDml.ContainsKey(currentId))
				{
					foreach(string fieldName in fieldNames)
					{
						if(!currentForm.IsInitialized(fieldName))
						{
							// Copies the stored value into every field the caller left unset. This
							// is needed because the REPLACE below writes whole rows and would
							// otherwise overwrite those columns.
							currentForm.Set(fieldName, existingForDml[currentId][fieldName]);
						}
					}
				}
			}

			string now = String.Format(DateTimeFormat, DateTime.Now);
			
			List<string> parameterizedFields = pRecords[0].GetsObjectDescription().GetFieldNames();
			
			String[] names = parameterizedFields.ToArray();
	
			// SQLite's REPLACE deletes the conflicting row and inserts a new one, so every column
			// is listed, including the first. CreatedDateTime therefore comes from the merged
			// values.
			String sqlInsertString = "INSERT OR REPLACE INTO '" + sObjectName + "' (" + String.Join(", ", names) + ") VALUES(@" + String.Join(", @", names) + ")";

			OpenConnection(pDatabase);
			BeginTransaction(pDatabase);
			
			int rowsAffected;
			bool executed = true;

			Type trigger = pRecords[0].GetsObjectDescription().Trigger;
			
			try
			{
				if(trigger != null)
				{
					sObjectTrigger triggerObject = (sObjectTrigger) Activator.CreateInstance(trigger, sObjectTrigger.Context.BEFORE_UPDATE, pRecords, existing);
				}

				List<Dictionary<string, object>> updateableRecords = new List<Dictionary<string, object>>();
				foreach(sObject sobj in pRecords)
				{
					Dictionary<string, object> updateableRecordsToLoad = sobj.ToDictionary();
					Dictionary<string, object> updateable = new Dictionary<string, object>();
					
					int fetchedId = sobj.Id.Value;
					foreach(string fieldName in updateableRecordsToLoad.Keys)
					{
						// A second merge at the dictionary level, so the bound values match the
						// stored row for any field still uninitialized.
						if(!sobj.IsInitialized(fieldName)){
							updateable[fieldName] = existingForDml[fetchedId][fieldName];
						}else{
							updateable[fieldName] = updateableRecordsToLoad[fieldName];
						}
					}
					
					// Only the modification stamp is refreshed. CreatedDateTime keeps its merged
					// value.
					updateable["LastModifiedDateTime"] = now;
					
					updateableRecords.Add(updateable);
				}


				using (SqliteCommand cmd = Connections[pDatabase].CreateCommand() ){
					cmd.CommandType = System.Data.CommandType.Text;
					
					cmd.CommandText = sqlInsertString;
						
					foreach(Dictionary<string, object> obj in updateableRecords)
					{
						foreach(string fieldName in obj.Keys)
						{	 	
							cmd.Parameters.AddWithValue("@"+fieldName, obj[fieldName]);
						}
						
						//execute command on fields
						rowsAffected = cmd.ExecuteNonQuery();
					}
				
					if(trigger != null)
					{
						sObjectTrigger triggerObject = (sObjectTrigger) Activator.CreateInstance(trigger, sObjectTrigger.Context.AFTER_UPDATE, pRecords, existing);
					}
				}
			}
			catch(Exception e)
			{
				string message = "[DML.Update] Error. There was a problem attempting to update records: " + e.Message;
				Debug.LogError(message);
				
				Debug.LogError(e);
				executed = false;
				
				Rollback(pDatabase);

				throw new Exception(message);
			}
			
			if (executed)
			{
				CommitTransaction(pDatabase);
			}
			
			return pRecords;
		}

		/// <summary>
		/// Removes the given rows with a single DELETE ... WHERE Id IN statement. Before deleting,
		/// it loads the rows so triggers can see their prior state. It returns the requested ids
		/// whether or not a row existed for each.
		/// </summary>
		public static List<int> Delete(DBID pDatabase, List<sObject> pRecords)
		{
			List<int> deletedIds = new List<int>();
			
			if(pDatabase == DBID.NONE)
				throw new Exception("Invalid database");

			if(pRecords.Count == 0)
				throw new Exception("At least one record is required for Delete");

			string sObjectName = pRecords[0].GetsObjectName();
			
			List<string> ids = new List<string>();
			foreach(sObject obj in pRecords)
			{
				Dictionary<string, object> updateable = obj.ToDictionary();
				object id = updateable["Id"];

				if(id == null)
				{
					throw new Exception("[DML.Delete] Error: records provided must have ids");
				}

				// Each Id goes through Convert.ToInt32 for the returned list and ToString for the
				// SQL list.
				deletedIds.Add(System.Convert.ToInt32(id));
				ids.Add(id.ToString());
			}
			
			string sqlDeleteString = "DELETE FROM " + sObjectName + " WHERE Id IN (" + String.Join(",", ids.ToArray()) + ")";
			
			OpenConnection(pDatabase);
			BeginTransaction(pDatabase);
			
			int rowsAffected;
			bool executed = true;

			Type trigger = pRecords[0].GetsObjectDescription().Trigger;
			
			// Fetched after the transaction begins and before the DELETE runs, so existing holds
			// the rows as they were.
			List<Dictionary<string, object>> fetched = RawSelect(pDatabase, "SELECT * FROM " + sObjectName + " WHERE Id IN (" + String.Join(",", ids.ToArray()) + ")");
			
			Type actualType = System.Type.GetType("VELRALIA."+sObjectName);
			
			List<sObject> existing = new List<sObject>();
			foreach(Dictionary<string, object> fetchedObject in fetched ?? new List<Dictionary<string, object>>()) {
				sObject so = (sObject) Activator.CreateInstance(actualType, fetchedObject);
				existing.Add(so);
			}
			
			try
			{
				if(trigger != null)
				{
					sObjectTrigger triggerObject = (sObjectTrigger) Activator.CreateInstance(trigger, sObjectTrigger.Context.BEFORE_DELETE, pRecords, existing);
				}
				
				using (SqliteCommand cmd = Connections[pDatabase].CreateCommand() ){
					cmd.CommandType = System.Data.CommandType.Text;
				
					cmd.CommandText = sqlDeleteString;
				
					rowsAffected = cmd.ExecuteNonQuery();
				
					if(trigger != null)
					{
						sObjectTrigger triggerObject = (sObjectTrigger) Activator.CreateInstance(trigger, sObjectTrigger.Context.AFTER_DELETE, pRecords, existing);
					}
				}
			}
			catch(Exception e)
			{
				string message = "[DML.Delete] Error. There was a problem attempting to delete records: " + e.Message;
				Debug.LogError(message);
				executed = false;
				
				Rollback(pDatabase);

				throw new Exception(message);
			}
			
			if (executed)
			{
				CommitTransaction(pDatabase);
			}

			return deletedIds;
		}

		
		/// <summary>
		/// Builds SELECT from T's simple type name, with the given fields joined by commas or with
		/// *. It appends pWhereClause, adding a leading space if the clause lacks one. Each row
		/// becomes a T through its dictionary constructor. It returns null, not an empty list, when
		/// nothing matches.
		/// </summary>
		public static List<T> Select<T>(DBID pDatabase, List<string> pFields = null, string pWhereClause = null, List<SqliteParameter> pParameters = null)
		{
			List<T> sObjects = null;
			System.Type sObjectType = typeof(T);

			string queryString = "SELECT ";
			if(pFields != null) {
				queryString += String.Join(",", pFields.ToArray() );			
			} else {
				queryString += "*";
			}
			queryString += " FROM " + sObjectType.Name;
			
			if(pWhereClause != null)
			{
				// For example, "WHERE Level > @lvl" on Hero gives "SELECT * FROM Hero WHERE Level
				// > @lvl", bound with pParameters.
				queryString += ((pWhereClause[0] == ' ')) ? pWhereClause : " " + pWhereClause;
			}
					
			List<Dictionary<string, object>> queryRecords = RawSelect(pDatabase, queryString, pParameters);
			if(queryRecords != null)
			{
				sObjects = new List<T>();
				foreach(Dictionary<string, object> queryRecord in queryRecords)
				{
					T sObjectRecord = (T) Activator.CreateInstance(sObjectType, queryRecord);
					sObjects.Add(sObjectRecord);
				}
			}
			
			return sObjects;
		}
		
		/// <summary>
		/// Returns each row as a dictionary from column name to value, or null when there are no
		/// rows. It uses the cached connection, so it runs inside any open transaction on that
		/// database.
		/// </summary>
		public static List<Dictionary<string, object>> RawSelect(DBID pDatabase, string pQueryString, List<SqliteParameter> pParameters = null)
		{
			List<Dictionary<string, object>> selected = null;
			
			OpenConnection(pDatabase);

			using (SqliteCommand cmd = Connections[pDatabase].CreateCommand() )
			{
				cmd.CommandType = System.Data.CommandType.Text;
				cmd.CommandText = pQueryString;
				
				if(pParameters != null && pParameters.Count > 0) {
					foreach(SqliteParameter p in pParameters) {
						cmd.Parameters.Add(p);
					}
				}
					
				int rowsAffected = cmd.ExecuteNonQuery();
				
				using (SqliteDataReader results = cmd.ExecuteReader() )
				{
					if (results.HasRows)
					{
						selected = new List<Dictionary<string, object>>();

						int recordIndexer = 0;
						while (results.Read())
						{
							Dictionary<string, object> record = new Dictionary<string, object>();

							int fieldCount = results.FieldCount;
							for (int i = 0;i < fieldCount; i++)
							{
								// If two columns share a name, the later one overwrites the
								// earlier. For example, SELECT a.Id, b.Id yields one "Id" entry
								// holding b.Id.
								record[results.GetName(i)] = results.GetValue(i);
							}
							
							selected.Add(record);
							recordIndexer++;
						}
					}
				}
			}
			
			return selected;
		}


		/// <summary>
		/// Keeps column order and duplicate names by returning each row as a list of per-column
		/// dictionaries with Name, Value and DataTypeName. It returns null when there are no rows.
		/// </summary>
		public static List<List<Dictionary<string, object>>> RawQuery(DBID pDatabaseId, string pQueryString, List<SqliteParameter> pParameters = null)
		{
			OpenConnection(pDatabaseId);
			
			List<List<Dictionary<string, object>>> queried = null;

			using (SqliteCommand cmd = Connections[pDatabaseId].CreateCommand() )
			{
				cmd.CommandType = System.Data.CommandType.Text;
				cmd.CommandText = pQueryString;
				
				if(pParameters != null && pParameters.Count > 0) {
					foreach(SqliteParameter p in pParameters) {
						cmd.Parameters.Add(p);
					}
				}
					
				int rowsAffected = 0;

				using (SqliteDataReader results = cmd.ExecuteReader() )
				{
					if (results.HasRows)
					{
						queried = new List<List<Dictionary<string, object>>>();

						int recordIndexer = 0;
						
						while (results.Read())
						{
							List<Dictionary<string, object>> detailedQueryRecord = new List<Dictionary<string, object>>();
							
							int fieldCount = results.FieldCount;
							for (int i = 0;i < fieldCount; i++)
							{
								Dictionary<string, object> detailedQueryRecordField = new Dictionary<string, object>();

								string fieldName = results.GetName(i);
								detailedQueryRecordField["Name"] = fieldName;
							
								object fieldValue = results.GetValue(i);
								detailedQueryRecordField["Value"] = fieldValue;
							
								// The declared type name SQLite reports for the column.
								string fieldValueType = results.GetDataTypeName(i);
								detailedQueryRecordField["DataTypeName"] = fieldValueType;
							
								detailedQueryRecord.Add(detailedQueryRecordField);
							}
							
							queried.Add(detailedQueryRecord);
							recordIndexer++;
						}
					}
				}
			}
			
			return queried;
		}


		/// <summary>
		/// Opens its own connection from a full connection string and takes no parameters. It
		/// returns row dictionaries, or null when empty, and closes the connection before
		/// returning.
		/// </summary>
		public static List<Dictionary<string, object>> RawQuery(string pConnectionString, string pSelectStatement)
		{
			List<Dictionary<string, object>> queried = null;
			SqliteConnection conn = new SqliteConnection(pConnectionString);
			conn.Open();

			using (SqliteCommand cmd = conn.CreateCommand() )
			{
				cmd.CommandType = System.Data.CommandType.Text;
				cmd.CommandText = pSelectStatement;
					
				int rowsAffected = 0;

				SqliteDataReader results = cmd.ExecuteReader();
				
				if (results.HasRows)
				{
					queried = new List<Dictionary<string, object>>();

					int recordIndexer = 0;
					while (results.Read())
					{
						Dictionary<string, object> record = new Dictionary<string, object>();

						int fieldCount = results.FieldCount;
						for (int i = 0;i < fieldCount; i++)
						{
							string fieldName = results.GetName(i);
							record[fieldName] = results.GetValue(i);
						}
						
						queried.Add(record);
						recordIndexer++;
					}
				}
			}
			
			conn.Close();
			conn.Dispose();

			return queried;
		}

		/// <summary>
		/// The column list is the union of keys across all records, and a record lacking a key
		/// binds null for it. It runs in its own transaction, commits once at the end, and returns
		/// each record's last_insert_rowid in input order.
		/// </summary>
		public static List<int> RawInsert(string pConnectionString, string pTable, List<Dictionary<string, object>> pRecords)
		{
			List<int> ids = new List<int>();

			SqliteConnection conn = new SqliteConnection(pConnectionString);
			conn.Open();
			
			String sqlInsertString = "INSERT INTO '" + pTable + "' ";
						
			// HashSet order is not fixed, but the same names array drives both the column list and
			// the placeholders, so they always line up.
			HashSet<String> columns = new HashSet<string>();
			foreach(Dictionary<string, object> pRecord in pRecords){
				foreach(string recordKey in pRecord.Keys){
					columns.Add(recordKey);
				}
			}

			String[] names = new String[columns.Count];
			columns.CopyTo(names);

			sqlInsertString += "(" + String.Join(", ", names) + ") ";
			sqlInsertString += "VALUES(@" + String.Join(", @", names) + ") ";
				
			using (SqliteTransaction transaction = conn.BeginTransaction() )
			{
				using (SqliteCommand cmd = conn.CreateCommand() )
				{
					cmd.CommandType = System.Data.CommandType.Text;
					cmd.CommandText = sqlInsertString;
				
					try {
						foreach(Dictionary<string, object> pRecord in pRecords)
						{
							foreach( string recordKey in names){	
								object valuex = null;
								
								if(pRecord.ContainsKey(recordKey)){
									valuex = pRecord[recordKey];
								}
							
								cmd.Parameters.AddWithValue("@"+recordKey, valuex);
							}
							cmd.ExecuteNonQuery();
							
							using (SqliteCommand idCmd = conn.CreateCommand() ){
								idCmd.CommandType = System.Data.CommandType.Text;
								idCmd.CommandText = "SELECT last_insert_rowid()";
								idCmd.ExecuteNonQuery();
							
								SqliteDataReader results = idCmd.ExecuteReader();
								
								if (results.HasRows){
									while (results.Read()){
										// Reads the rowid on the same connection, right after the
										// insert.
										ids.Add(results.GetInt32(0));
									}
								}
							}
						}

						cmd.Dispose();
					}catch(Exception e) {
						cmd.Dispose();
						// Rolls back and releases the connection before rethrowing, so nothing
						// from this batch is kept.
						transaction.Rollback();
						transaction.Dispose();
						conn.Close();
						conn.Dispose();
						throw e;
					}
				}
				transaction.Commit();
				transaction.Dispose();
			}
				
			conn.Close();
			conn.Dispose();

			return ids;
		}


		/// <summary>
		/// Works on raw dictionaries and needs an "Id" key in each record. Missing columns are
		/// filled from the stored row, and every row is rewritten with INSERT OR REPLACE. The input
		/// dictionaries are mutated and returned.
		/// </summary>
		public static List<Dictionary<string, object>> RawUpdate(string pConnectionString, string pTable, List<Dictionary<string, object>> pRecords)
		{
			//get records 
			List<string> ids = new List<string>();
			foreach(Dictionary<string, object> pRecord in pRecords){
				object pRecordKey = (pRecord.ContainsKey("Id")) ? pRecord["Id"] : null;
				if(pRecordKey == null)
				{
					throw new Exception("[DML.RawUpdate] Error: records provided must have ids");
				}

				// The Id goes through Convert.ToInt32 before joining the IN list, so a non-numeric
				// Id throws here, before any connection opens.
				ids.Add(Converters.ConvertToString(Convert.ToInt32(pRecordKey)));
			}
			
			//fetch records matching pRecords ids
			List<Dictionary<string, object>> queried = RawQuery(pConnectionString, "SELECT * FROM " + pTable + " WHERE Id IN (" + String.Join(",", ids.ToArray()) + ")") ?? new List<Dictionary<string, object>>();
				
			Dictionary<int, Dictionary<string, object>> existing = new Dictionary<int, Dictionary<string,object>>();
				
			foreach(Dictionary<string, object> queriedRecord in queried) {
				// Rows for which ConvertToInt gives null are left out of the lookup.
				int? queriedInt = Converters.ConvertToInt(queriedRecord["Id"]);
				if(queriedInt != null) {
					existing.Add(Convert.ToInt32(queriedInt), queriedRecord);
				}
			}

			List<string> columns = new List<string>();
			//no existing rows: the columns are the records' own
			foreach(string key in (queried.Count > 0 ? queried[0] : pRecords[0]).Keys){
				columns.Add(key);
			}

			// Columns come from the first stored row when there is one, so a column that no record
			// supplies is still written from the stored values.
			String sqlInsertString = "INSERT OR REPLACE INTO '" + pTable + "' (" + String.Join(", ", columns.ToArray()) + ") VALUES(@" + String.Join(", @", columns.ToArray()) + ")";
			
			SqliteConnection conn = new SqliteConnection(pConnectionString);
			conn.Open();

			using (SqliteTransaction transaction = conn.BeginTransaction() )
			{
				using (SqliteCommand cmd = conn.CreateCommand() )
				{
					cmd.CommandType = System.Data.CommandType.Text;
					cmd.CommandText = sqlInsertString;
				
					try {
						foreach(Dictionary<string, object> pRecord in pRecords)
						{
							foreach(string columnName in columns)
							{
								if(! pRecord.ContainsKey(columnName)){
									//set it from queried, as it's missing in this update
									int pRecordKey = Convert.ToInt32(pRecord["Id"]);
									// Writes into the caller's dictionary, which the returned list
									// carries. A record with no stored row throws
									// KeyNotFoundException here, and the catch rolls back.
									pRecord[columnName] = existing[pRecordKey][columnName];
								}
								
								cmd.Parameters.AddWithValue("@"+columnName, pRecord[columnName]);
							}
							
							cmd.ExecuteNonQuery();
						}
					
						cmd.Dispose();
					}catch(Exception e) {
						cmd.Dispose();
						transaction.Rollback();
						transaction.Dispose();
						conn.Close();
						conn.Dispose();
						throw e;
					}
				}
				
				transaction.Commit();
				transaction.Dispose();
			}

			conn.Close();
			conn.Dispose();

			return pRecords;
		}
		
		
		
		/// <summary>
		/// Rolls back any transaction still nested on this database, logging its depth. It then
		/// closes and disposes the connection and resets the slot to null, so the next
		/// OpenConnection builds a fresh connection.
		/// </summary>
		public static void CloseConnection(DBID pDatabase)
		{	
			if (TransactionDepths[pDatabase] != 0)
			{
				Debug.LogWarning("[DML.CloseConnection] WARNING: There are pending transactions with a depth of: " + TransactionDepths[pDatabase] + " that are being aborted");
				Rollback(pDatabase);
			}
				
			if (Connections[pDatabase] != null)
			{
				try
				{
					Connections[pDatabase].Close();
					Connections[pDatabase].Dispose();
					
					// The key is removed and then set to null, so later Connections lookups still
					// find it.
					Connections.Remove(pDatabase);
					Connections[pDatabase] = null;
				}
				catch (Exception e)
				{
					Debug.LogWarning("[DML.CloseConnection] There was a problem attempting to close the connection: " + pDatabase.ToString() + ": ");
					Debug.Log(e);
				}
				finally
				{
					// After a successful try the slot is already null, so this repeats the cleanup
					// only when the try threw before clearing it.
					if (Connections[pDatabase] != null)
					{						
						Connections[pDatabase].Close();
						Connections[pDatabase].Dispose();
						
						Connections.Remove(pDatabase);
						Connections[pDatabase] = null;
					}
				}
			}
		}
		
		/// <summary>
		/// Enum.GetValues yields every DBID, and the int loop variable works because the enum is
		/// int-backed. NONE is skipped because it has no connection slot.
		/// </summary>
		public static void CloseAllConnections()
		{					
			foreach (int CurDB in Enum.GetValues(typeof(DBID)))
			{
				if (CurDB != (int)DML.DBID.NONE)
				{
					DML.CloseConnection((DBID)CurDB);
				}
			}
							
			// Forces a collection and waits for finalizers, so released connection objects are
			// finalized before this returns.
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}
	}
}
