/*
 * Boots the front end when its scene object wakes. It sets the log stack-trace detail, creates the
 * run stats object, starts the hub, light rig, camera, audio and options, and names the network
 * player. Start hides the main GUI and asks GameLogic to check for a saved game. While
 * auto-detection is on, Update measures the frame rate and moves the quality level one step at a
 * time. Quitting mid-game sends the end-session analytics event.
 */
using System;
using System.Collections;
using UnityEngine;

public class GameStart : MonoBehaviour
{
    /// <summary>
    /// Found by a scene search on first use and then cached. Awake does not set the cache, so the
    /// first call, from UpdatePlayerProperties, performs the search.
    /// </summary>
    public static GameStart Instance
    {
        get
        {
            if (gGameStart == null)
            {
                gGameStart = FindObjectOfType<GameStart>();
            }
            return gGameStart;
        }
    }

    private void Awake()
    {
        if (Application.isEditor)
        {
            // Log messages carry script-only stack traces in the editor and none in builds.
            Application.SetStackTraceLogType(LogType.Log, StackTraceLogType.ScriptOnly);
        }
        else
        {
            Application.SetStackTraceLogType(LogType.Log, StackTraceLogType.None);
        }
        // A new stats object replaces any previous one each time this Awake runs.
        FTKGameStats.Inst = new FTKGameStats();
        GridEditor.FTK_hwSettingDB.GetDB().InitQualityLevel();
        this.m_FTKHub.Initialize();
        UnityEngine.Object.Instantiate<GameObject>(this.m_LightRig);
        OverworldCamera.Instance.EnterFrontEnd();
        AudioManager.Instance.LoadPreferences();
        // Cached for Update, which reads and changes these options every frame while auto-detect
        // runs.
        this.m_DisplayOptions = uiOptionsMenu.Instance.m_DisplayOptions;
        this.m_SessionStartTime = Time.realtimeSinceStartup;
        Debug.Log(FTKVersion.Instance.GetVersionFull());
        if (FTKVersion.Instance.Is32BitBuild())
        {
            Debug.Log("32 Bit version");
        }
        else
        {
            Debug.Log("64 Bit version");
        }
        if (PublishPlatform.Instance.IsInitialized())
        {
        }
        this.UpdatePlayerProperties();
        Debug.Log("Release Build");
    }

    private void Start()
    {
        this.m_GUIMain.gameObject.SetActive(false);
        GameLogic.Instance.CheckLoadGame();
    }

    public string GetUserName()
    {
        return PublishPlatform.Instance.GetPersonaName();
    }

    public void UpdatePlayerProperties()
    {
        // Sets the network player name from the platform persona name, then pushes an empty custom
        // property table.
        PhotonNetwork.playerName = GameStart.Instance.GetUserName();

        ExitGames.Client.Photon.Hashtable hashtable = new ExitGames.Client.Photon.Hashtable();
        PhotonNetwork.SetPlayerCustomProperties(hashtable);
    }

    public void OnEnable()
    {
    }

    public void CreateGameBoard()
    {
        // The old grid is destroyed before a new map is made. Unity carries out the Destroy later
        // in the frame, and the coroutine waits for the end of the frame before creating the new
        // board.
        if (GenerateHexGrid.Instance != null)
        {
            UnityEngine.Object.Destroy(GenerateHexGrid.Instance.gameObject);
        }
        GameLogic.Instance.ResetMapInfo();
        base.StartCoroutine(this.GenerateMapCoroutine());
    }

