using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FTKPlayer;
using GridEditor;
using Xunit;

// Overworld turn: the movement roll, a path picked with the mouse, the walk, the end of the turn; the next round begins with
// the time of day and the weather moved on.
public class OverworldTurnTests
{
	static readonly string s_Home = Path.Combine(Path.GetTempPath(), "ftk-turn-" + Guid.NewGuid().ToString("N"));

	public OverworldTurnTests()
	{
		Environment.SetEnvironmentVariable("FTK_HOME", s_Home);
	}

	[Fact]
	public void AHeroRollsMovesAndEndsTheTurn()
	{
		Play.NewGame(1, "Ada");
		// No random encounter on the way (encounters are the combat job's).
		foreach (FTK_realm realm in FTK_realmDB.GetDB().m_Array)
			realm.m_EncounterChance = 0f;
		CharacterOverworld ada = Play.CurrentHero;
		HexLand start = ada.m_HexLand;
		FTK_realm here = FTK_realmDB.Get(start.m_HexInfo.m_Realm);

		int points = Play.Roll();
		Assert.InRange(points, here.m_BaseSlots, here.m_BaseSlots + here.m_TerrainSlots);
		Assert.Equal("Ada's turn", FTKUI.Instance.m_MovementSlots.m_Title.text);

		HexLand next = start.m_Neighbors.First(h => h.m_Type == HexLand.Type.Land && !h.HasPOI());
		List<string> walk = Play.MoveTo(next);
		Assert.Contains("mouseUp", walk);
		Assert.Contains("Arrive_NothingHappened", walk);
		Assert.Same(next, ada.m_HexLand);
		Assert.Equal(points - 1, ada.m_CharacterStats.m_ActionPoints);
		Assert.Equal((points - 1).ToString(), uiActionPointLabel.Instance.m_ActionPointText.text);

		// Two enemies beaten on two hexes: the end of each fight puts its hex on the enemy manager's cooldown (no new enemy there or
		// beside it), and each hex stays three turns, the second counted from when the first one left.
		List<HexLand> cooldown = GameLogic.Instance.m_EnemyManager.m_EnemyTargetCoolDown;
		Start.Call("EnemyManager.AddToEnemyTargetCoolDown", Start.NameOf(start.gameObject));
		Start.Call("EnemyManager.AddToEnemyTargetCoolDown", Start.NameOf(next.gameObject));
		Assert.Equal(new[] { start, next }, cooldown);

		// The weather is drawn for some rounds at a time: rain or sun, held for the adventure's number of rounds.
		WeatherManager weather = GameLogic.Instance.m_WeatherManager;
		int clock = weather.m_GlobalWeatherClock;
		Assert.InRange(clock, 1, Math.Max(GameDefinition.Instance.m_HoldRainForTurns, GameDefinition.Instance.m_HoldNoRainForTurns));
		TimeOfDayProperties.TimeOfDay dawn = FTKHub.Instance.m_TimeOfDayProperties.m_CurrentTOD;
		Play.EndTurn();
		Assert.Equal(1, GameFlow.Instance.m_RoundCount);
		Assert.True(ada.m_CharacterStats.m_IsMyTurn);
		Assert.Equal(0, ada.m_CharacterStats.m_ActionPoints);
		Assert.NotEqual(dawn, FTKHub.Instance.m_TimeOfDayProperties.m_CurrentTOD);
		Assert.NotEqual(clock, weather.m_GlobalWeatherClock);
		clock = weather.m_GlobalWeatherClock;

		Assert.InRange(Play.Roll(), FTK_realmDB.Get(ada.m_HexLand.m_HexInfo.m_Realm).m_BaseSlots, 9);
		Play.EndTurn();
		Assert.Equal(2, GameFlow.Instance.m_RoundCount);
		Assert.NotEqual(clock, weather.m_GlobalWeatherClock);
		Assert.Equal(new[] { start, next }, cooldown);

		// The third turn's end frees the first hex; the second is still kept the turn after (not freed one turn later too).
		Play.EndTurn();
		Assert.Equal(new[] { next }, cooldown);
		Play.EndTurn();
		Assert.Equal(new[] { next }, cooldown);
		Assert.Empty(Start.Errors);
	}

