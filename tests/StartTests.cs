using System;
using System.IO;
using FTKPlayer;
using UnityEngine;
using Xunit;

// The start boots the first scene to the main menu: version, player name, resume offered when a save exists.
public class StartTests
{
	static readonly string s_Home = Path.Combine(Path.GetTempPath(), "ftk-start-" + Guid.NewGuid().ToString("N"));

	public StartTests()
	{
		Environment.SetEnvironmentVariable("FTK_HOME", s_Home);
	}

	static bool ResumeOffered()
	{
		return uiStartGame.Instance.m_MainScreen.m_ResumeButton.gameObject.activeInHierarchy;
	}

	[Fact]
	public void BootsToTheMainMenuAndOffersResumeWhenASaveExists()
	{
		Start.Boot();
		Assert.True(Start.MainMenuUp());
		Assert.Empty(Start.Errors);
		StartGameFE.MainScreen main = uiStartGame.Instance.m_MainScreen;
		Assert.Equal("For The King v1.4.0 ", main.m_VersionText.text);
		Assert.Equal(FTKVersion.Instance.GetVersionFull(), main.m_VersionText.text);
		Assert.Equal(PublishPlatform.Instance.GetPersonaName(), main.m_SteamNameText.text);
		Assert.False(ResumeOffered());

		// A save as the game writes it: named by uiStartGame, its game info compressed, remembered as the last save.
		uiStartGame.Instance.GenerateResumeFilename();
		string file = uiStartGame.Instance.GetResumeFilename();
		GameSerialize gs = new GameSerialize();
		gs.m_GameInfo = new GameSerialize.GameInfo();
		gs.m_GameInfo.m_Version = FTKVersion.Instance.GetVersion();
		gs.m_GameInfo.m_GameDefinition = GameDefinition.Instance.name;
		gs.m_GameInfo.m_Diff = GridEditor.FTK_gameDifficulty.ID.None;
		gs.m_GameInfo.m_Rules2 = new GameFlow.Rules2(new GameFlow.Rules());
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllBytes(file, GameSerialize.Compress(FullInspector.SerializationHelpers.SerializeToContent<GameSerialize, FullInspector.FullSerializerSerializer>(gs)));
		PlayerPrefs.SetString("LastSave", file);

		Start.Boot();
		Assert.True(Start.MainMenuUp());
		Assert.Empty(Start.Errors);
		Assert.True(ResumeOffered());
		Assert.Equal(PublishPlatform.Instance.GetPersonaName(), uiStartGame.Instance.m_MainScreen.m_SteamNameText.text);

		Start.Click("m_MainScreen/Options");
		Assert.True(uiOptionsMenu.Instance.m_MainOptions.gameObject.activeInHierarchy);
		Assert.Empty(Start.Errors);
	}
}
