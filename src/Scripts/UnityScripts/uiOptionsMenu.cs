using System;
using UnityEngine;
using UnityEngine.UI;

// The options menu: the main page (resume, the settings pages, help, save and quit) over the title screen
// or the game. In a game without other online players it pauses time while anything asks it to.
public class uiOptionsMenu : MonoBehaviour, OnOffManager.ISingleton
{
	private static uiOptionsMenu gInstance;

	public static uiOptionsMenu Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = FindObjectOfType<uiOptionsMenu>();
			}
			return gInstance;
		}
	}

	public uiScreen m_MainOptions;
	public uiOptionsGame m_GameOptions;
	public uiOptionsAudio m_AudioOptions;
	public uiOptionsDisplay m_DisplayOptions;
	public uiOptionsControl m_ControlOptions;
	public LanguageScreen m_LanguageOptions;
	public Button m_SaveAndQuitButton;
	public float m_InGameTimeScale = 1f;

	[NonSerialized]
	public bool m_Showing;

	private int m_PauseCount;
	private float m_TimeScaleBeforePause = 1f;
	private bool m_PausedByMenu;

	public bool IsPaused
	{
		get { return m_PauseCount > 0 && CanPause(); }
	}

	public float InGameTimeScale
	{
		get { return m_InGameTimeScale; }
	}

	public void InitializeSingleton()
	{
		gInstance = this;
		m_MainOptions.m_Cancel = OnResume;
		m_MainOptions.gameObject.SetActive(false);
		m_GameOptions.gameObject.SetActive(false);
		m_AudioOptions.gameObject.SetActive(false);
		m_DisplayOptions.gameObject.SetActive(false);
		m_ControlOptions.gameObject.SetActive(false);
		m_LanguageOptions.gameObject.SetActive(false);
	}

	private bool CanPause()
	{
		return GameLogic.Instance == null || GameLogic.Instance.m_GameMode != GameLogic.GameMode.Multiplayer;
	}

	public void PauseGame(bool pause)
	{
		if (pause)
		{
			if (m_PauseCount == 0 && CanPause())
			{
				m_TimeScaleBeforePause = Time.timeScale;
				Time.timeScale = 0f;
			}
			m_PauseCount++;
		}
		else if (m_PauseCount > 0)
		{
			m_PauseCount--;
			if (m_PauseCount == 0 && CanPause())
			{
				Time.timeScale = m_TimeScaleBeforePause;
			}
		}
	}

	public void Show()
	{
		if (m_Showing)
		{
			return;
		}
		m_Showing = true;
		gameObject.SetActive(true);
		bool inGame = uiStartGame.Instance && uiStartGame.Instance.m_GameStarted;
		m_PausedByMenu = inGame;
		if (inGame)
		{
			PauseGame(true);
		}
		m_SaveAndQuitButton.gameObject.SetActive(inGame && GameLogic.Instance.IsMasterClient);
		FTKInput.Instance.SetFocus(m_MainOptions, null, true, OnMainOptionsClosed);
	}

	private void OnMainOptionsClosed()
	{
		m_Showing = false;
		if (m_PausedByMenu)
		{
			m_PausedByMenu = false;
			PauseGame(false);
		}
	}

	public void OnResume()
	{
		FTKInput.Instance.Close(m_MainOptions);
	}

	private void ShowPage(FTKInputFocus _page)
	{
		FTKInput.Instance.SetFocus(_page, null, true);
	}

	public void OnGameOptions()
	{
		ShowPage(m_GameOptions);
	}

	public void OnAudioOptions()
	{
		ShowPage(m_AudioOptions);
	}

	public void OnDisplayOptions()
	{
		ShowPage(m_DisplayOptions);
	}

	public void OnControlOptions()
	{
		m_ControlOptions.gameObject.SetActive(true);
		m_ControlOptions.Show();
		ShowPage(m_ControlOptions);
	}

	public void OnLanguageOptions()
	{
		ShowPage(m_LanguageOptions);
	}

	public void OnHelp()
	{
		FTKHelp.Encyclopedia.Instance.Show();
	}

	public void OnSaveAndQuit()
	{
		FTKInput.Instance.Close(m_MainOptions);
		GameLogic.Instance.SaveAndQuit();
	}

	public void OnQuitGame()
	{
		Application.Quit();
	}
}
