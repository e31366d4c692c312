using System;
using System.IO;
using FTKPlayer;
using GridEditor;
using StartGameFE;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Lore: points earned in a run, spent in the lore store (from the main menu) on revealed unlocks; kept between runs; lore found
// playing (a quest's reward) reaches the store.
public class LoreTests
{
	static readonly string s_Home = Path.Combine(Path.GetTempPath(), "ftk-lore-" + Guid.NewGuid().ToString("N"));

	public LoreTests()
	{
		Environment.SetEnvironmentVariable("FTK_HOME", s_Home);
	}

	static string Text(string path) { return Start.Find(path).GetComponent<Text>().text; }

	static uiLoreStore OpenStore()
	{
		Start.Boot();
		Start.Click("m_MainScreen/LoreStore");
		Start.Click("m_CardRoot/Herbalist");
		return uiStartGame.Instance.m_LoreStore;
	}

	[Fact]
	public void LoreIsEarnedSpentInTheStoreAndKept()
	{
		uiLoreStore store = OpenStore();
		Assert.Equal("0", store.m_LoreText.text);
		Assert.Equal("Class", Text("m_CategoryRoot/classes/Label"));
		Assert.Equal("Locked", store.m_CostText.text);
		Assert.False(store.m_UnlockButton.interactable);

		// A run: entering Fahrul opens the first act's unlocks; lore found is committed when a turn begins.
		GameDefManager.Instance.m_GameDefinitions[GameDefinition.KILLVEXOR].GetStageByIndex(0).UnlockProgress();
		LorePersistence.Instance.m_PendingLorePoints += 50;
		LorePersistence.Instance.CommitPendingLores();

		store = OpenStore();
		Assert.Equal("50", store.m_LoreText.text);
		Assert.Equal("Herbalist", Text("m_CardRoot/Herbalist/Title"));
		Assert.Equal("30", store.m_CostText.text);
		Start.Call("uiLoreStore.OnUnlock");
		Assert.Equal("20", store.m_LoreText.text);
		Assert.False(store.m_UnlockButton.interactable);

		store = OpenStore();
		Assert.Equal("20", store.m_LoreText.text);
		Assert.True(FTK_loreItemDB.Get(FTK_loreItem.ID.Herbalist).IsUnlock());
		Assert.Equal("", store.m_CostText.text);
		Start.Click("m_CardRoot/Trapper");
		Assert.StartsWith("40 - ", store.m_CostText.text);
		Assert.False(store.m_UnlockButton.interactable);
		Assert.Empty(Start.Errors);
	}

	// A real run (its own lore file): the first quest's reward, taken on the loot screen, holds lore, shown on the HUD and pending
	// until the next turn begins, which commits it; the store shows it after a new boot.
	[Fact]
	public void LoreEarnedInARunShowsInTheStore()
	{
		Environment.SetEnvironmentVariable("FTK_HOME", Path.Combine(s_Home, "run"));
		Play.NewGame(1);
		Story story = new Story();
		Quest quest = story.Begin();
		story.Reach(quest);
		int found = LorePersistence.Instance.m_PendingLorePoints;
		Assert.True(found > 0);
		Assert.Equal(GameDefinition.Instance.GetGameStage().GetLoreAmount(quest.m_StoryQuest.m_LoreReward), found);
		Assert.Equal(found.ToString(), uiGameTrackerHUD.Instance.m_LoreText.text);
		Play.EndTurn();
		Assert.Equal(0, LorePersistence.Instance.m_PendingLorePoints);
		Assert.Equal(found.ToString(), OpenStore().m_LoreText.text);
		Assert.Empty(Start.Errors);
	}
}
