using GridEditor;

namespace FTKItemName
{
	// Gives experience by the hero's pipe (FTK_pipe.m_Xp).
	public class herbXp1 : ConsumableBase
	{
		public herbXp1() : base()
		{
		}

		public override int GetValue(CharacterOverworld _cow)
		{
			return FTK_pipeDB.Get(_cow.m_CharacterStats.m_Pipe).m_Xp;
		}

		public override void OnUse(CharacterOverworld _cow, PlayerInventory.ContainerID _containerID)
		{
			base.OnUse(_cow, _containerID);
			_cow.m_CharacterStats.UpdateXP(GetValue(_cow), true, true);
			UsingFinished(true, false, false);
		}
	}
}
