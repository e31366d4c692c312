/*
 * Holds one generated table of text rows as a lazily created singleton and looks rows up by
 * position, with each rowIds value's integer used directly as an index into Rows. Nothing here
 * fills Rows, so a caller must assign it, in rowIds order, before any lookup; with Rows unassigned
 * every lookup fails on the null list. The string overloads turn a row name into a rowIds value
 * with Enum.Parse and then index, returning null when parsing or indexing throws an
 * ArgumentException. The enum overloads skip parsing and index at once. GetGenRow and GetRow
 * differ only in returning the interface type or the concrete TextLoreRow.
 */
namespace Google2u
{
    using System;
    using System.Collections.Generic;

    using Google2u;

    /// <summary>
    /// C# Singleton object wrapper for accessing TextLore through the static property <see cref="Instance"/>
    /// <remarks>
    /// This class is a memory-container for TextLore(genSTR_TextLore).
    /// You must trigger the serialization of this class manually via [streaming json asset],
    /// or by assigning the <see cref="Rows"/> List&lt;{startup push deserialized from json}&gt;
    /// </remarks>
    /// </summary>
    public sealed partial class TextLore : IGoogle2uDB
    {
        /// <summary>
        /// Gets the singleton instance of TextLore.
        /// </summary>
        public static TextLore Instance
        {
            // Reading this returns the field of the nested class, so the TextLore object is built
            // on the first read of Instance rather than whenever some other static part of
            // TextLore is touched; the runtime runs a type's static initialization once, even
            // under concurrent first reads, so every caller gets the same object.
            get { return NestedTextLore.instance; }
        }
      
		// class NestedTextLore implicit parameterless consttructor
        private class NestedTextLore
        {
            /// <summary>
            /// An explicit static constructor, even an empty one, stops the runtime from running
            /// the static field initializer early, so the instance is created exactly when
            /// NestedTextLore.instance is first read; removing it would let construction happen at
            /// an earlier, unspecified time.
            /// </summary>
            static NestedTextLore()
            {
            }

            /// <summary>
            /// Readonly keeps this reference fixed for the life of the program, but the object it
            /// points to is mutable: Rows is a public field, so whoever assigns it changes what
            /// every caller of Instance sees.
            /// </summary>
            internal static readonly TextLore instance = new TextLore();
        }

