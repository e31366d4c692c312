/*
 * A combat-only consumable that buffs the user's combat dummy with magicSpeedUp. Its description
 * uses that proficiency's custom value as a percentage.
 */
using GridEditor;

namespace FTKItemName
{
	public class conRootsworth : ConsumableBase
	{
		public conRootsworth() : base()
		{
		}

		public override FTK_proficiencyTable.ID ProficiencyToUse
		{
			get
			{
				return FTK_proficiencyTable.ID.magicSpeedUp;
			}
		}


		public override string GetDescription(CharacterOverworld _cow)
		{
			// The localized text keyed by STR_ plus the item ID takes GetValue as its first format
			// argument.
			string str = FTKHub.Localized<Google2u.TextItemsDescription>("STR_" + m_ItemID);
			str = string.Format(str, GetValue(_cow));
			return str;
		}

		public override int GetValue(CharacterOverworld _cow)
		{
			// get battle value
			float value = ProficiencyManager.Instance.m_ProficiencyTable [ProficiencyToUse].m_CustomValue;
			return FTKUtil.RoundToInt(value * 100);
		}

		public override bool CanUse(CharacterOverworld _cow, bool _voteButton = false)
		{
			return CanUseCombat(_cow);
		}

		public override void OnUse(CharacterOverworld _cow, PlayerInventory.ContainerID _containerID)
		{
			base.OnUse(_cow, _containerID);

			UseItemBuff(_cow.m_CurrentDummy, ProficiencyToUse);

			UsingFinished(true, false, false);
		}
	}
}
