/*
 * Sub-panel for meeting an overworld enemy. GenerateMenu picks the buttons for m_Mode, previews
 * the ambush and sneak slots, and fills the enemy and player portraits for the coming combat. It
 * also sets the combat music level. Each button handler advances the encounter menu's
 * m_ContinueFSM with a named event. Sneak and ambush roll slots through m_Owner.m_SlotPanel, and
 * their outcomes are handled in SneakCallBack and AmbushCallBack; ghosts skip the roll and pass at
 * once. Focusing follows a chain: a mouse-over stores m_SlotRoll, FocusSlot starts the HUD
 * animation, and FocusSlotAnimateFinish spends one focus point unless the animation was
 * interrupted.
 */
using System.Collections.Generic;
using Google2u;
using GridEditor;
using UnityEngine;
using UnityEngine.UI;

public class uiEnemyPoiMenu : SubPanelBase<MiniHexEnemy>, IFocusSlotCallBack
{
	/// <summary>
	/// Selects which set of buttons and which flavor text GenerateMenu shows.
	/// </summary>
	public enum Mode
	{
		AttackEnemy,
		AmbushedByEnemy,
		AttemptSneak,
		SpotEnemy
	}

	/// <summary>
	/// Slot check last chosen by OnAmbushMouseOver or OnSneakMouseOver. FocusSlot,
	/// FocusSlotAnimateFinish and OnMouseOff read it.
	/// </summary>
	private FTK_slotOutput.ID m_SlotRoll;

	public bool m_RedrawPortrait;

	public uiActiveTimePortrait m_ActiveTimePortraitPrefab;

	/// <summary>
	/// Unity does not serialize this field, so its value comes only from code at runtime.
	/// </summary>
	[System.NonSerialized]
	public Mode m_Mode;

