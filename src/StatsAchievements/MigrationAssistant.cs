using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using GridEditor;
using Newtonsoft.Json;
using UnityEngine;

namespace VELRALIA
{
	// Keeps the statistics databases up to date: the master tables (main.db: sStatistic, sAchievement) and the player template
	// (player_template.db) are written from the game's tables FTK_statistic and FTK_achievement; the player's database
	// (save/player.db) is made from the template once, and what the older stores held (the local stats file, Steam's stats
	// when it runs, the old lore file) is carried into it. A version row in sys_Migration marks the player's database as done.
	public class MigrationAssistant
	{
		public const int VERSION = 1;
		const string VERSION_TABLE = "sys_Migration";

		static string MainDbFile { get { return DML.DBPathSystem + "main.db"; } }
		static string TemplateDbFile { get { return DML.DBPathSystem + "player_template.db"; } }
		static string PlayerDbFile { get { return DML.DBPathUser + "player.db"; } }
		static string LocalStatsFile { get { return DML.DBPathUser + "stats.json"; } }

		static bool s_PlayerDbCurrent;

		public static bool NeedsMigration()
		{
			if (!File.Exists(MainDbFile) || !File.Exists(PlayerDbFile))
			{
				s_PlayerDbCurrent = false;
				return true;
			}
			if (!s_PlayerDbCurrent)
				s_PlayerDbCurrent = GetPlayerVersion() >= VERSION;
			return !s_PlayerDbCurrent;
		}

		public static void Initialize()
		{
			Directory.CreateDirectory(DML.DBPathSystem);
			Directory.CreateDirectory(DML.DBPathUser);

			if (!WriteMasterDatabases() && !File.Exists(MainDbFile))
			{
				Debug.LogWarning("[MigrationAssistant.Initialize] The statistic and achievement tables are not loaded and there is no main database yet");
				return;
			}

			if (NeedsMigration())
				Migrate();
			else
				StatsAchievements.StatsAchievements.SyncMasterToPlayer();
		}

		static int GetPlayerVersion()
		{
			if (!TableExists(DML.DBID.USER_PLAYER, VERSION_TABLE))
				return 0;
			List<Dictionary<string, object>> rows = DML.RawSelect(DML.DBID.USER_PLAYER, "SELECT MAX(Version) AS Version FROM " + VERSION_TABLE);
			int? version = rows == null ? null : Converters.ConvertToInt(rows[0]["Version"]);
			return version ?? 0;
		}

		static bool TableExists(DML.DBID pDatabase, string pTable)
		{
			return SQLiteDescribe.GetTables(pDatabase, true).Contains(pTable);
		}

		static string FieldType(sObjectDescription pDescription, string pField)
		{
			PropertyInfo property = pDescription.GetType().GetProperty(pField);
			sObjectFieldDescription field = property == null ? null : property.GetValue(pDescription, null) as sObjectFieldDescription;
			return field == null ? "TEXT" : field.DataType;
		}

		static void CreateTable(DML.DBID pDatabase, sObjectDescription pDescription, bool pReplace)
		{
			List<string> columns = new List<string>();
			foreach (string field in pDescription.GetFieldNames())
			{
				columns.Add(field == "Id" ? "Id INTEGER PRIMARY KEY AUTOINCREMENT" : field + " " + FieldType(pDescription, field));
			}
			if (pReplace)
				DML.RawQuery(pDatabase, "DROP TABLE IF EXISTS " + pDescription.GetSObjectName());
			DML.RawQuery(pDatabase, "CREATE TABLE IF NOT EXISTS " + pDescription.GetSObjectName() + " (" + string.Join(", ", columns.ToArray()) + ")");
		}

		static void InsertAll(DML.DBID pDatabase, List<sObject> pRecords)
		{
			if (pRecords.Count > 0)
				DML.Insert(pDatabase, pRecords);
		}

