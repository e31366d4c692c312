using UnityEngine;
using System.Collections.Generic;
using FullInspector;
using GridEditor;

/// <summary>
/// Per-dungeon data: the room list for each floor, how each floor's difficulty is derived, and how
/// an infinite dungeon maps floor numbers back onto its defined levels.
/// </summary>
[System.Serializable]
public class DungeonDefinition
{
    public bool m_Locked = false;
    public bool m_Hidden = false;

    [System.Serializable]
    [FTKMakerListEntryName("Level", false)]
    public class DungeonLevel
    {
        public bool m_IsShuffle;

        /// <summary>
        /// FullInspector looks up the IsShuffle method by this name, so renaming IsShuffle means
        /// updating both strings.
        /// </summary>
        [InspectorShowIf("IsShuffle")]
        public int m_ShuffleStart;
        [InspectorShowIf("IsShuffle")]
        public int m_ShuffleEnd = 1;
        public List<RoomDef.Base> m_DungeonRooms;

        public FTK_Message.ID  m_StairMessageID = FTK_Message.ID.None;


        #region Dungeon Definition Inspector Property Drawers


        bool IsShuffle()
        {
            return m_IsShuffle == true;
        }
        #endregion

        /// <summary>
        /// Builds one floor. It always returns exactly one RoomInfo per listed room, in final
        /// order, because a disallowed room is replaced rather than dropped.
        /// </summary>
        public List<MiniHexDungeon.RoomInfo> GenerateLevel(GameDefinition _gdef, MiniHexDungeon _dungeon, RoomDef.RoomsSoFar _randomSoFar, int _diff, int _lvl, FTKRandom _rand)
        {
            Debug.Log("Generating Dungeon Level: " + _lvl);
            List<MiniHexDungeon.RoomInfo> info = new List<MiniHexDungeon.RoomInfo>();
            List<RoomDef.Base> rooms = null;

            if (m_IsShuffle == true)
            {
                rooms = new List<RoomDef.Base>();
                List<RoomDef.Base> sh = new List<RoomDef.Base>();
                // Rooms before m_ShuffleStart and after m_ShuffleEnd keep their places, and the
                // shuffled range includes both ends. E.g. 6 rooms, start 1, end 3: room 0 stays
                // put, rooms 1-3 are shuffled, rooms 4-5 stay put. m_ShuffleEnd must be below
                // m_DungeonRooms.Count.
                for (int i = 0; i < m_ShuffleStart; i++) { rooms.Add(m_DungeonRooms[i]); }
                for (int i = m_ShuffleStart; i <= m_ShuffleEnd; i++) { sh.Add(m_DungeonRooms[i]); }
                // _rand is shared with the AddRoom calls below, so keeping the shuffle ahead of
                // them keeps a given seed producing the same floor.
                FTKUtil.Shuffle(sh, _rand);
                rooms.AddRange(sh);
                for (int i = m_ShuffleEnd + 1; i < m_DungeonRooms.Count; i++) { rooms.Add(m_DungeonRooms[i]); }
            }
            else
            {
                // Copied so both branches hand the loop a list of its own.
                rooms = new List<RoomDef.Base>(m_DungeonRooms);
            }

            foreach (RoomDef.Base rm in rooms)
            {
                if (rm.IsAllowed(_gdef, _dungeon, _lvl) == true)
                {
                    info.Add(rm.AddRoom(_gdef, _dungeon, _randomSoFar, _diff, _lvl, _rand));
                }
                else
                {
                    // The replacement is added without an IsAllowed check of its own.
                    RoomDef.Base tmp = rm.GetReplacement(_gdef, _dungeon, _randomSoFar);
                    info.Add(tmp.AddRoom(_gdef, _dungeon, _randomSoFar, _diff, _lvl, _rand));
                }
            }
            return info;
        }
    }

    [FTKMakerListEntryName("Level", false)]
    public List<DungeonLevel> m_DungeonLevels;

    public class AddEnemyHealthPercent
    {
        public int m_StartLevel;
        public float m_AddPercent;

        /// <summary>
        /// The bonus grows by m_AddPercent per level from m_StartLevel on, and the start level
        /// itself counts. E.g. start 3, add 0.1: level 2 gives 0, level 3 gives 0.1, level 5 gives
        /// 0.3.
        /// </summary>
        public float GetEnemyHealthMod(int _lvl)
        {
            if (_lvl >= m_StartLevel)
            {
                return (Mathf.Abs(m_StartLevel - _lvl) + 1) * m_AddPercent;
            }
            return 0.0f;
        }
    }
    public AddEnemyHealthPercent m_AddEnemyHealthPercent = new AddEnemyHealthPercent();

