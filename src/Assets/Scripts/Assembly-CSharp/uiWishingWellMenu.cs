/*
 * Wishing well menu: Drink rolls the well's slots, and Throw Coins pays the well's cost to use its
 * secondary effect.
 */
using Google2u;

public class uiWishingWellMenu : MiniEncounterMenuBase
{
	public override void GenerateMenu(uiEncounterMenu _owner)
	{
		base.GenerateMenu(_owner);
		m_Buttons[SubPanelBaseBase.ButtonID.Drink].gameObject.SetActive(true);
		m_Buttons[SubPanelBaseBase.ButtonID.ThrowCoins].gameObject.SetActive(true);
		m_Owner.m_SlotPanel.PrepareSlots(CurrentCow, ThisHex().GetDBEntry().m_SlotRoll, ThisHex().m_SkillRoll);
		SetGoldCostDisplay(ThisHex().GetWellCost(), _display: true);
		// With 5 gold and a cost of 10, Throw Coins is locked.
		m_Buttons[SubPanelBaseBase.ButtonID.ThrowCoins].SetButtonLock(CurrentCow.m_CharacterStats.m_Gold < ThisHex().GetWellCost());
		// Drink is locked once the hex has been consumed.
		m_Buttons[SubPanelBaseBase.ButtonID.Drink].SetButtonLock(ThisHex().m_HasBeenConsumed);
	}

	public void UseDrinkWellButton()
	{
		m_Owner.m_SlotPanel.RollSlots(ThisHex().GetDBEntry().m_SlotRoll, ThisHex().m_SkillRoll, CurrentCow);
	}

	public void UseThrowCoinsButton()
	{
		// After paying, the menu is refreshed so the lock states reflect the new gold and use
		// state.
		CurrentCow.m_CharacterStats.ChangeGold(-ThisHex().GetWellCost());
		UseMiniEncounterSecondary();
		m_Owner.MenuRefresh(_revival: false);
		// Only the client that owns the character takes back input focus.
		if (CurrentCow.IsOwner)
		{
			FTKInput.Instance.SetFocus(m_InputFocus);
		}
	}
}