	public override void GenerateMenu(uiEncounterMenu _owner)
	{
		base.GenerateMenu(_owner);
		m_Focusing = false;
		m_Buttons[SubPanelBaseBase.ButtonID.Leave].gameObject.SetActive(false);
		m_Buttons[SubPanelBaseBase.ButtonID.EndTurn].gameObject.SetActive(false);
		bool showFight = false;
		bool showAmbush = false;
		bool showSneak = false;
		bool showRetreat = false;
		bool showDefend = false;
		m_Owner.m_EnemyLevelRoot.gameObject.SetActive(true);
		m_Owner.m_EnemyLevel.text = ThisHex().m_EnemyCombat.GetEnemyLevelDisplay().ToString();
		// While Demis is active, an enemy that can be randomized shows a generic unknown name and
		// description in place of its own.
		if (HauntManager.IsDemisActive(_testAbility: false) && ThisHex().m_EnemyCombat.CanBeRandomized())
		{
			m_Owner.m_PoiName.text = FTKHub.Localized<TextEnemy>("STR_UnknownEnemy");
			m_Owner.m_LoreDescription.text = FTKHub.Localized<TextEnemyDescription>("STR_UnknownEnemyDescription");
		}
		switch (m_Mode)
		{
		case Mode.AttackEnemy:
			ThisHex().DrawInRange(true, false, false);
			showFight = true;
			// GetSneakType returns None when the character has no action points or the hex has no
			// sneak hex, and in either case Sneak stays hidden.
			showSneak = GetSneakType(ThisHex(), CurrentCow) != FTK_slotOutput.ID.None;
			showRetreat = true;
			m_Owner.m_FlavorPopup.text = FTKHub.Localized<TextMenu>("STR_EncounterEnemy");
			showAmbush = true;
			m_Owner.m_MultipleEnemies.SetActive(ThisHex().m_EnemyCombat.m_OverworldCrew || ThisHex() is MiniHexEnemyCamp);
			break;
		case Mode.AmbushedByEnemy:
			// The kraken head draws no in-range hexes. In full chaos, or at night in demo mode,
			// the third DrawInRange argument is false; otherwise it is true.
			if (ThisHex().m_EnemyCombat.m_ID != FTK_enemyCombat.ID.krakenHead.ToString())
			{
				if (GameFlow.Instance.FullChaos || GameCheat.Instance.m_DemoMode && FTKHub.Instance.m_TimeOfDayProperties.IsItNight())
				{
					ThisHex().DrawInRange(true, false, false);
				}
				else
				{
					ThisHex().DrawInRange(true, false, true);
				}
			}
			showDefend = true;
			m_Owner.m_FlavorPopup.text = string.Format(FTKHub.Localized<TextMenu>("STR_GotAmbushed"), CurrentCow.m_CharacterStats.m_CharacterName);
			if (ThisHex().m_EnemyCombat.m_OverworldCrew)
			{
				m_Owner.m_PoiName.text = ThisHex().GetEnemyDisplayValueForEncounterCard();
			}
			CurrentCow.SpawnHudTextRPC(FTKHub.Localized<TextMisc>("STR_ambushed"), "Play_mus_scourage_sting");
			break;
		case Mode.AttemptSneak:
			ThisHex().DrawInRange(true, false, false);
			m_Owner.m_FlavorPopup.text = FTKHub.Localized<TextMenu>("STR_SneakEnemy");
			if (CurrentCow.m_CharacterStats.m_ActionPoints > 0)
			{
				showSneak = true;
			}
			showFight = true;
			showRetreat = true;
			m_Owner.m_MultipleEnemies.SetActive(ThisHex().m_EnemyCombat.m_OverworldCrew || ThisHex() is MiniHexEnemyCamp);
			break;
		case Mode.SpotEnemy:
			ThisHex().DrawInRange(true, false, false);
			showFight = true;
			m_Owner.m_FlavorPopup.text = FTKHub.Localized<TextMenu>("STR_EncounterEnemy");
			showRetreat = true;
			if (CurrentCow.m_CharacterStats.m_ActionPoints > 0)
			{
				showSneak = true;
			}
			showAmbush = true;
			m_Owner.m_MultipleEnemies.SetActive(ThisHex().m_EnemyCombat.m_OverworldCrew || ThisHex() is MiniHexEnemyCamp);
			break;
		}
		// Retreat is removed when the hex the character came from also holds an enemy POI.
		if (showRetreat && CurrentCow.m_LastHexLand.GetPOI() && CurrentCow.m_LastHexLand.GetPOI() is MiniHexEnemy)
		{
			showRetreat = false;
		}
		m_Buttons[SubPanelBaseBase.ButtonID.Fight].gameObject.SetActive(showFight);
		m_Buttons[SubPanelBaseBase.ButtonID.Ambush].gameObject.SetActive(showAmbush);
		m_Buttons[SubPanelBaseBase.ButtonID.Defend].gameObject.SetActive(showDefend);
		m_Buttons[SubPanelBaseBase.ButtonID.Sneak].gameObject.SetActive(showSneak);
		m_Buttons[SubPanelBaseBase.ButtonID.Retreat].gameObject.SetActive(showRetreat);
		// The first active button in m_Buttons' enumeration order gets input selection.
		foreach (SubPanelBaseBase.ButtonID key in m_Buttons.Keys)
		{
			if (m_Buttons[key].gameObject.activeSelf)
			{
				FTKInput.SetSelected(m_Buttons[key]);
				m_CurrentSelected = m_Buttons[key].gameObject;
				break;
			}
		}
		if (showAmbush)
		{
			FTK_slotOutput.ID ambushType = GetAmbushType(ThisHex(), CurrentCow);
			FTK_weaponStats2.SkillType testSkill = FTK_slotOutputDB.Get(ambushType).m_TestSkill;
			// Ghosts and characters with the ambush skill get the ability styling on the Ambush
			// button. The ambush type itself depends only on the skill, not on being a ghost.
			if (CurrentCow.m_CharacterStats.m_CharacterSkills.m_Ambush || CurrentCow.m_CharacterStats.IsGhost)
			{
				m_Buttons[SubPanelBaseBase.ButtonID.Ambush].SetAsCharacterAbility(_ability: true);
			}
			else
			{
				m_Buttons[SubPanelBaseBase.ButtonID.Ambush].SetAsCharacterAbility(_ability: false);
			}
			m_Owner.m_SlotPanel.PrepareSlots(CurrentCow, ambushType, testSkill, _deadSlotPreview: true);
			m_Buttons[SubPanelBaseBase.ButtonID.Ambush].SetButtonLock(_lock: false);
		}
		if (showSneak)
		{
			FTK_slotOutput.ID sneakType = GetSneakType(ThisHex(), CurrentCow);
			FTK_weaponStats2.SkillType sneakTestSkill = FTK_slotOutputDB.Get(sneakType).m_TestSkill;
			if (CurrentCow.m_CharacterStats.m_CharacterSkills.m_Sneak || CurrentCow.m_CharacterStats.IsGhost)
			{
				m_Buttons[SubPanelBaseBase.ButtonID.Sneak].SetAsCharacterAbility(_ability: true);
			}
			else
			{
				m_Buttons[SubPanelBaseBase.ButtonID.Sneak].SetAsCharacterAbility(_ability: false);
			}
			// Ghosts get no sneak preview because UseSneakButton passes them without a roll.
			if (!CurrentCow.m_CharacterStats.IsGhost)
			{
				m_Owner.m_SlotPanel.PrepareSlots(CurrentCow, sneakType, sneakTestSkill, _deadSlotPreview: true);
			}
		}
		// Music uses the hardest level among the in-range enemies and enemy camps, and stays Easy
		// when there are none. A boat camp on the character's own hex overrides this with Naval.
		AudioManager.CombatLevel combatLevel = AudioManager.CombatLevel.Easy;
		foreach (HexLand hex in GameLogic.Instance.m_InRangeHexLand)
		{
			if (!hex.m_POI)
			{
				continue;
			}
			switch (hex.m_POI.m_MiniHexType)
			{
			case MiniHexInfo.MiniHexType.Enemy:
			case MiniHexInfo.MiniHexType.EnemyCamp:
			{
				MiniHexEnemy miniHexEnemy;
				miniHexEnemy = (MiniHexEnemy)hex.m_POI;
				combatLevel = (AudioManager.CombatLevel)Mathf.Max((int)combatLevel, (int)miniHexEnemy.m_EnemyCombat.GetCombatMusicLevel());
				break;
			}
			}
		}
		if (CurrentCow.m_HexLand.GetPOI())
		{
			MiniHexInfo currentPoi = CurrentCow.m_HexLand.GetPOI();
			if (currentPoi.m_MiniHexType == MiniHexInfo.MiniHexType.EnemyCamp && ((MiniHexEnemyCamp)currentPoi).IsBoat())
			{
				combatLevel = AudioManager.CombatLevel.Naval;
			}
		}
		GameFlow.CombatType combatType = GameFlow.CombatType.Fight;
		if (showDefend)
		{
			combatType = GameFlow.CombatType.Defend;
		}
		List<HexLand> nearbyHexes = new List<HexLand>();
		List<HexLand> bonusHexes = new List<HexLand>();
		int combatRadius = GameLogic.Instance.GetCombatRadius(CurrentCow.m_HexLand.m_HexInfo.m_Realm);
		// Collects the hexes within the realm's combat radius, plus a separate list of bonus
		// hexes. These are used to gather the enemies and the players who would join.
		CurrentCow.m_HexLand.GetCombatRange(combatRadius, _bonusRadius: true, nearbyHexes, bonusHexes);
		int enemyCount = GameFlow.Instance.GetMaxEnemyCountForCombat();
		List<MiniHexEnemy> enemies = new List<MiniHexEnemy>();
		List<string> enemyTypes = new List<string>();
		List<HexLandID> enemyHexIds = new List<HexLandID>();
		string dioramaCode = FTK_realmDB.Get(CurrentCow.m_HexLand.m_HexInfo.m_Realm).m_DioramaCode;
		bool includeParty = false;
		bool includeAllParty = false;
		// Assumes the character stands on a MiniHexEnemy; a POI of any other type makes this cast
		// throw.
		MiniHexEnemy enemyPoi = (MiniHexEnemy)CurrentCow.m_HexLand.m_POI;
		bool overrideLockCheck = enemyPoi is MiniHexEnemyCamp || (enemyPoi.m_EnemyCombat.m_OverworldCrew && enemyPoi.m_EnemyCombat.m_CrewOverride != FTK_enemyCrew.ID.None);
		// enemyCount starts at the game's maximum and is passed by ref, as is dioramaCode, so
		// GetEnemiesForCombat can change both. The includeParty flags it returns decide which
		// players GetNearByPlayers adds.
		enemyPoi.GetEnemiesForCombat(combatType, nearbyHexes, ref enemyCount, enemies, enemyTypes, enemyHexIds, overrideLockCheck, ref dioramaCode, out includeParty, out includeAllParty);
		m_Owner.FillEnemyPortraits(enemyTypes);
		List<FTKPlayerID> nearbyPlayers = new List<FTKPlayerID>();
		enemyPoi.GetNearByPlayers(combatType, includeParty, includeAllParty, CurrentCow, nearbyPlayers, nearbyHexes, bonusHexes);
		m_Owner.FillPlayerPortraits(nearbyPlayers);
		EncounterSession.Instance.SetCombatMusicLevel(combatLevel);
		AudioManager.Instance.PlayEnemyEncounter();
	}