    public float m_MimicChance = 0.35f;

    public List<int> m_InstanceDifficultyLookup = new List<int>();
    public List<FTK_enemySet.ID> m_InstanceBossEnemyLookup = new List<FTK_enemySet.ID>();
    public List<FTK_enemySet.ID> m_EnemySchedule = new List<FTK_enemySet.ID>();
    public Dictionary<int, string> m_DioramaOverride = new Dictionary<int, string>();
    public Dictionary<int, string> m_LocationDisplayOverride = new Dictionary<int, string>();

    #region Dungeon Definition Inspector Property Drawers
    public bool m_AllowAllEnemies = false;

    private bool UseOverride
    {
        get { return m_StartDifficulty == StartDungeonDifficulty.Override; }
    }
    private bool UseProgression
    {
        get { return m_StartDifficulty == StartDungeonDifficulty.Progression; }
    }

    private bool UseExplicit
    {
        get { return m_StartDifficulty == StartDungeonDifficulty.Explicit; }
    }

    [InspectorTooltip("Use supplied difficulty value or default to progression tier values")]
    public StartDungeonDifficulty m_StartDifficulty;

    [InspectorTooltip("The starting difficulty for the dungeon")]
    [InspectorShowIf("UseOverride")]
    public int m_StartDifficultyLevel = 1;

    public enum DungeonLevelUp
    {
        None,
        Table
    }

    [InspectorTooltip("Should remaining dungeons of type level up upon completion?")]
    [InspectorShowIf("UseOverride")]
    public DungeonLevelUp m_LevelUpMethod;

    [InspectorTooltip("Exact values for each floor of dungeon. Index should match the depth value. Base zero, depth of 3 would have 4 entries")]
    [InspectorShowIf("UseExplicit")]
    public int[] m_ExplicitTable;






    #endregion


    public enum StartDungeonDifficulty
    {
        Progression,
        Override,
        Explicit,
        InstanceLookup
    }

    /// <summary>
    /// for infinite dungeons
    /// this class defines how the dungeon levels "wrap" around.  For instance, if an infinite dungeon has a
    /// the first ten levels defined, I dont want the player shooting up to crazy level.  So I can say that levels
    /// 7-10 should only be used for generation.  So to the player they will see levels 1-6,7,8,9,10,7,8,9,10........ etc.
    /// </summary>
    public class DungeonLevelLoop
    {
        //the start index relative to the all level defines.  0 based
        public int m_StartLevelIndex;                                                                 
                                                                                                      //the end index.
        public int m_EndLevelIndex;

        //how many times should the loop repeat.  If set to -1 means it will repeat an infinite amount of times.
        public int m_RepeatCount;

        //calculate how many levels need to be generated.  Starting at m_StartLevelIndex to m_EndLevelIndex inclusive
        public int GetNumLevelToGenerate()
        {
            // Inclusive span: indices 6 to 9 give 4.
            return m_EndLevelIndex - m_StartLevelIndex + 1;
        }
    }

    public List<DungeonLevelLoop> m_DungeonLevelLoop = new List<DungeonLevelLoop>();

    public bool m_IsInfinite = false;
    private bool IsInfinite()
    {
        return m_IsInfinite == true;
    }

    #region Dungeon Definition Functions

    //Changed from TempDungeonType since all dungeons and encounters now share the same space in the database
    public int GetDifficulty(FTK_dungeonEncounter.ID _id, MiniHexDungeon.DungeonType _type, FTK_realm.ID _realm, int _level, int _instanceID)
    {
        // Cases not handled below, such as an unknown level-up method or an empty explicit table,
        // fall through to the final return 1.
        if( m_StartDifficulty == StartDungeonDifficulty.Progression)
        {
            return GetStartDifficulty(_id, _type, _realm, _level, _instanceID);
        }
        else if( m_StartDifficulty == StartDungeonDifficulty.Override)
        {
            switch(m_LevelUpMethod)
            {
                case DungeonLevelUp.None:
                    return GetStartDifficulty(_id, _type, _realm, _level, _instanceID);
                case DungeonLevelUp.Table:
                    return GetDifficultyLevelUpTable(_id, _type, _realm, _level, _instanceID);
                default:
                    break;
            }
        }
        else if( m_StartDifficulty == StartDungeonDifficulty.Explicit)
        {
            // Past the end of the table, each extra level adds 1 to the last entry. E.g. table
            // {2,4,5} at level 4: last index 2, offset 2, result 7. Explicit values are returned
            // without the 1..m_MaxEnemyLevel clamp the other modes apply.
            if( _level >= m_ExplicitTable.Length )
            {
                if(m_ExplicitTable.Length > 0)
                {
                    int maxLevel = m_ExplicitTable.Length-1;
                    int diffOffset = Mathf.Max(_level - maxLevel, 0);
                    return m_ExplicitTable[maxLevel] + diffOffset; //easy overflow case
                }
                else
                {
                    Debug.Log("Bad explicit dungeon level request (" + _id + ")! Check code!");
                }
                
            }                
            else
            {
                return m_ExplicitTable[_level];
            }
        }
        else if( m_StartDifficulty == StartDungeonDifficulty.InstanceLookup)
        {
            return GetStartDifficulty(_id, _type, _realm, _level, _instanceID);
        }

        return 1;
    }

