using System;
using System.Collections.Generic;
using GridEditor;

public class MiniEncounterMenuBase : SubPanelBase<MiniEncounter>
{
	[NonSerialized]
	public FTK_slotOutput.ID m_FocusSlotRoll = FTK_slotOutput.ID.None;

	[NonSerialized]
	public FTK_weaponStats2.SkillType m_FocusSkill = FTK_weaponStats2.SkillType.none;

	public override void GenerateMenu(uiEncounterMenu _owner)
	{
		base.GenerateMenu(_owner);
		m_Focusing = false;
		m_FocusInterrupt = false;
		SetGoldCostDisplay(0, false);
		MiniEncounter miniEncounter = ThisHex();
		FTK_miniEncounter db = miniEncounter.GetDBEntry();
		m_FocusSlotRoll = db.m_SlotRoll;
		m_FocusSkill = miniEncounter.m_SkillRoll;
		if (db.m_CantLeave && !miniEncounter.m_HasBeenConsumed)
		{
			m_Buttons[ButtonID.Leave].gameObject.SetActive(false);
			m_Buttons[ButtonID.EndTurn].gameObject.SetActive(false);
		}
		List<string> enemies = new List<string>();
		if (db.m_EnemySet != FTK_enemySet.ID.None)
		{
			foreach (FTK_enemyCombat.ID id in FTK_enemySetDB.Get(db.m_EnemySet).GetEnemySet())
			{
				enemies.Add(id.ToString());
			}
		}
		if (enemies.Count > 0)
		{
			m_Owner.FillEnemyPortraits(enemies);
			m_Owner.FillPlayerPortraits(miniEncounter.GetLoadPartyPlayers(CurrentCow));
		}
	}

	public void UseMiniEncounterSecondary()
	{
		ThisHex().UseMiniEncounterSecondary();
	}

	public void OnMouseOver()
	{
		if (m_FocusSlotRoll == FTK_slotOutput.ID.None)
		{
			return;
		}
		FTK_slotOutput entry = FTK_slotOutputDB.Get(m_FocusSlotRoll);
		uiSlotLegend.Instance.InitializeLegend(CurrentCow, m_FocusSlotRoll, m_FocusSkill);
		bool canFocus = entry.m_CanFocus && CurrentCow.m_CharacterStats.m_FocusPoints > 0 && CurrentCow.m_CharacterStats.SpentFocus < entry.m_SlotAmount;
		uiToolTipFocusable.gCanFocus = canFocus;
		VisualParams.Instance.SetCursor(canFocus);
	}

	public virtual void OnMouseOff()
	{
		uiSlotLegend.Instance.HideSlotLegend();
		uiToolTipFocusable.gCanFocus = false;
		VisualParams.Instance.SetCursor(false);
	}

	public override void FocusSlot()
	{
		if (m_Focusing || m_FocusSlotRoll == FTK_slotOutput.ID.None)
		{
			return;
		}
		FTK_slotOutput entry = FTK_slotOutputDB.Get(m_FocusSlotRoll);
		if (entry.m_CanFocus && CurrentCow.m_CharacterStats.m_FocusPoints > 0 && CurrentCow.m_CharacterStats.SpentFocus < entry.m_SlotAmount)
		{
			m_Focusing = true;
			CurrentCow.m_UIPlayMainHud.AnimateUseFocus(m_Owner.m_SlotPanel, this);
		}
	}

	public override void FocusSlotAnimateInterrupt()
	{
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
		CurrentCow.m_CharacterStats.SpentFocus++;
		CurrentCow.m_CharacterStats.UpdateFocusPoints(-1, true);
		FTK_slotOutput entry = FTK_slotOutputDB.Get(m_FocusSlotRoll);
		((uiEncounterSlots)_slotSystem).PrepareSlots(CurrentCow, m_FocusSlotRoll, m_FocusSkill, false);
		uiSlotLegend.Instance.InitializeLegend(CurrentCow, m_FocusSlotRoll, m_FocusSkill);
		if (CurrentCow.m_CharacterStats.m_FocusPoints == 0 || CurrentCow.m_CharacterStats.SpentFocus == entry.m_SlotAmount)
		{
			uiToolTipFocusable.gCanFocus = false;
			VisualParams.Instance.SetCursor(false);
		}
	}

	public void GeneralSkillTestCallBack(uiSlotLegend.SlotOutput _output)
	{
		MiniEncounter miniEncounter = ThisHex();
		CharacterOverworld cow = CurrentCow;
		uiSlotLegend.Instance.HideSlotLegend();
		switch (_output.m_Meaning)
		{
		case FTK_slotOutputMeaning.ID.Fight:
			miniEncounter.UseMiniEncounter(cow.m_FTKPlayerID, false, false, true);
			m_Owner.m_SlotPanel.ApplyOverWorldEventSlotOutputMeaning(this, miniEncounter, _output, cow);
			SendSubPanelFinishedEvent();
			return;
		case FTK_slotOutputMeaning.ID.GainItem:
		case FTK_slotOutputMeaning.ID.TreasureChest:
		case FTK_slotOutputMeaning.ID.RoyalChest:
			miniEncounter.UseMiniEncounter(cow.m_FTKPlayerID, true, true, true);
			m_Owner.HideMenu();
			m_Owner.m_SlotPanel.ApplyOverWorldEventSlotOutputMeaning(this, miniEncounter, _output, cow);
			SendSubPanelFinishedEvent();
			return;
		}
		miniEncounter.UseMiniEncounter(cow.m_FTKPlayerID, _output.m_Passed, true, true);
		m_Owner.m_SlotPanel.ApplyOverWorldEventSlotOutputMeaning(this, miniEncounter, _output, cow);
		string message = (_output.m_Meaning == FTK_slotOutputMeaning.ID.None) ? FTKHub.Localized<Google2u.TextMisc>("STR_HudNothing") : _output.GetDisplayName(true);
		if (miniEncounter.m_Type == FTK_miniEncounter.ID.GamblingDen && miniEncounter.m_Secondary < GameLogic.Instance.m_MiniEncounterManager.m_MaxGambleChances && cow.m_CharacterStats.m_Gold >= miniEncounter.GetBuyIn())
		{
			m_Owner.DisplayReturnMessage(message);
		}
		else
		{
			m_Owner.DisplayLeaveOrEndTurnMessage(message, 0.75f);
		}
	}
}
