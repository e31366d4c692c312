using System;
using System.Collections.Generic;
using GridEditor;

namespace FTKItemName
{
	// What an item does when a hero uses it. One instance per item id; a class named after the id
	// (FTKItemName.conMead...) gives the item its behaviour.
	public class FTKItem
	{
		static readonly Dictionary<FTK_itembase.ID, FTKItem> s_Items = new Dictionary<FTK_itembase.ID, FTKItem>();

		public FTK_itembase.ID m_ItemID = FTK_itembase.ID.None;

		// the use in progress: who uses it, from which container
		protected CharacterOverworld m_Cow;
		protected PlayerInventory.ContainerID m_ContainerID = PlayerInventory.ContainerID.Backpack;

		public FTKItem()
		{
		}

		public static FTKItem Get(FTK_itembase.ID _id)
		{
			FTKItem item;
			if (s_Items.TryGetValue(_id, out item))
				return item;
			Type type = typeof(FTKItem).Assembly.GetType("FTKItemName." + _id.ToString());
			if (type != null && typeof(FTKItem).IsAssignableFrom(type) && !type.IsAbstract)
			{
				item = (FTKItem)Activator.CreateInstance(type);
			}
			else
			{
				FTK_itembase itemBase = _id == FTK_itembase.ID.None || !TableManager.Instance ? null : FTK_itembase.GetItemBase(_id);
				if (itemBase != null && itemBase.m_ObjectType == FTK_itembase.ObjectType.orb)
					item = new OrbItemBase();
				else
					item = new FTKItem();
			}
			item.m_ItemID = _id;
			s_Items[_id] = item;
			return item;
		}

		public FTK_itembase ItemBase
		{
			get { return FTK_itembase.GetItemBase(m_ItemID); }
		}

		public virtual FTK_proficiencyTable.ID ProficiencyToUse
		{
			get { return FTK_proficiencyTable.ID.None; }
		}

		// the number the description shows ({0})
		public virtual int GetValue(CharacterOverworld _cow)
		{
			return 0;
		}

		public virtual string GetDescription(CharacterOverworld _cow)
		{
			string str = FTKHub.Localized<Google2u.TextItemsDescription>("STR_" + m_ItemID);
			return string.Format(str, GetValue(_cow));
		}

		// an item with no behaviour of its own cannot be used
		public virtual bool CanUse(CharacterOverworld _cow, bool _voteButton = false)
		{
			return false;
		}

		public virtual void OnUse(CharacterOverworld _cow, PlayerInventory.ContainerID _containerID)
		{
			m_Cow = _cow;
			m_ContainerID = _containerID;
		}

		// ends the use begun by OnUse: a used item is spent from the container it was used from
		public void UsingFinished(bool _used, bool _keepItem = false, bool _noFx = false)
		{
			CharacterOverworld cow = m_Cow;
			m_Cow = null;
			if (cow == null || !_used)
				return;

			if (!_noFx)
				cow.CharacterUseItem(m_ItemID, true);
			if (!_keepItem && cow.m_PlayerInventory.GetItemCount(m_ContainerID, m_ItemID) > 0)
				cow.RemoveItem(m_ContainerID, m_ItemID, _noFx);
			if (cow.m_CharacterStats.m_IsInCombat)
				cow.m_UsedItemThisCombatTurn = true;
			if (cow.m_UIPlayMainHud)
				cow.m_UIPlayMainHud.RefreshQuickItems();
		}

		protected bool IsAble(CharacterOverworld _cow)
		{
			return _cow != null && !_cow.m_WaitForRespawn && _cow.m_CharacterStats != null;
		}

		// on the hero's own turn of a fight, one item a turn
		public bool CanUseCombat(CharacterOverworld _cow)
		{
			if (!IsAble(_cow) || !_cow.m_CharacterStats.m_IsInCombat || _cow.m_UsedItemThisCombatTurn)
				return false;
			CharacterDummy dummy = _cow.m_CurrentDummy;
			return dummy != null && dummy.m_IsAlive && dummy.m_IsAttacking;
		}

		// on the hero's own turn in the overworld, out of a fight and standing still
		public bool CanUseOverworld(CharacterOverworld _cow)
		{
			return IsAble(_cow) && !_cow.m_CharacterStats.m_IsInCombat && _cow.m_CharacterStats.m_IsMyTurn && !_cow.m_IsMoving;
		}

		public bool CanUseInBoat(CharacterOverworld _cow)
		{
			return CanUseOverworld(_cow) && _cow.IsInBoat();
		}

		// a fight's buffs from the proficiency table put on the hero's combat dummy
		public void UseItemBuff(CharacterDummy _dummy, params FTK_proficiencyTable.ID[] _profs)
		{
			if (_dummy == null || _profs == null || _profs.Length == 0)
				return;
			_dummy.RPCAllSelf("AddProfToDummy", new object[] { _profs });
		}

		public void InventoryClose()
		{
			if (FTKUI.Instance && FTKUI.Instance.m_PlayerInventory)
				FTKUI.Instance.m_PlayerInventory.CloseInventory();
		}
	}
}
