/*
 * Holds the inspector-edited settings for one dungeon type: how its starting difficulty is chosen,
 * its floor count, what fills the last room, boss options and per-floor shuffle bags. The private
 * bool properties read m_StartDifficulty, m_LastRoom and the boss flags, so the InspectorShowIf
 * attributes show only the fields that matter for the current choices. ShuffleBagDefault is an
 * inspector button that rebuilds the shuffle bags with fixed default counts.
 */
using FullInspector;

[System.Serializable]
public class DungeonTypePropteries
{
    public enum StartDungeonDifficulty
    {
        Progression,
        Override,
        Explicit
    }

    [InspectorTooltip("Use supplied difficulty value or default to progression tier values")]
    public StartDungeonDifficulty m_StartDifficulty;

    /// <summary>
    /// Zero based: ShuffleBagDefault makes m_Depth + 1 bags, so a depth of 3 gives 4 floors,
    /// matching the explicit table tooltip.
    /// </summary>
    public int m_Depth;
    public int m_Rooms;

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
    


    public enum DungeonSpecial
    {
        None,
        Encounter,
        RoyalChest
    }
    public DungeonSpecial m_LastRoom;

    public bool m_Locked = false;
    public bool m_Hidden = false;
    public bool m_HasBoss;


    #region Dungeon Type Properties Inspector

    /// <summary>
    /// These properties are referenced by name from InspectorShowIf strings, so renaming one hides
    /// its field in the inspector without a compile error.
    /// </summary>
    private bool UseProgression
    {
        get { return m_StartDifficulty == StartDungeonDifficulty.Progression; }
    }

    private bool UseExplicit
    {
        get { return  m_StartDifficulty == StartDungeonDifficulty.Explicit; }
    }

    private bool UseOverride
    {
        get { return m_StartDifficulty == StartDungeonDifficulty.Override; }
    }

    /// <summary>
    /// InspectorShowIf can name a bool field directly, so the boss options appear only while
    /// m_HasBoss is set.
    /// </summary>
    [InspectorShowIf("m_HasBoss")]
    public bool m_HasBossEveryFloor;

    [InspectorShowIf("m_HasBoss")]
    public bool m_HasBossDoor = false;

    [InspectorShowIf("m_HasBoss")]
    [InspectorTooltip("If false the boss enemy will be pulled from the Generic Boss dictionary based on Progression Tier. If true, use the CustomBossIndex below. (Note: You probably only want Custom Bosses in story, not dynamic modes)")]
    public bool m_UseCustomBoss;

    /// <summary>
    /// Shown only when IsCustomBoss is true, meaning both m_HasBoss and m_UseCustomBoss are set.
    /// </summary>
    [InspectorShowIf("IsCustomBoss")]
    [InspectorTooltip("This table uses the dungeon level as the index. Will use last entry if dungeon level exceeds length")]
    public GridEditor.FTK_enemySet.ID[] m_CustomBossIndex;


    public enum ShuffleType
    {
        Enemy,
        TreasureChest,
        Encounter,
        Trap,
        LockedDoor
    }

    [InspectorTooltip("Defeine per floor, or it uses last index")]
    public DungeonShuffleBag[] m_DungeonShuffleBag;


    [InspectorButton]
    [InspectorName("Set Default Shuffle Bag")]
    public void ShuffleBagDefault()
    {        
        // Replaces the whole array, so any hand-edited bags are lost; for example, m_Depth = 2
        // yields three fresh bags.
        m_DungeonShuffleBag = new DungeonShuffleBag[m_Depth + 1];//m_Depth is zero based and on target template it says 1 level is 2

        // Each floor gets its own bag and its own dictionaries, so editing one floor later does
        // not change another.
        for (int i = 0; i < m_DungeonShuffleBag.Length; i++)
        {
            m_DungeonShuffleBag[i] = new DungeonShuffleBag();
            // Must-have holds three enemies; can-have holds one each of trap, locked door,
            // treasure chest and encounter. Each key is added once into a new dictionary, so Add
            // never meets a duplicate key.
            m_DungeonShuffleBag[i].m_MustHave = new System.Collections.Generic.Dictionary<ShuffleType, int>();
            m_DungeonShuffleBag[i].m_MustHave.Add(ShuffleType.Enemy, 3);
            m_DungeonShuffleBag[i].m_CanHave = new System.Collections.Generic.Dictionary<ShuffleType, int>();
            m_DungeonShuffleBag[i].m_CanHave.Add(ShuffleType.Trap, 1);
            m_DungeonShuffleBag[i].m_CanHave.Add(ShuffleType.LockedDoor, 1);
            m_DungeonShuffleBag[i].m_CanHave.Add(ShuffleType.TreasureChest, 1);
            m_DungeonShuffleBag[i].m_CanHave.Add(ShuffleType.Encounter, 1);
        }
    }


    [InspectorTooltip("The starting difficulty for the dungeon")]
    [InspectorShowIf("UseOverride")]
    public int m_StartDifficultyLevel = 1;

    /// <summary>
    /// Drives the visibility of m_RoyalChest, just as IsLastRoomEncounter drives m_Encounter.
    /// </summary>
    private bool IsLastRoomRoyalChest
    {
        get { return m_LastRoom == DungeonSpecial.RoyalChest; }
    }
    [InspectorShowIf("IsLastRoomRoyalChest")]
    public GridEditor.FTK_treasureChests.ID m_RoyalChest = GridEditor.FTK_treasureChests.ID.treasureRoyal;

    private bool IsLastRoomEncounter
    {
        get { return m_LastRoom == DungeonSpecial.Encounter;}
    }

    [InspectorShowIf("IsLastRoomEncounter")]
    public GridEditor.FTK_dungeonMiniEncounter.ID m_Encounter = GridEditor.FTK_dungeonMiniEncounter.ID.VexorGenerator;

    [InspectorTooltip("This should have a reveal stat associated with it. If this event has never been triggered, it will appear in the last room regardless of what is set (Royal Chest or DungeonMiniEncounter)")]
    public GridEditor.FTK_dungeonMiniEncounter.ID m_LastRoomSpecialEvent = GridEditor.FTK_dungeonMiniEncounter.ID.None;

    private bool IsCustomBoss
    {
        get { return m_HasBoss && m_UseCustomBoss; }
    }

    /// <summary>
    /// True for the Override or Explicit modes when the level-up method is Table.
    /// </summary>
    private bool IsDungeonLevelUp
    {
        get { return !UseProgression && m_LevelUpMethod == DungeonLevelUp.Table; }
    }
    #endregion
}
