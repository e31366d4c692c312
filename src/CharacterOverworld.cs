/*
 * Sets up and runs one networked player's overworld presence: its controls, links to its combat
 * dummy and avatar, HUD messages and camera cycling. Awake first calls Initialize, which reads the
 * Photon instantiation data and binds Rewired input. It then registers with FTKHub, finds the
 * dummy by name and writes references into the PlayMaker FSMs, before creating the HUD and the
 * input focus that Update and CheckInput read. HUD texts wait in a queue and are shown one per
 * second by a coroutine. Each frame, Update refreshes the remote status label and handles input on
 * the owner's turn or while spectating.
 */
using Rewired;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HutongGames.PlayMaker;
using GridEditor;

public partial class CharacterOverworld : FTKNetworkNonMC
{

    public string m_PlayerName = string.Empty;
    public RuntimeAnimatorController m_OverworldController;
    public Transform m_Navigator;
    /// <summary>
    /// Current hex; it can be null, in which case the m_HexLand property falls back to
    /// m_LastHexLand.
    /// </summary>
    public HexLand _HexLand;
    public HexLand m_LastHexLand;
    public HexLand m_SpawnHex;
    public bool m_InPOI = false;
    public PlayMakerFSM m_TurnEngage;
    public PlayMakerFSM m_FSMOverworldAnim;
    public string m_StartTownName;
    [NonSerialized]
    public List<string> m_HudMessageQue = new List<string>();
    [NonSerialized]
    public bool m_HudMessageDisplaying;
    public FTKPlayerID m_FTKPlayerID;
    public FollowHelper m_FollowHelper;
    /// <summary>
    /// In Awake, each entry with a non-null object is written by variable name into every FSM on
    /// this object and its direct children; FSMs that lack the variable get no error logged.
    /// </summary>
    public RegisterFSMVar[] m_FSMVarsPerPlayer;
    public RegisterFSMVar[] m_FSMVarsGlobal;
    [NonSerialized]
    uiCharactPortraitOW m_Portrait;
    [NonSerialized]
    public CharacterEventListener m_Avatar;
    [NonSerialized]
    public CharacterDummy m_CurrentDummy;
    [NonSerialized]
    public uiPlayerMainHud m_UIPlayMainHud;

    [FTKSerialize]
    public bool m_WaitForRespawn;
    public CharacterStats m_CharacterStats;
    [NonSerialized]
    public bool m_IsJustJoined;
    [NonSerialized]
    public CharacterDummyStatusFX m_OverworldDummyFX;
    // Item
    [NonSerialized]
    public bool m_RecievedItemThisTurn;
    [NonSerialized]
    public bool m_UsedItemThisCombatTurn;
    public FTK_itembase.ID m_WeaponID = FTK_itembase.ID.None;
    public FTK_itembase.ID m_ShieldID = FTK_itembase.ID.None;
    [FTKSerialize]
    [ExplicitSync]
    public List<string> m_SkipTurnHistory = new List<string>();
    [FTKSerialize]
    public PlayerInventory m_PlayerInventory;
    [FTKSerialize]
    public uiPlayerInventory.BackpackCatagory m_SelectedBackpackCategory = uiPlayerInventory.BackpackCatagory.All;
    [FTKSerialize]
    public List<FTK_itembase.ID> m_QuickItems = new List<FTK_itembase.ID>();

    [FTKSerialize]
    public OverworldSize       m_OverworldSize;
    [FTKSerialize]
    public bool                m_EnteredDungeon;
    [FTKSerialize]
    public HexLandID           m_SerializedHexLandID;
    [FTKSerialize]
    public bool                m_CheckedForExtraActionPoints = false;
    [FTKSerialize]
    public bool                m_FirstStopAtHex = false;
    [FTKSerialize]
    public bool                m_HadEncounterThisHex = false;
    [FTKSerialize]
    public bool                m_JustEnterHex = false;
    [FTKSerialize]
    public HexLandID           m_PingHex = HexLandID.NullHexLandID;
    [FTKSerialize]
    public int m_TownTeleportUses;
    [FTKSerialize]
    public FTK_playerGameStart.SkinType m_SkinType = FTK_playerGameStart.SkinType.None;
    [FTKSerialize]
    public CustomOutfit m_CustomOutfit = new CustomOutfit();
    [FTKSerialize]
    public bool m_HideHelmet;
    [FTKSerialize]
    public bool m_HideArmor;
    [FTKSerialize]
    public bool m_HideBoot;

    [NonSerialized]
    public uiQuestMarker m_HexPingMarker;
    [NonSerialized]
    public bool m_ClickOnHex;

    [NonSerialized]
    public bool m_JustPortalMoved = false;