	public void UseGotAmbushedButton()
	{
		// In full chaos, being ambushed turns straight into a normal fight instead of a defend.
		if (GameFlow.Instance.FullChaos)
		{
			UseFightButton();
			return;
		}
		ClearInRangeHex();
		RtsCamera.Instance.m_TargetShift = 0f;
		FTKUI.Instance.m_EncounterMenu.m_ContinueFSM.Continue("menuDefend");
		SendSubPanelFinishedEvent();
	}

	public void UseFightButton()
	{
		ClearInRangeHex();
		RtsCamera.Instance.m_TargetShift = 0f;
		FTKUI.Instance.m_EncounterMenu.m_ContinueFSM.Continue("menuFight");
		SendSubPanelFinishedEvent();
	}

	public void UseOneOnOneButton()
	{
		Debug.LogError("uiEnemyPoiMenu UseOneOnOneButton Error");
		ClearInRangeHex();
		RtsCamera.Instance.m_TargetShift = 0f;
		FTKUI.Instance.m_EncounterMenu.m_ContinueFSM.Continue("menuOneOnOne");
		SendSubPanelFinishedEvent();
	}

	public void UseSneakButton()
	{
		// The FSM gets "menuSneak" before the roll. A ghost then passes at once with a hand-made
		// SlotOutput. Everyone else rolls the sneak check chosen for this hex.
		FTKUI.Instance.m_EncounterMenu.m_ContinueFSM.Continue("menuSneak");
		if (CurrentCow.m_CharacterStats.IsGhost)
		{
			uiSlotLegend.SlotOutput slotOutput = new uiSlotLegend.SlotOutput();
			slotOutput.m_Passed = true;
			SneakCallBack(slotOutput);
			return;
		}
		FTK_slotOutput.ID sneakType = GetSneakType(ThisHex(), CurrentCow);
		FTK_weaponStats2.SkillType testSkill = FTK_slotOutputDB.Get(sneakType).m_TestSkill;
		m_Owner.m_SlotPanel.RollSlots(sneakType, testSkill, CurrentCow);
	}

