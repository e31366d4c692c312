/*
 * Drives the reward window shown after an encounter. Each public toggle first calls AllPanelsOff
 * so only one reward view is visible, then turns on the title, XP, chaos or item-card view. Item
 * rewards go through ToggleLootPanel. It picks a loot stinger from the item's rarity, credits lore
 * books and shows the item card for the first voter. It may then spin the card's object.
 * m_SpinObject holds the object returned by the card display so RotateDisplayObject can animate
 * it.
 */
using GridEditor;
using UnityEngine;
using UnityEngine.UI;

public class uiRewardWindowHUD : MonoBehaviour
{
	public Image m_ChaosImage;

	public Image m_LifeImage;

	public Transform m_TitleRoot;

	public Transform m_XPRoot;

	public Text m_XpValue;

	public Text m_LootScreenTitle;

	public Text m_LootScreenSubTitle;

	public float m_RotateAmount;

	public float m_RotateTime;

	public float m_DelayTime;

	[System.NonSerialized]
	public GameObject m_SpinObject;

	public void AllPanelsOff()
	{
		// Clearing the texture also removes the leprechaun image that ShowLeprechaun may have
		// placed there.
		FTKUI.Instance.m_ItemCardDisplay.m_ItemDisplay.texture = null;
		m_TitleRoot.gameObject.SetActive(false);
		m_XPRoot.gameObject.SetActive(false);
		FTKUI.Instance.m_ItemCardDisplay.Close();
		m_ChaosImage.gameObject.SetActive(false);
		m_LifeImage.gameObject.SetActive(false);
	}

	public void ToggleBanner()
	{
		AllPanelsOff();
		m_TitleRoot.gameObject.SetActive(true);
	}

	public void ShowBannerFinish()
	{
		EncounterSession.Instance.ShowVictorBannerFinished();
	}

	public void ToggleXpPanel(int _xpGain)
	{
		AllPanelsOff();
		m_XpValue.text = _xpGain.ToString();
		m_TitleRoot.gameObject.SetActive(true);
		m_XPRoot.gameObject.SetActive(true);
	}

	public void ToggleChaosPanel(int _chaosReduce)
	{
		AllPanelsOff();
		m_ChaosImage.gameObject.SetActive(true);
	}

	public void ToggleLifePanel(int _lifeGain)
	{
		// Life rewards reuse the item-card path with the party-life item, so they get the same
		// card, stinger and spin as other loot.
		ToggleLootPanel(FTK_itembase.ID.questPartyLife.ToString(), _lifeGain);
	}

	public void ToggleLootPanel(string _itemType, int _amountGain)
	{
		AllPanelsOff();
		m_TitleRoot.gameObject.gameObject.SetActive(true);
		FTK_itembase.ID eNumID = FTK_itembase.ID.None;
		AudioManager.LootLevel _stinger = AudioManager.LootLevel.Small;
		eNumID = FTK_itembase.GetEnum(_itemType);
		FTK_itembase itemBase = FTK_itembase.GetItemBase(eNumID);
		// Rare, quest and lore items play the big stinger and uncommon items the medium one. Every
		// other rarity keeps the small default.
		if (itemBase.m_ItemRarity == FTK_itemRarityLevel.ID.rare || itemBase.m_ItemRarity == FTK_itemRarityLevel.ID.quest || itemBase.m_ItemRarity == FTK_itemRarityLevel.ID.lore)
		{
			_stinger = AudioManager.LootLevel.Big;
		}
		else if (itemBase.m_ItemRarity == FTK_itemRarityLevel.ID.uncommon)
		{
			_stinger = AudioManager.LootLevel.Medium;
		}
		if (eNumID == FTK_itembase.ID.lorebook)
		{
			// Lore books add the gained amount to the pending lore points and refresh the tracker
			// before the card is shown.
			LorePersistence.Instance.m_PendingLorePoints += _amountGain;
			uiGameTrackerHUD.Instance.SetLoreDisplay();
		}
		// Reads the first entry of the vote queue, so the queue must hold at least one player ID
		// when loot is shown.
		CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(EncounterSessionMC.Instance.m_VoteQueue[0]);
		m_SpinObject = FTKUI.Instance.m_ItemCardDisplay.Show(eNumID, null, cow, uiItemDetail.Mode.Shop, null, _isInventory: false, _amountGain, null, _showEquip: false);
		// Coins skip the spin animation; every other item is rotated once.
		if (eNumID != FTK_itembase.ID.coins)
		{
			RotateDisplayObject();
		}
		AudioManager.Instance.PlayLootStinger(_stinger);
	}

	private void RotateDisplayObject()
	{
		Vector3 vector = Vector3.zero;
		vector.y = m_RotateAmount;
		if (m_SpinObject)
		{
			// Rotates about the object's own Y axis by m_RotateAmount over m_RotateTime, starting
			// after m_DelayTime, with no looping; nothing happens if the card display returned no
			// object.
			iTween.RotateBy(m_SpinObject, iTween.Hash("amount", vector, "time", m_RotateTime, "delay", m_DelayTime, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "space", Space.Self));
		}
	}

	public void ShowLeprechaun()
	{
		// Only swaps the card texture; the next AllPanelsOff clears it again.
		FTKUI.Instance.m_ItemCardDisplay.m_ItemDisplay.texture = FTKUI.Instance.m_LeprechaunSteal;
		AudioManager.Instance.AudioEvent("Play_gui_leprechaun_steal");
	}
}
