using System;
using System.IO;
using System.Linq;
using FTKPlayer;
using GridEditor;
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;

// Places met on the way: a dead adventurer looted once, a cliff's skill test failed then passed, a wishing well's coin and drink; a
// trainer's reward menu.
public class PlacesOnTheWayTests
{
	static readonly string s_Home = Path.Combine(Path.GetTempPath(), "ftk-places-on-the-way-" + Guid.NewGuid().ToString("N"));

	public PlacesOnTheWayTests()
	{
		Environment.SetEnvironmentVariable("FTK_HOME", s_Home);
	}

	// The movement FSM's encounter state opens the encounter menu; its graph initializes it on "initialize".
	static uiEncounterMenu OpenEncounterMenu(CharacterOverworld _cow)
	{
		Start.Run("call FTKUI.EnableEncounterMenu false Movement:Continue");
		Start.Frames(5);
		Start.Call("uiEncounterMenu.InitializeMenu", "false");
		Start.Run("fsm FTKUI/m_EncounterMenu/m_MenuFSM EnableMenu");
		Start.Frames(10);
		return FTKUI.Instance.m_EncounterMenu;
	}

	// The hero's step after _from onto a free land hex, where the realm's draw (or the developer's forced mini-encounter) puts a place.
	static HexLand StepFrom(HexLand _from)
	{
		HexLand hex = _from.m_Neighbors.First(h => h.m_Type == HexLand.Type.Land && h.m_POI == null && h.m_PlayersInHex.Count == 0);
		Assert.Contains("Arrive_Encounter", Play.MoveTo(hex));
		return hex;
	}

	// A roll of a mini-encounter's slots (the cliff's Attempt, the well's Drink), then its outcome's message clicked away; the menu FSM
	// closes the menu.
	static void RollSlots(MiniEncounterMenuBase _panel, SubPanelBaseBase.ButtonID _button)
	{
		Fight.Press(_panel.m_Buttons[_button]);
		for (int f = 0; f < 600 && !_panel.ThisHex().m_HasBeenConsumed; f++)
			Start.Frames(1);
		Start.Frames(60);
		Assert.False(FTKUI.Instance.m_GlobalMessage.m_YesButton.gameObject.activeInHierarchy);
		Start.Call("uiGlobalMessageHUD.UseOkayButton");
		Start.Call("uiEncounterMenu.DisableMenu");
		Start.Frames(5);
	}

