/*
 * Tracks which UI selectable a controller or keyboard has focused within one group of selectables,
 * and turns button presses into clicks, toggles, dropdown show and hide, directional moves and
 * cancel. SetFocus marks the group as focused, queues a starting selection and rebuilds the shared
 * m_CurrentSelectables set; Update then runs every frame while focused. Each frame it rebuilds
 * that set, skips the first frame after focus, wires navigation once, reconciles queued and
 * pointer selections with FTKInput's global selection, and then handles input. A separate SimulNav
 * mode, entered through SetSimulNavFocus, reads buttons from one given Rewired player through
 * UpdateMPCharacterSelect. OnSetFocus and OnLostFocus switch named canvas groups off and back on
 * around the focus.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using System.Collections.Generic;
using System;

public class FTKInputFocus : MonoBehaviour
{
    /// <summary>
    /// Picks which cached first-interactable entry FindSelectable returns when no valid selection
    /// remains; if that cached entry is null, FindSelectable falls back to scanning
    /// m_CurrentSelectables in order.
    /// </summary>
    public enum SelectFirstFrom {
        Selectable,
        ParentTransform,
        SelectableBelow,
    }

    public bool m_IsModal;
    /// <summary>
    /// Primary group; it comes first in m_CurrentSelectables, and its first interactable entry
    /// becomes m_SelectableFirst. Pressing down from one of these jumps to m_ListFirst.
    /// </summary>
    public List<FTKSelectable> m_Selectables = new List<FTKSelectable>();
    public NavigationSetup m_NavigationSetup;
    public SelectFirstFrom m_SelectFirstFrom = SelectFirstFrom.ParentTransform;
    public delegate void PointerExitCallback(FTKSelectable f);
    public PointerExitCallback m_PointerExitCallback;
    /// <summary>
    /// Every FTKSelectable under this transform forms the middle group. Unity's
    /// GetComponentsInChildren is called without includeInactive, so only components on active
    /// objects are found.
    /// </summary>
    public Transform m_SelectableParent;
    /// <summary>
    /// Fallback starting selection for SetFocus, used when the passed selectable is null or
    /// inactive.
    /// </summary>
    public FTKSelectable m_FirstSelected;

    /// <summary>
    /// The selection this focus believes is current; Update compares it every frame against
    /// FTKInput's global selection and the pending fields.
    /// </summary>
    public FTKSelectable m_CurrentSelected;
    public FTKSelectable m_LastDownSelected;
    public bool m_HasInputFocus;
    public FTKInput.InputMode m_InputMode = FTKInput.InputMode.SystemUI;
    /// <summary>
    /// Set by SetFocus (outside movement mode) and by CheckUpdate; the next Update past the
    /// first-frame skip calls SetupNavigation and returns without reading input.
    /// </summary>
    private bool m_IsUpdateSelected = false;

    /// <summary>
    /// Last group in m_CurrentSelectables; its first interactable entry becomes
    /// m_SelectableBelowFirst, and pressing up from one of these jumps to m_ListFirst.
    /// </summary>
    public List<FTKSelectable> m_SelectablesBelow = new List<FTKSelectable>();

    public bool m_LeftRightChangeFocus;
    public bool m_ResetNavigationHistory;
    public bool m_GoBackOnCancel;
    public bool m_AllowNonInteractableSelect = false;
    public bool m_IsCloseOnLoseFocus = false;

    public delegate void OnCancel();
    /// <summary>
    /// Invoked on UICancel when no dropdown is open, both in normal input handling and in
    /// UpdateMPCharacterSelect.
    /// </summary>
    public OnCancel m_Cancel;
    public delegate void OnNoSelection();
    /// <summary>
    /// Called at the end of every normal-mode Update frame in which m_CurrentSelected is still
    /// null.
    /// </summary>
    public OnNoSelection m_NoSelectionCallback;

    /// <summary>
    /// When true, OnClose restores m_InputState once and then drops it.
    /// </summary>
    public bool m_SaveInputState;
    [System.NonSerialized]
    public FTKInputState m_InputState;
    [System.NonSerialized]
    public System.Action m_CloseCallback;
    [System.NonSerialized]
    public bool m_FirstFrameAfterSetFocus = false;
    [System.NonSerialized]
    public UnityEngine.UI.Dropdown m_DropDown;
    [System.NonSerialized]
    public Navigation m_DropDownNavigation;

    /// <summary>
    /// In this mode Update ignores m_HasInputFocus and runs only while m_IsMPCharacterSelectModeOn
    /// is true.
    /// </summary>
    public bool m_IsMPCharacterSelectMode;
    public bool m_IsMPCharacterSelectModeOn;
    [System.NonSerialized]
    public Rewired.Player m_MPCSController;
    private uiQuickPlayerCreate m_QuickPCreate;
    [System.NonSerialized]
    public FTKSelectable m_ListFirst;
    [System.NonSerialized]
    public FTKSelectable m_SelectableFirst;
    [System.NonSerialized]
    public FTKSelectable m_SelectableBelowFirst;

    public delegate void WatchAxis(uiItemIcon.NavDir _dir);
    /// <summary>
    /// Vertical and horizontal callbacks run on D-pad presses whenever something is selected, in
    /// addition to the normal directional handling below them in Update.
    /// </summary>
    public WatchAxis m_VerticalCallback;
    public WatchAxis m_HorizontalCallback;

    public delegate void EndsCallback(uiItemIcon.NavDir _dir);
    /// <summary>
    /// Called when a directional move finds no target or a target outside the set; in normal mode
    /// calling it also ends that frame's Update.
    /// </summary>
    public EndsCallback m_EndsCallback;

    /// <summary>
    /// Canvas groups named here are switched off in OnSetFocus; GetCanvasGroup resolves each ID by
    /// GameObject name.
    /// </summary>
    public List<CanvasGroupID> m_SetNonInteract = new List<CanvasGroupID>();
    /// <summary>
    /// Only the groups this focus actually switched off, so OnLostFocus re-enables exactly those
    /// and leaves groups that were already non-interactable alone.
    /// </summary>
    public List<CanvasGroup> m_CurrentDisableCanvas = new List<CanvasGroup>();

    public uiButtonPromptTag m_ButtonPromptTag;
    /// <summary>
    /// When set, every processed Update frame clears FTKInput's m_WaitingForPopup.
    /// </summary>
    public bool m_IsPopUp;
    public bool m_IsOptionSubMenu;

    // all selectables + below
    [System.NonSerialized]
    public List<FTKSelectable> m_CurrentSelectables = new List<FTKSelectable>();
    /// <summary>
    /// Interactable children of m_SelectableParent only; used for the up/down group jumps,
    /// FindCorrespondingSelectable and ClearSimulNavFocus.
    /// </summary>
    [System.NonSerialized]
    public List<FTKSelectable> m_CurrentSelectablesUnderParent = new List<FTKSelectable>();
    /// <summary>
    /// Merged entries go into m_CurrentSelectables after m_Selectables. Awake does not bind them;
    /// UpdateSelectables does. They can supply m_SelectableFirst only when m_Selectables has no
    /// interactable entry.
    /// </summary>
    [System.NonSerialized]
    public List<FTKSelectable> m_MergeSelectables = new List<FTKSelectable>();

    /// <summary>
    /// Binds each selectable in the listed, parent and below groups to this focus and caches its UI
    /// Selectable component, so later IsInteractable calls can use m_UnitySelectable directly.
    /// </summary>
    private void Awake()
    {
        foreach(FTKSelectable s in m_Selectables)
        {
            s.m_InputFocus = this;
            if (s.m_UnitySelectable == null)
            {
                s.m_UnitySelectable = s.GetComponent<UnityEngine.UI.Selectable>();
            }
            if (s.m_UnitySelectable == null)
            {
                Debug.LogError("FTKInputFocus Awake Error");
            }
        }

        if(m_SelectableParent != null)
        {
            FTKSelectable[] selectables = m_SelectableParent.GetComponentsInChildren<FTKSelectable>();
            foreach(FTKSelectable s in selectables)
            {
                s.m_InputFocus = this;
                if (s.m_UnitySelectable == null)
                {
                    s.m_UnitySelectable = s.GetComponent<UnityEngine.UI.Selectable>();
                }
                if (s.m_UnitySelectable == null)
                {
                    Debug.LogError("FTKInputFocus Awake Error2");
                }
            }
        }

        foreach (FTKSelectable s in m_SelectablesBelow)
        {
            s.m_InputFocus = this;
            if (s.m_UnitySelectable == null)
            {
                s.m_UnitySelectable = s.GetComponent<UnityEngine.UI.Selectable>();
            }
            if (s.m_UnitySelectable == null)
            {
                Debug.LogError("FTKInputFocus Awake Error3");
            }
        }
    }

    /// <summary>
    /// Rebuilds m_CurrentSelectables from scratch in a fixed order: listed, merged, parent
    /// children, below, keeping only entries interactable right now. Example: m_Selectables [A,
    /// B(off)], children [C, D], below [E] gives [A, C, D, E], m_SelectableFirst A, m_ListFirst C,
    /// m_SelectableBelowFirst E. An entry found in two sources appears twice. Index lookups and the
    /// FindSelectable fallback depend on this order.
    /// </summary>
    public void UpdateSelectables()
    {
        m_CurrentSelectables.Clear();
        m_CurrentSelectablesUnderParent.Clear();

        m_SelectableFirst = null;
        foreach (FTKSelectable s in m_Selectables)
        {
            s.m_InputFocus = this;
            if (s.m_UnitySelectable == null)
            {
                s.m_UnitySelectable = s.GetComponent<UnityEngine.UI.Selectable>();
            }
            if (s.m_UnitySelectable == null)
            {
                Debug.LogError("FTKInputFocus UpdateSelectable Error");
            }
            // Interactability is sampled at rebuild time; IsInSelectableSet checks it again when
            // it is queried.
            if (s.m_UnitySelectable.IsInteractable())
            {
                if (m_SelectableFirst == null)
                {
                    m_SelectableFirst = s;
                }
                m_CurrentSelectables.Add(s);
            }
        }

        foreach (FTKSelectable s in m_MergeSelectables)
        {
            s.m_InputFocus = this;
            if (s.m_UnitySelectable == null)
            {
                s.m_UnitySelectable = s.GetComponent<UnityEngine.UI.Selectable>();
            }
            if (s.m_UnitySelectable == null)
            {
                Debug.LogError("FTKInputFocus UpdateSelectables Error2");
            }
            if (s.m_UnitySelectable.IsInteractable())
            {
                if (m_SelectableFirst == null)
                {
                    m_SelectableFirst = s;
                }
                m_CurrentSelectables.Add(s);
            }
        }

        if (m_SelectableParent != null)
        {
            FTKSelectable[] selectables = m_SelectableParent.GetComponentsInChildren<FTKSelectable>();
            m_ListFirst = null;
            foreach (FTKSelectable s in selectables)
            {
                if (s.m_UnitySelectable == null)
                {
                    s.m_UnitySelectable = s.GetComponent<UnityEngine.UI.Selectable>();
                }
                if (s.m_UnitySelectable == null)
                {
                    Debug.LogError("FTKInputFocus UpdateSelectables Error3");
                }
                s.m_InputFocus = this;
                if (s.m_UnitySelectable.IsInteractable())
                {
                    if (m_ListFirst == null)
                    {
                        m_ListFirst = s;
                    }
                    m_CurrentSelectables.Add(s);
                    m_CurrentSelectablesUnderParent.Add(s);
                }
            }
        }
        
        m_SelectableBelowFirst = null;
        foreach (FTKSelectable s in m_SelectablesBelow)
        {
            s.m_InputFocus = this;
            if (s.m_UnitySelectable == null)
            {
                s.m_UnitySelectable = s.GetComponent<UnityEngine.UI.Selectable>();
            }
            if (s.m_UnitySelectable == null)
            {
                Debug.LogError("FTKInputFocus UpdateSelectables Error4");
            }
            if (s.m_UnitySelectable.IsInteractable())
            {
                if (m_SelectableBelowFirst == null)
                {
                    m_SelectableBelowFirst = s;
                }
                m_CurrentSelectables.Add(s);
            }
        }
    }

    /// <summary>
    /// Removes the first listed selectable whose transform matches, and does nothing if none does.
    /// m_CurrentSelectables keeps the entry until the next rebuild.
    /// </summary>
    public void RemoveFromSelectable(Transform _sel)
    {
        FTKSelectable found = null;
        foreach(FTKSelectable s in m_Selectables)
        {
            if (s.transform == _sel)
            {
                found = s;
                break;
            }
        }
        if (found)
        {
            m_Selectables.Remove(found);
        }
    }

    /// <summary>
    /// Order matters here. A queued pointer selection overrides both the argument and
    /// m_FirstSelected. m_CurrentSelected is cleared so the next Update treats the queued pick as a
    /// change, and the first-frame flag delays input by a frame. In InGameMovement mode nothing is
    /// queued from the arguments and navigation is not rewired.
    /// </summary>
    public virtual void SetFocus(FTKSelectable _setCurrent)
    {
        m_HasInputFocus = true;
        m_IsMPCharacterSelectMode = false;
        // Input mode is global on FTKInput, so giving focus here switches it for the whole UI.
        FTKInput.Instance.m_InputMode = m_InputMode;
        m_DropDown = null;

        if (m_InputMode != FTKInput.InputMode.InGameMovement)
        {
            m_IsUpdateSelected = true;

            if (_setCurrent != null && _setCurrent.gameObject.activeInHierarchy)
            {
                m_NewSelected = _setCurrent;
            }
            else if (m_FirstSelected != null && m_FirstSelected.gameObject.activeInHierarchy)
            {
                m_NewSelected = m_FirstSelected;
            }
        }

        if (m_PointerSelected)
        {
            m_NewSelected = m_PointerSelected;
        }

        m_CurrentSelected = null;
        m_LastDownSelected = null;
        m_FirstFrameAfterSetFocus = true;

        // Rebuilding now lets lookups made right after SetFocus see the current set before the
        // next Update.
        UpdateSelectables();

        if (m_ButtonPromptTag)
        {
            // Prompts get the current player's overworld character when the hub has one for that
            // player ID, and null otherwise.
            if (FTKHub.Instance.m_PlayersOverworldByFID.ContainsKey(GameLogic.Instance.m_CurrentPlayer))
            {
                m_ButtonPromptTag.Initialize(GameLogic.Instance.GetCurrentCOW());
            }
            else
            {
                m_ButtonPromptTag.Initialize(null);
            }
        }
    }

    /// <summary>
    /// Appends and binds the selectable without a duplicate check; it joins m_CurrentSelectables
    /// only at the next UpdateSelectables.
    /// </summary>
    public void AddSelectables(FTKSelectable _s)
    {
        m_Selectables.Add(_s);
        _s.m_InputFocus = this;
        if (_s.m_UnitySelectable == null)
        {
            _s.m_UnitySelectable = _s.GetComponent<UnityEngine.UI.Selectable>();
        }
    }

    /// <summary>
    /// Runs the same per-frame logic as Unity's Update, on demand.
    /// </summary>
    public void ExternalUpdate()
    {
        this.Update();
    }

    /// <summary>
    /// Each frame passes through gates (chat box focus, mode and focus flags, movement mode),
    /// rebuilds the set, then spends one frame on the first-frame skip and one on navigation
    /// wiring. Only after that does it reconcile the selection and handle input. Example after
    /// SetFocus: frame 1 returns on the flag, frame 2 runs SetupNavigation, frame 3 adopts the
    /// queued m_NewSelected.
    /// </summary>
    protected virtual void Update()
    {
        if (uiChatBox.Instance && uiChatBox.Instance.HasFocus)
        {
            return;
        }

        // In SimulNav mode the general focus flag is ignored; only the On flag gates the frame.
        if (m_IsMPCharacterSelectMode)
        {
            if (!m_IsMPCharacterSelectModeOn)
            {
                return;
            }
        }
        else if (!m_HasInputFocus)
        {
            return;
        }

        // Movement mode does no selection work, but still clears the first-frame flag.
        if (m_InputMode == FTKInput.InputMode.InGameMovement)
        {
            m_FirstFrameAfterSetFocus = false;
            return;
        }

        // Rebuilt every frame so selectables that became interactable or not are picked up before
        // the membership checks below.
        UpdateSelectables();

        if (m_FirstFrameAfterSetFocus)
        {
            m_FirstFrameAfterSetFocus = false;
            return;
        }

        if (m_IsUpdateSelected)
        {
            SetupNavigation();
            m_IsUpdateSelected = false;
            return;
        }

        if (m_IsPopUp)
        {
            FTKInput.Instance.m_WaitingForPopup = false;
        }
        // The starting candidate is FTKInput's global selection.
        FTKSelectable current = FTKInput.GetSelectable();

        // In SimulNav mode the global selection is ignored unless it is an input field, and this
        // focus keeps its own m_CurrentSelected.
        if (m_IsMPCharacterSelectMode && !(current is FTKInputFieldSelectable))
        {
            current = m_CurrentSelected;
        }

        // Priority: pointer selection, then queued selection, then the candidate found above. Both
        // queued fields are cleared after reading, so each applies to a single frame.
        bool pointerSelected = false;
        if (m_PointerSelected)
        {
            current = m_PointerSelected;
            pointerSelected = true;
        }
        else if (m_NewSelected)
        {
            if (m_NewSelected != current)
            {
                current = m_NewSelected;
            }
        }
        m_PointerSelected = null;
        m_NewSelected = null;

        bool changeSelect = false;
        bool justSelect = false;
        if (current != m_CurrentSelected)
        {
            changeSelect = true;
        }

        // change selection
        if (changeSelect && current != null && IsInSelectableSet(current) && current.gameObject.activeInHierarchy)
        {
            justSelect = true;
        }

        if (justSelect)
        {
            if (m_CurrentSelected)
            {
                m_CurrentSelected.Deselect();
                // With mouse input off, switching away from anything other than an input field
                // also clears the input module's own selection.
                if (!FTKInput.Instance.m_StandaloneInputModule.allowMouseInput && !(current is FTKInputFieldSelectable))
                {
                    FTKInput.Instance.m_StandaloneInputModule.MyClearSelection();
                }
            }
            m_CurrentSelected = current;
            if (!m_IsMPCharacterSelectMode)
            {
                // In SimulNav mode the global selection is left alone; only this selectable's own
                // Select runs.
                FTKInput.SetSelectedReal(m_CurrentSelected, pointerSelected, true);
            }
            m_CurrentSelected.Select();
        }
        else
        {
            // Reached with no change, or with a rejected candidate. If the old selection is still
            // valid it is kept; otherwise a fresh one is chosen.
            bool currentCheck = false;
            if (m_CurrentSelected  && IsInSelectableSet(m_CurrentSelected) && m_CurrentSelected.gameObject.activeInHierarchy)
            {
                currentCheck = true;
            }

            if (currentCheck)
            {
                // give another select when setted in a frame before
                if (changeSelect)
                {
                    changeSelect = false;
                    FTKSelectable.SelectableDelegate tmp = m_CurrentSelected.m_OnSelect;
                    // clear callback
                    m_CurrentSelected.m_OnSelect = null;
                    m_CurrentSelected.Select();
                    // restore
                    m_CurrentSelected.m_OnSelect = tmp;
                }

				if (!m_IsMPCharacterSelectMode)
                {
                    FTKInput.SetSelectedReal(m_CurrentSelected, pointerSelected, false);
                }
                else
                {
                    m_CurrentSelected.Select();
                }
            }
            else
            {
                // The old selection is no longer valid: deselect it and pick via FindSelectable,
                // which may return null and trigger the no-selection callback later.
                if (m_CurrentSelected)
                {
                    m_CurrentSelected.Deselect();
                }
                m_CurrentSelected = FindSelectable();
                if (m_CurrentSelected)
                {
                    if (!m_IsMPCharacterSelectMode)
                    {
                        FTKInput.SetSelectedReal(m_CurrentSelected, pointerSelected, true);
                    }
                    m_CurrentSelected.Select();
                }
            }
        }

        if (m_IsMPCharacterSelectMode)
        {
            UpdateMPCharacterSelect();
        }
        else if (!FTKInput.Instance.m_ControllerCursorMode)
        {
            Rewired.Player controller = FTKInput.Instance.GetCurrentController();

            bool inputCancel = false;

            // press controller shortcut keys if selectable available
            if (controller != null)
            {
                if (m_CurrentSelected)
                {
                    // Which component exists decides what Ok does, in priority Button, Toggle,
                    // Dropdown; an input field reaches the last branch, which invokes a Button's
                    // onClick only if one is present.
                    Button btn = m_CurrentSelected.GetComponent<Button>();
                    Toggle toggle = m_CurrentSelected.GetComponent<Toggle>();
                    Dropdown dropdown = m_CurrentSelected.GetComponent<Dropdown>();
                    Selectable select = m_CurrentSelected.GetComponent<Selectable>();
                    InputField input = m_CurrentSelected.GetComponent<InputField>();

                    bool isClicked = false;

                    if (
                        (btn && btn.IsInteractable()) ||
                        (toggle && toggle.IsInteractable()) ||
                        (dropdown && dropdown.IsInteractable()) ||
                        (input && input.IsInteractable())
                        )
                    {
                        bool blockInput = false;
                        // The developer console blocks only the Ok branch; UICancel and Focus are
                        // still checked while it shows.
                        if (FTKHub.Instance.m_DeveloperConsole.showing)
                        {
                            blockInput = true;
                        }

                        if (!blockInput && controller.GetButtonDown("Ok"))
                        {
                            isClicked = true;

                            FTKInput.Instance.ResetLeftClick();

                            if (btn)
                            {
                                m_CurrentSelected.OnControllerClick();
                            }
                            else if (toggle)
                            {
                                toggle.isOn = !toggle.isOn;
                            }
                            else if (dropdown)
                            {
                                // Only one dropdown is open at a time; a previously opened one is
                                // hidden first.
                                if (m_DropDown)
                                {
                                    m_DropDown.Hide();
                                }
                                dropdown.Show();
                                m_DropDown = dropdown;
                            }
                            else
                            {
                                Button b = m_CurrentSelected.GetComponent<Button>();
                                if (b && b.onClick != null)
                                {
                                    m_CurrentSelected.GetComponent<Button>().onClick.Invoke();
                                }
                            }
                        }
                        else if (controller.GetButtonDown("UICancel"))
                        {
                            // Cancel with a dropdown selected closes the open one and sets
                            // inputCancel so the general cancel below does not also run. If none
                            // is open, inputCancel stays false and m_Cancel runs.
                            if (dropdown)
                            {
                                if (m_DropDown)
                                {
                                    inputCancel = true;

                                    m_DropDown.Hide();
                                    m_DropDown = null;
                                }
                            }
                            else if (input)
                            {
                                // Cancel on an input field deactivates it, makes its selectable
                                // non-interactable and ends the frame, skipping navigation, the
                                // general cancel and the no-selection callback.
                                FTKInputFieldSelectable s = input.GetComponent<FTKInputFieldSelectable>();
                                input.DeactivateInputField();
                                s.SetInteractable(false, true);
                                return;
                            }
                        }
                        else if (FTKInput.Instance.GetButtonDown(controller, "Focus"))
                        {
                            // Focus acts as a right click when a handler exists, and otherwise
                            // plays the invalid-action sound.
                            if (m_CurrentSelected.m_OnRightClick != null)
                            {
                                m_CurrentSelected.RightClick();
                                isClicked = true;
                            }
                            else
                            {
                                AudioManager.Instance.PlayInvalidActionSound();
                            }
                        }
                    }
                        
                    // When nothing was clicked this frame, OkMouse can still click a selectable
                    // that allows clicking anywhere.
                    if (!isClicked && m_CurrentSelected.m_CanClickAnywhere)
                    {
                        Debug.Log("Click anywhere "+name);
                        if (controller.GetButtonDown("OkMouse"))
                        {
                            m_CurrentSelected.OnControllerClick();
                        }
                    }

                    // These callbacks run even on frames where the selection just changed, unlike
                    // the directional handling below.
                    if (m_VerticalCallback != null)
                    {
                        if (controller.GetButtonDown("DUp"))
                        {
                            m_VerticalCallback(uiItemIcon.NavDir.up);
                        }
                        else if (controller.GetButtonDown("DDown"))
                        {
                            m_VerticalCallback(uiItemIcon.NavDir.down);
                        }
                    }

                    if (m_HorizontalCallback != null)
                    {
                        if (controller.GetButtonDown("DLeft"))
                        {
                            m_HorizontalCallback(uiItemIcon.NavDir.left);
                        }
                        else if (controller.GetButtonDown("DRight"))
                        {
                            m_HorizontalCallback(uiItemIcon.NavDir.right);
                        }
                    }

                    // Directional handling runs only on frames where the selection did not change.
                    if (!changeSelect)
                    {
                        // key navigation
                        string[] btns = new string[] { "DUp", "DDown", "DLeft", "DRight" };
                        uiItemIcon.NavDir[] dirs = new uiItemIcon.NavDir[] { uiItemIcon.NavDir.up, uiItemIcon.NavDir.down, uiItemIcon.NavDir.left, uiItemIcon.NavDir.right };
                        // The methods are bound to the current UI Selectable and evaluated only
                        // when their button is down; only the first pressed direction in the order
                        // up, down, left, right is handled, because of the break.
                        FindSelectablesFunc[] funcs = new FindSelectablesFunc[] { select.FindSelectableOnUp, select.FindSelectableOnDown, select.FindSelectableOnLeft, select.FindSelectableOnRight };
                        for (int i = 0; i < btns.Length; i++)
                        {
                            if (controller.GetButtonDown(btns[i]))
                            {
                                // found next selectable
                                Selectable sel = funcs[i]();
                                // A missing target, or one outside the set, counts as an edge:
                                // with an ends callback, that callback runs and the frame ends.
                                // Without one, the group jumps below are still checked.
                                if (sel == null)
                                {
                                    if (m_EndsCallback != null)
                                    {
                                        m_EndsCallback(dirs[i]);
                                        return;
                                    }
                                }
                                else
                                {
                                    FTKSelectable nextSelectable = sel.GetComponent<FTKSelectable>();
                                    if (nextSelectable == null || !IsInSelectableSet(nextSelectable))
                                    {
                                        if (m_EndsCallback != null)
                                        {
                                            m_EndsCallback(dirs[i]);
                                            return;
                                        }
                                    }
                                }

                                // Group jumps override the normal neighbour: up from a parent
                                // child goes to m_SelectableFirst and up from a below entry goes
                                // to m_ListFirst. Down from a listed entry goes to m_ListFirst and
                                // down from a parent child goes to m_SelectableBelowFirst. When no
                                // jump applies, the loop ends without changing the selection here.
                                if (i == 0)
                                {
                                    // check up in below section
                                    if (m_CurrentSelectablesUnderParent.Contains(m_CurrentSelected))
                                    {
                                        if (m_SelectableFirst)
                                        {
                                            FTKInput.SetSelected(m_SelectableFirst);
                                            return;
                                        }
                                    }
                                    else if (m_SelectablesBelow != null && m_SelectablesBelow.Contains(m_CurrentSelected))
                                    {
                                        if (m_ListFirst)
                                        {
                                            FTKInput.SetSelected(m_ListFirst);
                                            return;
                                        }
                                    }
                                }
                                else if (i == 1)
                                {
                                    // check down in below section
                                    if (m_Selectables != null && m_Selectables.Contains(m_CurrentSelected))
                                    {
                                        if (m_ListFirst)
                                        {
                                            FTKInput.SetSelected(m_ListFirst);
                                            return;
                                        }
                                    }
                                    else if (m_CurrentSelectablesUnderParent.Contains(m_CurrentSelected))
                                    {
                                        if (m_SelectableBelowFirst)
                                        {
                                            FTKInput.SetSelected(m_SelectableBelowFirst);
                                            return;
                                        }
                                    }
                                }

                                break;
                            }
                        }
                    }
                }

                // invoke cancel
                if (!inputCancel && controller.GetButtonDown("UICancel"))
                {
                    if (m_DropDown)
                    {
                        m_DropDown.Hide();
                        FTKInput.SetSelected(m_DropDown.GetComponent<FTKSelectable>());
                        m_DropDown = null;
                    }
                    else if (m_Cancel != null)
                    {
                        m_Cancel();
                    }
                }
            }

            // Fires every frame for as long as nothing is selected.
            if (!m_CurrentSelected && m_NoSelectionCallback != null)
            {
                m_NoSelectionCallback();
            }
        }
    }

    /// <summary>
    /// Each ID is expected to name a group in FTKHub's list. Only groups that are interactable now
    /// are switched off and recorded, and the record is cleared first so it reflects this focus
    /// session alone.
    /// </summary>
    public virtual void OnSetFocus()
    {
        m_CurrentDisableCanvas.Clear();
        foreach (CanvasGroupID id in m_SetNonInteract)
        {
            CanvasGroup group = GetCanvasGroup(id);
            if (group.interactable)
            {
                m_CurrentDisableCanvas.Add(group);
                group.interactable = false;
                group.blocksRaycasts = false;
            }
        }
    }

    /// <summary>
    /// Hook that SetSimulNavFocus calls before it changes any state; empty here.
    /// </summary>
    public virtual void OnPreSetFocus()
    {
    }

    /// <summary>
    /// Undoes OnSetFocus by re-enabling the recorded groups, and hides any open dropdown.
    /// </summary>
    public virtual void OnLostFocus()
    {
        if (m_DropDown)
        {
            m_DropDown.Hide();
            m_DropDown = null;
        }

        foreach (CanvasGroup g in m_CurrentDisableCanvas)
        {
            g.interactable = true;
            g.blocksRaycasts = true;
        }

        // clean up up/down historay
        m_LastDownSelected = null;
    }

    /// <summary>
    /// Closing goes through FTKInput, which is given this focus; OnClose is the teardown hook.
    /// </summary>
    public void Close()
    {
        FTKInput.Instance.Close(this);
    }

    /// <summary>
    /// Restores the saved input state only once, since it is cleared after restoring, and then runs
    /// the close callback.
    /// </summary>
    public virtual void OnClose()
    {
        if (m_SaveInputState && m_InputState != null)
        {
            m_InputState.Restore();
            m_InputState = null;
        }

        if (m_CloseCallback != null)
        {
            m_CloseCallback();
        }
    }

    /// <summary>
    /// Linear search of the hub's list by GameObject name; the first match wins and null is
    /// returned when none matches.
    /// </summary>
    public CanvasGroup GetCanvasGroup(CanvasGroupID _cid)
    {
        List<CanvasGroup> list = FTKHub.Instance.m_CanvasGroupList;

        foreach (CanvasGroup cg in list)
        {
            if (cg.gameObject.name == _cid.m_CanvasName)
            {
                return cg;
            }
        }
        return null;
    }

    /// <summary>
    /// Links each interactable child of m_SelectableParent to the nearest interactable previous and
    /// next child in hierarchy order; Horizontal uses left/right, any other non-None value uses
    /// up/down. Example [A, B(off), C]: A's down is C and C's up is A, A's up and C's down are
    /// null, and B is left untouched. Neighbour checks use the cached m_UnitySelectable.
    /// </summary>
    public void SetupNavigation()
    {
        if (m_NavigationSetup == NavigationSetup.None)
        {
            return;
        }

        if (m_SelectableParent != null)
        {
            uiItemIcon.NavDir orgup;
            uiItemIcon.NavDir orgdown;

            if (m_NavigationSetup == NavigationSetup.Horizontal)
            {
                orgup = uiItemIcon.NavDir.left;
                orgdown = uiItemIcon.NavDir.right;
            }
            else
            {
                orgup = uiItemIcon.NavDir.up;
                orgdown = uiItemIcon.NavDir.down;
            }

            FTKSelectable[] selectables = m_SelectableParent.GetComponentsInChildren<FTKSelectable>();

            for (int i = 0; i < selectables.Length; i++)
            {
                Selectable x = selectables[i].GetComponent<UnityEngine.UI.Selectable>();
                if (!x.IsInteractable())
                {
                    continue;
                }

                // up rect
                int iup = i;
                while (--iup >= 0 && !selectables[iup].m_UnitySelectable.IsInteractable()) {}
                if (iup >= 0)
                {
                    uiItemIcon.SetNavigate(x.transform, orgup, selectables[iup].transform);
                }
                else
                {
                    uiItemIcon.SetNavigate(x.transform, orgup, null);
                }

                // down rect
                int idown = i;
                while (++idown < selectables.Length && !selectables[idown].m_UnitySelectable.IsInteractable()) {}
                if (idown < selectables.Length)
                {
                    uiItemIcon.SetNavigate(x.transform, orgdown, selectables[idown].transform);
                }
                else
                {
                    uiItemIcon.SetNavigate(x.transform, orgdown, null);
                }
            }
        }
    }

    /// <summary>
    /// Requests navigation rewiring on the next Update, but only while this focus holds input.
    /// </summary>
    public void CheckUpdate()
    {
        if (m_HasInputFocus)
        {
            m_IsUpdateSelected = true;
        }
    }

    // used in PiP UI systems
    public void FixNavigation()
    {
        // simplily in PiP, it doesn't need to be precise
        Dictionary<Transform, List<Button>> ts = new Dictionary<Transform, List<Button>>();
        // Groups the listed Buttons by parent, treating each parent as a column, orders the
        // columns by world x and links each button left and right into the neighbouring column,
        // aligned from the bottom. Example: left column of 3, right of 2: right[0] (hit 2) goes to
        // left[1] and right[1] to left[2]; left[0] and left[1] go to right[0] and left[2] to
        // right[1].
        foreach (FTKSelectable _t in m_Selectables)
        {
            if (!ts.ContainsKey(_t.transform.parent))
            {
                ts[_t.transform.parent] = new List<Button>();
            }
            ts[_t.transform.parent].Add(_t.GetComponent<Button>());
        }

        // The loop walks the dictionary, but neighbours come from this x-sorted key list.
        List<Transform> keys = new List<Transform>(ts.Keys);
        keys.Sort((Transform x, Transform y) =>
        {
            return x.transform.position.x.CompareTo(y.transform.position.x);
        });

        foreach (Transform t in ts.Keys)
        {
            int me = keys.IndexOf(t);
            Transform left = me <= 0 ? null : keys[me - 1];
            Transform right = me >= (keys.Count - 1) ? null : keys[me + 1];
            for (int i = 0; i < ts[t].Count; i++)
            {
                Button o = ts[t][i];
                // hit is the distance from the end of this column, so buttons pair up counting
                // from the last one; Max(0, …) clamps a taller column onto the neighbour's first
                // button.
                int hit = ts[t].Count - i;
                Navigation nav = o.navigation;
                if (left)
                {
                    nav.selectOnLeft = ts[left][Mathf.Max(0, ts[left].Count - hit)];
                }
                if (right)
                {
                    nav.selectOnRight = ts[right][Mathf.Max(0, ts[right].Count - hit)];
                }
                o.navigation = nav;
            }
        }
    }

    /// <summary>
    /// Null, or an object without an FTKSelectable, is never in the set.
    /// </summary>
    private bool IsInSelectableSet(Selectable _sel)
    {
        if (_sel == null)
        {
            return false;
        }
        FTKSelectable _s = _sel.GetComponent<FTKSelectable>();
        if (_s == null)
        {
            return false;
        }
        return this.IsInSelectableSet(_s);
    }

    /// <summary>
    /// Membership in the current set plus a fresh interactable check; active state is not checked
    /// here.
    /// </summary>
    private bool IsInSelectableSet(FTKSelectable _selectable)
    {
        foreach (FTKSelectable sel in m_CurrentSelectables)
        {
            if (_selectable == sel && _selectable.m_UnitySelectable.IsInteractable())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the cached first entry for the configured mode when it is set; otherwise the first
    /// entry in the set that is interactable and active. The cached entry itself is not checked for
    /// active state.
    /// </summary>
    private FTKSelectable FindSelectable()
    {
        FTKSelectable sel = null;
        if (m_SelectFirstFrom == SelectFirstFrom.ParentTransform && m_ListFirst)
        {
            sel = m_ListFirst;
        }
        else if (m_SelectFirstFrom == SelectFirstFrom.Selectable && m_SelectableFirst)
        {
            sel = m_SelectableFirst;
        }
        else if (m_SelectFirstFrom == SelectFirstFrom.SelectableBelow && m_SelectableBelowFirst)
        {
            sel = m_SelectableBelowFirst;
        }
        else
        {
            foreach (FTKSelectable s in m_CurrentSelectables)
            {
                if (s.m_UnitySelectable.IsInteractable() && s.gameObject.activeInHierarchy)
                {
                    sel = s;
                    break;
                }
            }
        } 
        return sel;
    }

    /// <summary>
    /// Changes only this focus's m_CurrentSelected and calls Select, and only when FTKInput's
    /// selection differs; FTKInput's global selection is not updated here.
    /// </summary>
    public void SetSelectable(FTKSelectable _selectable)
    {
        if (FTKInput.GetSelectable() != _selectable)
        {
            m_CurrentSelected = _selectable;
            m_CurrentSelected.Select();
        }
    }

    // to avoid to use FindObjects in bazillion times
    public FTKSelectable GetSelectableByName(string _name)
    {
        // Searches only the current set, which holds entries that were interactable at the last
        // rebuild; the first name match wins.
        foreach (FTKSelectable sel in m_CurrentSelectables)
        {
            if (sel.name == _name)
            {
                return sel;
            }
        }
        return null;
    }

    /// <summary>
    /// Position of the current selection in the set, or -1 when it is absent.
    /// </summary>
    public int GetSelectableIndex()
    {
        int i = 0;
        foreach (FTKSelectable sel in m_CurrentSelectables)
        {
            if (sel == m_CurrentSelected)
            {
                return i;
            }
            i++;
        }
        return -1;
    }

    /// <summary>
    /// Counts from the end: the last entry gives 1 and the first gives Count. Example: Count 4 and
    /// current at index 1 gives 3; GetSelectableByIndexReverse(3) computes 4 - 3 = 1 and returns
    /// the same entry.
    /// </summary>
    public int GetSelectableIndexReverse()
    {
        int i = 0;
        foreach (FTKSelectable sel in m_CurrentSelectables)
        {
            if (sel == m_CurrentSelected)
            {
                return m_CurrentSelectables.Count - i;
            }
            i++;
        }
        return -1;
    }

    /// <summary>
    /// Indexes at or past Count return null.
    /// </summary>
    public FTKSelectable GetSelectableByIndex(int _i)
    {
        if (_i < m_CurrentSelectables.Count)
        {
            return m_CurrentSelectables[_i];
        }
        return null;
    }

    /// <summary>
    /// Inverse of GetSelectableIndexReverse, clamped into range: with Count 4, 0 gives 4 clamped to
    /// 3 (the last entry), and 10 gives -6 clamped to 0 (the first).
    /// </summary>
    public FTKSelectable GetSelectableByIndexReverse(int _i)
    {
        int i = m_CurrentSelectables.Count - _i;
        i = Mathf.Clamp(i, 0, m_CurrentSelectables.Count - 1);
        return m_CurrentSelectables[i];
    }

    /// <summary>
    /// Order: pre-focus hook, enable the player's controller, switch to SimulNav mapping, turn the
    /// mode flags on, rebuild, select the start entry, then queue it in m_NewSelected behind the
    /// first-frame skip. With no start given, the set must be non-empty. m_HasInputFocus is not
    /// touched, because Update ignores it in this mode.
    /// </summary>
    public void SetSimulNavFocus(uiQuickPlayerCreate _qc, Rewired.Player _player, FTKSelectable _first, EndsCallback _endsCallback, bool _isKeyboard = false)
    {
        m_QuickPCreate = _qc;

        OnPreSetFocus();

        m_MPCSController = _player;
        FTKInput.Instance.EnablePlayerController(_player.id);

        m_InputMode = FTKInput.InputMode.SimulNav;
        FTKInput.Instance.SetKeyboardMapping(m_MPCSController, _isKeyboard);
        m_IsMPCharacterSelectMode = true;
        m_IsMPCharacterSelectModeOn = true;

        FTKInput.Instance.SetMPCSMapping(this);

        UpdateSelectables();

        if (_first)
        {
            FTKInput.SetSelected(_first);
        }
        else
        {
            UpdateSelectables();

            _first = m_CurrentSelectables[0];
            FTKInput.SetSelected(_first);
        }
        m_EndsCallback = _endsCallback;

        m_FirstFrameAfterSetFocus = true;
        m_NewSelected = _first;
    }

    /// <summary>
    /// Reuses the parent's player without enabling it or changing its keyboard mapping.
    /// m_NewSelected is set to _first even when it is null, in which case no pick is queued.
    /// </summary>
    public void SetSimulNavColorPalette(FTKInputFocus _parent, FTKSelectable _first)
    {
        m_MPCSController = _parent.m_MPCSController;
        m_IsMPCharacterSelectMode = true;
        m_IsMPCharacterSelectModeOn = true;

        m_InputMode = FTKInput.InputMode.SimulNav;
        FTKInput.Instance.SetMPCSMapping(this);

        UpdateSelectables();

        if (_first)
        {
            FTKInput.SetSelected(_first);
        }
        else
        {
            FTKInput.SetSelected(m_CurrentSelectables[0]);
        }
        m_NewSelected = _first;

        m_FirstFrameAfterSetFocus = true;
    }

    /// <summary>
    /// Deselects everything in the current set, then restores the given mode and focus flag and
    /// leaves SimulNav mode.
    /// </summary>
    public void SetMPCSModeOff(FTKInput.InputMode _inputMode, bool _hasFocus)
    {
        foreach (FTKSelectable s in m_CurrentSelectables)
        {
            s.Deselect();
        }
        m_HasInputFocus = _hasFocus;
        m_InputMode = _inputMode;
        m_IsMPCharacterSelectMode = false;
        m_IsMPCharacterSelectModeOn = false;
    }

    /// <summary>
    /// SimulNav input for m_MPCSController. On an input field, Ok and cancel only deactivate it.
    /// Otherwise Ok clicks, cancel runs m_Cancel and a direction queues Unity's neighbour as
    /// m_NewSelected. A neighbour outside the set still triggers the ends callback and is queued,
    /// but Update's membership check rejects it.
    /// </summary>
    private void UpdateMPCharacterSelect()
    {
        if (m_CurrentSelected == null)
        {
            return;
        }

        Selectable sel = m_CurrentSelected.m_UnitySelectable;

        if (sel is InputField)
        {
            InputField input = (InputField)sel;
            if (m_MPCSController.GetButtonDown("Ok"))
            {
                input.DeactivateInputField();
            }
            else if (m_MPCSController.GetButtonDown("UICancel"))
            {
                input.DeactivateInputField();
            }
        }
        else
        {
            if (m_MPCSController.GetButtonDown("Ok"))
            {
                m_CurrentSelected.OnControllerClick();
            }
            else if (m_MPCSController.GetButtonDown("UICancel"))
            {
                if (m_Cancel != null)
                {
                    m_Cancel();
                }
            }
            else
            {
                // key navigation
                Selectable to = null;

                if (m_MPCSController.GetButtonDown("DUp"))
                {
                    to = sel.FindSelectableOnUp();
                    if (!IsInSelectableSet(to))
                    {
                        if (m_EndsCallback != null)
                        {
                            m_EndsCallback(uiItemIcon.NavDir.up);
                        }
                    }
                }
                else if (m_MPCSController.GetButtonDown("DDown"))
                {
                    to = sel.FindSelectableOnDown();
                    if (!IsInSelectableSet(to))
                    {
                        if (m_EndsCallback != null)
                        {
                            m_EndsCallback(uiItemIcon.NavDir.down);
                        }
                    }
                }
                else if (m_MPCSController.GetButtonDown("DRight"))
                {
                    to = sel.FindSelectableOnRight();
                    if (!IsInSelectableSet(to))
                    {
                        if (m_EndsCallback != null)
                        {
                            m_EndsCallback(uiItemIcon.NavDir.right);
                        }
                    }
                }
                else if (m_MPCSController.GetButtonDown("DLeft"))
                {
                    to = sel.FindSelectableOnLeft();
                    if (!IsInSelectableSet(to))
                    {
                        if (m_EndsCallback != null)
                        {
                            m_EndsCallback(uiItemIcon.NavDir.left);
                        }
                    }
                }

                // Queued selections are adopted by the next Update, after the membership and
                // active checks there.
                if (to)
                {
                    m_NewSelected = to.GetComponent<FTKSelectable>();
                }
            }
        }
    }

    /// <summary>
    /// Resets only the graphic state of the parent's children; m_CurrentSelected is unchanged.
    /// </summary>
    public void ClearSimulNavFocus()
    {
        foreach (FTKSelectable sel in m_CurrentSelectablesUnderParent)
        {
            sel.SetGraphicState(FTKSelectable.GraphicState.Normal);
        }
    }

    /// <summary>
    /// False when unfocused, during the first frame after focus, or when no controller is current.
    /// The SimulNav flags are not checked here.
    /// </summary>
    public bool GetButtonDown(string _bs)
    {
        if (m_HasInputFocus)
        {
            if (m_FirstFrameAfterSetFocus)
            {
                return false;
            }
            Rewired.Player controller = FTKInput.Instance.GetCurrentController();
            if (controller != null)
            {
                return FTKInput.Instance.GetButtonDown(controller, _bs);
            }
        }
        return false;
    }

    /// <summary>
    /// Selects the first child under the parent regardless of interactability, or else the first
    /// listed selectable; does nothing when both are empty. It goes through FTKInput, and Update
    /// picks the new selection up later.
    /// </summary>
    public void SetFirstSelect()
    {
        bool called = false;
        if (m_SelectableParent)
        {
            FTKSelectable[] selArray = m_SelectableParent.GetComponentsInChildren<FTKSelectable>();
            if (selArray.Length > 0)
            {
                called = true;
                FTKInput.SetSelected(selArray[0]);
            }
        }
        if (!called && m_Selectables.Count > 0)
        {
            FTKInput.SetSelected(m_Selectables[0]);
        }
    }

    /// <summary>
    /// Chains consecutive children both ways, without the interactable filtering SetupNavigation
    /// does, and leaves the end links unchanged. Example [A, B, C]: B up to A, A down to B, C up to
    /// B, B down to C; isUpDown false uses left/right.
    /// </summary>
    public void RefreshNavigation(bool isUpDown)
    {
        uiItemIcon.NavDir orgup = uiItemIcon.NavDir.up;
        uiItemIcon.NavDir orgdown = uiItemIcon.NavDir.down;
        if (!isUpDown)
        {
            orgup = uiItemIcon.NavDir.left;
            orgdown = uiItemIcon.NavDir.right;
        }

        if (m_SelectableParent)
        {
            FTKSelectable[] selArray = m_SelectableParent.GetComponentsInChildren<FTKSelectable>();
            FTKSelectable prevSel = null;
            foreach (FTKSelectable sel in selArray)
            {
                if (prevSel)
                {
                    uiItemIcon.SetNavigate(sel.transform, orgup, prevSel.transform);
                    uiItemIcon.SetNavigate(prevSel.transform, orgdown, sel.transform);
                }
                prevSel = sel;
            }
        }
    }

    /// <summary>
    /// Returns _from if it is active and interactable, otherwise walks the selectOnUp chain to the
    /// first active interactable entry, or returns null when the chain ends. It reads the
    /// interactable flag, not IsInteractable, so a blocking parent CanvasGroup is not considered.
    /// </summary>
    public FTKSelectable GetFirstSelectableFrom(FTKSelectable _from)
    {
        FTKSelectable sel = null;
        if (_from.gameObject.activeInHierarchy && _from.m_UnitySelectable.interactable)
        {
            sel = _from;
        }
        else
        {
            Navigation nav = _from.m_UnitySelectable.navigation;
            while (nav.selectOnUp)
            {
                if (nav.selectOnUp.gameObject.activeInHierarchy && nav.selectOnUp.interactable)
                {
                    sel = nav.selectOnUp.GetComponent<FTKSelectable>();
                    break;
                }

                nav = nav.selectOnUp.navigation;
            }
        }
        return sel;
    }

    /// <summary>
    /// Name match limited to interactable children of m_SelectableParent from the last rebuild.
    /// </summary>
    public FTKSelectable FindCorrespondingSelectable(string _name)
    {
        foreach (FTKSelectable sel in m_CurrentSelectablesUnderParent)
        {
            if (sel.name == _name)
            {
                return sel;
            }
        }
        return null;
    }

    /// <summary>
    /// None makes SetupNavigation do nothing, Horizontal links left/right, and Vertical links
    /// up/down.
    /// </summary>
    public enum NavigationSetup
    {
        None,
        Horizontal,
        Vertical,
    }

    /// <summary>
    /// Selection queued for the next Update, cleared once it has been read there.
    /// </summary>
    [System.NonSerialized]
    public FTKSelectable m_NewSelected;
    /// <summary>
    /// Pointer pick that outranks every other candidate, both in SetFocus and in the next Update.
    /// </summary>
    [System.NonSerialized]
    public FTKSelectable m_PointerSelected;
    /// <summary>
    /// Matches Selectable's FindSelectableOnUp/Down/Left/Right so Update can index them by
    /// direction.
    /// </summary>
    private delegate UnityEngine.UI.Selectable FindSelectablesFunc();

}
