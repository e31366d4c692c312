/*
 * Switches the overworld camera between three modes, each toggling cameras, audio listeners,
 * render path and ambient audio together: front end (title camera), exploration (world camera on,
 * overlay off) and combat (overlay on, world camera off). Encounter transitions run as coroutines
 * that tween blur and fade over m_EncounterTransitionDuration, then send completion events to the
 * overworld camera FSM. InitializeSingleton must run before the mode methods, because it caches
 * the components they use. Each frame, Update rebuilds the frustum planes and counts down the
 * shared taunt timer, and the render callbacks drive overworld sound and the greyscale capture.
 */
using System.Collections;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.Rendering;

public class OverworldCamera : MonoBehaviour, OnOffManager.ISingleton
{
    // Order of the frustum planes in m_Planes (GeometryUtility.CalculateFrustumPlanes).
    public enum BoundsBorder
    {
        LEFT,
        RIGHT,
        BOTTOM,
        TOP,
        BACK,
        FRONT,
    }

    // The camera used to view the title set.
    public SelectScreenCamera m_TitleCamera;

    // The camera rendering combat.
    public Camera m_OverlayCamera;

    // The time it takes to transition into an encounter.
    public float m_EncounterTransitionDuration;

    // The amount of blur used when entering a combat.
    public float m_EncounterBlurAmount;

    public FadeToBlack m_FadeToBlack;
    public FTKCompImage m_CompImage;

    // The greyscale camera we use to capture the image.
    public Camera m_GreyScaleCamera;
    public RtsCamera m_RtsCamera;
    public RenderTexture m_RenderTexture;

    [System.NonSerialized]
    public float m_DefaultBlur;

    [System.NonSerialized]
    public float m_DefaultDesat;

    // Color correction component.
    [System.NonSerialized]
    public ColorCorrectionCurves m_ColorCorrection;

    // Blur component shortcut.
    [System.NonSerialized]
    public Blur m_Blur;

    // This object's camera.
    [System.NonSerialized]
    public Camera m_Camera;

    // Last saved position.
    [System.NonSerialized]
    public Vector3 m_LastPos;

    // Last saved rotation.
    [System.NonSerialized]
    public Quaternion m_LastRot;

    // Last saved height.
    [System.NonSerialized]
    public float m_LastHeight;

    // True when this is the first time loading.
    [System.NonSerialized]
    public bool m_FirstTime = true;

    public Bloom m_CameraBloom;
    public TiltShiftHdr m_CameraTiltShift;
    public SSAOPro m_CameraSSAO;
    public AntialiasingAsPostEffect m_CameraAntiAliasing;
	
    public RenderTexture GetRenderTexture()
    {
        return m_RenderTexture;
    }
	
    /// <summary>
    /// Falls back to a scene search when InitializeSingleton has not assigned the instance yet, and
    /// returns null if the scene has no OverworldCamera.
    /// </summary>
    public static OverworldCamera Instance
    {
        get {
            if( gInstance == null )
            {
                gInstance = FindObjectOfType<OverworldCamera>();  
            }
            return gInstance;
        }
    }

    /// <summary>
    /// Must run before Update, the mode methods and the coroutines, which read m_Camera, m_Blur,
    /// m_FadeToBlack and m_RtsCamera as cached here.
    /// </summary>
    public void InitializeSingleton()
    {
        gInstance = this;

        FsmObject vOcameraFsmObject;

        // Publishes this component, and the overlay camera's OverlayCamera, into PlayMaker global
        // variables so FSM actions can reach them.
        vOcameraFsmObject = FsmVariables.GlobalVariables.GetFsmObject("compOverworldCamera");
        vOcameraFsmObject.Value = this;        

        vOcameraFsmObject = FsmVariables.GlobalVariables.GetFsmObject("compOverlayCamera");
        vOcameraFsmObject.Value = m_OverlayCamera.GetComponent<OverlayCamera>();
        m_ColorCorrection = GetComponent<ColorCorrectionCurves>();
        m_DefaultBlur = 0.0f;
        m_Blur = GetComponent<Blur>();
        m_Camera = GetComponent<Camera>();        
        m_FadeToBlack = GetComponent<FadeToBlack>();
        // The greyscale camera is kept inactive and is rendered only on demand by RenderCombatHex.
        m_GreyScaleCamera.gameObject.SetActive(false);
        m_RtsCamera = GetComponent<RtsCamera>();

        // Keeps the authored background alpha so SetGreyScale scales from this base instead of
        // from an already scaled value.
        m_StartBGAlpha = m_GreyScaleCamera.backgroundColor.a;
    }

