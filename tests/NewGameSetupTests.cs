using System;
using System.IO;
using FTKPlayer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// New game setup: the adventure (game definition), difficulty, house rules and game type; the choices are kept in PlayerPrefs.
public class NewGameSetupTests
{
	static readonly string s_Home = Path.Combine(Path.GetTempPath(), "ftk-newgame-" + Guid.NewGuid().ToString("N"));
	const string Config = "GUIStart/uiStartGame/m_GameConfig";

	public NewGameSetupTests()
	{
		Environment.SetEnvironmentVariable("FTK_HOME", s_Home);
	}

	static string Text(string path) { return Start.Find(path).GetComponent<Text>().text; }

	static void OpenSetup()
	{
		Start.Click("m_MainScreen/NewGame");
		Start.Call("uiStartGame.ShowGameConfig");
	}

	[Fact]
	public void NewGameSetupOffersTheAdventureDifficultyAndHouseRules()
	{
		Start.Boot();
		OpenSetup();
		Assert.Equal("For The King", Text(Config + "/GameDefRoot/GameDefButtonPrefab/m_GameDefNameText"));
		Assert.Equal("Defeat the cult of Vexor and save Fahrul.", Text(Config + "/m_GameDefInfo1Text"));
		Assert.Equal(GameDefinition.KILLVEXOR, uiStartGame.Instance.m_GameDefName);
		Assert.Equal("Easy", Text(Config + "/m_Difficulty/m_CaptionText"));
		Assert.Equal("Solo", Text(Config + "/m_GameType/m_CaptionText"));
		Assert.Equal(3, uiStartGame.Instance.m_ActualMaxCharCount);

		Start.Set(Config + "/m_Difficulty", "Hard");
		Assert.Equal(GameDifficulty.DifficultyType.Hard, GameFlow.Instance.m_GameDifficultyType);
		Assert.Contains("Life pool: 3", Text(Config + "/m_GameDiffDynamicText"));

		// House rules: a bigger life pool makes the game easier (less lore).
		Start.Click(Config + "/m_HouseRuleButton");
		Start.Set("m_HouseRule/m_DefaultSlider(Clone)/m_Slider#2", "6");
		Assert.Equal("6", Text("m_HouseRule/m_DefaultSlider(Clone)/m_ValueText#2"));
		Start.Click("GUIStart/uiStartGame/m_HouseRule/m_BackBtn");
		Assert.Equal(6, GameFlow.Instance.m_Rules.m_StartLifePool);
		Assert.Contains("Life pool: 6", Text(Config + "/m_GameDiffDynamicText"));
		Assert.Contains("Lore payout: 50%", Text(Config + "/m_GameDiffDynamicText"));

		Start.Set(Config + "/m_GameType", "Online Co-op");
		Assert.Equal(GameLogic.GameMode.Multiplayer, GameLogic.Instance.m_GameMode);
		Start.Set(Config + "/m_GameType", "Solo");
		Assert.Empty(Start.Errors);

		// Kept: the next start offers the same adventure and difficulty.
		Start.Boot();
		OpenSetup();
		Assert.Equal("Hard", Text(Config + "/m_Difficulty/m_CaptionText"));
		Assert.Equal(GameDefinition.KILLVEXOR, PlayerPrefs.GetString("GameDef"));
		Assert.Equal("Solo", Text(Config + "/m_GameType/m_CaptionText"));
		Assert.Empty(Start.Errors);
	}
}
