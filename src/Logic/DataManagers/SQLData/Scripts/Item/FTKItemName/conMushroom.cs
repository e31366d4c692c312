/*
 * A combat-only consumable that buffs the user's combat dummy with the resistDeath proficiency.
 */
using GridEditor;
namespace FTKItemName
{
	public class conMushroom : ConsumableBase
	{
		public conMushroom() : base()
		{
		}

		public override FTK_proficiencyTable.ID ProficiencyToUse
		{
			get
			{
				return FTK_proficiencyTable.ID.resistDeath;
			}
		}
		
		/// <summary>
		/// Returns a fixed 3 that is not read from the proficiency table, unlike items that take
		/// GetValue from it.
		/// </summary>
		public override int GetValue(CharacterOverworld _cow)
		{
			return 3;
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
