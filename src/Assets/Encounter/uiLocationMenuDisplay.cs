/*
 * Runs the location menu that opens when a character stands on an overworld point of interest.
 * Show can first route through a story-quest start message; Show2 then fills the title, cost,
 * difficulty and party and enemy portraits. It builds menu entries from the quest menu or a
 * per-type definition and streams an offscreen camera render into the portrait, though some shop
 * locations open the buy submenu directly instead. Transitions are driven by named events sent to
 * m_FSM, with m_SubMenu recording whether a submenu currently replaces the main panel. Shutdown
 * and Shutdown2 tear the display down, and ShutdownComplete resumes the ContinueFSM the caller
 * supplied.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FullInspector;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A single live instance is published through Instance by both Awake and InitializeSingleton.
/// ZoomInFinished is the IWorldSpaceZoom callback.
/// </summary>
public class uiLocationMenuDisplay : BaseBehavior, OnOffManager.ISingleton, uiWorldSpaceZoom.IWorldSpaceZoom
{
  public RectTransform m_DisplayRoot;
  public CanvasGroup m_CanvasGroup;
  public Text m_Title;
  public Image m_TitleImage;
  public Text m_Title2;
  public Image m_TitleImage2;
  public RectTransform m_MainMenuRoot;
  public Text m_LoreText;
  public Text m_PopupText;
  public Text m_WarningPopupText;
  public RectTransform m_DifficultyRoot;
  public Text m_Difficulty;
  public RectTransform m_CostRoot;
  public Text m_Cost;
  public RawImage m_Portrait;
  public RectTransform m_PortraitRoot;
  public Transform m_PlayerPortraitRoot;
  public Transform m_EnemyPortraitRoot;
  public uiEnemyEncounterPortrait m_PortraitPrefab;
  public RectTransform m_MenuPanel;
  public RectTransform m_LeaveButton;
  public RectTransform m_MoreInfoButton;
  public uiLocationMenuEntry m_EntryPrefab;
  public PlayMakerFSM m_FSM;
  /// <summary>
  /// Looked up by the hex's type in Show2, but only when the hex has no siege quest and the
  /// overworld camera is enabled.
  /// </summary>
  public Dictionary<MiniHexInfo.MiniHexType, uiLocationMenu> m_MenuDefinitions;
  /// <summary>
  /// Used in place of m_MenuDefinitions whenever the hex has a siege quest, whatever its type.
  /// </summary>
  public uiLocationMenu m_QuestMenu;
  public float m_PositionHide;
  public float m_PositionShow;
  public float m_TransitionTime;
  /// <summary>
  /// Length in seconds of the Reshow fade-in loop.
  /// </summary>
  public float m_FadeTime = 0.5f;
  public AnimationCurve m_SlideCurve;
  public uiLocationMenu[] m_LocationMenus;
  [NonSerialized]
  public Transform m_SubMenuTransform;
  [NonSerialized]
  public ILocationSubMenu m_SubMenu;
  private static uiLocationMenuDisplay guiLocationMenuDisplay;
  /// <summary>
  /// Assigned by the Show2 branches that build a portrait render; Shutdown2 stops its stream and
  /// clears it.
  /// </summary>
  private OffscreenCamera m_OffscreenCamera;
  /// <summary>
  /// Left null when Show2 goes straight to a shop, which makes Shutdown2 skip the exit sounds.
  /// </summary>
  private uiLocationMenu m_CurrentMenu;
  private CharacterOverworld m_CurrentCow;
  private Vector3 m_SlideDist;
  private MiniHexInfo m_MiniHexInfo;
  public uiLocationMenu.Entry m_LeaveOrEndTurnEntry;
  /// <summary>
  /// Rest positions keyed by transform. SlideIn and ShowSubMenu index it directly, so any transform
  /// they get must have been recorded here, or the lookup throws KeyNotFoundException.
  /// </summary>
  private Dictionary<Transform, Vector3> m_MenuStartPositions;
  [NonSerialized]
  public ContinueFSM m_ContinueFSM;
  [NonSerialized]
  public FTKInputFocus m_InputFocus;
  [NonSerialized]
  public bool m_IsPeep;
  /// <summary>
  /// When assigned, portals still waiting for boot get this material and a separate portrait
  /// camera.
  /// </summary>
  public Material m_PortalPortraitMaterial;

  public static uiLocationMenuDisplay Instance
  {
    get
    {
      return uiLocationMenuDisplay.guiLocationMenuDisplay;
    }
  }

  public void InitializeSingleton()
  {
    uiLocationMenuDisplay.guiLocationMenuDisplay = this;
  }

  /// <summary>
  /// Reads the four submenu singletons, so their Instance properties must already be set when this
  /// runs.
  /// </summary>
  protected override void Awake()
  {
    base.Awake();
    uiLocationMenuDisplay.guiLocationMenuDisplay = this;
    // The root is switched on only for setup and switched off at the end, so the display starts
    // hidden and IsShowing returns false.
    this.m_DisplayRoot.gameObject.SetActive(true);
    this.m_MenuStartPositions = new Dictionary<Transform, Vector3>();
    // Only these five positions are recorded here; the menu panel's position is added on the first
    // Show2.
    this.m_MenuStartPositions[(Transform) this.m_DisplayRoot] = this.m_DisplayRoot.localPosition;
    this.m_MenuStartPositions[uiBuyMenuHud.Instance.GetTransform()] = uiBuyMenuHud.Instance.GetTransform().localPosition;
    this.m_MenuStartPositions[uiFastTravelMenu.Instance.GetTransform()] = uiFastTravelMenu.Instance.GetTransform().localPosition;
    this.m_MenuStartPositions[uiGetQuestMenu.Instance.GetTransform()] = uiGetQuestMenu.Instance.GetTransform().localPosition;
    this.m_MenuStartPositions[uiTownServiceMenu.Instance.GetTransform()] = uiTownServiceMenu.Instance.GetTransform().localPosition;
    this.m_InputFocus = this.m_MenuPanel.gameObject.GetComponent<FTKInputFocus>();
    this.m_InputFocus.m_InputMode = FTKInput.InputMode.InGameUI;
    this.m_InputFocus.m_SelectableParent = this.m_MenuPanel;
    // Cancel is routed through StartShutdownClose, so a cancel first closes an open inventory
    // before it closes the menu.
    this.m_InputFocus.m_Cancel = new FTKInputFocus.OnCancel(this.StartShutdownClose);
    this.m_DisplayRoot.gameObject.SetActive(false);
  }

  /// <summary>
  /// HideWithoutDisabling leaves this true while the panel is invisible; HideTemporarily makes it
  /// false.
  /// </summary>
  public bool IsShowing()
  {
    return this.m_DisplayRoot.gameObject.activeSelf;
  }

  /// <summary>
  /// For a non-peep visit to a hex whose siege quest has a start message, Show2 is wrapped in a
  /// ContinueFSM so the menu opens only after the message coordinator continues. Every other case
  /// calls Show2 at once with the same captured arguments.
  /// </summary>
  public void Show(MiniHexInfo _miniHexInfo, CharacterOverworld _cow, ILocationSubMenu _subMenu, bool _isStartOfTurn, ContinueFSM _cfsm, bool _isPeep)
  {
    System.Action _startFunc = () => this.Show2(_miniHexInfo, _cow, _subMenu, _isStartOfTurn, _cfsm, _isPeep);
    if (!_isPeep && _miniHexInfo.HasSiegeQuest())
    {
      Quest siegeQuest = _miniHexInfo.GetSiegeQuest();
      if (siegeQuest.HasStartQuestMessage())
        MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(_startFunc, ContinueFSM.WaitClients.Self), MessageCoordinator.MessageType.StoryQuestMessage, (object) siegeQuest.m_QuestID, (object) GameEventManager.QuestMessageType.Start);
      else
        _startFunc();
    }
    else
      _startFunc();
  }

  public void Show2(MiniHexInfo _miniHexInfo, CharacterOverworld _cow, ILocationSubMenu _subMenu, bool _isStartOfTurn, ContinueFSM _cfsm, bool _isPeep)
  {
    // These two are stored before the early return, so calling again while already showing
    // replaces the continuation and peep flag without rebuilding anything.
    this.m_IsPeep = _isPeep;
    this.m_ContinueFSM = _cfsm;
    if (this.m_DisplayRoot.gameObject.activeSelf)
      return;
    _miniHexInfo.m_FollowHelper.SetCameraTarget(true);
    this.m_CurrentCow = _cow;
    _cow.m_UIPlayMainHud.RefreshQuickItems();
    if (!GameFlow.Instance.m_SpectatorMode)
      _cow.m_UIPlayMainHud.SetInteraction(true, true);
    this.m_MiniHexInfo = _miniHexInfo;
    // Turning the FSM off and on gives each showing a fresh enable of the state machine;
    // ShutdownComplete disables it again.
    this.m_FSM.enabled = false;
    this.m_FSM.enabled = true;
    // Resets what FadeOut may have left at alpha 0 and non-interactable.
    this.m_CanvasGroup.alpha = 1f;
    this.m_CanvasGroup.interactable = true;
    this.m_SlideDist = new Vector3(this.m_PositionShow - this.m_PositionHide, 0.0f, 0.0f);
    this.m_Title.gameObject.SetActive(true);
    this.m_TitleImage.gameObject.SetActive(true);
    this.m_Title2.gameObject.SetActive(false);
    this.m_TitleImage2.gameObject.SetActive(false);
    this.m_DisplayRoot.gameObject.SetActive(true);
    this.m_EnemyPortraitRoot.gameObject.SetActive(false);
    this.m_PlayerPortraitRoot.gameObject.SetActive(false);
    // Hides every submenu and town overlay so none left from a previous location stays visible
    // over the new one.
    uiBuyMenuHud.Instance.Hide();
    uiFastTravelMenu.Instance.Hide();
    uiGetQuestMenu.Instance.Hide();
    uiTownServiceMenu.Instance.Hide();
    uiTownPopulationMenu.Instance.Hide();
    uiTownInnerInfoMenu.Instance.Hide();
    uiTownDungeonListDisplay.Instance.Hide();
    uiTownInnRestMenu.Instance.Hide();
    uiTownMuseumMenu.Instance.Hide();
    uiTownGoodDeedMenu.Instance.Hide();
    uiTownInnerQuestMenu.Instance.Hide();
    uiTownInnerRenameMenu.Instance.Hide();
    uiTownInnerTitleMenu.Instance.Hide();
    uiTownInnerDungeonMenu.Instance.Hide();
    // Recorded on the first showing only, so later showings restore the panel to that first
    // position.
    if (!this.m_MenuStartPositions.ContainsKey((Transform) this.m_MenuPanel))
      this.m_MenuStartPositions[(Transform) this.m_MenuPanel] = this.m_MenuPanel.localPosition;
    List<FTKPlayerID> playerIDList = this.m_MiniHexInfo.GetLoadPartyPlayers(_cow);
    List<string> enemyList = new List<string>();
    bool flag = false;
    // Enemy hexes take their enemy IDs from the first destination quest found in the quest table
    // that lists enemies; the loop breaks there.
    if (this.m_MiniHexInfo is MiniHexEnemy)
    {
      foreach (int destForQuest in this.m_MiniHexInfo.m_DestForQuests)
      {
        if (GameLogic.Instance.m_QuestTable.ContainsKey(destForQuest))
        {
          Quest quest = GameLogic.Instance.m_QuestTable[destForQuest];
          if (quest.m_Enemies != null && quest.m_Enemies.Length > 0)
          {
            flag = true;
            foreach (GridEditor.FTK_enemyCombat.ID id in quest.m_Enemies)
              enemyList.Add(id.ToString());
            break;
          }
        }
      }
    }
    else if (!flag && this.m_MiniHexInfo is MiniHexHaunt)
    {
      // Haunt enemy sets show only scourge enemies by ID; every other member becomes a None
      // placeholder, so the portrait count still matches the set size.
      GridEditor.FTK_enemyCombat.ID[] enemySet = GridEditor.FTK_enemySetDB.Get((this.m_MiniHexInfo as MiniHexHaunt).GetHauntDBEntry().m_EnemySet).GetEnemySet();
      foreach (GridEditor.FTK_enemyCombat.ID id in enemySet)
      {
        if (GridEditor.FTK_enemyCombatDB.Get(id).m_IsScourge)
          enemyList.Add(id.ToString());
        else
          enemyList.Add(GridEditor.FTK_enemyCombat.ID.None.ToString());
      }
    }
    else if (!flag && this.m_MiniHexInfo is MiniEncounter)
    {
      MiniEncounter miniEncounter = this.m_MiniHexInfo as MiniEncounter;
      if (miniEncounter.GetDBEntry().m_EnemySet != GridEditor.FTK_enemySet.ID.None)
      {
        GridEditor.FTK_enemyCombat.ID[] enemySet = GridEditor.FTK_enemySetDB.Get(miniEncounter.GetDBEntry().m_EnemySet).GetEnemySet();
        foreach (GridEditor.FTK_enemyCombat.ID id in enemySet)
          enemyList.Add(id.ToString());
      }
      else if (miniEncounter.GetDBEntry().m_EnemyCount > 0)
      {
        // With no enemy set, the count is clamped to the combat maximum: for example, a count of 7
        // with a maximum of 5 gives five None placeholders. A count of 0 skips this branch and
        // shows no enemy portraits.
        int num = Mathf.Clamp(miniEncounter.GetDBEntry().m_EnemyCount, 1, GameFlow.Instance.GetMaxEnemyCountForCombat());
        for (int index = 0; index < num; ++index)
          enemyList.Add(GridEditor.FTK_enemyCombat.ID.None.ToString());
      }
    }
    // Empty lists leave their portrait roots inactive, as set a few lines above.
    if (playerIDList.Count > 0)
      this.FillPlayerPortraits(playerIDList);
    if (enemyList.Count > 0)
      this.FillEnemyPortraits(enemyList);
    this.m_MenuPanel.localPosition = this.m_MenuStartPositions[(Transform) this.m_MenuPanel];
    this.m_MenuPanel.gameObject.SetActive(true);
    this.m_PortraitRoot.gameObject.SetActive(true);
    this.m_LeaveButton.gameObject.SetActive(false);
    this.m_MoreInfoButton.gameObject.SetActive(this.m_MiniHexInfo.HasMoreInfo);
    this.m_MainMenuRoot.gameObject.SetActive(true);
    // The cost row appears only for a positive cost; zero or negative hides it.
    if (this.m_MiniHexInfo.GetCost(this.m_CurrentCow) > 0)
    {
      this.m_CostRoot.gameObject.SetActive(true);
      this.m_Cost.text = this.m_MiniHexInfo.GetCost(this.m_CurrentCow).ToString();
    }
    else
      this.m_CostRoot.gameObject.SetActive(false);
    this.m_DifficultyRoot.gameObject.SetActive(false);
    this.m_WarningPopupText.text = string.Empty;
    MiniHexInfo.MenuPOIDisplayValues menuDisplayValues = this.m_MiniHexInfo.GetMenuDisplayValues();
    this.m_Title.text = menuDisplayValues.m_Title;
    this.m_Title.color = menuDisplayValues.m_TitleColor;
    this.m_LoreText.text = menuDisplayValues.m_Bottom;
    this.m_PopupText.text = menuDisplayValues.m_Top;
    if (this.m_MiniHexInfo is MiniHexDungeon)
    {
      MiniHexDungeon miniHexDungeon = this.m_MiniHexInfo as MiniHexDungeon;
      // The warning replaces the normal top text instead of appearing beside it.
      if (miniHexDungeon.DisplayDungeonWarning(_cow))
      {
        this.m_WarningPopupText.text = FTKHub.Localized<Google2u.TextMenu>("STR_LocationWarning");
        this.m_PopupText.text = string.Empty;
      }
      this.m_DifficultyRoot.gameObject.SetActive(true);
      // Passes the last level's index: a dungeon with 3 levels passes 2.
      this.m_Difficulty.text = GameDefinition.Instance.GetDungeonDifficultyLevel(miniHexDungeon.m_ID, miniHexDungeon.GetDungeonType(), miniHexDungeon.m_HexLand.GetRealm(), miniHexDungeon.GetLevelCount() - 1, miniHexDungeon.m_InstanceID).ToString();
    }
    else if (this.m_MiniHexInfo is MiniHexHaunt)
    {
      MiniHexHaunt miniHexHaunt = this.m_MiniHexInfo as MiniHexHaunt;
      this.m_DifficultyRoot.gameObject.SetActive(true);
      this.m_Difficulty.text = miniHexHaunt.GetHauntDifficultyLevelDisplay().ToString();
    }
    bool _isInside = false;
    CharacterOverworld.RemoteInfoText _rit = CharacterOverworld.RemoteInfoText.None;
    // Branch order matters. A siege quest wins first, then a per-type definition while the
    // overworld camera is on. A disabled overworld camera is treated as being inside a dungeon.
    // The remaining case opens shops directly.
    if (this.m_MiniHexInfo.HasSiegeQuest())
    {
      this.m_QuestMenu.GenerateMenuEntries(this, this.m_MiniHexInfo, this.m_CurrentCow, _isStartOfTurn);
      this.m_CurrentMenu = this.m_QuestMenu;
      // The cast truncates only the width or height before multiplying: a 200.7 by 150 rect with
      // an AA factor of 2 requests 400 by 300.
      this.m_OffscreenCamera = OffscreenCamManager.Instance.GetOSC("Encounter", (int) this.m_Portrait.rectTransform.rect.width * FTKHub.Instance.m_OffscreenAA, (int) this.m_Portrait.rectTransform.rect.height * FTKHub.Instance.m_OffscreenAA);
      this.m_OffscreenCamera.SetTargetObject(this.m_MiniHexInfo, "EncounterCam", CharacterEventListener.DisplayLayer.Encounter);
      this.m_Portrait.texture = (Texture) this.m_OffscreenCamera.StartRenderStream(this.m_Portrait);
    }
    else if (this.m_MenuDefinitions.ContainsKey(this.m_MiniHexInfo.m_MiniHexType) && OverworldCamera.Instance.m_Camera.enabled)
    {
      uiLocationMenu menuDefinition = this.m_MenuDefinitions[_miniHexInfo.m_MiniHexType];
      menuDefinition.GenerateMenuEntries(this, _miniHexInfo, this.m_CurrentCow, _isStartOfTurn);
      this.m_CurrentMenu = menuDefinition;
      if (this.m_MiniHexInfo.m_MiniHexType == MiniHexInfo.MiniHexType.Town)
        _rit = CharacterOverworld.RemoteInfoText.Town;
      if (this.m_MiniHexInfo.m_MiniHexType == MiniHexInfo.MiniHexType.Haunt)
      {
        AudioManager.Instance.AudioEvent("Play_gui_ex_poi_hanut", (GameObject) null);
        EncounterSession.Instance.SetCombatMusicLevel(AudioManager.CombatLevel.Boss);
        AudioManager.Instance.PlayEnemyEncounter();
      }
      else if (this.m_MiniHexInfo.m_EnterSoundEvent.m_EventID != 0U)
        AudioManager.Instance.AudioEvent(_miniHexInfo.m_EnterSoundEvent.m_EventID, (GameObject) null);
      else
        AudioManager.Instance.AudioEvent("Play_gui_ex_poi_mini_encounter", (GameObject) null);
      this.m_OffscreenCamera = OffscreenCamManager.Instance.GetOSC("Encounter", (int) this.m_Portrait.rectTransform.rect.width * FTKHub.Instance.m_OffscreenAA, (int) this.m_Portrait.rectTransform.rect.height * FTKHub.Instance.m_OffscreenAA);
      if (this.m_PortalPortraitMaterial != null)
      {
        MiniHexPortal miniHexPortal = this.m_MiniHexInfo as MiniHexPortal;
        if (miniHexPortal != null && miniHexPortal.m_IsWaitingForBoot)
        {
          this.m_Portrait.material = this.m_PortalPortraitMaterial;
          // Replaces the camera fetched just above with a portrait-sized one that uses the
          // portrait AA factor.
          this.m_OffscreenCamera = OffscreenCamManager.Instance.GetOSC("Portrait", (int) this.m_Portrait.rectTransform.rect.width * FTKHub.Instance.m_OffscreenPortraitAA, (int) this.m_Portrait.rectTransform.rect.height * FTKHub.Instance.m_OffscreenPortraitAA);
          this.m_OffscreenCamera.SetTargetObject(this.m_MiniHexInfo, "DungeonCam", CharacterEventListener.DisplayLayer.Encounter);
        }
        else
          this.m_OffscreenCamera.SetTargetObject(this.m_MiniHexInfo, "EncounterCam", CharacterEventListener.DisplayLayer.Encounter);
      }
      else
        this.m_OffscreenCamera.SetTargetObject(this.m_MiniHexInfo, "EncounterCam", CharacterEventListener.DisplayLayer.Encounter);
      this.m_Portrait.texture = (Texture) this.m_OffscreenCamera.StartRenderStream(this.m_Portrait);
    }
    else if (!OverworldCamera.Instance.m_Camera.enabled)
    {
      MiniHexDungeon miniHexDungeon = this.m_MiniHexInfo as MiniHexDungeon;
      // Inside a dungeon, an error is logged unless the current dungeon mini-encounter is the
      // merchant.
      if (miniHexDungeon.m_CurrentDungeonMiniEncounter != GridEditor.FTK_dungeonMiniEncounter.ID.DungeonMerchant)
        Debug.LogError((object) "uiLocationMenuDisplay Show Error");
      // Only checked for presence; the buy menu is opened regardless of which submenu was passed,
      // and without a continuation.
      if (_subMenu != null)
      {
        this.m_OffscreenCamera = (OffscreenCamera) null;
        this.m_CurrentMenu = (uiLocationMenu) null;
        _isInside = true;
        this.ShowSubMenu((ILocationSubMenu) uiBuyMenuHud.Instance, (ContinueFSM) null);
      }
    }
    else
    {
      this.m_OffscreenCamera = (OffscreenCamera) null;
      this.m_CurrentMenu = (uiLocationMenu) null;
      if (_miniHexInfo.m_MiniHexType == MiniHexInfo.MiniHexType.MiniEncounter)
      {
        MiniEncounter me = (MiniEncounter) _miniHexInfo;
        // Only these merchant kinds go straight to the buy menu; other mini encounters without a
        // definition get no menu entries.
        if (me.m_Type == GridEditor.FTK_miniEncounter.ID.MerchantArmor || me.m_Type == GridEditor.FTK_miniEncounter.ID.MerchantGeneral || (me.m_Type == GridEditor.FTK_miniEncounter.ID.MerchantMagic || me.m_Type == GridEditor.FTK_miniEncounter.ID.MerchantWeapons) || (me.m_Type == GridEditor.FTK_miniEncounter.ID.MidnightMerchant || me.m_Type == GridEditor.FTK_miniEncounter.ID.PipeSmith))
        {
          _isInside = true;
          _rit = CharacterOverworld.RemoteInfoText.Shop;
          // The continuation fires the FSM "Shutdown" event, so finishing the shop closes the
          // whole location display.
          this.ShowSubMenu((ILocationSubMenu) uiBuyMenuHud.Instance, new ContinueFSM(this.m_FSM.Fsm, "Shutdown", ContinueFSM.WaitClients.Self));
        }
      }
      else if (_miniHexInfo.m_MiniHexType == MiniHexInfo.MiniHexType.Utility)
      {
        MiniHexUtility miniHexUtility = (MiniHexUtility) _miniHexInfo;
        if (miniHexUtility.m_ID == GridEditor.FTK_utility.ID.NightMarket)
        {
          _isInside = true;
          _rit = CharacterOverworld.RemoteInfoText.Shop;
          this.ShowSubMenu((ILocationSubMenu) uiBuyMenuHud.Instance, new ContinueFSM(this.m_FSM.Fsm, "Shutdown", ContinueFSM.WaitClients.Self));
        }
      }
    }
    // Tells the FSM that a submenu already occupies the display, so it skips the main-menu state.
    if (_isInside)
      this.m_FSM.SendEvent("DirectToSubMenu");
    if (_rit != CharacterOverworld.RemoteInfoText.None && !_isPeep)
      this.m_CurrentCow.UpdateRemoteInfoText(_rit);
    this.m_CurrentCow.m_UIPlayMainHud.UpdateHud();
    this.m_MiniHexInfo.OnShowLocationMenu(this.m_CurrentCow);
    // When a submenu opened directly, the main panel is hidden, so focus is not handed to it.
    this.StartCoroutine(this.SlideIn(this.m_DisplayRoot, !_isInside ? new uiLocationMenuDisplay.TransitionCompleteFunc(this.SetFocus) : (uiLocationMenuDisplay.TransitionCompleteFunc) null));
  }

  /// <summary>
  /// A submenu refreshes itself. Otherwise the hex's runtime type is searched for a public method
  /// named by uiLocationMenu.SetAppearanceFunc, which is invoked on each child that has a
  /// uiLocationMenuEntry with the cow, false, the entry and the peep flag. Types without that
  /// method make this a no-op.
  /// </summary>
  public void Refresh()
  {
    if (this.m_SubMenu != null)
    {
      this.m_SubMenu.Refresh();
    }
    else
    {
      System.Reflection.MethodInfo method = this.m_MiniHexInfo.GetType().GetMethod(uiLocationMenu.SetAppearanceFunc);
      if (method == null)
        return;
      foreach (UnityEngine.Component component in this.m_MenuPanel.transform)
      {
        uiLocationMenuEntry menuEntry = component.GetComponent<uiLocationMenuEntry>();
        if (menuEntry)
          method.Invoke((object) this.m_MiniHexInfo, new object[4]
          {
            (object) this.m_CurrentCow,
            (object) false,
            (object) menuEntry,
            (object) this.m_IsPeep
          });
      }
    }
  }

  public void SetFocus()
  {
    // Reassigned because Awake's value may have been changed elsewhere while a submenu had focus.
    this.m_InputFocus.m_SelectableParent = this.m_MenuPanel;
    FTKInput.Instance.SetFocus(this.m_InputFocus);
  }

  /// <summary>
  /// Hides the main menu parts, shows the leave button, and snaps the submenu to its recorded
  /// position before showing it. The submenu's transform must be one of those recorded in Awake.
  /// </summary>
  private void ShowSubMenu(ILocationSubMenu _sub, ContinueFSM _cfsm)
  {
    this.m_SubMenu = _sub;
    this.m_MenuPanel.gameObject.SetActive(false);
    this.m_PortraitRoot.gameObject.SetActive(false);
    this.m_LeaveButton.gameObject.SetActive(true);
    this.m_MoreInfoButton.gameObject.SetActive(false);
    this.m_MainMenuRoot.gameObject.SetActive(false);
    Transform transform = _sub.GetTransform();
    transform.localPosition = this.m_MenuStartPositions[transform];
    _sub.Show(_cfsm);
  }

  public void SwitchToSubMenu(ILocationSubMenu _subMenu, CharacterOverworld _cow)
  {
    // Works only in the FSM's "Showing" state; at any other time it logs an error and changes
    // nothing.
    if (this.m_FSM.enabled && this.m_FSM.ActiveStateName == "Showing")
    {
      this.m_SubMenu = _subMenu;
      this.m_SubMenuTransform = _subMenu.GetTransform();
      this.m_FSM.SendEvent("ShowSubMenu");
    }
    else
      Debug.LogError((object) "uiLocationMenuDisplay SwitchToSubMenu Error");
  }

  public void OpenSubMenu(ILocationSubMenu _subMenu, CharacterOverworld _cow, ContinueFSM _cfsm)
  {
    // Re-enters Show with the cow's current POI and keeps the current peep flag. If the display is
    // already showing, Show2 only swaps in the new continuation.
    this.Show(_cow.m_HexLand.m_POI, _cow, _subMenu, false, _cfsm, this.m_IsPeep);
  }

  /// <summary>
  /// Closes any active submenu and clears both submenu fields before restoring the main panel, so
  /// Refresh and Unhide then treat the main menu as current.
  /// </summary>
  public void SlideInMenu()
  {
    if (this.m_SubMenu != null)
    {
      this.m_SubMenu.Hide();
      this.m_SubMenu = (ILocationSubMenu) null;
      this.m_SubMenuTransform = (Transform) null;
    }
    this.m_MenuPanel.gameObject.SetActive(true);
    this.m_PortraitRoot.gameObject.SetActive(true);
    this.m_LeaveButton.gameObject.SetActive(false);
    this.m_MoreInfoButton.gameObject.SetActive(this.m_MiniHexInfo.HasMoreInfo);
    this.m_MainMenuRoot.gameObject.SetActive(true);
    this.StartCoroutine(this.SlideIn((Transform) this.m_MenuPanel, new uiLocationMenuDisplay.TransitionCompleteFunc(this.SetFocus)));
  }

  public void SlideInSubMenu()
  {
    this.m_MenuPanel.gameObject.SetActive(false);
    this.m_LeaveButton.gameObject.SetActive(false);
    this.m_MoreInfoButton.gameObject.SetActive(false);
    this.m_MainMenuRoot.gameObject.SetActive(false);
    // Without a submenu, the main panel parts stay hidden and nothing is shown in their place.
    if (this.m_SubMenu == null)
      return;
    // The submenu fires the FSM "Done" event when it finishes.
    this.m_SubMenu.Show(new ContinueFSM(this.m_FSM.Fsm, "Done", ContinueFSM.WaitClients.Self));
    this.StartCoroutine(this.SlideIn(this.m_SubMenuTransform, (uiLocationMenuDisplay.TransitionCompleteFunc) null));
  }

  public void SlideOutMainMenu()
  {
    // Focus is dropped first so input stops reaching the main panel during the one-frame
    // transition.
    FTKInput.Instance.LostFocus(this.m_InputFocus, false);
    this.StartCoroutine(this.SlideOut((Transform) this.m_MenuPanel, new uiLocationMenuDisplay.TransitionCompleteFunc(this.SlideInSubMenu)));
  }

  public void Unhide()
  {
    this.m_DisplayRoot.gameObject.SetActive(true);
    // With a submenu open, unhiding returns to the main menu, because SlideInMenu hides the
    // submenu.
    if (this.m_SubMenu != null)
      this.StartCoroutine(this.SlideOut(this.m_SubMenuTransform, new uiLocationMenuDisplay.TransitionCompleteFunc(this.SlideInMenu)));
    else if (!this.m_MenuPanel.gameObject.activeSelf)
      this.SlideInMenu();
  }

  public void StartShutdownClose()
  {
    // A first cancel while the inventory is open only closes the inventory; the next one shuts the
    // menu down.
    if (uiPlayerInventory.Instance.m_IsShowing)
      uiPlayerInventory.Instance.CloseInventory();
    else
      this.StartShutdown((string) null);
  }

  public void StartShutdown(string _event = null)
  {
    // The override applies only when a continuation exists; a null event keeps its current event.
    if (_event != null && this.m_ContinueFSM != null)
      this.m_ContinueFSM.SetEvent(_event);
    this.m_LeaveButton.gameObject.SetActive(false);
    this.m_FSM.SendEvent("Shutdown");
  }

  public void Shutdown()
  {
    // Cleared unconditionally, including for peeks that never set it.
    this.m_CurrentCow.UpdateRemoteInfoText(CharacterOverworld.RemoteInfoText.None);
    FTKInput.Instance.LostFocus(this.m_InputFocus, false);
    if (this.m_DisplayRoot.gameObject.activeSelf)
    {
      // A faded, non-interactable display is torn down at once instead of going through the
      // transition frame.
      if (this.m_CanvasGroup.interactable)
        this.StartCoroutine(this.SlideOut(this.m_DisplayRoot, new uiLocationMenuDisplay.TransitionCompleteFunc(this.Shutdown2)));
      else
        this.Shutdown2();
    }
    else
      this.Shutdown2();
  }

  private void Shutdown2()
  {
    if (uiPlayerInventory.Instance.gameObject.activeSelf)
      uiPlayerInventory.Instance.OnClose();
    // Exit audio plays only when a menu was built. A haunt restores exploration music unless
    // combat started, then the hex's own exit sound is tried, then the menu definition's.
    if (this.m_CurrentMenu)
    {
      if (this.m_MiniHexInfo.m_MiniHexType == MiniHexInfo.MiniHexType.Haunt)
      {
        if (!EncounterSession.Instance.m_IsInCombat)
          AudioManager.Instance.PlayExplorationMusic();
      }
      else if (this.m_MiniHexInfo.m_ExitSoundEvent.m_EventID != 0U)
        AudioManager.Instance.AudioEvent(this.m_MiniHexInfo.m_ExitSoundEvent.m_EventID, (GameObject) null);
      else if (this.m_CurrentMenu.m_ExitSoundEvent.m_EventID != 0U)
        AudioManager.Instance.AudioEvent(this.m_CurrentMenu.m_ExitSoundEvent.m_EventID, (GameObject) null);
    }
    // All entries are destroyed so the next Show2 can regenerate them; Unity destroys them at the
    // end of the frame.
    foreach (UnityEngine.Component component in this.m_MenuPanel.transform)
      UnityEngine.Object.Destroy((UnityEngine.Object) component.gameObject);
    this.m_DisplayRoot.gameObject.SetActive(false);
    if (this.m_OffscreenCamera)
      this.m_OffscreenCamera.StopStream();
    this.m_OffscreenCamera = (OffscreenCamera) null;
    // Resets the camera shift and retargets the camera on the cow before notifying the hex.
    OverworldCamera.Instance.m_RtsCamera.m_TargetShift = 0.0f;
    this.m_CurrentCow.SetCameraTarget(true);
    this.m_MiniHexInfo.OnHideLocationMenu();
  }

  public void ShutdownComplete()
  {
    this.m_FSM.enabled = false;
    if (this.m_ContinueFSM == null)
      return;
    this.m_ContinueFSM.Continue((object[]) null);
  }

  /// <summary>
  /// Skips the FSM shutdown event and the transition frame, and also closes an open item card
  /// before resuming the continuation.
  /// </summary>
  public void ShutdownSpectator()
  {
    this.Shutdown2();
    if (FTKUI.Instance.m_ItemCardDisplay.gameObject.activeInHierarchy)
      FTKUI.Instance.m_ItemCardDisplay.CloseImmediately();
    this.m_FSM.enabled = false;
    if (this.m_ContinueFSM == null)
      return;
    this.m_ContinueFSM.Continue((object[]) null);
  }

  /// <summary>
  /// Reuses existing portrait children, including inactive ones, in order, and instantiates more
  /// only when the list is longer. For example, 2 children and 3 players reuse both and create one,
  /// which the next call then reuses. Unused children stay hidden.
  /// </summary>
  private void FillPlayerPortraits(List<FTKPlayerID> nearbyPlayers)
  {
    this.m_PlayerPortraitRoot.gameObject.SetActive(true);
    uiEnemyEncounterPortrait[] componentsInChildren = this.m_PlayerPortraitRoot.GetComponentsInChildren<uiEnemyEncounterPortrait>(true);
    foreach (uiEnemyEncounterPortrait encounterPortrait in componentsInChildren)
      encounterPortrait.gameObject.SetActive(false);
    int num = 0;
    foreach (FTKPlayerID nearbyPlayer in nearbyPlayers)
    {
      uiEnemyEncounterPortrait encounterPortrait;
      if (num < componentsInChildren.Length)
      {
        encounterPortrait = componentsInChildren[num];
        ++num;
      }
      else
      {
        encounterPortrait = UnityEngine.Object.Instantiate<uiEnemyEncounterPortrait>(this.m_PortraitPrefab);
        encounterPortrait.transform.SetParent(this.m_PlayerPortraitRoot);
        encounterPortrait.transform.localScale = Vector3.one;
      }
      encounterPortrait.Initialize(nearbyPlayer);
    }
  }

  /// <summary>
  /// Same reuse scheme as FillPlayerPortraits, keyed by enemy ID strings, where None strings act as
  /// placeholders.
  /// </summary>
  private void FillEnemyPortraits(List<string> _enemyList)
  {
    this.m_EnemyPortraitRoot.gameObject.SetActive(true);
    uiEnemyEncounterPortrait[] componentsInChildren = this.m_EnemyPortraitRoot.GetComponentsInChildren<uiEnemyEncounterPortrait>(true);
    foreach (uiEnemyEncounterPortrait encounterPortrait in componentsInChildren)
      encounterPortrait.gameObject.SetActive(false);
    int num = 0;
    foreach (string _enemy in _enemyList)
    {
      uiEnemyEncounterPortrait encounterPortrait;
      if (num < componentsInChildren.Length)
      {
        encounterPortrait = componentsInChildren[num];
        ++num;
      }
      else
      {
        encounterPortrait = UnityEngine.Object.Instantiate<uiEnemyEncounterPortrait>(this.m_PortraitPrefab);
        encounterPortrait.transform.SetParent(this.m_EnemyPortraitRoot);
        encounterPortrait.transform.localScale = Vector3.one;
      }
      encounterPortrait.Initialize(_enemy);
    }
  }

  /// <summary>
  /// Plays a sound, waits to the end of the frame, then snaps the transform to its recorded rest
  /// position and runs the callback. There is no interpolation.
  /// </summary>
  private IEnumerator SlideIn(Transform _trans, uiLocationMenuDisplay.TransitionCompleteFunc _comFunc)
  {
    AudioManager.Instance.AudioEvent("Play_gui_ex_text_dsplay", (GameObject) null);
    yield return new WaitForEndOfFrame();
    _trans.transform.localPosition = this.m_MenuStartPositions[_trans];
    if (_comFunc != null)
      _comFunc();
  }

  /// <summary>
  /// Only delays one frame before the callback; the transform's position is not touched.
  /// </summary>
  private IEnumerator SlideOut(Transform _trans, uiLocationMenuDisplay.TransitionCompleteFunc _comFunc)
  {
    yield return new WaitForEndOfFrame();
    if (_comFunc != null)
      _comFunc();
  }

  public void ForceEndTurn()
  {
    FTKHub.Instance.EndTurn();
  }

  /// <summary>
  /// Unlike HideWithoutDisabling, this also deactivates the root, so IsShowing reports false.
  /// </summary>
  public void HideTemporarily()
  {
    this.FadeOut(true);
  }

  public void HideWithoutDisabling()
  {
    this.FadeOut(false);
  }

  public void Reshow()
  {
    this.StartCoroutine(this.FadeIn());
  }

  /// <summary>
  /// Instant: alpha and interactivity switch off in the same call, with no coroutine.
  /// </summary>
  private void FadeOut(bool _disableRoot)
  {
    this.m_CanvasGroup.interactable = false;
    this.m_CanvasGroup.alpha = 0.0f;
    if (!_disableRoot)
      return;
    this.m_DisplayRoot.gameObject.SetActive(false);
  }

  private IEnumerator FadeIn()
  {
    this.m_DisplayRoot.gameObject.SetActive(true);
    // The loop runs for m_FadeTime, but progress is measured against m_TransitionTime. With both
    // at 0.5, after 0.25s the value is 1 - 0.25/0.5 = 0.5 before it goes through the slide curve.
    float stopTime = Time.time + this.m_FadeTime;
    while (Time.time < stopTime)
    {
      float alpha = Mathf.Clamp01(1f - (stopTime - Time.time) / this.m_TransitionTime);
      this.m_CanvasGroup.alpha = Mathf.Lerp(0.0f, 1f, this.m_SlideCurve.Evaluate(alpha));
      yield return null;
    }
    // Forces the final state, since the last loop frame can stop short of 1.
    this.m_CanvasGroup.alpha = 1f;
    this.m_CanvasGroup.interactable = true;
  }

  public void OnMoreInfo()
  {
    // Ignored for hexes without more info, matching the button's visibility in Show2.
    if (!this.m_MiniHexInfo.HasMoreInfo)
      return;
    FTKHelp.Encyclopedia.Instance.ShowDirect(this.m_MiniHexInfo.GetMoreInfoString(), null);
  }

  public void ZoomInFinished()
  {
    if (this.m_MiniHexInfo is MiniHexDungeon)
    {
      MiniHexDungeon miniHexDungeon = this.m_MiniHexInfo as MiniHexDungeon;
      // Locked dungeons get no tutorial; non-dungeon, non-sanctum hexes get none either.
      if (miniHexDungeon.m_Locked)
        return;
      FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.Dungeon, false, true);
    }
    else
    {
      if (!(this.m_MiniHexInfo is MiniHexSanctum))
        return;
      FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.Sanctum, false, true);
    }
  }

  private void Update()
  {
    // Acts only while this menu holds input focus and the Inventory button is pressed this frame.
    if (!this.m_InputFocus.m_HasInputFocus || !this.m_InputFocus.GetButtonDown("Inventory"))
      return;
    // With the inventory already open, the button moves focus into its current category instead of
    // closing it.
    if (uiPlayerInventory.Instance.m_IsShowing)
      uiPlayerInventory.Instance.SetCategoryInputFocus(uiPlayerInventory.Instance.m_CurrentCatageory);
    else
      this.StartCoroutine(this.m_CurrentCow.InventoryToggleSequence(true));
  }

  /// <summary>
  /// Callback run once a one-frame SlideIn or SlideOut finishes.
  /// </summary>
  private delegate void TransitionCompleteFunc();
}
