/*
 * Reads and writes player statistics and achievements through DML, using two databases. MAIN holds
 * the master definitions: statistics with flags such as IsPerRun, and achievements that may name
 * an OnAchievementStatistic. USER_PLAYER holds the player's own rows, with values and achieved
 * flags. Lookups come in enum and string forms: the string forms upper-case and parse the name to
 * the enum, falling back to None, and the enum forms query by name and return null for None or a
 * null result. Setters fetch the player row, change it and write it back with DML.Update.
 * Initialize hooks AfterPlatformInit into the Steam layer, and StorePlatform pushes player rows
 * out to that layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VELRALIA;

using GridEditor;

/// <summary>
/// All stats and achievement logic
/// </summary>
namespace StatsAchievements
{
    /// <summary>
    /// Container for all statistics and achievement
    /// logic. Note that the platform specific code is in the
    /// *SteamStatsAndAchievements classes.
    /// </summary>
    public class StatsAchievements
    {
        /// <summary>
        /// Return all player statistics
        /// </summary>
        public static List<sPlayerStatistic> GetAllPlayerStatistics()
        {
            // Reads every sPlayerStatistic row from the player database with no filter and returns
            // DML's list as is, so callers should make the same null check that the single-row
            // lookups make.
            List<sPlayerStatistic> statistics = DML.Select<sPlayerStatistic>(
                DML.DBID.USER_PLAYER
            );

            return statistics;
        }

        /// <summary>
        /// Return all statistics
        /// </summary>
        public static List<sStatistic> GetAllStatistics()
        {
            // Master statistic definitions come from MAIN rather than USER_PLAYER; these rows
            // carry definition flags such as IsPerRun, not the player's values.
            List<sStatistic> statistics = DML.Select<sStatistic>(
                DML.DBID.MAIN
            );

            return statistics;
        }

        /// <summary>
        /// Return all player achievements
        /// </summary>
        public static List<sPlayerAchievement> GetAllPlayerAchievements()
        {
            // Player achievement rows, with their IsAchieved flags, come from the player database.
            List<sPlayerAchievement> achievements = DML.Select<sPlayerAchievement>(
                DML.DBID.USER_PLAYER
            );

            return achievements;
        }

        /// <summary>
        /// Return all achievements
        /// </summary>
        public static List<sAchievement> GetAllAchievements()
        {
            // Master achievement definitions come from MAIN, including the OnAchievementStatistic
            // link that AfterPlatformInit reads.
            List<sAchievement> achievements = DML.Select<sAchievement>(
                DML.DBID.MAIN
            );

            return achievements;
        }

        /// <summary>
        /// Return all player per-run statistics
        /// </summary>
        public static List<sPlayerStatistic> GetAllPlayerPerRunStatistics()
        {
            // Two-step lookup: first the names of statistics flagged IsPerRun in MAIN, reading
            // only the Name column, then the player rows in USER_PLAYER that carry those names.
            List<sStatistic> perRunStats = DML.Select<sStatistic>(
                DML.DBID.MAIN,
                new List<string>{"Name"},
                " WHERE IsPerRun = 1"
            );

            List<string> nameList = new List<string>();
            foreach (sStatistic result in perRunStats)
            {
                // Each name is placed inside a single-quoted SQL literal below, so any apostrophe
                // is doubled: a name O'X becomes O''X. A null name is kept, and String.Join writes
                // it as an empty string.
                nameList.Add(result.Name != null ? result.Name.Replace("'", "''") : null);
            }

            // Names are joined with ',' inside one outer pair of quotes, so names A and B yield
            // WHERE Name IN ('A','B'). No column list is given here, whereas the first query named
            // only Name.
            List<sPlayerStatistic> statistics = DML.Select<sPlayerStatistic>(
                DML.DBID.USER_PLAYER,
                null,
                " WHERE Name IN ('" + String.Join("','", nameList.ToArray()) + "')"
            );

            return statistics;
        }

        /// <summary>
        /// Return the specified player achievement
        /// </summary>
        public static sPlayerAchievement GetPlayerAchievement(
            FTK_achievement.ID pIdName
        )
        {
            // Null is returned for None, for a lookup with a null result, and for a name that the
            // string overload could not parse.
            sPlayerAchievement achievement = null;
            // None acts as a sentinel and skips the database entirely, so the string overloads can
            // fall through to here after a failed parse and still return null.
            if (pIdName != FTK_achievement.ID.None)
            {
                // The enum member's name is used as the Name key; enum member names are C#
                // identifiers and contain no quotes, so this literal is not escaped.
                List<sPlayerAchievement> results = DML.Select<sPlayerAchievement>(
                    DML.DBID.USER_PLAYER,
                    null,
                    "WHERE Name = '" + pIdName.ToString() + "'"
                );
                // A null result list is treated as not found and logged. Otherwise the first row
                // is taken, so if several rows share the name, only the first is returned.
                if (results != null)
                {
                    achievement = results[0];
                }
                else
                {
                    Debug.LogWarning(
                        "[StatsAchievements.GetPlayerAchievement] '" + pIdName + "' not found"
                    );
                }
            }
            return achievement;
        }

        /// <summary>
        /// Return the specified player achievement
        /// </summary>
        public static sPlayerAchievement GetPlayerAchievement(string pIdName)
        {
            // Starts as None, so a failed parse falls through to the enum overload, which returns
            // null without querying.
            FTK_achievement.ID achievementId = FTK_achievement.ID.None;
            try
            {
                // The name is upper-cased before a case-sensitive parse, so 'abc' is looked up as
                // 'ABC'. A null pIdName throws inside the try and lands in the catch, as does any
                // name that is not an enum member.
                achievementId = (FTK_achievement.ID)Enum.Parse(
                    typeof(FTK_achievement.ID),
                    pIdName.ToUpper()
                );
            }
            catch(Exception e)
            {
                // The exception is logged and not rethrown; callers see only the null result.
                Debug.LogWarning(
                    "[StatsAchievements.GetAchievement] Could not convert '" + 
                    pIdName +
                    "' to Achievement Id: " +
                    e.Message
                );
            }

            return GetPlayerAchievement(achievementId);
        }

        /// <summary>
        /// Return the specified player statistic
        /// </summary>
        public static sPlayerStatistic GetPlayerStatistic(
            FTK_statistic.ID pIdName
        )
        {
            sPlayerStatistic statistic = null;
            if (pIdName != FTK_statistic.ID.None)
            {
                // Same lookup pattern as for player achievements, run against the player
                // statistics in USER_PLAYER.
                List<sPlayerStatistic> results = DML.Select<sPlayerStatistic>(
                    DML.DBID.USER_PLAYER,
                    null,
                    "WHERE Name = '" + pIdName.ToString() + "'"
                );
                // A null list is logged as not found; otherwise only the first matching row is
                // returned.
                if (results != null)
                {
                    statistic = results[0];
                }
                else
                {
                    Debug.LogWarning(
                        "[StatsAchievements.GetPlayerStatistic] '" + pIdName + "' not found"
                    );
                }
            }
            return statistic;
        }

        /// <summary>
        /// Return the specified player statistic
        /// </summary>
        public static sPlayerStatistic GetPlayerStatistic(string pIdName)
        {
            FTK_statistic.ID statisticId = FTK_statistic.ID.None;
            try
            {
                // Upper-cased and parsed as with achievements; any failure, including a null name,
                // leaves statisticId at None.
                statisticId = (FTK_statistic.ID)Enum.Parse(
                    typeof(FTK_statistic.ID),
                    pIdName.ToUpper()
                );
            }
            catch(Exception e)
            {
                Debug.LogWarning(
                    "[StatsAchievements.GetPlayerStatistic] Could not convert '" + 
                    pIdName +
                    "' to Statistic Id: " +
                    e.Message
                );
            }

            return GetPlayerStatistic(statisticId);
        }

        /// <summary>
        /// Return the specified statistic
        /// </summary>
        public static sStatistic GetStatistic(
            FTK_statistic.ID pIdName
        )
        {
            sStatistic statistic = null;
            if (pIdName != FTK_statistic.ID.None)
            {
                // Looks up the master definition in MAIN rather than the player's row, so the
                // result carries no player value.
                List<sStatistic> results = DML.Select<sStatistic>(
                    DML.DBID.MAIN,
                    null,
                    "WHERE Name = '" + pIdName.ToString() + "'"
                );
                if (results != null)
                {
                    statistic = results[0];
                }
                else
                {
                    Debug.LogWarning(
                        "[StatsAchievements.GetStatistic] '" + pIdName + "' not found"
                    );
                }
            }
            return statistic;
        }

        /// <summary>
        /// Return the specified achievement
        /// </summary>
        public static sAchievement GetAchievement(
            FTK_achievement.ID pIdName
        )
        {
            sAchievement achievement = null;
            if (pIdName != FTK_achievement.ID.None)
            {
                // Master achievement lookup in MAIN, keyed by the enum member's name.
                List<sAchievement> results = DML.Select<sAchievement>(
                    DML.DBID.MAIN,
                    null,
                    "WHERE Name = '" + pIdName.ToString() + "'"
                );
                if (results != null)
                {
                    achievement = results[0];
                }
                else
                {
                    Debug.LogWarning(
                        "[StatsAchievements.GetAchievement] '" + pIdName + "' not found"
                    );
                }
            }
            return achievement;
        }

        /// <summary>
        /// Return the specified achievement
        /// </summary>
        public static sAchievement GetAchievement(string pIdName)
        {
            FTK_achievement.ID achievementId = FTK_achievement.ID.None;
            try
            {
                // A name that fails to parse leaves None, so GetAchievement below returns null
                // without querying.
                achievementId = (FTK_achievement.ID)Enum.Parse(
                    typeof(FTK_achievement.ID),
                    pIdName.ToUpper()
                );
            }
            catch(Exception e)
            {
                Debug.LogWarning(
                    "[StatsAchievements.GetAchievement] Could not convert '" + 
                    pIdName +
                    "' to Achievement Id: " +
                    e.Message
                );
            }

            return GetAchievement(achievementId);
        }

        /// <summary>
        /// Given the id of a player achievement, and the
        /// new achieved value, update database
        /// </summary>
        public static void TryPlayerAchievementSetAchieved(
            FTK_achievement.ID pIdName,
            bool pAchieved = true
        )
        {
            // Fetches the row, changes it and writes it back. Nothing is inserted, so None or an
            // id with no player row changes nothing.
            sPlayerAchievement achievement = GetPlayerAchievement(
                pIdName
            );
            if (achievement != null)
            {
                // pAchieved defaults to true, so a call with only the id marks the achievement as
                // achieved; passing false clears it.
                achievement.IsAchieved = pAchieved;
                // This writes only the local player database; StorePlatform is the method that
                // sends achievement state to the Steam layer.
                DML.Update(
                    DML.DBID.USER_PLAYER,
                    new List<sObject>{achievement}
                );
            }
        }

        /// <summary>
        /// Given the name of a player achievement, and the
        /// new achieved value, update database
        /// </summary>
        public static void TryPlayerAchievementSetAchieved(
            string pIdName,
            bool pAchieved
        )
        {
            // Unlike the enum overload, pAchieved has no default here. A failed parse leaves None,
            // which makes the enum overload a no-op.
            FTK_achievement.ID achievementId = FTK_achievement.ID.None;
            try
            {
                achievementId = (FTK_achievement.ID)Enum.Parse(
                    typeof(FTK_achievement.ID),
                    pIdName.ToUpper()
                );
            }
            catch(Exception e)
            {
                Debug.LogWarning(
                    "[StatsAchievements.TryAchievementSetAchieved] Could not convert '" + 
                    pIdName +
                    "' to Achievement Id: " +
                    e.Message
                );
            }

            TryPlayerAchievementSetAchieved(achievementId, pAchieved);
        }

        /// <summary>
        /// Given the id of a player statistic, and the
        /// new value, update database
        /// </summary>
        public static void TryPlayerStatisticSetValue(
            FTK_statistic.ID pId,
            int pValue
        )
        {
            // Replaces the stored value outright; TryPlayerStatisticAddValue adds to it instead.
            sPlayerStatistic statistic = GetPlayerStatistic(pId);
            if (statistic != null)
            {
                statistic.Value = pValue;
                DML.Update(
                    DML.DBID.USER_PLAYER,
                    new List<sObject>{statistic}
                );
            }
        }

        /// <summary>
        /// Given the name of a player statistic, and the
        /// new value, update database
        /// </summary>
        public static void TryPlayerStatisticSetValue(
            string pIdName,
            int pValue
        )
        {
            // Goes through the string lookup, so the name is upper-cased and parsed first; an
            // unparseable name logs a warning and updates nothing.
            sPlayerStatistic statistic = GetPlayerStatistic(pIdName);
            if (statistic != null)
            {
                statistic.Value = pValue;
                DML.Update(
                    DML.DBID.USER_PLAYER,
                    new List<sObject>{statistic}
                );
            }
        }

        /// <summary>
        /// Given the id of a player statistic, and the
        /// new value, update database
        /// </summary>
        public static void TryPlayerStatisticAddValue(
            FTK_statistic.ID pId,
            int pValue = 1
        )
        {
            // Read-modify-write: with a stored Value of 4 and the default pValue of 1, the row is
            // written back as 5. A negative pValue subtracts.
            sPlayerStatistic statistic = GetPlayerStatistic(pId);
            if (statistic != null)
            {
                statistic.Value = statistic.Value + pValue;
                DML.Update(
                    DML.DBID.USER_PLAYER,
                    new List<sObject>{statistic}
                );
            }
        }

        /// <summary>
        /// Given the name of a player statistic, and the
        /// new value, update database
        /// </summary>
        public static void TryPlayerStatisticAddValue(
            string pIdName,
            int pValue
        )
        {
            // This overload has no default for pValue; AfterPlatformInit calls it with 1.
            sPlayerStatistic statistic = GetPlayerStatistic(pIdName);
            if (statistic != null)
            {
                statistic.Value = statistic.Value + pValue;
                DML.Update(
                    DML.DBID.USER_PLAYER,
                    new List<sObject>{statistic}
                );
            }
        }

        /// <summary>
        /// Reset all per-run statistics in the player database
        /// </summary>
        public static void ResetPerRunStatistics()
        {
            // Per-run statistic names come from the MAIN definitions, reading only the Name
            // column.
            List<sStatistic> perRunStats = DML.Select<sStatistic>(
                DML.DBID.MAIN,
                new List<string>{"Name"},
                " WHERE IsPerRun = 1"
            );

            // With no per-run definitions returned, nothing in the player database is touched.
            if (perRunStats != null)
            {
                List<sObject> updatedPerRunStats = new List<sObject>();

                List<string> nameList = new List<string>();
                foreach (sStatistic result in perRunStats)
                {
                    nameList.Add(result.Name != null ? result.Name.Replace("'", "''") : null);
                }

                // Only the Id column is requested. The rows are then set to Value 0 and passed to
                // Update.
                List<sPlayerStatistic> statistics = DML.Select<sPlayerStatistic>(
                    DML.DBID.USER_PLAYER,
                    new List<string>{"Id"},
                    " WHERE Name IN ('" + String.Join("','", nameList.ToArray()) + "')"
                );
                if (statistics != null)
                {
                    foreach (sPlayerStatistic statistic in statistics)
                    {
                        statistic.Value = 0;
                        updatedPerRunStats.Add(statistic);
                    }
                    // All matched rows are sent to Update in one call after the loop.
                    DML.Update(
                        DML.DBID.USER_PLAYER,
                        updatedPerRunStats
                    );
                }
            }
        }

        /// <summary>
        /// Initialize all stats and achievement logic
        /// </summary>
        public static void Initialize()
        {
            // The callback is assigned before the platform's Initialize is called, so it is
            // already set if that call invokes it.
            SteamStatsAndAchievements.m_AfterInit = AfterPlatformInit;
            SteamStatsAndAchievements.Initialize();
        }

        /// <summary>
        /// Perform tasks after platform (i.e. Steam) has initialized
        /// </summary>
        private static void AfterPlatformInit()
        {
            // When a migration is pending, both the sync and the crediting are skipped, and only
            // MigrationAssistant.Initialize below runs.
            if (!MigrationAssistant.NeedsMigration())
            {
                // The sync runs first so that every master achievement and statistic has a player
                // row before the crediting below looks it up.
                SyncMasterToPlayer();
                // award unlockable for already achieved achievements
                List<sAchievement> unlockableAchievements = DML.Select<sAchievement>(
                    DML.DBID.MAIN,
                    new List<string>{"Name", "OnAchievementStatistic"},
                    "WHERE OnAchievementStatistic NOT NULL"
                );
                // Keyed by achievement name. Dictionary.Add throws on a duplicate key, so these
                // names must be unique in MAIN.
                Dictionary<string, sAchievement> unlockables = new Dictionary<string, sAchievement>();
                foreach (sAchievement achievement in unlockableAchievements ?? new List<sAchievement>())
                {
                    unlockables.Add(achievement.Name, achievement);
                }

                // Only player rows for the linked achievements are fetched. Names are quoted, with
                // apostrophes doubled, as in the per-run queries.
                List<sPlayerAchievement> existingAchievements = DML.Select<sPlayerAchievement>(
                    DML.DBID.USER_PLAYER,
                    new List<string>{"IsAchieved", "Name"},
                    "WHERE Name IN ('" + String.Join("','", unlockables.Keys.Select(key => key.Replace("'", "''")).ToArray()) + "')"
                );

                foreach (sPlayerAchievement achievement in existingAchievements ?? new List<sPlayerAchievement>())
                {
                    // Maps each earned player achievement back to its master row to find the
                    // linked statistic.
                    sAchievement unlockable = unlockables.ContainsKey(achievement.Name) ? unlockables[achievement.Name] : null;
                    if ((unlockable != null) && (achievement.IsAchieved))
                    {
                        // OnAchievementStatistic holds a name, so the string overload parses it to
                        // the enum; an unknown name yields null and is skipped.
                        sPlayerStatistic stat = GetPlayerStatistic(unlockable.OnAchievementStatistic);
                        if (stat != null)
                        {
                            // Only a statistic at null or 0 is bumped, so repeated startups credit
                            // it at most once: 0 becomes 1, while a value of 1 or more is left
                            // alone.
                            if (stat.Value == null || stat.Value == 0)
                            {
                                // Passes stat.Name back through the string overload, which fetches
                                // the row again before adding 1.
                                TryPlayerStatisticAddValue(stat.Name, 1);
                            }
                        }
                    }
                }
            }
            
            // Runs whether or not a migration was needed.
            MigrationAssistant.Initialize();
        }

        /// <summary>
        /// Sync record count in main database to player
        /// database
        /// </summary>
        public static void SyncMasterToPlayer()
        {
            // Sync achievements
            List<sAchievement> masterAchievements = DML.Select<sAchievement>(
                DML.DBID.MAIN
            );
            // Player rows are read once and compared with the master list.
            List<sPlayerAchievement> playerAchievements = DML.Select<sPlayerAchievement>(
                DML.DBID.USER_PLAYER
            );
            // byName maps each player row by its name. orphans starts every player name as false
            // and flips it to true when a master row with that name is seen, so any name still
            // false has no master definition.
            Dictionary<string, sPlayerAchievement> byName = new Dictionary<string, sPlayerAchievement>();
            Dictionary<string, bool> orphans = new Dictionary<string, bool>();
            // Player achievement names must be unique, because Dictionary.Add throws on a repeat.
            foreach (sPlayerAchievement achievement in playerAchievements ?? new List<sPlayerAchievement>())
            {
                byName.Add(achievement.Name, achievement);
                orphans.Add(achievement.Name, false);
            }

            List<sObject> newAchievements = new List<sObject>();
            // Example: player rows A and B with master rows B and C cause C to be inserted and A
            // to be deleted, while B is left untouched.
            foreach (sAchievement masterAchievement in masterAchievements)
            {
                if (!byName.ContainsKey(masterAchievement.Name))
                {
                    sPlayerAchievement newAchievement = new sPlayerAchievement();
                    newAchievement.Name = masterAchievement.Name;
                    // New rows start unachieved; rows that already exist keep their state.
                    newAchievement.IsAchieved = false;
                    newAchievements.Add(newAchievement);
                }
                if (orphans.ContainsKey(masterAchievement.Name))
                {
                    orphans[masterAchievement.Name] = true;
                }
            }
            // Insert and Delete are called only when their lists are non-empty.
            if (newAchievements.Count > 0)
            {
                DML.Insert(
                    DML.DBID.USER_PLAYER,
                    newAchievements
                );
            }

            List<sObject> orphanedAchievements = new List<sObject>();
            // Collects the player rows that are still unmatched so they can be deleted in one
            // call.
            foreach (string name in orphans.Keys)
            {
                if (orphans[name] == false)
                {
                    orphanedAchievements.Add(
                        byName[name]
                    );
                }
            }
            if (orphanedAchievements.Count > 0)
            {
                DML.Delete(
                    DML.DBID.USER_PLAYER,
                    orphanedAchievements
                );
            }
            
            // Sync statistics
            List<sStatistic> masterStatistics = DML.Select<sStatistic>(
                DML.DBID.MAIN
            );
            // Statistics go through the same insert-missing, delete-orphan pass as achievements.
            List<sPlayerStatistic> playerStatistics = DML.Select<sPlayerStatistic>(
                DML.DBID.USER_PLAYER
            );
            Dictionary<string, sPlayerStatistic> statsByName = new Dictionary<string, sPlayerStatistic>();
            Dictionary<string, bool> statOrphans = new Dictionary<string, bool>();
            foreach (sPlayerStatistic statistic in playerStatistics ?? new List<sPlayerStatistic>())
            {
                statsByName.Add(statistic.Name, statistic);
                statOrphans.Add(statistic.Name, false);
            }

            List<sObject> newStatistics = new List<sObject>();
            foreach (sStatistic masterStatistic in masterStatistics)
            {
                if (!statsByName.ContainsKey(masterStatistic.Name))
                {
                    sPlayerStatistic newStatistic = new sPlayerStatistic();
                    newStatistic.Name = masterStatistic.Name;
                    // New player statistics start at 0; existing rows keep their values.
                    newStatistic.Value = 0;
                    newStatistics.Add(newStatistic);
                }
                if (statOrphans.ContainsKey(masterStatistic.Name))
                {
                    statOrphans[masterStatistic.Name] = true;
                }
            }
            if (newStatistics.Count > 0)
            {
                DML.Insert(
                    DML.DBID.USER_PLAYER,
                    newStatistics
                );
            }

            List<sObject> orphanedStatistics = new List<sObject>();
            foreach (string name in statOrphans.Keys)
            {
                if (statOrphans[name] == false)
                {
                    orphanedStatistics.Add(
                        statsByName[name]
                    );
                }
            }
            if (orphanedStatistics.Count > 0)
            {
                DML.Delete(
                    DML.DBID.USER_PLAYER,
                    orphanedStatistics
                );
            }
        }


        /// <summary>
        /// Given a List of achievements for a player, store the
        /// information on the host platform and trigger it to
        /// be saved remotely as well if appropriate.
        /// </summary>
        public static void StorePlatform(List<sPlayerAchievement> pAchievements)
        {
            // A null or empty list does nothing, so no platform calls are made.
            if ((pAchievements != null) && (pAchievements.Count > 0))
            {
                foreach (sPlayerAchievement achievement in pAchievements)
                {
                    if (achievement.IsAchieved)
                    {
                        // Achieved rows are set and all others are cleared, so the platform
                        // mirrors each row's IsAchieved flag. Both calls pass true as their second
                        // argument.
                        SteamStatsAndAchievements.SetAchievement(
                            achievement.Name,
                            true
                        );
                    }
                    else
                    {
                        SteamStatsAndAchievements.ClearAchievement(
                            achievement.Name,
                            true
                        );
                    }
                }
            }
        }

        /// <summary>
        /// Given a List of statistics for a player, store the
        /// information on the host platform and trigger it to
        /// be saved remotely as well if appropriate.
        /// </summary>
        public static void StorePlatform(List<sPlayerStatistic> pStatistics)
        {
            if ((pStatistics != null) && (pStatistics.Count > 0))
            {
                foreach (sPlayerStatistic statistic in pStatistics)
                {
                    // A null Value is sent as 0. Each stat is set with false as the third
                    // argument, and StoreStats is called once after the loop rather than once per
                    // stat.
                    SteamStatsAndAchievements.SetStat(statistic.Name, statistic.Value ?? 0, false);
                }
                SteamStatsAndAchievements.StoreStats();
            }
        }
    }
}
