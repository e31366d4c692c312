/*
 * Describes a downloadable add-on with a description and per-store app id strings, and asks the
 * platform layer whether it is owned.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_dlc : GEDataBase
	{
		public enum ID
		{
			None = -1,

			Backers,
			BackersPlus,
		}

        public string                   m_Description = string.Empty;
        public string                   m_SteamAppId = string.Empty;
        public string                   m_GOGAppId = string.Empty;

		public FTK_dlc()
		{

		}

		public bool 					IsPurchased()
		{
			// Ownership is not stored here; every call asks PublishPlatform.Instance, passing this
			// row.
			return PublishPlatform.Instance.HasDLC(this);
		}

		public static FTK_dlc.ID GetEnum(string _id)
		{
			try
			{
				return (FTK_dlc.ID)Enum.Parse(typeof(FTK_dlc.ID), _id, true);
			}
			catch ( ArgumentException e )
			{
				Debug.LogWarning( _id + "- not found in FTK_dlc" );
				return FTK_dlc.ID.None;
			}
		}
	}//

}//namespace
