using System;
using System.Collections.Generic;
using System.IO;
using Google2u;
using UnityEngine;
using UnityEngine.UI;

namespace FTKHelp
{
	// The tutorial: one flasher (a pop-up hint) per event type, each shown once while tutorials are on.
	// Which were shown is kept in save/tutorial.bin; a flasher at a time, others in a normal sequence wait.
	public class FTKTutorial : MonoBehaviour, OnOffManager.ISingleton
	{
		public enum Type
		{
			None = -1,
			MapMovement,
			FocusMovement,
			SideQuests,
			TurnStart,
			EndTurn,
			Timeline,
			Scourges,
			Chaos,
			Radius,
			EnemyShip,
			EnemyInfo,
			Slots,
			EnemyHUD,
			EnemyArmor,
			EnemyResistance,
			EnemyImmunities,
			CombatUI,
			FocusCombat,
			FocusEncounter,
			QuickItem,
			WeaponCard,
			PlayerHealth,
			Ailment,
			Water,
			Flood,
			FrostMechanic,
			Breakable,
			Gun,
			Trading,
			Dungeon,
			Sanctum,
			Reviving,
			Death,
			PartyDeath,
			EndGame,
		}

		// TurnCount: at most one such flasher per round.
		public enum Spacing
		{
			None,
			TurnCount,
		}

		[Serializable]
		public class Flasher
		{
			public Type m_Type;
			public FTKTutorialInputFocus m_Focus;
		}

		public static string PREF_SHOW_TUTORIAL = "ShowTutorial";
		public static string TUTORIAL_FILENAME = "tutorial.bin";

		public static CharacterDummy gCurrentFlasherDummy;

		public List<Flasher> m_Flashers = new List<Flasher>();
		public Image m_Blocker;
		public int m_HealthFlasherHP = 4;
		public int m_ShowScourgeRound = 3;
		public int m_ShowTimeLineRound = 1;

		[NonSerialized]
		public bool m_IsShowTutorial = true;
		[NonSerialized]
		public FTKTutorialInputFocus m_CurrentFlasher;
		[NonSerialized]
		public Type m_CurrentFlasherType = Type.None;

		private static FTKTutorial gInstance;
		private HashSet<Type> m_Shown = new HashSet<Type>();
		private List<Type> m_Queue = new List<Type>();
		private ContinueFSM m_ResumeAfterFlasher;
		private int m_LastSpacedRound = -1;

		public static FTKTutorial Instance
		{
			get
			{
				if (gInstance == null)
				{
					gInstance = FindObjectOfType<FTKTutorial>();
				}
				return gInstance;
			}
		}

		public void InitializeSingleton()
		{
			gInstance = this;
			m_IsShowTutorial = PlayerPrefs.GetInt(PREF_SHOW_TUTORIAL, 1) == 1;
			foreach (Flasher f in m_Flashers)
			{
				f.m_Focus.gameObject.SetActive(false);
			}
			if (m_Blocker)
			{
				m_Blocker.enabled = false;
			}
			Load();
		}

		private static string GetFilename()
		{
			return uiStartGame.GetSavePathSlash() + TUTORIAL_FILENAME;
		}

		private void Load()
		{
			m_Shown.Clear();
			string file = GetFilename();
			if (!File.Exists(file))
			{
				return;
			}
			foreach (string s in File.ReadAllText(file).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				Type t;
				if (Enum.TryParse(s.Trim(), out t))
				{
					m_Shown.Add(t);
				}
			}
		}

		private void Save()
		{
			List<string> names = new List<string>();
			foreach (Type t in m_Shown)
			{
				names.Add(t.ToString());
			}
			Directory.CreateDirectory(uiStartGame.GetSavePath());
			File.WriteAllText(GetFilename(), string.Join(",", names));
		}

		public void SetShowTutorial(bool _on)
		{
			m_IsShowTutorial = _on;
			PlayerPrefs.SetInt(PREF_SHOW_TUTORIAL, _on ? 1 : 0);
		}

		public void ResetTutorial()
		{
			m_Shown.Clear();
			Save();
		}

