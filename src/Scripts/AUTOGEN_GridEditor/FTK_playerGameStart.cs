/*
 * Defines one editor-data row for a playable class's starting setup: display text, appearance
 * skinsets, base stats, starting gold, starting weapon and items, and per-build inclusion flags.
 * The nested ID enum names every row, and GetEnum maps a row name to it case-insensitively,
 * falling back to None with a warning. The Filter methods test item names against other tables,
 * for selection attributes such as the one on m_StartWeapon. Skin cycling and default-skin lookups
 * index m_Skinsets by the integer value of SkinType, so that array is laid out by skin type.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using Google2u;

namespace GridEditor
{
	[Serializable]
	public class FTK_playerGameStart : GEDataBase
	{
		public FTK_playerGameStart()
		{
			
		}		
		public enum ID
		{
			None = -1,
			blacksmith = 0,
			hunter = 1,
			scholar = 2,
			herbalist = 3,
			trapper = 4,
			minstrel = 5,
			busker = 6,
			woodcutter = 7,
			monk = 8,
			professor = 9,
			hobo = 10,
			gladiator = 11,
			treasureHunter = 12,
		}
		
		public static ID GetEnum(string _id)
		{
			try
			{
				// Parsing ignores case, so "Hunter" and "hunter" both give hunter (1). A numeric
				// string such as "5" also parses and gives minstrel. Null, empty or unknown names
				// throw ArgumentException or its subclass ArgumentNullException, which the catch
				// below handles.
				return (ID)Enum.Parse(typeof(ID), _id, true);
			}
			catch(System.ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_playerGameStart");
				return ID.None;
			}	
		}

		/// <summary>
		/// These values double as indexes into m_Skinsets: Female 0, Male 1, Undead 2, Cat 3, Demon
		/// 4. None (-1) is not a usable index.
		/// </summary>
		public enum SkinType
		{
			None = -1,
			Female,
			Male,
			Undead,
			Cat,
			Demon,
		}

		public string m_DisplayName;
		public string m_Flavor;
		[PropertyPage("Appearance")]public SkinType m_DefaultSkinType;
		/// <summary>
		/// Indexed by (int)SkinType. An entry of FTK_skinset.ID.None marks that skin type as
		/// unavailable for this class.
		/// </summary>
		[PropertyPage("Appearance")]public FTK_skinset.ID[] m_Skinsets;
		
		public bool m_IsMale;
		public float _toughness;
		public float _fortitude;
		public float _awareness;
		public float _talent;
		public float _quickness;
		public float _vitality;
		public int _startinggold;
		public FTK_characterModifier.CharacterSkills m_CharacterSkills;
		[FilterSelection("FilterWeapon")]public FTK_itembase.ID m_StartWeapon;

		public FTK_itembase.ID[] m_StartItems;

		public int _basefocus = 3;
		public float m_ChanceToTaunt = 0.5f;

		[PropertyPage("Include In")] public bool m_Release = true;
		[PropertyPage("Include In")] public bool m_PublicTest = true;
		[PropertyPage("Include In")] public bool m_Development = true;




		public string GetDisplayName()
		{
			return FTKHub.Localized<Google2u.TextMisc>(m_DisplayName);
		}

		/// <summary>
		/// "None" is accepted so the start weapon can be left empty. Any other name passes only if
		/// the weapon stats table has an entry with that string ID.
		/// </summary>
		public bool FilterWeapon(string _itemName)
		{
			if(_itemName == "None")
				return true;
			
			FTK_weaponStats2 ws = TableManager.Instance.Get<FTK_weaponStats2DB>().GetEntryByStringID(_itemName);
				
			if(ws != null)
				return true;
				
			return false;
		}
		
		/// <summary>
		/// Passes only names found in the item table whose object type is helmet. Unknown names
		/// return false.
		/// </summary>
		public bool FilterHelmet(string _itemName)
		{
			var item = TableManager.Instance.Get<FTK_itemsDB>().GetEntryByStringID(_itemName);
			
			if(item != null && item.m_ObjectType==FTK_itembase.ObjectType.helmet)
				return true;
				
			return false;
		}
				
		public bool FilterArmor(string _itemName)
		{
			var item = TableManager.Instance.Get<FTK_itemsDB>().GetEntryByStringID(_itemName);
			
			if(item != null && item.m_ObjectType==FTK_itembase.ObjectType.armor)
				return true;
				
			return false;
		}
				
		public bool FilterBoots(string _itemName)
		{
			var item = TableManager.Instance.Get<FTK_itemsDB>().GetEntryByStringID(_itemName);
			
			if(item != null && item.m_ObjectType==FTK_itembase.ObjectType.boots)
				return true;
				
			return false;
		}

		public SkinType GetNextValidSkinType(SkinType _st)
		{
			// Steps forward with wrap-around. With 5 skinsets and Demon (4), next is 5 % 5 = 0,
			// Female. Entries set to None or whose skin type is still locked are skipped. At least
			// one entry must be usable for the loop to stop, and it may return _st itself when
			// that is the only usable entry.
			int next = ((int)_st+1)%m_Skinsets.Length;
			while(m_Skinsets[next]==FTK_skinset.ID.None || !FTK_loreExtraUnlockDB.GetDB().IsSkinUnlocked((SkinType)next))				
			{
				next = (next+1)%m_Skinsets.Length;
			}

			return (SkinType)next;
		}

		public SkinType GetPrevValidSkinType(SkinType _st)
		{
			// Length is added before the modulo so that stepping back from 0 stays non-negative.
			// With 5 skinsets, Female (0) gives (0 - 1 + 5) % 5 = 4, Demon.
			int prev = ((int)_st-1 + m_Skinsets.Length)%m_Skinsets.Length;
			while(m_Skinsets[prev]==FTK_skinset.ID.None || !FTK_loreExtraUnlockDB.GetDB().IsSkinUnlocked((SkinType)prev))	
			{
				prev = (prev-1 + m_Skinsets.Length)%m_Skinsets.Length;
			}
			
			return (SkinType)prev;
		}

		public FTK_skinset.ID GetDefaultSkinsetID()
		{
			// m_DefaultSkinType must not be None, because -1 is not a valid array index.
			return m_Skinsets[(int)m_DefaultSkinType];
		}

		public FTK_skinset GetDefaultSkinset()
		{
			FTK_skinset.ID def = m_Skinsets[(int)m_DefaultSkinType];
			// Resolves the default skinset ID through the skinset table, so the result depends on
			// that table holding the entry.
			return FTK_skinsetDB.Get(def);
		}

		public static string GetSkinTypeDisplayName(SkinType _st)
		{
			// Every named skin type maps to a menu string key. None or any undefined value logs an
			// error and passes string.Empty on to the lookup.
			string loc = string.Empty;
			switch(_st)
			{
				case SkinType.Female:
					loc = "STR_SkinFemale";
					break;
				case SkinType.Male:
					loc = "STR_SkinMale";
					break;
				case SkinType.Undead:
					loc = "STR_SkinUndead";
					break;
				case SkinType.Cat:
					loc = "STR_SkinCat";
					break;
				case SkinType.Demon:
					loc = "STR_SkinDemon";
					break;
				default:
					Debug.LogErrorFormat("Skin type {0} is not localized", _st.ToString());
					break;
			}

			// Uses the TextMenu table, whereas GetDisplayName uses TextMisc.
			return FTKHub.Localized<Google2u.TextMenu>(loc);
		}

	}
	
}
