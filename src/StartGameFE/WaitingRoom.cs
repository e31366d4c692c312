/*
 * The multiplayer waiting room. On Show, the host creates a public Steam lobby, and OnLobbyCreated
 * writes join info into it. A joining client instead copies the game definition, difficulty and
 * rules from the Photon room properties. Show then closes whichever earlier setup screen is open,
 * names the room, and fills in the game and difficulty texts. RefreshPlayerList rebuilds the
 * player rows from three parallel arrays; only the host gets toggles, and through OnPlayerCheck
 * those toggles change who is included. OnCharacterSelect sends the other players to character
 * creation, or moves straight on when none need to be waited for.
 */
using GridEditor;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

namespace StartGameFE
{
	public class WaitingRoom : uiScreen
	{
		/////////////////////////////////////////////////////////////////////
		// data
		/////////////////////////////////////////////////////////////////////
		
		public Text m_GameRoomName;
		
		public Transform m_ListRoot;
		public uiPotentialPlayer m_PlayerPrefab;
		
		public Button m_StartGameButton;
		public Button m_BackButton;
		public Button m_RefreshButton;
		public uiDiscordPopup m_DiscordButton;

		
		public Text m_GameDefTitleText;
		public Text m_GameDefInfoText;
		
		public Text m_GameDiffTitleText;
		public Text m_GameDiffInfoText;
		

		Callback<LobbyCreated_t> Callback_lobbyCreated;


		/////////////////////////////////////////////////////////////////////
		// code
		/////////////////////////////////////////////////////////////////////

		public void Awake()
		{
			// Registered in Awake so the callback exists before Show requests a lobby. The field
			// keeps the registration alive.
			Callback_lobbyCreated = Callback<LobbyCreated_t>.Create(OnLobbyCreated);
		}

