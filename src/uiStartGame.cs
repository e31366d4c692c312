/*
 * Runs the title screen and everything before play starts: connecting to a Photon server, creating
 * or joining a room, filling the waiting room, claiming character slots with mouse or controllers,
 * and handing over to the game. A PlayMaker FSM sequences most steps, and this class advances it
 * by sending events such as "NewGameLoadScene", "Continue" and "ShowLobby" from Photon callbacks
 * and its own methods. The master client decides shared values and pushes them to every client
 * through RPCs (SyncStartGameValues, ShowCreateCharacter, EnterFahrulRPC, AllCowsCreated), so all
 * clients walk the same sequence. Slot UIs, room members and the client snapshot live in
 * m_CreateUIs, m_PotentialPlayers and m_UniqueClients, which ShowStartPage and JoinGameDirect
 * clear. Resuming a saved run follows the same path, but it loads a GameSerialize instead of
 * generating a map.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using System.IO;
using UnityEngine.UI;
using FullInspector;
using Object = UnityEngine.Object;

/// <summary>
/// Singleton managed through OnOffManager.ISingleton. InitializeSingleton stores this object in the
/// static field that Instance returns, so Instance is null until that call has run.
/// </summary>
public class uiStartGame : FTKNetworkMC, OnOffManager.ISingleton
{
    /// <summary>
    /// Menu page controllers. The network failure handlers compare uiScreen.gCurrent against these
    /// to decide which page shows an error message or whether to restart instead.
    /// </summary>
    public StartGameFE.MainScreen m_MainScreen;
    public StartGameFE.GameConfig m_GameConfig;
    public StartGameFE.HouseRule m_HouseRule;
    public StartGameFE.WaitingRoom m_WaitRoom;
    public StartGameFE.uiLoreStore m_LoreStore;
    public StartGameFE.Lobby m_Lobby;
    public StartGameFE.ResumeBrowser m_ResumeBrowser;
    /// <summary>
    /// m_BetaDisclamer is closed by OnBetaDisclaimer. m_PrepareToDie is the screen that Update
    /// focuses on the very first frame of a session, and OnPrepareToDie leaves it.
    /// </summary>
    public uiScreen m_BetaDisclamer;
    public uiScreen m_PrepareToDie;

    public Transform m_ChatBoxTarget;
    public uiChatBox m_ChatBoxPrefab;

    /// <summary>
    /// Root of the character creation scene. CreateUI on it builds the per-slot uiQuickPlayerCreate
    /// entries that end up in m_CreateUIs.
    /// </summary>
    public uiCharacterCreateRoot m_CreateCharacterRoot;
    public Transform m_GeneratingMap;
    public Transform m_EnterFahrulButton;
    public FTKSelectable m_RandomizePartyButton;
    public FTKSelectable m_BackToStartButton;

    /// <summary>
    /// When true, solo and local co-op games still connect to a server and use an online room. When
    /// false, OnResumeGame2 disconnects and creates an offline room instead.
    /// </summary>
    public bool m_UseOnlineSinglePlayer = true;
    /// <summary>
    /// m_SpecificServer is used only while m_ConnectToSpecifcServer is true. AuthTicketCallback
    /// clears both flags after each attempt, so they affect a single connection.
    /// </summary>
    public CloudRegionCode m_SpecificServer = CloudRegionCode.us;
    public bool m_FindBestServer = false;
    public bool m_ConnectToSpecifcServer = false;
    /// <summary>
    /// Set by JoinGameDirect for invite joins. It makes _OnJoinedLobby join gJoinDirectRoomName
    /// directly instead of showing the lobby, and ShowStartPage clears it.
    /// </summary>
    public bool m_JoiningDirect = false;

    /// <summary>
    /// Decides what LoadGame does. NewGame is not handled there; new games generate their map
    /// through CreateMap instead.
    /// </summary>
    public enum StartMode
    {
        NewGame = 0,
        LoadMap = 1,
        LoadGame = 2,
    }

    [System.NonSerialized]
    public StartMode m_StartMode;

    /// <summary>
    /// Path of the save to load. SetLoadGame, SetLoadMap and OnResumeGame write it, and LoadGame
    /// reads it.
    /// </summary>
    string m_LoadFileName;
    [System.NonSerialized]
    public bool m_GameStarted;
    [System.NonSerialized]
    public bool m_FahrulEntered;

    [System.NonSerialized]
    public List<uiQuickPlayerCreate> m_CreateUIs = new List<uiQuickPlayerCreate>();

    [System.NonSerialized]
    public List<PotentialPlayers> m_PotentialPlayers = new List<PotentialPlayers>();

    [System.NonSerialized]
    public List<int> m_UniqueClients = new List<int>();

    [System.NonSerialized]
    public string m_RoomID = string.Empty;

    /// <summary>
    /// One waiting-room entry. m_Include is false for players beyond the slot limit, and those
    /// players are removed by TrimPotentialPlayers.
    /// </summary>
    public class PotentialPlayers
    {
        public int m_PhotonPlayerID;
        public string m_PlayerName;
        public bool m_Include;
    };

    /// <summary>
    /// Passed as the game version to every Photon connect call in this class.
    /// </summary>
    public string m_GameVersion = "1.0";
    public float m_FadeTime = 0.5f;
    /// <summary>
    /// Seconds that WaitingForWebMessage waits for a server warning message before it moves on to
    /// the lobby.
    /// </summary>
    public float m_WebMessageTimeout = 3f;

    /// <summary>
    /// Makes Update run its start-up dispatch exactly once, on the first frame of this object.
    /// </summary>
    bool m_FirstFrame = true;
    /// <summary>
    /// Set once the save has loaded or the camera pan has finished, and cleared by ShowStartPage.
    /// While it is true, Update polls for slot claims and readiness.
    /// </summary>
    bool m_MapReady;

    public uiStoryIntroCycle m_StoryIntroCycle;
    public RawImage m_AttractorVideoScreen;

    public PlayMakerFSM m_FSM;

    /// <summary>
    /// Drives the periodic player list broadcast that the master sends while the waiting room is
    /// active.
    /// </summary>
    public FTKTimer m_RefreshListTimer;

    public Text m_ConnectingToServerText;

    public RegionCodeLookup m_RegionCodeLookup;

    [System.NonSerialized]
    public Dictionary<GameLogic.GameMode, string> m_GameModeNames = new Dictionary<GameLogic.GameMode, string>
	{
		{ GameLogic.GameMode.SinglePlayer, "STR_buttonSolo" },
		{ GameLogic.GameMode.Multiplayer, "STR_buttonOnlineCoop" },
        { GameLogic.GameMode.LocalMultiplayer, "STR_buttonLocalCoop" }
	};

    // Save related
    [System.NonSerialized]
    public string m_ResumeFilename = string.Empty;

    /// <summary>
    /// Save data loaded by LoadGame and handed back in LoadGameFinished. It is read when rebuilding
    /// slots, entering the game and finishing deserialization.
    /// </summary>
    [System.NonSerialized]
    public GameSerialize m_GameSerialize;

    /// <summary>
    /// Number of character slots in this game. ExplicitSync marks it for sync, and
    /// SyncStartGameValues also sets it on every client.
    /// </summary>
    [System.NonSerialized][ExplicitSync]
    public int m_ActualMaxCharCount;

    /// <summary>
    /// Backing field for Instance. It is assigned in InitializeSingleton.
    /// </summary>
    static uiStartGame guiStartGame;

    public static uiStartGame Instance { get { return guiStartGame; } }

    /// <summary>
    /// Prompt style chosen in EnterFahrulRPC on the master client: Mouse if the left mouse button
    /// was released that frame, otherwise Joystick.
    /// </summary>
    [System.NonSerialized]
    public ControllerType m_PromptControllerType = ControllerType.Mouse;
    [System.NonSerialized]
    public uiButtonPromptTag.ControllerModel m_PromptControllerModel;
    
    /// <summary>
    /// Filled by the WebMessage callback. WaitingForWebMessage polls it until it is no longer
    /// empty.
    /// </summary>
    private string m_WebMessage = string.Empty;

    /// <summary>
    /// Per-mode save file suffixes that GetSaveFileFullName appends to a game definition's save
    /// name.
    /// </summary>
    public static string SAVE_NAME_SOLO = "solo.bin";
    public static string SAVE_NAME_LMP = "local.bin";
    public static string SAVE_NAME_OMP = "online.bin";
    public static string SAVE_PATH = "save";
    public static string MOD_PATH = "mod";
    /// <summary>
    /// Relative prefix, unlike GetSavePathSlash, which is rooted in Application.persistentDataPath.
    /// </summary>
    public static string SAVE_PATH_SLASH = SAVE_PATH + FileSystemHelper.DirectorySeparator;

    private static bool m_requestedDeliveries = false;

    /// <summary>
    /// Keys for the client-ready counters used with WaitForClientRPCComplete, ClientsReadyReset and
    /// ClientReady.
    /// </summary>
    private static string CreateUIsSync = "CreateUIsSync";
    private static string EnterGameSync = "EnterGameSync";

    /// <summary>
    /// True while a saved run is being resumed. It switches slot lookup, UI creation and entry into
    /// the game onto their resume paths.
    /// </summary>
    [System.NonSerialized][ExplicitSync]
    public bool m_IsResuming;

    /// <summary>
    /// Copied from the loaded save's m_IsAutoSave flag and passed to all clients through
    /// EnterFahrulRPC.
    /// </summary>
    [System.NonSerialized]
    public bool m_IsResumingAutoSave;

    /// <summary>
    /// Time of day shown on the title diorama. It comes from the diorama itself on a new game and
    /// from the save's game info on a resume.
    /// </summary>
    [System.NonSerialized][ExplicitSync]
    public TimeOfDayProperties.TimeOfDay m_ResumeTOD;

    [System.NonSerialized][ExplicitSync]
    public string m_GameDefName;

    [System.NonSerialized]
    public bool m_JoiningOnlineGame = false;

    /// <summary>
    /// Static so the values stay across GameLogic.RestartGame. OnLobbyEnter fills them before
    /// restarting, and Update checks gRestartJoinGame on its first frame to call JoinGameDirect.
    /// </summary>
    public static string gJoinDirectRoomName;
    /// <summary>
    /// True only until the first Update of the session. That first frame is the only one that
    /// focuses the m_PrepareToDie screen.
    /// </summary>
    public static bool gIsFirstTime = true;
    public static bool gRestartJoinGame = false;
    public static CloudRegionCode gJoinDirectRegion = CloudRegionCode.none;

    [System.NonSerialized]
    public bool m_HasFocus = true;

    /// <summary>
    /// Forced to true in development builds by InitializeSingleton.
    /// </summary>
    [System.NonSerialized]
    public bool m_HasCustomSkin;
    [System.NonSerialized]
    public bool m_HasCustomHelmet;
    [System.NonSerialized]
    public bool m_HasCustomBackpack;

    [System.NonSerialized]
    public ulong m_SteamLobbyID;

    /// <summary>
    /// Game info of the run picked in the resume browser. OnResumeGame takes m_ResumeTOD from it.
    /// </summary>
    public GameSerialize.GameInfo m_ResumeGameInfo;

    /// <summary>
    /// The AssignDevice of type None with ID 0 is the "nothing claimed" default.
    /// </summary>
    [System.NonSerialized]
    public AssignDevice m_FirstClaimDevice = new AssignDevice(AssignDevice.Type.None, 0);
    public AssignDevice m_FirstControllerDevice = new AssignDevice(AssignDevice.Type.None, 0);

    /// <summary>
    /// Index of the next character to create in the chain that StartGame begins and
    /// CreatePlayerFinishedRPC continues.
    /// </summary>
    private int m_CreatePlayerCount;
    /// <summary>
    /// Number of kicked players whose disconnect is still expected. When OnPhotonPlayerDisconnected
    /// counts it down to zero, it sends "Continue" to the FSM.
    /// </summary>
    private int m_WaitRemovalConfirmCount;
    private DisconnectCause m_DisconnectCause;
    private string m_BugReportGroupReportId;

    /// <summary>
    /// Initializes input first, then publishes the instance. The FSM stays disabled until
    /// OnPrepareToDie, OnBetaDisclaimer, JoinGameDirect or the first-frame branch of Update enables
    /// it.
    /// </summary>
    public void InitializeSingleton()
    {
        FTKInput.Instance.Initialize();
		guiStartGame = this;
        m_FSM.enabled = false;
        m_AttractorVideoScreen.gameObject.SetActive(false);
        m_GameStarted = false;

        if (FTKVersion.Instance.m_IsDevelopment)
        {
            m_HasCustomSkin = true;
            m_HasCustomHelmet = true;
            m_HasCustomBackpack = true;
        }
    }

    ////////////////////////////////////////////////////////////
    // Resume game related
    ////////////////////////////////////////////////////////////
	public string GetResumeFilename()
	{
		return m_ResumeFilename;
	}

	/// <summary>
	/// Picks the first free run file name. The name is the save file ID, then "_Year_Month_Day" in
	/// UTC without zero padding, then "_count.run", where count starts at 0 and goes up while the
	/// file exists. The full path under GetSavePathSlash is stored in m_ResumeFilename.
	/// </summary>
	public void GenerateResumeFilename()
	{
		System.DateTime now = System.DateTime.UtcNow;
		
		string suffix = string.Format("_{0}_{1}_{2}", now.Year, now.Month, now.Day);
		int count = 0;
		string saveroot = GetSavePathSlash();
		string savefile = GameDefinition.Instance.GetSaveFileID();
		while (true)
		{
            string filename = savefile + suffix + "_" + count.ToString() + ".run";
			string fullname = saveroot + filename;
			if (File.Exists(fullname))
			{
				++count;
			}
			else
			{
				m_ResumeFilename = fullname;
				break;
			}
		}
	}

    /// <summary>
    /// Builds a relative path from SAVE_PATH_SLASH, the definition's m_SaveFilename, an underscore
    /// and the mode suffix. For a save name F in Multiplayer this gives "save/F_online.bin", with
    /// the platform separator. A mode outside the three cases leaves the suffix empty.
    /// </summary>
    public string GetSaveFileFullName(string _gameDefName, GameLogic.GameMode _gamemode)
    {
        string savefile = GameDefManager.Instance.m_GameDefinitions[_gameDefName].m_SaveFilename;

        string save = string.Empty;
        switch (_gamemode)
        {
            case GameLogic.GameMode.SinglePlayer:
                save = SAVE_NAME_SOLO;
                break;
            case GameLogic.GameMode.LocalMultiplayer:
                save = SAVE_NAME_LMP;
                break;
            case GameLogic.GameMode.Multiplayer:
                save = SAVE_NAME_OMP;
                break;
        }

        string savefull = SAVE_PATH_SLASH + savefile + "_" + save;
        return savefull;
    }
    
    /// <summary>
    /// Absolute save folder: persistentDataPath, a separator, then SAVE_PATH. GetModPath and
    /// GetSavePathSlash build on this.
    /// </summary>
    public static string GetSavePath()
    {
        return Application.persistentDataPath + FileSystemHelper.DirectorySeparator + SAVE_PATH;
    }

    public static string GetModPath()
    {
        return GetSavePath() + FileSystemHelper.DirectorySeparator + MOD_PATH;
    }

    public static string GetSavePathSlash()
    {
        return GetSavePath() + FileSystemHelper.DirectorySeparator;
    }

    /// <summary>
    /// Closes the disclaimer, then enables the FSM before sending it the event, because a disabled
    /// FSM would not act on the event.
    /// </summary>
    public void OnBetaDisclaimer()
    {
        FTKInput.Instance.Close(m_BetaDisclamer);
        m_FSM.enabled = true;
        m_FSM.SendEvent("NewGameLoadScene");
    }

	/// <summary>
	/// Disables the button first so a hotkey cannot fire it again while the coroutine waits.
	/// </summary>
	public void OnPrepareToDie()
	{
        //clear focus so the button can't respond to hotkeys when disabled...
        m_PrepareToDie.GetComponentInChildren<Button>().interactable = false;
        StartCoroutine(WaitForAuthenticate());
	}

    /// <summary>
    /// Polls each frame until platform authentication has finished. It then copies the title
    /// diorama's preview time of day into m_ResumeTOD and re-applies it, enables the FSM and sends
    /// the new-game event. The screen is closed last.
    /// </summary>
    IEnumerator WaitForAuthenticate()
    {
        while (PublishPlatform.IsAuthenticating)
        {
            yield return null;
        }

        var titleSet = SelectScreenCamera.Instance.m_TitleSet;
        var titleDio = titleSet.GetComponent<Diorama>();
        m_ResumeTOD = titleDio.m_PreviewTimeOfDay;
        SetTitleTOD(m_ResumeTOD);

        m_FSM.enabled = true;
        m_FSM.SendEvent("NewGameLoadScene");
        FTKInput.Instance.Close(m_PrepareToDie);
    }

    /// <summary>
    /// Converts an old per-mode save into a ".run" file. It loads the save, stamps it with the
    /// definition name, the mode and the file's last UTC write time, re-serializes and compresses
    /// it, overwrites the file and renames it. File.Move throws if the ".run" target already
    /// exists. If compression returns null, the file is left untouched and a stat is sent.
    /// </summary>
    void MigrateSaveFiles2(string _gameDef, GameLogic.GameMode _gameType)
    {
        string savefile = GetSaveFileFullName(_gameDef, _gameType);

        if (File.Exists(savefile))
        {
            GameSerialize gs = GameSerialize.GetGameSerialize(savefile);
            gs.m_GameInfo.m_GameDefinition = _gameDef;
            gs.m_GameInfo.m_GameType = _gameType;
            gs.m_GameInfo.m_SaveTime = File.GetLastWriteTimeUtc(savefile);
            string text = SerializationHelpers.SerializeToContent<GameSerialize, FullInspector.FullSerializerSerializer>(gs);
            byte[] data = GameSerialize.Compress(text);
            if(data != null )
            {
                File.WriteAllBytes(savefile, data);
                File.Move(savefile, Path.ChangeExtension(savefile, ".run"));
            }
            else
            {
                Debug.Log("Save game compress failed");
                FTKGameStats.Inst.SendCustomStats("zipError", new Dictionary<string, object>() {{"Func", "SaveGame"}});
            }
        }
    }

    /// <summary>
    /// Runs the per-mode migration for every loaded game definition, once for each of the three
    /// game modes.
    /// </summary>
    void MigrateSaveFiles()
    {
        List<string> deleteGame = new List<string>();
        foreach (GameDefinition gd in GameDefManager.Instance.m_GameDefinitions.Values)
        {
            MigrateSaveFiles2(gd.name, GameLogic.GameMode.SinglePlayer);
            MigrateSaveFiles2(gd.name, GameLogic.GameMode.Multiplayer);
            MigrateSaveFiles2(gd.name, GameLogic.GameMode.LocalMultiplayer);
        }
    }

    //use this to determine if we can restore saves from an older version we might want to support 
    bool SupportSaveGameVersion( string _saveVersion )
    {
        return true;
    }

	/// <summary>
	/// Resets the title state: it clears the slot, player and client lists, hides the enter button
	/// and clears the resume, map-ready and joining flags. This way a return from a previous
	/// attempt starts clean.
	/// </summary>
	public void ShowStartPage()
	{
		SelectScreenCamera.Instance.SetForTitle();
        DiscordController.Instance.UpdatePresence(false);
        m_CreateUIs.Clear();
        m_PotentialPlayers.Clear();
        m_UniqueClients.Clear();
        m_MainScreen.Show();
        m_EnterFahrulButton.gameObject.SetActive(false);
        m_IsResuming = false;
        m_MapReady = false;

        // Turn off fire particle on title screen
        AudioManager.Instance.AudioEvent("Stop_main_menu_fire_lp", null);

		// Re-reads the diorama's own preview time so that a time of day left over from a resume is
		// replaced.
		Diorama titleDio = SelectScreenCamera.Instance.m_TitleSet.GetComponent<Diorama>();
		m_ResumeTOD = titleDio.m_PreviewTimeOfDay;
		SetTitleTOD(m_ResumeTOD);

		m_JoiningOnlineGame = false;
        m_JoiningDirect = false;
    }

	public void ShowGameConfig()
	{
		m_GameConfig.Show();
	}

	public void ShowWaitingRoom()
	{
		m_WaitRoom.Show();
	}

	public void ShowResumeBrowser()
	{
		m_ResumeBrowser.Show();
	}

	/// <summary>
	/// Closes the current screen before showing the lobby.
	/// </summary>
	public void ShowLobby()
	{
		uiScreen.CloseCurrent();
		m_Lobby.Show();
	}

	public TimeOfDayProperties.TimeOfDay GetStartGameTOD()
	{
		var titleSet = SelectScreenCamera.Instance.m_TitleSet;
		Diorama titleDio = titleSet.transform.GetComponent<Diorama>();
		return titleDio.m_PreviewTimeOfDay;
	}

	/// <summary>
	/// Sets the preview time on the title diorama and then calls PreviewLighting so the lighting
	/// updates right away.
	/// </summary>
	public void SetTitleTOD(TimeOfDayProperties.TimeOfDay _tod)
	{
		var titleSet = SelectScreenCamera.Instance.m_TitleSet;
		titleSet.transform.GetComponent<Diorama>().m_PreviewTimeOfDay = _tod;
		titleSet.transform.GetComponent<Diorama>().PreviewLighting();
	}

	/// <summary>
	/// Counts the slots owned by this client. Unclaimed resume slots have m_PhotonID -1, so they
	/// never match.
	/// </summary>
	public int GetNumLocalPlayer()
	{
		int result = 0;
		foreach( var ui in m_CreateUIs)
		{
			if (ui.m_PhotonID == PhotonNetwork.player.ID)
			{
				++result;
			}
		}
		return result;
	}

	/// <summary>
	/// Slots this client may take: total slots minus one per other player in the room. With 4 slots
	/// and 2 other players, this client may hold 2.
	/// </summary>
	public int GetMaxLocalSlot()
	{
		return Instance.m_ActualMaxCharCount - PhotonNetwork.otherPlayers.Length;
	}

	/// <summary>
	/// Finds the next free slot index. When resuming, it is the first UI whose m_PhotonID is -1, or
	/// m_ActualMaxCharCount if none is free. For a new game, it relies on m_CreateUIs being sorted
	/// by turn index and returns the first gap. Turn indices 0,1,3 return 2; turn indices 0,1,2
	/// return 3. Callers treat a result of m_ActualMaxCharCount or more as "no slot left".
	/// </summary>
	public int GetNextUnclaimSlot()
	{
		if( m_IsResuming )
		{
			int index = Instance.m_ActualMaxCharCount;
			for (int i = 0; i < m_CreateUIs.Count; ++i)
			{
				uiQuickPlayerCreate ui = m_CreateUIs[i];
                if( ui.m_PhotonID == -1)
				{
					index = i;
					break;
				}
			}
			return index;
		}
		else
		{
			int index = 0;
			for (int i = 0; i < m_CreateUIs.Count; ++i)
			{
				uiQuickPlayerCreate ui = m_CreateUIs[i];
				if (index < ui.m_TurnIndex)
				{
					return index;
				}
				++index;
			}
			return index;
		}
	}

    /// <summary>
    /// Prepares a save load: it records the file, switches to LoadGame mode, marks the run as
    /// resuming and applies the difficulty and time of day before the scene flow continues.
    /// </summary>
    public void SetLoadGame(string _gamefile, GameDifficulty.DifficultyType _diff, TimeOfDayProperties.TimeOfDay _tod)
    {
        m_LoadFileName = _gamefile;
        m_StartMode = StartMode.LoadGame;
        m_IsResuming = true;
        GameFlow.Instance.SetGameModeDifficulty(_diff);
        m_ResumeTOD = _tod;
    }

    public void SetLoadMap(string _gamefile)
    {
        m_LoadFileName = _gamefile;
        m_StartMode = StartMode.LoadMap;
    }

    /// <summary>
    /// Entry from the resume browser. It records the run file and info, mirrors the current game
    /// mode into the static GameLogic.gGameMode, which OnResumeGame2 reads, and takes the saved
    /// time of day.
    /// </summary>
    public void OnResumeGame(StartGameFE.ResumeBrowser.RunInfo _runInfo)
    {
        ++FTKGameStats.Inst.m_ResumeGame;
        m_IsResuming = true;
        m_StartMode = StartMode.LoadGame;
        m_LoadFileName = _runInfo.m_Filename;
        if (GameLogic.Instance.m_GameMode == GameLogic.GameMode.SinglePlayer)
        { 
            GameLogic.gGameMode = GameLogic.GameMode.SinglePlayer;
        }
        else if (GameLogic.Instance.m_GameMode == GameLogic.GameMode.LocalMultiplayer)
        { 
            GameLogic.gGameMode = GameLogic.GameMode.LocalMultiplayer;
        }
        else
        {
            GameLogic.gGameMode = GameLogic.GameMode.Multiplayer;
        }
        m_ResumeGameInfo = _runInfo.m_GameInfo;
        m_ResumeTOD = m_ResumeGameInfo.m_TOD;

        OnResumeGame2();
    }

    /// <summary>
    /// Restores GameLogic's mode from gGameMode and picks a connection path. Solo and local co-op
    /// connect to the default server, or go offline when m_UseOnlineSinglePlayer is false. Online
    /// co-op creates the game at once if already connected, otherwise it connects first.
    /// </summary>
    public void OnResumeGame2()
    {
        if (GameLogic.gGameMode == GameLogic.GameMode.SinglePlayer)
        {
            GameLogic.Instance.m_GameMode = GameLogic.GameMode.SinglePlayer;
            if (m_UseOnlineSinglePlayer == true)
            {
                ConnectToDefaultServer();
            }
            else
            {
                // Drops any open server connection before the offline room is created.
                if (Instance.IsPhotonServerConnected)
                {
                    PhotonNetwork.Disconnect();
                }
                GameLogic.Instance.CreateOfflineRoom("OfflineSinglePlayer");
            }
        }
        else if (GameLogic.gGameMode == GameLogic.GameMode.LocalMultiplayer)
        { 
            GameLogic.Instance.m_GameMode = GameLogic.GameMode.LocalMultiplayer;

            if (m_UseOnlineSinglePlayer == true)
            {
                ConnectToDefaultServer();
            }
            else
            {
                if (Instance.IsPhotonServerConnected)
                {
                    PhotonNetwork.Disconnect();
                }
                GameLogic.Instance.CreateOfflineRoom("OfflineMultiPlayer");
            }
        }
        else
        {
            GameLogic.Instance.m_GameMode = GameLogic.GameMode.Multiplayer;
            if (Instance.IsPhotonServerConnected)
            {
                m_GameConfig.CreateGame(true);
            }
            else
            {
                ConnectToDefaultServer();
            }
        }
    }

    /// <summary>
    /// True only while Photon reports the Connected state. Connecting or disconnecting states count
    /// as not connected.
    /// </summary>
    public bool IsPhotonServerConnected { get { return PhotonNetwork.connectionState == ConnectionState.Connected; } }

    /// <summary>
    /// Starts the unlock merge. Offline, the RPC method is called directly. Online, it is sent
    /// through the server to all clients. The null unlock argument marks this first call, and the
    /// FSM gets "Continue" once the ContinueFSM completes.
    /// </summary>
    public void SyncStats()
    {
        Debug.Log("Sync Stats");
        if (PhotonNetwork.offlineMode)
        {
            SyncStatsRPC(new ContinueFSM(StatsSyncComplete, ContinueFSM.WaitClients.All), null);
        }
        else
        {
            RPCAllViaServer("SyncStatsRPC", new ContinueFSM(StatsSyncComplete, ContinueFSM.WaitClients.All), null);
        }
    }

    /// <summary>
    /// Merges lore unlock flags across clients. On the first call (_unlocks is null), this client
    /// builds its own flags from the lore DB in array order, with 1 for unlocked and 2 for
    /// revealed, and sends them to the other clients. On calls carrying another client's flags,
    /// each entry is combined into m_SharedUnlocks, and the result is written back into _unlocks.
    /// </summary>
    [PunRPC]
    public void SyncStatsRPC(ContinueFSM _cfsm, GameLogic.SharedUnlocks[] _unlocks)
    {
        bool sendSelf = false;

        if (_unlocks == null)
        {
            System.Array a = System.Enum.GetValues(typeof(GridEditor.FTK_loreItem.ID));
            // Both arrays are rebuilt from scratch, so merging always starts from this client's
            // own flags.
            GameLogic.Instance.m_SharedUnlocks = new GameLogic.SharedUnlocks[a.Length - 1];
            _unlocks = new GameLogic.SharedUnlocks[a.Length - 1];
            int count = 0;
            foreach (var lore in GridEditor.FTK_loreItemDB.GetDB().m_Array)
            {
                GameLogic.SharedUnlocks curSU = (GameLogic.SharedUnlocks)(lore.IsUnlock() ? 1 : 0);
                curSU |= (GameLogic.SharedUnlocks)(lore.IsReveal() ? 2 : 0);
                _unlocks[count] = curSU;
                GameLogic.Instance.m_SharedUnlocks[count] = curSU;
                count++;
            }
            sendSelf = true;
        }
        else
        {
            GridEditor.FTK_loreItemDB loredb = GridEditor.FTK_loreItemDB.GetDB();
            // Clamped to the shortest of the three arrays so a peer with a different lore count
            // cannot push an index out of range.
            int unlockCount = Mathf.Min(_unlocks.Length, loredb.m_Array.Length, GameLogic.Instance.m_SharedUnlocks.Length);
            for (int i = 0; i < unlockCount; ++i)
            {
                GridEditor.FTK_loreItem ftk_loreItem = loredb.m_Array[i];
                try
                {
                    // Items that require all players keep a flag only if everyone has it (AND).
                    // Other items keep a flag if anyone has it (OR). For example, a local value of
                    // 3 merged with an incoming 1 gives 1 under AND and 3 under OR.
                    if (ftk_loreItem.GetStatistic().m_ShareStatsRequireAll)
                    {
                        GameLogic.Instance.m_SharedUnlocks[i] &= _unlocks[i];
                    }
                    else
                    {
                        GameLogic.Instance.m_SharedUnlocks[i] |= _unlocks[i];
                    }
                }
                catch (System.Exception)
                {
                    // If reading the item's statistic throws, that item's merge is skipped and
                    // only its ID is logged. The local value is still copied into _unlocks below.
                    Debug.Log(ftk_loreItem.m_ID);
                }
                _unlocks[i] = GameLogic.Instance.m_SharedUnlocks[i];
            }
        }
        // With other players present, this client's flags go to everyone else, and the original
        // continuation runs once all of them have answered. Alone in the room, it continues at
        // once.
        if (sendSelf && PhotonNetwork.playerList.Length > 1)
        {
            System.Action sentToSelf = () => { _cfsm.Continue(); };
			RPCAllButSelf("SyncStatsRPC", new ContinueFSM(sentToSelf, ContinueFSM.WaitClients.AllButSelf), _unlocks);
        }
        else
        {
            _cfsm.Continue();
        }
    }

    private void StatsSyncComplete()
    {
        Instance.m_FSM.SendEvent("Continue");
    }

    /// <summary>
    /// Solo and local co-op initialize the game definition here, then run character creation
    /// without preferred start realms.
    /// </summary>
    public void ShowCreateCharacterMC()
    {
        if (!GameLogic.Instance.IsMultiplayer())
        {
            // For single player only
            GameDefinition.Instance.Initialize();
        }
        ShowCreateCharacter(m_GameDefName, null);
    }

    /// <summary>
    /// Applied on every client, master included, so slot count, difficulty, rules and the random
    /// seed are the same everywhere before map or player creation starts.
    /// </summary>
    [PunRPC]
    public void SyncStartGameValues(bool _isResuming, int _playerCount, GameDifficulty.DifficultyType _dt, GameFlow.Rules2 _rules, int _seed)
    {
        m_IsResuming = _isResuming;
        m_ActualMaxCharCount = _playerCount;
        GameFlow.Instance.SetGameModeDifficulty(_dt);
        GameFlow.Instance.m_Rules = _rules;
        GameFlow.Instance.m_Random = new FTKRandom(_seed);
    }

    /// <summary>
    /// Opens character creation on each client. Non-master clients initialize the definition with
    /// the host's preferred start realms and send "ClientEnd" to their FSM. Every client snapshots
    /// the room's player IDs. The master then pushes the start values and either loads the save or
    /// starts map generation, and all clients start the "generating map" flasher.
    /// </summary>
    [PunRPC]
    public void ShowCreateCharacter(string _gameDefName, GridEditor.FTK_realm.ID[] _preferredStartRealm)
    {
        DiscordController.Instance.UpdatePresence(true);
        m_GameDefName = _gameDefName;
        if (!IsMasterClient)
        {
           // This will set up things like realmbounds so that we know where to spawn the map
           GameDefinition.Instance.Initialize(_preferredStartRealm);
           Instance.m_FSM.SendEvent("ClientEnd");
        }
        // Closing the room stops new players from joining once character creation begins, while it
        // stays visible.
        PhotonNetwork.room.visible = true;
        PhotonNetwork.room.open = false;
        uiScreen.CloseCurrent();
        m_UniqueClients.Clear();
        foreach (var p in PhotonNetwork.playerList)
        {
            m_UniqueClients.Add(p.ID);
        }

        // Turn on fire particle when character select
        AudioManager.Instance.AudioEvent("Play_main_menu_fire_lp", null);
        AudioManager.Instance.AudioEvent("Mute_All_Exploration_Audio", null);

        m_CreateCharacterRoot.Show();

        bool isMaster = false;
        GameFlowMC.Instance.m_IsMapReady = false;
        if (IsMasterClient)
        {
            // RPCAllSelf includes the master, so it applies the same values it sends. Random.Range
            // with int bounds excludes the maximum.
            RPCAllSelf("SyncStartGameValues", m_IsResuming, m_ActualMaxCharCount, GameFlow.Instance.m_GameDifficultyType, GameFlow.Instance.m_Rules, Random.Range(0, int.MaxValue));
            if (m_IsResuming)
            {
                SetTitleTOD(m_ResumeTOD);
                LoadGame(LoadGameFinished);
            }
            else
            {
                StartCoroutine(CreateMap());
                isMaster = true;

                if(GameLogic.Instance.IsSinglePlayer())
                {
                    // In solo play every slot is created up front, because the flashing loop waits
                    // for m_CreateUIs to reach m_ActualMaxCharCount.
                    CreateAllCreatePlayerUIs();
                }
            }
        }
        else
        {
            SetTitleTOD(m_ResumeTOD);
        }

        m_GeneratingMap.gameObject.SetActive(true);

        StartCoroutine(FlashGeneratingMapCoroutine(isMaster));
    }

    /// <summary>
    /// Creates one slot UI per character slot with its default name and no serialized data.
    /// </summary>
    private void CreateAllCreatePlayerUIs()
    {
        for (int i = 0; i < m_ActualMaxCharCount; i++)
        {
            var label = uiQuickPlayerCreate.GetCharacterName(i);
            m_CreateCharacterRoot.CreateUI(i, label, string.Empty);
        }
    }

    /// <summary>
    /// Callback from GameSerialize.Load. It stores the save and, in solo play, builds each slot
    /// from the saved player's serialized content and name, so m_PlayerSerialize must hold at least
    /// m_ActualMaxCharCount entries. Multiplayer slots are built later in WaitUntilPanningFinished.
    /// It then marks the map ready.
    /// </summary>
    public void LoadGameFinished(GameSerialize _gs)
    {
        m_GameSerialize = _gs;

        if(GameLogic.Instance.IsSinglePlayer())
        {
            for (int i = 0; i < m_ActualMaxCharCount; i++)
            {
                var _sz = SerializationHelpers.SerializeToContent<PlayerSerialize, FullInspector.FullSerializerSerializer>(m_GameSerialize.m_PlayerSerialize[i]);

                string label = m_GameSerialize.m_PlayerSerialize[i].m_CharacterName;
                var ui = m_CreateCharacterRoot.CreateUI(i, label, _sz);
            }
        }
           
        m_MapReady = true;
    }

    /// <summary>
    /// Waits until the given time, then fades the tip panel's alpha linearly from 1 to 0 over one
    /// second and hides it. Half a second into the fade, the alpha is 0.5.
    /// </summary>
    IEnumerator UpdateDidYouKnow(float _DidYouKnowStopTime)
    {
        while(Time.time < _DidYouKnowStopTime)
        {
            yield return null;
        }

        float fadeDuration = 1.0f;
        float disappearTime = Time.time + fadeDuration;
        while (Time.time < disappearTime)
        {
            float alpha = Mathf.Clamp01((disappearTime - Time.time) / fadeDuration);
            m_CreateCharacterRoot.m_DidyYouKnow.m_CanvasGroup.alpha = alpha;
            yield return null;
        }
        m_CreateCharacterRoot.m_DidyYouKnow.gameObject.SetActive(false);

    }

    /// <summary>
    /// Blinks the generating indicator, 0.75 s on and 0.4 s off, until the map is ready and, in
    /// solo play, every slot UI exists. The master re-sends m_IsMapReady every frame of each blink
    /// and once more after the loop, so clients get the final value. Clients just wait out the
    /// scaled-time blinks. Afterwards the camera pan starts and WaitUntilPanningFinished takes
    /// over.
    /// </summary>
    IEnumerator FlashGeneratingMapCoroutine(bool enableRandomize)
    {
        float onTime = 0.75f;
        float offTime = 0.4f;
        while (!GameFlowMC.Instance.m_IsMapReady || (m_CreateUIs.Count != m_ActualMaxCharCount && GameLogic.Instance.IsSinglePlayer()))
        {
            m_GeneratingMap.gameObject.SetActive(true);

            if (IsMasterClient)
            {
                float stopTime = Time.realtimeSinceStartup + onTime;
                while (Time.realtimeSinceStartup < stopTime)
                {
                    GameFlowMC.Instance.SyncMember("m_IsMapReady");
                    yield return null;
                }
            }
            else
            {
                yield return new WaitForSeconds(onTime);
            }

            m_GeneratingMap.gameObject.SetActive(false);

            if (IsMasterClient)
            {
                float stopTime = Time.realtimeSinceStartup + offTime;
                while (Time.realtimeSinceStartup < stopTime)
                {
                    GameFlowMC.Instance.SyncMember("m_IsMapReady");
                    yield return null;
                }
            }
            else
            {
                yield return new WaitForSeconds(offTime);
            }
        }
        if (IsMasterClient)
        {
            GameFlowMC.Instance.SyncMember("m_IsMapReady");
        }

        // Transition to create scene!
        SelectScreenCamera.Instance.GetComponent<Animator>().SetTrigger("pan");
        m_GeneratingMap.gameObject.SetActive(false);

        StartCoroutine(WaitUntilPanningFinished(enableRandomize));
    }

    /// <summary>
    /// Polls the camera animator's base layer each frame until its current state is named
    /// "complete".
    /// </summary>
    IEnumerator WaitUntilPanningFinished(bool _enableRandomize)
    {
        var anim = SelectScreenCamera.Instance.GetComponent<Animator>();
        while (true)
        {
            AnimatorStateInfo si = anim.GetCurrentAnimatorStateInfo(0);
            if (si.IsName("complete"))
            {
                break;
            }

            yield return null;
        }

        // Turn those pesky colliders back on
        m_CreateCharacterRoot.m_UIRoot.gameObject.SetActive(true);
        foreach (var ui in m_CreateUIs)
        {
            ui.transform.localPosition = Vector3.zero;
        }

        m_MapReady = true;

        // Run Initialize player UI for all players
        if (GameLogic.Instance.IsSinglePlayer())
        {
            if (!m_IsResuming)
            {
                // New solo game: slots take the room's potential players in order. Slots beyond
                // that list get the local player's ID, and all of them get device None. Focus then
                // goes to the first slot's name field, which requires at least one slot.
                int count = 0;
                foreach (var ui in m_CreateUIs)
                {
                    int id = PhotonNetwork.player.ID;
                    if (count < m_PotentialPlayers.Count)
                    {
                        id = m_PotentialPlayers[count].m_PhotonPlayerID;
                    }

                    ui.AssignPhotonID(id, AssignDevice.Type.None, 0);
                    ++count;
                }

                FTKInput.Instance.SetFocus(m_CreateUIs[0].m_InputFocus, m_CreateUIs[0].m_PlayerNameInput.m_TextButton, false, null);
            }
            else
            {
                // Resuming game will have the ui already created
                foreach( var ui in m_CreateUIs)
                {
                    ui.AssignPhotonID(PhotonNetwork.player.ID, AssignDevice.Type.None, 0);
                }
            }
        }
        else
        {
            // Online and local co-op: every Rewired player switches from the default map to the
            // slot selection map, and the start, back and randomize buttons are hidden until slots
            // are claimed.
            foreach (Player p in ReInput.players.AllPlayers)
            {
                FTKInput.Instance.EnableMapping(p, FTKInput.Instance.m_MapDefault, false);
                FTKInput.Instance.EnableMapping(p, FTKInput.Instance.m_MapSelectSlot, true);
            }

            m_CreateCharacterRoot.RemoveFromSelectable(m_CreateCharacterRoot.m_StartButton);
            m_CreateCharacterRoot.m_StartButton.gameObject.SetActive(false);
            m_CreateCharacterRoot.m_BackButton.gameObject.SetActive(false);
            m_CreateCharacterRoot.m_RandomizeButton.gameObject.SetActive(false);
            
            if (m_IsResuming)
            {
                m_CreateCharacterRoot.RemoveFromSelectable(m_CreateCharacterRoot.m_RandomizeButton);
                m_CreateCharacterRoot.m_RandomizeButton.gameObject.SetActive(false);

                if (IsMasterClient)
                {
                    // For each saved player, the master rebuilds a slot from the saved data and
                    // waits on CreateUIsSync. When that completes, CreateUIFinished shows the slot
                    // selection on all clients.
                    for (int i = 0; i < m_GameSerialize.m_PlayerSerialize.Length; i++)
                    {
                        var _sz = SerializationHelpers.SerializeToContent<PlayerSerialize, FullInspector.FullSerializerSerializer>(m_GameSerialize.m_PlayerSerialize[i]);
                        string label = m_GameSerialize.m_PlayerSerialize[i].m_CharacterName;
                        var ui = m_CreateCharacterRoot.CreateUI(i, label, _sz);

                        // Sync turn index and assign claim device type					
                        WaitForClientRPCComplete(CreateUIsSync, CreateUIFinished);
                    }
                }
            }
            else
            {
                m_CreateCharacterRoot.ShowSelectSlot();
                uiItemIcon.SetNavigatePairLeftRight( m_CreateCharacterRoot.m_BackButton, m_CreateCharacterRoot.m_RandomizeButton);
            }
        }
    }
 
    void CreateUIFinished()
    {
        // Shows slot selection on every client, master included.
        RPCAllSelf("ShowSelectSlotRPC");
    }

    [PunRPC]
    public void ShowSelectSlotRPC()
    {
        m_CreateCharacterRoot.ShowSelectSlot();
    }

    /// <summary>
    /// Randomize is disabled once every slot is ready.
    /// </summary>
    public void OnPlayerReady()
    {
        m_RandomizePartyButton.GetComponent<Button>().interactable = !GetAllPlayersReady();
    }

    /// <summary>
    /// True when every slot is ready. An empty slot list also gives true.
    /// </summary>
    public bool GetAllPlayersReady()
    {
        foreach (var ui in m_CreateUIs)
        {
            if (!ui.m_IsReady)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Goes ahead only when every slot is ready. In online co-op, turnless dungeons are allowed
    /// only if no room member owns a controller-claimed slot. The resume auto-save flag comes from
    /// the loaded save. Everything is then sent to all clients through EnterFahrulRPC.
    /// </summary>
    public void EnterFahrul()
    {
        var allReady = GetAllPlayersReady();
        if (!allReady)
        { return; }

        bool canTurnless = true;
        if (GameLogic.Instance.IsMultiplayer())
        { 
            foreach( var potPlayer in m_PotentialPlayers)
            {
                List<string> customDevices = new List<string>();
                foreach( var ui in m_CreateUIs )
                {
                    if( ui.m_PhotonID == potPlayer.m_PhotonPlayerID && ui.m_ClaimDevice.m_Type == AssignDevice.Type.Controller)
                    {
                        string label = ui.m_ClaimDevice.m_Type.ToString();
                        label += ui.m_ClaimDevice.ControllerID.ToString();
                        if (!customDevices.Contains(label))
						{
							customDevices.Add(label);
						}
                    }
                }
                if (customDevices.Count > 0)
                {
                    canTurnless = false;
                    break;
                }
            }
        }

        Debug.LogFormat("Can do turnless dungeon: {0}", canTurnless);

        bool console = false;
 
        if (!console)
        { 
        m_IsResumingAutoSave = false;
        if (m_IsResuming)
        {
            m_IsResumingAutoSave = m_GameSerialize.m_GameStates.m_IsAutoSave;
        }
            RPCAllSelf("EnterFahrulRPC", m_IsResuming, m_IsResumingAutoSave, canTurnless);
        }
    }

    /// <summary>
    /// Leaves character creation on every client: it sets the dungeon mode, stops menu audio, hides
    /// the tip, marks the game started, resets pending lore points and applies first-stage unlock
    /// progress if the definition asks for it. The master also picks the prompt style. A new game
    /// with a text intro continues the FSM through the intro message; all other paths fade to black
    /// and call StartGame.
    /// </summary>
    [PunRPC]
    public void EnterFahrulRPC(bool _isResuming, bool _isResumingAutoSave, bool _isTurnlessDungeon)
    {
        Debug.Log("EnterFahrulRPC " + GameFlow.Instance.m_GameDifficultyType.ToString());
        EncounterSession.Instance.m_IsTurnlessDungeon = _isTurnlessDungeon;
        AudioManager.Instance.AudioEvent( "Stop_main_menu_fire_lp", null ); // Stop the fire particle
        m_CreateCharacterRoot.m_DidyYouKnow.gameObject.SetActive(false);

        m_GameStarted = true;
        LorePersistence.Instance.m_PendingLorePoints = 0;

		if (GameDefinition.Instance.m_UnlockProgress)
		{
            GameDefinition.Instance.m_StagesArray[0].UnlockProgress();
        }
        m_IsResuming = _isResuming;
        m_IsResumingAutoSave = _isResumingAutoSave;
        if (IsMasterClient)
        {
            m_EnterFahrulButton.GetComponent<Button>().interactable = false;
            // The release that pressed the enter button decides the prompt type. For joysticks,
            // the model comes from the first system joystick that released a button this frame.
            if (Input.GetMouseButtonUp(0))
            {
                m_PromptControllerType = ControllerType.Mouse;
            }
            else
            {
                m_PromptControllerType = ControllerType.Joystick;
                for (int i = 0; i < FTKInput.Instance.m_SystemPlayer.controllers.joystickCount; i++ )
                {
                    Joystick j = FTKInput.Instance.m_SystemPlayer.controllers.Joysticks[i];
                    if (j.GetAnyButtonUp())
                    {
                        m_PromptControllerModel = uiButtonPromptTag.NameToModel(j.name);
                        break;
                    }
                }
            }
        }

        AudioManager.Instance.MainMenuToGameStartMusic();
        m_CreateCharacterRoot.gameObject.SetActive(false);

        if (IsMasterClient)
        {
            if (!m_IsResuming)
            {
                if (GameDefinition.Instance.m_HasTextIntro)
                {
                    MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(m_FSM.Fsm, "Continue", ContinueFSM.WaitClients.Self), MessageCoordinator.MessageType.IntroStory);
                }
                else
                {
					FTKUI.Instance.FadeToBlack(new ContinueFSM(StartGame, ContinueFSM.WaitClients.Self), false);
                }
            }
            else
            {
				FTKUI.Instance.FadeToBlack(new ContinueFSM(StartGame, ContinueFSM.WaitClients.Self), false);
            }
        }
        else
        {
			FTKUI.Instance.FadeToBlack(new ContinueFSM(StartGame, ContinueFSM.WaitClients.Self), false);
        }
    }

    /// <summary>
    /// Only the master starts player creation. It records slot 0's player info and creates it. Each
    /// later slot is created from CreatePlayerFinishedRPC, so m_CreateUIs must not be empty here.
    /// </summary>
    public void StartGame()
    {
        if (IsMasterClient)
        {
            GameLogic.Instance.SyncMember("m_GameMode");
            m_CreatePlayerCount = 0;

            var ui0 = m_CreateUIs[0];
			GameFlowMC.Instance.m_PlayerInfos.Add(new GameFlowMC.FTKPlayerInfo(0, ui0.m_PhotonID));
			Debug.LogFormat("Creating {0} {1}", m_CreatePlayerCount, ui0.m_PhotonID);
            ui0.CreatePlayer(m_CreatePlayerCount );
        }
    }

    /// <summary>
    /// Continues the creation chain one slot per call. With 3 slots, the calls after slots 0 and 1
    /// create slots 1 and 2, and the third call reaches a count of 3 and finishes. Finishing means
    /// collecting every border hex's position and Y rotation, syncing the player infos, and sending
    /// AllCowsCreated to each client, remote clients first and the local one last.
    /// </summary>
    [PunRPC]
    public void CreatePlayerFinishedRPC()
    {
        ++m_CreatePlayerCount;
        if (m_CreatePlayerCount < m_CreateUIs.Count)
        {
            var ui = m_CreateUIs[m_CreatePlayerCount];
			GameFlowMC.Instance.m_PlayerInfos.Add(new GameFlowMC.FTKPlayerInfo(m_CreatePlayerCount, ui.m_PhotonID));
			Debug.LogFormat("Creating {0} {1}", m_CreatePlayerCount, ui.m_PhotonID);
			ui.CreatePlayer(m_CreatePlayerCount );
        }
        else if (m_CreatePlayerCount == m_CreateUIs.Count)
        {
            var borderPos = new Vector3[GameFlowMC.Instance.m_BorderHexInfos.Count];
            var borderRot = new float[GameFlowMC.Instance.m_BorderHexInfos.Count];
            int i = 0;
            foreach( var b in GameFlowMC.Instance.m_BorderHexInfos)
            {
                borderPos[i] = b.transform.position;
                borderRot[i] = b.transform.rotation.eulerAngles.y;
                ++i;
            }

			i = 0;

            m_CreatePlayerCount = m_UniqueClients.Count;
			GameFlowMC.Instance.SyncMember(GameFlowMC.Instance.m_PlayerInfos);

			foreach (var client in m_UniqueClients)
            {
				if (client != PhotonNetwork.player.ID)
				{
					// Each message targets an FTKPlayerID built from the next slot's turn index
					// and that client's ID. The index i advances across both loops.
					RPC_Client("AllCowsCreated", new FTKPlayerID(m_CreateUIs[i++].m_TurnIndex, client), borderPos, borderRot, m_IsResuming);
				}
            }

			foreach( var client in m_UniqueClients)
			{
				if( client == PhotonNetwork.player.ID)
				{
					RPC_Client("AllCowsCreated", new FTKPlayerID(m_CreateUIs[i++].m_TurnIndex, client), borderPos, borderRot, m_IsResuming);
				}
			}
		}
    }

    /// <summary>
    /// Runs on every client after all players exist. The master resets the EnterGameSync counter.
    /// On a resume it finishes deserializing and enters the game; otherwise it picks the starting
    /// turn (0, or random over the slot count), syncs it and enters, then marks itself ready. Other
    /// clients spawn the border hexes from the arrays, build map data and, on a new game only,
    /// report ready.
    /// </summary>
    [PunRPC]
    public void AllCowsCreated(Vector3[] _borderPos, float[] _borderRot, bool _isResuming)
    {
        m_IsResuming = _isResuming;
        FTKHub.Instance.m_GuiMain.gameObject.SetActive(true);
        if (IsMasterClient)
        {
            ClientsReadyReset(EnterGameSync);

            if (m_IsResuming)
            {
                m_GameSerialize.DeserializeFinal(EnterGame);
                m_IsResumingAutoSave = m_GameSerialize.m_GameStates.m_IsAutoSave;
            }
            else
            { 
                GameFlow.Instance.m_StartTurnIndex = 0;
                if (GameDefinition.Instance.m_RandomStartPlayer)
                {
                    GameFlow.Instance.m_StartTurnIndex = Random.Range(0, m_CreateUIs.Count);
                }
                GameFlow.Instance.SyncMember("m_StartTurnIndex");
                GameFlowMC.Instance.m_PlayerCurrentTurn = GameFlowMC.Instance.m_PlayerInfos[GameFlow.Instance.m_StartTurnIndex].m_FTKPlayerID;
                GameFlowMC.Instance.RPCAllSelf("SetPlayerCurrentTurn", GameFlowMC.Instance.m_PlayerInfos[GameFlow.Instance.m_StartTurnIndex].m_FTKPlayerID);
                EnterGame();
            }
            ClientReady(EnterGameSync);
        }
		else if(_borderPos != null && _borderRot != null)
		{
			HexGenerator.Instance.SpawnAllBorderHex(_borderPos, _borderRot);
			GameLogic.Instance.InitializePOIMapData();
			GameDefinition.Instance.ComputeMapInfo();
            if (!m_IsResuming)
            {
                ClientReady(EnterGameSync);
			}
		}
    }

	public void EnterGame()
	{
		StartCoroutine(EnterGameClientCR());
	}

	/// <summary>
	/// On a new game, waits until EnterGameSync readiness reaches the client count (the master's
	/// own ClientReady included). On a resume that wait is skipped. Then it waits until every
	/// character overworld has a hex, and tells all clients to enter.
	/// </summary>
	IEnumerator EnterGameClientCR()
	{
		while (!m_IsResuming && m_ClientsReady[EnterGameSync] < m_UniqueClients.Count)
		{
			yield return null;
		}

		bool allDone = false;

		while (!allDone)
		{
			allDone = true;
			foreach (var crs in FTKHub.Instance.m_CharacterOverworlds)
			{
				if (crs.m_HexLand == null)
				{
					allDone = false;
					break;
				}
			}
			yield return null;
		}

		RPCAllSelf("EnterGameRPC");
	}

	[PunRPC]
	public void EnterGameRPC()
	{
		FTKHub.Instance.EnterFahrul(m_IsResuming);
	}

	/// <summary>
	/// Clears the stored best region so Photon measures the regions again before connecting.
	/// </summary>
	void FindBestServer()
	{
        ServerSettings.ResetBestRegionCodeInPreferences();
        Debug.Log("Checking for best server");
        PhotonNetwork.ConnectToBestCloudServer(m_GameVersion); // this method uses the known cloud-hosted servers (e.g. "eu", "us"). it's not possible to connect to your own host with this workflow.
    }

	public void ConnectToDefaultServer()
	{
		m_ConnectToSpecifcServer = false;
		ConnectToServer();
	}

	/// <summary>
	/// Asks the platform for an auth session ticket, and the connection continues in
	/// AuthTicketCallback. Error code 100 shows the auth failure dialog; other helper errors are
	/// only logged.
	/// </summary>
	public void ConnectToServer()
	{
        try
        {
            SteamHelper.Instance.RequestSteamAuthSessionTicketString(AuthTicketCallback);
        }
        catch (SteamHelper.SteamHelperException e)
        {
            Debug.Log(string.Format("[uiStartGame.ConnectToServer] Encountered SteamHelperException: {0}", e.Message));
            if (e.m_code == 100)
            {
                OnCustomAuthenticationFailed("STR_AUTH_FAIL_STEAM");
            }
        }
	}

    /// <summary>
    /// Sets custom Photon authentication with the ticket and platform, then picks the region. A
    /// stored best region of cn forces a new best-server search. Otherwise it uses the explicit
    /// search flag, then the specific server, then the stored best region, and falls back to a
    /// search if ConnectToRegion returns false. Both flags are reset afterwards, and the connecting
    /// text stays up until the lobby is joined or the attempt fails.
    /// </summary>
    private void AuthTicketCallback(SteamHelper.AuthSessionTicketStringResponse _authTicketResponse)
    {
        string platform = "steam";
        
        PhotonNetwork.AuthValues = new AuthenticationValues();
        PhotonNetwork.AuthValues.AuthType = CustomAuthenticationType.Custom;
        PhotonNetwork.AuthValues.AddAuthParameter("authticket", _authTicketResponse.m_ticket);
        PhotonNetwork.AuthValues.AddAuthParameter("platform", platform);

        if (PhotonHandler.BestRegionCodeInPreferences == CloudRegionCode.cn)
        {
            m_FindBestServer = true;
        }

        if (m_FindBestServer == true)
        {
            FindBestServer();
        }
        else if (m_ConnectToSpecifcServer == true)
        {
            PhotonNetwork.ConnectToRegion(m_SpecificServer, m_GameVersion);
        }
        else if (!PhotonNetwork.ConnectToRegion(PhotonHandler.BestRegionCodeInPreferences, m_GameVersion))
        {
            FindBestServer();
        }

        m_FindBestServer = false;
        m_ConnectToSpecifcServer = false;
        m_ConnectingToServerText.gameObject.SetActive(true);
    }

    /// <summary>
    /// The message argument is a localization key. Pressing OK restarts through
    /// CharacterBackToMain.
    /// </summary>
    public override void OnCustomAuthenticationFailed(string _message)
    {
        Debug.Log("[uiStartGame.OnCustomAuthenticationFailed] Authentcation failure: " + _message);
        m_ConnectingToServerText.gameObject.SetActive(false);
        string title = FTKHub.Localized<Google2u.TextMenu>("STR_FAIL_TO_AUTH");
        string msg = FTKHub.Localized<Google2u.TextMenu>(_message);
        uiSystemDialog.Instance.Show("Failed to Authenticate", string.Empty, msg, FTKHub.Localized<Google2u.TextMenu>("STR_buttonOK"), new ContinueFSM(CharacterBackToMain, ContinueFSM.WaitClients.Self));
    }

    /// <summary>
    /// Logs every returned key and value as "key: value, " pairs.
    /// </summary>
    public override void OnCustomAuthenticationResponse(Dictionary<string, object> _data)
    {
        string content = string.Empty;
        foreach (var k in _data.Keys)
        {
            content += (k + ": " + _data[k] + ", ");
        }
        Debug.Log("[uiStartGame.OnCustomAuthenticationResponse] " + content);
    }

    /// <summary>
    /// Inserts before the first slot with a higher turn index, so the list stays in ascending
    /// order, and equal indices go after existing ones. Inserting 1 into [0,2] gives [0,1,2]. The
    /// single-character warning shows only while exactly one slot exists.
    /// </summary>
    public void RegisterUI(uiQuickPlayerCreate _ui)
    {
        bool inserted = false;
        for (int i = 0; i < m_CreateUIs.Count; ++i)
        {
            if (_ui.m_TurnIndex < m_CreateUIs[i].m_TurnIndex)
            {
                m_CreateUIs.Insert(i, _ui);
                inserted = true;
                break;
            }
        }
        if (!inserted)
        {
            m_CreateUIs.Add(_ui);
        }

        m_CreateCharacterRoot.m_OneCharacterWarning.gameObject.SetActive(m_CreateUIs.Count == 1);
    }

    /// <summary>
    /// Swaps the two slots on all clients, this one included.
    /// </summary>
    void SwapCreateUI(int _i, int _j)
    {
        RPCAllSelf("SwapCreateUIRPC", _i, _j);
    }

    /// <summary>
    /// Out-of-range indices are ignored. Swaps which target each UI sits under and swaps their
    /// serialized data. The list order and all other fields stay as they were.
    /// </summary>
    [PunRPC]
    public void SwapCreateUIRPC(int _i, int _j)
    {
        if (_i < 0 || _j < 0 || _i >= m_CreateUIs.Count || _j >= m_CreateUIs.Count)
        {
            return;
        }

        m_CreateUIs[_i].transform.SetParent(m_CreateCharacterRoot.m_CreateUITargets[_j], false);
        m_CreateUIs[_i].transform.localPosition = Vector3.zero;

        m_CreateUIs[_j].transform.SetParent(m_CreateCharacterRoot.m_CreateUITargets[_i], false);
        m_CreateUIs[_j].transform.localPosition = Vector3.zero;

        var temp = m_CreateUIs[_i].m_SerializedData;
        m_CreateUIs[_i].m_SerializedData = m_CreateUIs[_j].m_SerializedData;
        m_CreateUIs[_j].m_SerializedData = temp;
    }

	/// <summary>
	/// Joins all codes and messages with spaces. The text is shown on whichever config, resume or
	/// lobby page is current, and that page's input is re-enabled. From any other page the game
	/// restarts.
	/// </summary>
	public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
	{
		base.OnPhotonJoinRoomFailed(codeAndMsg);
		Debug.Log("OnPhotonJoinRoomFailed");

		// the most common cause for this error is that the room is full (or does not exist anymore)
		// the error code for this is 32748 (0x7FFC)

		string message = string.Empty;
		foreach(var obj in codeAndMsg)
		{
			message += (obj.ToString() + " ");
		}

		if (uiScreen.gCurrent == m_GameConfig)
		{
			m_GameConfig.m_ErrorText.text = message;
            m_GameConfig.m_CanvasGroup.interactable = true;
		}
        else if (uiScreen.gCurrent == m_ResumeBrowser)
        {
            m_ResumeBrowser.m_ErrorText.text = message;
            m_ResumeBrowser.m_CanvasGroup.interactable = true;
        }
        else if (uiScreen.gCurrent == m_Lobby)
        {
            m_Lobby.m_ErrorText.text = message;
            m_Lobby.m_CanvasGroup.interactable = true;
        }
        else
        {
            CharacterBackToMain();
        }
	}

    /// <summary>
    /// Create failures are shown only on the config or resume pages. On other pages they are only
    /// logged.
    /// </summary>
    public override void OnPhotonCreateRoomFailed(object[] codeAndMsg)
    {
        base.OnPhotonCreateRoomFailed(codeAndMsg);
        Debug.Log("OnPhotonCreateRoomFailed");

        string message = string.Empty;
        foreach (var obj in codeAndMsg)
        {
            message += (obj.ToString() + " ");
        }

        if( uiScreen.gCurrent == m_GameConfig)
        { 
            m_GameConfig.m_ErrorText.text = message;
            m_GameConfig.m_CanvasGroup.interactable = true;
        }
        else if( uiScreen.gCurrent == m_ResumeBrowser )
        {
            m_ResumeBrowser.m_ErrorText.text = message;
            m_ResumeBrowser.m_CanvasGroup.interactable = true;
        }
    }

	public override void OnLeftRoom()
	{
        base.OnLeftRoom();
		Debug.Log("OnLeftRoom");
	}

    public override void OnJoinedLobby()
    {
        base.OnJoinedLobby();
        // Tells the FSM the lobby is joined and hides the connecting text started in
        // AuthTicketCallback.
        m_FSM.SendEvent("PHOTON / JOINED LOBBY");
        m_ConnectingToServerText.gameObject.SetActive(false);
    }

    public override void OnJoinedRoom()
    {
		base.OnJoinedRoom();
        m_FSM.SendEvent("PHOTON / JOINED ROOM");
	}

    /// <summary>
    /// A disconnect while the FSM is in "ChangingRegion" is treated as part of the switch, so it
    /// reconnects at once to the default server.
    /// </summary>
    public override void OnDisconnectedFromPhoton()
    {
        base.OnDisconnectedFromPhoton();
        if (m_FSM.ActiveStateName == "ChangingRegion")
        {
            ConnectToDefaultServer();
        }
    }

    /// <summary>
    /// Decides what follows joining the lobby. An invite join goes straight to the named room, and
    /// a browse join shows the lobby. A host of online co-op creates its game. Solo and local co-op
    /// open their own online room with a random suffix from 1000 to 9998.
    /// </summary>
    public void _OnJoinedLobby()
    {
        if (m_JoiningOnlineGame)
        {
            if (m_JoiningDirect)
            {
                GameLogic.Instance.m_GameMode = GameLogic.GameMode.Multiplayer;
                PhotonNetwork.JoinRoom(gJoinDirectRoomName);
            }
            else
            {
                m_FSM.SendEvent("ShowLobby");
            }
        }
        else if (GameLogic.Instance.m_GameMode == GameLogic.GameMode.Multiplayer)
        {
            m_GameConfig.CreateGame(false);
        }
        else
        {
            m_PotentialPlayers.Clear();
            if (GameLogic.Instance.IsSinglePlayer())
            {
                GameLogic.Instance.CreateOnlineRoom("SinglePlayer" + Random.Range(1000, 9999).ToString(), false);
            }
            else if (GameLogic.Instance.IsLocalMultiplayer())
            {
                GameLogic.Instance.CreateOnlineRoom("LocalMPlayer" + Random.Range(1000, 9999).ToString(), false);
            }
        }
    }

    /// <summary>
    /// Callback that stores the fetched server warning text for WaitingForWebMessage.
    /// </summary>
    void WebMessage(string _s)
    {
        m_WebMessage = _s;
    }

    /// <summary>
    /// Requests the warning message for the stored best region, then waits each frame until text
    /// arrives or m_WebMessageTimeout runs out (3 s by default). The lobby is shown either way.
    /// </summary>
    IEnumerator WaitingForWebMessage()
    {
        m_WebMessage = string.Empty;
        DaltaRiaApi api = new DaltaRiaApi();
        api.GetServerWarningMessage(PhotonHandler.BestRegionCodeInPreferences, WebMessage);

		float timer = m_WebMessageTimeout;
		while ((timer -= Time.deltaTime) > 0f && string.IsNullOrEmpty(m_WebMessage))
		{
			yield return null;
		}
        m_FSM.SendEvent("ShowLobby");
    }

    public void _OnCreatedRoom()
    {
    }

    /// <summary>
    /// Online co-op: stores the room name. The master adds itself as an included player and
    /// broadcasts the list, while others build a board with no map. Then the waiting room opens.
    /// Other modes: the master adds itself without a name, and the flow continues straight to
    /// character creation.
    /// </summary>
    public void _OnJoinedRoom()
	{
		if (GameLogic.Instance.m_GameMode == GameLogic.GameMode.Multiplayer)
		{
            m_RoomID = PhotonNetwork.room.Name;
			if (IsMasterClient)
			{
				PotentialPlayers pp = new PotentialPlayers();
				pp.m_PhotonPlayerID = PhotonNetwork.player.ID;
				pp.m_PlayerName = GameStart.Instance.GetUserName();
                pp.m_Include = true;
				m_PotentialPlayers.Add(pp);
                RefreshPlayerList();
			}
			else
			{
				GameStart.Instance.CreateGameBoardNoMap();
			}
            m_FSM.SendEvent("ShowWaitingRoom");
        }
		else // Single player mode, no panel to show - proceed to character creation
		{ 
			if (IsMasterClient)
			{
				PotentialPlayers pp = new PotentialPlayers();
				pp.m_PhotonPlayerID = PhotonNetwork.player.ID;
                pp.m_Include = true;
				m_PotentialPlayers.Add(pp);
			}
			m_FSM.SendEvent("Continue");
		}
	}

    /// <summary>
    /// Adds the newcomer as included only while the number of included players is below the slot
    /// count. With 4 slots already filled, the fifth player joins as excluded, and
    /// TrimPotentialPlayers will disconnect them.
    /// </summary>
    public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        base.OnPhotonPlayerConnected(newPlayer);

        int reserved = 0;
        foreach(var p in m_PotentialPlayers)
        {
            if(p.m_Include)
            {
                reserved++;
            }
        }

        PotentialPlayers pp = new PotentialPlayers();
        pp.m_PhotonPlayerID = newPlayer.ID;
        pp.m_PlayerName = newPlayer.NickName;
        pp.m_Include = reserved < m_ActualMaxCharCount;
        m_PotentialPlayers.Add(pp);

        RefreshPlayerList();

        Debug.Log("Player Connect");
        DiscordController.Instance.UpdateInvite();
	}

	/// <summary>
	/// Flattens the player list into three parallel arrays for the RPC and sends it to all clients,
	/// this one included.
	/// </summary>
	[PunRPC]
	public void RefreshPlayerList()
    {
        int[] photonIDs = new int[m_PotentialPlayers.Count];
        string[] playerNames = new string[m_PotentialPlayers.Count];
        bool[] included = new bool[m_PotentialPlayers.Count];

        int index = 0;
        foreach (var p in m_PotentialPlayers)
        {
            photonIDs[index] = p.m_PhotonPlayerID;
            included[index] = p.m_Include;
            playerNames[index] = p.m_PlayerName;
            ++index;
        }
		Instance.RPCAllSelf("RefreshPlayerListRPC", photonIDs, playerNames, included);
	}

    /// <summary>
    /// Only matters before the game starts. A player no longer in the list was trimmed by the host,
    /// and once the last expected disconnect arrives the FSM continues. In the waiting room, the
    /// leaver's entry is removed and the list is re-sent. Anywhere else, a "player left" dialog is
    /// shown and pressing OK restarts.
    /// </summary>
    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
	{
		Debug.Log("OnPhotonPlayerDisconnected");
        base.OnPhotonPlayerDisconnected(otherPlayer);

        if (!m_GameStarted)
        {
            bool found = false;
            for (int i = 0; i < m_PotentialPlayers.Count; i++)
            {
                if (m_PotentialPlayers[i].m_PhotonPlayerID == otherPlayer.ID)
                {
                    found = true;
                    break;
                }
            }

            // this is an expected behavior triggered by the host to kick
            if (!found)
            {
                m_WaitRemovalConfirmCount--;
                if (m_WaitRemovalConfirmCount == 0)
                {
                    Instance.m_FSM.SendEvent("Continue");
                }
            }
            else if (uiScreen.gCurrent == m_WaitRoom)
            {
                int i = 0;

                for (i = 0; i < m_PotentialPlayers.Count; i++)
                {
                    if (m_PotentialPlayers[i].m_PhotonPlayerID == otherPlayer.ID)
                    {
                        break;
                    }
                }

                if (i < m_PotentialPlayers.Count)
                {
                    m_PotentialPlayers.RemoveAt(i);
                }

                RefreshPlayerList();
            }
            else
            {
                string msg = FTKHub.Localized<Google2u.TextMisc>("STR_player_left");
                msg = string.Format(msg, otherPlayer.NickName);
                uiSystemDialog.Instance.Show(msg, msg, string.Empty, FTKHub.Localized<Google2u.TextMenu>("STR_buttonOK"), new ContinueFSM(CharacterBackToMain, ContinueFSM.WaitClients.Self));
            }
        }
	}

    /// <summary>
    /// Clears the ready flag, records the generation start time, starts board creation and yields
    /// each frame until the flag is set again.
    /// </summary>
    public IEnumerator CreateMap()
    {
		GameFlowMC.Instance.m_IsMapReady = false;
		GameFlowMC.Instance.m_MapGenerationStartTime = Time.realtimeSinceStartup;
        GameStart.Instance.CreateGameBoard();
        while (!GameFlowMC.Instance.m_IsMapReady)
        {
            yield return null;
        }
    }

    public delegate void OnLoadGameFinishedDelegate(GameSerialize _gs);

    /// <summary>
    /// LoadMap only builds an empty board and logs that it is not supported. LoadGame builds an
    /// empty board, starts the definition and loads the save, which calls the callback when done.
    /// NewGame does nothing here.
    /// </summary>
    public void LoadGame(OnLoadGameFinishedDelegate _callOnFinished)
    {
        if (m_StartMode == StartMode.LoadMap)
        {
            GameStart.Instance.CreateGameBoardNoMap();
            Debug.LogError("Not supported");
        }
        else if (m_StartMode == StartMode.LoadGame)
        {
            GameStart.Instance.CreateGameBoardNoMap();
            Debug.Log("Resuming game " + m_LoadFileName);
            GameDefinition.Instance.StartGame(null);
            GameSerialize.Load(m_LoadFileName, _callOnFinished);
        }
    }

	/// <summary>
	/// True if any Rewired player released any button this frame.
	/// </summary>
	private bool AnyControllerInput()
	{
		foreach (var p in ReInput.players.Players)
		{
			if (p.GetAnyButtonUp())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Prepares an invite join. If the invite's region differs from the stored best region, that
	/// region is used for this connection. The join flags are set, the lists are cleared and the
	/// title lighting is re-applied before connecting.
	/// </summary>
	void JoinGameDirect()
	{
		m_FSM.enabled = true;
		if (gJoinDirectRegion != PhotonHandler.BestRegionCodeInPreferences)
        {
			Instance.m_ConnectToSpecifcServer = true;
			Instance.m_SpecificServer = gJoinDirectRegion;
		}
		Instance.m_JoiningOnlineGame = true;
		Instance.m_JoiningDirect = true;

		m_CreateUIs.Clear();
		m_PotentialPlayers.Clear();
		m_UniqueClients.Clear();

		var titleSet = SelectScreenCamera.Instance.m_TitleSet;
		SetTitleTOD(titleSet.transform.GetComponent<Diorama>().m_PreviewTimeOfDay);

		Instance.ConnectToServer();
	}

    /// <summary>
    /// The first frame picks the entry path and then returns. The very first frame of the session
    /// focuses the prepare screen unless an invite join is pending. Later frames handle a pending
    /// invite join, a resume, or a new game load. The FSM is enabled on every path except the
    /// prepare screen.
    /// </summary>
    void Update()
    {
		if (m_FirstFrame)
		{
			m_FirstFrame = false;
			if (gIsFirstTime)
			{
				gIsFirstTime = false;
				if (gRestartJoinGame)
				{
					gRestartJoinGame = false;
					JoinGameDirect();
				}
				else
				{ 
					FTKInput.Instance.SetFocus(m_PrepareToDie, null, false, null);
				}
			}
			else if (gRestartJoinGame)
			{
				gRestartJoinGame = false;
				JoinGameDirect();
			}
			else if (m_IsResuming)
			{
				m_FSM.enabled = true;
				m_FSM.SendEvent("ResumeLoadScene");
			}
			else
			{
				m_FSM.enabled = true;
				m_FSM.SendEvent("NewGameLoadScene");
			}
			return;
		}
		
			
        // While the waiting room is active, the master re-broadcasts the player list every time
        // the timer expires, then restarts the timer.
        if (IsMasterClient && m_WaitRoom.gameObject.activeInHierarchy && m_RefreshListTimer.Update())
        {
            RefreshPlayerList();
            m_RefreshListTimer.StartCountdown();
        }

        // Before the game starts, the attract video turns on when AttractorTimer returns true, and
        // turns off on any horizontal mouse movement or controller button release.
        if (!m_GameStarted)
        {
            var mouseMoved = GameCheat.Instance.AttractorTimer();
            if (mouseMoved)
            {
                GameCheat.Instance.AttractorOn(m_AttractorVideoScreen.gameObject);
            }

            if (Input.GetAxis("Mouse X") < 0 || Input.GetAxis("Mouse X") > 0 || AnyControllerInput())
            {
                GameCheat.Instance.AttractorOff(m_AttractorVideoScreen.gameObject);
            }

            // Once the map is ready, slot claiming is polled every frame. In co-op modes, the
            // master also checks readiness.
            if (m_MapReady)
            {
                UpdateClaimController();

                if (IsMasterClient && !GameLogic.Instance.IsSinglePlayer())
                {
                           
                    UpdateCheckReady();                    
                }
            }
        }
    }

    public void OnApplicationFocus(bool _f)
    {
        m_HasFocus = _f;
    }

    /// <summary>
    /// Claims only while this client is below its slot allowance and a free slot exists. Space
    /// claims for the mouse, unless a chat box or input field has text focus. Otherwise, the first
    /// Rewired player that pressed SelectSlot claims with the ID of the last joystick on that
    /// player holding a button, or 0 if none.
    /// </summary>
    void UpdateClaimController()
    {
        if (GetNumLocalPlayer() < GetMaxLocalSlot() &&
            GetNextUnclaimSlot() < m_ActualMaxCharCount)
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
				// Don't claim the keyboard for mouse if a chatbox is open
				if (!uiChatBox.Instance || !uiChatBox.Instance.IsTextInputInFocus())
				{
					if (!(FTKInput.GetSelectable() is FTKInputFieldSelectable))
					{
						Instance.TryClaimNextSlot(Instance.GetNextUnclaimSlot(), PhotonNetwork.player.ID, AssignDevice.Type.Mouse, 0);
					}
                }
            }
            else
            {
                foreach (Player p in ReInput.players.AllPlayers)
                {
                    if (p.GetButtonDown("SelectSlot"))
                    {
                        int controllerID = 0;
                        foreach (Joystick j in p.controllers.Joysticks)
                        {
                            if (j.GetAnyButton())
                            {
                                controllerID = j.id;
                            }
                        }
                        Instance.TryClaimNextSlot(GetNextUnclaimSlot(), PhotonNetwork.player.ID, AssignDevice.Type.Controller, controllerID);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starts when every slot is ready. It also shows the start prompt when every created slot is
    /// ready and each room member has at least one ready slot; Return or any slot's Ok then starts.
    /// With 4 slots and 2 players holding one ready slot each, numReady 2 equals the slot count 2
    /// and there are 2 unique clients, so the prompt appears.
    /// </summary>
    void UpdateCheckReady()
    {
        int numReady = 0;
		List<int> uniqueClients = new List<int>();
        LayoutRebuilder.ForceRebuildLayoutImmediate(m_CreateCharacterRoot.m_CoopButtons.GetComponent<RectTransform>());
        foreach (var ui in m_CreateUIs)
        {
            if (ui.m_IsReady)
            {
                numReady++;
				if (!uniqueClients.Contains(ui.m_PhotonID)) { uniqueClients.Add(ui.m_PhotonID); }
            }
        }
        bool startGame = false;

        if (numReady == m_ActualMaxCharCount)
        {
            startGame = true;
        }
        else if (numReady == m_CreateUIs.Count && uniqueClients.Count == m_PotentialPlayers.Count)
        {            
            m_CreateCharacterRoot.m_PressSpacePrompt.SetActive(true);
			if (Input.GetKeyDown(KeyCode.Return))
			{
				startGame = true;
			}
			else
			{
				foreach (var ui in m_CreateUIs)
				{
					if (ui.m_RewiredPlayer.GetButtonDown("Ok"))
					{
						startGame = true;
						break;
					}
				}
			}
        }
        else
        {
            m_CreateCharacterRoot.m_PressSpacePrompt.SetActive(false);
        }

        if (startGame)
        {
            EnterFahrul();
        }
    }

    /// <summary>
    /// Returning to the main menu always goes through a full game restart.
    /// </summary>
    public void CharacterBackToMain()
    {
        GameLogic.Instance.RestartGame();
    }

    /// <summary>
    /// Creates the chat box under its target. The parent is set without keeping world position,
    /// then position and scale are reset so it sits exactly at the target.
    /// </summary>
    public void CreateChatBox()
    {
        uiChatBox chatBox = Object.Instantiate<uiChatBox>(Instance.m_ChatBoxPrefab);
        chatBox.transform.SetParent(Instance.m_ChatBoxTarget, false);
        chatBox.transform.localPosition = Vector3.zero;
        chatBox.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Only logs the sender's hardware summary, labelled Host or Client.
    /// </summary>
    [PunRPC]
    public void ShowInfoText(bool _isMasterClient, string _processType, int _processorFreq, int _processorCount, string _gpuName)
    {
        string temp = !_isMasterClient ? "Client" : "Host";
        Debug.LogFormat("{0} spec\n {1} {2} MHz\n CPU count {3}\n GPU {4}", temp, _processType, _processorFreq, _processorCount, _gpuName);
    }

    [PunRPC]
    public void RefreshPlayerListRPC(int [] _photonIDs, string [] _playerNames, bool [] _included)
    {
        m_WaitRoom.RefreshPlayerList(_photonIDs, _playerNames, _included);
	}

    /// <summary>
    /// Removes every excluded player from the list and closes their connections. The expected
    /// disconnect count is set so OnPhotonPlayerDisconnected can continue the FSM after the last
    /// one. The returned count tells the caller whether any removals are pending.
    /// </summary>
    public int TrimPotentialPlayers()
    {
        Debug.Log("TrimPotentialPlayers");
        m_WaitRemovalConfirmCount = 0;
        List<PotentialPlayers> trim = new List<PotentialPlayers>();
        foreach (var p in Instance.m_PotentialPlayers)
        {
            if (!p.m_Include)
            {
                trim.Add(p);
            }
        }
        foreach (var t in trim)
        {
            Instance.m_PotentialPlayers.Remove(t);
            PhotonPlayer disconnectPlayer = new PhotonPlayer(false, t.m_PhotonPlayerID, string.Empty);
            PhotonNetwork.CloseConnection(disconnectPlayer);    
        }
        m_WaitRemovalConfirmCount = trim.Count;
        return trim.Count;
    }

    /// <summary>
    /// Keeps the cause for AbortConnectToServer, hides the connecting text and asks whether to
    /// retry on the best server.
    /// </summary>
    public override void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        base.OnFailedToConnectToPhoton(cause);
        m_DisconnectCause = cause;
        m_ConnectingToServerText.gameObject.SetActive(false);
        Debug.Log("OnFailedToConnectToPhoton: " + cause.ToString());
        string title = FTKHub.Localized<Google2u.TextMenu>("STR_FAIL_TO_CONNECT");
        string msg = FTKHub.Localized<Google2u.TextMenu>("STR_NETWORK_ERROR_CODE");
        string question = FTKHub.Localized<Google2u.TextMenu>("STR_TRY_CONNECT_BEST_SERVER");
        uiSystemDialog.Instance.Show(title, msg + ": \"" + cause.ToString() + "\"", question, FTKHub.Localized<Google2u.TextMenu>("STR_buttonYes"), FTKHub.Localized<Google2u.TextMenu>("STR_buttonNo"), new ContinueFSM(RetryConnectBestServer, ContinueFSM.WaitClients.Self), new ContinueFSM(AbortConnectToServer, ContinueFSM.WaitClients.Self), true);
    }

    void RetryConnectBestServer()
    {
        FindBestServer();
    }

    /// <summary>
    /// Shows the stored disconnect cause on the config or resume page and re-enables it. From any
    /// other page the game restarts.
    /// </summary>
    void AbortConnectToServer()
    {
        if (uiScreen.gCurrent == m_GameConfig)
        {
            m_GameConfig.m_ErrorText.text = m_DisconnectCause.ToString();
            m_GameConfig.m_CanvasGroup.interactable = true;
        }
        else if (uiScreen.gCurrent == m_ResumeBrowser)
        {
            m_ResumeBrowser.m_ErrorText.text = m_DisconnectCause.ToString();
            m_ResumeBrowser.m_CanvasGroup.interactable = true;
        }
        else
        {
            CharacterBackToMain();
        }
    }

    /// <summary>
    /// Ignored while this component is disabled. During the waiting room, lobby, character creation
    /// or the "Sync Stats" state, it shows a disconnect dialog that restarts. On the config page or
    /// with no page open, it offers a retry on the best server. On other pages nothing is shown.
    /// </summary>
    public override void OnConnectionFail(DisconnectCause cause)
    {
        base.OnConnectionFail(cause);
        Debug.Log("OnConnectionFail: " + cause.ToString() );
        if (enabled)
        {
            if (uiScreen.gCurrent == m_WaitRoom ||
                uiScreen.gCurrent == m_Lobby ||
                m_CreateCharacterRoot.gameObject.activeSelf ||
                m_FSM.ActiveStateName == "Sync Stats")
            {
                string title = FTKHub.Localized<Google2u.TextMenu>("STR_YOU_HAVE_DISCONNECTED");
                string msg = FTKHub.Localized<Google2u.TextMenu>("STR_NETWORK_ERROR_CODE");
                uiSystemDialog.Instance.Show(title, msg + ": \"" + cause.ToString() + "\"", title, FTKHub.Localized<Google2u.TextMenu>("STR_buttonOK"), new ContinueFSM(CharacterBackToMain, ContinueFSM.WaitClients.Self));
                return;

            }
            if (uiScreen.gCurrent == m_GameConfig || uiScreen.gCurrent == null)
            {
                string title = FTKHub.Localized<Google2u.TextMenu>("STR_FAIL_TO_CONNECT");
                string msg = FTKHub.Localized<Google2u.TextMenu>("STR_NETWORK_ERROR_CODE");
                string question = FTKHub.Localized<Google2u.TextMenu>("STR_TRY_CONNECT_BEST_SERVER");
                uiSystemDialog.Instance.Show(title, msg + ": \"" + cause.ToString() + "\"", question, FTKHub.Localized<Google2u.TextMenu>("STR_buttonYes"), FTKHub.Localized<Google2u.TextMenu>("STR_buttonNo"), new ContinueFSM(RetryConnectBestServer, ContinueFSM.WaitClients.Self), new ContinueFSM(AbortConnectToServer, ContinueFSM.WaitClients.Self), true);
            }
        }
    }

    /// <summary>
    /// Stores the group report ID and opens the bug form. The callback copies the ID into the
    /// dialog and clears it here.
    /// </summary>
    [PunRPC]
    public void RequestClientBugReport(string pGroupReportId)
    {
        m_BugReportGroupReportId = pGroupReportId;
        SerializeGO.Instance.ShowBugForm(RequestClientBugReport_callback);
    }

    /// <summary>
    /// Fills the dialog with the automated description and marks the report as a secondary group
    /// report instead of a new client request.
    /// </summary>
    void RequestClientBugReport_callback()
    {
        uiSystemDialog.Instance.m_Description.text = FTKHub.Localized<Google2u.TextMenu>("STR_automatedBugDescription");
        uiSystemDialog.Instance.m_RequestClientBugReport = false;
        uiSystemDialog.Instance.m_BugReport.m_GroupReportId = m_BugReportGroupReportId;
        m_BugReportGroupReportId = null;
        uiSystemDialog.Instance.m_BugReport.m_IsSecondaryGroupReport = true;
    }

    /// <summary>
    /// Held in fields so the Steamworks callback registrations stay alive as long as this object
    /// does.
    /// </summary>
    private Steamworks.Callback<Steamworks.GameLobbyJoinRequested_t> Callback_lobbyJoinRequested;
    private Steamworks.Callback<Steamworks.LobbyEnter_t> Call_LobbyEnter;

    /// <summary>
    /// Registers the lobby callbacks. Unless an invite restart is pending, it looks for
    /// "+connect_lobby &lt;id&gt;" on the command line and joins that lobby. A non-numeric ID makes
    /// ulong.Parse throw.
    /// </summary>
    void Start()
    {
        Callback_lobbyJoinRequested = Steamworks.Callback<Steamworks.GameLobbyJoinRequested_t>.Create(GameLobbyJoinRequested);
        Call_LobbyEnter = Steamworks.Callback<Steamworks.LobbyEnter_t>.Create(OnLobbyEnter);

        if (!gRestartJoinGame)
        {
            string[] clargs = System.Environment.GetCommandLineArgs();
            for (int i = 0; i < clargs.Length; ++i)
            {
                if (clargs[i] == "+connect_lobby")
                {
                    if ((i + 1) < clargs.Length)
                    {
                        ulong id = ulong.Parse(clargs[i + 1]);
                        Steamworks.SteamMatchmaking.JoinLobby(new Steamworks.CSteamID(id));
                    }                    
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Lobby invites are ignored once the game has started.
    /// </summary>
    private void GameLobbyJoinRequested(Steamworks.GameLobbyJoinRequested_t pCallback)
    {
        if (!Instance.m_GameStarted)
        {
            Steamworks.SteamMatchmaking.JoinLobby(pCallback.m_steamIDLobby);
        }
    }

    /// <summary>
    /// The master ignores its own lobby entry. Other clients read and decode the lobby's join info,
    /// and only on a successful decode with a matching full version do they store room and region
    /// and restart. Update then performs JoinGameDirect on its first frame.
    /// </summary>
    private void OnLobbyEnter(Steamworks.LobbyEnter_t param)
    {
        if (IsMasterClient)
        {
            return;
        }
        var joinSecret = Steamworks.SteamMatchmaking.GetLobbyData(new Steamworks.CSteamID(param.m_ulSteamIDLobby), "joininfo");
        string room;
        CloudRegionCode region;
        string version;
        bool success = FTKUtil.DecodeJoinSecret(joinSecret, out room, out region, out version);
        if (success && version == FTKVersion.Instance.GetVersionFull())
        {
            FTKGameStats.Inst.SendCustomStats("SteamInviteSuccess", new Dictionary<string, object>() { { "region", region.ToString() } });
            gRestartJoinGame = true;
            gJoinDirectRoomName = room;
            gJoinDirectRegion = region;
            GameLogic.Instance.RestartGame();
        }
    }
	
    /// <summary>
    /// Sends the claim request as an RPC. The receiver re-checks the slot before taking it.
    /// </summary>
    public void TryClaimNextSlot(int _slot,int _photonID, AssignDevice.Type _type, int _devID)
    {
        RPC("ClaimSlotRPC", _slot, _photonID, _type, _devID);
    }

    /// <summary>
    /// The guard drops any claim for a slot that is no longer the next free one, so two clients
    /// racing for one slot cannot both get it. A new game creates the slot, named by slot in solo
    /// and local co-op or by player name online. A resume reuses the existing slot. The slot is
    /// then assigned and every client refreshes its claim buttons.
    /// </summary>
    [PunRPC]
    public void ClaimSlotRPC(int _slot, int _photonID, AssignDevice.Type _type, int _devID)
    {
        // Prevent multi-claim
        if (GetNextUnclaimSlot() == _slot)
        {
            uiQuickPlayerCreate uiCreate = null;
            if (!m_IsResuming)
            {
                string label = string.Empty;
                if( GameLogic.Instance.IsLocalMultiplayer() || GameLogic.Instance.IsSinglePlayer()  )
                { 
                    label = uiQuickPlayerCreate.GetCharacterName(_slot);
                }
                else
                {
                    foreach (var pp in m_PotentialPlayers)
                    {
                        if (pp.m_PhotonPlayerID == _photonID)
                        {
                            label = pp.m_PlayerName;
                            break;
                        }
                    }
                }
                uiCreate = m_CreateCharacterRoot.CreateUI(_slot, label, null);
            }
            else
            {
                uiCreate = m_CreateUIs[_slot];
            }
            uiCreate.AssignPhotonID(_photonID, _type, _devID);

            RPCAllSelf("UpdateClaimButtonRPC");
        }
    }

    [PunRPC]
    public void UpdateClaimButtonRPC()
    {
        m_CreateCharacterRoot.ShowSelectSlot();
    }

	/// <summary>
	/// True if any slot is claimed with the mouse.
	/// </summary>
	public bool IsAnyMousePlayer()
	{
		foreach (var ui in m_CreateUIs)
		{
			if (ui.m_ClaimDevice.m_Type == AssignDevice.Type.Mouse)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Lists Rewired players not attached to any slot, compared by reference.
	/// </summary>
	public List<Player> GetUnusedRewiresPlayers()
	{
		List<Player> result = new List<Player>();
		foreach (var p in ReInput.players.Players)
		{
			bool isUsed = false;
			foreach (var createUI in m_CreateUIs)
			{
				if (createUI.m_RewiredPlayer == p)
				{
					isUsed = true;
					break;
				}
			}
			if (!isUsed)
			{
				result.Add(p);
			}
		}
		return result;
	}

	/// <summary>
	/// When resuming, counts slots whose m_PhotonID is not -1. Otherwise it returns the number of
	/// slot UIs.
	/// </summary>
	public int GetNumUnassignedSlot()
	{
		int t = 0;
		if (m_IsResuming)
		{
			foreach (var ui in m_CreateUIs)
			{
				if (ui.m_PhotonID != -1)
				{
					t++;
				}
			}
			return t;
		}
		else
		{
			return m_CreateUIs.Count;
		}
	}

	/// <summary>
	/// Adds every joystick to the system player without removing it from other players (the false
	/// argument).
	/// </summary>
	public void AssignAllControllerToSystem()
	{
		foreach ( var j in ReInput.controllers.Joysticks)
		{
			FTKInput.Instance.m_SystemPlayer.controllers.AddController(j, false);
		}
	}
}
