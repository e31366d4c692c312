/*
 * Tracks lore progress (total lore points, unlocked lore items, story progress stages and a few
 * counters) as player statistics through StatsAchievements, and imports an older compressed lore
 * file into those statistics. MigrateOldLore loads the old file into m_LoreDataOld through
 * LoadLoreData, merges each value with the current statistic by taking the larger, and then moves
 * the file aside. SaveLoreData writes m_LoreDataOld back in compressed form, and Update calls it a
 * set number of frames after m_IsNeedSave is raised. Lore points gathered in m_PendingLorePoints
 * reach the total only when CommitPendingLores runs.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using VELRALIA;
using GridEditor;
using StatsAchievements;

public class LorePersistence : MonoBehaviour
{
    /// <summary>
    /// Layout of the older lore file, filled by deserialization in LoadLoreData.
    /// </summary>
    [System.Serializable]
    public class LoreData
    {
        public int m_LorePoints;
        public List<string> m_UnlockedItems = new List<string>();
        public List<string> m_UnlockedProgress = new List<string>();
        public Dictionary<string, int> m_Counters = new Dictionary<string, int>();
    }

    private static LorePersistence gLorePersistencet;
    /// <summary>
    /// Looks up the scene component on first access and caches it; while none exists,
    /// FindObjectOfType returns null and the lookup repeats on each access.
    /// </summary>
    public static LorePersistence Instance
    {
        get
        {
            if (gLorePersistencet == null)
            {
                gLorePersistencet = FindObjectOfType< LorePersistence >();
            }
            return gLorePersistencet;
        }
    }


    /// <summary>
    /// Awake writes this to PlayerPrefsElite whenever the stored value differs.
    /// </summary>
    static int LORE_VERSION = 1;
    static string LORE_FILENAME = "lore.bin";
    public static string STONE_HERO_TRIBUTES = "stone_hero_tributes";
    public static string HOBO_CHARITY = "hobo_charity";

    [System.NonSerialized]
    public LoreData m_LoreDataOld = new LoreData();

    /// <summary>
    /// Frames counted after m_IsNeedSave is raised before saving; with 5, the save happens on the
    /// fifth Update. The counter starts at 1 after its first increment, so a value below 1 is never
    /// matched and no save happens.
    /// </summary>
    public int m_CheckSaveEveryNFrame = 5;
    [System.NonSerialized]
    public int m_CheckSaveCounter = 0;
    [System.NonSerialized]
    public bool m_IsNeedSave = false;

    [System.NonSerialized]
    public int m_PendingLorePoints = 0;

    /// <summary>
    /// Runs only when save\lore.bin exists and save\lore_old.bin does not.
    /// </summary>
    public void MigrateOldLore()
    {
        string src = "save\\" + LORE_FILENAME;
        string dst = "save\\lore_old.bin";

        if(File.Exists(src) && !File.Exists(dst))
        {
            LoadLoreData();

            // Keeps the larger total, e.g. old file 120 and statistic 80 gives 120.
            SetLore(Mathf.Max(m_LoreDataOld.m_LorePoints, GetLore()));

            foreach (string li in m_LoreDataOld.m_UnlockedItems)
            {
                // An item "abc" maps to STAT_LU_ABC; a name with no matching enum member makes
                // Enum.Parse throw, which leaves the method before the file is moved.
                string statsID = "STAT_LU_" + li.ToUpper();
                FTK_statistic.ID stat = (FTK_statistic.ID)System.Enum.Parse(typeof(FTK_statistic.ID), statsID);
                StatsAchievements.StatsAchievements.TryPlayerStatisticSetValue(stat, 1);
            }
            foreach(string progress in m_LoreDataOld.m_UnlockedProgress)
            {
                // Unknown progress names are skipped inside UnlockProgress rather than throwing.
                UnlockProgress(progress);
            }

            if(m_LoreDataOld.m_Counters.ContainsKey(HOBO_CHARITY))
                SaveCounter(FTK_statistic.ID.STAT_LU_HOBO_CHARITY, Mathf.Max(m_LoreDataOld.m_Counters[HOBO_CHARITY], GetCounterValue(FTK_statistic.ID.STAT_LU_HOBO_CHARITY)));
            if (m_LoreDataOld.m_Counters.ContainsKey(STONE_HERO_TRIBUTES))
                SaveCounter(FTK_statistic.ID.STAT_LU_STONE_HERO_TRIBUTES, Mathf.Max(m_LoreDataOld.m_Counters[STONE_HERO_TRIBUTES], GetCounterValue(FTK_statistic.ID.STAT_LU_STONE_HERO_TRIBUTES)));

            string movedPath = uiStartGame.SAVE_PATH_SLASH + "lore_old.bin";
            // The unlocked-entries statistic becomes the larger of the old item count and its
            // current value.
            SaveCounter(FTK_statistic.ID.STAT_LORE_ENTRIES_UNLOCKED, Mathf.Max(m_LoreDataOld.m_UnlockedItems.Count, GetCounterValue(FTK_statistic.ID.STAT_LORE_ENTRIES_UNLOCKED)));
            // A failed move is only logged.
            try
            {
                File.Move(src, movedPath);
            }
            catch (System.Exception)
            {
                Debug.Log("Cannot rename old lore file.");
            }
        }
    }

    /// <summary>
    /// Leaves m_LoreDataOld unchanged when the file is missing; when deserialization yields null,
    /// it replaces it with an empty LoreData.
    /// </summary>
    public void LoadLoreData()
    {
        string path = "save\\" + LORE_FILENAME;
        if (File.Exists(path))
        {
            byte[] content = File.ReadAllBytes(path);
            int bytesRead = 0;
            string serializedContent = GameSerialize.Decompress(content, ref bytesRead);
            m_LoreDataOld = FullInspector.SerializationHelpers.DeserializeFromContent< LoreData, FullInspector.FullSerializerSerializer >(serializedContent);

            if (m_LoreDataOld == null)
            {
                // Reports "LoadLoreB_" plus the byte count for an empty file and "LoadLoreS_" for
                // empty decompressed text; any other failure is not reported but still falls back
                // to empty data.
                if (content == null || content.Length == 0)
                {
                    FTKGameStats.Inst.SendCustomStats("zipError", new Dictionary<string, object> { { "Func", "LoadLoreB_" +bytesRead}});
                }
                else if (string.IsNullOrEmpty(serializedContent))
                {
                    FTKGameStats.Inst.SendCustomStats("zipError", new Dictionary<string, object> { { "Func", "LoadLoreS_" +bytesRead}});
                }
                m_LoreDataOld = new LoreData();
            }
        }
    }

    public void SaveLoreData()
    {
        // serialize
        string serializedContent = FullInspector.SerializationHelpers.SerializeToContent< LoreData, FullInspector.FullSerializerSerializer >(m_LoreDataOld);

        // zip it
        byte[] content = GameSerialize.Compress( serializedContent );
        if (content != null)
        {
            // test if we correct
            int bytesRead = 0;
            // Decompresses the result again and writes only if it reproduces the exact serialized
            // text and consumed bytes; otherwise it sends "error_" plus the count and leaves the
            // existing file untouched.
            string ret = GameSerialize.Decompress(content, ref bytesRead);
            if (ret == serializedContent && bytesRead > 0)
            {
                string path = uiStartGame.GetSavePathSlash() + LORE_FILENAME;
                File.WriteAllBytes(path, content);
            }
            else
            {
                FTKGameStats.Inst.SendCustomStats("zipError", new Dictionary<string, object> { { "Func", "error_" + bytesRead}});
            }
        }
        else
        {
            Debug.Log("Save game compress failed");
            FTKGameStats.Inst.SendCustomStats("zipError", new Dictionary<string, object> { { "Func", "SaveLore"}});
        }
    }

    /// <summary>
    /// Starts with no save pending and the frame counter at zero.
    /// </summary>
    public void Awake()
    {
        int ver = PlayerPrefsElite.GetInt("lore_version");
        if (ver != LORE_VERSION)
        {
            PlayerPrefsElite.SetInt("lore_version", LORE_VERSION);
        }

        m_IsNeedSave = false;
        m_CheckSaveCounter = 0;
    }

    public void SetLore(int _value)
    {
        StatsAchievements.StatsAchievements.TryPlayerStatisticSetValue(FTK_statistic.ID.STAT_LU_TOTAL_LORE, _value);
    }

    public int GetLore()
    {
        // Returns 0 while MigrationAssistant reports a migration is needed, so callers that take a
        // maximum or add to this value work from 0 in that state.
        if (!MigrationAssistant.NeedsMigration())
        {
            sPlayerStatistic stat = StatsAchievements.StatsAchievements.GetPlayerStatistic(FTK_statistic.ID.STAT_LU_TOTAL_LORE);
            return stat.Value.Value;
        }
        else
            return 0;
    }

    public int GetCounterValue(FTK_statistic.ID _counter)
    {
        sPlayerStatistic stat = StatsAchievements.StatsAchievements.GetPlayerStatistic(_counter);
        return stat.Value.Value;
    }
    public void SaveCounter(FTK_statistic.ID _counter, int _value)
    {
        StatsAchievements.StatsAchievements.TryPlayerStatisticSetValue(_counter, _value);
    }

    /// <summary>
    /// Zeroes every statistic whose ID starts with STAT_LU_, which includes the lore total, items,
    /// progress and counters, and also the two cellar statistics.
    /// </summary>
    public void ResetLoreItem()
    {
        foreach(var stat in FTK_statisticDB.GetDB().m_Array)
        {
            if(stat.m_ID.StartsWith("STAT_LU_"))
            SaveCounter(FTK_statistic.GetEnum(stat.m_ID), 0);
        }
        SaveCounter(FTK_statistic.ID.STAT_CELLAR_LEVEL_DEPTH, 0);
        SaveCounter(FTK_statistic.ID.STAT_CELLAR_ROOM_COUNT, 0);

    }
    /// <summary>
    /// An unlocked item is stored as its statistic set to 1.
    /// </summary>
    public void Unlock(FTK_loreItem _li)
    {
        SaveCounter(_li.GetStatisticID(), 1);
    }

    /// <summary>
    /// A DLC item counts as unlocked once its DLC is purchased; otherwise its statistic must be
    /// above 0. An item whose statistic ID is None counts as unlocked, and a statistic that cannot
    /// be found logs an error and returns false.
    /// </summary>
    public bool IsUnlock(FTK_loreItem _li)
    {
        if (_li.m_DLC != FTK_dlc.ID.None)
        {
            FTK_dlc dlc = FTK_dlcDB.Get(_li.m_DLC);
            if (dlc.IsPurchased())
            {
                return true;
            }
        }

        FTK_statistic.ID sID = _li.GetStatisticID();
        if (sID != FTK_statistic.ID.None)
        {
            sPlayerStatistic stat = StatsAchievements.StatsAchievements.GetPlayerStatistic(sID);
            if(stat == null)
            {
                Debug.LogError("Stat not found for lore item " + _li.m_ID);
                return false;   
            }
            return stat.Value != null && stat.Value > 0;
        }
        return true;
    }

    /// <summary>
    /// "stage1" becomes STAT_LU_PROGRESS_STAGE1; names with no matching enum member give None after
    /// logging. A null name throws at ToUpper, which is not caught here.
    /// </summary>
    public FTK_statistic.ID GetStatsIDFromProgress(string _progressID)
    {
        string statsID = "STAT_LU_PROGRESS_"+_progressID.ToUpper();
        FTK_statistic.ID sID = FTK_statistic.ID.None;
        try
        {
            sID = (FTK_statistic.ID)System.Enum.Parse(typeof(FTK_statistic.ID), statsID);
        }
        catch (System.ArgumentException)
        {
            Debug.LogFormat("LorePersistence::IsUnlockProgress - Cannot convert {0} to FTK_statistic.ID", statsID);
        }
        return sID;
    }

    public void UnlockProgress(string _progressID)
    {
        FTK_statistic.ID sID = GetStatsIDFromProgress(_progressID);
        if (sID != FTK_statistic.ID.None)
        {
            SaveCounter(sID, 1);
        }
    }

    /// <summary>
    /// true unlocks every stage of the KILLVEXOR definition and false sets each stage's statistic
    /// to 0.
    /// </summary>
    public void SetAllProgress(bool _value)
    {
        if (_value)
        {
            var gameDef = GameDefManager.Instance.m_GameDefinitions[GameDefinition.KILLVEXOR];
            foreach (var stage in gameDef.m_Stages.Values)
            {
                Instance.UnlockProgress(stage.m_ProgressID);
            }
        }
        else
        {
            var gameDef = GameDefManager.Instance.m_GameDefinitions[GameDefinition.KILLVEXOR];
            foreach (var stage in gameDef.m_Stages.Values)
            {
                SaveCounter(GetStatsIDFromProgress(stage.m_ProgressID), 0);
            }
        }
        //reveal stats
        foreach(var stat in FTK_statisticDB.GetDB().m_Array)
        {
            // Each statistic with a non-empty m_RevealStat sets the statistic it names to its own
            // m_StatValue, or to 0 when clearing.
            if(stat.m_RevealStat != null && stat.m_RevealStat != "")
            {
                FTK_statistic.ID stat_id = FTK_statistic.GetEnum(stat.m_RevealStat);
                SaveCounter(stat_id, _value ? stat.m_StatValue : 0);
            }
        }
    }

    /// <summary>
    /// Unknown progress names read as locked.
    /// </summary>
    public bool IsUnlockProgress(string _progressID)
    {
        FTK_statistic.ID sID = GetStatsIDFromProgress(_progressID);
        if (sID != FTK_statistic.ID.None)
        {
            sPlayerStatistic stat = StatsAchievements.StatsAchievements.GetPlayerStatistic(sID);
            return stat.Value != null && stat.Value > 0;
        }

        return false;
    }

    public void Update()
    {
        // The counter advances only while a save is pending and resets with the flag after saving.
        if (m_IsNeedSave)
        {
            ++m_CheckSaveCounter;
            if (m_CheckSaveCounter == m_CheckSaveEveryNFrame)
            {
                SaveLoreData();
                m_IsNeedSave = false;
                m_CheckSaveCounter = 0;
            }
        }
    }

    /// <summary>
    /// Adds pending points to the stored total and clears them, e.g. total 40 with 15 pending
    /// becomes 55; while GetLore returns 0 during migration, the total becomes the pending amount
    /// alone.
    /// </summary>
    public void CommitPendingLores()
    {
        if (m_PendingLorePoints != 0)
        {
            SetLore(GetLore() + m_PendingLorePoints);
            m_PendingLorePoints = 0;
        }
    }
}
