using System.Collections.Generic;
using FullInspector;
using GridEditor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The hero's inventory containers, the item classes found by item id, the floating and info texts,
// and the camera helpers.
[Collection("Persistence")]
public class CharactersTests
{
	[Fact]
	public void BackpackCountsItemsAndTellsItsListeners()
	{
		PlayerInventory inv = new PlayerInventory();
		ItemContainer pack = inv.Get(PlayerInventory.ContainerID.Backpack);
		int changes = 0;
		pack.ChangeEvent += c => changes++;

		pack.Add(FTK_itembase.ID.herbGodsbeard1, 1);
		pack.Add(FTK_itembase.ID.herbGodsbeard1, 2);
		pack.Add(FTK_itembase.ID.conLockpicks, 1);
		Assert.Equal(3, inv.GetItemCount(PlayerInventory.ContainerID.Backpack, FTK_itembase.ID.herbGodsbeard1));
		Assert.Equal(3, pack.m_ItemCounts[FTK_itembase.ID.herbGodsbeard1]);
		Assert.True(pack.CanAdd(FTK_itembase.ID.boat));

		Assert.True(pack.Remove(FTK_itembase.ID.herbGodsbeard1));
		Assert.Equal(2, pack.GetItemCount(FTK_itembase.ID.herbGodsbeard1, null));
		pack.Remove(FTK_itembase.ID.conLockpicks);
		Assert.False(pack.m_CountDictionary.ContainsKey(FTK_itembase.ID.conLockpicks));
		Assert.False(pack.Remove(FTK_itembase.ID.conLockpicks));
		Assert.Equal(5, changes);
	}

	[Fact]
	public void EquipSlotHoldsOneItem()
	{
		PlayerInventory inv = new PlayerInventory();
		ItemContainer head = inv.Get(PlayerInventory.ContainerID.Head);
		Assert.True(head.IsEmpty());
		Assert.Equal(FTK_itembase.ID.None, head.GetOne());
		Assert.True(head.CanAdd(FTK_itembase.ID.helmetHeavy2));

		head.Add(FTK_itembase.ID.helmetHeavy2, 1);
		head.Add(FTK_itembase.ID.helmetHeavy2, 1);
		Assert.Equal(1, head.GetItemCount(FTK_itembase.ID.helmetHeavy2));
		Assert.False(head.CanAdd(FTK_itembase.ID.helmetWizard1));
		Assert.Equal(FTK_itembase.ID.helmetHeavy2, head.GetOne());

		head.Remove(FTK_itembase.ID.helmetHeavy2);
		Assert.True(head.IsEmpty());
		Assert.False(inv.Get(PlayerInventory.ContainerID.Belt).CanAdd(FTK_itembase.ID.None));
	}

	[Fact]
	public void InventoryReadsBackFromASave()
	{
		PlayerInventory inv = new PlayerInventory();
		inv.m_ContainerBackpack.Add(FTK_itembase.ID.conMead, 2);
		inv.m_ContainerBody.Add(FTK_itembase.ID.armorCloth1, 1);

		string saved = SerializationHelpers.SerializeToContent<PlayerInventory, FullSerializerSerializer>(inv);
		PlayerInventory back = SerializationHelpers.DeserializeFromContent<PlayerInventory, FullSerializerSerializer>(saved);
		back.Setup();

		Assert.Equal(2, back.GetItemCount(PlayerInventory.ContainerID.Backpack, FTK_itembase.ID.conMead));
		Assert.Equal(FTK_itembase.ID.armorCloth1, back.Get(PlayerInventory.ContainerID.Body).GetOne());
		Assert.False(back.m_ContainerBody.CanAdd(FTK_itembase.ID.armorCloth3));
		bool told = false;
		back.m_ContainerBackpack.ChangeEvent += c => told = true;
		back.m_ContainerBackpack.Add(FTK_itembase.ID.conMead, 1);
		Assert.True(told);
	}

	[Fact]
	public void ItemClassIsFoundByItemId()
	{
		Assert.IsType<FTKItemName.conMead>(FTKItemName.FTKItem.Get(FTK_itembase.ID.conMead));
		Assert.IsType<FTKItemName.candyBlack>(FTKItemName.FTKItem.Get(FTK_itembase.ID.candyBlack));
		Assert.IsType<FTKItemName.herbGodsbeard1>(FTKItemName.FTKItem.Get(FTK_itembase.ID.herbGodsbeard1));
		FTKItemName.FTKItem boat = FTKItemName.FTKItem.Get(FTK_itembase.ID.boat);
		Assert.IsAssignableFrom<Movement.IPickHexClient>(boat);
		Assert.Same(boat, FTKItemName.FTKItem.Get(FTK_itembase.ID.boat));
		Assert.Equal(FTK_itembase.ID.boat, boat.m_ItemID);
		Assert.Equal(FTK_proficiencyTable.ID.orbAttackUp, FTKItemName.FTKItem.Get(FTK_itembase.ID.conFahrulMule).ProficiencyToUse);
		Assert.Equal(FTK_proficiencyTable.ID.None, FTKItemName.FTKItem.Get(FTK_itembase.ID.conMead).ProficiencyToUse);
		FTKItemName.FTKItem plain = FTKItemName.FTKItem.Get(FTK_itembase.ID.royalJewel);
		Assert.Equal(typeof(FTKItemName.FTKItem), plain.GetType());
		Assert.Equal(0, plain.GetValue(null));
		// nobody can use an item without a hero
		Assert.False(FTKItemName.FTKItem.Get(FTK_itembase.ID.conCookie).CanUse(null, false));
	}

