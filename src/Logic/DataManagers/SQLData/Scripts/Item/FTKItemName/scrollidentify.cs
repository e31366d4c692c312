namespace FTKItemName
{
	// Reveals what a chest holds (a mimic shown as one): used from the chest's vote (CharacterOverworld.IdentifyChest), spent on use.
	public class scrollidentify : FTKItem
	{
		public scrollidentify() : base()
		{
		}

		public override void OnUse(CharacterOverworld _cow, PlayerInventory.ContainerID _containerID)
		{
			base.OnUse(_cow, _containerID);
			UsingFinished(true, false, false);
		}
	}
}