	[Fact]
	public void OnTheWayADeadAdventurerACliffAndAWishingWell()
	{
		UnityEngine.Random.InitState(8);
		Play.NewGame(1, "Ada");
		CharacterOverworld ada = Play.CurrentHero;
		CharacterStats stats = ada.m_CharacterStats;
		Play.Roll();
		foreach (FTK_realm realm in FTK_realmDB.GetDB().m_Array)
			realm.m_EncounterChance = 0f;
		HexLand step = ada.m_HexLand.m_Neighbors.First(h => h.m_Type == HexLand.Type.Land && !h.HasPOI());
		Play.MoveTo(step);
		// What the realm's draw finds on the next step: a dead adventurer, whose remains are searched once.
		foreach (FTK_realm realm in FTK_realmDB.GetDB().m_Array)
		{
			realm.m_EncounterChance = 1f;
			realm.m_EnemyWeight = realm.m_MiniEncounterWeight = 0f;
			realm.m_DeadAdventurerWeight = 1f;
		}
		step = StepFrom(step);
		MiniHexDeadAdventurer corpse = (MiniHexDeadAdventurer)step.m_POI;
		uiEncounterMenu menu = OpenEncounterMenu(ada);
		Assert.Equal("Dead Adventurer", menu.m_PoiName.text);
		int gold = stats.m_Gold;
		Fight.Press(menu.m_DeadAdventurerPanel.m_Buttons[SubPanelBaseBase.ButtonID.Loot]);
		for (int f = 0; f < 300 && Fsm.EventLog.Last().EventName != "lootComplete"; f++)
			Start.Frames(1);
		Start.Call("uiEncounterMenu.DisableMenu");
		Fight.LootScreen();
		Assert.True(corpse.m_Looted);
		Assert.Contains(Fight.Loot, l => l.StartsWith("_gold_"));
		Assert.True(stats.m_Gold > gold);
		menu = OpenEncounterMenu(ada);
		Assert.False(menu.m_DeadAdventurerPanel.m_Buttons[SubPanelBaseBase.ButtonID.Loot].m_Button.interactable);
		Start.Call("uiEncounterMenu.DisableMenu");

		// Next turn, two cliffs on the way (the developer's forced mini-encounter): a failed toughness roll hurts, a passed one teaches.
		Play.EndTurn();
		Play.Roll();
		GameCheat.Instance.m_ForceMiniEncounter = FTK_miniEncounter.ID.Cliff;
		step = StepFrom(step);
		MiniEncounter cliff = (MiniEncounter)step.m_POI;
		Assert.Equal(FTK_weaponStats2.SkillType.toughness, cliff.m_SkillRoll);
		int health = stats.m_HealthCurrent;
		GameCheat.Instance.m_FailSkillRoll = true;
		menu = OpenEncounterMenu(ada);
		Assert.Equal("Cliff", menu.m_PoiName.text);
		RollSlots(menu.m_SkillTestPanel, SubPanelBaseBase.ButtonID.Attempt);
		GameCheat.Instance.m_FailSkillRoll = false;
		Assert.True(stats.m_HealthCurrent < health);
		Assert.True(cliff.m_Decaying);

		step = StepFrom(step);
		GameCheat.Instance.m_ForceMiniEncounter = FTK_miniEncounter.ID.None;
		int xp = stats.m_PlayerXP;
		GameCheat.Instance.m_AceSkillRoll = true;
		RollSlots(OpenEncounterMenu(ada).m_SkillTestPanel, SubPanelBaseBase.ButtonID.Attempt);
		GameCheat.Instance.m_AceSkillRoll = false;
		Assert.True(stats.m_PlayerXP > xp);

		// Next turn a wishing well: a coin thrown in costs the well's price, then a drink (every slot a success) pays gold, once a turn.
		Play.EndTurn();
		Play.Roll();
		GameCheat.Instance.m_ForceMiniEncounter = FTK_miniEncounter.ID.WishingWell;
		step = StepFrom(step);
		GameCheat.Instance.m_ForceMiniEncounter = FTK_miniEncounter.ID.None;
		MiniEncounter well = (MiniEncounter)step.m_POI;
		menu = OpenEncounterMenu(ada);
		Assert.Equal("Wishing Well", menu.m_PoiName.text);
		gold = stats.m_Gold;
		Fight.Press(menu.m_WishingWellPanel.m_Buttons[SubPanelBaseBase.ButtonID.ThrowCoins]);
		Assert.Equal(gold - well.GetWellCost(), stats.m_Gold);
		Assert.Equal(1, well.m_Secondary);
		GameCheat.Instance.m_AceSkillRoll = true;
		RollSlots(menu.m_WishingWellPanel, SubPanelBaseBase.ButtonID.Drink);
		GameCheat.Instance.m_AceSkillRoll = false;
		Assert.True(stats.m_Gold > gold - well.GetWellCost());
		Assert.False(OpenEncounterMenu(ada).m_WishingWellPanel.m_Buttons[SubPanelBaseBase.ButtonID.Drink].m_Button.interactable);
		Start.Call("uiEncounterMenu.DisableMenu");
		Assert.Empty(Start.Errors);
	}

	// The texts the hud shows over the map (a hero's gain).
	static string[] HudTexts()
	{
		return HudTextManager.Instance.m_OverWorldRoot.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text).ToArray();
	}

	// A trainer: its FSM state opens the choose-reward menu with a button for each skill, one clicked raises the hero's skill; the
	// reward menu's other gains likewise raise the stat of the button clicked. Each gain shows over the hero ("+2% AWARENESS").
	[Fact]
	public void ATrainersButtonRaisesTheHerosStat()
	{
		Play.NewGame(1, "Ada");
		CharacterStats stats = Play.CurrentHero.m_CharacterStats;
		float awareness = stats.Awareness;
		Start.Run("call uiChooseRewardMenu.InitializeSkillTrainer Trainer " + Play.Q(Play.CurrentHero) + " true Movement:Continue");
		uiChooseRewardButton[] buttons = FTKUI.Instance.m_ChooseRewardMenu.m_DisplayRoot.GetComponentsInChildren<uiChooseRewardButton>();
		Assert.Equal(6, buttons.Length);
		Assert.Equal("+2% Awareness", buttons[0].m_Text.text);
		Fight.Press(buttons[0]);
		Assert.True(stats.Awareness > awareness);
		Start.Frames(5);
		Assert.Contains("+2% AWARENESS", HudTexts());

		int health = stats.MaxHealth;
		Start.Run("call FTKUI.EnableChooseRewardMenu Reward OtherGain " + Play.Q(Play.CurrentHero) + " true Movement:Continue");
		buttons = FTKUI.Instance.m_ChooseRewardMenu.m_DisplayRoot.GetComponentsInChildren<uiChooseRewardButton>();
		Assert.Equal("+3 Max Health", buttons[1].m_Text.text);
		Fight.Press(buttons[1]);
		Assert.Equal(health + 3, stats.MaxHealth);
		Start.Frames(40);
		Assert.Contains("+3 MAX HEALTH", HudTexts());
		Assert.Empty(Start.Errors);
	}
}
