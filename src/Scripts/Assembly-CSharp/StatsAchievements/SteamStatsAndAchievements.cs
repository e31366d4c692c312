using System;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;


#region StatsAchievements
namespace StatsAchievements
{
    /// <summary>
    /// Static wrapper around Steam user stats. Initialize must run first. After that, set and clear
    /// calls only reach Steam for names that Steam confirmed in the most recent stats download.
    /// </summary>
    public class SteamStatsAndAchievements
    {
        #region Vars
        private static bool _IsInitialized = false;		// Is the class initialized?

        private static CGameID m_GameID;							// GameID for which to store stats.

        private static Callback<UserStatsReceived_t> m_UserStatsReceived_callback;	// Callback handler for stats received.
        private static Callback<UserStatsStored_t> m_UserStatsStored_callback;		// Callback handler for stats written.
        private static Callback<UserAchievementStored_t> m_AchievementStored_callback;

        public static Action<string, bool> m_AfterAchievementStored;		// Action to be used, when a achievement has been stored.
        public static Action m_AfterInit;									// Action to be used when initialization is complete.

        /// <summary>
        /// Once either flag is set, later resyncs stay silent for the rest of the process, because
        /// the flags are static and never reset.
        /// </summary>
        private static bool m_AchievementErrorsWarnedAlready;											// Used to warn about disparity only once.
        private static bool m_StatErrorsWarnedAlready;													// Used to warn about disparity only once.

        /// <summary>
        /// These sets hold the names Steam answered for during the last OnUserStatsReceived.
        /// RequestCurrentStats resets them to empty, so setters do nothing until the next download
        /// refills them.
        /// </summary>
        private static HashSet<string> _ValidStats;
        private static HashSet<string> _ValidAchievements;
        #endregion

        #region Getters
        public static bool m_IsInitialized								// Gets if the class is initialized and ready for usage.
        {
            get
            {
                return _IsInitialized;
            }
        }

        #endregion