        /// <summary>
        /// A typesafe enumerator of each unique google2u row identifier in TextLore.
        /// </summary>
        public enum rowIds : int
        {
            /// <summary>
            /// Values run from 0 upward in steps of one with no gaps, and every lookup method casts
            /// the value straight to an index into Rows, so the numbering must match the order of
            /// rows in the list. For example STR_cubeTitle is 20 and reads Rows[20]; inserting a
            /// new name in the middle of this list would shift every later index and make lookups
            /// return the wrong rows.
            /// </summary>
            STR_AirShipDisplay = 0,
STR_AirShipLore = 1,
STR_AirShipPopup = 2,
STR_AlluringPoolDisplay = 3,
STR_AlluringPoolDisplay2 = 4,
STR_AlluringPoolLore = 5,
STR_AlluringPoolPopup = 6,
STR_ArcticDisplay = 7,
STR_ArcticTown01Display = 8,
STR_ArcticTown01Popup = 9,
STR_ArcticTown02Display = 10,
STR_ArcticTown02Popup = 11,
STR_BurningForestDisplay = 12,
STR_BurningTown01Display = 13,
STR_BurningTown01Popup = 14,
STR_BurningTown02Display = 15,
STR_BurningTown02Popup = 16,
STR_catRescue = 17,
STR_ChaosLandDisplay = 18,
STR_couldBeAnything = 19,
STR_cubeTitle = 20,
STR_cultistArchTitle = 21,
STR_cultistFireIce = 22,
STR_cultistGrandTitle = 23,
STR_cultistMasterTitle = 24,
STR_cultistTitle = 25,
STR_CurseLandDisplay = 26,
STR_daBacker01Journal = 27,
STR_daBacker01Name = 28,
STR_daBacker02Journal = 29,
STR_daBacker02Name = 30,
STR_daBacker03Journal = 31,
STR_daBacker03Name = 32,
STR_daBacker04Journal = 33,
STR_daBacker04Name = 34,
STR_daBacker05Journal = 35,
STR_daBacker05Name = 36,
STR_daBacker06Journal = 37,
STR_daBacker06Name = 38,
STR_daBacker07Journal = 39,
STR_daBacker07Name = 40,
STR_daBacker08Journal = 41,
STR_daBacker08Name = 42,
STR_daBacker09Journal = 43,
STR_daBacker09Name = 44,
STR_daBacker0AJournal = 45,
STR_daBacker0AName = 46,
STR_daBacker0BJournal = 47,
STR_daBacker0BName = 48,
STR_daBacker10Journal = 49,
STR_daBacker10Name = 50,
STR_daBacker11Journal = 51,
STR_daBacker11Name = 52,
STR_daBacker12Journal = 53,
STR_daBacker12Name = 54,
STR_daBacker13Journal = 55,
STR_daBacker13Name = 56,
STR_daBacker14Journal = 57,
STR_daBacker14Name = 58,
STR_daBacker15Journal = 59,
STR_daBacker15Name = 60,
STR_daBacker16Journal = 61,
STR_daBacker16Name = 62,
STR_daBacker17Journal = 63,
STR_daBacker17Name = 64,
STR_daBacker18Journal = 65,
STR_daBacker18Name = 66,
STR_daBacker19Journal = 67,
STR_daBacker19Name = 68,
STR_daBacker20Journal = 69,
STR_daBacker20Name = 70,
STR_daBacker21Journal = 71,
STR_daBacker21Name = 72,
STR_daBacker22Journal = 73,
STR_daBacker22Name = 74,
STR_daBacker23Journal = 75,
STR_daBacker23Name = 76,
STR_daBacker24Journal = 77,
STR_daBacker24Name = 78,
STR_daBacker25Journal = 79,
STR_daBacker25Name = 80,
STR_daBacker26Journal = 81,
STR_daBacker26Name = 82,
STR_daBacker27Journal = 83,
STR_daBacker27Name = 84,
STR_daBacker28Journal = 85,
STR_daBacker28Name = 86,
STR_daBacker29Journal = 87,
STR_daBacker29Name = 88,
STR_daBacker30Journal = 89,
STR_daBacker30Name = 90,
STR_daBacker31Journal = 91,
STR_daBacker31Name = 92,
STR_daBacker32Journal = 93,
STR_daBacker32Name = 94,
STR_daBacker33Journal = 95,
STR_daBacker33Name = 96,
STR_daBacker34Journal = 97,
STR_daBacker34Name = 98,
STR_daBacker35Journal = 99,
STR_daBacker35Name = 100,
STR_daBacker36Journal = 101,
STR_daBacker36Name = 102,
STR_daBacker37Journal = 103,
STR_daBacker37Name = 104,
STR_daBacker38Journal = 105,
STR_daBacker38Name = 106,
STR_daBacker39Journal = 107,
STR_daBacker39Name = 108,
STR_daBacker40Journal = 109,
STR_daBacker40Name = 110,
STR_daUnknown01Name = 111,
STR_DeadAdventurerDisplay = 112,
STR_DeadAdventurerEffect = 113,
STR_DeadAdventurerLore = 114,
STR_DeadAdventurerPopup = 115,
STR_demonTitle = 116,
STR_DesertTown01Display = 117,
STR_DesertTown01Popup = 118,
STR_DesertTown02Display = 119,
STR_DesertTown02Popup = 120,
STR_DropstoneBadlandsDisplay = 121,
STR_DropstoneTown01Display = 122,
STR_DropstoneTown01Popup = 123,
STR_DropstoneTown02Display = 124,
STR_DropstoneTown02Popup = 125,
STR_DungeonBuriedTempleDisplay = 126,
STR_DungeonBuriedTempleDisplay2 = 127,
STR_DungeonBuriedTemplePopup = 128,
STR_DungeonCaveDisplay = 129,
STR_DungeonCaveDisplay2 = 130,
STR_DungeonCavePopup = 131,
STR_DungeonCryptDisplay = 132,
STR_DungeonCryptDisplay2 = 133,
STR_DungeonCryptPopup = 134,
STR_DungeonDemonCaveDisplay = 135,
STR_DungeonDemonCaveDisplay2 = 136,
STR_DungeonDemonCavePopup = 137,
STR_DungeonDragonTempleDisplay = 138,
STR_DungeonDragonTempleDisplay2 = 139,
STR_DungeonDragonTemplePopup = 140,
STR_DungeonFireCaveDisplay = 141,
STR_DungeonFireCaveDisplay2 = 142,
STR_DungeonFireCavePopup = 143,
STR_DungeonFloodedCryptDisplay = 144,
STR_DungeonFloodedCryptDisplay2 = 145,
STR_DungeonFloodedCryptPopup = 146,
STR_DungeonHarazuelDisplay = 147,
STR_DungeonHarazuelPopup = 148,
STR_DungeonJungleTempleDisplay = 149,
STR_DungeonJungleTempleDisplay2 = 150,
STR_DungeonJungleTemplePopup = 151,
STR_DungeonLavaDungeonDisplay = 152,
STR_DungeonLavaDungeonDisplay2 = 153,
STR_DungeonLavaDungeonPopup = 154,
STR_DungeonLicheCryptDisplay = 155,
STR_DungeonLicheCryptDisplay2 = 156,
STR_DungeonLicheCryptPopup = 157,
STR_DungeonLore = 158,
STR_DungeonMageDungeonDisplay = 159,
STR_DungeonMageDungeonDisplay2 = 160,
STR_DungeonMageDungeonPopup = 161,
STR_DungeonMazeDisplay = 162,
STR_DungeonMazeDisplay2 = 163,
STR_DungeonMazePopup = 164,
STR_DungeonMineDisplay = 165,
STR_DungeonMineDisplay2 = 166,
STR_DungeonMinePopup = 167,
STR_DungeonSeaCaveDisplay = 168,
STR_DungeonSeaCaveDisplay2 = 169,
STR_DungeonSeaCave2Display = 170,
STR_DungeonSeaCave2Display2 = 171,
STR_DungeonSeaCavePopup = 172,
STR_DungeonSeaCave2Popup = 173,
STR_DungeonSnowCaveDisplay = 174,
STR_DungeonSnowCaveDisplay2 = 175,
STR_DungeonSnowCavePopup = 176,
STR_DungeonSnowMountainDisplay = 177,
STR_DungeonSnowMountainDisplay2 = 178,
STR_DungeonSnowMountainPopup = 179,
STR_DungeonWaterTempleDisplay = 180,
STR_DungeonWaterTempleDisplay2 = 181,
STR_DungeonWaterTemplePopup = 182,
STR_DungeonYetiCaveDisplay = 183,
STR_DungeonYetiCaveDisplay2 = 184,
STR_DungeonYetiCavePopup = 185,
STR_FahrulDisplay = 186,
STR_FireLandDisplay = 187,
STR_ForestVillage01Display = 188,
STR_ForestVillage01Popup = 189,
STR_ForestVillage02Display = 190,
STR_ForestVillage02Popup = 191,
STR_FORMAT_NAMES_2 = 192,
STR_FORMAT_NAMES_3 = 193,
STR_FrostbitePeakDisplay = 194,
STR_FrozenSeaDisplay = 195,
STR_FrozenSeaTown01Display = 196,
STR_FrozenSeaTown01Popup = 197,
STR_GoldenPlainsDisplay = 198,
STR_GuardianForestDisplay = 199,
STR_HarazuelDisplay = 200,
STR_Haunt01Display = 201,
STR_Haunt01Display2 = 202,
STR_Haunt01Popup = 203,
STR_Haunt02Display = 204,
STR_Haunt02Display2 = 205,
STR_Haunt02Popup = 206,
STR_Haunt03Display = 207,
STR_Haunt03Display2 = 208,
STR_Haunt03Popup = 209,
STR_Haunt04Display = 210,
STR_Haunt04Display2 = 211,
STR_Haunt04Popup = 212,
STR_Haunt05Display = 213,
STR_Haunt05Display2 = 214,
STR_Haunt05Popup = 215,
STR_Haunt06Display = 216,
STR_Haunt06Display2 = 217,
STR_Haunt06Popup = 218,
STR_Haunt07Display = 219,
STR_Haunt07Display2 = 220,
STR_Haunt07Popup = 221,
STR_Haunt08Display = 222,
STR_Haunt08Display2 = 223,
STR_Haunt08Popup = 224,
STR_Haunt09Display = 225,
STR_Haunt09Display2 = 226,
STR_Haunt09Popup = 227,
STR_Haunt10Display = 228,
STR_Haunt10Display2 = 229,
STR_Haunt10Popup = 230,
STR_hauntGenericTitle = 231,
STR_HauntLore = 232,
STR_JungleFallsDisplay = 233,
STR_JungleTown01Display = 234,
STR_JungleTown01Popup = 235,
STR_JungleTown02Display = 236,
STR_JungleTown02Popup = 237,
STR_lichTitle = 238,
STR_mindlordTitle = 239,
STR_MiniDungeonLore = 240,
STR_monkRescue = 241,
STR_mummyTitle = 242,
STR_npcAgentTitle = 243,
STR_npcArctic = 244,
STR_npcBarmaid = 245,
STR_npcBarmaidTitle = 246,
STR_npcBurningForest = 247,
STR_npcDropstone = 248,
STR_npcForest = 249,
STR_npcFrozenNorth = 250,
STR_npcGoldenPlains = 251,
STR_npcHarazuel = 252,
STR_npcJungle = 253,
STR_npcMarven = 254,
STR_npcNorthAgentTitle = 255,
STR_npcParchedWaste = 256,
STR_npcPoisonBog = 257,
STR_npcQueen = 258,
STR_npcQueenTitle = 259,
STR_npcSea = 260,
STR_npcTundra = 261,
STR_npcUnknown = 262,
STR_npcUnknownTitle = 263,
STR_npcVexor = 264,
STR_npcVexorTitle = 265,
STR_OceanArcticDisplay = 266,
STR_OceanDisplay = 267,
STR_ParchedWasteDisplay = 268,
STR_PlainsTown01Display = 269,
STR_PlainsTown01Popup = 270,
STR_PlainsTown02Display = 271,
STR_PlainsTown02Popup = 272,
STR_PoisonBogDisplay = 273,
STR_PoisonLandDisplay = 274,
STR_PortalDisplay = 275,
STR_PortalLore = 276,
STR_PortalPopup = 277,
STR_prisonerTitle = 278,
STR_ruffianTitle = 279,
STR_SafeCampDisplay = 280,
STR_SafeCampLore = 281,
STR_SafeCampPopup = 282,
STR_Sanctum01Display = 283,
STR_Sanctum01Display2 = 284,
STR_sanctum01Name = 285,
STR_Sanctum01Popup = 286,
STR_sanctum01Title = 287,
STR_Sanctum02Display = 288,
STR_Sanctum02Display2 = 289,
STR_sanctum02Name = 290,
STR_Sanctum02Popup = 291,
STR_sanctum02Title = 292,
STR_Sanctum03Display = 293,
STR_Sanctum03Display2 = 294,
STR_sanctum03Name = 295,
STR_Sanctum03Popup = 296,
STR_sanctum03Title = 297,
STR_Sanctum04Display = 298,
STR_Sanctum04Display2 = 299,
STR_sanctum04Name = 300,
STR_Sanctum04Popup = 301,
STR_sanctum04Title = 302,
STR_Sanctum05Display = 303,
STR_Sanctum05Display2 = 304,
STR_sanctum05Name = 305,
STR_Sanctum05Popup = 306,
STR_sanctum05Title = 307,
STR_Sanctum06Display = 308,
STR_Sanctum06Display2 = 309,
STR_sanctum06Name = 310,
STR_Sanctum06Popup = 311,
STR_sanctum06Title = 312,
STR_Sanctum07Display = 313,
STR_Sanctum07Display2 = 314,
STR_sanctum07Name = 315,
STR_Sanctum07Popup = 316,
STR_sanctum07Title = 317,
STR_Sanctum08Display = 318,
STR_Sanctum08Display2 = 319,
STR_sanctum08Name = 320,
STR_Sanctum08Popup = 321,
STR_sanctum08Title = 322,
STR_Sanctum09Display = 323,
STR_Sanctum09Display2 = 324,
STR_sanctum09Name = 325,
STR_Sanctum09Popup = 326,
STR_sanctum09Title = 327,
STR_sanctum10Name = 328,
STR_sanctum10Title = 329,
STR_SanctumLore = 330,
STR_ScourgeBabyAssassinsName = 331,
STR_ScourgeBanditKingName = 332,
STR_ScourgeCoalHeartName = 333,
STR_ScourgeDemisName = 334,
STR_ScourgeDiscipleName = 335,
STR_ScourgeFergusName = 336,
STR_ScourgeFoulPriestessName = 337,
STR_ScourgeHangmanName = 338,
STR_ScourgeOldOneName = 339,
STR_ScourgeRoyalDrollName = 340,
STR_siegeLore = 341,
STR_siegeTownPopup = 342,
STR_somethingUnknown = 343,
STR_statueGenericTitle = 344,
STR_stoneHero01Name = 345,
STR_StoneHero01Popup = 346,
STR_stoneHero02Name = 347,
STR_StoneHero02Popup = 348,
STR_stoneHero03Name = 349,
STR_StoneHero03Popup = 350,
STR_stoneHero04Name = 351,
STR_StoneHero04Popup = 352,
STR_stoneHero05Name = 353,
STR_StoneHero05Popup = 354,
STR_stoneHero06Name = 355,
STR_StoneHero06Popup = 356,
STR_stoneHero07Name = 357,
STR_StoneHero07Popup = 358,
STR_stoneHero08Name = 359,
STR_StoneHero08Popup = 360,
STR_stoneHero09Name = 361,
STR_stoneHero10Name = 362,
STR_StoneHeroBronzeDisplay = 363,
STR_StoneHeroGoldDisplay = 364,
STR_StoneHeroLore = 365,
STR_StoneHeroRegularDisplay = 366,
STR_StoneHeroSilverDisplay = 367,
STR_SwampTown01Display = 368,
STR_SwampTown01Popup = 369,
STR_SwampTown02Display = 370,
STR_SwampTown02Popup = 371,
STR_TownLore = 372,
STR_treasureKeeperTitle = 373,
STR_TundraDisplay = 374,
STR_TundraTown01Display = 375,
STR_TundraTown01Popup = 376,
STR_TundraTown02Display = 377,
STR_TundraTown02Popup = 378,
STR_UtilityGladiatorArenaDisplay = 379,
STR_UtilityGladiatorArenaDisplay2 = 380,
STR_UtilityGladiatorArenaLore = 381,
STR_UtilityGladiatorArenaPopup = 382,
STR_UtilityKrakenWardDisplay = 383,
STR_UtilityKrakenWardDisplay2 = 384,
STR_UtilityKrakenWardLore = 385,
STR_UtilityKrakenWardPopup = 386,
STR_UtilityMarvensForgeDisplay = 387,
STR_UtilityMarvensForgeLore = 388,
STR_UtilityMarvensForgePopup = 389,
STR_UtilityNightMarketDisplay = 390,
STR_UtilityNightMarketLore = 391,
STR_UtilityNightMarketPopup = 392,
STR_UtilityPortDisplay = 393,
STR_UtilityPortLore = 394,
STR_UtilityPortPopupOld = 395,
STR_UtilityStoneTableDisplay = 396,
STR_UtilityStoneTableDisplay2 = 397,
STR_UtilityStoneTableLore = 398,
STR_UtilityStoneTablePopup = 399,
STR_UtilityUniversityDisplay = 400,
STR_UtilityUniversityDisplay2 = 401,
STR_VolcanoLandDisplay = 402,
STR_WaterRealmDisplay = 403,
STR_WaterTown01Display = 404,
STR_WaterTown01Popup = 405,
STR_yetiTitle = 406,
/// <summary>
/// Numbering continues unbroken from the previous entry, so a new identifier can be added only by
/// giving it the next free number and putting its row at that same position in Rows.
/// </summary>
STR_DeadAdventurerWaterEffect = 407,
STR_DeadAdventurerWaterLore = 408,
STR_BoatLoreGeneric = 409,
STR_BoatPopupGeneric = 410,
STR_DungeonHildebrantsCellarDisplay = 411,
STR_DungeonHildebrantsCellarDisplay2 = 412,
STR_DungeonCavernDisplay = 413,
STR_DungeonCavernDisplay2 = 414,
STR_DungeonInfernoDisplay = 415,
STR_DungeonInfernoDisplay2 = 416,
STR_VolcanicIslesDisplay = 417,
STR_RuinIslandsDisplay = 418,
STR_SeaKingDisplay = 419,
STR_Haunt11Display = 420,
STR_Haunt11Display2 = 421,
STR_Haunt11Popup = 422,
STR_DungeonForestPathDisplay = 423,
STR_DungeonForestPathDisplay2 = 424,
STR_BoatADisplay = 425,
STR_ScourgeSongstressName = 426,
STR_npcFishBoss1 = 427,
STR_npcFishBoss2 = 428,
STR_npcFishBoss3 = 429,
STR_npcFishBoss4 = 430,
STR_npcFishfolk = 431,
STR_npcPirate = 432,
STR_npcPirateTitle = 433,
STR_npcFishfolkTitle = 434,
STR_DeadAdventurerWaterDisplay = 435,
STR_DungeonWhaleDungeonDisplay = 436,
STR_DungeonWhaleDungeonDisplay2 = 437,
STR_DungeonWhaleDungeonPopup = 438,
STR_DungeonPirateDisplay = 439,
STR_DungeonPirateDisplay2 = 440,
STR_DungeonPiratePopup = 441,
STR_BoatAPopup = 442,
STR_BoatALore = 443,
STR_BoatBDisplay = 444,
STR_BoatBLore = 445,
STR_BoatBPopup = 446,
STR_BoatCDisplay = 447,
STR_BoatCLore = 448,
STR_BoatCPopup = 449,
STR_BoatDPopup = 450,
STR_BoatDLore = 451,
STR_BoatEDisplay = 452,
STR_BoatEPopup = 453,
STR_BoatELore = 454,
STR_BoatFDisplay = 455,
STR_BoatFPopup = 456,
STR_BoatFLore = 457,
STR_ForestIslesDisplay = 458,
STR_VolcanicIslesTown01Display = 459,
STR_VolcanicIslesTown01Popup = 460,
STR_VolcanicIslesTown02Display = 461,
STR_VolcanicIslesTown02Popup = 462,
STR_ForestIslesTown01Display = 463,
STR_ForestIslesTown01Popup = 464,
STR_ForestIslesTown02Display = 465,
STR_ForestIslesTown02Popup = 466,
STR_WaterTown02Display = 467,
STR_WaterTown02Popup = 468,
STR_UtilitySeaDockDisplay = 469,
STR_UtilitySeaDockLore = 470,
STR_UtilitySeaDockPopup = 471,
STR_UtilityLighthouseDisplay = 472,
STR_UtilityLighthouseLore = 473,
STR_UtilityLighthousePopup = 474,
STR_UtilityNightBoatDisplay = 475,
STR_UtilityNightBoatLore = 476,
STR_UtilityNightBoatPopup = 477,
STR_BoatDDisplay = 478,
STR_npcSeaKing = 479,
STR_npcSeaKingTitle = 480,
STR_DungeonHildebrantsCellarPopup = 481,
STR_npcTreasureHunter = 482,
STR_npcTreasureHunterTitle = 483,
STR_MidnightWoodsDisplay = 484,
STR_MidnightTown01Display = 485,
STR_MidnightTown01Popup = 486,
STR_MidnightTown02Display = 487,
STR_MidnightTown02Popup = 488,
/// <summary>
/// This highest value, 489, means Rows needs at least 490 entries before every identifier resolves;
/// a shorter list makes the ids near the end fail on lookup.
/// </summary>
STR_UtilityPortPopup = 489,

        }

