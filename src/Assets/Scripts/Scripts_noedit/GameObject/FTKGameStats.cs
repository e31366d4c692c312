/*
 * Tracks play time and a few counters for the current run, and turns game outcomes into analytics
 * events. Time is kept as a running total plus a start mark: UpdateGameDuration adds the time
 * since the mark to the total and moves the mark, so any caller of GetGameDuration also advances
 * the mark. Each Send method builds a base dictionary from the hub, flow and logic singletons,
 * merges the caller's extras over it and sends it. It then sends a second event holding the
 * house-rule values, under the same name plus "_Rules". SendCustomStats is the only path out to
 * Unity Analytics.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Analytics;
using Newtonsoft.Json;

public class FTKGameStats
{
    /// <summary>
    /// Assigned by GameStart.Awake.
    /// </summary>
    public static FTKGameStats Inst;

    public float m_GameStartTime;

    public float m_GameDuration;

    public int m_CombatFocus;

    public int m_ActionFocus;

    public int m_EncounterFocus;

    public int m_Death;

    public int m_SideQuestTaken;

    public int m_SideQuestCompleted;

    public int m_QuestTaken;

    public int m_QuestCompleted;

    public bool m_Day1Completed;

    public int m_ResumeGame;

    public bool m_UseController;

    /// <summary>
    /// The highest combined party gold seen by UpdateGold; it never decreases.
    /// </summary>
    private int m_MaxGold;



    /// <summary>
    /// Zeroes the run time, sets the mark to now and counts one more game in GameLogic.gGamePlayed.
    /// </summary>
    public void Initialize()
    {
        this.m_GameDuration = 0f;
        this.m_GameStartTime = Time.realtimeSinceStartup;
        GameLogic.gGamePlayed = GameLogic.gGamePlayed + 1;
    }

    /// <summary>
    /// Moves the mark without adding to the total, so the time since the last update is dropped.
    /// </summary>
    public void ResetTime()
    {
        this.m_GameStartTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Adds the real time since the mark, then resets the mark. For a mark of 100 s and a call at
    /// 160 s, 60 s is added and the mark becomes 160, so repeated calls never count the same span
    /// twice.
    /// </summary>
    public void UpdateGameDuration()
    {
        this.m_GameDuration += Time.realtimeSinceStartup - this.m_GameStartTime;
        this.m_GameStartTime = Time.realtimeSinceStartup;
    }

    public float GetGameDuration()
    {
        this.UpdateGameDuration();
        return this.m_GameDuration;
    }

    public void UpdateGold()
    {
        int num = 0;
        // Sums gold over every overworld character. For example, 30 and 50 give 80, which replaces
        // a stored maximum of 60 but not one of 100.
        foreach (CharacterOverworld characterOverworld in FTKHub.Instance.m_CharacterOverworlds)
        {
            num += characterOverworld.m_CharacterStats.m_Gold;
        }
        this.m_MaxGold = Mathf.Max(this.m_MaxGold, num);
    }

    public void SendEndGame(bool _victory)
    {
        // Adds the time up to now before the event is built; the base data read by SendVictory or
        // SendPartyWipe then adds only the few moments since.
        this.UpdateGameDuration();
        if (_victory)
        {
            this.SendVictory(null);
        }
        else
        {
            this.SendPartyWipe(null);
        }
    }

    private Dictionary<string, object> GetRulesEventData()
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>()
        {
            { "HouseRulesEasier", GameFlow.Instance.IsDifficultyEasier() }
        };
        // Each rule value is read in its own try block, so one that throws leaves only its own key
        // out. The result always has at least HouseRulesEasier.
        try
        {
            dictionary["ChaosFrequency"] = GameFlow.Instance.m_Rules.m_ChaosFrequency;
        }
        catch (Exception)
        {
        }
        try
        {
            dictionary["StartLifePool"] = GameFlow.Instance.m_Rules.m_StartLifePool;
        }
        catch (Exception)
        {
        }
        try
        {
            dictionary["Inflation"] = GameFlow.Instance.m_Rules.m_Inflation;
        }
        catch (Exception)
        {
        }
        try
        {
            dictionary["Difficulty"] = GameFlow.Instance.m_GameDifficultyType.ToString().ToUpper();
        }
        catch (Exception)
        {
        }
        try
        {
            dictionary["AvgPlayerLevel"] = GameFlow.Instance.AveragePlayerLevel;
        }
        catch (Exception)
        {
        }
        try
        {
            dictionary["Round"] = GameFlow.Instance.m_RoundCount;
        }
        catch (Exception)
        {
        }
        return dictionary;
    }
    private Dictionary<string, object> GetBaseEventData()
    {
        // TotalRunDuration adds GameLogic's stored duration to this session's time, and reading it
        // moves the time mark forward.
        Dictionary<string, object> dictionary = new Dictionary<string, object>()
        {
            { "TotalRunDuration", GameLogic.Instance.m_Duration + GetGameDuration() },
            { "Round", GameFlow.Instance.m_RoundCount },
            { "HouseRulesEasier", GameFlow.Instance.IsDifficultyEasier() },
            { "CharCount", FTKHub.Instance.m_CharacterOverworlds == null ? 0 : FTKHub.Instance.m_CharacterOverworlds.Count },
            { "Locality", GameLogic.Instance.m_GameMode.ToString() }
        };
        try
        {
            dictionary["Difficulty"] = GameFlow.Instance.m_GameDifficultyType.ToString().ToUpper();
        }
        catch (Exception)
        {
            // Difficulty falls back to UNKNOWN here, whereas the rules data simply leaves the key
            // out.
            dictionary["Difficulty"] = "UNKNOWN";
        }
        var region = PhotonHandler.BestRegionCodeInPreferences;
        // Outside multiplayer, the region is reported as NONE instead of the preferred cloud
        // region.
        if (GameLogic.Instance.m_GameMode != GameLogic.GameMode.Multiplayer)
        {
            region = CloudRegionCode.none;
        }
        dictionary["Region"] = region.ToString().ToUpper();
        // Dungeon and Room are present only while a dungeon has been entered.
        if (GameFlow.Instance.m_DungeonEntered != null)
        {
            dictionary["Dungeon"] = GameFlow.Instance.m_DungeonEntered.m_ID.ToString().ToUpper();
            dictionary["Room"] = GameFlow.Instance.m_DungeonEntered.GetRoomOverallIndex(0);
        }
        return dictionary;
    }

    private string GetEventName(string pPrefix)
    {
        string result = pPrefix + "_";
        // The check reads m_DisplayName, but the text appended is Name, with each run of
        // whitespace turned into one underscore. A Name of "Two  Words" with prefix "Victory"
        // gives "Victory_Two_Words"; without a display name, the result is "Victory_UNKNOWN".
        if (GameDefinition.Instance.m_DisplayName != null && GameDefinition.Instance.m_DisplayName != string.Empty)
        {
            result += Regex.Replace(GameDefinition.Instance.Name, @"\s+", "_");
        }
        else
        {
            result += "UNKNOWN";
        }
        return result;
    }

    public void SendVictory(Dictionary<string, object> pAdditionalStats = null)
    {
        string eventName = GetEventName("Victory");
        Dictionary<string, object> dictionary = GetBaseEventData();
        if (pAdditionalStats != null)
        {
            // Extra entries overwrite base entries that have the same key.
            foreach (string key in pAdditionalStats.Keys)
            {
                dictionary[key] = pAdditionalStats[key];
            }
        }
        // The main event is sent first, then a separately built rules event, which does not
        // include the caller's extras.
        SendCustomStats(eventName, dictionary);
        SendCustomStats(GetEventName("Victory_Rules"), GetRulesEventData());
    }

    public void SendPartyWipe(Dictionary<string, object> pAdditionalStats = null)
    {
        string eventName = GetEventName("PartyWipe");
        Dictionary<string, object> dictionary = GetBaseEventData();
        if (pAdditionalStats != null)
        {
            foreach (string key in pAdditionalStats.Keys)
            {
                dictionary[key] = pAdditionalStats[key];
            }
        }
        SendCustomStats(eventName, dictionary);
        SendCustomStats(GetEventName("PartyWipe_Rules"), GetRulesEventData());
    }

    public void SendDeath(Dictionary<string, object> pAdditionalStats = null)
    {
        string eventName = GetEventName("Death");
        Dictionary<string, object> dictionary = GetBaseEventData();
        if (pAdditionalStats != null)
        {
            foreach (string key in pAdditionalStats.Keys)
            {
                dictionary[key] = pAdditionalStats[key];
            }
        }
        SendCustomStats(eventName, dictionary);
        SendCustomStats(GetEventName("Death_Rules"), GetRulesEventData());
    }

    public void SendStartSession(Dictionary<string, object> pAdditionalStats = null)
    {
        string eventName = GetEventName("StartSession");
        Dictionary<string, object> dictionary = GetBaseEventData();
        // The rules data is built up front here because IsResume is added to both dictionaries.
        Dictionary<string, object> dictionary2 = GetRulesEventData();
        if (pAdditionalStats != null)
        {
            foreach (string key in pAdditionalStats.Keys)
            {
                dictionary[key] = pAdditionalStats[key];
            }
        }
        try
        {
            // Set after the merge, so IsResume overrides any caller-supplied value for that key.
            // If reading uiStartGame throws, the key is left as it was.
            dictionary["IsResume"] = uiStartGame.Instance.m_IsResuming;
            dictionary2["IsResume"] = uiStartGame.Instance.m_IsResuming;
        }
        catch (Exception)
        {
        }
        SendCustomStats(eventName, dictionary);
        SendCustomStats(GetEventName("StartSession_Rules"), dictionary2);
    }

    public void SendEndSession(Dictionary<string, object> pAdditionalStats = null)
    {
        // Nothing is sent unless a game has started.
        if (!uiStartGame.Instance.m_GameStarted)
        {
            return;
        }
        UpdateGameDuration();
        string eventName = GetEventName("EndSession");
        Dictionary<string, object> dictionary = GetBaseEventData();
        Dictionary<string, object> dictionary2 = GetRulesEventData();
        if (pAdditionalStats != null)
        {
            foreach (string key in pAdditionalStats.Keys)
            {
                dictionary[key] = pAdditionalStats[key];
            }
        }
        try
        {
            dictionary["Controller"] = this.m_UseController;
            dictionary2["Controller"] = this.m_UseController;
        }
        catch (Exception)
        {
        }
        SendCustomStats(eventName, dictionary);
        SendCustomStats(GetEventName("EndSession_Rules"), dictionary2);
    }

    public void SendDisconnect(string _s)
    {
        // Sends three events for one disconnect so it can be grouped overall, by region or by
        // cause. Cause C in region R gives the names "Disc", "DiscR" and "DiscC".
        CloudRegionCode region = PhotonHandler.BestRegionCodeInPreferences;
        string eventName1 = "Disc";
        var object1 = new Dictionary<string, object>{
            { "Cause", _s },
            { "Region", region.ToString() }
        };
        SendCustomStats(eventName1, object1);
        string eventName2 = "Disc" + region.ToString();
        var object2 = new Dictionary<string, object>{
            { "Cause", _s }
        };
        SendCustomStats(eventName2, object2);
        string eventName3 = "Disc" + _s;
        var object3 = new Dictionary<string, object>{
            { "Region", region.ToString() }
        };
        SendCustomStats(eventName3, object3);
    }

    public void SendCustomStats(string _statsName, Dictionary<string, object> _dict)
    {
        // Events are never sent from the editor.
        if (Application.isEditor)
        {
            return;
        }
        Debug.Log("Analytics: " + _statsName + ", " + JsonConvert.SerializeObject(_dict));
        var result = Analytics.CustomEvent(_statsName, _dict);
        // A failed send is only logged; callers are not told.
        if (result != AnalyticsResult.Ok)
        {
            Debug.LogFormat("Send Stats failed {0} - {1}", _statsName, result);
        }
    }
}
