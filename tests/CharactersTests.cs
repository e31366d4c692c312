using System.Collections.Generic;
using FullInspector;
using GridEditor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The hero's inventory containers and the HUD texts.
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

}