		// Rewrites main.db and player_template.db from the loaded tables; false when the tables are not loaded. The game ships them:
		// the start writes them before Steam's statistics are checked against main.db.
		public static bool WriteMasterDatabases()
		{
			TableManager tables = TableManager.Instance;
			if (tables == null)
				return false;
			FTK_statisticDB statisticDB = tables.Get<FTK_statisticDB>();
			FTK_achievementDB achievementDB = tables.Get<FTK_achievementDB>();
			if (statisticDB == null || statisticDB.m_Array == null || achievementDB == null || achievementDB.m_Array == null)
				return false;
			Directory.CreateDirectory(DML.DBPathSystem);

			List<sObject> statistics = new List<sObject>();
			List<sObject> playerStatistics = new List<sObject>();
			foreach (FTK_statistic entry in statisticDB.m_Array)
			{
				if (entry == null || string.IsNullOrEmpty(entry.m_ID))
					continue;
				sStatistic statistic = new sStatistic();
				statistic.Name = entry.m_ID;
				statistic.Label = entry.m_Label;
				statistic.IsPerRun = entry.m_IsPerRun;
				statistic.Active = entry.m_Active;
				statistic.RevealStat = string.IsNullOrEmpty(entry.m_RevealStat) || entry.m_RevealStat == "None" ? null : entry.m_RevealStat;
				statistic.StatValue = entry.m_StatValue;
				statistic.ShareStatsRequireAll = entry.m_ShareStatsRequireAll;
				// statistics still count under easier house rules; achievements do not (below)
				statistic.HouseRulesEasyEnabled = true;
				statistic.IsIncrementOnly = entry.m_IsIncrementOnly;
				statistics.Add(statistic);

				sPlayerStatistic playerStatistic = new sPlayerStatistic();
				playerStatistic.Name = entry.m_ID;
				playerStatistic.Value = 0;
				playerStatistics.Add(playerStatistic);
			}

			List<sObject> achievements = new List<sObject>();
			List<sObject> playerAchievements = new List<sObject>();
			foreach (FTK_achievement entry in achievementDB.m_Array)
			{
				if (entry == null || string.IsNullOrEmpty(entry.m_ID))
					continue;
				sAchievement achievement = new sAchievement();
				achievement.Name = entry.m_ID;
				achievement.TriggerStatistic = entry.m_TriggerStatistic == FTK_statistic.ID.None ? null : entry.m_TriggerStatistic.ToString();
				achievement.TriggerStatisticValue = entry.m_TriggerStatisticValue;
				achievement.OnAchievementStatistic = string.IsNullOrEmpty(entry.m_LoreRevealOnTrigger) || entry.m_LoreRevealOnTrigger == "None" ? null : entry.m_LoreRevealOnTrigger;
				achievement.HouseRulesEasyEnabled = false;
				achievements.Add(achievement);

				sPlayerAchievement playerAchievement = new sPlayerAchievement();
				playerAchievement.Name = entry.m_ID;
				playerAchievement.IsAchieved = false;
				playerAchievements.Add(playerAchievement);
			}

			CreateTable(DML.DBID.MAIN, new sStatisticDescription(), true);
			CreateTable(DML.DBID.MAIN, new sAchievementDescription(), true);
			InsertAll(DML.DBID.MAIN, statistics);
			InsertAll(DML.DBID.MAIN, achievements);

			CreateTable(DML.DBID.USER_TEMPLATE, new sPlayerStatisticDescription(), true);
			CreateTable(DML.DBID.USER_TEMPLATE, new sPlayerAchievementDescription(), true);
			InsertAll(DML.DBID.USER_TEMPLATE, playerStatistics);
			InsertAll(DML.DBID.USER_TEMPLATE, playerAchievements);
			return true;
		}

