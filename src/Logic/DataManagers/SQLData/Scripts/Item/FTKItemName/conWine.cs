/*
 * A combat-only consumable that applies hilResAttackUp and hilResConfuse to the user's dummy. It
 * then has the dummy engage its combat-item attack.
 */
using GridEditor;

namespace FTKItemName
{
	public class conWine : ConsumableBase
	{
		public conWine() : base()
		{
		}

		public override string GetDescription(CharacterOverworld _cow)
		{
			// The first format placeholder receives GetValue, which ties the description to the
			// proficiency table.
			string str = FTKHub.Localized<Google2u.TextItemsDescription>("STR_" + m_ItemID);
			str = string.Format(str, GetValue(_cow));
			return str;
		}

		public override int GetValue(CharacterOverworld _cow)
		{
			// get battle value
			float value = ProficiencyManager.Instance.m_ProficiencyTable [FTK_proficiencyTable.ID.hilResAttackUp].m_CustomValue;
			// Shown as a percentage of the attack-up custom value, so 0.3 displays as 30.
			return FTKUtil.RoundToInt(value * 100);
		}

		public override bool CanUse(CharacterOverworld _cow, bool _voteButton = false)
		{
			return CanUseCombat(_cow);
		}

		public override void OnUse(CharacterOverworld _cow, PlayerInventory.ContainerID _containerID)
		{
			base.OnUse(_cow, _containerID);

			UseItemBuff(_cow.m_CurrentDummy, FTK_proficiencyTable.ID.hilResAttackUp, FTK_proficiencyTable.ID.hilResConfuse);

			UsingFinished(true, false, false);
			_cow.m_CurrentDummy.EngageAttackUseCombatItem();
		}
	}
}
