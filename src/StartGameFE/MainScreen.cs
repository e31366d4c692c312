/*
 * Main menu of the start flow. OnPreSetFocus refreshes the menu each time it gains focus: the
 * new-lore marker from a PlayerPrefs flag, the user name, the version text, and whether the last
 * save can be resumed. Most buttons close this screen's input focus, then either send an event to
 * the start-game state machine or call into uiStartGame directly. OnResume restores rules from the
 * last save and branches between a multiplayer path through the new-game flow and a direct resume
 * for other modes. The link buttons open external pages or bring a running chat client forward.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace StartGameFE
{
	public class MainScreen : uiScreen
	{
		public override void OnPreSetFocus()
		{
			base.OnPreSetFocus();
			// Any nonzero value under NEW_LORE shows the marker.
			if (PlayerPrefs.GetInt(MainScreen.NEW_LORE, 0) != 0)
			{
				this.m_NewLore.gameObject.SetActive(true);
			}
			else
			{
				this.m_NewLore.gameObject.SetActive(false);
			}
			this.m_SteamNameText.text = GameStart.Instance.GetUserName();
			this.m_VersionText.text = FTKVersion.Instance.GetVersionFull();
			// With no LastSave entry the path is empty, File.Exists returns false, and Resume
			// stays hidden.
			string lastSave = PlayerPrefs.GetString("LastSave", string.Empty);
			bool canResume = false;
			if (File.Exists(lastSave))
			{
				GameSerialize.GameInfo gameInfo = GameSerialize.GetGameInfo(lastSave);
				// A save whose info cannot be read, or that reports this one excluded version
				// string, is not offered for resume.
				if (gameInfo == null || gameInfo.m_Version == "1.2.6")
				{
					canResume = false;
				}
				else
				{
					canResume = true;
				}
			}
			this.m_ResumeButton.gameObject.SetActive(canResume);
		}

		public void OnNewGame()
		{
			FTKInput.Instance.Close(this);
			uiStartGame.Instance.m_GameConfig.m_IsResume = false;
			uiStartGame.Instance.m_FSM.SendEvent("NewGame");
		}

		public void OnResume()
		{
			string lastSave = PlayerPrefs.GetString("LastSave", string.Empty);
			GameSerialize.GameInfo gameInfo = GameSerialize.GetGameInfo(lastSave);
			Debug.LogFormat("Resuming {0}", new object[]
			{
				lastSave
			});
			// If the save info cannot be read, nothing happens and this screen keeps focus.
			if (gameInfo != null)
			{
				FTKInput.Instance.Close(this);
				uiStartGame.Instance.m_ResumeFilename = lastSave;
				// A saved inflation of zero makes the rules rebuild from the saved difficulty type
				// instead of being copied from the save.
				if (gameInfo.m_Rules2.m_Inflation == 0f)
				{
					GameFlow.Instance.SetGameModeDifficulty(gameInfo.m_DiffType);
					GameFlow.Instance.SetRulesFromGameDifficulty(gameInfo.m_DiffType);
				}
				else
				{
					GameFlow.Instance.m_Rules = new GameFlow.Rules2(gameInfo.m_Rules2);
				}
				// Multiplayer resumes go through the new-game flow with m_IsResume set, passing
				// game type, definition, difficulty and player count through PlayerPrefs.
				if (gameInfo.m_GameType == GameLogic.GameMode.Multiplayer)
				{
					uiStartGame.Instance.m_GameConfig.m_IsResume = true;
					PlayerPrefs.SetInt("GameType", (int)gameInfo.m_GameType);
					PlayerPrefs.SetString("GameDef", gameInfo.m_GameDefinition);
					// The save's difficulty ID is converted when it is set; otherwise its
					// difficulty type is stored as is.
					if (gameInfo.m_Diff != GridEditor.FTK_gameDifficulty.ID.None)
					{
						GameDifficulty.DifficultyType value = GameDifficulty.ConvertDiffType(gameInfo.m_Diff);
						PlayerPrefs.SetInt("GameDiff", (int)value);
					}
					else
					{
						PlayerPrefs.SetInt("GameDiff", (int)gameInfo.m_DiffType);
					}
					PlayerPrefs.SetInt("PlayerCount", gameInfo.m_PlayedWith.Length);
					uiStartGame.Instance.m_FSM.SendEvent("NewGame");
				}
				else
				{
					// Other game modes are set up directly and resumed without the new-game flow.
					GameLogic.Instance.m_GameMode = gameInfo.m_GameType;
					uiStartGame.Instance.m_GameDefName = gameInfo.m_GameDefinition;
					uiStartGame.Instance.m_ActualMaxCharCount = gameInfo.m_PlayedWith.Length;
					GameFlow.Instance.SetGameModeDifficulty(gameInfo.m_DiffType);
					ResumeBrowser.RunInfo resumeData = new ResumeBrowser.RunInfo(lastSave, gameInfo, null);
					uiStartGame.Instance.OnResumeGame(resumeData);
				}
			}
		}

		public void OnLoad()
		{
			FTKInput.Instance.Close(this);
			uiStartGame.Instance.m_FSM.SendEvent("LoadGame");
		}

		public void OnJoinGame()
		{
			FTKInput.Instance.Close(this);
			// Marks an online join through the default server rather than a direct connection.
			uiStartGame.Instance.m_JoiningOnlineGame = true;
			uiStartGame.Instance.m_JoiningDirect = false;
			uiStartGame.Instance.ConnectToDefaultServer();
		}

		public void ShowLoreStore()
		{
			uiStartGame.Instance.m_LoreStore.Show();
		}

		public void OnOptionsMenu()
		{
			uiOptionsMenu.Instance.Show();
		}

		public void OnGameExit()
		{
			Application.Quit();
		}

		public void ShowLanguage()
		{
			uiStartGame.Instance.m_FSM.SendEvent("Language");
		}

		public void OnDiscord()
		{
			if (DiscordController.Instance.m_DiscordConnected)
			{
				// When the chat client is connected, every window whose title contains its name is
				// restored and brought to the front; otherwise the invite page opens.
				foreach (IntPtr window in MSWindows.FindWindowsWithText("Discord"))
				{
					MSWindows.RestoreWindow(window);
					MSWindows.SetForegroundWindow(window);
				}
			}
			else
			{
				Application.OpenURL("https://discord.gg/exampleinvite");
			}
		}

		public void OnFacebook()
		{
			Application.OpenURL("https://www.facebook.com/daltariagames");
		}

		public void OnTweeter()
		{
			Application.OpenURL("https://twitter.com/DaltaRiaGames");
		}

		/// <summary>
		/// PlayerPrefs key read in OnPreSetFocus for the new-lore marker.
		/// </summary>
		public static string NEW_LORE = "PREF_NEW_LORE";

		public Transform m_ResumeButton;

		public Text m_SteamNameText;

		public Text m_VersionText;

		public Text m_LanguageText;

		public Transform m_NewLore;

		public Transform m_Warning;
	}
}
