/*
 * Places points of interest on each realm's hex map and spawns border mountain hexes. Awake fills
 * shuffled pools of sanctum, stone hero and haunt IDs. GenerateRealmPOIs then takes from those
 * pools realm by realm, so an ID used in one realm is gone for the next. The main dungeon and the
 * boss go in the story-quest hexes farthest from the realm's start town. Every other point of
 * interest goes on a hex chosen by GetPoiTargetFromList, which relaxes its clearance radius until
 * some hex qualifies.
 */
using GridEditor;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class HexGenerator : MonoBehaviour
{
	public GameObject m_BorderMountainPrefab;
	public GameObject m_WaterHexInfoPrefab;

    /// <summary>
    /// Set by the most recent Awake; Instance returns null until some HexGenerator has woken.
    /// </summary>
    private static HexGenerator gHexGenerator;
    /// <summary>
    /// These pools are filled once in Awake and shrink as GenerateRealmPOIs places entries. Nothing
    /// refills them, so later realms can run out.
    /// </summary>
    List<FTK_sanctumStats.ID> m_SanctumsToGenerate = new List<FTK_sanctumStats.ID>();
    List<FTK_stoneHero.ID> m_StoneHeroesToGenerate = new List<FTK_stoneHero.ID>();
    List<FTK_hauntStats.ID> m_HauntsToGenerate = new List<FTK_hauntStats.ID>();
    /// <summary>
    /// Records which special stone hero types have already been handed out, so each special type
    /// goes to at most one stone hero per instance.
    /// </summary>
    List<MiniHexStoneHero.StoneHeroType> m_StoneHeroTypesInGame = new List<MiniHexStoneHero.StoneHeroType>();

    public static HexGenerator Instance
    {
        get { return gHexGenerator; }
    }

    /// <summary>
    /// Registers the singleton and builds the three pools from their databases. Entries flagged
    /// m_Ignore are skipped.
    /// </summary>
    void Awake()
    {
        gHexGenerator = this;
        foreach(FTK_sanctumStats stat in FTK_sanctumStatsDB.GetDB().m_Array)
        {
            if (stat.m_Ignore)
                continue;
            // Sanctums with the Dungeon spawn option are left out of the pool, so they are never
            // placed on the overworld here.
            if (stat.m_Spawn == FTK_sanctumStats.SpawnOption.Dungeon)
                continue;
            m_SanctumsToGenerate.Add(FTK_sanctumStats.GetEnum(stat.m_ID));
        }

        foreach (FTK_stoneHero stat in FTK_stoneHeroDB.GetDB().m_Array)
        {
            if (stat.m_Ignore)
                continue;
            m_StoneHeroesToGenerate.Add(FTK_stoneHero.GetEnum(stat.m_ID));
        }

        foreach (FTK_hauntStats stat in FTK_hauntStatsDB.GetDB().m_Array)
        {
            if (stat.m_Ignore)
                continue;
            m_HauntsToGenerate.Add(FTK_hauntStats.GetEnum(stat.m_ID));
        }

        // Shuffling here fixes the order haunts are tried in later, because the haunt loop walks
        // m_HauntsToGenerate from index 0. Sanctums and stone heroes are also picked at random at
        // placement time.
        m_SanctumsToGenerate.Shuffle<FTK_sanctumStats.ID>();
        m_StoneHeroesToGenerate.Shuffle<FTK_stoneHero.ID>();
        m_HauntsToGenerate.Shuffle<FTK_hauntStats.ID>();
    }

    /// <summary>
    /// Only the first entry of the realm's m_TownHexes counts as the start town. It is matched by
    /// m_TownID against the realm's big hexes. Returns null when the realm has no town hexes or no
    /// big hex matches.
    /// </summary>
    private HexInfo GetStartTownHexInfo(FTK_realm.ID _realmID)
    {
        HexInfo[] TownHexes = FTK_realmDB.Get(_realmID).m_TownHexes;
        if (TownHexes.Length > 0)
        {
            var TownHexList = FTKUtil.ArrayToList<HexInfo>(TownHexes);
            HexInfo TownHex = null;
            foreach (HexInfo BigHex in GameLogic.Instance.m_BigHexInRealm[_realmID])
            {
                if (BigHex.m_TownID == TownHexList[0].m_TownID)
                {
                    TownHex = BigHex;
                    break;
                }
            }
            return TownHex;
        }
        return null;
    }

    /// <summary>
    /// Spawns all points of interest for one realm over the network. The order is main dungeon,
    /// boss, mini dungeons, alluring pools, stone tables, night markets, carnivals, cult devices,
    /// fairy fountains, gambling dens, sanctums, stone heroes and haunts. The main dungeon and boss
    /// come first because each one removes its hex from the story-quest queue. The next
    /// farthest-hex lookup then lands on a different hex.
    /// </summary>
    public void GenerateRealmPOIs(FTK_realm.ID _realm, int _fairyFountains, int _stoneTables, bool _allowedMainDungeon)
    {
        var realmProperties = GameDefinition.Instance.GetRealmProperties(_realm);
        List<HexLand> hexlist0 = GameLogic.Instance.m_HexInRealm[_realm];
        // A shuffled copy, so the realm's own hex list in GameLogic keeps its order.
        // GetPoiTargetFromList copies again, so choosing a hex does not remove it from hexlist1.
        List<HexLand> hexlist1 = new List<HexLand>(hexlist0);
        hexlist1.Shuffle<HexLand>();

        FTK_realm realmDB = FTK_realmDB.Get(_realm);
        FTK_realm.ID contReal = FTK_realm.GetEnum(realmDB.m_ID);
        int clearRadius = FTK_realmDB.GetDB().GetEntry(_realm).m_PoiClearRadius;
        // For water realms that are not ocean, Sea hexes are dropped from the candidates. Later
        // placements there then use the land hexes only.
        if (!realmDB.m_IsOcean && realmDB.m_IsWater)
        {
            var seaHexes = new List<HexLand>();
            foreach (HexLand hexLand in hexlist1 )
            {
                if(hexLand.m_Type == HexLand.Type.Sea)
                {
                    seaHexes.Add(hexLand);
                }
            }
            foreach (HexLand hexRemove in seaHexes)
            {
                hexlist1.Remove(hexRemove);
            }
        }
   
        {
            // Taking the main dungeon's hex out of m_StoryQuestRealmQueue matters. The lookup
            // before the boss then returns the next farthest hex instead of the same one.
            HexInfo furtherestHexInfo = GetFurtherestHexInfo(contReal);

            // main dungeon
            if (realmProperties.m_MainDungeon != FTK_dungeonEncounter.ID.None)
            {
                if (furtherestHexInfo == null)
                {
                    Debug.LogErrorFormat("Realm {0} has main dungeon, but no furtherestFromStartHexInfo", realmDB.m_ID);
                }
                else if (_allowedMainDungeon)
                {
                    // Only the hex lands inside the farthest big hex are candidates, which keeps
                    // the main dungeon in that exact hex.
                    GameLogic.Instance.m_StoryQuestRealmQueue[contReal].Remove(furtherestHexInfo);
                    var hexlist = FTKUtil.ArrayToList<HexLand>(furtherestHexInfo.m_HexLands);

                    // Main Dungeon can never be placed in a different biome hex
                    FTKHub.Instance.NetworkInstantisateMiniHex("MMdungeon",
                                                               GetPoiTargetFromList(hexlist, clearRadius, realmDB.m_IsOcean),
                                                               realmProperties.m_MainDungeon,
                                                               MiniHexDungeon.DungeonType.Main,
                                                                GameLogic.Instance.GetNextDungeonInstanceID(realmProperties.m_MainDungeon)
                                                              );
                }
            }

            // place boss enemy camp
            furtherestHexInfo = GetFurtherestHexInfo(contReal);
            if (realmProperties.m_BossEnemy != FTK_enemySet.ID.None)
            {
                HexLandID HexToSpawn;
                // For SeaKing the boss goes on the farthest hex's m_SpecialHexLand. That hex is
                // not removed from the story-quest queue.
                if (contReal == FTK_realm.ID.SeaKing)
                {
                    HexToSpawn = furtherestHexInfo.m_SpecialHexLand.GetHexLandID();
                }
                else
                {
                    // The farthest hex is removed from the queue before its hex lands are searched
                    // for a boss spot.
                    furtherestHexInfo = GetFurtherestHexInfo(contReal);
                    GameLogic.Instance.m_StoryQuestRealmQueue[contReal].Remove(furtherestHexInfo);
                    var hexlist = FTKUtil.ArrayToList<HexLand>(furtherestHexInfo.m_HexLands);
                    var hexlandGO = GetPoiTargetFromList(hexlist, clearRadius, realmDB.m_IsOcean);

                    HexToSpawn = hexlandGO.GetComponent<HexLand>().GetHexLandID();
                }

                FTK_enemyCombat.ID[] enemysetToSpawn = FTK_enemySetDB.Get(realmProperties.m_BossEnemy).GetEnemySet();
                // A one-enemy set is spawned as a single enemy hex and a larger set as a camp. In
                // both cases only the first enemy ID of the set is sent.
                string spawnEnemyFunc = enemysetToSpawn.Length == 1 ? "SpawnEnemyHex" : "SpawnEnemyCampHex";
                GameFlowMC.Instance.RPC(spawnEnemyFunc, HexToSpawn.m_BigIndex, HexToSpawn.m_SmallIndex, enemysetToSpawn[0].ToString());
            }

            // place all the mini dungeons
            for (int i = 0; i < realmProperties.m_MiniDungeons.Count; i++)
            {
                FTK_dungeonEncounter.ID miniDungeon = realmProperties.m_MiniDungeons[i];
                // Mini dungeons ignore the unlock checks used below and draw from the whole
                // filtered realm list, not a single big hex.
                FTKHub.Instance.NetworkInstantisateMiniHex("MMdungeon", 
                                                           GetPoiTargetFromList(hexlist1, clearRadius, realmDB.m_IsOcean),
                                                           miniDungeon,
                                                           MiniHexDungeon.DungeonType.Mini,
                                                           GameLogic.Instance.GetNextDungeonInstanceID(miniDungeon)
                                                          );
            }

            // place alluring pools
            if(realmProperties.m_HasAlluringPools && FTK_lorePoisDB.GetDB().IsPOIUnlocked(MiniHexInfo.MiniHexType.AlluringPool))
            {
                FTKHub.Instance.NetworkInstantisateMiniHex("alluringPool",
                                                           GetPoiTargetFromList(hexlist1, clearRadius, realmDB.m_IsOcean),
                                                           (object[])null
                                                          );
            }

            // place stone tables
            if(FTK_lorePoisDB.GetDB().IsUtilityUnlocked(FTK_utility.ID.StoneTable))
            {
                for (int i = 0; i < _stoneTables; i++)
                {
                    FTKHub.Instance.NetworkInstantisateMiniHex("MMutility",
                                                               GetPoiTargetFromList(hexlist1, clearRadius, realmDB.m_IsOcean),
                                                               FTK_utility.ID.StoneTable
                                                              );
                }
            }

            // place nightmarkets
            if (FTK_lorePoisDB.GetDB().IsUtilityUnlocked(FTK_utility.ID.NightMarket))
            {
                for (int i = 0; i < realmProperties.m_NightMarkets; i++)
                {
                    FTKHub.Instance.NetworkInstantisateMiniHex("MMutility",
                                                               GetPoiTargetFromList(hexlist1, clearRadius, realmDB.m_IsOcean),
                                                               FTK_utility.ID.NightMarket
                                                              );
                }
            }

            // place carnivals
            if(FTK_miniEncounterDB.GetDB().IsMiniEncounterUnlocked(FTK_miniEncounter.ID.DarkCarnival, true))
            {
                for (int i = 0; i < realmProperties.m_DarkCarnivals; i++)
                {
                    // The carnival, cult device, fairy fountain and gambling den loops all go
                    // through the SpawnMiniEncounterHex RPC. They pass the parent and child
                    // indices of the chosen hex land, a fixed numeric argument, true, and a
                    // per-type value for the last argument.
                    GameObject target = GetPoiTargetFromList(hexlist1, clearRadius, realmDB.m_IsOcean);
                    HexLand targetHexLand = target.GetComponent<HexLand>();
                    GameFlowMC.Instance.RPC("SpawnMiniEncounterHex", 
                                            targetHexLand.m_ParentIndex, 
                                            targetHexLand.m_Index, 
                                            23, 
                                            true,
                                            false
                                           );
                }
            }

            // place cult device
            for (int i = 0; i < realmProperties.m_CultDevices; i++)
            {
                GameObject target = GetPoiTargetFromList(hexlist1, clearRadius, realmDB.m_IsOcean);
                HexLand targetHexLand = target.GetComponent<HexLand>();
                GameFlowMC.Instance.RPC("SpawnMiniEncounterHex", 
                                        targetHexLand.m_ParentIndex, 
                                        targetHexLand.m_Index, 
                                        13, 
                                        true,
                                        GameDefinition.Instance.m_HideCultDevices
                                       );
            }

            // place fairy fountains
            for (int i = 0; i < _fairyFountains; i++)
            {
                GameObject target = GetPoiTargetFromList(hexlist1, clearRadius, realmDB.m_IsOcean);
                HexLand targetHexLand = target.GetComponent<HexLand>();
                GameFlowMC.Instance.RPC("SpawnMiniEncounterHex", 
                                        targetHexLand.m_ParentIndex, 
                                        targetHexLand.m_Index, 
                                        97, 
                                        true,
                                        GameDefinition.Instance.m_HideFairyFountain
                                       );
            }

            // place gambling dens
            if (FTK_miniEncounterDB.GetDB().IsMiniEncounterUnlocked(FTK_miniEncounter.ID.GamblingDen, true))
            {
                for (int i = 0; i < realmProperties.m_GamblingDens; i++)
                {
                    GameObject target = GetPoiTargetFromList(hexlist1, clearRadius, realmDB.m_IsOcean);
                    HexLand targetHexLand = target.GetComponent<HexLand>();
                    GameFlowMC.Instance.RPC("SpawnMiniEncounterHex", 
                                            targetHexLand.m_ParentIndex, 
                                            targetHexLand.m_Index, 
                                            37, 
                                            true, 
                                            true
                                           );
                }
            }

            // place sanctums
            for (int i = 0; i < realmProperties.m_Sanctums; ++i)
            {
                // An empty pool ends sanctum placement for this realm with a log message instead
                // of an error. The remaining count is simply not placed.
                if (m_SanctumsToGenerate.Count == 0)
                {
                    Debug.Log("Not enough Sanctums to generate");
                    break;
                }
                // Picks at random from what is left and removes it, so no sanctum type is placed
                // twice while this instance lives.
                FTK_sanctumStats.ID sanctumType = m_SanctumsToGenerate[UnityEngine.Random.Range(0, m_SanctumsToGenerate.Count)];
                m_SanctumsToGenerate.Remove(sanctumType);

                // The grand flag depends only on whether that sanctum type is unlocked in the lore
                // database.
                bool isGrandSanctum = FTK_lorePoisDB.GetDB().IsGrandSanctumTypeUnlocked(sanctumType);

                FTKHub.Instance.NetworkInstantisateMiniHex("MMsanctum",
                                                           GetPoiTargetFromList(hexlist1, clearRadius, realmDB.m_IsOcean),
                                                           sanctumType,
                                                           isGrandSanctum
                                                          );
            }

            // place stone heroes
            for (int i = 0; i < realmProperties.m_StoneHeroes; ++i)
            {
                if (m_StoneHeroesToGenerate.Count == 0)
                {
                    Debug.Log("Not enough Stone Heroes to generate");
                    break;
                }
                FTK_stoneHero.ID sanctumType = m_StoneHeroesToGenerate[UnityEngine.Random.Range(0, m_StoneHeroesToGenerate.Count)];
                m_StoneHeroesToGenerate.Remove(sanctumType);

                MiniHexStoneHero.StoneHeroType specialType = MiniHexStoneHero.StoneHeroType.StoneHeroRegular;
                // Tries enum values 1, 2 and 3 in order and takes the first that is unlocked and
                // not yet used. For example, with types 1 and 3 unlocked, the first stone hero
                // gets 1, the second gets 3, and every later one stays StoneHeroRegular.
                for(int k = 1; k<4; k ++)
                {
                    MiniHexStoneHero.StoneHeroType stoneHeroType = (MiniHexStoneHero.StoneHeroType)k;
                    if(FTK_lorePoisDB.GetDB().IsStoneHeroTypeUnlocked(stoneHeroType))
                    {
                        if(!m_StoneHeroTypesInGame.Contains(stoneHeroType))
                        {
                            specialType = stoneHeroType;
                            m_StoneHeroTypesInGame.Add(stoneHeroType);
                            break;
                        }
                    }
                }

                FTKHub.Instance.NetworkInstantisateMiniHex("MMstonehero",
                                                           GetPoiTargetFromList(hexlist1, clearRadius, realmDB.m_IsOcean),
                                                           sanctumType,
                                                           specialType
                                                          );
            }

            // place Haunts
            for (int i = 0; i < realmProperties.m_Haunts; ++i)
            {
                if (m_HauntsToGenerate.Count == 0)
                {
                    Debug.Log("Not enough Haunts to generate");
                    break;
                }

                // Scans the shuffled pool in order for the first haunt whose realm include and
                // exclude lists allow this realm. If none qualifies, this pass places nothing, and
                // the outer loop repeats the same fruitless scan for its remaining count.
                for (int k = 0; k < m_HauntsToGenerate.Count; ++k)
                {
                    FTK_hauntStats.ID hauntID = m_HauntsToGenerate[k];
                    FTK_hauntStats hauntStat = FTK_hauntStatsDB.Get(hauntID);
                    if (GameLogic.Instance.IsValidInRealm(_realm, hauntStat.m_RealmInclude, hauntStat.m_RealmExclude))
                    {
                        // Removing during the scan is fine only because the loop breaks right
                        // after it.
                        m_HauntsToGenerate.Remove(hauntID);
                        FTKHub.Instance.NetworkInstantisateMiniHex("MMhaunt",
                                                                   GetPoiTargetFromList(hexlist1, clearRadius, realmDB.m_IsOcean),
                                                                   hauntID
                                                                  );
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the story-quest hex whose transform lies farthest, by straight-line distance, from
    /// the start town hex.
    /// </summary>
    private HexInfo GetFurtherestHexInfo(FTK_realm.ID _realmID)
    {
        HexInfo startTownHexInfo = GetStartTownHexInfo(_realmID);

        HexInfo furtherestHexInfo = startTownHexInfo;   //Start Town HexInfo
        // The distance starts at zero, so if every queued hex sits at the start town's position,
        // or the queue is empty, the start town itself is returned.
        float distance = 0.0f;
        if (startTownHexInfo)
        {
            foreach (HexInfo hexInfo in GameLogic.Instance.m_StoryQuestRealmQueue[_realmID])
            {
                float dist = (hexInfo.transform.position - startTownHexInfo.transform.position).magnitude;
                if (dist > distance)
                {
                    distance = dist;
                    furtherestHexInfo = hexInfo;
                }
            }
        }
        else if (GameLogic.Instance.m_StoryQuestRealmQueue[_realmID].Count == 1)
        {
            // Without a start town, a result exists only when the queue holds exactly one hex.
            // Otherwise the null start town hex is returned.
            furtherestHexInfo = GameLogic.Instance.m_StoryQuestRealmQueue[_realmID][0];
        }

        return furtherestHexInfo;
    }

    /// <summary>
    /// Picks a random hex land that passes IsGoodPoiHex for the given clearance radius and terrain.
    /// Sea is required when _water is true, Land otherwise. The radius is lowered by one each time
    /// no hex passes, down to zero. For example, a radius of 2 tries 2, then 1, then 0 before
    /// giving up.
    /// </summary>
    public GameObject GetPoiTargetFromList(List<HexLand> _hexlist0, int _clearRadius, bool _water, bool _ignoreBlocked = true, bool _ignoreBoundary = true)
    {
        // The caller's list is copied and reshuffled, so repeated calls with the same list give
        // independent random picks and leave that list unchanged.
        List<HexLand> hexlist1 = new List<HexLand>(_hexlist0);
        hexlist1.Shuffle<HexLand>();

        GameObject target = null;
        HexLand hexLand = null;
        do
        {
            int i = 0;
            // The empty loop body is intended: the loop only advances i to the first hex land that
            // passes the check.
            for (; i < hexlist1.Count && (hexLand = hexlist1[i]) && !hexLand.IsGoodPoiHex(_clearRadius, _water ? HexLand.Type.Sea : HexLand.Type.Land, _ignoreBlocked, _ignoreBoundary); ++i) { }

            if (i < hexlist1.Count)
            {
                hexLand = hexlist1[i];
                target = hexLand.gameObject;
                break;
            }

            // A negative starting radius still gets one pass at that value, because the loop tests
            // the radius after the body runs.
            _clearRadius--;
        } while (_clearRadius >= 0);

        // Returns null when nothing qualified even at radius zero. The error names the realm of
        // the first hex, and an empty input list returns null without logging.
        if (!target && hexlist1.Count > 0)
        {
            Debug.LogError("Could not find Hex Target in " + hexlist1[0].m_HexInfo.m_Realm.ToString());
        }

        return target;
    }

	public void SpawnBorderHex(Vector3 _pos, float _rotY)
	{
        // Uses the prefab from the static Instance rather than this object, and rotates only about
        // the Y axis.
        GameObject newHex = (GameObject)Instantiate(Instance.m_BorderMountainPrefab, _pos, Quaternion.Euler(0, _rotY, 0));
        HexInfo hexInfo = newHex.GetComponent<HexInfo>();
        // PostAwake is called by hand once the spawned hex exists, so its HexInfo finishes setting
        // up before spawning continues.
        hexInfo.PostAwake();
    }

    public void SpawnAllBorderHex(Vector3[] _borderPos, float[] _borderRot)
    {
        // Positions and rotations are paired by index. _borderRot must be at least as long as
        // _borderPos.
        for(int i = 0; i < _borderPos.Length; i ++)
        {
            SpawnBorderHex(_borderPos[i], _borderRot[i]);
        }
    }
}
