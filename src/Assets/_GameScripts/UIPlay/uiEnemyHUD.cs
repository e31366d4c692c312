/*
 * Owns the row of per-enemy HUD panels and routes calls to them by EnemyDummy. Awake instantiates
 * one panel per array slot under m_GridRow. InitializeEnemyHud then binds an enemy to a slot and
 * records it in the dictionary, which SetEnemyHealth and uiEachEnemyHud.Show read directly, so the
 * enemy must be mapped first.
 */
using System.Collections.Generic;
using UnityEngine;

public class uiEnemyHUD : MonoBehaviour
{
	public RectTransform m_GridRow;

	public uiEachEnemyHud m_EachEnemyHudsPrefab;

	public uiEachEnemyHud[] m_EachEnemyHuds = new uiEachEnemyHud[3];

	public Dictionary<EnemyDummy, uiEachEnemyHud> m_EnemyHudDictionary = new Dictionary<EnemyDummy, uiEachEnemyHud>();

	private static uiEnemyHUD guiEnemyHUD;

	public static uiEnemyHUD Instance => guiEnemyHUD;

	private void Awake()
	{
		guiEnemyHUD = this;
		for (int i = 0; i < m_EachEnemyHuds.Length; i++)
		{
			m_EachEnemyHuds[i] = Object.Instantiate(m_EachEnemyHudsPrefab, base.transform.position, Quaternion.identity);
			m_EachEnemyHuds[i].transform.SetParent(m_GridRow, false);
		}
		// Moves the first panel to the second position in the row.
		m_EachEnemyHuds[0].transform.SetSiblingIndex(1);
		TurnOffEachEnemyHuds();
	}

	public void InitializeEnemyHud(EnemyDummy _ed, int _index)
	{
		m_EachEnemyHuds[_index].gameObject.SetActive(false);
		m_EachEnemyHuds[_index].Initialize(_ed);
		m_EnemyHudDictionary[_ed] = m_EachEnemyHuds[_index];
	}

	public void SetEnemyHealth(EnemyDummy _ed, int _is, int _max)
	{
		m_EnemyHudDictionary[_ed].SetHealthDisplay(_is, _max);
	}

	public void RefreshStatusIcons(EnemyDummy _ed)
	{
		// Unlike SetEnemyHealth, this ignores enemies that have no panel.
		if (m_EnemyHudDictionary.ContainsKey(_ed))
		{
			m_EnemyHudDictionary[_ed].DoIconRefresh();
		}
	}

	public void TurnOffEachEnemyHuds()
	{
		// Hides only panels already mapped to an enemy; panels not yet in the dictionary keep
		// their current state.
		foreach (uiEachEnemyHud value in m_EnemyHudDictionary.Values)
		{
			value.gameObject.SetActive(false);
		}
	}
}
