/*
 * Defines the data record for a mini encounter and the table that holds all such records.
 * FTK_miniEncounter carries the tunable settings for one encounter, plus the ID enum that maps
 * each encounter name to the int key the table uses. Its display getters turn blank text fields
 * into localization keys built from the entry's m_ID. FTK_miniEncounterDB converts names or enum
 * values to those ints before calling the inherited lookups, and reaches the shared instance
 * through TableManager.Instance. It also answers unlock queries by scanning the lore tables, and
 * adds fight-setup checks ahead of the inherited table verification.
 */
using System;
using UnityEngine;

namespace GridEditor
{
    [Serializable]
    public class FTK_miniEncounter : GEDataBase
    {
        public enum GameMode
        {
            Any,
            LocalOnly,
            OnlineOnly,
        }

        /// <summary>
        /// Each value is the int that FTK_miniEncounterDB passes to IsContainInt and GetEntryByInt,
        /// and that IsMiniEncounterUnlocked compares with lore m_UnlockID fields, so changing a
        /// number changes which entry and which lore item an ID reaches. None is -1, the same value
        /// GetIntFromID returns for a name that does not parse.
        /// </summary>
        public enum ID : int
        {
            None = -1,
            Cave = 0,
            Ruins = 1,
            Healer = 2,
            Enchanter = 3,
            FortuneTeller = 4,
            Trainer = 5,
            WishingWell = 6,
            MerchantArmor = 7,
            MerchantWeapons = 8,
            MerchantGeneral = 9,
            MerchantMagic = 10,
            TreasureChest = 11,
            CultDeviceA = 12,
            CultDeviceB = 13,
            PipeSmith = 14,
            Cliff = 15,
            Stones = 16,
            Cards = 17,
            BuriedArtifact = 18,
            DeepPool = 19,
            Quicksand = 20,
            MudPit = 21,
            Cyclone = 22,
            DarkCarnival = 23,
            HerbField = 24,
            PickPocket = 25,
            DrinkingGame = 26,
            RoyalChest = 27,
            FallingTree = 28,
            WhirlPool = 29,
            FishingSpot = 30,
            PrimordialOak = 31,
            VexorStatue = 32,
            EnchanterGold = 33,
            EnchanterFocus = 34,
            EnchanterItem = 35,
            Cellar = 36,
            GamblingDen = 37,
            EerieMist = 38,
            FriendlyCamper = 39,
            AbandonedVillage = 40,
            EmbedBlade1 = 41,
            EmbedBlade2 = 42,
            EmbedBlade3 = 43,
            RocNest = 44,
            BloodRitual = 45,
            TargetPractice = 46,
            Outrun = 47,
            GuardedTreasure = 48,
            HiddenItem = 49,
            OldRunestone = 50,
            ChaosRift = 51,
            HelpingHand = 52,
            HoboUnlock = 53,
            Cave02 = 54,
            FortuneTeller02 = 55,
            Cliff02 = 56,
            DeepPool02 = 57,
            HerbField02 = 58,
            Stones02 = 59,
            Cards02 = 60,
            quietGlade = 61,
            trickyTerrain = 62,
            arenaRuins = 63,
            tallGrass = 64,
            mushrooms = 65,
            boggedDown = 66,
            hexedLand = 67,
            lostKnowledge = 68,
            buriedTreasure = 69,
            rogueWave = 70,
            strongWind = 71,
            hotSpring = 72,
            poisonIvy = 73,
            sandstorm = 74,
            leeches = 75,
            roadItem = 76,
            roadsideGrave = 77,
            cloverPatch = 78,
            spoiledFood = 79,
            rainbow = 80,
            hollowLog = 81,
            frostAdvTavern = 82,
            frostAdvCrashedCarriage = 83,
            frostAdvDrinkingContest = 84,
            iceberg = 85,
            chasm = 86,
            thinIce = 87,
            coldWeather = 88,
            deepSnow = 89,
            shelter = 90,
            winterBerries = 91,
            southernWind = 92,
            avalanche = 93,
            iceIdol = 94,
            wreckedShip = 95,
            questArmoury = 96,
            fairyFountain = 97,
            kvHildebrantsShovel = 98,
            kvHome = 99,
            kvMead = 100,
            roughSea = 101,
            ghostShip = 102,
            heavyFog = 103,
            wreckage = 104,
            reef = 105,
            bottle = 106,
            dolphins = 107,
            floatingChest = 108,
            fisher = 109,
            overboard = 110,
            shark = 111,
            pearlDiving = 112,
            strongCurrent = 113,
            merchantSeaGen = 114,
            distressShip = 115,
            merchantSeaArmor = 116,
            merchantSeaMagic = 117,
            merchantSeaWeapons = 118,
            seaLantern = 119,
            buoy = 120,
            mermaids = 121,
            fishfolkEncounter = 122,
            TreasureChestWater = 123,
            TreasureChestClam = 124,
            LuckysVaultQuest = 125,
            MidnightTreasure = 126,
            MidnightCards = 127,
            MidnightCards02 = 128,
            MidnightMist = 129,
            MidnightHex = 130,
            MidnightMerchant = 131,
            MidnightGrave = 132,
            MidnightItem = 133,
            MidnightGuardedTreasure = 134,
        }

