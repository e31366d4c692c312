using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The tracker's timeline: a square for this round and each of the next m_SquareDisplayCount rounds,
// with the scheduled events (GameLogic.m_ScheduleEvents, counted in rounds from now) on them.
public class uiConveyorBelt : MonoBehaviour
{
	public uiConveyorSquare m_SquarePrefab;
	public RectTransform m_SquareRoot;
	public int m_SquareDisplayCount = 6;
	public float m_AdvanceTime = 0.5f;
	public float m_FlashTime = 0.25f;
	public int m_FlashCount = 4;
	public Text m_TurnText;

	[System.NonSerialized]
	public List<uiConveyorSquare> m_Squares = new List<uiConveyorSquare>();
	[System.NonSerialized]
	public uiConveyorSquare m_CurrentSquare;

	public void BeginGame()
	{
		foreach (uiConveyorSquare square in m_Squares)
		{
			Destroy(square.gameObject);
		}
		m_Squares.Clear();
		for (int i = 0; i <= m_SquareDisplayCount; i++)
		{
			uiConveyorSquare square = Instantiate(m_SquarePrefab);
			square.transform.SetParent(m_SquareRoot, false);
			square.gameObject.SetActive(true);
			m_Squares.Add(square);
		}
		UpdateConveyorBelt();
	}

	public void UpdateConveyorBelt()
	{
		if (m_Squares.Count == 0)
		{
			return;
		}
		int round = GameFlow.Instance.m_RoundCount;
		for (int i = 0; i < m_Squares.Count; i++)
		{
			GameLogic.EventType ev = GameLogic.EventType.None;
			foreach (GameLogic.ScheduleEvent sce in GameLogic.Instance.m_ScheduleEvents)
			{
				if (sce.m_RoundCount == i)
				{
					ev = sce.m_Type;
					break;
				}
			}
			m_Squares[i].Set(round + i, ev);
		}
		m_CurrentSquare = m_Squares[0];
	}

	// A new round: the scheduled events come a round closer and the belt moves on by one square.
	public void Advance(ContinueFSM _cfsm)
	{
		GameLogic.Instance.AdvanceScheduleEvent();
		if (gameObject.activeInHierarchy && m_Squares.Count > 0)
		{
			StartCoroutine(AdvanceCR(_cfsm));
		}
		else
		{
			UpdateConveyorBelt();
			_cfsm.Continue();
		}
	}

	private IEnumerator AdvanceCR(ContinueFSM _cfsm)
	{
		uiConveyorSquare first = m_Squares[0];
		float startTime = Time.time;
		while (Time.time - startTime < m_AdvanceTime)
		{
			float alpha = Mathf.Clamp01((Time.time - startTime) / m_AdvanceTime);
			first.transform.localScale = Vector3.one * (1f - alpha);
			yield return null;
		}
		first.transform.localScale = Vector3.one;
		m_Squares.RemoveAt(0);
		m_Squares.Add(first);
		first.transform.SetAsLastSibling();
		ForceLayoutUpdate();
		UpdateConveyorBelt();
		_cfsm.Continue();
	}

	// Shows whose turn it is, then goes on.
	public void UpdateTurn(ContinueFSM _cfsm)
	{
		CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();
		if (m_TurnText && cow)
		{
			m_TurnText.text = cow.m_CharacterStats.m_CharacterName;
			m_TurnText.color = cow.m_CharacterStats.m_ColorMain;
		}
		if (_cfsm != null)
		{
			_cfsm.Continue();
		}
	}

	public void ForceLayoutUpdate()
	{
		LayoutRebuilder.ForceRebuildLayoutImmediate(m_SquareRoot);
	}

	// Flashes the first chaos event on the belt.
	public IEnumerator FlashFirstChaosCR()
	{
		uiConveyorSquare target = null;
		foreach (uiConveyorSquare square in m_Squares)
		{
			if (GameFlow.IsChaosType(square.m_Event))
			{
				target = square;
				break;
			}
		}
		if (target == null)
		{
			yield break;
		}
		for (int i = 0; i < m_FlashCount * 2; i++)
		{
			target.m_ChaosIcon.gameObject.SetActive(i % 2 == 1);
			float stopTime = Time.time + m_FlashTime;
			while (Time.time < stopTime)
			{
				yield return null;
			}
		}
		target.m_ChaosIcon.gameObject.SetActive(target.m_Event != GameLogic.EventType.None);
	}
}
