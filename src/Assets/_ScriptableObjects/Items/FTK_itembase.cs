/*
 * Defines the data shared by every item and weapon entry: the type, slot and ID enums, pricing and
 * availability settings, icons and prefabs, and derived flags such as whether an entry is
 * equippable or how many hands it takes. The ID enum has two ranges, ordinary items counting up
 * from 0 and weapons from 100000. IsItemID and GetItemBase use that split to choose FTK_itemsDB or
 * FTK_weaponStats2DB for a lookup. GetCost builds a buy price from the gold value, the point of
 * interest's cost multiplier for a character and the realm's price-scaling rule, and GetSellValue
 * is derived from GetCost. GetEnum turns names into IDs and falls back to ID.None.
 */
using System;
using UnityEngine;
namespace GridEditor
{
    /// <summary>
    /// Abstract base for entries in both item tables. FTK_itemsDB returns FTK_items and
    /// FTK_weaponStats2DB returns FTK_weaponStats2, and GetItemBase hands back either one as this
    /// type.
    /// </summary>
    [Serializable]
    public abstract class FTK_itembase : GEDataBase
    {
        /// <summary>
        /// none (-1) is the default for m_ObjectType and marks an entry with no type. Count follows
        /// upgrade, so it equals 15, the number of real types 0 through 14.
        /// </summary>
        public enum ObjectType
        {
            none = -1,
            herb = 0,
            tool = 1,
            candy = 2,
            resource = 3,
            weapon = 4,
            shield = 5,
            armor = 6,
            helmet = 7,
            trinket = 8,
            boots = 9, 
            story = 10,
            necklace = 11, 
            scroll = 12,
            orb = 13,
            upgrade = 14,
            Count
        }
        /// <summary>
        /// The slot, not the object type, drives m_Beltable and m_WeaponHands, so a weapon left in
        /// the pack slot reports 0 hands.
        /// </summary>
        public enum ObjectSlot
        {
            pack = 0,
            equip = 1,
            belt = 2,
            oneHand = 3,
            twoHands = 4,
            helmet = 5, 
            boot = 6,
            armor = 7
        }

