/*
 * Runs the turn-start movement roll panel. ComputeActionSlotResults decides every slot's outcome
 * and the action points on one client, then sends ShowActionPanelRPC to everyone, including
 * itself. The RPC calls Initialize, which opens the panel and runs the expand animation before
 * handing the results to SetSlotResults in SlotControl. A separate skip-turn path shows a message
 * and closes through SkipTurnUI. FadeOut and ForceHide both reset the slots and restore full alpha
 * before the root is hidden.
 */
using System;
using System.Collections;
using Photon;
using UnityEngine;
using UnityEngine.UI;
public class uiMovementSlots : SlotControl
{
	public RectTransform m_Root;
	public Text m_Title;
	public Text m_SkipTurnInfo;
	public RawImage m_PlayerPortrait;
	public AnimationCurve m_ExpandCurve;
	public CanvasGroup m_CanvasGroup;
	public uiButtonPromptTag m_ButtonPromptTag;

	[NonSerialized]
	public bool m_IsFading;

	public float m_TransitionTime = 1f;
	public float m_SlotAppearDelay = 0.8f;
	public float m_FadeOutTime = 2f;

	/// <summary>
	/// Only SlotType.action starts the expand-and-roll coroutine. Other types leave the panel open
	/// but static.
	/// </summary>
	public void Initialize(GridEditor.FTK_weaponStats2.SkillType _skill, string[] _slotResults, int _slotSuccess, SlotSystemBase.SlotType _type, FTKPlayerID _fid, int _spentFocus)
	{
		ForceHide();
		CharacterOverworld cow = _fid.GetCow();
		BaseInitialize(cow);
		m_SkipTurnInfo.gameObject.SetActive(false);
		SetRollingMovementDisplay(0);
		m_IsFading = false;
		SetPreSlotRoll(_slotResults.Length, 0, _skill.ToString());

		switch (_type)
		{
		case SlotType.action:
			StartCoroutine(SlotDisplayExpand(cow, _skill, _slotResults, _slotSuccess, _spentFocus));
			break;
		}
	}

	public override void ResetSlots()
	{
		Disengage();
	}

	public void InitializeSkipTurn(CharacterOverworld _cow)
	{
		ForceHide();
		BaseInitialize(_cow);
		m_SkipTurnInfo.gameObject.SetActive(true);
		string skipTurnInfoText = FTKHub.Localized<Google2u.TextMisc>("STR_HudSkipTurnSlotDisplay");
		// Reads the first skip-history entry, so the history must not be empty. The skip is then
		// removed before the display coroutine starts.
		skipTurnInfoText = string.Format(skipTurnInfoText, _cow.m_SkipTurnHistory[0]);
		m_SkipTurnInfo.text = skipTurnInfoText;
		string skipTurnHudText = FTKHub.Localized<Google2u.TextMisc>("STR_HudSkipTurn");
		_cow.SpawnHudText(skipTurnHudText, GridEditor.FTK_slotOutputMeaning.SlotSuccessAudioID.Play_mus_slot_success_neu.ToString());
		_cow.RemoveSkipTurn();
		foreach (SlotProperty slot in m_Slots)
		{
			slot.gameObject.SetActive(false);
		}
		m_IsFading = false;
		StartCoroutine(SlotDisplayExpandSkipTurn(_cow));
	}

	/// <summary>
	/// Acts only while the root is active. Alpha is restored to 1 so that the next show does not
	/// start faded.
	/// </summary>
	public void ForceHide()
	{
		if (m_Root.gameObject.activeSelf)
		{
			StopAllCoroutines();
			ActualReset();
			StopAllCoroutines();
			m_CanvasGroup.alpha = 1f;
			m_Root.gameObject.SetActive(false);
		}
	}

	private void BaseInitialize(CharacterOverworld _cow)
	{
		m_ButtonPromptTag.InitializeActionSlot(_cow);
		m_Root.gameObject.SetActive(true);
		m_SlotParent.gameObject.SetActive(true);
		m_PlayerPortrait.texture = _cow.GetPortraitTexture();
		m_Title.text = string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_playersTurn"), _cow.m_CharacterStats.m_CharacterName);
	}