		// The first game of this profile asks whether to play with the tutorial.
		public void PromptTutorial()
		{
			m_LastSpacedRound = -1;
			if (PlayerPrefs.HasKey(PREF_SHOW_TUTORIAL))
			{
				return;
			}
			uiSystemDialog.Instance.Show(FTKHub.Localized<TextMenu>("STR_gameEnableTutorial"), string.Empty, string.Empty,
				FTKHub.Localized<TextMenu>("STR_buttonYes"), FTKHub.Localized<TextMenu>("STR_buttonNo"),
				new ContinueFSM(() => SetShowTutorial(true), ContinueFSM.WaitClients.Self),
				new ContinueFSM(() => SetShowTutorial(false), ContinueFSM.WaitClients.Self), true);
		}

		private FTKTutorialInputFocus GetFlasher(Type _type)
		{
			foreach (Flasher f in m_Flashers)
			{
				if (f.m_Type == _type)
				{
					return f.m_Focus;
				}
			}
			return null;
		}

		private static int CurrentRound()
		{
			return GameFlow.Instance ? GameFlow.Instance.m_RoundCount : 0;
		}

		// Whether the flasher of _type is one to show now (ignoring one being up already).
		private bool CanShow(Type _type)
		{
			FTKTutorialInputFocus flasher = GetFlasher(_type);
			if (flasher == null)
			{
				return false;
			}
			if (_type == Type.EndGame)
			{
				return true;
			}
			if (!m_IsShowTutorial || m_Shown.Contains(_type) || !flasher.ShowInGameDef())
			{
				return false;
			}
			if (CurrentRound() < flasher.m_WaitForRound)
			{
				return false;
			}
			return flasher.m_Spacing != Spacing.TurnCount || m_LastSpacedRound != CurrentRound();
		}

		public bool WillShowFlasher(Type _type)
		{
			return CanShow(_type) && m_CurrentFlasher == null;
		}

		public void ShowTutorial(Type _type, bool notAllowClose = false, bool isNormalSequence = false)
		{
			if (!CanShow(_type))
			{
				return;
			}
			if (m_CurrentFlasher != null)
			{
				if (isNormalSequence && !m_Queue.Contains(_type) && _type != m_CurrentFlasherType)
				{
					m_Queue.Add(_type);
				}
				return;
			}
			FTKTutorialInputFocus flasher = GetFlasher(_type);
			m_CurrentFlasher = flasher;
			m_CurrentFlasherType = _type;
			if (_type == Type.EndGame)
			{
				flasher.m_Text.text = FTKHub.Localized<TextInfo>(GameDefinition.Instance.m_EndMessageID);
			}
			else
			{
				m_Shown.Add(_type);
				Save();
				if (flasher.m_Spacing == Spacing.TurnCount)
				{
					m_LastSpacedRound = CurrentRound();
				}
			}
			if (flasher.m_CloseButton)
			{
				flasher.m_CloseButton.gameObject.SetActive(!notAllowClose);
			}
			flasher.m_Cancel = notAllowClose ? null : new FTKInputFocus.OnCancel(CloseCurrentTutorial);
			if (m_Blocker)
			{
				m_Blocker.enabled = true;
			}
			flasher.gameObject.SetActive(true);
			uiWorldSpaceZoom zoom = flasher.GetComponent<uiWorldSpaceZoom>();
			if (zoom == null || zoom.m_IgnoreEnable)
			{
				FTKInput.Instance.SetFocus(flasher, null, true);
			}
		}

		// The ContinueFSM goes on when the flasher now up closes (at once when none is up).
		public void ResumeAfterNextFlasher(ContinueFSM _cfsm)
		{
			if (m_CurrentFlasher == null)
			{
				_cfsm.Continue();
				return;
			}
			m_ResumeAfterFlasher = _cfsm;
		}

		public void CloseCurrentTutorial()
		{
			if (m_CurrentFlasher != null && m_CurrentFlasher.gameObject.activeSelf)
			{
				FTKInput.Instance.Close(m_CurrentFlasher);
			}
		}

		private void Update()
		{
			// a flasher hides itself when it closes
			if (m_CurrentFlasher != null && !m_CurrentFlasher.gameObject.activeSelf)
			{
				FlasherClosed();
			}
		}

		private void FlasherClosed()
		{
			m_CurrentFlasher = null;
			m_CurrentFlasherType = Type.None;
			ContinueFSM resume = m_ResumeAfterFlasher;
			m_ResumeAfterFlasher = null;
			if (resume != null)
			{
				resume.Continue();
			}
			while (m_CurrentFlasher == null && m_Queue.Count > 0)
			{
				Type next = m_Queue[0];
				m_Queue.RemoveAt(0);
				ShowTutorial(next, false, true);
			}
		}
	}
}
