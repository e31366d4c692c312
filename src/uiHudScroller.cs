using System.Collections.Generic;
using UnityEngine;

// Lays out the players' main HUDs side by side along the bottom of the screen and scrolls to the one whose turn it is.
public class uiHudScroller : MonoBehaviour
{
	public float m_HudSpacing = 420f;
	public float m_ScrollSpeed = 8f;
	[System.NonSerialized]
	public int m_UpdateHudSpacing;

	private List<uiPlayerMainHud> m_Huds = new List<uiPlayerMainHud>();
	private float m_TargetX;
	private RectTransform m_Rect;

	private static uiHudScroller gInstance;

	public static uiHudScroller Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = FindObjectOfType<uiHudScroller>();
			}
			return gInstance;
		}
	}

	void Awake()
	{
		gInstance = this;
		m_Rect = GetComponent<RectTransform>();
	}

	public void Init(uiPlayerMainHud _hud)
	{
		m_Huds.RemoveAll(h => h == null);
		if (!m_Huds.Contains(_hud))
		{
			m_Huds.Add(_hud);
		}
	}

	// All HUDs are created: order them by turn and place them.
	public void Init2()
	{
		m_Huds.RemoveAll(h => h == null);
		m_Huds.Sort((a, b) => a.m_Cow.m_FTKPlayerID.TurnIndex.CompareTo(b.m_Cow.m_FTKPlayerID.TurnIndex));
		Layout();
		m_TargetX = 0f;
	}

	public void Set(int _turnIndex)
	{
		for (int i = 0; i < m_Huds.Count; ++i)
		{
			if (m_Huds[i] && m_Huds[i].m_Cow && m_Huds[i].m_Cow.m_FTKPlayerID.TurnIndex == _turnIndex)
			{
				float width = m_Rect ? m_Rect.rect.width : 0f;
				float total = m_HudSpacing * m_Huds.Count;
				// Only scroll when the HUDs do not all fit.
				m_TargetX = total > width && width > 0f ? Mathf.Clamp((m_Huds.Count - 1) * m_HudSpacing * 0.5f - i * m_HudSpacing, (width - total) * 0.5f, (total - width) * 0.5f) : 0f;
				break;
			}
		}
	}

	void Layout()
	{
		float start = -(m_Huds.Count - 1) * m_HudSpacing * 0.5f;
		for (int i = 0; i < m_Huds.Count; ++i)
		{
			if (m_Huds[i] == null)
			{
				continue;
			}
			Vector3 pos = m_Huds[i].transform.localPosition;
			pos.x = start + i * m_HudSpacing;
			m_Huds[i].transform.localPosition = pos;
		}
	}

	void Update()
	{
		if (m_UpdateHudSpacing > 0)
		{
			m_UpdateHudSpacing--;
			Layout();
		}
		Vector3 p = transform.localPosition;
		p.x = Mathf.Lerp(p.x, m_TargetX, Mathf.Clamp01(Time.deltaTime * m_ScrollSpeed));
		transform.localPosition = p;
	}
}
