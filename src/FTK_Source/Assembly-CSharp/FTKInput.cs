/*
 * Central input service built on Rewired and Unity's EventSystem. It keeps keyboard and mouse
 * bindings per action, loads and saves them as a serialized file in the save folder, and writes
 * them into the non-joystick Rewired controller maps of every player whose map category the
 * binding lists. Setting m_InputMode turns map categories on or off per player and decides whether
 * the UI input module reads the system player or the player whose character GetInputPlayer picks.
 * Button queries check the custom bindings, with modifier keys, before falling back to the Rewired
 * player, and Update drives the stick-controlled tooltip cursor. Initialize must run before the
 * mode setter, because it resolves the system player and the map category IDs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FullInspector;
using Rewired;
using Rewired.Integration.UnityUI;
using Google2u;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FTKInput : BaseBehavior
{
    /// <summary>
    /// Modes the m_InputMode setter knows. Each named value has its own branch there that picks
    /// which map categories are on and which player feeds the UI module.
    /// </summary>
    public enum InputMode
    {
        None = -1,
        SystemUI,
        InGameMovement,
        InCombatUI,
        InGameUI,
        InGameVoteUI,
        SimulNav,
        MouseOnlySystemUI,
        SystemDialogMouse
    }

    public delegate void KeyBindingChanged();

    /// <summary>
    /// Map categories that bindings can target. ConvertToFTKCatID translates Rewired category IDs
    /// into these values. ClassSelect, SelectSlot and ControllerTTNav have no value here, so
    /// AssignKeyMouseButtons never writes custom keys into those maps.
    /// </summary>
    public enum CategoryID
    {
        None = -1,
        Default = 0,
        SystemDialogMouse,
        InGame,
        Combat,
        CameraControl,
    }

    /// <summary>
    /// Cached singleton, filled lazily by Instance.
    /// </summary>
    private static FTKInput gFTKInput = null;
    [NonSerialized] public Player m_SystemPlayer;
    [NonSerialized] public CharacterOverworld m_CurrentVoteCOW;
    [NonSerialized] public bool m_WaitingForPopup;
    /// <summary>
    /// Rewired map category IDs, looked up by name in Initialize. Until then they keep their
    /// default of 0.
    /// </summary>
    [NonSerialized] public int m_MapDefault;
    [NonSerialized] public int m_MapSystemDialogMouse;
    [NonSerialized] public int m_MapIngame;
    [NonSerialized] public int m_MapCombat;
    [NonSerialized] public int m_MapCamera;
    [NonSerialized] public int m_MapClassSelect;
    [NonSerialized] public int m_MapSelectSlot;
    [NonSerialized] public int m_MapControllerTTNav;
    public bool m_ControllerCursorMode = false;
    /// <summary>
    /// One SimulNavMap category ID per Rewired player, indexed by player index. SetMPCSMapping
    /// reads it.
    /// </summary>
    int[] m_MapSimulInput;
    InputMode m_InputModePrivate;
    public FTKInputFocus m_CurrentInputFocus = null;
    /// <summary>
    /// Click-suppression timer. Update sets it to m_ClickLifeTime when Ok or the left mouse button
    /// is pressed, and CheckSkipClick consumes it or counts it down.
    /// </summary>
    float m_ButtonClickTime = 0;
    public float m_ClickTime = 0.32f;
    public float m_ClickLifeTime = 0.32f;

    public ControllerGraphic m_FocusGraphics;

    public RewiredStandaloneInputModule m_StandaloneInputModule = null;

    /// <summary>
    /// One remappable action. It has two slots for the positive direction and, when m_HasNegative
    /// is set, two for the negative direction. Each slot has a key and the modifier flags that must
    /// be held with it. A slot holding KeyCode.None is empty.
    /// </summary>
    [Serializable]
    public class RemapKeyInfo
    {
        public string m_ActionName;
        public string m_DisplayName;
        public string m_DisplayNameNeg;
        public bool m_HasNegative = false;
        public KeyCode[] m_PosKeys = new KeyCode[2];
        public FTKModifierKeyFlags[] m_PosMods = new FTKModifierKeyFlags[2];
        public KeyCode[] m_NegKeys = new KeyCode[2];
        public FTKModifierKeyFlags[] m_NegMods = new FTKModifierKeyFlags[2];
        public bool m_InCombat = false;
        /// <summary>
        /// Categories whose controller maps receive this binding in AssignKeyMouseButtons.
        /// </summary>
        public List<CategoryID> m_CategoryIDs = new List<CategoryID>();

        public RemapKeyInfo()
        {

        }

        /// <summary>
        /// Deep copy. The arrays are cloned and the category list is rebuilt, and all of them hold
        /// value types, so later edits to either object do not reach the other.
        /// RestoreDefaultInputMap relies on this to keep m_DefaultKeys unchanged.
        /// </summary>
        public void CopyFrom(RemapKeyInfo _from)
        {
            this.m_ActionName = _from.m_ActionName;
            this.m_DisplayName = _from.m_DisplayName;
            this.m_DisplayNameNeg = _from.m_DisplayNameNeg;
            this.m_HasNegative = _from.m_HasNegative;
            this.m_PosKeys = (KeyCode[])_from.m_PosKeys.Clone();
            this.m_PosMods = (FTKModifierKeyFlags[])_from.m_PosMods.Clone();
            this.m_NegKeys = (KeyCode[])_from.m_NegKeys.Clone();
            this.m_NegMods = (FTKModifierKeyFlags[])_from.m_NegMods.Clone();
            this.m_InCombat = _from.m_InCombat;
            this.m_CategoryIDs = new List<CategoryID>(_from.m_CategoryIDs);
        }

        /// <summary>
        /// Looks only at the two positive slots. Negative keys are never matched here.
        /// </summary>
        public bool IsAnyPosKey(KeyCode _keyCode)
        {
            return (m_PosKeys[0] == _keyCode || m_PosKeys[1] == _keyCode);
        }
        public bool IsAnyValidPosKey()
        {
            return m_PosKeys[0] != KeyCode.None || m_PosKeys[1] != KeyCode.None;
        }
        /// <summary>
        /// Returns the first non-empty positive slot, slot 0 before slot 1, or None when both are
        /// empty.
        /// </summary>
        public KeyCode GetAnyValidKey()
        {
            if (m_PosKeys[0] != KeyCode.None)
                return m_PosKeys[0];
            if (m_PosKeys[1] != KeyCode.None)
                return m_PosKeys[1];

            return KeyCode.None;
        }
        /// <summary>
        /// Text for the first non-empty positive slot. A slot with modifiers is shown as the enum's
        /// own name for the flags, not the localized names GetModifierDisplay builds, followed by
        /// "+" and the key text. Returns an empty string when both positive slots are empty.
        /// </summary>
        public string GetFullDisplayString()
        {
            for (int i = 0; i < 2; ++i)
            {
                if (m_PosKeys[i] != KeyCode.None)
                {
                    if (m_PosMods[i] == 0)
                        return GetKeyDisplay(m_PosKeys[i]);
                    return m_PosMods[i].ToString() + "+" + GetKeyDisplay(m_PosKeys[i]);
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Joins the localized names of the set modifier keys with "+". The order comes from
        /// GetKeyFromModifier, highest flag first, so LeftControl|LeftShift lists Shift before
        /// Ctrl. Reads FTKInput.Instance, so Awake must already have filled m_ModKeyStrings.
        /// </summary>
        public static string GetModifierDisplay(FTKModifierKeyFlags _mods)
        {
            List<KeyCode> keyList = FTKInput.GetKeyFromModifier(_mods);
            string result = string.Empty;
            foreach (var key in keyList)
            {
                if (result == string.Empty)
                    result = FTKInput.Instance.m_ModKeyStrings[key];
                else
                    result = result + "+" + FTKInput.Instance.m_ModKeyStrings[key];
            }
            return result;
        }
        /// <summary>
        /// The first three mouse buttons get localized click names and None gives an empty string.
        /// Modifier keys use the localized names from m_ModKeyStrings, and every other key falls
        /// back to the KeyCode enum name.
        /// </summary>
        public static string GetKeyDisplay(KeyCode _keyCode)
        {
            if (_keyCode == KeyCode.Mouse0)
                return FTKHub.Localized<TextMenu>("STR_leftClick");
            if (_keyCode == KeyCode.Mouse1)
                return FTKHub.Localized<TextMenu>("STR_rightClick");
            if (_keyCode == KeyCode.Mouse2)
                return FTKHub.Localized<TextMenu>("STR_middleClick");
            if (_keyCode == KeyCode.None)
                return string.Empty;

            if (FTKInput.Instance.m_ModKeyStrings.ContainsKey(_keyCode))
                return FTKInput.Instance.m_ModKeyStrings[_keyCode];
            return _keyCode.ToString();
        }
    }

    /// <summary>
    /// Lookup from action name to binding. AssignKeyMouseButtons rebuilds it, and GetButton,
    /// GetButtonDown and GetRemapKeyInfo read it. If two entries share an action name, the later
    /// one in m_RemappableKeys wins.
    /// </summary>
    [NonSerialized]
    private Dictionary<string, RemapKeyInfo> m_ActionKeys = new Dictionary<string, RemapKeyInfo>();
    /// <summary>
    /// The player's current bindings. These are what SaveInputMap writes and Awake reads back.
    /// </summary>
    public List<RemapKeyInfo> m_RemappableKeys = new List<RemapKeyInfo>();
    /// <summary>
    /// Shipped bindings. RestoreDefaultInputMap copies them, and UpdateDisplayName takes display
    /// names from them.
    /// </summary>
    public List<RemapKeyInfo> m_DefaultKeys;
    public List<RemapKeyInfo> m_DefaultKeysMacOverride = new List<RemapKeyInfo>();
    public Texture2D m_ToolTipCursor;
    public Vector2 m_ToolTipCursorHotSpot = Vector2.zero;
    /// <summary>
    /// Stick tuning for the tooltip cursor. The ControllerCursor* properties pick between these
    /// fields and the PM variants below.
    /// </summary>
    public float m_ControllerCursorCutoff = 0.0001f;
    public float m_ControllerCurve = 1.0f;
    public float m_ControllerCursorAcc = 1.0f;
    public float m_MaxControllerCursorSpeed = 10.0f;

    public float m_ControllerCursorCutoffPM = 0.0001f;
    public float m_ControllerCurvePM = 1.0f;
    public float m_ControllerCursorAccPM = 1.0f;
    public float m_MaxControllerCursorSpeedPM = 10.0f;
    /// <summary>
    /// Current cursor velocity. It is built up in Update and zeroed when cursor mode is switched
    /// on.
    /// </summary>
    Vector2 m_ControllerCursorVel;

    /// <summary>
    /// Axis and button names that the UI module had before cursor mode blanked them.
    /// ToggleControllerToolTip puts them back when cursor mode ends.
    /// </summary>
    string m_UIHorizAxis;
    string m_UIVertAxis;
    string m_UISubmitStr;
    string m_UICancelStr;
    bool m_MouseCursorVisible;
    bool m_TTAllowMouseInput;
    Vector2 m_CacheCursorPosition;
    
    /// <summary>
    /// Localized display names for the eight modifier keys, filled in Awake.
    /// </summary>
    [NonSerialized]
    public Dictionary<KeyCode, string> m_ModKeyStrings = new Dictionary<KeyCode, string>();
    
    /// <summary>
    /// Parallel to ModifierKeyFlags. Index i in one array names the same physical key as index i in
    /// the other, and the lookup, removal and held-check helpers all depend on that pairing.
    /// </summary>
    public static KeyCode[] ModifierKeys = new KeyCode[]
    {
        KeyCode.LeftControl,
        KeyCode.RightControl,
        KeyCode.LeftAlt,
        KeyCode.RightAlt,
        KeyCode.LeftShift,
        KeyCode.RightShift,
        KeyCode.LeftCommand,
        KeyCode.RightCommand
    };

    /// <summary>
    /// Ordered by rising bit value, matching ModifierKeys. The helpers that walk from the last
    /// index down rely on this order for their greedy subtraction.
    /// </summary>
    public static FTKModifierKeyFlags[] ModifierKeyFlags = new FTKModifierKeyFlags[]
    {
        FTKModifierKeyFlags.LeftControl,
        FTKModifierKeyFlags.RightControl,
        FTKModifierKeyFlags.LeftAlt,
        FTKModifierKeyFlags.RightAlt,
        FTKModifierKeyFlags.LeftShift,
        FTKModifierKeyFlags.RightShift,
        FTKModifierKeyFlags.LeftCommand,
        FTKModifierKeyFlags.RightCommand
    };



    /// <summary>
    /// Lazy singleton. It searches the scene once and caches the result. If no FTKInput exists it
    /// returns null, and the search is repeated on the next access.
    /// </summary>
    public static FTKInput Instance
    {
        get
        {
            if (FTKInput.gFTKInput == null)
            {
                gFTKInput = GameObject.FindObjectOfType<FTKInput>();
            }
            return FTKInput.gFTKInput;
        }
    }

    // new FTK custom input
    [Flags]
    public enum FTKModifierKeyFlags
    {
        /// <summary>
        /// Each flag is a single bit, and each is larger than the sum of every lower flag. Because
        /// of this, GetKeyFromModifier and GetModifierKey2 can decompose a combination by comparing
        /// with &gt;= and subtracting, from the highest flag down.
        /// </summary>
        None = 0,
        LeftControl = 0x01,
        RightControl = 0x02,
        LeftAlt = 0x04,
        RightAlt = 0x08,
        LeftShift = 0x10,
        RightShift = 0x20,
        LeftCommand = 0x40,
        RightCommand = 0x80
    }

    /// <summary>
    /// Raised by KeyBindingChangeNotify after bindings are loaded or reapplied, so UI that shows
    /// key names can refresh.
    /// </summary>
    public event KeyBindingChanged m_KeyBindingChanged;

    /// <summary>
    /// Startup order matters here. The modifier names must exist before any display text is built.
    /// Bindings are read from the save file, or copied from the defaults (which also writes the
    /// file) when the file is missing or does not deserialize. Display names are then taken from
    /// the defaults. Only after that are the bindings pushed into Rewired and listeners notified.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        m_ModKeyStrings[KeyCode.LeftControl] = FTKHub.Localized<TextMenu>("STR_KeyCtrl");
        m_ModKeyStrings[KeyCode.RightControl] = FTKHub.Localized<TextMenu>("STR_KeyRCtrl");
        m_ModKeyStrings[KeyCode.LeftAlt] = FTKHub.Localized<TextMenu>("STR_KeyAlt");
        m_ModKeyStrings[KeyCode.RightAlt] = FTKHub.Localized<TextMenu>("STR_KeyRAlt");
        m_ModKeyStrings[KeyCode.LeftShift] = FTKHub.Localized<TextMenu>("STR_KeyShift");
        m_ModKeyStrings[KeyCode.RightShift] = FTKHub.Localized<TextMenu>("STR_KeyRShift");
        m_ModKeyStrings[KeyCode.LeftCommand] = FTKHub.Localized<TextMenu>("STR_KeyCmd");
        m_ModKeyStrings[KeyCode.RightCommand] = FTKHub.Localized<TextMenu>("STR_KeyRCmd");

        string fullFilePath = GetInputMapFilename();
        if (File.Exists(fullFilePath))
        {
            string content = File.ReadAllText(fullFilePath);
            m_RemappableKeys = SerializationHelpers.DeserializeFromContent<List<RemapKeyInfo>, FullInspector.FullSerializerSerializer>(content);
            if (m_RemappableKeys == null)
                RestoreDefaultInputMap();
        }
        else
        {
            RestoreDefaultInputMap();
        }
        // Runs after loading, so the display names always come from m_DefaultKeys and never from
        // the saved file.
        UpdateDisplayName();
        AssignKeyMouseButtons();
        KeyBindingChangeNotify();
    }
    /// <summary>
    /// For each saved binding, copies the display names of the first default with the same action
    /// name. Saved actions with no matching default keep whatever names they had. This is a nested
    /// linear search: bindings times defaults.
    /// </summary>
    void UpdateDisplayName()
    {
        foreach (var key in this.m_RemappableKeys)
        {
            foreach (var defaultKey in this.m_DefaultKeys)
            {
                if (key.m_ActionName == defaultKey.m_ActionName)
                {
                    key.m_DisplayName = defaultKey.m_DisplayName;
                    key.m_DisplayNameNeg = defaultKey.m_DisplayNameNeg;
                    break;
                }
            }
        }
    }
    public string GetInputMapFilename()
    {
        return uiStartGame.GetSavePathSlash() + "custominput.bin";
    }
    /// <summary>
    /// Serializes the whole list with FullInspector's FullSerializer. The save directory is created
    /// first so the write works even when the folder does not exist yet.
    /// </summary>
    public void SaveInputMap()
    {
        string savestr = SerializationHelpers.SerializeToContent<FullInspector.FullSerializerSerializer>(typeof(List<RemapKeyInfo>), m_RemappableKeys);
        string fullFilePath = GetInputMapFilename();
        Directory.CreateDirectory(uiStartGame.GetSavePath());
        File.WriteAllText(fullFilePath, savestr);
    }

    /// <summary>
    /// Linear search that returns the first entry with a matching action name, or null.
    /// </summary>
    RemapKeyInfo FindRemapKeyInfo(List<RemapKeyInfo> _list, string _actionName)
    {
        foreach (var item in _list)
        {
            if (item.m_ActionName == _actionName)
                return item;
        }
        return null;
    }
    /// <summary>
    /// Replaces the current bindings with deep copies of the defaults and saves them at once, so
    /// the file on disk matches the restored state.
    /// </summary>
    public void RestoreDefaultInputMap()
    {
        m_RemappableKeys = new List<RemapKeyInfo>(m_DefaultKeys.Count);
        foreach (var item in m_DefaultKeys)
        {
            RemapKeyInfo nki = new RemapKeyInfo();
            nki.CopyFrom(item);
            m_RemappableKeys.Add(nki);
        }
        SaveInputMap();
    }

    /// <summary>
    /// Turns a mouse KeyCode into the button number given to Rewired's ButtonAssignment: Mouse0
    /// gives 3, Mouse1 gives 4, and so on.
    /// </summary>
    int GetMouseButtonID(KeyCode _keycode)
    {
        return (int)_keycode - (int)KeyCode.Mouse0 + 3;
    }

    /// <summary>
    /// True for any key that is not None and whose enum name starts with neither "Mouse" nor "Joy".
    /// This excludes all mouse and joystick key codes.
    /// </summary>
    public static bool IsKeyCodeKey(KeyCode _kc)
    {
        return _kc != KeyCode.None && _kc.ToString().StartsWith("Mouse") == false
            && _kc.ToString().StartsWith("Joy") == false;
    }
    public static bool IsKeyCodeMouse(KeyCode _kc)
    {
        return _kc.ToString().StartsWith("Mouse");
    }

    /// <summary>
    /// Maps one modifier key to its flag through the parallel arrays. Any other key gives 0 (None).
    /// </summary>
    public static FTKModifierKeyFlags GetModifierFlagFromKey(KeyCode _kc)
    {
        for (int i = 0; i < ModifierKeys.Length; ++i)
        {
            if (ModifierKeys[i] == _kc)
                return ModifierKeyFlags[i];
        }
        return 0;
    }
    /// <summary>
    /// Greedy decomposition from the highest flag down. For example, 0x11 skips 0x80, 0x40 and
    /// 0x20, takes LeftShift (leaving 0x01), and then takes LeftControl, giving [LeftShift,
    /// LeftControl].
    /// </summary>
    public static List<KeyCode> GetKeyFromModifier(FTKModifierKeyFlags _mod)
    {
        List<KeyCode> result = new List<KeyCode>();
        for (int i = ModifierKeyFlags.Length-1; i >= 0; --i)
        {
            if (_mod >= ModifierKeyFlags[i])
            {
                _mod -= ModifierKeyFlags[i];
                result.Add(ModifierKeys[i]);
            }
        }
        return result;
    }
    public static bool IsKeyCodeModifier(KeyCode _kc)
    {
        foreach (var mk in ModifierKeys)
        {
            if (_kc == mk)
                return true;
        }
        return false;
    }
    /// <summary>
    /// Inspector button that reads the saved binding file into m_DefaultKeys. If the file does not
    /// exist, it does nothing.
    /// </summary>
    [InspectorButton]
    void LoadKeymapDefault()
    {
        string fullFilePath = GetInputMapFilename();
        if (File.Exists(fullFilePath))
        {
            string content = File.ReadAllText(fullFilePath);
            m_DefaultKeys = SerializationHelpers.DeserializeFromContent<List<RemapKeyInfo>, FullInspector.FullSerializerSerializer>(content);
        }
    }
    
    /// <summary>
    /// Builds one Rewired element assignment for the given key and pole. On a keyboard map it
    /// carries the key and the modifier flags, cast to Rewired's own flag type. On a mouse map it
    /// carries a button number from GetMouseButtonID. With an existing element map the assignment
    /// replaces that entry in place through its id; otherwise a new entry is created. Returns
    /// Rewired's success result.
    /// </summary>
    bool AssignAction2(ControllerMap _cmap, ActionElementMap _em, KeyCode _keycode, FTKModifierKeyFlags _modFlags, int _actionId, Pole _pole)
    {
        ElementAssignment ea = new ElementAssignment();
        if (_cmap.controllerType == ControllerType.Keyboard)
        {
            ea = ElementAssignment.KeyboardKeyAssignment(_keycode, (ModifierKeyFlags)_modFlags, _actionId, _pole);
        }
        else if (_cmap.controllerType == ControllerType.Mouse)
        {
            ea = ElementAssignment.ButtonAssignment(GetMouseButtonID(_keycode), _actionId, _pole);
        }
        if (_em != null)
        {
            ea.elementMapId = _em.id;
            return _cmap.ReplaceElementMap(ea);
        }
        else
        {
            return _cmap.CreateElementMap(ea);
        }
    }
    /// <summary>
    /// Deletes the first remaining element map in _pom, and only on keyboard maps. Mouse maps keep
    /// their entries when a slot is cleared.
    /// </summary>
    void RemoveAction(ControllerMap _cmap, int _actionId, List<ActionElementMap> _pom, List<ActionElementMap> _nem)
    {
        if (_cmap.controllerType == ControllerType.Keyboard && _pom.Count > 0)
        {
            _cmap.DeleteElementMap(_pom[0].id);
            _pom.RemoveAt(0);
        }
    }

    /// <summary>
    /// Syncs one binding into one controller map. Existing entries for the action are split by
    /// pole, and each non-empty slot takes over the next unused entry of its pole, or creates a new
    /// one when none are left. An empty slot deletes the next entry of that pole. For example, two
    /// positive keyboard entries and PosKeys {W, None}: slot 0 replaces the first entry with W, and
    /// slot 1 deletes the second.
    /// </summary>
    void AssignAction(ControllerMap _cmap, RemapKeyInfo _remapInfo)
    {
        var ems = _cmap.GetElementMapsWithAction(_remapInfo.m_ActionName);
        // Mouse maps are only changed where the action is already mapped. Keyboard maps may gain
        // new entries.
        if (ems.Length == 0 && _cmap.controllerType != ControllerType.Keyboard)
            return;

        // Takes the action ID from an existing entry when there is one, and otherwise looks it up
        // by action name in Rewired's mapping.
        int actionId = ems.Length > 0 ? ems[0].actionId : ReInput.mapping.GetAction(_remapInfo.m_ActionName).id;
        List<ActionElementMap> posEms = new List<ActionElementMap>();
        List<ActionElementMap> negEms = new List<ActionElementMap>();
        foreach (var em in ems)
        {
            // Any entry that is not Positive is treated as negative.
            if (em.axisContribution == Pole.Positive)
                posEms.Add(em);
            else
                negEms.Add(em);
        }

        for (int i = 0; i < 2; ++i)
        {
            if (_remapInfo.m_PosKeys[i] != KeyCode.None)
            {
                if (posEms.Count > 0)
                {
                    ActionElementMap em = posEms[0];
                    posEms.RemoveAt(0);
                    if (!AssignAction2(_cmap, em, _remapInfo.m_PosKeys[i], _remapInfo.m_PosMods[i], actionId, Pole.Positive))
                    {
                        Debug.LogFormat("Fail to remap key for {0}", _remapInfo.m_ActionName);
                    }
                }
                else
                {
                    if (!AssignAction2(_cmap, null, _remapInfo.m_PosKeys[i], _remapInfo.m_PosMods[i], actionId, Pole.Positive))
                    {
                        Debug.LogFormat("Fail to remap key for {0}", _remapInfo.m_ActionName);
                    }
                }
            }
            else
            {
                RemoveAction(_cmap, actionId, posEms, negEms);
            }
        }
        // Negative slots are applied only for axis-style bindings. When m_HasNegative is false,
        // existing negative entries are left as they are.
        if (_remapInfo.m_HasNegative)
        {
            for (int i = 0; i < 2; ++i)
            {
                if (_remapInfo.m_NegKeys[i] != KeyCode.None)
                {
                    if (negEms.Count > 0)
                    {
                        ActionElementMap em = negEms[0];
                        negEms.RemoveAt(0);
                        if (!AssignAction2(_cmap, em, _remapInfo.m_NegKeys[i], _remapInfo.m_NegMods[i], actionId, Pole.Negative))
                        {
                            Debug.LogFormat("Fail to remap key for {0}", _remapInfo.m_ActionName);
                        }
                    }
                    else
                    {
                        if (!AssignAction2(_cmap, null, _remapInfo.m_NegKeys[i], _remapInfo.m_NegMods[i], actionId, Pole.Negative))
                        {
                            Debug.LogFormat("Fail to remap key for {0}", _remapInfo.m_ActionName);
                        }
                    }
                }
                else
                {
                    RemoveAction(_cmap, actionId, negEms, posEms);
                }
            }
        }
    }

    /// <summary>
    /// Translates a Rewired category ID into a CategoryID by comparing it with the IDs Initialize
    /// stored. Categories not listed here give None, and AssignKeyMouseButtons skips those maps.
    /// </summary>
    CategoryID ConvertToFTKCatID(int _cid)
    {
        if (m_MapIngame == _cid)
            return CategoryID.InGame;
        if (m_MapCombat == _cid)
            return CategoryID.Combat;
        if (m_MapDefault == _cid)
            return CategoryID.Default;
        if(m_MapSystemDialogMouse == _cid)
            return CategoryID.SystemDialogMouse;
        if (m_MapCamera == _cid)
            return CategoryID.CameraControl;
        return CategoryID.None;
    }
    /// <summary>
    /// Returns the active binding for an action, or null if the action is not remappable.
    /// </summary>
    public RemapKeyInfo GetRemapKeyInfo(string _action)
    {
        if (m_ActionKeys.ContainsKey(_action))
            return m_ActionKeys[_action];
        return null;
    }

    public void KeyBindingChangeNotify()
    {
        if (m_KeyBindingChanged != null)
            m_KeyBindingChanged();
    }
    /// <summary>
    /// Rebuilds m_ActionKeys and pushes every binding into each map of every Rewired player whose
    /// category it lists. Joystick maps are always skipped, so custom bindings only ever change
    /// keyboard and mouse maps.
    /// </summary>
    public void AssignKeyMouseButtons()
    {
        m_ActionKeys.Clear();
        foreach (var remap in m_RemappableKeys)
        {
            m_ActionKeys[remap.m_ActionName] = remap;
            foreach (var player in ReInput.players.AllPlayers)
            {
                foreach (var cmap in player.controllers.maps.GetAllMaps())
                {
                    CategoryID cid = ConvertToFTKCatID(cmap.categoryId);
                    if (cid != CategoryID.None &&
                        remap.m_CategoryIDs.Contains(cid) &&
                        cmap.controllerType != ControllerType.Joystick)
                    {
                        AssignAction(cmap, remap);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Turns on or off every map of the player in the given category, whatever its controller type.
    /// </summary>
    public void EnableMapping(Player _player, int _mapID, bool _en)
    {
        foreach (var cmap in _player.controllers.maps.GetAllMaps())
        {
            if (cmap.categoryId == _mapID)
                cmap.enabled = _en;
        }
    }
    /// <summary>
    /// Turns on or off all keyboard maps of one player, whatever their category.
    /// </summary>
    public void SetKeyboardMapping(Player _player, bool _on)
    {
        foreach (var cmap in _player.controllers.maps.GetAllMaps())
        {
            if (cmap.controllerType == ControllerType.Keyboard)
                cmap.enabled = _on;
        }
    }
    public void SetAllKeyboardMapping(bool _on)
    {
        // The system player is handled first, and then every player that Rewired lists.
        SetKeyboardMapping(m_SystemPlayer, _on);
        foreach (var player in ReInput.players.AllPlayers)
        {
            SetKeyboardMapping(player, _on);
        }
    }
    public void SetSystemPlayer(bool _en)
    {
        m_StandaloneInputModule.UseRewiredSystemPlayer = _en;
    }
    /// <summary>
    /// Sets up character-select input for the focus's controller player. Only its ClassSelect maps
    /// and its own SimulNav category stay on. For example, player id 1 gets SimulNavMap1 on and
    /// SimulNavMap0 off. Needs m_MapSimulInput, so Initialize must have run.
    /// </summary>
    public void SetMPCSMapping(FTKInputFocus _if)
    {
        EnableMapping(_if.m_MPCSController, m_MapDefault, false);
        EnableMapping(_if.m_MPCSController, m_MapClassSelect, true);
        EnableMapping(_if.m_MPCSController, m_MapIngame, false);
        EnableMapping(_if.m_MPCSController, m_MapCombat, false);
        EnableMapping(_if.m_MPCSController, m_MapCamera, false);
        EnableMapping(_if.m_MPCSController, m_MapControllerTTNav, false);

        for (int i = 0; i < ReInput.players.playerCount; i++)
        {
            EnableMapping(_if.m_MPCSController, m_MapSimulInput[i], _if.m_MPCSController.id == i);
        }
    }

    /// <summary>
    /// Rebuilds the system player's controllers: the mouse, the keyboard and every connected
    /// joystick. Each is added with false for removal from other players, so game players keep
    /// their controllers. The keyboard maps are then switched on.
    /// </summary>
    void UpdateSystemController()
    {
        m_SystemPlayer.controllers.ClearAllControllers();
        m_SystemPlayer.controllers.AddController<Mouse>(0, false);
        m_SystemPlayer.controllers.AddController<Keyboard>(0, false);
        for (int i = 0; i < ReInput.controllers.joystickCount; ++i)
        {
            m_SystemPlayer.controllers.AddController(ReInput.controllers.GetJoystick(i), false);
        }
        SetKeyboardMapping(m_SystemPlayer, true);
    }
    /// <summary>
    /// Leaves the system player with no controllers and then sets its keyboard maps on.
    /// </summary>
    void UpdateMouseOnlySystemController()
    {
        m_SystemPlayer.controllers.ClearAllControllers();
        SetKeyboardMapping(m_SystemPlayer, true);
    }
    /// <summary>
    /// Adds a player ID to the list the UI module reads. It creates the array when there is none
    /// and does nothing if the ID is already in it.
    /// </summary>
    public void EnablePlayerController(int _controllerID)
    {
        if (m_StandaloneInputModule.RewiredPlayerIds == null)
        {
            m_StandaloneInputModule.RewiredPlayerIds = new int[] { _controllerID };
        }
        else
        {
            for (int i = 0; i < m_StandaloneInputModule.RewiredPlayerIds.Length; ++i)
            {
                if (m_StandaloneInputModule.RewiredPlayerIds[i] == _controllerID)
                    return;
            }

            List<int> nid = new List<int>(m_StandaloneInputModule.RewiredPlayerIds);
            nid.Add(_controllerID);
            m_StandaloneInputModule.RewiredPlayerIds = FTKUtil.ListToArray(nid);
        }
    }
    /// <summary>
    /// Rebuilds the UI module's player list without the given ID. Every copy of it is removed, and
    /// the array can end up empty. A null list stays null.
    /// </summary>
    public void DisablePlayerController(int _controllerID)
    {
        if (m_StandaloneInputModule.RewiredPlayerIds == null)
        {
            return;
        }
        List<int> nid = new List<int>();
        for (int i = 0; i < m_StandaloneInputModule.RewiredPlayerIds.Length; ++i)
        {
            if (m_StandaloneInputModule.RewiredPlayerIds[i] != _controllerID)
                nid.Add(m_StandaloneInputModule.RewiredPlayerIds[i]);
        }
        m_StandaloneInputModule.RewiredPlayerIds = FTKUtil.ListToArray(nid);
    }
    /// <summary>
    /// Switching modes rewrites which map categories each player has on and which Rewired players
    /// feed the UI module. The new value is stored first because GetInputPlayer reads
    /// m_InputModePrivate to find the active character.
    /// </summary>
    public InputMode m_InputMode
    {
        get { return m_InputModePrivate; }
        set
        {
            m_InputModePrivate = value;

            // Returns null for every mode except the four in-game ones, so the final block of this
            // setter only acts in those modes.
            CharacterOverworld cow = GetInputPlayer();
            // Nothing is driven by game players. The UI runs off the system player with no
            // categories on, and game players keep only slot selection.
            if (m_InputModePrivate == InputMode.None)
            {
                m_StandaloneInputModule.UseRewiredSystemPlayer = true;
                EnableMapping(m_SystemPlayer, m_MapDefault, false);
                EnableMapping(m_SystemPlayer, m_MapSystemDialogMouse, false);

                for (int i = 0; i < ReInput.players.playerCount; ++i)
                {
                    Player p = ReInput.players.GetPlayer(i);
                    EnableMapping(p, m_MapSystemDialogMouse, false);
                    EnableMapping(p, m_MapDefault, false);
                    EnableMapping(p, m_MapIngame, false);
                    EnableMapping(p, m_MapCombat, false);
                    EnableMapping(p, m_MapCamera, false);
                    EnableMapping(p, m_MapClassSelect, false);
                    EnableMapping(p, m_MapSelectSlot, true);
                    EnableMapping(p, m_MapControllerTTNav, false);
                }
            }
            else if (m_InputModePrivate == InputMode.SystemUI)
            {
                m_StandaloneInputModule.UseRewiredSystemPlayer = true;
                UpdateSystemController();
                EnableMapping(m_SystemPlayer, m_MapDefault, true);
                EnableMapping(m_SystemPlayer, m_MapSystemDialogMouse, false);
                for (int i = 0; i < ReInput.players.playerCount; ++i)
                {
                    Player p = ReInput.players.GetPlayer(i);
                    EnableMapping(p, m_MapSystemDialogMouse, false);
                    EnableMapping(p, m_MapDefault, false);
                    EnableMapping(p, m_MapIngame, false);
                    EnableMapping(p, m_MapCombat, false);
                    EnableMapping(p, m_MapCamera, false);
                    EnableMapping(p, m_MapClassSelect, false);
                    EnableMapping(p, m_MapSelectSlot, true);
                    EnableMapping(p, m_MapControllerTTNav, false);
                }
            }
            else if (m_InputModePrivate == InputMode.MouseOnlySystemUI)
            {
                m_StandaloneInputModule.UseRewiredSystemPlayer = true;
                UpdateMouseOnlySystemController();
                EnableMapping(m_SystemPlayer, m_MapDefault, false);
                EnableMapping(m_SystemPlayer, m_MapSystemDialogMouse, false);
                for (int i = 0; i < ReInput.players.playerCount; ++i)
                {
                    Player p = ReInput.players.GetPlayer(i);
                    EnableMapping(p, m_MapDefault, false);
                    EnableMapping(p, m_MapIngame, false);
                    EnableMapping(p, m_MapCombat, false);
                    EnableMapping(p, m_MapCamera, false);
                    EnableMapping(p, m_MapClassSelect, false);
                    EnableMapping(p, m_MapSelectSlot, true);
                    EnableMapping(p, m_MapControllerTTNav, false);
                }
            }
            else if (m_InputModePrivate == InputMode.SystemDialogMouse)
            {
                m_StandaloneInputModule.UseRewiredSystemPlayer = true;
                UpdateMouseOnlySystemController();
                EnableMapping(m_SystemPlayer, m_MapDefault, false);
                EnableMapping(m_SystemPlayer, m_MapSystemDialogMouse, true);
                for (int i = 0; i < ReInput.players.playerCount; ++i)
                {
                    Player p = ReInput.players.GetPlayer(i);
                    EnableMapping(p, m_MapDefault, false);
                    EnableMapping(p, m_MapIngame, false);
                    EnableMapping(p, m_MapCombat, false);
                    EnableMapping(p, m_MapCamera, false);
                    EnableMapping(p, m_MapClassSelect, false);
                    EnableMapping(p, m_MapSelectSlot, false);
                    EnableMapping(p, m_MapSystemDialogMouse, false);
                    EnableMapping(p, m_MapControllerTTNav, false);
                }
            }
            else if (m_InputModePrivate == InputMode.SimulNav)
            {
                
            }
            else if (m_InputModePrivate == InputMode.InCombatUI ||
                m_InputModePrivate == InputMode.InGameUI)
            {
                EnableMapping(m_SystemPlayer, m_MapDefault, false);
                EnableMapping(m_SystemPlayer, m_MapSystemDialogMouse, false);
                m_StandaloneInputModule.UseRewiredSystemPlayer = false;
                m_StandaloneInputModule.UseAllRewiredGamePlayers = true;

                if (cow)
                {
                    bool uiNav = false;
                    for (int i = 0; i < ReInput.players.playerCount; ++i)
                    {
                        Player p = ReInput.players.GetPlayer(i);
                        uiNav = false;
                        if (cow.IsOwner && cow.m_RewiredPlayer == p)
                            uiNav = true;
                        EnableMapping(p, m_MapDefault, uiNav);
                        EnableMapping(p, m_MapIngame, uiNav);
                        EnableMapping(p, m_MapCombat, uiNav);
                        EnableMapping(p, m_MapControllerTTNav, uiNav);
                        EnableMapping(p, m_MapCamera, false);
                        EnableMapping(p, m_MapClassSelect, false);
                        EnableMapping(p, m_MapSelectSlot, false);
                        EnableMapping(p, m_MapSystemDialogMouse, false);
                    }
                }
            }
            else if (m_InputModePrivate == InputMode.InGameMovement)
            {
                EnableMapping(m_SystemPlayer, m_MapDefault, false);
                EnableMapping(m_SystemPlayer, m_MapSystemDialogMouse, false);
                m_StandaloneInputModule.UseRewiredSystemPlayer = false;
                m_StandaloneInputModule.UseAllRewiredGamePlayers = true;

                if (cow)
                {
                    bool uiNav = false;
                    for (int i = 0; i < ReInput.players.playerCount; ++i)
                    {
                        Player p = ReInput.players.GetPlayer(i);
                        uiNav = false;
                        if (cow.m_RewiredPlayer == p)
                            uiNav = true;
                        EnableMapping(p, m_MapDefault, uiNav);
                        EnableMapping(p, m_MapIngame, uiNav);
                        EnableMapping(p, m_MapCamera, uiNav);
                        EnableMapping(p, m_MapControllerTTNav, uiNav);
                        EnableMapping(p, m_MapCombat, false);
                        EnableMapping(p, m_MapClassSelect, false);
                        EnableMapping(p, m_MapSelectSlot, false);
                        EnableMapping(p, m_MapSystemDialogMouse, false);
                    }
                }
                // While the chat box has text focus, every keyboard map is switched off, so typed
                // characters do not trigger bindings.
                if (uiChatBox.Instance && uiChatBox.Instance.IsTextInputInFocus())
                {
                    SetAllKeyboardMapping(false);
                }
            }
            else if (m_InputModePrivate == InputMode.InGameVoteUI)
            {
                EnableMapping(m_SystemPlayer, m_MapDefault, false);
                EnableMapping(m_SystemPlayer, m_MapSystemDialogMouse, false);
                m_StandaloneInputModule.UseRewiredSystemPlayer = false;
                m_StandaloneInputModule.UseAllRewiredGamePlayers = true;

                if (m_CurrentVoteCOW == null)
                {
                    Debug.LogError("m_InputMode Error");
                }

                for (int i = 0; i < ReInput.players.playerCount; ++i)
                {
                    Player p = ReInput.players.GetPlayer(i);
                    EnableMapping(p, m_MapDefault, (m_CurrentVoteCOW.IsOwner && m_CurrentVoteCOW.m_RewiredPlayer == p) || GameLogic.Instance.m_GameMode == GameLogic.GameMode.SinglePlayer);
                    EnableMapping(p, m_MapIngame, (m_CurrentVoteCOW.IsOwner && m_CurrentVoteCOW.m_RewiredPlayer == p) || GameLogic.Instance.m_GameMode == GameLogic.GameMode.SinglePlayer);
                    EnableMapping(p, m_MapControllerTTNav, (m_CurrentVoteCOW.IsOwner && m_CurrentVoteCOW.m_RewiredPlayer == p) || GameLogic.Instance.m_GameMode == GameLogic.GameMode.SinglePlayer);
                    
                    EnableMapping(p, m_MapCombat, false);
                    EnableMapping(p, m_MapCamera, false);
                    EnableMapping(p, m_MapClassSelect, false);
                    EnableMapping(p, m_MapSelectSlot, false);
                    EnableMapping(p, m_MapSystemDialogMouse, false);
                }
            }
            else
            {
                EnableMapping(m_SystemPlayer, m_MapDefault, false);
                EnableMapping(m_SystemPlayer, m_MapSystemDialogMouse, false);
                m_StandaloneInputModule.UseRewiredSystemPlayer = false;
                m_StandaloneInputModule.UseAllRewiredGamePlayers = true;
                for (int i = 0; i < ReInput.players.playerCount; ++i)
                {
                    Player p = ReInput.players.GetPlayer(i);
                    bool spectator = (p == GameFlow.Instance.m_SpectatorCow.m_RewiredPlayer);
                    EnableMapping(p, m_MapDefault, spectator);
                    EnableMapping(p, m_MapIngame, spectator);
                    EnableMapping(p, m_MapCamera, spectator);
                    EnableMapping(p, m_MapControllerTTNav, spectator);
                    EnableMapping(p, m_MapCombat, false);
                    EnableMapping(p, m_MapClassSelect, false);
                    EnableMapping(p, m_MapSelectSlot, false);
                    EnableMapping(p, m_MapSystemDialogMouse, false);
                }
            }

            // When a character has input, the UI module listens only to that character's Rewired
            // player. This overrides the all-players setting from the branches above.
            if (cow)
            {
                m_StandaloneInputModule.UseAllRewiredGamePlayers = false;
                m_StandaloneInputModule.RewiredPlayerIds = new int[] { cow.m_RewiredPlayer.id };
            }
        }
    }
    /// <summary>
    /// The active character's Rewired player, or the system player when GetInputPlayer finds none.
    /// </summary>
    public Player GetCurrentController()
    {
        CharacterOverworld cow = GetInputPlayer();
        if (cow)
        {
            return cow.m_RewiredPlayer;
        }
        return m_SystemPlayer;
    }
    /// <summary>
    /// Chooses which character owns input in the four in-game modes. With the overworld camera on,
    /// it returns the spectator character in spectator mode, or otherwise the current character.
    /// Otherwise the choice depends on the encounter's vote type. For a vote, it uses the character
    /// behind the selected vote button in single player, or the cached m_CurrentVoteCOW in
    /// multiplayer. Paths that find nothing return null, which callers treat as no character.
    /// </summary>
    public CharacterOverworld GetInputPlayer()
    {
        if (m_InputModePrivate == InputMode.InGameMovement ||
            m_InputModePrivate == InputMode.InCombatUI ||
            m_InputModePrivate == InputMode.InGameUI ||
            m_InputModePrivate == InputMode.InGameVoteUI)
        {
            // in game
            if (OverworldCamera.Instance.m_Camera.enabled)
            {
                if (GameFlow.Instance.m_SpectatorMode)
                {
                    return GameFlow.Instance.m_SpectatorCow;
                }
                else
                {
                    return GameLogic.Instance.GetCurrentCOW();
                }
            }
			{
            // cutscene/pop up dialog/loot interaction
            if (EncounterSession.Instance.m_VoteType == EncounterSessionMC.VoteType.NoVote)
            {
                CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();
                return cow;
            }
            else if (EncounterSession.Instance.m_VoteType == EncounterSessionMC.VoteType.None)
            {
                CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();
                if (FTKUI.Instance.m_PortraitMessage.IsMessagePanelOpen())
                {
                    return cow;
                }
                else
                {
                    // With no portrait message open, the character comes from a PlayMaker global.
                    // It is returned only if that object really is a CharacterOverworld.
                    var comp = FTKUtil.GetPlaymakerGlobalObject("compCombatOverworld");
                    if (comp != null && comp is CharacterOverworld)
                    {
                        CharacterOverworld cowc = (CharacterOverworld)comp;
                        return cowc;
                    }
                }
            }
            else if (EncounterSession.Instance.m_VoteType == EncounterSessionMC.VoteType.Loot)
            {
                // In single player the vote character follows the vote button under selection, and
                // the result is cached in m_CurrentVoteCOW, which the InGameVoteUI mode reads. If
                // the vote focus holds input but has nothing selected, nothing is returned here.
                if (GameLogic.Instance.IsSinglePlayer())
                {
                    if (EncounterSession.Instance.m_VoteInputFocus.m_HasInputFocus)
                    {
                        var fi = EncounterSession.Instance.m_VoteInputFocus.m_CurrentSelected;
                        if (fi)
                        {
                            var vb = fi.GetComponent<VoteButton>();
                            m_CurrentVoteCOW = vb.m_Hud.m_Cow;
                            return m_CurrentVoteCOW;
                        }
                    }
                    else
                    {
                        CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();
                        return cow;
                    }
                    
                }
                else
                {
                    if (m_CurrentVoteCOW)
                        return m_CurrentVoteCOW;
                }
            }
            else
            {
                if (GameLogic.Instance.IsSinglePlayer())
                {
                    if (EncounterSession.Instance.m_VoteInputFocus.m_HasInputFocus)
                    {
                        var fi = EncounterSession.Instance.m_VoteInputFocus.m_CurrentSelected;
                        if (fi)
                        {
                            var vb = fi.GetComponent<VoteButton>();
                            m_CurrentVoteCOW = vb.m_Hud.m_Cow;
                            return m_CurrentVoteCOW;
                        }
                    }
                    else
                    {
                        // Without vote focus, a focused belt container supplies the character. In
                        // either case the cached vote character is returned, and it may be null.
                        if (m_CurrentInputFocus is uiPlayerBeltContainer)
                        {
                            var pbc = ((uiPlayerBeltContainer)m_CurrentInputFocus);
                            m_CurrentVoteCOW = pbc.m_CharacterOverworld;
                            return m_CurrentVoteCOW;
                        }
                    }
                    return m_CurrentVoteCOW;
                }
                else
                {
                    if (m_CurrentVoteCOW)
                        return m_CurrentVoteCOW;
                }
            }
            }
        }
        
        return null;
    }
    /// <summary>
    /// Must run before the first mode change. It resolves the system player and every category ID
    /// by name, with one SimulNavMap&lt;i&gt; category per Rewired player. It then routes the UI
    /// module to the system player and enters SystemUI through the setter, which applies that
    /// mode's map changes.
    /// </summary>
    public void Initialize()
    {
        m_SystemPlayer = ReInput.players.GetSystemPlayer();
        m_MapDefault = ReInput.mapping.GetMapCategoryId("Default");
        m_MapSystemDialogMouse = ReInput.mapping.GetMapCategoryId("SystemDialogMouse");
        m_MapIngame = ReInput.mapping.GetMapCategoryId("InGame");
        m_MapCombat = ReInput.mapping.GetMapCategoryId("Combat");
        m_MapCamera = ReInput.mapping.GetMapCategoryId("CameraControl");
        m_MapClassSelect = ReInput.mapping.GetMapCategoryId("ClassSelect");
        m_MapSelectSlot = ReInput.mapping.GetMapCategoryId("SelectSlot");
        m_MapControllerTTNav = ReInput.mapping.GetMapCategoryId("ControllerTTNav");

        m_MapSimulInput = new int[ReInput.players.playerCount];
        for (int i = 0; i < ReInput.players.playerCount; ++i)
        {
            m_MapSimulInput[i] = ReInput.mapping.GetMapCategoryId("SimulNavMap" + i.ToString());
        }


        m_StandaloneInputModule.UseAllRewiredGamePlayers = false;
        m_StandaloneInputModule.UseRewiredSystemPlayer = true;
        m_InputMode = InputMode.SystemUI;
        
        m_ButtonClickTime = 0;

        FTKUI.Instance.m_ControllerToolTipText.gameObject.SetActive(false);
    }
    public void RemapControl()
    {
    }
    public static void SetSelected(GameObject _go)
    {
        EventSystem.current.SetSelectedGameObject(_go);
    }
    public static GameObject GetSelected()
    {
        return EventSystem.current.currentSelectedGameObject;
    }
    /// <summary>
    /// Requests a selection without applying it directly. It only queues m_NewSelected on the
    /// selectable's focus. It does nothing while the chat box has text focus or when the selectable
    /// has no focus. Outside character-select mode, the focus is given input first if it does not
    /// hold it.
    /// </summary>
    public static void SetSelected(FTKSelectable _sel)
    {
        if(uiChatBox.Instance && uiChatBox.Instance.IsTextInputInFocus())
        {
            return;
        }
        if (_sel.m_InputFocus == null)
            return;
        if (_sel.m_InputFocus.m_IsMPCharacterSelectMode)
        {
            _sel.m_InputFocus.m_NewSelected = _sel;
        }
        else
        {
            if (_sel.m_InputFocus && !_sel.m_InputFocus.m_HasInputFocus)
            {
                FTKInput.Instance.SetFocus(_sel.m_InputFocus, _sel, false);
            }
            _sel.m_InputFocus.m_NewSelected = _sel;
        }
    }
    /// <summary>
    /// Applies a selection. In character-select mode only the highlight graphic changes, and the
    /// EventSystem selection moves only for input fields. Otherwise the EventSystem selection and
    /// the focus's current selection are updated. For a new selection made by controller rather
    /// than pointer, it fires the POI or battle button's select handler and shows the controller
    /// tooltip, but only while no tooltip is currently shown.
    /// </summary>
    public static void SetSelectedReal(FTKSelectable _sel, bool _isPointerSelect, bool _newSelection)
    {
        if (uiChatBox.Instance && uiChatBox.Instance.IsTextInputInFocus())
        {
            return;
        }
        if (_sel.m_InputFocus.m_IsMPCharacterSelectMode)
        {
            _sel.SetGraphicState(FTKSelectable.GraphicState.Highlight);
            if (_sel is FTKInputFieldSelectable)
                EventSystem.current.SetSelectedGameObject(_sel.gameObject);
        }
        else
        {
            EventSystem.current.SetSelectedGameObject(_sel.gameObject);

            _sel.m_InputFocus.m_CurrentSelected = _sel;
            if (_isPointerSelect == false)
            {
                if (_newSelection)
                {
                    var ti = _sel.GetComponent<IToolTipInfo>();
                    if (ti != null)
                    {
                        if (uiToolTipManager.Instance.m_CurrentToolTip != ti &&
                            uiToolTipManager.Instance.m_CurrentToolTip == null)
                        {
                            var poi = _sel.GetComponent<uiPoiButton>();
                            if (poi)
                            {
                                poi.OnSelect();
                            }
                            else
                            {
                                // navigate
                                var battleBtn = _sel.GetComponent<uiBattleButton>();
                                if (battleBtn)
                                {
                                    battleBtn.OnSelect();
                                }
                            }

                            if (ti.IsShowToolTip())
                            {
                                uiToolTipManager.Instance.ShowControllerTooltip(ti);
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// The FTKSelectable on the EventSystem's selected object, or null when nothing is selected or
    /// the object has no such component.
    /// </summary>
    public static FTKSelectable GetSelectable()
    {
        if (EventSystem.current.currentSelectedGameObject)
        {
            FTKSelectable sel = EventSystem.current.currentSelectedGameObject.GetComponent<FTKSelectable>();
            if (sel)
            {
                return sel;
            }
        }
        return null;
    }

    public FTKInputFocus InputFocus
    {
        get
        {
            return m_CurrentInputFocus;
        }
    }

    /// <summary>
    /// Moves UI input ownership to _focus. Once a popup focus has set m_WaitingForPopup, every
    /// later call returns at once until something clears the flag. When leaving a modal focus for a
    /// non-modal one (and not restoring), an input-state snapshot is taken before the switch and
    /// restored after it, and the new focus's save flag and callback are left untouched. The new
    /// focus receives OnPreSetFocus, SetFocus and OnSetFocus in that order.
    /// </summary>
    public void SetFocus(FTKInputFocus _focus, FTKSelectable _setCurrent = null, bool _saveState = false, 
        System.Action _callback = null, bool _isRestoring = false)
    {
        // reset click mode
        m_ButtonClickTime = 0;

        if (m_WaitingForPopup)
            return;
        if (_focus && _focus.m_IsPopUp)
            m_WaitingForPopup = true;

        FTKInputState backupSave = null;
        // The snapshot is created here, before the old focus loses input, so it reflects the state
        // from before the switch.
        if (m_CurrentInputFocus && m_CurrentInputFocus.m_IsModal && _focus && !_focus.m_IsModal && !_isRestoring)
        {
            backupSave = new FTKInputState();
        }

        if (m_CurrentInputFocus != _focus ||
            (m_CurrentInputFocus && !m_CurrentInputFocus.m_HasInputFocus))
        {
            if (_focus && backupSave == null)
            {
                _focus.m_SaveInputState = _saveState;
                _focus.m_CloseCallback = _callback;
            }
            if (m_CurrentInputFocus != null)
            {
                if (_focus)
                {
                    // A focus that saves input state gets a fresh FTKInputState before the old
                    // focus is released. A restore skips this so that it does not overwrite the
                    // state being restored.
                    if (_focus.m_SaveInputState && !_isRestoring)
                    {
                        _focus.m_InputState = new FTKInputState();
                    }
                }
                if (m_CurrentInputFocus.m_IsCloseOnLoseFocus)
                {
                    // Close goes through LostFocus, which clears m_CurrentInputFocus for foci that
                    // are not in character-select mode. The loop depends on that clearing to end.
                    while (m_CurrentInputFocus)
                    {
                        Close(m_CurrentInputFocus);
                    }
                }
                else
                {
                    LostFocus(m_CurrentInputFocus);
                }
            }
            m_CurrentInputFocus = _focus;
            if (m_CurrentInputFocus != null)
            {
                m_CurrentInputFocus.OnPreSetFocus();
                m_CurrentInputFocus.SetFocus(_setCurrent);
                m_CurrentInputFocus.OnSetFocus();
            }
            if (backupSave != null)
            {
                backupSave.Restore();
            }
        }
        else if(m_CurrentInputFocus)
        {
            // The same focus still holding input is only re-selected. The old selection is
            // deselected and then applied again unless another selectable was given.
            if (m_CurrentInputFocus.m_CurrentSelected)
            {
                m_CurrentInputFocus.m_CurrentSelected.Deselect();
                if (_setCurrent == null)
                    _setCurrent = m_CurrentInputFocus.m_CurrentSelected;
            }
            m_CurrentInputFocus.SetFocus(_setCurrent);
        }
    }
    /// <summary>
    /// Releases input if the focus holds it, then always calls OnClose.
    /// </summary>
    public void Close(FTKInputFocus _focus)
    {
        if (_focus.m_HasInputFocus)
        {
            LostFocus(_focus);
        }
        _focus.OnClose();
    }
    /// <summary>
    /// Only acts on character-select foci. It can deselect every current selectable and switches
    /// the mode flag off. m_HasInputFocus and the current focus are left unchanged.
    /// </summary>
    public void LostFocusSimulNav(FTKInputFocus _focus, bool _clearSelect = false)
    {
        if (_focus.m_IsMPCharacterSelectMode)
        {
            if (_clearSelect)
            {
                foreach (var sel in _focus.m_CurrentSelectables)
                {
                    sel.Deselect();
                }
            }
            _focus.m_IsMPCharacterSelectModeOn = false;
        }
        return;
    }
    /// <summary>
    /// A focus outside character-select mode that holds input gets OnLostFocus and loses its
    /// selection, and m_CurrentInputFocus is cleared even if it pointed elsewhere. A
    /// character-select focus only loses the flag set at the end. Null input is ignored.
    /// </summary>
    public void LostFocus(FTKInputFocus _focus, bool _clearSelect = false)
    {
        if (_focus == null)
            return;
        if (_focus.m_HasInputFocus ||
            (_focus.m_IsMPCharacterSelectMode && _focus.m_IsMPCharacterSelectModeOn))
        {
            if (!_focus.m_IsMPCharacterSelectMode)
            {
                _focus.OnLostFocus();
                if (_focus.m_CurrentSelected)
                {
                    _focus.m_CurrentSelected.Deselect();
                    if (_clearSelect)
                        m_StandaloneInputModule.MyClearSelection();
                }
                m_CurrentInputFocus = null;
            }
        }
        _focus.m_HasInputFocus = false;
    }
    

    /// <summary>
    /// Asks the Rewired player directly. Unlike GetButton and GetButtonDown, this skips custom
    /// bindings and the dialog and cursor-mode blocks.
    /// </summary>
    public bool GetButtonUp(string _bs)
    {
        Player p = GetCurrentController();
        if(p != null)
            return p.GetButtonUp(_bs);
        return false;
    }
    public bool GetButtonDown(string _bs)
    {
        Player p = GetCurrentController();
        if (p != null)
            return GetButtonDown(p, _bs);
        return false;
    }
    public bool GetButton(string _bs)
    {
        Player p = GetCurrentController();
        if (p != null)
            return GetButton(p, _bs);
        return false;
    }
    /// <summary>
    /// Each frame, in this order: detect the last-used device for button prompts, arm the
    /// click-suppression timer, stop UI navigation from following the mouse, toggle the tooltip
    /// cursor, and move it with the right stick.
    /// </summary>
    void Update()
    {
        // A held mouse button takes priority. Otherwise the first joystick to release any button
        // sets the prompt type and model and marks controller use.
        if(ReInput.controllers.Mouse.GetAnyButton())
        {
            uiStartGame.Instance.m_PromptControllerType = ControllerType.Mouse;
        }
        else
        {
            for (int i = 0; i < ReInput.controllers.joystickCount; ++i)
            {
                var js = ReInput.controllers.GetJoystick(i);
                if (js != null)
                {
                    if (js.GetAnyButtonUp())
                    {
                        FTKGameStats.Inst.m_UseController = true;
                        uiStartGame.Instance.m_PromptControllerType = ControllerType.Joystick;
                        uiStartGame.Instance.m_PromptControllerModel = uiButtonPromptTag.NameToModel(js.name);
                        break;
                    }
                }

            }
        }
        // On the first frame after a focus change, the click timer is cleared and the rest of
        // Update is skipped, including tooltip toggling and cursor movement.
        if (m_CurrentInputFocus && m_CurrentInputFocus.gameObject.activeInHierarchy && m_CurrentInputFocus.m_FirstFrameAfterSetFocus)
        {
            m_ButtonClickTime = 0;
            return;
        }
        if (Instance.GetButtonDown("Ok") || GetMouseButtonDown(KeyCode.Mouse0))
        {
            m_ButtonClickTime = m_ClickLifeTime;
        }
        Player p = GetCurrentController();
        if (p != null)
        {
            // Stick or d-pad navigation turns off mouse input in the UI module while the cursor is
            // hidden or in tooltip-cursor mode.
            if (p.GetAxis("UIVertical") != 0.0f ||
                p.GetAxis("UIHorizontal") != 0.0f)
            {
                if (Cursor.visible == false ||
                    m_ControllerCursorMode)
                    m_StandaloneInputModule.allowMouseInput = false;
            }
        }
        if (p == null)
            return;
        if (p.GetButtonDown("ToolTip"))
        {
            ToggleControllerToolTip();
        }
        else if (m_ControllerCursorMode && p.GetButtonDown("UICancel"))
        {
            // Cancel leaves cursor mode, and marking the focus as newly set makes the next Update
            // skip its input handling.
            ToggleControllerToolTip();
            if (m_CurrentInputFocus && m_CurrentInputFocus.m_HasInputFocus)
            {
                m_CurrentInputFocus.m_FirstFrameAfterSetFocus = true;
            }
        }

        if (m_ControllerCursorMode)
        {
            float h = p.GetAxis("TTHorizontal");
            float v = p.GetAxis("TTVertical");
            // Applies the response curve while keeping the sign. With curve 2, h = -0.5 gives
            // -0.25. The exponent is read from m_ControllerCurve directly, while the cutoff,
            // acceleration and speed limit come from the properties.
            float hh = Mathf.Sign(h) * Mathf.Abs(Mathf.Pow(h, m_ControllerCurve));
            float vv = Mathf.Sign(v) * Mathf.Abs(Mathf.Pow(v, m_ControllerCurve));
            if (Mathf.Abs(h) > ControllerCursorCutoff)
            {
                // The velocity grows by the curved input times the acceleration per second. With
                // defaults (acceleration 1, cap 10) and the stick fully over, x rises by about
                // 0.016 per frame at 60 fps. When the stick returns inside the cutoff, that axis
                // stops at once.
                m_ControllerCursorVel.x += hh * ControllerCursorAcc * Time.deltaTime;
            }
            else if (!IsProMouseBusy)
            {
                m_ControllerCursorVel.x = 0;
            }
            if (Mathf.Abs(v) > ControllerCursorCutoff)
            {
                m_ControllerCursorVel.y += vv * ControllerCursorAcc * Time.deltaTime;
            }
            else if (!IsProMouseBusy)
            {
                m_ControllerCursorVel.y = 0;
            }

            // Each axis is clamped separately to the speed limit, keeping its direction.
            if (Mathf.Abs(m_ControllerCursorVel.x) > MaxControllerCursorSpeed)
                m_ControllerCursorVel.x = Mathf.Sign(m_ControllerCursorVel.x) * MaxControllerCursorSpeed;
            if (Mathf.Abs(m_ControllerCursorVel.y) > MaxControllerCursorSpeed)
                m_ControllerCursorVel.y = Mathf.Sign(m_ControllerCursorVel.y) * MaxControllerCursorSpeed;

            if (!m_IsProMouse)
            {
                HardwareCursor.SimulateController(m_ControllerCursorVel.x, m_ControllerCursorVel.y);
            }
            else
            {
                m_CacheCursorPosition.x += m_ControllerCursorVel.x * Time.deltaTime;
                m_CacheCursorPosition.y += m_ControllerCursorVel.y * Time.deltaTime;
                if (!ProMouse.Instance.MouseBusy)
                {
                    ProMouse.Instance.SetCursorPosition(Mathf.CeilToInt(m_CacheCursorPosition.x), Mathf.CeilToInt(m_CacheCursorPosition.y));
                }
            }
        }
    }

    bool IsProMouseBusy { get { return false; } }

    /// <summary>
    /// Each tuning property returns the PM field when m_IsProMouse is true and the plain field
    /// otherwise.
    /// </summary>
    public float ControllerCursorCutoff
    {
        get { return m_IsProMouse ? m_ControllerCursorCutoffPM : m_ControllerCursorCutoff; }
    }
    public float ControllerCurve
    {
        get { return m_IsProMouse ? m_ControllerCurvePM : m_ControllerCurve; }
    }
    public float ControllerCursorAcc
    {
        get { return m_IsProMouse ? m_ControllerCursorAccPM : m_ControllerCursorAcc; }
    }
    public float MaxControllerCursorSpeed
    {
        get { return m_IsProMouse ? m_MaxControllerCursorSpeedPM : m_MaxControllerCursorSpeed; }
    }


    bool m_IsProMouse { get { return false; } }
    /// <summary>
    /// Switches the stick-driven tooltip cursor. Entering cursor mode saves the UI module's
    /// navigation axis and submit and cancel button names and then blanks them, so the module stops
    /// navigating while the stick moves the cursor. The names must be saved before they are
    /// blanked, because leaving the mode writes them back from the saved copies. Leaving also hides
    /// the hint text, restores cursor visibility from m_MouseCursorVisible and resets the cursor
    /// image.
    /// </summary>
    void ToggleControllerToolTip()
    {
        if (m_ControllerCursorMode)
        {
            FTKUI.Instance.m_ControllerToolTipText.gameObject.SetActive(false);
            m_ControllerCursorMode = false;
            MouseVisibility.Instance.ShowMouseCursor(m_MouseCursorVisible);
            m_StandaloneInputModule.horizontalAxis = m_UIHorizAxis;
            m_StandaloneInputModule.verticalAxis = m_UIVertAxis;
            m_StandaloneInputModule.submitButton = m_UISubmitStr;
            m_StandaloneInputModule.cancelButton = m_UICancelStr;

            VisualParams.Instance.SetCursor(false);
        }
        else
        {
            FTKUI.Instance.m_ControllerToolTipText.gameObject.SetActive(true);
            // The cursor starts moving from the current mouse position with zero velocity.
            m_CacheCursorPosition = Input.mousePosition;
            
            Cursor.SetCursor(m_ToolTipCursor, m_ToolTipCursorHotSpot, CursorMode.Auto);

            m_ControllerCursorMode = true;
            m_ControllerCursorVel = Vector2.zero;
            MouseVisibility.Instance.ShowMouseCursor(true);
            m_UIHorizAxis = m_StandaloneInputModule.horizontalAxis;
            m_UIVertAxis = m_StandaloneInputModule.verticalAxis;
            m_UISubmitStr = m_StandaloneInputModule.submitButton;
            m_UICancelStr = m_StandaloneInputModule.cancelButton;
            m_StandaloneInputModule.horizontalAxis = string.Empty;
            m_StandaloneInputModule.verticalAxis = string.Empty;
            m_StandaloneInputModule.submitButton = string.Empty;
            m_StandaloneInputModule.cancelButton = string.Empty;
        }
    }

    /// <summary>
    /// Returns true once per armed click and disarms it. For example, Ok sets the timer to 0.32, so
    /// the next call returns true and sets it to 0. Calls while it is unarmed subtract the frame
    /// time, so the value drifts below zero. Update does not count it down.
    /// </summary>
    public bool CheckSkipClick()
    {
        if (m_ButtonClickTime > 0)
        {
            m_ButtonClickTime = 0;
            return true;
        }
        m_ButtonClickTime -= Time.deltaTime;
        return false;
    }
    public void ResetLeftClick()
    {
        m_ButtonClickTime = 0;
    }

    /// <summary>
    /// Clears the flag paired with ModifierKeys[_index] if that key is _kc and the flag is set. The
    /// bit test keeps an unset flag from being subtracted.
    /// </summary>
    private static void RemoveKeyFromModifier2(ref FTKModifierKeyFlags _mod, int _index, KeyCode _kc)
    {
        if (ModifierKeys[_index] == _kc)
        {
            if ((_mod & ModifierKeyFlags[_index]) != 0)
            _mod -= ModifierKeyFlags[_index];
        }
    }
    /// <summary>
    /// Removes one modifier key from a combination. For example, 0x11 with LeftShift becomes 0x01.
    /// Keys that are not modifiers leave it unchanged.
    /// </summary>
    public static void RemoveKeyFromModifier(ref FTKModifierKeyFlags _mod, KeyCode _kc)
    {
        for (int i = 0; i < ModifierKeys.Length; ++i)
        {
            RemoveKeyFromModifier2(ref _mod, i, _kc);
        }
    }
    /// <summary>
    /// If the remaining combination is at least _flag, that modifier is required. Its physical key
    /// must be held, and the flag is subtracted so the next lower flag can be tested. Otherwise the
    /// modifier is not required and the check passes.
    /// </summary>
    private static bool GetModifierKey2(ref FTKModifierKeyFlags _mod, FTKModifierKeyFlags _flag, KeyCode _keyCode)
    {
        bool ret = true;
        if (_mod >= _flag)
        {
            ret = Input.GetKey(_keyCode);
            _mod -= _flag;
            return ret;
        }
        return true;
    }
    /// <summary>
    /// Reads the Rewired mouse button numbered from Mouse0 = 0, unlike GetMouseButtonID's numbering
    /// for map assignment.
    /// </summary>
    private static bool GetMouseButton(KeyCode _keycode)
    {
        return ReInput.controllers.Mouse.GetButton((int)_keycode - (int)KeyCode.Mouse0);
    }
    public static bool GetMouseButtonDown(KeyCode _keycode)
    {
        return ReInput.controllers.Mouse.GetButtonDown((int)_keycode - (int)KeyCode.Mouse0);
    }
    /// <summary>
    /// True when every modifier in the combination is held, tested from the highest flag down. With
    /// None it is true, and extra held modifiers are never rejected, so a plain W binding still
    /// fires with Shift held. Because of the &amp;&amp;, the checks stop after the first modifier
    /// that is not held.
    /// </summary>
    private static bool GetModifierKey(FTKModifierKeyFlags _mod)
    {
        bool ret = true;
        for (int i = ModifierKeys.Length-1; i >= 0; --i)
        {
            ret = ret && GetModifierKey2(ref _mod, ModifierKeyFlags[i], ModifierKeys[i]);
        }
        return ret;
    }

    public bool GetAnyButtonDown()
    {
        return ReInput.controllers.GetAnyButtonDown();
    }
    /// <summary>
    /// Returns false while the tooltip cursor, the developer console in development builds, or a
    /// system dialog or bug form is up. For a remapped action, the two positive slots are checked
    /// in order, as mouse buttons or keyboard keys with their modifiers, and the first match
    /// returns true. Otherwise it falls back to the Rewired player, so joystick bindings still
    /// count. Negative slots are never read here.
    /// </summary>
    public bool GetButton(Player _p, string _action)
    {
        if (m_ControllerCursorMode)
            return false;
        if (FTKVersion.Instance.m_IsDevelopment && FTKHub.Instance.m_DeveloperConsole.showing)
            return false;
        if(uiSystemDialog.Instance.m_DialogRoot.gameObject.activeInHierarchy
            || uiSystemDialog.Instance.m_BugFormRoot.gameObject.activeInHierarchy)
            return false;
        bool ret = false;
        if (m_ActionKeys.ContainsKey(_action))
        {
            RemapKeyInfo remapKey = m_ActionKeys[_action];
            if (IsKeyCodeMouse(remapKey.m_PosKeys[0]))
            {
                if (Input.GetKey(KeyCode.LeftShift))
                    GetModifierKey(FTKModifierKeyFlags.LeftShift);
                ret = GetModifierKey(remapKey.m_PosMods[0]) && GetMouseButton(remapKey.m_PosKeys[0]);
                if (ret)
                    return true;
            }
            else if(IsKeyCodeKey(remapKey.m_PosKeys[0]))
            {
                ret = GetModifierKey(remapKey.m_PosMods[0]) && ReInput.controllers.Keyboard.GetKey(remapKey.m_PosKeys[0]);
                if (ret)
                    return true;
            }
            
            // An empty slot (None) passes neither test and goes on to the Rewired player.
            if (IsKeyCodeMouse(remapKey.m_PosKeys[1]))
            {
                ret = GetModifierKey(remapKey.m_PosMods[1]) && GetMouseButton(remapKey.m_PosKeys[1]);
                if (ret)
                    return true;
            }
            else if (IsKeyCodeKey(remapKey.m_PosKeys[1]))
            {
                ret = GetModifierKey(remapKey.m_PosMods[1]) && ReInput.controllers.Keyboard.GetKey(remapKey.m_PosKeys[1]);
                if (ret)
                    return true;
            }
            return _p.GetButton(_action);
        }
        return _p.GetButton(_action);
    }
    /// <summary>
    /// Same gating and slot order as GetButton, but for the frame the key or button went down.
    /// Keyboard slots are also ignored while the chat box has text focus, while mouse slots still
    /// count. For example, PosKeys {Mouse1, None} checks the right button with its modifiers and
    /// then asks the Rewired player.
    /// </summary>
    public bool GetButtonDown(Player _p, string _action)
    {
        if (m_ControllerCursorMode)
            return false;
        if (FTKVersion.Instance.m_IsDevelopment && FTKHub.Instance.m_DeveloperConsole.showing)
            return false;
        if (uiSystemDialog.Instance.m_DialogRoot.gameObject.activeInHierarchy
            || uiSystemDialog.Instance.m_BugFormRoot.gameObject.activeInHierarchy)
            return false;
        bool ret = false;
        
        if (m_ActionKeys.ContainsKey(_action))
        {
            RemapKeyInfo remapKey = m_ActionKeys[_action];
            // pos key1
            if (IsKeyCodeMouse(remapKey.m_PosKeys[0]))
            {
                ret = GetModifierKey(remapKey.m_PosMods[0]) && GetMouseButtonDown(remapKey.m_PosKeys[0]);
                if (ret)
                    return true;
            }
            else if(IsKeyCodeKey(remapKey.m_PosKeys[0]))
            {
                if (uiChatBox.Instance == null || !uiChatBox.Instance.IsTextInputInFocus())
                {
                    ret = GetModifierKey(remapKey.m_PosMods[0]) && ReInput.controllers.Keyboard.GetKeyDown(remapKey.m_PosKeys[0]);
                    if (ret)
                        return true;
                }
            }
            // pos key2
            if (IsKeyCodeMouse(remapKey.m_PosKeys[1]))
            {
                ret = GetModifierKey(remapKey.m_PosMods[1]) && GetMouseButtonDown(remapKey.m_PosKeys[1]);
                if (ret)
                    return true;
            }
            else if (IsKeyCodeKey(remapKey.m_PosKeys[1]))
            {
                if (uiChatBox.Instance == null || !uiChatBox.Instance.IsTextInputInFocus())
                {
                    ret = GetModifierKey(remapKey.m_PosMods[1]) && ReInput.controllers.Keyboard.GetKeyDown(remapKey.m_PosKeys[1]);
                    if (ret)
                        return true;
                }
            }
            return _p.GetButtonDown(_action);
        }
        return _p.GetButtonDown(_action);
    }
}
