// Stand-in for Photon PUN (PhotonView, PunRPC, PhotonMessageInfo, PhotonStream): a networked object's view id and owner; its RPCs reach the [PunRPC] methods on this machine.
using System;
using System.Collections.Generic;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class PhotonView : MonoBehaviour
{
	public int ownerId;
	[SerializeField] internal int instantiationId;
	public List<Component> ObservedComponents;
	[SerializeField] int viewIdField;
	object[] m_InstantiationData;
	bool m_DidAwake;

	// Setting it registers the view under the new id; the owner is the id's thousand (0: a scene view).
	public int viewID
	{
		get { return viewIdField; }
		set
		{
			if (m_DidAwake && viewIdField != 0) PhotonNetwork.networkingPeer.UnregisterView(this);
			ownerId = value / PhotonNetwork.MAX_VIEW_IDS;
			viewIdField = value;
			if (m_DidAwake && value != 0) PhotonNetwork.networkingPeer.RegisterView(this);
		}
	}

	// While PhotonNetwork.Instantiate builds the object (Awake of its scripts), the data comes from the pending instantiation.
	public object[] instantiationData
	{
		get
		{
			if (m_InstantiationData == null && instantiationId != 0) m_InstantiationData = PhotonNetwork.networkingPeer.FetchInstantiationData(instantiationId);
			return m_InstantiationData;
		}
		set { m_InstantiationData = value; }
	}

	public bool isSceneView { get { return viewIdField / PhotonNetwork.MAX_VIEW_IDS == 0; } }
	public PhotonPlayer owner { get { return PhotonNetwork.networkingPeer.GetPlayer(ownerId); } }
	bool isOwnerActive { get { return ownerId != 0 && PhotonNetwork.networkingPeer.mActors.ContainsKey(ownerId); } }
	public bool isMine { get { return ownerId == PhotonNetwork.player.ID || (!isOwnerActive && PhotonNetwork.isMasterClient); } }

	// PhotonNetwork.Instantiate sets the prefab's views while copying it, then clears them.
	internal void SetForInstantiation(int id, int instId)
	{
		viewIdField = id;
		ownerId = id / PhotonNetwork.MAX_VIEW_IDS;
		instantiationId = instId;
	}

	void Awake()
	{
		if (viewIdField != 0) PhotonNetwork.networkingPeer.RegisterView(this);
		m_DidAwake = true;
	}

	void OnDestroy()
	{
		PhotonNetwork.networkingPeer.UnregisterView(this);
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.networkingPeer.RPC(this, methodName, target, null, parameters);
	}

	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		if (targetPlayer == null) { Debug.LogError("RPC can't be sent to target PhotonPlayer being null! Did not send \"" + methodName + "\" call."); return; }
		PhotonNetwork.networkingPeer.RPC(this, methodName, PhotonTargets.Others, targetPlayer, parameters);
	}
}

public struct PhotonMessageInfo
{
	readonly int timeInt;
	public readonly PhotonPlayer sender;
	public readonly PhotonView photonView;

	public PhotonMessageInfo(PhotonPlayer player, int timestamp, PhotonView view)
	{
		sender = player;
		timeInt = timestamp;
		photonView = view;
	}

	public double timestamp { get { return (uint)timeInt / 1000.0; } }
}

public class PhotonStream
{
	readonly bool write;
	readonly List<object> data;
	int currentItem;

	public PhotonStream(bool write, object[] incomingData)
	{
		this.write = write;
		data = incomingData == null ? new List<object>() : new List<object>(incomingData);
	}

	public bool isWriting { get { return write; } }

	public void SendNext(object obj)
	{
		if (!write) { Debug.LogError("Error: you cannot write/send to a stream that's in read mode"); return; }
		data.Add(obj);
	}

	public object ReceiveNext()
	{
		if (write) { Debug.LogError("Error: you cannot read this stream that you are writing!"); return null; }
		return data[currentItem++];
	}
}
