using UnityEngine;

public class HexGenMark : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        GameLogic.InitializeHexConnections();
    }
}
