using GridEditor;
using UnityEngine;
using UnityEngine.UI;

// One attack of a weapon on its item card: the plain attack (None) or one of its proficiencies.
public class uiItemCardProficiency : MonoBehaviour
{
	public Image m_Icon;
	public Text m_Name;
	public Text m_Detail;

	public void Show(FTK_weaponStats2 _weapon, FTK_proficiencyTable.ID _prof)
	{
		FTK_proficiencyTable prof = _prof == FTK_proficiencyTable.ID.None ? null : FTK_proficiencyTableDB.Get(_prof);
		if (prof == null)
		{
			if (m_Name)
				m_Name.text = _weapon.GetLocalizedName();
			if (m_Detail)
				m_Detail.text = string.Empty;
			if (m_Icon)
				m_Icon.sprite = _weapon.m_Icon;
			return;
		}
		if (m_Name)
			m_Name.text = prof.GetDisplayName();
		if (m_Detail)
			m_Detail.text = string.IsNullOrEmpty(prof.m_DisplayTitle) ? string.Empty : prof.GetDisplayTitle();
		if (m_Icon && prof.m_BattleButton)
			m_Icon.sprite = prof.m_BattleButton;
	}
}
