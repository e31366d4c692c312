using UnityEngine;

// The airship model carried by a MiniHexAirShip POI; the game logic keeps the list of airships on the map.
public class AirShip : MonoBehaviour
{
	void OnEnable()
	{
		if (GameLogic.Instance && !GameLogic.Instance.m_AirShips.Contains(this))
		{
			GameLogic.Instance.m_AirShips.Add(this);
		}
	}

	void OnDestroy()
	{
		if (GameLogic.Instance)
		{
			GameLogic.Instance.m_AirShips.Remove(this);
		}
	}
}
