// Stand-in for PlayMaker (PlayMakerFSM): the component holding one Fsm; SendEvent records the event, no graph runs.
using System;
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
	[SerializeField] string m_FsmName = "FSM";
	[NonSerialized] Fsm m_Fsm;

	public Fsm Fsm
	{
		get
		{
			if (m_Fsm == null || m_Fsm.FsmComponent != this)
				m_Fsm = new Fsm(this, m_FsmName);
			return m_Fsm;
		}
	}

	public string FsmName { get { return Fsm.Name; } set { m_FsmName = value; Fsm.Name = value; } }
	public string ActiveStateName { get { return Fsm.ActiveStateName; } }
	public FsmVariables FsmVariables { get { return Fsm.Variables; } }

	public void SendEvent(string eventName) { Fsm.Event(eventName); }
}
