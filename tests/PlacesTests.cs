using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FTKPlayer;
using GridEditor;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Places: the start town's menu (market, services, quest board), a sanctum's devotion, the gambling den's luck roll, a safe camp,
// portals, a port's boats and an airship, opened the way the hero's turn and movement FSMs open them and played through their buttons.
public class PlacesTests
{
	static readonly string s_Home = Path.Combine(Path.GetTempPath(), "ftk-places-" + Guid.NewGuid().ToString("N"));

	public PlacesTests()
	{
		Environment.SetEnvironmentVariable("FTK_HOME", s_Home);
	}

	// The turn FSM's state for a hero on a place: the place's location menu, its FSM then in its Showing state.
	static void OpenLocationMenu(CharacterOverworld _cow)
	{
		Start.Run("call " + Play.Q(_cow, "CharacterOverworld.OnEncounterLocation") + " " + Play.Q(_cow.m_TurnEngage, "Continue"));
		Start.Frames(5);
		Start.Run("fsm GUIMain/uiLocationMenuDisplay/m_FSM Showing");
	}

	static string[] Entries()
	{
		return uiLocationMenuDisplay.Instance.m_MenuPanel.GetComponentsInChildren<uiLocationMenuEntry>().Select(e => e.m_Text0.text).ToArray();
	}

	// A click on a menu entry; an entry opening a sub menu sends ShowSubMenu, on which the graph slides it in.
	static void ClickEntry(string _text)
	{
		int i = Array.IndexOf(Entries(), _text);
		FsmEventRecord mark = Play.Mark();
		Start.Click("GUIMain/uiLocationMenuDisplay/m_MenuPanel/m_EntryPrefab(Clone)#" + (i + 1));
		if (Play.Since(mark).Contains("ShowSubMenu"))
			Start.Call("uiLocationMenuDisplay.SlideOutMainMenu");
		Start.Frames(5);
	}

	// A sub menu left sends Done: the graph brings the main menu back.
	static void BackToMenu()
	{
		Start.Call("uiLocationMenuDisplay.Unhide");
		Start.Frames(5);
		Start.Run("fsm GUIMain/uiLocationMenuDisplay/m_FSM Showing");
	}

	// The movement FSM's stop at a hex, after a walk or a click on the hero's own hex: the place's menu when it has one to show.
	static void StopAtHex(CharacterOverworld _cow)
	{
		Start.Run("call " + Play.Q(_cow, "CharacterOverworld.OnStopAtHex") + " Movement:Continue");
		Start.Run("call " + Play.Q(_cow, "CharacterOverworld.OnStopAtHex2") + " Movement:Continue");
		Start.Frames(5);
		if (uiLocationMenuDisplay.Instance.IsShowing())
			Start.Run("fsm GUIMain/uiLocationMenuDisplay/m_FSM Showing");
	}

	// A click on the hero's own hex (fsm event Movement reengageMovement), then the stop there.
	static void ClickOwnHex(CharacterOverworld _cow, bool _stop = true)
	{
		Start.Run("call UnityEngine.Input.SetMousePosition 0,0,0");
		Play.Track();
		FsmEventRecord mark = Play.Mark();
		Play.ClickHex(_cow.m_HexLand);
		Assert.Contains("reengageMovement", Play.Since(mark));
		if (_stop)
			StopAtHex(_cow);
	}

	// The menu's FSM on Shutdown: the menu slides away and the FSM waiting on it goes on; returns the event it got.
	static string ShutMenu()
	{
		Start.Call("uiLocationMenuDisplay.Shutdown");
		Start.Frames(3);
		Start.Call("uiLocationMenuDisplay.ShutdownComplete");
		return Fsm.EventLog.Last().EventName;
	}

	static HexLand Free(HexLand _hex, Func<HexLand, bool> _ok)
	{
		return _hex.m_Neighbors.Take(_hex.m_NeighborCount).FirstOrDefault(h => h && !h.HasPOI() && h.m_PlayersInHex.Count == 0 && _ok(h));
	}

	static bool Land(HexLand _hex) { return _hex.m_Type == HexLand.Type.Land && _hex.CanTravel(); }

