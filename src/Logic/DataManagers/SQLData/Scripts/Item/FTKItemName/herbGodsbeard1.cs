using GridEditor;

namespace FTKItemName
{
	// Heals by the hero's pipe (FTK_pipe.m_Heal), with the difficulty's health bonus.
	public class herbGodsbeard1 : ConsumableBase
	{
		public herbGodsbeard1() : base()
		{
		}

		public override int GetValue(CharacterOverworld _cow)
		{
			int heal = FTK_pipeDB.Get(_cow.m_CharacterStats.m_Pipe).m_Heal;
			return heal + FTKUtil.RoundToInt(heal * GameFlow.Instance.GameDifficulty.m_HealthGainBonus);
		}

		public override bool CanUse(CharacterOverworld _cow, bool _voteButton = false)
		{
			return base.CanUse(_cow, _voteButton) && _cow.m_CharacterStats.m_HealthCurrent < _cow.m_CharacterStats.MaxHealth;
		}

		public override void OnUse(CharacterOverworld _cow, PlayerInventory.ContainerID _containerID)
		{
			base.OnUse(_cow, _containerID);
			_cow.m_CharacterStats.GainSpecificHealth(GetValue(_cow), true, true);
			UsingFinished(true, false, false);
		}
	}
}
