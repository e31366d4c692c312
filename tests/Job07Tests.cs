using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FTKPlayer;
using GridEditor;
using Xunit;

// Overworld turn: the movement roll, a path picked with the mouse, the walk, the end of the turn; the next round begins with
// the time of day and the weather moved on.
public class Job07Tests
{
	static readonly string s_Home = Path.Combine(Path.GetTempPath(), "ftk-job07-" + Guid.NewGuid().ToString("N"));

	public Job07Tests()
	{
		Environment.SetEnvironmentVariable("FTK_HOME", s_Home);
	}

	[Fact]
	public void Job07_AHeroRollsMovesAndEndsTheTurn()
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
		Assert.Empty(Start.Errors);
	}
}
