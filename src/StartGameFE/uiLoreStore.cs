using System;
using System.Collections.Generic;
using GridEditor;
using Google2u;
using UnityEngine;
using UnityEngine.UI;

namespace StartGameFE
{
	// The lore store: lore items by category as cards; a revealed item is bought with lore points and
	// stays unlocked between runs (LorePersistence).
	public class uiLoreStore : uiScreen
	{
		public Text m_LoreText;
		public Transform m_CategoryRoot;
		public Button m_CategoryButtonPrefab;
		public Text m_CategoryTitle;
		public Text m_CategoryDescription;
		public Transform m_CardRoot;
		public uiLoreCard m_LoreCardPrefab;
		public Text m_CostText;
		public Button m_UnlockButton;

		[NonSerialized]
		public FTK_loreCategory.ID m_CurrentCategory = FTK_loreCategory.ID.None;
		[NonSerialized]
		public uiLoreCard m_CurrentCard;

		private List<Button> m_CategoryButtons = new List<Button>();
		private List<uiLoreCard> m_Cards = new List<uiLoreCard>();

		public override void Show()
		{
			FTKInput.Instance.SetFocus(this, null, true);
			m_Cancel = OnBack;
			PlayerPrefs.SetInt(MainScreen.NEW_LORE, 0);
			BuildCategories();
			RefreshLore();
		}

		public void RefreshLore()
		{
			m_LoreText.text = LorePersistence.Instance.GetLore().ToString();
			RefreshCard();
		}

		private List<FTK_loreItem> GetItems(FTK_loreCategory.ID _category)
		{
			List<FTK_loreItem> items = new List<FTK_loreItem>();
			foreach (FTK_loreItem item in FTK_loreItemDB.GetDB().m_Array)
			{
				if (item.m_Category == _category && !item.m_Ignore)
				{
					items.Add(item);
				}
			}
			return items;
		}

		private void BuildCategories()
		{
			foreach (Button b in m_CategoryButtons)
			{
				Destroy(b.gameObject);
			}
			m_CategoryButtons.Clear();
			List<FTK_loreCategory> categories = new List<FTK_loreCategory>(FTK_loreCategoryDB.GetDB().m_Array);
			categories.Sort((FTK_loreCategory a, FTK_loreCategory b) => a.m_SortPriority.CompareTo(b.m_SortPriority));
			Button previous = null;
			FTK_loreCategory.ID first = FTK_loreCategory.ID.None;
			foreach (FTK_loreCategory category in categories)
			{
				FTK_loreCategory.ID id = FTK_loreCategory.GetEnum(category.m_ID);
				if (GetItems(id).Count == 0)
				{
					continue;
				}
				Button button = Instantiate(m_CategoryButtonPrefab);
				button.name = category.m_ID;
				button.transform.SetParent(m_CategoryRoot, false);
				button.gameObject.SetActive(true);
				button.GetComponentInChildren<Text>().text = FTKHub.Localized<TextMisc>(category.m_DisplayName);
				button.onClick.AddListener(delegate { ShowCategory(id); });
				if (previous)
				{
					uiItemIcon.SetNavigatePairUpDown(previous.transform, button.transform);
				}
				previous = button;
				m_CategoryButtons.Add(button);
				if (first == FTK_loreCategory.ID.None)
				{
					first = id;
				}
			}
			UpdateSelectables();
			ShowCategory(m_CurrentCategory != FTK_loreCategory.ID.None && GetItems(m_CurrentCategory).Count > 0 ? m_CurrentCategory : first);
		}

		public void ShowCategory(FTK_loreCategory.ID _category)
		{
			m_CurrentCategory = _category;
			ClearCards();
			if (_category == FTK_loreCategory.ID.None)
			{
				return;
			}
			FTK_loreCategory category = FTK_loreCategoryDB.Get(_category);
			m_CategoryTitle.text = FTKHub.Localized<TextMisc>(category.m_DisplayName);
			m_CategoryDescription.text = FTKHub.Localized<TextLoreStore>(category.m_CategoryDescription);
			uiLoreCard previous = null;
			foreach (FTK_loreItem item in GetItems(_category))
			{
				uiLoreCard card = Instantiate(m_LoreCardPrefab);
				card.name = item.m_ID;
				card.transform.SetParent(m_CardRoot, false);
				card.gameObject.SetActive(true);
				card.m_LoreItem = item;
				FTKUI.Instance.m_ItemCardDisplay.ShowLoreEntry(card);
				card.m_CardTitle = FTKUI.Instance.m_ItemCardDisplay.m_ItemDetail.m_ItemTitle.text;
				Button button = card.GetComponent<Button>();
				if (button)
				{
					button.onClick.AddListener(delegate { SelectCard(card); });
				}
				if (previous)
				{
					uiItemIcon.SetNavigatePairLeftRight(previous.transform, card.transform);
				}
				previous = card;
				m_Cards.Add(card);
			}
			UpdateSelectables();
			SelectCard(m_Cards.Count > 0 ? m_Cards[0] : null);
		}

		private void ClearCards()
		{
			foreach (uiLoreCard card in m_Cards)
			{
				Destroy(card.gameObject);
			}
			m_Cards.Clear();
			m_CurrentCard = null;
		}

		public void SelectCard(uiLoreCard _card)
		{
			m_CurrentCard = _card;
			if (_card)
			{
				FTKUI.Instance.m_ItemCardDisplay.ShowLoreEntry(_card);
			}
			RefreshCard();
		}

		public static bool CanUnlock(FTK_loreItem _item)
		{
			return !_item.IsUnlock() && _item.IsReveal() && _item.CanAfford();
		}

		private void RefreshCard()
		{
			if (m_CurrentCard == null)
			{
				m_CostText.text = string.Empty;
				m_UnlockButton.interactable = false;
				return;
			}
			FTK_loreItem item = m_CurrentCard.m_LoreItem;
			if (item.IsUnlock())
			{
				m_CostText.text = string.Empty;
			}
			else if (!item.IsReveal())
			{
				m_CostText.text = FTKHub.Localized<TextMisc>("STR_locked");
			}
			else if (!item.CanAfford())
			{
				m_CostText.text = item.GetLoreCost() + " - " + FTKHub.Localized<TextMenu>("STR_LoreSpendNotEnough");
			}
			else
			{
				m_CostText.text = item.GetLoreCost().ToString();
			}
			m_UnlockButton.interactable = CanUnlock(item);
		}

		public void OnUnlock()
		{
			if (m_CurrentCard == null || !CanUnlock(m_CurrentCard.m_LoreItem))
			{
				return;
			}
			FTK_loreItem item = m_CurrentCard.m_LoreItem;
			LorePersistence.Instance.SetLore(LorePersistence.Instance.GetLore() - item.GetLoreCost());
			item.Unlock();
			FTKUI.Instance.m_ItemCardDisplay.ShowLoreEntry(m_CurrentCard);
			RefreshLore();
		}

		public void OnBack()
		{
			FTKInput.Instance.Close(this);
		}

		public override void OnClose()
		{
			ClearCards();
			if (FTKUI.Instance.m_ItemCardDisplay.gameObject.activeSelf)
			{
				FTKUI.Instance.m_ItemCardDisplay.Close();
			}
			base.OnClose();
		}
	}
}
