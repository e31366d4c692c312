using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Google2u;

namespace GridEditor
{
	[Serializable]
	public class FTK_characterModifier : GEDataBase
	{
		public enum ID
		{
			None = -1,
			Sanctum01 = 0,
			Sanctum02 = 1,
			Sanctum03 = 2,
			Sanctum04 = 3,
			Sanctum05 = 4,
			Sanctum06 = 5,
			Sanctum07 = 6,
			Sanctum08 = 7,
			Sanctum09 = 8,
			Sanctum01E = 9,
			Sanctum02E = 10,
			Sanctum03E = 11,
			Sanctum04E = 12,
			Sanctum05E = 13,
			Sanctum06E = 14,
			Sanctum07E = 15,
			Sanctum08E = 16,
			Sanctum09E = 17,
			amuletToughness2 = 18,
			amuletSpeed1 = 19,
			amuletSpeed2 = 20,
			amuletToughness1 = 21,
			trinketMagic1 = 22,
			amuletAwareness2 = 23,
			armorRobe2 = 24,
			armorRobe5 = 25,
			armorCloak1 = 26,
			armorCloak2 = 27,
			armorCloak4 = 28,
			armorMedium1 = 29,
			armorMedium2 = 30,
			armorMedium3 = 31,
			armorMedium6 = 32,
			armorMedium4 = 33,
			armorMedium5 = 34,
			armorHeavy3 = 35,
			armorHeavy4 = 36,
			armorHeavy5 = 37,
			armorMagicHeavy = 38,
			armorCloth1 = 39,
			shieldroundwood = 40,
			shieldroundiron = 41,
			shieldbucklerwood = 42,
			shieldheaterwood = 43,
			shieldheateriron = 44,
			shieldtowerwood = 45,
			shieldmagic = 46,
			shieldmirror = 47,
			bootsLight1 = 48,
			bootsMedium2 = 49,
			bootsHeavy3 = 50,
			bootsHeavy5 = 51,
			bootsQuick = 52,
			bootsSwamp = 53,
			bootsBard3 = 54,
			bootsWizard4 = 55,
			helmetArcher2 = 56,
			helmetWizard4 = 57,
			helmetMedium3 = 58,
			helmetHeavy2 = 59,
			helmetHeavy5 = 60,
			helmetHeavy3 = 61,
			helmetMedium4 = 62,
			helmetWizard2 = 63,
			helmetMedium5 = 64,
			armorHeavy1 = 65,
			armorHeavy2 = 66,
			armorRobe3 = 67,
			armorCloth3 = 68,
			shieldbuckleriron = 69,
			shieldtoweriron = 70,
			bootsLight2 = 71,
			bootsWizard2 = 72,
			bootsLight4 = 73,
			bootsBard4 = 74,
			bootsMedium4 = 75,
			bootsWizard5 = 76,
			helmetWizard1 = 77,
			helmetArcher3 = 78,
			helmetBard3 = 79,
			helmetBard4 = 80,
			helmetFire = 81,
			bootsplayerhunter = 82,
			bootsplayerpriest = 83,
			bootsplayermayor = 84,
			helmetplayersmith = 85,
			helmetplayerhunter = 86,
			helmetplayerpriest = 87,
			helmetplayermayor = 88,
			bootsplayersmith = 89,
			bootsplayerbard = 90,
			helmetplayerbard = 91,
			amuletAwareness1 = 92,
			amuletFortitude1 = 93,
			amuletFortitude2 = 94,
			amuletTalent1 = 95,
			amuletTalent2 = 96,
			amuletVitality2 = 97,
			amuletVitality1 = 98,
			trinketDefense1 = 99,
			trinketEvade1 = 100,
			trinketPhysAttack1 = 101,
			trinketMagicAttack1 = 102,
			amuletGladiator1 = 103,
			amuletGladiator2 = 104,
			trinketPoisonImmune1 = 105,
			trinketStealImmune1 = 106,
			trinketFriend = 107,
			helmetHoodConflict = 108,
			shieldAegisHusher = 109,
			backeritem9 = 110,
			shieldOutwornBuckler = 111,
			bootsKamiik = 112,
			helmetWhelk = 113,
			trinketLumotus = 114,
			trinketRainyDaySpecial = 115,
			trinketLitteratus = 116,
			backeritem16 = 117,
			backeritem17 = 118,
			helmetKuroMask = 119,
			helmetGamer = 120,
			trinketWarmRuby = 121,
			bootsKirbySlippers = 122,
			shieldroundwood02 = 123,
			shieldroundiron02 = 124,
			shieldmagic02 = 125,
			helmetMysticCat = 126,
			helmetArcher1 = 127,
			helmetMedium1 = 128,
			helmetBard2 = 129,
			helmetMedium2 = 130,
			helmetFocus = 131,
			armorCloth2 = 132,
			armorCloth4 = 133,
			armorCloak3 = 134,
			bootsMedium1 = 135,
			bootsWizard1 = 136,
			bootsBard2 = 137,
			helmetArcher4 = 138,
			armorRobe1 = 139,
			trinketSeeing = 140,
			trinketCurseImmune = 141,
			trinketFireImmune = 142,
			trinketIceImmune = 143,
			trinketLightningImmune = 144,
			shieldblacksmith = 145,
			helmetHeavy1 = 146,
			trinketFocus1 = 147,
			trinketFocus2 = 148,
			trinketClover = 149,
			amuletHunter1 = 150,
			amuletHunter2 = 151,
			amuletWizard1 = 152,
			amuletWizard2 = 153,
			amuletBard1 = 154,
			amuletBard2 = 155,
			trinketDefense2 = 156,
			trinketEvade2 = 157,
			trinketMagic2 = 158,
			trinketMagicAttack2 = 159,
			trinketPhysAttack2 = 160,
			helmetHeavy4 = 161,
			helmetArcher5 = 162,
			helmetWizard3 = 163,
			helmetWizard5 = 164,
			helmetBard5 = 165,
			bootsLight3 = 166,
			bootsHeavy4 = 167,
			bootsBard5 = 168,
			bootsMedium3 = 169,
			bootsMedium5 = 170,
			bootsWizard3 = 171,
			armorCloak5 = 172,
			armorRobe4 = 173,
			armorCloth5 = 174,
			shieldTrapper = 175,
			helmetGoldCrown = 176,
			bootsHeavy1 = 177,
			bootsHeavy2 = 178,
			helmetBard1 = 179,
			bootsLight5 = 180,
			bootsBard1 = 181,
			armorMagicLeather = 182,
			bootsPower = 183,
			helmWildMage = 184,
			helmetHorned = 185,
			trinketGroupDefense1 = 186,
			trinketGroupDefense2 = 187,
			trinketReflect1 = 188,
			trinketReflect2 = 189,
			shieldmirror02 = 190,
			shieldbucklerwood02 = 191,
			shieldbuckleriron02 = 192,
			shieldmagic03 = 193,
			helmetunihorn = 194,
			trinketMaximus = 195,
			shieldRoyal = 196,
			trinketLuckyCoin = 197,
			helmetTinFoil = 198,
			helmetPrincess = 199,
			helmetCrown = 200,
			helmetGatherer = 201,
			trinketPartyHeal = 202,
			trinketHerbs = 203,
			trinketDistraction = 204,
			trinketInspiration = 205,
			trinketEncourage = 206,
			trinketSteadfast = 207,
			trinketRefocus = 208,
			amuletHealing = 209,
			amuletScare = 210,
			amuletElements = 211,
			trinketGroupResist1 = 212,
			trinketGroupResist2 = 213,
			bootsHide = 214,
			amuletNoose = 215,
			trinketHourglass = 216,
			trinketFirePartyImmune = 217,
			trinketIcePartyImmune = 218,
			trinketLightningPartyImmune = 219,
			helmetVolcano = 220,
			helmetLich = 221,
			helmetBanditKing = 222,
			helmetLucky = 223,
			helmetRoyalDroll = 224,
			helmetFraybee = 225,
			helmetHangman = 226,
			helmetCrash = 227,
			helmetDeadBard = 228,
			shieldWolf = 229,
			helmetFakeBeard = 230,
			shieldGladiator = 231,
			armorBlessedLeather = 232,
			trinketGemsBlue = 233,
			trinketFlute = 234,
			trinketSun = 235,
			armorGoblin = 236,
			helmetGoblin = 237,
			helmetGoblinMage = 238,
			helmetBeastWiz = 239,
			armorSnowGoblin = 240,
			helmetSnowGoblin = 241,
			armorFrost = 242,
			helmetFrost = 243,
			bootsFrost = 244,
			shieldViking = 245,
			helmetDeimos = 246,
			helmetDisciple = 247,
			trinketBeltMajestic = 248,
			amuletSouls = 249,
			armorHell = 250,
			helmetHell = 251,
			bootsHell = 252,
			trinketAcidImmune = 253,
			amuletAcidImmune = 254,
			armorPirate = 255,
			helmetPirate01 = 256,
			helmetPirate02 = 257,
			bootsPirate = 258,
			armorFishing = 259,
			helmetFishing = 260,
			bootsFishing = 261,
			trinketBlackCat = 262,
			trinketParrot = 263,
			trinketCompass = 264,
			shieldShipWheel = 265,
			helmetSongstress = 266,
			trinketUmbrella = 267,
			amuletWater = 268,
			trinketWaterImmune = 269,
			bootsBeginner = 270,
			bladeShortsword = 271,
			bladeLongsword = 272,
			bladeHooked = 273,
			bladeBastard = 274,
			bluntMace = 275,
			bluntWarHammer = 276,
			bluntSmithHammer = 277,
			bluntClub = 278,
			staffGlass01 = 279,
			staffGlass03 = 280,
			staffGlass02 = 281,
			spellbook = 282,
			staffWood01 = 283,
			bowHunting = 284,
			bowShort = 285,
			bowLong = 286,
			bowComposite = 287,
			bowGlass = 288,
			bowBandit = 289,
			bowAssassin = 290,
			polearmBoarspear = 291,
			polearmLance = 292,
			polearmWarScythe = 293,
			unarmed = 294,
			bladeMageSword = 295,
			bladeMageDagger = 296,
			bluntBone = 297,
			bluntLargeBone = 298,
			torch = 299,
			bluntBattleAxe = 300,
			bluntFireAxe = 301,
			staffWild = 302,
			trollaxe = 303,
			bladeLightning = 304,
			bladeFire = 305,
			staffFire = 306,
			staffApprentice = 307,
			staffLightning = 308,
			staffIce = 309,
			polearmQuarterstaff = 310,
			bowFire = 311,
			bowLightning = 312,
			bladeKnife = 313,
			luteSimple = 314,
			bladeZeus = 315,
			polearmWaldhar = 316,
			polearmSpinner = 317,
			luteFrostKeytar = 318,
			tomeOrbInfinite = 319,
			bowDeclan = 320,
			bladeEmbrace = 321,
			bladeVardemoder = 322,
			staffGoatWizard = 323,
			polearmRazor = 324,
			polearmBandit = 325,
			bladeIce = 326,
			bladeRoyal = 327,
			bluntWoodAxe = 328,
			bluntWarAxe = 329,
			bluntLightningMace = 330,
			bluntIceHammer = 331,
			polearmSpear = 332,
			polearmVoulge = 333,
			polearmLightning = 334,
			polearmFire = 335,
			polearmIce = 336,
			polearmRoyal = 337,
			staffCane = 338,
			staffFireGreat = 339,
			staffIceGreat = 340,
			staffLightningGreat = 341,
			staffMage = 342,
			bowIce = 343,
			bowRoyal = 344,
			luteFancy = 345,
			luteBarbat = 346,
			luteBone = 347,
			luteLightning = 348,
			luteFire = 349,
			luteIce = 350,
			luteGolden = 351,
			luteRoyal = 352,
			staffChaos = 353,
			demonBlade = 354,
			bluntDeathKnightMace = 355,
			bowDruid = 356,
			bluntTomahawk = 357,
			bluntGiantClub = 358,
			bluntTrollAxe = 359,
			polearmBeastman = 360,
			allSpellBook = 361,
			bladeGlass = 362,
			luteEvil = 363,
			luteArchlute = 364,
			luteThorbo = 365,
			tomeFire = 366,
			tomeApprentice = 367,
			tomeIce = 368,
			tomeMage = 369,
			tomeLightning = 370,
			tomeWizard = 371,
			tomeWonder = 372,
			polearmSilver = 373,
			polearmWarspear = 374,
			bowGreat = 375,
			bowCurved = 376,
			bluntBeastman = 377,
			staffBroom = 378,
			bluntDemonBone = 379,
			bladeRusty = 380,
			bladeGreat = 381,
			bowBone = 382,
			polearmPitchfork = 383,
			polearmRustySpear = 384,
			luteBusker = 385,
			bowGlass02 = 386,
			bowGlass03 = 387,
			bladeGlass02 = 388,
			bladeGlass03 = 389,
			bladeMageChaos = 390,
			bladeGladius = 391,
			bladeHeavysword = 392,
			bladeDagger = 393,
			bladeRapier = 394,
			bluntWarPick = 395,
			bluntFlangedMace = 396,
			bluntGreatHammer = 397,
			polearmShortSpear = 398,
			bowDragon = 399,
			staffWood02 = 400,
			staffWood03 = 401,
			staffWizard = 402,
			tomeDusty = 403,
			tomeHealing = 404,
			tomeFireGreat = 405,
			tomeIceGreat = 406,
			tomeLightningGreat = 407,
			tomeChaos = 408,
			luteDecent = 409,
			luteOrnate = 410,
			luteWhite = 411,
			luteDark = 412,
			bladeKatana = 413,
			bladeScimitar = 414,
			bowIron = 415,
			bowHeavy = 416,
			torch02 = 417,
			bluntTrollCaveAxe = 418,
			bladeDragon = 419,
			bladeBroad = 420,
			bluntMorningStar = 421,
			bluntRoyalHammer = 422,
			polearmGolden = 423,
			bowGolden = 424,
			luteSilver = 425,
			luteHealing = 426,
			bowSilver = 427,
			bluntHeavyHammer = 428,
			bladeStick = 429,
			bladeKnifeRusty = 430,
			bladeWood = 431,
			bladeGladiator = 432,
			polearmTrident = 433,
			staffSceptre = 434,
			bluntToyHammer = 435,
			bladeGoblinKnife = 436,
			staffGoblin = 437,
			bowGoblin = 438,
			polearmGoblin = 439,
			bladeGoblinSword = 440,
			polearmBowStaff = 441,
			polearmPike = 442,
			polearmBeastWiz = 443,
			luteMetal = 444,
			luteIron = 445,
			luteIvory = 446,
			tomeGilded = 447,
			tomeIron = 448,
			luteTambura = 449,
			luteTambura2 = 450,
			luteTambura3 = 451,
			luteTambura4 = 452,
			luteThorbo2 = 453,
			luteGlass = 454,
			ancientBlade = 455,
			ancientPolearm = 456,
			ancientAxe = 457,
			ancientBow = 458,
			ancientStaff = 459,
			ancientLute = 460,
			bladeCursed = 461,
			gunPistol01 = 462,
			gunMusket01 = 463,
			gunCannon01 = 464,
			bladeSaber01 = 465,
			bladeCutlass = 466,
			bluntAnchor = 467,
			polearmHarpoon = 468,
			polearmFishing = 469,
			staffSeaStar = 470,
			luteUkulele = 471,
			bladeSaber02 = 472,
			polearmWarTrident = 473,
			bowAngler = 474,
			tomeWater = 475,
			tomeWaterGreat = 476,
			gunPistol02 = 477,
			gunMusket02 = 478,
			gunCannon02 = 479,
			gunTreasureHunter = 480,
			gunHandCannon = 481,
			polearmHarpoon02 = 482,
			gunGoldPistol = 483,
			bluntPickAxe = 484,
		}

