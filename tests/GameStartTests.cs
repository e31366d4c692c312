using System;
using System.IO;
using System.Linq;
using FTKPlayer;
using GridEditor;
using UnityEngine.UI;
using Xunit;

// Game start: the map generated from the adventure's layout, its points of interest placed, the heroes placed at the start town
// and the first hero's turn begun.
public class GameStartTests
{
	static readonly string s_Home = Path.Combine(Path.GetTempPath(), "ftk-gamestart-" + Guid.NewGuid().ToString("N"));

	public GameStartTests()
	{
		Environment.SetEnvironmentVariable("FTK_HOME", s_Home);
	}

	static int Count(MiniHexInfo.MiniHexType _type) { return GameLogic.Instance.GetPOIList(_type).Count; }

	[Fact]
	public void TheMapIsMadeTheHeroesPlacedAndTheFirstTurnBegins()
	{
		Play.NewGame(3, "Ada");

		// The realms of the adventure with their size and towns, ocean around, a border beyond; the bog's poison and the waste's
		// curse hexes placed by the hazard manager.
		Assert.Equal(8, GameLogic.Instance.m_BigHexInRealm[FTK_realm.ID.GoldenPlains].Count);
		Assert.Equal(8, GameLogic.Instance.m_BigHexInRealm[FTK_realm.ID.GuardianForest].Count);
		Assert.Equal(4, GameLogic.Instance.m_BigHexInRealm[FTK_realm.ID.PoisonBog].Count);
		Assert.Equal(4, GameLogic.Instance.m_BigHexInRealm[FTK_realm.ID.ParchedWaste].Count);
		Assert.All(GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Poison), p => Assert.Equal(FTK_realm.ID.PoisonBog, p.m_HexLand.GetRealm()));
		Assert.All(GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Curse), c => Assert.Equal(FTK_realm.ID.ParchedWaste, c.m_HexLand.GetRealm()));
		Assert.Equal(2, Count(MiniHexInfo.MiniHexType.Poison));
		Assert.Equal(2, Count(MiniHexInfo.MiniHexType.Curse));
		Assert.True(GameLogic.Instance.m_BigHexInRealm[FTK_realm.ID.Ocean].Count > 0);
		Assert.NotEmpty(GameFlowMC.Instance.m_BorderHexInfos);
		Assert.Equal(4, Count(MiniHexInfo.MiniHexType.Town));
		Assert.Equal(2, Count(MiniHexInfo.MiniHexType.Dungeon));
		Assert.Equal(2, Count(MiniHexInfo.MiniHexType.Sanctum));
		Assert.True(Count(MiniHexInfo.MiniHexType.Enemy) + Count(MiniHexInfo.MiniHexType.EnemyCamp) > 0);
		foreach (HexLand hl in GameLogic.Instance.m_AllLandHexes)
			Assert.InRange(hl.m_NeighborCount, 1, 6);
		// The bodies of water gathered from the ocean's hexes hold water hexes only (a land hex beside the water is no part of one),
		// each water hex in one body, whose size every hex of it keeps.
		Assert.NotEmpty(GameLogic.Instance.m_BodiesOfWater);
		foreach (var body in GameLogic.Instance.m_BodiesOfWater)
			Assert.All(body, h => { Assert.True(FTK_realmDB.Get(h.m_Realm).m_IsWater, h.name + " is " + h.m_Realm); Assert.Equal(body.Count, h.m_WaterSize); });
		Assert.Equal(GameLogic.Instance.m_BigHexInRealm.Where(r => FTK_realmDB.Get(r.Key).m_IsWater).Sum(r => r.Value.Count), GameLogic.Instance.m_BodiesOfWater.Sum(b => b.Count));

		// The heroes stand in the start town; the first one's turn has begun.
		MiniHexTown start = (MiniHexTown)FTKHub.Instance.m_StartPOI;
		Assert.Equal(3, FTKHub.Instance.m_CharacterOverworlds.Count);
		foreach (CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds)
			Assert.Same(start.m_HexLand, cow.m_HexLand);
		CharacterOverworld ada = FTKHub.Instance.GetCharacterOverworldByFID(GameFlowMC.Instance.m_PlayerCurrentTurn);
		Assert.Equal("Ada", ada.m_CharacterStats.m_CharacterName);
		Assert.True(ada.m_CharacterStats.m_IsMyTurn);
		Assert.Equal(0, GameFlow.Instance.m_RoundCount);
		Assert.Equal("Ada", ada.m_UIPlayMainHud.m_NameText.text);
		Assert.Contains(ada.m_TurnEngage.Fsm.SentEvents, e => e.EventName == "Activate");
		// The three HUDs (laid out centred, side by side) are wider than the HUD bar: it scrolls so that the HUD of the hero whose
		// turn it is, the first and then (two turns on) the last, is drawn within the bar's width.
		AssertHudShown(ada);
		Play.EndTurn();
		Play.EndTurn();
		CharacterOverworld last = Play.CurrentHero;
		Assert.Same(FTKHub.Instance.m_CharacterOverworlds.OrderBy(c => c.m_FTKPlayerID.TurnIndex).Last(), last);
		AssertHudShown(last);
		Assert.Empty(Start.Errors);
	}

	// A layout forced by the hex board's setting, named as the adventure names it (the list of layouts marks each "a:" for the
	// scene's, "b:" for the game definition's): the adventure's own "Map Layout 1" is made and the game starts on it. The setting is
	// the board prefab's (an inspector value): no typed `set` reaches it, the board being made and its map begun in the same frame.
	[Fact]
	public void AForcedLayoutIsMade()
	{
		UnityEngine.Random.InitState(6);
		Start.Boot();
		GenerateHexGrid board = GameStart.Instance.m_HexBoard.GetComponent<GenerateHexGrid>();
		board.m_IsForceLayout = true;
		board.m_ForceLayoutName = "Map Layout 1";
		Play.ToCharacterCreation();
		Assert.Empty(Start.Errors);
		Assert.Equal("User MapLayout: Map Layout 1", GenerateHexGrid.Instance.m_CurrentLayout.name);
		Assert.Equal(8, GameLogic.Instance.m_BigHexInRealm[FTK_realm.ID.GoldenPlains].Count);

		Play.EnterFahrul();
		Assert.Same(FTKHub.Instance.m_StartPOI.m_HexLand, Play.CurrentHero.m_HexLand);
		Assert.Empty(Start.Errors);
	}

	// The hero's HUD where the game draws it once the scroll has settled: its place in the bar plus the bar's scroll, within the
	// bar's width (centred where the bar rests).
	static void AssertHudShown(CharacterOverworld _cow)
	{
		Start.Frames(60);
		uiHudScroller bar = uiHudScroller.Instance;
		float width = ((UnityEngine.RectTransform)bar.transform).rect.width;
		Assert.True(bar.m_HudSpacing * FTKHub.Instance.m_CharacterOverworlds.Count > width);
		float x = bar.transform.localPosition.x + _cow.m_UIPlayMainHud.transform.localPosition.x;
		Assert.InRange(x, -width * 0.5f, width * 0.5f);
	}
}
