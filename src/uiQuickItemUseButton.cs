/*
 * Quick-use button for one item of an owning character. SetCanUse greys the icon and gates
 * OnClick, which uses the item from the owner's backpack and closes its card. In combat, OnClick
 * then drops this button's input focus, and passes focus to the vote while a vote is open.
 */
using GridEditor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class uiQuickItemUseButton : uiFTKButton, IPointerExitHandler
{
	public FTK_itembase.ID			m_ItemId;
	public Text					    m_Quantity;
	public Image					m_Icon;
	public Button				    m_Button;
	public Image					m_HightLight;
	[System.NonSerialized]
	public CharacterOverworld		m_Owner;
	bool							m_CanUse;

	public override void Awake ()
	{
		base.Awake();
		m_OnSelect = new SelectableDelegate(OnSelect);
		m_OnDeselect = new SelectableDelegate(OnDeselect);
        m_HightLight.enabled = false;
        m_Button.enabled = true;
	}

    public void SetCanUse(bool _canUse)
    {
	    m_CanUse = _canUse;
		m_Icon.color = m_CanUse ? Color.white : Color.gray;
    }

	public void SetQuantityDisplay(int _quantity)
	{
		// A quantity of one shows no count, and the count's parent badge is hidden too.
		if(_quantity == 1)
		{
			m_Quantity.text = string.Empty;
			m_Quantity.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			m_Quantity.text = _quantity.ToString();
			m_Quantity.transform.parent.gameObject.SetActive(true);
		}
	}

	public void OnClick ()
	{
		if (m_CanUse == false)
			return;

		var item = FTKItemName.FTKItem.Get(m_ItemId);
		item.OnUse(m_Owner, m_Owner.m_PlayerInventory.m_ContainerBackpack.m_ID);

		// Clears the highlight and closes the item card before focus changes.
		OnDeselect();

		if (EncounterSession.Instance.m_IsInCombat)
		{
			FTKInput.Instance.LostFocus(m_InputFocus);

			//Over ride focus for voting
			if (EncounterSession.Instance.m_VoteType != EncounterSessionMC.VoteType.None)
			{
				FTKInput.Instance.SetFocus(EncounterSession.Instance.m_VoteInputFocus);
			}
		}
	}

	public void OnSelect ()
	{
        m_HightLight.enabled = true;
		// The card is anchored to this button's transform.
		FTKUI.Instance.m_ItemCardDisplay.Show (m_ItemId, transform, m_Owner, uiItemDetail.Mode.ItemDisplay);
	}

	public void OnDeselect ()
	{
        m_HightLight.enabled = false;
		FTKUI.Instance.m_ItemCardDisplay.CloseImmediately ();
	}
}