    [NonSerialized]
    public bool                m_IsAutoWalk;
    [NonSerialized]
    public HexLand             m_AutoWalkHex;

    /// <summary>
    /// Copied from the hex's info by SetHexLand whenever a non-null hex is set.
    /// </summary>
    GridEditor.FTK_realm.ID m_Realm = GridEditor.FTK_realm.ID.None;
    bool m_IsMicroMoveRunning;
    int m_EncounterCountThisTurn = 0;
    MovementMode m_MovementMode;

    [NonSerialized]
    public BoatBeforeEncounter m_BoatBeforeEncounter = new BoatBeforeEncounter();

    [NonSerialized]
    public AssignDevice m_AssignDevice = new AssignDevice(AssignDevice.Type.None, 0);
    /// <summary>
    /// Joystick ids bound to this player by Initialize; the Type.None path can add several.
    /// </summary>
    [NonSerialized]
    public List<int> m_ControllerIDs = new List<int>();
    [NonSerialized]
    public Player m_RewiredPlayer;
    /// <summary>
    /// Added in Awake; CheckInput, OverworldCameraControl and the end-turn check all read buttons
    /// through it.
    /// </summary>
    [NonSerialized]
    public COWInputFocus m_InputFocus;
    [NonSerialized]
    public bool m_IsUseMouse;
    [NonSerialized]
    public bool m_IsUseController;

    [NonSerialized]
    [ExplicitSync]
    public bool m_IsMoving;
    [NonSerialized]
    public bool m_IsLoading;
    List<CharacterOverworld> m_SanctumRevieOtherCow;
    ContinueFSM m_PostMiniEncounterCFSM;
    string m_DrawEncounterTmp;
    [NonSerialized]
    public bool m_EndWalk;
    int m_SyncWalkingCow;
    MoveRPCQueue m_MoveRPCQueue = new MoveRPCQueue();

    /// <summary>
    /// Unity's null check on _HexLand also treats a destroyed hex as missing, so a destroyed
    /// current hex makes this return the last hex.
    /// </summary>
    public HexLand m_HexLand
    { 
        get
        {
            if (_HexLand)
                return _HexLand;
            return m_LastHexLand;
        }
    }

    /// <summary>
    /// The ground POI is checked before the air POI. If the ground POI carries this character but
    /// is not an airship, the result is false and the air POI is never checked.
    /// </summary>
    public bool IsInAirShip()
    {
        if (m_HexLand.m_POI && m_HexLand.m_POI.m_CarryingPlayers.Contains(this))
        {
            return m_HexLand.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.AirShip;
        }
        else if (m_HexLand.m_AirPOI && m_HexLand.m_AirPOI.m_CarryingPlayers.Contains(this))
        {
            return m_HexLand.m_AirPOI.m_MiniHexType == MiniHexInfo.MiniHexType.AirShip;
        }
        return false;
    }

    public bool IsInAir()
    {
        // True when an air POI is on the hex and either it is a dock, or it is off the land and
        // carries this character.
        return m_HexLand.m_AirPOI != null && (m_HexLand.m_AirPOI.m_AirDock || 
            (!m_HexLand.m_AirPOI.IsOnLand() && m_HexLand.m_AirPOI.m_CarryingPlayers.Contains(this))) ;
    }