	public void UseAmbushButton()
	{
		// Mirrors UseSneakButton: "menuAmbush" first, then either an automatic pass for a ghost or
		// a roll of the ambush check.
		FTKUI.Instance.m_EncounterMenu.m_ContinueFSM.Continue("menuAmbush");
		if (CurrentCow.m_CharacterStats.IsGhost)
		{
			uiSlotLegend.SlotOutput slotOutput = new uiSlotLegend.SlotOutput();
			slotOutput.m_Passed = true;
			AmbushCallBack(slotOutput);
			return;
		}
		FTK_slotOutput.ID ambushType = GetAmbushType(ThisHex(), CurrentCow);
		FTK_weaponStats2.SkillType testSkill = FTK_slotOutputDB.Get(ambushType).m_TestSkill;
		m_Owner.m_SlotPanel.RollSlots(ambushType, testSkill, CurrentCow);
	}

	public void UseRetreatButton()
	{
		ClearInRangeHex();
		// Any focus spent on the previewed slots is reset when retreating.
		CurrentCow.m_CharacterStats.ResetSpentFocus(true);
		RtsCamera.Instance.m_TargetShift = 0f;
		FTKUI.Instance.m_EncounterMenu.m_ContinueFSM.Continue("menuRetreat");
		SendSubPanelFinishedEvent();
		AudioManager.Instance.PlayExplorationMusic();
	}

