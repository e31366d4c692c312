using UnityEngine;

// Helper functions the FSMs and menus call (a scene singleton registered as the FSM global "compFTKFunc").
public class FTKFunc : MonoBehaviour
{
	private static FTKFunc gInstance;

	public static FTKFunc Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = FindObjectOfType<FTKFunc>();
			}
			return gInstance;
		}
	}

	void Awake()
	{
		gInstance = this;
	}

	// Sends an event to the FSM of the given name on a game object.
	public void SendEventToSubFSM(GameObject _go, string _fsmName, string _event)
	{
		PlayMakerFSM fsm = FTKUtil.GetPlaymakerFSMByName(_go, _fsmName);
		if (fsm == null)
		{
			Debug.LogError("SendEventToSubFSM: no FSM '" + _fsmName + "' on " + (_go ? _go.name : "null"));
			return;
		}
		fsm.SendEvent(_event);
	}
}
