using System;
using UnityEngine;

namespace GridEditor
{
	// the art of a utility shown in an encounter view (e.g. the portal awaiting its boot), looked up by ID name
	[Serializable]
	public class FTK_utilityCombat : GEDataBase
	{
		public enum ID
		{
			None = -1,
			PortalNormal = 0,
		}

		public static ID GetEnum(string _id)
		{
			try
			{
				return (ID)Enum.Parse(typeof(ID), _id, true);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_utilityCombat");
				return ID.None;
			}
		}

		public GameObject m_ArtAsset;

		public FTK_utilityCombat()
		{
		}
	}
}
