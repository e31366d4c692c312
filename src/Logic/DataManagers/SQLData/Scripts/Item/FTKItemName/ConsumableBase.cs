namespace FTKItemName
{
	// An item spent when used: by default in a fight on the hero's turn, or any time out of one.
	public class ConsumableBase : FTKItem
	{
		public ConsumableBase() : base()
		{
		}

		public override bool CanUse(CharacterOverworld _cow, bool _voteButton = false)
		{
			if (!IsAble(_cow))
				return false;
			if (_cow.m_CharacterStats.m_IsInCombat)
				return CanUseCombat(_cow);
			return true;
		}
	}
}