        /// <summary>
        /// Members up to bootsBeginner take implicit values counting up from 0, which makes
        /// bootsBeginner 376. Inserting a member anywhere in that run renumbers every later member,
        /// so an ID held as an int would then refer to a different item. GetEnum and both tables'
        /// GetIntFromID parse these names ignoring case.
        /// </summary>
        public enum ID
        {
            /// <summary>
            /// GetEnum returns None for unknown names, and its -1 matches the failure value of both
            /// tables' GetIntFromID. IsItemID treats None as an item ID because it is below 100000.
            /// </summary>
            None = -1,
            herbGodsbeard1 = 0,
            herbPanax1,
            conLockpicks,
            candyBlack,
            royalJewel,
            herbDeadLotus,
            conMirror,
            amuletToughness2,
            amuletSpeed1,
            amuletSpeed2,
            amuletToughness1,
            trinketMagic1,
            conTinderbox,
            boat,
            scrollteleport,
            herbHagsBane,
            amuletAwareness2,
            scrollvision,
            coins,
            candyBrew,
            valeore,
            bastardwood,
            reapersplume,
            fairystrand,
            DungeonCavekey,
            DungeonCellarkey,
            DungeonFortresskey,
            DungeonMazekey,
            DungeonMinekey,
            DungeonTemplekey,
            DungeonTombkey,
            DungeonHarazuelkey,
            orbFullCure,
            Dungeon10key,
            Dungeon11key,
            Dungeon12key,
            Dungeon13key,
            Dungeon14key,
            Dungeon15key,
            Dungeon16key,
            Dungeon17key,
            Dungeon18key,
            Dungeon19key,
            questKeyFragment,
            armorRobe2,
            armorRobe5,
            armorCloak1,
            armorCloak2,
            armorCloak4,
            armorMedium1,
            armorMedium2,
            armorMedium3,
            armorMedium6,
            armorMedium4,
            armorMedium5,
            armorHeavy3,
            armorHeavy4,
            armorHeavy5,
            armorMagicHeavy,
            armorCloth1,
            shieldroundwood,
            shieldroundiron,
            shieldbucklerwood,
            shieldheaterwood,
            shieldheateriron,
            shieldtowerwood,
            shieldmagic,
            shieldmirror,
            bootsLight1,
            bootsMedium2,
            bootsHeavy3,
            bootsHeavy5,
            bootsQuick,
            bootsSwamp,
            bootsBard3,
            bootsWizard4,
            helmetArcher2,
            helmetWizard4,
            helmetMedium3,
            helmetHeavy2,
            helmetHeavy5,
            helmetHeavy3,
            helmetMedium4,
            helmetWizard2,
            helmetMedium5,
            herbHermitgrass,
            herbAction1,
            herbFocus1,
            herbXp1,
            questLoveLetter,
            questSealedLetter,
            questSealedScroll,
            armorHeavy1,
            armorHeavy2,
            armorRobe3,
            armorCloth3,
            shieldbuckleriron,
            shieldtoweriron,
            bootsLight2,
            bootsWizard2,
            bootsLight4,
            bootsBard4,
            bootsMedium4,
            bootsWizard5,
            helmetWizard1,
            helmetArcher3,
            helmetBard3,
            helmetBard4,
            helmetFire,
            bootsplayerhunter,
            bootsplayerpriest,
            bootsplayermayor,
            helmetplayersmith,
            helmetplayerhunter,
            helmetplayerpriest,
            helmetplayermayor,
            bootsplayersmith,
            bootsplayerbard,
            helmetplayerbard,
            scrollpurify,
            fourleafclover,
            lorebook,
            amuletAwareness1,
            amuletFortitude1,
            amuletFortitude2,
            amuletTalent1,
            amuletTalent2,
            amuletVitality2,
            amuletVitality1,
            trinketDefense1,
            trinketEvade1,
            trinketPhysAttack1,
            trinketMagicAttack1,
            amuletGladiator1,
            amuletGladiator2,
            trinketPoisonImmune1,
            trinketStealImmune1,
            candyTaffy,
            trinketFriend,
            conGolfwaxit,
            conRootsworth,
            helmetHoodConflict,
            shieldAegisHusher,
            conFahrulMule,
            backeritem9,
            shieldOutwornBuckler,
            bootsKamiik,
            helmetWhelk,
            trinketLumotus,
            trinketRainyDaySpecial,
            trinketLitteratus,
            backeritem16,
            backeritem17,
            helmetKuroMask,
            helmetGamer,
            herbCowardsClover,
            trinketWarmRuby,
            bootsKirbySlippers,
            shieldroundwood02,
            shieldroundiron02,
            shieldmagic02,
            helmetMysticCat,
            helmetArcher1,
            helmetMedium1,
            helmetBard2,
            helmetMedium2,
            helmetFocus,
            armorCloth2,
            armorCloth4,
            armorCloak3,
            bootsMedium1,
            bootsWizard1,
            bootsBard2,
            helmetArcher4,
            armorRobe1,
            trinketSeeing,
            trinketCurseImmune,
            trinketFireImmune,
            trinketIceImmune,
            trinketLightningImmune,
            shieldblacksmith,
            helmetHeavy1,
            trinketFocus1,
            trinketFocus2,
            trinketClover,
            questLocalMap,
            questSupplyList,
            questLockedBox,
            questLeatherPouch,
            questMysteriousPotion,
            questKingsMazeMap,
            herbFiresilk,
            candyJawbreaker,
            candyHoney,
            scrollidentify,
            amuletHunter1,
            amuletHunter2,
            amuletWizard1,
            amuletWizard2,
            amuletBard1,
            amuletBard2,
            trinketDefense2,
            trinketEvade2,
            trinketMagic2,
            trinketMagicAttack2,
            trinketPhysAttack2,
            conTreasureMap,
            conCarnivalTicket,
            helmetHeavy4,
            helmetArcher5,
            helmetWizard3,
            helmetWizard5,
            helmetBard5,
            bootsLight3,
            bootsHeavy4,
            bootsBard5,
            bootsMedium3,
            bootsMedium5,
            bootsWizard3,
            armorCloak5,
            armorRobe4,
            armorCloth5,
            scrollportal,
            shieldTrapper,
            conCausticInk,
            conPrismaticFish,
            conGildedCoupon,
            helmetGoldCrown,
            bootsHeavy1,
            bootsHeavy2,
            helmetBard1,
            bootsLight5,
            bootsBard1,
            armorMagicLeather,
            bootsPower,
            conFairyDust,
            helmWildMage,
            orbAttackUp,
            orbResistUp,
            orbArmorUp,
            orbEvadeUp,
            helmetHorned,
            orbFire1,
            orbFire2,
            trinketGroupDefense1,
            trinketGroupDefense2,
            trinketReflect1,
            trinketReflect2,
            shieldmirror02,
            shieldbucklerwood02,
            shieldbuckleriron02,
            shieldmagic03,
            helmetunihorn,
            trinketMaximus,
            shieldRoyal,
            orbIce1,
            orbIce2,
            orbLightning1,
            orbLightning2,
            trinketLuckyCoin,
            helmetTinFoil,
            helmetPrincess,
            helmetCrown,
            helmetGatherer,
            questBalloon1,
            questBalloon2,
            questBalloon3,
            trinketPartyHeal,
            trinketHerbs,
            trinketDistraction,
            trinketInspiration,
            trinketEncourage,
            trinketSteadfast,
            trinketRefocus,
            amuletHealing,
            amuletScare,
            amuletElements,
            trinketGroupResist1,
            trinketGroupResist2,
            bootsHide,
            amuletNoose,
            trinketHourglass,
            trinketFirePartyImmune,
            trinketIcePartyImmune,
            trinketLightningPartyImmune,
            helmetVolcano,
            questKeyFragment02,
            questKeyFragment03,
            questKeyComplete,
            conRocEgg,
            lockedRubbish,
            helmetLich,
            helmetBanditKing,
            helmetLucky,
            helmetRoyalDroll,
            helmetFraybee,
            helmetHangman,
            helmetCrash,
            scrollgroupteleport,
            helmetDeadBard,
            shieldWolf,
            helmetFakeBeard,
            goldNugget,
            shieldGladiator,
            armorBlessedLeather,
            trinketGemsBlue,
            conCookie,
            trinketFlute,
            trinketSun,
            herbPurple,
            conMead,
            conMeadPoison,
            conMushroom,
            conMushroomPoison,
            conCurePotion,
            conChaosRelic,
            armorGoblin,
            helmetGoblin,
            helmetGoblinMage,
            helmetBeastWiz,
            questDiary,
            questLedger,
            orbIce3,
            orbFire3,
            orbLightning3,
            questShovel,
            questCaseMead,
            questDeathCert,
            armorSnowGoblin,
            helmetSnowGoblin,
            armorFrost,
            helmetFrost,
            bootsFrost,
            shieldViking,
            questPartyLife,
            questKeyArmory,
            pipe02,
            pipe03,
            pipe04,
            pipe01,
            helmetDeimos,
            helmetDisciple,
            trinketBeltMajestic,
            amuletSouls,
            pipeUpgrade,
            armorHell,
            helmetHell,
            bootsHell,
            conWine,
            trinketAcidImmune,
            amuletAcidImmune,
            townTeleport,
            boatRepairKit,
            boatA,
            boatB,
            boatD,
            boatE,
            armorPirate,
            helmetPirate01,
            helmetPirate02,
            bootsPirate,
            armorFishing,
            helmetFishing,
            bootsFishing,
            conRum,
            trinketBlackCat,
            trinketParrot,
            trinketCompass,
            shieldShipWheel,
            helmetSongstress,
            loreArmorPumpkin,
            loreHelmetPumpkin,
            loreBackpackPumpkin,
            trinketUmbrella,
            amuletWater,
            trinketWaterImmune,
            bootsBeginner,
            /// <summary>
            /// Weapons start at an explicit 100000. IsItemID treats every value below this as an
            /// ordinary item, so the implicit item run must stay under 100000 and every weapon must
            /// be at least 100000. Weapon members set their values explicitly, so a new one needs
            /// the next free number; the last one, bluntPickAxe, is 100213.
            /// </summary>
            bladeShortsword = 100000,
            bladeLongsword = 100001,
            bladeHooked = 100002,
            bladeBastard = 100003,
            bluntMace = 100004,
            bluntWarHammer = 100005,
            bluntSmithHammer = 100006,
            bluntClub = 100007,
            staffGlass01 = 100008,
            staffGlass03 = 100009,
            staffGlass02 = 100010,
            spellbook = 100011,
            staffWood01 = 100012,
            bowHunting = 100013,
            bowShort = 100014,
            bowLong = 100015,
            bowComposite = 100016,
            bowGlass = 100017,
            bowBandit = 100018,
            bowAssassin = 100019,
            polearmBoarspear = 100020,
            polearmLance = 100021,
            polearmWarScythe = 100022,
            unarmed = 100023,
            bladeMageSword = 100024,
            bladeMageDagger = 100025,
            bluntBone = 100026,
            bluntLargeBone = 100027,
            torch = 100028,
            bluntBattleAxe = 100029,
            bluntFireAxe = 100030,
            staffWild = 100031,
            trollaxe = 100032,
            bladeLightning = 100033,
            bladeFire = 100034,
            staffFire = 100035,
            staffApprentice = 100036,
            staffLightning = 100037,
            staffIce = 100038,
            polearmQuarterstaff = 100039,
            bowFire = 100040,
            bowLightning = 100041,
            bladeKnife = 100042,
            luteSimple = 100043,
            bladeZeus = 100044,
            polearmWaldhar = 100045,
            polearmSpinner = 100046,
            luteFrostKeytar = 100047,
            tomeOrbInfinite = 100048,
            bowDeclan = 100049,
            bladeEmbrace = 100050,
            bladeVardemoder = 100051,
            staffGoatWizard = 100052,
            polearmRazor = 100053,
            polearmBandit = 100054,
            bladeIce = 100055,
            bladeRoyal = 100056,
            bluntWoodAxe = 100057,
            bluntWarAxe = 100058,
            bluntLightningMace = 100059,
            bluntIceHammer = 100060,
            polearmSpear = 100061,
            polearmVoulge = 100062,
            polearmLightning = 100063,
            polearmFire = 100064,
            polearmIce = 100065,
            polearmRoyal = 100066,
            staffCane = 100067,
            staffFireGreat = 100068,
            staffIceGreat = 100069,
            staffLightningGreat = 100070,
            staffMage = 100071,
            bowIce = 100072,
            bowRoyal = 100073,
            luteFancy = 100074,
            luteBarbat = 100075,
            luteBone = 100076,
            luteLightning = 100077,
            luteFire = 100078,
            luteIce = 100079,
            luteGolden = 100080,
            luteRoyal = 100081,
            staffChaos = 100082,
            demonBlade = 100083,
            bluntDeathKnightMace = 100084,
            bowDruid = 100085,
            bluntTomahawk = 100086,
            bluntGiantClub = 100087,
            bluntTrollAxe = 100088,
            polearmBeastman = 100089,
            allSpellBook = 100090,
            bladeGlass = 100091,
            luteEvil = 100092,
            luteArchlute = 100093,
            luteThorbo = 100094,
            tomeFire = 100095,
            tomeApprentice = 100096,
            tomeIce = 100097,
            tomeMage = 100098,
            tomeLightning = 100099,
            tomeWizard = 100100,
            tomeWonder = 100101,
            polearmSilver = 100102,
            polearmWarspear = 100103,
            bowGreat = 100104,
            bowCurved = 100105,
            bluntBeastman = 100106,
            staffBroom = 100107,
            bluntDemonBone = 100108,
            bladeRusty = 100109,
            bladeGreat = 100110,
            bowBone = 100111,
            polearmPitchfork = 100112,
            polearmRustySpear = 100113,
            luteBusker = 100114,
            bowGlass02 = 100115,
            bowGlass03 = 100116,
            bladeGlass02 = 100117,
            bladeGlass03 = 100118,
            bladeMageChaos = 100119,
            bladeGladius = 100120,
            bladeHeavysword = 100121,
            bladeDagger = 100122,
            bladeRapier = 100123,
            bluntWarPick = 100124,
            bluntFlangedMace = 100125,
            bluntGreatHammer = 100126,
            polearmShortSpear = 100127,
            bowDragon = 100128,
            staffWood02 = 100129,
            staffWood03 = 100130,
            staffWizard = 100131,
            tomeDusty = 100132,
            tomeHealing = 100133,
            tomeFireGreat = 100134,
            tomeIceGreat = 100135,
            tomeLightningGreat = 100136,
            tomeChaos = 100137,
            luteDecent = 100138,
            luteOrnate = 100139,
            luteWhite = 100140,
            luteDark = 100141,
            bladeKatana = 100142,
            bladeScimitar = 100143,
            bowIron = 100144,
            bowHeavy = 100145,
            torch02 = 100146,
            bluntTrollCaveAxe = 100147,
            bladeDragon = 100148,
            bladeBroad = 100149,
            bluntMorningStar = 100150,
            bluntRoyalHammer = 100151,
            polearmGolden = 100152,
            bowGolden = 100153,
            luteSilver = 100154,
            luteHealing = 100155,
            bowSilver  = 100156,
            bluntHeavyHammer  = 100157,
            bladeStick = 100158,
            bladeKnifeRusty = 100159,
            bladeWood = 100160,
            bladeGladiator = 100161,
            polearmTrident = 100162,
            staffSceptre = 100163,
            bluntToyHammer = 100164,
            bladeGoblinKnife = 100165,
            staffGoblin = 100166,
            bowGoblin = 100167,
            polearmGoblin = 100168,
            bladeGoblinSword  = 100169,
            polearmBowStaff = 100170,
            polearmPike = 100171,
            polearmBeastWiz = 100172,
            luteMetal = 100173,
            luteIron = 100174,
            luteIvory = 100175,
            tomeGilded = 100176,
            tomeIron = 100177,
            luteTambura = 100178,
            luteTambura2 = 100179,
            luteTambura3 = 100180,
            luteTambura4 = 100181,
            luteThorbo2 = 100182,
            luteGlass = 100183,
            ancientBlade = 100184,
            ancientPolearm = 100185,
            ancientAxe = 100186,
            ancientBow = 100187,
            ancientStaff = 100188,
            ancientLute = 100189,
            bladeCursed = 100190,
            gunPistol01 = 100191,
            gunMusket01 = 100192,
            gunCannon01 = 100193,
            bladeSaber01 = 100194,
            bladeCutlass = 100195,
            bluntAnchor = 100196,
            polearmHarpoon = 100197,
            polearmFishing = 100198,
            staffSeaStar = 100199,
            luteUkulele = 100200,
            bladeSaber02 = 100201,
            polearmWarTrident = 100202,
            bowAngler = 100203,
            tomeWater = 100204,
            tomeWaterGreat = 100205,
            gunPistol02 = 100206,
            gunMusket02 = 100207,
            gunCannon02 = 100208,
            gunTreasureHunter = 100209,
            gunHandCannon = 100210,
            polearmHarpoon02 = 100211,
            gunGoldPistol = 100212,
            bluntPickAxe = 100213
        }

