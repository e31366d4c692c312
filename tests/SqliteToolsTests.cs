using System;
using System.Collections.Generic;
using System.IO;
using FTKPlayer;
using VELRALIA;
using Xunit;

// SQLite tools: the statistics databases described, their records as sObjects and converted values, rows written from
// JSON-like dictionaries into a database by connection string, and the SQLite test's high scores.
public class SqliteToolsTests
{
	static readonly string s_Home = Path.Combine(Path.GetTempPath(), "ftk-sqlite-" + Guid.NewGuid().ToString("N"));

	public SqliteToolsTests()
	{
		Environment.SetEnvironmentVariable("FTK_HOME", s_Home);
	}

	[Fact]
	public void TablesAreDescribedAndRecordsReadAndWritten()
	{
		Start.Boot();
		Assert.Equal(new List<string> { "sStatistic", "sAchievement" }, (List<string>)Start.Call("SQLiteDescribe.GetTables", "MAIN"));
		Assert.Contains("sys_Migration", (List<string>)Start.Call("SQLiteDescribe.GetTables", "USER_PLAYER", "true"));
		var fields = (Dictionary<string, SQLiteDescribe.SQLiteColumnDescription>)Start.Call("SQLiteDescribe.GetFields", "USER_PLAYER", "sPlayerStatistic");
		Assert.Equal(new[] { "Id", "CreatedDateTime", "LastModifiedDateTime", "Name", "Value" }, fields.Keys);
		Assert.Equal("INTEGER", fields["Value"].DataType);

		Start.Call("StatsAchievements.TryPlayerStatisticAddValue", "STAT_KILLED_TOTAL_COUNT", "3");
		var rows = (List<Dictionary<string, object>>)Start.Call("DML.RawSelect", "USER_PLAYER", "SELECT Name, Value FROM sPlayerStatistic WHERE Value > 0");
		Assert.Single(rows);
		Assert.Equal("STAT_KILLED_TOTAL_COUNT", Converters.ConvertToString(rows[0]["Name"]));
		Assert.Equal(3, Converters.ConvertToInt(rows[0]["Value"]));
		sPlayerStatistic stat = (sPlayerStatistic)Start.Call("StatsAchievements.GetPlayerStatistic", "STAT_KILLED_TOTAL_COUNT");
		Assert.Equal(3, stat.Value);
		Assert.Equal(stat.Id, Converters.ConvertToInt(stat.ToDictionary()["Id"]));
		Assert.Null(Converters.ConvertToInt(DBNull.Value));

		Start.Call("SQLiteTest.Start");
		Start.Call("SQLiteTest.InsertScore", "Ada", "10");
		string db = "URI=file:" + Path.Combine(s_Home, "save", "IOSQLtest.db");
		Start.Run("call DML.RawInsert " + db + " high_score [{\"name\":\"Bob\",\"score\":30}]");
		List<Dictionary<string, object>> scores = DML.RawQuery(db, "SELECT name, score FROM high_score ORDER BY score DESC");
		Assert.Equal(new object[] { "Bob", 30L, "Ada", 10L }, new[] { scores[0]["name"], scores[0]["score"], scores[1]["name"], scores[1]["score"] });
		Start.Run("call DML.RawUpdate " + db + " high_score [{\"Id\":7,\"name\":\"Cy\",\"score\":20}]");   // an id with no row yet
		Assert.Equal("Cy", DML.RawQuery(db, "SELECT name FROM high_score WHERE id = 7")[0]["name"]);
		string player = "URI=file:" + Path.Combine(s_Home, "save", "player.db");
		Start.Run("call DML.RawUpdate " + player + " sPlayerStatistic [{\"Id\":" + stat.Id + ",\"Value\":5}]");
		Assert.Equal(5, ((sPlayerStatistic)Start.Call("StatsAchievements.GetPlayerStatistic", "STAT_KILLED_TOTAL_COUNT")).Value);
		Assert.Equal("STAT_KILLED_TOTAL_COUNT", ((sPlayerStatistic)Start.Call("StatsAchievements.GetPlayerStatistic", "STAT_KILLED_TOTAL_COUNT")).Name);
		Assert.Empty(Start.Errors);
	}
}
