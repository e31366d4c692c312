/*
 * Runs the overworld encounter menu shown when the current character reaches a point of interest,
 * or the revival menu when a downed player shares the hex. EnableMenu or EnableMenuRevival shows
 * the main panel and calls InitializeMenu. InitializeMenu plays entry audio, takes an offscreen
 * camera to render the target into m_PoiImage, and calls MenuRefresh. MenuRefresh picks one
 * subpanel mode from the hex type; each mode shows its panel, has it build its menu, and stores
 * that panel's ambient sound in m_ActualEncounterAmbient. LeaveOrEndTurn picks the next FSM event
 * and passes m_ContinueFSM to the character's EncounterFinish, while DisableMenu stops the render
 * stream and closes the active subpanel.
 */
using GridEditor;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One reward option: a choose type, an amount, and an item that is used only by the item-based
/// types.
/// </summary>
public class MultiChoose
{
    public ChooseType m_Choose;
    public int m_Value;
    public FTK_itembase.ID m_Item;

    public MultiChoose(ChooseType _t, int _v, FTK_itembase.ID _i = FTK_itembase.ID.None)
    {
        m_Choose = _t;
        m_Value = _v;
        m_Item = _i;
    }

    /// <summary>
    /// Packs the choice as {type, value, item}, the same order UseChooseRewardMenu builds for a
    /// single choice, and passes it to the choose-reward menu's continuation through SetObject.
    /// </summary>
    public void OnChoose(CharacterOverworld _cow)
    {
        object[] o = { m_Choose, m_Value, m_Item};
        FTKUI.Instance.m_ChooseRewardMenu.m_ContinueFSM.SetObject(o);
    }

    /// <summary>
    /// Life, Chaos, Scourge and Lore format m_Value into a localized template. Item gives, for
    /// m_Value 2, "+2 " followed by the item's display name. EquipItemCombat and LaunchBoatItem
    /// show only the item name and ignore m_Value. Any other type falls through to the fallback
    /// text.
    /// </summary>
    public string GetDisplay()
    {
        switch (m_Choose)
        {
            case ChooseType.Life:
                return string.Format(FTKHub.Localized<Google2u.TextMenu>("STR_rewardLife"), m_Value);
            case ChooseType.Chaos:
                return string.Format(FTKHub.Localized<Google2u.TextMenu>("STR_rewardChaos"), m_Value);
            case ChooseType.Scourge:
                return string.Format(FTKHub.Localized<Google2u.TextMenu>("STR_rewardScourge"), m_Value);
            case ChooseType.Lore:
                return string.Format(FTKHub.Localized<Google2u.TextMenu>("STR_rewardLore"), m_Value);
            case ChooseType.Item:
                return "+" + m_Value.ToString() + " " + FTKHub.Instance.GetItemDisplayName(m_Item);
            case ChooseType.EquipItemCombat:
            case ChooseType.LaunchBoatItem:
                return  FTKHub.Instance.GetItemDisplayName(m_Item);
        }
        return "unknown choose type";
    }
}

public class uiEncounterMenu : MonoBehaviour, uiWorldSpaceZoom.IWorldSpaceZoom
{
    /// <summary>
    /// Set true in InitializeMenu before the panel visibility is decided, and false at the start of
    /// DisableMenu.
    /// </summary>
    public bool m_MenuOn = false;

    public GameObject m_MainPanel;
    public GameObject m_SubPanels;
    public GameObject m_MenuPanel;
    public RectTransform m_SlotAndPanelRoot;

    public uiEncounterSlots m_SlotPanel;

    public GameObject m_EnemyLevelRoot;
    public Text m_EnemyLevel;
    public Button m_MoreInfoButton;
    public GameObject m_MultipleEnemies;
    public GameObject m_NoFocus;

    /// <summary>
    /// Closed in MenuRefresh and DisableMenu. DisplayLeaveOrEndTurnMessage, DisplayReturnMessage,
    /// both UseChooseRewardMenu overloads and ZoomInFinished use it without a null check, so a
    /// subpanel must be active when they run.
    /// </summary>
    [NonSerialized]
    public SubPanelBaseBase m_ActiveSubPanel;
    [NonSerialized]
    public MiniHexInfo m_ThisMiniHex;

    public SubPanelBaseBase.ButtonInfo[] m_DefaultButtons;

    public Text m_PoiName;
    public Text m_FlavorPopup;
    public Text m_LoreDescription;
    public Text m_WarningPopup;

    public Transform m_PlayerPortraitRoot;
    public Transform m_EnemyPortraitRoot;
    public uiEnemyEncounterPortrait m_PortraitPrefab;
    
