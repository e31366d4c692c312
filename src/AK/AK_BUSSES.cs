/*
 * Holds public static uint identifiers for mixing busses, listed alphabetically by name. Like the
 * other AK classes they are mutable statics, so a run-time assignment changes the ID for every
 * later reader.
 */
namespace AK {
    public class BUSSES {
        public static uint AMBIENCE = 85412153U;

        public static uint AMBIENCE_COMBAT = 2914240860U;
        
        public static uint AMBIENCE_EXPLORE = 625412369U;

        public static uint BURNING_FOREST = 1109941678U;
        
        public static uint CREATURES = 3567116701U;

        public static uint DROPSTONE_BADLANDS = 2625867777U;
        
        public static uint DUNGEON = 608898761U;
        
        public static uint FOLEY = 247557814U;
        
        public static uint GOLDEN_PLAINS = 2301883282U;
        
        public static uint GUARDIAN_FOREST = 2715784236U;
        
        public static uint GUI = 915214414U;
        
        public static uint GUI_MENU = 2603087776U;

        public static uint HIGH_CLOUDS = 2963424990U;

        public static uint JUNGLE = 219304270U;

        /// <summary>
        /// MASTER_AUDIO_BUS and MASTER_SECONDARY_BUS are separate IDs, and nothing in this class
        /// records which bus feeds which.
        /// </summary>
        public static uint MASTER_AUDIO_BUS = 3803692087U;

        public static uint MASTER_SECONDARY_BUS = 805203703U;

        public static uint MUSIC = 3991942870U;
        
        public static uint MUSIC_COMBAT = 3944980085U;
        
        public static uint MUSIC_EXPLORE = 15273518U;
        
        public static uint MUSIC_MASTER = 3595451983U;

        public static uint MUSIC_STINGER = 721991581U;

        public static uint PARCHED_WASTE = 2823854727U;

        public static uint PLACEABLES = 482147313U;

        public static uint SEA = 376462290U;
        
        public static uint SFX = 393239870U;
        
        public static uint SFX_MASTER = 3205032327U;

        public static uint SNOW = 787898836U;

        public static uint SWAMP = 2907906111U;

        /// <summary>
        /// VO equals BANKS.VO, 1534528548, while other names echoing bank regions, such as SEA,
        /// carry distinct numbers.
        /// </summary>
        public static uint VO = 1534528548U;
        
        public static uint WEAPONS = 1467963052U;
    }
}
