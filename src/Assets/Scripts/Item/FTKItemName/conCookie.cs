/*
 * A consumable that heals its user by a fixed five health through GetValue, then finishes the use.
 */
using GridEditor;

namespace FTKItemName
{
	public class conCookie : ConsumableBase
	{
		public conCookie() : base()
		{
		}

		public override int GetValue(CharacterOverworld _cow)
		{
			return 5;
		}

		public override void OnUse(CharacterOverworld _cow, PlayerInventory.ContainerID _containerID)
		{
			base.OnUse(_cow, _containerID);

			// GetValue supplies the amount, so changing it changes the heal.
			_cow.m_CharacterStats.GainSpecificHealth(GetValue(_cow), true, true);
			UsingFinished(true, false, false);
		}
	}
}