	public void SetRollingMovementDisplay(int _value)
	{
		m_ButtonPromptTag.OverrideDisplay(string.Format(FTKHub.Localized<Google2u.TextMenu>("STR_RollingMovement"), "<b>" + _value + "</b>"));
	}

	public void Disengage()
	{
		StartCoroutine(FadeOut());
	}

	/// <summary>
	/// Alpha follows the curve of the time fraction remaining. With m_FadeOutTime = 2 and 0.5 s
	/// elapsed, diff is 1.5, ratio 0.75 and alpha is curve(0.75). skip is never set, so the fade
	/// always runs its full length.
	/// </summary>
	private IEnumerator FadeOut()
	{
		m_IsFading = true;
		bool skip = false;
		float stopTime = Time.time + m_FadeOutTime;

		while (Time.time < stopTime && !skip)
		{
			float normTime = Time.time;
			float diff = stopTime - normTime;
			float ratioComplete = diff / m_FadeOutTime;
			float alpha = Mathf.Clamp01(ratioComplete);
			float curveEvaluate = m_ExpandCurve.Evaluate(alpha);
			float scale = Mathf.Lerp(0f, 1f, curveEvaluate);
			m_CanvasGroup.alpha = scale;
			yield return null;
		}
		// After the fade, the slots are reset and alpha is set back to 1 before the root is
		// hidden, so the next open is visible.
		ActualReset();
		m_CanvasGroup.alpha = 1f;
		m_Root.gameObject.SetActive(false);
	}

	/// <summary>
	/// X scale grows along the curve from 0 to 1 over m_TransitionTime, then the coroutine waits
	/// m_SlotAppearDelay. A skip click jumps past both waits, and the same skip flag is passed to
	/// SetSlotResults.
	/// </summary>
	private IEnumerator SlotDisplayExpand(CharacterOverworld _cow, GridEditor.FTK_weaponStats2.SkillType _skill, string[] _slotResults, int _slotSuccess, int _spentFocus)
	{
		uiCanvasGroupHideDuringSlot.SetAlpha(1f);
		uiCanvasGroupHideDuringSlot.SetInteractable(true);
		m_Root.gameObject.SetActive(true);
		m_CanvasGroup.alpha = 1f;
		bool skip = false;
		// Clears earlier clicks, so that an old click is not read as a skip.
		FTKInput.Instance.ResetLeftClick();
		float stopTime = Time.time + m_TransitionTime;

		while (Time.time < stopTime && !skip)
		{
			float normTime = Time.time;
			float diff = stopTime - normTime;
			float ratioComplete = diff / m_TransitionTime;
			float progress = 1f - ratioComplete;
			float alpha = Mathf.Clamp01(progress);
			float curveEvaluate = m_ExpandCurve.Evaluate(alpha);
			float scale = Mathf.Lerp(0f, 1f, curveEvaluate);
			base.transform.localScale = new Vector3(scale, 1f, 1f);
			skip = FTKInput.Instance.CheckSkipClick();
			yield return null;
		}
		// Snaps to full scale whether the expansion finished or was skipped.
		base.transform.localScale = Vector3.one;

		stopTime = Time.time + m_SlotAppearDelay;
		while (Time.time < stopTime && !skip)
		{
			skip = FTKInput.Instance.CheckSkipClick();
			yield return null;
		}

		SetSlotResults(skip, _cow.m_FTKPlayerID, _spentFocus, _slotResults, _slotSuccess, _skill.ToString(), SlotType.action);
	}

