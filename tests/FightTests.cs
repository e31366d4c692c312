using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FTKPlayer;
using UnityEngine;
using Xunit;

// Combat: a hero walks onto an enemy and fights it from the encounter menu; turns follow the timeline (attacks chosen on the battle
// buttons, slots rolled, damage dealt, the enemies' turns), the win ends with the loot taken; in a harder fight a fallen hero is
// revived by the other and then flees; one left dead on the map is revived there from the revival menu.
public class FightTests
{
	// Each test its own home: what a game leaves there (the heroes' looks, a save) changes the draws of the next seeded fight.
	public FightTests()
	{
		Environment.SetEnvironmentVariable("FTK_HOME", Path.Combine(Path.GetTempPath(), "ftk-fight-" + Guid.NewGuid().ToString("N")));
	}

	// The hero whose turn it is walks onto an enemy of _type put next to him (a new turn first when he cannot move).
	static CharacterOverworld WalkOnto(string _type)
	{
		if (Play.CurrentHero.m_CharacterStats.m_ActionPoints == 0)
		{
			Play.EndTurn();
			Play.Roll();
		}
		CharacterOverworld cow = Play.CurrentHero;
		HexLand hex = Play.FreeNeighbor(cow.m_HexLand);
		Fight.Spawn(_type, hex);
		Assert.Contains("Arrive_EnemyPOI", Play.MoveTo(hex));
		return cow;
	}

	[Fact]
	public void HeroesFightWinTheLootReviveAFallenHeroAndFlee()
	{
		UnityEngine.Random.InitState(int.Parse(Environment.GetEnvironmentVariable("FTK_SEED") ?? "3"));
		Play.NewGame(2, "Ada");
		Play.Roll();
		CharacterOverworld ada = WalkOnto("batA");
		uiEncounterMenu menu = Fight.OpenEnemyMenu(ada);
		Assert.Equal("Bat", menu.m_PoiName.text);
		Assert.Equal("A winged pest of caves and the night.", menu.m_LoreDescription.text);
		Assert.Equal("Fight", menu.m_EnemyPanel.m_Buttons[SubPanelBaseBase.ButtonID.Fight].m_ButtonText.text);
		HexLand batHex = ada.m_HexLand;
		int gold = FTKHub.Instance.m_CharacterOverworlds.Sum(c => c.m_CharacterStats.m_Gold);

		Fight.Engage();
		Assert.True(Fight.MC.m_IsInCombat);
		Assert.Equal(2, EncounterSession.Instance.m_PlayerDummies.Count);
		Fight.Run(d => Fight.Buttons.m_AttackButton);
		Assert.False(Fight.MC.m_IsInCombat);
		Assert.Null(batHex.m_POI);
		Assert.Contains(Fight.Loot, l => l.StartsWith("_gold_"));
		Assert.True(FTKHub.Instance.m_CharacterOverworlds.Sum(c => c.m_CharacterStats.m_Gold) > gold);
		Assert.True(ada.m_CharacterStats.m_PlayerXP > 0);

		// A scourge: whoever falls is revived by the other (a life of the pool spent), and flees on his next turn.
		WalkOnto("scourgeA");
		Fight.OpenEnemyMenu(Play.CurrentHero);
		Fight.Engage();
		int lives = GameFlow.Instance.m_LifePool;
		HashSet<CharacterDummy> revived = new HashSet<CharacterDummy>();
		bool fled = false;
		Fight.Run(d =>
		{
			if (Fight.Buttons.m_ReviveButton.gameObject.activeSelf)
			{
				revived.UnionWith(EncounterSession.Instance.m_PlayerDummies.Values.Where(x => !x.m_IsAlive));
				return Fight.Buttons.m_ReviveButton;
			}
			if (revived.Contains(d))
			{
				fled = true;
				return Fight.Buttons.m_FleeButton;
			}
			return Fight.Buttons.m_AttackButton;
		});
		Assert.NotEmpty(revived);
		Assert.True(fled);
		Assert.True(GameFlow.Instance.m_LifePool < lives);
		Assert.False(Fight.MC.m_IsInCombat);
		Assert.Empty(Start.Errors);
	}