    /// <summary>
    /// Start difficulty plus a bonus looked up from how many dungeons of this type were cleared,
    /// clamped to 1..m_MaxEnemyLevel. Only Main, Mini and SeaCave have clear counts, so other
    /// types, or missing game data, get no bonus.
    /// </summary>
    int GetDifficultyLevelUpTable(FTK_dungeonEncounter.ID _id, MiniHexDungeon.DungeonType _type, FTK_realm.ID _realm, int _level, int _instanceID)
    {
        GameDefinition gdef = GameDefinition.Instance;
        GameDefinition.Data def = GameDefinition.Instance.m_GameDefData;
        int diff = GetStartDifficulty(_id, _type, _realm, _level, _instanceID);
        int dungeonCleared = 0;
        if (GameDefinition.Instance.m_GameDefData != null)
        {
            switch (_type)
            {
                case MiniHexDungeon.DungeonType.Main:
                    dungeonCleared = def.m_MainDungeonCleared;
                    break;
                case MiniHexDungeon.DungeonType.Mini:
                    dungeonCleared = def.m_MiniDungeonCleared;
                    break;
                case MiniHexDungeon.DungeonType.SeaCave:
                    dungeonCleared = def.m_SeaCaveCleared;
                    break;
            }
        }

        if (dungeonCleared == 0)
        {
            //Skip Leveling!
            return diff;
        }


        int lvlUp = 0;
        int fin = 0;
        List<int> list = null;

        if (gdef.m_DungeonTypeLvlUp.ContainsKey(_type))
        {
            list = gdef.m_DungeonTypeLvlUp[_type];
        }

        if (list == null || list.Count == 0)
        {
            Debug.Log("Dungeon specified to use Level Up Table but not type data exists in dictionary.");
            // With no table, each clear adds one level: 2 clears give +3.
            lvlUp = dungeonCleared + 1; //+1 so we have some default progression
        }
        else
        {
            // The clear count indexes the table, capped at its last entry. Past the end, the bonus
            // stays at the last entry plus 1 and stops growing. E.g. table {0,1,3} with 5 clears:
            // 3 + 1 = 4, so a start difficulty of 2 becomes 6 before clamping.
            lvlUp = list[Mathf.Min(dungeonCleared, list.Count - 1)];
            if (dungeonCleared >= list.Count)
            {
                lvlUp += 1;//+1 so we have some default progression              
            }
        }

        fin = diff + lvlUp;
        return Mathf.Clamp(fin, 1, GameFlow.Instance.m_MaxEnemyLevel);
    }

    /// <summary>
    /// Base difficulty for the mode plus the floor index _level, clamped to 1..m_MaxEnemyLevel.
    /// Explicit mode sets no base here, so it yields _level alone, at least 1.
    /// </summary>
    int GetStartDifficulty(FTK_dungeonEncounter.ID _id, MiniHexDungeon.DungeonType _type, FTK_realm.ID _realm, int _level, int _instanceID)
    {
        int diff = 0;

        if (m_StartDifficulty == StartDungeonDifficulty.Progression)
        {
            GameStage _stage = GameDefinition.Instance.GetRealmStage(_realm);
            FTK_progressionTier.ID pType = _stage.GetCurrentProgressionTier();
            // With no current tier, the base stays 0 and only _level counts.
            if (pType != FTK_progressionTier.ID.None)
            {
                switch (_type)
                {
                    case MiniHexDungeon.DungeonType.Main:
                        diff = FTK_progressionTierDB.Get(pType).m_MainDungeonDifficulty;
                        break;
                    case MiniHexDungeon.DungeonType.Mini:
                        diff = FTK_progressionTierDB.Get(pType).m_MiniDungeonDifficulty;
                        break;
                    case MiniHexDungeon.DungeonType.SeaCave:
                        diff = FTK_progressionTierDB.Get(pType).m_SeaCaveDifficulty;
                        break;
                }
            }
        }
        else if (m_StartDifficulty == StartDungeonDifficulty.Override)
        {
            diff = m_StartDifficultyLevel;
        }
        else if( m_StartDifficulty == StartDungeonDifficulty.InstanceLookup )
        {
            // Instances past the end of the table reuse its last entry. An empty table gives -1
            // here and falls back to the base level alone.
            _instanceID = Mathf.Min( _instanceID, m_InstanceDifficultyLookup.Count - 1 );
            if (_instanceID == -1)
            {
                Debug.LogError("Instance lookup table not defined");
                diff = m_StartDifficultyLevel;
            }
            else
            {
                diff = m_StartDifficultyLevel + m_InstanceDifficultyLookup[_instanceID];
            }
        }


        // E.g. Override with m_StartDifficultyLevel 3 on floor 2 gives 5.
        diff += _level;
        diff = Mathf.Clamp(diff, 1, GameFlow.Instance.m_MaxEnemyLevel);
        
        return diff;
    }
    /// <summary>
    /// Quick function to get the actual level if only passed an index
    /// </summary>
    /// <param name="_dungeonLevel"> index of the dungeon level</param>
    /// <returns></returns>
    public int GetDefinitionLevel(int _dungeonLevel)
    {
        // Returns an index into m_DungeonLevels, or -1 when no loop covers that floor of an
        // infinite dungeon.
        DungeonLevelLoop _dll;
        return GetDungeonLevelLoop(_dungeonLevel, out _dll);//need to pass in the correct dungeon level
    }
    #endregion

