/*
 * Provides a shared table of TextItemsRow entries addressed by the rowIds enum, plus a
 * TextItemsDescriptionRow type that stores one trimmed string per language column. Callers get the
 * single TextItems object through Instance, which returns the object created by the private nested
 * holder class. Every lookup turns a rowIds value, or a string parsed into one, into an int and
 * uses it as a position in Rows. Rows must therefore hold its entries in the same order as the
 * enum values. A TextItemsDescriptionRow returns its text by column number (0 to 9) or by language
 * id such as "en" or "pt-br".
 */
using System.Collections.Generic;
using UnityEngine;

namespace Google2u
{
	/// <summary>
	///  @brief TextItemDescription Data
	/// </summary>
	public sealed partial class TextItems : IGoogle2uDB
	{
		/// <summary>
		/// Holder for the shared TextItems object; it is private, so only code inside TextItems can
		/// cause its field to be initialized, and in the code shown that happens through Instance.
		/// </summary>
		private class NestedTextItems
		{
			/// <summary>
			/// An explicit static constructor, even an empty one, keeps the C# compiler from
			/// marking the class beforefieldinit. The static field below is then initialized right
			/// before the class is first used, not at a time of the runtime's choosing.
			/// </summary>
			static NestedTextItems()
			{
			}

			/// <summary>
			/// The runtime runs a type's static initializer once. Because the field is readonly,
			/// every read of Instance returns this same object for the life of the program.
			/// </summary>
			internal static readonly TextItems instance = new TextItems();
		}

		/// <summary>
		/// Read by position: the entry at index i belongs to the rowIds member whose value is i. It
		/// starts empty, so string lookups return null until rows are added. Being a public field,
		/// outside code can also replace or reorder it, which changes what every id returns.
		/// </summary>
		public List<TextItemsRow> Rows = new List<TextItemsRow>();

