using UnityEngine;

public class TestThing : MonoBehaviour {
	public string m_sName;
	public int m_Num;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Forwards the event name to the given PlayMaker state machine.
	/// </summary>
	public void SendEvent(PlayMakerFSM fsm ,string e)
	{
		fsm.SendEvent (e);
	}
}
