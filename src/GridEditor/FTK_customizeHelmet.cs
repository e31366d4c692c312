/*
 * Cosmetic helmet option pairing a localized display name with a Helmet, plus a name-to-ID parser.
 */
using System;
using UnityEngine;

namespace GridEditor
{
	[Serializable]
	public class FTK_customizeHelmet : GEDataBase
	{
		public enum ID
		{
			None = -1,
			helmetBucket,
			helmetMoose,
			helmetWinter,
			/// <summary>
			/// helmetNone is a real entry with value 3, separate from None (-1), which is what
			/// GetEnum returns when parsing fails.
			/// </summary>
			helmetNone,
			helmetTophat,
			helmetExplorer,
			helmetKS,
			helmetDemon,
			helmetMasquerade,
			helmetNoble,
			helmetCultist,
			helmetMead,
			helmetSailor,
			helmetPumpkin,
    
		}

		public string						m_DisplayName;
		public Helmet						m_Helmet;

		public FTK_customizeHelmet()
		{

		}

		public string						GetDisplayName()
		{
			// The stored name is passed through FTKHub.Localized with the TextMenu type rather
			// than returned as is.
			return FTKHub.Localized<Google2u.TextMenu>(m_DisplayName);
		}

		public static FTK_customizeHelmet.ID GetEnum(string _id)
		{
			try
			{
				return (FTK_customizeHelmet.ID)Enum.Parse(typeof(FTK_customizeHelmet.ID), _id, true);
			}
			catch ( ArgumentException e )
			{
				Debug.LogWarning( _id + "- not found in FTK_customizeHelmet" );
				return FTK_customizeHelmet.ID.None;
			}
		}
	}//

}//namespace
