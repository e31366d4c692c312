using UnityEngine;

public class TitleScreenAudio : MonoBehaviour {

    public AkEventID m_GameStartMusic;

	void Start () {
	
	}
	
	void Update () {
	
	}
}
