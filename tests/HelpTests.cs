using System;
using System.IO;
using System.Linq;
using FTKPlayer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Help: the encyclopedia (options, Help), credits, tutorial, overworld help, did-you-know tips.
public class HelpTests
{
	static readonly string s_Home = Path.Combine(Path.GetTempPath(), "ftk-help-" + Guid.NewGuid().ToString("N"));

	public HelpTests()
	{
		Environment.SetEnvironmentVariable("FTK_HOME", s_Home);
	}

	static string[] Shown(string path, string name = null)
	{
		return Start.Find(path).GetComponentsInChildren<Text>().Where(t => name == null || t.name == name).Select(t => t.text).ToArray();
	}

	// As Play.EnterFahrul, answering yes when the first game asks for the tutorial.
	static void EnterFahrulWithTutorial()
	{
		Start.Click("GUIStart/uiStartGame/m_CreateCharacterRoot/StartButton");
		Start.Frames(30);
		Start.Click("GUIStart/uiStartGame/m_StoryIntroCycle/m_Button");
		Start.Frames(30);
		Start.Call("uiStartGame.StartGame");
		Start.Frames(60);
		Start.Call("GameLogic.InitializeGame", "false");
		Start.Call("GameFlowMC.SyncBoardFirst");
		Assert.Equal("Tutorial", uiSystemDialog.Instance.m_TitleText.text);
		Start.Click("GUIStart/uiSystemDialog/m_DialogRoot/m_Button1");
		Start.Frames(60);
	}

	[Fact]
	public void HelpIsShownFromTheMenuAndInTheGame()
	{
		// A map whose first dungeon the camera shows whole (on some maps it sits past the screen's edge, where no hex is pointed).
		UnityEngine.Random.InitState(1);
		Start.Boot();
		Start.Click("m_MainScreen/Options");
		Start.Click("MainOptions/Help");
		Assert.Equal(new[] { "Health", "Chaos", "End Turn", "Town", "Dungeon", "Sanctum" }, Shown("Encyclopedia/Contents", "ContentName"));
		Assert.Equal(new[] { "Health: when it reaches zero, the hero falls." }, Shown("Encyclopedia/Pages", "PageText"));
		Start.Click("Contents/FirstButton(Clone)#1");
		Assert.Equal(new[] { "When chaos fills, the land falls to ruin." }, Shown("Encyclopedia/Pages", "PageText"));
		Start.Click("Encyclopedia/Back");
		Assert.False(FTKHelp.Encyclopedia.Instance.gameObject.activeSelf);
		Assert.True(uiOptionsMenu.Instance.m_MainOptions.gameObject.activeInHierarchy);

		// The credits (shown as the credits button's FSM state would): headings from the text tables, names from their files;
		// they scroll up and close at the end.
		Start.Call("FTKHelp.CreditScreen.Show");
		FTKHelp.CreditScreen credits = FTKHelp.CreditScreen.Instance;
		Assert.Equal(new[] { "Created by", "IronOak Games\n\n", "Published by", "Curve Digital\n\n" },
			credits.m_ContentRoot.GetComponentsInChildren<Text>().Select(t => t.text));
		for (int i = 0; i < 50 && credits.gameObject.activeSelf; i++)
			Start.Frames(10);
		Assert.False(credits.gameObject.activeSelf);

		// A did-you-know tip while the heroes are made.
		Start.Call("uiOptionsMenu.OnResume");
		Play.ToCharacterCreation();
		Assert.Contains(uiStartGame.Instance.m_CreateCharacterRoot.m_DidyYouKnow.m_Text.text,
			Enum.GetValues(typeof(Google2u.TextDidYouKnow.rowIds)).Cast<Enum>().Select(id => FTKHub.Localized<Google2u.TextDidYouKnow>(id)));

		// The first game asks for the tutorial: yes; its flashers show one at a time, each once.
		EnterFahrulWithTutorial();
		Assert.Equal(1, PlayerPrefs.GetInt("ShowTutorial"));
		FTKHelp.FTKTutorial tutorial = FTKHelp.FTKTutorial.Instance;
		FTKHelp.FTKTutorial.Type shown = tutorial.m_CurrentFlasherType;
		Assert.NotEqual(FTKHelp.FTKTutorial.Type.None, shown);
		Assert.Equal(FTKHub.Localized<Google2u.TextInfo>(tutorial.m_CurrentFlasher.m_Text.GetComponent<FTKLocalizationUI>().m_StringID), tutorial.m_CurrentFlasher.m_Text.text);
		Start.Click(Start.PathOf(tutorial.m_CurrentFlasher.m_CloseButton.transform));
		Start.Frames(1);
		Assert.NotEqual(shown, tutorial.m_CurrentFlasherType);
		Assert.Contains(shown.ToString(), File.ReadAllText(Path.Combine(s_Home, "save", "tutorial.bin")));
		while (tutorial.m_CurrentFlasher != null)
			Start.Call("FTKHelp.FTKTutorial.CloseCurrentTutorial");

		// The overworld help (the HUD's help button).
		Start.Call("uiOverworldHelp.Show");
		Start.Frames(30);
		Assert.Equal(new[] { "Pan Up", "Zoom In", "Center Camera", "End Turn", "Inventory" }, Shown("FTKUI/OverworldHelp"));
		Start.Call("uiOverworldHelp.Hide");
		Start.Frames(30);
		Assert.False(Start.Find("FTKUI/OverworldHelp").activeSelf);
		// Shown again while the hide still fades it out (the button pressed twice quickly): the hide's end must not put the panel
		// away under the new show; it fades in whole, and hides again after.
		Start.Call("uiOverworldHelp.Show");
		Start.Frames(30);
		Start.Call("uiOverworldHelp.Hide");
		Start.Frames(2);
		Start.Call("uiOverworldHelp.Show");
		Start.Frames(30);
		Assert.True(Start.Find("FTKUI/OverworldHelp").activeSelf);
		Assert.Equal(1f, Start.Find("FTKUI/OverworldHelp").GetComponent<CanvasGroup>().alpha);
		Start.Call("uiOverworldHelp.Hide");
		Start.Frames(30);
		Assert.False(Start.Find("FTKUI/OverworldHelp").activeSelf);

		// A place's More Info (the mouse on its hex, the More Info key): its page of the encyclopedia.
		HexLand dungeon = GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Dungeon)[0].m_HexLand;
		Play.Roll();
		Play.Track();
		Start.Run("call RtsCamera.JumpTo " + Play.Q(dungeon) + " false");
		Play.ClickHex(dungeon);
		Start.Run("call UnityEngine.Input.PressKey Tab");
		Start.Frames(3);
		Assert.Equal(new[] { "Dungeons: rooms of enemies, traps and treasure, cleared one after another." }, Shown("Encyclopedia/Pages", "PageText"));
		Start.Click("Encyclopedia/Back");