	[Fact]
	public void HudTextsGoAfterTheirTimeOrOnANewScreen()
	{
		UnityHost.Reset();
		HudTextManager htm = new GameObject("HudTextManager").AddComponent<HudTextManager>();
		Assert.Same(htm, HudTextManager.Instance);

		htm.SpawnOverWorld(Vector3.zero, "+5", HudTextManager.HudTextID.Status);
		htm.SpawnOverlay(Vector3.zero, "12", HudTextManager.HudTextID.CritDamage);
		htm.SpawnOverWorld(Vector3.zero, string.Empty, HudTextManager.HudTextID.Status);
		UnityHost.RunFrame();
		Text[] texts = htm.GetComponentsInChildren<Text>();
		Assert.Equal(new[] { "+5", "12" }, System.Array.ConvertAll(texts, t => t.text));

		htm.IncrementCounter();
		UnityHost.RunFrame();
		Assert.Empty(htm.GetComponentsInChildren<Text>());

		htm.SpawnOverWorld(Vector3.zero, "late", HudTextManager.HudTextID.Status);
		UnityHost.RunFrames(5);
		Text late = htm.GetComponentInChildren<Text>();
		Assert.True(late.color.a < 1f);
		UnityHost.RunFrames(Mathf.CeilToInt(htm.m_LifeTime / UnityHost.FrameStep) + 1);
		Assert.Null(htm.GetComponentInChildren<Text>());
		UnityHost.Reset();
	}

	[Fact]
	public void InfoTextKeepsTheNewestLines()
	{
		UnityHost.Reset();
		uiInfoTextManager info = new GameObject("info").AddComponent<uiInfoTextManager>();
		info.m_MaxLines = 2;
		info.m_Colors = new Color[] { Color.red };
		info.AddTextInfo("a");
		info.AddTextInfoColor("b", 0);
		info.AddTextInfoColor("c", 7);
		UnityHost.RunFrame();
		Text[] lines = info.GetComponentsInChildren<Text>();
		Assert.Equal(new[] { "b", "c" }, System.Array.ConvertAll(lines, t => t.text));
		Assert.Equal(Color.red, lines[0].color);
		Assert.Equal(info.m_DefaultColor, lines[1].color);
		UnityHost.RunFrames(Mathf.CeilToInt(info.m_LifeTime / UnityHost.FrameStep) + 1);
		Assert.Empty(info.GetComponentsInChildren<Text>());
		UnityHost.Reset();
	}

	[Fact]
	public void CameraGoesToTheFollowedObject()
	{
		UnityHost.Reset();
		RtsCamera rts = new GameObject("cam").AddComponent<RtsCamera>();
		GameObject poi = new GameObject("poi");
		poi.transform.position = new Vector3(10f, 0f, 20f);
		FollowHelper fh = poi.AddComponent<FollowHelper>();
		fh.FollowTarget = poi;

		fh.SetCameraTarget(false);
		Assert.Equal(poi.transform.position, rts.LookAt);
		Assert.True(new CheckCameraToTargetDist(0.01f).CloseEnough());

		poi.transform.position = new Vector3(300f, 0f, 300f);
		fh.SetCameraTarget(true);
		Assert.Equal(poi.transform.position, rts.LookAt);
		Assert.False(new CheckCameraToTargetDist(0.01f).CloseEnough());
		UnityHost.Reset();
	}

	[Fact]
	public void SlotsWithoutTheirFxStayQuiet()
	{
		UnityHost.Reset();
		CharacterDummyStatusFX fx = new GameObject("fx").AddComponent<CharacterDummyStatusFX>();
		GameObject poison = new GameObject("poison");
		poison.transform.SetParent(fx.transform, false);
		GameObject turn = new GameObject("turn");
		turn.transform.SetParent(fx.transform, false);
		new GameObject("ring").transform.SetParent(turn.transform, false);
		fx.m_TurnMarker = turn;
		fx.m_FollowFx.Add(new CharacterDummyStatusFX.FollowFx { m_Category = ProficiencyBase.Category.Poison, m_Fx = poison });
		fx.Initialize(null);
		Assert.False(poison.activeSelf);
		Assert.False(turn.activeSelf);

		fx.SetFollowFx(ProficiencyBase.Category.Poison, ProficiencyBase.SubCategory.None, true);
		fx.RecursiveOn(fx.m_TurnMarker.transform);
		Assert.True(poison.activeSelf);
		Assert.True(turn.transform.GetChild(0).gameObject.activeSelf);
		fx.FocusFXOn();
		fx.SetFollowFx(ProficiencyBase.Category.Curse, ProficiencyBase.SubCategory.None, true);
		fx.AllOff();
		Assert.False(poison.activeSelf);
		UnityHost.Reset();
	}
}