		public enum ModType
		{
			None,
			StatMod,
			DefendAttackOther,
			Proficiency,
		}

		// the skills a class has, or an item or sanctum grants
		[Serializable]
		public class CharacterSkills
		{
			[ModDisplayName("STR_charModEliteAmbush", "STR_skillsAmbushInfo", ModType.Proficiency)] public bool m_Ambush;
			[ModDisplayName("STR_charModCalledShot", "STR_skillsCalledShotInfo", ModType.Proficiency)] public bool m_CalledShot;
			[ModDisplayName("STR_charModCounterAttack", "STR_skillsCounterInfo", ModType.Proficiency)] public bool m_CounterAttack;
			[ModDisplayName("STR_charModDiscipline", "STR_skillsDisciplineInfo", ModType.Proficiency)] public bool m_Discipline;
			[ModDisplayName("STR_charModDistraction", "STR_skillsDistractionInfo", ModType.Proficiency)] public bool m_Distract;
			[ModDisplayName("STR_charModEliteDoorBash", "STR_skillsBashInfo", ModType.Proficiency)] public bool m_DoorBash;
			[ModDisplayName("STR_charModEncourage", "STR_skillsEncourageInfo", ModType.Proficiency)] public bool m_Encourage;
			[ModDisplayName("STR_charModEneryBoost", "STR_skillsEnergyInfo", ModType.Proficiency)] public bool m_EnergyBoost;
			[ModDisplayName("STR_charModEntertain", "STR_skillsEntertainInfo", ModType.Proficiency)] public bool m_Entertain;
			[ModDisplayName("STR_charModGatherHerbs", "STR_skillsGatherInfo", ModType.Proficiency)] public bool m_FindHerb;
			[ModDisplayName("STR_charModFindTreasure", "STR_skillsFindTreasureInfo", ModType.Proficiency)] public bool m_FindTreasure;
			[ModDisplayName("STR_charModEliteFlee", "STR_skillsFleeInfo", ModType.Proficiency)] public bool m_Flee;
			[ModDisplayName("STR_charModInspire", "STR_skillsInspireInfo", ModType.Proficiency)] public bool m_Inspire;
			[ModDisplayName("STR_charModJustice", "STR_skillsJusticeInfo", ModType.Proficiency)] public bool m_Justice;
			[ModDisplayName("STR_charModMimicWhisper", "STR_skillsMimicWhisperInfo", ModType.Proficiency)] public bool m_MimicWhisper;
			[ModDisplayName("STR_charModPartyHeal", "STR_skillsPartyHealInfo", ModType.Proficiency)] public bool m_PartyHeal;
			[ModDisplayName("STR_charModRefocus", "STR_skillsRefocusInfo", ModType.Proficiency)] public bool m_Refocus;
			[ModDisplayName("STR_charModEliteSneak", "STR_skillsSneakInfo", ModType.Proficiency)] public bool m_Sneak;
			[ModDisplayName("STR_charModSteady", "STR_skillsSteadfastInfo", ModType.Proficiency)] public bool m_SteadFast;
			[ModDisplayName("STR_charModSupportCombatRange", "STR_skillsSupportRangeInfo", ModType.Proficiency)] public bool m_SupportRange;
			[ModDisplayName("STR_charModEnemyTaunt", "STR_skillsTauntInfo", ModType.Proficiency)] public bool m_Taunt;
			[ModDisplayName("STR_charModEliteTrapDisarm", "STR_skillsDisarmInfo", ModType.Proficiency)] public bool m_TrapDisarm;
			[ModDisplayName("STR_charModEliteTrapEvasion", "STR_skillsEvasionInfo", ModType.Proficiency)] public bool m_TrapProceed;

