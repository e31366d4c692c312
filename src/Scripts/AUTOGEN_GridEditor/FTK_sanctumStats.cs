/*
 * Editor-data row for a sanctum: its statistic, normal and grand art assets, icon, three colors,
 * where it may spawn, a sound event and an ignore flag. The ID enum names the nine rows, and
 * GetEnum maps a name to it case-insensitively, returning None with a warning when parsing fails.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using Google2u;

namespace GridEditor
{
	[Serializable]
	public class FTK_sanctumStats : GEDataBase
	{
		public FTK_sanctumStats()
		{
			
		}		
		public enum ID
		{
			None = -1,
			Sanctum01 = 0,
			Sanctum02 = 1,
			Sanctum03 = 2,
			Sanctum04 = 3,
			Sanctum05 = 4,
			Sanctum06 = 5,
			Sanctum07 = 6,
			Sanctum08 = 7,
			Sanctum09 = 8,
		}
		
		public static ID GetEnum(string _id)
		{
			try
			{
				return (ID)Enum.Parse(typeof(ID), _id, true);
			}
			catch(System.ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_sanctumStats");
				return ID.None;
			}	
		}
		
		/// <summary>
		/// Where the sanctum may be placed. New rows default to Any.
		/// </summary>
		public enum SpawnOption
		{
			Overworld,
			Dungeon,
			Any
		}
		/// <summary>
		/// Stays None until a statistic is chosen.
		/// </summary>
		[PropertyPage("Stats")] public FTK_statistic.ID m_Stat = FTK_statistic.ID.None;
		public UnityEngine.GameObject m_ArtAsset;
		public UnityEngine.GameObject m_ArtAssetGrand;
		public UnityEngine.Sprite m_SanctumIcon;
		public UnityEngine.Color m_SanctumColor;
		public UnityEngine.Color m_SanctumInactiveColor;
		public UnityEngine.Color m_SanctumLightColor;
		public SpawnOption m_Spawn = SpawnOption.Any;
		[AudioEventCategory("GUI.wwu", "Play_gui_ex", "", "")]
		public AkEventID m_SoundID = new AkEventID();
		public bool m_Ignore;
	}
	
}