		/// <summary>
		/// Each value is the position of its row in Rows. The values run without gaps from 0 to
		/// 599, giving 600 members. Changing a value changes which row that id reads, and a new id
		/// must take the next free position both here and in Rows.
		/// </summary>
		public enum rowIds
		{
			/// <summary>
			/// First id, position 0 in Rows.
			/// </summary>
			STR_allSpellBook = 0,
			STR_amuletAwareness1 = 1,
			STR_amuletAwareness2 = 2,
			STR_amuletBard1 = 3,
			STR_amuletBard2 = 4,
			STR_amuletElements = 5,
			STR_amuletFortitude1 = 6,
			STR_amuletFortitude2 = 7,
			STR_amuletGladiator1 = 8,
			STR_amuletGladiator2 = 9,
			STR_amuletHealing = 10,
			STR_amuletHunter1 = 11,
			STR_amuletHunter2 = 12,
			STR_amuletNoose = 13,
			STR_amuletScare = 14,
			STR_amuletSouls = 15,
			STR_amuletSpeed1 = 16,
			STR_amuletSpeed2 = 17,
			STR_amuletTalent1 = 18,
			STR_amuletTalent2 = 19,
			STR_amuletToughness1 = 20,
			STR_amuletToughness2 = 21,
			STR_amuletVitality1 = 22,
			STR_amuletVitality2 = 23,
			STR_amuletWizard1 = 24,
			STR_amuletWizard2 = 25,
			STR_ancientAxe = 26,
			STR_ancientBlade = 27,
			STR_ancientBow = 28,
			STR_ancientLute = 29,
			STR_ancientPolearm = 30,
			STR_ancientStaff = 31,
			STR_armorBlessedLeather = 32,
			STR_armorCloak1 = 33,
			STR_armorCloak2 = 34,
			STR_armorCloak3 = 35,
			STR_armorCloak4 = 36,
			STR_armorCloak5 = 37,
			STR_armorCloth1 = 38,
			STR_armorCloth2 = 39,
			STR_armorCloth3 = 40,
			STR_armorCloth4 = 41,
			STR_armorCloth5 = 42,
			STR_armorFrost = 43,
			STR_armorGoblin = 44,
			STR_armorHeavy1 = 45,
			STR_armorHeavy2 = 46,
			STR_armorHeavy3 = 47,
			STR_armorHeavy4 = 48,
			STR_armorHeavy5 = 49,
			STR_armorMagicHeavy = 50,
			STR_armorMagicLeather = 51,
			STR_armorMedium1 = 52,
			STR_armorMedium2 = 53,
			STR_armorMedium3 = 54,
			STR_armorMedium4 = 55,
			STR_armorMedium5 = 56,
			STR_armorMedium6 = 57,
			STR_armorRobe1 = 58,
			STR_armorRobe2 = 59,
			STR_armorRobe3 = 60,
			STR_armorRobe4 = 61,
			STR_armorRobe5 = 62,
			STR_armorSnowGoblin = 63,
			STR_backeritem16 = 64,
			STR_backeritem17 = 65,
			STR_backeritem9 = 66,
			STR_bastardwood = 67,
			STR_bladeBastard = 68,
			STR_bladeBroad = 69,
			STR_bladeCursed = 70,
			STR_bladeDagger = 71,
			STR_bladeDragon = 72,
			STR_bladeEmbrace = 73,
			STR_bladeFire = 74,
			STR_bladeGladiator = 75,
			STR_bladeGladius = 76,
			STR_bladeGlass = 77,
			STR_bladeGlass02 = 78,
			STR_bladeGlass03 = 79,
			STR_bladeGoblinKnife = 80,
			STR_bladeGoblinSword = 81,
			STR_bladeGreat = 82,
			STR_bladeHeavysword = 83,
			STR_bladeHooked = 84,
			STR_bladeIce = 85,
			STR_bladeKatana = 86,
			STR_bladeKnife = 87,
			STR_bladeKnifeRusty = 88,
			STR_bladeLightning = 89,
			STR_bladeLongsword = 90,
			STR_bladeMageChaos = 91,
			STR_bladeMageDagger = 92,
			STR_bladeMageSword = 93,
			STR_bladeRapier = 94,
			STR_bladeRoyal = 95,
			STR_bladeRusty = 96,
			STR_bladeScimitar = 97,
			STR_bladeShortsword = 98,
			STR_bladeStick = 99,
			STR_bladeVardemoder = 100,
			STR_bladeWood = 101,
			STR_bladeZeus = 102,
			STR_bluntBattleAxe = 103,
			STR_bluntBeastman = 104,
			STR_bluntBone = 105,
			STR_bluntClub = 106,
			STR_bluntDeathKnightMace = 107,
			STR_bluntDemonBone = 108,
			STR_bluntFireAxe = 109,
			STR_bluntFlangedMace = 110,
			STR_bluntGiantClub = 111,
			STR_bluntGreatHammer = 112,
			STR_bluntHeavyHammer = 113,
			STR_bluntIceHammer = 114,
			STR_bluntLargeBone = 115,
			STR_bluntLightningMace = 116,
			STR_bluntMace = 117,
			STR_bluntMorningStar = 118,
			STR_bluntRoyalHammer = 119,
			STR_bluntSmithHammer = 120,
			STR_bluntTomahawk = 121,
			STR_bluntToyHammer = 122,
			STR_bluntTrollAxe = 123,
			STR_bluntTrollCaveAxe = 124,
			STR_bluntWarAxe = 125,
			STR_bluntWarHammer = 126,
			STR_bluntWarPick = 127,
			STR_bluntWoodAxe = 128,
			STR_boat = 129,
			STR_boatHealth = 130,
			STR_boatHealthInfo = 131,
			STR_bootsBard1 = 132,
			STR_bootsBard2 = 133,
			STR_bootsBard3 = 134,
			STR_bootsBard4 = 135,
			STR_bootsBard5 = 136,
			STR_bootsFrost = 137,
			STR_bootsHeavy1 = 138,
			STR_bootsHeavy2 = 139,
			STR_bootsHeavy3 = 140,
			STR_bootsHeavy4 = 141,
			STR_bootsHeavy5 = 142,
			STR_bootsHide = 143,
			STR_bootsKamiik = 144,
			STR_bootsKirbySlippers = 145,
			STR_bootsLight1 = 146,
			STR_bootsLight2 = 147,
			STR_bootsLight3 = 148,
			STR_bootsLight4 = 149,
			STR_bootsLight5 = 150,
			STR_bootsMedium1 = 151,
			STR_bootsMedium2 = 152,
			STR_bootsMedium3 = 153,
			STR_bootsMedium4 = 154,
			STR_bootsMedium5 = 155,
			STR_bootsPlayerbard = 156,
			STR_bootsPlayerHerbalist = 157,
			STR_bootsplayerhunter = 158,
			STR_bootsplayermayor = 159,
			STR_bootsplayerpriest = 160,
			STR_bootsplayersmith = 161,
			STR_bootsplayertrapper = 162,
			STR_bootsplayerwoodcutter = 163,
			STR_bootsPower = 164,
			STR_bootsQuick = 165,
			STR_bootsSwamp = 166,
			STR_bootsWizard1 = 167,
			STR_bootsWizard2 = 168,
			STR_bootsWizard3 = 169,
			STR_bootsWizard4 = 170,
			STR_bootsWizard5 = 171,
			STR_bowAssassin = 172,
			STR_bowBandit = 173,
			STR_bowBone = 174,
			STR_bowComposite = 175,
			STR_bowCurved = 176,
			STR_bowDeclan = 177,
			STR_bowDragon = 178,
			STR_bowDruid = 179,
			STR_bowFire = 180,
			STR_bowGlass = 181,
			STR_bowGlass02 = 182,
			STR_bowGlass03 = 183,
			STR_bowGoblin = 184,
			STR_bowGolden = 185,
			STR_bowGreat = 186,
			STR_bowHeavy = 187,
			STR_bowHunting = 188,
			STR_bowIce = 189,
			STR_bowIron = 190,
			STR_bowLightning = 191,
			STR_bowLong = 192,
			STR_bowRoyal = 193,
			STR_bowShort = 194,
			STR_bowSilver = 195,
			STR_candyBlack = 196,
			STR_candyBrew = 197,
			STR_candyHoney = 198,
			STR_candyJawbreaker = 199,
			STR_candyTaffy = 200,
			STR_chaosRelic = 201,
			/// <summary>
			/// Example: STR_coins is 202, so GetRow(rowIds.STR_coins) and GetRow("STR_coins") both
			/// read Rows[202].
			/// </summary>
			STR_coins = 202,
			STR_conCarnivalTicket = 203,
			STR_conCausticInk = 204,
			STR_conChaosRelic = 205,
			STR_conCookie = 206,
			STR_conCurePotion = 207,
			STR_conFahrulMule = 208,
			STR_conFairyDust = 209,
			STR_conGildedCoupon = 210,
			STR_conGolfwaxit = 211,
			STR_conLockpicks = 212,
			STR_conMead = 213,
			STR_conMeadPoison = 214,
			STR_conMirror = 215,
			STR_conMushroom = 216,
			STR_conMushroomPoison = 217,
			STR_conPrismaticFish = 218,
			STR_conPuffBirdFuel = 219,
			STR_conRootsworth = 220,
			STR_conTinderbox = 221,
			STR_conTreasureMap = 222,
			STR_demonBlade = 223,
			STR_DungeonCavekey = 224,
			STR_DungeonCellarkey = 225,
			STR_DungeonFortresskey = 226,
			STR_DungeonHarazuelkey = 227,
			STR_DungeonMazekey = 228,
			STR_DungeonMinekey = 229,
			STR_DungeonTemplekey = 230,
			STR_DungeonTombkey = 231,
			STR_fairystrand = 232,
			STR_fourleafclover = 233,
			STR_goldNugget = 234,
			STR_helmetArcher1 = 235,
			STR_helmetArcher2 = 236,
			STR_helmetArcher3 = 237,
			STR_helmetArcher4 = 238,
			STR_helmetArcher5 = 239,
			STR_helmetBanditKing = 240,
			STR_helmetBard1 = 241,
			STR_helmetBard2 = 242,
			STR_helmetBard3 = 243,
			STR_helmetBard4 = 244,
			STR_helmetBard5 = 245,
			STR_helmetBeastWiz = 246,
			STR_helmetCrash = 247,
			STR_helmetCrown = 248,
			STR_helmetDeadBard = 249,
			STR_helmetDeimos = 250,
			STR_helmetDisciple = 251,
			STR_helmetDivine = 252,
			STR_helmetFakeBeard = 253,
			STR_helmetFire = 254,
			STR_helmetFocus = 255,
			STR_helmetFraybee = 256,
			STR_helmetFrost = 257,
			STR_helmetGamer = 258,
			STR_helmetGatherer = 259,
			STR_helmetGoblin = 260,
			STR_helmetGoblinMage = 261,
			STR_helmetGoldCrown = 262,
			STR_helmetHangman = 263,
			STR_helmetHeavy1 = 264,
			STR_helmetHeavy2 = 265,
			STR_helmetHeavy3 = 266,
			STR_helmetHeavy4 = 267,
			STR_helmetHeavy5 = 268,
			STR_helmetHoodConflict = 269,
			STR_helmetHorned = 270,
			STR_helmetKuroMask = 271,
			STR_helmetLich = 272,
			STR_helmetLucky = 273,
			STR_helmetMedium1 = 274,
			STR_helmetMedium2 = 275,
			STR_helmetMedium3 = 276,
			STR_helmetMedium4 = 277,
			STR_helmetMedium5 = 278,
			STR_helmetMysticCat = 279,
			STR_helmetplayerbard = 280,
			STR_helmetplayerhunter = 281,
			STR_helmetplayermayor = 282,
			STR_helmetplayerpriest = 283,
			STR_helmetplayersmith = 284,
			STR_helmetPrincess = 285,
			STR_helmetRoyalDroll = 286,
			STR_helmetSnowGoblin = 287,
			STR_helmetTinFoil = 288,
			STR_helmetunihorn = 289,
			STR_helmetVolcano = 290,
			STR_helmetWhelk = 291,
			STR_helmetWizard1 = 292,
			STR_helmetWizard2 = 293,
			STR_helmetWizard3 = 294,
			STR_helmetWizard4 = 295,
			STR_helmetWizard5 = 296,
			STR_helmWildMage = 297,
			STR_herbAction1 = 298,
			STR_herbCowardsClover = 299,
			STR_herbDeadLotus = 300,
			STR_herbFiresilk = 301,
			STR_herbFocus1 = 302,
			STR_herbGodsbeard1 = 303,
			STR_herbHagsBane = 304,
			STR_herbHermitgrass = 305,
			STR_herbPanax1 = 306,
			STR_herbPurple = 307,
			STR_herbXp1 = 308,
			STR_lockedRubbish = 309,
			STR_lorebook = 310,
			STR_luteArchlute = 311,
			STR_luteBarbat = 312,
			STR_luteBone = 313,
			STR_luteBusker = 314,
			STR_luteDark = 315,
			STR_luteDecent = 316,
			STR_luteEvil = 317,
			STR_luteFancy = 318,
			STR_luteFire = 319,
			STR_luteFrostKeytar = 320,
			STR_luteGlass = 321,
			STR_luteGlass2 = 322,
			STR_luteGlass3 = 323,
			STR_luteGolden = 324,
			STR_luteHealing = 325,
			STR_luteIce = 326,
			STR_luteIron = 327,
			STR_luteIvory = 328,
			STR_luteLightning = 329,
			STR_luteMetal = 330,
			STR_luteOrnate = 331,
			STR_luteRoyal = 332,
			STR_luteSilver = 333,
			STR_luteSimple = 334,
			STR_luteTambura = 335,
			STR_luteTambura2 = 336,
			STR_luteTambura3 = 337,
			STR_luteTambura4 = 338,
			STR_luteThorbo = 339,
			STR_luteThorbo2 = 340,
			STR_luteWhite = 341,
			STR_orbArmorUp = 342,
			STR_orbAttackUp = 343,
			STR_orbChaos1 = 344,
			STR_orbChaos2 = 345,
			STR_orbEvadeUp = 346,
			STR_orbFire1 = 347,
			STR_orbFire2 = 348,
			STR_orbFire3 = 349,
			STR_orbFullCure = 350,
			STR_orbIce1 = 351,
			STR_orbIce2 = 352,
			STR_orbIce3 = 353,
			STR_orbLightning1 = 354,
			STR_orbLightning2 = 355,
			STR_orbLightning3 = 356,
			STR_orbResistUp = 357,
			STR_pipe01 = 358,
			STR_pipe02 = 359,
			STR_pipe03 = 360,
			STR_pipe04 = 361,
			STR_polearmBandit = 362,
			STR_polearmBeastman = 363,
			STR_polearmBeastWiz = 364,
			STR_polearmBoarspear = 365,
			STR_polearmBowStaff = 366,
			STR_polearmFire = 367,
			STR_polearmGoblin = 368,
			STR_polearmGolden = 369,
			STR_polearmIce = 370,
			STR_polearmLance = 371,
			STR_polearmLightning = 372,
			STR_polearmPike = 373,
			STR_polearmPitchfork = 374,
			STR_polearmQuarterstaff = 375,
			STR_polearmRazor = 376,
			STR_polearmRoyal = 377,
			STR_polearmRustySpear = 378,
			STR_polearmShortSpear = 379,
			STR_polearmSilver = 380,
			STR_polearmSpear = 381,
			STR_polearmSpinner = 382,
			STR_polearmTrident = 383,
			STR_polearmVoulge = 384,
			STR_polearmWaldhar = 385,
			STR_polearmWarScythe = 386,
			STR_polearmWarspear = 387,
			STR_questBalloon1 = 388,
			STR_questBalloon2 = 389,
			STR_questBalloon3 = 390,
			STR_questCaseMead = 391,
			STR_questDeathCert = 392,
			STR_questDiary = 393,
			STR_questKeyArmory = 394,
			STR_questKeyComplete = 395,
			STR_questKeyFragment = 396,
			STR_questKeyFragment02 = 397,
			STR_questKeyFragment03 = 398,
			STR_questKingsMazeMap = 399,
			STR_questLeatherPouch = 400,
			STR_questLedger = 401,
			STR_questLocalMap = 402,
			STR_questLockedBox = 403,
			STR_questLoveLetter = 404,
			STR_questMysteriousPotion = 405,
			STR_questPartyLife = 406,
			STR_questSealedLetter = 407,
			STR_questSealedScroll = 408,
			STR_questShovel = 409,
			STR_questSupplyList = 410,
			STR_reapersplume = 411,
			STR_royalJewel = 412,
			STR_scrollgroupteleport = 413,
			STR_scrollidentify = 414,
			STR_scrollportal = 415,
			STR_scrollpurify = 416,
			STR_scrollteleport = 417,
			STR_scrollvision = 418,
			STR_shieldAegisHusher = 419,
			STR_shieldblacksmith = 420,
			STR_shieldbuckleriron = 421,
			STR_shieldbuckleriron02 = 422,
			STR_shieldbucklerwood = 423,
			STR_shieldbucklerwood02 = 424,
			STR_shieldGladiator = 425,
			STR_shieldheateriron = 426,
			STR_shieldheaterwood = 427,
			STR_shieldmagic = 428,
			STR_shieldmagic02 = 429,
			STR_shieldmagic03 = 430,
			STR_shieldmirror = 431,
			STR_shieldmirror02 = 432,
			STR_shieldOutwornBuckler = 433,
			STR_shieldroundiron = 434,
			STR_shieldroundiron02 = 435,
			STR_shieldroundwood = 436,
			STR_shieldroundwood02 = 437,
			STR_shieldRoyal = 438,
			STR_shieldspell = 439,
			STR_shieldtoweriron = 440,
			STR_shieldtowerwood = 441,
			STR_shieldTrapper = 442,
			STR_shieldViking = 443,
			STR_shieldWolf = 444,
			STR_spellbook = 445,
			STR_staffApprentice = 446,
			STR_staffBroom = 447,
			STR_staffCane = 448,
			STR_staffChaos = 449,
			STR_staffFire = 450,
			STR_staffFireGreat = 451,
			STR_staffGlass01 = 452,
			STR_staffGlass02 = 453,
			STR_staffGlass03 = 454,
			STR_staffGoatWizard = 455,
			STR_staffGoblin = 456,
			STR_staffIce = 457,
			STR_staffIceGreat = 458,
			STR_staffLightning = 459,
			STR_staffLightningGreat = 460,
			STR_staffMage = 461,
			STR_staffRoyal = 462,
			STR_staffSceptre = 463,
			STR_staffWild = 464,
			STR_staffWizard = 465,
			STR_staffWood01 = 466,
			STR_staffWood02 = 467,
			STR_staffWood03 = 468,
			STR_tomeApprentice = 469,
			STR_tomeChaos = 470,
			STR_tomeDusty = 471,
			STR_tomeFire = 472,
			STR_tomeFireGreat = 473,
			STR_tomeGilded = 474,
			STR_tomeHealing = 475,
			STR_tomeIce = 476,
			STR_tomeIceGreat = 477,
			STR_tomeIron = 478,
			STR_tomeLightning = 479,
			STR_tomeLightningGreat = 480,
			STR_tomeMage = 481,
			STR_tomeOrbInfinite = 482,
			STR_tomeWizard = 483,
			STR_tomeWonder = 484,
			STR_torch = 485,
			STR_torch02 = 486,
			STR_trinketBeltMajestic = 487,
			STR_trinketClover = 488,
			STR_trinketCurseImmune = 489,
			STR_trinketDefense1 = 490,
			STR_trinketDefense2 = 491,
			STR_trinketDistraction = 492,
			STR_trinketEncourage = 493,
			STR_trinketEvade1 = 494,
			STR_trinketEvade2 = 495,
			STR_trinketFireImmune = 496,
			STR_trinketFirePartyImmune = 497,
			STR_trinketFlute = 498,
			STR_trinketFocus1 = 499,
			STR_trinketFocus2 = 500,
			STR_trinketFriend = 501,
			STR_trinketGemsBlue = 502,
			STR_trinketGroupDefense1 = 503,
			STR_trinketGroupDefense2 = 504,
			STR_trinketGroupResist1 = 505,
			STR_trinketGroupResist2 = 506,
			STR_trinketHerbs = 507,
			STR_trinketHourglass = 508,
			STR_trinketIceImmune = 509,
			STR_trinketIcePartyImmune = 510,
			STR_trinketInspiration = 511,
			STR_trinketKidsBook = 512,
			STR_trinketLightningImmune = 513,
			STR_trinketLightningPartyImmune = 514,
			STR_trinketLitteratus = 515,
			STR_trinketLuckyCoin = 516,
			STR_trinketLumotus = 517,
			STR_trinketMagic1 = 518,
			STR_trinketMagic2 = 519,
			STR_trinketMagicAttack1 = 520,
			STR_trinketMagicAttack2 = 521,
			STR_trinketMaximus = 522,
			STR_trinketPartyHeal = 523,
			STR_trinketPhysAttack1 = 524,
			STR_trinketPhysAttack2 = 525,
			STR_trinketPoisonImmune1 = 526,
			STR_trinketRainyDaySpecial = 527,
			STR_trinketReflect1 = 528,
			STR_trinketReflect2 = 529,
			STR_trinketRefocus = 530,
			STR_trinketSeeing = 531,
			STR_trinketSteadfast = 532,
			STR_trinketStealImmune1 = 533,
			STR_trinketSun = 534,
			STR_trinketWarmRuby = 535,
			STR_unarmed = 536,
			STR_valeore = 537,
			/// <summary>
			/// From here the names stop following alphabetical order, but the values keep counting
			/// up from 537. Positions follow declaration order, not name order.
			/// </summary>
			STR_trinketAcidImmune = 538,
			STR_amuletAcidImmune = 539,
			STR_armorHell = 540,
			STR_helmetHell = 541,
			STR_bootsHell = 542,
			STR_conWine = 543,
			STR_townTeleport = 544,
			STR_boatA = 545,
			STR_boatB = 546,
			STR_boatC = 547,
			STR_boatD = 548,
			STR_boatE = 549,
			STR_boatRepairKit = 550,
			STR_armorPirate = 551,
			STR_helmetPirate01 = 552,
			STR_helmetPirate02 = 553,
			STR_bootsPirate = 554,
			STR_armorFishing = 555,
			STR_bootsFishing = 556,
			STR_helmetFishing = 557,
			STR_conRum = 558,
			STR_trinketBlackCat = 559,
			STR_trinketCompass = 560,
			STR_trinketParrot = 561,
			STR_bladeSaber01 = 562,
			STR_bladeCutlass = 563,
			STR_luteUkulele = 564,
			STR_polearmWarTrident = 565,
			STR_polearmHarpoon = 566,
			STR_bluntAnchor = 567,
			STR_staffTalisman = 568,
			STR_gunMusket01 = 569,
			STR_gunMusket02 = 570,
			STR_gunPistol01 = 571,
			STR_gunPistol02 = 572,
			STR_gunCannon01 = 573,
			STR_gunCannon02 = 574,
			STR_bowAngler = 575,
			STR_tomeWater = 576,
			STR_tomeWaterGreat = 577,
			STR_bladeSaber02 = 578,
			STR_shieldShipWheel = 579,
			STR_staffSeaStar = 580,
			STR_staffClam = 581,
			STR_polearmFish01 = 582,
			STR_bluntPickAxe = 583,
			STR_gunGoldPistol = 584,
			STR_bootsFish = 585,
			STR_armorFish = 586,
			STR_polearmHarpoon02 = 587,
			STR_gunHandCannon = 588,
			STR_gunTreasureHunter = 589,
			STR_helmetSongstress = 590,
			STR_boatGeneric = 591,
			STR_polearmFishing = 592,
			STR_loreArmorPumpkin = 593,
			STR_loreHelmetPumpkin = 594,
			STR_loreBackpackPumpkin = 595,
			STR_trinketWaterImmune = 596,
			STR_trinketUmbrella = 597,
			STR_amuletWater = 598,
			/// <summary>
			/// Last value, 599; Rows needs at least 600 entries for every id to have a row.
			/// </summary>
			STR_bootsBeginner = 599
		}

