using GridEditor;

namespace FTKItemName
{
	// An orb casts the proficiency of the same name in a fight: a buff on the hero, or an attack on the enemy.
	public class OrbItemBase : ConsumableBase
	{
		public OrbItemBase() : base()
		{
		}

		public override FTK_proficiencyTable.ID ProficiencyToUse
		{
			get
			{
				FTK_proficiencyTable.ID prof;
				return System.Enum.TryParse(m_ItemID.ToString(), out prof) ? prof : FTK_proficiencyTable.ID.None;
			}
		}

		public override bool CanUse(CharacterOverworld _cow, bool _voteButton = false)
		{
			return ProficiencyToUse != FTK_proficiencyTable.ID.None && CanUseCombat(_cow);
		}

		public override void OnUse(CharacterOverworld _cow, PlayerInventory.ContainerID _containerID)
		{
			base.OnUse(_cow, _containerID);

			FTK_proficiencyTable.ID prof = ProficiencyToUse;
			FTK_proficiencyTable entry = FTK_proficiencyTableDB.Get(prof);
			if (entry == null || entry.m_TargetFriendly)
			{
				UseItemBuff(_cow.m_CurrentDummy, prof);
				UsingFinished(true, false, false);
			}
			else
			{
				UsingFinished(true, false, false);
				_cow.m_CurrentDummy.EngageDirectAttack(prof);
			}
		}
	}
}
