/*
 * Gamble den sub-panel that swaps the usual Attempt flow for a paid buy-in. Buying in charges the
 * gold, stores the amount on the hex and uses up one gamble chance. It then shows Attempt, which
 * rolls the den's slot check.
 */
using GridEditor;
using UnityEngine;
using UnityEngine.UI;

public class uiGambleDenMenu : MiniEncounterMenuBase
{
	public override void GenerateMenu(uiEncounterMenu _owner)
	{
		base.GenerateMenu(_owner);
		m_Buttons[SubPanelBaseBase.ButtonID.Attempt].gameObject.SetActive(false);
		m_Buttons[SubPanelBaseBase.ButtonID.BuyIn].gameObject.SetActive(true);
		// flag is true once the hex's used chances reach the maximum number of gamble chances.
		// Buy-in is locked when gold is short (for example 40 gold against a 50 buy-in) or when
		// flag is true, and the price is hidden once the chances are used up.
		bool flag = ThisHex().m_Secondary >= GameLogic.Instance.m_MiniEncounterManager.m_MaxGambleChances;
		m_Buttons[SubPanelBaseBase.ButtonID.BuyIn].SetButtonLock((CurrentCow.m_CharacterStats.m_Gold < ThisHex().GetBuyIn()) ? true : flag);
		SetGoldCostDisplay(ThisHex().GetBuyIn(), _display: true);
		if (flag)
		{
			SetGoldCostDisplay(0, _display: false);
		}
	}

	public void UseAttemptButton()
	{
		m_Owner.m_SlotPanel.RollSlots(ThisHex().GetDBEntry().m_SlotRoll, ThisHex().m_SkillRoll, CurrentCow);
	}

	public void UseBuyInButton()
	{
		m_Buttons[SubPanelBaseBase.ButtonID.Attempt].gameObject.SetActive(true);
		m_Buttons[SubPanelBaseBase.ButtonID.BuyIn].gameObject.SetActive(false);
		m_Buttons[SubPanelBaseBase.ButtonID.Leave].gameObject.SetActive(false);
		m_Owner.m_SlotPanel.PrepareSlots(CurrentCow, ThisHex().GetDBEntry().m_SlotRoll, ThisHex().m_SkillRoll, _deadSlotPreview: true);
		CurrentCow.m_CharacterStats.ChangeGold(-ThisHex().GetBuyIn(), false, true, false);
		// The paid buy-in is stored on the hex as m_ArbitraryValue.
		ThisHex().m_ArbitraryValue = ThisHex().GetBuyIn();
		ThisHex().UseMiniEncounterSecondary();
		SetGoldCostDisplay(ThisHex().GetBuyIn(), _display: false);
		LayoutRebuilder.ForceRebuildLayoutImmediate(m_Owner.m_SlotAndPanelRoot);
	}
}
