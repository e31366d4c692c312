/*
 * Wraps one achievement definition from the game's achievement database with runtime state, and
 * reports changes to the backend chosen by FTKStatsAndAchievements.m_PlatformId. Granting an
 * achievement also adds one to its optional reveal statistic through
 * FTKStatsAndAchievements.GetStatistic, so statistics must be loaded when achievements change.
 */
using GridEditor;

namespace StatsAchievements {
    public class Achievement {

        /// <summary>
        /// The definition may be null; the derived properties below then fall back to "None", 0 or
        /// null instead of throwing.
        /// </summary>
        public Achievement(FTK_achievement pAchievement) {
            FTK_achievement = pAchievement;
        }
        public FTK_achievement FTK_achievement { get; private set; }

        public string Label;
        public string Description;
        public bool IsAchieved;

        public bool Active { get { return FTK_achievement != null && FTK_achievement.m_Active; } }

        public string Id => (FTK_achievement == null) ? "None" : FTK_achievement.m_ID;
        public FTK_statistic.ID TriggerStatistic => (FTK_achievement == null) ? FTK_statistic.ID.None : FTK_achievement.m_TriggerStatistic;
        public int TriggerStatisticValue => (FTK_achievement == null) ? 0 : FTK_achievement.m_TriggerStatisticValue;
        public string OnAchievementStatistic => (FTK_achievement != null) ? FTK_achievement.m_LoreRevealOnTrigger : null;

        /// <summary>
        /// Returns true only when the Steam call reports success; the GOG and local paths leave it
        /// false. With no definition (Id "None") nothing changes.
        /// </summary>
        public bool SetAchieved(bool pAchieved) {
            bool _didSet = false;

            if (Id != "None") {
                // The local flag is updated before the platform call and regardless of its
                // outcome.
                IsAchieved = pAchieved;

                switch (FTKStatsAndAchievements.m_PlatformId) {
                    case FTKStatsAndAchievements.PlatformId.PC_STEAM:
                    if (pAchieved)
                        _didSet = SteamStatsAndAchievements.SetAchievement( FTK_achievement.m_ID, true );
                    else
                        _didSet = SteamStatsAndAchievements.ClearAchievement( FTK_achievement.m_ID, true );
                    break;

                    case FTKStatsAndAchievements.PlatformId.PC_GOG:
                    break;

                case FTKStatsAndAchievements.PlatformId.PC_LOCAL:
                    LocalStatsAndAchievements.SetAchieved(FTK_achievement.m_ID, pAchieved);
                    break;

                default:
                    throw new StatsAchievementsException( 101, "The PlatformId: " + FTKStatsAndAchievements.m_PlatformId.ToString() + " has not been configured" );
                }

                // Only granting, not clearing, counts toward the reveal statistic; GetStatistic
                // returns null for an ID that is not loaded, so that statistic must be active.
                if (pAchieved && OnAchievementStatistic != null && OnAchievementStatistic != string.Empty && OnAchievementStatistic != "None") {
                    Statistic _achievementStat = FTKStatsAndAchievements.GetStatistic( GridEditor.FTK_statistic.GetEnum( OnAchievementStatistic ) );
                    _achievementStat.AddValue( 1 );
                }
            }
            

            return _didSet;
        }


        void OnTriggerStatisticValueChange(int pLastValue, int pNewValue) {
            // Grants once the watched value reaches the threshold, e.g. threshold 10: a change
            // from 9 to 10 grants, and later changes do nothing while IsAchieved is true.
            if (pNewValue >= TriggerStatisticValue && !IsAchieved) {
                bool _result = SetAchieved(true);
            }
        }

        


    }
}
