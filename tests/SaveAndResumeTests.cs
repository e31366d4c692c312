using System;
using System.IO;
using System.Linq;
using FTKPlayer;
using GridEditor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Save, resume and load: the game saves itself when a turn passes and on Save and Quit from the options; after a fresh start
// the main menu offers to resume, the load browser lists the save, and resuming brings back the heroes, their items, gold
// and whose turn it is.
public class SaveAndResumeTests
{
	static readonly string s_Home = Path.Combine(Path.GetTempPath(), "ftk-save-" + Guid.NewGuid().ToString("N"));

	public SaveAndResumeTests()
	{
		Environment.SetEnvironmentVariable("FTK_HOME", s_Home);
	}

	static string Text(string path) { return Start.Find(path).GetComponent<Text>().text; }

	[Fact]
	public void TheGameIsSavedAndResumedAfterAFreshStart()
	{
		Play.NewGame(2, "Ada");
		CharacterOverworld ada = Play.CurrentHero;
		UnityHost.RunFrame(() => { ada.m_CharacterStats.ChangeGold(7, true, true, false); ada.UnequipItem(FTK_itembase.ID.armorCloth1, true); });
		Play.Roll();
		Play.EndTurn();

		// The turn passed to the second hero: the game saved itself.
		string save = PlayerPrefs.GetString("LastSave");
		Assert.True(File.Exists(save));
		Assert.Equal(Path.Combine(s_Home, "save"), Path.GetDirectoryName(save));
		Assert.Equal("Player 2", Play.CurrentHero.m_CharacterStats.m_CharacterName);

		// Save and Quit from the options: back to the title (the FSM's NewGameLoadScene shows the start page).
		Start.Call("uiOptionsMenu.Show");
		Start.Click("GUIStart/uiOptionsMenu/MainOptions/SaveAndQuitButton");
		Start.Frames(60);
		Start.Call("uiStartGame.ShowStartPage");
		Assert.True(Start.MainMenuUp());
		Assert.Empty(Start.Errors);

		// A fresh start: Resume is offered; the load browser lists the save with its heroes.
		Start.Boot();
		Assert.True(Start.Find("GUIStart/uiStartGame/m_MainScreen/m_ResumeButton").activeInHierarchy);
		Start.Click("m_MainScreen/Load");                  // fsm event LoadGame
		Start.Call("uiStartGame.ShowResumeBrowser");
		Assert.Equal("For The King - Easy\nSolo", Text("m_ResumeRoot/ResumeEntryPrefab(Clone)/MainText"));
		Assert.Contains("Ada - Blacksmith, Level 0", Text("GUIStart/uiStartGame/m_ResumeBrowser/m_InfoText"));
		Start.Click("m_ResumeRoot/ResumeEntryPrefab(Clone)/Button");
		Start.Click("GUIStart/uiStartGame/m_ResumeBrowser/m_BackButton");
		Start.Call("uiStartGame.ShowStartPage");           // fsm event Back

		// Resume: the saved heroes at the character screen, then the game as it was.
		Start.Click("GUIStart/uiStartGame/m_MainScreen/m_ResumeButton");  // fsm event PHOTON / JOINED ROOM
		Start.Call("uiStartGame._OnJoinedRoom");           // fsm event Continue
		Start.Call("uiStartGame.SyncStats");               // fsm event Continue
		Start.Call("uiStartGame.ShowCreateCharacterMC");
		Start.Frames(60);
		Assert.Equal("Ada", Text("CreatePlayerUI 0/m_PlayerInfoRoot/m_PlayerNameInput/m_ButtonText"));
		SerializeGO.Instance.m_YieldTime = -1f;            // a frame for each place restored, as on a big map
		Start.Click("GUIStart/uiStartGame/m_CreateCharacterRoot/StartButton");
		int frames = 0;
		for (; frames < 120 && uiStartGame.Instance.gameObject.activeSelf; frames++)   // fsm event GameFlowMC ContinueGame
			Start.Frames(1);
		Assert.Equal(1, GameLogic.Instance.m_ClientsReady["DeserializeFinalSync"]);   // the game entered once the places are restored
		Start.Frames(120 - frames);
		Start.Call("GameLogic.InitializeGame", "true");
		Start.Call("GameFlowMC.SyncBoardFirst");
		Start.Frames(60);

		ada = FTKHub.Instance.m_CharacterOverworlds.First(c => c.m_CharacterStats.m_CharacterName == "Ada");
		Assert.Equal(2, FTKHub.Instance.m_CharacterOverworlds.Count);
		Assert.Equal(27, ada.m_CharacterStats.m_Gold);
		Assert.Equal(1, ada.m_PlayerInventory.m_ContainerBackpack.GetItemCount(FTK_itembase.ID.armorCloth1, null));
		Assert.Empty(ada.m_PlayerInventory.m_ContainerBody.m_CountDictionary);
		Assert.Equal(FTK_itembase.ID.bluntSmithHammer, ada.m_WeaponID);
		Assert.Equal("Player 2", Play.CurrentHero.m_CharacterStats.m_CharacterName);
		Assert.True(Play.CurrentHero.m_CharacterStats.m_IsMyTurn);
		Assert.Equal("27", Text("PlayerHudPrefab(Clone)/m_GoldValueDisplay#1"));
		Assert.Empty(Start.Errors);
	}
}
