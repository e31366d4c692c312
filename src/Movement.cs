/*
 * Turns mouse and controller input on the overworld hex map into three behaviours: a movement path
 * for the current character, a hex choice for an IPickHexClient, or free cursor browsing while
 * spectating. Update runs each frame and branches on m_PickingMode and m_Mode, then calls
 * UpdateHexPick, UpdateHexMove or UpdateHexSpectate. In movement, hovering builds a tentative path
 * in m_HexListPartial with HexLand.FindPath, cut to fit the action points that remain, and a click
 * commits it into m_HexList. TrackingPathFinished then copies the committed hexes into the
 * PlayMaker "Move Path" list and sends "mouseUp". Tracking must be started through StartTracking,
 * whose coroutine resets the path state, before any movement frame can use it.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using FTKHelp;

public class Movement : MonoBehaviour
{
    public float m_HexDistance;
    /// <summary>
    /// Current tracking state. Update, ClearHighLight, UpdatePOIWarning and the controller handlers
    /// all branch on it, and None stops per-frame tracking unless m_PickingMode is set.
    /// </summary>
    public TrackingMode m_Mode;
    /// <summary>
    /// Hex most recently hovered or picked. UpdatePOIWarning looks for it along the path, and
    /// TrackHexPickHover sets it back to idle before moving on to the next hex.
    /// </summary>
    public HexLand m_LastHex;
    /// <summary>
    /// The character's hex when tracking began. ClearHighLight winds the committed path back to
    /// this hex.
    /// </summary>
    public HexLand m_PathStart;
    /// <summary>
    /// End of the committed path. Every FindPath search for a new tentative path starts here, and a
    /// successful click moves it to the clicked hex.
    /// </summary>
    public HexLand m_LastAdded;
    /// <summary>
    /// Set at tracking start from whether the start hex is water.
    /// </summary>
    public bool m_IsWaterInPath;

    public AkEventID m_HexHighlightSound;
    public AkEventID m_HexSelectSound;

    /// <summary>
    /// Stick threshold that GetStickInput uses while the stick is at rest, so the first step after
    /// a release needs this much accumulated input.
    /// </summary>
    public float m_AxisInputThreshold = 1f;
    /// <summary>
    /// Stick threshold that GetStickInput uses after each step while the stick stays deflected,
    /// which controls the repeat rate.
    /// </summary>
    public float m_AxisInputThreshold2 = 1f;
    /// <summary>
    /// UI parent of the footstep markers. DrawWayPoint reuses its children and clones its first
    /// child when it needs more.
    /// </summary>
    public RectTransform m_FootStepRoot;
    [NonSerialized] public RectTransform m_FootStepPrefab;

    /// <summary>
    /// Height above the hex centre at which the cursor is placed, so it sits over the hex surface.
    /// </summary>
    public float m_CursorHexOffset = 0.2f;

    [NonSerialized] public CharacterOverworld m_CharacterOverworld;

    public HexPickingMode m_PickingMode;

    /// <summary>
    /// Action points at the start of tracking. DrawPath numbers the committed path against this
    /// value.
    /// </summary>
    public int m_ActionPoints;
    /// <summary>
    /// Action points left after the committed segments. A tentative path may hold at most this many
    /// hexes plus its starting hex.
    /// </summary>
    public int m_ActionPointsCurrent;

    /// <summary>
    /// Committed path. Element 0 is always the start hex, which DrawPath and SetFSMWalkPath skip.
    /// </summary>
    [NonSerialized] public List<HexLand> m_HexList = new List<HexLand>();
    /// <summary>
    /// Tentative path from m_LastAdded to the hovered or clicked hex. Element 0 is m_LastAdded.
    /// </summary>
    [NonSerialized] public List<HexLand> m_HexListPartial = new List<HexLand>();
    /// <summary>
    /// Hexes drawn as footstep markers by DrawWayPoint. TrackResetList, ClearAllPaths and
    /// TrackingPathFinished empty it.
    /// </summary>
    [NonSerialized] public List<HexLand> m_HexWayPoints = new List<HexLand>();

    /// <summary>
    /// Bit mask for the "MMland" layer, used by every hex raycast in this class.
    /// </summary>
    [NonSerialized] public int m_LayerMask;
    [NonSerialized] public PlayMakerFSM m_MovementFSM;

    HexLand m_StartHex;
    /// <summary>
    /// Tells FindPath whether the search begins on land, on a boat, on a tower or in an airship.
    /// Chosen once per tracking start.
    /// </summary>
    HexLand.PathFindingStartState m_PathStartState;

    /// <summary>
    /// Copy of the last path drawn in Commited mode, kept so that ClearAllPaths can set those hexes
    /// idle later.
    /// </summary>
    List<HexLand> m_LastHexPathList = new List<HexLand>();

    static Movement gMovement;

    /// <summary>
    /// Found lazily with FindObjectOfType on first access and then cached in gMovement.
    /// </summary>
    public static Movement Instance
    {
        get
        {
            if (gMovement == null)
            {
                gMovement = FindObjectOfType<Movement>();
            }
            return gMovement;
        }
    }

    /// <summary>
    /// Mode of the latest DrawPath call.
    /// </summary>
    [NonSerialized] public FTKHex.ActiveMode m_LastDrawPathMode;

    /// <summary>
    /// Mouse position seen on the previous check. A change counts as mouse activity, which takes
    /// priority over the thumbstick for that frame.
    /// </summary>
    Vector3 m_LastMousePos;

    /// <summary>
    /// Makes the next TrackMouse call treat the mouse as moved. TrackResetList also keeps the
    /// cursor hex when this is set.
    /// </summary>
    bool m_ForceReengageMouse;
    /// <summary>
    /// Makes the next TrackController call place the cursor again. TrackResetList also keeps the
    /// cursor hex when this is set.
    /// </summary>
    bool m_ForceReengageController;

    [NonSerialized] public HexLand m_CursorHex;

    /// <summary>
    /// Stick input summed over frames. GetStickInput clears it each time it takes a step.
    /// </summary>
    Vector2 m_AxisInput;
    /// <summary>
    /// Threshold currently in force, either m_AxisInputThreshold or m_AxisInputThreshold2.
    /// </summary>
    float m_AxisInputThresholdCur;

    [NonSerialized] public Transform m_CursorHexRenderer;
    [NonSerialized] public HexCursor m_HexCursor;
    public Transform m_CursorHexPrefab;

    public Color m_CursorHexBlockedColor;
    /// <summary>
    /// Tint read from the cursor material in Start, so that SetCursorHexColor can restore it after
    /// showing the blocked colour.
    /// </summary>
    Color m_CursorHexOriginalColor;

    /// <summary>
    /// While true, TrackCheckClickPath skips its handling of a click on the start hex and of
    /// right-clicks. Set for sneak destinations and hex picking, and cleared when either finishes.
    /// </summary>
    public bool m_LockedInput;
    /// <summary>
    /// Cooldown between map pings. Update counts it down and stops it at zero.
    /// </summary>
    float m_MarkPingTimer;

    public HexLandRenderer m_NumberHexPrefab;
    /// <summary>
    /// Pool of step-number overlays. DrawPath takes renderers from it and gives back the renderer a
    /// hex held before.
    /// </summary>
    public ObjectBuffer<HexLandRenderer> m_NumberHexBuffer;
    
    // Use this for initialization
    void Start()
	{
		m_HexList = new List<HexLand>();
		m_HexListPartial = new List<HexLand>();

		// NameToLayer returns a layer index, so the index is shifted into a single-bit mask for
		// Physics.Raycast.
		m_LayerMask = 1 << LayerMask.NameToLayer("MMland");

		m_MovementFSM = FTKUtil.GetPlaymakerFSMByName(gameObject, "Movement");
		// The template is taken from the first child before the root is hidden. DrawWayPoint
		// clones this template when it needs more markers than there are children.
		m_FootStepPrefab = m_FootStepRoot.GetChild(0).GetComponent<RectTransform>();
        m_FootStepRoot.gameObject.SetActive(false);

		m_CursorHexRenderer = Instantiate(m_CursorHexPrefab) as Transform;
        m_CursorHexRenderer.gameObject.SetActive(false);
		m_HexCursor = m_CursorHexRenderer.GetComponent<HexCursor>();
        m_UsingThumbStick = false;

        MeshRenderer mr = m_CursorHexRenderer.GetComponent<MeshRenderer>();
        // The original tint is saved here so that SetCursorHexColor can return to it after showing
        // m_CursorHexBlockedColor.
        m_CursorHexOriginalColor = mr.material.GetColor("_TintColor");

        m_ForceReengageMouse = false;
        m_ForceReengageController = false;

        m_NumberHexBuffer = new ObjectBuffer<HexLandRenderer>(m_NumberHexPrefab, this.transform, 10);
    }

    /// <summary>
    /// True if either force-reengage flag is set.
    /// </summary>
    public bool IsForceReengage()
    {
        if( m_ForceReengageMouse || m_ForceReengageController )
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Resets all path state to the character's current hex. It sets both old lists back to idle
    /// before clearing them, leaves the start hex as the only element of m_HexList, reloads the
    /// action points from the character's stats, and shows the footstep root with every marker
    /// hidden.
    /// </summary>
    void TrackResetList()
	{
        m_PathStart = m_StartHex = m_LastAdded = m_LastHex = m_CharacterOverworld.m_HexLand;

        //>> Hold the selection
        if( !IsForceReengage() )
        {
            // After focus is spent on a right-click, the force-reengage flag is set and the cursor
            // stays on the hex the player had chosen. Otherwise the cursor returns to the start
            // hex.
            m_CursorHex = m_PathStart;
        }
        foreach (var hexland in m_HexListPartial)
        {
            hexland.SetIdle();
        }
        m_HexListPartial.Clear();


        foreach (var hexland in m_HexList)
        {
            hexland.SetIdle();
        }
        m_HexList.Clear();

        m_HexWayPoints.Clear();

        m_StartHex.Flash();
        // DrawPath and SetFSMWalkPath rely on the start hex being first in m_HexList.
        m_HexList.Add(m_StartHex);

        // Both counts start equal. For example, 4 points allow a tentative path of at most 5
        // hexes: the start hex and 4 steps.
        m_ActionPoints = m_CharacterOverworld.m_CharacterStats.m_ActionPoints;
        m_ActionPointsCurrent = m_ActionPoints;
		m_FootStepRoot.gameObject.SetActive(true);
		foreach(Transform child in m_FootStepRoot.transform)
		{
			child.gameObject.SetActive(false);
		}
	}

    /// <summary>
    /// Queues the movement tutorials, with the focus tutorial only when the character has focus
    /// points. Setup itself waits in StartTrackingWaitForTutorial.
    /// </summary>
    public void StartTracking(CharacterOverworld _cow, bool _lockMode)
    {
        if (_cow.m_CharacterStats.m_FocusPoints > 0)
        {
            FTKTutorial.Instance.ShowTutorial(FTKTutorial.Type.FocusMovement, false, true);
        }
        FTKTutorial.Instance.ShowTutorial(FTKTutorial.Type.MapMovement, false, true);
        FTKTutorial.Instance.ShowTutorial(FTKTutorial.Type.SideQuests, false, true);

        StartCoroutine(StartTrackingWaitForTutorial(_cow, _lockMode));
    }

    /// <summary>
    /// Puts the spectator's character under the cursor and switches on the spectate branch of
    /// Update. m_UsingThumbStick starts true, so mouse hover is ignored until the mouse actually
    /// moves.
    /// </summary>
    public void StartSpectator()
    {
        m_CharacterOverworld = GameFlow.Instance.m_SpectatorCow;
        m_Mode = TrackingMode.Spectator;

        FTKUI.Instance.m_HexStatusOverworld.SetEnable(true);

        m_AxisInput = Vector2.zero;

        m_CursorHex = m_CharacterOverworld.m_HexLand;

        m_CursorHexRenderer.gameObject.SetActive(true);
        UpdateCursorHex();

        m_LastMousePos = Input.mousePosition;

        m_UsingThumbStick = true;
    }

    /// <summary>
    /// Leaves spectating and hides the cursor. When _closeGUI is true it first closes any
    /// encyclopedia, options, more-info or location panel that is open. MoreInfoClick callers pass
    /// false because they have just opened a location menu.
    /// </summary>
    public void StopSpectator( bool _closeGUI = true )
    {
        if (_closeGUI)
        {
            if (Encyclopedia.Instance.gameObject.activeInHierarchy)
            {
                Encyclopedia.Instance.Close();
            }

            if (uiOptionsMenu.Instance.m_MainOptions.gameObject.activeInHierarchy)
            {
                uiOptionsMenu.Instance.m_MainOptions.Close();
            }

            if (uiMoreInfoMenu.Instance.IsMessagePanelOpen())
            {
                uiMoreInfoMenu.Instance.ForceClose();
            }

            if (uiLocationMenuDisplay.Instance.IsShowing())
            {
                uiLocationMenuDisplay.Instance.ShutdownSpectator();
            }
        }

        m_Mode = TrackingMode.None;
        m_UsingThumbStick = false;
        m_CursorHexRenderer.gameObject.SetActive(false);
    }

    /// <summary>
    /// Yields one frame at a time while a tutorial flasher is active, then sets up movement
    /// tracking for _cow.
    /// </summary>
    IEnumerator StartTrackingWaitForTutorial(CharacterOverworld _cow, bool _lockMode)
    {
        while (FTKTutorial.Instance.m_CurrentFlasher != null)
        {
            yield return null;
        }

        FTKUI.Instance.IsModalToggle(false);

        m_CharacterOverworld = _cow;

        m_HexList.Clear();

        TrackResetList();

        FTKUI.Instance.m_HexStatusOverworld.SetEnable(true);

        // A character on the ground searches from a boat or from land. Otherwise it searches from
        // a tower if the hex's air POI is an air dock, and from the airship if not.
        if (m_CharacterOverworld.IsPlayerOnGround())
        {
            m_PathStartState = (m_StartHex.IsBoat())
                ? HexLand.PathFindingStartState.OnBoat
                : HexLand.PathFindingStartState.OnLand;
        }
        else
        {
            m_PathStartState = (m_StartHex.m_AirPOI && m_StartHex.m_AirPOI.m_AirDock)
                ? HexLand.PathFindingStartState.OnTower
                : HexLand.PathFindingStartState.InAirShip;
        }

        m_Mode = TrackingMode.Movement;
        // m_LastHex is the start hex here, because TrackResetList has just set it.
        m_IsWaterInPath = m_LastHex.IsWater();

        m_PickingMode = HexPickingMode.None;

        _cow.m_UIPlayMainHud.RefreshQuickItems();

        m_LockedInput = _lockMode;
        // Lock mode asks the player to pick a sneak destination. The end turn button stays off and
        // a static message is shown until TrackingPathFinished clears it.
        if (_lockMode)
        {
            FTKUI.Instance.EnableEndTurnButton(false, _cow);
            string sStaticMessage = FTKHub.Localized<Google2u.TextMisc>("STR_pickSneakDestination");
            uiStaticMessageHud.Instance.ShowStaticMessage(sStaticMessage, string.Empty);
        }
        else
        {
            FTKUI.Instance.EnableEndTurnButton(true, _cow);
        }

        m_AxisInput = Vector2.zero;

        m_CharacterOverworld.m_InputFocus.m_InputMode = FTKInput.InputMode.InGameMovement;
        FTKInput.Instance.SetFocus(m_CharacterOverworld.m_InputFocus);
        FTKUI.Instance.UpdatePlayerMouseInputStatus();

        m_CursorHexRenderer.gameObject.SetActive(true);
        UpdateCursorHex();

        m_LastMousePos = Input.mousePosition;

        m_UsingThumbStick = true;

        // m_SuppressTargetPlayer skips moving the camera to the player for a single tracking start
        // and is then reset.
        if (!m_SuppressTargetPlayer)
            m_CharacterOverworld.SetCameraTarget(true);
        m_SuppressTargetPlayer = false;

        m_CharacterOverworld.m_UIPlayMainHud.SetInteraction(true, true);
        m_CharacterOverworld.m_UIPlayMainHud.SetOtherInteraction(true, true);
    }

    /// <summary>
    /// Turns off the hex status panel and ends tracking. The drawn paths are left as they are, and
    /// ClearAllPaths is what removes them.
    /// </summary>
    public void StopTracking()
    {
        FTKUI.Instance.m_HexStatusOverworld.SetEnable(false);

        m_Mode = TrackingMode.None;
        m_StartHex.SetIdle();
    }

    /// <summary>
    /// True only when the hex has a POI, is edge water, and that POI is a MiniHexBoat.
    /// </summary>
    bool IsBoardableBoat(HexLand _hexland)
    {
        return _hexland.m_POI && _hexland.IsEdgeWater() && _hexland.m_POI is MiniHexBoat;
    }

    /// <summary>
    /// In movement mode only, sets every committed hex back to idle and rebuilds m_HexList to hold
    /// just m_PathStart. It adds the number of committed steps, the list count minus the start hex,
    /// to m_ActionPoints.
    /// </summary>
    public void ClearHighLight()
    {
        if (this.m_Mode == TrackingMode.Movement)
        {
            foreach (var hexland in m_HexList)
            {
                hexland.SetIdle();
            }

            m_ActionPoints += (m_HexList.Count - 1);
            m_HexList.Clear();

            m_LastAdded = m_LastHex = m_PathStart;
            m_HexList.Add(m_LastAdded);

            m_LastHex.Flash();

        }
    }

    /// <summary>
    /// Sets the last committed path and the tentative path idle except for their first hex, empties
    /// both, and hides every footstep marker and the hex cursor.
    /// </summary>
    public void ClearAllPaths()
    {
        ClearDrawPath(m_LastHexPathList);
        ClearDrawPath(m_HexListPartial);

        m_LastHexPathList.Clear();
        m_HexListPartial.Clear();

        m_HexWayPoints.Clear();

        foreach (Transform child in m_FootStepRoot)
        {
            child.gameObject.SetActive(false);
        }

        m_FootStepRoot.gameObject.SetActive(false);


        m_CursorHexRenderer.gameObject.SetActive(false);

    }

	/// <summary>
	/// When the end turn button can be pressed and the current character has 0 action points,
	/// holding the left mouse button over a hex, and not over UI, expands the end turn button.
	/// </summary>
	void CheckUserAction()
	{
		//If the player has used up the action points and still in the play action mode, collapse the menu
		if(uiEndTurnButton.Instance.interactable)
		{
			CharacterOverworld _cow = GameLogic.Instance.GetCurrentCOW();
			if(_cow && _cow.m_CharacterStats.m_ActionPoints == 0)
			{
				Camera _cam = FTKHub.Instance.m_OverworldCamera;
				RaycastHit _hit ;
				Ray inputRay = _cam.ScreenPointToRay(Input.mousePosition);
				if(Input.GetMouseButton(0) && !FTKUI.IsMouseOverUI() && (Physics.Raycast(inputRay, out _hit, 500, m_LayerMask)))
				{
					GameObject _go = _hit.collider.gameObject;
					HexLand _hexland = _go.GetComponent<HexLand>();
					if(_hexland)
					{
						uiEndTurnButton.Instance.Expand();
					}

				}
			}
		}
	}

    /// <summary>
    /// Logs an error for every consecutive pair of hexes in the list that are not neighbours. Lists
    /// with fewer than two hexes never log.
    /// </summary>
    void CheckPathValid(List<HexLand> _hexlandList)
    {
        for (int i = 1; i < _hexlandList.Count; i++)
        {
            if (!_hexlandList[i - 1].IsNeighborTo(_hexlandList[i]))
            {
                Debug.LogError("CheckPathValid Error");
            }
        }
    }

    /// <summary>
    /// Moves the cursor to m_CursorHex, raised by m_CursorHexOffset. m_CursorHex must not be null
    /// when this runs.
    /// </summary>
    public void UpdateCursorHex()
    {
		Vector3 _target = m_CursorHex.transform.position;
		_target += new Vector3(0, m_CursorHexOffset, 0);
		m_HexCursor.SetPosition(_target);
    }


	/// <summary>
	/// Handles a click or confirm on _hexland while tracking movement. A controller right-click
	/// spends focus and finishes at once. Unless input is locked, a click on the character's own
	/// hex with no path either spends focus (right-click) or opens the location or encounter there,
	/// and a right-click on any other trackable hex spends focus and finishes with the path already
	/// committed. Last, the method tries a path: it commits when the clicked hex lies on the cut
	/// path, and otherwise only redraws.
	/// </summary>
	void TrackCheckClickPath(HexLand _hexland, bool _forceMove, bool _rightClick, bool _isController)
    {
        if(_isController && _rightClick)
        {
            m_ForceReengageController = true;
            ConvertFocusToAction();
            TrackingPathFinished();
        }
        else
        {
            //>> Fix the LockInput for sneak
            if (!m_LockedInput)
            {
                // A hex counts as trackable when it can be travelled, or when it has an air POI.
                if (IsTrackableHex(_hexland) || _hexland.m_AirPOI)
                {
                    //check if point on ourself
                    if (_hexland == m_StartHex && m_HexList.Count <= 1 && this.m_HexListPartial.Count <= 1)
                    {
                        if (_rightClick)
                        {
                            ConvertFocusToAction();
                            return;
                        }

                        if (((m_StartHex.m_POI && 
                             !m_StartHex.m_POI.m_Decaying && 
                             (m_StartHex.m_POI.ShowLocationMenu() || m_StartHex.m_POI.IsEncounterable() )) ||
                             ((m_StartHex.m_AirPOI && m_StartHex.m_AirPOI.ShowLocationMenu()))) )
                        {
                            VisualParams.Instance.SetCursor(false);

                            this.StopTracking();

                            // These flags on the character are set before the FSM event is sent,
                            // so they are already in place when the FSM reacts to
                            // reengageMovement.
                            m_CharacterOverworld.m_JustEnterHex = true;
                            m_CharacterOverworld.m_ClickOnHex = true;
                            m_CharacterOverworld.m_HadEncounterThisHex = false;

                            this.m_MovementFSM.SendEvent("reengageMovement");

                            return;
                        }
                    }
                    else if (_rightClick)
                    {
                        m_ForceReengageMouse = true;
                        ConvertFocusToAction();
                        TrackingPathFinished();
                        return;
                    }
                }
            }

            // Short-circuit order matters. FindPath runs only when the target is passable for this
            // character and lies within MAX_PATHFIND_HEX_DIST. _forceMove, which controllers pass,
            // skips all of these checks and uses whatever m_HexListPartial already holds from
            // hovering.
            if (((_hexland.m_Type != HexLand.Type.Blocked ||
                (m_CharacterOverworld.IsInAirShip() && m_CharacterOverworld.IsInAir()) ||
                _hexland.m_AirPOI && m_CharacterOverworld.IsInAir() )

                    &&
                    ((_hexland.transform.position - m_LastAdded.transform.position).magnitude < MAX_PATHFIND_HEX_DIST) &&
                    HexLand.FindPath(m_LastAdded, _hexland, m_PathStartState, ref m_HexListPartial)) ||
                    _forceMove)
            {
                //check if path is to long.
                if (m_HexListPartial.Count > m_ActionPointsCurrent + 1)
                {
                    // Cuts the path to the points that remain. For example, with 3 points left, a
                    // path of 6 hexes (start plus 5) loses 2 hexes from index 4 and keeps 4.
                    m_HexListPartial.RemoveRange(m_ActionPointsCurrent + 1, m_HexListPartial.Count - m_ActionPointsCurrent - 1);
                }

                // The path is committed only when the clicked hex survived the cut. A target
                // beyond the player's range falls through to the branches below.
                if (m_HexListPartial.Count > 1 && m_HexListPartial.Contains(_hexland))
                {
                    //Stop when the player points on other hex which is on the drawed path.

                    for (int i = 1; i < m_HexListPartial.Count; i++)
                    {
                        // Index 0 is skipped because it is m_LastAdded, which is already the last
                        // hex in m_HexList.
                        m_HexList.Add(m_HexListPartial[i]);
                    }

                    AudioManager.Instance.AudioEvent(m_HexSelectSound, null);

                    DrawPath(m_HexList, m_ActionPoints, FTKHex.ActiveMode.Commited);

                    // Spends one point per step. A tentative path of 4 hexes costs 3 points.
                    m_ActionPointsCurrent -= (m_HexListPartial.Count - 1);
                    m_HexListPartial.Clear();

                    m_LastAdded = _hexland;

                    TrackingPathFinished();
                }
                else if (m_HexList.Count > 1 && m_HexList[m_HexList.Count-1] == _hexland)
                {
                    // already on this spot
                    TrackingPathFinished();
                }
                else if (m_HexListPartial.Count > 1 && m_UsingThumbStick)
                {
                    m_CursorHex = m_HexListPartial[m_HexListPartial.Count - 1];
                    UpdateCursorHex();
                    SetCursorHexColor(true);
                }
            }
            else
            {
                //check if path is too long.
                if (m_HexListPartial.Count > m_ActionPointsCurrent + 1)
                {
                    m_HexListPartial.RemoveRange(m_ActionPointsCurrent + 1, m_HexListPartial.Count - m_ActionPointsCurrent - 1);
                }

                if(m_HexListPartial.Count > 1 && m_UsingThumbStick)
                {
                    m_CursorHex = m_HexListPartial[m_HexListPartial.Count - 1];
                    UpdateCursorHex();
                    SetCursorHexColor(true);
                }

                DrawPath(m_HexListPartial, m_ActionPointsCurrent, FTKHex.ActiveMode.Trying);
            }
        }
    }

    /// <summary>
    /// Redraws the tentative path as a trial against the points that remain.
    /// </summary>
    void TrackCheckReleasePath(HexLand _hexland)
    {
        DrawPath(m_HexListPartial, m_ActionPointsCurrent, FTKHex.ActiveMode.Trying);
    }

	/// <summary>
	/// Trades one focus point for one action point when the character has focus and fewer than 9
	/// action points, counts this in the game stats and plays the focus effect. It then sends
	/// reengageMovement to the movement FSM.
	/// </summary>
	void ConvertFocusToAction()
	{
        if( m_CharacterOverworld.m_CharacterStats.m_FocusPoints > 0 &&
            m_CharacterOverworld.m_CharacterStats.m_ActionPoints < 9 )
        {
            FTKGameStats.Inst.m_ActionFocus ++;
            m_CharacterOverworld.m_CharacterStats.UpdateFocusPoints(-1);
            m_CharacterOverworld.UpdatePlayerAction(1);
            m_CharacterOverworld.m_OverworldDummyFX.FocusFXOn();
            m_MovementFSM.SendEvent("reengageMovement");
        }
	}

    /// <summary>
    /// Pathfinding is tried only when the straight-line distance to the target is under 15 hex
    /// units.
    /// </summary>
    static float MAX_PATHFIND_HEX_DIST = GameLogic.HEX_UNIT * 15;

    /// <summary>
    /// Cache of the latest hover search: start hex, end hex, a copy of the path and the result.
    /// TrackCheckHoverPath reuses it while neither m_LastAdded nor the hovered hex changes, so
    /// FindPath does not run every frame.
    /// </summary>
    HexLand m_LastPathStart = null;
    HexLand m_LastPathEnd = null;
    List<HexLand> m_LastPath = null;

    bool m_LastFindPath;

    /// <summary>
    /// Builds and draws the tentative path for a hovered hex, using the cache when it can. It then
    /// moves the cursor, tints it, and sets the focus cursor.
    /// </summary>
    void TrackCheckHoverPath(HexLand _hexland)
    {
        bool _tipValidPath = false;
        if( m_LastPath != null &&
            m_LastPathStart == m_LastAdded &&
            m_LastPathEnd == _hexland )
        {
            // A copy is taken so that the cut made further down does not shrink the cached path.
            m_HexListPartial = new List<HexLand>( m_LastPath );
            _tipValidPath = m_LastFindPath;
        }
        else
        {
            // This is the same passability test as in TrackCheckClickPath: the hex is not blocked,
            // or the character is airborne in an airship, or the hex has an air POI and the
            // character is in the air.
            if ((_hexland.m_Type != HexLand.Type.Blocked ||
            (m_CharacterOverworld.IsInAirShip() && m_CharacterOverworld.IsInAir()) ||
            _hexland.m_AirPOI && m_CharacterOverworld.IsInAir()))
            {
                Vector3 _toNext = _hexland.transform.position - m_LastAdded.transform.position;
                if (_toNext.magnitude < MAX_PATHFIND_HEX_DIST &&
                    HexLand.FindPath(m_LastAdded, _hexland, m_PathStartState, ref m_HexListPartial))
                {
                    m_LastPathStart = m_LastAdded;
                    m_LastPathEnd = _hexland;
                    m_LastPath = new List<HexLand>(m_HexListPartial);
                    _tipValidPath = m_LastFindPath = true;
                }
                else
                {
                    // Failed searches are cached as well, together with whatever FindPath left in
                    // the list, so the same failing hover is not searched again.
                    m_LastPathStart = m_LastAdded;
                    m_LastPathEnd = _hexland;
                    m_LastPath = new List<HexLand>(m_HexListPartial);
                    _tipValidPath = m_LastFindPath = false;
                }
            }
            else
            {
                m_LastPathStart = m_LastAdded;
                m_LastPathEnd = _hexland;
                m_LastPath = new List<HexLand>(m_HexListPartial);
                _tipValidPath = m_LastFindPath = false;
            }
        }


        if (_tipValidPath)
        {
            // The highlight sound plays only when the hovered hex changes, not on every frame
            // spent over the same hex.
            if (m_LastHex != _hexland)
            {
                AudioManager.Instance.AudioEvent(m_HexHighlightSound, null);
            }

            m_LastHex = _hexland;

            m_CursorHex = _hexland;
            UpdateCursorHex();

            FTKHex.ActiveMode _activeMode = FTKHex.ActiveMode.Trying;

            bool _colorFlag = true;
            // When the path is too long the cursor turns to the blocked colour. _hexland is
            // redirected to the last reachable hex, so the focus-cursor test checks the real end
            // of the path.
            if (m_HexListPartial.Count > m_ActionPointsCurrent + 1)
            {
                m_HexListPartial.RemoveRange(m_ActionPointsCurrent + 1, m_HexListPartial.Count - m_ActionPointsCurrent - 1);
                _hexland = m_HexListPartial[m_HexListPartial.Count - 1];

                _colorFlag = false;
            }

            SetCursorHexColor(_colorFlag);

            DrawPath(m_HexListPartial, m_ActionPointsCurrent, _activeMode);

            // The focus cursor appears only when the character has focus points and the reachable
            // end hex is not an enemy.
            VisualParams.Instance.SetCursor(m_CharacterOverworld.m_CharacterStats.m_FocusPoints > 0 &&
                                        (_hexland.m_POI == null || !(_hexland.m_POI is MiniHexEnemy)));
        }
        else
        {
            SetCursorHexColor(false);

            if (m_HexListPartial.Count > m_ActionPointsCurrent + 1)
            {
                m_HexListPartial.RemoveRange(m_ActionPointsCurrent + 1, m_HexListPartial.Count - m_ActionPointsCurrent - 1);
            }

            DrawPath(m_HexListPartial, m_ActionPointsCurrent, FTKHex.ActiveMode.Trying);

            // With no valid path the cursor still follows the hex, in the blocked colour, and the
            // tentative path is drawn as it stands.
            m_LastHex = _hexland;
            m_CursorHex = m_LastHex;
            UpdateCursorHex();

            VisualParams.Instance.SetCursor(false);
        }
    }

    /// <summary>
    /// Ends path tracking. It hides the cursor and the footsteps, redraws the committed path, and
    /// hands that path to the FSM.
    /// </summary>
    void TrackingPathFinished()
    {
        VisualParams.Instance.SetCursor(false);

        m_CursorHexRenderer.gameObject.SetActive(false);
        m_UsingThumbStick = false;

        m_HexWayPoints.Clear();

        m_FootStepRoot.gameObject.SetActive(false);
        foreach (Transform child in m_FootStepRoot.transform)
        {
            child.gameObject.SetActive(false);
        }

        DrawPath(m_HexList, m_ActionPoints, FTKHex.ActiveMode.Commited);
        m_Mode = TrackingMode.None;

        FTKUI.Instance.m_HexStatusOverworld.SetEnable(false);

        // The "Move Path" list is filled before "mouseUp" is sent, so the list is complete when
        // the FSM acts on the event.
        SetFSMWalkPath(m_HexList);

        m_MovementFSM.SendEvent("mouseUp");

        GameLogic.Instance.GetCurrentCOW().m_UIPlayMainHud.RefreshQuickItems();
        if (uiStaticMessageHud.Instance.m_StaticMessageOn)
        {
            uiStaticMessageHud.Instance.DisableStaticMessage();
        }

        m_LockedInput = false;
    }


    /// <summary>
    /// Fills the FSM's "Move Path" list with every hex in _hexList except the first, which is the
    /// start hex. An empty list or a single hex leaves it empty.
    /// </summary>
    public static void SetFSMWalkPath(List<HexLand> _hexList)
    {
        PlayMakerArrayListProxy _pathVar = FTKUtil.GetPlaymakerListByName(Instance.gameObject, "Move Path");
        _pathVar.arrayList.Clear();
        int i = 0;
        foreach (var hexland in _hexList)
        {
            GameObject _go = hexland.gameObject;
            if (i > 0)
            {
                _pathVar.arrayList.Add(_go.GetComponent<HexLand>());
            }
            i++;
        }
    }

    /// <summary>
    /// Sets every hex idle except those equal to the first one. An empty list loops zero times and
    /// never reads _path[0].
    /// </summary>
    void ClearDrawPath(List<HexLand> _path)
    {
        foreach (var _hexland in _path)
        {
            if (_hexland != _path[0])
            {
                _hexland.SetIdle();
            }
        }
    }

    /// <summary>
    /// For each hex after the first, takes a number overlay from the pool. It picks sea, normal or
    /// dark materials, and indexes the property block by mode and by the points left,
    /// _fullActionPoints - i. For example, with 5 points, the hex at index 2 shows block 3. Cutting
    /// tentative paths to points plus one keeps this index from going below zero.
    /// </summary>
    void DrawPath(List<HexLand> _path, int _fullActionPoints, FTKHex.ActiveMode _mode)
    {
        m_LastDrawPathMode = _mode;

        for (int i = 0; i < _path.Count; i++)
        {
            HexLand _hexland = _path[i];
            if (i > 0)
            {
                HexLandRenderer _renderer = m_NumberHexBuffer.Spawn();

                if (_hexland.IsWater())
                {
                    _renderer.Initialize(FTKHex.Instance.m_HexOverlayHLSea, FTKHex.gNumberMaterialSea[0][0], FTKHex.Instance.m_ActiveColors[0]);
                    // Water hexes use the sea overlay and do not turn on the POI path visual that
                    // land hexes get below.
                    _renderer.m_MeshRenderer.SetPropertyBlock(FTKHex.gNumberMaterialSea[(int)_mode][_fullActionPoints - i]);
                }
                else
                {
                    if (_hexland.IsNormalColor())
                    {
                        _renderer.Initialize(FTKHex.Instance.m_HexOverlayHL, FTKHex.gNumberMaterial[0][0], FTKHex.Instance.m_ActiveColors[0]);
                        _renderer.m_MeshRenderer.SetPropertyBlock(FTKHex.gNumberMaterial[(int)_mode][_fullActionPoints - i]);
                    }
                    else
                    {
                        _renderer.Initialize(FTKHex.Instance.m_HexOverlayHLDark, FTKHex.gNumberMaterialDark[0][0], FTKHex.Instance.m_ActiveColors[0]);
                        _renderer.m_MeshRenderer.SetPropertyBlock(FTKHex.gNumberMaterialDark[(int)_mode][_fullActionPoints - i]);
                    }

                    MiniHexInfo _poi = _hexland.GetPOI();
                    if (_poi)
                    {
                        _poi.SetSelectPathVisual(true);
                    }
                }

                _renderer.transform.position = _hexland.transform.position;
                _renderer.Show(false);

                // When the overworld camera's comp image is on, overlays go to the GreyScale
                // layer; otherwise they go to MMland.
                if (OverworldCamera.Instance.m_CompImage.enabled)
                {
                    _renderer.gameObject.layer = LayerMask.NameToLayer("GreyScale");
                }
                else
                {
                    _renderer.gameObject.layer = LayerMask.NameToLayer("MMland");
                }

                // The hex's earlier overlay goes back to the pool, so each hex holds at most one
                // number overlay.
                if (_hexland.m_NumberMesh)
                {
                    Movement.Instance.m_NumberHexBuffer.Retire(_hexland.m_NumberMesh);
                }
                _hexland.m_NumberMesh = _renderer;
            }
        }

        if (_mode == FTKHex.ActiveMode.Commited)
        {
            // A copy is stored, so that later changes to the list that was passed in do not alter
            // what ClearAllPaths will set idle.
            m_LastHexPathList = new List<HexLand>(_path);
        }
    }

    /// <summary>
    /// Hides every footstep marker, then places one per waypoint, reusing the i-th child or cloning
    /// the template when the children run out. Each world point above a hex becomes a viewport
    /// point and then a canvas-centred position. For example, viewport x 0.75 on a canvas 1920 wide
    /// gives 1440 - 960 = 480.
    /// </summary>
    void DrawWayPoint()
    {
		int i = 0;
		foreach(Transform child in m_FootStepRoot.transform)
		{
			child.gameObject.SetActive(false);
		}

		foreach(HexLand hexland in m_HexWayPoints)
		{
			RectTransform _t = null;
			if (i == m_FootStepRoot.childCount)
			{
				_t = GameObject.Instantiate(m_FootStepPrefab) as RectTransform;
				_t.transform.SetParent(m_FootStepRoot.transform, false);
			}
			else
			{
				_t = m_FootStepRoot.GetChild(i).GetComponent<RectTransform>();
			}

			Vector3 _viewPos = FTKHub.Instance.m_OverworldCamera.WorldToViewportPoint(hexland.transform.position + new Vector3(0, VisualParams.Instance.m_FootStepHeight, 0));
			Vector3 _currentWorldPos;
			_currentWorldPos.x = FTKUI.Instance.m_MainCanvas.rect.width * _viewPos.x - FTKUI.Instance.m_MainCanvas.rect.width/2;
			_currentWorldPos.y = FTKUI.Instance.m_MainCanvas.rect.height * _viewPos.y - FTKUI.Instance.m_MainCanvas.rect.height/2;
			_currentWorldPos.z = 0;
			_t.gameObject.SetActive(true);
			_t.localPosition = _currentWorldPos;
			i++;
		}
	}

	/// <summary>
	/// Filter applied before the client's own check: Any accepts every hex, Walkable accepts only
	/// Land hexes, and PlaceBoat accepts only edge water. None means no pick is active, and Update
	/// checks this before m_Mode.
	/// </summary>
	public enum HexPickingMode
	{
		None,
		Any,
		PlaceBoat,
		Walkable,
	}

	/// <summary>
	/// A client of hex picking. PickHexValidCallback narrows the valid hexes, PickHexCallBack
	/// carries out the pick and reports whether it succeeded, and the radius members control the
	/// range drawers.
	/// </summary>
	public interface IPickHexClient
	{
		bool PickHexCallBack(HexLand _hl);
		void PickHexCancelCallback();
		bool PickHexValidCallback(HexLand _hl);
        bool PickHexHasRadius();
        int EffectRadius();
	}

    public enum TrackingMode
    {
        None,
        Movement,
        PickHex,
        Spectator,
    }

    [NonSerialized]
    public bool debugStop;
    public IPickHexClient m_PickHexClient;

    /// <summary>
    /// UpdateHexPick returns early on its first call after StartPickHex, so the input of the frame
    /// that started the pick is not also read as a pick.
    /// </summary>
    bool m_PickFirstFrame;
    /// <summary>
    /// Last hex given to TrackHexPickClick, which PickHexComplete sets back to idle.
    /// </summary>
    HexLand m_TmpHexLand;

    /// <summary>
    /// True while the controller stick drives the cursor. Mouse hover is then ignored until the
    /// mouse position changes.
    /// </summary>
    [NonSerialized]
    public bool m_UsingThumbStick;
    [NonSerialized]
    public bool m_SuppressTargetPlayer;

    /// <summary>
    /// POI whose range is drawn at present. It is swapped out so that only one range shows at a
    /// time.
    /// </summary>
    MiniHexInfo m_InRangeMiniHex;

	/// <summary>
	/// Updates the warning icons along the committed and tentative paths, skipping the first hex,
	/// then draws the range of the hovered POI while tracking movement. An enemy at the end of the
	/// path gets the enemy warning and stops the scan, and an enemy earlier on gets the sneak
	/// warning. Poison and fire hexes get hazard warnings, and any other POI at the end gets the
	/// enter warning.
	/// </summary>
	void UpdatePOIWarning()
	{
		FTKUI.Instance.m_PoiWarning.UpdateAllOff();

        List<HexLand> _allHexList = new List<HexLand>(m_HexList);
        _allHexList.AddRange(m_HexListPartial);

        bool _any = false;
        MiniHexInfo _hoverPoi = null;
        // The path is checked only when the cursor is hidden, as with a controller, or when it is
        // not over UI.
        if( !Cursor.visible || ( Cursor.visible && !FTKUI.IsMouseOverUI() ) )
        {
            int i = 0;
            foreach (HexLand h in _allHexList)
            {
                if (h.m_POI != null)
                {
                    if (h != _allHexList[0])
                    {
                        if (m_MovementFSM.ActiveStateName != "Pick A Hex" &&
                            h.m_POI.ShowInRange() &&
                            h == m_LastHex)
                        {
                            _hoverPoi = h.m_POI;
                            _any = true;

                            if (_hoverPoi is MiniHexEnemy)
                            {
                                // i is the hex's position in the combined list, so Count - 1 means
                                // the final step.
                                if (i == _allHexList.Count - 1)
                                {
                                    FTKUI.Instance.m_PoiWarning.UpdateIsEnemyHex(h);
                                    break;
                                }
                                FTKUI.Instance.m_PoiWarning.UpdateIsEnemyHexSneak(h);
                            }
                        }
                        else if (h.m_POI is MiniHexPoison || h.m_POI is MiniHexFire)
                        {
                            FTKUI.Instance.m_PoiWarning.UpdateIsHazardHex(h);
                        }
                        else if (_allHexList.IndexOf(h) == _allHexList.Count - 1)
                        {
                            FTKUI.Instance.m_PoiWarning.UpdateIsEnterHex(h);
                        }
                    }
                }

                i++;
            }

            // If no POI on the path was hovered, a boat, airship or utility POI on the hovered
            // hex, or an airship air POI there, can still have its range shown.
            if (!_any &&
                m_MovementFSM.ActiveStateName != "Pick A Hex" &&
                m_LastHex)
            {
                if ((m_LastHex.m_POI is MiniHexBoat ||
                    m_LastHex.m_POI is MiniHexAirShip ||
                    m_LastHex.m_POI is MiniHexUtility)
                    &&
                    m_LastHex.m_POI.ShowInRange())
                {
                    _hoverPoi = m_LastHex.m_POI;
                    _any = true;
                }
                else if (m_LastHex.m_AirPOI is MiniHexAirShip &&
                    m_LastHex.m_AirPOI.ShowInRange())
                {
                    _hoverPoi = m_LastHex.m_AirPOI;
                    _any = true;
                }
            }
        }

        if( m_Mode == TrackingMode.Movement )
        {
            // The range is drawn only for POIs that are revealed and not hidden. A new hover turns
            // off the range of the previous POI.
            if (_any && _hoverPoi.IsRevealed() && !_hoverPoi.m_Hidden)
            {
                if( _hoverPoi != m_InRangeMiniHex )
                {
                    if (m_InRangeMiniHex != null)
                    {
                        m_InRangeMiniHex.DrawInRange(false);
                    }

                    m_InRangeMiniHex = _hoverPoi;
                }

                m_InRangeMiniHex.DrawInRange(true);
            }
            else
            {
                if (m_InRangeMiniHex)
                {
                    m_InRangeMiniHex.DrawInRange(false);
                }

                m_InRangeMiniHex = null;
            }
        }
        else
        {
            if (m_InRangeMiniHex)
            {
                m_InRangeMiniHex.DrawInRange(false);
            }

            m_InRangeMiniHex = null;

            FTKUI.Instance.m_PoiWarning.UpdateAllOff();
        }
    }

    /// <summary>
    /// Sets the previous hex back to idle and checks the hovered hex against the picking mode and
    /// then against the client. It shows or clears the effect radius, moves the cursor there, and
    /// tints it by validity.
    /// </summary>
    void TrackHexPickHover(HexLand hexLand)
	{
		if (m_LastHex)
		{
            m_LastHex.SetIdle();
		}

        bool _valid = false;
        if (m_PickingMode == HexPickingMode.Any)
        {
            _valid = true;
        }
        else if (m_PickingMode == HexPickingMode.Walkable)
        {
            _valid = hexLand.m_Type == HexLand.Type.Land;
        }
        else if (m_PickingMode == HexPickingMode.PlaceBoat)
        {
            _valid = hexLand.IsEdgeWater();
		}

		if (_valid)
		{
			_valid = m_PickHexClient.PickHexValidCallback(hexLand);
		}

        // Clients with no effect radius leave the radius drawer alone.
        if (m_PickHexClient.EffectRadius() > 0)
        {
            if (_valid)
            {
                hexLand.m_InRangeDrawer.SetEffectRadiusOn(m_PickHexClient.EffectRadius());
            }
            else
            {
                InRangeDrawer.ClearRadiusEffect();
            }
        }

        m_CursorHex = m_LastHex = hexLand;
        UpdateCursorHex();

        SetCursorHexColor(_valid);
    }

    /// <summary>
    /// Handles a pick confirm, or a cancel when _isOk is false. A cancel sends "cancel" to the
    /// pickHex sub-FSM, resets the picking state and clears the radius drawers.
    /// </summary>
    void TrackHexPickClick(HexLand hexLand, bool _isOk)
    {
        if (!_isOk)
        {
            FTKUtil.SendEventMultiSubFSM(m_MovementFSM, new[] { "pickHex" }, "cancel");

            m_PickingMode = HexPickingMode.None;
            m_Mode = TrackingMode.None;

            m_LockedInput = false;

            if (m_PickHexClient.PickHexHasRadius())
            {
                InRangeDrawer.ClearRadiusPick();
            }

            if (m_PickHexClient.EffectRadius() > 0)
            {
                InRangeDrawer.ClearRadiusEffect();
            }
        }

        m_TmpHexLand = hexLand;

        bool _valid = false;

        if (m_PickingMode == HexPickingMode.Any)
        {
            _valid = true;
        }
        else if (m_PickingMode == HexPickingMode.Walkable)
        {
            _valid = (hexLand.m_Type == HexLand.Type.Land);
        }
        else if (m_PickingMode == HexPickingMode.PlaceBoat)
        {
            _valid = hexLand.IsEdgeWater();
        }

        // The client's check is added on top of the mode filter and is called even when the mode
        // filter has already failed.
        _valid &= m_PickHexClient.PickHexValidCallback(hexLand);

        if (_valid)
        {
            // A scrollportal client only has its pick radius cleared on success; PickHexComplete
            // is not called for it here.
            if (m_PickHexClient is FTKItemName.scrollportal)
            {
                if (m_PickHexClient.PickHexCallBack(hexLand))
                {
                    InRangeDrawer.ClearRadiusPick();
                }
                else
                {
                    uiStaticMessageHud.Instance.Pop();
                }
            }
            else if (m_PickHexClient.PickHexCallBack(hexLand))
            {
                if (m_PickHexClient.PickHexHasRadius())
                {
                    InRangeDrawer.ClearRadiusPick();
                }

                PickHexComplete();
            }
            else
            {
                uiStaticMessageHud.Instance.Pop();
            }

            if (m_PickHexClient.EffectRadius() > 0)
            {
                InRangeDrawer.ClearRadiusEffect();
            }
        }
        else
        {
            // An invalid hex, or a pick the client refuses, pops the static message.
            uiStaticMessageHud.Instance.Pop();
        }
    }

    /// <summary>
    /// Sets the picked hex back to idle, then runs the hidden-POI discovery loop that ends the
    /// pick.
    /// </summary>
    public void PickHexComplete()
    {
        m_TmpHexLand.SetIdle();

        CheckFindPOI();
    }

    void CheckFindPOI()
    {
        StartCoroutine(CheckFindPOI_CR());
    }

    /// <summary>
    /// While a hidden POI is in range of the character, waits a frame and coordinates a POIDiscover
    /// message whose continuation calls CheckFindPOI again. This repeats until none remain, then
    /// sends "hexPicked" to the pickHex sub-FSM and resets the picking state.
    /// </summary>
    IEnumerator CheckFindPOI_CR()
    {
        MiniHexInfo _hiddenPoi = FTKHex.Instance.GetHiddenPoiInRange(m_CharacterOverworld.m_HexLand, m_CharacterOverworld);
        if (_hiddenPoi != null)
        {
            yield return null;
            
            MessageCoordinator.Instance.CoordinateMsg(  new ContinueFSM( new Action(CheckFindPOI), ContinueFSM.WaitClients.Self ), 
                                                        MessageCoordinator.MessageType.POIDiscover, 
                                                        new object[] { PhotonNetwork.player.ID, _hiddenPoi.m_HexLand.GetHexLandID(), null } );
        }
        else
        {
            FTKUtil.SendEventMultiSubFSM(m_MovementFSM, new[] { "pickHex" }, "hexPicked");

            m_PickingMode = HexPickingMode.None;
            m_Mode = TrackingMode.None;

            m_LockedInput = false;
        }
    }

	/// <summary>
	/// Enters hex picking for _pickHexClient. It sends "pickHex" to the FSM, takes input focus,
	/// locks input, and starts the cursor on the character's hex with the thumbstick active. The
	/// pick radius is drawn around the character if the client has one.
	/// </summary>
	public void StartPickHex(HexPickingMode _mode, IPickHexClient _pickHexClient)
    {
		m_PickingMode = _mode;
		m_PickHexClient = _pickHexClient;
		m_Mode = TrackingMode.PickHex;

        m_MovementFSM.SendEvent("pickHex");

        FTKInput.Instance.SetFocus(m_CharacterOverworld.m_InputFocus);

        m_PickFirstFrame = true;

        m_LockedInput = true;

        m_CharacterOverworld.m_UIPlayMainHud.UpdateHud();

        m_CursorHexRenderer.gameObject.SetActive(true);

        m_LastMousePos = Input.mousePosition;

        m_UsingThumbStick = true;

        m_CursorHex = m_CharacterOverworld.m_HexLand;
        UpdateCursorHex();

        VisualParams.Instance.SetCursor(false);

        if (m_PickHexClient.PickHexHasRadius())
        {
            m_CharacterOverworld.m_HexLand.m_InRangeDrawer.SetPickRadiusOn(m_PickHexClient);
        }
    }

    /// <summary>
    /// Cancels a pick from outside. It sets the hexes back to idle, tells the client, unlocks input
    /// and clears both radius drawers. m_PickingMode is not reset here.
    /// </summary>
    public void PickHexCancelled()
    {
        m_Mode = TrackingMode.None;
        if (m_LastHex)
        {
            m_LastHex.SetIdle();
        }

        m_StartHex.SetIdle();

        m_PickHexClient.PickHexCancelCallback();

        m_LockedInput = false;

        if ( m_PickHexClient.PickHexHasRadius() )
        {
            InRangeDrawer.ClearRadiusPick();
        }

        if (m_PickHexClient.EffectRadius() > 0)
        {
            InRangeDrawer.ClearRadiusEffect();
        }
    }

    /// <summary>
    /// Mouse input during a hex pick. It returns true when the mouse moved or clicked, which makes
    /// UpdateHexPick skip the controller for that frame. Input focus is taken only when the ray
    /// hits land and the mouse has moved.
    /// </summary>
    bool TrackMousePickHex()
    {
        Vector3 _mousePos = Input.mousePosition;

        Camera _cam = FTKHub.Instance.m_OverworldCamera;
        Ray inputRay = _cam.ScreenPointToRay(Input.mousePosition);
        RaycastHit _raycastHit;
        bool _binary = Physics.Raycast(inputRay, out _raycastHit, 500, m_LayerMask);
        GameObject _go = null;
        HexLand _hexLand = null;
        bool _newMousePos = false;

        if (_mousePos != m_LastMousePos)
        {
            m_LastMousePos = _mousePos;
            _newMousePos = true;
        }

        if (!m_CharacterOverworld.m_InputFocus.m_HasInputFocus)
        {
            if (_binary)
            {
                if (_newMousePos)
                {
                    FTKInput.Instance.SetFocus(m_CharacterOverworld.m_InputFocus);
                }
            }
        }

        if (!m_CharacterOverworld.m_InputFocus.m_HasInputFocus)
        {
            return false;
        }

        if (_binary)
        {
            if (!m_UsingThumbStick || _newMousePos )
            {
                _go = _raycastHit.collider.gameObject;

                _hexLand = _go.GetComponent<HexLand>();

                m_CursorHex = _hexLand;

                if (m_CharacterOverworld.m_RewiredPlayer.GetButtonDown("OkMouse"))
                {
                    // A click is reported as activity so the controller does not also act on this
                    // frame.
                    TrackHexPickClick(_hexLand, true);
                    _newMousePos = true;
                }
                else
                {
                    TrackHexPickHover(_hexLand);
                }
            }
        }

        return _newMousePos;
    }

    /// <summary>
    /// Controller input during a hex pick: OK confirms the cursor hex, MoreInfo cancels, and
    /// otherwise the stick moves the cursor and the camera starts following it.
    /// </summary>
    void TrackControllerPickHex()
    {
        if (m_CharacterOverworld.m_RewiredPlayer.GetButtonDown(uiFTKButton.OK_BUTTON))
        {
            TrackHexPickClick(m_CursorHex, true);
        }
        else if (m_CharacterOverworld.m_RewiredPlayer.GetButtonDown("MoreInfo"))
        {
            TrackHexPickClick(m_CursorHex, false);
        }
        else
        {
            HexLand _tmpHexLand = GetStickInput(m_CursorHex);
            if (_tmpHexLand != m_CursorHex)
            {
                OverworldCamera.Instance.m_RtsCamera.m_FollowCursor = true;
                OverworldCamera.Instance.m_RtsCamera.EndFollow();
            }
            m_CursorHex = _tmpHexLand;

            TrackHexPickHover(m_CursorHex);
        }
    }
    /// <summary>
    /// Resumes spectating after a location menu opened from spectator mode is closed.
    /// </summary>
    void PeepLocationMenuClosed()
    {
        if (GameFlow.Instance.m_SpectatorMode)
        {
            StartSpectator();
        }
    }

    /// <summary>
    /// Opens information for the POI on m_CursorHex, which must not be null since callers check it
    /// first. It returns true only when a location menu was opened for a visited location; callers
    /// then stop tracking or spectating. A town on the character's own hex during movement counts
    /// as a click on that hex, and other POIs open the encyclopedia when they have more info.
    /// </summary>
    bool MoreInfoClick(HexLand _hexland)
    {
        MiniHexInfo _poi = m_CursorHex.GetPOI();
        bool _isTown = _poi.ShowLocationMenu();

        if (_poi is MiniHexTown || _isTown)
        {
            if (m_CursorHex == m_CharacterOverworld.m_HexLand &&
                m_Mode == TrackingMode.Movement)
            {
                TrackCheckClickPath(m_CursorHex, false, false, false);
            }
            else
            {
                if (_poi.m_VisitedBy.Count > 0)
                {
                    m_MovementFSM.SendEvent("peepLocationMenu");

                    ContinueFSM continueFSM;
                    // In spectator mode, closing the menu resumes spectating; otherwise it sends
                    // "Continue" to the movement FSM.
                    if (m_Mode == TrackingMode.Spectator)
                    {
                        continueFSM = new ContinueFSM(new Action(PeepLocationMenuClosed), ContinueFSM.WaitClients.Self);
                    }
                    else
                    {
                        continueFSM = new ContinueFSM(m_MovementFSM.Fsm, "Continue");
                    }

                    m_CharacterOverworld.PeepLocationMenu(m_CursorHex, continueFSM);
                    return true;
                }
                else if (_poi.HasMoreInfo)
                {
                    Action _onClose = delegate
                    {
                        m_MovementFSM.SendEvent("Continue");
                    };
                    
                    Encyclopedia.Instance.ShowDirect(_poi.GetMoreInfoString(), _onClose);
                    return false;
                }
                return false;
            }
        }
        else if (_poi.HasMoreInfo)
        {
            Action _onClose = delegate
            {
                m_MovementFSM.SendEvent("Continue");
            };

            Encyclopedia.Instance.ShowDirect(_poi.GetMoreInfoString(), _onClose);
        }
        return false;
    }

    /// <summary>
    /// Mouse input during movement. It returns true on mouse activity so UpdateHexMove skips the
    /// controller. When the mouse is off screen it returns false at once and drops the forced
    /// reengage. Buttons are checked in order: KeyMoreInfo, KeyPing, Focus (which acts as a
    /// right-click), OkMouse, and only then hover.
    /// </summary>
    bool TrackMouse()
	{
		Vector3 _mousePos = Input.mousePosition;

        if( _mousePos.x < 0 || _mousePos.x > Screen.width ||
            _mousePos.y < 0 || _mousePos.y > Screen.height )
        {
            m_ForceReengageMouse = false;
            return false;
        }

        HexLand _hexLand = null;
        Camera _cam = FTKHub.Instance.m_OverworldCamera;
        Ray inputRay = _cam.ScreenPointToRay(Input.mousePosition);
        RaycastHit _raycastHit;
        bool _binary = Physics.Raycast(inputRay, out _raycastHit, 500, m_LayerMask);
        GameObject _go = null;
        bool _newMousePos = false;

        if ( _mousePos != m_LastMousePos || m_ForceReengageMouse )
        {
            m_LastMousePos = _mousePos; 
            _newMousePos = true;
            m_ForceReengageMouse = false;
        }


        if (!m_CharacterOverworld.m_InputFocus.m_HasInputFocus)
        {
            if (_binary )
            {
                if( _newMousePos )
                {
                    FTKInput.Instance.SetFocus(m_CharacterOverworld.m_InputFocus);
                }
            }
        }

        if (!m_CharacterOverworld.m_InputFocus.m_HasInputFocus)
        {
            return false;
        }

		if(_binary)
		{
            if( !m_UsingThumbStick || _newMousePos )
            {
                _go = _raycastHit.collider.gameObject;

                _hexLand = _go.GetComponent<HexLand>();

                // A hit on a dungeon model that is not a HexLand falls back to the dungeon's hex,
                // but only once the dungeon is revealed.
                if (_hexLand == null)
                {
                    MiniHexDungeon _miniHexDungeon = _go.GetComponentInParent<MiniHexDungeon>();
                    if (_miniHexDungeon && _miniHexDungeon.IsRevealed())
                    {
                        _hexLand = _miniHexDungeon.m_HexLand;
                    }
                }

                if ( _newMousePos )
                {
                    m_CursorHex = _hexLand;
                }
                else
                {
                    // Reached only when the thumbstick is not in use and the mouse did not move,
                    // so the cursor stays on the hex already chosen.
                    _hexLand = m_CursorHex;
                }

                if (FTKInput.Instance.GetButtonDown(m_CharacterOverworld.m_RewiredPlayer, "KeyMoreInfo"))
                {
                    if (m_CursorHex && m_CursorHex.GetPOI() && !m_CursorHex.GetPOI().m_Hidden)
                    {
                        if (MoreInfoClick(m_CursorHex))
                        {
                            StopTracking();
                        }
                    }
                }
                else if( FTKInput.Instance.GetButtonDown(m_CharacterOverworld.m_RewiredPlayer, "KeyPing") && m_CursorHex )
                {
                    // Pings are limited by m_MarkPingTimer and are sent to every client, including
                    // this one.
                    if (m_MarkPingTimer <= 0f)
                    {
                        m_MarkPingTimer = VisualParams.Instance.m_MapPingCoolDown;
                        GameFlow.Instance.RPCAllSelf("ToggleHexPingRPC", m_CharacterOverworld.m_FTKPlayerID, m_CursorHex.GetHexLandID());
                    }
                }
                else if (FTKInput.Instance.GetButtonDown(m_CharacterOverworld.m_RewiredPlayer, "Focus"))
                {
                    TrackCheckClickPath(_hexLand, false, true, false);
                    _newMousePos = true;
                }
                else if (m_CharacterOverworld.m_RewiredPlayer.GetButtonDown("OkMouse"))
                {
                    TrackCheckClickPath(_hexLand, false, false, false);
                    _newMousePos = true;
                }
                else
                {
                    TrackCheckHoverPath(_hexLand);
                }
            }
		}

        return _newMousePos;
	}

	/// <summary>
	/// Controller input during movement. OK and Focus pass forceMove so the path already shown by
	/// hovering is committed, MoreInfo opens POI info, PingMap pings, and otherwise the stick moves
	/// the cursor and hovers it.
	/// </summary>
	void TrackController()
	{

		if(m_ForceReengageController)
		{
			UpdateCursorHex();
			m_ForceReengageController = false;
		}

		if(m_CharacterOverworld.m_RewiredPlayer.GetButtonDown(uiFTKButton.OK_BUTTON))
		{
            if (!FTKHub.Instance.m_DeveloperConsole.showing)
            {
                TrackCheckClickPath(m_CursorHex, true, false, true);
            }
		}
		else if(m_CharacterOverworld.m_RewiredPlayer.GetButtonDown("Focus"))
		{
			TrackCheckClickPath(m_CursorHex, true, true, true);
		}
		else if(m_CharacterOverworld.m_RewiredPlayer.GetButtonDown("MoreInfo"))
		{
            if (m_CursorHex && m_CursorHex.GetPOI() && !m_CursorHex.GetPOI().m_Hidden)
            {
                if (MoreInfoClick(m_CursorHex))
                {
                    StopTracking();
                }
            }
		}
        else if (m_CharacterOverworld.m_RewiredPlayer.GetButtonDown("PingMap") && m_MarkPingTimer <= 0f)
        {
            m_MarkPingTimer = VisualParams.Instance.m_MapPingCoolDown;
            GameFlow.Instance.RPCAllSelf("ToggleHexPingRPC", m_CharacterOverworld.m_FTKPlayerID, m_CursorHex.GetHexLandID());
        }
        else
		{
            // When the cursor moves a hex, the camera switches to following the cursor and stops
            // following its current target.
            HexLand _tmpHexLand = GetStickInput(m_CursorHex);
            if( _tmpHexLand != m_CursorHex )
            {
                OverworldCamera.Instance.m_RtsCamera.m_FollowCursor = true;
                OverworldCamera.Instance.m_RtsCamera.EndFollow();
            }
            m_CursorHex = _tmpHexLand;

            if (m_UsingThumbStick)
            {
                TrackCheckHoverPath(m_CursorHex);
            }
        }
	}

    /// <summary>
    /// Adds each frame's stick axes times deltaTime and steps the cursor one neighbour once the sum
    /// reaches the current threshold. With the default threshold of 1 and the stick held fully
    /// right, this takes about one second. Each step clears the sum and switches to
    /// m_AxisInputThreshold2, and releasing the stick restores m_AxisInputThreshold. While the
    /// developer console is open, no step is taken.
    /// </summary>
    HexLand GetStickInput( HexLand _cur )
    {
        float _horizVal = m_CharacterOverworld.m_RewiredPlayer.GetAxis("HexMoveHorizontal");
        float _vertVal = m_CharacterOverworld.m_RewiredPlayer.GetAxis("HexMoveVertical");

        m_AxisInput.x += _horizVal * Time.deltaTime;
        m_AxisInput.y += _vertVal * Time.deltaTime;

        if (_horizVal == 0 && _vertVal == 0)
        {
            m_AxisInputThresholdCur = m_AxisInputThreshold;
        }

        if (m_AxisInput.magnitude < m_AxisInputThresholdCur)
        {
            return _cur;
        }

        Vector2 _axis = m_AxisInput.normalized;
        _horizVal = _axis.x;
        _vertVal = _axis.y;

        m_AxisInput = Vector2.zero;

        HexLand _hexLand = _cur;
        m_AxisInputThresholdCur = m_AxisInputThreshold2;

        if (FTKHub.Instance.m_DeveloperConsole.showing)
        {
            return _cur;
        }
        
        if (_horizVal != 0 || _vertVal != 0)
        {
            // The angle picks one of six 60-degree sectors: right from -30 to 30 degrees,
            // top-right up to 90, top-left up to 150, bottom-right from -90 to -30, bottom-left
            // from -150 to -90, and left beyond 150 either way. For example, input (-0.5, 0.87)
            // gives about 120 degrees, which is top-left.
            float _tmpDegree = Mathf.Atan2(_vertVal, _horizVal);
            float _side = Mathf.PI / 6f;
            float _side2 = Mathf.PI / 2f;

            if (_tmpDegree <= _side && _tmpDegree > -_side)
            {
                _hexLand = _cur.TryGetSpatialNeighbor(HexLand.Neighbor.right);
            }
            else if (_tmpDegree <= _side2 && _tmpDegree > _side)
            {
                _hexLand = _cur.TryGetSpatialNeighbor(HexLand.Neighbor.topRight);
            }
            else if (_tmpDegree >= _side2 && _tmpDegree < Mathf.PI - _side)
            {
                _hexLand = _cur.TryGetSpatialNeighbor(HexLand.Neighbor.topLeft);
            }
            else if (_tmpDegree >= -_side2 && _tmpDegree < -_side)
            {
                _hexLand = _cur.TryGetSpatialNeighbor(HexLand.Neighbor.bottomRight);
            }
            else if (_tmpDegree <= -_side2 && _tmpDegree > -Mathf.PI + _side)
            {
                _hexLand = _cur.TryGetSpatialNeighbor(HexLand.Neighbor.bottomLeft);
            }
            else if (_tmpDegree >= 0f && _tmpDegree >= Mathf.PI - _side)
            {
                _hexLand = _cur.TryGetSpatialNeighbor(HexLand.Neighbor.left);
            }
            else if (_tmpDegree < -Mathf.PI + _side)
            {
                _hexLand = _cur.TryGetSpatialNeighbor(HexLand.Neighbor.left);
            }

            m_UsingThumbStick = true;

            MouseVisibility.Instance.ShowMouseCursor(false);

            m_CursorHexRenderer.gameObject.SetActive(true);
            m_CursorHexRenderer.position = _hexLand.transform.position;
            m_CursorHexRenderer.position += new Vector3(0f, m_CursorHexOffset, 0);

            // The cursor tint shows whether the new hex can be travelled, or shows travellable
            // whenever the character is airborne in an airship.
            SetCursorHexColor(IsTrackableHex(_hexLand) || (m_CharacterOverworld.IsInAirShip() && m_CharacterOverworld.IsInAir()));

            if (m_Mode == TrackingMode.Movement)
            {
                // The old tentative path is set idle so that the hover for the new hex draws a
                // fresh one.
                ClearDrawPath(m_HexListPartial);
            }
        }

        return _hexLand;
    }

    /// <summary>
    /// Tints the cursor with its original colour when _canTravel is true, and with
    /// m_CursorHexBlockedColor when it is false.
    /// </summary>
    void SetCursorHexColor(bool _canTravel)
    {
        Color _color = m_CursorHexOriginalColor;
        if( !_canTravel )
        {
            _color = m_CursorHexBlockedColor;
        }

        MeshRenderer mr = m_CursorHexRenderer.GetComponent<MeshRenderer>();
        mr.material.SetColor("_TintColor", _color);
    }

    bool IsTrackableHex(HexLand _hexland)
    {
        return _hexland.CanTravel();
    }

    /// <summary>
    /// One frame of movement tracking. It clears and redraws the paths, places the footsteps, lets
    /// the mouse act first, and hands the frame to the controller only when the mouse showed no
    /// activity. It then updates the POI warnings.
    /// </summary>
    void UpdateHexMove()
    {
        ClearDrawPath(m_HexListPartial);
        DrawPath(m_HexList, m_ActionPoints, FTKHex.ActiveMode.Commited);

        DrawWayPoint();

        bool _controllerUnused = false;
        if (!FTKUI.IsMouseOverUI() && m_CharacterOverworld.m_IsUseMouse)
        {
            _controllerUnused = TrackMouse();
        }

        if (!_controllerUnused && m_Mode == TrackingMode.Movement && m_CharacterOverworld.m_InputFocus.m_HasInputFocus)
        {
            TrackController();
        }
        else
        {
            m_UsingThumbStick = false;
        }

        UpdatePOIWarning();

        if (m_Mode == TrackingMode.Movement)
        {
            // Failsafe to make sure we stop ignoring mouse state.
            m_ForceReengageController = false;
            m_ForceReengageMouse = false;
        }
    }

    /// <summary>
    /// One frame of hex picking. It skips the first frame after StartPickHex, keeps the character's
    /// hex highlighted, and gives the mouse priority over the controller in the same way as
    /// UpdateHexMove.
    /// </summary>
    public void UpdateHexPick()
    {
        if (m_PickFirstFrame)
        {
            m_PickFirstFrame = false;
            return;
        }

        bool _controllerUnused = false;

        m_CharacterOverworld.m_HexLand.HighLight();

        if (FTKUI.IsMouseOverUI() == false && m_CharacterOverworld.m_IsUseMouse)
        {
            _controllerUnused = TrackMousePickHex();
        }

        if (_controllerUnused == false &&
            m_Mode == TrackingMode.PickHex &&
            m_CharacterOverworld.m_InputFocus.m_HasInputFocus)
        {
            TrackControllerPickHex();
        }
        else
        {
            m_UsingThumbStick = false;
        }
    }

    /// <summary>
    /// One frame of spectating. It does nothing while the overworld camera is disabled, and unlike
    /// movement it does not check m_IsUseMouse before reading the mouse.
    /// </summary>
    void UpdateHexSpectate()
    {
        if (!OverworldCamera.Instance.m_Camera.enabled)
        {
            return;
        }

        bool _controllerUnused = false;


        if (!FTKUI.IsMouseOverUI())
        {
            _controllerUnused = SpectateMouse();
        }

        if (_controllerUnused == false &&
            m_CharacterOverworld.m_InputFocus.m_HasInputFocus)
        {
            SpectateController();
        }
        else
        {
            m_UsingThumbStick = false;
        }
    }


    /// <summary>
    /// Spectator mouse handling: the same focus and activity rules as TrackMouse, with no paths.
    /// OkMouse only counts as activity, and hovering just moves the cursor.
    /// </summary>
    bool SpectateMouse()
    {
        Vector3 _mousePos = Input.mousePosition;

        HexLand _hexLand = null;
        Camera _cam = FTKHub.Instance.m_OverworldCamera;
        Ray inputRay = _cam.ScreenPointToRay(Input.mousePosition);
        RaycastHit _raycastHit;
        bool _binary = Physics.Raycast(inputRay, out _raycastHit, 500, m_LayerMask);
        GameObject _go = null;
        bool _newMousePos = false;

        if (_mousePos != m_LastMousePos)
        {
            m_LastMousePos = _mousePos;
            _newMousePos = true;
        }

        if (!m_CharacterOverworld.m_InputFocus.m_HasInputFocus)
        {
            if (_binary)
            {
                if (_newMousePos)
                {
                    FTKInput.Instance.SetFocus(m_CharacterOverworld.m_InputFocus);
                }
            }
        }

        if (!m_CharacterOverworld.m_InputFocus.m_HasInputFocus)
        {
            return false;
        }

        if (_binary)
        {
            if (!m_UsingThumbStick || _newMousePos)
            {
                _go = _raycastHit.collider.gameObject;

                _hexLand = _go.GetComponent<HexLand>();

                if (_newMousePos)
                {
                    m_CursorHex = _hexLand;
                }

                if (FTKInput.Instance.GetButtonDown(m_CharacterOverworld.m_RewiredPlayer, "KeyMoreInfo") &&
                    m_CursorHex && m_CursorHex.m_POI && !m_CursorHex.GetPOI().m_Hidden)
                {
                    if (MoreInfoClick(m_CursorHex))
                    {
                        StopSpectator(false);
                    }
                    _newMousePos = true;
                }
                else if (FTKInput.Instance.GetButtonDown(m_CharacterOverworld.m_RewiredPlayer, "KeyPing") &&
                    m_CursorHex && m_MarkPingTimer <= 0f)
                {
                    m_MarkPingTimer = VisualParams.Instance.m_MapPingCoolDown;
                    GameFlow.Instance.RPCAllSelf("ToggleHexPingRPC", m_CharacterOverworld.m_FTKPlayerID, m_CursorHex.GetHexLandID());
                    _newMousePos = true;
                }
                else if (m_CharacterOverworld.m_RewiredPlayer.GetButtonDown("OkMouse"))
                {
                    _newMousePos = true;
                }
                else
                {
                    SpectateHoverHex(_hexLand);
                }
            }
        }

        return _newMousePos;
    }

    /// <summary>
    /// Spectator controller handling. MoreInfo acts only while the thumbstick is in use, PingMap
    /// pings, and otherwise the stick moves the cursor.
    /// </summary>
    void SpectateController()
    {
        if (m_CharacterOverworld.m_RewiredPlayer.GetButtonDown("MoreInfo"))
        {
            if (m_UsingThumbStick && m_CursorHex && m_CursorHex.m_POI && !m_CursorHex.GetPOI().m_Hidden)
            {
                if (MoreInfoClick(m_CursorHex))
                {
                    StopSpectator(false);
                }
            }
        }
        else if (m_CharacterOverworld.m_RewiredPlayer.GetButtonDown("PingMap") && m_MarkPingTimer <= 0f)
        {
            m_MarkPingTimer = VisualParams.Instance.m_MapPingCoolDown;
            GameFlow.Instance.RPCAllSelf("ToggleHexPingRPC", m_CharacterOverworld.m_FTKPlayerID, m_CursorHex.GetHexLandID());
        }
        else
        {
            HexLand _tmpHexLand = GetStickInput(m_CursorHex);
            if (_tmpHexLand != m_CursorHex)
            {
                OverworldCamera.Instance.m_RtsCamera.m_FollowCursor = true;
                OverworldCamera.Instance.m_RtsCamera.EndFollow();
            }
            m_CursorHex = _tmpHexLand;

            if (m_UsingThumbStick)
            {
                SpectateHoverHex(m_CursorHex);
            }
        }
    }

    /// <summary>
    /// Moves the spectator cursor to the hex. The cursor is always tinted with the blocked colour
    /// in this mode, because spectators cannot travel.
    /// </summary>
    void SpectateHoverHex( HexLand _hexland )
    {
        SetCursorHexColor(false);

        m_LastHex = _hexland;

        m_CursorHex = m_LastHex;
        UpdateCursorHex();

        VisualParams.Instance.SetCursor(false);
    }

    // Update is called once per frame
    void Update()
	{
        // In controller cursor mode the method returns before the ping timer, so the ping cooldown
        // pauses there. A modal UI returns after the timer, which keeps counting down.
        if (FTKInput.Instance.m_ControllerCursorMode)
        {
            return;
        }

        // Float so no spam
        m_MarkPingTimer -= Time.deltaTime;
        if( m_MarkPingTimer < 0f )
        {
            m_MarkPingTimer = 0f;
        }

        if (FTKUI.Instance.IsModal)
        {
            return;
        }

        if (m_CharacterOverworld == null && m_Mode != TrackingMode.Spectator )
        {
            return;
        }

        if (FTKUI.IsMouseOverUI() && m_Mode != TrackingMode.None && Cursor.visible )
        {
            VisualParams.Instance.SetCursor(false);
        }

        // An active hex pick takes precedence over m_Mode, so picking works even when a movement
        // or spectate mode is still set.
        if (m_PickingMode != HexPickingMode.None)
        {
            UpdateHexPick();
        }
        else if(m_Mode == TrackingMode.Movement)
		{
            UpdateHexMove();
            CheckUserAction();
        }
        else if( m_Mode == TrackingMode.Spectator )
        {
            UpdateHexSpectate();
        }
    }
}
