using GridEditor;
using UnityEngine;
using UnityEngine.UI;

// A card of the lore store: the lore item it stands for and its title.
public class uiLoreCard : MonoBehaviour
{
	public FTK_loreItem m_LoreItem;
	public Text m_TitleText;

	string m_Title = string.Empty;

	public string m_CardTitle
	{
		get { return m_Title; }
		set
		{
			m_Title = value;
			if (m_TitleText)
				m_TitleText.text = value;
		}
	}
}