	static void ClickIcon(string _name)
	{
		uiItemIcon icon = uiBuyMenuHud.Instance.m_ItemGrid.GetComponentsInChildren<uiItemIcon>().First(i => i.m_NameText.text == _name);
		Start.Run("click " + Start.NameOf(icon.gameObject));
	}

	static int Backpack(CharacterOverworld _cow, FTK_itembase.ID _id)
	{
		return _cow.m_PlayerInventory.m_ContainerBackpack.GetItemCount(_id);
	}

	[Fact]
	public void TheTownSellsBuysHealsAndGivesAQuest()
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
		Start.Click("uiBuyMenuHud/m_BuyTab");
		Start.Frames(2);
		Assert.Contains("Godsbeard", uiBuyMenuHud.Instance.m_ItemGrid.GetComponentsInChildren<uiItemIcon>().Select(i => i.m_NameText.text));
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
		Assert.Equal("Your wounds are healed.", uiTownServiceMenu.Instance.m_DescriptionText.text);
		// At full health the healer takes no gold.
		gold = ada.m_CharacterStats.m_Gold;
		Start.Click("uiTownServiceMenu/m_ListRoot/ServiceButtonPrefab(Clone)#2");
		Assert.Equal(gold, ada.m_CharacterStats.m_Gold);
		Start.Run("call uiTownServiceMenu.DisableMenu");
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
		Start.Run("call FTKUI.EnableEncounterMenu false " + Play.Q(ada.m_TurnEngage, "Continue"));
		Start.Frames(5);
		Start.Call("uiEncounterMenu.InitializeMenu", "false");
		Start.Run("fsm FTKUI/m_EncounterMenu/m_MenuFSM EnableMenu");
		Start.Frames(10);
		uiGambleDenMenu menu = FTKUI.Instance.m_EncounterMenu.m_GambleDenMenu;
		Assert.Equal("Gambling Den", FTKUI.Instance.m_EncounterMenu.m_PoiName.text);

		int stake = den.GetBuyIn();
		Fight.Press(menu.m_Buttons[SubPanelBaseBase.ButtonID.BuyIn]);
		Assert.Equal(gold - stake, ada.m_CharacterStats.m_Gold);

