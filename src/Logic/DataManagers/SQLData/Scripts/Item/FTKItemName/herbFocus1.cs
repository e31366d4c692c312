using GridEditor;

namespace FTKItemName
{
	// Gives focus by the hero's pipe (FTK_pipe.m_Focus).
	public class herbFocus1 : ConsumableBase
	{
		public herbFocus1() : base()
		{
		}

		public override int GetValue(CharacterOverworld _cow)
		{
			return FTK_pipeDB.Get(_cow.m_CharacterStats.m_Pipe).m_Focus;
		}

		public override bool CanUse(CharacterOverworld _cow, bool _voteButton = false)
		{
			return base.CanUse(_cow, _voteButton) && _cow.m_CharacterStats.m_FocusPoints < _cow.m_CharacterStats.MaxFocus;
		}

		public override void OnUse(CharacterOverworld _cow, PlayerInventory.ContainerID _containerID)
		{
			base.OnUse(_cow, _containerID);
			_cow.m_CharacterStats.UpdateFocusPoints(GetValue(_cow), true);
			UsingFinished(true, false, false);
		}
	}
}