    public RectTransform m_CostRoot;
    public Text m_Cost;
    public RawImage m_PoiImage;

    public uiEnemyPoiMenu m_EnemyPanel;
    public uiDeadAdventurerPoiMenu m_DeadAdventurerPanel;
    public uiRevivalMenu m_RevivalPanel;
    public uiWishingWellMenu m_WishingWellPanel;
    public uiSkillTestMenu m_SkillTestPanel;
    public uiServiceMenu m_ServicePanel;
    public uiCarnivalMenu m_CarnivalMenu;
    public uiGambleDenMenu m_GambleDenMenu;
    public uiWorldSpaceZoom m_WorldSpaceZoom;

    /// <summary>
    /// Fallback ambient, used when the chosen mode panel supplies no sound or one with event ID 0.
    /// </summary>
    public AkEventID m_EncounterAmbient = new AkEventID();
    /// <summary>
    /// Taken in InitializeMenu and released in DisableMenu. If it is still set when InitializeMenu
    /// runs, an error is logged and the reference is overwritten.
    /// </summary>
    OffscreenCamera m_OffscreenCamera;
    public PlayMakerFSM m_MenuFSM;
    bool m_IsRevival = false;

    /// <summary>
    /// The ambient actually played. It is reset before MenuRefresh, filled by a Set*Mode method,
    /// and replaced by m_EncounterAmbient if it is still empty.
    /// </summary>
    AkEventID m_ActualEncounterAmbient = null;

    [NonSerialized]
    public ContinueFSM m_ContinueFSM = null;  // when the encounter is over, continue this

    /// <summary>
    /// Invoker handed back by the FTKEventManager constructor. LeaveOrEndTurn uses it to fire
    /// "afterclose".
    /// </summary>
    FTKEventManager.DCallEventsByName m_CallEventsByName = null;

    public FTKEventManager m_Events;

