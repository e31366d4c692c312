using System;
using System.IO;
using FTKPlayer;
using GridEditor;
using UnityEngine;
using Xunit;

// Developer tools: the developer console (development builds only) running command lines through CommandLine with
// aliases; the debug options setting cheats and edge scrolling (kept in PlayerPrefs); in a game, the debug options and the
// GameCheat object's settings (set in its inspector) change what the heroes have and see.
public class DeveloperToolsTests
{
	static readonly string s_Home = Path.Combine(Path.GetTempPath(), "ftk-devtools-" + Guid.NewGuid().ToString("N"));

	public DeveloperToolsTests()
	{
		Environment.SetEnvironmentVariable("FTK_HOME", s_Home);
	}

	[Fact]
	public void TheConsoleRunsLinesAndDebugOptionsSetCheats()
	{
		Start.Boot();
		DeveloperConsole console = FTKHub.Instance.GetComponent<DeveloperConsole>();
		Input.PressKey(console.m_ToggleKey);
		Start.Frames(2);
		Assert.False(console.m_ConsoleRoot.gameObject.activeSelf);

		// What the toggle key does in a development build; this source's CommandLine has no [Cmd] commands.
		Start.Call("DeveloperConsole.SetShowing", "true");
		console.m_Aliases.Add(new DeveloperConsoleAlias { aliasName = "twice", aliasValue = "spawn gold; heal" });
		Start.Set("m_ConsoleRoot/m_InputField", "twice");
		Assert.Equal("> twice\nUnknown command or arguments: spawn\nUnknown command or arguments: heal", console.m_OutputText.text);
		Assert.Equal("", console.m_InputField.text);

		Assert.False(GameCheat.Instance.m_EnemyNoDamage);
		Start.Set("GUIMain/DebugOptionMenu/m_EnemyNoDamage", "true");
		Start.Set("GUIMain/DebugOptionMenu/m_AlwaysEffect", "true");
		Assert.True(GameCheat.Instance.m_EnemyNoDamage);
		Assert.True(GameCheat.Instance.m_AlwaysEffect);
		Start.Call("DebugOptionMenu.EdgeScroll", "false");

		Start.Boot();
		Assert.False(OverworldCamera.Instance.GetComponent<RtsCameraMouse>().AllowScreenEdgeMove);
		Assert.Empty(Start.Errors);
	}

	[Fact]
	public void CheatsChangeARunningGame()
	{
		Play.NewGame(2);
		CharacterOverworld hero = Play.CurrentHero;
		CharacterStats stats = hero.m_CharacterStats;
		int gold = stats.m_Gold;
		Start.Call("DebugOptionMenu.CurrentPlayerAddGold");
		Start.Call("DebugOptionMenu.AddTeleportScrolls");
		Assert.Equal(gold + 100, stats.m_Gold);
		Assert.Equal(10, hero.m_PlayerInventory.GetItemCount(PlayerInventory.ContainerID.Backpack, FTK_itembase.ID.scrollteleport));
		Start.Click("PlayerHudPrefab(Clone)/OpenInventory#1");
		Start.Frames(30);
		Assert.Contains(Start.Find("BackpackUIContainer/m_ItemTarget(Clone)").GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text == "Teleport Scroll (10)");
		Start.Click("PlayerHudPrefab(Clone)/OpenInventory#1");
		Start.Frames(30);
		Assert.Contains(GameLogic.Instance.m_AllLandHexes, h => !h.m_IsRevealed);
		Start.Call("DebugOptionMenu.RevealMap");
		Assert.DoesNotContain(GameLogic.Instance.m_AllLandHexes, h => !h.m_IsRevealed);

		// God mode: a blow leaves the hero at the cheat's least health; the party heal makes it whole.
		GameCheat.Instance.m_IsGodMode = true;
		UnityHost.RunFrame(() => stats.TakeSecondaryDamageNonCombat(stats.m_HealthCurrent - 1, CharacterStats.SecondayDamageType.Default));
		Assert.Equal(GameCheat.Instance.m_GodModeMinHealth, stats.m_HealthCurrent);
		Start.Call("DebugOptionMenu.PartyFullHeal");
		Assert.Equal(stats.MaxHealth, stats.m_HealthCurrent);

		// Skip round: the next hero's turn begins a new round, the rounds advanced by the cheat's count.
		GameCheat.Instance.m_AdvanceRoundCount = 3;
		Play.EndTurn("DebugOptionMenu.SkipRound");
		Assert.NotSame(hero, Play.CurrentHero);
		Assert.Equal(3, GameFlow.Instance.m_RoundCount);
		Assert.Empty(Start.Errors);
	}
}
