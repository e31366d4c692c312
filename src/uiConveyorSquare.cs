using UnityEngine;
using UnityEngine.UI;

// One round on the tracker's conveyor belt: its number, day or night, and the event due that round.
public class uiConveyorSquare : MonoBehaviour
{
	public Transform m_Frame;
	public Image m_ChaosIcon;
	public Text m_RoundText;
	public Transform m_NightOverlay;

	[System.NonSerialized]
	public GameLogic.EventType m_Event = GameLogic.EventType.None;
	[System.NonSerialized]
	public int m_Round;

	private Vector3 m_IconLocalPos;

	private void Awake()
	{
		m_IconLocalPos = m_ChaosIcon.transform.localPosition;
	}

	public void Set(int _round, GameLogic.EventType _event)
	{
		m_Round = _round;
		m_RoundText.text = (_round + 1).ToString();
		int rounds = GameFlow.Instance.RoundsPerDay;
		m_NightOverlay.gameObject.SetActive(rounds > 0 && _round % rounds >= GameDefinition.Instance.m_DayRounds);
		m_Event = _event;
		if (_event != GameLogic.EventType.None)
		{
			m_ChaosIcon.sprite = FTKUI.Instance.GetChaosIcon(_event);
		}
		m_ChaosIcon.gameObject.SetActive(_event != GameLogic.EventType.None);
	}

	// The event has happened: its icon goes back in place, hidden.
	public void ResetEvent()
	{
		m_Event = GameLogic.EventType.None;
		if (m_ChaosIcon.transform.parent != m_Frame)
		{
			m_ChaosIcon.transform.SetParent(m_Frame, false);
		}
		m_ChaosIcon.transform.localPosition = m_IconLocalPos;
		m_ChaosIcon.gameObject.SetActive(false);
	}
}
