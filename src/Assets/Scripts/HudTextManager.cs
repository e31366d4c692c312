using System;
using System.Collections.Generic;
using GridEditor;
using UnityEngine;
using UnityEngine.UI;

// Floating texts over heroes and enemies: damage, statuses, comments. They rise and fade, and a screen
// change (IncrementCounter) clears the ones of the screen before.
public class HudTextManager : MonoBehaviour
{
	public enum HudTextID
	{
		CombatCommentary = 0,
		RegularDamage,
		CritDamage,
		MagDamage,
		ProfDamage,
		Status,
	}

	[Serializable]
	public class HudTextStyle
	{
		public HudTextID m_ID;
		public Text m_Prefab;
		public Color m_Color = Color.white;
	}

	class HudText
	{
		public Text m_Text;
		public Camera m_Camera;
		public Vector3 m_WorldPos;
		public float m_StartTime;
		public int m_Counter;
	}

	private static HudTextManager gHudTextManager;

	public Camera m_OverWorldCamera;
	public Camera m_OverlayCamera;
	public RectTransform m_OverWorldRoot;
	public RectTransform m_OverlayRoot;
	public Text m_TextPrefab;
	public List<HudTextStyle> m_Styles = new List<HudTextStyle>();
	public float m_LifeTime = 1.5f;
	public float m_RiseSpeed = 40f;

	readonly List<HudText> m_Active = new List<HudText>();
	int m_Counter;

	public static HudTextManager Instance
	{
		get
		{
			if (gHudTextManager == null)
				gHudTextManager = FindObjectOfType<HudTextManager>();
			return gHudTextManager;
		}
	}

	void Awake()
	{
		gHudTextManager = this;
	}

	public void SpawnOverWorld(Vector3 _wpos, string _s, HudTextID _type)
	{
		Spawn(m_OverWorldCamera, m_OverWorldRoot, _wpos, _s, _type);
	}

	public void SpawnOverlay(Vector3 _wpos, string _s, HudTextID _type, FTK_proficiencyTable.ID _profID = FTK_proficiencyTable.ID.None)
	{
		if (_profID != FTK_proficiencyTable.ID.None)
		{
			FTK_proficiencyTable prof = FTK_proficiencyTableDB.Get(_profID);
			if (prof != null && !string.IsNullOrEmpty(prof.m_DisplayName))
				_s = string.IsNullOrEmpty(_s) ? prof.GetDisplayName() : prof.GetDisplayName() + "\n" + _s;
		}
		Spawn(m_OverlayCamera, m_OverlayRoot, _wpos, _s, _type);
	}

	// a new screen: the texts of the one before go
	public void IncrementCounter()
	{
		m_Counter++;
		for (int i = m_Active.Count - 1; i >= 0; i--)
		{
			if (m_Active[i].m_Counter < m_Counter)
				Remove(i);
		}
	}

	void Spawn(Camera _cam, RectTransform _root, Vector3 _wpos, string _s, HudTextID _type)
	{
		if (string.IsNullOrEmpty(_s))
			return;
		HudTextStyle style = m_Styles.Find(s => s.m_ID == _type);
		Text prefab = style != null && style.m_Prefab ? style.m_Prefab : m_TextPrefab;
		Text text = prefab ? Instantiate(prefab) : new GameObject("HudText").AddComponent<Text>();
		text.name = "HudText " + _type;
		text.transform.SetParent(_root ? (Transform)_root : transform, false);
		text.text = _s;
		if (style != null)
			text.color = style.m_Color;
		text.gameObject.SetActive(true);

		HudText ht = new HudText();
		ht.m_Text = text;
		ht.m_Camera = _cam;
		ht.m_WorldPos = _wpos;
		ht.m_StartTime = Time.time;
		ht.m_Counter = m_Counter;
		m_Active.Add(ht);
		Place(ht);
	}

	void Place(HudText _ht)
	{
		Vector3 pos = _ht.m_Camera ? _ht.m_Camera.WorldToScreenPoint(_ht.m_WorldPos) : _ht.m_WorldPos;
		pos.y += (Time.time - _ht.m_StartTime) * m_RiseSpeed;
		_ht.m_Text.transform.position = pos;
	}

	void Remove(int _index)
	{
		HudText ht = m_Active[_index];
		m_Active.RemoveAt(_index);
		if (ht.m_Text)
			Destroy(ht.m_Text.gameObject);
	}

	void Update()
	{
		for (int i = m_Active.Count - 1; i >= 0; i--)
		{
			HudText ht = m_Active[i];
			float age = Time.time - ht.m_StartTime;
			if (ht.m_Text == null || age >= m_LifeTime)
			{
				Remove(i);
				continue;
			}
			Place(ht);
			Color c = ht.m_Text.color;
			c.a = 1f - Mathf.Clamp01(age / m_LifeTime);
			ht.m_Text.color = c;
		}
	}
}