        /// <summary>
        /// m_MinLevel and m_MaxLevel default to 0 and 6, and this class stores them without reading
        /// them.
        /// </summary>
        public int m_MinLevel = 0;
        [EnumFilter]
        public FTK_itemRarityLevel.ID m_ItemRarity = FTK_itemRarityLevel.ID.uncommon;
        public int m_MaxLevel = 6;
        /// <summary>
        /// GetCost passes this base price to FTKUtil.Price. A value of 0 can still sell for a
        /// nonzero amount, because GetSellValue floors the cost at 1 before applying the difficulty
        /// multiplier.
        /// </summary>
        public int _goldValue = 0;
        /// <summary>
        /// Setting this flag alone is not enough: GetCost also requires the realm stage of the
        /// point of interest to allow price scaling.
        /// </summary>
        public bool m_PriceScale = false;  // price increses with realm
        /// <summary>
        /// Defaults to one unit and, like the level bounds, is only stored here.
        /// </summary>
        public int _shopStock = 1;
        /// <summary>
        /// Each availability flag below defaults to false, so a new entry starts with every option
        /// off.
        /// </summary>
        [PropertyPage("Availability")]
        public bool m_TownMarket = false;
        [PropertyPage("Availability")]
        public bool m_NightMarket = false;
        [PropertyPage("Availability")]
        public bool m_DungeonMerchant = false;
        [PropertyPage("Availability")]
        public bool m_Dropable = false;
        [PropertyPage("Availability")]
        public bool m_FilterEndDungeon = false;

