/*
 * Fills the character-select info panel for one class: name, flavor, ability text, six stats and a
 * starting-items list. It reads the class entry from the game-start database and adjusts the stats
 * and gold by the current difficulty.
 */
using Google2u;
using GridEditor;
using UnityEngine;
using UnityEngine.UI;

public class uiSelectCharacterInfo : MonoBehaviour
{
	public GameObject m_DisplayRoot;

	public Text m_ClassDisplay;

	public Text m_ClassFlavor;

	public Text m_ClassAbility;

	public Text m_Toughness;

	public Text m_Fortitude;

	public Text m_Talent;

	public Text m_Awareness;

	public Text m_Quickness;

	public Text m_Vitality;

	public Text m_StartingItems;

	public void ShowCharacterInfo(FTK_playerGameStart.ID _characterType)
	{
		// The root is switched on only if needed, so the panel can be refilled while it is already
		// open.
		if (!m_DisplayRoot.activeSelf)
		{
			m_DisplayRoot.SetActive(true);
		}
		FTK_playerGameStart fTK_playerGameStart = FTK_playerGameStartDB.GetDB().GetEntry(_characterType);
		m_ClassDisplay.text = fTK_playerGameStart.GetDisplayName();
		float statBonus = GameFlow.Instance.GameDifficulty.m_StatBonus;
		// Each stat adds the difficulty's stat bonus and is shown as a whole-number percentage.
		// For example, a base of 0.55 plus a bonus of 0.05 becomes 60.
		m_Toughness.text = FTKUtil.RoundToInt((fTK_playerGameStart._toughness + statBonus) * 100f).ToString();
		m_Fortitude.text = FTKUtil.RoundToInt((fTK_playerGameStart._fortitude + statBonus) * 100f).ToString();
		m_Talent.text = FTKUtil.RoundToInt((fTK_playerGameStart._talent + statBonus) * 100f).ToString();
		m_Awareness.text = FTKUtil.RoundToInt((fTK_playerGameStart._awareness + statBonus) * 100f).ToString();
		m_Quickness.text = FTKUtil.RoundToInt((fTK_playerGameStart._quickness + statBonus) * 100f).ToString();
		m_Vitality.text = FTKUtil.RoundToInt((fTK_playerGameStart._vitality + statBonus) * 100f).ToString();
		m_ClassFlavor.text = FTKHub.Localized<TextCharacters>(fTK_playerGameStart.m_Flavor);
		m_ClassAbility.text = fTK_playerGameStart.m_CharacterSkills.GetSkillDisplay();
		// Builds one "+Name" line per entry: the start weapon first if set, then each start item
		// in order, then gold.
		string text = string.Empty;
		if (fTK_playerGameStart.m_StartWeapon != FTK_itembase.ID.None)
		{
			text = text + "+" + FTKHub.Instance.GetItemDisplayName(fTK_playerGameStart.m_StartWeapon) + "\n";
		}
		foreach (FTK_itembase.ID startItem in fTK_playerGameStart.m_StartItems)
		{
			text = text + "+" + FTKHub.Instance.GetItemDisplayName(startItem) + "\n";
		}
		// Gold is the class's starting gold plus the difficulty's extra gold. The gold line is
		// left out when the total is zero or below.
		int num = fTK_playerGameStart._startinggold + GameFlow.Instance.GameDifficulty.m_ExtraGold;
		if (num > 0)
		{
			text = text + "+" + num + " " + FTKHub.Localized<TextMisc>("STR_gold") + "\n";
		}
		m_StartingItems.text = text;
		base.gameObject.SetActive(true);
	}

	public void HideCharacterInfo()
	{
		// Only the display root is hidden; this component's own GameObject stays active.
		m_DisplayRoot.SetActive(false);
	}
}
