using System;
using System.IO;
using System.Linq;
using FTKPlayer;
using GridEditor;
using UnityEngine;
using Xunit;

// FTK Maker (its own scene, data/scenes/FTKMaker.json): a new project, its game definition (its lists too) and story events edited,
// saved and opened again, published to the Steam Workshop (the Steamworks stand-in's, under FTK_HOME) with a title, description
// and preview image, and listed again; a new project saved in the game's mods folder and the published one offered on New Game,
// the new one, with a text intro, played to its first turn.
public class FtkMakerTests
{
	static readonly string s_Home = Path.Combine(Path.GetTempPath(), "ftk-maker-" + Guid.NewGuid().ToString("N"));

	public FtkMakerTests()
	{
		Environment.SetEnvironmentVariable("FTK_HOME", s_Home);
	}

	static FTKDataUIInput Field(string name)
	{
		return FTKMaker.Instance.m_GameDefTabRoot.GetComponentsInChildren<FTKDataUIInput>(true).First(f => f.m_FieldName == name);
	}

	static FTKDataUIListBase List(string name)
	{
		return FTKMaker.Instance.m_GameDefTabRoot.GetComponentsInChildren<FTKDataUIListBase>(true).First(f => f.m_FieldName == name);
	}

	static void ChooseFolder(string path)
	{
		Start.Set("m_FolderDialog(Clone)/pathInput", path);
		Start.Click("m_FolderDialog(Clone)/buttonsContainer/Select");
	}