        /// <summary>
        /// Per its LookupString attribute, this is expected to hold an m_ID value from
        /// FTK_loreItemDB. It defaults to null.
        /// </summary>
        [PropertyPage("Lore Store")]
        [LookupString(typeof(FTK_loreItemDB), "m_ID", true)]
        public string m_CollectLoreItemUnlock = null;

        /// <summary>
        /// m_Icon, m_IconNonClickable and m_Prefab read and write the public fields _icon,
        /// _iconNonClickable and _prefab below. Setting either the property or the field changes
        /// the same value.
        /// </summary>
        public UnityEngine.Sprite m_Icon
        {
            get { return _icon; }
            set { _icon = value; }
        }
        public UnityEngine.Sprite m_IconNonClickable
        {
            get { return _iconNonClickable; }
            set { _iconNonClickable = value; }
        }
        public GameObject m_Prefab
        {
            get { return _prefab; }
            set { _prefab = value; }
        }
        public UnityEngine.Sprite _icon = null; // inventory icon
        public UnityEngine.Sprite _iconNonClickable = null; //non-clickable “dead” state icon
        public GameObject _prefab = null;   // prefab to spawn for the item
        [EnumFilter]
        public ObjectType m_ObjectType = ObjectType.none;
        [PropertyPage("Audio")]
        public bool m_SuppressUseSound = false; //suppress OnUse Sound FX from being play when used eg. Healing Potions
        [PropertyPage("Pirate")]
        public bool m_IsPirate = false;

