/*
 * Places a boat on a hex the player picks. Using the item closes the inventory and starts
 * boat-placement hex picking. Cancelling finishes the use with false. A successful pick sends a
 * SpawnBoatHex RPC with the hex location, item ID and player colour.
 */
using GridEditor;

namespace FTKItemName
{
	public class boat : FTKPickHexItem
	{
		public boat() : base()
		{
            
		}

		public override bool CanUse(CharacterOverworld _cow, bool _voteButton = false)
		{
			return CanUseOverworld(_cow);
		}

		public override void OnUse(CharacterOverworld _cow, PlayerInventory.ContainerID _containerID)
		{
			base.OnUse(_cow, _containerID);
			InventoryClose();
			Movement.Instance.StartPickHex(Movement.HexPickingMode.PlaceBoat, this);
			uiStaticMessageHud.Instance.ShowStaticMessage("Pick a valid water hex", "Esc to cancel");

		}

		public override void PickHexCancelCallback()
		{
			PickHexFinishedHud();
			UsingFinished(false, false, false);
		}

		/// <summary>
		/// Returns true for every hex, so no hex is rejected at this step.
		/// </summary>
		public override bool PickHexValidCallback(HexLand _hl)
		{
			return true;
		}

		/// <summary>
		/// Ends the use and the picking HUD first. It then passes the hex's parent index and index
		/// so the spawn can locate that hex.
		/// </summary>
		public override bool PickHexCallBack(HexLand _hl)
		{
			UsingFinished(true, false, false);
			PickHexFinishedHud();

			// spawn hex land object
			CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();
			HexLand hl = _hl;
			UnityEngine.Color playerColor = cow.m_CharacterStats.m_ColorMain;

			GameFlowMC.Instance.RPC("SpawnBoatHex", hl.m_ParentIndex,
				hl.m_Index,
				m_ItemID,
				playerColor);

			return true;
		}

		public void CancelBoatUse()
		{
			UsingFinished(false, false, false);
		}
	}
}
