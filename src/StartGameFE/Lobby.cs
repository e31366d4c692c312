/*
 * Shows the multiplayer lobby. It fills a region dropdown, lists the Photon rooms that match the
 * running game version, and lets the player join, host, load or leave through events sent to the
 * start-game state machine. Show rebuilds the region list and calls RefreshLobby. RefreshRoomList
 * recreates one RoomUI per room and picks the selected room, and UpdateNav then links controller
 * navigation around that list. The selected entry, m_RoomSelected, is shared state: JoinGame,
 * PasswordEntered and JoinGameActual all read it and expect it to be non-null. Changing region
 * closes the screen, disconnects and sends ChangeRegion, so the lobby is rebuilt on the next Show.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace StartGameFE
{
	public class Lobby : uiScreen
	{
		public override void Show()
		{
			base.Show();
			// Cancel input is routed to Back, which also disconnects from Photon.
			this.m_Cancel = new OnCancel(this.Back);
			this.m_ErrorText.text = string.Empty;
			this.m_CanvasGroup.interactable = true;
			this.m_RegionDropDown.ClearOptions();
			RegionCodeLookup regionCodeLookup = uiStartGame.Instance.m_RegionCodeLookup;
			// Options are added in m_RegionListOrder order, so dropdown index i stands for
			// m_RegionListOrder[i]; OnRegionDropDownChangeValue depends on this mapping.
			foreach (CloudRegionCode cloudRegionCode in regionCodeLookup.m_RegionListOrder)
			{
				this.m_RegionDropDown.options.Add(new Dropdown.OptionData(regionCodeLookup.GetPhotonRegionString(cloudRegionCode)));
			}
			// Passing false means any change callback fired by this assignment only stores the
			// preference and does not start a region switch.
			this.SetRegionDropDown(regionCodeLookup.GetDisplayIndex(PhotonHandler.BestRegionCodeInPreferences), false);
			// Cleared so RefreshRoomList does not try to keep a selection from an earlier visit to
			// this screen.
			this.m_RoomSelected = null;
			this.RefreshLobby();
			// Focus goes to the selected room's Join button if any open room was listed, otherwise
			// to the region dropdown.
			if (this.m_RoomSelected != null)
			{
				FTKInput.SetSelected(this.m_RoomSelected.m_UI.m_JoinButton.GetComponent<uiFTKButton>());
			}
			else
			{
				FTKInput.SetSelected(this.m_RegionDropDown.GetComponent<FTKSelectable>());
			}
			this.m_DiscordPopup.Init();
		}

		public void UpdateNav()
		{
			uiItemIcon.SetNavigatePairLeftRight(this.m_RegionDropDown.transform, this.m_RefreshButton.transform);
			// Whenever m_FirstOpenRoom is set, RefreshRoomList has also set m_LastOpenRoom, so the
			// dereferences below do not hit null.
			if (this.m_FirstOpenRoom != null)
			{
				uiItemIcon.SetNavigatePairUpDown(this.m_RefreshButton.transform, this.m_FirstOpenRoom.m_UI.m_JoinButton.transform);
				uiItemIcon.SetNavigatePairUpDown(this.m_RegionDropDown.transform, this.m_FirstOpenRoom.m_UI.m_JoinButton.transform);
				uiItemIcon.SetNavigatePairUpDown(this.m_LastOpenRoom.m_UI.m_JoinButton.transform, this.m_BackButton.transform);
				uiItemIcon.SetNavigatePairUpDown(this.m_LastOpenRoom.m_UI.m_JoinButton.transform, this.m_LoadGame.transform);
				uiItemIcon.SetNavigatePairUpDown(this.m_LastOpenRoom.m_UI.m_JoinButton.transform, this.m_CreateGame.transform);
				uiItemIcon.SetNavigatePairUpDown(this.m_LastOpenRoom.m_UI.m_JoinButton.transform, this.m_JoinGame.transform);
			}
			else
			{
				uiItemIcon.SetNavigatePairUpDown(this.m_RegionDropDown.transform, this.m_LoadGame.transform);
				uiItemIcon.SetNavigatePairUpDown(this.m_RegionDropDown.transform, this.m_CreateGame.transform);
				uiItemIcon.SetNavigatePairUpDown(this.m_RegionDropDown.transform, this.m_JoinGame.transform);
				uiItemIcon.SetNavigatePairUpDown(this.m_RefreshButton.transform, this.m_BackButton.transform);
				uiItemIcon.SetNavigatePairUpDown(this.m_RegionDropDown.transform, this.m_BackButton.transform);
			}
			// The Join button is only placed in the left-right chain while it is interactable,
			// that is, while a room is selected.
			if (this.m_JoinGame.m_UnitySelectable.interactable)
			{
				uiItemIcon.SetNavigatePairLeftRight(this.m_BackButton.transform, this.m_JoinGame.transform);
				uiItemIcon.SetNavigatePairLeftRight(this.m_JoinGame.transform, this.m_LoadGame.transform);
			}
			else
			{
				uiItemIcon.SetNavigatePairLeftRight(this.m_BackButton.transform, this.m_LoadGame.transform);
			}
			uiItemIcon.SetNavigatePairLeftRight(this.m_LoadGame.transform, this.m_CreateGame.transform);
		}

		public void RefreshLobby()
		{
			this.RefreshRoomList();
			// Restarts the timer that Update uses to re-poll while the list stays empty.
			this.m_EmptyCheckTimer.StartCountdown();
		}

		public void RefreshRoomList()
		{
			// The previous selection is kept by room name because every entry and its UI are
			// destroyed and rebuilt below.
			string selectedRoomName = null;
			if (this.m_RoomSelected != null)
			{
				selectedRoomName = this.m_RoomSelected.m_RoomInfo.Name;
			}
			this.m_RoomSelected = null;
			this.m_FirstOpenRoom = null;
			RoomInfo[] roomList = PhotonNetwork.GetRoomList();
			foreach (Lobby.RoomInfoEntry roomInfoEntry in this.m_RoomInfoEntries)
			{
				UnityEngine.Object.Destroy(roomInfoEntry.m_UI.gameObject);
			}
			this.m_RoomInfoEntries.Clear();
			Lobby.RoomInfoEntry previousEntry = null;
			foreach (RoomInfo roomInfo in roomList)
			{
				// A room is listed as joinable only if it is open and its "ver" property equals
				// this build's version. Outside development builds it also needs a "dev" property
				// that is false; a room without "dev" is skipped.
				if (roomInfo.IsOpen && roomInfo.CustomProperties.ContainsKey("ver") && roomInfo.CustomProperties["ver"].ToString() == FTKVersion.Instance.GetVersion() && (FTKVersion.Instance.m_IsDevelopment || (roomInfo.CustomProperties.ContainsKey("dev") && !(bool)roomInfo.CustomProperties["dev"])))
				{
					RoomUI roomUI = UnityEngine.Object.Instantiate<RoomUI>(this.m_RoomPrefab);
					roomUI.transform.SetParent(this.m_LobbyRoot);
					roomUI.transform.localScale = Vector3.one;
					Lobby.RoomInfoEntry entry = new Lobby.RoomInfoEntry(roomUI, roomInfo);
					roomUI.Set(roomInfo, entry);
					this.m_RoomInfoEntries.Add(entry);
					// An entry is selected if it is the first joinable room or if its name matches
					// the earlier selection. m_RoomSelected and m_FirstOpenRoom end up as the last
					// entry that passes. Example: with open rooms A, B, C and B selected before, A
					// is set first, then B replaces it.
					if ((!string.IsNullOrEmpty(selectedRoomName) && entry.m_RoomInfo.Name == selectedRoomName) || previousEntry == null)
					{
						entry.m_UI.SetSelected(true);
						this.m_RoomSelected = entry;
						this.m_FirstOpenRoom = entry;
					}
					else
					{
						entry.m_UI.SetSelected(false);
					}
					// Chains each Join button under the previous one. The first room is paired
					// with null.
					uiItemIcon.SetNavigatePairUpDown((previousEntry == null) ? null : previousEntry.m_UI.m_JoinButton.transform, roomUI.m_JoinButton.transform);
					previousEntry = entry;
				}
			}
			this.m_LastOpenRoom = previousEntry;
			// Closed rooms of the same version are listed after the open ones, without the dev
			// check. They never become selected and get no navigation links.
			foreach (RoomInfo closedRoomInfo in roomList)
			{
				if (!closedRoomInfo.IsOpen && closedRoomInfo.CustomProperties.ContainsKey("ver") && closedRoomInfo.CustomProperties["ver"].ToString() == FTKVersion.Instance.GetVersion())
				{
					RoomUI closedRoomUI = UnityEngine.Object.Instantiate<RoomUI>(this.m_RoomPrefab);
					closedRoomUI.transform.SetParent(this.m_LobbyRoot);
					closedRoomUI.transform.localScale = Vector3.one;
					Lobby.RoomInfoEntry closedEntry = new Lobby.RoomInfoEntry(closedRoomUI, closedRoomInfo);
					closedRoomUI.Set(closedRoomInfo, closedEntry);
					this.m_RoomInfoEntries.Add(closedEntry);
				}
			}
			// The Join button and the rule panel are only usable while a room is selected.
			this.m_JoinGame.m_UnitySelectable.interactable = (this.m_RoomSelected != null);
			this.m_GameRuleRoot.gameObject.SetActive(this.m_RoomSelected != null);
			this.UpdateNav();
		}

		public void OnCreateRoom(bool _isResume)
		{
			FTKInput.Instance.Close(this);
			uiStartGame.Instance.m_FSM.SendEvent("CreateMP");
		}

		public void OnFindServer()
		{
			uiStartGame.Instance.m_FindBestServer = true;
			uiStartGame.Instance.m_ConnectToSpecifcServer = false;
			FTKInput.Instance.Close(this);
			uiStartGame.Instance.m_FSM.SendEvent("ChangeRegion");
			PhotonNetwork.Disconnect();
		}

		public void Back()
		{
			PhotonNetwork.Disconnect();
			FTKInput.Instance.Close(this);
			uiStartGame.Instance.m_FSM.SendEvent("Back");
		}

		protected override void Update()
		{
			base.Update();
			// Polls again only when the timer fires and m_LobbyRoot has no children, so a
			// populated list is left alone.
			if (this.m_EmptyCheckTimer.Update() && this.m_LobbyRoot.childCount == 0)
			{
				this.RefreshRoomList();
				this.UpdateNav();
				this.m_EmptyCheckTimer.StartCountdown();
			}
		}

		private void PasswordEntered(string _s)
		{
			// The typed password is saved before it is checked, so a wrong entry still becomes the
			// default the next time the prompt opens.
			PlayerPrefs.SetString("JoinPW", _s);
			string text = (string)this.m_RoomSelected.m_RoomInfo.CustomProperties["pw"];
			// The hash is recomputed with the room's "creator" property as salt and compared with
			// the room's "pw" property. If they differ, nothing further happens.
			if (text == Lobby.PasswordHash((string)this.m_RoomSelected.m_RoomInfo.CustomProperties["creator"], _s))
			{
				this.JoinGameActual();
			}
		}

		// The room lists a salted hash of its password, not the password, for every lobby client reads it.
		public static string PasswordHash(string _creator, string _pw)
		{
			// PBKDF2 with SHA-256 and 100000 iterations gives 32 bytes, which Base64 turns into a
			// 44-character string.
			return Convert.ToBase64String(System.Security.Cryptography.Rfc2898DeriveBytes.Pbkdf2(_pw, System.Text.Encoding.UTF8.GetBytes("FTK room " + _creator), 100000, System.Security.Cryptography.HashAlgorithmName.SHA256, 32));
		}

		private void JoinGameActual()
		{
			GameLogic.Instance.m_GameMode = GameLogic.GameMode.Multiplayer;
			// Input is blocked while the join request is in progress.
			this.m_CanvasGroup.interactable = false;
			PhotonNetwork.JoinRoom(this.m_RoomSelected.m_RoomInfo.Name);
			// The difficulty is taken from the room's "diff2" property, which must be present or
			// the lookup throws.
			GameDifficulty.DifficultyType diffType = GameDifficulty.ConvertDiffType(this.m_RoomSelected.m_RoomInfo.CustomProperties["diff2"].ToString());
			GameFlow.Instance.SetGameModeDifficulty(diffType);
		}

		public void JoinGame()
		{
			// A room that carries a "pw" property asks for input first and joins only through
			// PasswordEntered.
			if (this.m_RoomSelected.m_RoomInfo.CustomProperties.ContainsKey("pw"))
			{
				string message = FTKHub.Localized<Google2u.TextMenu>("STR_password");
				string prompt = FTKHub.Localized<Google2u.TextMenu>("STR_onlineRequiresPassword");
				string defaultString = PlayerPrefs.GetString("JoinPW", string.Empty);
				uiSystemDialog.Instance.ShowInput(message, prompt, defaultString, FTKHub.Localized<Google2u.TextMenu>("STR_buttonOK"), FTKHub.Localized<Google2u.TextMenu>("STR_buttonCancel"), new Action<string>(this.PasswordEntered), new ContinueFSM(ContinueFSM.WaitClients.Self), null);
			}
			else
			{
				this.JoinGameActual();
			}
		}

		public void OnHostGame()
		{
			FTKInput.Instance.Close(this);
			uiStartGame.Instance.m_GameConfig.m_IsResume = false;
			// Both hosting and loading store GameType 1 and differ only in the resume flag and the
			// event sent.
			PlayerPrefs.SetInt("GameType", 1);
			uiStartGame.Instance.m_FSM.SendEvent("HostGame");
		}

		public void OnLoadGame()
		{
			FTKInput.Instance.Close(this);
			PlayerPrefs.SetInt("GameType", 1);
			uiStartGame.Instance.m_GameConfig.m_IsResume = true;
			uiStartGame.Instance.m_FSM.SendEvent("LoadGame");
		}

		public void OnRegionDropDownChangeValue(int _v)
		{
			// The index is used directly against m_RegionListOrder, which relies on the option
			// order built in Show.
			PhotonHandler.BestRegionCodeInPreferences = uiStartGame.Instance.m_RegionCodeLookup.m_RegionListOrder[_v];
			if (this.m_ApplyRegionChange)
			{
				// The region switch waits until the dropdown's open list is gone.
				base.StartCoroutine(this.CloseDropdownNextFrame());
			}
		}

		public void SetRegionDropDown(int _value, bool _update)
		{
			this.m_ApplyRegionChange = _update;
			this.m_RegionDropDown.value = _value;
			this.m_RegionDropDown.RefreshShownValue();
			// The flag is switched back on afterwards, so later changes made by the player do
			// apply.
			this.m_ApplyRegionChange = true;
		}

		private IEnumerator CloseDropdownNextFrame()
		{
			ScrollRect sc = this.m_RegionDropDown.GetComponentInChildren<ScrollRect>();
			// A destroyed Unity object converts to false, so this waits frame by frame until the
			// dropdown's scroll list has been destroyed.
			while (sc)
			{
				yield return null;
			}
			FTKInput.Instance.Close(this);
			uiStartGame.Instance.m_FSM.SendEvent("ChangeRegion");
			PhotonNetwork.Disconnect();
			yield break;
		}

		public Transform m_LobbyRoot;

		public RoomUI m_RoomPrefab;

		public FTKTimer m_EmptyCheckTimer;

		public uiFTKButton m_JoinGame;

		public uiFTKButton m_BackButton;

		public uiFTKButton m_LoadGame;

		public uiFTKButton m_CreateGame;

		public uiFTKButton m_RefreshButton;

		public Dropdown m_RegionDropDown;

		/// <summary>
		/// Set only around programmatic dropdown changes, by SetRegionDropDown.
		/// </summary>
		[NonSerialized]
		public bool m_ApplyRegionChange;

		public Text m_ErrorText;

		public Text m_LiveText;

		public CanvasGroup m_CanvasGroup;

		public uiDiscordPopup m_DiscordPopup;

		[NonSerialized]
		public Lobby.RoomInfoEntry m_RoomSelected;

		public Transform m_GameRuleRoot;

		public Image m_GameDefImage;

		public Text m_GameDefTitleText;

		public Text m_GameDefInfo1Text;

		public Text m_GameDefInfo2Text;

		public Text m_GameRuleTitle;

		public Text m_GameRuleDescription;

		public Text m_GameRuleDynamicText;

		/// <summary>
		/// Owns the room UIs created by RefreshRoomList, which destroys them on each refresh, and
		/// holds open rooms before closed ones.
		/// </summary>
		private List<Lobby.RoomInfoEntry> m_RoomInfoEntries = new List<Lobby.RoomInfoEntry>();

		/// <summary>
		/// The selected entry, or else the first joinable room; this is where the region dropdown
		/// and refresh button navigate down to.
		/// </summary>
		[NonSerialized]
		public Lobby.RoomInfoEntry m_FirstOpenRoom;

		/// <summary>
		/// The last joinable room, whose Join button navigates down to the bottom row of buttons.
		/// </summary>
		[NonSerialized]
		public Lobby.RoomInfoEntry m_LastOpenRoom;

		/// <summary>
		/// Pairs a room's network info with the UI object created for it, so a selection can be
		/// traced back to its room name and properties.
		/// </summary>
		public class RoomInfoEntry
		{
			public RoomInfoEntry(RoomUI _ui, RoomInfo _ri)
			{
				this.m_UI = _ui;
				this.m_RoomInfo = _ri;
			}

			public RoomUI m_UI;

			public RoomInfo m_RoomInfo;
		}
	}
}