			public CharacterSkills()
			{
			}

			public CharacterSkills(CharacterSkills _other)
			{
				AddSkills(_other);
			}

			// a skill held by either is held after
			public void AddSkills(CharacterSkills _other)
			{
				if (_other == null)
					return;
				foreach (FieldInfo fi in SkillFields())
				{
					if ((bool)fi.GetValue(_other))
						fi.SetValue(this, true);
				}
			}

			public List<ModDisplayName> GetEachSkillDisplay()
			{
				List<ModDisplayName> list = new List<ModDisplayName>();
				foreach (FieldInfo fi in SkillFields())
				{
					if ((bool)fi.GetValue(this))
						list.Add(GetModDisplayName(fi));
				}
				return list;
			}

			public string GetSkillDisplay()
			{
				List<string> names = new List<string>();
				foreach (ModDisplayName mdn in GetEachSkillDisplay())
					names.Add(mdn.m_DisplayName);
				return string.Join("\n", names.ToArray());
			}

			static List<FieldInfo> SkillFields()
			{
				List<FieldInfo> list = new List<FieldInfo>();
				foreach (FieldInfo fi in typeof(CharacterSkills).GetFields(BindingFlags.Public | BindingFlags.Instance))
				{
					if (fi.FieldType == typeof(bool))
						list.Add(fi);
				}
				return list;
			}
		}

