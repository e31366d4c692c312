namespace FTKItemName
{
	// A candy raises one of the hero's stats for good; eaten out of a fight.
	public class CandyItemBase : FTKItem
	{
		public CandyItemBase() : base()
		{
		}

		public override bool CanUse(CharacterOverworld _cow, bool _voteButton = false)
		{
			return IsAble(_cow) && !_cow.m_CharacterStats.m_IsInCombat;
		}
	}
}
