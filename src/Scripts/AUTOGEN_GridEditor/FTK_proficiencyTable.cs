using System;
using UnityEngine;
using Google2u;

namespace GridEditor
{
	[Serializable]
	public class FTK_proficiencyTable : GEDataBase
	{
		public FTK_proficiencyTable()
		{
			
		}		
		public enum ID
		{
			None = -1,
			fire1 = 0,
			firestorm2 = 1,
			enChaos = 2,
			enChaosGroup = 3,
			enChaosGroupLite = 4,
			enChaosHoundBite = 5,
			enChaosHowl = 6,
			enChaosKnight = 7,
			enChaosSplash = 8,
			enConfuse = 9,
			enPoison1 = 10,
			hilResAttackUp = 11,
			hilResConfuse = 12,
			magicReflect = 13,
			magicSpeedUp = 14,
			orbAttackUp = 15,
			orbFullCure = 16,
			protect = 17,
			resistDeath = 18,
			rumArmorUp = 19,
			rumResistUp = 20,
			taunt = 21,
		}
		
		public static ID GetEnum(string _id)
		{
			try
			{
				return (ID)Enum.Parse(typeof(ID), _id, true);
			}
			catch(System.ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_proficiencyTable");
				return ID.None;
			}	
		}
		

		public string m_DisplayName;
		public string m_DisplayTitle;
		public bool m_CheckID;
		public ProficiencyBase m_ProficiencyPrefab;
		public HitEffect m_HitEffectOverride;
		public UnityEngine.Sprite m_BattleButton;
		public UnityEngine.Sprite m_SlotIcon;
		[EnumFilter]
		public CharacterDummy.TargetType m_Target;
		public bool m_TargetFriendly;
		public bool m_Harmless;
		public bool m_Suicide;
		public bool m_GunShot;
		public bool m_FullSlots;
		public bool m_IgnoresArmor;
		public bool m_AlwaysHitFx;
		public bool m_ChaosOption;
		public int m_SlotOverride;
		public float m_PerSlotSkillRoll;
		public float m_DmgMultiplier = 1f;
		public FTK_weaponStats2.DamageType m_DmgTypeOverride = FTK_weaponStats2.DamageType.none;
		public int m_BoatDamage;
		public CharacterStats.EnemyTendency m_Tendency = CharacterStats.EnemyTendency.None;
		public float m_TendencyWeight;
		[PropertyPage("Ragdoll")] public FTK_ragdollDeath.ID m_WeaponSizeOverride = FTK_ragdollDeath.ID.None;
		[PropertyPage("Ragdoll")] public FTK_ragdollDeath.DirectionOverride m_DirectionOverride = FTK_ragdollDeath.DirectionOverride.None;

		public string GetDisplayName()
		{
			return FTKHub.Localized<TextMisc>(m_DisplayName);
		}

		public string GetDisplayTitle()
		{
			return FTKHub.Localized<TextMisc>(m_DisplayTitle);
		}

		// the category of the effect the proficiency applies; one without an effect prefab has none
		public ProficiencyBase.Category GetCategory()
		{
			if (m_ProficiencyPrefab != null)
			{
				return m_ProficiencyPrefab.m_Category;
			}
			return (ProficiencyBase.Category)(-1);
		}

		// [0] who it targets, [1] what it does with the chance of a perfect roll
		public string[] GetBattleButtonInfo(CharacterOverworld _cow)
		{
			string[] info = new string[2];
			switch (m_Target)
			{
				case CharacterDummy.TargetType.Aoe:
					info[0] = FTKHub.Localized<TextMenu>(m_TargetFriendly ? "STR_battleButtonsTargetParty" : "STR_battleButtonsTargetGroup");
					break;
				case CharacterDummy.TargetType.Splash:
					info[0] = FTKHub.Localized<TextMenu>("STR_battleButtonsSplashTargets");
					break;
				case CharacterDummy.TargetType.PickFriendly:
					info[0] = FTKHub.Localized<TextMenu>("STR_battleButtonsTargetFriendly");
					break;
				case CharacterDummy.TargetType.OthersFriendly:
					info[0] = FTKHub.Localized<TextMenu>("STR_battleButtonsTargetParty");
					break;
				default:
					info[0] = FTKHub.Localized<TextMenu>(m_TargetFriendly ? "STR_battleButtonsTargetSelf" : "STR_battleButtonsSingleTarget");
					break;
			}

			FTK_weaponStats2 wep = FTK_weaponStats2DB.GetDB().GetEntry(_cow.m_WeaponID);
			int slots = m_SlotOverride > 0 ? m_SlotOverride : wep._slots;
			float chance = _cow.m_CharacterStats.CalculateFullSkillChance(wep._skilltest, slots, m_PerSlotSkillRoll);
			info[1] = FTKUI.GetPerfectDescriptionFormatted(chance, GetDisplayName());
			return info;
		}
	}
	
}