       /// <summary>
       /// The List&lt;{TextLoreRow}&gt; containing each TextLoreRow.
       /// </summary>
       /// <remarks>
       /// As this is an C#, not a MonoBehaviour class, TextLore will not automatically deserialize itself. If you want this to trigger intermettnly, you must write it yourself.
       /// </remarks>
       public System.Collections.Generic.List<TextLoreRow> Rows;

       /// <summary>
       /// Gets the [IGoogle2uRow] Using it's [Google2u.TextLore.rowIds].
       /// ex. Can use = Google2u.TextLore.Instance.GetGen 'STR_AirShipDisplay'
       /// ex. Can use = Google2u.TextLore.Instance.GetGen 'TextLore.rowIds.STR_AirShipDisplay'
       /// </summary>
       /// <remarks>
       /// Example:
       /// <example>
       /// using System.Linq;
       /// using Google2u;
       /// var match = Google2u.TextLore.Instance.GetGenRow('STR_AirShipDisplay');
       /// // Or using the rowIds enum.
       /// var match = Google2u.TextLore.Instance.GetGenRow(Google2u.TextLore.rowIds.STR_AirShipDisplay);
       /// </example>
       /// </remarks>
       /// <param name="in_RowString">IN row string.</param>
        public IGoogle2uRow GetGenRow(string in_RowString)
        {
            // Starts as null so that every failing path below leaves the method returning null
            // rather than throwing.
            IGoogle2uRow ret = null;
            // Covers both the name parse and the list read, so a failure in either ends up at the
            // same catch.
            try
            {
                // Enum.Parse maps a name to its number, which then indexes Rows:
                // "STR_AirShipPopup" becomes 2 and returns Rows[2]. Matching is case-sensitive, so
                // "str_airshippopup" fails. Parse also accepts a numeric string, so "20" gives
                // index 20, and comma-separated names are combined with bitwise OR, so
                // "STR_AirShipLore, STR_AirShipPopup" becomes 1 | 2 = 3 and returns Rows[3]. A
                // name or number that lands past the end of Rows raises
                // ArgumentOutOfRangeException, which derives from ArgumentException and so is
                // caught as well.
                ret = this.Rows[(int)System.Enum.Parse (typeof(TextLore.rowIds), in_RowString)];
            } 
            catch (System.ArgumentException)
            {}

            // Null here means the name did not parse, the string was null or empty, or the index
            // was outside Rows; callers cannot tell these cases apart.
            return ret;
        }

