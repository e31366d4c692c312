/*
 * Holds one enemy's combat database entry and turns it into runtime values. Plain fields hold the
 * enemy's settings, and the nested ItemDrops class turns its drop settings into gold, XP, lore and
 * a list of item IDs. Stats come from an FTK_enemyScale table when one exists for the enemy's ID,
 * indexed by the level from GetEnemyLevel; otherwise they come from the serialized fields.
 * GetEnemyScale fills that cached table and also overwrites the drops' base gold and XP.
 * BaseDefPhys, BaseDefMag, MaxDamage and GetHealthTotal only read the cache, so they return the
 * serialized fields until something has called GetEnemyScale or GetEnemyLevel.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// Clas to store data for the enemy combat database entries
/// </summary>

namespace GridEditor
{
    /// <summary>
    /// Serializable database entry; its m_ID string, inherited from GEDataBase, is turned into the
    /// ID enum by GetEnum and prefixed with "STR_" to build localization keys.
    /// </summary>
    [Serializable]
    public class FTK_enemyCombat : GEDataBase
    {
        /// <summary>
        /// Enemy identifiers, looked up by name through GetEnum. Almost every member has an
        /// explicit value, so adding a member elsewhere doesn't shift the numbers of the others.
        /// </summary>
        public enum ID
        {
            None = -1,
            skellyA = 0,
            batA = 1,
            hagA = 2,
            bearmanA = 3,
            banditA = 4,
            thiefA = 5,
            hagB = 6,
            bearmanB = 7,
            skellyB = 8,
            thiefB = 9,
            witchA = 10,
            banditD = 11,
            banditC = 12,
            assassinA = 13,
            hagC = 14,
            clamA = 15,
            thiefC = 16,
            witchB = 17,
            skellyC = 18,
            assassinB = 19,
            witchC = 20,
            demonA = 21,
            ghostA = 22,
            wildmageA = 23,
            scourgeA = 24,
            scourgeB = 25,
            vexor = 26,
            beastmanA = 27,
            beastmanB = 28,
            cragHulk = 29,
            beastmanC = 30,
            cragLightning = 31,
            cragIce = 32,
            drycorpseA = 33,
            lizardmanA = 34,
            drycorpseB = 35,
            lizardmanB = 36,
            drycorpseC = 37,
            lizardmanC = 38,
            cubeA = 39,
            cubeB = 40,
            cubeC = 41,
            mimicA = 42,
            mimicB = 43,
            catmageA = 44,
            wildmageB = 45,
            catmageB = 46,
            wildmageC = 47,
            clamB = 48,
            plantA = 49,
            plantB = 50,
            plantC = 51,
            plantD = 52,
            plantE = 53,
            plantF = 54,
            bisonA = 55,
            cyclopsA = 56,
            bisonB = 57,
            cyclopsB = 58,
            crowC = 59,
            cyclopsC = 60,
            mummyA = 61,
            mummyB = 62,
            beholderA = 63,
            owlbearA = 64,
            beeA = 65,
            beeB = 66,
            cultistA = 67,
            cultistBoss1 = 68,
            cultistC = 69,
            trollA = 70,
            trollB = 71,
            trollC = 72,
            rootA = 73,
            rootB = 74,
            skellymageA = 75,
            skellymageD = 76,
            skellymageE = 77,
            wraithA = 78,
            wraithB = 79,
            wraithC = 80,
            druidA = 81,
            druidB = 82,
            druidC = 83,
            sharkBruteA = 84,
            batB = 85,
            batC = 86,
            demonB = 87,
            demonC = 88,
            ghostB = 89,
            ghostC = 90,
            mimicC = 91,
            deathknightA = 92,
            deathknightB = 93,
            deathknightC = 94,
            dragonflyA = 95,
            dragonflyB = 96,
            dragonflyC = 97,
            rocA = 98,
            mindflayerA = 99,
            mindflayerB = 100,
            mindflayerC = 101,
            wispA = 102,
            impA = 103,
            impB = 104,
            impC = 105,
            ogreA = 106,
            ogreB = 107,
            ogreC = 108,
            ratthiefA = 109,
            ratthiefB = 110,
            ratthiefC = 111,
            scourgeC = 112,
            scourgeD = 113,
            scourgeE = 114,
            scourgeF = 115,
            scourgeG = 116,
            scourgeH = 117,
            scourgeI = 118,
            scourgeJ = 119,
            skellyD = 120,
            cragFire = 121,
            leprechaunA = 122,
            leprechaunB = 123,
            crowA = 124,
            banditB = 125,
            impD = 126,
            owlbearB = 127,
            mummyC = 128,
            hawkA = 129,
            hawkB = 130,
            skellyE = 131,
            scourgeK = 132,
            krakenHead = 133,
            krakenTentacle = 134,
            krakenTentacleMirror = 135,
            bisonUndead = 136,
            cultistD = 137,
            cultistE = 138,
            cultistA2 = 139,
            cultistA3 = 140,
            foxshamanA = 141,
            yetiA = 142,
            swampmonsterA = 143,
            wolfA = 144,
            wolfB = 145,
            wolfC = 146,
            skellymageC = 147,
            skellymageB = 148,
            skellyBardA = 149,
            cultistB = 150,
            chaosBeast = 151,
            skellyF = 152,
            sharkBruteB = 153,
            cultistC2 = 154,
            cultistD2 = 155,
            cultistD3 = 156,
            cultistBoss2 = 157,
            rocB = 158,
            wispB = 159,
            bardA = 160,
            pirateA = 161,
            pirateB = 162,
            seagullA = 163,
            birdA = 164,
            mageImpA = 165,
            mageImpB = 166,
            cubeD = 167,
            bardB = 168,
            cultistBoss2B = 169,
            minionScourgeH = 170,
            minionScourgeB = 171,
            minionScourgeC = 172,
            minionScourgeF = 173,
            minionScourgeD = 174,
            mummyBossA = 175,
            mummyBossB = 176,
            mummyBossC = 177,
            lichA = 178,
            harazuelBoss1 = 179,
            harazuelBoss2 = 180,
            harazuelBoss3 = 181,
            harazuelBoss4 = 182,
            harazuelMinionB = 183,
            harazuelMinionC = 184,
            harazuelMinionD = 185,
            cultistBossA = 186,
            mindflayerBossA = 187,
            cubeBossD = 188,
            chaosHound = 189,
            trollCaveA = 190,
            trollCaveB = 191,
            cultistC3 = 192,
            minionScourgeC2 = 193,
            goblinA = 194,
            goblinB = 195,
            goblinC = 196,
            goblinD = 197,
            goblinE = 198,
            foxFighter = 199,
            trollBossA = 200,
            deathknightDboss = 201,
            foxFighterB = 202,
            fairyA = 203,
            beastmanD = 204,
            bearA = 205,


            bisonUndeadEasy = 206,
            /// <summary>
            /// These members have no explicit value and follow bisonUndeadEasy one by one, taking
            /// 207 to 210, so wolfD's explicit 211 comes right after bardC with no gap or clash.
            /// </summary>
            cultistCB,
            cultistCB2,
            cultistCB3,
            bardC,



            wolfD = 211,
            fairyB = 212,
            fairyC = 213,
            dragonFrost = 214,
            skellymageF = 215,
            drownedCorpseA = 216,
            ghoulA = 217,
            crowB = 218,
            seagullB = 219,
            hagD = 220,
            skellyG = 221,
            snowGoblinA = 222,
            snowGoblinB = 223,
            snowGoblinD = 224,
            snowGoblinC = 225,
            frozenCorpseA = 226,
            bearB = 227,
            ghoulB = 228,
            pirateD01 = 229,
            lichB = 230,
            spiderA = 231,
            spiderB = 232,
            yetiB = 233,
            banditE = 234,
            banditF = 235,
            hellhoundA = 236,
            vampireA = 237,
            vampireB = 238,
            cubeE = 239,
            snowBeastA = 240,
            snowBeastB = 241,
            snowBeastC = 242,
            skullA = 243,
            koboldA = 244,
            koboldB = 245,
            hobgoblinA = 246,
            hobgoblinB = 247,
            pirateD = 248,
            pirateE = 249,
            snowGoblinE = 250,
            spiderC = 251,
            fairyFountain = 252,
            snowmanA = 253,
            snowmanB = 254,
            banditG = 255,
            banditH = 256,
            koboldC = 257,
            bearC = 258,
            yetiBoss = 259,
            acidBlobA = 260,
            acidBlobB = 261,
            fishA01 = 262,
            fishB02 = 263,
            fishB03 = 264,
            fishC01 = 265,
            fishC02 = 266,
            fishD01 = 267,
            fishD02 = 268,
            fishBossA = 269,
            fishBossB = 270,
            fishBossC = 271,
            fishBossD = 272,
            crabA = 273,
            crabB = 274,
            crabC = 275,
            pufferA = 276,
            pufferB = 277,
            monkeyA = 278,
            monkeyB = 279,
            mimicClamA = 280,
            boomerA = 281,
            pirateC = 282,
            pirateC02 = 283,
            seaKing = 284,
            seaKingTentacleA = 285,
            seaKingTentacleB = 286,
            pirateA03 = 287,
            pirateB03 = 288,
            pirateC03 = 289,
            fishB01 = 290,
            fishA02 = 291,
            fishA03 = 292,
            monkeyC = 293,
            parrotA = 294,
            parrotB = 295,
            pirateTavernGun = 296
        }

        /// <summary>
        /// None is -1, so Undead starts at 0 and the rest count up from there to Water at 12;
        /// m_RaceTypes can hold several of these at once.
        /// </summary>
        public enum EnemyRace
        {
            None = -1,
            Undead,
            Beast,
            Humanoid,
            Plant,
            Vermin,
            Dark,
            Spirit,
            Scourge,
            Flying,
            Armored,
            Ice,
            Fire,
            Lightning,
            Water
        }

        public enum EnemyGroup
        {
            Leader,
            Follower,
            Pack,
            Solo
        }

        public enum EnemyCampType
        {
            None,
            Human,
            Animal,
            Tribal,
            Undead
        }

        /// <summary>
        /// Archetype that drives every Calc method below. None (-1) matches no switch case, so each
        /// Calc method returns 0 for it.
        /// </summary>
        public enum EnemyArchType
        {
            None = -1,
            Evade,
            Phys,
            Heavy,
            Magic
        }

        /// <summary>
        /// Condition names for removing the enemy's hex; the m_DestroyHex field defaults to HalfDay
        /// rather than None.
        /// </summary>
        public enum DestroyHex
        {
            None = 0,
            DayTime,
            NightTime,
            NextRound,
            EndOfTurn,
            OneFullRound,
            OneFullDay,
            Raining,
            NotRaining,
            FullChaos,
            NotFullChaos,
            ActTimerExpired,
            TwoFullRound,
            ThreeFullRound,
            HalfDay,
            FourFullRoundsDayLight,
            NoChaos,
            RealmActComplete,
            LifePoolEmpty,
            FiveRoundsOrDaytime
        }

        /// <summary>
        /// Drop settings for one enemy, serialized inside the entry through m_ItemDrops;
        /// GetLootItems is the public entry point that puts the item list together from the private
        /// helpers below.
        /// </summary>
        [Serializable]
        public class ItemDrops
        {
            /// <summary>
            /// Base XP before the global multiplier; when an enemy scale table exists,
            /// GetEnemyScale overwrites this with the stage's reward for the table's XP tier.
            /// </summary>
            [PropertyPage("DropBasics")]
            public int _xpdrop;
            /// <summary>
            /// Base gold, overwritten the same way as _xpdrop by GetEnemyScale when a scale table
            /// exists.
            /// </summary>
            [PropertyPage("DropBasics")]
            public int _golddrop;
            /// <summary>
            /// Tier passed to GameStage.GetXpReward; that amount is added on top of the multiplied
            /// _xpdrop.
            /// </summary>
            [PropertyPage("DropBasics")]
            public GameStage.GenericRewardTier m_ScaledXpDrop;
            [PropertyPage("DropBasics")]
            public GameStage.GenericRewardTier m_ScaledGoldDrop;

            /// <summary>
            /// Tier that GetLore hands to the game stage; lore has no flat base amount here.
            /// </summary>
            [PropertyPage("DropBasics")]
            public GameStage.LoreTier m_LoreDrop;
            /// <summary>
            /// Number of independent drop rolls in GetLootItems, each made at _itemdropchance
            /// scaled by difficulty.
            /// </summary>
            [PropertyPage("DropBasics")]
            public int _itemdropcount;
            [PropertyPage("DropBasics")]
            public float _itemdropchance;
            /// <summary>
            /// Compared against UnityEngine.Random.value, so 0 never passes and 1 or more always
            /// passes once the level window check succeeds.
            /// </summary>
            [PropertyPage("DropSpecifics")]
            public float _specificchance;
            /// <summary>
            /// Shop category whose shuffle dictionary picks the object type of each base drop;
            /// while it is None, GetBaseLootDrops returns an empty list.
            /// </summary>
            [PropertyPage("DropBasics")]
            public TownManager.ShopType m_DropCategoryA = TownManager.ShopType.None;
            /// <summary>
            /// Number of draws from m_PossibleGuaranteedItems; a draw that lands on a locked item
            /// is lost rather than redrawn.
            /// </summary>
            [PropertyPage("DropSpecifics")]
            public int m_GuaranteedItems;
            [PropertyPage("DropSpecifics")]
            public FTK_itembase.ID[] m_PossibleGuaranteedItems;
            /// <summary>
            /// Added to every loot list as-is, with no unlock check and no roll.
            /// </summary>
            [PropertyPage("DropSpecifics")]
            public FTK_itembase.ID[] m_AlwaysDropItems;

            /// <summary>
            /// Single candidate item tried by GetSpecificItem; None turns that step off.
            /// </summary>
            [PropertyPage("DropSpecifics")]
            public FTK_itembase.ID _specificitem = FTK_itembase.ID.None;

            /// <summary>
            /// Gets the gold.
            /// </summary>
            /// <returns>The gold.</returns>
            public int GetGold(FTK_progressionTier.ID _override)
            {
                // Flat gold scaled by the global multiplier, e.g. 10 base times 1.5 gives 15
                // before the stage reward is added.
                float goldDrop = (float)_golddrop;
                goldDrop *= GameDefinition.Instance.m_GoldMultiplier;

                GameStage gameStage;
                gameStage = GameDefinition.Instance.GetGameStage();
                // Without a game stage only the multiplied flat amount is used.
                if (gameStage)
                {
                    // The stage's tiered reward is added on top, not multiplied; with the example
                    // above and a stage reward of 4 the total is 19.
                    goldDrop += gameStage.GetGoldReward(m_ScaledGoldDrop, _override);
                }

                // Rounded once at the end, so the fractional part from the multiplier is kept
                // until then.
                return FTKUtil.RoundToInt(goldDrop);
            }

            /// <summary>
            /// Gets the X.
            /// </summary>
            /// <returns>The X.</returns>
            public int GetXP(FTK_progressionTier.ID _override)
            {
                // Same steps as GetGold, using the XP multiplier and the XP tier.
                float xpDrop = (float)_xpdrop;
                xpDrop *= GameDefinition.Instance.m_XpMultiplier;

                GameStage gameStage;
                gameStage = GameDefinition.Instance.GetGameStage();
                if (gameStage)
                {
                    xpDrop += gameStage.GetXpReward(m_ScaledXpDrop, _override);
                }

                return FTKUtil.RoundToInt(xpDrop);
            }

            /// <summary>
            /// Gets the lore.
            /// </summary>
            /// <returns>The lore.</returns>
            public int GetLore(FTK_progressionTier.ID _override)
            {
                GameStage gameStage;
                gameStage = GameDefinition.Instance.GetGameStage();
                // Lore comes only from the stage's table for m_LoreDrop and _override; unlike gold
                // and XP there is no check for a missing stage here.
                return gameStage.GetLoreAmount(m_LoreDrop, _override);
            }

            /// <summary>
            /// Draws m_GuaranteedItems items without replacement, refilling the pool once it runs
            /// dry. For example, 3 draws from {A, B} give A and B in some order, then one more from
            /// a fresh copy of the pool. Locked items are dropped from the result, so it can be
            /// shorter than m_GuaranteedItems.
            /// </summary>
            List<FTK_itembase.ID> GetGuaranteedItems()
            {
                List<FTK_itembase.ID> adjustedDrop = new List<FTK_itembase.ID>();
                List<FTK_itembase.ID> guaranteedLoot = new List<FTK_itembase.ID>();

                // A zero count or an empty pool skips drawing and returns an empty list.
                if (m_GuaranteedItems > 0 && m_PossibleGuaranteedItems.Length > 0)
                {
                    for (int i = 0; i < m_GuaranteedItems; i++)
                    {
                        // Starts or refills the pool from the configured array once every entry of
                        // the previous copy has been drawn.
                        if (guaranteedLoot.Count == 0)
                        {
                            guaranteedLoot = new List<FTK_itembase.ID>(FTKUtil.ArrayToList(m_PossibleGuaranteedItems));
                        }

                        FTK_itembase.ID item = guaranteedLoot[UnityEngine.Random.Range(0, guaranteedLoot.Count)];
                        // Removes one occurrence, so an ID listed twice in the pool can be drawn
                        // twice within one pass.
                        guaranteedLoot.Remove(item);

                        // The locked item has already been taken out of the pool, so this draw
                        // produces nothing.
                        if (!FTK_itemsDB.GetDB().IsItemUnlocked(item))
                        {
                            continue;
                        }

                        adjustedDrop.Add(item);
                    }
                }

                return adjustedDrop;
            }

            /// <summary>
            /// Returns _specificitem only when the stage's item level lies within that item's level
            /// range, a chance roll passes and the item is unlocked; every other case gives None.
            /// </summary>
            FTK_itembase.ID GetSpecificItem()
            {
                if (_specificitem != FTK_itembase.ID.None)
                {
                    FTK_itembase itembase = null;
                    // IDs not found in the items database are looked up in the weapon stats
                    // database instead.
                    if (FTK_itemsDB.GetDB().IsContain(_specificitem))
                    {
                        itembase = FTK_itemsDB.GetDB().GetEntry(_specificitem);
                    }
                    else
                    {
                        itembase = FTK_weaponStats2DB.GetDB().GetEntry(_specificitem);
                    }

                    // Current stage item level, checked against the item's inclusive range
                    // [m_MinLevel, m_MaxLevel].
                    int compareLevel = GameDefinition.Instance.GetGameStage().GetItemLevel();
                    // The random roll comes last, so no roll is spent when the level check fails.
                    if (compareLevel >= itembase.m_MinLevel && compareLevel <= itembase.m_MaxLevel && UnityEngine.Random.value < _specificchance)
                    {
                        // An item that passes the roll but is locked still gives None.
                        if (!FTK_itemsDB.GetDB().IsItemUnlocked(_specificitem))
                        {
                            return FTK_itembase.ID.None;
                        }

                        return _specificitem;
                    }
                }

                return FTK_itembase.ID.None;
            }

            /// <summary>
            /// Builds _itemsToDrop weighted random items. First one object type per drop is taken
            /// from the shop category's shuffle source, then FTKHub picks an item of that type for
            /// the level and dungeon flag. Picks that come back as None are skipped, so the list
            /// can be shorter than requested.
            /// </summary>
            List<FTK_itembase.ID> GetBaseLootDrops(int _level, int _itemsToDrop, bool _endDungeon)
            {
                List<FTK_itembase.ObjectType> temp = new List<FTK_itembase.ObjectType>();
                List<FTK_itembase.ID> adjustedDrop = new List<FTK_itembase.ID>();

                // With no category, temp stays empty and the loop below adds nothing.
                if(m_DropCategoryA != TownManager.ShopType.None)
                {
                    for (int i = 0; i < _itemsToDrop; i++)
                    {
                        // The shuffle source is asked once per drop, before any item is picked.
                        temp.Add(GameLogic.Instance.m_TownManager.m_ShuffleDictionarys[m_DropCategoryA].GetShuffleDropType());
                    }
                }

                for (int i = 0; i < _itemsToDrop; i++)
                {
                    // Covers the no-category case, where every iteration is skipped.
                    if (temp.Count == 0)
                    {
                        continue;
                    }

                    int index = i;
                    if (index == temp.Count)
                    {
                        index = 0;
                    }

                    // Each type from temp is turned into one item ID at the requested level.
                    FTK_itembase.ID id = FTKHub.Instance.GetWeightedDropItem(temp[index], _level, _endDungeon);
                    if (id != FTK_itembase.ID.None)
                    {
                        adjustedDrop.Add(id);
                    }
                }

                return adjustedDrop;
            }


            /// <summary>
            /// Gets the loot items.
            /// </summary>
            /// <returns>The loot items.</returns>
            /// <param name="_level">Level.</param>
            /// <param name="_endDungeon">If set to <c>true</c> end dungeon.</param>

            public List<FTK_itembase.ID> GetLootItems(int _level, bool _endDungeon)
            {
                // Result order: guaranteed items, then always-drop items, then the rolled specific
                // item, then weighted base drops.
                List<FTK_itembase.ID> adjustedDrop = new List<FTK_itembase.ID>();

                adjustedDrop.AddRange(GetGuaranteedItems());

                // always dropped
                adjustedDrop.AddRange(FTKUtil.ArrayToList(m_AlwaysDropItems));

                // Counts how many of the _itemdropcount rolls succeed. This count is the budget
                // shared by the specific item and the base drops; guaranteed and always-drop items
                // don't use it.
                int itemsToDrop = 0;

                // Per-roll chance after difficulty scaling, e.g. 0.5 times 1.2 gives 0.6; a
                // product of 1 or more makes every roll succeed.
                float dropchance = _itemdropchance * GameFlow.Instance.GameDifficulty.m_LootDropChanceScale;
                for (int i = 0; i < _itemdropcount; i++)
                {
                    if (UnityEngine.Random.value < dropchance)
                    {
                        itemsToDrop++;
                    }
                }

                // The specific item is only tried when at least one roll succeeded, so an enemy
                // whose rolls all fail never drops it.
                if (itemsToDrop > 0)
                {
                    FTK_itembase.ID specificItem = GetSpecificItem();
                    if(specificItem != FTK_itembase.ID.None)
                    {
                        adjustedDrop.Add(specificItem);
                        // The specific item takes one rolled slot: with 2 successes and a passing
                        // specific item, only 1 base drop is made.
                        itemsToDrop--;
                    }
                }

                // Fills whatever budget is left with category-based drops.
                adjustedDrop.AddRange(GetBaseLootDrops(_level, itemsToDrop, _endDungeon));

                return adjustedDrop;
            }
        }

        /// <summary>
        /// Hand-set level that the Calc methods read; GetEnemyLevel and GetEnemyLevelDisplay fall
        /// back to it when no scale table exists for the enemy.
        /// </summary>
        [PropertyPage("Stats")]
        [PropertyPage("Info")]
        [PropertyPage("Drops")]
        [IntValFilter]
        public int m_EnemyLevel;

        [PropertyPage("Info")]
        public CharacterEventListener m_EnemyAsset;

        [PropertyPage("Info")]
        public RuntimeAnimatorController m_OverworldController;

        [PropertyPage("Info")]
        public EnemyRace[] m_RaceTypes;

        [PropertyPage("Crew")]
        [PropertyPage("Info")]
        [EnumFilter]
        public EnemyGroup m_Group;

        [PropertyPage("Info")]
        [EnumFilter]
        public EnemyArchType m_ArchType;

        [PropertyPage("Info")]
        public bool m_IsScourge;

        [PropertyPage("Info")]
        public bool m_IsBoss;

        /// <summary>
        /// ID string chosen from FTK_encounterDrawChanceDB entries, as named by the LookupString
        /// attribute.
        /// </summary>
        [PropertyPage("Spawning")]
        [LookupString(typeof(FTK_encounterDrawChanceDB), "m_ID", false)]
        public string m_Rarity;

        /// <summary>
        /// Defaults to day spawning on land; night, water and dungeon spawning are off unless set.
        /// </summary>
        [PropertyPage("Spawning")]
        public bool m_SpawnDay = true;

        [PropertyPage("Spawning")]
        public bool m_SpawnNight;

        [PropertyPage("Spawning")]
        public bool m_SpawnWater;

        [PropertyPage("Spawning")]
        public bool m_SpawnLand = true;

        [PropertyPage("Spawning")]
        public bool m_SpawnDungeon;

        [PropertyPage("Spawning")]
        [PropertyPage("Crew")]
        [PropertyPage("Info")]
        public EnemyCampType m_Camp;

        [PropertyPage("Spawning")]
        [PropertyPage("Crew")]
        [PropertyPage("Info")]
        public FTKDict_EnemyBoats.EnemyBoats m_Boat = FTKDict_EnemyBoats.EnemyBoats.None;

        [PropertyPage("Spawning")]
        [PropertyPage("Crew")]
        [PropertyPage("Info")]
        public bool m_DontUseCampName;

        [PropertyPage("Spawning")]
        public FTK_realm.ID[] m_RealmInclude;

        [PropertyPage("Spawning")]
        public FTK_realm.ID[] m_RealmExclude;

        /// <summary>
        /// Defaults to the Average decay time entry.
        /// </summary>
        [PropertyPage("Stats")]
        public FTK_hexDecayTime.ID m_DecayTime = FTK_hexDecayTime.ID.Average;

        [PropertyPage("Spawning")]
        public DestroyHex m_DestroyHex = DestroyHex.HalfDay;

        [PropertyPage("Stats")]
        public Weapon m_WeaponAsset;

        /// <summary>
        /// Fallback health; the Calculated attribute names CalcEnemyHP. GetHealthTotal replaces it
        /// with the scale table's value when one is cached.
        /// </summary>
        [PropertyPage("Stats")]
        [Calculated("CalcEnemyHP")]
        public int m_HealthTotal;

        /// <summary>
        /// Fallback physical defence; BaseDefPhys replaces it with the scale table's value when one
        /// is cached.
        /// </summary>
        [PropertyPage("Stats")]
        [Calculated("CalcEnemyDef")]
        public int m_BaseDefPhys;

        [PropertyPage("Stats")]
        [Calculated("CalcEnemyMagDef")]
        public int m_BaseDefMag;

        [PropertyPage("Stats")]
        [Calculated("CalcEnemyEvade")]
        public float m_EvadeRating;

        [PropertyPage("Stats")]
        [Calculated("CalcEnemyAwareMod")]
        public float m_AwarenessMod;

        [PropertyPage("Stats")]
        [Calculated("CalcEnemyCritChance")]
        public float m_ChanceToCrit;

        [PropertyPage("Stats")]
        [Calculated("CalcEnemyProfChance")]
        public float m_ChanceToProf;

        [PropertyPage("Stats")]
        public bool m_UseFirstProfAsReg;

        [PropertyPage("Stats")]
        [Calculated("CalcEnemySlots")]
        public int _slots;

        /// <summary>
        /// Fallback maximum damage; MaxDamage replaces it with the scale table's value when one is
        /// cached.
        /// </summary>
        [PropertyPage("Stats")]
        [Calculated("CalcEnemyDamage")]
        public float _maxdmg;

        [PropertyPage("Stats")]
        [Calculated("CalcEnemyAccuracy")]
        public float _accuracy;

        [PropertyPage("Stats")]
        [Calculated("CalcEnemyQuickness")]
        public float _quickness;

        /// <summary>
        /// Damage type set by hand; no Calc method derives it.
        /// </summary>
        [PropertyPage("Stats")]
        public FTK_weaponStats2.DamageType _dmgtype;

        //Immunities
        [PropertyPage("Immunity")]
        public bool m_ImmuneBleed;
        [PropertyPage("Immunity")]
        public bool m_ImmuneStun;
        [PropertyPage("Immunity")]
        public bool m_ImmuneIce;
        [PropertyPage("Immunity")]
        public bool m_ImmuneLightning;
        [PropertyPage("Immunity")]
        public bool m_ImmuneFire;
        [PropertyPage("Immunity")]
        public bool m_ImmuneDistract;
        [PropertyPage("Immunity")]
        public bool m_ImmuneWater;

        //Skills
        [PropertyPage("Skills")]
        public int m_ReflectDmg;
        [PropertyPage("Skills")]
        public bool m_NoFlee;
        [PropertyPage("Skills")]
        public bool m_Distract;
        [PropertyPage("Skills")]
        public bool m_Encourage;
        [PropertyPage("Skills")]
        public bool m_Evasive;
        [PropertyPage("Skills")]
        public bool m_Retaliates;
        [PropertyPage("Skills")]
        public bool m_SmartCurse;

        [PropertyPage("Crew")]
        public bool m_OverworldCrew;

        [PropertyPage("Crew")]
        public FTK_enemyCrew.ID m_CrewOverride = FTK_enemyCrew.ID.None;

        [PropertyPage("Crew")]
        public bool m_IncludeSelf;

        /// <summary>
        /// Drop settings; GetEnemyScale writes its gold and XP base amounts, so this must not be
        /// null for enemies that have a scale table.
        /// </summary>
        [PropertyPage("Drops")]
        public ItemDrops m_ItemDrops;

        [PropertyPage("Achievement")]
        [LookupString(typeof(FTK_achievementDB), "m_ID", true)]
        public string m_AchievementID;
        [PropertyPage("Achievement")]
        [LookupString(typeof(FTK_statisticDB), "m_ID", true)]
        public string[] m_KillStatIDs;

        //Pirates
        [PropertyPage("Pirate")]
        public bool m_IsPirate;
        [PropertyPage("CombatVisual")]
        public float m_MarkerOffsetX;
        [PropertyPage("CombatVisual")]
        public float m_MarkerOffsetZ;
        [PropertyPage("CombatVisual")]
        public float m_MarkerScale = 1;

        /// <summary>
        /// Cached scale table, filled lazily by GetEnemyScale and kept out of serialization. While
        /// it is null, stats come from the plain fields.
        /// </summary>
        [NonSerialized]
        FTK_enemyScale m_EnemyScale;

        /// <summary>
        /// Level override used only for scaled enemies; -1 means unset. SetLockedLevel can't store
        /// -1 because it clamps to zero or more.
        /// </summary>
        int m_LockedLevel = -1;

        /// <summary>
        /// True if any of the seven immunity flags is set.
        /// </summary>
        public bool HasImmunities()
        {
            return m_ImmuneBleed 
                || m_ImmuneStun 
                || m_ImmuneIce 
                || m_ImmuneLightning
                || m_ImmuneFire
                || m_ImmuneDistract
                || m_ImmuneWater;
        }

        /// <summary>
        /// Same check over bleed, stun, ice, lightning and fire only; distract and water immunities
        /// don't count here.
        /// </summary>
        public bool HasTutorialImmunities()
        {
            return m_ImmuneBleed
                || m_ImmuneStun
                || m_ImmuneIce
                || m_ImmuneLightning
                || m_ImmuneFire;
        }

        /// <summary>
        /// Only an explicit crew override counts; m_OverworldCrew and m_IncludeSelf play no part in
        /// this check.
        /// </summary>
        public bool HasCrew()
        {
            return (m_CrewOverride != FTK_enemyCrew.ID.None);
        }

        /// <summary>
        /// Returns _amount IDs. Without a crew override every entry is this enemy. With one, crew
        /// options are limited to members whose current level lies in [_minLvl, _maxLvl], and picks
        /// are random with replacement, so duplicates are expected. For example, _amount 3 with
        /// options {A, B} might give A, A, B.
        /// </summary>
        public List<ID> GetCrew(int _amount, int _minLvl, int _maxLvl)
        {
            List<ID> crewOptions = new List<ID>();
            List<ID> crew = new List<ID>();

            if (HasCrew())
            {
                foreach (ID crewMemeber in FTK_enemyCrewDB.GetDB().GetEntry(m_CrewOverride).m_CrewOptions)
                {
                    FTK_enemyCombat combat = FTK_enemyCombatDB.GetDB().GetEntry(crewMemeber);
                    // Each crew member's level is read live through GetEnemyLevel, so scaled
                    // members are filtered by the current stage level.
                    if(combat.GetEnemyLevel() >= _minLvl && combat.GetEnemyLevel() <= _maxLvl)
                        crewOptions.Add(crewMemeber);
                }

                // Adds this enemy once, even if its own level is outside the range, and doesn't
                // add it a second time if it already passed the filter.
                if (m_IncludeSelf && !crewOptions.Contains(GetEnum(m_ID)))
                {
                    crewOptions.Add(GetEnum(m_ID));
                }

                // When nothing fits the range, the error is logged and the crew falls back to
                // copies of this enemy instead of coming back empty.
                if (crewOptions.Count == 0)
                {
                    Debug.LogError("No crew options!");
                    for (int i = 0; i < _amount; i++)
                    {
                        crew.Add(GetEnum(m_ID));
                    }
                }
                else
                {
                    for (int i = 0; i < _amount; i++)
                    {
                        crew.Add(crewOptions[UnityEngine.Random.Range(0, crewOptions.Count)]);
                    }
                }
            }
            else
            {
                for (int i = 0; i < _amount; i++)
                {
                    crew.Add(GetEnum(m_ID));
                }
            }

            return crew;
        }

        /// <summary>
        /// Bosses and scourge enemies are never randomized, and neither is an enemy on the hang-man
        /// list while that haunt is active.
        /// </summary>
        public bool CanBeRandomized()
        {
            if(GameLogic.Instance.m_HauntManager.m_HangManEnemies.Contains(GetEnum(m_ID)) && HauntManager.IsHangManActive(false))
            {
                return false;
            }
            return !m_IsBoss && !m_IsScourge;
        }

        /// <summary>
        /// For Enemy Profiles "The level is skewed on purpose because by spawn level they re calculated crazy hight"
        /// </summary>
        /// <returns>The enemy level display.</returns>
        public int GetEnemyLevelDisplay()
        {
            // Called first so the scale table is cached before it is checked.
            GetEnemyScale();
            if (m_EnemyScale != null)
            {
                // Display level comes from the table's m_Level array, indexed by the level
                // GetEnemyLevel returns, so the displayed and internal levels can differ.
                return m_EnemyScale.m_Level[GetEnemyLevel()];
            }
            return m_EnemyLevel;
        }

        public void SetLockedLevel(int _value)
        {
            // Clamped to [0, m_MaxEnemyLevel], e.g. 99 with a maximum of 10 stores 10; the value
            // is also used as an array index by the scaled stat lookups.
            m_LockedLevel = Mathf.Clamp(_value, 0, GameFlow.Instance.m_MaxEnemyLevel);
        }

        public void ResetLockedLevel()
        {
            // Restores the sentinel, so GetEnemyLevel goes back to the stage's enemy scale level.
            m_LockedLevel = -1;
        }

        /// <summary>
        /// Gets the enemy level.
        /// </summary>
        /// <returns>The enemy level.</returns>
        public int GetEnemyLevel()
        {
            // Fills the cache first; a non-null cache decides whether the stage or m_EnemyLevel
            // supplies the level.
            GetEnemyScale();
            if (m_EnemyScale != null)
            {
                if (m_LockedLevel != -1)
                {
                    return m_LockedLevel;
                }
                // Without a lock, scaled enemies take their level from the current stage's
                // progression tier, not from m_EnemyLevel.
                return GameDefinition.Instance.GetGameStage().GetProgressionTierDB().m_EnemyScaleLevel;
            }
            return m_EnemyLevel;
        }

        /// <summary>
        /// Despite its void return, this loads the scale table for the enemy's ID once and then, on
        /// every call, refreshes m_ItemDrops' base gold and XP from the current game stage.
        /// </summary>
        public void GetEnemyScale()
        {
            if (m_EnemyScale == null)
            {
                // Looked up only while the cache is empty; if no table exists the lookup repeats
                // on later calls.
                m_EnemyScale = FTK_enemyScaleDB.GetEnemyScale(GetEnum(m_ID));
            }

            if (m_EnemyScale != null)
            {
                GameStage gameStage = GameDefinition.Instance.GetGameStage();

                // Overwrites the serialized base drops using the table's reward tiers with no tier
                // override, so GetGold and GetXP later add their own tiered amounts on top of
                // these.
                m_ItemDrops._golddrop = gameStage.GetGoldReward(m_EnemyScale.m_GoldReward, FTK_progressionTier.ID.None);
                m_ItemDrops._xpdrop = gameStage.GetXpReward(m_EnemyScale.m_XpReward, FTK_progressionTier.ID.None);
            }
        }

        /// <summary>
        /// Starts from the table or the field, adds the dungeon bonus, then applies the difficulty
        /// multiplier plus the per-chaos increase. For example, 40 HP with a 0.25 dungeon mod
        /// becomes 50; with multiplier 1.0, chaos 2 and 0.1 per chaos the result is 50 × 1.2 = 60.
        /// </summary>
        public int GetHealthTotal()
        {
            int hp = m_HealthTotal;

            // Only reads the cache; GetEnemyScale isn't called here, so the table must already be
            // loaded for the scaled value to be used.
            if (m_EnemyScale != null)
            {
                hp = m_EnemyScale.m_HealthTotal[GetEnemyLevel()];
            }

            CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();
            // Inside a dungeon the current point of interest is cast to MiniHexDungeon to read its
            // health modifier.
            if (cow.IsInDungeon())
            {
                MiniHexDungeon dungeon = (MiniHexDungeon)cow.GetPOI();
                // The dungeon bonus is rounded on its own before chaos scaling applies.
                hp += FTKUtil.RoundToInt(hp * dungeon.GetEnemyHealthDungeonMod());
            }

            //Chaos Level effect
            return FTKUtil.RoundToInt(hp * (GameFlow.Instance.GameDifficulty.m_EnemyHealthMultiplier + GameFlow.Instance.m_Chaos * GameFlow.Instance.GameDifficulty.m_EnemyHealthPerChaos));
        }

        /// <summary>
        /// Scaled physical defence at the current enemy level when the table is cached, otherwise
        /// the serialized field.
        /// </summary>
        public int BaseDefPhys
        {
            get
            {
                if (m_EnemyScale != null)
                {
                    return m_EnemyScale.m_BaseDefPhys[GetEnemyLevel()];
                }

                return m_BaseDefPhys;
            }
        }

        /// <summary>
        /// Scaled magic defence, chosen the same way as BaseDefPhys.
        /// </summary>
        public int BaseDefMag
        {
            get
            {
                if (m_EnemyScale != null)
                {
                    return m_EnemyScale.m_BaseDefMag[GetEnemyLevel()];
                }

                return m_BaseDefMag;
            }
        }

        /// <summary>
        /// Scaled maximum damage when the table is cached, otherwise _maxdmg.
        /// </summary>
        public float MaxDamage
        {
            get
            {
                if (m_EnemyScale != null)
                {
                    return m_EnemyScale.m_MaxDamage[GetEnemyLevel()];
                }

                return _maxdmg;
            }
        }

        /// <summary>
        /// Half the enemy level using integer division, clamped to [0, _cap]; level 7 with cap 2
        /// gives 3 and then 2.
        /// </summary>
        public int GetEnemyLootLevel(int _cap)
        {
            return Mathf.Clamp(GetEnemyLevel() / 2, 0, _cap);
        }

        #region CALCULATED STATS
        /// <summary>
        /// Editor default health by archetype and m_EnemyLevel; a Heavy enemy at level 3 gets 3 × 8
        /// + 16 = 40.
        /// </summary>
        public int CalcEnemyHP()
        {
            float hp = 0;

            switch (m_ArchType)
            {
                case EnemyArchType.Phys:
                    hp = (m_EnemyLevel * 4) + 12;
                    break;
                case EnemyArchType.Evade:
                    hp = (m_EnemyLevel * 4) + 11;
                    break;
                case EnemyArchType.Heavy:
                    hp = (m_EnemyLevel * 8) + 16;
                    break;
                case EnemyArchType.Magic:
                    hp = (m_EnemyLevel * 5) + 10;
                    break;
            }

            return (int)hp;
        }

        /// <summary>
        /// Only Phys enemies get physical defence, at twice the level; the other archetypes and
        /// None get 0.
        /// </summary>
        public int CalcEnemyDef()
        {
            float def = 0;

            switch (m_ArchType)
            {
                case EnemyArchType.Phys:
                    def = m_EnemyLevel * 2;
                    break;
                case EnemyArchType.Evade:
                    def = 0;
                    break;
                case EnemyArchType.Heavy:
                    def = 0;
                    break;
                case EnemyArchType.Magic:
                    def = 0;
                    break;
            }

            return (int)def;
        }

        /// <summary>
        /// Phys gets the level itself as magic defence and Magic gets twice the level; Evade, Heavy
        /// and None get 0.
        /// </summary>
        public int CalcEnemyMagDef()
        {
            float def = 0;

            switch (m_ArchType)
            {
                case EnemyArchType.Phys:
                    def = m_EnemyLevel;
                    break;
                case EnemyArchType.Evade:
                    def = 0;
                    break;
                case EnemyArchType.Heavy:
                    def = 0;
                    break;
                case EnemyArchType.Magic:
                    def = m_EnemyLevel * 2;
                    break;
            }

            return (int)def;
        }

        /// <summary>
        /// Evade is the only archetype whose value grows with level: level 5 gives 0.15 + 0.05 =
        /// 0.20.
        /// </summary>
        public float CalcEnemyEvade()
        {
            float eva = 0;

            switch (m_ArchType)
            {
                case EnemyArchType.Phys:
                    eva = 0.05f;
                    break;
                case EnemyArchType.Evade:
                    eva = 0.15f + (m_EnemyLevel * 0.01f);
                    break;
                case EnemyArchType.Heavy:
                    eva = 0;
                    break;
                case EnemyArchType.Magic:
                    eva = 0.06f;
                    break;
            }

            return eva;
        }

        /// <summary>
        /// Fixed value per archetype; every archetype but Evade gets a negative value, and None
        /// gets 0.
        /// </summary>
        public float CalcEnemyAwareMod()
        {
            float aware = 0;

            switch (m_ArchType)
            {
                case EnemyArchType.Phys:
                    aware = -0.3f;
                    break;
                case EnemyArchType.Evade:
                    aware = 0.2f;
                    break;
                case EnemyArchType.Heavy:
                    aware = -0.5f;
                    break;
                case EnemyArchType.Magic:
                    aware = -0.3f;
                    break;
            }

            return aware;
        }

        public float CalcEnemyCritChance()
        {
            float crt = 0;

            switch (m_ArchType)
            {
                case EnemyArchType.Phys:
                    crt = 0.05f;
                    break;
                case EnemyArchType.Evade:
                    crt = 0.15f;
                    break;
                case EnemyArchType.Heavy:
                    crt = 0;
                    break;
                case EnemyArchType.Magic:
                    crt = 0.05f;
                    break;
            }

            return crt;
        }

        public float CalcEnemyProfChance()
        {
            float prof = 0;

            switch (m_ArchType)
            {
                case EnemyArchType.Phys:
                    prof = 0.25f;
                    break;
                case EnemyArchType.Evade:
                    prof = 0.3f;
                    break;
                case EnemyArchType.Heavy:
                    prof = 0.3f;
                    break;
                case EnemyArchType.Magic:
                    prof = 0.8f;
                    break;
            }

            return prof;
        }

        /// <summary>
        /// Fixed slot count per archetype, from 3 to 5; None gets 0.
        /// </summary>
        public int CalcEnemySlots()
        {
            int slots = 0;

            switch (m_ArchType)
            {
                case EnemyArchType.Phys:
                    slots = 4;
                    break;
                case EnemyArchType.Evade:
                    slots = 3;
                    break;
                case EnemyArchType.Heavy:
                    slots = 5;
                    break;
                case EnemyArchType.Magic:
                    slots = 3;
                    break;
            }

            return slots;
        }

        /// <summary>
        /// Worked out as an int and widened to float on return; a Phys enemy at level 2 gets 2 × 4
        /// + 8 = 16.
        /// </summary>
        public float CalcEnemyDamage()
        {
            int dmg = 0;

            switch (m_ArchType)
            {
                case EnemyArchType.Phys:
                    dmg = m_EnemyLevel * 4 + 8;
                    break;
                case EnemyArchType.Evade:
                    dmg = m_EnemyLevel * 3 + 6;
                    break;
                case EnemyArchType.Heavy:
                    dmg = m_EnemyLevel * 5 + 10;
                    break;
                case EnemyArchType.Magic:
                    dmg = m_EnemyLevel * 3 + 7;
                    break;
            }

            return dmg;
        }

        public float CalcEnemyAccuracy()
        {
            float acc = 0;

            switch (m_ArchType)
            {
                case EnemyArchType.Phys:
                    acc = 0.9f;
                    break;
                case EnemyArchType.Evade:
                    acc = 0.92f;
                    break;
                case EnemyArchType.Heavy:
                    acc = 0.85f;
                    break;
                case EnemyArchType.Magic:
                    acc = 0.92f;
                    break;
            }

            return acc;
        }

        public float CalcEnemyQuickness()
        {
            float quick = 0;

            switch (m_ArchType)
            {
                case EnemyArchType.Phys:
                    quick = 0.7f;
                    break;
                case EnemyArchType.Evade:
                    quick = 0.8f;
                    break;
                case EnemyArchType.Heavy:
                    quick = 0.5f;
                    break;
                case EnemyArchType.Magic:
                    quick = 0.7f;
                    break;
            }

            return quick;
        }

        #endregion

        /// <summary>
        /// Case-insensitive name lookup into ID. An unknown name logs a warning and returns None. A
        /// null name also lands in the catch, since ArgumentNullException is an ArgumentException.
        /// A numeric string parses to that number even when no member has it.
        /// </summary>
        public static ID GetEnum(string _id)
        {
            try
            {
                return (ID)System.Enum.Parse(typeof(ID), _id, true);
            }
            catch (ArgumentException)
            {
                Debug.LogWarning(_id + "- not found in FTK_enemyCombat");
                return ID.None;
            }
        }

        public string GetEnemyDisplay()
        {
            // Looks up the "STR_" + m_ID key in the TextEnemy localization table.
            string test = FTKHub.Localized<Google2u.TextEnemy>("STR_" + m_ID);
            return test;
        }

        public string GetEnemyDescription()
        {
            // Same key pattern as GetEnemyDisplay, but from the description table.
            string test = FTKHub.Localized<Google2u.TextEnemyDescription>("STR_" + m_ID);
            return test;
        }

        /// <summary>
        /// Boss status wins over level; otherwise level 1 and up gives Normal, and level 0 or below
        /// gives Easy.
        /// </summary>
        public AudioManager.CombatLevel GetCombatMusicLevel()
        {
            if (m_IsBoss)
            {
                return AudioManager.CombatLevel.Boss;
            }

            if (GetEnemyLevel() >= 1)
            {
                return AudioManager.CombatLevel.Normal;
            }

            return AudioManager.CombatLevel.Easy;
        }

        /// <summary>
        /// Searches the weapon asset and its children, inactive ones included, and returns true
        /// only when a Weapon of firearm type is found; no weapon asset means false.
        /// </summary>
        public bool EnemyHasGun()
        {
            if (m_WeaponAsset)
            {
                Weapon weapon = m_WeaponAsset.GetComponentInChildren<Weapon>(true);
                if (weapon && weapon.m_WeaponType == Weapon.WeaponType.firearm)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
