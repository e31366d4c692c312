using UnityEngine;
using UnityEngine.UI;

namespace StartGameFE
{
	// One player in the waiting room list; the host ticks who takes part.
	public class uiPotentialPlayer : MonoBehaviour
	{
		public Text m_PlayerName;
		public Toggle m_Toggle;

		[System.NonSerialized]
		public int m_PhotonID;
		[System.NonSerialized]
		public WaitingRoom m_WaitingRoom;

		private void Awake()
		{
			m_Toggle.onValueChanged.AddListener(OnToggle);
		}

		public void OnToggle(bool _include)
		{
			if (m_WaitingRoom && m_Toggle.interactable)
			{
				m_WaitingRoom.OnPlayerCheck(m_PhotonID, _include);
			}
		}
	}
}
