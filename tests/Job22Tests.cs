using System;
using System.IO;
using System.Linq;
using FTKPlayer;
using UnityEngine;
using Xunit;

// Sound: the game's events, volumes (RTPCs), states and switches reach the sound engine (the Wwise stand-in keeps them).
public class Job22Tests
{
	static readonly string s_Home = Path.Combine(Path.GetTempPath(), "ftk-job22-" + Guid.NewGuid().ToString("N"));

	public Job22Tests()
	{
		Environment.SetEnvironmentVariable("FTK_HOME", s_Home);
	}

	static float Rtpc(string name) { return AkSoundEngine.RTPCValues[name]; }

	static bool TitleMusic(AkPostedEvent e) { return e.eventId == AK.EVENTS.PLAY_MENU_AMB_PLAINS_LP; }

	[Fact]
	public void Job22_SoundReachesTheSoundEngine()
	{
		Start.Boot();
		Assert.Contains(AkSoundEngine.PostedEvents, e => TitleMusic(e) && e.gameObject == AudioManager.Instance.gameObject);
		Assert.Equal(100f, Rtpc("MUSIC_MASTER_VOLUME"));

		Start.Click("m_MainScreen/Options");
		Start.Click("MainOptions/Audio");
		Assert.Equal("Play_gui_main_menu_click", AkSoundEngine.PostedEvents.Last().eventName);
		Start.Set("m_AudioOptions/m_MusicVolume", "25");
		Start.Set("m_AudioOptions/m_FXVolume", "60");
		Start.Frames(1);
		Assert.Equal(25f, Rtpc("MUSIC_MASTER_VOLUME"));
		Assert.Equal(60f, Rtpc("SFX_MASTER_VOLUME"));

		// Another language reloads the scene: the sound stops, then the title music plays again at the kept volumes.
		Start.Call("uiOptionsAudio.Close");
		Start.Click("MainOptions/Language");
		int before = AkSoundEngine.PostedEvents.Count;
		AkSoundEngine.SetRTPCValue("MUSIC_MASTER_VOLUME", 0f);
		Start.Click("LanguageOptions/de");
		Start.Frames(1);
		AkPostedEvent[] after = AkSoundEngine.PostedEvents.Skip(before).ToArray();
		int stop = Array.FindIndex(after, e => e.eventName == "Stop_menu_amb_plains_lp");
		Assert.InRange(stop, 0, Array.FindIndex(after, TitleMusic));
		Assert.Contains(after, e => e.eventName == "Stop_Music");
		Assert.Equal(25f, Rtpc("MUSIC_MASTER_VOLUME"));

		// Entering Fahrul: the title music stops, the game's music starts in its first state; each hero's sound object has
		// its clothing switch; the time of day sets the ambience.
		Play.NewGame(1);
		before = Array.FindLastIndex(AkSoundEngine.PostedEvents.ToArray(), e => e.eventName == "Stop_menu_amb_plains_lp");
		Assert.True(before >= 0);
		Assert.Contains(AkSoundEngine.PostedEvents.Skip(before), e => e.eventName == "Play_Music");
		Assert.Equal("new_game_start", AkSoundEngine.GetState("Music"));
		CharacterEventListener avatar = FTKHub.Instance.m_CharacterOverworlds[0].m_Avatar;
		string cloth = Start.Run("call AK.SWITCHES.FLY_MV_HUMAN.GROUP").Trim();
		Assert.StartsWith("AK_Success\n", Start.Run("call AkSoundEngine.GetSwitch " + cloth + " \"" + Start.NameOf(avatar.m_WwiseObject) + "\""));
		Assert.True(AkSoundEngine.RTPCValues.ContainsKey("AMB_DAY_VOLUME"));

		// Each slot of the movement roll sounds a hit or a miss.
		before = AkSoundEngine.PostedEvents.Count;
		Play.Roll();
		AkPostedEvent[] roll = AkSoundEngine.PostedEvents.Skip(before).ToArray();
		Assert.Contains(roll, e => e.eventId == AK.EVENTS.PLAY_GUI_EX_SLOT_HIT || e.eventId == AK.EVENTS.PLAY_GUI_EX_SLOT_MISS);
		Assert.DoesNotContain(roll, e => e.eventId == 0);
		Assert.Empty(Start.Errors);
	}
}
