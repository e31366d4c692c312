using UnityEngine;

// On a POI's model: the effect objects switched on while the POI is active and off when it is spent.
public class PoiEffectToggler : MonoBehaviour
{
	public GameObject[] m_Effects = new GameObject[0];

	public void Toggle(bool _on)
	{
		foreach (GameObject go in m_Effects)
		{
			if (go)
			{
				go.SetActive(_on);
			}
		}
	}
}
