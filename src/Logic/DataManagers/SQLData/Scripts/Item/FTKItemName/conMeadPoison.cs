/*
 * A combat-only consumable that applies two proficiencies, enPoison1 and protect, to the user's
 * combat dummy in one buff call.
 */
using GridEditor;

namespace FTKItemName
{
	public class conMeadPoison : ConsumableBase
	{
		public conMeadPoison() : base()
		{
		}

		public override bool CanUse(CharacterOverworld _cow, bool _voteButton = false)
		{
			return CanUseCombat(_cow);
		}

		public override void OnUse(CharacterOverworld _cow, PlayerInventory.ContainerID _containerID)
		{
			base.OnUse(_cow, _containerID);

			UseItemBuff(_cow.m_CurrentDummy, FTK_proficiencyTable.ID.enPoison1,  FTK_proficiencyTable.ID.protect);

			UsingFinished(true, false, false);
		}
	}
}
