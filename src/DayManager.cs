/*
 * On each new round, moves the shared time of day forward; the first new round instead sets it
 * outright from the round count.
 */
using UnityEngine;

public class DayManager : MonoBehaviour {

	public bool m_IsTimeLapseMovie = false;
	public float m_TimeLapseRoundTime;
	[System.NonSerialized]
	public bool m_FirstTime = true;

	public void UpdateTurn(bool _isNewRound)
	{
		if (_isNewRound)
		{
			if( m_FirstTime )
			{
				// Example: round 7 with 4 rounds per day sets time-of-day index 3.
				FTKHub.Instance.m_TimeOfDayProperties.HardSetTimeOfDay(GameFlow.Instance.m_RoundCount % GameFlow.Instance.RoundsPerDay);
				m_FirstTime = false;
			}
			else
			{
				FTKHub.Instance.m_TimeOfDayProperties.SetTimeOfDay();
			}
			
		}
	}
}
