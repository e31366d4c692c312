/*
 * Handles the prompt shown at a dungeon entrance: each button hides the menu and sends its choice
 * (enter, wait or leave) as an event to the Movement sub-FSM on the hub's movement object.
 */
using HutongGames.PlayMaker;
using UnityEngine;

public class uiEnterDungeonMenu : MonoBehaviour
{
	public void Show()
	{
		base.gameObject.SetActive(true);
	}

	public void OnEnter()
	{
		base.gameObject.SetActive(false);
		FTKFunc.Instance.SendEventToSubFSM(FTKHub.Instance.m_Movement.gameObject, "Movement", "endTurnPOI");
		base.gameObject.SetActive(false);
	}

	public void OnWait()
	{
		base.gameObject.SetActive(false);
		FTKFunc.Instance.SendEventToSubFSM(FTKHub.Instance.m_Movement.gameObject, "Movement", "endTurnWaitPOI");
	}

	public void OnLeave()
	{
		base.gameObject.SetActive(false);
		FTKFunc.Instance.SendEventToSubFSM(FTKHub.Instance.m_Movement.gameObject, "Movement", "exitPOI");
	}
}