		/// <summary>
		/// Returns the object held by NestedTextItems. The first read triggers its creation, and
		/// later reads return the same object.
		/// </summary>
		public static TextItems Instance
		{
			get
			{
				return NestedTextItems.instance;
			}
		}

		/// <summary>
		/// Looks up a row by the text name of a rowIds member. Enum.Parse without an ignore-case
		/// flag is case-sensitive, so "str_coins" does not match. It also accepts a number written
		/// as text, so "202" reads the same row as "STR_coins".
		/// </summary>
		public IGoogle2uRow GetGenRow(string in_RowString)
		{
			IGoogle2uRow result = null;
			try
			{
				// ArgumentException covers an unknown name and a null or empty string, because
				// ArgumentNullException derives from it. It also covers an index past the end of
				// Rows, because ArgumentOutOfRangeException derives from it too. All of these
				// return null with nothing logged. Example: "1000" parses to the unnamed value
				// 1000, the list indexer rejects it, and the method returns null.
				result = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
			}
			catch (System.ArgumentException)
			{
			}

			// Null means the string named no row present in Rows, so callers must check for it
			// before use.
			return result;
		}

		/// <summary>
		/// Looks up a row by enum value. The cast to int is used directly as the list position, so
		/// no parsing or name matching takes place.
		/// </summary>
		public IGoogle2uRow GetGenRow(rowIds in_RowID)
		{
			IGoogle2uRow result = null;
			try
			{
				// The value goes to the indexer as is. An id cast from an int, for example
				// (rowIds)700, is not checked against the range 0 to 599 first.
				result = Rows[(int)in_RowID];
			}
			catch (KeyNotFoundException e)
			{
				// Turning in_RowID into text gives its member name, such as STR_coins, or just the
				// number when the value has no name.
				Debug.LogError(in_RowID + " not found: " + e.Message);
			}

			return result;
		}

