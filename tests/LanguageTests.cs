using System;
using System.IO;
using System.Linq;
using FTKPlayer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Language choice: the texts come from the Google2u tables in the chosen language; the choice is kept in PlayerPrefs.
public class LanguageTests
{
	static readonly string s_Home = Path.Combine(Path.GetTempPath(), "ftk-language-" + Guid.NewGuid().ToString("N"));

	public LanguageTests()
	{
		Environment.SetEnvironmentVariable("FTK_HOME", s_Home);
	}

	static string Text(string path) { return Start.Find(path).GetComponent<Text>().text; }

	[Fact]
	public void TextsComeInTheChosenLanguageAndTheChoiceIsKept()
	{
		Start.Boot();
		Assert.Equal("Language", Text("m_MainScreen/m_LanguageText"));

		Start.Click("m_MainScreen/Options");
		Start.Click("MainOptions/Language");
		Start.Click("LanguageOptions/fr");
		// The game reloads its scene and greets again; the greeting's continue leads (through the FSM graph) to the start page.
		Start.Frames(1);
		Assert.Same(uiStartGame.Instance.m_PrepareToDie, uiScreen.gCurrent);
		Assert.Equal("Cliquez Continuer", uiStartGame.Instance.m_PrepareToDie.GetComponentInChildren<Text>().text);
		Start.Call("uiStartGame.OnPrepareToDie");
		Start.Frames(1);
		Assert.Contains(uiStartGame.Instance.m_FSM.Fsm.SentEvents, e => e.EventName == "NewGameLoadScene");
		Start.Call("uiStartGame.ShowStartPage");
		Assert.True(Start.MainMenuUp());
		Assert.Equal("Langue", Text("m_MainScreen/m_LanguageText"));
		Start.Click("m_MainScreen/Options");
		Start.Click("MainOptions/Display");
		Assert.Equal("Chaque image", Start.Find("m_VSyncDropDown").GetComponent<Dropdown>().captionText.text);
		Assert.Equal("_fr", PlayerPrefs.GetString("Language"));
		Assert.Empty(Start.Errors);

		Start.Boot();
		Assert.Equal(FTKHub.LanguageCode._fr, FTKHub.Instance.m_Language);
		Assert.Equal("Langue", Text("m_MainScreen/m_LanguageText"));
		// The adventure's story too (its story texts).
		Start.Click("m_MainScreen/NewGame");
		Start.Call("uiStartGame.ShowGameConfig");
		Assert.Equal("La chute de Fahrul", Start.Run("call GameDefinition.GetIntroTitle").Trim());
		Assert.Empty(Start.Errors);
	}

	[Fact]
	public void TextsMissingInTheChosenLanguageComeInEnglish()
	{
		Start.Boot();
		PlayerPrefs.SetString("Language", "_it");
		Start.Boot();
		Assert.Equal(FTKHub.LanguageCode._it, FTKHub.Instance.m_Language);
		Assert.Equal("Language", Text("m_MainScreen/m_LanguageText"));
		Assert.Empty(Start.Errors);
	}
}
