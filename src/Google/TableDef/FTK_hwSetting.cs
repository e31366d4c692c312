/*
 * Holds one graphics preset row (render paths, post-effect flags, resolution) and the table of
 * presets, and pushes a chosen preset onto the game's cameras and Unity's quality settings.
 * Startup goes through InitQualityLevel, which picks a Unity quality level, copies the table row
 * whose ID matches that level's name into the shared static m_CurrentSetting, overlays effect
 * flags from player prefs when custom post-processing is on, and applies it. SetCurrentLevel does
 * the same for a menu choice but keeps the table's effect flags. Apply sets render paths first,
 * then camera effects, then the quality level and vsync.
 */
using UnityEngine;

namespace GridEditor
{
	[System.Serializable]
	public class FTK_hwSetting:GEDataBase
	{
		/// <summary>
		/// Enum values double as table keys: minSpec is 0 and dream is 4, and None (-1) equals the
		/// failure value of GetIntFromID.
		/// </summary>
		public enum ID
		{
			None = -1,
			minSpec,
			low,
			mid,
			high,
			dream,
		}
		
		public string m_DisplayName;
		public RenderingPath m_RenderPath;
		public RenderingPath m_RenderPathDungeon;
		public bool FSAA;
		public bool m_DOF;
		public bool m_SSAO;
		public bool m_TiltShift;
		public bool m_Bloom;
		public bool m_MotionBlur;
		public bool m_Fog;
		public bool m_Vignette;
		public Resolution m_Resolution;
		/// <summary>
		/// Not serialized, so table data never sets it; only SetCustomPost changes it.
		/// </summary>
		[System.NonSerialized]
		public bool m_IsCustomPost = false;
		
		public enum Resolution
		{
			_1080,
			_720
		}
		
		public FTK_hwSetting()
		{
		}
		
		/// <summary>
		/// Copies the ID, both render paths, all eight effect flags and the resolution;
		/// m_DisplayName and m_IsCustomPost are not copied and keep their defaults in the new
		/// object.
		/// </summary>
		public FTK_hwSetting( FTK_hwSetting _setting )
		{
            m_ID = _setting.m_ID;
            m_RenderPath = _setting.m_RenderPath;
			m_RenderPathDungeon = _setting.m_RenderPathDungeon;
			FSAA = _setting.FSAA;
			m_DOF = _setting.m_DOF;
			m_SSAO = _setting.m_SSAO;
			m_TiltShift = _setting.m_TiltShift;
			m_Bloom = _setting.m_Bloom;
			m_MotionBlur = _setting.m_MotionBlur;
			m_Resolution = _setting.m_Resolution;
			m_Fog = _setting.m_Fog;
			m_Vignette = _setting.m_Vignette;
		}

        /// <summary>
        /// Case-insensitive parse; an unknown or empty name (and null, since ArgumentNullException
        /// is an ArgumentException) logs a warning and yields ID.None.
        /// </summary>
        public static ID GetEnum(string _id)
        {
            try
            { return (ID)System.Enum.Parse(typeof(ID), _id, true); }
            catch (System.ArgumentException)
            {
                Debug.LogWarning(_id + "- not found in FTK_hwSetting");
                return ID.None;
            }
        }

        public string GetDisplayName()
        {
            return FTKHub.Localized<Google2u.TextMenu>(m_DisplayName);
        }

        /// <summary>
        /// Player pref keys; PREF_DISPLAY_INDEX and PREF_DISPLAY_FULLSCREEN break the PREF_ naming,
        /// so their exact strings must be kept as written.
        /// </summary>
        public static string PREF_CUSTOM_POST = "PREF_CUSTOM_POST";
        public static string PREF_CUSTOM_RES = "PREF_CUSTOM_RES";
        public static string PREF_CUSTOM_RES_SETTING = "PREF_CUSTOM_RES_SETTING";
        public static string PREF_POST_BLOOM = "PREF_POST_BLOOM";
        public static string PREF_POST_FSAA = "PREF_POST_FSAA";
        public static string PREF_POST_DOF = "PREF_POST_DOF";
        public static string PREF_POST_SSAO = "PREF_POST_SSAO";
        public static string PREF_POST_TILTSHIFT = "PREF_POST_TILTSHIFT";
        public static string PREF_POST_MBLUR = "PREF_POST_MBLUR";
        public static string PREF_POST_FOG = "PREF_POST_FOG";
        public static string PREF_POST_VIGNETTE = "PREF_POST_VIGNETTE";
        public static string PREF_AUTO_DETECT = "PREF_AUTO_DETECT";
        public static string PREF_DISPLAY_INDEX = "UnitySelectMonitor";
        public static string PREF_DISPLAY_FULLSCREEN = "Screenmanager Is Fullscreen mode";
        public static string PREF_DISPLAY_VSYNC = "PREF_DISPLAY_VSYNC";

