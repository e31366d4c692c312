using System;
using System.IO;
using System.Linq;
using FTKPlayer;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Options: audio volumes, display and quality settings, control remapping; kept (PlayerPrefs, save/custominput.bin) and read back on the next boot.
public class OptionsTests
{
	static readonly string s_Home = Path.Combine(Path.GetTempPath(), "ftk-options-" + Guid.NewGuid().ToString("N"));

	public OptionsTests()
	{
		Environment.SetEnvironmentVariable("FTK_HOME", s_Home);
	}

	static T Get<T>(string path) where T : Component { return Start.Find(path).GetComponent<T>(); }

	static void OpenPage(string button)
	{
		Start.Click("m_MainScreen/Options");
		Start.Click("MainOptions/" + button);
	}

	[Fact]
	public void OptionsAreKeptInPlayerPrefs()
	{
		Start.Boot();
		OpenPage("Audio");
		Start.Set("m_AudioOptions/m_MusicVolume", "40");
		Start.Set("m_AudioOptions/m_FXVolume", "70");
		Start.Call("uiOptionsAudio.Close");
		Start.Click("MainOptions/Display");
		Assert.Equal("High", Get<Dropdown>("m_GFXSettingDropDown").captionText.text);
		Assert.True(Get<Toggle>("m_DOFToggle").isOn);
		Start.Set("m_GFXSettingDropDown", "Low");
		Assert.False(Get<Toggle>("m_DOFToggle").isOn);
		Start.Set("m_WindowedMode", "true");
		Start.Set("m_VSyncDropDown", "0");
		Start.Click("m_DisplayOptions/m_BackButton");
		Start.Click("MainOptions/Controls");
		// "End Turn" (the second entry): its first key button, then the new key.
		Start.Click("RemapEntryPrefab(Clone)/m_KeyButtons0#2");
		Start.Frames(1);
		Input.PressKey(KeyCode.K);
		Start.Frames(3);
		Assert.Equal("K", Get<Text>("RemapEntryPrefab(Clone)/m_KeyButtons0/m_Text#2").text);
		Assert.Empty(Start.Errors);

		Start.Boot();
		Assert.Equal(40f, AudioManager.Instance.m_MusicVolume);
		Assert.Equal(70f, AudioManager.Instance.m_FXVolume);
		OpenPage("Audio");
		Assert.Equal(40f, Get<Slider>("m_AudioOptions/m_MusicVolume").value);
		Start.Call("uiOptionsAudio.Close");
		Start.Click("MainOptions/Display");
		Assert.Equal("Low", Get<Dropdown>("m_GFXSettingDropDown").captionText.text);
		Assert.Equal("low", GridEditor.FTK_hwSettingDB.m_CurrentSetting.m_ID);
		Assert.True(Get<Toggle>("m_WindowedMode").isOn);
		Assert.False(Screen.fullScreen);
		Assert.Equal(0, QualitySettings.vSyncCount);
		Start.Click("m_DisplayOptions/m_BackButton");
		Start.Click("MainOptions/Controls");
		Assert.Equal("End Turn", Get<Text>("RemapEntryPrefab(Clone)/m_DisplayName#2").text);
		Assert.Equal("K", Get<Text>("RemapEntryPrefab(Clone)/m_KeyButtons0/m_Text#2").text);
		Assert.Equal(KeyCode.K, FTKInput.Instance.GetRemapKeyInfo("EndTurn").m_PosKeys[0]);
		// The players' in-game keyboard maps end the turn on K.
		ControllerMap[] maps = ReInput.players.AllPlayers.SelectMany(p => p.controllers.maps.GetAllMaps())
			.Where(m => m.categoryId == ReInput.mapping.GetMapCategoryId("InGame") && m.controllerType == ControllerType.Keyboard).ToArray();
		Assert.NotEmpty(maps);
		Assert.All(maps, m => Assert.Equal(KeyCode.K, m.GetElementMapsWithAction("EndTurn")[0].keyCode));
		// Return on that key button clears the key: its binding is taken out of the maps (not some other one, nor left in place),
		// so K no longer ends the turn; cleared too after the next boot, where the default Space is taken out.
		Start.Click("RemapEntryPrefab(Clone)/m_KeyButtons0#2");
		Start.Frames(1);
		Input.PressKey(KeyCode.Return);
		Start.Frames(3);
		Assert.Equal("", Get<Text>("RemapEntryPrefab(Clone)/m_KeyButtons0/m_Text#2").text);
		Assert.Equal(KeyCode.None, FTKInput.Instance.GetRemapKeyInfo("EndTurn").m_PosKeys[0]);
		Assert.All(maps, m => Assert.Empty(m.GetElementMapsWithAction("EndTurn")));
		Assert.All(maps, m => Assert.Equal(KeyCode.I, m.GetElementMapsWithAction("Inventory")[0].keyCode));
		Start.Boot();
		maps = ReInput.players.AllPlayers.SelectMany(p => p.controllers.maps.GetAllMaps())
			.Where(m => m.categoryId == ReInput.mapping.GetMapCategoryId("InGame") && m.controllerType == ControllerType.Keyboard).ToArray();
		Assert.All(maps, m => Assert.Empty(m.GetElementMapsWithAction("EndTurn")));
		// A key given to it again is bound at once, though no binding of End Turn is left to change.
		OpenPage("Controls");
		Start.Click("RemapEntryPrefab(Clone)/m_KeyButtons0#2");
		Start.Frames(1);
		Input.PressKey(KeyCode.L);
		Start.Frames(3);
		Assert.All(maps, m => Assert.Equal(KeyCode.L, m.GetElementMapsWithAction("EndTurn")[0].keyCode));
		Assert.Empty(Start.Errors);
	}