	private IEnumerator SlotDisplayExpandSkipTurn(CharacterOverworld _cow)
	{
		uiCanvasGroupHideDuringSlot.SetAlpha(1f);
		uiCanvasGroupHideDuringSlot.SetInteractable(true);
		m_CanvasGroup.alpha = 1f;
		bool skip = false;
		FTKInput.Instance.ResetLeftClick();
		float stopTime = Time.time + m_TransitionTime;

		while (Time.time < stopTime && !skip)
		{
			float normTime = Time.time;
			float diff = stopTime - normTime;
			float ratioComplete = diff / m_TransitionTime;
			float progress = 1f - ratioComplete;
			float alpha = Mathf.Clamp01(progress);
			float curveEvaluate = m_ExpandCurve.Evaluate(alpha);
			float scale = Mathf.Lerp(0f, 1f, curveEvaluate);
			base.transform.localScale = new Vector3(scale, 1f, 1f);
			skip = FTKInput.Instance.CheckSkipClick();
			yield return null;
		}
		base.transform.localScale = Vector3.one;

		stopTime = Time.time + m_SlotAppearDelay;
		while (Time.time < stopTime && !skip)
		{
			skip = FTKInput.Instance.CheckSkipClick();
			yield return null;
		}

		// stopTime is reused here as a countdown in seconds rather than as an absolute time.
		stopTime = VisualParams.Instance.m_ActionSlotDisplayTimeout;
		while (!skip && stopTime > 0f)
		{
			stopTime -= Time.deltaTime;
			skip = FTKInput.Instance.CheckSkipClick();
			yield return null;
		}

		// Closes the skip-turn UI, telling it whether the current character is controlled on this
		// client.
		SkipTurnUI.Instance.Close(GameLogic.Instance.GetCurrentCOW().m_FTKPlayerID.IsLocal());
	}