    /// <summary>
    /// Reads instantiation data slots 1 to 10; slot 0 is not read here. Slots 11 to 13 (skin,
    /// helmet, backpack) and slot 14 (armor) are optional. When they are absent, the skin comes
    /// from the class database entry and the outfit parts stay None. For example, with 14 entries
    /// the skin, helmet and backpack are read but the armor stays None.
    /// </summary>
    public void Initialize()
    {
        int index = (int)m_PhotonView.instantiationData[1];
        int order = (int)m_PhotonView.instantiationData[2];
        string playername = (string)m_PhotonView.instantiationData[3];
        int classID = (int)m_PhotonView.instantiationData[4];
        int spawnParentIndex = (int)m_PhotonView.instantiationData[5];
        int spawnHexIndex = (int)m_PhotonView.instantiationData[6];
        m_SpawnHex = FTKHub.Instance.GetHexLand(spawnParentIndex, spawnHexIndex);
        FTKHub.Instance.m_SessionStartHex = m_SpawnHex;
        m_SerializedHexLandID = m_SpawnHex.GetHexLandID();
        Color mainColor = (Color)m_PhotonView.instantiationData[7];
        Color skinColor = (Color)m_PhotonView.instantiationData[8];
        Color hairColor = (Color)m_PhotonView.instantiationData[9];
        bool isAI = (bool)m_PhotonView.instantiationData[10];
        // AI players keep the default device of Type.None, so if this client owns one it takes the
        // host branch below.
        if (!isAI)
            m_AssignDevice = uiStartGame.Instance.m_CreateUIs[index].m_ClaimDevice;

        m_CharacterStats.m_CharacterOverworld = this;
        m_CharacterStats.m_ColorMain = mainColor;
        m_CharacterStats.m_ColorSkin = skinColor;
        m_CharacterStats.m_ColorHair = hairColor;
        m_CharacterStats.m_CharacterClass = (FTK_playerGameStart.ID)classID;
        m_CharacterStats.m_CharacterName = playername;
        m_SkinType = this.GetDBEntry().m_DefaultSkinType;
        m_CustomOutfit.m_HelmetID = FTK_customizeHelmet.ID.None;
        m_CustomOutfit.m_BackpackID = FTK_customizeBackpack.ID.None;

        m_CustomOutfit.m_ArmorID = FTK_customizeArmor.ID.None;
        if (11 < m_PhotonView.instantiationData.Length)
        {
            m_SkinType = (FTK_playerGameStart.SkinType)m_PhotonView.instantiationData[11];
            m_CustomOutfit.m_HelmetID = (FTK_customizeHelmet.ID)m_PhotonView.instantiationData[12];
            m_CustomOutfit.m_BackpackID = (FTK_customizeBackpack.ID)m_PhotonView.instantiationData[13];
            if (14 < m_PhotonView.instantiationData.Length)
            {
                m_CustomOutfit.m_ArmorID = (FTK_customizeArmor.ID)m_PhotonView.instantiationData[14];
            }
        }
        FTKHub.SetOverworlLayer(gameObject);
        // The visible index is one-based: index 0 gives "Player 1". Awake relies on this name to
        // find "Player 1 Dummy".
        string cowName = "Player " + (index + 1);
        m_FTKPlayerID = new FTKPlayerID(index, order);
        gameObject.name = cowName;
        m_PlayerName = cowName;
        gameObject.layer = LayerMask.NameToLayer("Player");
        gameObject.tag = "Player";
        m_IsJustJoined = true;

        m_WeaponID = FTK_itembase.ID.None;
        m_ShieldID = FTK_itembase.ID.None;

        m_IsUseMouse = true;
        m_IsUseController = false;
        if (IsOwner)
        {
            // Rewired player 0 gets every connected joystick while keeping the mouse.
            // m_IsUseController only becomes true if at least one joystick exists.
            if (m_AssignDevice.m_Type == AssignDevice.Type.None)
            {
                // Host get all
                m_RewiredPlayer = ReInput.players.GetPlayer(0);
                for (int i = 0; i < ReInput.controllers.joystickCount; ++i)
                {
                    Controller controller = ReInput.controllers.GetJoystick(i);
                    m_ControllerIDs.Add(controller.id);
                    m_RewiredPlayer.controllers.AddController(controller, false);
                    m_IsUseController = true;
                }


            }
            else if (m_AssignDevice.m_Type == AssignDevice.Type.Controller)
            {
                // This player's Rewired slot is cleared and gets only the claimed joystick; the
                // mouse and keyboard are turned off so they cannot drive this character.
                m_RewiredPlayer = ReInput.players.GetPlayer(index);
                m_RewiredPlayer.controllers.ClearAllControllers();
                m_ControllerIDs.Add(m_AssignDevice.ControllerID);
                m_RewiredPlayer.controllers.AddController<Joystick>(m_AssignDevice.ControllerID, false);
                m_RewiredPlayer.controllers.hasMouse = false;
                m_RewiredPlayer.controllers.hasKeyboard = false;
                m_IsUseMouse = false;
                m_IsUseController = true;
            }
            else
            {
                // Any other device type binds the mouse and keyboard only, after clearing the
                // slot's controllers.
                m_RewiredPlayer = ReInput.players.GetPlayer(index);
                m_RewiredPlayer.controllers.ClearAllControllers();
                m_RewiredPlayer.controllers.AddController<Mouse>(ReInput.controllers.Mouse.id, false);
                m_RewiredPlayer.controllers.hasMouse = true;
                m_RewiredPlayer.controllers.hasKeyboard = true;
                m_IsUseMouse = true;
                m_IsUseController = false;
            }
        }
        else
        {
            // Non-owners use no local devices, but they still get the Rewired player for their
            // index.
            m_IsUseMouse = false;
            m_IsUseController = false;
            m_RewiredPlayer = ReInput.players.GetPlayer(index);
        }

    }

    /// <summary>
    /// The variable is fetched before its existence is checked; if it is missing, an error is
    /// logged and nothing is assigned.
    /// </summary>
    void SetFSMGameObject(Transform _trans, PlayMakerFSM _fsm, string _varName, GameObject _go)
    {
        FsmGameObject fsmVar = _fsm.FsmVariables.GetFsmGameObject(_varName);
        if (_fsm.FsmVariables.FindVariable(_varName) == null)
        {
            UnityEngine.Debug.LogError(string.Format("FSM {0} in {1} does not have a variable called '{2}'", _fsm.FsmName, _trans.name, _varName));
            return;
        }
        fsmVar.Value = _go;
    }