    public void CreateGameBoardNoMap()
    {
        GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.m_HexBoard, this.m_GameBoardSpawnPoint.position, this.m_GameBoardSpawnPoint.rotation);
        // Iterating a Transform yields its direct children; each one is deactivated, so the board
        // exists with nothing shown.
        foreach (object obj in gameObject.transform)
        {
            Transform transform = (Transform)obj;
            transform.gameObject.SetActive(false);
        }
    }

    private IEnumerator GenerateMapCoroutine()
    {
        yield return new WaitForEndOfFrame();
        UnityEngine.Object.Instantiate<GameObject>(this.m_HexBoard, this.m_GameBoardSpawnPoint.position, this.m_GameBoardSpawnPoint.rotation);
        GenerateHexGrid.Instance.GenerateMap();
        yield break;
    }

    public void Update()
    {
        // Auto-detect runs only while the overworld camera renders, auto-detect is on and the game
        // is not paused.
        if (!OverworldCamera.Instance.m_Camera.enabled)
        {
            return;
        }
        if (!this.m_DisplayOptions.m_RunAutoDetect)
        {
            return;
        }
        if (uiOptionsMenu.Instance.IsPaused)
        {
            return;
        }
        // Before measuring, a custom resolution is dropped once and a custom post-processing
        // setting is dropped. Each takes a frame of its own by returning.
        if (this.m_DisplayOptions.m_CustomRes.isOn && !this.m_DisplayOptions.m_AlreadyTryStandardRes)
        {
            this.m_DisplayOptions.m_AlreadyTryStandardRes = true;
            this.m_DisplayOptions.ToggleCustomRes(false);
            this.m_DisplayOptions.m_CustomRes.isOn = false;
            this.m_DisplayOptions.UpdateResolution(true);
            return;
        }
        if (this.m_DisplayOptions.m_CustomPost.isOn)
        {
            this.m_DisplayOptions.ToggleCustomPost(false);
            this.m_DisplayOptions.m_CustomPost.isOn = false;
            return;
        }
        if (this.m_AutoDetectState == GameStart.AutoDetectState.Off)
        {
            // The first measuring frame seeds the average and opens a 3-second window.
            this.m_AutoDetectState = GameStart.AutoDetectState.On;
            this.m_DeltaTime = Time.deltaTime;
            this.m_Timer = Time.realtimeSinceStartup + 3f;
        }
        else
        {
            // Averages the frame time with equal weight on the new frame and the old average. An
            // average of 0.02 s followed by a 0.04 s frame gives 0.03 s, about 33 FPS.
            this.m_DeltaTime = Time.deltaTime * 0.5f + this.m_DeltaTime * 0.5f;
            if (Time.realtimeSinceStartup >= this.m_Timer)
            {
                float num = 1f / this.m_DeltaTime;
                // Below 30 FPS, a first reading sets the direction to Down. After an earlier step
                // up, detection is turned off and the state reset. In either case, if the index is
                // above 0, the level still drops one step and the 3-second window restarts.
                if (num < 30f)
                {
                    if (this.m_AutoDetectState == GameStart.AutoDetectState.On)
                    {
                        this.m_AutoDetectState = GameStart.AutoDetectState.Down;
                    }
                    else if (this.m_AutoDetectState == GameStart.AutoDetectState.Up)
                    {
                        this.m_DisplayOptions.TurnOffAutoDetect();
                        this.m_AutoDetectState = GameStart.AutoDetectState.Off;
                    }
                    if (this.m_DisplayOptions.m_SettingIndex == 0)
                    {
                        this.m_DisplayOptions.TurnOffAutoDetect();
                        this.m_AutoDetectState = GameStart.AutoDetectState.Off;
                    }
                    else
                    {
                        this.m_Timer = Time.realtimeSinceStartup + 3f;
                        this.m_DisplayOptions.m_SettingIndex--;
                        // Each step re-applies the resolution and maps the Unity quality name to
                        // the matching hardware setting level.
                        Debug.Log("FPS = " + num + ". Step down to " + QualitySettings.names[this.m_DisplayOptions.m_SettingIndex]);
                        this.m_DisplayOptions.UpdateResolution(true);
                        GridEditor.FTK_hwSettingDB.SetCurrentLevel(GridEditor.FTK_hwSetting.GetEnum(QualitySettings.names[this.m_DisplayOptions.m_SettingIndex]));
                    }
                }
                else
                {
                    // At 30 FPS or more the logic mirrors the low case: a first reading sets Up,
                    // and a rise after stepping Down ends detection. The level rises one step
                    // unless it is already at the last quality name.
                    if (this.m_AutoDetectState == GameStart.AutoDetectState.On)
                    {
                        this.m_AutoDetectState = GameStart.AutoDetectState.Up;
                    }
                    else if (this.m_AutoDetectState == GameStart.AutoDetectState.Down)
                    {
                        this.m_AutoDetectState = GameStart.AutoDetectState.Off;
                        this.m_DisplayOptions.TurnOffAutoDetect();
                    }
                    if (this.m_DisplayOptions.m_SettingIndex == QualitySettings.names.Length - 1)
                    {
                        this.m_AutoDetectState = GameStart.AutoDetectState.Off;
                        this.m_DisplayOptions.TurnOffAutoDetect();
                    }
                    else
                    {
                        this.m_Timer = Time.realtimeSinceStartup + 3f;
                        this.m_DisplayOptions.m_SettingIndex++;
                        Debug.Log("FPS = " + num + ". Step up to " + QualitySettings.names[this.m_DisplayOptions.m_SettingIndex]);
                        this.m_DisplayOptions.UpdateResolution(true);
                        GridEditor.FTK_hwSettingDB.SetCurrentLevel(GridEditor.FTK_hwSetting.GetEnum(QualitySettings.names[this.m_DisplayOptions.m_SettingIndex]));
                    }
                }
            }
        }
    }

    private void OnApplicationQuit()
    {
        // Only a started game with a recorded start time sends the end-session event. The float
        // start time is 0 until FTKGameStats.Initialize or ResetTime sets it.
        if (uiStartGame.Instance.m_GameStarted &&
            FTKGameStats.Inst.m_GameStartTime != 0f)
        {
            FTKGameStats.Inst.SendEndSession(null);
        }
    }

    public FTKHub m_FTKHub;

    public Transform m_GUIMain;

    public GameObject m_HexBoard;

    public Transform m_GameBoardSpawnPoint;

    public GameObject m_LightRig;

    [NonSerialized]
    public float m_SessionStartTime;

    /// <summary>
    /// Off until the first measuring frame. On means no step has been taken yet; Up and Down record
    /// the direction of the steps taken.
    /// </summary>
    private GameStart.AutoDetectState m_AutoDetectState;

    private static GameStart gGameStart;

    private float m_Timer;

    private float m_DeltaTime;

    private uiOptionsDisplay m_DisplayOptions;

    private enum AutoDetectState
    {
        Off,
        On,
        Up,
        Down
    }
}