	// The hazards of a turn: a poison hex stepped on poisons the hero (and fades), and the turn's end takes the poison and the
	// realm's cold (an adventure's environment health) from what the hero regains.
	[Fact]
	public void PoisonAndColdHurtAtTheTurnsEnd()
	{
		UnityEngine.Random.InitState(7);
		Play.NewGame(1, "Ada");
		foreach (FTK_realm realm in FTK_realmDB.GetDB().m_Array)
			realm.m_EncounterChance = 0f;
		CharacterOverworld ada = Play.CurrentHero;
		CharacterStats stats = ada.m_CharacterStats;
		GameDefinition.Instance.GetRealmProperties(ada.m_HexLand.GetRealm()).m_EnvironmentHealth = new EnviroHealthProperties { m_EnviroType = WeatherManager.EnviroDamageType.Cold, m_EndTurnHealthMod = -2 };
		// A poison hex as the bog's hazard manager places it.
		HexLand bog = ada.m_HexLand.m_Neighbors.First(h => h.m_Type == HexLand.Type.Land && !h.HasPOI() && h.GetRealm() == ada.m_HexLand.GetRealm());
		UnityEngine.UnityHost.RunFrame(() => PhotonNetwork.InstantiateSceneObject("MMpoison", bog.transform.position, UnityEngine.Quaternion.identity, 0, new object[] { false, bog.m_ParentIndex, bog.m_Index, 5 })
			.GetComponent<MiniHexInfo>().RPCAllSelf("StateDataDeserialize", string.Empty, true));
		Start.Frames(5);
		MiniHexPoison poison = (MiniHexPoison)bog.m_POI;
		Assert.Equal("Poison Cloud: Poisons whoever steps in", poison.GetPOIProfile().m_Title + ": " + poison.GetPOIProfile().m_Effect);

		Play.Roll();
		UnityEngine.UnityHost.RunFrame(() => stats.TakeSecondaryDamageNonCombat(15, CharacterStats.SecondayDamageType.Default));
		Play.MoveTo(bog);
		Assert.Same(bog, ada.m_HexLand);
		Assert.Equal(1, stats.m_PoisonLvl);
		Assert.True(poison.m_Decaying);

		int health = stats.m_HealthCurrent;
		int regen = stats.HealthRegen + (GameFlow.Instance.GameDifficulty.m_EndTurnHealthGain ? stats.m_ActionPoints : 0);
		Play.EndTurn();
		Assert.Equal(health + regen - GameLogic.Instance.m_PoisonDmgPerLvl - 2, stats.m_HealthCurrent);
		Assert.Empty(Start.Errors);
	}

	// The hazards of the bog and the waste as the game places them: a hero who stops on a poison hex is poisoned and loses
	// health at the turn's end (Hard: no health back for the moves left); one who stops on a curse hex is cursed.
	[Fact]
	public void TheBogsPoisonAndTheWastesCurseHitTheHeroWhoStopsThere()
	{
		Environment.SetEnvironmentVariable("FTK_HOME", s_Home + "-hard");
		Start.Boot();
		Start.Click("m_MainScreen/NewGame");
		Start.Call("uiStartGame.ShowGameConfig");
		Start.Set("GUIStart/uiStartGame/m_GameConfig/m_Difficulty", "Hard");
		Play.NewGame(1, "Ada");
		foreach (FTK_realm realm in FTK_realmDB.GetDB().m_Array)
			realm.m_EncounterChance = 0f;
		CharacterOverworld ada = Play.CurrentHero;
		CharacterStats stats = ada.m_CharacterStats;

		MiniHexInfo poison = GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Poison)[0];
		Assert.Equal(FTK_realm.ID.PoisonBog, poison.m_HexLand.GetRealm());
		StopOn(ada, poison.m_HexLand);
		Assert.Equal(1, stats.m_PoisonLvl);
		int health = stats.m_HealthCurrent;
		Play.EndTurn();
		Assert.Equal(health + stats.HealthRegen - GameLogic.Instance.m_PoisonDmgPerLvl, stats.m_HealthCurrent);

		MiniHexInfo curse = GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Curse)[0];
		Assert.Equal(FTK_realm.ID.ParchedWaste, curse.m_HexLand.GetRealm());
		Assert.Empty(stats.m_ActiveCurses);
		StopOn(ada, curse.m_HexLand);
		Assert.Single(stats.m_ActiveCurses);
		Assert.Empty(Start.Errors);
	}

	// The hero taken beside _hex (the game's town teleport), then the turn's roll and the step onto it.
	static void StopOn(CharacterOverworld _cow, HexLand _hex)
	{
		HexLand beside = _hex.m_Neighbors.First(h => h.m_Type == HexLand.Type.Land && !h.HasPOI() && h.GetRealm() == _hex.GetRealm());
		Start.Run("call " + Play.Q(_cow, "CharacterOverworld.TownTeleport") + " " + Play.Q(beside));
		Start.Frames(10);
		Play.Roll();
		Play.MoveTo(_hex);
		Assert.Same(_hex, _cow.m_HexLand);
	}
}
