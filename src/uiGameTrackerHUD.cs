using System;
using System.Collections;
using System.Collections.Generic;
using Google2u;
using UnityEngine;
using UnityEngine.UI;

// The game tracker at the top of the screen: the round timeline, chaos and life meters, lore earned,
// day, where the current character is, the story quest goals and side quests.
public class uiGameTrackerHUD : MonoBehaviour, OnOffManager.ISingleton
{
	public enum GameTrackerMode
	{
		Overworld,
		Dungeon,
	}

	private static uiGameTrackerHUD gInstance;

	public static uiGameTrackerHUD Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = FindObjectOfType<uiGameTrackerHUD>();
			}
			return gInstance;
		}
	}

	public uiConveyorBelt m_ConveyorBelt;
	public uiFlagAlert m_FlagAlert;
	public Transform[] m_ChaosMarkerIcons;
	public Transform[] m_LifeMeterIcons;
	public Transform m_OverworldRoot;
	public Transform m_DungeonRoot;
	public Text m_GameTimeText;
	public Text m_LocationText;
	public Text m_LoreText;
	public Text m_StoryQuestText;
	public Text m_SideQuestText;
	public float m_FlashTime = 0.25f;
	public int m_FlashCount = 4;
	public Color m_CompletedGoalColor = Color.gray;

	[NonSerialized]
	public GameTrackerMode m_Mode = GameTrackerMode.Overworld;

	public void InitializeSingleton()
	{
		gInstance = this;
	}

	// Coming into view during a game, it shows the game as it is; the player's lore from the game's start (it comes into view
	// before the game's definition is read).
	private void OnEnable()
	{
		if (uiStartGame.Instance && uiStartGame.Instance.m_GameStarted)
		{
			SetLoreDisplay();
		}
		if (uiStartGame.Instance && uiStartGame.Instance.m_GameStarted && GameEventManager.Instance && GameEventManager.Instance.m_GameDefData != null)
		{
			SetChaosMeter();
			SetLifeMeter();
			SetCurrentGameTimeDisplay();
			SetStoryQuestGoals(GameDefinition.Instance.GetGameStage());
			RefreshSideQuestDisplay();
		}
	}

	public void ToggleGameTrackerMode(GameTrackerMode _mode)
	{
		m_Mode = _mode;
		m_OverworldRoot.gameObject.SetActive(_mode == GameTrackerMode.Overworld);
		m_DungeonRoot.gameObject.SetActive(_mode == GameTrackerMode.Dungeon);
	}

	private static void SetFilled(Transform _marker, bool _filled)
	{
		if (_marker.childCount > 0)
		{
			_marker.GetChild(0).gameObject.SetActive(_filled);
		}
	}

	public void SetChaosMeter()
	{
		int max = GameFlow.Instance.GameHasChaos ? GameFlow.Instance.MaxChaosCounter : 0;
		for (int i = 0; i < m_ChaosMarkerIcons.Length; i++)
		{
			m_ChaosMarkerIcons[i].gameObject.SetActive(i < max);
			SetFilled(m_ChaosMarkerIcons[i], i < GameFlow.Instance.m_Chaos);
		}
	}

	public void SetLifeMeter()
	{
		int max = GameFlow.Instance.IsInfiniteLives ? 0 : GameFlow.Instance.MaxLifePool;
		for (int i = 0; i < m_LifeMeterIcons.Length; i++)
		{
			m_LifeMeterIcons[i].gameObject.SetActive(i < max);
			SetFilled(m_LifeMeterIcons[i], i < GameFlow.Instance.m_LifePool);
		}
	}

	// The player's lore: banked, and earned since the last bank.
	public void SetLoreDisplay()
	{
		m_LoreText.text = (LorePersistence.Instance.GetLore() + LorePersistence.Instance.m_PendingLorePoints).ToString();
	}

	public void SetCurrentGameTimeDisplay()
	{
		m_GameTimeText.text = FTKHub.Localized<TextMenu>("STR_day") + " " + (GameFlow.Instance.CurrentGameDay + 1).ToString();
	}

	public void SetCurrentPlayerLocationDisplay(CharacterOverworld _cow)
	{
		if (_cow == null || _cow.m_HexLand == null)
		{
			m_LocationText.text = string.Empty;
			return;
		}
		MiniHexInfo poi = _cow.m_HexLand.GetPOI();
		m_LocationText.text = poi ? poi.GetPOIDisplayValue() : string.Empty;
	}

	private string GoalLine(Quest _quest)
	{
		string line = _quest.GetLocalizedOneLineDesc();
		if (_quest.m_IsCompleted)
		{
			line = FTKUI.GetKeyInfoRichText(m_CompletedGoalColor, false, line);
		}
		return line;
	}

	// The goals of the current story quest; while its start messages are read page by page (_pageIndex),
	// only the goals up to that page.
	public void SetStoryQuestGoals(GameStage _stage, int _pageIndex = -1)
	{
		Quest quest = GameEventManager.Instance.m_CurrentQuest;
		if (quest == null || _stage == null)
		{
			m_StoryQuestText.text = string.Empty;
			return;
		}
		List<string> lines = new List<string>();
		if (quest.m_SubQuestIDs != null && quest.m_SubQuestIDs.Count > 0)
		{
			for (int i = 0; i < quest.m_SubQuestIDs.Count; i++)
			{
				if (_pageIndex >= 0 && i > _pageIndex)
				{
					break;
				}
				Quest sub;
				if (GameLogic.Instance.m_QuestTable.TryGetValue(quest.m_SubQuestIDs[i], out sub))
				{
					lines.Add(GoalLine(sub));
				}
			}
		}
		else
		{
			lines.Add(GoalLine(quest));
		}
		m_StoryQuestText.text = string.Join("\n", lines);
	}

	public void RefreshSideQuestDisplay()
	{
		List<string> lines = new List<string>();
		foreach (int id in GameEventManager.Instance.m_SideQuestIDs)
		{
			Quest quest;
			if (GameLogic.Instance.m_QuestTable.TryGetValue(id, out quest))
			{
				lines.Add(GoalLine(quest));
			}
		}
		m_SideQuestText.text = string.Join("\n", lines);
	}

	// Flashes the chaos markers that change from _chaos by _change, then shows the meter as it is.
	public IEnumerator FlashChaosCoroutine(int _chaos, int _change)
	{
		int from = Mathf.Min(_chaos, _chaos + _change);
		int to = Mathf.Min(Mathf.Max(_chaos, _chaos + _change), m_ChaosMarkerIcons.Length);
		for (int n = 0; n < m_FlashCount * 2; n++)
		{
			for (int i = Mathf.Max(from, 0); i < to; i++)
			{
				SetFilled(m_ChaosMarkerIcons[i], n % 2 == 0);
			}
			float stopTime = Time.time + m_FlashTime;
			while (Time.time < stopTime)
			{
				yield return null;
			}
		}
		SetChaosMeter();
	}
}
