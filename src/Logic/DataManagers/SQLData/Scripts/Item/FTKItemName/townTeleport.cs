using GridEditor;

namespace FTKItemName
{
	// Takes the hero to a town the party has visited, all stats penalized (more at each use): the stat penalty question, then the
	// visited towns (uiChooseRewardMenu.InitializeTownTeleport). Spent when a town is picked, kept when cancelled.
	public class townTeleport : ConsumableBase
	{
		public townTeleport() : base()
		{
		}

		// the penalty of the next use, in percent
		public override int GetValue(CharacterOverworld _cow)
		{
			return FTKUtil.RoundToInt(-_cow.GetCurrentTownTeleportPenalty() * 100f);
		}

		public override bool CanUse(CharacterOverworld _cow, bool _voteButton = false)
		{
			return CanUseOverworld(_cow) && !_cow.IsInDungeon();
		}

		public override void OnUse(CharacterOverworld _cow, PlayerInventory.ContainerID _containerID)
		{
			base.OnUse(_cow, _containerID);
			InventoryClose();
			FTKUI.Instance.m_ChooseRewardMenu.InitializeTownTeleport(_cow, new ContinueFSM(TownTeleportDone, ContinueFSM.WaitClients.Self));
		}

		// the menu's answer: true when a town was picked (the hero is on his way), false when cancelled
		void TownTeleportDone(object _picked)
		{
			UsingFinished((bool)_picked, false, false);
		}
	}
}