	/// <summary>
	/// Works out the slot strings and action points for a character's turn start; a warning is
	/// logged if action points are not already zero.
	/// </summary>
	public void ComputeActionSlotResults(CharacterOverworld _cow)
	{
		AudioManager.Instance.AudioEvent("Play_gui_ex_turn_roll_scroll");
		GridEditor.FTK_weaponStats2.SkillType skillType = GridEditor.FTK_weaponStats2.SkillType.quickness;
		GridEditor.FTK_realm realmData = GridEditor.FTK_realmDB.Get(_cow.m_HexLand.m_HexInfo.m_Realm);

		if (_cow.m_CharacterStats.m_ActionPoints > 0)
		{
			Debug.LogError(_cow.m_CharacterStats.m_CharacterName + " turn start action points are not zero");
		}

		// Default slot counts come from the realm of the character's current hex.
		int numTerrainRolls = realmData.m_TerrainSlots;
		int numBaseRolls = realmData.m_BaseSlots;
		int currentSuccess = 0;
		bool updateAutoWalkHex = false;

		// In a boat, the talent skill and the boat's own counts are used, and an active Songstress
		// haunt also queues a random auto-walk.
		if (_cow.IsInBoat())
		{
			skillType = GridEditor.FTK_weaponStats2.SkillType.talent;
			MiniHexBoat boat = (MiniHexBoat)_cow.GetPOI();
			numBaseRolls = boat.GetDBEntry().m_BaseSlotRoll;
			numTerrainRolls = boat.GetDBEntry().m_TerrainSlotRoll;
			if (HauntManager.IsSongstressActive(true))
			{
				updateAutoWalkHex = true;
			}
		}
		else if (_cow.IsInAirShip() && _cow.IsInAir())
		{
			skillType = GridEditor.FTK_weaponStats2.SkillType.luck;
			numBaseRolls = 4;
			numTerrainRolls = 4;
		}
		else
		{
			// Only on foot does ExtraActions add base slots.
			numBaseRolls += _cow.m_CharacterStats.ExtraActions;
		}

		// Each count is at least 1 at this point, but an override below replaces base and sets
		// terrain to 0.
		numBaseRolls = Mathf.Max(numBaseRolls, 1);
		numTerrainRolls = Mathf.Max(numTerrainRolls, 1);

		if (_cow.m_CharacterStats.m_MaxActionsOverride > 0)
		{
			numBaseRolls = _cow.m_CharacterStats.m_MaxActionsOverride;
			numTerrainRolls = 0;
		}

		int counter = 0;
		// Terrain slots are trimmed before base slots until the total fits m_MaxSlots. For
		// example, base 3 and terrain 4 with a maximum of 5 leaves terrain at 2. After 11
		// decrements the loop logs and stops, even if the total is still over the maximum.
		while (numBaseRolls + numTerrainRolls > GameFlow.Instance.m_MaxSlots)
		{
			if (numTerrainRolls > 0)
			{
				numTerrainRolls--;
			}
			else if (numBaseRolls > 0)
			{
				numBaseRolls--;
			}
			counter++;
			if (counter > 10)
			{
				Debug.Log("Movement roll error");
				break;
			}
		}

		int slotCount = numBaseRolls + numTerrainRolls;
		string[] slotResults = new string[slotCount];
		bool didDrollRollToday = GameLogic.Instance.m_WeatherManager.IsItRaining() || GameLogic.Instance.m_WeatherManager.IsItChaosWeather();
		int skillSuccesses = 0;
		bool stealSpecial = false;
		bool badWeather = false;
		// The first numBaseRolls entries are guaranteed "base" slots, and the rest are skill
		// rolls. The first success may be taken by the Royal Droll. One success may become
		// "badweather" when it is raining or chaos weather and a vitality roll fails. Any other
		// success counts, and a failed roll becomes "miss".
		for (int i = 0; i < slotResults.Length; i++)
		{
			if (i < numBaseRolls)
			{
				slotResults[i] = "base" + skillType.ToString();
			}
			else if (_cow.m_CharacterStats.m_SkillRoll[skillType].Roll())
			{
				if (DidRoyalDrollTakeSlot() && !stealSpecial)
				{
					stealSpecial = true;
					slotResults[i] = RoyalDrollSlotValue;
				}
				else if (didDrollRollToday && !badWeather && !_cow.m_CharacterStats.m_SkillRoll[GridEditor.FTK_weaponStats2.SkillType.vitality].Roll())
				{
					badWeather = true;
					slotResults[i] = "badweather";
				}
				else
				{
					skillSuccesses++;
					currentSuccess++;
					slotResults[i] = skillType.ToString();
				}
			}
			else
			{
				slotResults[i] = "miss";
			}
		}
		// Action points equal base slots plus counted successes: 2 base slots and 3 terrain rolls
		// with 2 successes give 4.
		_cow.UpdatePlayerAction(numBaseRolls + skillSuccesses);
		if (updateAutoWalkHex)
		{
			_cow.m_AutoWalkHex = _cow.m_HexLand.GetRandomWalkHex();
			_cow.m_IsAutoWalk = true;
		}
		// numBaseRolls is sent as _spentFocus, so the rolling display adds the base slots to the
		// successes counted so far.
		RPCAllSelf("ShowActionPanelRPC", new object[6] 
		{
			skillType, 
			slotResults, 
			currentSuccess, 
			SlotType.action,
			_cow.m_FTKPlayerID, 
			numBaseRolls
		});
	}

	[PunRPC]
	public void ShowActionPanelRPC(GridEditor.FTK_weaponStats2.SkillType _skill, string[] _slotResults, int _slotSuccess, SlotType _type, FTKPlayerID _fid, int _spentFocus)
	{
		Initialize(_skill, _slotResults, _slotSuccess, _type, _fid, _spentFocus);
	}

	[PunRPC]
	public void ShowActionPanelRPC(FTKPlayerID _fid)
	{
		InitializeSkipTurn(_fid.GetCow());
	}

	/// <summary>
	/// Shows the running total: 2 successes so far with 3 spent gives 5.
	/// </summary>
	public override void OnEachSlotRolledEvent(int _currentSuccess, int _spentFocus)
	{
		SetRollingMovementDisplay(_currentSuccess + _spentFocus);
	}
}
