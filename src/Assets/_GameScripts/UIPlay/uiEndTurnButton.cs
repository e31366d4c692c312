/*
 * Drives the end-turn button for both the overworld and combat. Update recomputes interactable
 * every frame: on the overworld it depends on the movement FSM state and on no menu, message or
 * spectator mode being active, and in combat it depends on the battle stance buttons being
 * initialized. Update also sets a flashing flag when the current character has no action points
 * left, and UpdateFlashing turns that flag into a pulsing overlay alpha. OnEndTurn either ends the
 * overworld turn or bypasses the combat slots, and Expand plays a one-shot grow-and-shrink
 * warning.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class uiEndTurnButton : Button
{
	public Image m_FlashImage;

	public float m_WarnExpandScale = 2f;

	public float m_WarnExpandTime = 2f;

	private bool animating;

	private bool m_IsFlashing;

	private static uiEndTurnButton guiEndTurnButton;

	/// <summary>
	/// Falls back to a scene search when the static is unset; Awake stores itself first because it
	/// then deactivates the object, and FindObjectOfType skips inactive objects.
	/// </summary>
	public static uiEndTurnButton Instance
	{
		get
		{
			if (guiEndTurnButton == null)
			{
				guiEndTurnButton = Object.FindObjectOfType<uiEndTurnButton>();
			}
			return guiEndTurnButton;
		}
	}

	protected override void Awake()
	{
		// Skips setup in edit mode; in play mode it takes the flash image from the first child,
		// gives it the highlighted sprite and starts the button hidden.
		if (!Application.isPlaying)
		{
			return;
		}
		base.Awake();
		m_FlashImage = base.transform.GetChild(0).GetComponentInChildren<Image>();
		m_FlashImage.sprite = base.spriteState.highlightedSprite;
		guiEndTurnButton = this;
		m_IsFlashing = false;
		base.gameObject.SetActive(false);
	}

	public void OnEndTurn()
	{
		// Disabled at once; Update recomputes interactable on the next frame.
		base.interactable = false;
		m_IsFlashing = false;
		if (OverworldCamera.Instance.m_Camera.enabled)
		{
			FTKHub.Instance.EndTurn();
		}
		else
		{
			FTKUI.Instance.m_PlayerSlots.BypassCombatSlots(FTKUI.Instance.m_BattleStanceButtons.CombatCow.m_CurrentDummy, true, false, false);
		}
	}

	public void Expand()
	{
		if (!animating)
		{
			animating = true;
			StartCoroutine(ExpandCoroutine());
		}
	}

	/// <summary>
	/// Grows from 1 to m_WarnExpandScale over half of m_WarnExpandTime, cut short if the button
	/// stops being interactable, then shrinks from the scale it reached back to 1 over the other
	/// half; with the defaults that is 1 s up to 2x and 1 s back down.
	/// </summary>
	private IEnumerator ExpandCoroutine()
	{
		float halfTime = m_WarnExpandTime / 2f;
		float stopTime = Time.time + halfTime;
		float currentScale = 1f;
		while (Time.time < stopTime && base.interactable)
		{
			float alpha = 1f - (stopTime - Time.time) / halfTime;
			currentScale = Mathf.Lerp(1f, m_WarnExpandScale, alpha);
			base.transform.localScale = new Vector3(currentScale, currentScale, currentScale);
			yield return null;
		}
		stopTime = Time.time + halfTime;
		while (Time.time < stopTime)
		{
			float alpha = 1f - (stopTime - Time.time) / halfTime;
			float scale = Mathf.Lerp(currentScale, 1f, alpha);
			base.transform.localScale = new Vector3(scale, scale, scale);
			yield return null;
		}
		animating = false;
	}

	private void UpdateFlashing()
	{
		if (m_FlashImage == null)
		{
			m_FlashImage = base.transform.GetChild(0).GetComponentInChildren<Image>();
			m_FlashImage.sprite = base.spriteState.highlightedSprite;
		}
		if (m_IsFlashing)
		{
			Color color = m_FlashImage.color;
			// PingPong over the flash time, divided by that time, gives an alpha that rises from 0
			// to 1 and falls back; with a 0.5 s flash time, at 0.75 s the alpha is 0.5.
			color.a = Mathf.PingPong(Time.time, VisualParams.Instance.m_EndTurnFlashTime) / VisualParams.Instance.m_EndTurnFlashTime;
			m_FlashImage.color = color;
		}
		else
		{
			Color color = m_FlashImage.color;
			color.a = 0f;
			m_FlashImage.color = color;
		}
	}

	private void Update()
	{
		UpdateFlashing();
		if (!Application.isPlaying)
		{
			return;
		}
		bool canEndTurn = false;
		if (OverworldCamera.Instance.m_Camera.enabled)
		{
			if (Movement.Instance.m_MovementFSM.ActiveStateName == "Tracking" || Movement.Instance.m_MovementFSM.ActiveStateName == "NoMoreActions")
			{
				canEndTurn = true;
			}
			else
			{
				HutongGames.PlayMaker.Fsm currentSubFSM = FTKUtil.GetCurrentSubFSM(Movement.Instance.m_MovementFSM);
				if (currentSubFSM.Name == "OnStopAtHex")
				{
					canEndTurn = true;
				}
			}
			if (uiLocationMenuDisplay.Instance.IsShowing() || uiPlayerInventory.Instance.m_IsShowing || FTKUI.Instance.m_GlobalMessage.m_MessagePanel.gameObject.activeSelf || FTKUI.Instance.m_PortraitMessage.m_MessagePanel.gameObject.activeSelf || GameFlow.Instance.m_SpectatorMode)
			{
				canEndTurn = false;
			}
			if (canEndTurn)
			{
				CharacterOverworld currentCow = GameLogic.Instance.GetCurrentCOW();
				// Flashing starts only at zero action points, and it is cleared only when ending
				// the turn becomes impossible or by OnEndTurn.
				if (currentCow.m_CharacterStats.m_ActionPoints == 0 && !m_IsFlashing)
				{
					m_IsFlashing = true;
				}
			}
			else
			{
				m_IsFlashing = false;
			}
		}
		else
		{
			m_IsFlashing = false;
			if (FTKUI.Instance.m_BattleStanceButtons.m_Initialized)
			{
				canEndTurn = true;
			}
		}
		base.interactable = canEndTurn;
	}
}