		/// <summary>
		/// Same lookup as the rowIds overload of GetGenRow, but returns the TextItemsRow type
		/// itself rather than the IGoogle2uRow interface.
		/// </summary>
		public TextItemsRow GetRow(rowIds in_RowID)
		{
			TextItemsRow result = null;
			try
			{
				// Position equals enum value, so this depends on Rows being filled in enum order.
				result = Rows[(int)in_RowID];
			}
			catch (KeyNotFoundException e)
			{
				Debug.LogError(in_RowID + " not found: " + e.Message);
			}

			return result;
		}

		/// <summary>
		/// Parses exactly like GetGenRow(string), so the same names, numeric strings and failures
		/// apply. Any ArgumentException, including a name that does not exist or a position past
		/// the end of Rows, returns null without logging.
		/// </summary>
		public TextItemsRow GetRow(string in_RowString)
		{
			TextItemsRow result = null;
			try
			{
				result = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
			}
			catch (System.ArgumentException)
			{
			}

			return result;
		}
	}

	/// <summary>
	/// Marked serializable so serializers that honor the attribute, such as Unity's, can store the
	/// row's public string fields.
	/// </summary>
	[System.Serializable]
	public class TextItemsDescriptionRow : IGoogle2uRow
	{
		/// <summary>
		/// One field per language column, each set once by the constructor. Column 0 is _en and
		/// column 9 is _pl, the same order that GetStringDataByIndex and ToString use.
		/// </summary>
		public string _en;
		public string _fr;
		public string _it;
		public string _de;
		public string _es;
		public string _pt_br;
		public string _ru;
		public string _zh_cn;
		public string _zh_tw;
		public string _pl;

