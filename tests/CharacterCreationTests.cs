using System;
using System.IO;
using FTKPlayer;
using GridEditor;
using UnityEngine.UI;
using Xunit;

// Character creation: up to three heroes, each with a name, a class and an outfit (skin, armor, helmet, backpack); kept for the next game.
public class CharacterCreationTests
{
	static readonly string s_Home = Path.Combine(Path.GetTempPath(), "ftk-characters-" + Guid.NewGuid().ToString("N"));
	const string Hero = "CreatePlayerUI 0/";

	public CharacterCreationTests()
	{
		Environment.SetEnvironmentVariable("FTK_HOME", s_Home);
	}

	static string Text(string path) { return Start.Find(path).GetComponent<Text>().text; }

	[Fact]
	public void HeroesAreCreatedWithNameClassAndOutfit()
	{
		Start.Boot();
		Play.ToCharacterCreation();
		Assert.Equal(3, uiStartGame.Instance.m_CreateUIs.Count);
		Assert.Equal("Player 1", Text(Hero + "m_PlayerInfoRoot/m_PlayerNameInput/m_ButtonText"));
		Assert.Equal("Blacksmith", Text(Hero + "m_PlayerInfoRoot/m_PlayerClass"));
		Assert.Equal("Hunter", Text("CreatePlayerUI 1/m_PlayerInfoRoot/m_PlayerClass"));

		// The name typed after a click on it: the field keeps the focus until the name is taken.
		Start.Click(Hero + "m_PlayerInfoRoot/m_PlayerNameInput/m_TextButton");
		Start.Frames(2);
		Assert.True(uiStartGame.Instance.m_CreateUIs[0].m_PlayerNameInput.m_InputField.isFocused);
		Start.Set(Hero + "m_PlayerInfoRoot/m_PlayerNameInput", "Ada");
		Start.Click(Hero + "m_PlayerInfoRoot/m_ClassButtons0");
		Assert.Equal("Hunter", Text(Hero + "m_PlayerInfoRoot/m_PlayerClass"));
		Start.Click(Hero + "m_PlayerInfoRoot/CustomizeButton");
		Start.Click(Hero + "m_CustomizeRoot/m_HelmetButtons1");
		Assert.Equal("None", Text(Hero + "m_CustomizeRoot/m_HelmetText"));
		Start.Click(Hero + "m_CustomizeRoot/m_ArmorButtons0");
		Start.Click(Hero + "m_CustomizeRoot/m_HelmetButtons0");
		Start.Click(Hero + "m_CustomizeRoot/m_HelmetButtons0");
		Start.Click(Hero + "m_CustomizeRoot/m_BackPackButtons0");
		Start.Click(Hero + "m_CustomizeRoot/m_SkinButtons0");
		Assert.Equal("Cultist Robes", Text(Hero + "m_CustomizeRoot/m_ArmorText"));
		Assert.Equal("Bucket", Text(Hero + "m_CustomizeRoot/m_HelmetText"));
		Assert.Equal("Merchant Pack", Text(Hero + "m_CustomizeRoot/m_BackpackText"));
		Assert.Equal("Undead", Text(Hero + "m_CustomizeRoot/m_SkinText"));
		Start.Click(Hero + "m_CustomizeRoot/m_ButtonMainColor");
		Start.Click(Hero + "m_ImageColorMain/PalettePrefab(Clone)/m_SwatchRoot/m_SwatchPrefab(Clone)#2");
		Start.Click(Hero + "m_CustomizeRoot/m_CustomizeBackButton");
		// The second hero's name, by its button after the first's.
		Start.Click("CreatePlayerUI 1/m_PlayerInfoRoot/m_PlayerNameInput/m_TextButton");
		Start.Frames(2);
		Assert.True(uiStartGame.Instance.m_CreateUIs[1].m_PlayerNameInput.m_InputField.isFocused);
		Start.Set("CreatePlayerUI 1/m_PlayerInfoRoot/m_PlayerNameInput", "Bo");

		// Two heroes: the last one is removed.
		Start.Click("CreatePlayerUI 2/m_RemoveButton");
		Assert.Equal(2, uiStartGame.Instance.m_CreateUIs.Count);
		Play.EnterFahrul();

		Assert.Equal(2, FTKHub.Instance.m_CharacterOverworlds.Count);
		CharacterOverworld ada = FTKHub.Instance.m_CharacterOverworlds.Find(c => c.m_FTKPlayerID.TurnIndex == 0);
		Assert.Equal("Ada", ada.m_CharacterStats.m_CharacterName);
		Assert.Equal("Bo", FTKHub.Instance.m_CharacterOverworlds.Find(c => c.m_FTKPlayerID.TurnIndex == 1).m_CharacterStats.m_CharacterName);
		Assert.Equal(FTK_playerGameStart.ID.hunter, ada.m_CharacterStats.m_CharacterClass);
		Assert.Equal(FTK_playerGameStart.SkinType.Undead, ada.m_SkinType);
		Assert.Equal(FTK_customizeArmor.ID.cultist, ada.m_CustomOutfit.m_ArmorID);
		Assert.Equal(FTK_customizeHelmet.ID.helmetBucket, ada.m_CustomOutfit.m_HelmetID);
		Assert.Equal(FTK_customizeBackpack.ID.backpackMerchant, ada.m_CustomOutfit.m_BackpackID);
		Assert.Equal(uiStartGame.Instance.m_CreateUIs[0].m_MainColorArray[1], ada.m_CharacterStats.m_ColorMain);
		Assert.Empty(Start.Errors);

		// The next game starts from the same hero.
		Start.Boot();
		Play.ToCharacterCreation();
		Assert.Equal("Ada", Text(Hero + "m_PlayerInfoRoot/m_PlayerNameInput/m_ButtonText"));
		Assert.Equal("Hunter", Text(Hero + "m_PlayerInfoRoot/m_PlayerClass"));
		Assert.Equal("Cultist Robes", Text(Hero + "m_CustomizeRoot/m_ArmorText"));
		Assert.Empty(Start.Errors);
	}
}