	public void ClearInRangeHex()
	{
		ThisHex().DrawInRange(false, false, false);
	}

	public void SneakCallBack(uiSlotLegend.SlotOutput _output)
	{
		// A passed sneak sends "menuSneak" and goes back to exploration music. A failed sneak
		// sends "menuFight" and keeps the combat music.
		if (_output.m_Passed)
		{
			SendSubPanelFinishedEvent();
			FTKUI.Instance.m_EncounterMenu.m_ContinueFSM.Continue("menuSneak");
			ClearInRangeHex();
			RtsCamera.Instance.m_TargetShift = 0f;
			AudioManager.Instance.PlayExplorationMusic();
		}
		else
		{
			SendSubPanelFinishedEvent();
			FTKUI.Instance.m_EncounterMenu.m_ContinueFSM.Continue("menuFight");
			ClearInRangeHex();
			RtsCamera.Instance.m_TargetShift = 0f;
		}
	}

	public void AmbushCallBack(uiSlotLegend.SlotOutput _output)
	{
		ClearInRangeHex();
		RtsCamera.Instance.m_TargetShift = 0f;
		// A failed ambush sends "menuFightDefend", whereas a failed sneak sends "menuFight".
		if (_output.m_Passed)
		{
			SendSubPanelFinishedEvent();
			FTKUI.Instance.m_EncounterMenu.m_ContinueFSM.Continue("menuAmbush");
		}
		else
		{
			SendSubPanelFinishedEvent();
			FTKUI.Instance.m_EncounterMenu.m_ContinueFSM.Continue("menuFightDefend");
		}
	}

	public void OnAmbushMouseOver()
	{
		if (!CurrentCow.m_CharacterStats.IsGhost)
		{
			m_SlotRoll = GetAmbushType(ThisHex(), CurrentCow);
			FTK_slotOutput entry = FTK_slotOutputDB.GetDB().GetEntry(m_SlotRoll);
			uiSlotLegend.Instance.InitializeLegend(CurrentCow, m_SlotRoll, entry.m_TestSkill);
			bool canFocus = false;
			// Focus is allowed only if the check can be focused, a focus point is left and some
			// slot is still unfocused. Example: with 4 slots, SpentFocus 3 and 2 points, focus is
			// allowed; at SpentFocus 4 it is not.
			if (entry.m_CanFocus && CurrentCow.m_CharacterStats.m_FocusPoints > 0 && CurrentCow.m_CharacterStats.SpentFocus < entry.m_SlotAmount)
			{
				canFocus = true;
			}
			uiToolTipFocusable.gCanFocus = canFocus;
			VisualParams.Instance.SetCursor(canFocus);
		}
		else
		{
			VisualParams.Instance.SetCursor(_focus: false);
		}
		m_Owner.m_FlavorPopup.text = FTKHub.Localized<TextInfo>("STR_CombatAmbushSelect");
	}

