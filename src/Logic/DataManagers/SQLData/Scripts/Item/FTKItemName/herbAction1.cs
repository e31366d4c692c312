using GridEditor;

namespace FTKItemName
{
	// Gives movement on the hero's overworld turn by the hero's pipe (FTK_pipe.m_Action).
	public class herbAction1 : ConsumableBase
	{
		public herbAction1() : base()
		{
		}

		public override int GetValue(CharacterOverworld _cow)
		{
			return FTK_pipeDB.Get(_cow.m_CharacterStats.m_Pipe).m_Action;
		}

		// the game's text names the movement and a fight's speed: both by the pipe's action
		public override string GetDescription(CharacterOverworld _cow)
		{
			string str = FTKHub.Localized<Google2u.TextItemsDescription>("STR_" + m_ItemID);
			return string.Format(str, GetValue(_cow), GetValue(_cow));
		}

		public override bool CanUse(CharacterOverworld _cow, bool _voteButton = false)
		{
			return CanUseOverworld(_cow);
		}

		public override void OnUse(CharacterOverworld _cow, PlayerInventory.ContainerID _containerID)
		{
			base.OnUse(_cow, _containerID);
			_cow.UpdatePlayerAction(GetValue(_cow));
			UsingFinished(true, false, false);
		}
	}
}
