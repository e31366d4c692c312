using UnityEngine;

public class DioramaDungeonHarazuel2 : DioramaDungeon
{
	public Transform m_Portal;
	public Transform m_HarazuelStair;

	public void SetPortal()
	{
		Show(m_Portal, true);
		Show(m_HarazuelStair, false);
	}

	public void SetStair()
	{
		Show(m_Portal, false);
		Show(m_HarazuelStair, true);
	}

	private static void Show(Transform _t, bool _on)
	{
		if (_t)
			_t.gameObject.SetActive(_on);
	}
}