    /// <summary>
    /// When _showError is false the existence check is skipped entirely, and the assignment below
    /// runs whatever the lookup returned.
    /// </summary>
    void SetFSMComponent(Transform _trans, PlayMakerFSM _fsm, string _varName, UnityEngine.Object _comp, bool _showError = true)
    {
        FsmObject fsmVar = _fsm.FsmVariables.GetFsmObject(_varName);
        if (_fsm.FsmVariables.FindVariable(_varName) == null && _showError)
        {
            UnityEngine.Debug.LogError(string.Format("FSM {0} in {1} does not have a variable called '{2}'", _fsm.FsmName, _trans.name, _varName));
            return;
        }
        fsmVar.Value = _comp;
    }

    /// <summary>
    /// The order matters: Initialize must run first because it sets the object name used to find
    /// the dummy, and the player ID used for the HUD and the RPC.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        Initialize();

        bool alreadyRegistered = false;
        // Keeps FTKHub's list free of duplicates; a repeat Awake logs an error instead of
        // registering twice.
        if (FTKHub.Instance.m_CharacterOverworlds.Contains(this))
        {
            UnityEngine.Debug.LogError("Player already in list!");
            alreadyRegistered = true;
        }

        if (!alreadyRegistered)
        {
            UnityEngine.Debug.Log("Registering " + name);
            FTKHub.Instance.RegisterPlayerOverworld(this);
        }

        // The matching dummy must already exist under the dummy root, because the FSM wiring below
        // reads m_CurrentDummy.gameObject.
        string dummyName = name + " Dummy";
        for (int i = 0; i < FTKHub.Instance.m_DummyRoot.childCount; ++i)
        {
            GameObject go = FTKHub.Instance.m_DummyRoot.GetChild(i).gameObject;
            if (go.name == dummyName)
            {
                m_CurrentDummy = go.GetComponent<CharacterDummy>();
                m_CurrentDummy.SetCharacterOverworld(gameObject);
                break;
            }
        }

        // Covers only direct children (GetChild), not deeper descendants; FSMs on this object
        // itself are handled in the next loop.
        for (int i = 0; i < transform.childCount; i++)
        {
            PlayMakerFSM[] fsms = transform.GetChild(i).GetComponents<PlayMakerFSM>();
            foreach (PlayMakerFSM fsm in fsms)
            {
                SetFSMGameObject(transform.GetChild(i), fsm, "goMyCharacterOverworld", gameObject);
                SetFSMComponent(transform.GetChild(i), fsm, "compMyCharacterOverworld", this);
                SetFSMGameObject(transform.GetChild(i), fsm, "goMyCharacterDummy", m_CurrentDummy.gameObject);
                SetFSMComponent(transform.GetChild(i), fsm, "compMyCharacterDummy", m_CurrentDummy);
                foreach (RegisterFSMVar fsmVar in m_FSMVarsPerPlayer)
                {
                    if (fsmVar.m_Object != null)
                    {
                        SetFSMComponent(transform.GetChild(i), fsm, fsmVar.m_VariableName, fsmVar.m_Object, false);
                    }
                }
            }
        }

        PlayMakerFSM[] componentFSMs = GetComponents<PlayMakerFSM>();
        foreach (PlayMakerFSM fsm in componentFSMs)
        {
            SetFSMGameObject(transform, fsm, "goMyCharacterOverworld", gameObject);
            SetFSMComponent(transform, fsm, "compMyCharacterOverworld", this);
            SetFSMGameObject(transform, fsm, "goMyCharacterDummy", m_CurrentDummy.gameObject);
            SetFSMComponent(transform, fsm, "compMyCharacterDummy", m_CurrentDummy);
            foreach (RegisterFSMVar fsmVar in m_FSMVarsPerPlayer)
            {
                if (fsmVar.m_Object != null)
                {
                    SetFSMComponent(transform, fsm, fsmVar.m_VariableName, fsmVar.m_Object, false);
                }
            }
        }

        // Only the owning client announces the player's entry to the game flow, so it is sent once
        // and not once per client.
        if (IsOwner)
            GameFlowMC.Instance.RPC("PlayerEnterGame", m_FTKPlayerID);

        // The HUD must exist before InitPlayerHudInventory, which hooks the new inventory into it.
        m_UIPlayMainHud = FTKHub.Instance.CreatePlayerMainHud(m_FTKPlayerID);
        InitPlayerHudInventory();