        public enum SpawnOption
        {
            Any,
            Natural,
            Surprise,
        }

        /// <summary>
        /// m_Requires1 to m_Requires3 and m_OrRequires1 to m_OrRequires3 take these values, and
        /// None is the enum's first value, so such a field left unset holds None.
        /// </summary>
        public enum MiniEncounterRequirements
        {
            None,
            // Time of Day
            DayTime,
            NightTime,
            // Weather
            Raining,
            NotRaining,
            SpecialWeather,
            // Land vs Sea
            Land,
            Sea,
            // Chaos
            FullChaos,
            Island,
            NotFullChaos,
            SomeChaos,
            // Player Stats
            LifePoolEmpty,
        }

        /// <summary>Which training option to enable</summary>
        public enum TrainerType
        {
            None = -1,
            MaxFocus = 0,
            MaxHP = 1,
            PhysDef = 2,
            MagDef = 3,
            Evade = 4,
            PhysDmg = 5,
            MagDmg = 6,
        }

        [PropertyPage("Visuals")]
        public FTK_hexDecayTime.ID m_DecayTime = FTK_hexDecayTime.ID.Average;

        /// <summary>
        /// Holds a string ID rather than an enum; its attribute ties it to the m_ID field of
        /// FTK_encounterDrawChanceDB entries.
        /// </summary>
        [PropertyPage("Conditions"), LookupString(typeof(FTK_encounterDrawChanceDB), "m_ID")]
        public string m_Rarity;

        public float m_KnownChance = 0.5f;