        /// <summary>
        /// For each of the three cameras, enables or disables each of eight effect components to
        /// match this preset's flags; a camera lacking a component is left as is for that effect.
        /// </summary>
        public void ApplyCameraEffect()
        {
            Camera[] l_AllCams = new Camera[] { OverworldCamera.Instance.m_Camera, OverlayCamera.Instance.m_Camera, SelectScreenCamera.Instance.m_Camera };
            foreach (Camera l_Cam in l_AllCams)
            {
                if (l_Cam.GetComponent<AntialiasingAsPostEffect>())
                {
                    l_Cam.GetComponent<AntialiasingAsPostEffect>().enabled = FSAA;
                }

                if (l_Cam.GetComponent<DepthOfFieldScatter>())
                {
                    l_Cam.GetComponent<DepthOfFieldScatter>().enabled = m_DOF;
                }

                if (l_Cam.GetComponent<TiltShiftHdr>())
                {
                    l_Cam.GetComponent<TiltShiftHdr>().enabled = m_TiltShift;
                }

                if (l_Cam.GetComponent<Bloom>())
                {
                    l_Cam.GetComponent<Bloom>().enabled = m_Bloom;
                }

                if (l_Cam.GetComponent<SSAOPro>())
                {
                    l_Cam.GetComponent<SSAOPro>().enabled = m_SSAO;
                }

                if (l_Cam.GetComponent<MotionBlur>())
                {
                    l_Cam.GetComponent<MotionBlur>().enabled = m_MotionBlur;
                }

                if (l_Cam.GetComponent<GlobalFog>())
                {
                    l_Cam.GetComponent<GlobalFog>().enabled = m_Fog;
                }

                if (l_Cam.GetComponent<Colorful.FastVignette>())
                {
                    l_Cam.GetComponent<Colorful.FastVignette>().enabled = m_Vignette;
                }

            }
        }

        /// <summary>
        /// Select-screen and overworld cameras always get m_RenderPath; the overlay camera gets
        /// m_RenderPathDungeon only while the active diorama is a DioramaDungeon, otherwise
        /// m_RenderPath too.
        /// </summary>
        public void ApplyRenderPath()
        {
            SelectScreenCamera.Instance.m_Camera.renderingPath = m_RenderPath;
            OverworldCamera.Instance.m_Camera.renderingPath = m_RenderPath;

            RenderingPath l_ActiveRenderPath = m_RenderPath;
            if (FTKHub.Instance.m_ActiveDiorama && FTKHub.Instance.m_ActiveDiorama is DioramaDungeon)
            {
                l_ActiveRenderPath = m_RenderPathDungeon;
            }
            OverlayCamera.Instance.m_Camera.renderingPath = l_ActiveRenderPath;
        }

        /// <summary>
        /// applyExpensive goes to Unity's applyExpensiveChanges flag; _applyPost false leaves the
        /// camera effects untouched.
        /// </summary>
        public void Apply(bool applyExpensive, bool _applyPost)
        {
            ApplyRenderPath();

            if (_applyPost)
            {
                ApplyCameraEffect();
            }

            // Finds the Unity quality level whose name equals m_ID exactly (case-sensitive), e.g.
            // names {"low","high"} with m_ID "high" gives level 1; with no match the level is left
            // unchanged.
            int i = 0;
            foreach (var item in QualitySettings.names)
            {
                if (item == m_ID)
                {
                    QualitySettings.SetQualityLevel(i, applyExpensive);
                    break;
                }
                ++i;
            }
            // VSync comes from prefs, defaulting to 1 when the key was never saved.
            QualitySettings.vSyncCount = PlayerPrefs.GetInt(PREF_DISPLAY_VSYNC, 1);
        }
		
		/// <summary>
		/// Custom mode reads each effect from its pref, where a missing key defaults to on and any
		/// nonzero value means on; non-custom mode reloads the flags from this preset's table row
		/// looked up by its string ID.
		/// </summary>
		public void SetCustomPost(bool _isCustom)
        {
            m_IsCustomPost = _isCustom;
            if (m_IsCustomPost)
            {
                m_TiltShift = (PlayerPrefs.GetInt(PREF_POST_TILTSHIFT, 1) != 0);
                m_SSAO = (PlayerPrefs.GetInt(PREF_POST_SSAO, 1) != 0);
                m_Bloom = (PlayerPrefs.GetInt(PREF_POST_BLOOM, 1) != 0);
                FSAA = (PlayerPrefs.GetInt(PREF_POST_FSAA, 1) != 0);
                m_MotionBlur = (PlayerPrefs.GetInt(PREF_POST_MBLUR, 1) != 0);
                m_DOF = (PlayerPrefs.GetInt(PREF_POST_DOF, 1) != 0);
                m_Fog = (PlayerPrefs.GetInt(PREF_POST_FOG, 1) != 0);
                m_Vignette = (PlayerPrefs.GetInt(PREF_POST_VIGNETTE, 1) != 0);
            }
            else
            {
                var _hwData = FTK_hwSettingDB.Get(m_ID);
                m_TiltShift = _hwData.m_TiltShift;
                m_SSAO = _hwData.m_SSAO;
				m_Bloom = _hwData.m_Bloom;
				FSAA = _hwData.FSAA;
				m_MotionBlur = _hwData.m_MotionBlur;
				m_DOF = _hwData.m_DOF;
				m_Fog = _hwData.m_Fog;
                m_Vignette = _hwData.m_Vignette;
            }
        }

    }

