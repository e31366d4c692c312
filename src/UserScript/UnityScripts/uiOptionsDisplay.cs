/*
 * Display options panel that mirrors and edits graphics settings. On focus, LoadProfile fills the
 * preset, monitor, resolution and VSync dropdowns and the toggles from PlayerPrefs, Screen and
 * FTK_hwSettingDB. The preset and resolution callbacks apply a change only while their m_Apply
 * flag is set, so the private Set*DropDown helpers can move a dropdown without applying it.
 * Resolution is taken from the saved custom string or the preset's 1080 or 720 entry, and
 * otherwise from the current screen resolution. Effect toggles save their keys only while custom
 * post is on. UpdateNav rewires controller navigation whenever a toggle changes the layout.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GridEditor;

public class uiOptionsDisplay : FTKInputFocus {
    public FTKLocalizationUI.TableName m_LocTable;
    public Dropdown m_GFXSettingDropDown;
    public Dropdown m_ResDropDown;
    public Dropdown m_VSyncDropDown;
    public Toggle m_CustomPost;
    public Toggle m_CustomRes;
    public Toggle m_AutoDetect;
    public Toggle m_WindowedMode;
    public Toggle m_TiltShiftToggle;
    public Toggle m_AoToggle;
    public Toggle m_BloomToggle;
    public Toggle m_AntiAliasingToggle;
    public Toggle m_DOFToggle;
    public Toggle m_MotionBlurToggle;
    public Toggle m_FogToggle;
    public Toggle m_VignetteToggle;

    public Transform m_DisplaySelectRoot;
    public Dropdown m_DisplaySelectDropDown;

    public Button m_BackButton;

    /// <summary>
    /// Index into FTK_hwSettingDB.m_Array, whose order fills the preset dropdown. It is also cast
    /// to FTK_hwSetting.ID, so the array order must match the ID values.
    /// </summary>
    [NonSerialized]
    public int m_SettingIndex = 0;
    private int m_ResIndex;

    /// <summary>
    /// Text from Resolution.ToString(), matched against dropdown options built with that same
    /// ToString(), so the two formats must stay identical.
    /// </summary>
    private string m_CustomResSettings;

    /// <summary>
    /// Position of the first 1920x1080 or 1280x720 entry in Screen.resolutions, whatever its
    /// refresh rate. If none matches, the value ends equal to the array length, which
    /// UpdateResolution rejects as out of range.
    /// </summary>
    private int m_1080ResIndex;
    private int m_720ResIndex;

    private int m_DisplaySelectIndex;

    [NonSerialized]
    public bool m_AlreadyTryStandardRes = false;
    public string VSyncOffString = "STR_VSyncOff";
    public string VSyncOne = "STR_VSyncOne";
    public string VSyncTwo = "STR_VSyncTwo";

    /// <summary>
    /// While false, the matching value-change callback updates state without applying the setting.
    /// Unity fires no callback when the value written equals the current one.
    /// </summary>
    private bool m_ApplySettingsDropDown = true;
    private bool m_ApplyResDropDown = true;

    [NonSerialized]
    public bool m_RunAutoDetect = true;

    private void Awake() {
        m_IsOptionSubMenu = true;
        m_Cancel = Close;
        m_AlreadyTryStandardRes = false;
    }

    public void LoadProfile() {
        m_CustomPost.isOn = (PlayerPrefs.GetInt(FTK_hwSetting.PREF_CUSTOM_POST, 0) != 0);
        m_CustomRes.isOn = (PlayerPrefs.GetInt(FTK_hwSetting.PREF_CUSTOM_RES, 0) != 0);
        // Sets both the toggle and m_RunAutoDetect from the pref, which defaults to on.
        m_AutoDetect.isOn = (m_RunAutoDetect = PlayerPrefs.GetInt(FTK_hwSetting.PREF_AUTO_DETECT, 1) != 0);
        m_ResDropDown.interactable = m_CustomRes.isOn;

        m_GFXSettingDropDown.ClearOptions();

        foreach (FTK_hwSetting hwSetting in FTK_hwSettingDB.GetDB().m_Array) {
            m_GFXSettingDropDown.options.Add(new Dropdown.OptionData(hwSetting.GetDisplayName()));
        }

        // Passing false runs the callback without Apply or a resolution change, so opening the
        // panel does not reapply the preset.
        SetDropDown(m_SettingIndex, false);
        m_GFXSettingDropDown.RefreshShownValue();


        m_DisplaySelectIndex = PlayerPrefs.GetInt(FTK_hwSetting.PREF_DISPLAY_INDEX, 0);
        m_DisplaySelectDropDown.options.Clear();
        // Option 0 always exists; the row is shown only when several displays are connected, and
        // the options are the display indices as text.
        m_DisplaySelectDropDown.options.Add(new Dropdown.OptionData("0"));
        if (Display.displays.Length > 1) {
            m_DisplaySelectRoot.gameObject.SetActive(true);
            for (int i = 1; i < Display.displays.Length; i++) {
                m_DisplaySelectDropDown.options.Add(new Dropdown.OptionData(i.ToString()));
            }
            SetDisplaySelectDropDown(m_DisplaySelectIndex);
            m_DisplaySelectDropDown.RefreshShownValue();

        } else {
            m_DisplaySelectRoot.gameObject.SetActive(false);
        }

        //Display Settings
        m_ResDropDown.ClearOptions();
        foreach (Resolution resolution in Screen.resolutions) {
            m_ResDropDown.options.Add(new Dropdown.OptionData(resolution.ToString()));
        }
        Resolution res = new Resolution {
            width = 1920,
            height = 1080
        };
        // Counts the entries before the first width and height match; with no match the count
        // reaches the array length.
        m_1080ResIndex = 0;
        foreach (Resolution resolution in Screen.resolutions) {
            if (resolution.width == res.width && resolution.height == res.height) {
                break;
            }
            m_1080ResIndex++;
        }

        res.width = 1280;
        res.height = 720;
        m_720ResIndex = 0;
        foreach (Resolution resolution in Screen.resolutions) {
            if (resolution.width == res.width && resolution.height == res.height) {
                break;
            }
            m_720ResIndex++;
        }

        m_CustomResSettings = PlayerPrefs.GetString(FTK_hwSetting.PREF_CUSTOM_RES_SETTING, string.Empty);
        // Passing false selects the dropdown entry without calling Screen.SetResolution.
        UpdateResolution(false);
        m_ResDropDown.RefreshShownValue();


        //Vsync
        m_VSyncDropDown.ClearOptions();
        m_VSyncDropDown.options.Add(new Dropdown.OptionData(FTKHub.LocalizeString(m_LocTable.ToString(), VSyncOffString)));
        m_VSyncDropDown.options.Add(new Dropdown.OptionData(FTKHub.LocalizeString(m_LocTable.ToString(), VSyncOne)));
        m_VSyncDropDown.options.Add(new Dropdown.OptionData(FTKHub.LocalizeString(m_LocTable.ToString(), VSyncTwo)));

        // The stored value is both the option index and QualitySettings.vSyncCount: 0 is off, 1
        // syncs every blank and 2 every second blank; the default is 1.
        m_VSyncDropDown.value = PlayerPrefs.GetInt(FTK_hwSetting.PREF_DISPLAY_VSYNC, 1);
        m_VSyncDropDown.RefreshShownValue();

        // The pref defaults to fullscreen. The screen mode is written only when it differs, and
        // the windowed toggle is its inverse.
        bool fullScreen = PlayerPrefs.GetInt(FTK_hwSetting.PREF_DISPLAY_FULLSCREEN, 1) == 1;
        if (Screen.fullScreen != fullScreen) {
            Screen.fullScreen = fullScreen;
        }

        m_WindowedMode.isOn = !fullScreen;
        UpdateNav();
    }

    public override void OnSetFocus() {
        base.OnSetFocus();
        gameObject.SetActive(true);
        LoadProfile();
    }

    /// <summary>
    /// Picks the index from the custom string when custom res is on, and otherwise from the
    /// preset's 1080 or 720 index. An out-of-range index falls back to the current screen
    /// resolution's text. An index is out of range when it is -1 from FindIndex, or the array
    /// length when no standard entry exists. Example: ten resolutions without 1280x720 give
    /// m_720ResIndex 10, which fails the check.
    /// </summary>
    public void UpdateResolution(bool _applyUpdate) {
        if (m_CustomRes.isOn) {
            m_ResIndex = m_ResDropDown.options.FindIndex((Dropdown.OptionData x) => x.text == m_CustomResSettings);
        } else if (FTK_hwSettingDB.m_CurrentSetting.m_Resolution == FTK_hwSetting.Resolution._1080) {
            m_ResIndex = m_1080ResIndex;
        } else {
            m_ResIndex = m_720ResIndex;
        }

        if ((m_ResIndex < 0) || (m_ResIndex >= Screen.resolutions.Length)) {
            m_ResIndex = 0;
            m_ResIndex = m_ResDropDown.options.FindIndex(x => x.text == Screen.currentResolution.ToString());

            // If the current resolution is also missing from the list, custom res is forced on and
            // that resolution string is saved as the custom setting.
            if ((m_ResIndex < 0) || (m_ResIndex >= Screen.resolutions.Length)) {
                //override the customresettings
                m_CustomResSettings = Screen.currentResolution.ToString();
                PlayerPrefs.SetString(FTK_hwSetting.PREF_CUSTOM_RES_SETTING, m_CustomResSettings);
                PlayerPrefs.SetInt(FTK_hwSetting.PREF_CUSTOM_RES, 1);
                m_CustomRes.isOn = true;
            }
        }

        // A -1 means nothing matched, so the dropdown keeps its current value.
        if (m_ResIndex >= 0) {
            SetResDropDown(m_ResIndex, _applyUpdate);
        }
    }

    /// <summary>
    /// The flag is cleared only for the duration of the write and then restored to true, so later
    /// user changes still apply.
    /// </summary>
    private void SetResDropDown(int _v, bool _updateRes) {
        m_ApplyResDropDown = _updateRes;
        m_ResDropDown.value = _v;
        m_ApplyResDropDown = true;
    }

    private void SetDropDown(int _v, bool _applySettings) {
        m_ApplySettingsDropDown = _applySettings;
        m_GFXSettingDropDown.value = _v;
        m_ApplySettingsDropDown = true;
    }

    private void SetDisplaySelectDropDown(int _v) {
        m_DisplaySelectDropDown.value = _v;
    }

    /// <summary>
    /// Passes the custom post state to the current setting first, then copies its effect flags into
    /// the toggles.
    /// </summary>
    public void SetUIFromSettings() {
        FTK_hwSettingDB.m_CurrentSetting.SetCustomPost(m_CustomPost.isOn);
        m_TiltShiftToggle.isOn = FTK_hwSettingDB.m_CurrentSetting.m_TiltShift;
        m_AoToggle.isOn = FTK_hwSettingDB.m_CurrentSetting.m_SSAO;
        m_BloomToggle.isOn = FTK_hwSettingDB.m_CurrentSetting.m_Bloom;
        m_AntiAliasingToggle.isOn = FTK_hwSettingDB.m_CurrentSetting.FSAA;
        m_MotionBlurToggle.isOn = FTK_hwSettingDB.m_CurrentSetting.m_MotionBlur;
        m_DOFToggle.isOn = FTK_hwSettingDB.m_CurrentSetting.m_DOF;
        m_FogToggle.isOn = FTK_hwSettingDB.m_CurrentSetting.m_Fog;
        m_VignetteToggle.isOn = FTK_hwSettingDB.m_CurrentSetting.m_Vignette;
    }

    public void OnGFXDropDownChangeValue(int _v) {
        m_SettingIndex = _v;
        // The current setting is replaced with a new FTK_hwSetting constructed from the chosen
        // preset.
        FTK_hwSettingDB.m_CurrentSetting = new FTK_hwSetting(FTK_hwSettingDB.Get((FTK_hwSetting.ID)m_SettingIndex));
        SetUIFromSettings();

        // Only user changes apply the preset and move the resolution; LoadProfile's SetDropDown
        // call with false skips this block.
        if (m_ApplySettingsDropDown) {
            FTK_hwSettingDB.m_CurrentSetting.Apply(true, true);
            UpdateResolution(true);
        }
        m_GFXSettingDropDown.RefreshShownValue();
    }

    public void OnResDropDownChangeValue(int _v) {
        m_ResIndex = _v;
        // The resolution text is saved even when it is not applied, so custom res can recall it.
        // The index goes straight into Screen.resolutions, which relies on the options being built
        // from that array in order.
        m_CustomResSettings = Screen.resolutions[_v].ToString();
        PlayerPrefs.SetString(FTK_hwSetting.PREF_CUSTOM_RES_SETTING, m_CustomResSettings);
        if (m_ApplyResDropDown) {
            Resolution res = Screen.resolutions[_v];
            Screen.SetResolution(res.width, res.height, Screen.fullScreen);
            // After the change the cursor is unlocked and GameLogic is flagged for the first
            // frame. Once a game has started, HUD spacing is also queued for an update.
            Cursor.lockState = CursorLockMode.None;
            GameLogic.Instance.m_FirstFrameAfterResChange = true;
            if (uiStartGame.Instance.m_GameStarted) {
                uiHudScroller.Instance.m_UpdateHudSpacing = 1;
            }
        }

        m_ResDropDown.RefreshShownValue();
        UpdateNav();
    }

    /// <summary>
    /// The vertical chain runs from the preset dropdown to the resolution dropdown when custom res
    /// is on, or to the custom res toggle when it is off. It continues through display select when
    /// there are several monitors, then to VSync. With custom post off it links straight to back.
    /// With custom post on it links down to the AO and tilt-shift toggles, and vignette and fog
    /// lead to back.
    /// </summary>
    private void UpdateNav() {
        if (m_CustomRes.isOn) {
            if (Display.displays.Length > 1) {
                uiItemIcon.SetNavigatePairUpDown(m_GFXSettingDropDown.transform, m_ResDropDown.transform);
                uiItemIcon.SetNavigatePairUpDown(m_ResDropDown.transform, m_DisplaySelectDropDown.transform);
                uiItemIcon.SetNavigatePairUpDown(m_DisplaySelectDropDown.transform, m_VSyncDropDown.transform);
            } else {
                uiItemIcon.SetNavigatePairUpDown(m_GFXSettingDropDown.transform, m_ResDropDown.transform);
                uiItemIcon.SetNavigatePairUpDown(m_ResDropDown.transform, m_VSyncDropDown.transform);
                uiItemIcon.SetNavigatePairLeftRight(m_ResDropDown.transform, m_CustomRes.transform);

            }
        } else {
            if (Display.displays.Length > 1) {
                uiItemIcon.SetNavigatePairUpDown(m_GFXSettingDropDown.transform, m_CustomRes.transform);
                uiItemIcon.SetNavigatePairUpDown(m_CustomRes.transform, m_DisplaySelectDropDown.transform);
                uiItemIcon.SetNavigatePairUpDown(m_DisplaySelectDropDown.transform, m_VSyncDropDown.transform);
            } else {
                uiItemIcon.SetNavigatePairUpDown(m_GFXSettingDropDown.transform, m_CustomRes.transform);
                uiItemIcon.SetNavigatePairUpDown(m_CustomRes.transform, m_VSyncDropDown.transform);
            }
        }

        if (!m_CustomPost.isOn) {
            uiItemIcon.SetNavigatePairUpDown(m_CustomPost.transform, m_BackButton.transform);
        } else {
            uiItemIcon.SetNavigatePairUpDown(m_CustomPost.transform, m_AoToggle.transform);
            uiItemIcon.SetNavigatePairUpDown(m_CustomPost.transform, m_TiltShiftToggle.transform);

            uiItemIcon.SetNavigatePairUpDown(m_VignetteToggle.transform, m_BackButton.transform);
            uiItemIcon.SetNavigatePairUpDown(m_FogToggle.transform, m_BackButton.transform);

        }
        
    }

    public void OnDisplayDropDownChangeValue(int _v) {
        m_DisplaySelectIndex = _v;
        // Every index is kept in m_DisplaySelectIndex, but only indices of connected displays are
        // saved; nothing here switches the monitor.
        if (_v < Display.displays.Length) {
            m_DisplaySelectDropDown.RefreshShownValue();
            PlayerPrefs.SetInt(FTK_hwSetting.PREF_DISPLAY_INDEX, _v);
        }
    }

    public void OnVSyncChangeValue(int _v) {
        PlayerPrefs.SetInt(FTK_hwSetting.PREF_DISPLAY_VSYNC, _v);
        // Takes effect immediately, and the same value becomes the dropdown index on the next
        // LoadProfile.
        QualitySettings.vSyncCount = _v;
    }

    private void CheckApplyEffect() {
        SetUIFromSettings();
        FTK_hwSettingDB.m_CurrentSetting.ApplyCameraEffect();
    }

    public void ToggleAutoDetect(bool _toggle) {
        PlayerPrefs.SetInt(FTK_hwSetting.PREF_AUTO_DETECT, _toggle ? 1 : 0);
        m_RunAutoDetect = _toggle;
    }

    public void ToggleCustomRes(bool _toggle) {
        PlayerPrefs.SetInt(FTK_hwSetting.PREF_CUSTOM_RES, _toggle ? 1 : 0);
        m_ResDropDown.interactable = _toggle;
        if (!_toggle) {
            UpdateResolution(true);
        }
        UpdateNav();
    }

    /// <summary>
    /// Refreshes the toggles from the current setting and applies its camera effects, then makes
    /// the effect toggles editable only while custom post is on.
    /// </summary>
    public void ToggleCustomPost(bool _toggle) {
        PlayerPrefs.SetInt(FTK_hwSetting.PREF_CUSTOM_POST, _toggle ? 1 : 0);
        SetUIFromSettings();
        FTK_hwSettingDB.m_CurrentSetting.ApplyCameraEffect();

        m_TiltShiftToggle.interactable = _toggle;
        m_AoToggle.interactable = _toggle;
        m_BloomToggle.interactable = _toggle;
        m_AntiAliasingToggle.interactable = _toggle;
        m_MotionBlurToggle.interactable = _toggle;
        m_DOFToggle.interactable = _toggle;
        m_VignetteToggle.interactable = _toggle;
        m_FogToggle.interactable = _toggle;

        UpdateNav();
    }


    /* EFFECTS */
    public void ToggleBloom(bool _toggle) {
        // The choice is saved only while custom post is on. CheckApplyEffect then overwrites the
        // toggles from the current setting and applies its camera effects.
        if (m_CustomPost.isOn) {
            PlayerPrefs.SetInt(FTK_hwSetting.PREF_POST_BLOOM, _toggle ? 1 : 0);
        }
        CheckApplyEffect();
    }

    public void ToggleAntiAliasing(bool _toggle) {
        if (m_CustomPost.isOn) {
            PlayerPrefs.SetInt(FTK_hwSetting.PREF_POST_FSAA, _toggle ? 1 : 0);
        }
        CheckApplyEffect();
    }

    public void ToggleAmbientOcclusion(bool _toggle) {
        if (m_CustomPost.isOn) {
            PlayerPrefs.SetInt(FTK_hwSetting.PREF_POST_SSAO, _toggle ? 1 : 0);
        }
        CheckApplyEffect();
    }

    public void ToggleTiltShift(bool _toggle) {
        if (m_CustomPost.isOn) {
            PlayerPrefs.SetInt(FTK_hwSetting.PREF_POST_TILTSHIFT, _toggle ? 1 : 0);
        }
        CheckApplyEffect();
    }

    public void ToggleDOF(bool _toggle) {
        if (m_CustomPost.isOn) {
            PlayerPrefs.SetInt(FTK_hwSetting.PREF_POST_DOF, _toggle ? 1 : 0);
        }
        CheckApplyEffect();
    }

    public void ToggleMotionBlur(bool _toggle) {
        if (m_CustomPost.isOn) {
            PlayerPrefs.SetInt(FTK_hwSetting.PREF_POST_MBLUR, _toggle ? 1 : 0);
        }
        CheckApplyEffect();
    }

    public void ToggleFog(bool _toggle) {
        if (m_CustomPost.isOn) {
            PlayerPrefs.SetInt(FTK_hwSetting.PREF_POST_FOG, _toggle ? 1 : 0);
        }
        CheckApplyEffect();
    }

    public void ToggleVignette(bool _toggle) {
        if (m_CustomPost.isOn) {
            PlayerPrefs.SetInt(FTK_hwSetting.PREF_POST_VIGNETTE, _toggle ? 1 : 0);
        }
        CheckApplyEffect();
    }

    public override void OnClose() {
        gameObject.SetActive(false);
        base.OnClose();
    }

    /// <summary>
    /// Clears auto detect in both the flag and PREF_AUTO_DETECT and resets m_AlreadyTryStandardRes;
    /// the toggle's isOn is not changed here.
    /// </summary>
    public void TurnOffAutoDetect() {
        m_RunAutoDetect = false;
        m_AlreadyTryStandardRes = false;
        PlayerPrefs.SetInt(FTK_hwSetting.PREF_AUTO_DETECT, 0);
        ToggleAutoDetect(false);
    }

    /// <summary>
    /// The toggle means windowed, so the stored fullscreen pref is its inverse.
    /// </summary>
    public void ToggleFullScreen(bool _toggle) {
        bool fullScreen = !_toggle;
        PlayerPrefs.SetInt(FTK_hwSetting.PREF_DISPLAY_FULLSCREEN, fullScreen ? 1 : 0);
        if (Screen.fullScreen != fullScreen) {
            Screen.fullScreen = fullScreen;
        }
    }

    /// <summary>
    /// Turns off custom resolution and custom post if either is on, running each toggle handler, so
    /// the preset resolution is applied again. It returns true only when both were already off.
    /// </summary>
    public bool CheckSetDefaultRes() {
        bool match = true;
        if (m_CustomRes.isOn) {
            m_CustomRes.isOn = false;
            ToggleCustomRes(false);
            match = false;
        }

        if (m_CustomPost.isOn) {
            m_CustomPost.isOn = false;
            ToggleCustomPost(false);
            match = false;
        }
        return match;
    }
}