        public bool m_Collect;
        public bool m_TestSkill;
        public bool m_Service;
        public bool m_Enter;
        [PropertyPage("Conditions")]
        public FTK_miniEncounter.GameMode m_RequiresMode = GameMode.Any;
        [PropertyPage("Conditions")]
        public FTK_miniEncounter.SpawnOption m_Spawn;
        [PropertyPage("Conditions")]
        public FTK_progressionTier.ID m_MinTier = FTK_progressionTier.ID.None;
        [PropertyPage("Conditions")]
        public FTK_progressionTier.ID m_MaxTier = FTK_progressionTier.ID.None;
        public bool m_FightOnly;
        public bool m_CantLeave;
        public bool m_DestroyOnUse;
        public bool m_DestroyOnSuccess;
        public bool m_DestroyOnLeave;
        public bool m_NeverDestroy;
        public bool m_NeverConsume;
        public bool m_OneAttemptPerTurn;
        public bool m_UseLocationMenu;
        public bool m_Special;
        public bool m_WaypointOnly;
        [PropertyPage("Conditions")]
        public HexLand.Type m_AppearAs;
        [PropertyPage("Conditions")]
        [EnumFilter]
        public MiniEncounterRequirements m_Requires1;
        [PropertyPage("Conditions")]
        [EnumFilter]
        public MiniEncounterRequirements m_Requires2;
        /// <summary>
        /// Unlike m_Requires1 and m_Requires2, which start at None, this slot starts at Land, so a
        /// new entry already carries the Land requirement unless it is changed.
        /// </summary>
        [PropertyPage("Conditions")]
        [EnumFilter]
        public MiniEncounterRequirements m_Requires3 = MiniEncounterRequirements.Land;
        [PropertyPage("Conditions")]
        [EnumFilter]
        public MiniEncounterRequirements m_OrRequires1;
        [PropertyPage("Conditions")]
        [EnumFilter]
        public MiniEncounterRequirements m_OrRequires2;
        [PropertyPage("Conditions")]
        [EnumFilter]
        public MiniEncounterRequirements m_OrRequires3;
        [PropertyPage("Conditions")]
        [EnumFilter]
        public FTK_enemyCombat.DestroyHex m_DestroyIf1;
        [PropertyPage("Conditions")]
        [EnumFilter]
        public FTK_enemyCombat.DestroyHex m_DestroyIf2;
        /// <summary>
        /// Starts at FullChaos, while the other two destroy conditions start at the enum's first
        /// value.
        /// </summary>
        [PropertyPage("Conditions")]
        [EnumFilter]
        public FTK_enemyCombat.DestroyHex m_DestroyIf3 = FTK_enemyCombat.DestroyHex.FullChaos;
        [PropertyPage("Items")]
        public TownManager.ShopType m_Sell = TownManager.ShopType.None;
        [PropertyPage("Items")]
        public FTK_enemyCombat.ItemDrops m_ItemDrops;
        [PropertyPage("Combat")]
        public GameFlow.CombatType m_CombatType = GameFlow.CombatType.FightSolo;
        [PropertyPage("Combat")]
        public string m_DioramaOverride;
        [PropertyPage("Combat")]
        public FTK_enemyCrew.ID m_DrawFromEnemies = FTK_enemyCrew.ID.None; //Table to draw enemy crew from (optional), overrides the 'enemies' array
        [PropertyPage("Combat")]
        public int m_EnemyLevelMod;
        [PropertyPage("Combat")]
        public FTK_enemySet.ID m_EnemySet = FTK_enemySet.ID.None;
        /// <summary>
        /// Checked by VerifyDB: an entry whose slot roll includes a Fight outcome needs
        /// m_EnemyCount above zero and either m_EnemySet or m_DrawFromEnemies set, or table
        /// verification fails.
        /// </summary>
        [PropertyPage("Combat")]
        public int m_EnemyCount;
        [PropertyPage("Spawning")]
        public bool m_OncePerSession;
        /// <summary>
        /// None means no slot roll, and VerifyDB then skips the fight checks for that entry.
        /// </summary>
        public FTK_slotOutput.ID m_SlotRoll = FTK_slotOutput.ID.None;
        [PropertyPage("Spawning")]
        public bool m_DontSpawnIfLoreReveal;
        [PropertyPage("Spawning")]
        public FTK_realm.ID[] m_RealmInclude;
        [PropertyPage("Spawning")]
        public FTK_realm.ID[] m_RealmExclude;
        [PropertyPage("Visuals")]
        public string m_DisplayName;
        [PropertyPage("Visuals")]
        public string m_DisplayTop;
        [PropertyPage("Visuals")]
        public string m_DisplayBottom;
        [PropertyPage("Visuals")]
        public GameObject m_ArtAsset;
        public bool m_RevealClouds;
        public bool m_UseActiveFx;
        [PropertyPage("Achievement"), LookupString(typeof(FTK_loreItemDB), "m_ID", true)]
        public string m_LoreItemUnlock;
        [PropertyPage("Achievement"), LookupString(typeof(FTK_achievementDB), "m_ID", true)]
        public string m_AchievementID;
        [PropertyPage("Achievement"), LookupString(typeof(FTK_statisticDB), "m_ID", true)]
        public string[] m_ConsumeStatIDs;
        [PropertyPage("Audio"), AudioEventCategory("GUI.wwu", "Play_gui_ex")]
        public AkEventID m_EnterPoiEvent = new AkEventID();
        [PropertyPage("Audio"), AudioEventCategory("GUI.wwu", "Play_gui_ex")]
        public AkEventID m_AppearEvent = new AkEventID();
        [PropertyPage("Audio"), AudioEventCategory("GUI.wwu", "Play_gui_ex")]
        public AkEventID m_CompleteEvent = new AkEventID();
        [PropertyPage("Audio"), AudioEventCategory("Exploration.wwu", null, "_plc_exp_")]
        public AkEventID m_StartAmbience = new AkEventID();
        [PropertyPage("Audio"), AudioEventCategory("Exploration.wwu", null, "_plc_exp_")]
        public AkEventID m_StopAmbience = new AkEventID();
        [PropertyPage("MouseOver"), LocalizationTable(typeof(Google2u.TextInfo))]
        public string m_MouseOver = "STR_GenericEffect";
        [PropertyPage("Pirate")]
        public bool m_IsPirate;

