using System;
using System.Collections.Generic;
using UnityEngine;

// A temporary text table under FTKHub's localization root (child named after the table): texts by id, used before the
// Google2u table has the rows.
public class LocalizationTmpDict : MonoBehaviour
{
	[Serializable]
	public class Entry
	{
		public string m_Text;
	}

	public Dictionary<string, Entry> m_Dict = new Dictionary<string, Entry>();
}