		static void Migrate()
		{
			bool hasTables = File.Exists(PlayerDbFile) && TableExists(DML.DBID.USER_PLAYER, "sPlayerStatistic") && TableExists(DML.DBID.USER_PLAYER, "sPlayerAchievement");
			if (!hasTables)
			{
				if (!File.Exists(TemplateDbFile))
				{
					Debug.LogWarning("[MigrationAssistant.Migrate] There is no player template database to make the player's database from");
					return;
				}
				DML.CloseConnection(DML.DBID.USER_PLAYER);
				DML.CloseConnection(DML.DBID.USER_TEMPLATE);
				File.Copy(TemplateDbFile, PlayerDbFile, true);
			}

			// carrying values over is not the player playing: no house rules or increment-only checks
			bool incrementOnly = sPlayerStatistic_trigger.OverrideIncrementOnly;
			bool statisticEasier = sPlayerStatistic_trigger.OverrideIsEasierRestriction;
			bool achievementEasier = sPlayerAchievement_trigger.OverrideIsEasierRestriction;
			sPlayerStatistic_trigger.OverrideIncrementOnly = true;
			sPlayerStatistic_trigger.OverrideIsEasierRestriction = true;
			sPlayerAchievement_trigger.OverrideIsEasierRestriction = true;
			try
			{
				StatsAchievements.StatsAchievements.SyncMasterToPlayer();
				CarryOverLocalStats();
				CarryOverPlatformStats();
				if (LorePersistence.Instance != null)
					LorePersistence.Instance.MigrateOldLore();
			}
			finally
			{
				sPlayerStatistic_trigger.OverrideIncrementOnly = incrementOnly;
				sPlayerStatistic_trigger.OverrideIsEasierRestriction = statisticEasier;
				sPlayerAchievement_trigger.OverrideIsEasierRestriction = achievementEasier;
			}

			DML.RawQuery(DML.DBID.USER_PLAYER, "CREATE TABLE IF NOT EXISTS " + VERSION_TABLE + " (Id INTEGER PRIMARY KEY, Version INTEGER, MigratedDateTime DATETIME)");
			DML.RawQuery(DML.DBID.USER_PLAYER, "INSERT OR REPLACE INTO " + VERSION_TABLE + " (Id, Version, MigratedDateTime) VALUES (" + VERSION + ", " + VERSION + ", '" + string.Format(DML.DateTimeFormat, DateTime.Now) + "')");
		}

		// Raises each player statistic to the given value where that is higher.
		static void RaiseStatistics(Dictionary<string, int> pValues)
		{
			if (pValues.Count == 0)
				return;
			List<sPlayerStatistic> statistics = StatsAchievements.StatsAchievements.GetAllPlayerStatistics();
			if (statistics == null)
				return;
			List<sObject> changed = new List<sObject>();
			foreach (sPlayerStatistic statistic in statistics)
			{
				int value;
				if (statistic.Name != null && pValues.TryGetValue(statistic.Name, out value) && value > (statistic.Value ?? 0))
				{
					statistic.Value = value;
					changed.Add(statistic);
				}
			}
			if (changed.Count > 0)
				DML.Update(DML.DBID.USER_PLAYER, changed);
		}

		// The statistics LocalStatsAndAchievements kept in save/stats.json.
		static void CarryOverLocalStats()
		{
			if (!File.Exists(LocalStatsFile))
				return;
			try
			{
				Dictionary<string, int> values = JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(LocalStatsFile));
				if (values != null)
					RaiseStatistics(values);
			}
			catch (Exception e)
			{
				Debug.LogWarning("[MigrationAssistant.CarryOverLocalStats] Could not read " + LocalStatsFile + ": " + e.Message);
			}
		}

		// The statistics and achievements Steam holds for the player, when Steam runs.
		static void CarryOverPlatformStats()
		{
			if (!SteamManager.Initialized || !StatsAchievements.SteamStatsAndAchievements.m_IsInitialized)
				return;

			Dictionary<string, int> values = new Dictionary<string, int>();
			foreach (sStatistic statistic in StatsAchievements.StatsAchievements.GetAllStatistics() ?? new List<sStatistic>())
			{
				int value;
				if (StatsAchievements.SteamStatsAndAchievements.GetStatValue(statistic.Name, out value))
					values[statistic.Name] = value;
			}
			RaiseStatistics(values);

			List<sObject> achieved = new List<sObject>();
			foreach (sPlayerAchievement achievement in StatsAchievements.StatsAchievements.GetAllPlayerAchievements() ?? new List<sPlayerAchievement>())
			{
				bool isAchieved;
				if (!achievement.IsAchieved && StatsAchievements.SteamStatsAndAchievements.GetAchievementValue(achievement.Name, out isAchieved) && isAchieved)
				{
					achievement.IsAchieved = true;
					achieved.Add(achievement);
				}
			}
			if (achieved.Count > 0)
				DML.Update(DML.DBID.USER_PLAYER, achieved);
		}
	}
}