	[Fact]
	public void AProjectIsMadeEditedSavedAndOpened()
	{
		Start.Boot();
		int bootErrors = Start.Errors.Count;
		Start.Call("SceneManager.LoadScene", "FTKMaker");
		Start.Frames(2);
		string projects = Path.Combine(s_Home, "projects"), project = Path.Combine(projects, "KrakenHunt");
		Directory.CreateDirectory(projects);
		Start.Click("m_ButtonNew");
		ChooseFolder(projects);
		Start.Set("m_NewProjectDialog(Clone)/m_InputField", "KrakenHunt");
		Start.Click("m_NewProjectDialog(Clone)/buttonsContainer/Create");
		Start.Frames(2);
		Assert.Equal("KrakenHunt", FTKMaker.Instance.m_ProjectName.text);
		Assert.True(File.Exists(Path.Combine(project, "GameDefinition.ftk")));

		Assert.Equal("Display Name", Start.Find("m_Content/m_InputPrefab(Clone)/m_Label#1").GetComponent<UnityEngine.UI.Text>().text);
		Start.Set(Start.PathOf(Field("m_DisplayName").m_ComboBox.transform) + "#1", "Kraken Hunt");
		// User mod texts, keyed by name: two entries' names emptied in turn. The name field refuses a name another entry has, but
		// not the empty one, so the second rename must be refused by the list itself, not make the dictionary again with "" twice
		// (that threw and lost every entry after the first).
		GameDefinition made = FTKMaker.Instance.m_GameDefinitionGO.GetComponent<GameDefinition>();
		Start.Click("GameDefTabs/buttonsContainer/UserText");
		FTKDataUIListBase texts = List("m_UserModTexts");
		foreach (string name in new[] { "Intro", "Hint", "Outro" })
		{
			Start.Set(Start.NameOf(texts.m_EnumCombo.gameObject), name);
			Start.Click(Start.NameOf(texts.m_AddButton.gameObject));
		}
		Start.Frames(1);    // the new list items bind to their entries in their Start
		FTKDataUIInput[] names = texts.m_ListView.Container.GetComponentsInChildren<FTKDataUIInput>();
		for (int i = 0; i < 2; i++)
		{
			Start.Click(Start.NameOf(names[i].m_SelectButton.gameObject));
			Start.Set(Start.NameOf(names[i].m_ComboBox.gameObject), "");
		}
		Assert.Equal(new[] { "", "Hint", "Outro" }, made.m_UserModTexts.Keys);
		Assert.All(made.m_UserModTexts.Values, Assert.NotNull);
		// Town overrides, keyed by an enum: the entry added with the add button holds the properties the maker made for it, not null.
		Start.Click("GameDefTabs/buttonsContainer/Economy");
		FTKDataUIListBase towns = List("m_TownOverride");
		Start.Set(Start.NameOf(towns.m_EnumCombo.gameObject), "PlainsTown01");
		Start.Click(Start.NameOf(towns.m_AddButton.gameObject));
		Assert.IsType<TownProperties>(made.m_TownOverride[FTK_townStats.ID.PlainsTown01]);
		Start.Click("GameStages/m_ListView/Container/ListItemPrefab(Clone)/m_InputFieldPrefab(Clone)/m_SelectButton");
		Start.Set("StoryEvents/m_ComboBox", "Quest1");
		Start.Click("StoryEvents/m_AddButton");
		Start.Click("m_ChooseTypeDialog(Clone)/buttonsContainer/StoryQuest");
		Start.Frames(2);
		Start.Click("m_ButtonSave");
		string saved = File.ReadAllText(Path.Combine(project, "GameDefinition.ftk"));
		Assert.Contains("Kraken Hunt", saved);
		Assert.Contains("Quest1", saved);

		Start.Click("m_ButtonOpen");
		ChooseFolder(project);
		Start.Frames(2);
		Assert.Equal("Kraken Hunt", Field("m_DisplayName").m_ComboBox.InputValue);
		GameDefinition def = FTKMaker.Instance.m_GameDefinitionGO.GetComponent<GameDefinition>();
		Assert.Equal("Quest1", def.transform.GetChild(0).GetChild(1).name);

		string image = Path.Combine(s_Home, "kraken.png");
		File.WriteAllBytes(image, new Texture2D(4, 4).EncodeToPNG());
		Start.Click("GameDefTabs/buttonsContainer/Image");
		Start.Click("ImageTabPanelPrefab(Clone)/BrowsePreview");
		Start.Set("m_FileDialog(Clone)/pathInput", image);
		Start.Click("m_FileDialog(Clone)/buttonsContainer/Select");
		Start.Click("m_ButtonWorkshop");
		Start.Frames(3);
		Start.Set("m_WorkshopDialog(Clone)/m_DialogRoot/m_InputPrefab(Clone)/m_ComboBox#1", "Kraken Hunt");
		Start.Set("m_WorkshopDialog(Clone)/m_DialogRoot/m_InputPrefab(Clone)/m_ComboBox#2", "Hunt the kraken.");
		Start.Frames(1);
		Start.Click("m_WorkshopDialog(Clone)/m_UploadButton");
		Start.Frames(3);
		Assert.Equal("Upload Complete", Start.Find("m_WaitDialog(Clone)/contentText").GetComponent<UnityEngine.UI.Text>().text);
		string item = Directory.GetDirectories(Path.Combine(s_Home, "steam", "workshop")).Single();
		Assert.Contains("Hunt the kraken.", File.ReadAllText(Path.Combine(item, "item.json")));
		Assert.True(File.Exists(Path.Combine(item, "content", "GameDefinition.ftk")));
		Assert.True(File.Exists(Path.Combine(item, "preview.png")));

		Start.Click("m_WaitDialog(Clone)/buttonsContainer/Close");
		Start.Click("m_WorkshopDialog(Clone)/buttonsContainer/Close");
		Start.Click("m_ButtonWorkshop");
		Start.Frames(3);
		Assert.Equal(new[] { "Kraken Hunt" }, Start.Find("m_WorkshopDialog(Clone)/m_ExistingItemsCombo").GetComponent<UIWidgets.Combobox>().ListView.DataSource);
		Assert.Equal("Tags", Start.Find("m_WorkshopDialog(Clone)/m_DialogRoot/ListPrefab(Clone)").GetComponent<UnityEngine.UI.Text>().text);
		// The item replaced: the toggle set, the item picked from the list, uploaded again.
		Start.Set("m_WorkshopDialog(Clone)/m_ReplaceToggle", "true");
		Start.Run("set \"m_WorkshopDialog(Clone)/m_ExistingItemsCombo/listView:UIWidgets.ListView.SelectedIndex\" 0");
		Start.Frames(1);
		Assert.Equal("Replace", Start.Find("m_WorkshopDialog(Clone)/m_UploadButtonText").GetComponent<UnityEngine.UI.Text>().text);
		Start.Click("m_WorkshopDialog(Clone)/m_UploadButton");
		Start.Frames(3);
		Assert.Equal("Upload Complete", Start.Find("m_WaitDialog(Clone)/contentText").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal(item, Directory.GetDirectories(Path.Combine(s_Home, "steam", "workshop")).Single());
		Start.Click("m_WaitDialog(Clone)/buttonsContainer/Close");
		Start.Click("m_WorkshopDialog(Clone)/buttonsContainer/Close");

		Start.Click("m_ButtonNew");
		ChooseFolder(Path.Combine(Application.streamingAssetsPath, "mods"));
		Start.Set("m_NewProjectDialog(Clone)/m_InputField", "Plains");
		Start.Click("m_NewProjectDialog(Clone)/buttonsContainer/Create");
		Start.Frames(2);
		Start.Set("m_Content/m_InputPrefab(Clone)/m_Toggle#2", "true");    // Has Text Intro, its title and body left as the template's
		Assert.True(Field("m_HasTextIntro").m_Toggle.isOn);
		Start.Click("GameDefTabs/buttonsContainer/Image");
		Start.Click("ImageTabPanelPrefab(Clone)/BrowseEndGame");
		Start.Set("m_FileDialog(Clone)/pathInput", image);
		Start.Click("m_FileDialog(Clone)/buttonsContainer/Select");
		Start.Click("m_ButtonSave");
		Start.Click("m_ButtonRunFTK");
		Start.Frames(30);
		Start.Call("uiStartGame.ShowStartPage");              // fsm event NewGameLoadScene
		Start.Click("m_MainScreen/NewGame");
		Start.Call("uiStartGame.ShowGameConfig");
		Assert.Equal(new[] { "For The King", "New Adventure", "Kraken Hunt" },
			Start.Find("m_GameConfig/GameDefRoot").GetComponentsInChildren<UnityEngine.UI.Text>().Where(t => t.name == "m_GameDefNameText").Select(t => t.text));
		Start.Click("GameDefButtonPrefab(Clone)#1");
		Start.Call("GameConfig.OnStartGame");
		Start.Call("uiStartGame._OnJoinedRoom");
		Start.Call("uiStartGame.SyncStats");
		Start.Call("uiStartGame.ShowCreateCharacterMC");
		Start.Frames(60);
		Start.Click("GUIStart/uiStartGame/m_CreateCharacterRoot/StartButton");
		Start.Frames(30);
		Assert.True(uiStartGame.Instance.m_StoryIntroCycle.m_Button.gameObject.activeInHierarchy);
		Play.IntoFahrul();
		Assert.Equal("New Adventure", GameDefinition.Instance.GetDisplayName());
		Assert.Equal(4, GameDefinition.Instance.m_EndGameImage.texture.width);   // the project's own end-game image
		Assert.True(Play.Roll() > 0);
		Assert.Equal(bootErrors, Start.Errors.Count);
	}
}
