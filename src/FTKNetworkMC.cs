/*
 * Sends RPCs through the inherited photon view and counts readiness replies per string key,
 * running a callback once the count reaches the number of unique clients. WaitForClientRPCComplete
 * resets the key and asks every client, itself included, to run ClientReady. Each ClientReady
 * forwards ClientReadyRPC to the master client, which increments that key. A coroutine polls each
 * frame until the count reaches uiStartGame.Instance.m_UniqueClients.Count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// master client
public class FTKNetworkMC : FTKNetworkObject {

	public Dictionary<string, int> m_ClientsReady = new Dictionary<string, int> (); 
	
	public void RPC(string _func, params object[] _param) {
		m_PhotonView.RPC(_func, PhotonTargets.MasterClient, _param);
	}

	public void RPCAllSelf(string _func, params object[] _param) {
		m_PhotonView.RPC(_func, PhotonTargets.All, _param);
	}

	public void RPC_Client(string _func, FTKPlayerID _fid, params object[] _param) {
		m_PhotonView.RPC(_func, _fid.m_PhotonPlayer, _param);
	}

	/// <summary>
	/// Sends once per PhotonID, so fids with PhotonIDs 3, 3 and 5 produce two RPCs.
	/// </summary>
	public void RPC_Clients(string _func, FTKPlayerID[] _fids, params object[] _param) {
		List<int> done = new List<int> ();
		foreach(FTKPlayerID item in _fids) {
			if(done.Contains(item.PhotonID) == false) {
				RPC_Client(_func, item, _param);
				done.Add(item.PhotonID);
			}
		}
	}

	public void ClientsReadyReset(string _s) {
		m_ClientsReady [_s] = 0;
	}

	[PunRPC]
	public void ClientReady(string _s) {
		RPC ("ClientReadyRPC", new object[] { _s });
	}

	[PunRPC]
	public void ClientReadyRPC(string _s) {
		if (m_ClientsReady.ContainsKey (_s) == false) {
			Debug.LogError("m_ClientsReady does not have key call " + _s);	
		}
		m_ClientsReady [_s]++;
	}

	// invokes callback when clients are complete	
	public void WaitForClientRPCComplete(string _s, System.Action _callWhenReady = null) {
		ClientsReadyReset (_s);
		RPCAllSelf ("ClientReady", new object[]{ _s });
		StartCoroutine (WaitForClient_CR (_s, _callWhenReady));
	}
	IEnumerator WaitForClient_CR(string _s, System.Action _callWhenReady) {
		// Counts rise only through ClientReadyRPC, which ClientReady sends to the master client.
		// With 3 unique clients, the loop ends on the frame the count reaches 3.
		while (m_ClientsReady[_s] < uiStartGame.Instance.m_UniqueClients.Count) {
			yield return null;
		}
		if (_callWhenReady != null) {
			_callWhenReady ();
		}
	}

	public void WaitForClientRPCCompleteNotSelf(string _s, System.Action _callWhenReady = null) {
		ClientsReadyReset (_s);
		m_ClientsReady [_s]++;			// self already done
		RPCAllButSelf ("ClientReady", new object[]{ _s });
		StartCoroutine (WaitForClient_CR (_s, _callWhenReady));
	}

	/// <summary>
	/// Sends nothing; it only resets the key and waits for ClientReady replies started by other
	/// code.
	/// </summary>
	public void WaitForClientReady(string _s, System.Action _callWhenReady) {
		ClientsReadyReset (_s);
		StartCoroutine (WaitForClient_CR (_s, _callWhenReady));
	}

	public void WaitForClientReadyNotSelf(string _s, System.Action _callWhenReady) {
		ClientsReadyReset (_s);
		m_ClientsReady [_s]++;			// self already done
		StartCoroutine (WaitForClient_CR (_s, _callWhenReady));
	}
}
