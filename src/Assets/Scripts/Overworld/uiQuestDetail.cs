using UnityEngine;
using UnityEngine.UI;

// The description of a side quest in a town's quest menu, with the button that takes it: the town's offer is used up,
// the party gets the quest and the quest's reveal message shows where to go.
public class uiQuestDetail : MonoBehaviour
{
	public Text m_Text;
	public Button m_AcceptButton;

	[System.NonSerialized]
	public QuestListItem m_QuestListItem;

	void Awake()
	{
		if (m_AcceptButton != null)
		{
			m_AcceptButton.onClick.AddListener(OnAccept);
		}
	}

	void OnEnable()
	{
		if (m_AcceptButton != null && GameEventManager.Instance && GameLogic.Instance)
		{
			m_AcceptButton.interactable = GameEventManager.Instance.m_SideQuestIDs.Count < GameLogic.Instance.m_MaxSideQuestCount;
		}
	}

	public void OnAccept()
	{
		if (m_QuestListItem == null || m_QuestListItem.m_Quest == null)
		{
			return;
		}
		if (GameEventManager.Instance.m_SideQuestIDs.Count >= GameLogic.Instance.m_MaxSideQuestCount)
		{
			return;
		}
		Quest quest = m_QuestListItem.m_Quest;
		if (m_QuestListItem.m_Town != null)
		{
			m_QuestListItem.m_Town.RemoveQuest(quest.m_QuestID);
		}
		GameEventManager.Instance.AcceptSideQuest(quest.m_QuestID);
		if (uiGetQuestMenu.Instance)
		{
			uiGetQuestMenu.Instance.DisableMenu();
		}
		MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(SideQuestMessageDone, ContinueFSM.WaitClients.Self), MessageCoordinator.MessageType.SideQuestMessage, quest.m_QuestID);
	}

	void SideQuestMessageDone()
	{
		uiGameTrackerHUD.Instance.RefreshSideQuestDisplay();
	}
}