        m_InputFocus = gameObject.AddComponent<COWInputFocus>();
        m_InputFocus.m_InputMode = FTKInput.InputMode.InGameMovement;
        m_InputFocus.m_ResetNavigationHistory = true;
    }

    /// <summary>
    /// Replaces any existing inventory with a new empty one, then has the HUD rebind to it.
    /// </summary>
    public void InitPlayerHudInventory()
    {
        m_PlayerInventory = new PlayerInventory();
        m_UIPlayMainHud.HookupPlayerInventory();
    }

    /// <summary>
    /// Each teardown step is guarded because FTKHub or the HUD may already be gone when the scene
    /// unloads.
    /// </summary>
    void OnDisable()
    {
        if (FTKHub.Instance)
        {
            FTKHub.Instance.DeregisterPlayerOverworld(this);
        }

        if (FTKHub.Instance && m_UIPlayMainHud)
        {
            FTKHub.Instance.DestroyPlayerMainHud(m_UIPlayMainHud);
        }

        if (m_Portrait)
        {
            m_Portrait.m_CharacterOW = null;
            m_Portrait.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Rebuilds the overworld avatar under m_Navigator and rebinds everything that points at it:
    /// the FSM event-listener variables, the status effects and the HUD portrait.
    /// m_OverworldDummyFX must already exist, since it is used before any null check
    /// (CreateAvatarAndFX creates it first).
    /// </summary>
    public void AssignAvatar()
    {
        var wasOverworld = this.IsVisible();

        m_OverworldDummyFX.AllOff();
        if (m_Avatar)
        {
            Destroy(m_Avatar.gameObject);
        }

        {
            m_Avatar = CharacterEventListener.CreateAvatar(this);
            m_Avatar.transform.parent = m_Navigator.transform;
            m_Avatar.transform.localPosition = Vector3.zero;
            // The -90 degree X rotation is applied locally under the navigator.
            m_Avatar.transform.localRotation = Quaternion.Euler(-90, 0, 0);
            m_Avatar.transform.localScale = Vector3.one;

            m_Avatar.GetComponent<Animator>().runtimeAnimatorController = m_OverworldController;
            m_Avatar.SetDisplayLayer(CharacterEventListener.DisplayLayer.Overworld);
        }

        for (int i = 0; i < transform.childCount; i++)
        {
            PlayMakerFSM[] fsms = transform.GetChild(i).GetComponents<PlayMakerFSM>();
            foreach (PlayMakerFSM fsm in fsms)
            {
                SetFSMGameObject(transform.GetChild(i), fsm, "goMyEventListener", m_Avatar.gameObject);
                SetFSMComponent(transform.GetChild(i), fsm, "compMyEventListener", m_Avatar);
            }
        }
        PlayMakerFSM[] componentFSMs = GetComponents<PlayMakerFSM>();
        foreach (PlayMakerFSM fsm in componentFSMs)
        {
            SetFSMGameObject(transform, fsm, "goMyEventListener", m_Avatar.gameObject);
            SetFSMComponent(transform, fsm, "compMyEventListener", m_Avatar);
        }

        m_OverworldDummyFX.Initialize(m_Avatar);

        ToggleActiveFX();

        this.SetVisible(wasOverworld);
        m_UIPlayMainHud.AssignPortrait();
    }

    public void OnServiceUse()
    {
        HauntManager.IsBanditKingActive(true);
    }

    /// <summary>
    /// Can this character use support skills
    /// </summary>
    public bool IsInSupportCombatRange()
    {
        // All three must hold: not waiting to respawn, not in a dungeon, and the skill set's
        // support-range flag on.
        return m_WaitForRespawn == false 
            && IsInDungeon() == false
            && m_CharacterStats.m_CharacterSkills.m_SupportRange == true;
    }

    /// <summary>
    /// With broadcast false, the text is shown only on this client and _onlyOnOthers is ignored.
    /// Otherwise the RPC goes to every client, or to every client but this one.
    /// </summary>
    public void SpawnHudText( string _text, string _audioEvent = "", bool _onlyOnOthers = false, bool broadcast = true )
    {
        if (!broadcast)
            SpawnHudTextRPC(_text, _audioEvent);
        else if (_onlyOnOthers)
            RPCAllButSelf("SpawnHudTextRPC", _text, _audioEvent);
        else
            RPCAllSelf("SpawnHudTextRPC", _text, _audioEvent);
    }

    [PunRPC]
    public void SpawnHudTextRPC( string _txt, string _audioEvent = "" )
    {
        // The audio plays even when the text is dropped because the overworld camera is off.
        if (!string.IsNullOrEmpty(_audioEvent))
        {
            AudioManager.Instance.AudioEvent(_audioEvent, null);
        }
        // Only print out info if we are in game flow
        if (OverworldCamera.Instance.m_Camera.enabled)
        {
            m_HudMessageQue.Add(_txt.ToUpper());
            StartMessageQue();
        }
    }

    /// <summary>
    /// Does nothing if the queue is empty or a message is already showing; DisplayNextHud calls
    /// this again when it finishes, so the queue drains one message at a time.
    /// </summary>
    void StartMessageQue()
    {
        if (m_HudMessageQue.Count > 0 && !m_HudMessageDisplaying)
        {
            StartCoroutine(DisplayNextHud());
        }
    }

    /// <summary>
    /// Anchors the text at the avatar's chest when there is one, otherwise at this object's
    /// position. For example, three messages queued together appear at 0, 1 and 2 seconds.
    /// </summary>
    IEnumerator DisplayNextHud()
    {
        m_HudMessageDisplaying = true;

        if (m_Avatar && m_Avatar.m_TargetChest)
        {
            HudTextManager.Instance.SpawnOverWorld(m_Avatar.m_TargetChest.position, m_HudMessageQue[0], HudTextManager.HudTextID.Status);
        }
        else
        {
            HudTextManager.Instance.SpawnOverWorld(transform.position, m_HudMessageQue[0], HudTextManager.HudTextID.Status);
        }


        yield return new WaitForSeconds(1f);

        m_HudMessageDisplaying = false;
        // Removes the first entry equal to the shown text, which is the head itself. The flag is
        // cleared first so that the next StartMessageQue can start a new coroutine.
        m_HudMessageQue.Remove(m_HudMessageQue[0]);
        StartMessageQue();
        yield break;
    }

    public void PlaceAtStart()
    {
        // Snap to start hex
        SnapToRPC(m_SpawnHex.m_ParentIndex, m_SpawnHex.m_Index,false, true);

        // The camera is only attached for the local owner, and only when the global overworld
        // object is not already this one.
        GameObject _global = FsmVariables.GlobalVariables.GetFsmGameObject("goOverworld").Value;

        if (m_PhotonView.isMine && _global != gameObject)
        {
            SetCameraTarget(false);//Automatically Attach Overworldcamera.
        }
        // When the spawn POI scales players down, the portrait holder on the current hex is
        // refreshed, or created if missing.
        if (m_SpawnHex.m_POI && m_SpawnHex.m_POI.IsScaleDownPlayer())
        {
            if (m_HexLand.m_PortraitHolder)
            {
                m_HexLand.m_PortraitHolder.UpdateDisplay();
            }
            else
            {
                m_HexLand.AddPortraitHolder();
            }
        }
    }

    void CreateAvatarAndFX()
    {
        if (m_OverworldDummyFX == null)
        {
            // Created only once; later calls reuse the existing effects object.
            m_OverworldDummyFX = Instantiate(FTKHub.Instance.m_DummyFX) as CharacterDummyStatusFX;
            m_OverworldDummyFX.transform.parent = this.transform;
            m_OverworldDummyFX.transform.localPosition = Vector3.zero;

            // The children are turned on first because GetComponentsInChildren without
            // includeInactive skips inactive objects, which would leave some of them on their old
            // layer.
            foreach (Transform trans in m_OverworldDummyFX.transform)
            {
                trans.gameObject.SetActive(true);
            }

            Transform[] trans_array = m_OverworldDummyFX.gameObject.GetComponentsInChildren<Transform>();

            foreach (Transform trans in trans_array)
            {
                trans.gameObject.layer = LayerMask.NameToLayer("Default");
            }


            // The effects are turned back off, leaving them hidden until SetFollowFx or similar
            // calls enable them.
            foreach (Transform trans in m_OverworldDummyFX.transform)
            {
                trans.gameObject.SetActive(false);
            }
        }

        if (m_Avatar == null)
        {
            AssignAvatar();
        }
        // Runs even when AssignAvatar has just initialized the effects with the same avatar.
        m_OverworldDummyFX.Initialize(m_Avatar);
        

    }

    void Start()
    {
        UnityEngine.Debug.Log("Start " + name);
        m_IsJustJoined = false;
    }

    /// <summary>
    /// Sets each effect to match the current poison and curse state instead of flipping it, so
    /// repeated calls are harmless.
    /// </summary>
    public void ToggleActiveFX()
    {
        m_OverworldDummyFX.SetFollowFx(ProficiencyBase.Category.Poison, ProficiencyBase.SubCategory.None, m_CharacterStats.IsPoisoned);
        m_OverworldDummyFX.SetFollowFx(ProficiencyBase.Category.Curse  , ProficiencyBase.SubCategory.None, m_CharacterStats.IsCursed  );
    }

    /// <summary>
    /// A null hex clears _HexLand without moving the character or changing m_Realm, so m_HexLand
    /// then returns m_LastHexLand.
    /// </summary>
    public void SetHexLand( HexLand __hexLand )
    {
        _HexLand = __hexLand;
        if (_HexLand)
        {
            transform.position = _HexLand.transform.position;


            m_Realm = _HexLand.m_HexInfo.m_Realm;
        }
    }

    /// <summary>
    /// Last status sent, so UpdateRemoteInfoText only runs when the status changes.
    /// </summary>
    RemoteInfoText m_CurrentRemoteInfo;
    /// <summary>
    /// Picks one status in priority order: options menu, chat, location menu, combat away from the
    /// overworld, otherwise None. The menu states are only reported for a local player who is the
    /// current or spectated character. If a menu branch matches but its inner test fails, the
    /// default Location is kept; for example, a location menu open on another panel reports
    /// Location.
    /// </summary>
    void UpdateRemoteInfo()
    {
        if (!PhotonNetwork.connected)
            return;

        RemoteInfoText new_info = RemoteInfoText.Location;

        if (uiOptionsMenu.Instance.m_Showing)
        {
            if ( m_FTKPlayerID.IsLocal() )
            {
                if (GameLogic.Instance.GetCurrentCOW() == this
                    || GameFlow.Instance.m_SpectatorCow == this)
                new_info = RemoteInfoText.OptionMenu;
            }
        }
        else if (uiChatBox.Instance && uiChatBox.Instance.HasFocus)
        {
            if (m_FTKPlayerID.IsLocal())
            {
                if (GameLogic.Instance.GetCurrentCOW() == this
                    || GameFlow.Instance.m_SpectatorCow == this)
                    new_info = RemoteInfoText.Chat;
            }
        }
        else if (uiLocationMenuDisplay.Instance.IsShowing() && m_FTKPlayerID.IsLocal())
        {
            if (FTKInput.Instance.m_CurrentInputFocus == uiTownServiceMenu.Instance)
            {
                new_info = RemoteInfoText.Service;
            }
            else if (FTKInput.Instance.m_CurrentInputFocus == uiGetQuestMenu.Instance)
            {
                new_info = RemoteInfoText.GetQuest;
            }
            else if (FTKInput.Instance.m_CurrentInputFocus == uiBuyMenuHud.Instance)
            {
                new_info = RemoteInfoText.Shop;
            }
        }
        else if (!OverworldCamera.Instance.m_Camera.enabled) // Not Overworld
        {
            // Showing attack icon while AI player attack == more clear
            if (FTKUI.Instance.m_BattleStanceButtons.m_Initialized && m_CurrentDummy.m_IsAttacking && m_CharacterStats.m_IsInCombat)
            {
                new_info = RemoteInfoText.Combat;
            }
            else
            {
                new_info = RemoteInfoText.None;
            }

        }
        else
        {
            new_info = RemoteInfoText.None;
        }

        // Changes to the status are sent only when it differs from the cached value.
        if (m_CurrentRemoteInfo != new_info)
        {
            m_CurrentRemoteInfo = new_info;
            UpdateRemoteInfoText(m_CurrentRemoteInfo);
        }
    }

    void Update()
    {
        // Runs before the console check, so the remote status still updates while the developer
        // console is open.
        UpdateRemoteInfo();
        if (FTKHub.Instance.m_DeveloperConsole.showing)
            return;

        if (IsOwner && m_CharacterStats.m_IsMyTurn)
        {
            // The owner's input is read only while the movement FSM is in its "Tracking" state,
            // and End Turn also needs the button to be interactable.
            if (Movement.Instance.m_MovementFSM.ActiveStateName == "Tracking")
            {
                CheckInput();
                if (m_InputFocus.GetButtonDown("EndTurn") && uiEndTurnButton.Instance.interactable)
                {

                    uiEndTurnButton.Instance.OnEndTurn();
                }
            }
        }
        else if (GameFlow.Instance.m_SpectatorMode && OverworldCamera.Instance.m_Camera.enabled)
        {
            // Only the spectated character takes input; the HUD lockout below applies to every
            // character in spectator mode.
            if (GameFlow.Instance.m_SpectatorCow == this)
            {
                if (!m_InputFocus.m_HasInputFocus)
                {
                    bool isSpectatorTakingControl = false;
                    // Control is taken when no focus exists or the current focus has lost its
                    // input.
                    if (FTKInput.Instance.m_CurrentInputFocus == null // None is using Input
                        || !FTKInput.Instance.m_CurrentInputFocus.m_HasInputFocus) // Just no one focus on it
                    {
                        isSpectatorTakingControl = true;
                    }
                    else // Some one took control on it, we need to see if not in combat
                    {
                        // Need not in Combat
                        // and we do not interact with our quick icon
                        // and not in using camera
                        // then we force taking control back
                        bool isInteractingWithQuickIcon = false;
                        // Otherwise control is only taken back when the focus is some character's
                        // quick-use input, the mouse is not over the UI and the pan button is
                        // held.
                        foreach (CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds)
                        {
                            if (FTKInput.Instance.m_CurrentInputFocus == cow.m_UIPlayMainHud.m_QuickUseInput)
                                isInteractingWithQuickIcon = true;
                        }
                        
                        if (isInteractingWithQuickIcon && !FTKUI.IsMouseOverUI() && FTKHub.Instance.m_RtsCameraMouse.IsPanButtonDown())
                        {   
                            isSpectatorTakingControl = true;
                        }

                    }

                    if (isSpectatorTakingControl)
                    {
                        FTKInput.Instance.SetFocus(m_InputFocus, null);
                    }
                }
                CheckInput();
            }

            m_UIPlayMainHud.SetInteraction(false, true);
            m_UIPlayMainHud.SetOtherInteraction(false, true);
        }
    }

    /// <summary>
    /// Inventory moves focus to this player's quick-use bar. Camera cycling only works while the
    /// overworld camera is on.
    /// </summary>
    void CheckInput()
    {
        if (m_InputFocus.GetButtonDown("Inventory"))
        {
            FTKInput.Instance.SetFocus(m_UIPlayMainHud.m_QuickUseInput, null);
        }

        if ( OverworldCamera.Instance.m_Camera.enabled )
            OverworldCameraControl();
    }

    /// <summary>
    /// Cycles the camera through points of interest. Own hex first, then the other players in turn
    /// order, then the current quest and each side quest. It finds the point nearest the camera's
    /// look-at and steps one entry forward or back, wrapping around. Example: with 4 entries and
    /// nearest index 0, PrevLocation gives (0-1+4)%4 = 3.
    /// </summary>
    void OverworldCameraControl()
    {
        int moveVector = 1;
        bool bMoveCamera = false;
        if (m_InputFocus.GetButtonDown("NextLocation"))
        {
            bMoveCamera = true;
        }
        else if (m_InputFocus.GetButtonDown("PrevLocation"))
        {
            bMoveCamera = true;
            moveVector = -1;
        }

        if (!bMoveCamera)
            return;

        // Cursor following is turned off so the camera stays on the chosen point.
        OverworldCamera.Instance.m_RtsCamera.m_FollowCursor = false;

        List<Vector3> vectorList = new List<Vector3>();

        // Own hex is added directly without the distance check, so it is always entry 0.
        vectorList.Add(m_HexLand.transform.position);

        FTKPlayerID nextFTKPID = m_FTKPlayerID;
        // Walks the turn order until GetNextPlayer returns to this player's ID, so that ID must be
        // in the rotation.
        while ((nextFTKPID = FTKHub.Instance.GetNextPlayer(nextFTKPID)) != m_FTKPlayerID)
        {
            AddPostionList(vectorList, FTKHub.Instance.GetCharacterOverworldByFID(nextFTKPID).m_HexLand.transform.position);
        }
        if (GameEventManager.Instance.m_CurrentQuest != null)
        {
            AddQuestLocation(GameEventManager.Instance.m_CurrentQuest, vectorList);
        }
        foreach (int sqID in GameEventManager.Instance.m_SideQuestIDs)
        {
            AddQuestLocation(GameLogic.Instance.m_QuestTable[sqID], vectorList);
        }

        Vector3 currentPos = OverworldCamera.Instance.m_RtsCamera.LookAt;
        // Only the look-at point's height is zeroed; the list positions are used as they are.
        currentPos.y = 0;

        float currMag = float.MaxValue;
        int iMin = 0;
        int index = 0;
        
        foreach (Vector3 v in vectorList)
        {
            float dist = (currentPos-v).magnitude ;
            if (dist < currMag)
            {
                currMag = dist;
                iMin = index;
            }
            index+=1;
        }
        // Adding the count keeps the result non-negative when stepping back from index 0.
        iMin = (iMin + moveVector + vectorList.Count) % vectorList.Count;
        OverworldCamera.Instance.m_RtsCamera.FollowPosition(vectorList[iMin]);
    }

    /// <summary>
    /// Skips a position closer than half a hex unit to any entry already in the list. For example,
    /// two players on one hex give a single entry, so cycling does not stop twice on the same spot.
    /// </summary>
    void AddPostionList(List<Vector3> _list, Vector3 _pos)
    {
        foreach (var p in _list)
        {
            if ((_pos - p).magnitude < GameLogic.HEX_UNIT * 0.5f)
                return;
        }
        _list.Add(_pos);
    }

}
