using UnityEngine;
using UnityEngine.UI;

// A side quest offered in a town's quest menu: its type and reward; clicking it opens its detail below it.
public class QuestListItem : MonoBehaviour
{
	public Text m_Text;
	public Text m_RewardText;
	public Button m_Button;

	[System.NonSerialized]
	public Quest m_Quest;
	[System.NonSerialized]
	public MiniHexTown m_Town;
	[System.NonSerialized]
	public uiQuestDetail m_QuestDetail;

	void Awake()
	{
		if (m_Button == null)
		{
			m_Button = GetComponent<Button>();
		}
		if (m_Button != null)
		{
			m_Button.onClick.AddListener(OnClick);
		}
	}

	public void OnClick()
	{
		if (m_QuestDetail == null)
		{
			return;
		}
		bool show = !m_QuestDetail.gameObject.activeSelf;
		if (transform.parent != null)
		{
			foreach (uiQuestDetail other in transform.parent.GetComponentsInChildren<uiQuestDetail>())
			{
				other.gameObject.SetActive(false);
			}
		}
		m_QuestDetail.gameObject.SetActive(show);
	}
}