        [PropertyPage("Other")]
        public bool m_BackpackEquip = false;    // can you equip this type of item in the backpack?
        [PropertyPage("Other")]
        public bool m_CursedItem = false;
        /// <summary>
        /// Defaults to pack, which gives no belt flag and 0 weapon hands.
        /// </summary>
        public ObjectSlot m_ObjectSlot = ObjectSlot.pack;

        public GameObject m_WearablePrefab;    //optimized 3D model for items that can be worn on character model.
        public GameObject m_WearablePrefabM; //stylized male model
        /// <summary>
        /// True for seven of the fifteen real types: armor, boots, helmet, necklace, shield,
        /// trinket and weapon. herb, tool, candy, resource, story, scroll, orb, upgrade and none
        /// give false. The slot is not consulted, so a weapon in the pack slot still counts as
        /// equippable.
        /// </summary>
        public bool m_Equippable
        {
            get
            {
                if (m_ObjectType == ObjectType.armor ||
                    m_ObjectType == ObjectType.boots ||
                    m_ObjectType == ObjectType.helmet ||
                    m_ObjectType == ObjectType.necklace ||
                    m_ObjectType == ObjectType.shield ||
                    m_ObjectType == ObjectType.trinket ||
                    m_ObjectType == ObjectType.weapon)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Only the belt slot counts here; the object type plays no part.
        /// </summary>
        public bool m_Beltable
        {
            get { return m_ObjectSlot == ObjectSlot.belt; }
        }
        /// <summary>
        /// The hand count comes only from the slot: oneHand gives 1, twoHands gives 2, and every
        /// other slot gives 0, even for an entry typed as weapon.
        /// </summary>
        public int m_WeaponHands
        {
            get
            {
                if (m_ObjectSlot == ObjectSlot.oneHand)
                    return 1;
                if (m_ObjectSlot == ObjectSlot.twoHands)
                    return 2;
                return 0;
            }
        }
        public bool m_IsShield
        {
            get
            {
                return m_ObjectType == ObjectType.shield;
            }
        }
        public bool m_IsWeapon
        {
            get
            {
                return m_ObjectType == ObjectType.weapon;
            }
        }
        /// <summary>
        /// The base class answers false, and a subclass can override this to mark its entries as
        /// usable.
        /// </summary>
        public virtual bool m_Useable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Parsing ignores case, so "BOWLONG" returns bowLong. An unknown name, or a null one
        /// (ArgumentNullException derives from ArgumentException), logs a warning and yields None.
        /// A numeric string such as "100015" also parses, even when the number matches no member.
        /// </summary>
        public static ID GetEnum(string _id)
        {
            try
            {
                return (ID)Enum.Parse(typeof(ID), _id, true);
            }
            catch (ArgumentException)
            {
                Debug.LogWarning(_id + "- not found in FTK_itembase");
                return ID.None;
            }
        }
        /// <summary>
        /// Only the four pipe entries count; pipeUpgrade does not.
        /// </summary>
        public static bool IsPipeItem(ID _item)
        {
            if (_item == FTK_itembase.ID.pipe01 || _item == FTK_itembase.ID.pipe02 || _item == FTK_itembase.ID.pipe03 || _item == FTK_itembase.ID.pipe04) 
                return true;
            return false;
        }

        /// <summary>
        /// The five boat entries, including the plain boat, count; boatRepairKit does not.
        /// </summary>
        public static bool IsBoatItem(ID _item)
        {
            if (_item == FTK_itembase.ID.boatA || _item == FTK_itembase.ID.boatB || _item == FTK_itembase.ID.boat || _item == FTK_itembase.ID.boatD || _item == FTK_itembase.ID.boatE) 
                return true;
            return false;
        }

        /// <summary>
        /// Cost of item from the player perspective
        /// </summary>
        public int GetCost(CharacterOverworld _cow, MiniHexInfo _poi)
        {
            // scale starts from the item's own flag and is cleared when the realm stage of the
            // POI's hex land does not allow price scaling, so both must agree before prices scale.
            // _poi is dereferenced, so it must not be null. FTKUtil.Price then combines the base
            // gold value, the cost multiplier the POI gives for this character, and the scale
            // flag.
            bool scale = m_PriceScale;
            if (scale && !GameDefinition.Instance.GetRealmStage(_poi.m_HexLand.GetRealm()).m_AllowPriceScale)
                scale = false;
            return FTKUtil.Price(_goldValue, _poi.GetCostMultiplier(_cow), scale);
        }

        /// <summary>
        /// Amount of gold a player receives for selling the item
        /// </summary>
        public int GetSellValue(CharacterOverworld _cow, MiniHexInfo _poi)
        {
            // The cost is floored at 1, then multiplied by the difficulty's m_ItemSellValue and
            // rounded, so a free item still has a base of 1 to scale. For example, a cost of 40
            // with an m_ItemSellValue of 0.5 gives 20.
            return FTKUtil.RoundToInt(Mathf.Max(1, GetCost(_cow, _poi)) * GameFlow.Instance.GameDifficulty.m_ItemSellValue);
        }

        public string GetLocalizedName()
        {
            // The localization key is "STR_" followed by the entry's ID string, so bowLong reads
            // "STR_bowLong" from the item text table.
            return FTKHub.Localized<Google2u.TextItems>("STR_" + m_ID.ToString());
        }

        public bool IsGunWeapon()
        {
            // Non-weapons return false without touching the prefab.
            if (m_IsWeapon)
            {
                // Entries typed as weapon are expected to be FTK_weaponStats2 instances; for any
                // other subclass this cast throws InvalidCastException.
                FTK_weaponStats2 ws = (FTK_weaponStats2)this;
                // The true argument makes the search include inactive children, and the prefab
                // must be set for weapon entries. Unity's bool conversion on w is false when no
                // Weapon component is found, which leads to false.
                Weapon w = ws.m_Prefab.GetComponentInChildren<Weapon>(true);
                if (w && w.m_WeaponType == Weapon.WeaponType.firearm)
                    return true;
            }
            return false;
        }

        public static bool IsItemID(ID _id)
        {
            // Worked values: None (-1) and bootsBeginner (376) are item IDs, while bladeShortsword
            // (100000) and every later weapon are not.
            return ((int)_id < (int)ID.bladeShortsword);
        }
        public static FTK_itembase GetItemBase(ID _id)
        {
            // Routes by IsItemID to the item or weapon table. Each GetEntry logs a warning and
            // returns null when its lookup throws ArgumentException, so callers should expect
            // null.
            if (IsItemID(_id))
                return TableManager.Instance.Get<FTK_itemsDB>().GetEntry(_id);
            else
                return TableManager.Instance.Get<FTK_weaponStats2DB>().GetEntry(_id);
        }
    }
}
