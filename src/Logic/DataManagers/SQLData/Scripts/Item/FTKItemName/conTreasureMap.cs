/*
 * An overworld consumable that picks a random hex near the players. If one is found, it spawns a
 * treasure map chest there through an RPC that includes the local client.
 */
using GridEditor;

namespace FTKItemName
{
	public class conTreasureMap : ConsumableBase
	{
		public conTreasureMap() : base()
		{
            
		}

        
		public override bool CanUse(CharacterOverworld _cow, bool _voteButton = false)
		{
			return CanUseOverworld(_cow);
		}

		public override void OnUse(CharacterOverworld _cow, PlayerInventory.ContainerID _containerID)
		{
			base.OnUse(_cow, _containerID);
			HexLand hl = FTKHex.Instance.GetRandomHexNearPlayers(20, 12, true, true, false, true, true);
			if (hl != null)
			{
				// spawn the item hex
				GameFlow.Instance.RPCAllSelf ("SpawnTreasureMapChest", hl.GetHexLandID());
				InventoryClose();
				UsingFinished(true, false, false);
			}
			else
			{
				// When no hex is found, the use finishes with false and the inventory is not
				// closed.
				UsingFinished(false, false, false);
			}
		}

	}
}
