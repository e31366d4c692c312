using UnityEngine;
using UnityEngine.UI;

// Overworld HUD panel naming the hex under the movement cursor (its place or its realm) while the player picks a move.
public class uiHexStatusOverworld : MonoBehaviour
{
	public GameObject m_Panel;
	public Text m_TitleText;
	public Text m_RealmText;

	[System.NonSerialized]
	public HexLand m_Target;

	private bool m_Enabled;

	public bool IsOver
	{
		get { return m_Target != null; }
	}

	public void SetEnable(bool _on)
	{
		m_Enabled = _on;
		if (!_on)
		{
			AllOff();
		}
	}

	public void MouseOff()
	{
		m_Target = null;
		ShowPanel(false);
	}

	public void AllOff()
	{
		MouseOff();
	}

	void ShowPanel(bool _on)
	{
		if (m_Panel)
		{
			m_Panel.SetActive(_on);
		}
	}

	void Update()
	{
		if (!m_Enabled)
		{
			return;
		}
		Movement movement = Movement.Instance;
		HexLand hl = movement ? movement.m_CursorHex : null;
		if (hl == m_Target)
		{
			return;
		}
		m_Target = hl;
		if (hl == null)
		{
			ShowPanel(false);
			return;
		}
		MiniHexInfo poi = hl.GetPOI();
		if (m_TitleText)
		{
			m_TitleText.text = poi && !poi.m_Hidden ? poi.GetPOIDisplayValue() : string.Empty;
		}
		if (m_RealmText)
		{
			m_RealmText.text = hl.GetRealmDisplayValue();
		}
		ShowPanel(true);
	}
}
