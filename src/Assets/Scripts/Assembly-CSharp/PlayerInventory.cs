using System;
using GridEditor;

[Serializable]
public class PlayerInventory
{
	public enum ContainerID
	{
		Backpack = 0,
		Belt,
		Head,
		Body,
		Foot,
		LeftHand,
		RightHand,
		Trinket,
		Neck,
	}

	public ItemContainer m_ContainerBackpack;
	public ItemContainer m_ContainerBelt;
	public ItemContainer m_ContainerHead;
	public ItemContainer m_ContainerBody;
	public ItemContainer m_ContainerFoot;
	public ItemContainer m_ContainerLeftHand;
	public ItemContainer m_ContainerRightHand;
	public ItemContainer m_ContainerTrinket;
	public ItemContainer m_ContainerNeck;

	public PlayerInventory()
	{
		Setup();
	}

	// makes every container exist with its id and size, also after the inventory was read back from a save
	public void Setup()
	{
		m_ContainerBackpack = SetupContainer(m_ContainerBackpack, ContainerID.Backpack);
		m_ContainerBelt = SetupContainer(m_ContainerBelt, ContainerID.Belt);
		m_ContainerHead = SetupContainer(m_ContainerHead, ContainerID.Head);
		m_ContainerBody = SetupContainer(m_ContainerBody, ContainerID.Body);
		m_ContainerFoot = SetupContainer(m_ContainerFoot, ContainerID.Foot);
		m_ContainerLeftHand = SetupContainer(m_ContainerLeftHand, ContainerID.LeftHand);
		m_ContainerRightHand = SetupContainer(m_ContainerRightHand, ContainerID.RightHand);
		m_ContainerTrinket = SetupContainer(m_ContainerTrinket, ContainerID.Trinket);
		m_ContainerNeck = SetupContainer(m_ContainerNeck, ContainerID.Neck);
	}

	static ItemContainer SetupContainer(ItemContainer _container, ContainerID _id)
	{
		if (_container == null)
			_container = new ItemContainer();
		_container.m_ID = _id;
		_container.m_MaxItems = IsEquipSlot(_id) ? 1 : 0;
		if (_container.m_CountDictionary == null)
			_container.m_CountDictionary = new System.Collections.Generic.Dictionary<FTK_itembase.ID, int>();
		return _container;
	}

	public static bool IsEquipSlot(ContainerID _id)
	{
		return _id != ContainerID.Backpack && _id != ContainerID.Belt;
	}

	public ItemContainer Get(ContainerID _id)
	{
		switch (_id)
		{
			case ContainerID.Backpack: return m_ContainerBackpack;
			case ContainerID.Belt: return m_ContainerBelt;
			case ContainerID.Head: return m_ContainerHead;
			case ContainerID.Body: return m_ContainerBody;
			case ContainerID.Foot: return m_ContainerFoot;
			case ContainerID.LeftHand: return m_ContainerLeftHand;
			case ContainerID.RightHand: return m_ContainerRightHand;
			case ContainerID.Trinket: return m_ContainerTrinket;
			case ContainerID.Neck: return m_ContainerNeck;
		}
		return null;
	}

	public int GetItemCount(ContainerID _id, FTK_itembase.ID _item)
	{
		ItemContainer container = Get(_id);
		return container == null ? 0 : container.GetItemCount(_item);
	}

	// items that CharacterOverworld.ForceEquip knows where to put
	public static bool CanForceEquip(FTK_itembase.ID _item)
	{
		if (_item == FTK_itembase.ID.None)
			return false;
		FTK_itembase itemBase = FTK_itembase.GetItemBase(_item);
		return itemBase != null && itemBase.m_Equippable;
	}
}