		public static ID GetEnum(string _id)
		{
			try
			{
				return (ID)Enum.Parse(typeof(ID), _id, true);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_characterModifier");
				return ID.None;
			}
		}

		[PropertyPage("Stats")][ModDisplayName("STR_charModStrength", "STR_statsStrengthInfo", ModType.StatMod, true)] public float m_ModToughness;
		[PropertyPage("Stats")][ModDisplayName("STR_charModIntelligence", "STR_statsIntelligenceInfo", ModType.StatMod, true)] public float m_ModFortitude;
		[PropertyPage("Stats")][ModDisplayName("STR_charModAwareness", "STR_statsAwarenessInfo", ModType.StatMod, true)] public float m_ModAwareness;
		[PropertyPage("Stats")][ModDisplayName("STR_charModSpeed", "STR_statsSpeedInfo", ModType.StatMod, true)] public float m_ModQuickness;
		[PropertyPage("Stats")][ModDisplayName("STR_charModTalent", "STR_statsTalentInfo", ModType.StatMod, true)] public float m_ModTalent;
		[PropertyPage("Stats")][ModDisplayName("STR_charModVitality", "STR_statsVitalityInfo", ModType.StatMod, true)] public float m_ModVitality;
		[PropertyPage("Stats")][ModDisplayName("STR_charModLuck", "STR_statsLuckInfo", ModType.StatMod, true)] public float m_ModLuck;
		[PropertyPage("Stats")][ModDisplayName("STR_charModMaxHealth", "STR_healthInfo", ModType.StatMod)] public int m_ExtraHealth;
		[PropertyPage("Stats")][ModDisplayName("STR_charModMaxFocus", "STR_focusPointsInfo", ModType.StatMod)] public int m_ExtraFocus;
		[PropertyPage("Stats")][ModDisplayName("STR_charModMovementBonus", "STR_movementBonusInfo", ModType.StatMod)] public int m_ExtraAction;
		[PropertyPage("Stats")][ModDisplayName("STR_charModHealthRegeneration", "STR_healthRegenInfo", ModType.StatMod)] public int m_HealthRegen;
		[PropertyPage("Stats")][ModDisplayName("STR_charModMaxHealthPenalty", ModType.StatMod)] public int m_MaxHealth;
		[PropertyPage("Stats")][ModDisplayName("STR_charModMovementPenalty", ModType.StatMod)] public int m_MaxActions;
		[PropertyPage("Stats")][ModDisplayName("STR_charModFindDistance", ModType.StatMod)] public int m_ModFindRadius;
		[PropertyPage("Stats")][ModDisplayName("STR_charModShopPrices", ModType.StatMod, true)] public float m_ModShopPrice;
		[PropertyPage("Stats")][ModDisplayName("STR_charModXpMultiplier", "STR_xpMultiplierInfo", ModType.StatMod, true)] public float m_ModXP;
		[PropertyPage("Stats")][ModDisplayName("STR_charModGoldMultiplier", "STR_goldMultiplierInfo", ModType.StatMod, true)] public float m_ModGold;

