/*
 * Five candy items, each raising one trainer attribute through AugmentCharacterOther before ending
 * its use. Four of them add the value 1 from GetValue: physical damage, magic damage, physical
 * defence and magic defence. candyBrew adds a fractional evasion boost instead.
 */
using GridEditor;
using VELRALIA;

namespace FTKItemName
{
	public class candyBlack : CandyItemBase
	{
		public candyBlack() : base()
		{
		}

		public override int GetValue(CharacterOverworld _cow)
		{
			return 1;
		}

		public override void OnUse(CharacterOverworld _cow, PlayerInventory.ContainerID _containerID)
		{
			base.OnUse(_cow, _containerID);

			// The amount comes from GetValue, so changing it changes both what is shown and what
			// is applied.
			_cow.m_CharacterStats.AugmentCharacterOther(FTK_miniEncounter.TrainerType.PhysDmg, GetValue(_cow));
			UsingFinished(true);
			
		}
	}

	public class candyTaffy : CandyItemBase
	{
		public candyTaffy() : base()
		{
		}

		public override int GetValue(CharacterOverworld _cow)
		{
			return 1;
		}

		public override void OnUse(CharacterOverworld _cow, PlayerInventory.ContainerID _containerID)
		{
			base.OnUse(_cow, _containerID);

			_cow.m_CharacterStats.AugmentCharacterOther(FTK_miniEncounter.TrainerType.MagDmg, GetValue(_cow));
			UsingFinished(true);
			
		}
	}

	public class candyBrew : CandyItemBase
	{
		public candyBrew() : base()
		{
		}

		public override int GetValue(CharacterOverworld _cow)
		{
			// Shows the evasion boost as a whole-number percentage: 0.02 * 100 rounds to 2.
			return FTKUtil.RoundToInt(EvasionBoost * 100);
		}

		public float EvasionBoost
		{
			get
			{
				return 0.02f;
			}
		}

		public override void OnUse(CharacterOverworld _cow, PlayerInventory.ContainerID _containerID)
		{
			base.OnUse(_cow, _containerID);

			// Passes the raw 0.02 rather than GetValue's rounded 2, so the displayed value and the
			// applied amount are in different units.
			_cow.m_CharacterStats.AugmentCharacterOther(FTK_miniEncounter.TrainerType.Evade, EvasionBoost);
			UsingFinished(true);
			
		}
	}

	public class candyJawbreaker : CandyItemBase
	{
		public candyJawbreaker() : base()
		{
		}

		public override int GetValue(CharacterOverworld _cow)
		{
			return 1;
		}

		public override void OnUse(CharacterOverworld _cow, PlayerInventory.ContainerID _containerID)
		{
			base.OnUse(_cow, _containerID);

			_cow.m_CharacterStats.AugmentCharacterOther(FTK_miniEncounter.TrainerType.PhysDef, GetValue(_cow));
			UsingFinished(true);
			
		}
	}

	public class candyHoney : CandyItemBase
	{
		public candyHoney() : base()
		{
		}

		public override int GetValue(CharacterOverworld _cow)
		{
			return 1;
		}

		public override void OnUse(CharacterOverworld _cow, PlayerInventory.ContainerID _containerID)
		{
			base.OnUse(_cow, _containerID);

			_cow.m_CharacterStats.AugmentCharacterOther(FTK_miniEncounter.TrainerType.MagDef, GetValue(_cow));
			UsingFinished(true);
			
		}
	}
}
