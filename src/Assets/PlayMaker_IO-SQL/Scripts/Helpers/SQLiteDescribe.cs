using System;
using System.Collections.Generic;

namespace VELRALIA
{
	public class SQLiteDescribe
	{
		public class SQLiteColumnDescription
		{
			public string Name;

			public int Index;

			public string DataType;

			public string TableName;
		}

		public static List<string> GetTables(DML.DBID pDatabase)
		{
			return SQLiteDescribe.GetTables(pDatabase, false);
		}

		public static List<string> GetTables(DML.DBID pDatabase, bool pIncludeSystem = false)
		{
			List<string> list = new List<string>();
			// LIKE treats the underscore as any single character and ignores ASCII case, so
			// 'sys_%' also drops names such as 'sysdata'.
			string text = "SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite_%'";
			if (!pIncludeSystem)
			{
				text += " AND name NOT LIKE 'sys_%'";
			}
			List<Dictionary<string, object>> list2 = DML.RawSelect(pDatabase, text, null);
			// A null result yields an empty list.
			if (list2 != null)
			{
				foreach (Dictionary<string, object> dictionary in list2)
				{
					list.Add((string)dictionary["name"]);
				}
			}
			return list;
		}

		public static Dictionary<string, SQLiteDescribe.SQLiteColumnDescription> GetFields(DML.DBID pDatabase, string pTable)
		{
			Dictionary<string, SQLiteDescribe.SQLiteColumnDescription> dictionary = new Dictionary<string, SQLiteDescribe.SQLiteColumnDescription>();
			// The name is quoted as an SQL identifier with embedded quotes doubled, so my"tab
			// becomes "my""tab".
			string quotedTable = "\"" + (pTable ?? string.Empty).Replace("\"", "\"\"") + "\"";
			List<Dictionary<string, object>> list = DML.RawSelect(pDatabase, "PRAGMA table_info(" + quotedTable + ")", null);
			foreach (Dictionary<string, object> dictionary2 in list)
			{
				SQLiteDescribe.SQLiteColumnDescription sqliteColumnDescription = new SQLiteDescribe.SQLiteColumnDescription();
				// cid goes through Convert.ToInt32, so any numeric boxed type is accepted.
				sqliteColumnDescription.Index = Convert.ToInt32(dictionary2["cid"]);
				sqliteColumnDescription.Name = (string)dictionary2["name"];
				sqliteColumnDescription.DataType = (string)dictionary2["type"];
				sqliteColumnDescription.TableName = pTable;
				dictionary[sqliteColumnDescription.Name] = sqliteColumnDescription;
			}
			return dictionary;
		}
	}
}
