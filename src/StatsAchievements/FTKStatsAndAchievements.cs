/*
 * Static hub that routes statistic and achievement changes to one backend picked by m_PlatformId.
 * It lazily builds dictionaries of active statistics and achievements from the enum values and the
 * GridEditor databases, and builds statistics first because achievements feed reveal statistics.
 * The Try helpers look an ID up and forward the call, doing nothing for unknown IDs. Initialize
 * clears both caches and starts the backend; on Steam, callbacks then sync achievement state and
 * reveal statistics back into the caches.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace StatsAchievements {


    public class FTKStatsAndAchievements {
    public enum PlatformId {
        PC_STEAM,
        PC_GOG,
        PC_LOCAL
    }

    /// <summary>
    /// Chooses the backend for every read and write path; changing it after Initialize does not
    /// clear or reload the caches.
    /// </summary>
    public static PlatformId m_PlatformId = PlatformId.PC_STEAM;

    #region Achievements
    /// <summary>
    /// Lazily filled cache; null means not built yet, and Initialize resets it to null for Steam
    /// and local.
    /// </summary>
    private static Dictionary<GridEditor.FTK_achievement.ID, Achievement> _allAchievements = null;

        public static Dictionary<GridEditor.FTK_achievement.ID, Achievement> m_AllAchievements {
            get {
                if (_allAchievements == null) {
                    // Make sure the Statistics loaded. Achievements depend on these, too
                    Dictionary<GridEditor.FTK_statistic.ID, Statistic> dummy = m_AllStatistics;

                    _allAchievements = new Dictionary<GridEditor.FTK_achievement.ID, Achievement>();

                    GridEditor.FTK_achievement.ID[] _achievements = Enum.GetValues(typeof(GridEditor.FTK_achievement.ID)).Cast<GridEditor.FTK_achievement.ID>().ToArray();
                    // Visits every declared ID except the last one and keeps only definitions
                    // flagged active, so every stored Achievement reports Active as true.
                    for (int i = 0; i < _achievements.Length - 1; i++) {
                        GridEditor.FTK_achievement _achievement = GridEditor.FTK_achievementDB.Get(_achievements[i]);

                        if (_achievement.m_Active)
                            _allAchievements[_achievements[i]] = new Achievement(_achievement);
                    }
                }
                return _allAchievements;
            }
        }
        public static Achievement GetAchievement(GridEditor.FTK_achievement.ID pId) {
            // Unknown IDs yield null, which the callers below treat as a no-op.
            Achievement _retVal = m_AllAchievements.ContainsKey(pId) ? m_AllAchievements[pId] : null;

            if (_retVal != null && !_retVal.Active) {
                UnityEngine.Debug.LogWarning( "[FTKStatsAndAchievements.GetAchievement] Achievement was returned, but it is not marked as active. This may mean it is not configured in the " + m_PlatformId + " database" );
            }
            return _retVal;
        }

        /// <summary>
        /// Silently ignores IDs that are not loaded and discards the result of SetAchieved.
        /// </summary>
        public static void TryAchievementSetAchieved(GridEditor.FTK_achievement.ID pId, bool pAchieved, bool pStoreStats = true) {
            Achievement _achievement = GetAchievement(pId);
            if (_achievement != null)
                _achievement.SetAchieved(pAchieved);
        }
        #endregion


    #region Statistic
    private static Dictionary<GridEditor.FTK_statistic.ID, Statistic> _allStatistics = null;

        public static Dictionary<GridEditor.FTK_statistic.ID, Statistic> m_AllStatistics {
            get {
                if (_allStatistics == null) {
                    _allStatistics = new Dictionary<GridEditor.FTK_statistic.ID, Statistic>();

                    GridEditor.FTK_statistic.ID[] _statistics = Enum.GetValues(typeof(GridEditor.FTK_statistic.ID)).Cast<GridEditor.FTK_statistic.ID>().ToArray();
                    // Same scan as for achievements: the last declared ID is skipped and inactive
                    // definitions are left out.
                    for (int i = 0; i < _statistics.Length - 1; i++) {
                        GridEditor.FTK_statistic _statistic = GridEditor.FTK_statisticDB.Get(_statistics[i]);

                        if (_statistic.m_Active)
                            _allStatistics[_statistics[i]] = new Statistic(_statistic);
                    }
                    
                }
                return _allStatistics;
            }
        }
        public static Statistic GetStatistic(GridEditor.FTK_statistic.ID pId) {
            Statistic _retVal = m_AllStatistics.ContainsKey(pId) ? m_AllStatistics[pId] : null;
            if (_retVal != null && !_retVal.Active) {
                UnityEngine.Debug.LogWarning("[FTKStatsAndAchievements.GetStatistic] Statistic was returned, but it is not marked as active. This may mean it is not configured in the " + m_PlatformId + " database");
            }
            return _retVal;
        }
        /// <summary>
        /// Set the stat to a new value
        /// </summary>
        public static void TryStatisticSetValue(GridEditor.FTK_statistic.ID pId, int pValue, bool pStoreStats = false) {
            // Unknown IDs are ignored; pStoreStats is passed through so Steam or the local file
            // can persist right away.
            Statistic _statistic = GetStatistic(pId);
            if (_statistic != null)
                _statistic.SetValue(pValue, pStoreStats);
        }

        /// <summary>
        /// Increase a stat's value by an amount
        /// </summary>
        public static void TryStatisticAddValue(GridEditor.FTK_statistic.ID pId, int pValue, bool pStoreStats = false) {
            Statistic _statistic = GetStatistic(pId);
            if (_statistic != null)
                _statistic.AddValue(pValue, pStoreStats);
        }

        /// <summary>
        /// Zeroes the Value field directly, so per-run statistics are reset in memory only: no
        /// platform call is made and no change callbacks fire. It builds the statistic cache if
        /// needed.
        /// </summary>
        public static void ResetPerRunStatistics() {
            foreach (GridEditor.FTK_statistic.ID _statisticId in m_AllStatistics.Keys) {
                Statistic _statistic = m_AllStatistics[_statisticId];
                if (_statistic.FTK_statistic.m_IsPerRun) {
                    _statistic.Value = 0;
                }
            }
        }
        #endregion


        /// <summary>
        /// Flushes changes to the backend: a failed Steam store is only logged, GOG does nothing,
        /// and local rewrites the whole stats file.
        /// </summary>
        public static void StoreAll() {
            switch (m_PlatformId) {
                case PlatformId.PC_STEAM:
                    bool _success = SteamStatsAndAchievements.StoreStats();
                    if (!_success) {
                        UnityEngine.Debug.LogWarning( "[FTKStatsAndAchievements.StoreAll] Failed to store stats with Steam for reasons" );
                    }
                    break;
                case PlatformId.PC_GOG:
                    break;
                case PlatformId.PC_LOCAL:
                    LocalStatsAndAchievements.StoreStats();
                    break;

                default:
                    throw new StatsAchievementsException( 101, "The PlatformId: " + m_PlatformId.ToString() + " has not been configured" );
            }
        }


        /// <summary>
        /// Must run before stats are used on Steam or local, because it drops both caches so they
        /// rebuild from the current definitions on next access. GOG keeps the caches and starts
        /// nothing.
        /// </summary>
        public static void Initialize() {
            switch (m_PlatformId) {
                case PlatformId.PC_STEAM:
                    _allAchievements = null;
                    _allStatistics = null;
                    // The init callback is assigned before Steam starts, so it is in place if the
                    // backend calls it during Initialize; the stored-achievement callback is
                    // assigned afterward.
                    SteamStatsAndAchievements.m_AfterInit = AfterPlatformInit;
                    SteamStatsAndAchievements.Initialize();

                    SteamStatsAndAchievements.m_AfterAchievementStored = AfterPlatformAchievementStored;
                    break;
                case PlatformId.PC_GOG:
                    break;
                case PlatformId.PC_LOCAL:
                    _allAchievements = null;
                    _allStatistics = null;
                    LocalStatsAndAchievements.Initialize();
                    break;
                default:
                    throw new StatsAchievementsException( 101, "The PlatformId: " + m_PlatformId.ToString() + " has not been configured" );
            }
            
        }

        /// <summary>
        /// Mirrors an achievement state reported by Steam. The indexers throw if the ID, or its
        /// reveal statistic, is not in the loaded caches. Granting adds one to the reveal
        /// statistic, as SetAchieved does.
        /// </summary>
        private static void AfterPlatformAchievementStored(string pAchievementId, bool pAchieved) {
            Achievement _achievement = m_AllAchievements[GridEditor.FTK_achievement.GetEnum(pAchievementId)];
            _achievement.IsAchieved = pAchieved;

            if (_achievement.IsAchieved && _achievement.OnAchievementStatistic != null && _achievement.OnAchievementStatistic != string.Empty && _achievement.OnAchievementStatistic != "None") {
                Statistic _achievementStat = m_AllStatistics[GridEditor.FTK_statistic.GetEnum( _achievement.OnAchievementStatistic )];
                _achievementStat.AddValue( 1 );
            }
            
        }
        /// <summary>
        /// Once Steam is ready, raises each reveal statistic that is exactly 0 to 1; any other
        /// value is left as it is. It then starts the migration assistant.
        /// </summary>
        private static void AfterPlatformInit() {

            foreach (Achievement _achievement in m_AllAchievements.Values) {
                if (_achievement.OnAchievementStatistic != null && _achievement.OnAchievementStatistic != string.Empty && _achievement.OnAchievementStatistic != "None") {
                    Statistic _achievementStat = m_AllStatistics[GridEditor.FTK_statistic.GetEnum( _achievement.OnAchievementStatistic )];
                    if (_achievementStat.Value == 0) {
                        _achievementStat.AddValue( 1 );
                    }
                }
            }

            VELRALIA.MigrationAssistant.Initialize();
        }
    }
}