        /// <summary>
        /// Matches _id against the ID names ignoring case, so "cave" and "Cave" both give Cave (0);
        /// a numeric string such as "3" also parses, to the value 3. A name that does not parse,
        /// including an empty string or null, is logged as a warning and returns None (-1) instead
        /// of throwing.
        /// </summary>
        public static ID GetEnum(string _id)
        {
            try
            {
                return (ID)System.Enum.Parse(typeof(ID), _id, true);
            }
            catch (ArgumentException)
            {
                Debug.LogWarning(_id + "- not found in FTK_miniEncounter");
                return ID.None;
            }
        }

        /// <summary>
        /// Uses m_DisplayName as the localization key when it is set; otherwise it builds one from
        /// m_ID, so an entry with m_ID "Cave" and a blank m_DisplayName looks up "STR_CaveDisplay".
        /// </summary>
        public string GetDisplayName()
        {
            if (string.IsNullOrEmpty(m_DisplayName))
            {
                return FTKHub.Localized<Google2u.TextMiniEncounters>("STR_" + m_ID + "Display");
            }
            return FTKHub.Localized<Google2u.TextMiniEncounters>(m_DisplayName);
        }

        /// <summary>
        /// Same fallback as GetDisplayName, with the suffix "Popup", for example "STR_CavePopup".
        /// </summary>
        public string GetDisplayTop()
        {
            if (string.IsNullOrEmpty(m_DisplayTop))
            {
                return FTKHub.Localized<Google2u.TextMiniEncounters>("STR_" + m_ID + "Popup");
            }
            return FTKHub.Localized<Google2u.TextMiniEncounters>(m_DisplayTop);
        }

        /// <summary>
        /// Same fallback again, with the suffix "Lore", for example "STR_CaveLore".
        /// </summary>
        public string GetDisplayBottom()
        {
            if (string.IsNullOrEmpty(m_DisplayBottom))
            {
                return FTKHub.Localized<Google2u.TextMiniEncounters>("STR_" + m_ID + "Lore");
            }
            return FTKHub.Localized<Google2u.TextMiniEncounters>(m_DisplayBottom);
        }
    }

    public class FTK_miniEncounterDB : GEDataArray<FTK_miniEncounter>
    {
        /// <summary>
        /// Maps a name to its ID value ignoring case. It returns -1, the value of ID.None, for any
        /// name that fails to parse, and unlike FTK_miniEncounter.GetEnum it logs nothing.
        /// </summary>
        public override int GetIntFromID(string _id)
        {
            try
            {
                return (int)Enum.Parse(typeof(FTK_miniEncounter.ID), _id, true);
            }
            catch (ArgumentException)
            {
                return -1;
            }
        }

        public bool IsContain(FTK_miniEncounter.ID _enumID)
        {
            return IsContainInt((int)_enumID);
        }

        /// <summary>
        /// Converts the enum to its int key. If the inherited lookup raises ArgumentException, the
        /// miss is logged and null is returned, so callers must handle a null entry.
        /// </summary>
        public FTK_miniEncounter GetEntry(FTK_miniEncounter.ID _enumID)
        {
            try
            {
                return GetEntryByInt((int)_enumID);
            }
            catch (ArgumentException)
            {
                Debug.LogWarning(_enumID.ToString() + " - not found in FTK_miniEncounterDB");
                return null;
            }
        }

        public static FTK_miniEncounter Get(FTK_miniEncounter.ID _id)
        {
            return TableManager.Instance.Get<FTK_miniEncounterDB>().GetEntry(_id);
        }