	public void OnSneakMouseOver()
	{
		if (!CurrentCow.m_CharacterStats.IsGhost)
		{
			m_SlotRoll = GetSneakType(ThisHex(), CurrentCow);
			FTK_slotOutput entry = FTK_slotOutputDB.GetDB().GetEntry(m_SlotRoll);
			uiSlotLegend.Instance.InitializeLegend(CurrentCow, m_SlotRoll, entry.m_TestSkill);
			bool canFocus = false;
			if (entry.m_CanFocus && CurrentCow.m_CharacterStats.m_FocusPoints > 0 && CurrentCow.m_CharacterStats.SpentFocus < entry.m_SlotAmount)
			{
				canFocus = true;
			}
			uiToolTipFocusable.gCanFocus = canFocus;
			VisualParams.Instance.SetCursor(canFocus);
		}
		else
		{
			VisualParams.Instance.SetCursor(_focus: false);
			uiToolTipFocusable.gCanFocus = false;
		}
		m_Owner.m_FlavorPopup.text = FTKHub.Localized<TextInfo>("STR_CombatSneakSelect");
	}

	public void OnFightMouseOver()
	{
		m_Owner.m_FlavorPopup.text = FTKHub.Localized<TextInfo>("STR_CombatFightSelect");
		VisualParams.Instance.SetCursor(_focus: false);
	}

	public void OnDefendMouseOver()
	{
		m_Owner.m_FlavorPopup.text = FTKHub.Localized<TextInfo>("STR_CombatDefendSelect");
		VisualParams.Instance.SetCursor(_focus: false);
	}

	public void OnRetreatMouseOver()
	{
		m_Owner.m_FlavorPopup.text = FTKHub.Localized<TextInfo>("STR_CombatRetreatSelect");
		VisualParams.Instance.SetCursor(_focus: false);
	}

	public void OnMouseOff()
	{
		// Uses the m_SlotRoll from the last hover to reset the preview to that check's slot count
		// with no focused slots, then hides the legend and the focus cursor.
		FTK_slotOutput entry = FTK_slotOutputDB.GetDB().GetEntry(m_SlotRoll);
		m_Owner.m_SlotPanel.ResetSlots();
		m_Owner.m_SlotPanel.SetPreSlotRoll(entry.m_SlotAmount, 0, entry.m_TestSkill.ToString(), true, false);
		uiSlotLegend.Instance.HideSlotLegend();
		uiToolTipFocusable.gCanFocus = false;
		VisualParams.Instance.SetCursor(_focus: false);
	}

	public override void SlotFinishedFunc(int _slotSuccess, FTK_slotOutput.ID _slotOutput)
	{
		base.SlotFinishedFunc(_slotSuccess, _slotOutput);
	}

	public override void FocusSlot()
	{
		// Starts only when no focus animation is running and a check has been hovered, and it
		// repeats the focus conditions of the mouse-over handlers.
		if (!m_Focusing && m_SlotRoll != FTK_slotOutput.ID.None)
		{
			FTK_slotOutput entry = FTK_slotOutputDB.GetDB().GetEntry(m_SlotRoll);
			if (entry.m_CanFocus && CurrentCow.m_CharacterStats.m_FocusPoints > 0 && CurrentCow.m_CharacterStats.SpentFocus < entry.m_SlotAmount)
			{
				m_Focusing = true;
				CurrentCow.m_UIPlayMainHud.AnimateUseFocus(m_Owner.m_SlotPanel, this);
			}
		}
	}