		/// <summary>
		/// Every text argument must be non-null, because Trim is called on each one and would throw
		/// NullReferenceException on null.
		/// </summary>
		public TextItemsDescriptionRow(string __googlefu_id, string __en, string __fr, string __it, string __de, string __es, string __pt_br, string __ru, string __zh_cn, string __zh_tw, string __pl)
		{
			// Trim removes leading and trailing whitespace, so a cell holding "  Sword \n" is
			// stored as "Sword". Spaces and line breaks inside the text are kept.
			_en = __en.Trim();
			_fr = __fr.Trim();
			_it = __it.Trim();
			_de = __de.Trim();
			_es = __es.Trim();
			_pt_br = __pt_br.Trim();
			_ru = __ru.Trim();
			_zh_cn = __zh_cn.Trim();
			_zh_tw = __zh_tw.Trim();
			_pl = __pl.Trim();
		}

		/// <summary>
		/// Fixed count of language columns. Valid column numbers for the indexer are 0 through
		/// Length - 1, that is 0 to 9.
		/// </summary>
		public int Length
		{
			get { return 10; }
		}

		/// <summary>
		/// Read-only access by column number. It defers to GetStringDataByIndex, so an out-of-range
		/// number gives an empty string rather than an exception.
		/// </summary>
		public string this[int i]
		{
			get { return GetStringDataByIndex(i); }
		}

