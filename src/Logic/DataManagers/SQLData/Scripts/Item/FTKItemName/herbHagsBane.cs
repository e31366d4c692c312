namespace FTKItemName
{
	// Lifts every curse on the hero.
	public class herbHagsBane : ConsumableBase
	{
		public herbHagsBane() : base()
		{
		}

		public override bool CanUse(CharacterOverworld _cow, bool _voteButton = false)
		{
			return base.CanUse(_cow, _voteButton) && _cow.m_CharacterStats.IsCursed;
		}

		public override void OnUse(CharacterOverworld _cow, PlayerInventory.ContainerID _containerID)
		{
			base.OnUse(_cow, _containerID);
			_cow.m_CharacterStats.RemoveAllActiveCurses(true);
			UsingFinished(true, false, false);
		}
	}
}
