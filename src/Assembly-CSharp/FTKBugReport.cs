/*
 * Collects a bug report snapshot. The constructor prints the encounter session log and captures a
 * JPG screenshot into a BugReport folder under persistent data. It also records version, player,
 * hardware, language, session and memory details. ConvertFiles must run after the constructor,
 * because it reuses the screenshot's timestamp name. It reads the save, screenshot, tutorial,
 * player database and platform log into m_Files as Base64 text keyed by file name. Each file has
 * its own try block, so a missing or unreadable file is logged and skipped while the others are
 * still gathered.
 */
using FTKHelp;
using Google2u;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Profiling;

public class FTKBugReport
{
    public string m_Email;

    public string m_Description;

    public GameLogic.GameMode m_GameMode;

    public string m_GameDefinition;

    public FTKHub.LanguageCode m_Language;

    public string m_Version;

    public string m_UserName;

    public string m_ProcessorType;

    public string m_GrapicsDeviceName;

    /// <summary>
    /// Maps file name to Base64 content; stays null until ConvertFiles builds it.
    /// </summary>
    public Dictionary<string, string> m_Files;

    /// <summary>
    /// Timestamp in yyyy-MM-dd HH-mm-ss form, with hyphens instead of colons so it is valid in file
    /// names; ConvertFiles appends .jpg to find the captured image.
    /// </summary>
    private string m_ScreenshotFilename;

    public string m_OperatingSystem;

    public bool m_IsHost;

    public bool m_TutorialActive;

    public float m_SessionTime;

    public string m_MultiplayerSessionId;

    public decimal m_TotalMemory;

    public string m_GroupReportId;

    public bool m_IsSecondaryGroupReport;

    public string m_Platform;

    public string m_UserId;

    /// <summary>
    /// Backing store for m_AdditionalData, created on first access so the constructor and callers
    /// can add keys without a null check.
    /// </summary>
    private Dictionary<string, string> AdditionalData;

    public Dictionary<string, string> m_AdditionalData
    {
        get
        {
            if (AdditionalData == null)
            {
                AdditionalData = new Dictionary<string, string>();
            }
            return AdditionalData;
        }
    }

    public FTKBugReport()
    {
        Debug.Log("[FTKBugReport] Filing Bug Report");
        // Only this step is guarded: a failure printing the encounter log is logged and the report
        // continues, while exceptions from the later singleton lookups reach the caller.
        try
        {
            EncounterSession.Instance.EncounterSessionGameLog.PrintLogToOutput();
        }
        catch (Exception ex)
        {
            Debug.Log("[FTKBugReport] ERROR when attempting to print encounter session log:");
            Debug.Log(ex);
        }
        m_ScreenshotFilename = DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss");
        string path = Application.persistentDataPath + FileSystemHelper.DirectorySeparator + "BugReport";
        // Ensures the capture target folder exists before the screenshot is written into it.
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        FTKScreenshot.CaptureScreenshot(1f, FTKScreenshot.FILE_TYPE.JPG, path, m_ScreenshotFilename);
        m_Version = FTKVersion.Instance.GetVersion() + "." + FTKVersion.Instance.m_SilentID;
        m_GameDefinition = GameDefinition.Instance.m_DisplayName;
        m_GameMode = GameLogic.Instance.m_GameMode;
        m_UserName = PublishPlatform.Instance.GetPersonaName();
        m_UserId = PublishPlatform.Instance.GetUserID().ToString();
        m_OperatingSystem = SystemInfo.operatingSystem;
        // Processor type, clock speed in MHz and core count, joined by single spaces.
        m_ProcessorType = SystemInfo.processorType + " " + SystemInfo.processorFrequency + " " + SystemInfo.processorCount;
        m_GrapicsDeviceName = SystemInfo.graphicsDeviceName;
        m_Language = FTKHub.Instance.m_Language;
        m_TutorialActive = FTKHelp.FTKTutorial.Instance.m_IsShowTutorial;
        m_SessionTime = FTKGameStats.Inst.GetGameDuration();
        m_MultiplayerSessionId = uiStartGame.Instance.m_RoomID;
        m_Platform = "steam";
        // The indexer assigns rather than adds, so a repeated key overwrites its earlier value
        // instead of throwing.
        m_AdditionalData["GC.GetTotalMemory"] = GC.GetTotalMemory(forceFullCollection: false).ToString();
        m_AdditionalData["Profiler.GetMonoHeapSizeLong"] = Profiler.GetMonoHeapSizeLong().ToString();
        m_AdditionalData["NumberOfPlayers"] = PhotonNetwork.playerList.Length.ToString();
        m_AdditionalData["BuildName"] = FTKVersion.Instance.m_BuildName.text;
        // Reserved bytes divided by 1,000,000 give megabytes, and the multiply and divide by 100
        // leave that value unchanged. Math.Round then keeps two decimals, so 1,234,567,890 bytes
        // becomes 1234.57.
        m_TotalMemory = Math.Round(Convert.ToDecimal(Profiler.GetTotalReservedMemoryLong()) / new decimal(1000000) * new decimal(100) / new decimal(100), 2);
        m_IsHost = uiStartGame.Instance.IsMasterClient;
    }