		/// <summary>
		/// Same index lookup as GetRow with an enum, but the result is typed as IGoogle2uRow so it
		/// can be used through the IGoogle2uDB interface without knowing the row type.
		/// </summary>
		public IGoogle2uRow GetGenRow (TextLore.rowIds in_RowID)
		{
			// Stays null unless the list read below succeeds.
			IGoogle2uRow ret = null;
			// No parsing happens in the enum overloads, so only the list read can throw inside
			// this block.
			try
			{
				// The cast gives the index directly, with no name lookup: rowIds.STR_AirShipLore
				// is 1 and reads Rows[1]. A rowIds value cast from an arbitrary integer is not
				// checked against the defined names before indexing.
				ret = this.Rows[(int)in_RowID];
			} 
            catch (System.Collections.Generic.KeyNotFoundException e)
            {
                // Writes the identifier's name and the exception text to the Unity console, after
                // which the method goes on to return the null it started with.
                UnityEngine.Debug.LogError(in_RowID.ToString() + " not found: " + e.Message);
            }

			// On success this is the row stored at the enum's position; the caller receives the
			// same row object that is held in Rows.
			return ret;
		}

		/// <summary>
		/// Gets the [TextLoreRow] Using it's [Google2u.TextLore.rowIds].
		/// ex. Can use = Google2u.TextLore.Instance.GetRow 'STR_AirShipDisplay'
		/// ex. Can use = Google2u.TextLore.Instance.GetRow 'TextLore.rowIds.STR_AirShipDisplay'
		/// </summary>
		/// <remarks>
		/// Example:
		/// <example>
		/// using System.Linq;
		/// using Google2u;
		/// var match = Google2u.TextLore.Instance.GetRow('STR_AirShipDisplay');
		/// // Or using the rowIds enum.
		/// var match = Google2u.TextLore.Instance.GetRow(Google2u.TextLore.rowIds.STR_AirShipDisplay);
		/// </example>
		/// </remarks>
		/// <param name="in_RowID">IN row id.</param>
        public TextLoreRow GetRow(TextLore.rowIds in_RowID)
        {
            // Starts as null so the return below yields null whenever the catch runs instead of
            // the assignment.
            TextLoreRow ret = null;
            // Only the list read is guarded here, matching the enum overload of GetGenRow.
            try
            {
                // Returns the concrete TextLoreRow, so callers can read its fields without
                // casting; rowIds.STR_npcQueen is 258 and reads Rows[258].
                ret = this.Rows[(int)in_RowID];
            } 
            catch (System.Collections.Generic.KeyNotFoundException e)
            {
                // Logs the failing identifier by name, which is easier to trace in the console
                // than its numeric index.
                UnityEngine.Debug.LogError(in_RowID.ToString() + " not found: " + e.Message);
            }

            // Either the row at the enum's index or null after the logged failure.
            return ret;
        }

