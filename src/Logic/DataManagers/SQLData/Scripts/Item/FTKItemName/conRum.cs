/*
 * A combat-only consumable that applies rumResistUp, rumArmorUp and enConfuse to the user's dummy.
 * It then starts the dummy's combat-item attack.
 */
using GridEditor;

namespace FTKItemName
{
	public class conRum : ConsumableBase
	{
		public conRum() : base()
		{
		}

		public override string GetDescription(CharacterOverworld _cow)
		{
			string str = FTKHub.Localized<Google2u.TextItemsDescription>("STR_" + m_ItemID);
			str = string.Format(str, GetValue(_cow));
			return str;
		}

		/// <summary>
		/// Casts the custom value straight to int, truncating rather than scaling by 100, so 2.7
		/// shows as 2.
		/// </summary>
		public override int GetValue(CharacterOverworld _cow)
		{
			// get battle value
			return (int)ProficiencyManager.Instance.m_ProficiencyTable [FTK_proficiencyTable.ID.rumResistUp].m_CustomValue;
		}

		public override bool CanUse(CharacterOverworld _cow, bool _voteButton = false)
		{
			return CanUseCombat(_cow);
		}

		public override void OnUse(CharacterOverworld _cow, PlayerInventory.ContainerID _containerID)
		{
			base.OnUse(_cow, _containerID);

			UseItemBuff(_cow.m_CurrentDummy, FTK_proficiencyTable.ID.rumResistUp,  FTK_proficiencyTable.ID.rumArmorUp, FTK_proficiencyTable.ID.enConfuse);

			UsingFinished(true, false, false);
			// Runs after UsingFinished, so the attack is engaged once the item use has been
			// completed.
			_cow.m_CurrentDummy.EngageAttackUseCombatItem();
		}
	}
}
