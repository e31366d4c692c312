/*
 * Holds public static uint identifiers for sound banks, one per field; no code in this namespace
 * reads them. The fields are static but neither const nor readonly, so each read goes to the field
 * at run time, and an assignment anywhere changes the ID that every later caller sees. The U
 * suffix is needed because many values exceed int.MaxValue, for example 2738875220 on
 * AMB_COM_EX_BOAT_DECK, which would not fit in a signed int.
 */
namespace AK {
    public class BANKS {
        /// <summary>
        /// INIT is listed first, ahead of the alphabetical listing that follows.
        /// </summary>
        public static uint INIT = 1355168291U;
        
        /// <summary>
        /// Several AMB_COM_EX_ entries share region names with BUSSES fields, such as
        /// BURNING_FOREST and GUARDIAN_FOREST, but their numbers differ, so a bank field is not
        /// interchangeable with the bus field of the same region.
        /// </summary>
        public static uint AMB_COM_EX_BOAT_DECK = 2738875220U;

        public static uint AMB_COM_EX_BURNING_FOREST = 1093219089U;

        public static uint AMB_COM_EX_DROPSTONE_BADLANDS = 1951602838U;

        public static uint AMB_COM_EX_GOLDEN_PLAINS = 48764215U;

        public static uint AMB_COM_EX_GUARDIAN_FOREST = 4199111397U;

        public static uint AMB_COM_EX_ISLAND = 48689273U;

        public static uint AMB_COM_EX_ISLES = 1883708510U;

        public static uint AMB_COM_EX_JUNGLE = 3912618953U;

        public static uint AMB_COM_EX_PARCHED_WASTE = 753901290U;

        public static uint AMB_COM_EX_RAIN = 2968926988U;

        public static uint AMB_COM_EX_SEA = 647392599U;

        public static uint AMB_COM_EX_SNOW = 400518219U;

        public static uint AMB_COM_EX_SNOW_MOUNTAIN = 416923275U;

        public static uint AMB_COM_EX_SWAMP = 1174873898U;

        /// <summary>
        /// The two dungeon banks carry different numbers, and so do AMB_EXP_EXTERIOR and
        /// REVERB_EXTERIOR in AUX_BUSSES.
        /// </summary>
        public static uint AMB_COM_INT_DUNGEON = 1091846264U;

        public static uint AMB_EXP_EXTERIOR = 299668400U;

        public static uint AMB_EXP_INT_DUNGEON = 1540241394U;

        /// <summary>
        /// CRT_ entries run alphabetically from CRT_ASSASSIN to CRT_WRAITH, one per creature name.
        /// </summary>
        public static uint CRT_ASSASSIN = 3704747006U;

        public static uint CRT_BANDIT = 2027707607U;

        public static uint CRT_BAT = 3216113726U;

        public static uint CRT_BEAR = 405534015U;

        public static uint CRT_BEARMAN = 488950557U;

        public static uint CRT_BEASTMAN = 3286763970U;

        public static uint CRT_BEE = 3149003163U;

        public static uint CRT_BEHOLDER = 1816022236U;

        public static uint CRT_BISON = 2628308890U;

        public static uint CRT_CATMAGE = 2498484885U;

        public static uint CRT_CRAG = 2211338358U;

        public static uint CRT_CROW = 2110672616U;

        public static uint CRT_CUBE = 2193722094U;

        public static uint CRT_CULTIST = 439090531U;

        public static uint CRT_CYCLOPS = 3939106140U;

        public static uint CRT_DEATH_KNIGHT = 2937021435U;

        public static uint CRT_DEMON = 1570935362U;

        public static uint CRT_DRAGON_FLY = 776238702U;

        public static uint CRT_DRUID = 3769339819U;

        public static uint CRT_DRY_CORPSE = 3469792815U;

        public static uint CRT_GHOST = 3885522294U;

        public static uint CRT_HAG = 3150577283U;

        public static uint CRT_IMP = 3553093221U;

        public static uint CRT_LEPRECHAUN = 112422342U;

        public static uint CRT_LIZARD_MAN = 3585833728U;

        public static uint CRT_MAGE = 861647307U;

        public static uint CRT_MIMIC = 1295104960U;

        public static uint CRT_MINDFLAYER = 3563651756U;

        public static uint CRT_MUMMY = 3008104466U;

        public static uint CRT_OGRE = 1287761496U;

        public static uint CRT_OWL_BEAR = 2243096302U;

        public static uint CRT_PLANT = 4091488772U;

        public static uint CRT_RAT_THIEF = 1694456223U;

        public static uint CRT_ROC = 3515447891U;

        public static uint CRT_ROOT = 980132857U;

        public static uint CRT_SCOURAGE = 4218410352U;

        public static uint CRT_SKELLY = 3461908769U;

        public static uint CRT_THIEF = 3271640039U;

        public static uint CRT_TROLL = 749202638U;

        public static uint CRT_VEXOR = 187443553U;

        public static uint CRT_WILD_MAGE = 2003500446U;

        public static uint CRT_WISP = 258081976U;

        public static uint CRT_WRAITH = 2693850088U;

        public static uint ENDLESS_DUNGEON = 3246451060U;

        public static uint FLY_FS_HUMAN = 1171054596U;

        public static uint FLY_GEN = 2596808091U;

        public static uint FLY_MV_HUMAN = 2359875152U;

        /// <summary>
        /// GAME_PARAMATERS is a bank field, and its value matches nothing in the GAME_PARAMETERS
        /// class despite the similar name.
        /// </summary>
        public static uint GAME_PARAMATERS = 4190758734U;

        /// <summary>
        /// PLAY_COM_GUI further down also names GUI but sorts under P, so searching the GUI_ prefix
        /// alone misses it.
        /// </summary>
        public static uint GUI_EXP = 3370603426U;

        public static uint GUI_EXP_IN_TOWN = 3469974359U;

        public static uint GUI_EXP_MOVEMENT = 1854957126U;

        public static uint GUI_MAIN = 2083569930U;

        public static uint GUI_STINGERS = 1387912524U;

        public static uint MAIN_MENU_AMB = 3156732805U;

        public static uint MAINSOUNDBANK = 534561221U;

        public static uint MUS_MAIN_MENU = 40719400U;

        public static uint MUS_MUSIC = 3436553178U;

        public static uint PLAY_COM_GUI = 3777384321U;

        public static uint PLC_EXP_GENERIC = 2952809654U;

        public static uint SFX_COM_MAGIC = 3400664080U;

        public static uint SFX_COM_POWER = 871666070U;

        /// <summary>
        /// VO has the same number, 1534528548, as BUSSES.VO, so comparing a bank ID against bus IDs
        /// by value alone would match here.
        /// </summary>
        public static uint VO = 1534528548U;

        public static uint WEP_GENERIC = 799651749U;

        public static uint WEP_IMPACT = 2021187276U;

        public static uint WEP_LUTES = 3151261861U;
    }
}