        #region Steam Callbacks
        #region private static void OnUserStatsReceived(UserStatsReceived_t pCallback)
        // Called after Steam is initialized, and has checked the database for account info
        private static void OnUserStatsReceived(UserStatsReceived_t pCallback)
        {
            //Make sure that it is a callback for this game
            if (SteamManager.Initialized)
            {
                // m_GameID is assigned only in Initialize, so callbacks arriving before it are
                // compared against the default id.
                if ((ulong)m_GameID == pCallback.m_nGameID)
                {
                    if (pCallback.m_eResult == EResult.k_EResultOK)
                    {
                        #region Validation
                        // Get database
                        List<VELRALIA.sAchievement> Achievements = StatsAchievements.GetAllAchievements();
                        uint steamAchievements = SteamUserStats.GetNumAchievements();

                        int count = Achievements.Count;
                        int errors = 0;
                        foreach (VELRALIA.sAchievement achievement in Achievements)
                        {
                            bool a = false;
                            // An achievement Steam cannot read counts as an error and stays out of
                            // _ValidAchievements, so SetAchievement and ClearAchievement skip it.
                            var success = GetAchievementValue(achievement.Name, out a);
                            if (!success)
                            {
                                errors++;
                            }
                            else
                            {
                                _ValidAchievements.Add(achievement.Name);
                            }
                        }
                        // The report also runs when every lookup succeeded but the totals differ,
                        // for example 40 local definitions against 42 on Steam.
                        if (errors > 0 || steamAchievements != count)
                        {
                            // Despite the names, this set holds every Steam name. steamNames
                            // collects local names Steam lacks, and ftkNotInSteam collects Steam
                            // names missing locally.
                            HashSet<string> onSteamNotInFTK = new HashSet<string>();
                            for (uint i = 0; i < steamAchievements; ++i)
                            {
                                onSteamNotInFTK.Add(SteamUserStats.GetAchievementName(i));
                            }
                            List<string> steamNames = new List<string>();
                            HashSet<string> ftkNames = new HashSet<string>();
                            foreach (VELRALIA.sAchievement achievement in Achievements)
                            {
                                var name = achievement.Name;
                                ftkNames.Add(name);
                                if (!onSteamNotInFTK.Contains(name))
                                {
                                    steamNames.Add(name);
                                }
                            }

                            List<string> ftkNotInSteam = new List<string>();
                            foreach(string ss in onSteamNotInFTK)
                            {
                                if(!ftkNames.Contains(ss))
                                {
                                    ftkNotInSteam.Add(ss);
                                }
                            }

                            if (!m_AchievementErrorsWarnedAlready)
                            {
                                m_AchievementErrorsWarnedAlready = true;
                                Debug.LogWarning("[SteamStatsAndAchievements.OnUserStatsReceived] " +
                                    "There was a disparity between Steam Achievements, and internal FTK Achievements. " +
                                    "Not present on Steam: " + String.Join(", ", steamNames.ToArray()) + ", Not present in FTK: " + String.Join(", ", ftkNotInSteam.ToArray()));
                            }
                        }

                        {
                            List<string> Errors = new List<string> ();
                            {
                                // Stats that fail to read are gathered for a single warning. Only
                                // the ones that succeed become settable.
                                List<VELRALIA.sStatistic> Stats = StatsAchievements.GetAllStatistics();
                                foreach (VELRALIA.sStatistic sta in Stats) {
                                    int s = 0;
                                    var success = GetStatValue(sta.Name, out s);

                                    if (!success) {
                                        Errors.Add (sta.Name);
                                    } else {
                                        _ValidStats.Add(sta.Name);
                                    }
                                }

                                if (Errors.Count > 0 && !m_StatErrorsWarnedAlready) {
                                    m_StatErrorsWarnedAlready = true;
                                    Debug.LogWarning ("[SteamStatsAndAchievements.OnUserStatsReceived] " +
                                    "There was a disparity between Steam Stats, and internal FTK Stats. Errors from Steam: " + String.Join (", ", Errors.ToArray ()));
                                }
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        Debug.LogError("[SteamStatsAndAchievements.OnUserStatsReceived] RequestCurrentStats - FAILED with result: " + pCallback.m_eResult);
                    }
				}
			}
			else
            {
                Debug.Log("[SteamStatsAndAchievements.OnUserStatsReceived] " +
                    "Callback was entered, but SteamManager is not initialized. I'm not even sure how this could have happened...");
			}

            // This fires at the end of every call, including failed results, other game ids and
            // the resync started from OnUserStatsStored, so subscribers may run more than once.
            if (m_AfterInit != null)
                m_AfterInit();
		}
		#endregion

		#region private static void OnUserStatsStored(UserStatsStored_t pCallback)
		// Called after StoreStats() is called, to check if stats have been stored.
		private static void OnUserStatsStored(UserStatsStored_t pCallback)
        {
			//Make sure that it is a callback for this game
			if (SteamManager.Initialized)
            {
				if ((ulong)m_GameID == pCallback.m_nGameID)
                {
					if ((pCallback.m_eResult == EResult.k_EResultOK))
                    {
						// Stats stored ok.
					}
					else if (pCallback.m_eResult == EResult.k_EResultInvalidParam)
                    {
                        // One or more stats we set broke a constraint. They've been reverted,
                        // and we should re-iterate the values now to keep in sync.
                        Debug.LogWarning("[SteamStatsAndAchievements.OnUserStatsStored] some stats or achievements failed to validate, and the system will resynchronize");
                        // Fake up a callback here so that we re-load the values.
                        UserStatsReceived_t callback = new UserStatsReceived_t()
                        {
                            m_eResult = EResult.k_EResultOK,
                            m_nGameID = (ulong)m_GameID
                        };
                        // This reuses the download handler to re-read Steam's values. It only adds
                        // to the existing name sets and invokes m_AfterInit again.
                        OnUserStatsReceived(callback);
					}
					else
                    {
						Debug.LogWarning("[SteamStatsAndAchievements.OnUserStatsStored] failed with: " + pCallback.m_eResult);
					}
				}
			}
			else
            {
                Debug.LogWarning("[SteamStatsAndAchievements.OnUserStatsStored] " +
                    "Callback was entered, but SteamManager is not initialized. I'm not even sure how this could have happened...");
			}
		}
		#endregion

		#region private static void OnAchievementStored(UserAchievementStored_t pCallback)
		// Called after SetAchievement, to check if the achievement has been Achieved.
		private static void OnAchievementStored(UserAchievementStored_t pCallback)
        {
			//Make sure that it is a callback for this game
			if (SteamManager.Initialized)
            {
				if ((ulong)m_GameID == pCallback.m_nGameID)
                {
					// A max progress of zero marks an unlock. Otherwise this is a progress
					// notification, and subscribers receive false.
					if (pCallback.m_nMaxProgress == 0)
                    {
                        Debug.Log("[SteamStatsAndAchievements.OnAchievementStored] " + pCallback.m_rgchAchievementName + " unlocked");
                        if (m_AfterAchievementStored != null)
                            m_AfterAchievementStored(pCallback.m_rgchAchievementName, true);
					}
                    else
                    {
						Debug.Log("[SteamStatsAndAchievements.OnAchievementStored] " + pCallback.m_rgchAchievementName + " progress: " + pCallback.m_nCurProgress + "/" + pCallback.m_nMaxProgress);
                        if (m_AfterAchievementStored != null)
                            m_AfterAchievementStored(pCallback.m_rgchAchievementName, false);
					}
				}
			}
			else
            {
				Debug.LogWarning("[SteamStatsAndAchievements.OnAchievementStored] " +
                    "Callback was entered, but SteamManager is not initialized. I'm not even sure how this could have happened...");
			}
		}
		#endregion
		#endregion

		#region Methods
		#region public static bool StoreStats()
		// Stores the current stats and Achievements at Steam.
		public static bool StoreStats()
        {
			bool success = false;
			
			// Check if SteamManager is initialized.
			if (!SteamManager.Initialized)
            {
				Debug.LogWarning("[SteamStatsAndAchievements.StoreStats] SteamManager is not initialized");
				return success;
			}
			
			// Check if SteamStatsAndAchievements is initialized
			if (!_IsInitialized)
            {
				Debug.LogWarning("[SteamStatsAndAchievements.StoreStats] System not initialized");
				return success;
			}
			
			// True only means the store request was queued. The outcome arrives later in
			// OnUserStatsStored.
			success = SteamUserStats.StoreStats();

			return success;
		}
		#endregion

		#region public static bool SetStat(string pStatistic, int pValue, bool pStoreStats = false)
		// Set and optionally store the stats at Steam.
		public static bool SetStat(string pStatistic, int pValue, bool pStoreStats = false)
        {
			bool success = false;
			
			// Check if SteamManager is initialized, if not do nothing.
			if (!SteamManager.Initialized)
            {
				return success;
			}
			
			// Check if _IsInitialized is true, if not do nothing.
			if (!_IsInitialized)
            {
				return success;
			}

			// check if the stat *may* exist
			if (_ValidStats != null && _ValidStats.Contains(pStatistic)) {
				// This changes Steam's local cached value only. Nothing is uploaded until
				// StoreStats runs.
				success = SteamUserStats.SetStat(pStatistic, pValue);
				if (!success) {
					// The stats are re-downloaded so the name sets match Steam again. This empties
					// both sets until the download callback arrives.
					RequestCurrentStats ();
					return success;
				}

				bool b = false;
				// The store result does not affect the return value, which reflects only the local
				// set.
				if (pStoreStats) {
					b = StoreStats ();
				}
			}

			return success;
		}
		#endregion

		#region public static bool SetAchievement(string pAchievement, bool pStoreStats = true)
		// Set and optionally store the achievements at Steam.
		public static bool SetAchievement(string pAchievement, bool pStoreStats = true)
        {
			bool success = false;
			
			// Check if SteamManager is initialized, if not do nothing.
			if (!SteamManager.Initialized)
            {
				return success;
			}
			
			// Check if _IsInitialized is true, if not do nothing.
			if (!_IsInitialized)
            {
				return success;
			}

			// Unknown names return false without a warning.
			if (_ValidAchievements != null && _ValidAchievements.Contains(pAchievement))
            {
				success = SteamUserStats.SetAchievement(pAchievement);
                if (!success)
                {
                    Debug.LogWarning("[SteamStatsAndAchievements.SetAchievement] The Achievement: " +
                        pAchievement + " failed to set. Is it configured?");
                    RequestCurrentStats();
                    return success;
                }

				if (pStoreStats)
                {
					bool a = StoreStats();
				}
			}

			return success;
		}
		#endregion

		#region public static bool ClearAchievement(string pAchievement, bool pStoreStats = true)
		// Clear and optionally store the achievements at Steam.
		public static bool ClearAchievement(string pAchievement, bool pStoreStats = true)
        {
			bool success = false;

			// Check if SteamManager is initialized, if not do nothing.
			if (!SteamManager.Initialized)
            {
				return success;
			}

			// Check if _IsInitialized is true, if not do nothing.
			if (!_IsInitialized)
            {
				return success;
			}
			
			// Unlike SetAchievement, a failed clear here does not trigger a resync.
			if (_ValidAchievements != null && _ValidAchievements.Contains(pAchievement)) {
				success = SteamUserStats.ClearAchievement(pAchievement);
				if (pStoreStats)
                {
					bool a = StoreStats();
				}
			}
			return success;
		}
		#endregion

		#region public static bool RequestCurrentStats()
		/// <summary>
		/// This should not have to be used in normal usage of this class, but there may be times when we need to
		/// get stats and achievements from Steam manually.
		/// </summary>
		/// <returns><c>true</c>, if the request was sent, <c>false</c> otherwise.</returns>
		public static bool RequestCurrentStats()
        {
			bool success = false;

            // The sets are emptied before the checks, so even a call that returns false leaves
            // every setter doing nothing until a later download succeeds.
            _ValidStats = new HashSet<string>();
            _ValidAchievements = new HashSet<string>();

            //Is Steam manager initialized?
            if (!SteamManager.Initialized)
            {
				return success;
			}
			
			//Is Steam Stats and Achievements initialized
			if (!_IsInitialized)
            {
				return success;
			}

			// True only means the request was sent. The values arrive through OnUserStatsReceived.
			success = SteamUserStats.RequestCurrentStats();
			if (!success)
            {
				Debug.LogWarning("[SteamStatsAndAchievements.RequestCurrentStats] Request stats failed");
			}

			return success;
		}
		#endregion

		#region public static bool GetStatValue(string pStatId, out int pValue)
		/// <summary>
		/// This returns a Stat value from Steam, if it succeeds it returns true, if it fails it returns false.
		/// </summary>
		/// <returns><c>true</c>, if stat value was gotten, <c>false</c> otherwise.</returns>
		public static bool GetStatValue(string pStatId, out int pValue)
        {
			// This reads Steam's cached values. A false result is what the download handler treats
			// as a name missing on Steam.
			bool success = SteamUserStats.GetStat (pStatId, out pValue);
			return success;
        }
		#endregion

		#region public static bool GetAchievementValue(string pAchievementId, out bool pIsAchieved)
		/// <summary>
		/// This returns an Achievement state from Steam, if it succeeds it returns true, if it fails it returns false.
		/// </summary>
		/// <returns><c>true</c>, if achievement value was gotten, <c>false</c> otherwise.</returns>
		public static bool GetAchievementValue(string pAchievementId, out bool pIsAchieved)
        {
			bool success = SteamUserStats.GetAchievement(pAchievementId, out pIsAchieved);
			return success;
        }
		#endregion

		#region public static void Initialize()
		// Initialize the class, and setup callbacks
		public static void Initialize()
        {
			// Check if SteamManager is initialized
			if (!SteamManager.Initialized)
            {
				Debug.LogWarning("[SteamStatsAndAchievements.Initialize] SteamManager is not initialized");

                // m_AfterInit still fires without Steam so waiting callers continue. The class
                // stays uninitialized, and every setter returns false.
                if (m_AfterInit != null)
                    m_AfterInit();

				return;
			}

            // Every callback compares its game id against this value.
            m_GameID = new CGameID(SteamUtils.GetAppID());

			#region Initialize Callbacks
            // Earlier handlers are disposed so that calling Initialize again does not register
            // each callback twice.
            if (m_UserStatsReceived_callback != null)
            {
                m_UserStatsReceived_callback.Dispose();
                m_UserStatsReceived_callback = null;
            }
            if (m_AchievementStored_callback != null)
            {
                m_AchievementStored_callback.Dispose();
                m_AchievementStored_callback = null;
            }
            if (m_UserStatsStored_callback != null)
            {
                m_UserStatsStored_callback.Dispose();
                m_UserStatsStored_callback = null;
            }

            m_UserStatsReceived_callback = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
            m_AchievementStored_callback = Callback<UserAchievementStored_t>.Create(OnAchievementStored);
            m_UserStatsStored_callback = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
			#endregion

            // This must be true before RequestCurrentStats runs, because that method returns early
            // otherwise.
            _IsInitialized = true;
			RequestCurrentStats();
		}
		#endregion
		#endregion
	}
}
#endregion
