using UnityEngine;
using ExitGames.Client.Photon;

public class TestPhoton : MonoBehaviour {

	PhotonView m_PhotonView;

	public int m_Num;

	// Use this for initialization
	void Start () {
		m_PhotonView = GetComponent<PhotonView> ();

		// The instantiator must pass an int as the first instantiation data entry.
		m_Num = (int)m_PhotonView.instantiationData [0];
	}
	
	// Update is called once per frame
	void Update () {
	
		if (m_PhotonView.isMine) {
			m_PhotonView.instantiationData [0] = 2;

		}

	}

	public void OnPhotonInstantiate(PhotonMessageInfo info)
	{
		Debug.Log ("OnPhotonInstantiate");
	}
}
