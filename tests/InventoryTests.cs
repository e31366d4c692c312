using System;
using System.IO;
using System.Linq;
using FTKPlayer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Inventory: the backpack and what the hero wears, an item's card and its menu (equip, unequip, use), a tooltip, a herb used from the
// belt on the hud, herbs used from the backpack, gold given to another hero; a cursed hero's stats page.
public class InventoryTests
{
	static readonly string s_Home = Path.Combine(Path.GetTempPath(), "ftk-inventory-" + Guid.NewGuid().ToString("N"));
	const string Backpack = "FTKUI/PlayerInventory/InventoryRoot/BackpackUIContainer/m_ItemTarget(Clone)";
	const string Armour = "FTKUI/PlayerInventory/InventoryRoot/Equipped/ArmourUIContainer/m_Target/ItemIconPrefab(Clone)";
	const string RightHand = "FTKUI/PlayerInventory/InventoryRoot/Equipped/RightHandUIContainer/m_Target/ItemIconPrefab(Clone)";
	const string Menu = "ItemMenuPrefab(Clone)/ActiveRoot/";

	public InventoryTests()
	{
		Environment.SetEnvironmentVariable("FTK_HOME", s_Home);
	}

	static string Text(string path) { return Start.Find(path).GetComponent<Text>().text; }

