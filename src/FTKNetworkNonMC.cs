/*
 * Routes RPCs from this object's photon view to its owner, to every peer, or to players named by
 * FTKPlayerID values, using the protected RPC overloads of FTKNetworkObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class FTKNetworkNonMC : FTKNetworkObject {
	public void RPCOwner(string _func, params object[] _param) {
		// A scene view goes to the master client; otherwise the owner is looked up by ID among the
		// networking peer's actors and stays null if absent.
		if (m_PhotonView.isSceneView) {
			RPC(_func, PhotonTargets.MasterClient, _param);
		} else {
			PhotonPlayer owner = null;
			if (PhotonNetwork.networkingPeer.mActors.ContainsKey (m_PhotonView.owner.ID)) {
				owner = PhotonNetwork.networkingPeer.mActors [m_PhotonView.owner.ID];
			}
			RPC(_func, owner, _param);
		}
	}

	public void RPCAllSelf(string _func, params object[] _param) {
		RPC(_func, PhotonTargets.All, _param);
	}

	public void RPC_Client(string _func, FTKPlayerID _fid, params object[] _param) {
		RPC(_func, _fid.m_PhotonPlayer, _param);
	}


	public void RPC_Clients(string _func, FTKPlayerID[] _fids, params object[] _param) {
		List<int> done = new List<int> ();
		foreach(FTKPlayerID item in _fids) {
			if(done.Contains(item.PhotonID) == false) {
				RPC_Client(_func, item, _param);
				done.Add(item.PhotonID);
			}
		}
	}

	//now send to who ever that, even themself.
	public void RPC_PlayerID(string _func, FTKPlayerID _player, params object[] param) {
		if (_player.PhotonID == PhotonNetwork.player.ID) {
			RPC(_func, PhotonNetwork.player, param);
		} else {
			RPC(_func, _player.m_PhotonPlayer, param);
		}
	}

	public void RPC_Players(string _rpcName, FTKPlayerID[] _sendTo, params object[] param) {
		// Unlike RPC_Clients, nothing is deduplicated here: two entries with the same PhotonID
		// send the RPC twice.
		foreach (FTKPlayerID p in _sendTo) {
			RPC_PlayerID (_rpcName, p, param);
		}
	}
}