    void Awake()
    {

    }

    // Check if the enemy can be tuaunting.
    public bool IsTimeToTaunt()
    {
        // True once the countdown in Update reaches zero or below, and it stays true until
        // ResetEnemyTauntTimer sets a new time.
        return gEnemyOverworldTauntTimer <= 0.0f;
    }

    void Update()
    {
        // Rebuilt every frame so readers of m_Planes see the current frustum.
        m_Planes = GeometryUtility.CalculateFrustumPlanes(m_Camera);
        
        // The taunt countdown pauses while the location menu or the encounter menu is showing.
        if(uiLocationMenuDisplay.Instance.IsShowing() == false && FTKUI.Instance.m_EncounterMenu.m_MenuOn == false )
        {
            gEnemyOverworldTauntTimer -=Time.deltaTime;
        }
    }

    // Reset the timer so that enemies will taunt when overworld.
    public void ResetEnemyTauntTimer()
    {
        float baseTime = VisualParams.Instance.m_EnemyOverworldTauntTime;
        // Randomized within ten percent of the base time. For example, a base of 20 gives a delay
        // between 18 and 22 seconds.
        gEnemyOverworldTauntTimer = Random.Range(baseTime * 0.9f, baseTime * 1.1f);
    }

    public float NormalizedHeight()
    {
        // Maps the zoom distance into 0..1 between MinDistance and MaxDistance. For example, min
        // 10, max 50 and current 30 give 0.5. A distance outside that range gives a value outside
        // 0..1, and min and max must differ.
        return (m_RtsCamera._currDistance - m_RtsCamera.MinDistance) / (m_RtsCamera.MaxDistance - m_RtsCamera.MinDistance);
    }

    public void Capture()
    {
        // Created at the current screen size on first use and reused afterwards. RenderCombatHex
        // shares this texture, so whichever method runs first decides its format.
        if (m_RenderTexture == null)
        {
            m_RenderTexture = new RenderTexture(Screen.width * 1, Screen.height * 1, 0, RenderTextureFormat.ARGB32);
        }

        // Restores the previous target after the one-off Render, so the camera goes back to
        // drawing to its normal destination.
        RenderTexture previousTarget = GetComponent<Camera>().targetTexture;

        GetComponent<Camera>().targetTexture = m_RenderTexture;
        GetComponent<Camera>().Render();
        GetComponent<Camera>().targetTexture = previousTarget;
    }
	
    /// <summary>
    /// Toggles the world camera, its audio listener and the RTS keyboard and mouse input together,
    /// so listening and input follow whether the world view is shown. Fetches m_Camera again here
    /// instead of relying on InitializeSingleton.
    /// </summary>
    void SetWorldCamera(bool _enable)
    {
        m_Camera = GetComponent<Camera>();
        m_Camera.enabled = _enable;
        var listener = GetComponent<AkAudioListener>();
        listener.enabled = _enable;

        GetComponent<RtsCameraKeys>().enabled = _enable;
        GetComponent<RtsCameraMouse>().enabled = _enable;

    }
	
    void SetOverlay(bool _enable)
    {
        m_OverlayCamera.gameObject.SetActive(_enable);
        AkAudioListener listener = m_OverlayCamera.GetComponent<AkAudioListener>();
        listener.enabled = _enable;

        // On disable, the overlay's FTKBlendImage is switched off as well; enabling leaves it as
        // it was.
        if (!_enable)
        {
            m_OverlayCamera.GetComponent<OverlayCamera>().GetComponent<FTKBlendImage>().enabled = false;
        }
    }
	
    public void EnterCombat()
    {
        // Saves the overworld pose and zoom distance before the world camera is turned off.
        m_LastPos = transform.position;
        m_LastRot = transform.rotation;
        m_LastHeight = GetComponent<RtsCamera>().Distance;

        SetOverlay(true);
        SetWorldCamera(false);

        GridEditor.FTK_hwSettingDB.m_CurrentSetting.ApplyRenderPath();
        // Turns off the moon light and refreshes the diorama lighting only when a diorama exists
        // and its object is active.
        if (FTKHub.Instance.m_ActiveDiorama && FTKHub.Instance.m_ActiveDiorama.gameObject.activeSelf)
        {
            FTKHub.Instance.m_TimeOfDayProperties.m_MoonLight.enabled = false;
            FTKHub.Instance.m_ActiveDiorama.UpdateLighting();
        }

        // disable ambient sound effects
        TurnOffRealmAmbient();

        FTKUI.Instance.ScreenTransitionWipe();

        AudioManager.Instance.AudioEvent("Reset_Explore_VO_Volume");
    }
	
