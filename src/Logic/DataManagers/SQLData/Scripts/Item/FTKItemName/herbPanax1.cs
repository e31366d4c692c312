using GridEditor;

namespace FTKItemName
{
	// Cures poison by the hero's pipe (FTK_pipe.m_Poison); in a fight also bleeding and the elemental effects.
	public class herbPanax1 : ConsumableBase
	{
		static readonly ProficiencyBase.Category[] s_Cured = new ProficiencyBase.Category[]
		{
			ProficiencyBase.Category.Poison, ProficiencyBase.Category.Bleed, ProficiencyBase.Category.Fire,
			ProficiencyBase.Category.Ice, ProficiencyBase.Category.Lightning, ProficiencyBase.Category.Water, ProficiencyBase.Category.Acid,
		};

		public herbPanax1() : base()
		{
		}

		public override int GetValue(CharacterOverworld _cow)
		{
			return FTK_pipeDB.Get(_cow.m_CharacterStats.m_Pipe).m_Poison;
		}

		public override void OnUse(CharacterOverworld _cow, PlayerInventory.ContainerID _containerID)
		{
			base.OnUse(_cow, _containerID);
			_cow.m_CharacterStats.SetPoison(-GetValue(_cow), true, true);
			if (_cow.m_CharacterStats.m_IsInCombat && _cow.m_CurrentDummy)
				_cow.m_CurrentDummy.RemoveProficiencyTypes(s_Cured);
			UsingFinished(true, false, false);
		}
	}
}
