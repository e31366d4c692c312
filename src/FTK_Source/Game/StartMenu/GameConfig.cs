/*
 * Drives the screen where the player chooses a game definition, difficulty and game type, plus
 * room message, password and region for online play, and then creates or resumes a game. Show
 * builds the game-definition buttons on its first call, then refreshes the game-type list, the
 * difficulty dropdown, the trophies and the controller navigation. The change handlers store each
 * choice in PlayerPrefs under "GameDef", "GameType" and "GameDiff" and push it into GameLogic or
 * GameFlow. m_IsResume switches the screen to load mode, which locks the definition buttons,
 * difficulty and house rules. OnStartGame then branches on the chosen mode into an offline room, a
 * resumed save, or a Photon room whose custom properties are published to the lobby.
 */
using Photon;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace StartGameFE
{
    /// <summary>
    /// Scene references and selection state for the game setup screen; set m_IsResume before Show,
    /// because Show reads it to decide which controls stay usable.
    /// </summary>
    public class GameConfig : uiScreen
    {
        /// <summary>
        /// One trophy slot per difficulty statistic; RefreshDiffDD hides both parts, then shows the
        /// back plate and shows the crown only when that statistic is above zero.
        /// </summary>
        [Serializable]
        public class Trophy
        {
            public Transform m_Back;
            public Transform m_Crown;
        }

        public Transform m_GameDefRoot;
        public GameDefButton m_GameDefButtonPrefab;

        /// <summary>
        /// Indexed in parallel with GameDefinition.Instance.m_DifficultyStat; surplus slots stay
        /// hidden and surplus statistics get no slot.
        /// </summary>
        public Trophy[] m_Trophies;
        public Transform m_DungeonTrophyRoot;
        public Text m_DungeonTrophyText;

        /// <summary>
        /// Option i of this dropdown corresponds to m_GameModes[i]; OnStartGame reads the dropdown
        /// value as an index into that array.
        /// </summary>
        public Dropdown m_GameType;
        public Dropdown m_Difficulty;

        public Button m_CreateGame;
        public Text m_CreateGameText;
        public Button m_BackButton;
        public Button m_HouseRuleButton;


        public FTKInputFieldSelectable m_RoomMessage;
        public FTKInputFieldSelectable m_Password;

        public Dropdown m_Region;
        public GameObject m_RegionRoot;

        public CanvasGroup m_CanvasGroup;

        public Text m_ErrorText;
        public Text m_InfoText;
        public RawImage m_ResumeScreen;

        public Text m_GameDefTitleText;
        public Text m_GameDefInfo1Text;
        public Text m_GameDefInfo2Text;

        public Text m_GameDiffTitleText;
        public Text m_GameDiffDescriptionText;
        public Text m_GameDiffDynamicText;

        public Text m_CurrentGameDefText;
        public Image m_CurrentGameDefImage;

        /// <summary>
        /// False until the first Show finishes, so FillGameDefButtons builds the button list once
        /// and later Shows only toggle interactability.
        /// </summary>
        [NonSerialized]
        private bool m_Initialized;
        [NonSerialized]
        public GameDifficulty.DifficultyType m_CurrentDifficultyType;

        /// <summary>
        /// Filled by RefreshGameType from the current game definition; it must be filled before
        /// OnChangeValueGameType or OnStartGame index into it.
        /// </summary>
        private GameLogic.GameMode[] m_GameModes;

        [NonSerialized]
        public bool m_IsResume = false;

        /// <summary>
        /// One button per game definition, in the enumeration order of m_GameDefinitions; the first
        /// entry is the prefab object itself.
        /// </summary>
        [NonSerialized]
        public List<GameDefButton> m_GameDefButtons = new List<GameDefButton>();

        public override void Show()
        {
            base.Show();

            // Clears any earlier error and re-enables the canvas group, which OnStartGame and
            // OnHouseRule disable.
            m_ErrorText.text = string.Empty;
            m_CanvasGroup.interactable = true;

            // Routes the cancel input of this screen to OnBack.
            m_Cancel = OnBack;

            //Gathers the Gamedefs that is available for each mode
            List<string> gdefs = new List<string>();
            // FillGameDefButtons indexes this list's buttons with selectedGameDefIndex, so
            // GetGameDefIndex must number definitions in this same enumeration order.
            foreach (KeyValuePair<string, GameDefinition> gdef in GameDefManager.Instance.m_GameDefinitions)
            {
                gdefs.Add(gdef.Value.name);
            }
            // Falls back to m_FirstGameDef when no definition has been stored yet.
            string n = PlayerPrefs.GetString("GameDef", GameDefManager.Instance.m_FirstGameDef);
            int selectedGameDefIndex = GameDefManager.Instance.GetGameDefIndex(n);
            // Buttons stay clickable only when creating; in resume mode they are locked but the
            // selected one is still clicked.
            FillGameDefButtons(m_Initialized, m_GameDefButtons, m_GameDefRoot, gdefs, m_GameDefButtonPrefab, selectedGameDefIndex,!m_IsResume);

            // RefreshGameType ends up in OnChangeValueGameType, which shows or hides the
            // multiplayer rows before the difficulty refresh below.
            RefreshGameType();

            m_Initialized = true;
            uiStartGame.Instance.m_GameDefName = n;

            RefreshDiffDD();

            m_Difficulty.interactable = !m_IsResume;


            // Rebuilt on every Show from m_RegionListOrder, so option i matches
            // m_RegionListOrder[i], which OnChangeValueRegion relies on.
            m_Region.options.Clear();
            RegionCodeLookup lookup = uiStartGame.Instance.m_RegionCodeLookup;
            foreach (CloudRegionCode item in lookup.m_RegionListOrder)
            {
                m_Region.options.Add(new Dropdown.OptionData(lookup.GetPhotonRegionString(item)));
            }
            // Preselects the region stored in Photon's preferences.
            m_Region.value = lookup.GetDisplayIndex(PhotonHandler.BestRegionCodeInPreferences);

            // When resuming, the stored "PlayerCount" is clamped to the range 1 to gMaxPlayers, so
            // a stored 0 becomes 1 and a larger value becomes gMaxPlayers; a new game always
            // allows gMaxPlayers.
            if (m_IsResume)
            {
                //load game
                uiStartGame.Instance.m_ActualMaxCharCount = Mathf.Clamp(PlayerPrefs.GetInt("PlayerCount", GameFlowMC.gMaxPlayers),1, GameFlowMC.gMaxPlayers);
                m_CreateGameText.text = FTKHub.Localized<Google2u.TextMenu>("STR_buttonLoadGame");
                m_HouseRuleButton.interactable = false;
            }
            else
            {
                //create game
                uiStartGame.Instance.m_ActualMaxCharCount = GameFlowMC.gMaxPlayers;
                m_CreateGameText.text = FTKHub.Localized<Google2u.TextMenu>("STR_buttonCreateGame");
                
                // House rules are unavailable for EndlessDungeon definitions.
                if (GameDefinition.Instance.m_ModeType == GameDefinition.ModeType.EndlessDungeon)
                {
                    m_HouseRuleButton.interactable = false;
                }
                else
                {
                    m_HouseRuleButton.interactable = true;
                }
            }


            // Reapplies the selected definition, which stores it, fills the info panel and, when
            // creating, settles the difficulty; this also runs RefreshGameType and RefreshDiffDD a
            // second time during Show.
            OnChangeValueGameDef(GameDefManager.Instance.GetGameDefByIndex(selectedGameDefIndex).name);

            // Navigation is rebuilt last, after every interactable flag above has its final value.
            UpdateNav();
        }

        /// <summary>
        /// Static helper: on the first call it clears the list and creates a button per name,
        /// chaining each button's up/down navigation to the previous one; on later calls it only
        /// sets interactability. Either way it then clicks the _selected button, so _selected must
        /// be a valid index and an empty name list throws.
        /// </summary>
        private static void FillGameDefButtons(bool _isInitialized, List<GameDefButton> _gameDefButtons, Transform _root, List<string> _gdefs, GameDefButton _prefab, int _selected, bool _interactable)
        {
            
            if (!_isInitialized)
            {
                _gameDefButtons.Clear();

                // The prefab instance in the scene serves as the first button; btn is reset to
                // null after each pass, so each later name gets a fresh instance under _root, e.g.
                // three names give the prefab plus two clones.
                GameDefButton btn = _prefab;
                Transform lastTransform = null;

                int i = 0;
                foreach (string gdefName in _gdefs)
                {
                    if (btn == null)
                    {
                        btn = GameObject.Instantiate(_prefab, _root);
                    }

                    _gameDefButtons.Add(btn);

                    btn.m_GameDefName = gdefName;
                    btn.m_GameDefNameText.text = GameDefManager.Instance.m_GameDefinitions[gdefName].GetDisplayName();

                    btn.m_UnitySelectable.interactable = _interactable;

                    // The first button gets null as its upper neighbour, so the chain starts at
                    // the top of the list.
                    uiItemIcon.SetNavigatePairUpDown(lastTransform, btn.transform);
                    lastTransform = btn.transform;

                    btn = null;
                    ++i;

                }
            }
            else
            {
                foreach (GameDefButton b in _gameDefButtons)
                {
                    b.m_UnitySelectable.interactable = _interactable;
                }
            }

            // Focus moves to the selected button only when it can be used, while OnClick runs in
            // both modes.
            if (_interactable)
            {
                _gameDefButtons[_selected].Select();
            }
            
            _gameDefButtons[_selected].OnClick();
        }

        /// <summary>
        /// Links controls into a vertical chain for controller navigation. When creating, the chain
        /// runs game-definition buttons, difficulty, game type if usable, room message for
        /// multiplayer, house rules if usable, then Back and Create. When resuming, difficulty and
        /// definitions are left out and the chain starts with game type or room message.
        /// </summary>
        public void UpdateNav()
        {
            bool isMultiplayer = GameLogic.Instance.m_GameMode == GameLogic.GameMode.Multiplayer;


            if (!m_IsResume)
            {
                if (m_GameDefButtons.Count > 0)
                {
                    // The last definition button sits above difficulty; with no buttons,
                    // difficulty gets no upper neighbour.
                    uiItemIcon.SetNavigatePairUpDown(m_GameDefButtons[m_GameDefButtons.Count - 1].transform, m_Difficulty.transform);
                }
                else
                {
                    uiItemIcon.SetNavigatePairUpDown(null, m_Difficulty.transform);
                }

                // Holds the control placed directly above Back and Create; it stays null in single
                // player when the game-type dropdown is locked, leaving those buttons without an
                // upper neighbour.
                Transform topMenu = null;

                if (isMultiplayer)
                {
                    if (m_GameType.interactable)
                    {
                        uiItemIcon.SetNavigatePairUpDown(m_Difficulty.transform, m_GameType.transform);
                        uiItemIcon.SetNavigatePairUpDown(m_GameType.transform, m_RoomMessage.m_TextButton.transform);
                    }
                    else
                    {
                        uiItemIcon.SetNavigatePairUpDown(m_Difficulty.transform, m_RoomMessage.m_TextButton.transform);
                    }

                    if (m_HouseRuleButton.interactable)
                    {
                        // Region links up to house rules here; the step from room message down to
                        // region is not set in this method.
                        uiItemIcon.SetNavigatePairUpDown(m_Region.transform, m_HouseRuleButton.transform);

                        topMenu = m_HouseRuleButton.transform;
                    }
                    else
                    {
                        topMenu = m_Region.transform;
                    }
                }
                else
                {
                    if (m_GameType.interactable)
                    {
                        uiItemIcon.SetNavigatePairUpDown(m_Difficulty.transform, m_GameType.transform);

                        if (m_HouseRuleButton.interactable)
                        {
                            uiItemIcon.SetNavigatePairUpDown(m_GameType.transform, m_HouseRuleButton.transform);
                            topMenu = m_HouseRuleButton.transform;
                        }
                        else
                        {                            
                            topMenu = m_GameType.transform;
                        }
                    }
                }

                // Back and Create both get the same upper neighbour, so moving up from either
                // lands on topMenu.
                uiItemIcon.SetNavigatePairUpDown(topMenu, m_BackButton.transform);
                uiItemIcon.SetNavigatePairUpDown(topMenu, m_CreateGame.transform);
            }
            else
            {
                
                // In resume mode house rules are locked, so region leads straight to Back and
                // Create.
                if (isMultiplayer)
                {
                    if (m_GameType.interactable)
                    {
                        uiItemIcon.SetNavigatePairUpDown(null, m_GameType.transform);
                        uiItemIcon.SetNavigatePairUpDown(m_GameType.transform, m_RoomMessage.m_TextButton.transform);
                    }
                    else
                    {
                        uiItemIcon.SetNavigatePairUpDown(null, m_RoomMessage.m_TextButton.transform);
                    }

                    uiItemIcon.SetNavigatePairUpDown(m_Region.transform, m_BackButton.transform);
                    uiItemIcon.SetNavigatePairUpDown(m_Region.transform, m_CreateGame.transform);
                }
                else
                {
                    if (m_GameType.interactable)
                    {
                        uiItemIcon.SetNavigatePairUpDown(null, m_GameType.transform);
                        uiItemIcon.SetNavigatePairUpDown(m_GameType.transform, m_BackButton.transform);
                        uiItemIcon.SetNavigatePairUpDown(m_GameType.transform, m_CreateGame.transform);
                    }
                }
            }
        }

        /// <summary>
        /// _v indexes m_GameModes; the mode is stored and applied before the multiplayer rows are
        /// shown or hidden.
        /// </summary>
        public void OnChangeValueGameType(int _v)
        {
            PlayerPrefs.SetInt("GameType", (int)m_GameModes[_v]);
            GameLogic.Instance.m_GameMode = m_GameModes[_v];

            bool isMultiplayer = GameLogic.Instance.m_GameMode == GameLogic.GameMode.Multiplayer;

            m_RoomMessage.transform.parent.gameObject.SetActive(isMultiplayer);
            // Default room message is "Game" plus a zero-padded number: Random.value 0.1234 gives
            // 123, which becomes "Game0123"; a stored message takes precedence.
            m_RoomMessage.text = PlayerPrefs.GetString("RoomMsg", string.Format("Game{0:D4}", ((int)(UnityEngine.Random.value * 1000.0f))));

            m_Password.transform.parent.gameObject.SetActive(isMultiplayer);
            m_Password.text = PlayerPrefs.GetString("CreateRoomPW", string.Empty);
            
            // Room message, password and region rows are shown only in Multiplayer, by toggling
            // their parent objects.
            m_RegionRoot.transform.parent.gameObject.SetActive(isMultiplayer);

            UpdateSelectables();
            UpdateNav();
        }

        /// <summary>
        /// Looks up the definition by name, so an unknown name throws; the name is stored in
        /// uiStartGame and PlayerPrefs before the panel text and image are updated.
        /// </summary>
        public void OnChangeValueGameDef(string _gameDefName)
        {
            GameDefinition gdef = GameDefManager.Instance.m_GameDefinitions[_gameDefName];
            uiStartGame.Instance.m_GameDefName = gdef.Name;
            PlayerPrefs.SetString("GameDef", gdef.Name);

            m_GameDefTitleText.text = gdef.GetDisplayName();
            m_GameDefInfo1Text.text = gdef.GetDisplayInfoText();
            m_GameDefInfo2Text.text = string.Empty;

            m_CurrentGameDefText.text = gdef.GetDisplayName();
            m_CurrentGameDefImage.sprite = gdef.m_AttractImage;

            if (!m_IsResume)
            {
                GameDifficulty.DifficultyType newDiff = GameDifficulty.ConvertDiffType(PlayerPrefs.GetInt("GameDiff", 0));
                // A stored difficulty this definition lacks is replaced by the first key in
                // enumeration order and written back, so RefreshDiffDD later finds the same value;
                // with an empty dictionary newDiff stays unchanged.
                if (!GameDefinition.Instance.m_GameDifficulties.ContainsKey(newDiff))
                {
                    foreach (GameDifficulty.DifficultyType d in GameDefinition.Instance.m_GameDifficulties.Keys)
                    {
                        newDiff = d;
                        PlayerPrefs.SetInt("GameDiff", (int)d);
                        break;
                    }
                }

                // The difficulty is set before the rules are derived from it; both are skipped
                // when resuming.
                GameFlow.Instance.SetGameModeDifficulty(newDiff);
                GameFlow.Instance.SetRulesFromGameDifficulty(newDiff);


                if (GameDefinition.Instance.m_ModeType == GameDefinition.ModeType.EndlessDungeon)
                {
                    m_HouseRuleButton.interactable = false;
                }
                else
                {
                    m_HouseRuleButton.interactable = true;
                }
            }

            // Supported modes and difficulties come from GameDefinition.Instance, so both lists
            // are rebuilt for the new definition.
            RefreshGameType();
            RefreshDiffDD();


            UpdateNav();
        }

        /// <summary>
        /// Rebuilds the difficulty dropdown and the trophy display; everything is hidden first so
        /// only the parts that belong to the current mode reappear.
        /// </summary>
        private void RefreshDiffDD()
        {
            foreach (Trophy trophy in m_Trophies)
            {
                trophy.m_Back.gameObject.SetActive(false);
                trophy.m_Crown.gameObject.SetActive(false);
            }
            m_DungeonTrophyRoot.gameObject.SetActive(false);
            GameDifficulty.DifficultyType diff = GameDifficulty.ConvertDiffType(PlayerPrefs.GetInt("GameDiff", 0));
            if (!GameDefinition.Instance.m_GameDifficulties.ContainsKey(diff))
            {
                foreach (GameDifficulty.DifficultyType d in GameDefinition.Instance.m_GameDifficulties.Keys)
                {
                    diff = d;
                    PlayerPrefs.SetInt("GameDiff", (int)d);
                    break;
                }
            }

            // Display names are listed in dictionary enumeration order, so GetIndexByDiff and
            // GetDiffTypeByIndex must map indices in that same order.
            string[] difflist = new string[GameDefinition.Instance.m_GameDifficulties.Keys.Count];

            int i = 0;
            foreach (KeyValuePair<GameDifficulty.DifficultyType, GameDifficulty> gd in GameDefinition.Instance.m_GameDifficulties)
            {
                // The dropdown uses names built without rules, while RefreshDiff passes the
                // current rules for the title.
                difflist[i] = gd.Value.GetDisplayName(null);

                ++i;
            }
                        

            int index = GameDefinition.Instance.GetIndexByDiff(diff);
            FTKUtil.FillDropdown(m_Difficulty, difflist, FTKLocalizationUI.TableName.None, index);
            // Rules are derived from the difficulty only when creating a new game.
            if (!m_IsResume)
            {
                GameFlow.Instance.SetRulesFromGameDifficulty(diff);
            }

           

            // EndlessDungeon shows the cellar room count statistic instead of trophies; a
            // statistic with no value shows 0.
            if (GameDefinition.Instance.m_ModeType == GameDefinition.ModeType.EndlessDungeon)
            {
                m_DungeonTrophyRoot.gameObject.SetActive(true);
                int roomCount = 0;
                int? x = StatsAchievements.StatsAchievements.GetPlayerStatistic(GridEditor.FTK_statistic.ID.STAT_CELLAR_ROOM_COUNT).Value;
                if (x.HasValue)
                {
                    roomCount = x.Value;
                }
                m_DungeonTrophyText.text = roomCount.ToString();
            }
            else
            {
                // One trophy per difficulty statistic up to the number of slots: with four
                // statistics and three slots, the fourth is skipped.
                for (int j = 0; j < GameDefinition.Instance.m_DifficultyStat.Count; ++j)
                {
                    if (j < m_Trophies.Length)
                    {
                        m_Trophies[j].m_Back.gameObject.SetActive(true);
                        bool hasCrown = false;
                        if (j < GameDefinition.Instance.m_DifficultyStat.Count)
                        {
                            hasCrown = StatsAchievements.StatsAchievements.GetPlayerStatistic(GridEditor.FTK_statistic.GetEnum(GameDefinition.Instance.m_DifficultyStat[j])).Value > 0;
                        }
                        m_Trophies[j].m_Crown.gameObject.SetActive(hasCrown);
                    }
                }
            }

            // RefreshDiff reads m_Difficulty.value, so it must run after FillDropdown has set the
            // index.
            RefreshDiff();
        }

        /// <summary>
        /// Maps the dropdown index back to a difficulty type and fills the title, description and
        /// dynamic text using GameFlow's current rules.
        /// </summary>
        public void RefreshDiff()
        {
            int diffIndex = m_Difficulty.value;
            GameDifficulty.DifficultyType diff = GameDefinition.Instance.GetDiffTypeByIndex(diffIndex);
            GameDifficulty d = GameDefinition.Instance.m_GameDifficulties[diff];

            m_GameDiffTitleText.text = d.GetDisplayName(GameFlow.Instance.m_Rules);
            m_GameDiffDescriptionText.text = d.GetDiffDescription(diff, GameFlow.Instance.m_Rules);
            m_GameDiffDynamicText.text = d.GetDynamicDifficultyText(GameFlow.Instance.m_Rules);
        }

        public void RefreshGameType()
        {
            // The stored mode defaults to SinglePlayer; an existing Photon server connection
            // forces Multiplayer and locks the dropdown.
            GameLogic.GameMode gt = (GameLogic.GameMode)PlayerPrefs.GetInt("GameType", (int)GameLogic.GameMode.SinglePlayer);
            if (uiStartGame.Instance.IsPhotonServerConnected)
            {
                gt = GameLogic.GameMode.Multiplayer;
            }

            m_GameType.interactable = !uiStartGame.Instance.IsPhotonServerConnected;

            m_GameModes = GameDefinition.Instance.GetSupportedGameMode();
            string[] gamemodes = GameDefinition.GetSupportedGameModeString(m_GameModes);

            int defaultindex = 0;
            // Finds the stored mode among the supported ones; if it is not supported, index 0 is
            // used, e.g. supported [SinglePlayer, Multiplayer] with a forced Multiplayer gives
            // index 1.
            for (int i = 0; i < m_GameModes.Length; ++i)
            {
                if (gt == m_GameModes[i])
                {
                    defaultindex = i;
                }
            }

            // Applies the mode through the same path as a user choice, then fills the dropdown so
            // its shown value matches defaultindex.
            OnChangeValueGameType(defaultindex);
            FTKUtil.FillDropdown(m_GameType, gamemodes, FTKLocalizationUI.TableName.None, defaultindex);
        }

        /// <summary>
        /// _v is ignored and the dropdown value is read directly; the choice is stored even when
        /// resuming, but GameFlow is updated only for a new game.
        /// </summary>
        public void OnChangeValueDiff(int _v)
        {
            GameDifficulty.DifficultyType gd = GameDefinition.Instance.GetDiffTypeByIndex(m_Difficulty.value);
            PlayerPrefs.SetInt("GameDiff", (int)gd);
            if (!m_IsResume)
            {
                GameFlow.Instance.SetGameModeDifficulty(gd);
                GameFlow.Instance.SetRulesFromGameDifficulty(gd);
            }

            RefreshDiff();
        }

        public void OnChangeValueRegion(int _v)
        {
            // _v matches the region options built in Show, so it indexes m_RegionListOrder
            // directly.
            PhotonHandler.BestRegionCodeInPreferences = uiStartGame.Instance.m_RegionCodeLookup.m_RegionListOrder[_v];
        }

        public void OnStartGame()
        {
            if (!m_IsResume)
            {
                // A new game clears the resume filename, so an earlier resume selection is not
                // carried into it.
                uiStartGame.Instance.m_ResumeFilename = string.Empty;
            }

            // Difficulty and mode are read from the dropdowns at start time, also in resume mode.
            GameDifficulty.DifficultyType gd = GameDefinition.Instance.GetDiffTypeByIndex(m_Difficulty.value);
            GameFlow.Instance.SetGameModeDifficulty(gd);

            GameLogic.Instance.m_GameMode = m_GameModes[m_GameType.value];
            // Single player either connects to the default server when online single player is on,
            // resumes the save if its info loads, or leaves any Photon connection and creates an
            // offline room.
            if (GameLogic.Instance.m_GameMode == GameLogic.GameMode.SinglePlayer)
            {
                if (uiStartGame.Instance.m_UseOnlineSinglePlayer)
                {
                    uiStartGame.Instance.ConnectToDefaultServer();
                }
                else if (m_IsResume)
                {
                    GameSerialize.GameInfo gameInfo = GameSerialize.GetGameInfo(uiStartGame.Instance.m_ResumeFilename);
                    if (gameInfo != null)
                    {
                        ResumeBrowser.RunInfo runInfo = new ResumeBrowser.RunInfo(uiStartGame.Instance.m_ResumeFilename, gameInfo, null);
                        uiStartGame.Instance.OnResumeGame(runInfo);
                    }
                }
                else
                {
                    if (uiStartGame.Instance.IsPhotonServerConnected)
                    {
                        PhotonNetwork.Disconnect();
                    }

                    GameLogic.Instance.CreateOfflineRoom("OfflineSinglePlayer");
                }
            }
            else if (GameLogic.Instance.m_GameMode == GameLogic.GameMode.LocalMultiplayer)
            {
                // Local multiplayer follows the single-player branches but uses its own offline
                // room name.
                if (uiStartGame.Instance.m_UseOnlineSinglePlayer)
                {
                    uiStartGame.Instance.ConnectToDefaultServer();
                }
                else if (m_IsResume)
                {
                    GameSerialize.GameInfo gameInfo = GameSerialize.GetGameInfo(uiStartGame.Instance.m_ResumeFilename);
                    if (gameInfo != null)
                    {
                        ResumeBrowser.RunInfo runInfo = new ResumeBrowser.RunInfo(uiStartGame.Instance.m_ResumeFilename, gameInfo, null);
                        uiStartGame.Instance.OnResumeGame(runInfo);
                    }
                }
                else
                {
                    if (uiStartGame.Instance.IsPhotonServerConnected)
                    {
                        PhotonNetwork.Disconnect();
                    }

                    GameLogic.Instance.CreateOfflineRoom("OfflineMultiPlayer");
                }
            }
            else
            {
                // Online play locks the screen, then resumes the save, creates the room at once
                // when already connected, or connects first.
                m_CanvasGroup.interactable = false;

                if (m_IsResume)
                {
                    GameSerialize.GameInfo gameInfo = GameSerialize.GetGameInfo(uiStartGame.Instance.m_ResumeFilename);
                    if (gameInfo != null)
                    {
                        ResumeBrowser.RunInfo runInfo = new ResumeBrowser.RunInfo(uiStartGame.Instance.m_ResumeFilename, gameInfo, null);
                        uiStartGame.Instance.OnResumeGame(runInfo);
                    }
                }
                else
                {
                    if (uiStartGame.Instance.IsPhotonServerConnected)
                    {
                        CreateGame(false);
                    }
                    else
                    {
                        uiStartGame.Instance.ConnectToDefaultServer();
                    }
                }

            }            
        }

        public void OnBack()
        {
            // Input for this screen is closed before the state machine receives "Back".
            FTKInput.Instance.Close(this);
            uiStartGame.Instance.m_FSM.SendEvent("Back");
        }

        public void OnHouseRule()
        {
            // This screen's interaction and component are disabled while the house-rule screen is
            // open; Show re-enables the canvas group.
            m_CanvasGroup.interactable = false;
            enabled = false;
            uiStartGame.Instance.m_HouseRule.Show();
        }

        /// <summary>
        /// Stores room message and password and resets the hidden flag in PlayerPrefs, which the
        /// parameterless CreateOnlineRoom reads back; a resumed room takes its difficulty and time
        /// of day from the save, and no room is created if the save info is null.
        /// </summary>
        public void CreateGame(bool _isResume)
        {
            string roommsg = m_RoomMessage.text;

            FTKInput.Instance.Close(this);
            PlayerPrefs.SetString("RoomMsg", roommsg);
            PlayerPrefs.SetString("CreateRoomPW", m_Password.text);
            PlayerPrefs.SetInt("CreateRoomHidden", 0);
            if (_isResume)
            {
                string filename = uiStartGame.Instance.GetResumeFilename();
                GameSerialize.GameInfo info = GameSerialize.GetGameInfo(filename);
                if (info != null)
                {
                    CreateOnlineRoom(_isResume, roommsg, false, m_Password.text, info.m_DiffType,  info.m_TOD);
                }
            }
            else
            {
                CreateOnlineRoom();
            }
        }

        public void CreateOnlineRoom()
        {
            // Password and hidden flag come from PlayerPrefs, the difficulty from GameFlow.
            string pw = PlayerPrefs.GetString("CreateRoomPW", string.Empty);
            bool ishidden = PlayerPrefs.GetInt("CreateRoomHidden", 0) == 1;

            CreateOnlineRoom(false, m_RoomMessage.text, ishidden, pw, GameFlow.Instance.m_GameDifficultyType);
        }
        public void CreateOnlineRoom(bool _isResume, string _roomMsg, bool _isHidden, string _pw, GameDifficulty.DifficultyType _diff, TimeOfDayProperties.TimeOfDay _resumeTOD = TimeOfDayProperties.TimeOfDay.Dawn)
        {
            // For a resume, the load game is registered with the save's difficulty and time of day
            // before the room is requested.
            if (_isResume)
            {
                string filename = uiStartGame.Instance.GetResumeFilename();
                uiStartGame.Instance.SetLoadGame(filename, _diff, _resumeTOD);
            }

            // Up to 3 players, visible unless hidden, always open, and cached events are kept when
            // a player leaves.
            RoomOptions roomOptions = new RoomOptions();
            roomOptions.MaxPlayers = 3;
            roomOptions.IsVisible = !_isHidden;
            roomOptions.IsOpen = true;
            roomOptions.CleanupCacheOnLeave = false;
            roomOptions.CustomRoomProperties = new ExitGames.Client.Photon.Hashtable();
            if (!string.IsNullOrEmpty(m_Password.text))
            {
                // "pw" is set only when the password field is non-empty and holds
                // Lobby.PasswordHash of the creator's user name and that field's text.
                roomOptions.CustomRoomProperties["pw"] = Lobby.PasswordHash(GameStart.Instance.GetUserName(), m_Password.text);
            }
            roomOptions.CustomRoomProperties["ver"] = FTKVersion.Instance.GetVersion();
            roomOptions.CustomRoomProperties["creator"] = GameStart.Instance.GetUserName();
            // "diff" is always "Normal"; the chosen difficulty goes into "diff2" as its enum name.
            roomOptions.CustomRoomProperties["diff"] = "Normal";
            roomOptions.CustomRoomProperties["diff2"] = _diff.ToString();
            roomOptions.CustomRoomProperties["dev"] = FTKVersion.Instance.m_IsDevelopment;
            roomOptions.CustomRoomProperties["roomid"] = _roomMsg;
            roomOptions.CustomRoomProperties["gamedef"] = uiStartGame.Instance.m_GameDefName;
            roomOptions.CustomRoomProperties["maxplayer"] = uiStartGame.Instance.m_ActualMaxCharCount;
            // The rule set writes its own parameters into the same hashtable.
            GameFlow.Instance.m_Rules.SetHashTable(roomOptions.CustomRoomProperties);

            // The lobby sees the nine fixed keys plus one key per rule parameter, named by
            // ToString; with 5 parameters the array has 14 entries.
            string[] customprops = new string[] { "pw", "creator", "diff", "diff2", "dev", "ver", "roomid", "gamedef", "maxplayer" };
            string[] lobbyprops = new string[customprops.Length + GameFlow.Instance.m_Rules.m_Params.Keys.Count];
            customprops.CopyTo(lobbyprops, 0);
            int j = customprops.Length;
            foreach (GridEditor.FTK_gameParams.ID p in GameFlow.Instance.m_Rules.m_Params.Keys)
            {
                lobbyprops[j] = p.ToString();
                ++j;
            }
            roomOptions.CustomRoomPropertiesForLobby = lobbyprops;

            // An empty room name lets the Photon server generate a unique one.
            PhotonNetwork.CreateRoom(string.Empty, roomOptions, null);

        }
    }
}