    public void EnterGame(bool _isLoadGame)
    {
        var listener = m_TitleCamera.GetComponent<AkAudioListener>();
        listener.enabled = false;
        m_TitleCamera.gameObject.SetActive(false);
        m_TitleCamera.m_TitleSet.gameObject.SetActive(false);

        // Set the map limit.
        RtsCamera RTSCamera = GetComponent<RtsCamera>();
        // The center is the midpoint of min and max, and halfRange is the full extent times
        // m_MapBoundScale. For example, min (0,0,0), max (100,0,200) and scale 0.5 give limits
        // (0,0,0) to (100,0,200). A scale above 0.5 lets the camera move past the map edge.
        Vector3 center = GameLogic.Instance.m_MapMaxBounds + GameLogic.Instance.m_MapMinBounds;
        center *= 0.5f;
        Vector3 halfRange = GameLogic.Instance.m_MapMaxBounds - GameLogic.Instance.m_MapMinBounds;
        halfRange *= GameLogic.Instance.m_MapBoundScale;
        RTSCamera.MinBounds = center - halfRange;
        RTSCamera.MaxBounds = center + halfRange;

        // Smoothing cause the overworld camera movement not linear, which will cause the miniHex begin update before the a and b position has been reached.
        // We will reset it after we locate to the starting position.
        bool origSmoothing = RTSCamera.Smoothing;
        RTSCamera.Smoothing = false;
        RTSCamera.Follow(FTKHub.Instance.m_SessionStartHex.transform, true);
        RTSCamera.Smoothing = origSmoothing;

        // Starting at a dungeon POI always opens on black. Otherwise black is used only when the
        // current character entered a dungeon that is not yet cleared.
        if (FTKHub.Instance.m_StartPOI.m_MiniHexType == MiniHexInfo.MiniHexType.Dungeon)
            EnterNormal(true);
        else
            EnterNormal((GameLogic.Instance.GetCurrentCOW().m_EnteredDungeon && !GameFlow.Instance.m_DungeonEntered.IsDungeonCleared()));

    }

    /// <summary>
    /// Turns the title camera and its listener back on, and turns the world and overlay cameras
    /// off.
    /// </summary>
    public void EnterFrontEnd()
    {
        var listener = m_TitleCamera.GetComponent<AkAudioListener>();
        listener.enabled = true;
        m_TitleCamera.gameObject.SetActive(true);
        SetWorldCamera(false);
        SetOverlay(false);
        GridEditor.FTK_hwSettingDB.m_CurrentSetting.ApplyRenderPath();
    }