		/// <summary>
		/// Gets the [TextLoreRow] Using it's [Google2u.TextLore.rowIds].
		/// ex. Can use = Google2u.TextLore.Instance.GetRow 'STR_AirShipDisplay'
		/// ex. Can use = Google2u.TextLore.Instance.GetRow 'TextLore.rowIds.STR_AirShipDisplay'
		/// </summary>
		/// <remarks>
		/// Example:
		/// <example>
		/// using System.Linq;
		/// using Google2u;
		/// var match = Google2u.TextLore.Instance.GetRow('STR_AirShipDisplay');
		/// // Or using the rowIds enum.
		/// var match = Google2u.TextLore.Instance.GetRow(Google2u.TextLore.rowIds.STR_AirShipDisplay);
		/// </example>
		/// </remarks>
		/// <param name="in_RowString">IN row string.</param>
        public TextLoreRow GetRow(string in_RowString)
        {
            // Null is the result for every caught failure, so a caller should check for it before
            // using the row.
            TextLoreRow ret = null;
            // Parsing and indexing share one guard, so an unknown name and a missing row both end
            // in the same catch.
            try
            {
                // Same parse-then-index path as the string GetGenRow: case-sensitive name
                // matching, numeric strings accepted, and comma-separated names combined with OR
                // before indexing, so "STR_AirShipDisplay" is 0 and returns Rows[0].
                ret = this.Rows[(int)System.Enum.Parse (typeof(TextLore.rowIds), in_RowString)];
            } 
            catch(System.ArgumentException) 
            {}

            // Unlike the enum overload, nothing is logged on failure; a null here can come from an
            // unknown name, a null or empty string, or an index past the end of Rows.
            return ret;
        }

    }
}