	/// <summary>
	/// Table of graphics presets keyed by FTK_hwSetting.ID; m_CurrentSetting is the single live
	/// preset shared by the options menu and startup.
	/// </summary>
	public class FTK_hwSettingDB:GEDataArray<FTK_hwSetting>
	{
        public static FTK_hwSetting m_CurrentSetting = null;

		public FTK_hwSettingDB():base()
		{
		}
		
		/// <summary>
		/// Case-insensitive name to key; unknown names give -1.
		/// </summary>
		public override int GetIntFromID(string _id)
		{
            try
            { return (int)System.Enum.Parse(typeof(FTK_hwSetting.ID), _id, true); }
            catch (System.ArgumentException)
            { return -1; }
		}

        public bool IsContain(FTK_hwSetting.ID _enumID)
        {
            return IsContainInt((int)_enumID);
        }

		
		/// <summary>
		/// If the lookup throws ArgumentException, logs a warning and returns null instead.
		/// </summary>
		public FTK_hwSetting GetEntry(FTK_hwSetting.ID _enumID)
		{
            try
            { return GetEntryByInt((int)_enumID); }
            catch (System.ArgumentException)
            {
                Debug.LogWarning(_enumID.ToString() + " - not found in FTK_hwSettingDB");
                return null;
            }
		}
		
		public static FTK_hwSetting Get(FTK_hwSetting.ID _id)
		{
			return TableManager.Instance.Get<FTK_hwSettingDB>().GetEntry(_id);
		}

        public static FTK_hwSetting Get(string _s)
        {
            return TableManager.Instance.Get<FTK_hwSettingDB>().GetEntry(FTK_hwSetting.GetEnum(_s));
        }
		
		public static FTK_hwSettingDB GetDB()
		{
			return TableManager.Instance.Get<FTK_hwSettingDB>();
		}

        /// <summary>
        /// Awake is called first, before any lookup into the table.
        /// </summary>
        public void InitQualityLevel()
        {
            Awake();

            // The FirstTime flag is cleared right after reading, so only the very first run takes
            // the forced level.
            bool isFirstTime = PlayerPrefs.GetInt("FirstTime", 1) == 1;
            PlayerPrefs.SetInt("FirstTime", 0);

            int _qualitylvl = QualitySettings.GetQualityLevel();
            if(isFirstTime)
            {
                // First run forces Unity quality level 3 instead of the stored one; its name then
                // picks the table row.
                _qualitylvl = 3;
            }
            string _tableID = QualitySettings.names[_qualitylvl];
            m_CurrentSetting = new FTK_hwSetting(Get(_tableID));
            // Must follow the copy and precede Apply so prefs-based flags are what gets applied;
            // custom mode needs the pref to be exactly 1.
            m_CurrentSetting.SetCustomPost(PlayerPrefs.GetInt(FTK_hwSetting.PREF_CUSTOM_POST, 0) == 1);

            if (m_CurrentSetting == null)
            {
                Debug.LogError("Unknown Quality Setting " + _tableID);
            }
            else
            {
                m_CurrentSetting.Apply(false,true);
            }
            // Syncs the options menu to the applied preset's enum index, then reloads its profile
            // from that index.
            uiOptionsMenu.Instance.m_DisplayOptions.m_SettingIndex = (int)FTK_hwSetting.GetEnum(m_CurrentSetting.m_ID);
            uiOptionsMenu.Instance.m_DisplayOptions.LoadProfile();
        }

        /// <summary>
        /// Unlike InitQualityLevel, skips SetCustomPost, so the table row's effect flags are
        /// applied, and passes true for expensive quality changes.
        /// </summary>
        public static void SetCurrentLevel(FTK_hwSetting.ID _lvl)
        {
            m_CurrentSetting = new FTK_hwSetting(Get(_lvl));
            uiOptionsMenu.Instance.m_DisplayOptions.m_SettingIndex = (int)_lvl;
            m_CurrentSetting.Apply(true,true);
        }
	}
}