		// Later rounds bring one flasher each (their spacing): the turn start, the timeline, the focus, then the map movement as
		// a hero moves, its title and text from the table.
		Action closeAll = () => { while (tutorial.m_CurrentFlasher != null) Start.Call("FTKHelp.FTKTutorial.CloseCurrentTutorial"); };
		for (int round = 1; round <= 5 && tutorial.m_CurrentFlasherType != FTKHelp.FTKTutorial.Type.MapMovement; round++)
		{
			closeAll();
			Play.EndTurn("DebugOptionMenu.SkipRound");
			closeAll();
			Play.Roll();
			Play.Track();
		}
		Assert.Equal(FTKHelp.FTKTutorial.Type.MapMovement, tutorial.m_CurrentFlasherType);
		Assert.Equal(new[] { "Moving", "Click a hex within reach to walk there: each step spends one movement point." },
			Shown("FTKUI/SystemCanvas/TutorialMapMovement").Take(2));

		// The next round the hero stands on a sanctum at the start of her turn: its place menu zooms in, and the Sanctum flasher shows.
		closeAll();
		Play.EndTurn("DebugOptionMenu.SkipRound");
		closeAll();
		Play.Roll();
		CharacterOverworld cow = Play.CurrentHero;
		Start.Run("call " + Play.Q(cow, "CharacterOverworld.SnapTo") + " " + Play.Q(GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Sanctum)[0].m_HexLand) + " false true");
		Start.Run("call " + Play.Q(cow, "CharacterOverworld.OnEncounterLocation") + " " + Play.Q(cow.m_TurnEngage, "Continue"));
		Start.Frames(30);
		Assert.Equal(FTKHelp.FTKTutorial.Type.Sanctum, tutorial.m_CurrentFlasherType);
		Assert.Empty(Start.Errors);
	}
}
