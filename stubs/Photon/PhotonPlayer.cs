// Stand-in for Photon PUN (PhotonPlayer): a player in a room; the local one is PhotonNetwork.player (ID -1 outside a room).
using System.Collections.Generic;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class PhotonPlayer
{
	int actorID;
	string nameField;
	public readonly bool IsLocal;

	public PhotonPlayer(bool isLocal, int actorID, string name)
	{
		IsLocal = isLocal;
		this.actorID = actorID;
		nameField = name ?? string.Empty;
		CustomProperties = new Hashtable();
	}

	public int ID { get { return actorID; } internal set { actorID = value; } }

	public string NickName
	{
		get { return nameField; }
		set
		{
			if (!IsLocal) { Debug.LogError("Error: Cannot change the name of a remote player!"); return; }
			if (string.IsNullOrEmpty(value) || value == nameField) return;
			nameField = value;
		}
	}
	public string name { get { return NickName; } set { NickName = value; } }

	public Hashtable CustomProperties { get; internal set; }

	// Merged as the server does: a null value removes its key.
	internal void MergeProperties(Hashtable props)
	{
		foreach (KeyValuePair<object, object> kv in props)
		{
			if (kv.Value == null) CustomProperties.Remove(kv.Key);
			else CustomProperties[kv.Key] = kv.Value;
		}
	}

	public override string ToString() { return string.Format("#{0:00} '{1}'", actorID, nameField); }
}