		// Every slot a success (the developer cheat): the best outcome, three times the stake.
		GameCheat.Instance.m_AceSkillRoll = true;
		GameObject gamble = menu.m_Buttons[SubPanelBaseBase.ButtonID.Attempt].gameObject;
		Start.Run("point " + Start.NameOf(gamble));
		Start.Frames(3);
		Fight.Press(gamble.transform);
		for (int f = 0; f < 600 && ada.m_CharacterStats.m_Gold == gold - stake; f++)
			Start.Frames(1);
		GameCheat.Instance.m_AceSkillRoll = false;
		Assert.Equal(gold - stake + 3 * stake, ada.m_CharacterStats.m_Gold);
		Assert.Equal(1, den.m_Secondary);
		Assert.Empty(Start.Errors);
	}

	// A tinderbox lights a safe camp: its hero meditates there (full focus) and rests there (healed at the end of the turn), each ending
	// the turn; the fire burns out after its turns. A pair of magic portals: the hero walks onto one and enters, and stands at the other.
	[Fact]
	public void ACampIsRestedAtAndBurnsOutAndAPortalLeadsAcross()
	{
		UnityEngine.Random.InitState(1);
		Play.NewGame(1, "Ada");
		CharacterOverworld ada = Play.CurrentHero;
		Play.Roll();
		Play.MoveTo(Free(ada.m_HexLand, Land));
		StopAtHex(ada);

		UnityHost.RunFrame(() => ada.AddItemToBackpack(FTK_itembase.ID.conTinderbox, true));
		Start.Click("PlayerHudPrefab(Clone)/OpenInventory#1");
		Start.Frames(30);
		Start.Click("FTKUI/PlayerInventory/InventoryRoot/BackpackUIContainer/m_ItemTarget(Clone)/ItemIconPrefab(Clone)#2");
		Start.Frames(5);
		Start.Click("ItemMenuPrefab(Clone)/ActiveRoot/UseButton");
		Start.Frames(30);
		Start.Click("PlayerHudPrefab(Clone)/OpenInventory#1");
		Start.Frames(30);
		MiniHexSafeCamp camp = Assert.IsType<MiniHexSafeCamp>(ada.m_HexLand.m_POI);
		Assert.Equal(0, Backpack(ada, FTK_itembase.ID.conTinderbox));
		Assert.Same(ada, camp.m_Owner);
		Assert.Equal("3", camp.m_MarkerTimer.m_TimerText.text);

		ClickOwnHex(ada);
		Assert.Equal("Safe Camp", uiLocationMenuDisplay.Instance.m_Title.text);
		Assert.Equal("The fire burns out after 3 turns.", uiLocationMenuDisplay.Instance.m_LoreText.text);
		Assert.Equal(new[] { "Rest", "Meditate", "Leave" }, Entries());
		UnityHost.RunFrame(() => ada.m_CharacterStats.UpdateFocusPoints(-2, true));
		ClickEntry("Meditate");
		Assert.Equal(ada.m_CharacterStats.MaxFocus, ada.m_CharacterStats.m_FocusPoints);
		Assert.Equal("Continue", ShutMenu());
		Play.EndOfTurn();
		Assert.Equal("2", camp.m_MarkerTimer.m_TimerText.text);

		// The next turn, hurt, the hero rests by the fire: the end of the turn heals as an inn does.
		Play.Roll();
		UnityHost.RunFrame(() => ada.m_CharacterStats.TakeSecondaryDamageNonCombat(10, CharacterStats.SecondayDamageType.Default));
		ClickOwnHex(ada);
		ClickEntry("Rest");
		Assert.Equal(1, ada.m_CharacterStats.m_InnQue);
		ShutMenu();
		Play.EndOfTurn();
		Assert.Equal(ada.m_CharacterStats.MaxHealth, ada.m_CharacterStats.m_HealthCurrent);
		Assert.Equal(0, ada.m_CharacterStats.m_InnQue);
		Assert.Equal("1", camp.m_MarkerTimer.m_TimerText.text);
		Play.EndTurn();
		Start.Frames(200);
		Assert.True(camp == null);
		Assert.Null(ada.m_HexLand.m_POI);

		// Two portals opened (as the game's MiscManager.CreateTwoPortals does), one beside the hero, the other 6 hexes away.
		Play.Roll();
		HexLand near = Free(ada.m_HexLand, Land);
		List<HexLand> range = new List<HexLand>();
		ada.m_HexLand.GetRange(6, HexLand.SelectType.Land, range);
		HexLand far = range.Last(h => !h.HasPOI() && h.CanTravel() && h.m_PlayersInHex.Count == 0);
		Start.Run("call MiscManager.CreateTwoPortals " + Play.Q(near) + " " + Play.Q(far) + " " + Play.Q(ada.m_TurnEngage, "Continue"));
		Start.Frames(10);
		MiniHexPortal portal = Assert.IsType<MiniHexPortal>(near.m_POI);
		Assert.Same(far, portal.m_PortalDestination);
		Assert.Same(near, ((MiniHexPortal)far.m_POI).m_PortalDestination);
		Assert.Equal("5", portal.m_MarkerTimer.m_TimerText.text);
		Play.MoveTo(near);
		StopAtHex(ada);
		Assert.Equal("Magic Portal", uiLocationMenuDisplay.Instance.m_Title.text);
		Assert.Equal(new[] { "Enter", "Leave" }, Entries());
		int points = ada.m_CharacterStats.m_ActionPoints;
		ClickEntry("Enter");
		Start.Frames(60);
		Assert.Contains("PortalMoveComplete", Fsm.EventLog.Select(e => e.EventName).Reverse().Take(3));
		Assert.Equal("EnterPortal", ShutMenu());
		Assert.Same(far, ada.m_HexLand);
		Assert.Equal(points, ada.m_CharacterStats.m_ActionPoints);
		Assert.Empty(Start.Errors);
	}

	// A rowboat bought at a port is launched beside it; a hero boards it and embarks the other, they sail a hex and go ashore. An airship
	// (a quest's reward) beside them: one hero walks on, picks up the other, launches, flies a hex and lands.
	[Fact]
	public void ABoatIsBoughtSailedAndLeftAndAnAirshipFliesTheParty()
	{
		UnityEngine.Random.InitState(1);
		Play.NewGame(2, "Ada");
		CharacterOverworld ada = Play.CurrentHero;
		CharacterOverworld bo = FTKHub.Instance.m_CharacterOverworlds.First(c => c != ada);
		MiniHexUtility port = GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Utility).Cast<MiniHexUtility>().First(u => u.m_ID == FTK_utility.ID.Port);
		UnityHost.RunFrame(() => { ada.SnapTo(port.m_HexLand, false, true); bo.SnapTo(port.m_HexLand, false, true); });
		Start.Call("DebugOptionMenu.CurrentPlayerAddGold");
		int gold = ada.m_CharacterStats.m_Gold;
		Play.Roll();

		ClickOwnHex(ada);
		Assert.Equal(port.m_AlternativeDisplayName, uiLocationMenuDisplay.Instance.m_Title.text);
		Assert.Equal(new[] { "Buy", "Services", "Leave" }, Entries());
		ClickEntry("Buy");
		Assert.Equal(new[] { "Godsbeard", "Rowboat", "Sailboat" }, uiBuyMenuHud.Instance.m_ItemGrid.GetComponentsInChildren<uiItemIcon>().Select(i => i.m_NameText.text));
		ClickIcon("Rowboat");
		Start.Click("ItemMenuPrefab(Clone)/ActiveRoot/BuyButton");
		Start.Frames(10);
		Assert.Equal(gold - FTK_itemsDB.GetDB().GetEntry(FTK_itembase.ID.boatA).GetCost(ada, port), ada.m_CharacterStats.m_Gold);
		Assert.Equal(0, Backpack(ada, FTK_itembase.ID.boatA));
		ShutMenu();
		MiniHexBoat boat = (MiniHexBoat)GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Boat).Single();
		Assert.Contains(boat.m_HexLand, port.m_HexLand.m_Neighbors);
		Assert.True(boat.m_HexLand.IsWater());
		Assert.Equal(20f, boat.m_Health);

		// Damaged (as a hit in a fight at sea does), the boat is mended by the port's service for its price.
		boat.m_Health = 8f;
		gold = ada.m_CharacterStats.m_Gold;
		ClickOwnHex(ada);
		ClickEntry("Services");
		Assert.Equal("Ship Repair (20)", uiTownServiceMenu.Instance.m_ListRoot.GetChild(0).GetComponentInChildren<Text>().text);
		Start.Click("uiTownServiceMenu/m_ListRoot/ServiceButtonPrefab(Clone)");
		Assert.Equal(20f, boat.m_Health);
		Assert.Equal(gold - 20, ada.m_CharacterStats.m_Gold);
		Start.Run("call uiTownServiceMenu.DisableMenu");
		// Back from the sub menu (SlideInMenu, set as on opening in Show2) the main menu's root is up again and the more-info
		// button is there only when the place has more info: a port has none.
		BackToMenu();
		Assert.False(port.HasMoreInfo);
		Assert.True(uiLocationMenuDisplay.Instance.m_MainMenuRoot.gameObject.activeSelf);
		Assert.False(uiLocationMenuDisplay.Instance.m_MoreInfoButton.gameObject.activeSelf);
		Assert.Equal(new[] { "Buy", "Services", "Leave" }, Entries());
		ClickEntry("Leave");
		ShutMenu();

		// Aboard, the boat's menu embarks the hero still at the port; the party sails with the boat.
		Assert.Contains("Arrive_EndWalk", Play.MoveTo(boat.m_HexLand));
		Assert.True(ada.IsInBoat());
		StopAtHex(ada);
		Assert.Equal("Rowboat", uiLocationMenuDisplay.Instance.m_Title.text);
		Assert.Equal("Sail over water hexes", boat.GetPOIProfile().m_Effect);
		Assert.Equal(new[] { "Embark", "Leave" }, Entries());
		ClickEntry("Embark");
		Start.Frames(60);
		ShutMenu();
		Assert.True(bo.IsInBoat());
		Assert.Equal(2, boat.m_CarryingPlayers.Count);
		HexLand sea = Free(boat.m_HexLand, h => h.IsWater() && Free(h, Land) != null);
		Play.MoveTo(sea);
		Assert.Same(sea, boat.m_HexLand);
		Assert.Same(sea, bo.m_HexLand);

		// Ashore: the boat stays on the water with the other hero aboard until his turn takes him ashore too.
		HexLand shore = Free(sea, Land);
		Play.MoveTo(shore);
		Assert.False(ada.IsInBoat());
		Assert.Same(sea, boat.m_HexLand);
		Assert.Equal(new[] { bo }, boat.m_CarryingPlayers);
		Play.EndTurn();
		Play.Roll();
		Play.MoveTo(shore);
		Assert.Empty(boat.m_CarryingPlayers);

		HexLand field = Free(shore, Land);
		Start.Run("call GameFlowMC.SpawnAirShipMiniHex " + field.m_ParentIndex + " " + field.m_Index + " 1,1,1,1 Landed");
		Start.Frames(10);
		MiniHexAirShip ship = Assert.IsType<MiniHexAirShip>(field.m_POI);
		Play.EndTurn();
		Play.Roll();
		Play.MoveTo(field);
		StopAtHex(ada);
		Assert.Equal("Airship", uiLocationMenuDisplay.Instance.m_Title.text);
		Assert.Equal(new[] { "Pick Up Party", "Embark", "Launch", "Leave" }, Entries());
		ClickEntry("Pick Up Party");
		Start.Frames(30);
		ShutMenu();
		Assert.Same(field, bo.m_HexLand);
		Assert.Equal(2, ship.m_CarryingPlayers.Count);

		ClickOwnHex(ada);
		Assert.Equal(new[] { "Launch", "Leave" }, Entries());
		ClickEntry("Launch");
		Start.Frames(200);
		Assert.Equal("Launched", ShutMenu());
		Assert.Equal(MiniHexAirShip.State.InAir, ship.m_State);
		Assert.True(ada.IsInAir());
		Assert.Same(ship, field.m_AirPOI);

		HexLand dest = Free(field, Land);
		Play.MoveTo(dest);
		Assert.Same(dest, ship.m_HexLand);
		Assert.Same(dest, bo.m_HexLand);
		ClickOwnHex(ada);
		Assert.Equal(new[] { "Land", "Leave" }, Entries());
		ClickEntry("Land");
		Start.Frames(200);
		Assert.Equal("Landed", ShutMenu());
		Assert.Equal(MiniHexAirShip.State.Landed, ship.m_State);
		Assert.False(ada.IsInAir());
		Assert.Same(ship, dest.m_POI);
		Assert.Empty(Start.Errors);
	}

	// A hero stopping at a port with a boat in her backpack is asked to launch it: yes puts it on the water beside the port.
	[Fact]
	public void APortLaunchesTheBoatAHeroCarries()
	{
		Play.NewGame(1, "Ada");
		CharacterOverworld ada = Play.CurrentHero;
		MiniHexUtility port = GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Utility).Cast<MiniHexUtility>().First(u => u.m_ID == FTK_utility.ID.Port);
		UnityHost.RunFrame(() => { ada.SnapTo(port.m_HexLand, false, true); ada.AddItemToBackpack(FTK_itembase.ID.boatB, true); });
		int gold = ada.m_CharacterStats.m_Gold;
		Play.Roll();
		ClickOwnHex(ada, false);
		Start.Run("call " + Play.Q(ada, "CharacterOverworld.OnStopAtHex") + " Movement:Continue");
		Start.Frames(10);
		Assert.Matches("^Launch your .*Boat.* from this port\\?$", FTKUI.Instance.m_GlobalMessage.m_Message.text);
		FsmEventRecord mark = Play.Mark();
		Start.Click(Start.PathOf(FTKUI.Instance.m_GlobalMessage.m_YesButton.transform));
		Start.Frames(10);
		Assert.Contains("Continue", Play.Since(mark));
		MiniHexBoat boat = (MiniHexBoat)GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Boat).Single();
		Assert.Equal(FTK_itembase.ID.boatB, boat.m_BoatItemID);
		Assert.Contains(boat.m_HexLand, port.m_HexLand.m_Neighbors);
		Assert.Equal(0, Backpack(ada, FTK_itembase.ID.boatB));
		Assert.Equal(gold, ada.m_CharacterStats.m_Gold);
		Assert.Empty(Start.Errors);
	}
}