	public override void FocusSlotAnimateInterrupt()
	{
		// The interrupt is only a flag while the animation runs; FocusSlotAnimateFinish clears it
		// and spends nothing.
		if (m_Focusing && !m_FocusInterrupt)
		{
			m_FocusInterrupt = true;
		}
	}

	public override void FocusSlotAnimateFinish(SlotSystemBase _slotSystem)
	{
		m_Focusing = false;
		if (m_FocusInterrupt)
		{
			m_FocusInterrupt = false;
			return;
		}
		// One focus point moves from the pool into SpentFocus. The preview is then redrawn with
		// _deadSlotPreview false, so the new focused slot shows.
		CurrentCow.m_CharacterStats.SpentFocus++;
		CurrentCow.m_CharacterStats.UpdateFocusPoints(-1, true);
		uiEncounterSlots encounterSlots = (uiEncounterSlots)_slotSystem;
		FTK_slotOutput entry = FTK_slotOutputDB.GetDB().GetEntry(m_SlotRoll);
		encounterSlots.PrepareSlots(CurrentCow, m_SlotRoll, entry.m_TestSkill, _deadSlotPreview: false);
		uiSlotLegend.Instance.InitializeLegend(CurrentCow, m_SlotRoll, entry.m_TestSkill);
		// Focus is turned off once the points run out or every slot is focused, which matches the
		// limits checked in FocusSlot.
		if (CurrentCow.m_CharacterStats.m_FocusPoints == 0 || CurrentCow.m_CharacterStats.SpentFocus == entry.m_SlotAmount)
		{
			uiToolTipFocusable.gCanFocus = false;
			VisualParams.Instance.SetCursor(_focus: false);
		}
	}

	/// <summary>
	/// Picks the check from CurrentCow and ThisHex: the skilled ambush everywhere but a camp, where
	/// it falls back to the plain ambush. Without the skill it is campAmbush at a camp and the
	/// plain ambush elsewhere.
	/// </summary>
	private FTK_slotOutput.ID GetAmbushType(MiniHexEnemy _mhe, CharacterOverworld _cow)
	{
		FTK_slotOutput.ID result = FTK_slotOutput.ID.ambush;
		if (CurrentCow.m_CharacterStats.m_CharacterSkills.m_Ambush)
		{
			result = FTK_slotOutput.ID.skilledAmbush;
			if (ThisHex() is MiniHexEnemyCamp)
			{
				result = FTK_slotOutput.ID.ambush;
			}
		}
		else if (ThisHex() is MiniHexEnemyCamp)
		{
			result = FTK_slotOutput.ID.campAmbush;
		}
		return result;
	}

	/// <summary>
	/// Returns None when there are no action points or the hex has no sneak hex. Otherwise it
	/// follows GetAmbushType's table, but a ghost counts as having the sneak skill.
	/// </summary>
	private FTK_slotOutput.ID GetSneakType(MiniHexEnemy _mhe, CharacterOverworld _cow)
	{
		if (_cow.m_CharacterStats.m_ActionPoints == 0)
		{
			return FTK_slotOutput.ID.None;
		}
		if (!_mhe.m_HexLand.HasSneakHex())
		{
			return FTK_slotOutput.ID.None;
		}
		FTK_slotOutput.ID result = FTK_slotOutput.ID.sneak;
		if (CurrentCow.m_CharacterStats.m_CharacterSkills.m_Sneak || CurrentCow.m_CharacterStats.IsGhost)
		{
			result = FTK_slotOutput.ID.skilledSneak;
			if (ThisHex() is MiniHexEnemyCamp)
			{
				result = FTK_slotOutput.ID.sneak;
			}
		}
		else if (ThisHex() is MiniHexEnemyCamp)
		{
			result = FTK_slotOutput.ID.campSneak;
		}
		return result;
	}

	public override void Close()
	{
		// The in-range hexes are cleared only while they are showing.
		if (GameLogic.Instance.InRangeShowing)
		{
			ClearInRangeHex();
		}
		base.Close();
	}
}