    void Awake()
    {
        // Registers "afterclose" as the only event name. The out parameter supplies the delegate
        // that fires it.
        m_Events = new FTKEventManager(new List<string> { "afterclose" }, out m_CallEventsByName);

        // start with all subpanels disabled for convenience so instead of calling SetActive(false) by hand
        // we can just check for inactive subpanels that have been left on in the editor
        foreach(Transform t in m_SubPanels.transform)
        {
            t.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sets up the menu for the current character's hex. The non-revival path reads m_ThisMiniHex
    /// for sound, the camera target and MenuRefresh, so that hex must have a POI. The revival path
    /// needs a player in the hex who is waiting to respawn.
    /// </summary>
    public void InitializeMenu(bool _revival)
    {
        CharacterOverworld thisCow = GameLogic.Instance.GetCurrentCOW();

        m_IsRevival = _revival;
        m_ThisMiniHex = thisCow._HexLand.m_POI;

        bool tutorialRadiusDisplay = false;
        bool tutorialRadiusEnemyShip = false;
        
        // Tutorial flashers apply only outside revival. The radius flasher is for Enemy and
        // EnemyCamp hexes. The enemy-ship flasher is checked only when the radius flasher is not
        // shown, and only for a camp whose IsBoat is true.
        if ( !_revival && m_ThisMiniHex )
        {
            tutorialRadiusDisplay = FTKHelp.FTKTutorial.Instance.WillShowFlasher(FTKHelp.FTKTutorial.Type.Radius) && 
                (m_ThisMiniHex.m_MiniHexType == MiniHexInfo.MiniHexType.Enemy || m_ThisMiniHex.m_MiniHexType == MiniHexInfo.MiniHexType.EnemyCamp);
            if (!tutorialRadiusDisplay)
            {
                tutorialRadiusEnemyShip = FTKHelp.FTKTutorial.Instance.WillShowFlasher(FTKHelp.FTKTutorial.Type.EnemyShip) && m_ThisMiniHex.m_MiniHexType == MiniHexInfo.MiniHexType.EnemyCamp 
                    && ((MiniHexEnemyCamp)m_ThisMiniHex).IsBoat();
            }
        }

        if (m_ThisMiniHex != null)
        {
            // A kraken head cancels the radius flasher. The enemy-ship flag keeps whatever value
            // it was given above.
            if (m_ThisMiniHex.m_MiniHexType == MiniHexInfo.MiniHexType.Enemy || m_ThisMiniHex.m_MiniHexType == MiniHexInfo.MiniHexType.EnemyCamp)
            {
                MiniHexEnemy e = (MiniHexEnemy)m_ThisMiniHex;
                if (e.m_EnemyType == FTK_enemyCombat.ID.krakenHead.ToString())
                {
                    tutorialRadiusDisplay = false;
                }
            }
        }

        // this is APPROXIMATELY when the menu is turned on
        m_MenuOn = true;

        // While a flasher is showing, the main panel stays hidden. ResumeAfterRadiusFlasher turns
        // it back on.
        if (!tutorialRadiusDisplay && !tutorialRadiusEnemyShip)
        {
            m_MainPanel.gameObject.SetActive(true);
        }
        else
        {
            m_MainPanel.gameObject.SetActive(false);
        }

        m_MoreInfoButton.gameObject.SetActive(false);
        m_CostRoot.gameObject.SetActive(false);

        m_EnemyLevelRoot.gameObject.SetActive(false);  // these can be re-activated based on click data

        // sound
        if ( !_revival )
        {
            // A mini encounter is first marked as known. Its entry sound is chosen in this order:
            // its database event if the ID is nonzero, then the sea sound on water, then the
            // generic sound.
            if (m_ThisMiniHex is MiniEncounter)
            {
                MiniEncounter me = (MiniEncounter)m_ThisMiniHex;
                if (!me.m_Known)
                    me.SetAsKnown();

                MiniEncounter miniEncounter = (MiniEncounter)m_ThisMiniHex;
                if (miniEncounter.GetDBEntry().m_EnterPoiEvent.m_EventID != 0)
                {
                    AudioManager.Instance.AudioEvent(miniEncounter.GetDBEntry().m_EnterPoiEvent);
                }
                else if (miniEncounter.m_HexLand.IsWater())
                {
                    AudioManager.Instance.AudioEvent("Play_sfx_ship_sea_encounter");
                }
                else
                {
                    AudioManager.Instance.AudioEvent("Play_gui_ex_poi_mini_encounter");
                }
            }
            else
            {
                // Other POIs use the same order, starting from the hex's own enter sound event.
                if (m_ThisMiniHex.m_EnterSoundEvent.m_EventID != 0)
                {
                    AudioManager.Instance.AudioEvent(m_ThisMiniHex.m_EnterSoundEvent.m_EventID);
                }
                else if (m_ThisMiniHex.m_HexLand.IsWater())
                {
                    AudioManager.Instance.AudioEvent("Play_sfx_ship_sea_encounter");
                }
                else
                {
                    AudioManager.Instance.AudioEvent("Play_gui_ex_poi_mini_encounter");
                }
            }

            m_ThisMiniHex.m_FollowHelper.SetCameraTarget(true);
        }
        else
        {
            AudioManager.Instance.AudioEvent("Play_gui_ex_poi_revival_menu");
        }

        if (m_OffscreenCamera != null)
        {
            Debug.LogError("Error: previous OffscreenCamera not released");
        }

        // The render size is the image rect size times the AA factor. The width is cast to int
        // before the multiply, so a 400.7 x 300 rect with factor 2 requests 800 x 600.
        m_OffscreenCamera = OffscreenCamManager.Instance.GetOSC("Encounter", (int)m_PoiImage.rectTransform.rect.width * FTKHub.Instance.m_OffscreenAA, (int)m_PoiImage.rectTransform.rect.height * FTKHub.Instance.m_OffscreenAA);

        if (!_revival)
            m_OffscreenCamera.SetTargetObject(m_ThisMiniHex, "EncounterCam", CharacterEventListener.DisplayLayer.Encounter);
        else
        {
            CharacterOverworld downedDude = null;

            // Targets the first player in the hex who is waiting to respawn. If there is none,
            // downedDude stays null when SetTargetObject reads m_Avatar.
            foreach (CharacterOverworld cow in thisCow.m_HexLand.m_PlayersInHex)
            {
                if (cow.m_WaitForRespawn)
                {
                    downedDude = cow;
                    break;
                }
            }
            m_OffscreenCamera.SetTargetObject(downedDude.m_Avatar, "EncounterCam", CharacterEventListener.DisplayLayer.Encounter, 0, false);
        }

        m_PoiImage.texture = m_OffscreenCamera.StartRenderStream(m_PoiImage);

        // Wisp enemies get the portal material. Every other case sets the material to null, so a
        // wisp material from an earlier encounter is not kept.
        if (m_ThisMiniHex != null && (m_ThisMiniHex.m_MiniHexType == MiniHexInfo.MiniHexType.Enemy || m_ThisMiniHex.m_MiniHexType == MiniHexInfo.MiniHexType.EnemyCamp))
        {
            MiniHexEnemy mhe = (MiniHexEnemy)m_ThisMiniHex;

            if ( FTK_enemyCombat.GetEnum(mhe.m_EnemyCombat.m_ID) == FTK_enemyCombat.ID.wispA || FTK_enemyCombat.GetEnum(mhe.m_EnemyCombat.m_ID) == FTK_enemyCombat.ID.wispB)
                m_PoiImage.material = uiLocationMenuDisplay.Instance.m_PortalPortraitMaterial;
            else
                m_PoiImage.material = null;
        }
        else
            m_PoiImage.material = null;

        m_ActualEncounterAmbient = null;  // start null, unless a special menu uses something different

        MenuRefresh(_revival);

        // When a flasher is shown, the zoom, vibration and ambient are deferred to
        // ResumeAfterRadiusFlasher through the tutorial's continuation.
        if (tutorialRadiusDisplay || tutorialRadiusEnemyShip)
        {
            FTKHelp.FTKTutorial.Instance.ResumeAfterNextFlasher(new ContinueFSM(ResumeAfterRadiusFlasher));
        }
        else
        {
            m_WorldSpaceZoom.StartZoom(null, uiWorldSpaceZoom.VerticalPos.High, false);

            if (thisCow.IsOwner)
            {
                thisCow.Vibrate();
            }

            // This check comes after MenuRefresh because the mode methods called from there set
            // m_ActualEncounterAmbient.
            if (m_ActualEncounterAmbient == null || m_ActualEncounterAmbient.m_EventID == 0)
                m_ActualEncounterAmbient = m_EncounterAmbient;

            AudioManager.Instance.AudioEvent(m_ActualEncounterAmbient.m_EventID);
        }
    }

    /// <summary>
    /// Repeats the post-refresh steps InitializeMenu skipped while the tutorial flasher was up:
    /// show the panel, zoom, vibrate for the owner, and play the ambient.
    /// </summary>
    public void ResumeAfterRadiusFlasher()
    {
        m_MainPanel.gameObject.SetActive(true);

        m_WorldSpaceZoom.StartZoom(null, uiWorldSpaceZoom.VerticalPos.High, false);

        CharacterOverworld thisCow = GameLogic.Instance.GetCurrentCOW();

        if (thisCow.IsOwner)
        {
            thisCow.Vibrate();
        }

        if (m_ActualEncounterAmbient == null || m_ActualEncounterAmbient.m_EventID == 0)
            m_ActualEncounterAmbient = m_EncounterAmbient;

        AudioManager.Instance.AudioEvent(m_ActualEncounterAmbient.m_EventID);
    }

    /// <summary>
    /// Closes any current subpanel, resets the popups to flavor text shown and warning hidden, then
    /// fills the texts for revival or for the POI. It finishes by updating the current character's
    /// HUD.
    /// </summary>
    public void MenuRefresh(bool _revival)
    {
        if (m_ActiveSubPanel)
            m_ActiveSubPanel.Close();

        m_FlavorPopup.gameObject.SetActive(true);
        m_WarningPopup.gameObject.SetActive(false);

        if (_revival)
        {
            m_LoreDescription.text = string.Empty;
            m_PoiName.text = FTKHub.Localized<Google2u.TextMisc>("STR_ReviveMenuTitle");
            m_PoiName.color = Color.white;

            // In permadeath the warning popup takes the flavor popup's place.
            if ( GameFlow.Instance.IsPermaDeath )
            {
                m_FlavorPopup.gameObject.SetActive(false);
                m_WarningPopup.gameObject.SetActive(true);

                m_WarningPopup.text = FTKHub.Localized<Google2u.TextMisc>("STR_emptyLifePoolWarning");
            }
            else
            {
                m_FlavorPopup.text = FTKHub.Localized<Google2u.TextMisc>("STR_ReviveMessage");
            }

            // Only the revival path activates the subpanel container here.
            m_SubPanels.gameObject.SetActive(true);
            SetRevivalMode();
        }
        else
        {
            MiniHexInfo.MenuPOIDisplayValues vals = m_ThisMiniHex.GetMenuDisplayValues();

            m_PoiName.text = vals.m_Title;
            m_PoiName.color = vals.m_TitleColor;
            m_FlavorPopup.text = vals.m_Top;
           
            m_LoreDescription.text = vals.m_Bottom;

            SetMenuPanelMode();

        }
        GameLogic.Instance.GetCurrentCOW().m_UIPlayMainHud.UpdateHud();
    }

    /// <summary>
    /// Reuses the portrait components already under the root, including inactive ones, and hides
    /// them all first. The counter advances only when a portrait is reused, so with 2 existing
    /// portraits and 3 players, two are reused and one is instantiated. New ones stay under the
    /// root and can be reused on the next call.
    /// </summary>
    public void FillPlayerPortraits(List<FTKPlayerID> nearbyPlayers)
    {
        m_PlayerPortraitRoot.gameObject.SetActive(true);

        uiEnemyEncounterPortrait[] portraits = m_PlayerPortraitRoot.GetComponentsInChildren<uiEnemyEncounterPortrait>(true);

        foreach (uiEnemyEncounterPortrait p in portraits)
            p.gameObject.SetActive(false);

        int i = 0;
        foreach(FTKPlayerID playerID in nearbyPlayers)
        {
            uiEnemyEncounterPortrait currPortrait;
            if (i < portraits.Length)
            {
                currPortrait = portraits[i];
                i++;
            }
            else
            {
                currPortrait = Instantiate(m_PortraitPrefab);

                currPortrait.transform.SetParent(m_PlayerPortraitRoot);
                currPortrait.transform.localScale = Vector3.one;
            }

            currPortrait.Initialize(playerID);
        }
    }

    /// <summary>
    /// Same reuse and instantiate scheme as FillPlayerPortraits, keyed by enemy identifier strings.
    /// </summary>
    public void FillEnemyPortraits(List<string> _enemyList)
    {
        m_EnemyPortraitRoot.gameObject.SetActive(true);

        uiEnemyEncounterPortrait[] portraits = m_EnemyPortraitRoot.GetComponentsInChildren<uiEnemyEncounterPortrait>(true);

        foreach (uiEnemyEncounterPortrait p in portraits)
            p.gameObject.SetActive(false);

        int i = 0;
        foreach (string s in _enemyList)
        {
            uiEnemyEncounterPortrait currPortrait;
            if (i < portraits.Length)
            {
                currPortrait = portraits[i];
                i++;
            }
            else
            {
                currPortrait = Instantiate(m_PortraitPrefab);

                currPortrait.transform.SetParent(m_EnemyPortraitRoot);
                currPortrait.transform.localScale = Vector3.one;
            }

            currPortrait.Initialize(s);
        }
    }

    /// <summary>
    /// Hides the slot panel and both portrait roots, then opens at most one subpanel by hex type.
    /// For mini encounters, the wishing well is checked first. Skill-test entries come next, with
    /// the Dark Carnival and Gambling Den given their own menus. Service or collect entries come
    /// last. Any other mini encounter, and any other hex type, opens no panel.
    /// </summary>
    void SetMenuPanelMode()
	{
        m_LoreDescription.gameObject.SetActive(true);
        m_FlavorPopup.gameObject.SetActive(true);

        m_SlotPanel.gameObject.SetActive(false);

        m_PlayerPortraitRoot.gameObject.SetActive(false);
        m_EnemyPortraitRoot.gameObject.SetActive(false);

        switch (m_ThisMiniHex.m_MiniHexType)
        {
            default:
                break;
            case MiniHexInfo.MiniHexType.Enemy:
                {
                    SetEnemyMode();
                    break;
                }
            case MiniHexInfo.MiniHexType.EnemyCamp:
                {
                    SetEnemyMode();
                    break;
                }
            case MiniHexInfo.MiniHexType.DeadAdventurer:
                {
                    SetDeadAdventurerMode();
                    break;
                }
            case MiniHexInfo.MiniHexType.MiniEncounter:
                {
                    MiniEncounter me = (MiniEncounter)m_ThisMiniHex;
                    FTK_miniEncounter miniEncounter = FTK_miniEncounterDB.GetDB().GetEntry(me.m_Type);

                    if (me.m_Type == FTK_miniEncounter.ID.WishingWell)
                    {
                        SetWishingWellMode();
                        break;
                    }
                    else if (miniEncounter.m_TestSkill)
                    {
                        switch ( me.m_Type )
                        {
                            case FTK_miniEncounter.ID.DarkCarnival:
                                SetCarnivalMode();
                                break;
                            case FTK_miniEncounter.ID.GamblingDen:
                                SetGambleDenMode();
                                break;
                            default:
                                SetSkillTestMode();
                                break;
                        }
                        
                        break;
                    }
                    else if (miniEncounter.m_Service || miniEncounter.m_Collect)
                    {
                        SetServiceMode();
                        break;
                    }

                    break;

                }
        }

        // Forces the layout to rebuild now, so the root's size reflects the panel that was just
        // activated.
        LayoutRebuilder.ForceRebuildLayoutImmediate(m_SlotAndPanelRoot);
	}

    /// <summary>
    /// Each Set*Mode method follows the same steps: activate the panel, let it build its menu with
    /// this as the owner, and take its ambient sound.
    /// </summary>
    void SetEnemyMode()
	{
		m_EnemyPanel.gameObject.SetActive(true);
        m_EnemyPanel.GenerateMenu(this);

        m_ActualEncounterAmbient = m_EnemyPanel.m_EncounterSound;
	}

    void SetDeadAdventurerMode()
    {
        m_DeadAdventurerPanel.gameObject.SetActive(true);
        m_DeadAdventurerPanel.GenerateMenu(this);

        m_ActualEncounterAmbient = m_DeadAdventurerPanel.m_EncounterSound;
    }

    void SetWishingWellMode()
	{
		m_WishingWellPanel.gameObject.SetActive(true);
        m_WishingWellPanel.GenerateMenu(this);

        m_ActualEncounterAmbient = m_WishingWellPanel.m_EncounterSound;
	}

    /// <summary>
    /// Called from MenuRefresh on the revival path rather than from SetMenuPanelMode.
    /// </summary>
    void SetRevivalMode()
	{
		m_RevivalPanel.gameObject.SetActive(true);
        m_RevivalPanel.GenerateMenu(this);

        m_ActualEncounterAmbient = m_RevivalPanel.m_EncounterSound;
	}

    void SetSkillTestMode()
	{
		m_SkillTestPanel.gameObject.SetActive(true);
        m_SkillTestPanel.GenerateMenu(this);

        m_ActualEncounterAmbient = m_SkillTestPanel.m_EncounterSound;
	}
	
	private void SetServiceMode()
    {
        m_ServicePanel.gameObject.SetActive(true);
        m_ServicePanel.GenerateMenu(this);

        m_ActualEncounterAmbient = m_ServicePanel.m_EncounterSound;
	}

    void SetCarnivalMode()
    {
        m_CarnivalMenu.gameObject.SetActive(true);
        m_CarnivalMenu.GenerateMenu(this);

        m_ActualEncounterAmbient = m_CarnivalMenu.m_EncounterSound;
    }

    void SetGambleDenMode()
    {
        m_GambleDenMenu.gameObject.SetActive(true);
        m_GambleDenMenu.GenerateMenu(this);

        m_ActualEncounterAmbient = m_GambleDenMenu.m_EncounterSound;
    }

	/// <summary>
	/// Shows a global message whose continuation is LeaveOrEndTurn after _delay. The subpanel's
	/// finished event is sent right away, not after the message.
	/// </summary>
	public void DisplayLeaveOrEndTurnMessage(string _message, float _delay)
	{
        uiActionPointLabel.Instance.Hide();
        FTKUI.Instance.EnableGlobalMessage(_message, new ContinueFSM(LeaveOrEndTurn), _delay, FTKInput.InputMode.InGameUI, true, false);
        m_ActiveSubPanel.SendSubPanelFinishedEvent();
    }

    /// <summary>
    /// The continuation sends "initialize" to the menu FSM, so closing the message goes back into
    /// the menu instead of leaving.
    /// </summary>
    public void DisplayReturnMessage(string _message)
	{
		FTKUI.Instance.EnableGlobalMessage(_message, new ContinueFSM(m_MenuFSM.Fsm, "initialize"), 0.0f, FTKInput.InputMode.InGameUI, true, false);
        m_ActiveSubPanel.SendSubPanelFinishedEvent();
    }

	/// <summary>
	/// Shows the main panel before InitializeMenu. InitializeMenu may hide it again if a tutorial
	/// flasher is pending.
	/// </summary>
	public void EnableMenu() 
	{
        m_MainPanel.gameObject.SetActive(true);				
		InitializeMenu(false);
	}

	public void EnableMenuRevival() 
	{
        m_MainPanel.gameObject.SetActive(true);				
		InitializeMenu(true);
	}

	/// <summary>
	/// Clears paths and continues with "finishedPOI" directly. It skips the focus reset, the
	/// "afterclose" event and EncounterFinish that LeaveOrEndTurn performs.
	/// </summary>
	public void EndTurn()
	{
        Movement.Instance.ClearAllPaths();
        m_ContinueFSM.Continue("finishedPOI");
	}

    /// <summary>
    /// Picks the event that m_ContinueFSM will fire. A character waiting to respawn, or one with 0
    /// action points while auto end turn is on, gets "finishedPOI" and its paths cleared; with 2
    /// points, or with auto end turn off, it gets "continueMove". The code then resets spent focus,
    /// fires "afterclose", and hands m_ContinueFSM to EncounterFinish.
    /// </summary>
    public void LeaveOrEndTurn()
	{
        uiActionPointLabel.Instance.Hide();

        CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();

        OverworldCamera.Instance.m_RtsCamera.m_TargetShift = 0.0f;

        string eventName;

        if (cow.m_WaitForRespawn || (cow.m_CharacterStats.m_ActionPoints == 0 && GameFlow.Instance.m_AutoEndTurnOverworld))
        {
            eventName = "finishedPOI";
            Movement.Instance.ClearAllPaths();
        }
        else
        {
            eventName = "continueMove";
        }

        m_ContinueFSM.SetEvent(eventName);

        cow.m_CharacterStats.ResetSpentFocus(true);

        m_CallEventsByName.Invoke("afterclose", null);

        cow.EncounterFinish(true, false, false, m_ContinueFSM);
	}

    /// <summary>
    /// Reads m_ThisMiniHex's exit sound without a null check, so it expects a POI hex. The
    /// subpanel's zoom flag and the camera shift are reset before Close.
    /// </summary>
    public void DisableMenu()
    {
        m_MenuOn = false;
        uiToolTipFocusable.gCanFocus = false;

        if (m_ThisMiniHex.m_ExitSoundEvent.m_EventID != 0)
            AudioManager.Instance.AudioEvent(m_ThisMiniHex.m_ExitSoundEvent.m_EventID);

        if (m_ActiveSubPanel)
        {
            m_ActiveSubPanel.m_ZoomFinished = false;
            OverworldCamera.Instance.m_RtsCamera.m_TargetShift = 0.0f;
            m_ActiveSubPanel.Close();
            m_ActiveSubPanel = null;
        }

        // Releasing the stream here keeps the next InitializeMenu from logging the unreleased
        // camera error.
        if ( m_OffscreenCamera )
        {
            m_OffscreenCamera.StopStream();
            m_OffscreenCamera = null;
        }

        uiCanvasGroupHideDuringSlot.SetAlpha(1.0f);

        m_MainPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sends the finished event, then resolves the reward set. A set with exactly one choice is
    /// applied immediately. Zero or several choices go to a coordinated choose message that calls
    /// ChooseRewardComplete. Either path continues with LeaveOrEndTurn, and the menu is hidden at
    /// once.
    /// </summary>
    public void UseChooseRewardMenu(FTK_chooseReward.ID _chooseId, CharacterOverworld _cow)
    {
        m_ActiveSubPanel.SendSubPanelFinishedEvent();
        
        List<MultiChoose> chooses = FTK_chooseRewardDB.Get(_chooseId).GetChoices();
       
        if (chooses.Count == 1)
        {
            object[] o = { chooses[0].m_Choose, chooses[0].m_Value, chooses[0].m_Item };
            uiChooseRewardMenu.AcceptChooseReward(o, new ContinueFSM(LeaveOrEndTurn));
        }
        else
        {
            MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(ChooseRewardComplete), MessageCoordinator.MessageType.ChooseReward, new object[] { (FTKHub.Localized<Google2u.TextMenu>("STR_Choose")), _chooseId });
        }

        HideMenu();
    }

    /// <summary>
    /// Receives the selected choice from the coordinated message and applies it, continuing with
    /// LeaveOrEndTurn.
    /// </summary>
    void ChooseRewardComplete(object _v)
    {
        uiChooseRewardMenu.AcceptChooseReward(_v, new ContinueFSM(LeaveOrEndTurn));
    }

    /// <summary>
    /// Opens the choose-reward menu for a reward category instead of a database set, with the same
    /// finish, continue and hide steps.
    /// </summary>
    public void UseChooseRewardMenu(string _title, uiChooseRewardMenu.RewardType _type, CharacterOverworld _cow)
    {
        m_ActiveSubPanel.SendSubPanelFinishedEvent();
        FTKUI.Instance.EnableChooseRewardMenu(_title, _type, _cow, true, new ContinueFSM(LeaveOrEndTurn));
        HideMenu();
    }

    /// <summary>
    /// Only hides the main panel. The camera stream and the subpanel are left for DisableMenu.
    /// </summary>
    public void HideMenu()
    {
        m_MainPanel.gameObject.SetActive(false);
    }

    public void ShowMoreInfo(string _title, string _body)
    {
        uiMoreInfoMenu.Instance.InitializeMessage(_title, true, _body, new ContinueFSM(), 0.1f);
    }

    /// <summary>
    /// Forwards to the subpanel. Then, for a mini encounter whose slot roll is set and allows
    /// focus, it shows the focus tutorial.
    /// </summary>
    public void ZoomInFinished()
    {
        m_ActiveSubPanel.ZoomInFinished();

        if (m_ThisMiniHex && m_ThisMiniHex.m_MiniHexType == MiniHexInfo.MiniHexType.MiniEncounter)
        {
            MiniEncounter me = (MiniEncounter)m_ThisMiniHex;
            FTK_slotOutput.ID so = me.GetDBEntry().m_SlotRoll;
            if (so != GridEditor.FTK_slotOutput.ID.None && FTK_slotOutputDB.Get(so).m_CanFocus == true )
            {
                FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.FocusEncounter, false, true);
            }
        }
    }

    //treasure chest stuff
    public void OpenOverworldTreasureChest(MiniEncounter _miniEncounter, FTKPlayerID _player, MiniEncounterMenuBase _menu)
    {
        // Runs as a coroutine because the sequence waits before resolving.
        StartCoroutine(OpenOverworldTreasureChestSequence(_miniEncounter, _player, _menu));
    }

    /// <summary>
    /// Chest types play their animation. An unidentified chest turns out to be a mimic when
    /// Random.value in [0,1) falls below the realm's chance; a chance of 0.1 gives about one in
    /// ten. The MimicWhisper skill announces itself and the chest is still collected. Non-chests
    /// also take the fight path. Both branches wait two seconds before applying the slot meaning.
    /// </summary>
    IEnumerator OpenOverworldTreasureChestSequence(MiniEncounter _miniEncounter, FTKPlayerID _player, MiniEncounterMenuBase _menu)
    {
        HideMenu();
        CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(_player);
        OverworldCamera.Instance.m_RtsCamera.m_TargetShift = 0.0f;
        
        // Values are read before the wait, while the encounter's state is current.
        FTK_realm.ID realm = _miniEncounter.m_HexLand.m_HexInfo.m_Realm;
        bool isIdentified = _miniEncounter.m_Identified;
        FTK_miniEncounter.ID miniencounterID = _miniEncounter.m_Type;

        _miniEncounter.m_FollowHelper.SetCameraTarget(true);
        bool collect = true;
        if (miniencounterID == FTK_miniEncounter.ID.TreasureChest || miniencounterID == FTK_miniEncounter.ID.TreasureChestWater || miniencounterID == FTK_miniEncounter.ID.TreasureChestClam)
        {
            _miniEncounter.RPCAllSelf("ActivateMiniEncounterAnimation", null);

            if (!isIdentified && UnityEngine.Random.value < GameDefinition.Instance.GetRealmProperties(realm).m_MimicChance)
            {
                if (cow.m_CharacterStats.m_CharacterSkills.m_MimicWhisper)
                {
                    cow.PlayCharacterAbilityEvent(FTKHub.Localized<Google2u.TextMisc>("STR_HudMimicWhisper"), "Play_exp_abi_counter_attack");
                }
                else
                {
                    collect = false;
                }
            }
        }
        else
        {
            collect = false;
            Debug.Log("Not a chest");
        }

        if (collect)
        {
            yield return new WaitForSeconds(2.0f);

            uiSlotLegend.SlotOutput output = new uiSlotLegend.SlotOutput();
            output.m_Meaning = FTK_slotOutputMeaning.ID.TreasureChest;

            Action callback = () =>
            {
                UseMiniEncounterCallBack(_miniEncounter, _player);
            };
            // Applies the treasure meaning. Its continuation uses the encounter with both flags
            // true through UseMiniEncounterCallBack.
            m_SlotPanel.ApplyOverWorldEventSlotOutputMeaning(_menu, _miniEncounter, output, FTKHub.Instance.GetCharacterOverworldByFID(_player), new ContinueFSM(callback));
        }
        else
        {
            yield return new WaitForSeconds(2.0f);

            uiSlotLegend.SlotOutput output = new uiSlotLegend.SlotOutput();
            output.m_Meaning = FTK_slotOutputMeaning.ID.Fight;
            // Applies the fight meaning with no continuation, then uses the encounter right away
            // with the first two flags false.
            m_SlotPanel.ApplyOverWorldEventSlotOutputMeaning(_menu, _miniEncounter, output, FTKHub.Instance.GetCharacterOverworldByFID(_player), null);

            _miniEncounter.UseMiniEncounter(_player, false, false, true);
        }

        // Sent after whichever branch ran, so it follows the two-second wait.
        _menu.SendSubPanelFinishedEvent();
    }

    /// <summary>
    /// Continuation for a collected chest. It passes true for the first two flags that the fight
    /// path sets to false.
    /// </summary>
    public void UseMiniEncounterCallBack(MiniEncounter _miniEncounter, FTKPlayerID _player)
    {
        _miniEncounter.UseMiniEncounter(_player, true, true, true);
    }
}