	static string[] Shown(string path) { return Start.Find(path).transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.Find("NameText").GetComponent<Text>().text).ToArray(); }

	[Fact]
	public void ItemsAreEquippedUsedFromTheBeltAndGoldIsGiven()
	{
		Play.NewGame(2, "Ada");
		CharacterOverworld ada = GameLogic.Instance.GetCurrentCOW();
		CharacterOverworld other = FTKHub.Instance.m_CharacterOverworlds.First(c => c != ada);

		// Ada's inventory from her hud: name, gold, the backpack and what she wears.
		Start.Click("PlayerHudPrefab(Clone)/OpenInventory#1");
		Start.Frames(30);
		Assert.Equal("Ada", Text("FTKUI/PlayerInventory/m_playerNameDisplay"));
		Assert.Equal("20", Text("FTKUI/PlayerInventory/m_playerGoldDisplay"));
		Assert.Equal(new[] { "Godsbeard (1)", "Town Teleport (1)" }, Shown(Backpack));
		Assert.Equal("Cloth Armor", Text(Armour + "/NameText"));

		// The armor's card, then Unequip from its menu: it goes to the backpack and her armor drops.
		Start.Click(Armour);
		Start.Frames(5);
		Assert.Equal("Cloth Armor", Text("FTKUI/m_ItemCardDisplay/m_ItemDetail/m_ItemTitle"));
		Assert.Equal("+1 Armor\n+1 Resistance", Text("FTKUI/m_ItemCardDisplay/m_ItemDetail/m_ArmorPanel/m_EquippableProperties"));
		Start.Click(Menu + "UnequipButton");
		Start.Frames(5);
		Assert.Equal(new[] { "Godsbeard (1)", "Cloth Armor (1)", "Town Teleport (1)" }, Shown(Backpack));
		Assert.Equal("1", Text("FTKUI/PlayerInventory/m_playerDefensePhysical"));

		// Equip it again from the backpack; pointing at the herb shows its name.
		Start.Click(Backpack + "/ItemIconPrefab(Clone)#2");
		Start.Frames(5);
		Assert.Equal("Equip", Text(Menu + "EquipButton/Label"));
		Start.Click(Menu + "EquipButton");
		Start.Frames(5);
		Assert.Equal("Cloth Armor", Text(Armour + "/NameText"));
		Assert.Equal("2", Text("FTKUI/PlayerInventory/m_playerDefensePhysical"));

		// Her hammer's card, then unequipped and equipped again from the backpack.
		Start.Click(RightHand);
		Start.Frames(5);
		Assert.Equal("Smithing Hammer", Text("FTKUI/m_ItemCardDisplay/m_ItemDetail/m_ItemTitle"));
		Start.Click(Menu + "UnequipButton");
		Start.Frames(5);
		Start.Click(Backpack + "/ItemIconPrefab(Clone)#2");
		Start.Frames(5);
		Start.Click(Menu + "EquipButton");
		Start.Frames(5);
		Assert.Equal("Smithing Hammer", Text(RightHand + "/NameText"));
		GameObject herb = Start.Find(Backpack + "/ItemIconPrefab(Clone)#1");
		Start.Run("point " + Start.NameOf(herb));
		Start.Frames(5);
		Assert.Equal("Godsbeard", Text("FTKUI/uiToolTipManager/m_ToolTipRoot/m_ToolTipText"));
		// The arrows show the other hero's inventory, then hers again.
		Start.Click("FTKUI/PlayerInventory/CyclePlayerRight");
		Assert.Equal(other.m_CharacterStats.m_CharacterName, Text("FTKUI/PlayerInventory/m_playerNameDisplay"));
		Start.Click("FTKUI/PlayerInventory/CyclePlayerLeft");
		Assert.Equal("Ada", Text("FTKUI/PlayerInventory/m_playerNameDisplay"));
		Start.Click("PlayerHudPrefab(Clone)/OpenInventory#1");
		Start.Frames(30);
		Assert.False(uiPlayerInventory.Instance.gameObject.activeSelf);

		// Hurt (the loss shown over her), Ada uses her Godsbeard from the belt on her hud: healed, the herb spent.
		UnityHost.RunFrame(() => ada.m_CharacterStats.TakeSecondaryDamageNonCombat(10, CharacterStats.SecondayDamageType.Default));
		Start.Frames(10);
		Assert.Equal("14 / 24", Text("PlayerHudPrefab(Clone)/m_HealthText#1"));
		Assert.Contains("-10 HEALTH", HudTextManager.Instance.m_OverWorldRoot.GetComponentsInChildren<Text>().Select(t => t.text));
		Start.Click("PlayerHudPrefab(Clone)/BeltIcons/QuickItemMaster(Clone)#1");
		Start.Frames(10);
		Assert.Equal("24 / 24", Text("PlayerHudPrefab(Clone)/m_HealthText#1"));
		Assert.Equal(0, ada.m_PlayerInventory.m_ContainerBackpack.GetItemCount(GridEditor.FTK_itembase.ID.herbGodsbeard1, null));

		// Poisoned and a focus point spent, she uses a Panax, a Focus Herb and a Swiftroot from her backpack: cured, the focus back, a move more.
		UnityHost.RunFrame(() =>
		{
			ada.m_CharacterStats.SetPoison(1);
			ada.m_CharacterStats.UpdateFocusPoints(-1, true);
			ada.AddItemToBackpack(GridEditor.FTK_itembase.ID.herbPanax1, true);
			ada.AddItemToBackpack(GridEditor.FTK_itembase.ID.herbFocus1, true);
			ada.AddItemToBackpack(GridEditor.FTK_itembase.ID.herbAction1, true);
		});
		int focus = ada.m_CharacterStats.m_FocusPoints, moves = ada.m_CharacterStats.m_ActionPoints;
		Start.Click("PlayerHudPrefab(Clone)/OpenInventory#1");
		Start.Frames(30);
		foreach (string used in new[] { "Panax (1)", "Focus Herb (1)", "Swiftroot (1)" })
		{
			Assert.Equal(used, Shown(Backpack)[0]);
			Start.Click(Backpack + "/ItemIconPrefab(Clone)#1");
			Start.Frames(5);
			Start.Click(Menu + "UseButton");
			Start.Frames(30);
		}
		Assert.False(ada.m_CharacterStats.IsPoisoned);
		Assert.Equal(focus + 1, ada.m_CharacterStats.m_FocusPoints);
		Assert.Equal(moves + 1, ada.m_CharacterStats.m_ActionPoints);
		Start.Click("PlayerHudPrefab(Clone)/OpenInventory#1");
		Start.Frames(30);

		// 5 of her 20 gold to the other hero.
		Start.Click("PlayerHudPrefab(Clone)/GoldMenuButton#1");
		Start.Frames(5);
		Assert.Equal("20", Text("FTKUI/GoldMenu/GoldCount"));
		Start.Set("FTKUI/GoldMenu/Entries/FirstEntry/InputField", "5");
		Assert.Equal("15", Text("FTKUI/GoldMenu/GoldCount"));
		Start.Click("FTKUI/GoldMenu/ButtonsRoot/GiveButton");
		Start.Frames(5);
		Assert.Equal(15, ada.m_CharacterStats.m_Gold);
		Assert.Equal(25, other.m_CharacterStats.m_Gold);
		Assert.Equal("25", Text("PlayerHudPrefab(Clone)/m_GoldValueDisplay#2"));

		// A hex out of town, she uses her Town Teleport: the stat penalty question answered No, the item kept; used again, Yes, and
		// the town she has visited picked from the menu: she is there, the item spent, her stats penalized.
		HexLand town = ada.m_HexLand;
		Start.Run("call " + Play.Q(ada, "CharacterOverworld.SnapTo") + " " + Play.Q(Play.FreeNeighbor(town)) + " false true");
		UseTownTeleport();
		Assert.Equal("Are you sure? All your stats will change by -1%.", FTKUI.Instance.m_GlobalMessage.m_Message.text);
		Start.Click("GUIMain/m_GlobalMessage/m_ChoiceButtonPanel/m_NoButton");
		Start.Frames(30);
		Assert.True(ada.HasInventoryItem(GridEditor.FTK_itembase.ID.townTeleport));
		UseTownTeleport();
		Start.Click("GUIMain/m_GlobalMessage/m_ChoiceButtonPanel/m_YesButton");
		Start.Frames(30);
		Assert.Equal(new[] { town.GetPOI().GetPOIDisplayValue(), "Cancel" }, Start.Find("FTKUI/m_ChooseRewardMenu").GetComponentsInChildren<uiChooseRewardButton>().Select(b => b.m_Text.text));
		Start.Click("m_ChooseRewardButton(Clone)#1");
		Start.Frames(60);
		Assert.Same(town, ada.m_HexLand);
		Assert.False(ada.HasInventoryItem(GridEditor.FTK_itembase.ID.townTeleport));
		Assert.Equal(-0.01f, ada.m_CharacterStats.m_AugmentedVitality, 3);
		Assert.Empty(Start.Errors);
	}

	// With a gamepad: the D-pad walks from the inventory's category into the backpack, A opens the Town Teleport's menu with its Use
	// selected, A on Use; its "Are you sure?" answered No with the pad (the D-pad onto No, A): no town to pick, the item kept, the hero
	// where she was. The inventory opened again, the D-pad up from the category walks onto what she wears: A on her armor opens its menu
	// with Unequip selected, A on Unequip puts it in the backpack.
	[Fact]
	public void TheTownTeleportIsAnsweredNoAndTheArmorUnequippedWithAGamepad()
	{
		// A gamepad plugged in before the game: the hero takes every gamepad.
		Start.Boot();
		Rewired.Joystick pad = Rewired.ReInput.controllers.AddJoystick("Gamepad");
		Play.ToCharacterCreation();
		Start.Click("CreatePlayerUI 2/m_RemoveButton");
		Play.EnterFahrul();
		CharacterOverworld ada = GameLogic.Instance.GetCurrentCOW();
		HexLand hex = Play.FreeNeighbor(ada.m_HexLand);
		Start.Run("call " + Play.Q(ada, "CharacterOverworld.SnapTo") + " " + Play.Q(hex) + " false true");
		Start.Click("PlayerHudPrefab(Clone)/OpenInventory#1");
		Start.Frames(30);
		OptionsTests.Press(pad, "DPadDown", 2);
		Assert.Equal("Town Teleport (1)", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.transform.Find("NameText").GetComponent<Text>().text);
		OptionsTests.Press(pad, "A");
		Assert.Equal("UseButton", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
		OptionsTests.Press(pad, "A");
		Start.Frames(30);
		Assert.Equal("Are you sure? All your stats will change by -1%.", FTKUI.Instance.m_GlobalMessage.m_Message.text);
		OptionsTests.Press(pad, "DPadRight");
		OptionsTests.Press(pad, "A");
		Start.Frames(30);
		Assert.False(FTKUI.Instance.m_GlobalMessage.m_MessagePanel.gameObject.activeSelf);
		Assert.Empty(Start.Find("FTKUI/m_ChooseRewardMenu").GetComponentsInChildren<uiChooseRewardButton>());
		Assert.True(ada.HasInventoryItem(GridEditor.FTK_itembase.ID.townTeleport));
		Assert.Same(hex, ada.m_HexLand);

		Start.Click("PlayerHudPrefab(Clone)/OpenInventory#1");
		Start.Frames(30);
		OptionsTests.Press(pad, "DPadUp");
		Assert.Same(Start.Find(Armour), UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);
		OptionsTests.Press(pad, "A");
		Assert.Equal("UnequipButton", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
		OptionsTests.Press(pad, "A");
		Start.Frames(5);
		Assert.Equal(new[] { "Godsbeard (1)", "Cloth Armor (1)", "Town Teleport (1)" }, Shown(Backpack));
		Assert.Empty(Start.Find("FTKUI/PlayerInventory/InventoryRoot/Equipped/ArmourUIContainer").GetComponentsInChildren<uiItemIcon>());
		Assert.Empty(Start.Errors);
	}

	// The stats page from the hud's status button: a Blacksmith cursed Unwell sees the curse (its tooltip too) and his class's skills.
	[Fact]
	public void ACursedHerosStatsPageShowsTheCurseAndTheClassSkills()
	{
		Play.NewGame(1, "Ada");
		CharacterOverworld ada = GameLogic.Instance.GetCurrentCOW();
		Assert.Equal(GridEditor.FTK_playerGameStart.ID.blacksmith, ada.m_CharacterStats.m_CharacterClass);
		Start.Run("call " + Play.Q(ada, "CharacterStats.SetNewCurse") + " Unwell");
		Start.Click("PlayerHudPrefab(Clone)/StatusButton#1");
		Start.Frames(5);
		uiPlayerStats page = FTKUI.Instance.m_PlayerInventory.m_PlayerStats;
		Assert.Equal(new[] { "Unwell" }, page.m_Ailments.Where(e => e.gameObject.activeSelf).Select(e => e.m_Info).ToArray());
		Assert.Contains("Unwell", page.m_Ailments[0].m_Text.text);
		Assert.Equal("Vitality is lowered.", page.m_Ailments[0].m_DetailInfo);
		Assert.Equal(new[] { "Discipline", "Bash Door", "Steady" }, page.m_ClassSkills.Where(e => e.gameObject.activeSelf).Select(e => e.m_Text.text).ToArray());
		Assert.Equal("Better odds to bash doors open.", page.m_ClassSkills[1].m_DetailInfo);
		Assert.Empty(Start.Errors);
	}

	// The Town Teleport's Use from its menu in the backpack.
	static void UseTownTeleport()
	{
		Start.Click("PlayerHudPrefab(Clone)/OpenInventory#1");
		Start.Frames(30);
		Start.Click(Backpack + "/ItemIconPrefab(Clone)#" + (Array.IndexOf(Shown(Backpack), "Town Teleport (1)") + 1));
		Start.Frames(5);
		Start.Click(Menu + "UseButton");
		Start.Frames(30);
	}
}