	// A gamepad button pressed and let go, _times over, with the frames a menu takes to follow.
	internal static void Press(Joystick _pad, string _element, int _times = 1)
	{
		for (int i = 0; i < _times; i++)
		{
			_pad.SetButton(_element, true);
			Start.Frames(1);
			_pad.SetButton(_element, false);
			Start.Frames(3);
		}
	}

	// A gamepad (taken by the menus' system player when a menu takes the focus): the main screen's and the options' buttons walked with
	// the D-pad, A opening one, a page's control set with the pad, B leaving a page and then the options as their back buttons do;
	// then a language picked on its page with the pad, as by a click.
	[Fact]
	public void OptionsAreWalkedWithAGamepad()
	{
		Start.Boot();
		Joystick pad = ReInput.controllers.AddJoystick("Gamepad");
		Start.Click("m_MainScreen/Options");
		Start.Frames(3);
		Press(pad, "B");
		Assert.Same(uiStartGame.Instance.m_MainScreen, FTKInput.Instance.m_CurrentInputFocus);
		// Back on Options, which the mouse had selected; the D-pad walks off it and back.
		Press(pad, "DPadUp");
		Assert.Equal("LoreStore", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
		Press(pad, "DPadDown");
		Assert.Equal("Options", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
		Press(pad, "A");
		uiOptionsMenu options = uiOptionsMenu.Instance;
		Assert.Same(options.m_MainOptions, FTKInput.Instance.m_CurrentInputFocus);
		Press(pad, "DPadDown", 2);
		Assert.Equal("Audio", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
		Press(pad, "A");
		Assert.Same(options.m_AudioOptions, FTKInput.Instance.m_CurrentInputFocus);
		// The page's own first control selected, the music volume turned down two steps with the D-pad.
		Assert.Same(options.m_AudioOptions.m_MusicVolume.gameObject, UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);
		float music = AudioManager.Instance.m_MusicVolume;
		Press(pad, "DPadLeft", 2);
		Assert.Equal(music - 2, AudioManager.Instance.m_MusicVolume);
		Press(pad, "B");
		Assert.Same(options.m_MainOptions, FTKInput.Instance.m_CurrentInputFocus);
		Press(pad, "B");
		Assert.Same(uiStartGame.Instance.m_MainScreen, FTKInput.Instance.m_CurrentInputFocus);
		Assert.False(options.m_Showing);
		Assert.Empty(Start.Errors);
		// Options (still selected) again, then the Language page: its buttons walked from the first.
		Press(pad, "A");
		Press(pad, "DPadDown", 5);
		Press(pad, "A");
		Assert.Same(options.m_LanguageOptions, FTKInput.Instance.m_CurrentInputFocus);
		Assert.Equal("en", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
		Press(pad, "DPadDown");
		Assert.Equal("fr", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
		// A on French: the language changed and kept, the scene reloaded in it.
		Press(pad, "A");
		Assert.Equal(FTKHub.LanguageCode._fr, FTKHub.Instance.m_Language);
		Assert.Equal("_fr", PlayerPrefs.GetString("Language"));
		Assert.Empty(Start.Errors);
		// This home's other test boots in English.
		PlayerPrefs.DeleteKey("Language");
	}
}