	// Weapon skills: a scholar's staff shows its skills on the battle buttons, one is chosen and rolled; a hag poisons a hero with one of hers.
	[Fact]
	public void AWeaponSkillIsChosenAndRolledAndAnEnemyUsesOne()
	{
		UnityEngine.Random.InitState(int.Parse(Environment.GetEnvironmentVariable("FTK_SEED") ?? "2"));
		Start.Boot();
		Play.ToCharacterCreation();
		Start.Click("CreatePlayerUI 2/m_RemoveButton");
		Start.Click("CreatePlayerUI 0/m_PlayerInfoRoot/m_ClassButtons0");
		Start.Click("CreatePlayerUI 0/m_PlayerInfoRoot/m_ClassButtons0");
		Play.EnterFahrul();
		Play.Roll();
		CharacterOverworld scholar = WalkOnto("hagA");
		Assert.Equal(GridEditor.FTK_playerGameStart.ID.scholar, scholar.m_CharacterStats.m_CharacterClass);
		Fight.OpenEnemyMenu(scholar);
		Fight.Engage();
		int shown = 0;
		bool poisoned = false;
		Fight.Run(d =>
		{
			poisoned |= EncounterSession.Instance.m_PlayerDummies.Values.Any(x => x.m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Poison));
			if (d.m_CharacterOverworld != scholar)
				return Fight.Buttons.m_AttackButton;
			List<uiBattleButton> skills = Fight.Buttons.GetComponentsInChildren<uiBattleButton>().Where(b => b.name.EndsWith("(Clone)")).ToList();
			shown = skills.Count;
			return skills[0];
		});
		List<string> log = EncounterSession.Instance.EncounterSessionGameLog.m_Entries.SelectMany(e => e.m_Events).ToList();
		Assert.Equal(2, shown);
		Assert.Contains(log, l => l.Contains(scholar.m_CharacterStats.m_CharacterName + ") attacking") && l.Contains(" with staffWood01(fire1)"));
		Assert.Contains(log, l => l.Contains("(hagA) attacking") && l.Contains(" with hagA(enPoison1)"));
		// its poison is put on the hero it hit, and lasts after the fight
		Assert.True(poisoned);
		Assert.Contains(FTKHub.Instance.m_CharacterOverworlds, c => c.m_CharacterStats.IsPoisoned);
		Assert.Empty(Start.Errors);
	}

	// A hero killed by the scourge's chaos blow (poison or daze) falls without its status: revived by the other, he is neither poisoned nor confused.
	[Fact]
	public void AHeroKilledByAStatusBlowIsRevivedWithoutIt()
	{
		UnityEngine.Random.InitState(int.Parse(Environment.GetEnvironmentVariable("FTK_SEED") ?? "2"));
		Play.NewGame(2, "Ada");
		Play.Roll();
		Fight.OpenEnemyMenu(WalkOnto("scourgeA"));
		Fight.Engage();
		HashSet<CharacterDummy> revived = new HashSet<CharacterDummy>();
		Fight.Run(d =>
		{
			if (!Fight.Buttons.m_ReviveButton.gameObject.activeSelf)
				return Fight.Buttons.m_AttackButton;
			revived.UnionWith(EncounterSession.Instance.m_PlayerDummies.Values.Where(x => !x.m_IsAlive));
			return Fight.Buttons.m_ReviveButton;
		});
		List<string> log = EncounterSession.Instance.EncounterSessionGameLog.m_Entries.SelectMany(e => e.m_Events).ToList();
		CharacterDummy fallen = Assert.Single(revived);
		Assert.Contains(log, l => l.Contains("(scourgeA) attacking " + fallen.GameLogID + " with scourgeA(en") && l.EndsWith("expected result: Death"));
		Assert.DoesNotContain(log, l => l.StartsWith(fallen.GameLogID + " is confused"));
		Assert.False(fallen.m_CharacterOverworld.m_CharacterStats.IsPoisoned);
		Assert.Empty(Start.Errors);
	}

	// A hero fallen in a fight that the other won lies on the enemy's hex, which has no place (POI) left: the other walks onto his body
	// and the movement FSM opens the revival menu (FTKUI.EnableEncounterMenu true, then the menu FSM's Revival Menu: EnableMenuRevival).
	// Its setup runs through on a hex with no place (it read the place's type, a null reference, and stopped before the menu was made):
	// the fallen hero's name, the message and the Revive button shown; Revive raises him, a life of the pool spent.
	[Fact]
	public void AHeroFallenOnAnEmptyHexIsRevivedFromTheRevivalMenu()
	{
		UnityEngine.Random.InitState(int.Parse(Environment.GetEnvironmentVariable("FTK_SEED") ?? "4"));
		Play.NewGame(2, "Ada");
		Play.Roll();
		CharacterOverworld ada = WalkOnto("scourgeA"), bob = FTKHub.Instance.m_CharacterOverworlds.First(c => c != ada);
		HexLand hex = ada.m_HexLand;
		Fight.OpenEnemyMenu(ada);
		Fight.Engage();
		Fight.Run(d => Fight.Buttons.m_AttackButton);
		Assert.True(ada.m_WaitForRespawn);
		Assert.False(bob.m_WaitForRespawn);
		Assert.Null(hex.m_POI);

		// Bob's turn: onto Ada's body.
		Play.EndOfTurn();
		Assert.Same(bob, Play.CurrentHero);
		Play.Roll();
		Assert.Contains("Arrive_NothingHappened", Play.MoveTo(hex));
		uiEncounterMenu menu = FTKUI.Instance.m_EncounterMenu;
		Start.Run("call FTKUI.EnableEncounterMenu true Movement:Continue");
		Start.Frames(5);
		Start.Call("uiEncounterMenu.EnableMenuRevival");
		Start.Run("fsm " + Play.Q(menu.m_MenuFSM) + " \"Revival Menu\"");
		Start.Frames(30);
		Assert.Empty(Start.Errors);
		Assert.Equal("Ada", menu.m_PoiName.text);
		Assert.Equal("A hero has fallen.", menu.m_FlavorPopup.text);
		uiPoiButton revive = menu.m_RevivalPanel.m_Buttons[SubPanelBaseBase.ButtonID.Revive0];
		Assert.True(revive.gameObject.activeInHierarchy);
		Assert.Equal("Revive", revive.m_ButtonText.text);

		int lives = GameFlow.Instance.m_LifePool;
		Fight.Press(revive);
		Start.Frames(60);
		Assert.False(ada.m_WaitForRespawn);
		Assert.True(ada.m_CharacterStats.m_HealthCurrent > 0);
		Assert.Equal(lives - 1, GameFlow.Instance.m_LifePool);
		Assert.Empty(Start.Errors);
	}
}
