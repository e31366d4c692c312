/*
 * A tutorial popup that takes input focus, pauses the game and disables the main canvas while it
 * is shown, and blinks highlight circles over the HUD elements the current tutorial type refers
 * to. OnPreSetFocus blocks the main canvas and shows the system canvas. OnSetFocus pauses the
 * game, collects the circles into m_Circle and starts the blink timer. Update then toggles those
 * circles on a real-time on/off cycle. OnClose hides the circles, restores the canvas and
 * unpauses, and for the end-game tutorial it also restarts the game.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FTKHelp
{
	public class FTKTutorialInputFocus : FTKInputFocus, uiWorldSpaceZoom.IWorldSpaceZoom
	{
		public Page m_Page;

		public int m_WaitForRound;

		public Text m_Text;

		public Button m_CloseButton;

		public FTKTutorial.Spacing m_Spacing = FTKTutorial.Spacing.TurnCount;

		/// <summary>
		/// GUID strings of the game definitions this tutorial is limited to; null or empty means it
		/// shows in every game definition.
		/// </summary>
		public List<string> m_ShowOnlyIn;

		/// <summary>
		/// Parsed from m_ShowOnlyIn on the first ShowInGameDef call and then kept, so later changes
		/// to m_ShowOnlyIn are not picked up.
		/// </summary>
		private List<Guid> m_ShowOnlyInGUID;

		private List<Transform> m_Circle = new List<Transform>();

		private bool m_CircleOn;

		/// <summary>
		/// Seconds left in the current on or off phase of the circle blink.
		/// </summary>
		private float timer;

		private float lastFrameTime;

		/// <summary>
		/// Each string goes through new Guid, which throws FormatException for a malformed entry,
		/// so one bad string makes every call fail until the list is fixed.
		/// </summary>
		public bool ShowInGameDef()
		{
			if (m_ShowOnlyIn == null || m_ShowOnlyIn.Count == 0)
			{
				return true;
			}
			if (m_ShowOnlyInGUID == null)
			{
				m_ShowOnlyInGUID = new List<Guid>();
				foreach (string item in m_ShowOnlyIn)
				{
					m_ShowOnlyInGUID.Add(new Guid(item));
				}
			}
			return m_ShowOnlyInGUID.Contains(GameDefinition.Instance.m_GUID);
		}

		public override void OnPreSetFocus()
		{
			base.OnPreSetFocus();
			// Turning off interactable and blocksRaycasts makes the main canvas ignore clicks
			// while the tutorial has focus; OnClose turns both back on.
			CanvasGroup component = ((Component)FTKUI.Instance.m_MainCanvas).GetComponent<CanvasGroup>();
			component.interactable = false;
			component.blocksRaycasts = false;
			FTKUI.Instance.m_SystemCanvas.gameObject.SetActive(true);
			base.gameObject.SetActive(true);
		}

		/// <summary>
		/// Callback for the world-space zoom: focus is only taken once the zoom-in has finished.
		/// </summary>
		public void ZoomInFinished()
		{
			FTKInput.Instance.SetFocus(this, null);
		}

		private void ShowEnemyHUDTutorial(FTKTutorial.Type _t)
		{
			foreach (uiEachEnemyHud enemyHud in uiEnemyHUD.Instance.m_EachEnemyHuds)
			{
				// The loop stops at the first inactive HUD, so any active HUDs after an inactive
				// one get no circle.
				if (!enemyHud.gameObject.activeSelf)
				{
					break;
				}
				GameObject gameObject = null;
				switch (_t)
				{
				case FTKTutorial.Type.EnemyHUD:
					gameObject = enemyHud.m_TutorialImage.gameObject;
					break;
				case FTKTutorial.Type.EnemyArmor:
					// Armor, resistance and immunity circles are added only for enemies that have
					// the stat; otherwise gameObject stays null and nothing is added.
					if (enemyHud.m_EnemyDummy.GetArmor() > 0)
					{
						gameObject = enemyHud.m_TutorialImageArmor.gameObject;
					}
					break;
				case FTKTutorial.Type.EnemyResistance:
					if (enemyHud.m_EnemyDummy.GetResist() > 0)
					{
						gameObject = enemyHud.m_TutorialImageResistance.gameObject;
					}
					break;
				case FTKTutorial.Type.EnemyImmunities:
					if (enemyHud.m_EnemyDummy.m_EnemyCombat.HasTutorialImmunities())
					{
						gameObject = enemyHud.m_TutorialImageImmunities.gameObject;
					}
					break;
				}
				if (gameObject)
				{
					m_Circle.Add(gameObject.transform);
				}
			}
		}

		public override void OnSetFocus()
		{
			base.OnSetFocus();
			uiOptionsMenu.Instance.PauseGame(pause: true);
			// Cleared first so circles from an earlier focus are not blinked again.
			m_Circle.Clear();
			if (FTKTutorial.Instance.m_CurrentFlasherType == FTKTutorial.Type.EnemyHUD || FTKTutorial.Instance.m_CurrentFlasherType == FTKTutorial.Type.EnemyArmor || FTKTutorial.Instance.m_CurrentFlasherType == FTKTutorial.Type.EnemyResistance || FTKTutorial.Instance.m_CurrentFlasherType == FTKTutorial.Type.EnemyImmunities)
			{
				ShowEnemyHUDTutorial(FTKTutorial.Instance.m_CurrentFlasherType);
			}
			else if (FTKTutorial.Instance.m_CurrentFlasherType == FTKTutorial.Type.Ailment || FTKTutorial.Instance.m_CurrentFlasherType == FTKTutorial.Type.Water)
			{
				m_Circle.Add(FTKTutorial.gCurrentFlasherDummy.m_CharacterOverworld.m_UIPlayMainHud.AilmentCirlce);
			}
			else if (FTKTutorial.Instance.m_CurrentFlasherType == FTKTutorial.Type.FocusCombat)
			{
				m_Circle.Add(EncounterSession.Instance.m_CurrentPlayer.GetCow().m_UIPlayMainHud.m_FocusCirlce);
			}
			else if (FTKTutorial.Instance.m_CurrentFlasherType == FTKTutorial.Type.FocusEncounter)
			{
				m_Circle.Add(GameLogic.Instance.GetCurrentCOW().m_UIPlayMainHud.m_FocusCirlce);
			}
			// When no tutorial type matched, m_Circle stays empty and Update does no blinking.
			if (m_Circle.Count > 0)
			{
				foreach (Transform item in m_Circle)
				{
					item.gameObject.SetActive(true);
				}
				m_CircleOn = true;
				// The blink starts in its on phase with the full on duration.
				timer = VisualParams.Instance.m_FlasherCircleOnTime;
				// Seeds the reference time so the first Update subtracts only the time since
				// focus, not an older value.
				lastFrameTime = Time.realtimeSinceStartup;
			}
		}

		public override void OnLostFocus()
		{
			base.OnLostFocus();
		}

		public override void OnClose()
		{
			// Only the end-game tutorial, and only when the game definition ends after the last
			// quest, sends the victory stats and restarts.
			if (FTKTutorial.Instance.m_CurrentFlasherType == FTKTutorial.Type.EndGame && GameDefinition.Instance.m_EndGameAfterLastQuest)
			{
				FTKGameStats.Inst.SendEndGame(_victory: true);
				if (uiStartGame.Instance.IsMasterClient)
				{
					FTKHub.Instance.CheckDeleteSaveGame();
				}
				if (uiStartGame.Instance.IsMasterClient)
				{
					GameFlowMC.Instance.RestartGame();
				}
				else
				{
					GameLogic.Instance.RestartGame();
				}
			}
			// Circles are hidden explicitly, because Update stops touching them once focus is
			// gone.
			foreach (Transform item in m_Circle)
			{
				item.gameObject.SetActive(false);
			}
			FTKTutorial.Instance.m_Blocker.enabled = false;
			CanvasGroup component = ((Component)FTKUI.Instance.m_MainCanvas).GetComponent<CanvasGroup>();
			component.interactable = true;
			component.blocksRaycasts = true;
			base.gameObject.SetActive(false);
			FTKUI.Instance.m_SystemCanvas.gameObject.SetActive(false);
			base.OnClose();
			// Unpausing comes last, after the base close and the canvas changes.
			uiOptionsMenu.Instance.PauseGame(pause: false);
		}

		protected override void Update()
		{
			base.Update();
			if (m_Circle.Count > 0)
			{
				// Real time is used, so the countdown does not depend on Time.timeScale. Example:
				// with on time 0.6 and off time 0.4, the circles show for about 0.6 s and hide for
				// about 0.4 s. Any overshoot past zero is dropped because the timer is reset, not
				// added to.
				timer -= Time.realtimeSinceStartup - lastFrameTime;
				lastFrameTime = Time.realtimeSinceStartup;
				if (m_CircleOn)
				{
					if (timer <= 0f)
					{
						timer = VisualParams.Instance.m_FlasherCircleOffTime;
						m_CircleOn = false;
					}
				}
				else if (timer <= 0f)
				{
					timer = VisualParams.Instance.m_FlasherCircleOnTime;
					m_CircleOn = true;
				}
				foreach (Transform item in m_Circle)
				{
					// The current phase is applied to every circle each frame, not only when the
					// phase changes.
					item.gameObject.SetActive(m_CircleOn);
				}
			}
		}
	}
}
