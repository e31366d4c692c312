/*
 * Scene-wide hub that other systems reach through the lazily resolved Instance. Awake picks the
 * language before any Localized call. Initialize must then run before player registration and item
 * use: it publishes managers as PlayMaker globals and builds the icon, prefab and category tables
 * that the loot, drop and equipment creation methods read. EnterFahrul moves from character
 * creation into the overworld, and the registered CharacterOverworld list drives party queries,
 * turn order and HUD creation. The rest covers showing and cleaning up dioramas, recursive layer
 * changes, Photon instantiation, ending turns through the movement FSM, localization lookups
 * against Google2u tables, and a silent bug report sent after a Steam auth ticket arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GridEditor;
using Google2u;
using HutongGames.PlayMaker;
using System.Reflection;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Rewired;

/// <summary>
/// ExecuteInEditMode makes Awake run in the editor as well as in play mode, which is why Awake and
/// SetLanguageCode check Application.isPlaying before doing play-only work.
/// </summary>
[ExecuteInEditMode]
public class FTKHub : MonoBehaviour
{

    public string m_IconTexturePath = "Assets/artGUI/Inventory/textures/";
    public string m_ItemPrefabPath = "Assets/artWorld/loot/Resources/";
    public string m_WeaponPrefabPath = "Assets/artCharacters/props/Weapons/";

    /// <summary>
    /// Filled through the out parameter when the m_Events property first builds the event manager,
    /// so it stays unassigned until m_Events has been read once.
    /// </summary>
    public FTKEventManager.DCallEventsByName m_CallEventsByName;
    /// <summary>
    /// Backing field for the lazily created m_Events property.
    /// </summary>
    FTKEventManager m_events = null;


    /// <summary>
    /// SetLanguageCode overwrites this from saved preferences or the platform language, and sets it
    /// to _en when the saved value cannot be parsed.
    /// </summary>
    public FTKHub.LanguageCode m_Language = LanguageCode._en;
    /// <summary>
    /// Column key derived from m_Language by GetLanguageCodeString; for example _zh_cn gives
    /// "zh-cn". It stays null until SetLanguageCode runs in Awake, and every localization lookup
    /// reads it.
    /// </summary>
    private string m_LanguageCodeString = null; // LowerForm2 of Language Code

    public FTKVersion m_FTKVersionPrefab;
    public RectTransform m_uiRoot;

    //----------------------------
    static public FTKHub gFTKHub = null;

    /// <summary>
    /// The first read while gFTKHub is null searches the scene with FindObjectOfType and caches the
    /// result. If no FTKHub is loaded it returns null, and the search runs again on every read
    /// until one is found.
    /// </summary>
    public static FTKHub Instance
    {
        get
        {
            if (gFTKHub == null)
                gFTKHub = FindObjectOfType<FTKHub>();
            return gFTKHub;
        }
    }

    /// <summary>
    /// Combat dummy objects. GetDummy finds one by its GameObject name, and the reset and cleanup
    /// methods hide them after combat.
    /// </summary>
    public GameObject[] m_Dummies;
    public DioramaCombatParams m_DioCombat;

    public GameObject m_DefaultEnemy;
    public GameObject m_PlayerPrefab;

    public Transform m_LocalizationTmpRoot;

    public List<CanvasGroup> m_CanvasGroupList = new List<CanvasGroup>();

    public int m_OffscreenPortraitAA = 2;
    public int m_OffscreenAA = 1;

    // New merged stuff.
    public CharacterDummyStatusFX m_DummyFX = null;
    public TimeOfDayProperties m_TimeOfDayProperties;

    public GameObject m_ItemPrefab = null;
    public GameObject m_ItemPrefab2 = null;

    public bool m_UpdateItemAndWeaponsFromDatabase = false;


    public Sprite m_MissingIcon;
    public GameObject m_MissingItemPrefab = null;
    /// <summary>
    /// Fallback weapon prefabs for CreateWeapon, matched by prefab name against the weapon ID's
    /// enum name. The first entry is used when no name matches, so the list must not be empty.
    /// </summary>
    public List<GameObject> m_UnarmedWeapons;

    /// <summary>
    /// Keyed by FTK_itembase.ID and filled by Initialize. A Hashtable indexer returns null for a
    /// missing key instead of throwing, and CreateWeapon, CreateShield and CreateHelmet rely on
    /// that.
    /// </summary>
    public Hashtable m_ItemIconTable;
    /// <summary>
    /// Holds only the IDs whose database row has a non-clickable icon assigned.
    /// </summary>
    public Hashtable m_ItemIconTableNonClickable;
    public Hashtable m_ItemPrefabTable;

    // Dictionary to lookup the CharacterOverworlds (Players) by FTKPlayerID
    [System.NonSerialized]
    public Dictionary<FTKPlayerID, CharacterOverworld> m_PlayersOverworldByFID;
    public PlayMakerFSM m_Movement = null;

    public PlayMakerFSM m_Diorama = null;
    public Transform m_DioramaObjects = null;
    public DioramaManager m_DioramaManager;
    /// <summary>
    /// Set by OnSetDiorama, then read by the cleanup methods and by GetDioramaDungeon.
    /// </summary>
    [System.NonSerialized]
    public Diorama m_ActiveDiorama = null;

    // Dummies
    public Transform m_DummyRoot;

    public Transform m_GuiMain = null;
    public GameObject m_BattleStanceButtons = null;
    public GameObject m_GameAlerts = null;

    public Camera m_OverworldCamera;
    public PlayMakerFSM m_OverworldCameraFSM;

    public Camera m_OverlayCamera;
    public Camera m_UIFXCamera;

    public CameraShakeManager m_CameraShakeManager = null;

    public GameObject m_PortraitRoot;

    // Player Hud
    public GameObject m_PlayerHudPrefab;
    public Transform m_PlayerHudTarget;

    // Inventory Grid
    public GameObject m_InventoryPrefab;
    public Transform m_InventoryTarget;

    // EnemyHud
    public uiEnemyHUD m_EnemyHubPrefab;
    public Transform m_EnemyHubTarget;

    public GameObject m_ItemListContentPrefab;

    public uiItemMenu m_ItemMenuPrefab;

    public GameObject m_VegetationShaderGO;
    public SetupAdvancedFoliageShader m_FoliageShaderSetup;


    /// <summary>
    /// Indexed by SetAnimTrigger with a player index; the value -1 is reserved for the enemy's
    /// setter.
    /// </summary>
    public CharacterTriggerSetter[] m_PlayerTriggerSetters;

    /// <summary>
    /// Registered players in registration order. This order drives GetNextPlayer, and the
    /// party-wide queries walk this list.
    /// </summary>
    [System.NonSerialized]
    public List<CharacterOverworld> m_CharacterOverworlds = new List<CharacterOverworld>();

    /// <summary>
    /// Built by Initialize. Every row from the weapon table is filed under ObjectType.weapon,
    /// whatever else the row holds.
    /// </summary>
    [System.NonSerialized]
    public Dictionary<FTK_itembase.ObjectType, List<FTK_itembase>> m_ItemsByCategory = new Dictionary<FTK_itembase.ObjectType, List<FTK_itembase>>();

    public GameObject m_BakeRoot;
    public FTKInput m_InputManager;

    // For Movemement
    [System.NonSerialized]
    public MiniHexInfo m_StartPOI;
    [System.NonSerialized]
    public HexLand m_SessionStartHex;
    /// <summary>
    /// Set from a PlayMaker global by SetEnemyController, and used by SetAnimTrigger when the index
    /// is -1.
    /// </summary>
    [NonSerialized]
    public CharacterTriggerSetter m_EnemyTriggerSetter;
    public GameObject m_DebugMaker;

    /// <summary>
    /// SpawnDebugMarker spawns nothing while this is true.
    /// </summary>
    [System.NonSerialized]
    public bool m_MarkerSpawned = false;

    [NonSerialized]
    public bool m_FirstPortrait = true;

    [NonSerialized]
    public RtsCameraMouse m_RtsCameraMouse;

    // To skip to the next round after enemy is defeated
    [NonSerialized]
    public bool m_SkipRound = false;

    [NonSerialized]
    public DeveloperConsole m_DeveloperConsole;

    /// <summary>
    /// In Unity, lower queues draw first; 2000 is the standard geometry queue and 3000 the
    /// transparent queue. World objects (2100) and clouds (2200) therefore draw among opaque
    /// geometry, while ground (3000) and then the hex overlay (3050) draw later in the transparent
    /// range.
    /// </summary>
    public static int RenderQueueWorldGround = 3000;
    public static int RenderQueueHexOverlay = 3050;

    public static int RenderQueueWorldObject = 2100;
    public static int RenderQueueCloud = 2200;

    /// <summary>
    /// Runs in edit mode too. The bake root is hidden only in play mode so it stays visible for
    /// editing. The language is resolved here, before anything calls Localized, and the console
    /// component is cached for ConsoleOutput.
    /// </summary>
    private void Awake()
    {
        if(Application.isPlaying && m_BakeRoot)
            m_BakeRoot.gameObject.SetActive(false);

        Instance.SetLanguageCode();
        m_DeveloperConsole = GetComponent< DeveloperConsole>();
    }

    /// <summary>
    /// Uses the DeveloperConsole that Awake cached from this GameObject, with no null check.
    /// </summary>
    public void ConsoleOutput(string _s)
    {
        m_DeveloperConsole.PrintToConsole(_s);
    }

    /// <summary>
    /// Must run before RegisterPlayerOverworld and GetCharacterOverworldByFID, because it creates
    /// the FID dictionary. It must also run before any loot, drop or equipment creation, because it
    /// builds the item tables those methods read.
    /// </summary>
    public void Initialize()
    {
        // Publishes the hub and other managers as PlayMaker global variables so FSM actions can
        // reach them by name.
        FTKUtil.SetFSMGlobalGameObject("goFTKHub", gameObject);
        FTKUtil.SetFSMGlobalGameObject("goBattleStanceButtons", m_BattleStanceButtons);
        FTKUtil.SetFSMGlobalGameObject("goGameAlerts", m_GameAlerts);

        FTKUtil.SetFSMGlobalObject("compFTKHub", this);
        FTKUtil.SetFSMGlobalObject("compFTKFunc", FTKFunc.Instance);
        FTKUtil.SetFSMGlobalObject("TableManager", TableManager.Instance);
        FTKUtil.SetFSMGlobalGameObject("goTableManager", TableManager.Instance.gameObject);

        FTKUtil.SetFSMGlobalObject("compAudioManager", AudioManager.Instance);
        FTKUtil.SetFSMGlobalObject("compVisualParams", VisualParams.Instance);

        FTKUtil.SetFSMGlobalObject("compuiStartGame", uiStartGame.Instance);

        // Lookup table for item icon textures
        m_ItemIconTable = new Hashtable();
        m_ItemIconTableNonClickable = new Hashtable();
        m_ItemPrefabTable = new Hashtable();

        FTK_itemsDB itemsDB = TableManager.Instance.Get<FTK_itemsDB>();
        // For each regular item: the icon, the optional non-clickable icon and the prefab are
        // stored under the ID parsed from the row's string ID, and the item is filed under its own
        // object type.
        foreach (FTK_items itemItem in itemsDB.m_Array)
        {
            FTK_itembase.ID itemID = FTK_itembase.GetEnum(itemItem.m_ID);

            m_ItemIconTable[itemID] = itemItem.m_Icon;
            // Unity object truthiness means only an assigned sprite is stored, so this table
            // returns null for items without one.
            if (itemItem.m_IconNonClickable)
                m_ItemIconTableNonClickable[itemID] = itemItem.m_IconNonClickable;
            m_ItemPrefabTable[itemID] = itemItem.m_Prefab;

            if (!m_ItemsByCategory.ContainsKey(itemItem.m_ObjectType))
                m_ItemsByCategory[itemItem.m_ObjectType] = new List<FTK_itembase>();

            m_ItemsByCategory[itemItem.m_ObjectType].Add(itemItem);
        }

        // Weapons are processed after items, so a weapon row with the same ID as an item row
        // replaces that item's icon and prefab entries.
        FTK_weaponStats2DB weaponDB = TableManager.Instance.Get<FTK_weaponStats2DB>();
        foreach (FTK_weaponStats2 weaponItem in weaponDB.m_Array)
        {
            FTK_itembase.ID itemID = FTK_itembase.GetEnum(weaponItem.m_ID);
            m_ItemIconTable[itemID] = weaponItem.m_Icon;
            if (weaponItem.m_IconNonClickable)
                m_ItemIconTableNonClickable[itemID] = weaponItem.m_IconNonClickable;
            m_ItemPrefabTable[itemID] = weaponItem.m_Prefab;

            if (!m_ItemsByCategory.ContainsKey(FTK_itembase.ObjectType.weapon))
                m_ItemsByCategory[FTK_itembase.ObjectType.weapon] = new List<FTK_itembase>();

            m_ItemsByCategory[FTK_itembase.ObjectType.weapon].Add(weaponItem);
        }

        m_OverlayCamera.gameObject.SetActive(false);
        // Shift binds tighter than OR, so this builds a mask with one bit for each of the three
        // overlay layers. The overlay camera then renders only objects on the layers that
        // SetOverlayLayer assigns.
        m_OverlayCamera.cullingMask = 1 << LayerMask.NameToLayer("Overlay") | 1 << LayerMask.NameToLayer("OverlayPlayer") | 1 << LayerMask.NameToLayer("OverlayEnemy");
        m_OverworldCamera.gameObject.SetActive(true);
        m_RtsCameraMouse = OverworldCamera.Instance.GetComponent<RtsCameraMouse>();

        DioramaManager.Instance.Initialize();

        // The root is enabled but each direct child dummy is disabled, so the dummies start hidden
        // until combat turns them on.
        m_DummyRoot.gameObject.SetActive(true);
        foreach (Transform t in m_DummyRoot.transform)
        {
            t.gameObject.SetActive(false);
        }

        // Created here rather than at declaration, so the lookup is null before the first
        // Initialize and empty at the start of each one.
        m_PlayersOverworldByFID = new Dictionary<FTKPlayerID, CharacterOverworld>();

        // The foliage shader setup stays off until EnterFahrul re-enables it together with the
        // vegetation shader object.
        m_FoliageShaderSetup.enabled = false;

        m_SkipRound = false;
    }


    // Helper methods used by me and others to create instances of our commonly-used prefabs
    public uiEnemyHUD CreateEnemyHud()
    {
        // Parenting with worldPositionStays false, then resetting position and scale, keeps the
        // prefab's layout inside m_EnemyHubTarget. The HUD is returned inactive, so the caller
        // must show it.
        uiEnemyHUD enemyHud = UnityEngine.Object.Instantiate(m_EnemyHubPrefab, Vector3.zero, Quaternion.identity);
        enemyHud.transform.SetParent(m_EnemyHubTarget, false);
        enemyHud.transform.localPosition = Vector3.zero;
        enemyHud.transform.localScale = Vector3.one;
        enemyHud.gameObject.SetActive(false);
        return enemyHud;
    }


    public bool AnyControllersPluggedIn()
    {
        // Counts the joysticks known to Rewired; keyboard and mouse are not counted.
        return ReInput.controllers.joystickCount > 0;
    }

    // Delete saved game if it exists ( only if we ended up starting a new game )
    public void CheckDeleteSaveGame()
    {
        // Nothing happens without a resume filename. The file is deleted only on the master
        // client, only outside development builds, and only if it exists on disk.
        var filename = uiStartGame.Instance.GetResumeFilename();
        if (string.IsNullOrEmpty(filename))
            return;
        if ( uiStartGame.Instance.IsMasterClient && !FTKVersion.Instance.m_IsDevelopment && System.IO.File.Exists(filename) )
            GameLogic.DeleteSaveFile(filename);
    }

    public void SendHWSpec()
    {
        // Sends the processor type, frequency and core count and the graphics device name through
        // the ShowInfoText RPC.
        uiStartGame.Instance.RPC("ShowInfoText", uiStartGame.Instance.IsMasterClient, SystemInfo.processorType, SystemInfo.processorFrequency, SystemInfo.processorCount, SystemInfo.graphicsDeviceName);
    }


    /// <summary>
    /// Called just before entering Fahrul - this is the new entry point to begin
    /// playing the game once all setup is done.
    /// </summary>
    public void EnterFahrul(bool _isLoadGame)
    {
        // Order matters here: the portrait manager is enabled before the characters' Awake, the
        // start UI is hidden before the camera enters the game, and m_FahrulEntered is set only
        // after everything else has run.
        Debug.Log("EnterFahrul");

        Debug.Log("Game Params");
        // Logs each game rule parameter key with its value.
        foreach (GridEditor.FTK_gameParams.ID key in GameFlow.Instance.m_Rules.m_Params.Keys)
        {
            Debug.LogFormat("{0} = {1}", key, GameFlow.Instance.m_Rules.m_Params[key]);
        }

        // Lighting is recomputed from the number of day rounds defined for this game.
        m_TimeOfDayProperties.UpdateLightingValues(GameDefinition.Instance.m_DayRounds);

        // The local current player is copied from the turn owner held by the master-client game
        // flow.
        GameLogic.Instance.m_CurrentPlayer = GameFlowMC.Instance.m_PlayerCurrentTurn;

        AudioManager.Instance.AudioEvent("UnMute_All_Exploration_Audio");
        FTKInput.Instance.AssignKeyMouseButtons();

        GameLogic.Instance.m_GameAborted = false;

        // activate this before CharacterOverworld's awake (which activates the actual portraits)
        // otherwise the uI may get collided against the wrong hexLand. (due to uiCollider's awake overlapping uiPortraitManager's awake)
        uiPortraitHolderManager.Instance.gameObject.SetActive(true);

        // Send HW Spec info for adjusting fahrul's performance
        SendHWSpec();
        GameLogic.Instance.m_FirstTurn = true;

        uiGameTrackerHUD.Instance.m_ConveyorBelt.BeginGame();

        FTKUI.Instance.FadeBlackToClear(null);
        uiStartGame.Instance.m_CreateCharacterRoot.gameObject.SetActive(false);
        uiStartGame.Instance.m_StoryIntroCycle.gameObject.SetActive(false);
        uiStartGame.Instance.gameObject.SetActive(false);

        RenderSettings.fog = false;

        OverworldCamera overworldcamera = HudTextManager.Instance.m_OverWorldCamera.gameObject.GetComponent<OverworldCamera>();

        if (uiChatBox.Instance)
        {
            uiChatBox.Instance.transform.SetParent(uiHudButtonRoot.Instance.m_ChatBoxTarget, false);
            uiChatBox.Instance.transform.localPosition = Vector3.zero;
            uiChatBox.Instance.transform.localScale = Vector3.one;
        }

        // Destroy the player avatar in character creation
        foreach (var quickPlayerCreation in uiStartGame.Instance.m_CreateUIs)
        {
            // The character creation screen's preview avatars are destroyed now that the overworld
            // is starting.
            UnityEngine.Object.Destroy(quickPlayerCreation.m_Avatar.gameObject);
        }


        overworldcamera.EnterGame(_isLoadGame);

        // Turn vegetation shader back on
        m_VegetationShaderGO.SetActive(true);
        m_FoliageShaderSetup.enabled = true;

        uiHudScroller.Instance.Init2();

        // Reveals the map around each player's spawn hex, using the shared reveal radius.
        foreach (CharacterOverworld _co in m_CharacterOverworlds)
            _co.m_SpawnHex.CheckReveal(GameLogic.Instance.m_PlayerRevealRadius);

        // Only the master client starts the game flow here; other clients skip this call.
        if (GameLogic.Instance.IsMasterClient)
            GameFlowMC.Instance.BeginGame(_isLoadGame);


        // When loading a save, the canvas groups hidden during slot selection become visible and
        // interactable again.
        if (_isLoadGame)
        {
            uiCanvasGroupHideDuringSlot.SetAlpha(1f);
            uiCanvasGroupHideDuringSlot.SetInteractable(true);
        }

        FTKGameStats.Inst.Initialize();
        FTKGameStats.Inst.SendStartSession();

        uiEndTurnButton.Instance.gameObject.SetActive(true);

        // assign controllers that got plugged after game started.
        ReInput.ControllerConnectedEvent += OnControllerConnected;

        // Should we track new player achievements?
        if(!_isLoadGame)
            StatsAchievements.StatsAchievements.ResetPerRunStatistics();

        // Any mode other than multiplayer uses the in-game speed chosen in the options menu;
        // multiplayer always runs at time scale 1.
        if (GameLogic.Instance.m_GameMode != GameLogic.GameMode.Multiplayer)
            Time.timeScale = uiOptionsMenu.Instance.InGameTimeScale;
        else
            Time.timeScale = 1f;


        uiStartGame.Instance.m_FahrulEntered = true;
    }

    /// <summary>
    /// Event for when a new controller has been connected. Checks if its in use and if so attaches it to the appropriate player.
    /// </summary>
    /// <param name="args">Rewired controller status event arguments</param>
    private void OnControllerConnected(ControllerStatusChangedEventArgs args) 
    {
        // Once the game has started, the new controller is added to every character whose stored
        // controller IDs include it. During character creation it goes only to creation panels
        // owned by this client (same Photon player ID) that claimed a controller with that ID. In
        // any other state the event is ignored.
        if (uiStartGame.Instance.m_GameStarted)
        {
            foreach (CharacterOverworld _co in m_CharacterOverworlds)
            {
                if (_co.m_ControllerIDs.Contains(args.controllerId))
                    _co.m_RewiredPlayer.controllers.AddController(args.controllerType, args.controllerId, false); 
            }
        }
        else if (uiStartGame.Instance.m_CreateCharacterRoot.gameObject.activeInHierarchy)
        {
            foreach (uiQuickPlayerCreate ucreate in uiStartGame.Instance.m_CreateUIs)
            {
                if (ucreate.m_PhotonID ==  PhotonNetwork.player.ID && ucreate.m_ClaimDevice.m_Type == AssignDevice.Type.Controller &&  ucreate.m_ClaimDevice.ControllerID == args.controllerId)
                    ucreate.m_RewiredPlayer.controllers.AddController(args.controllerType, args.controllerId, false);
            }
        }
        
    }

    /// <summary>
    /// Create a new CharacterOverworld in response to an RPC from the network - including the parameters of the character
    /// </summary>
    /// <param name="_turn"></param>
    /// <param name="_photonID"></param>
    /// <param name="_playerName"></param>
    /// <param name="_classID"></param>
    /// <param name="_bigIndex"></param>
    /// <param name="_smallIndex"></param>
    /// <returns></returns>
    public CharacterOverworld CreatePlayerDeserialize( int _turnIndex, int _photonID, string _playerName, int _classID, int _bigIndex, int _smallIndex, Color _mainColor, Color _skinColor, Color _hairColor, bool _onlyLocalPlayer, FTK_playerGameStart.SkinType _skinType, FTK_customizeHelmet.ID _helmetID, FTK_customizeBackpack.ID _backpackID, FTK_customizeArmor.ID _armorID )
    {

        // Spawns the player prefab over the network by prefab name. The instantiation data is an
        // object array starting with true and then every creation parameter in a fixed order, so
        // the receiver must read the values in these same positions.
        GameObject go = PhotonNetwork.Instantiate(this.m_PlayerPrefab.name, Vector3.zero, Quaternion.identity, 0, 
            new object[] { true, _turnIndex, _photonID, _playerName, _classID, _bigIndex, _smallIndex, _mainColor, _skinColor, _hairColor, _onlyLocalPlayer, _skinType, _helmetID, _backpackID, _armorID } );


        return go.GetComponent<CharacterOverworld>();
    }

    /// <summary>
    /// Register the player using his FTKPlayerID  - used in the network communication so we know exactly who we are talking
    /// to - name, class, photonid etc are not enough
    /// </summary>
    /// <param name="_co"></param>
    public void RegisterPlayerOverworld(CharacterOverworld _co)
    {
        // The indexer replaces any existing entry for the same FTKPlayerID. The list add does no
        // check, so registering the same character twice lists it twice.
        m_PlayersOverworldByFID[_co.m_FTKPlayerID] = _co;
        m_CharacterOverworlds.Add(_co);
    }

    /// <summary>
    /// Removes the character from the list only; its FID dictionary entry is left in place.
    /// </summary>
    public void DeregisterPlayerOverworld(CharacterOverworld _co)
    {
        Debug.Log("Deregistering " + _co.name);
        m_CharacterOverworlds.Remove(_co);
    }

    /// <summary>
    /// Returns null for an unknown ID instead of throwing.
    /// </summary>
    public CharacterOverworld GetCharacterOverworldByFID(FTKPlayerID fid)
    {
        if (m_PlayersOverworldByFID.ContainsKey(fid))
            return m_PlayersOverworldByFID[fid];
        else
            return null;
    }
    /// <summary>
    /// Linear search; the first player with this turn index wins, and null means no registered
    /// player has it.
    /// </summary>
    public CharacterOverworld GetCOWByTurnIndex(int _turnIndex)
    {
        foreach (CharacterOverworld _co in m_CharacterOverworlds)
        {
            if (_co.m_FTKPlayerID.TurnIndex == _turnIndex)
                return _co;
        }

        return null;
    }

    /// <summary>
    /// Check if any players are currently located in a dungeon
    /// </summary>
    public bool AnyPlayersInDungeon()
    {
        // Stops at the first player in a dungeon; returns false for an empty party.
        foreach (CharacterOverworld co in m_CharacterOverworlds)
        {          
            if (co.IsInDungeon())
                return true;
        }

        return false;
    }

    /// <summary>
    /// Check if any players are currently waiting for respawn
    /// </summary>
    public bool AnyDeadPlayers()
    {
        // True as soon as one player is waiting for respawn; false for an empty party.
        foreach (CharacterOverworld co in m_CharacterOverworlds)
        {
            if (co.m_WaitForRespawn)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Check if all players are dead
    /// </summary>
    /// <returns></returns>
    public bool IsPartyDead()
    {
        // Do OR of all players are dead
        foreach (CharacterOverworld co in m_CharacterOverworlds)
        {  
            // A player who is alive, or who is waiting but has a sanctum assigned, means the party
            // is not dead. With two waiting players, one holding a sanctum, the result is false;
            // an empty party returns true.
            if( !co.m_WaitForRespawn || co.m_CharacterStats.m_MySanctumID != FTK_sanctumStats.ID.None )
                return false;
        }
        return true;
    }

    /// <summary>
    /// When a prefab is registered for the item, it is instantiated with light probes off.
    /// Otherwise the missing-item placeholder is instantiated and moved, with all its children, to
    /// the Overlay layer (flag 0).
    /// </summary>
    public UnityEngine.Transform CreateLootDisplayObject(FTK_itembase.ID _item)
    {
        GameObject prefab = null;
        if (m_ItemPrefabTable.ContainsKey(_item))
            prefab = m_ItemPrefabTable[_item] as GameObject;

        if (prefab)
        {
            GameObject _go = UnityEngine.Object.Instantiate(prefab) as GameObject;
            FTKUtil.SetLightProbe(_go, false);
            return _go.transform;
        }

        GameObject lootGO = UnityEngine.Object.Instantiate(m_MissingItemPrefab) as GameObject;
        SetOverlayLayer(lootGO, 0);

        return lootGO.transform;
    }

    /// <summary>
    /// Get an item id by weighted type for drops
    /// </summary>
    public FTK_itembase.ID GetWeightedDropItem(FTK_itembase.ObjectType _cat, int _level, bool _endDungeon)
    {
        // The dictionary indexer throws KeyNotFoundException if Initialize loaded no item of this
        // category.
        var cat = m_ItemsByCategory[_cat];

        var dropableItems = new List<FTK_itembase>();

        // An item is kept only if it is droppable, unlocked, not filtered out for end-of-dungeon
        // drops when _endDungeon is set, and not on the game definition's no-drop list. Its level
        // range must also include _level, both bounds inclusive: level 3 matches a range of 3 to
        // 5.
        foreach (var item in cat)
        {
            if (!item.m_Dropable)
                continue;

            FTK_itembase.ID itemID = FTK_itembase.GetEnum(item.m_ID);
            if (!FTK_itemsDB.GetDB().IsItemUnlocked(itemID))
                continue;

            if (_endDungeon && item.m_FilterEndDungeon)
                continue;
            
            if (GameDefinition.Instance.m_DontDropItems.Contains(itemID))
                continue;

            if (_level >= item.m_MinLevel && _level <= item.m_MaxLevel)
            {
                bool add = true;

                // handle artifacts here. if something has been selected already, remove it from the list. the dropped artifact is marked once chosen.
                if (item.m_ItemRarity == GridEditor.FTK_itemRarityLevel.ID.artifact)
                {
                    // Artifacts already listed as active in the town manager are skipped, so an
                    // artifact drops at most once while it stays in that list.
                    var artifactItem = FTK_itembase.GetEnum(item.m_ID);
                    if (GameLogic.Instance.m_TownManager.m_ActiveArtifactItems.Contains(artifactItem))
                    {
                        add = false;
                    }
                }

                if( add )
                    dropableItems.Add(item);
            }
        }

        if (dropableItems.Count > 0)
        {
            // The remaining items become a weighted array. One name is picked at random by weight
            // and parsed back to an ID.
            object[] itemStringWeightArray = GameLogic.Instance.BuildItemStringWeightArray(dropableItems);
            string selectedItem = FTKUtil.RandomStringWeighted(null, itemStringWeightArray).ToString();
            FTK_itembase.ID selectedID = FTK_itembase.GetEnum(selectedItem);
            // Recording the chosen artifact here is what keeps it out of later calls.
            if (FTK_itembase.GetItemBase(selectedID).m_ItemRarity == GridEditor.FTK_itemRarityLevel.ID.artifact)
                GameLogic.Instance.m_TownManager.m_ActiveArtifactItems.Add(selectedID);
            return selectedID;
        }
        else
        {
            // An empty candidate list is logged and returns None, so callers must handle None.
            Debug.Log("Error - not enough items of type " + _cat.ToString().ToUpper());
            return FTK_itembase.ID.None;
        }
    }

    /// <summary>
    /// Gets the localized display name of an item (non-encoded item IE boomerang_hit01 is just boomerang )
    /// </summary>
    /// <param name="_item"></param>
    /// <returns></returns>
    ///
    public string GetItemDisplayName(FTK_itembase.ID _itemType)
    {
        // None maps to an empty string; any other ID is looked up in the item base and localized.
        if (_itemType == FTK_itembase.ID.None)
            return "";
        return FTK_itembase.GetItemBase(_itemType).GetLocalizedName();
    }

    public void TallyPartyGoldStatistic()
    {
        // Sums the gold of every registered player into one party total and writes it to the gold
        // wallet statistic; for example 30 and 45 give 75.
        var allgold = 0;
        foreach (var cow in m_CharacterOverworlds)
        {
            allgold += cow.m_CharacterStats.m_Gold;
        }
        FTK_statistic.ID statGold = FTK_statistic.ID.STAT_GOLD_WALLET;
        StatsAchievements.StatsAchievements.TryPlayerStatisticSetValue(statGold, allgold);
    }

    public void AddItemsToBackpack(CharacterOverworld cow)
    {
        cow.AddAllItemsToBackpack();
    }

    // Spawn overlay messages - this is callable from playmaker
    public void HudTextManager_SpawnOverlay(Vector3 _wpos, string _string, HudTextManager.HudTextID _type, FTK_proficiencyTable.ID _profID = FTK_proficiencyTable.ID.None)
    {
        // Thin wrapper so PlayMaker can call the HUD text manager through this component.
        HudTextManager.Instance.SpawnOverlay(_wpos, _string, _type, _profID);
    }

    // Trigger the enemy animation - this is callable from playmaker
    public void SetAnimTrigger(int _index, string _triggerName)
    {
        // Index -1 selects the enemy's trigger setter, set by SetEnemyController. Any other value
        // indexes m_PlayerTriggerSetters and must be in range.
        CharacterTriggerSetter cts = null;
        if (_index == -1)
            cts = this.m_EnemyTriggerSetter;
        else
            cts = this.m_PlayerTriggerSetters[_index];
        cts.SetTrigger(_triggerName);
    }

    public void SetEnemyController()
    {
        // This item is a hack to connect the enemy to its trigger setter - it relies on the global variable being set in Enemy AI

        FsmObject fsmobject =  FsmVariables.GlobalVariables.GetFsmObject("compEnemyController");

        // The PlayMaker global "compEnemyController" must already hold a CharacterTriggerSetter,
        // or this cast fails. Call this before SetAnimTrigger with -1.
        m_EnemyTriggerSetter = (CharacterTriggerSetter)fsmobject.Value;
    }

    /// <summary>
    /// The diorama is activated and prepared for the encounter's starting player and enemy counts,
    /// its target queue is cleared, and its sound is loaded. Its sequence starts only if it has a
    /// SequencePlayer. Lighting and the overlay camera's start position come last.
    /// </summary>
    public void OnSetDiorama(Diorama _diorama, bool _isCameraTransition = true)
    {
        // This is triggered by the playmaker fsm in Movement.
        m_ActiveDiorama = _diorama;
        m_ActiveDiorama.gameObject.SetActive(true);

        m_ActiveDiorama.InitForCombat(EncounterSession.Instance.GetStartPlayerCount(), EncounterSession.Instance.GetStartEnemyCount() );
        m_ActiveDiorama.ResetTargetQueue();

        var seqPlayer = m_ActiveDiorama.GetComponent<SequencePlayer>();
        
        m_ActiveDiorama.LoadSound();

        if (seqPlayer)
        {
            seqPlayer.Play();
        }

        m_ActiveDiorama.UpdateLighting();
        var overlayCamera = m_OverlayCamera.GetComponent<OverlayCamera>();
        overlayCamera.GetStartPosition( _isCameraTransition );
    }

    /// <summary>
    /// Sets the active flag on the object and then on every descendant, depth-first.
    /// </summary>
    static void SetActiveRecursive( GameObject _go, bool _on )
    {
        _go.SetActive(_on);
        for(int i = 0; i < _go.transform.childCount; i++)
        {
            SetActiveRecursive( _go.transform.GetChild(i).gameObject, _on );
        }
    }

    /// <summary>
    /// Direct cast: throws InvalidCastException if the active diorama is not a DioramaDungeon, and
    /// returns null if none is active.
    /// </summary>
    public DioramaDungeon GetDioramaDungeon()
    {
        return (DioramaDungeon)m_ActiveDiorama;
    }

    /// <summary>
    /// Each entry of m_Dummies needs a CharacterDummy component; each one finishes combat and is
    /// hidden.
    /// </summary>
    public void ResetPlayerDummies()
    {
        foreach (var dummyGO in m_Dummies)
        {
            var dummy = dummyGO.GetComponent<CharacterDummy>();
            dummy.CombatFinished();
            dummy.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Does nothing without an active diorama. Otherwise it stops the diorama's sound when a stop
    /// event with a nonzero ID is set, cleans up, resets the dummies and hides the diorama.
    /// </summary>
    public void TurnOffDioramaObjects()
    {
        if (m_ActiveDiorama == null)
            return;

        // Stop sound that was loaded with this diorama
        if (m_ActiveDiorama.m_StopSoundEvent != null && m_ActiveDiorama.m_StopSoundEvent.m_EventID != 0)
            AudioManager.Instance.AudioEvent(m_ActiveDiorama.m_StopSoundEvent, OverlayCamera.Instance.gameObject);

        m_ActiveDiorama.CleanUpDiorama();

        ResetPlayerDummies();

        m_ActiveDiorama.gameObject.SetActive(false);

        // A dungeon diorama's paired diorama is hidden too. With no pair, the active dungeon was
        // loaded from a scene diorama; that scene diorama is hidden, and the pair of its prefab is
        // cleaned up and hidden instead.
        if( m_ActiveDiorama is DioramaDungeon)
        {
            DioramaDungeon activeDD = ( DioramaDungeon ) m_ActiveDiorama;

            // First check if we find a pair
            DioramaDungeon dpair = (DioramaDungeon)DioramaManager.Instance.GetDungeonPair(activeDD);

            if (dpair)
            {
                dpair.CleanUpDiorama();
                dpair.gameObject.SetActive( false );
            }
            else
            {
                SceneDiorama sd = activeDD.m_SceneDiorama;
                sd.m_Prefab.CleanUpDiorama();
                sd.gameObject.SetActive(false);

                // We are loading a combat map while we are already in dungeon 
                dpair = (DioramaDungeon)DioramaManager.Instance.GetDungeonPair((DioramaDungeon)sd.m_Prefab);

                dpair.CleanUpDiorama();
                dpair.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Unlike TurnOffDioramaObjects, this does not check m_ActiveDiorama for null and leaves the
    /// diorama active. Only dummies with an EnemyDummy component are finished and hidden, and the
    /// soundbank is unloaded only when asked.
    /// </summary>
    public void CleanupDioramaObjects( bool _unloadSoundbank )
    {
        m_ActiveDiorama.CleanUpDiorama();

        foreach (var enemyDummy in m_Dummies)
        { 
            var eDummy = enemyDummy.GetComponent<EnemyDummy>();

            if (eDummy)
            {
                eDummy.CombatFinished();
                eDummy.gameObject.SetActive( false );
            }
        }

        if( _unloadSoundbank )
            m_ActiveDiorama.UnloadSound();
    }
    /// <summary>
    /// Instantiates the given Weapon prefab and attaches its impact sound before returning it.
    /// </summary>
    public Weapon CreateWeapon( Weapon _weaponPrefab )
    {

        var w = Instantiate(_weaponPrefab);
        AudioManager.Instance.AssignWeaponImpactSound(w);
        return w;
    }

    /// <summary>
    /// Tries three sources in order: the prefab from the item table, an unarmed weapon whose prefab
    /// name equals the ID's enum name, and finally the first unarmed weapon. The table returns null
    /// for unknown IDs, so those fall through to the unarmed search.
    /// </summary>
    public GameObject CreateWeapon(FTK_itembase.ID _weaponID)
    {
        // if weapon prefab exists, instanciate that one
        var prefab = m_ItemPrefabTable[_weaponID] as GameObject;
        if( prefab)
        {
            var _go = UnityEngine.Object.Instantiate(prefab.transform);
            var weapon = _go.GetComponentInChildren<Weapon>();
            AudioManager.Instance.AssignWeaponImpactSound(weapon, _weaponID);
            // When the Weapon component sits on a child of the instantiated wrapper, it is
            // detached and the wrapper is destroyed, so the weapon itself is returned.
            if (_go != weapon.transform)
            {
                weapon.transform.parent = null;
                UnityEngine.Object.Destroy(_go.gameObject);
            }
            // Clearing the parent keeps the world transform, so scale is reset to one here.
            weapon.transform.localScale = Vector3.one;
            return weapon.gameObject;
        }


        for (int i = 0; i < m_UnarmedWeapons.Count; i++)
        {
            if (m_UnarmedWeapons[i].name == _weaponID.ToString())
            {
                var go = UnityEngine.Object.Instantiate(m_UnarmedWeapons[i].transform);
                var weapon = m_UnarmedWeapons[i].GetComponentInChildren<Weapon>();
                AudioManager.Instance.AssignWeaponImpactSound(weapon, _weaponID);
                return go.gameObject;
            }
        }

        Debug.Log( "Cannot find weapon " + _weaponID.ToString() ) ;

        var go2 = UnityEngine.Object.Instantiate(m_UnarmedWeapons[0].transform);
        var weapon2 = m_UnarmedWeapons[0].GetComponentInChildren<Weapon>();
        AudioManager.Instance.AssignWeaponImpactSound(weapon2, _weaponID);
        return go2.gameObject;
    }

    /// <summary>
    /// Unwraps the shield the same way CreateWeapon does, but returns null when no prefab is
    /// registered; there is no fallback shield.
    /// </summary>
    public GameObject CreateShield(FTK_itembase.ID _shieldID)
    {
        var prefab = m_ItemPrefabTable[_shieldID] as GameObject;
        if (prefab)
        {
            var go_ = UnityEngine.Object.Instantiate( prefab.transform );
            Shield sh = go_.GetComponentInChildren<Shield>();

            // Delete wrapper gameObject once weapon has "popped" out
            if (sh.transform != go_)
            {
                sh.transform.SetParent(null);
                UnityEngine.Object.Destroy(go_.gameObject);
            }

            sh.transform.localScale = Vector3.one;
            return sh.gameObject;
        }

        return null;
    }

    /// <summary>
    /// Works like CreateShield, for helmets; returns null when the ID has no prefab.
    /// </summary>
    public GameObject CreateHelmet(FTK_itembase.ID _helmetID)
    {
        var prefab = m_ItemPrefabTable[_helmetID] as GameObject;
        if (prefab)
        {
            var go_ = UnityEngine.Object.Instantiate(prefab.transform);
            Helmet h = go_.GetComponentInChildren<Helmet>();

            // Delete wrapper gameObject once weapon has "popped" out
            if (h.transform != go_)
            {
                h.transform.SetParent(null);
                UnityEngine.Object.Destroy(go_.gameObject);
            }

            h.transform.localScale = Vector3.one;
            return h.gameObject;
        }

        return null;
    }

    //Copied from CharacterOverworld.
    public static void SetGreyScaleLayer( GameObject _go )
    {
        // Puts the object and every descendant on the GreyScale layer.
        _go.layer = LayerMask.NameToLayer("GreyScale");

        for( int i = 0; i < _go.transform.childCount; i++ )
        {
            SetGreyScaleLayer( _go.transform.GetChild(i).gameObject );
        }
    }


    /// <summary>
    /// Set the layer to overlay
    /// </summary>
    public static void SetOverlayLayer( GameObject _go, int _flag = 0 )
    {
        // Flag 0 chooses Overlay, 1 chooses OverlayPlayer, and any other value (for example 2 or
        // -1) chooses OverlayEnemy. The layer is applied to every descendant, and these are the
        // three layers in the overlay camera's mask set by Initialize.
        if (_go.name == "Enemy Dummy")
            Debug.Log("");

        if( _flag == 0 ) // Default
        {
            _go.layer = LayerMask.NameToLayer("Overlay");
        }
        else if ( _flag == 1 ) // Player
        {
            _go.layer = LayerMask.NameToLayer("OverlayPlayer");
        }
        else
        {
            _go.layer = LayerMask.NameToLayer("OverlayEnemy");
        }

        for (int i = 0; i < _go.transform.childCount; i++)
        {
            SetOverlayLayer(_go.transform.GetChild(i).gameObject, _flag);
        }
    }

    /// <summary>
    /// Moves the object and all its descendants to the Overworld layer.
    /// </summary>
    public static void SetOverworlLayer( GameObject _go )
    {
        _go.layer = LayerMask.NameToLayer("Overworld");

        for (int i = 0; i < _go.transform.childCount; i++)
        {
            SetOverworlLayer( _go.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Moves the object and all its descendants to the Encounter layer.
    /// </summary>
    public static void SetEncounterLayer(GameObject _go)
    {
        _go.layer = LayerMask.NameToLayer("Encounter");

        for (int i = 0; i < _go.transform.childCount; i++)
        {
            SetEncounterLayer(_go.transform.GetChild(i).gameObject);
        }
    }

    public void PlayVictoryCameraCut()
    {
        CameraCutManager.Instance.PlayCameraCutSequence("Victory");
    }

    /// <summary>
    /// Returns the first dummy whose GameObject name equals the string exactly, or null.
    /// </summary>
    public GameObject GetDummy(string _dummy)
    {
        foreach(var dummy in m_Dummies)
        {
            if( dummy.name == _dummy)
            {
                return dummy;
            }

        }

        return null;
    }

    /// <summary>
    /// Starts the movement FSM locally, then tells every other client through an RPC.
    /// </summary>
    public void StartMovementFSM()
    {
        m_Movement.SendEvent("startTurn");
        GameFlow.Instance.RPCAllButSelf( "OnTurnStartMovementRPC", null );
    }

    // wrapper method for playmaker
    public void TempCombatCycleEnd()
    {
        // Wrapper for PlayMaker that sends the CombatCycleEnd RPC through the encounter session's
        // master-client object.
        EncounterSessionMC.Instance.RPC("CombatCycleEnd", null);
    }
    
    public void DestroyPlayerMainHud( uiPlayerMainHud _phud )
    {
        Destroy(_phud.gameObject);
    }

    /// <summary>
    /// Spawns a player HUD under m_PlayerHudTarget and resets its local layout. It links the HUD to
    /// the player registered under the FID (null if unregistered) and hands it to the HUD scroller.
    /// </summary>
    public uiPlayerMainHud CreatePlayerMainHud( FTKPlayerID _fid )
    {

        var hud = UnityEngine.Object.Instantiate(m_PlayerHudPrefab);
        hud.transform.SetParent(m_PlayerHudTarget, false);
        hud.transform.localPosition = Vector3.zero;
        hud.transform.localScale = Vector3.one;

        // additional setup
        var uiPMH = hud.GetComponent<uiPlayerMainHud>();
        uiPMH.m_Cow = GetCharacterOverworldByFID(_fid);
        uiHudScroller.Instance.Init(uiPMH);

        return uiPMH;
    }

    /// <summary>
    /// Get the hexland from its big and small hex indices
    /// </summary>
    /// <returns></returns>
    public HexLand GetHexLand(int _bigHexIndex, int _smallHexIndex)
    {
        // The big index selects a HexInfo from the game flow's array, and the small index selects
        // a HexLand inside it; both must be in range.
        HexInfo hinfo = GameFlowMC.Instance.m_HexInfos[_bigHexIndex];
        HexLand hexland = hinfo.m_HexLands[_smallHexIndex];

        return hexland;
    }
    public HexLand GetHexLand(HexLandID _hid)
    {
        return GetHexLand(_hid.m_BigIndex, _hid.m_SmallIndex);
    }

    /// <summary>
    /// Instantiate a MiniHexInfo object - use the method for HexLand RPCAllSelf that tells everyone else who is something ( because HexLand isn't a photon object )
    /// </summary>
    /// <param name="_h"></param>
    /// <param name="_prefabName"></param>
    public void NetworkInstantisateMiniHex(GameObject _prefab, GameObject _hexland, params object[] _additionalParams)
    {
        // Passes the prefab's name, since Photon instantiates by resource name.
        NetworkInstantisateMiniHex(_prefab.name, _hexland, _additionalParams);
    }
    /// <summary>
    /// The instantiation data starts with three values: false, the hex's parent index and its own
    /// index, followed by any extra parameters. With two extras the array holds five values, the
    /// extras at positions 3 and 4.
    /// </summary>
    public void NetworkInstantisateMiniHex(string _prefabName, GameObject _hexland, params object[] _additionalParams)
    {
        HexLand _h = _hexland.GetComponent<HexLand>();
        object[] args = new object[] { false, _h.m_ParentIndex, _h.m_Index };

        // combine original args with additional args supplied for POIs
        int additionalArgsLength = _additionalParams == null ? 0 : _additionalParams.Length;
        object[] combinedArgs = new object[args.Length + additionalArgsLength];
        args.CopyTo(combinedArgs, 0);
        if (additionalArgsLength > 0)
        {
            _additionalParams.CopyTo(combinedArgs, args.Length);
        }

        GameObject go = PhotonNetwork.InstantiateSceneObject(_prefabName, _hexland.transform.position, Quaternion.identity, 0, combinedArgs);

        // Asks the new MiniHexInfo to run StateDataDeserialize on every client, this one included.
        go.GetComponent<MiniHexInfo>().RPCAllSelf("StateDataDeserialize", "", true);
    }

    /// <summary>
    /// Instantiates the marker as a scene object by name, with no instantiation data.
    /// </summary>
    public void NetworkInstantisateMarker()
    {
        PhotonNetwork.InstantiateSceneObject("HexGenMarker", Vector3.zero, Quaternion.identity, 0, null);
    }

    /// <summary>
    /// Each name is a column key with a leading underscore, and GetLanguageCodeString converts it
    /// to the key. Saved preferences must store these exact names for Enum.Parse in
    /// SetLanguageCode.
    /// </summary>
    public enum LanguageCode
    {
        _en     ,
        _zh_cn  ,
        _ru     ,
        _pt_br  ,
        _de     ,
        _es     ,
        _fr     ,
        _it     ,
        _zh_tw  ,
        _pl     ,
    }

    /// <summary>
    /// "brazilian" and "portuguese" both give _pt_br. Any unlisted name gives _en, so _pl can only
    /// be reached through a saved preference.
    /// </summary>
    private FTKHub.LanguageCode ConvertSteamUILang(string _steamLang)
    {
        switch (_steamLang)
        {
            case "english":
                return LanguageCode._en;
            case "schinese":
                return LanguageCode._zh_cn;
            case "russian":
                return LanguageCode._ru;
            case "brazilian":
            case "portuguese":
                return LanguageCode._pt_br;
            case "german":
                return LanguageCode._de;
            case "spanish":
                return LanguageCode._es;
            case "french":
                return LanguageCode._fr;
            case "italian":
                return LanguageCode._it;
            case "tchinese":
                return LanguageCode._zh_tw;
            default:
                return LanguageCode._en;
        }
    }

    /// <summary>
    /// A saved preference comes first. If there is none, the platform UI language is used, but only
    /// in play mode with an initialized publishing platform. If both are empty, m_Language keeps
    /// its current value; m_LanguageCodeString is refreshed in every case.
    /// </summary>
    public void SetLanguageCode()
    {
        // Check if we saved the language settings:
        string languageSettingString = PlayerPrefs.GetString("Language");
        if (string.IsNullOrEmpty(languageSettingString))
        {
            // Check if we are playing on Steam
            if (Application.isPlaying && PublishPlatform.Instance.IsInitialized())
            {
                // Get the player's Steam UI Language
                string steamLang = PublishPlatform.Instance.GetLanguageCode();
                // Convert it to our own Enum
                languageSettingString = ConvertSteamUILang(steamLang).ToString();
            }
        }

        if (!string.IsNullOrEmpty(languageSettingString))
        {
            try
            {
                // Enum.Parse expects the enum name, such as "_de"; a value like "de" throws
                // ArgumentException and English is used.
                m_Language = (LanguageCode)Enum.Parse(typeof(FTKHub.LanguageCode), languageSettingString);

            }
            catch (ArgumentException)
            {
                Debug.Log("Incorrect Language code");
                m_Language = LanguageCode._en;
            }
        }
        m_LanguageCodeString = GetLanguageCodeString(m_Language);
    }

    /// <summary>
    /// For example _pt_br becomes "pt_br" and then "pt-br", and _en becomes "en".
    /// </summary>
    private string GetLanguageCodeString(FTKHub.LanguageCode _code)
    {
        // pt_br , en , zh_cn etc
        string ret = _code.ToString().Substring(1); // eliminate "_"
        ret = ret.Replace("_", "-");                // substitute "_"s with "-"
        return ret;                                 // return pt-br , en , zh-cn etc (the same format as field names in google spreadsheet
    }

    /// <summary>
    /// Finds a child of the temporary localization root named after the table and returns its text
    /// for the ID. The ID itself is returned when the table, the component or the key is missing.
    /// </summary>
    static string LocalizedTmp(string _table, string _id)
    {
        Transform localizationTable = Instance.m_LocalizationTmpRoot.Find(_table);
        if (localizationTable != null)
        {
            LocalizationTmpDict localizationTmpDict = localizationTable.GetComponent<LocalizationTmpDict>();
            if (localizationTmpDict != null && localizationTmpDict.m_Dict.ContainsKey(_id))
                return localizationTmpDict.m_Dict[_id].m_Text;
        }
        return _id;
    }

    /// <summary>
    /// Reads the current language's column; if that is empty and the language is not English, the
    /// English column is returned instead. English text is returned as is, even when empty.
    /// </summary>
    static string LocalizeRelease(IGoogle2uRow _irow)
    {
        string ret = _irow.GetStringData(Instance.m_LanguageCodeString);

        // Fallback to English if the current language doesn't have any contents
        if (string.IsNullOrEmpty(ret) && Instance.m_Language != LanguageCode._en)
        {
            return _irow.GetStringData(Instance.GetLanguageCodeString(LanguageCode._en));
        }
        return ret;
    }
    /// <summary>
    /// Reaches the database by calling T's static Instance getter through reflection (a static
    /// getter is invoked with a null target), then looks up the row by key. A missing row falls
    /// back to the temporary table named after T.
    /// </summary>
    public static string Localized<T>(string _s) where T : IGoogle2uDB
    {
        IGoogle2uRow irow = null;

        var gDB = typeof(T);
        var getter = gDB.GetMethod("get_Instance");
        IGoogle2uDB igoogle = (IGoogle2uDB)getter.Invoke(null, null);
        irow = igoogle.GetGenRow(_s);

        // If no localization is in database, use a temporary localization
        if (irow == null)
        {
            return LocalizedTmp(typeof(T).Name, _s);
        }

        return LocalizeRelease(irow);
    }

    /// <summary>
    /// Same as the string overload, keyed by the enum value's name.
    /// </summary>
    public static string Localized<T>(Enum _s) where T : IGoogle2uDB
    {
        IGoogle2uRow irow = null;

        var gDB = typeof(T);
        var getter = gDB.GetMethod("get_Instance");
        IGoogle2uDB igoogle = (IGoogle2uDB)getter.Invoke(null, null);

        irow = igoogle.GetGenRow(_s.ToString());

        // If no localization is in database, use a temporary localization
        if (irow == null)
        {
            return LocalizedTmp(typeof(T).Name, _s.ToString());
        }

        return LocalizeRelease(irow);
    }


    /// <summary>
    /// Same lookup for a database type known only at run time.
    /// </summary>
    public static string Localized(Type _t, string _s)
    {
        IGoogle2uRow irow = null;

        var gDB = _t;
        var getter = gDB.GetMethod("get_Instance");
        IGoogle2uDB igoogle = (IGoogle2uDB)getter.Invoke(null, null);
        irow = igoogle.GetGenRow(_s);


        // If no localization is in database, use a temporary localization
        if (irow == null)
        {
            return LocalizedTmp(_t.Name, _s);
        }

        return LocalizeRelease(irow);
    }

    /// <summary>
    /// Run-time type lookup keyed by the enum value's name.
    /// </summary>
    public static string Localized(Type _t, Enum _s)
    {
        IGoogle2uRow irow = null;

        var gDB = _t;
        var getter = gDB.GetMethod("get_Instance");
        IGoogle2uDB igoogle = (IGoogle2uDB)getter.Invoke(null, null);

        irow = igoogle.GetGenRow(_s.ToString());

        // If no localization is in database, use a temporary localization
        if (irow == null)
        {
            return LocalizedTmp(_t.Name, _s.ToString());
        }

        return LocalizeRelease(irow);
    }

    /// <summary>
    /// The database type is found by name; for example table "Menu" gives "Google2u.TextMenu", and
    /// Type.GetType with an unqualified name searches only the calling assembly and the core
    /// library. Unlike Localized, a missing or empty text returns the key with "# Not Localized #"
    /// appended, without consulting the temporary table.
    /// </summary>
    public static string LocalizeString( string _table, string _text)
    {
        var gDB = Type.GetType("Google2u.Text" + _table);
        var getter = gDB.GetMethod("get_Instance");
        IGoogle2uDB igoogle = (IGoogle2uDB)getter.Invoke(null, null);

        IGoogle2uRow irow = igoogle.GetGenRow(_text);

        string returnString = null;

        if (irow != null)
        {
            returnString = irow.GetStringData(Instance.m_LanguageCodeString);

            if (string.IsNullOrEmpty(returnString) && Instance.m_Language != LanguageCode._en)
            {
                returnString = irow.GetStringData(Instance.GetLanguageCodeString(LanguageCode._en));
            }
        }
       
        // If no localization is in database, use a temporary localization
        if (string.IsNullOrEmpty(returnString))
        {
            return _text.ToString() + "# Not Localized #";
        }
        return returnString;
    }



    /// <summary>
    /// Looks up the enemy's combat row by string ID and uses its asset. When the asset is missing,
    /// a warning is logged and the default enemy prefab is returned.
    /// </summary>
    public GameObject GetEnemyPrefab(string _enemyType)
    {
        GameObject enemyGO = null;

        FTK_enemyCombatDB _DB = TableManager.Instance.Get<FTK_enemyCombatDB>();
        var row = _DB.GetEntryByStringID(_enemyType);

        if (row.m_EnemyAsset != null)
        {
            enemyGO = row.m_EnemyAsset.gameObject;
        }
        else
        {
            Debug.LogWarning("Cannot find enemy '" + _enemyType + "', using default.");
            enemyGO = Instance.m_DefaultEnemy;
        }

        return enemyGO;
    }

    public void PlayAKSound()
    {
        // Posts the Wwise "Play" event on this object.
        AkSoundEngine.PostEvent("Play", this.gameObject);
    }

    public void ReleaseAllPhotonView()
    {
        // I believe this should delete all objects that are photon object - being Offline
        // mode, they are not photon objects.  Might want to do a separate survey later.
        PhotonNetwork.DestroyAll();
    }



    /// <summary>
    /// Created on first read with four inventory and equipment event names. The out parameter fills
    /// m_CallEventsByName at that moment, and later reads return the same manager.
    /// </summary>
    public FTKEventManager m_Events
    {
        get
        {
            if (m_events == null)
            {
                List<string> list = new List<string>();
                list.Add("oncowinvadd");
                list.Add("oncowinvremove");
                list.Add("oncowequip");
                list.Add("oncowunequip");
                this.m_events = new FTKEventManager(list, out m_CallEventsByName);
            }
            return m_events;
        }

        private set
        {
            m_events = value;
        }
    }

    /// <summary>
    /// While resuming a save this returns the saved maximum character count; otherwise it returns
    /// the number of registered players.
    /// </summary>
    public int TotalPlayers
    {
        get
        {
            if (uiStartGame.Instance.m_IsResuming)
                return uiStartGame.Instance.m_ActualMaxCharCount;
            return m_CharacterOverworlds.Count;
        }
    }

    /// <summary>
    /// Advance to the next round by ending this one.
    /// </summary>
    public void AdvanceRound()
    {
        // The flag is set before the turn ends, so the turn-end handling can see that a round skip
        // was requested.
        m_SkipRound = true;
        EndTurn();
    }

    /// <summary>
    /// Public interface for ending a turn, based on curent location in the state machine.
    /// </summary>
    public void EndTurn()
    {

        // Pending paths are cleared first, and then the action depends on the movement FSM state.
        // Tracking gets forceEndTurn and NoMoreActions gets Continue; otherwise only an active
        // OnStopAtHex sub-FSM accepts EndTurnImmediate. Any other state is just logged, and the
        // turn does not end.
        Movement.Instance.ClearAllPaths();

        if (Movement.Instance.m_MovementFSM.ActiveStateName == "Tracking")
        {
            Movement.Instance.m_MovementFSM.SendEvent("forceEndTurn");
        }
        else if (Movement.Instance.m_MovementFSM.ActiveStateName == "NoMoreActions")
            Movement.Instance.m_MovementFSM.SendEvent("Continue"); // Do we want to continue?  Player cannot do anything
        else
        {
            Fsm subFsm = FTKUtil.GetCurrentSubFSM(Movement.Instance.m_MovementFSM);
            if (subFsm.Name == "OnStopAtHex")
            {
                subFsm.Event("EndTurnImmediate");
            }
            else
            {
                Debug.LogFormat("Movement's current state is {0}, cannot end turn.", Movement.Instance.m_MovementFSM.ActiveStateName);
            }
        }
    }

    /// <summary>
    /// Search the given FSM's current state hierarchy for the given string as a substate name, and send the given event to that to complete
    /// FOR USE WITH NAMED EVENT TRANSITIONS - if we want to use this to transitions from one state to another use ExecuteFsmState
    /// Fsm: plymaker FSM
    /// event: one of the events going out of the state sought
    /// </summary>
    public void SendSubFSMEvent( PlayMakerFSM _fsm, string _subFSMName, string  _eventName)
    {
        // Sends the event only when a current sub-FSM exists and has the given name; otherwise it
        // logs the FSM's active state and sends nothing.
        Fsm fsm = FTKUtil.GetCurrentSubFSM(_fsm);

        if( fsm != null )
        {
            if (fsm.Name == _subFSMName)
            {
                fsm.Event(_eventName);
                return;
            }
        }
        Debug.LogFormat("SendSubFSMEvent Error,  {0} current state is {1}", _fsm.name, _fsm.ActiveStateName);

    }

    public void SpawnDebugMarker( Vector3 _pos )
    {
        // Spawns a marker at the position unless m_MarkerSpawned is true; the instance is not
        // stored.
        if (m_MarkerSpawned == false)
        {
            var marker = UnityEngine.Object.Instantiate(m_DebugMaker, _pos, Quaternion.identity);
        }
    }


    /// <summary>
    /// False if any registered player uses the mouse; true otherwise, including for an empty party.
    /// </summary>
    public bool IsAllController()
    {
        foreach (var cow in m_CharacterOverworlds)
        {
            if (cow.m_IsUseMouse)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Add the required components to _trn so it can emit sound.
    /// </summary>
    /// <param name="_trn">Transform of game object.</param>
    public void CheckAddAkSoundComponents(Transform _trn)
    {
        // Check if a collider already attached. If so, we'll use it instead of adding a new one.
        var col = _trn.GetComponent<Collider>();
        // Each component is added only if missing, so a second call adds nothing new. An existing
        // collider is reused but switched to a trigger; a new one is a small trigger sphere of
        // radius 0.1.
        if (col == null)
        {
            var scol = _trn.gameObject.AddComponent<SphereCollider>();
            scol.radius = 0.1f;
            scol.isTrigger = true;
        }
        else
        {
            col.isTrigger = true;
        }

        // Check if a rigidbody is already attached. If not, we'll add one to make wwise happy.
        var rbody = _trn.GetComponent<Rigidbody>();
        // The added rigidbody is kinematic and has gravity off, so physics does not move the
        // object.
        if (rbody == null)
        {
            rbody = _trn.gameObject.AddComponent<Rigidbody>();
            rbody.useGravity = false;
            rbody.isKinematic = true;
        }

        var akGameObj = _trn.gameObject.GetComponent<AkGameObj>();
        if (akGameObj == null)
        {
            akGameObj = _trn.gameObject.AddComponent<AkGameObj>();
            // Environment awareness is turned on only for a newly added AkGameObj; an existing one
            // keeps its setting.
            akGameObj.isEnvironmentAware = true;
        }
    }

    /// <summary>
    /// Gets the next player in the order.
    /// </summary>
    /// <param name="_player">FTKPlayerID of current player.</param>
    /// <returns>FTKPlayerID of next player.</returns>
    public FTKPlayerID GetNextPlayer(FTKPlayerID _player)
    {
        // Finds the player's index in registration order and returns the next player, wrapping
        // around; with three players, the one at index 2 is followed by index 0.
        var cow = _player.GetCow();
        var i = 0;
        for (i = 0; i < m_CharacterOverworlds.Count; i++)
        {
            if (cow == m_CharacterOverworlds[i])
                break;
        }

        var j = (i + 1) % m_CharacterOverworlds.Count;

        return m_CharacterOverworlds[j].m_FTKPlayerID;
    }

    /// <summary>
    /// Asks Steam for an auth session ticket asynchronously, and the callback carries on from
    /// there. Errors thrown during the request go to the report's exception handler. Code 100 is
    /// first replaced with a message saying Steam is not running or did not launch the game.
    /// </summary>
    public void SubmitSilentBugReport()
    {
        try
        {

            //get the steam auth ticket first (async stack)
            SteamHelper.Instance.RequestSteamAuthSessionTicketString(SubmitSilentBugReportAuthTicket_callback);

        }
        catch (SteamHelper.SteamHelperException e)
        {
            string moreInfo = "Sorry, Steam is not running or the game was not launched through Steam";
            Exception newException;
            if (e.m_code == 100) newException = new Exception(moreInfo, e);
            else newException = new Exception(e.Message, e);
            SilentBugReport_ExceptionHandler(newException);
        }
        catch (Exception e)
        {
            SilentBugReport_ExceptionHandler(e);
        }
    }


    private void SubmitSilentBugReportAuthTicket_callback(SteamHelper.AuthSessionTicketStringResponse _response)
    {
        // Runs the submission as a coroutine so it can wait before sending.
        StartCoroutine(SilentBugReport_enumerator(_response.m_ticket));
    }

    private IEnumerator SilentBugReport_enumerator(string pAuthTicket)
    {
        // Puts the auth ticket into the report's additional data. The wait uses real time, so
        // Time.timeScale does not affect it.
        FTKBugReport br = new FTKBugReport();
        br.m_Email = "automatic_report@mail.example";
        br.m_Description = "Automated Multiplayer Submission";
        br.m_AdditionalData["authticket"] = pAuthTicket;
        yield return new WaitForSecondsRealtime(0.5f);

        // Submits the report with a 35 second timeout; failures go to the exception handler and
        // responses go to the callback.
        DaltaRiaApi api = new DaltaRiaApi();
        api.SetTimeout(35f);
        api.SetExceptionHandler(SilentBugReport_ExceptionHandler);
        api.SubmitBugReport(br, SubmitSilentBugReport_Callback);
    }


    /// <summary>
    /// Only logs the failure; web request exceptions also get their endpoint added to the message.
    /// </summary>
    private void SilentBugReport_ExceptionHandler(Exception _x)
    {
        string exceptionError = _x.Message;
        string exceptionEndpoint = _x.Message;
        if (_x is FTKWebRequest.FTKWebRequestException)
        {
            FTKWebRequest.FTKWebRequestException y = (FTKWebRequest.FTKWebRequestException)_x;
            exceptionEndpoint += " ENDPOINT " + y.m_Endpoint;
        }
        Debug.Log("[FTKHub.SilentBugReport_ExceptionHandler] EXCEPTION: " + exceptionEndpoint);
    }

    private void SubmitSilentBugReport_Callback(DaltaRiaApiBugReportResponse _response)
    {
        // Logs the success flag and the whole response serialized to JSON.
        Debug.Log("[FTKHub.SubmitSilentBugReport_Callback] Got back a response: " + _response.success + " " + JsonConvert.SerializeObject(_response));
    }


}