        /// <summary>
        /// An unknown name becomes ID.None through GetEnum, which logs a warning, and that -1 key
        /// is then passed to GetEntry.
        /// </summary>
        public static FTK_miniEncounter Get(string _s)
        {
            return TableManager.Instance.Get<FTK_miniEncounterDB>().GetEntry(FTK_miniEncounter.GetEnum(_s));
        }

        public static FTK_miniEncounterDB GetDB()
        {
            return TableManager.Instance.Get<FTK_miniEncounterDB>();
        }

        void Update()
        {
        }

        /// <summary>
        /// Finds the lore item that gates a mini encounter and returns its IsUnlockShared result.
        /// With _static true the link is indirect: first a MiniEncounter-type lore POI whose
        /// m_UnlockID equals the encounter's int, then a pois-category lore item whose m_UnlockID
        /// equals that POI's own ID value. With _static false, a miniencounters-category lore item
        /// must carry the encounter's int directly. The first match decides the result.
        /// </summary>
        public bool IsMiniEncounterUnlocked(FTK_miniEncounter.ID _miniID, bool _static)
        {
            if (_static)
            {
                foreach (FTK_lorePois poi in FTK_lorePoisDB.GetDB().m_Array)
                {
                    // A POI that matches but has no lore item pointing at it does not end the
                    // search, because the outer loop moves on to the next POI.
                    if (poi.m_POIType == FTK_lorePois.POIType.MiniEncounter && poi.m_UnlockID == (int)_miniID)
                    {
                        foreach (FTK_loreItem item in FTK_loreItemDB.GetDB().GetArray())
                        {
                            // The POI's string m_ID is parsed back into its FTK_lorePois enum
                            // value so that it can be compared with the item's int unlock ID.
                            if (item.m_Category == FTK_loreCategory.ID.pois && (int)FTK_lorePois.GetEnum(poi.m_ID) == item.m_UnlockID)
                            {
                                return item.IsUnlockShared();
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (FTK_loreItem item in FTK_loreItemDB.GetDB().GetArray())
                {
                    if (item.m_Category == FTK_loreCategory.ID.miniencounters && item.m_UnlockID == (int)_miniID)
                    {
                        return item.IsUnlockShared();
                    }
                }
            }

            // Reached when no lore entry links to the encounter, for example Cave (0) with no POI
            // or lore item whose unlock ID is 0, so such encounters count as unlocked.
            return true;
        }

        /// <summary>
        /// For each entry with a slot roll, every outcome meaning in that roll is scanned, and a
        /// Fight meaning requires a positive m_EnemyCount and at least one enemy source. The first
        /// failing entry is logged, and the method returns false without running base.VerifyDB.
        /// </summary>
        public override bool VerifyDB()
        {
            TableManager tm = TableManager.Instance;

            foreach (FTK_miniEncounter encounter in m_Array)
            {
                if (encounter.m_SlotRoll != FTK_slotOutput.ID.None)
                {
                    FTK_slotOutput slotRoll = FTK_slotOutputDB.Get(encounter.m_SlotRoll);
                    foreach (FTK_slotOutputMeaning.ID meaningId in slotRoll.m_OutputMeanings)
                    {
                        // For example, a Fight outcome with m_EnemyCount 0 fails here. With
                        // m_EnemyCount 2 but both m_EnemySet and m_DrawFromEnemies at None, it
                        // fails at the next check instead.
                        if (meaningId == FTK_slotOutputMeaning.ID.Fight && encounter.m_EnemyCount <= 0)
                        {
                            Debug.Log(encounter.m_ID + " has a fight but no enemy count assigned");
                            return false;
                        }
                        if (meaningId == FTK_slotOutputMeaning.ID.Fight && encounter.m_EnemySet == FTK_enemySet.ID.None && encounter.m_DrawFromEnemies == FTK_enemyCrew.ID.None)
                        {
                            Debug.Log(encounter.m_ID + " has a fight but no enemies assigned");
                            return false;
                        }
                    }
                }
            }

            // Reached only when every entry passes the fight checks.
            return base.VerifyDB();
        }
    }
}