		public string GetStringDataByIndex(int index)
		{
			// Starts empty, so any index outside 0 to 9, such as -1 or 10, matches no case and
			// returns "".
			string retString = string.Empty;

			// Each case maps a column number to its field in declaration order. Adding a language
			// column means adding a case here, a case in GetStringData, a line in ToString and
			// raising Length.
			switch (index)
			{
				case 0:
					retString = _en.ToString();
					break;
				case 1:
					retString = _fr.ToString();
					break;
				case 2:
					retString = _it.ToString();
					break;
				case 3:
					retString = _de.ToString();
					break;
				case 4:
					retString = _es.ToString();
					break;
				case 5:
					retString = _pt_br.ToString();
					break;
				case 6:
					retString = _ru.ToString();
					break;
				case 7:
					retString = _zh_cn.ToString();
					break;
				case 8:
					retString = _zh_tw.ToString();
					break;
				case 9:
					retString = _pl.ToString();
					break;
			}

			return retString;
		}

		/// <summary>
		/// Looks up a column by its language id and returns an empty string when no id matches.
		/// Language ids use hyphens where the field names use underscores, so "pt-br" matches but
		/// "pt_br" does not.
		/// </summary>
		public string GetStringData(string colID)
		{
			// Returned unchanged when colID names no known column.
			string retString = string.Empty;

			// The id is lowercased before matching, so "EN", "En" and "en" all pick the English
			// column, and "ZH-TW" becomes "zh-tw". A null colID throws at the ToLower call.
			switch (colID.ToLower())
			{
				case "en":	retString = _en.ToString(); break;
				case "fr":	retString = _fr.ToString(); break;
				case "it":	retString = _it.ToString(); break;
				case "de":	retString = _de.ToString(); break;
				case "es":	retString = _es.ToString(); break;
				case "pt-br":	retString = _pt_br.ToString(); break;
				case "ru":	retString = _ru.ToString(); break;
				case "zh-cn":	retString = _zh_cn.ToString(); break;
				case "zh-tw":	retString = _zh_tw.ToString(); break;
				case "pl":	retString = _pl.ToString(); break;
			}

			return retString;
		}

		/// <summary>
		/// Builds a debug string listing all ten columns in index order, each as {id : text}
		/// followed by a space. Example: with _en set to "A" and the rest empty, it begins "{en :
		/// A} {fr : } " and ends with a trailing space after the pl entry.
		/// </summary>
		public override string ToString()
		{
			string retString = string.Empty;

			// The labels use the hyphenated ids accepted by GetStringData, not the field names, so
			// a printed label can be passed back to GetStringData as is.
			retString += "{en : " + _en.ToString() + "} ";
			retString += "{fr : " + _fr.ToString() + "} ";
			retString += "{it : " + _it.ToString() + "} ";
			retString += "{de : " + _de.ToString() + "} ";
			retString += "{es : " + _es.ToString() + "} ";
			retString += "{pt-br : " + _pt_br.ToString() + "} ";
			retString += "{ru : " + _ru.ToString() + "} ";
			retString += "{zh-cn : " + _zh_cn.ToString() + "} ";
			retString += "{zh-tw : " + _zh_tw.ToString() + "} ";
			retString += "{pl : " + _pl.ToString() + "} ";

			return retString;
		}
	}
}
