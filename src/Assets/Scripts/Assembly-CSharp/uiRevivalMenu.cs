/*
 * Revival panel for a hex: it offers to revive another player in the hex who is waiting to
 * respawn. Under permadeath it offers only Leave. The revive goes out to every client, and the
 * panel finishes once all of them confirm.
 */
using GridEditor;

public class uiRevivalMenu : SubPanelBase<MiniHexInfo>
{
	private CharacterOverworld m_ReviveCOW;

	public float m_RevivalTimeout = 3f;

	public override void GenerateMenu(uiEncounterMenu _owner)
	{
		base.GenerateMenu(_owner);
		// All three buttons start hidden, so only the one picked below appears.
		m_Buttons[SubPanelBaseBase.ButtonID.Revive0].gameObject.SetActive(false);
		m_Buttons[SubPanelBaseBase.ButtonID.Leave].gameObject.SetActive(false);
		m_Buttons[SubPanelBaseBase.ButtonID.EndTurn].gameObject.SetActive(false);
		if (GameFlow.Instance.IsPermaDeath)
		{
			m_Buttons[SubPanelBaseBase.ButtonID.Leave].gameObject.SetActive(true);
			return;
		}
		// Picks the first other player in the hex who is waiting to respawn; their name is shown,
		// and they are stored for OnRevive.
		foreach (CharacterOverworld item in CurrentCow.m_HexLand.m_PlayersInHex)
		{
			if (!(item == CurrentCow) && item.m_WaitForRespawn && (!GameFlow.Instance.IsPermaDeath || item.m_CharacterStats.m_MySanctumID != FTK_sanctumStats.ID.None))
			{
				m_Buttons[SubPanelBaseBase.ButtonID.Revive0].gameObject.SetActive(true);
				m_Owner.m_PoiName.text = item.m_CharacterStats.m_CharacterName;
				m_ReviveCOW = item;
				break;
			}
		}
	}

	public void OnRevive()
	{
		CharacterOverworld.ResurrectionType resType = CharacterOverworld.ResurrectionType.Normal;
		// Characters with a sanctum are brought back with the sanctum resurrection type instead of
		// the normal one.
		if (m_ReviveCOW.m_CharacterStats.m_MySanctumID != FTK_sanctumStats.ID.None)
		{
			resType = CharacterOverworld.ResurrectionType.Sanctum;
		}
		// The ContinueFSM waits for every client before ReviveComplete runs.
		m_ReviveCOW.RPCAllSelf("RespawnRPC", m_ReviveCOW.m_HexLand.GetHexLandID(), resType, new ContinueFSM(ReviveComplete, ContinueFSM.WaitClients.All));
	}

	private void ReviveComplete()
	{
		// The owner's state machine gets "reviveFinished" before the panel reports that it has
		// finished.
		m_Owner.m_ContinueFSM.Continue("reviveFinished");
		SendSubPanelFinishedEvent();
	}
}