    public void EnterNormal(bool _black)
    {
        SetOverlay(false);
        SetWorldCamera(true);

        // With _black, name tags are hidden and FadeToBlack starts at brightness 0; otherwise name
        // tags are shown.
        if (_black)
        {
            FTKUI.Instance.m_PoiNameTags.gameObject.SetActive(false);

            m_FadeToBlack.enabled = true;
            m_FadeToBlack.m_Brightness = 0.0f;
        }
        else
        {
            FTKUI.Instance.m_PoiNameTags.gameObject.SetActive(true);
        }
        GridEditor.FTK_hwSettingDB.m_CurrentSetting.ApplyRenderPath();

        // Time of day cycles with the round count. For example, round 7 with 4 rounds per day sets
        // slot 3.
        FTKHub.Instance.m_TimeOfDayProperties.HardSetTimeOfDay(GameFlow.Instance.m_RoundCount % GameFlow.Instance.RoundsPerDay);
        TurnOnAllExplorationAmbient();

        // Death tutorials are skipped on the first call. Party death takes precedence over a
        // single character waiting to respawn.
        if (FTKHub.Instance.IsPartyDead())
        {
            if (!m_FirstTime)
                FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.PartyDeath, false, true);
        }
        else
        {
            foreach (CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds)
            {
                if (cow.m_WaitForRespawn)
                {
                    if (!m_FirstTime)
                        FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.Death, false, true);
                    // One tutorial is enough, so the loop stops at the first character waiting to
                    // respawn.
                    break;
                }
            }
        }
        // Exploration music is not started on the first entry, right after the Vexor kill, or
        // while the party is dead.
        if (m_FirstTime == false && !EncounterSession.Instance.IsJustFinishedKillVexor() && !FTKHub.Instance.IsPartyDead())
            AudioManager.Instance.PlayExplorationMusic();

        AudioManager.Instance.AudioEvent("Set_Explore_VO_Volume");
        // Cleared only after every check above, so they all still see the first-entry state.
        m_FirstTime = false;

        FTKUI.Instance.ScreenTransitionWipe();
    }

    public void StartEnterEncounter()
    {
        // The start time is taken now, so the coroutine measures elapsed time from this call.
        StartCoroutine(UpdateEnterEncounter(Time.time));
    }

    public void StartEnterEncounterDungeon()
    {
        AudioManager.Instance.AudioEvent("Play_sfx_dungeon_enter");
        StartCoroutine(UpdateEnterEncounterDungeon(Time.time));
    }


    public void StartExitEncounter()
    {
        StartCoroutine(UpdateExitEncounter(Time.time));
    }

    // Wait for the encounter transition to finish
    IEnumerator UpdateEnterEncounter(float _startTime)
    {
        // Only waits: it changes no blur or fade, and it disables RTS camera control after
        // signalling completion.
        while (Time.time < _startTime + m_EncounterTransitionDuration)
        {
            yield return null;
        }

        FTKHub.Instance.m_OverworldCameraFSM.SendEvent("EnterEncounterComplete");

        GetComponent<RtsCamera>().enabled = false;
    }

    IEnumerator UpdateEnterEncounterDungeon(float _startTime)
    {
        m_Blur.enabled = true;
        m_FadeToBlack.enabled = true;

        float duration = m_EncounterTransitionDuration;

        while (Time.time < _startTime + duration)
        {
            // alpha runs from 0 to 1 over the duration. For example, a duration of 2 with 0.5 s
            // elapsed gives 0.25, so blur is a quarter of m_EncounterBlurAmount and brightness is
            // 0.75.
            float alpha = Mathf.Clamp01((Time.time - _startTime) / duration);
            m_Blur.blurSize = Mathf.Lerp(0.0f, m_EncounterBlurAmount, alpha);
            m_FadeToBlack.m_Brightness = 1.0f - alpha;

            yield return null;
        }

        // Final values are set explicitly because the loop exits on time and can stop short of
        // alpha 1.
        m_FadeToBlack.m_Brightness = 0.0f;
        m_Blur.blurSize = m_EncounterBlurAmount;

        // Unlike UpdateEnterEncounter, this leaves RtsCamera enabled.
        FTKHub.Instance.m_OverworldCameraFSM.SendEvent("EnterEncounterComplete");
    }

    // Unblur the overworld
    IEnumerator UpdateExitEncounter(float _startTime)
    {
        // The fade switches off at once; only the blur eases back from m_EncounterBlurAmount to
        // zero.
        m_FadeToBlack.enabled = false;

        while (Time.time < _startTime + m_EncounterTransitionDuration)
        {
            float alpha = Mathf.Clamp01((Time.time - _startTime) / m_EncounterTransitionDuration);
            m_Blur.blurSize = Mathf.Lerp(m_EncounterBlurAmount, 0.0f, alpha);
            
            yield return null;
        }

        // The blur is zeroed and disabled before the FSM is told the exit is complete; camera
        // control and the camera cut stop follow after that.
        m_Blur.blurSize = 0.0f;
        m_Blur.enabled = false;

        FTKHub.Instance.m_OverworldCameraFSM.SendEvent("ExitEncounterComplete");
        GetComponent<RtsCamera>().enabled = true;
        CameraCutManager.Instance.ForceStopCameraCut();
    }

    // Load the diorama
    public void LoadDiorama()
    {
        DioramaManager.Instance.LoadDiorama();
    }
    
    // Load mini diorama
    public void LoadMiniDiorama()
    {
       Debug.Log("LoadMiniDiorama Error");
    }

    /// <summary>
    /// Starts the explore ambience for a fixed list of realms plus the cloud loop. EnterCombat
    /// calls TurnOffRealmAmbient as the counterpart.
    /// </summary>
    public void TurnOnAllExplorationAmbient()
    {
        TurnOnRealmAmbient(GridEditor.FTK_realm.ID.BurningForest);
        TurnOnRealmAmbient(GridEditor.FTK_realm.ID.DropstoneBadlands);
        TurnOnRealmAmbient(GridEditor.FTK_realm.ID.GoldenPlains);
        TurnOnRealmAmbient(GridEditor.FTK_realm.ID.GuardianForest);
        TurnOnRealmAmbient(GridEditor.FTK_realm.ID.JungleFalls);
        TurnOnRealmAmbient(GridEditor.FTK_realm.ID.ParchedWaste);
        TurnOnRealmAmbient(GridEditor.FTK_realm.ID.PoisonBog);
        TurnOnRealmAmbient(GridEditor.FTK_realm.ID.WaterRealm);
        TurnOnRealmAmbient(GridEditor.FTK_realm.ID.Arctic);
        TurnOnRealmAmbient(GridEditor.FTK_realm.ID.VolcanicIsles);
        TurnOnRealmAmbient(GridEditor.FTK_realm.ID.ForestIsles);

        TurnOnCloudAmbient();
    }

    public void TurnOffRealmAmbient()
    {
        AudioManager.Instance.AudioEvent("Stop_amb_ex_all");
    }
    public void TurnOnCloudAmbient()
    {
        AudioManager.Instance.AudioEvent("Play_amb_ex_clouds_lp_m");
    }

    public void TurnOnRealmAmbient(GridEditor.FTK_realm.ID _rt)
    {
        // The event name comes from the realm's m_ExploreSound entry in the realm database.
        AudioManager.Instance.AudioEvent(GridEditor.FTK_realmDB.Get(_rt).m_ExploreSound);
    }

    // Render the combat screen if the greyscale is turned on.
    public void RenderCombatHex()
    {
        // Renders the greyscale camera into the shared m_RenderTexture only while the grayscale
        // effect is on, and restores its previous target afterwards.
        Colorful.Grayscale GrayscaleComp = GetComponent<Colorful.Grayscale>();
        
        if (GrayscaleComp.enabled)
        {   
            if (m_RenderTexture == null)
            {
                m_RenderTexture = new RenderTexture(Screen.width, Screen.height, 0);
            }
            RenderTexture previousTarget = m_GreyScaleCamera.targetTexture;
            m_GreyScaleCamera.targetTexture = m_RenderTexture;
            m_GreyScaleCamera.Render();

            m_GreyScaleCamera.targetTexture = previousTarget;
        }
        
    }

    // Precull
    public void OnPreCull()
    {
        // Unity calls OnPreCull and OnPostRender around this camera's rendering each frame: sound
        // is pre-updated before culling, then updated after rendering, followed by the greyscale
        // capture.
        AudioManager.Instance.PreUpdateOverworldSound();
    }

    // Post render is the last function invoked when the camera renders.
    public void OnPostRender()
    {
        AudioManager.Instance.UpdateOverworldSound();
        RenderCombatHex();
    }
    
    // Turn on the greyscale camera
    public void SetGreyScale(bool _enable, bool _battleMode, float _scale)
    {
        // Disabling only switches off the grayscale effect and m_CompImage; the background alpha
        // and Amount keep their last values.
        Colorful.Grayscale greyScale = GetComponent<Colorful.Grayscale>();
        greyScale.enabled = _enable;

        if (_enable)
        {
            Color backgroundColor = m_GreyScaleCamera.backgroundColor;
            // Scales from the alpha captured at initialization, so repeated calls do not compound.
            // For example, a start alpha of 0.8 and _scale 0.5 give 0.4.
            backgroundColor.a = m_StartBGAlpha * _scale;
            m_GreyScaleCamera.backgroundColor = backgroundColor;

            // Battle mode uses full strength, otherwise half. For example, _scale 0.6 gives Amount
            // 0.6 in battle and 0.3 outside.
            if (_battleMode)
                greyScale.Amount = 1.0f * _scale;
            else
                greyScale.Amount = 0.5f * _scale;
        }
        m_CompImage.enabled = _enable;
    }

    public bool Is1610()
    {
        // Reads the singleton's camera, not this instance's. True for aspect ratios below 1.65:
        // 16:10 is 1.6 and returns true, while 16:9 is about 1.78 and returns false.
        float aspect = Instance.m_Camera.aspect;
        float _1610_Cutoff = (1.65f - aspect);
        if(_1610_Cutoff > 0)
            return true;
        
        return false;
    }

    /// <summary>
    /// Null until the first Update, then rebuilt every frame.
    /// </summary>
    public Plane[] m_Planes;

    private static OverworldCamera gInstance;
    /// <summary>
    /// Shared countdown in seconds. It starts at 0, so IsTimeToTaunt is true until
    /// ResetEnemyTauntTimer is first called.
    /// </summary>
    public static float gEnemyOverworldTauntTimer = 0.0f;
    private float m_StartBGAlpha;
}