    public void ConvertFiles()
    {
        // Rebuilt on every call, so calling again replaces the previous set rather than extending
        // it.
        m_Files = new Dictionary<string, string>();
        string savePath = string.Empty;
        try
        {
            // Before a game starts, the last save path from PlayerPrefs is used. Its empty default
            // fails File.Exists, so no save is attached.
            savePath = ((!uiStartGame.Instance.m_GameStarted) ? PlayerPrefs.GetString("LastSave", string.Empty) : uiStartGame.Instance.GetResumeFilename());
            if (File.Exists(savePath))
            {
                string fileName = Path.GetFileName(savePath);
                // Keyed by the save's own file name. If that name equals a later key such as
                // tutorial.bin, the later Dictionary.Add throws; its own catch logs it and skips
                // that file.
                m_Files.Add(fileName, FileSystemHelper.GetFileAsBase64(savePath));
            }
        }
        catch (Exception ex)
        {
            Debug.Log("FTKBugReport.ConvertFiles] Encountered an exception when attempting to get the save file from path: '" + savePath + "'. No save file converted. " + ex.Message);
        }
        // Must match the folder and base name the constructor captured into, plus the .jpg
        // extension.
        string screenshotPath = Application.persistentDataPath + FileSystemHelper.DirectorySeparator + "BugReport" + FileSystemHelper.DirectorySeparator + m_ScreenshotFilename + ".jpg";
        try
        {
            m_Files.Add("screenshot.jpg", FileSystemHelper.GetFileAsBase64(screenshotPath));
        }
        catch (Exception ex)
        {
            Debug.Log("FTKBugReport.ConvertFiles] Encountered an exception when attempting to get the screenshot file from path: '" + screenshotPath + "'. No screenshot file converted. " + ex.Message);
        }
        string tutorialPath = Application.persistentDataPath + FileSystemHelper.DirectorySeparator + "save" + FileSystemHelper.DirectorySeparator + "tutorial.bin";
        try
        {
            m_Files.Add("tutorial.bin", FileSystemHelper.GetFileAsBase64(tutorialPath));
        }
        catch (Exception ex)
        {
            Debug.Log("FTKBugReport.ConvertFiles] Encountered an exception when attempting to get the tutorial file from path: '" + tutorialPath + "'. No tutorial file converted. " + ex.Message);
        }
        string playerDbPath = Application.persistentDataPath + FileSystemHelper.DirectorySeparator + "save" + FileSystemHelper.DirectorySeparator + "player.db";
        try
        {
            m_Files.Add("player.db", FileSystemHelper.GetFileAsBase64(playerDbPath));
        }
        catch (Exception ex)
        {
            Debug.Log("FTKBugReport.ConvertFiles] Encountered an exception when attempting to get the player.db file from path: '" + playerDbPath + "'. No player.db file converted. " + ex.Message);
        }
        // Only Windows, Linux and macOS players or editors attach a log; any other platform sends
        // none.
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            string logPath = Application.persistentDataPath + FileSystemHelper.DirectorySeparator + "output_log.txt";
            try
            {
                string fileName = Path.GetFileName(logPath);
                m_Files.Add(fileName, FileSystemHelper.GetFileAsBase64(logPath));
            }
            catch (Exception ex)
            {
                Debug.Log("FTKBugReport.ConvertFiles] Encountered an exception when attempting to get the output_log file from path: '" + logPath + "'. No output_log file converted. " + ex.Message);
            }
        }
        else if (Application.platform == RuntimePlatform.LinuxPlayer || Application.platform == RuntimePlatform.LinuxEditor)
        {
            string logPath = Application.persistentDataPath + FileSystemHelper.DirectorySeparator + "Player.log";
            try
            {
                string fileName = Path.GetFileName(logPath);
                m_Files.Add(fileName, FileSystemHelper.GetFileAsBase64(logPath));
            }
            catch (Exception ex)
            {
                Debug.Log("FTKBugReport.ConvertFiles] Encountered an exception when attempting to get the Player.log file from path: '" + logPath + "'. No Player.log file converted. " + ex.Message);
            }
        }
        else if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
        {
            // On macOS the player log sits under the user's Library/Logs/Unity folder rather than
            // under persistent data.
            string logPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + FileSystemHelper.DirectorySeparator + "Library" + FileSystemHelper.DirectorySeparator + "Logs" + FileSystemHelper.DirectorySeparator + "Unity" + FileSystemHelper.DirectorySeparator + "Player.log";
            try
            {
                string fileName = Path.GetFileName(logPath);
                m_Files.Add(fileName, FileSystemHelper.GetFileAsBase64(logPath));
            }
            catch (Exception ex)
            {
                Debug.Log("FTKBugReport.ConvertFiles] Encountered an exception when attempting to get the Player.log file from path: '" + logPath + "'. No Player.log file converted. " + ex.Message);
            }
        }
    }
}
