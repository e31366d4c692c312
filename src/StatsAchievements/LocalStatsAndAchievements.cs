/*
 * Keeps statistic values for the local platform in memory and saves them as a JSON object in
 * save/stats.json under Unity's persistent data path. Initialize first makes sure the file exists
 * with a zero for every loaded statistic, then loads it. SetStat updates the in-memory map, and
 * StoreStats rewrites the whole file. Keys are statistic ID names.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace StatsAchievements {
    public class LocalStatsAndAchievements {
        /// <summary>
        /// The save directory must already exist, since File.WriteAllText does not create
        /// directories.
        /// </summary>
        static string FilePath = UnityEngine.Application.persistentDataPath + FileSystemHelper.DirectorySeparator + "save" + FileSystemHelper.DirectorySeparator + "stats.json";

        private static Dictionary<GridEditor.FTK_statistic.ID, int> _statistics = null;
        /// <summary>
        /// Created empty on first access. The setter ignores assignments, so only keys inserted by
        /// LoadFromFile exist.
        /// </summary>
        public static Dictionary<GridEditor.FTK_statistic.ID, int> Statistics {
            get {
                if (_statistics == null) {
                    _statistics = new Dictionary<GridEditor.FTK_statistic.ID, int>();
                }
                return _statistics;
            }
            private set { }
        }

        private static Dictionary<GridEditor.FTK_achievement.ID, int> _achievements = null;

        

        /// <summary>
        /// Creates the file when it is missing; a creation failure is logged, not thrown.
        /// </summary>
        private static void RetrieveFileContents() {
            bool _fileExists = System.IO.File.Exists( FilePath );

            if (!_fileExists) {
                try {
                    System.IO.File.Create( FilePath );
                    Dictionary<GridEditor.FTK_statistic.ID, int> _serialized = new Dictionary<GridEditor.FTK_statistic.ID, int>();

                    GridEditor.FTK_statistic.ID[] _statistics = Enum.GetValues(typeof(GridEditor.FTK_statistic.ID)).Cast<GridEditor.FTK_statistic.ID>().ToArray();
                    for (int i = 0; i < _statistics.Length - 1; i++) {
                        GridEditor.FTK_statistic _statistic = GridEditor.FTK_statisticDB.Get( _statistics[i] );

                        if (_statistic.m_Active)
                            _serialized[_statistics[i]] = 0;
                    }
                }
                catch (Exception _e) {
                    UnityEngine.Debug.Log("[LocalStatsAndAchievements.RetrieveFileContents] File could not be created: " + _e.Message);

                }
            }
        }

        public static void SetAchieved(string pAchievementId, bool pAchieved, bool pStoreStats = true) {
        }

        /// <summary>
        /// Writes only when the file is absent, so existing values are never reset; e.g. two loaded
        /// statistics give an object with both names mapped to 0.
        /// </summary>
        private static void CheckCreateFile() {
            bool _fileExists = System.IO.File.Exists(FilePath);

            if (!_fileExists) {
                Dictionary<GridEditor.FTK_statistic.ID, int> _serialized = new Dictionary<GridEditor.FTK_statistic.ID, int>();
                foreach (GridEditor.FTK_statistic.ID _statId in FTKStatsAndAchievements.m_AllStatistics.Keys) {
                    _serialized[_statId] = 0;
                }
                System.IO.File.WriteAllText(FilePath, JsonConvert.SerializeObject( _serialized ));
            }
        }

        private static void LoadFromFile() {
            bool _fileExists = System.IO.File.Exists( FilePath );

            if (_fileExists) {
                Dictionary<string, int> _serialized = new Dictionary<string, int>();
                using (System.IO.StreamReader _sr = new System.IO.StreamReader(FilePath)) {
                    string _json = _sr.ReadToEnd();
                    _serialized = JsonConvert.DeserializeObject<Dictionary<string,int>>(_json);
                }
                // Dropping the map lets the Statistics getter start fresh, so entries from an
                // earlier load do not survive.
                _statistics = null;

                // Only IDs that are both loaded and present in the file get entries. A loaded
                // statistic missing from the file has no entry, so SetStat will not store it.
                foreach (GridEditor.FTK_statistic.ID _statId in FTKStatsAndAchievements.m_AllStatistics.Keys) {
                    string _key = _statId.ToString();
                    if (_serialized.ContainsKey( _key )) {
                        Statistics[_statId] = _serialized[_key];
                    }
                }                
            }
        }
        /// <summary>
        /// Replaces the whole file with the current map.
        /// </summary>
        private static void SaveToFile() {
            Dictionary<string, int> _serializable = new Dictionary<string, int>();
            foreach (GridEditor.FTK_statistic.ID _statId in Statistics.Keys) {
                _serializable[_statId.ToString()] = Statistics[_statId];
            }
            System.IO.File.WriteAllText(FilePath, JsonConvert.SerializeObject( _serializable ));  
        }
        


        /// <summary>
        /// The string must parse as a statistic ID; a parse failure is logged and leaves None, so
        /// nothing is stored.
        /// </summary>
        public static void SetStat(string pStatId, int pValue, bool pStoreStats = true) {
            GridEditor.FTK_statistic.ID _type = GridEditor.FTK_statistic.ID.None;
            try {
                _type = (GridEditor.FTK_statistic.ID)Enum.Parse( typeof( GridEditor.FTK_statistic.ID ), pStatId );
            }
            catch (Exception e) {
                UnityEngine.Debug.LogError( "[LocalStatsAndAchievements.SetStat] Could not convert " + pStatId + " to enum: " + e.Message );
            }

            if (_type != GridEditor.FTK_statistic.ID.None && Statistics.ContainsKey(_type)) {
                Statistics[_type] = pValue;

                // With pStoreStats set, every single change rewrites the file.
                if (pStoreStats) {
                    StoreStats();
                }
            }
        }

        public static void StoreStats() {
            SaveToFile();
        }
        
        public static void Initialize() {
            // Creating the file first means a fresh install loads zeros instead of leaving the map
            // empty.
            CheckCreateFile();
            LoadFromFile();
        }
    }
}