		[PropertyPage("Combat")][ModDisplayName("STR_charModPhysicalDamage", ModType.DefendAttackOther)] public int m_ModAttackPhysical;
		[PropertyPage("Combat")][ModDisplayName("STR_charModMagicDamage", ModType.DefendAttackOther)] public int m_ModAttackMagic;
		[PropertyPage("Combat")][ModDisplayName("STR_charModAttackDamage", "STR_attackInfo", ModType.DefendAttackOther)] public int m_ModAttackAll;
		[PropertyPage("Combat")][ModDisplayName("STR_charModCritChance", "STR_critInfo", ModType.DefendAttackOther, true)] public float m_ModCritChance;
		[PropertyPage("Combat")][ModDisplayName("STR_charModDamageReflection", "STR_DamageReflectionInfo", ModType.DefendAttackOther)] public int m_ReflectDamage;
		[PropertyPage("Combat")][ModDisplayName("STR_charModArmor", "STR_armorInfo", ModType.DefendAttackOther)] public int m_ModDefensePhysical;
		[PropertyPage("Combat")][ModDisplayName("STR_charModResistance", "STR_resistanceInfo", ModType.DefendAttackOther)] public int m_ModDefenseMagic;
		[PropertyPage("Combat")][ModDisplayName("STR_charModEvasion", "STR_evadeInfo", ModType.DefendAttackOther, true)] public float m_ModEvadeRating;
		[PropertyPage("Combat")][ModDisplayName("STR_charModPartyArmor", ModType.DefendAttackOther)] public int m_PartyCombatArmor;
		[PropertyPage("Combat")][ModDisplayName("STR_charModPartyResistance", ModType.DefendAttackOther)] public int m_PartyCombatResist;
		[PropertyPage("Combat")][ModDisplayName("STR_charModPartyEvasion", ModType.DefendAttackOther, true)] public float m_PartyCombatEvade;
		[PropertyPage("Combat")][ModDisplayName("STR_charModEnticesEnemies", ModType.DefendAttackOther)] public bool m_EnemyTarget;
		[PropertyPage("Combat")] public FTK_enemyCombat.EnemyRace m_BonusAgainstRace1 = FTK_enemyCombat.EnemyRace.None;
		[PropertyPage("Combat")] public float m_BonusAgainstRace1Value;
		[PropertyPage("Combat")] public FTK_enemyCombat.EnemyRace m_BonusAgainstRace2 = FTK_enemyCombat.EnemyRace.None;
		[PropertyPage("Combat")] public float m_BonusAgainstRace2Value;

