using System;
using System.IO;
using System.Linq;
using FTKPlayer;
using GridEditor;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Places: the start town's menu (market, services, quest board), a sanctum's devotion and the gambling den's luck roll,
// opened the way the hero's turn FSM opens them and played through their buttons.
public class Job08Tests
{
	static readonly string s_Home = Path.Combine(Path.GetTempPath(), "ftk-job08-" + Guid.NewGuid().ToString("N"));

	public Job08Tests()
	{
		Environment.SetEnvironmentVariable("FTK_HOME", s_Home);
	}

	// The turn FSM's state for a hero on a place: the place's location menu, its FSM then in its Showing state.
	static void OpenLocationMenu(CharacterOverworld _cow)
	{
		UnityHost.RunFrame(() => _cow.OnEncounterLocation(new ContinueFSM(_cow.m_TurnEngage.Fsm, "Continue")));
		Start.Frames(5);
		uiLocationMenuDisplay.Instance.m_FSM.Fsm.ActiveStateName = "Showing";
	}

	static string[] Entries()
	{
		return uiLocationMenuDisplay.Instance.m_MenuPanel.GetComponentsInChildren<uiLocationMenuEntry>().Select(e => e.m_Text0.text).ToArray();
	}

	// A click on a menu entry; an entry opening a sub menu sends ShowSubMenu, on which the graph slides it in.
	static void ClickEntry(string _text)
	{
		int i = Array.IndexOf(Entries(), _text);
		Start.Click("GUIMain/uiLocationMenuDisplay/m_MenuPanel/m_EntryPrefab(Clone)#" + (i + 1));
		if (uiLocationMenuDisplay.Instance.m_SubMenu != null)
			Start.Call("uiLocationMenuDisplay.SlideOutMainMenu");
		Start.Frames(5);
	}

	// A sub menu left sends Done: the graph brings the main menu back.
	static void BackToMenu()
	{
		Start.Call("uiLocationMenuDisplay.Unhide");
		Start.Frames(5);
		uiLocationMenuDisplay.Instance.m_FSM.Fsm.ActiveStateName = "Showing";
	}

	static void ClickIcon(string _name)
	{
		uiItemIcon icon = uiBuyMenuHud.Instance.m_ItemGrid.GetComponentsInChildren<uiItemIcon>().First(i => i.m_NameText.text == _name);
		UnityHost.RunFrame(icon.GetComponent<Button>().Click);
	}

	static int Backpack(CharacterOverworld _cow, FTK_itembase.ID _id)
	{
		return _cow.m_PlayerInventory.m_ContainerBackpack.GetItemCount(_id);
	}

	[Fact]
	public void Job08_TheTownSellsBuysHealsAndGivesAQuest()
	{
		Play.NewGame(1, "Ada");
		CharacterOverworld ada = Play.CurrentHero;
		MiniHexTown town = (MiniHexTown)ada.m_HexLand.m_POI;
		Start.Call("DebugOptionMenu.CurrentPlayerAddGold");
		int gold = ada.m_CharacterStats.m_Gold;

		OpenLocationMenu(ada);
		Assert.Equal("Fort Mark", uiLocationMenuDisplay.Instance.m_Title.text);
		Assert.Equal(new[] { "Market", "Quest Board", "Services", "Leave" }, Entries());

		// Market: an item bought leaves the town's stock for the backpack, then is sold back for its sell value.
		ClickEntry("Market");
		Assert.Equal("Town Market", uiBuyMenuHud.Instance.m_HeaderTitle.text);
		int stock = town.m_ShopItemStockCurrent.GetItemCount(FTK_itembase.ID.herbGodsbeard1);
		int had = Backpack(ada, FTK_itembase.ID.herbGodsbeard1);
		int cost = FTK_itemsDB.GetDB().GetEntry(FTK_itembase.ID.herbGodsbeard1).GetCost(ada, town);
		ClickIcon("Godsbeard");
		Start.Click("ItemMenuPrefab(Clone)/ActiveRoot/BuyButton");
		Start.Frames(3);
		Assert.Equal(gold - cost, ada.m_CharacterStats.m_Gold);
		Assert.Equal(had + 1, Backpack(ada, FTK_itembase.ID.herbGodsbeard1));
		Assert.Equal(stock - 1, town.m_ShopItemStockCurrent.GetItemCount(FTK_itembase.ID.herbGodsbeard1));

		Start.Click("uiBuyMenuHud/m_SellTab");
		Start.Frames(2);
		int value = FTK_itemsDB.GetDB().GetEntry(FTK_itembase.ID.herbGodsbeard1).GetSellValue(ada, town);
		Assert.InRange(value, 1, cost - 1);
		ClickIcon("Godsbeard");
		Start.Click("ItemMenuPrefab(Clone)/ActiveRoot/SellButton");
		Start.Frames(3);
		Assert.Equal(gold - cost + value, ada.m_CharacterStats.m_Gold);
		Assert.Equal(had, Backpack(ada, FTK_itembase.ID.herbGodsbeard1));
		Start.Click("uiBuyMenuHud/m_OkayButton");
		BackToMenu();

		// Services: the healer heals fully for its price.
		gold = ada.m_CharacterStats.m_Gold;
		UnityHost.RunFrame(() => ada.m_CharacterStats.TakeSecondaryDamageNonCombat(10, CharacterStats.SecondayDamageType.Default));
		Assert.True(ada.m_CharacterStats.m_HealthCurrent < ada.m_CharacterStats.MaxHealth);
		ClickEntry("Services");
		Assert.StartsWith("Healer (", uiTownServiceMenu.Instance.m_ListRoot.GetChild(1).GetComponentInChildren<Text>().text);
		Start.Click("uiTownServiceMenu/m_ListRoot/ServiceButtonPrefab(Clone)#2");
		Assert.Equal(ada.m_CharacterStats.MaxHealth, ada.m_CharacterStats.m_HealthCurrent);
		Assert.Equal(gold - town.GetServiceCost(MiniHexServiceType.Healer, ada), ada.m_CharacterStats.m_Gold);
		UnityHost.RunFrame(uiTownServiceMenu.Instance.DisableMenu);
		BackToMenu();

		// Quest board: a side quest taken is the party's, and the town offers no more for now.
		ClickEntry("Quest Board");
		int quest = town.m_QuestList[0];
		Start.Click("uiGetQuestMenu/m_ListRoot/m_QuestItemPrefab(Clone)/m_Button#1");
		Assert.Contains("Objectives", uiGetQuestMenu.Instance.m_ListRoot.GetComponentInChildren<uiQuestDetail>().m_Text.text);
		Start.Click("uiGetQuestMenu/m_ListRoot/m_QuestDetailPrefab(Clone)/m_AcceptButton");
		Start.Frames(5);
		Assert.Contains(quest, GameEventManager.Instance.m_SideQuestIDs);
		Assert.Empty(town.m_QuestList);
		BackToMenu();

		// Leaving: the menu shuts (FSM Shutdown) and the turn FSM goes on.
		ClickEntry("Leave");
		Start.Call("uiLocationMenuDisplay.Shutdown");
		Start.Frames(3);
		Start.Call("uiLocationMenuDisplay.ShutdownComplete");
		Assert.False(uiLocationMenuDisplay.Instance.IsShowing());
		Assert.Equal("ContinueEndTurn", Fsm.EventLog.Last().EventName);
		Assert.Empty(Start.Errors);
	}

