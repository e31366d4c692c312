/*
 * A consumable with two effects. In combat it puts the orbFullCure buff on the user's combat
 * dummy. Out of combat it removes all active curses and changes poison with SetPoison(-3).
 */
using GridEditor;

namespace FTKItemName
{
	public class conCurePotion : ConsumableBase
	{
		public conCurePotion() : base()
		{
		}

		public override void OnUse(CharacterOverworld _cow, PlayerInventory.ContainerID _containerID)
		{
			base.OnUse(_cow, _containerID);

			if (_cow.m_CharacterStats.m_IsInCombat)
			{
				UseItemBuff(_cow.m_CurrentDummy, FTK_proficiencyTable.ID.orbFullCure);
			}
			else
			{
				_cow.m_CharacterStats.RemoveAllActiveCurses(true);
				_cow.m_CharacterStats.SetPoison(-3, true, false);
			}

			UsingFinished(true, false, false);
		}
	}
}