		[PropertyPage("Immunities")][ModDisplayName("STR_charModPoisonImmunity", ModType.DefendAttackOther)] public bool m_ImmunePoison;
		[PropertyPage("Immunities")][ModDisplayName("STR_charModCurseImmunity", ModType.DefendAttackOther)] public bool m_ImmuneCurse;
		[PropertyPage("Immunities")][ModDisplayName("STR_charModStunImmunity", ModType.DefendAttackOther)] public bool m_ImmuneStun;
		[PropertyPage("Immunities")][ModDisplayName("STR_charModBurnImmunity", ModType.DefendAttackOther)] public bool m_ImmuneFire;
		[PropertyPage("Immunities")][ModDisplayName("STR_charModShockImmuntiy", ModType.DefendAttackOther)] public bool m_ImmuneLightning;
		[PropertyPage("Immunities")][ModDisplayName("STR_charModFreezeImmunity", ModType.DefendAttackOther)] public bool m_ImmuneIce;
		[PropertyPage("Immunities")][ModDisplayName("STR_charModStealImmunity", ModType.DefendAttackOther)] public bool m_ImmuneSteal;
		[PropertyPage("Immunities")][ModDisplayName("STR_charModConfuseImmunity", ModType.DefendAttackOther)] public bool m_ImmuneConfuse;
		[PropertyPage("Immunities")][ModDisplayName("STR_charModScareImmunity", ModType.DefendAttackOther)] public bool m_ImmuneScare;
		[PropertyPage("Immunities")][ModDisplayName("STR_charModDeathMarkImmunity", ModType.DefendAttackOther)] public bool m_ImmuneDeathMark;
		[PropertyPage("Immunities")][ModDisplayName("STR_charModAcidImmunity", ModType.DefendAttackOther)] public bool m_ImmuneAcid;
		[PropertyPage("Immunities")][ModDisplayName("STR_charModWaterImmunity", ModType.DefendAttackOther)] public bool m_ImmuneWater;
		[PropertyPage("Immunities")][ModDisplayName("STR_charModAmbushImmunity", ModType.DefendAttackOther)] public bool m_ImmuneAmbush;
		[PropertyPage("Immunities")][ModDisplayName("STR_charModPartyBleedImmunity", ModType.DefendAttackOther)] public bool m_PartyImmuneBleed;
		[PropertyPage("Immunities")][ModDisplayName("STR_charModPartyConfuseImmunity", ModType.DefendAttackOther)] public bool m_PartyImmuneConfuse;
		[PropertyPage("Immunities")][ModDisplayName("STR_charModPartyBurnImmunity", ModType.DefendAttackOther)] public bool m_PartyImmuneFire;
		[PropertyPage("Immunities")][ModDisplayName("STR_charModPartyFreezeImmunity", ModType.DefendAttackOther)] public bool m_PartyImmuneIce;
		[PropertyPage("Immunities")][ModDisplayName("STR_charModPartyShockImmunity", ModType.DefendAttackOther)] public bool m_PartyImmuneLightning;
		[PropertyPage("Immunities")][ModDisplayName("STR_charModPartyScareImmunity", ModType.DefendAttackOther)] public bool m_PartyImmuneScare;
		[PropertyPage("Immunities")][ModDisplayName("STR_charModPartyStealImmunity", ModType.DefendAttackOther)] public bool m_PartyImmuneSteal;
		[PropertyPage("Immunities")][ModDisplayName("STR_charModPartyStunImmunity", ModType.DefendAttackOther)] public bool m_PartyImmuneStun;
		[PropertyPage("Immunities")][ModDisplayName("STR_charModPartyAcidImmunity", ModType.DefendAttackOther)] public bool m_PartyImmuneAcid;
		[PropertyPage("Immunities")][ModDisplayName("STR_charModPartyWaterImmunity", ModType.DefendAttackOther)] public bool m_PartyImmuneWater;

