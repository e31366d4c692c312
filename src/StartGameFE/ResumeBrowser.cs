/*
 * Lists the saved runs and lets the player resume, delete or leave. RefreshGameList reads each
 * save file's header into a RunInfo, sorts the runs newest first and creates one ResumeEntry row
 * per run. m_RunInfo is the current selection and is shared with the rows' OnClick.
 * RefreshGameDetail and RefreshButton read it to fill the info text and screenshot and to set
 * which buttons are enabled and how gamepad navigation links them. Leaving through OnStart, OnNew
 * or OnBack destroys the rows and sends an event to the start-game state machine.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Google2u;
using GridEditor;
using UnityEngine;
using UnityEngine.UI;

namespace StartGameFE
{
	public class ResumeBrowser : uiScreen
	{
		/////////////////////////////////////////////////////////////////////
		// data
		/////////////////////////////////////////////////////////////////////
		
		public Transform m_ResumeRoot;
		public ResumeEntry m_ResumeEntryPrefab;

		public Button m_StartButton;
		public Button m_BackButton;
		public Button m_DeleteButton;
		public Button m_OldGameButton;

		public RawImage m_Screenshot;
		public Text m_InfoText;

		public CanvasGroup m_CanvasGroup;
		public Text m_ErrorText;

		/// <summary>
		/// Ties a save file path to its parsed header and its row. The row is null at construction
		/// and is filled in once RefreshGameList has created it.
		/// </summary>
		public class RunInfo
		{
			public string m_Filename;
			public GameSerialize.GameInfo m_GameInfo;
			public ResumeEntry m_ResumeEntry;

			public RunInfo(string _fn, GameSerialize.GameInfo _gameInfo, ResumeEntry _re)
			{
				m_Filename = _fn;
				m_GameInfo = _gameInfo;
				m_ResumeEntry = _re;
			}
		}

		[NonSerialized]
		public RunInfo m_RunInfo;

		/// <summary>
		/// Kept in newest-first order, which matches the order of the rows under m_ResumeRoot.
		/// </summary>
		List<RunInfo> m_RunInfos = new List<RunInfo>();


		/////////////////////////////////////////////////////////////////////
		// code
		/////////////////////////////////////////////////////////////////////


		public override void Show()
		{
			base.Show();

			// A fresh texture the size of the image rect is made on each show. RefreshGameDetail
			// loads screenshot bytes into this same texture.
			m_Screenshot.texture = new Texture2D( (int) m_Screenshot.rectTransform.rect.width,
					(int) m_Screenshot.rectTransform.rect.height, TextureFormat.ARGB32, true, false );
			
			// Destroys any rows left from an earlier show before the list is rebuilt.
			ClearList();

			m_ErrorText.text = string.Empty;
			m_CanvasGroup.interactable = true;

			m_Cancel = OnBack;

			RefreshGameList ();

			m_RunInfo = null;

			// The newest save is selected by default. With no saves, m_RunInfo stays null and both
			// refreshes take their empty branch.
			if (m_RunInfos.Count > 0) 
			{
				m_RunInfo = m_RunInfos [0];
			}

			RefreshGameDetail();
			// Passes true only when the list is empty, so when a run exists the start button does
			// not get focus from this call.
			RefreshButton(m_RunInfo == null);
		}

		/// <summary>
		/// An exact match against one hard-coded version string. Any other value, including null,
		/// is not flagged.
		/// </summary>
		static bool IsOldVersion( string _s )
		{
			return _s == "1.2.6";
		}

		public void RefreshGameList()
		{
			// Clearing first means repeated calls do not add duplicate rows.
			ClearList();
			
			// build game list
			
			// find saved files
			string[] fileList = Directory.GetFiles (uiStartGame.GetSavePathSlash (), "*.run");
			
			foreach (string c in fileList) 
			{
				// get game info from saved file
				GameSerialize.GameInfo gameInfo = GameSerialize.GetGameInfo (c);
				
				
				// Skips files whose header cannot be read or whose game definition key is unknown.
				// Later indexed lookups by m_GameDefinition therefore cannot miss.
				if (gameInfo != null && GameDefManager.Instance.m_GameDefinitions.ContainsKey (gameInfo.m_GameDefinition)) 
				{
					RunInfo info = new RunInfo( c, gameInfo, null);

					m_RunInfos.Add (info);
				}
			}

			// Comparing y to x sorts in descending order. Saves made at 10:00 and 12:00 list the
			// 12:00 save first.
			m_RunInfos.Sort( (RunInfo x,RunInfo y)=>{ return y.m_GameInfo.m_SaveTime.CompareTo( x.m_GameInfo.m_SaveTime );} );

			foreach (RunInfo info in m_RunInfos) 
			{
				// create an entry

				ResumeEntry re = Instantiate( m_ResumeEntryPrefab );
				// Passing false keeps the prefab's local layout instead of its world position.
				re.transform.SetParent( m_ResumeRoot, false );

				re.Set( info );

				// Stored after Set. ClearList, RefreshGameDetail and the rows' OnClick all
				// dereference this field.
				info.m_ResumeEntry = re;
			}

			UpdateSelectables();
		}
		
		public void RefreshGameDetail()
		{
			if( m_RunInfo != null )
			{
				// Despite the name, this is true when the save is not the flagged version. That
				// value is what enables the start button.
				bool oldversion = ! IsOldVersion(m_RunInfo.m_GameInfo.m_Version);
				m_StartButton.interactable = oldversion;

				// Indexing [0] is in range because m_RunInfo came from this non-empty list.
				uiItemIcon.SetNavigatePairUpDown( m_BackButton.transform, m_RunInfos[0].m_ResumeEntry.transform );

				RunInfo prev = null;
				// Links each row up and down to the row before it. Rows that are not flagged also
				// link right to the start button.
				foreach( RunInfo info in m_RunInfos )
				{
					info.m_ResumeEntry.SetSelected(false);

					if( ! IsOldVersion(info.m_GameInfo.m_Version))
					{
						uiItemIcon.SetNavigatePairLeftRight( info.m_ResumeEntry.m_Button.transform, m_StartButton.transform );
					}

					if(prev != null)
					{
						uiItemIcon.SetNavigatePairUpDown( prev.m_ResumeEntry.m_Button.transform, info.m_ResumeEntry.m_Button.transform );
					}

					prev = info;
				}

				// Every row was cleared in the loop, so only the current row ends up highlighted.
				m_RunInfo.m_ResumeEntry.SetSelected(true);

				// After the loop, prev is the bottom row. Moving down from it reaches start for a
				// runnable save, otherwise back.
				if(oldversion)
				{
					uiItemIcon.SetNavigatePairLeftRight( m_RunInfo.m_ResumeEntry.m_Button.transform, m_StartButton.transform );
					uiItemIcon.SetNavigatePairUpDown( prev.m_ResumeEntry.transform, m_StartButton.transform );
				}
				else
				{
					uiItemIcon.SetNavigatePairUpDown( prev.m_ResumeEntry.transform, m_BackButton.transform );
				}

				UpdateSelectables();

				m_InfoText.gameObject.SetActive( true );
				
				GameDefinition gameDef = GameDefManager.Instance.m_GameDefinitions[ m_RunInfo.m_GameInfo.m_GameDefinition ];
				
				string cha_diff = gameDef.GetDisplayName();
				
				string text = string.Format( "{0} - {1}\n", cha_diff, gameDef.m_GameDifficulties[ m_RunInfo.m_GameInfo.m_DiffType ].GetDisplayName( m_RunInfo.m_GameInfo.m_Rules2 ) );
				{
					// Only the hours, minutes and seconds fields are printed, so whole days drop
					// out. For example, 90061 s (1 day, 1 hour, 1 minute, 1 second) shows as
					// 01:01:01.
					TimeSpan dur_timeSpan = TimeSpan.FromSeconds( m_RunInfo.m_GameInfo.m_Duration );
					
					string str2 = FTKHub.Localized<TextMenu>( "STR_loadgamePlaytime" );			
					string str_dur = string.Format( "{0:D2}:{1:D2}:{2:D2}" , dur_timeSpan.Hours, dur_timeSpan.Minutes, dur_timeSpan.Seconds );
					// The day is shown one-based. The localized string supplies the layout for {0}
					// (day) and {1} (time).
					text += string.Format( str2, m_RunInfo.m_GameInfo.m_GameDay+1 , str_dur );
				}
				
				if( m_RunInfo.m_GameInfo.m_PlayedWith != null )
				{
					for( int i=0 ; i < m_RunInfo.m_GameInfo.m_PlayedWith.Length ; i++ )
					{
						string playerName = m_RunInfo.m_GameInfo.m_PlayedWith[i];

						// The class and level arrays may be shorter than the name array. A missing
						// entry prints as an empty string.
						string rpgClass = i >= m_RunInfo.m_GameInfo.m_PlayedWithClass.Length ? string.Empty : FTK_playerGameStartDB.Get (m_RunInfo.m_GameInfo.m_PlayedWithClass [i]).GetDisplayName ();
						string level = i >= m_RunInfo.m_GameInfo.m_PlayedWithLevel.Length ? string.Empty : m_RunInfo.m_GameInfo.m_PlayedWithLevel [i].ToString ();

						string str_level =  FTKHub.Localized<TextMenu>( "STR_level" );

						text += string.Format( "\n{0} - {1}, {2} {3}", playerName, rpgClass, str_level, level  );
					}
				}
				
				m_InfoText.text = string.Format( "{0}\n\n{1}", text, gameDef.m_GameDifficulties[ m_RunInfo.m_GameInfo.m_DiffType ].GetDynamicDifficultyText( m_RunInfo.m_GameInfo.m_Rules2 ) );
				
				// Looks for a screenshot beside the save with the extension swapped, trying .jpg
				// before .png; the first file that exists wins. For example, slot.run becomes
				// slot.jpg. Replace changes every occurrence of ".run" in the path.
				string[] fn_tries = new string[]{ ".jpg", ".png" };
				
				Texture2D texture = (Texture2D) uiStartGame.Instance.m_ResumeBrowser.m_Screenshot.texture;
				
				bool foundImage = false;
				
				foreach( string fn_try in fn_tries )
				{
					string fileName = m_RunInfo.m_Filename.Replace( ".run", fn_try );
					
					if( File.Exists(fileName) )
					{
						byte[] fileData = File.ReadAllBytes(fileName) ;
						// LoadImage replaces the texture's contents and size with the decoded
						// image.
						ImageConversion.LoadImage( texture, fileData );
						uiStartGame.Instance.m_ResumeBrowser.m_Screenshot.gameObject.SetActive( true );
						foundImage = true;
						break;
					}
				}
				
				// With no screenshot file, the image is hidden so an earlier run's picture is not
				// left showing.
				if( ! foundImage )
				{
					uiStartGame.Instance.m_ResumeBrowser.m_Screenshot.gameObject.SetActive( false );
				}

				return;
			}
			else
			{
				// No selection: start is disabled and the details and screenshot are hidden.
				m_StartButton.interactable = false;
				m_InfoText.gameObject.SetActive( false );
				m_Screenshot.gameObject.SetActive( false );

				UpdateSelectables();

				return;
			}
		}

		/// <summary>
		/// Sets which buttons are enabled and how navigation links them for the current run.
		/// _selectButton moves focus to start only when the run can be started.
		/// </summary>
		public void RefreshButton( bool _selectButton )
		{
			if( m_RunInfo != null )
			{
				bool oldversion = ! IsOldVersion(m_RunInfo.m_GameInfo.m_Version);
				
				m_StartButton.interactable = oldversion;
				m_DeleteButton.interactable = true;

				// A runnable save hides the old-game notice and chains back, start and delete left
				// to right. A flagged save skips start.
				if( oldversion )
				{
					m_OldGameButton.gameObject.SetActive(false);
					uiItemIcon.SetNavigatePairLeftRight( m_BackButton.transform, m_StartButton.transform );
					uiItemIcon.SetNavigatePairLeftRight( m_StartButton.transform, m_DeleteButton.transform );
				}
				else
				{
					m_OldGameButton.gameObject.SetActive(true);
					uiItemIcon.SetNavigatePairLeftRight( m_BackButton.transform, m_DeleteButton.transform );
				}

				if(_selectButton)
				{
					if( oldversion )
					{
						FTKInput.SetSelected( m_StartButton.GetComponent<FTKSelectable>() );
					}
				}
				
				
				// Moving up from back and delete (and from start when runnable) returns to the
				// selected row.
				uiItemIcon.SetNavigate( m_BackButton.transform, uiItemIcon.NavDir.up, m_RunInfo.m_ResumeEntry.transform );

				if( oldversion )
				{
					uiItemIcon.SetNavigate( m_StartButton.transform, uiItemIcon.NavDir.up, m_RunInfo.m_ResumeEntry.transform );
				}
				else
				{
					// For a flagged save, the visible old-game button sits below back in the
					// up/down chain.
					uiItemIcon.SetNavigatePairUpDown( m_BackButton.transform, m_OldGameButton.transform );
				}

				uiItemIcon.SetNavigate( m_DeleteButton.transform, uiItemIcon.NavDir.up, m_RunInfo.m_ResumeEntry.transform );

				return;

			}
			
			// No run: start and delete are disabled and the old-game notice is hidden.
			m_OldGameButton.gameObject.SetActive(false);
			m_StartButton.interactable = false;
			m_DeleteButton.interactable = false;

			if(_selectButton)
			{
				uiItemIcon.SetNavigatePairUpDown( null, m_BackButton.transform );
			}

			// Passing null as the upper neighbour removes the up link from each bottom button.
			uiItemIcon.SetNavigatePairUpDown( null, m_BackButton.transform );
			uiItemIcon.SetNavigatePairUpDown( null, m_StartButton.transform );
			uiItemIcon.SetNavigatePairUpDown( null, m_DeleteButton.transform );
		}

		/// <summary>
		/// Requires a selected run. Writes the PlayerPrefs keys and resume settings for the game
		/// setup, then sends the same ConfigResume event that OnNew uses.
		/// </summary>
		public void OnStart()
		{
			ClearList();

			FTKInput.Instance.Close( this );

			// load the game properly
			
			uiStartGame.Instance.m_ResumeFilename = m_RunInfo.m_Filename;
			
			// set up the data for the game manager
			
			PlayerPrefs.SetInt( "GameType", (int)m_RunInfo.m_GameInfo.m_GameType );
			PlayerPrefs.SetString( "GameDef", m_RunInfo.m_GameInfo.m_GameDefinition );
			
			PlayerPrefs.SetString( "RoomMsg", m_RunInfo.m_GameInfo.m_GameRoomName );
			
			// An explicit m_Diff id is converted and used. Otherwise the stored difficulty type is
			// written as it is.
			if( m_RunInfo.m_GameInfo.m_Diff != FTK_gameDifficulty.ID.None )
			{
				GameDifficulty.DifficultyType diffType = GameDifficulty.ConvertDiffType( m_RunInfo.m_GameInfo.m_Diff );
				PlayerPrefs.SetInt( "GameDiff", (int)diffType );
			}
			else
			{
				PlayerPrefs.SetInt( "GameDiff", (int)m_RunInfo.m_GameInfo.m_DiffType );
			}
			
			// The player count is the number of stored player names.
			PlayerPrefs.SetInt( "PlayerCount", m_RunInfo.m_GameInfo.m_PlayedWith.Length );
			
			uiStartGame.Instance.m_GameConfig.m_IsResume = true;
			
			// An inflation value of zero is treated as "no stored rules", and the rules are
			// rebuilt from the difficulty type. Any other value copies the saved rules.
			if( m_RunInfo.m_GameInfo.m_Rules2.m_Inflation == 0 ) // back compat ?
			{
				GameFlow.Instance.SetGameModeDifficulty (m_RunInfo.m_GameInfo.m_DiffType);
				GameFlow.Instance.SetRulesFromGameDifficulty( m_RunInfo.m_GameInfo.m_DiffType );
			}
			else
			{
				GameFlow.Instance.m_Rules = new GameFlow.Rules2(m_RunInfo.m_GameInfo.m_Rules2);
			}
			
			uiStartGame.Instance.m_FSM.SendEvent("ConfigResume");
		}

		/// <summary>
		/// Starts a new game instead: clears the resume file name and the resume flag before
		/// sending the event.
		/// </summary>
		public void OnNew()
		{
			ClearList();

			FTKInput.Instance.Close( this );

			uiStartGame.Instance.m_ResumeFilename = string.Empty;
			
			uiStartGame.Instance.m_GameConfig.m_IsResume = false;
			
			uiStartGame.Instance.m_FSM.SendEvent("ConfigResume");
		}
		
		/// <summary>
		/// Destroys every row's GameObject and empties the list. After this, m_RunInfo can refer to
		/// a destroyed row.
		/// </summary>
		void ClearList()
		{
			foreach (RunInfo info in m_RunInfos) 
			{
				Destroy(info.m_ResumeEntry.gameObject);
			}

			m_RunInfos.Clear();
		}

		public void OnBack()
		{
			ClearList();

			FTKInput.Instance.Close( this );

			uiStartGame.Instance.m_FSM.SendEvent("Back");
		}

		/// <summary>
		/// Asks for confirmation. Only the yes choice carries DeleteConfirm; the no choice
		/// continues without a callback.
		/// </summary>
		public void OnDelete()
		{
			string str_msg1 = FTKHub.Localized<TextMenu>( "STR_deleteSaveGame" );
			string str_msg2 = FTKHub.Localized<TextMenu>( "STR_deleteSaveGame2" );
			
			uiSystemDialog.Instance.Show( str_msg1, str_msg2, string.Empty, FTKHub.Localized<TextMenu>( "STR_buttonYes" ), FTKHub.Localized<TextMenu>( "STR_buttonNo" ), 
			                             new ContinueFSM( DeleteConfirm, ContinueFSM.WaitClients.Self ), new ContinueFSM( ContinueFSM.WaitClients.Self ), false );
		}

		/// <summary>
		/// Deletes the file and the row, then selects the run that now sits at the removed index,
		/// clamped to the end. Deleting index 2 of 3 selects the new last run at index 1. Deleting
		/// index 0 of 3 selects the run that was second.
		/// </summary>
		void DeleteConfirm()
		{
			GameLogic.DeleteSaveFile (m_RunInfo.m_Filename );

			int index = m_RunInfos.FindIndex( (x)=>{ return x == m_RunInfo; } );

			m_RunInfos.Remove( m_RunInfo );

			Destroy( m_RunInfo.m_ResumeEntry.gameObject );

			UpdateSelectables();

			// An empty list gives -1, which leads to the no-selection branch.
			if( index >= m_RunInfos.Count ) { index = m_RunInfos.Count - 1; }

			if( index >= 0 )
			{
				m_RunInfo = m_RunInfos[ index ];
				m_RunInfo.m_ResumeEntry.SetSelected( true );
				RefreshButton(false);

				FTKInput.SetSelected(m_RunInfo.m_ResumeEntry.m_Button.GetComponent<uiFTKButton>());
			}
			else
			{
				m_RunInfo = null;
				RefreshButton(true);
			}

			// Runs last so that row navigation, details and the screenshot match the new
			// selection.
			RefreshGameDetail();
		}

		public void OnOldSaveMsg()
		{
			// Opens a fixed web page in the system browser.
			Application.OpenURL( "http://steamcommunity.com/games/527230/announcements/detail/1462967305539888585" );
		}
	}
}
