/*
 * Holds two public static uint identifiers for auxiliary reverb busses.
 */
namespace AK {
    public class AUX_BUSSES {
        public static uint REVERB_DUNGEON = 892458534U;
        
        public static uint REVERB_EXTERIOR = 1131521966U;
    }
}
