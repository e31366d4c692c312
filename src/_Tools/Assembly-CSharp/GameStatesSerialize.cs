/*
 * Captures game flow, game logic, turn and quest state into public fields and restores them later.
 * Serialize fills the fields from live singletons; Deserialize writes the quests back first, then
 * replays the two state strings.
 */
using System.Collections.Generic;
using System.Xml.Serialization;


public class GameStatesSerialize
{
    public string m_GameLogicStates;
    public string m_GameFlowStates;
    public FTKPlayerID m_PlayerCurrentTurn;
    public bool m_CurrentPlayerInOW;
    public Quest[] m_QuestList;
    /// <summary>
    /// Parallel to m_QuestList: entry i holds the quest table key for m_QuestList[i].
    /// </summary>
    public int[] m_QuestIDs;
    public List<string> m_AirShipStates;
    public bool m_IsAutoSave;

    public void Serialize(bool _isAutoSave)
    {
        m_GameFlowStates = GameFlow.Instance.StateDataSerialize(true);
        m_CurrentPlayerInOW = (Movement.Instance.m_MovementFSM.ActiveStateName == "Tracking") ? true : false;
        m_PlayerCurrentTurn = GameFlowMC.Instance.m_PlayerCurrentTurn;
        m_GameLogicStates = GameLogic.Instance.StateDataSerialize(true);

        m_QuestList = new Quest[GameLogic.Instance.m_QuestTable.Count];
        m_QuestIDs = new int[GameLogic.Instance.m_QuestTable.Count];
		m_IsAutoSave = _isAutoSave;

        int index = 0;
        foreach (KeyValuePair<int, Quest> pair in GameLogic.Instance.m_QuestTable)
        {
            m_QuestIDs[index] = pair.Key;
            m_QuestList[index++] = pair.Value;
        }
    }

    public void Deserialize()
    {
        // Get Quest
        for (int i = 0; i < m_QuestIDs.Length; i++)
        {
            // Entry i of the ID array pairs with entry i of the quest array, because Serialize
            // filled both in the same loop.
            GameLogic.Instance.m_QuestTable[m_QuestIDs[i]] = m_QuestList[i];
        }

        GameFlow.Instance.StateDataDeserialize(m_GameFlowStates,true);
        GameLogic.Instance.StateDataDeserialize(m_GameLogicStates, true);
    }
}
