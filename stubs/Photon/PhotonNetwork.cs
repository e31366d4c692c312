// Stand-in for Photon PUN (PhotonNetwork): one machine; connecting reaches an in-process local server (NetworkingPeer), rooms are local, offline mode works as in PUN; callbacks go by name to every script of the scene.
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public static class PhotonNetwork
{
	internal const int MAX_VIEW_IDS = 1000;

	static PhotonNetwork()
	{
		networkingPeer = new NetworkingPeer();
		UnityHost.Resetting += delegate { networkingPeer = new NetworkingPeer(); AuthValues = null; };
	}

	public static NetworkingPeer networkingPeer { get; private set; }
	public static AuthenticationValues AuthValues { get; set; }

	public static bool offlineMode { get { return networkingPeer.OfflineMode; } set { networkingPeer.SetOffline(value); } }

	public static bool connected
	{
		get { return networkingPeer.OfflineMode || (networkingPeer.State != NetworkingPeer.ClientState.Disconnected && networkingPeer.State != NetworkingPeer.ClientState.Connecting); }
	}

	public static ConnectionState connectionState
	{
		get
		{
			if (networkingPeer.OfflineMode) return ConnectionState.Connected;
			if (networkingPeer.State == NetworkingPeer.ClientState.Disconnected) return ConnectionState.Disconnected;
			if (networkingPeer.State == NetworkingPeer.ClientState.Connecting) return ConnectionState.Connecting;
			return ConnectionState.Connected;
		}
	}

	public static Room room { get { return networkingPeer.CurrentRoom; } }
	public static PhotonPlayer player { get { return networkingPeer.LocalPlayer; } }
	public static PhotonPlayer[] playerList { get { return networkingPeer.PlayerList(false); } }
	public static PhotonPlayer[] otherPlayers { get { return networkingPeer.PlayerList(true); } }
	public static bool isMasterClient { get { return offlineMode || (room != null && room.m_MasterClientId == player.ID); } }
	public static string playerName { get { return player.NickName; } set { player.NickName = value; } }

	public static bool ConnectToRegion(CloudRegionCode region, string gameVersion)
	{
		if (region == CloudRegionCode.none && networkingPeer.State == NetworkingPeer.ClientState.Disconnected) return false;
		return networkingPeer.ConnectToMaster("ConnectToRegion()");
	}

	// Every region reaches the same local server, so all answer alike and the first of the list (eu) is the best.
	public static bool ConnectToBestCloudServer(string gameVersion)
	{
		if (networkingPeer.State == NetworkingPeer.ClientState.Disconnected && PhotonHandler.BestRegionCodeInPreferences == CloudRegionCode.none)
			PhotonHandler.BestRegionCodeInPreferences = CloudRegionCode.eu;
		return networkingPeer.ConnectToMaster("ConnectToBestCloudServer()");
	}

	public static void Disconnect() { networkingPeer.Disconnect(); }
	public static bool CloseConnection(PhotonPlayer kickPlayer) { return networkingPeer.CloseConnection(kickPlayer); }
	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) { return networkingPeer.CreateRoom(roomName, roomOptions); }
	public static bool JoinRoom(string roomName) { return networkingPeer.JoinRoom(roomName); }
	public static bool LeaveRoom() { return networkingPeer.LeaveRoom(); }
	public static RoomInfo[] GetRoomList() { return networkingPeer.GetRoomList(); }
	public static void SetPlayerCustomProperties(Hashtable customProperties) { networkingPeer.SetPlayerCustomProperties(customProperties); }

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
	{
		return networkingPeer.Instantiate(prefabName, position, rotation, data, false);
	}

	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
	{
		return networkingPeer.Instantiate(prefabName, position, rotation, data, true);
	}

	public static int AllocateSceneViewID()
	{
		if (!isMasterClient) { Debug.LogError("Only the Master Client can AllocateSceneViewID(). Check PhotonNetwork.isMasterClient!"); return -1; }
		return networkingPeer.AllocateViewID(0);
	}

	public static void DestroyAll()
	{
		if (isMasterClient) networkingPeer.DestroyAll();
		else Debug.LogError("Couldn't call DestroyAll() as only the master client is allowed to call this.");
	}
}
