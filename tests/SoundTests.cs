using System;
using System.IO;
using System.Linq;
using FTKPlayer;
using UnityEngine;
using Xunit;

// Sound: the game's events, volumes (RTPCs), states and switches reach the sound engine (the Wwise stand-in keeps them).
public class SoundTests
{
	static readonly string s_Home = Path.Combine(Path.GetTempPath(), "ftk-sound-" + Guid.NewGuid().ToString("N"));

	public SoundTests()
	{
		Environment.SetEnvironmentVariable("FTK_HOME", s_Home);
	}

	static float Rtpc(string name) { return AkSoundEngine.RTPCValues[name]; }

	static bool TitleMusic(AkPostedEvent e) { return e.eventId == AK.EVENTS.PLAY_MENU_AMB_PLAINS_LP; }

	// The switch of the group AK.SWITCHES._group that the sound engine holds for _avatar's sound object, as typed.
	static uint Switch(string _group, CharacterEventListener _avatar)
	{
		string group = Start.Run("call AK.SWITCHES." + _group + ".GROUP").Trim();
		string[] got = Start.Run("call AkSoundEngine.GetSwitch " + group + " \"" + Start.NameOf(_avatar.m_WwiseObject) + "\"").Trim().Split('\n');
		Assert.Equal("AK_Success", got[0]);
		return uint.Parse(got[1].Substring("switchState: ".Length));
	}

	static uint[] Ids(Type _switches) { return _switches.GetFields().Select(f => (uint)f.GetValue(null)).ToArray(); }

	[Fact]
	public void SoundReachesTheSoundEngine()
	{
		UnityEngine.Random.InitState(6);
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
		// its clothing and voice switches, ids of the sound bank; its weapon's impact is its type's (the smith's hammer: blunt, the hammer's impact);
		// the time of day sets the ambience.
		Play.NewGame(1);
		before = Array.FindLastIndex(AkSoundEngine.PostedEvents.ToArray(), e => e.eventName == "Stop_menu_amb_plains_lp");
		Assert.True(before >= 0);
		Assert.Contains(AkSoundEngine.PostedEvents.Skip(before), e => e.eventName == "Play_Music");
		Assert.Equal("new_game_start", AkSoundEngine.GetState("Music"));
		CharacterEventListener avatar = FTKHub.Instance.m_CharacterOverworlds[0].m_Avatar;
		Assert.Contains(Switch("FLY_MV_HUMAN", avatar), Ids(typeof(AK.SWITCHES.FLY_MV_HUMAN.SWITCH)));
		Assert.Contains(Switch("VO_ATTACK", avatar), Ids(typeof(AK.SWITCHES.VO_ATTACK.SWITCH)));
		Assert.Equal(AK.EVENTS.PLAY_WEP_HAMMER_IMP, (uint)avatar.m_Weapon.m_ImpactSound.m_EventID);
		Assert.True(AkSoundEngine.RTPCValues.ContainsKey("AMB_DAY_VOLUME"));

		// Each slot of the movement roll sounds a hit or a miss.
		before = AkSoundEngine.PostedEvents.Count;
		Play.Roll();
		AkPostedEvent[] roll = AkSoundEngine.PostedEvents.Skip(before).ToArray();
		Assert.Contains(roll, e => e.eventId == AK.EVENTS.PLAY_GUI_EX_SLOT_HIT || e.eventId == AK.EVENTS.PLAY_GUI_EX_SLOT_MISS);
		Assert.DoesNotContain(roll, e => e.eventId == 0);

		// The inventory opened (then closed) sounds its opening.
		string inventory = Start.NameOf(Play.CurrentHero.m_UIPlayMainHud.transform.Find("OpenInventory").gameObject);
		before = AkSoundEngine.PostedEvents.Count;
		Start.Click(inventory);
		Assert.Contains(AkSoundEngine.PostedEvents.Skip(before), e => e.eventId == AK.EVENTS.PLAY_GUI_EX_INVENTORY_OPEN);
		Start.Click(inventory);

		// A hag beside the hero, walked onto (her hex highlighted under the mouse) and fought: her avatar's voice is the hag's.
		HexLand hex = Play.FreeNeighbor(Play.CurrentHero.m_HexLand);
		Fight.Spawn("hagA", hex);
		before = AkSoundEngine.PostedEvents.Count;
		Assert.Contains("Arrive_EnemyPOI", Play.MoveTo(hex));
		Assert.Contains(AkSoundEngine.PostedEvents.Skip(before), e => e.eventId == AK.EVENTS.PLAY_GUI_EX_MOV_HEX_HIGHLIGHT);
		Fight.OpenEnemyMenu(Play.CurrentHero);
		Fight.Engage();
		Assert.Equal(AK.SWITCHES.VO_ATTACK.SWITCH.CRT_HAG, Switch("VO_ATTACK", EncounterSession.Instance.m_EnemyDummies.Values.Single().m_EventListener));
		Assert.DoesNotContain(AkSoundEngine.PostedEvents, e => e.eventId == 0);
		Assert.Empty(Start.Errors);
	}
}
