/*
 * A combat-only consumable that puts the taunt proficiency as a buff on the user's combat dummy,
 * then finishes the use.
 */
using GridEditor;

namespace FTKItemName
{
	public class conFairyDust : ConsumableBase
	{
		public conFairyDust() : base()
		{
            
		}

        
		public override bool CanUse(CharacterOverworld _cow, bool _voteButton = false)
		{
			return CanUseCombat(_cow);
		}

		public override void OnUse(CharacterOverworld _cow, PlayerInventory.ContainerID _containerID)
		{
			base.OnUse(_cow, _containerID);

			UseItemBuff(_cow.m_CurrentDummy, FTK_proficiencyTable.ID.taunt);

			UsingFinished(true, false, false);
		}
	}
}
