/*
 * An overworld consumable that sends a SpawnSafeCampHex RPC for the user's current hex and player
 * ID. Its value is the safe camp decay from the misc manager.
 */
using GridEditor;

namespace FTKItemName
{
	public class conTinderbox : ConsumableBase
	{
		public conTinderbox() : base()
		{            
		}

		public override bool CanUse(CharacterOverworld _cow, bool _voteButton = false)
		{
			// Also requires the current hex to have no point of interest.
			return CanUseOverworld(_cow) && _cow.m_HexLand.GetPOI () == null;
		}

		public override void OnUse(CharacterOverworld _cow, PlayerInventory.ContainerID _containerID)
		{
			base.OnUse(_cow, _containerID);

			// Inside a dungeon nothing is spawned, yet the use still finishes with true.
			if (!_cow.m_EnteredDungeon)
			{
				GameFlowMC.Instance.RPC("SpawnSafeCampHex", _cow.m_HexLand.m_ParentIndex, 
					_cow.m_HexLand.m_Index,
					_cow.m_FTKPlayerID);
			}

			UsingFinished(true, false, false);
		}

		public override int GetValue(CharacterOverworld _cow)
		{
			return GameLogic.Instance.m_MiscManager.m_SafeCampDecay;
		}
	}
}
