using System;
using System.Collections.Generic;
using GridEditor;

// A count of items by id: a hero's backpack or equip slot, a shop's stock.
[Serializable]
public class ItemContainer
{
	public PlayerInventory.ContainerID m_ID = PlayerInventory.ContainerID.Backpack;
	// how many different items it holds, 0 for no limit; an equip slot holds one
	public int m_MaxItems;
	public Dictionary<FTK_itembase.ID, int> m_CountDictionary = new Dictionary<FTK_itembase.ID, int>();

	public event Action<ItemContainer> ChangeEvent;

	public Dictionary<FTK_itembase.ID, int> m_ItemCounts
	{
		get { return m_CountDictionary; }
	}

	public bool IsEmpty()
	{
		return m_CountDictionary.Count == 0;
	}

	public bool CanAdd(FTK_itembase.ID _item)
	{
		if (_item == FTK_itembase.ID.None)
			return false;
		return m_MaxItems <= 0 || m_CountDictionary.Count < m_MaxItems;
	}

	public void Add(FTK_itembase.ID _item, int _count)
	{
		if (_item == FTK_itembase.ID.None || _count <= 0)
			return;
		int count;
		m_CountDictionary.TryGetValue(_item, out count);
		count += _count;
		// a slot holds one of a kind: equipping what is already in it leaves it as it was
		if (m_MaxItems == 1)
			count = 1;
		m_CountDictionary[_item] = count;
		OnChange();
	}

	public bool Remove(FTK_itembase.ID _item, int _count = 1)
	{
		int count;
		if (!m_CountDictionary.TryGetValue(_item, out count))
			return false;
		count -= _count;
		if (count > 0)
			m_CountDictionary[_item] = count;
		else
			m_CountDictionary.Remove(_item);
		OnChange();
		return true;
	}

	public int GetItemCount(FTK_itembase.ID _item)
	{
		int count;
		m_CountDictionary.TryGetValue(_item, out count);
		return count;
	}

	// the count a hero sees; a shop's stock is the same for every hero
	public int GetItemCount(FTK_itembase.ID _item, CharacterOverworld _cow)
	{
		return GetItemCount(_item);
	}

	// the first item held: what an equip slot holds
	public FTK_itembase.ID GetOne()
	{
		foreach (FTK_itembase.ID id in m_CountDictionary.Keys)
			return id;
		return FTK_itembase.ID.None;
	}

	public void OnChange()
	{
		if (ChangeEvent != null)
			ChangeEvent(this);
	}
}
