/*
 * Works out where the camera pans for a quest destination and whether the destination counts as
 * hidden.
 */
using UnityEngine;

public class QuestDestInfo
{
	public HexLand m_HexLand;
	public Vector3 m_CameraPanPos;
	public bool m_Hidden;
	public bool m_CameraPan;
	public bool m_RevealPOI;  
	public QuestDestInfo(Quest _q, HexLandID _hid)
	{
		m_HexLand = _hid.GetHexLand();
		m_CameraPan = true;

		// A hex with a POI is hidden only if the POI is hidden. A hex without one is hidden only
		// for a story quest marked with a hidden destination.
		bool questDestHidden = false;
		if (m_HexLand.m_POI)
		{
			if (m_HexLand.m_POI.m_Hidden)
			{
				questDestHidden = true;
			}
		}
		else
		{
			if (_q.IsStoryQuest())
			{
				if(_q.m_StoryQuest.m_HiddenDestination)
				{
					questDestHidden = true;
				}
			}		
		}

		if(_q.IsStoryQuest())
		{
			m_CameraPan = !_q.m_StoryQuest.m_NoCameraPan;
		}

		if (questDestHidden)
		{
			// Story quests with m_RevealIfHidden show the exact hex and set m_RevealPOI. Other
			// hidden destinations pan only to their realm's average centre, which keeps the exact
			// hex concealed.
			if (_q.m_StoryQuest != null && _q.m_StoryQuest.m_RevealIfHidden)
			{
				m_CameraPanPos = m_HexLand.transform.position;
				m_Hidden = false;
				m_RevealPOI = true;
			}
			else
			{
				m_CameraPanPos = GameLogic.Instance.m_RealmAverageCenters[m_HexLand.m_HexInfo.m_Realm];
				m_Hidden = true;
			}
		}
		else
		{
			m_CameraPanPos = m_HexLand.transform.position;
			m_Hidden = false;
		}
	}
}
