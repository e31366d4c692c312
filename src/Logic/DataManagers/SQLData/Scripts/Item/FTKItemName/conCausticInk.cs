/*
 * A consumable usable only in a boat. It gives the boat under the user kraken immunity for the
 * number of turns held in GameFlow.
 */
using GridEditor;

namespace FTKItemName
{
	public class conCausticInk : ConsumableBase
	{
		public conCausticInk() : base()
		{
		}

		public override int GetValue(CharacterOverworld _cow)
		{
			return GameFlow.Instance.m_CausticInkTurns;
		}

		public override bool CanUse(CharacterOverworld _cow, bool _voteButton = false)
		{
			return CanUseInBoat(_cow);
		}

		public override void OnUse(CharacterOverworld _cow, PlayerInventory.ContainerID _containerID)
		{
			base.OnUse(_cow, _containerID);

			// The hex's point of interest must be a MiniHexBoat. Otherwise an error is logged, but
			// the use still finishes.
			if (_cow.m_HexLand.m_POI && _cow.m_HexLand.m_POI is MiniHexBoat)
			{
				MiniHexBoat boat = (MiniHexBoat)_cow.m_HexLand.m_POI;
				boat.SetKrakenImmunity(GetValue(_cow));
			}
			else
			{
				UnityEngine.Debug.LogError("Boat Error");
			}

			UsingFinished(true, false, false);
		}
	}
}
