using System;
using System.IO;
using FTKPlayer;
using GridEditor;
using UnityEngine;
using Xunit;
using SA = StatsAchievements.StatsAchievements;

// Achievements and statistics: kept locally (save/player.db) and sent to Steam (the stand-in keeps them under FTK_HOME/steam), their
// triggers fire when the game updates a statistic.
public class AchievementsAndStatisticsTests
{
	static readonly string s_Home = Path.Combine(Path.GetTempPath(), "ftk-achievements-" + Guid.NewGuid().ToString("N"));

	public AchievementsAndStatisticsTests()
	{
		Environment.SetEnvironmentVariable("FTK_HOME", s_Home);
	}

	static bool Achieved(FTK_achievement.ID id) { return SA.GetPlayerAchievement(id).IsAchieved; }

	[Fact]
	public void StatisticsAreKeptAndAchievementTriggersFire()
	{
		Start.Boot();
		Assert.True(File.Exists(Path.Combine(s_Home, "save", "player.db")));
		Assert.False(Achieved(FTK_achievement.ID.ACH_COMPLETE_SIDEQUEST_T1));
		Assert.False(uiStartGame.Instance.m_MainScreen.m_NewLore.gameObject.activeSelf);

		// Each side quest completed adds one (GameLogic); the fifth fires the first tier's achievement.
		for (int i = 0; i < 5; i++)
		{
			Assert.False(Achieved(FTK_achievement.ID.ACH_COMPLETE_SIDEQUEST_T1));
			SA.TryPlayerStatisticAddValue(FTK_statistic.ID.STAT_SIDE_QUESTS_COMPLETED, 1);
		}
		Assert.True(Achieved(FTK_achievement.ID.ACH_COMPLETE_SIDEQUEST_T1));
		Assert.False(Achieved(FTK_achievement.ID.ACH_COMPLETE_SIDEQUEST_T2));
		// The third stone hero tribute reveals the bronze stone hero in the lore store.
		Assert.False(FTK_loreItemDB.Get(FTK_loreItem.ID.StoneHeroBronze).IsReveal());
		for (int i = 1; i <= 3; i++)
			LorePersistence.Instance.SaveCounter(FTK_statistic.ID.STAT_LU_STONE_HERO_TRIBUTES, i);

		Start.Boot();
		Assert.Equal(5, SA.GetPlayerStatistic(FTK_statistic.ID.STAT_SIDE_QUESTS_COMPLETED).Value);
		Assert.True(Achieved(FTK_achievement.ID.ACH_COMPLETE_SIDEQUEST_T1));
		Assert.Equal("True\npValue: 5\n", Start.Run("call StatsAchievements.SteamStatsAndAchievements.GetStatValue STAT_SIDE_QUESTS_COMPLETED"));
		Assert.Equal("True\npIsAchieved: True\n", Start.Run("call StatsAchievements.SteamStatsAndAchievements.GetAchievementValue ACH_COMPLETE_SIDEQUEST_T1"));
		Assert.True(uiStartGame.Instance.m_MainScreen.m_NewLore.gameObject.activeSelf);
		Assert.True(FTK_loreItemDB.Get(FTK_loreItem.ID.StoneHeroBronze).IsReveal());
		Assert.Empty(Start.Errors);
	}

	[Fact]
	public void EasierHouseRulesWithholdAchievementsAndIncrementOnlyStatisticsNeverFall()
	{
		Start.Boot();
		Start.Call("uiStartGame.ShowGameConfig");
		GameFlow.Instance.m_Rules.m_StartLifePool += 5;
		Assert.True(GameFlow.Instance.IsDifficultyEasier());
		SA.TryPlayerStatisticSetValue(FTK_statistic.ID.STAT_GOLD_WALLET, 300);
		Assert.Equal(300, SA.GetPlayerStatistic(FTK_statistic.ID.STAT_GOLD_WALLET).Value);
		Assert.False(Achieved(FTK_achievement.ID.ACH_GOLD_WALLET_T1));

		SA.TryPlayerStatisticSetValue(FTK_statistic.ID.STAT_SEA_CAVES_CLEARED, 2);
		SA.TryPlayerStatisticSetValue(FTK_statistic.ID.STAT_SEA_CAVES_CLEARED, 1);
		Assert.Equal(2, SA.GetPlayerStatistic(FTK_statistic.ID.STAT_SEA_CAVES_CLEARED).Value);
	}
}
