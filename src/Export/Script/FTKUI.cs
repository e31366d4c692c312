/*
 * Acts as the scene's central UI hub: one component holds the menus, HUDs, icon tables and fade
 * image, and other code reaches it through the lazily cached Instance property or through the
 * PlayMaker global object that Awake fills in. Most instance methods pass a request on to the
 * matching sub-component or to the encounter menu's FSM. The static helpers build rich-text
 * strings and cost colours. The fade methods start coroutines that step m_InGameFade through a
 * list of alpha stages and resume each stage's ContinueFSM once that stage ends.
 * CheckShowEncounterMenu decides whether the current character may enter its point of interest,
 * and picks the FSM continuation when it may not.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using FullSerializer;
using FullInspector;

using HutongGames.PlayMaker;

using FTK_itembase = GridEditor.FTK_itembase;

public class FTKUI : BaseBehavior
{
    public Dictionary<GridEditor.FTK_weaponStats2.SkillType, CharacterStats.CurseType> m_SkillCurseAssociation = new Dictionary<GridEditor.FTK_weaponStats2.SkillType, CharacterStats.CurseType>();

    public Dictionary<GridEditor.FTK_weaponStats2.SkillType, string> m_SkillReward = new Dictionary<GridEditor.FTK_weaponStats2.SkillType, string>();
    public Dictionary<CharacterStats.CurseType, Sprite> m_CurseIcons = new Dictionary<CharacterStats.CurseType, Sprite>();
    public Dictionary<CharacterDummy.TargetType, Sprite> m_AoeIcons = new Dictionary<CharacterDummy.TargetType, Sprite>();
    /// <summary>
    /// Read by GetChaosIcon, which returns null for an event type with no entry rather than
    /// throwing.
    /// </summary>
    public Dictionary<GameLogic.EventType, Sprite> m_ChaosIcons = new Dictionary<GameLogic.EventType, Sprite>();

    public Vector2 m_COWPortraitSize = new Vector2(65.1f, 62.8f);

    public ButtonIconMap m_MouseIconMap = null;
    /// <summary>
    /// Prompt sprite sets keyed by controller model; the mouse set is held separately in
    /// m_MouseIconMap.
    /// </summary>
    public Dictionary<uiButtonPromptTag.ControllerModel, ButtonIconMap> m_ControllerIconMaps = null;

    public RectTransform m_MainCanvas;
    public RectTransform m_SystemCanvas;
    public RectTransform m_PoiNameTags;

    public float m_MenuZoomTime;

    public uiEncounterMenu m_EncounterMenu = null;
    public GameObject m_RewardWindow = null;
    public uiExploreDungeonMenu m_ExploreDungeonMenu = null;
    public uiBattleStanceButtons m_BattleStanceButtons = null;
    public uiQuickPlayerCreate m_MainPlayerCreate = null;
    public uiQuickPlayerCreate m_QuickPlayerCreate = null;
    public uiGlobalMessageHUD m_GlobalMessage = null;
    public uiPortraitMessageHud m_PortraitMessage = null;
    public uiQuestConfirmHud m_QuestConfirm = null;
    public uiMessageAlertHUD m_MessageAlert = null;

    public uiHexStatusOverworld m_HexStatusOverworld = null;
    public uiScourgeStatusHUD m_ScourgeStatusHud = null;
    public uiPoiWarning m_PoiWarning = null;
    public uiInventoryItemDisplay m_ItemCardDisplay = null;
    public uiPlayerInventory m_PlayerInventory = null;
    public uiPlayerMiniInventory m_PlayerMiniInventory = null;

    public uiEnemyHUD m_EnemyHud = null;
    public uiPoiNameTag m_PoiNameTagPrefab = null;

    public uiPoiButton m_PoiButtonPrefab = null;

    public uiChooseRewardMenu m_ChooseRewardMenu = null;
    public uiChooseRewardButton m_ChooseRewardButton = null;
    public uiButtonPromptPrefab m_ButtonPromptPrefab = null;

    public RectTransform m_ActionSlotTarget = null;
    public RectTransform m_CombatSlotTarget = null;

    /// <summary>
    /// Fallback lookup for GetSlotIconSprite, consulted only when the proficiency table has no
    /// entry with that string ID.
    /// </summary>
    public Dictionary<string, Sprite> m_SlotIcons = null;
    public Dictionary<int, Sprite> m_LoreLockIcons = null;

    public SpriteState m_ButtonGeneric = new SpriteState();
    public SpriteState m_ButtonAbility = new SpriteState();

    public Sprite m_LoreUnknownIcon = null;
    public Sprite m_EncounterUnknown = null;

    public Texture m_LeprechaunSteal;

    public SlotControl m_PlayerSlots = null;
    public SlotControl m_EnemySlots = null;

    public uiMovementSlots m_MovementSlots = null;

    public uiGoldMenu m_GoldMenu = null;

    /// <summary>
    /// Full-screen image whose colour alpha the fade coroutines drive; ScreenFade re-activates it
    /// each time and the coroutine may hide it again at the end.
    /// </summary>
    public Image m_InGameFade = null;
    public Text m_AutoSaveText = null;

    public GameObject m_ControllerToolTipText = null;

    public GameObject m_BossEnemyNameGO = null;
    public Text m_BossEnemyName = null;
    public GameObject m_SkipAnimIcon = null;

    public string m_TestAudioEvent;

    private int focusPlayer;

    /// <summary>
    /// Backing field for IsModal; write through the property so the highlight-clearing side effect
    /// runs.
    /// </summary>
    private bool m_IsModal;

    [InspectorName("Test Sound")]
    [InspectorButton]
    public void TestSound()
    {
        AudioManager.Instance.AudioEvent(m_TestAudioEvent, null);
    }

    /// <summary>
    /// Setting true clears the movement highlights before storing the flag; setting false only
    /// stores it.
    /// </summary>
    public bool IsModal
    {
        set
        {
            if (value) Movement.Instance.ClearHighLight();

            m_IsModal = value;
        }

        get { return m_IsModal; }
    }

    /// <summary>
    /// Lazy singleton: the first call that finds gFTKUI null searches the scene and caches the
    /// result. If no FTKUI exists, it returns null and the next call searches again.
    /// </summary>
    public static FTKUI Instance
    {
        get
        {
            if (gFTKUI == null) gFTKUI = FindObjectOfType<FTKUI>();

            return gFTKUI;
        }
    }

    /// <summary>
    /// Publishes this component to the PlayMaker global variable "compFTKUI" so FSM actions can
    /// reach it, and starts with the boss name banner hidden.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        FsmObject fsmo = FsmVariables.GlobalVariables.GetFsmObject("compFTKUI");
        fsmo.Value = this;

        m_BossEnemyNameGO.gameObject.SetActive(false);
    }

    /// <summary>
    /// Goes through the IsModal setter, so a true value still clears movement highlights.
    /// </summary>
    public void IsModalToggle(bool _toggle)
    {
        IsModal = _toggle;
    }
    /// <summary>
    /// Resolves a talking-head entry from its database by ID; EnablePortraitMessage uses this to
    /// turn an ID into the portrait data.
    /// </summary>
    public GridEditor.FTK_talkingHead GetTalkingHead(GridEditor.FTK_talkingHead.ID _ID)
    {
        GridEditor.FTK_talkingHead retTH = GridEditor.FTK_talkingHeadDB.GetDB().GetEntry(_ID);
        return retTH; 
    }
    public void DisableStaticMessageHud()
    {
        uiStaticMessageHud.Instance.DisableStaticMessage();
    }

    /// <summary>
    /// Cache behind Instance; stays null until the first lookup that finds a component.
    /// </summary>
    static private FTKUI gFTKUI = null;

    /// <summary>
    /// Ready only while the encounter menu FSM sits in the state named exactly "Wait"; any other
    /// state, including a transition state, counts as not ready.
    /// </summary>
    public bool IsEncounterMenuReady()
    {
        bool isReady = m_EncounterMenu.m_MenuFSM.ActiveStateName == "Wait";
        return isReady;
    }

    /// <summary>
    /// Starts as white and normal. It becomes gray italic when nothing is left, when peeping, or
    /// when the price can't be afforded (unaffordability is ignored when selling). An active Bandit
    /// King then replaces only the colour: the bad-stat colour, dimmed if peeping or unaffordable,
    /// with no selling exception. Example: selling an item the character couldn't afford gives
    /// white normal, or the dimmed bad colour if the Bandit King is active.
    /// </summary>
    public static CostTextDisplay GetCostDisplay(CharacterOverworld _cow, int _cost, int _itemCount, bool _isPeep, bool _isSelling = false)
    {
        CostTextDisplay ret;
        ret.m_Color = Color.white;
        ret.m_Style = FontStyle.Normal;

        if (_itemCount == 0 || _isPeep || (!_cow.m_CharacterStats.CanAfford(_cost) && !_isSelling))
        {
            ret.m_Color = Color.gray;
            ret.m_Style = FontStyle.Italic;
        }

        if (HauntManager.IsBanditKingActive(false))
        {
            ret.m_Color = VisualParams.Instance.m_ColorTints.m_BadStatColor;

            if (_isPeep || !_cow.m_CharacterStats.CanAfford(_cost))
            {
                ret.m_Color = VisualParams.Instance.m_ColorTints.GetDimmedBadStatColor();
            }
        }

        return ret;
    }

    #region MessageBlock Related

    /// <summary>
    /// Passes everything to the global message HUD; by default it uses the InGameUI input mode,
    /// shows the button and is not local-only.
    /// </summary>
    public void EnableGlobalMessage(string _message, ContinueFSM _receiver, float _delay, FTKInput.InputMode _inputMode = FTKInput.InputMode.InGameUI, bool _enableButton = true, bool _isOnlyLocal = false)
    {
        m_GlobalMessage.InitializeMessage(_message, _receiver, _delay, _inputMode, _enableButton, _isOnlyLocal);
    }

    /// <summary>
    /// Turns the ID into talking-head data first. The button flags are passed to InitializeMessage
    /// ahead of the zoom source and audio event, so the argument order differs from this method's
    /// own.
    /// </summary>
    public void EnablePortraitMessage(GridEditor.FTK_talkingHead.ID _ID, string _message, System.Action _onMessageClosed, float _delay, GameObject _zoomFrom, string _audioEvent, bool _showButton = true, bool _interactableButton = true)
    {
        m_PortraitMessage.InitializeMessage(GetTalkingHead(_ID), _message, _onMessageClosed, _delay, _showButton, _interactableButton, _zoomFrom, _audioEvent);
    }

    #endregion

    /// <summary>
    /// Does not open the menu directly. It broadcasts "ShowEncounterMenu" to every client including
    /// this one, with the current character's hex ID, the enemy panel mode and the continuation.
    /// This needs a current character.
    /// </summary>
    public void EnableEncounterMenu(bool _isRevival, ContinueFSM _cfsm)
    {
        CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();
        MessageCoordinator.Instance.RPCAllSelf("ShowEncounterMenu", true, _isRevival, cow.m_HexLand.GetHexLandID(), Instance.m_EncounterMenu.m_EnemyPanel.m_Mode, _cfsm);
    }

    /// <summary>
    /// Closes the menu by sending its FSM "menuMovementFinished" when the move finished, or
    /// "menuFinished" otherwise.
    /// </summary>
    public void DisableEncounterMenu(bool _moveFinished)
    {
        if (_moveFinished)
        {
            m_EncounterMenu.m_MenuFSM.SendEvent("menuMovementFinished");
        }
        else
        {
            m_EncounterMenu.m_MenuFSM.SendEvent("menuFinished");
        }

    }

    public void EnableBattleStanceButtons()
    {
        m_BattleStanceButtons.Initialize(false);
    }

    public void EnableEndTurnButton(bool _value, CharacterOverworld _owner)
    {
    }

    public void EnableExploreDungeonMenu()
    {
        m_ExploreDungeonMenu.Show();
    }

    public void EnableChooseRewardMenu(string _title, uiChooseRewardMenu.RewardType _type, CharacterOverworld _cow, bool _interactable, ContinueFSM _continueFSM)
    {
        m_ChooseRewardMenu.Initialize(_title, _type, _cow, _interactable, _continueFSM);
    }

    /// <summary>
    /// Resumes the encounter menu's stored continuation with "finishedPOI", the same ID
    /// CheckShowEncounterMenu uses when the turn can't go on.
    /// </summary>
    public void SendMovementFinishedPoiEvent()
    {
        Instance.m_EncounterMenu.m_ContinueFSM.Continue("finishedPOI");
    }

    public void DisplayMessageAlert(string[] _alert)
    {
        m_MessageAlert.AddToAlertQue(_alert);
    }

    /// <summary>
    /// The proficiency table takes priority, so a proficiency ID wins over an m_SlotIcons key with
    /// the same name. An unknown icon logs an error and returns null.
    /// </summary>
    public Sprite GetSlotIconSprite(string _icon)
    {
        GridEditor.FTK_proficiencyTableDB proficiencies = GridEditor.TableManager.Instance.Get<GridEditor.FTK_proficiencyTableDB>();
        if(proficiencies.IsContainID(_icon))
        {
            return proficiencies.GetEntryByStringID(_icon).m_SlotIcon;
        }

        if (m_SlotIcons.ContainsKey(_icon))
        {
            return m_SlotIcons[_icon];
        }

        Debug.LogError("Unknown Slot Type: " + _icon);
        return null;
    }

    /// <summary>
    /// Does nothing when no character matches the player ID.
    /// </summary>
    public void FocusOverworldCamera(FTKPlayerID _fid)
    {
        CharacterOverworld cow = null;

        cow = FTKHub.Instance.GetCharacterOverworldByFID(_fid);

        if (cow)
        {
            cow.SetCameraTarget(false);
        }
    }

	public Sprite GetChaosIcon(GameLogic.EventType _e)
	{
		if (m_ChaosIcons.ContainsKey(_e))
		{
			return m_ChaosIcons[_e];
		}
		return null;
	}

    //Quest Confirm 
    public static string GetPortraitMessageObjectiveString(string _header, string _objective, string _oneline = "")
    {
        string ret = "<i>" + _header + "</i>\n";
        if (!string.IsNullOrEmpty(_objective))
        {
            ret = ret + "\n" + "<b>" + _objective + "</b>";
        }

        if (!string.IsNullOrEmpty(_oneline))
        {
            ret = ret + "\n" + _oneline;
        }

        return ret;
    }
    
    /// <summary>
    /// Converts the chance to a whole percent before formatting. For example, 0.456 becomes 45.6
    /// and then 46. The localized template receives the percent as {0} and the flavour text as {1}.
    /// </summary>
    public static string GetPerfectDescriptionFormatted(float _chance, string _flavor)
    {
        string perfectDisplay = FTKHub.Localized<Google2u.TextMenu>("STR_perfectDisplay");
        int percentage = FTKUtil.RoundToInt(_chance * 100.0f);
        return string.Format(perfectDisplay, percentage, _flavor);
    }
    
    // Helper function to manipulate strings that will be displayed in the rich text fields of uiEncounterPanel prefabs.
    public static string GetKeyInfoRichText(Color32 _color, bool _bold, string _s)
    {
        string color = _color.r.ToString("X2") + _color.g.ToString("X2") + _color.b.ToString("X2");
        _s = "<color=#" + color + ">" + _s + "</color>";

        return _s;
    }
    /// <summary>
    /// Tints the Image on each object if it has one, otherwise its Text. An object with neither
    /// logs an error and the loop carries on. An object with both gets only its Image tinted.
    /// </summary>
    public static void TintUi(Color _color, List<GameObject> _objects)
    {
        foreach (GameObject go in _objects)
        {
            Image goImage = go.GetComponent<Image>();

            if (goImage)
            {
                goImage.color = _color;
            }
            else
            {
                Text goText = go.GetComponent<Text>();

                if (goText)
                {
                    goText.color = _color;
                }
                else
                {
                    Debug.LogError("Nothing to tint");
                }
            }
        }
    }

    /// <summary>
    /// Zero counts as a gain. The value is formatted as it is, so a loss keeps its minus sign.
    /// Example: ("Poison", -3) uses the lose template with -3, puts "Poison" on the line above,
    /// then upper-cases and colours the whole string.
    /// </summary>
    public static string GetCharacterEndTurnHealthModDisplay(string _display, int _value, Color _color)
    {
        string display = string.Empty;

        if (_value < 0)
        {
            display = FTKHub.Localized<Google2u.TextMisc>("STR_HudHpLose");
        }
        else
        {
            display = FTKHub.Localized<Google2u.TextMisc>("STR_HudHpGain");
        }

        display = string.Format(display, _value);

        if (!string.IsNullOrEmpty(_display))
        {
            display = _display + "\n" + display;
        }

        display = GetKeyInfoRichText(_color, false, display.ToUpper());

        return display;
    }

    /// <summary>
    /// Checks the current EventSystem, so it depends on one being present in the scene.
    /// </summary>
    public static bool IsMouseOverUI()
    {
        return (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject());
    }

    /// <summary>
    /// Returns null when there is no current character.
    /// </summary>
    public static Rewired.Player GetCurrentPlayerInput()
    {
        CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();
        if (cow)
        {
            return cow.m_RewiredPlayer;
        }
        return null;
    }

    // Screen Fade & Transition Stuff
    public void ScreenTransitionWipe()
    {
        if (m_HexStatusOverworld.IsOver)
        {
            m_HexStatusOverworld.AllOff();
        }

        HudTextManager.Instance.IncrementCounter();
    }

    /// <summary>
    /// One fade stage: alpha runs from start to end over the duration in seconds, and the optional
    /// continuation is resumed when the stage finishes.
    /// </summary>
    public class ScreenFadeInfo
    {
        public float m_StartAlpha;
        public float m_EndAlpha;
        public float m_Duration;

        public ContinueFSM m_ContinueFSM;

        public ScreenFadeInfo(float _startAlpha, float _endAlpha, float _duration, ContinueFSM _cfsm)
        {
            m_StartAlpha = _startAlpha;
            m_EndAlpha = _endAlpha;
            m_Duration = _duration;
            m_ContinueFSM = _cfsm;
        }
    }

    /// <summary>
    /// Result of GetCostDisplay: the text colour and font style for a price label.
    /// </summary>
    public struct CostTextDisplay
    {
        public Color m_Color;
        public FontStyle m_Style;
    }
    
    /// <summary>
    /// A single 0.5 s stage from clear to opaque black; FadeBlackToClear below runs the same stage
    /// in reverse.
    /// </summary>
    public void FadeToBlack(ContinueFSM _fsm, bool _disableImageWhenDone = true)
    {
        ScreenFadeInfo[] scrFade = new ScreenFadeInfo[] { new ScreenFadeInfo(0, 1, 0.5f, _fsm) };
        ScreenFade(Color.black, scrFade, _disableImageWhenDone);
    }

    public void FadeBlackToClear(ContinueFSM _fsm, bool _disableImageWhenDone = true)
    {
        ScreenFadeInfo[] scrFade = new ScreenFadeInfo[] { new ScreenFadeInfo(1, 0, 0.5f, _fsm) };
        ScreenFade(Color.black, scrFade, _disableImageWhenDone);
    }
    
    /// <summary>
    /// Activates and enables the image before the coroutine starts, so the first fade frame is
    /// visible. This version times on scaled Time.time, while ScreenFadeRealtime uses unscaled time
    /// and keeps running when timeScale is 0.
    /// </summary>
    public void ScreenFade(Color _col, ScreenFadeInfo[] _scrFadeInfo, bool _disableImageWhenDone = true)
    {
        m_InGameFade.gameObject.SetActive(true);
        m_InGameFade.enabled = true;
        StartCoroutine(FadeCoroutine(_col, _scrFadeInfo, _disableImageWhenDone));
    }

    public void ScreenFadeRealtime(Color _col, ScreenFadeInfo[] _scrFadeInfo, bool _disableImageWhenDone = true)
    {
        m_InGameFade.gameObject.SetActive(true);
        m_InGameFade.enabled = true;
        StartCoroutine(FadeCoroutineRT(_col, _scrFadeInfo, _disableImageWhenDone));
    }

    /// <summary>
    /// Runs the stages in order. Progress is 1 minus the clamped remaining fraction. Example: a 0.5
    /// s stage with 0.2 s left gives 0.6, so a 0→1 fade shows alpha 0.6. A zero duration skips the
    /// loop and goes straight to the end alpha.
    /// </summary>
    IEnumerator FadeCoroutine(Color _col, ScreenFadeInfo[] _scrFadeInfo, bool _disableImageWhenDone)
    {
        int i = 0;
        foreach (ScreenFadeInfo f in _scrFadeInfo)
        {
            float _src = f.m_StartAlpha;
            float _dest = f.m_EndAlpha;

            float stopTime = Time.time + f.m_Duration;

            while (Time.time < stopTime)
            {
                float alpha = 1 - Mathf.Clamp01((stopTime - Time.time) / f.m_Duration);
                alpha = Mathf.Lerp(_src, _dest, alpha);
                m_InGameFade.color = new Color(_col.r, _col.g, _col.b, alpha);
                yield return null;
            }

            // Sets the exact end alpha, because the last loop frame usually stops short of it, and
            // waits one frame before resuming the stage's continuation.
            m_InGameFade.color = new Color(_col.r, _col.g, _col.b, _dest);
            yield return null;

            if (f.m_ContinueFSM != null)
            {
                f.m_ContinueFSM.Continue(null);
            }

            ++i;
        }

        // Hides the image only after every stage has run; otherwise it stays at the final colour.
        if (_disableImageWhenDone)
        {
            m_InGameFade.enabled = false;
            m_InGameFade.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Same stage logic as FadeCoroutine, but timed on realtimeSinceStartup so time scaling has no
    /// effect.
    /// </summary>
    IEnumerator FadeCoroutineRT(Color _col, ScreenFadeInfo[] _scrFadeInfo, bool _disableImageWhenDone)
    {
        int i = 0;
        foreach (ScreenFadeInfo f in _scrFadeInfo)
        {
            float _src = f.m_StartAlpha;
            float _dest = f.m_EndAlpha;

            float stopTime = Time.realtimeSinceStartup + f.m_Duration;

            while (Time.realtimeSinceStartup < stopTime)
            {
                float alpha = 1 - Mathf.Clamp01((stopTime - Time.realtimeSinceStartup) / f.m_Duration);
                alpha = Mathf.Lerp(_src, _dest, alpha);
                m_InGameFade.color = new Color(_col.r, _col.g, _col.b, alpha);
                yield return null;
            }

            m_InGameFade.color = new Color(_col.r, _col.g, _col.b, _dest);
            yield return null;

            if (f.m_ContinueFSM != null)
            {
                f.m_ContinueFSM.Continue(null);
            }

            ++i;
        }

        if (_disableImageWhenDone)
        {
            m_InGameFade.enabled = false;
            m_InGameFade.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The vote buttons, the location menu and the main game canvas group take pointer raycasts
    /// only while the input player uses the mouse. Nothing changes when there is no input player.
    /// </summary>
    public void UpdatePlayerMouseInputStatus()
    {
        CharacterOverworld cow = FTKInput.Instance.GetInputPlayer();
        if (cow)
        {
            bool isUseMouse = cow.m_IsUseMouse;
            cow.m_UIPlayMainHud.m_VoteButtonCanvasGroup.blocksRaycasts = isUseMouse;
            uiLocationMenuDisplay.Instance.m_CanvasGroup.blocksRaycasts = isUseMouse;
            uiCanvasGroupGameMain.Instance.m_CanvasGroup.blocksRaycasts = isUseMouse;
        }
    }

    /// <summary>
    /// Compares screen rects of the viewport and the item, and moves the content by the overflow on
    /// one side only. Example: viewport yMin 100 and item yMin 80 raise the content by 20. An item
    /// above the top lowers it by the excess instead.
    /// </summary>
    public void CheckItemInScrollRect(Transform _itemTrans, ScrollRect _scrollRect, Transform _contentRoot)
    {
        Transform contentRoot = _contentRoot;
        Canvas overworldCanvas = Instance.m_MainCanvas.GetComponent<Canvas>();
        ScrollRect scrollRect = _scrollRect;

        Rect scrollRectRect = FTKUtil.GetScreenRect(scrollRect.GetComponent<RectTransform>(), overworldCanvas, false);
        Rect selectionRect = FTKUtil.GetScreenRect(_itemTrans.GetComponent<RectTransform>(), overworldCanvas, true);

        if (selectionRect.yMin < scrollRectRect.yMin)
        {
            Vector3 targetCanvasRootPosition = contentRoot.transform.position;
            targetCanvasRootPosition.y += (scrollRectRect.yMin - selectionRect.yMin);
            contentRoot.transform.position = targetCanvasRootPosition;
        }
        else if (selectionRect.yMax > scrollRectRect.yMax)
        {
            Vector3 targetCanvasRootPosition = contentRoot.transform.position;
            targetCanvasRootPosition.y -= (selectionRect.yMax - scrollRectRect.yMax);
            contentRoot.transform.position = targetCanvasRootPosition;
        }
    }
    /// <summary>
    /// Shows the autosave text for 3 s of scaled time via WaitForSeconds.
    /// </summary>
    public void ShowAutoSave()
    {
        StartCoroutine(ShowAutoSaveCR());
    }

    IEnumerator ShowAutoSaveCR()
    {
        m_AutoSaveText.gameObject.SetActive(true);
        yield return new WaitForSeconds(3.0f);
        m_AutoSaveText.gameObject.SetActive(false);
    }

    /// <summary>
    /// One set of prompt sprites for an input device; the mouse map and the per-controller maps
    /// hold these.
    /// </summary>
    public class ButtonIconMap
    {
        public Sprite m_Continue;
        public Sprite m_Focus;
        public Sprite m_MoreInfo;
        public Sprite m_StartGame;
        public Sprite m_WeaponInfo;
    }

    /// <summary>
    /// Continues with "true" unless the point of interest is the DarkCarnival mini encounter and
    /// the character lacks conCarnivalTicket.
    /// </summary>
    public void CheckShowEncounterMenu(ContinueFSM _cfsm)
    {
        CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();
        MiniHexInfo minihex = cow.m_HexLand.GetPOI();

        if (minihex.m_MiniHexType == MiniHexInfo.MiniHexType.MiniEncounter)
        {
            MiniEncounter encounter = (MiniEncounter)minihex;
            bool hasTicket = true;

            if (encounter.m_Type == GridEditor.FTK_miniEncounter.ID.DarkCarnival && !(cow.HasInventoryItem(GridEditor.FTK_itembase.ID.conCarnivalTicket)))
            {
                hasTicket = false;
            }

            if (hasTicket)
            {
                _cfsm.Continue("true");
            }
            else
            {
                string continueID;

                // && binds tighter than ||, so waiting for a respawn is enough on its own.
                // Otherwise both conditions are needed: zero action points and auto end turn on.
                // In that case the paths are cleared and the POI ends; in every other case
                // movement continues.
                if (cow.m_WaitForRespawn || cow.m_CharacterStats.m_ActionPoints == 0 && GameFlow.Instance.m_AutoEndTurnOverworld)
                {
                    continueID = "finishedPOI";
                    Movement.Instance.ClearAllPaths();
                }
                else
                {
                    continueID = "continueMove";
                }

                string globalMessagetext = FTKHub.Localized<Google2u.TextMisc>("STR_NeedATicket");
                globalMessagetext = string.Format(globalMessagetext, FTKHub.Instance.GetItemDisplayName(FTK_itembase.ID.conCarnivalTicket));

                // The continuation passed to the message wraps the caller's FSM with the chosen ID
                // and waits only for this client, so dismissing the message resumes that branch.
                FTKUI.Instance.EnableGlobalMessage(globalMessagetext, new ContinueFSM(_cfsm, continueID, ContinueFSM.WaitClients.Self), 0.0f, FTKInput.InputMode.InGameUI, true, false);
            }
        }
        else
        {
            _cfsm.Continue("true");
        }
    }
}