	// A hero devotes to one sanctum only, and a devoted sanctum takes no one else.
	[Fact]
	public void ASanctumTakesOneHeroAndAHeroOneSanctum()
	{
		Play.NewGame(1, "Ada");
		CharacterOverworld ada = Play.CurrentHero;
		MiniHexSanctum sanctum = (MiniHexSanctum)GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Sanctum)[0];
		MiniHexSanctum other = (MiniHexSanctum)GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Sanctum)[1];
		UnityHost.RunFrame(() => ada.SnapTo(sanctum.m_HexLand, false, true));
		OpenLocationMenu(ada);
		Assert.True(sanctum.OnDevoteCheck(ada, false));
		ClickEntry("Devote");
		Start.Frames(120);
		Assert.Contains("Ada has gained", FTKUI.Instance.m_PortraitMessage.m_Message.text);
		Start.Click("FTKUI/FTKClickAnywhere/Button");

		Assert.Equal(sanctum.m_ID, ada.m_CharacterStats.m_MySanctumID);
		Assert.True(sanctum.m_SanctumClaimed);
		Assert.False(sanctum.ShowLocationMenu());
		Assert.False(other.ShowLocationMenu());
		Assert.False(other.OnDevoteCheck(ada, false));
		Assert.Empty(Start.Errors);
	}

	// The gambling den's buy-in is the stake of a luck roll whose winnings are counted from the stake.
	[Fact]
	public void TheGamblingDenPaysByTheStake()
	{
		Play.NewGame(1, "Ada");
		CharacterOverworld ada = Play.CurrentHero;
		MiniEncounter den = (MiniEncounter)GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.MiniEncounter).First(m => ((MiniEncounter)m).m_Type == FTK_miniEncounter.ID.GamblingDen);
		UnityHost.RunFrame(() => ada.SnapTo(den.m_HexLand, false, true));
		Start.Call("DebugOptionMenu.CurrentPlayerAddGold");
		int gold = ada.m_CharacterStats.m_Gold;

		// The movement FSM's encounter state opens the encounter menu; its graph initializes it on "initialize".
		UnityHost.RunFrame(() => FTKUI.Instance.EnableEncounterMenu(false, new ContinueFSM(ada.m_TurnEngage.Fsm, "Continue")));
		Start.Frames(5);
		Start.Call("uiEncounterMenu.InitializeMenu", "false");
		FTKUI.Instance.m_EncounterMenu.m_MenuFSM.Fsm.ActiveStateName = "EnableMenu";
		Start.Frames(10);
		uiGambleDenMenu menu = FTKUI.Instance.m_EncounterMenu.m_GambleDenMenu;
		Assert.Equal("Gambling Den", FTKUI.Instance.m_EncounterMenu.m_PoiName.text);

		int stake = den.GetBuyIn();
		UnityHost.RunFrame(menu.m_Buttons[SubPanelBaseBase.ButtonID.BuyIn].GetComponent<Button>().Click);
		Assert.Equal(gold - stake, ada.m_CharacterStats.m_Gold);

		// Every slot a success (the developer cheat): the best outcome, three times the stake.
		GameCheat.Instance.m_AceSkillRoll = true;
		GameObject gamble = menu.m_Buttons[SubPanelBaseBase.ButtonID.Attempt].gameObject;
		UnityHost.RunFrame(() => ExecuteEvents.Execute(gamble, new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler));
		Start.Frames(3);
		UnityHost.RunFrame(gamble.GetComponent<Button>().Click);
		for (int f = 0; f < 600 && ada.m_CharacterStats.m_Gold == gold - stake; f++)
			Start.Frames(1);
		GameCheat.Instance.m_AceSkillRoll = false;
		Assert.Equal(gold - stake + 3 * stake, ada.m_CharacterStats.m_Gold);
		Assert.Equal(1, den.m_Secondary);
		Assert.Empty(Start.Errors);
	}
}
