/*
 * Finds the item a character already has equipped that matches a given item, and shows or hides a
 * detail panel for it. DoShowEquip maps the item's type to an inventory slot and reports the item
 * in that slot. Show turns this object on and fills its detail view, and Hide turns it off.
 */
using UnityEngine;
using UnityEngine.UI;
using GridEditor;

public class uiEquipedItem : MonoBehaviour
{
	/// <summary>
	/// Returns true and sets _equiped when there is something to compare; otherwise it sets
	/// _equiped to None. Equippable items that match none of the type checks fall back to the
	/// trinket slot.
	/// </summary>
	public bool DoShowEquip(CharacterOverworld _cow, FTK_itembase.ID _itemID, out FTK_itembase.ID _equiped)
	{
		FTK_itembase itemBase = FTK_itembase.GetItemBase(_itemID);
		PlayerInventory.ContainerID containerID = PlayerInventory.ContainerID.Trinket;
		if (itemBase.m_Equippable)
		{
			// The checks run in this order, so the helmet, boots, armor and necklace types take
			// precedence over the weapon and shield flags.
			if (itemBase.m_ObjectType == FTK_itembase.ObjectType.helmet)
			{
				containerID = PlayerInventory.ContainerID.Head;
			}
			else if (itemBase.m_ObjectType == FTK_itembase.ObjectType.boots)
			{
				containerID = PlayerInventory.ContainerID.Foot;
			}
			else if (itemBase.m_ObjectType == FTK_itembase.ObjectType.armor)
			{
				containerID = PlayerInventory.ContainerID.Body;
			}
			else if (itemBase.m_ObjectType == FTK_itembase.ObjectType.necklace)
			{
				containerID = PlayerInventory.ContainerID.Neck;
			}
			else if (itemBase.m_IsWeapon)
			{
				containerID = PlayerInventory.ContainerID.RightHand;
			}
			else if (itemBase.m_IsShield)
			{
				containerID = PlayerInventory.ContainerID.LeftHand;
			}
		}
		else
		{
			// A pipe item that cannot be equipped is compared with the character's current pipe,
			// which is read from its stats rather than from the inventory.
			if (FTK_itembase.IsPipeItem(_itemID))
			{
				_equiped = FTK_pipeDB.Get(_cow.m_CharacterStats.m_Pipe).m_PipeItem;
				return true;
			}
			_equiped = FTK_itembase.ID.None;
			return false;
		}
		// An empty slot means there is nothing to compare.
		if (_cow.m_PlayerInventory.Get(containerID).IsEmpty())
		{
			_equiped = FTK_itembase.ID.None;
			return false;
		}
		_equiped = _cow.m_PlayerInventory.Get(containerID).GetOne();
		return true;
	}

	public void Show(CharacterOverworld _cow, FTK_itembase.ID _itemID, uiItemDetail.Mode _mode)
	{
		base.gameObject.SetActive(true);
		this.m_ItemDetail.Show(_itemID, _mode, _cow, true, null);
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
	}

	public uiItemDetail m_ItemDetail;
}