    #region Dungeon Defintion Functions

    /// <summary>
    /// Very simple function.  Uses a collection of levels defined in the levels list.  These values can get
    /// wrapped around by use of the macro moves in the dungeon level loop by setting the repeat count.  This can
    /// be thought of as an inner loop around iteration...  You can think of this as the outer loop.
    /// 
    /// Example (m_IsInfite = true)
    /// 
    /// level 1-3 (index 0-2)
    /// 
    /// level loop start 1-3 (index 0-2)
    /// repeat 1, means that the range of 1-3 levels will be repeated 1 time.  so it will repeated by
    /// the values of (1,  2,  3,  1,  2,  3)  level displayed
    ///   \________repeat______/
    ///       0   1   2   0   1  (_levelIndex)
    /// </summary>
    /// <param name="_levelIndex"></param>
    public int GetDungeonLevelLoop(int _levelIndex, out DungeonLevelLoop _dll)
    {
        // Loops are consumed in list order as back-to-back segments starting at floor 0. A finite
        // loop covers span × (repeat + 1) floors, and any loop listed after an infinite one is
        // never reached. Floors before a loop's range must themselves be listed as a loop with
        // repeat 0.
        if(m_IsInfinite == true)
        {
            int currLevel = _levelIndex + 1;
            _dll = null;

            foreach (DungeonLevelLoop _loop in m_DungeonLevelLoop)
            {
                // Reduces currLevel into 1..span, then maps it into the range. E.g. range 6-9
                // (span 4) with currLevel 11: 11 → 7 → 3, returning 6 + 3 - 1 = 8. Requires
                // m_EndLevelIndex >= m_StartLevelIndex.
                if (_loop.m_RepeatCount == -1)//repeat an infinite amount of times
                {
                    //so I dont have to send so much to the reduce
                    while (currLevel - _loop.GetNumLevelToGenerate() > 0)
                    {
                        currLevel -= _loop.GetNumLevelToGenerate();
                    }
                    _dll = _loop;
                    return _loop.m_StartLevelIndex + currLevel - 1;//we actually wanna go back to the correct -1
                }
                else//there is going to be an ending at this point.
                {
                    int numLevelsToGen = 0;
                    numLevelsToGen = _loop.GetNumLevelToGenerate() * (_loop.m_RepeatCount + 1);//add 1 because generate once and then repeat
                    // When this loop does not reach the floor, the remainder carries over to the
                    // next loop.
                    currLevel = currLevel - numLevelsToGen;
                    if (currLevel <= 0)
                    {
                        _dll = _loop;
                        // Adding numLevelsToGen back restores the 1-based position inside this
                        // loop. E.g. range 0-2, repeat 1 (6 floors), _levelIndex 4: currLevel 5 -
                        // 6 = -1, and (-1 + 6 - 1) % 3 = 1.
                        return _loop.m_StartLevelIndex + (currLevel + numLevelsToGen - 1) % _loop.GetNumLevelToGenerate();
                    }
                }
            }
        }
        else
        {
            // A finite dungeon uses the floor index directly and reports no loop.
            _dll = null;
            return _levelIndex;
        }

        //if it gets here no loop covered the requested level.
        return -1;//error
    }

    #endregion
}
