/*
 * Holds the in-memory value of one game statistic and pushes each change to the backend chosen by
 * FTKStatsAndAchievements.m_PlatformId. Listeners added with AddOnValueChangeAction receive the
 * old and new value, but only on the local platform.
 */
using System;
using System.Collections.Generic;

namespace StatsAchievements {
    public class Statistic {

        /// <summary>
        /// SetValue updates this before the platform call, so it holds the new value even when the
        /// platform rejects it.
        /// </summary>
        public int Value = 0;

        public Statistic(GridEditor.FTK_statistic pStatistic) {
            FTK_statistic = pStatistic;
        }
        public GridEditor.FTK_statistic FTK_statistic { get; private set; }

        public bool Active { get { return FTK_statistic != null && FTK_statistic.m_Active; } }

        public string Id => ( FTK_statistic == null ) ? "None" : FTK_statistic.m_ID;
        public string m_Label => FTK_statistic.m_Label;
        public bool IsPerRun => FTK_statistic.m_IsPerRun;

        /// <summary>
        /// Null until the first listener is added.
        /// </summary>
        List<Action<int, int>> OnValueChangeActions = null;
        public void AddOnValueChangeAction(Action<int, int> pAction) {
            if (OnValueChangeActions == null) {
                OnValueChangeActions = new List<Action<int, int>>();
            }

            OnValueChangeActions.Add( pAction );
        }

        /// <summary>
        /// Returns true only when Steam accepts the value; a statistic with no definition is left
        /// untouched and returns false.
        /// </summary>
        public bool SetValue(int pValue, bool pStoreStats = false) {
            bool _didSet = false;

            if (Id != "None") {
                int lastValue = Value;
                Value = pValue;

                switch (FTKStatsAndAchievements.m_PlatformId) {
                    case FTKStatsAndAchievements.PlatformId.PC_STEAM:
                        _didSet = SteamStatsAndAchievements.SetStat( FTK_statistic.m_ID, Value, pStoreStats );
                        break;

                    case FTKStatsAndAchievements.PlatformId.PC_GOG:
                        break;

                    case FTKStatsAndAchievements.PlatformId.PC_LOCAL:
                        LocalStatsAndAchievements.SetStat(FTK_statistic.m_ID, Value, pStoreStats);

                        // Listeners run only when the value actually changed, in the order they
                        // were added.
                        if (OnValueChangeActions != null && lastValue != Value) {
                            // Fire off event for local stats
                            foreach (Action<int,int> _changedAction in OnValueChangeActions) {
                                _changedAction( lastValue, Value );
                            }
                        }

                        break;

                    default:
                        throw new StatsAchievementsException( 101, "The PlatformId: " + FTKStatsAndAchievements.m_PlatformId.ToString() + " has not been configured" );
                }
            }

            return _didSet;
        }
        /// <summary>
        /// Relative change built on SetValue, e.g. Value 3 with pValue 2 sets 5 and reports (3, 5)
        /// to local listeners.
        /// </summary>
        public bool AddValue(int pValue, bool pStoreStats = false) {
            return SetValue( Value + pValue, pStoreStats );
        }
    }
}
