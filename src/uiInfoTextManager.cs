using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Short info lines under a hero's HUD; each shows for a while, the oldest goes when there are too many.
public class uiInfoTextManager : MonoBehaviour
{
	public Text m_TextPrefab;
	public Transform m_Root;
	public int m_MaxLines = 4;
	public float m_LifeTime = 4f;
	public Color m_DefaultColor = Color.white;
	// the colours a line can be given by index
	public Color[] m_Colors = new Color[0];

	readonly List<Text> m_Lines = new List<Text>();
	readonly List<float> m_EndTimes = new List<float>();

	public void AddTextInfo(string _s)
	{
		AddTextInfoColor(_s, -1);
	}

	public void AddTextInfoColor(string _s, int _color)
	{
		Text line = m_TextPrefab ? Instantiate(m_TextPrefab) : new GameObject("InfoText").AddComponent<Text>();
		line.transform.SetParent(m_Root ? m_Root : transform, false);
		line.text = _s;
		line.color = _color >= 0 && _color < m_Colors.Length ? m_Colors[_color] : m_DefaultColor;
		line.gameObject.SetActive(true);
		m_Lines.Add(line);
		m_EndTimes.Add(Time.time + m_LifeTime);
		while (m_Lines.Count > m_MaxLines)
			RemoveLine(0);
	}

	void RemoveLine(int _i)
	{
		if (m_Lines[_i])
			Destroy(m_Lines[_i].gameObject);
		m_Lines.RemoveAt(_i);
		m_EndTimes.RemoveAt(_i);
	}

	void Update()
	{
		for (int i = m_Lines.Count - 1; i >= 0; i--)
		{
			if (m_Lines[i] == null || Time.time >= m_EndTimes[i])
				RemoveLine(i);
		}
	}
}