		public void Show()
		{
			if (uiStartGame.Instance.IsMasterClient) 
			{
				if( DiscordController.Instance.m_DiscordConnected )
				{
					DiscordController.Instance.UpdateInvite();
				}

                // Requests a public Steam lobby with at most 3 members. The result arrives
                // asynchronously in OnLobbyCreated.
                SteamAPICall_t handle = SteamMatchmaking.CreateLobby (ELobbyType.k_ELobbyTypePublic, 3);
            }
			else
			{
                // Room properties set by the host drive the client's game definition and
                // difficulty.
                uiStartGame.Instance.m_GameDefName = ((object)PhotonNetwork.room.CustomProperties["gamedef" ]).ToString();

				string diftype2 = ((object)PhotonNetwork.room.CustomProperties["diff2" ]).ToString();
				GameDifficulty.DifficultyType diffType = GameDifficulty.ConvertDiffType(diftype2);
				GameFlow.Instance.SetGameModeDifficulty( diffType );

				// The presence of the chaos parameter key is taken to mean the room carries a full
				// rule set. Otherwise the rules come from the difficulty alone.
				if( PhotonNetwork.room.CustomProperties.ContainsKey( FTK_gameParams.ID.chaos.ToString() ) )
				{
					GameFlow.Instance.m_Rules = new GameFlow.Rules2(PhotonNetwork.room.CustomProperties);
				}
				else
				{
					GameFlow.Instance.SetRulesFromGameDifficulty( diffType );
				}
			}

			// lobby browser closed now

			if( uiStartGame.Instance.m_Lobby.gameObject.activeSelf )
			{
				FTKInput.Instance.Close( uiStartGame.Instance.m_Lobby );
			}
			else if( uiStartGame.Instance.m_ResumeBrowser.gameObject.activeSelf )
			{
				FTKInput.Instance.Close( uiStartGame.Instance.m_ResumeBrowser );
			}
			else if( uiStartGame.Instance.m_GameConfig.gameObject.activeSelf )
			{
				FTKInput.Instance.Close( uiStartGame.Instance.m_GameConfig );
			}

			// A chat box is created only if none exists, so returning to this screen does not make
			// a second one.
			if( ! uiChatBox.Instance )
			{
				uiStartGame.Instance.CreateChatBox();
			}
			


			RegionCodeLookup rc = uiStartGame.Instance.m_RegionCodeLookup;

			string regionName = rc.GetPhotonRegionString(PhotonHandler.BestRegionCodeInPreferences);

			// A chosen specific server overrides the best-region name in the room title.
			if( uiStartGame.Instance.m_ConnectToSpecifcServer )
			{
				regionName = rc.GetPhotonRegionString(uiStartGame.Instance.m_SpecificServer);
			}

			m_GameRoomName.text = regionName + " " + PhotonNetwork.room.CustomProperties[ "roomid" ];
			
			FTKInput.Instance.SetFocus( this, m_RefreshButton.GetComponent<FTKSelectable>(), false );
			
			m_StartGameButton.gameObject.SetActive( uiStartGame.Instance.IsMasterClient );

			Refresh();
			
			// When resuming, the host also syncs the resume time of day.
			if( uiStartGame.Instance.IsMasterClient && uiStartGame.Instance.m_IsResuming )
			{
				uiStartGame.Instance.SyncMember( "m_ResumeTOD" );
			}


			m_GameDefTitleText.text = GameDefinition.Instance.GetDisplayName();
			m_GameDefInfoText.text = GameDefinition.Instance.GetDisplayInfoText();
			
			m_GameDiffTitleText.text = GameFlow.Instance.GameDifficulty.GetDisplayName(GameFlow.Instance.m_Rules);
			m_GameDiffInfoText.text = GameFlow.Instance.GameDifficulty.GetDynamicDifficultyText(GameFlow.Instance.m_Rules);

			if( uiStartGame.Instance.IsMasterClient )
			{
				m_DiscordButton.Init();
			}
			else
			{
				m_DiscordButton.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// In single player, playerState stays 0 and the flow continues at once. In multiplayer,
		/// the host trims the player list and sends each other player the game definition and start
		/// realms. The value TrimPotentialPlayers returns decides whether to continue now or wait.
		/// </summary>
		public void OnCharacterSelect()
		{
			FTKInput.Instance.Close( this );
			
			int playerState = 0;

			if( GameLogic.Instance.IsMultiplayer() )
			{
				GameDefinition.Instance.Initialize(null);
				
				// the master client tells everyone else to show the creation screen, waits for then all to confirm

				playerState = uiStartGame.Instance.TrimPotentialPlayers();

				uiStartGame.Instance.SyncMember( "m_ResumeTOD" );
				
				// this is required, can't guarantee in a certain order,so can't assume member 2 will be choosing the same type of hero
				
				foreach( uiStartGame.PotentialPlayers player in uiStartGame.Instance.m_PotentialPlayers )
				{
					// The host skips itself, because its own character creation follows the
					// Continue event.
					if( player.m_PhotonPlayerID != PhotonNetwork.player.ID ) // don't send it to self !!!
					{
						uiStartGame.Instance.RPC_Client( "ShowCreateCharacter", new FTKPlayerID(0,player.m_PhotonPlayerID), uiStartGame.Instance.m_GameDefName, GameDefinition.Instance.m_PreferredStartRealms );
					}
				}
			}
			
			// Zero means no remote players need to confirm.
			if( playerState == 0 ) // no wait for remote players, local player only, do it now
			{
				uiStartGame.Instance.m_FSM.SendEvent("Continue");
			}
		}
		
		public void Refresh()
		{
			uiStartGame.Instance.RPC( "RefreshPlayerList" );
		}
		
		/// <summary>
		/// The three arrays are parallel, indexed by player, and must all have the same length.
		/// Existing rows are destroyed before new ones are built.
		/// </summary>
		public void RefreshPlayerList( int[] _photonIDs, string[] _playerNames, bool[] _included )
		{
			foreach( Transform child in m_ListRoot )
			{
				GameObject.Destroy(child.gameObject);
			}
			
			uiPotentialPlayer firstPlayer = null;
			uiPotentialPlayer prevPlayer = null;
			
			for( int i=0 ; i < _photonIDs.Length ; i++ )
			{
				uiPotentialPlayer p = GameObject.Instantiate( m_PlayerPrefab );
				p.transform.SetParent( m_ListRoot, false );
				p.m_PlayerName.text = _playerNames[i];
				p.m_PhotonID = _photonIDs[i];
				p.m_Toggle.isOn = _included[i];
				
				if( uiStartGame.Instance.IsMasterClient )
				{
					p.m_WaitingRoom = this;
					// The host cannot untick its own row. Only the other players' toggles are
					// editable and joined into the navigation chain.
					p.m_Toggle.interactable = p.m_PhotonID != PhotonNetwork.player.ID;
					
					if( p.m_Toggle.interactable )
					{
						if( firstPlayer == null ) { firstPlayer = p; }

						uiItemIcon.SetNavigatePairUpDown( prevPlayer == null ? null : prevPlayer.m_Toggle.transform, p.m_Toggle.transform );
						prevPlayer = p;
					}
				}
				else
				{
					p.m_Toggle.interactable = false;
				}
			}
			
			
			if( uiStartGame.Instance.IsMasterClient )
			{
				// Refresh links down to the first editable toggle, or straight to back when there
				// is none.
				if( firstPlayer )
				{
					uiItemIcon.SetNavigatePairUpDown( m_RefreshButton.transform, firstPlayer.m_Toggle.transform );
				}
				else
				{
					uiItemIcon.SetNavigatePairUpDown( m_RefreshButton.transform, m_BackButton.transform );
				}
				
				// The last editable toggle links down to start and to back.
				if( prevPlayer )
				{
					uiItemIcon.SetNavigatePairUpDown( prevPlayer.m_Toggle.transform, m_StartGameButton.transform );
					uiItemIcon.SetNavigatePairUpDown( prevPlayer.m_Toggle.transform, m_BackButton.transform );
				}
				
				uiItemIcon.SetNavigatePairLeftRight( m_BackButton.transform, m_StartGameButton.transform );
			}
			else
			{
				uiItemIcon.SetNavigatePairUpDown( m_RefreshButton.transform, m_BackButton.transform );
			}
		}
		
		/// <summary>
		/// Sets the include flag on every potential player with a matching Photon id, then
		/// broadcasts the list again so all clients redraw it.
		/// </summary>
		public void OnPlayerCheck( int _photonID, bool _include )
		{
			// add / remove player
			
			foreach( uiStartGame.PotentialPlayers player in uiStartGame.Instance.m_PotentialPlayers )
			{
				if( player.m_PhotonPlayerID == _photonID )
				{
					player.m_Include = _include;
				}
			}
			
			uiStartGame.Instance.RPC( "RefreshPlayerList" );
		}

		/// <summary>
		/// Destroys the chat box. The host returns to the main menu, while a client only leaves the
		/// Photon room.
		/// </summary>
		public void Back()
		{
			FTKInput.Instance.Close( this );

			Destroy( uiChatBox.Instance.gameObject );

			if( uiStartGame.Instance.IsMasterClient )
			{
				uiStartGame.Instance.CharacterBackToMain();
			}
			else
			{
				PhotonNetwork.LeaveRoom();
			}
		}
		
		/// <summary>
		/// On success, records the Steam lobby id and stores the Photon room name, region and full
		/// game version under "joininfo" in the lobby data.
		/// </summary>
		void OnLobbyCreated( LobbyCreated_t result )
		{
			if( result.m_eResult == EResult.k_EResultOK )
			{
				string joinInfo = FTKUtil.EncodeJoinSecret( PhotonNetwork.room.Name, PhotonHandler.BestRegionCodeInPreferences, FTKVersion.Instance.GetVersionFull() );

                uiStartGame.Instance.m_SteamLobbyID = result.m_ulSteamIDLobby;
				SteamMatchmaking.SetLobbyData( new CSteamID(result.m_ulSteamIDLobby), "joininfo", joinInfo );
            }
		}
	}
}
