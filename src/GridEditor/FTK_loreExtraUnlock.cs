/*
 * Links cosmetic unlocks, namely skins, backpacks, helmets and armor, to lore items and answers
 * whether a given cosmetic is unlocked. Each row's m_ExtraType picks which enum its integer
 * m_UnlockID refers to, as GetExtraIDType reports. The unlock checks first find rows of the
 * matching type whose m_UnlockID equals the cosmetic, then a lore item of the matching extra
 * category whose m_UnlockID equals the ordinal of that row's own ID, and return that item's
 * IsUnlock result. Cosmetics with no such row or lore item count as unlocked.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_loreExtraUnlock : GEDataBase
	{
		/// <summary>
		/// Decides which enum GetExtraIDType gives for m_UnlockID and which lore category the
		/// unlock checks search.
		/// </summary>
		public enum ExtraType
		{
			Skin,
			BackPack,
			Helmet,
			Armor,
		}

		/// <summary>
		/// These ordinals are what lore items store in their m_UnlockID: skinCat is 1, so a lore
		/// item in the extraSkin category with m_UnlockID 1 decides that row.
		/// </summary>
		public enum ID
		{
		    None = -1,
		    skinUndead,
		    skinCat,
		    backpackMerchant,
			backPackQuiver,
			backpackBarrel,
			backpackBasket,
			backpackKS,
			helmetWinter,
			helmetBucket,
			helmetMoose,
			backpackWarrior,
			helmetTophat,
			helmetExplorer,
			helmetKS,
			helmetDemon,
			helmetNoble,
			helmetMasquerade,
			backpackNoble,
			backpackDemon,
			skinDemon,
			helmetCultist,
			armorCultist,
			armorWinter,
			armorNoble,
			helmetMead,
			armorSailor,
			helmetSailor,
			backpackSailor,
			backpackTreasure,
			helmetPumpkin,
			armorPumpkin,
			backpackPumpkin,
		}

		public static ID GetEnum(string _id)
		{
			try{
				return (ID) Enum.Parse(typeof(ID), _id, true);
			}
			catch(System.ArgumentException){
				Debug.LogWarning(_id + "- not found in FTK_loreExtraUnlock");
				return ID.None;
			}
		}

		[EnumFilter]
		public ExtraType m_ExtraType;
		/// <summary>
		/// Holds an ordinal of whichever enum GetExtraIDType returns for this row's type.
		/// </summary>
		[LookupDepend("GetExtraIDType")]
		public int m_UnlockID;
		public Google2u.TextLoreStore.rowIds m_TitleText;

		/// <summary>
		/// Returns null for a type value outside the four cases.
		/// </summary>
		public System.Type GetExtraIDType()
		{
			switch(m_ExtraType)
			{
			case ExtraType.Skin:
				return typeof(FTK_playerGameStart.SkinType);
			case ExtraType.BackPack:
				return typeof(FTK_customizeBackpack.ID);
			case ExtraType.Helmet:
				return typeof(FTK_customizeHelmet.ID);
			case ExtraType.Armor:
				return typeof(FTK_customizeArmor.ID);
			}

			return null;
		}
	}

// databases

	public class FTK_loreExtraUnlockDB : GEDataArray<FTK_loreExtraUnlock>
	{
		public override int GetIntFromID (string _id)
		{
			try{
				return (int)System.Enum.Parse(typeof(FTK_loreExtraUnlock.ID), _id, true);
			}
			catch(System.ArgumentException){
				return (int)FTK_loreExtraUnlock.ID.None;
			}
		}

		public bool IsContain(FTK_loreExtraUnlock.ID _enumID)
		{
			return IsContainInt((int)_enumID);
		}

		public FTK_loreExtraUnlock GetEntry(FTK_loreExtraUnlock.ID _enumID)
		{
			try{
				return GetEntryByInt((int)_enumID);
			}
			catch(System.ArgumentException){
				UnityEngine.Debug.LogWarning(_enumID.ToString() + " - not found in FTK_loreExtraUnlockDB");
				return default(FTK_loreExtraUnlock);
			}
		}

		public static FTK_loreExtraUnlock Get(FTK_loreExtraUnlock.ID _id)
		{
			return TableManager.Instance.Get<FTK_loreExtraUnlockDB>().GetEntry(_id);
		}

		public static FTK_loreExtraUnlock Get(string _s)
		{
			return TableManager.Instance.Get<FTK_loreExtraUnlockDB>().GetEntry(FTK_loreExtraUnlock.GetEnum(_s));
		}

		public static FTK_loreExtraUnlockDB GetDB()
		{
			return TableManager.Instance.Get<FTK_loreExtraUnlockDB>();
		}

        // each type
        public bool IsSkinUnlocked(FTK_playerGameStart.SkinType _skin)
        {
			// None is never unlocked. A matching row whose ID ordinal has no extraSkin lore item
			// does not end the search; later rows are still checked.
			if(_skin == FTK_playerGameStart.SkinType.None) return false;
			foreach(FTK_loreExtraUnlock row in GetDB().m_Array)
			{
				if(row.m_ExtraType != FTK_loreExtraUnlock.ExtraType.Skin) continue;
				FTK_playerGameStart.SkinType playerSkinType = (FTK_playerGameStart.SkinType)(row.m_UnlockID);
				if(playerSkinType == _skin)
				{
					foreach(FTK_loreItem item in FTK_loreItemDB.GetDB().GetArray())
					{
						if(item.m_Category != FTK_loreCategory.ID.extraSkin)
							continue;
						if(item.m_UnlockID == (int)FTK_loreExtraUnlock.GetEnum(row.m_ID))
							return item.IsUnlock();
					}
				}
			}
            // A skin with no gating row or lore item is available by default.
            return true;
        }

        public bool IsBackpackUnlocked(FTK_customizeBackpack.ID _backpack)
        {
			// Same two-step search as IsSkinUnlocked, over BackPack rows and extraBackpack lore
			// items, with None false and no match true.
			if(_backpack == FTK_customizeBackpack.ID.None) return false;
			foreach(FTK_loreExtraUnlock row in GetDB().m_Array)
			{
				if(row.m_ExtraType != FTK_loreExtraUnlock.ExtraType.BackPack) continue;
				FTK_customizeBackpack.ID backpack = (FTK_customizeBackpack.ID)(row.m_UnlockID);
				if(backpack == _backpack)
				{
					foreach(FTK_loreItem item in FTK_loreItemDB.GetDB().GetArray())
					{
						if(item.m_Category != FTK_loreCategory.ID.extraBackpack)
							continue;
						if(item.m_UnlockID == (int)FTK_loreExtraUnlock.GetEnum(row.m_ID))
							return item.IsUnlock();
					}
				}
			}
            return true;
        }

        public bool IsArmorUnlocked(FTK_customizeArmor.ID _armorID)
        {
			// Same pattern for Armor rows and extraArmor lore items.
			if(_armorID == FTK_customizeArmor.ID.None) return false;
			foreach(FTK_loreExtraUnlock row in GetDB().m_Array)
			{
				if(row.m_ExtraType != FTK_loreExtraUnlock.ExtraType.Armor) continue;
				FTK_customizeArmor.ID armor = (FTK_customizeArmor.ID)(row.m_UnlockID);
				if(armor == _armorID)
				{
					foreach(FTK_loreItem item in FTK_loreItemDB.GetDB().GetArray())
					{
						if(item.m_Category != FTK_loreCategory.ID.extraArmor)
							continue;
						if(item.m_UnlockID == (int)FTK_loreExtraUnlock.GetEnum(row.m_ID))
							return item.IsUnlock();
					}
				}
			}
            return true;
        }

        public bool IsHelmetUnlocked(FTK_customizeHelmet.ID _helmet)
        {
			// Same pattern for Helmet rows and extraHelmet lore items.
			if(_helmet == FTK_customizeHelmet.ID.None) return false;
			foreach(FTK_loreExtraUnlock row in GetDB().m_Array)
			{
				if(row.m_ExtraType != FTK_loreExtraUnlock.ExtraType.Helmet) continue;
				FTK_customizeHelmet.ID helmet = (FTK_customizeHelmet.ID)(row.m_UnlockID);
				if(helmet == _helmet)
				{
					foreach(FTK_loreItem item in FTK_loreItemDB.GetDB().GetArray())
					{
						if(item.m_Category != FTK_loreCategory.ID.extraHelmet)
							continue;
						if(item.m_UnlockID == (int)FTK_loreExtraUnlock.GetEnum(row.m_ID))
							return item.IsUnlock();
					}
				}
			}
            return true;
        }
    }
}