		[PropertyPage("Skills")] public CharacterSkills m_CharacterSkills = new CharacterSkills();

		public FTK_characterModifier()
		{
		}

		// one line per modifier the entry sets: "+5 Armor", "+10% Evasion", "Poison Immunity", its skills and race bonuses.
		// _format puts each on its own line, else they are comma separated.
		public static string GetModDisplay(FTK_characterModifier _mod, bool _format = true)
		{
			if (_mod == null)
				return string.Empty;

			List<string> lines = new List<string>();
			foreach (FieldInfo fi in typeof(FTK_characterModifier).GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				object val = fi.GetValue(_mod);
				string valueText = null;
				if (val is bool)
				{
					if ((bool)val)
						valueText = string.Empty;
				}
				else if (val is int)
				{
					int i = (int)val;
					if (i != 0)
						valueText = (i > 0 ? "+" : string.Empty) + i;
				}
				else if (val is float)
				{
					float f = (float)val;
					if (f != 0f)
						valueText = f.ToString();
				}
				if (valueText == null)
					continue;

				ModDisplayName mdn = GetModDisplayName(fi);
				if (mdn == null || mdn.m_DisplayName == null)
					continue;
				if (val is float)
				{
					float f = (float)val;
					valueText = mdn.m_Percent ? (f > 0 ? "+" : string.Empty) + FTKUtil.RoundToInt(f * 100f) + "%" : (f > 0 ? "+" : string.Empty) + f;
				}
				lines.Add(FormatModLine(mdn.m_DisplayName, valueText));
			}

			AddRaceBonus(lines, _mod.m_BonusAgainstRace1, _mod.m_BonusAgainstRace1Value);
			AddRaceBonus(lines, _mod.m_BonusAgainstRace2, _mod.m_BonusAgainstRace2Value);

			if (_mod.m_CharacterSkills != null)
			{
				foreach (ModDisplayName mdn in _mod.m_CharacterSkills.GetEachSkillDisplay())
					lines.Add(mdn.m_DisplayName);
			}

			return string.Join(_format ? "\n" : ", ", lines.ToArray());
		}

		static void AddRaceBonus(List<string> _lines, FTK_enemyCombat.EnemyRace _race, float _value)
		{
			if (_race == FTK_enemyCombat.EnemyRace.None || _value == 0f)
				return;
			string against = string.Format(FTKHub.Localized<TextMisc>("STR_charModDamageAgainst"), FTKHub.Localized<TextMenu>("STR_enemyRace" + _race));
			_lines.Add((_value > 0 ? "+" : string.Empty) + FTKUtil.RoundToInt(_value * 100f) + "% " + against);
		}

		// a text with a {0} takes the value in its place; else the value goes in front
		static string FormatModLine(string _name, string _value)
		{
			if (_name.Contains("{0}"))
				return string.Format(_name, _value);
			if (_value.Length == 0)
				return _name;
			return _value + " " + _name;
		}

		static ModDisplayName GetModDisplayName(FieldInfo _fi)
		{
			object[] atts = _fi.GetCustomAttributes(typeof(ModDisplayName), false);
			return atts.Length > 0 ? (ModDisplayName)atts[0] : null;
		}
	}
}
