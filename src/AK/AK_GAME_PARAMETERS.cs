/*
 * Holds public static uint identifiers for game parameters: per-region and time-of-day ambience
 * volumes, music and effects master volumes, a ducker, and a group of SS_AIR_ values. The fields
 * are mutable statics, so an assignment at run time changes the ID every later reader gets.
 */
namespace AK {
    public class GAME_PARAMETERS {
        public static uint AMB_BURNING_FOREST_VOLUME = 1331609826U;
        public static uint AMB_DAY_VOLUME = 3672942737U;
        public static uint AMB_DROPSTONE_BADLANDS_VOLUME = 1087008971U;
        public static uint AMB_DUNGEON_VOLUME = 3046597985U;
        public static uint AMB_EVENING_VOLUME = 2961190887U;
        public static uint AMB_FOREST_ISLES_VOLUME = 751186029U;
        public static uint AMB_GOLDEN_PLAINS_VOLUME = 948439200U;
        public static uint AMB_GUARDIAN_FOREST_VOLUME = 1504227302U;
        public static uint AMB_HIGH_CLOUDS_VOLUME = 1989501412U;
        public static uint AMB_JUNGLE_VOLUME = 3663270026U;
        public static uint AMB_NIGHT_VOLUME = 598280349U;
        public static uint AMB_PARCHED_WASTE_VOLUME = 3262153215U;
        public static uint AMB_RAIN_VOLUME = 31474569U;
        public static uint AMB_SEA_VOLUME = 4198071872U;
        public static uint AMB_SNOW_VOLUME = 908377524U;
        public static uint AMB_SWAMP_VOLUME = 306174079U;
        public static uint AMB_VOLCANIC_ISLES_VOLUME = 1018204297U;
        /// <summary>
        /// MUSIC_MASTER_VOLUME and SFX_MASTER_VOLUME are parameter IDs, distinct from the
        /// MUSIC_MASTER and SFX_MASTER bus IDs in BUSSES.
        /// </summary>
        public static uint MUSIC_MASTER_VOLUME = 780383528U;
        public static uint SFX_MASTER_VOLUME = 513249424U;
        public static uint SFX_TO_MUSIC_DUCKER = 47905839U;
        /// <summary>
        /// The SS_AIR_ group holds ten IDs, and nothing here ties them to a range or unit.
        /// </summary>
        public static uint SS_AIR_FEAR = 1351367891U;
        public static uint SS_AIR_FREEFALL = 3002758120U;
        public static uint SS_AIR_FURY = 1029930033U;
        public static uint SS_AIR_MONTH = 2648548617U;
        public static uint SS_AIR_PRESENCE = 3847924954U;
        public static uint SS_AIR_RPM = 822163944U;
        public static uint SS_AIR_SIZE = 3074696722U;
        public static uint SS_AIR_STORM = 3715662592U;
        public static uint SS_AIR_TIMEOFDAY = 3203397129U;
        public static uint SS_AIR_TURBULENCE = 4160247818U;
    }
}
