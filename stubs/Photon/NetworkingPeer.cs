// Stand-in for Photon PUN (NetworkingPeer): the client with its actors and the in-process local server (custom authentication, rooms, lobby) whose answers PhotonHandler delivers on a later frame; view ids, instantiation and RPC delivery on this machine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class NetworkingPeer
{
	internal enum ClientState { Disconnected, Connecting, ConnectedToMaster, JoinedLobby, Joining, Joined, Leaving }

	public Dictionary<int, PhotonPlayer> mActors = new Dictionary<int, PhotonPlayer>();

	internal readonly PhotonPlayer LocalPlayer = new PhotonPlayer(true, -1, string.Empty);
	internal ClientState State = ClientState.Disconnected;
	internal bool OfflineMode;
	internal Room CurrentRoom;

	ClientState m_StateBeforeJoin;
	readonly Dictionary<string, Room> m_ServerRooms = new Dictionary<string, Room>();
	readonly Queue<Action> m_Incoming = new Queue<Action>();
	readonly Dictionary<int, PhotonView> m_Views = new Dictionary<int, PhotonView>();
	readonly HashSet<int> m_AllocatedIds = new HashSet<int>();
	readonly Dictionary<int, object[]> m_TempInstantiationData = new Dictionary<int, object[]>();
	readonly List<GameObject> m_Instantiated = new List<GameObject>();
	int m_LastSceneSubId, m_LastPlayerSubId;
	static readonly Dictionary<Type, List<MethodInfo>> s_RpcMethods = new Dictionary<Type, List<MethodInfo>>();

	internal NetworkingPeer()
	{
		mActors[LocalPlayer.ID] = LocalPlayer;
	}

	// ---------- players ----------
	void ChangeLocalID(int id)
	{
		mActors.Remove(LocalPlayer.ID);
		LocalPlayer.ID = id;
		mActors[id] = LocalPlayer;
	}

	internal PhotonPlayer GetPlayer(int id)
	{
		PhotonPlayer p;
		mActors.TryGetValue(id, out p);
		return p;
	}

	internal PhotonPlayer[] PlayerList(bool othersOnly)
	{
		List<PhotonPlayer> l = new List<PhotonPlayer>();
		foreach (PhotonPlayer p in mActors.Values) if (!othersOnly || p != LocalPlayer) l.Add(p);
		l.Sort((a, b) => a.ID.CompareTo(b.ID));
		return l.ToArray();
	}

	// ---------- callbacks ----------
	// As PUN: the method of that name on every script of every active GameObject; one argument goes as itself, more as an object[].
	internal static void SendMonoMessage(string methodName, params object[] parameters)
	{
		HashSet<GameObject> gos = new HashSet<GameObject>();
		foreach (MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()) gos.Add(mb.gameObject);
		foreach (GameObject go in gos)
		{
			if (go == null) continue;
			if (parameters != null && parameters.Length == 1) go.SendMessage(methodName, parameters[0], SendMessageOptions.DontRequireReceiver);
			else go.SendMessage(methodName, parameters, SendMessageOptions.DontRequireReceiver);
		}
	}

	// The local server answers online operations on a later frame, like a real server does.
	void Post(Action answer)
	{
		m_Incoming.Enqueue(answer);
		PhotonHandler.Ensure();
	}

	internal void DispatchIncoming()
	{
		for (int n = m_Incoming.Count; n > 0 && m_Incoming.Count > 0; n--) m_Incoming.Dequeue()();
	}

	// ---------- connection ----------
	internal void SetOffline(bool value)
	{
		if (value == OfflineMode) return;
		if (value && PhotonNetwork.connected) { Debug.LogError("Can't start OFFLINE mode while connected!"); return; }
		m_Incoming.Clear();
		State = ClientState.Disconnected;
		OfflineMode = value;
		CurrentRoom = null;
		ChangeLocalID(-1);
		if (value) SendMonoMessage("OnConnectedToMaster");
	}

	internal bool ConnectToMaster(string what)
	{
		if (OfflineMode)
		{
			SetOffline(false);
			Debug.LogWarning(what + " disabled the offline mode. No longer offline.");
		}
		if (State != ClientState.Disconnected) { Debug.LogWarning(what + " failed. Can only connect while in state 'Disconnected'. Current state: " + State); return false; }
		State = ClientState.Connecting;
		Post(delegate
		{
			string failed = CustomAuthentication(PhotonNetwork.AuthValues);
			if (failed != null)
			{
				State = ClientState.Disconnected;
				SendMonoMessage("OnCustomAuthenticationFailed", failed);
				SendMonoMessage("OnDisconnectedFromPhoton");
				return;
			}
			State = ClientState.ConnectedToMaster;
			SendMonoMessage("OnConnectedToPhoton");
			Post(JoinLobby);
		});
		return true;
	}

	// The app's custom authentication service: a Steam auth session ticket ("authticket") checked with Steam, as its web API would;
	// null when the client may connect, else why not.
	static string CustomAuthentication(AuthenticationValues auth)
	{
		if (auth == null || auth.AuthType != CustomAuthenticationType.Custom) return null;
		string ticket = null;
		foreach (string kv in auth.AuthGetParameters.Split('&'))
			if (kv.StartsWith("authticket=")) ticket = Uri.UnescapeDataString(kv.Substring("authticket=".Length));
		return Steamworks.SteamUser.TicketOwner(ticket) != 0 ? null : "Custom authentication failed: the Steam ticket is not valid";
	}

	// PhotonNetwork.autoJoinLobby: on the master server the client goes into the default lobby.
	void JoinLobby()
	{
		if (State != ClientState.ConnectedToMaster) return;
		State = ClientState.JoinedLobby;
		SendMonoMessage("OnJoinedLobby");
		SendMonoMessage("OnReceivedRoomListUpdate");
	}

	internal void Disconnect()
	{
		if (OfflineMode)
		{
			SetOffline(false);
			SendMonoMessage("OnDisconnectedFromPhoton");
			return;
		}
		if (State == ClientState.Disconnected) { Debug.LogWarning("Can't execute Disconnect() while not connected. Nothing changed. State: " + State); return; }
		m_Incoming.Clear();
		if (CurrentRoom != null) LeftRoomCleanup();
		State = ClientState.Disconnected;
		SendMonoMessage("OnDisconnectedFromPhoton");
	}

	internal bool CloseConnection(PhotonPlayer kickPlayer)
	{
		if (!PhotonNetwork.connected) { Debug.LogError("Cannot send messages when not connected. Either connect to Photon OR use offline mode!"); return false; }
		if (!PhotonNetwork.isMasterClient) { Debug.LogError("CloseConnection: Only the masterclient can kick another player."); return false; }
		if (kickPlayer == null) { Debug.LogError("CloseConnection: No such player connected!"); return false; }
		// The event reaches only the kicked actor, which then leaves; no other actor is on this machine.
		if (!OfflineMode && CurrentRoom != null && kickPlayer.ID == LocalPlayer.ID) Post(delegate { LeaveRoom(); });
		return true;
	}

	// ---------- rooms ----------
	bool ReadyOnMaster(string what)
	{
		if (State == ClientState.ConnectedToMaster || State == ClientState.JoinedLobby) return true;
		Debug.LogError(what + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
		return false;
	}

	void JoinFailed(string callback, short code, string message)
	{
		State = m_StateBeforeJoin;
		SendMonoMessage(callback, code, message);
	}

	void EnterRoom(Room r, bool created)
	{
		ChangeLocalID(r.m_NextActorNr++);
		r.Add(LocalPlayer);
		CurrentRoom = r;
		State = ClientState.Joined;
		if (created) SendMonoMessage("OnCreatedRoom");
		SendMonoMessage("OnJoinedRoom");
	}

	internal bool CreateRoom(string roomName, RoomOptions options)
	{
		if (options == null) options = new RoomOptions();
		if (OfflineMode)
		{
			if (CurrentRoom != null) { Debug.LogError("CreateRoom failed. In offline mode you still have to leave a room to enter another."); return false; }
			EnterRoom(new Room(roomName, options), true);
			return true;
		}
		if (!ReadyOnMaster("CreateRoom")) return false;
		m_StateBeforeJoin = State;
		State = ClientState.Joining;
		Post(delegate
		{
			if (State != ClientState.Joining) return;
			string n = string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName;
			if (m_ServerRooms.ContainsKey(n)) { JoinFailed("OnPhotonCreateRoomFailed", 32766, "A game with the specified id already exist."); return; }
			Room r = new Room(n, options);
			m_ServerRooms[n] = r;
			EnterRoom(r, true);
		});
		return true;
	}

	internal bool JoinRoom(string roomName)
	{
		if (OfflineMode)
		{
			if (CurrentRoom != null) { Debug.LogError("JoinRoom failed. In offline mode you still have to leave a room to enter another."); return false; }
			EnterRoom(new Room(roomName, new RoomOptions()), true);
			return true;
		}
		if (string.IsNullOrEmpty(roomName)) { Debug.LogError("JoinRoom failed. A roomname is required. If you don't know one, how will you join?"); return false; }
		if (!ReadyOnMaster("JoinRoom")) return false;
		m_StateBeforeJoin = State;
		State = ClientState.Joining;
		Post(delegate
		{
			if (State != ClientState.Joining) return;
			Room r;
			if (!m_ServerRooms.TryGetValue(roomName, out r)) JoinFailed("OnPhotonJoinRoomFailed", 32758, "Game does not exist");
			else if (!r.IsOpen) JoinFailed("OnPhotonJoinRoomFailed", 32764, "Game closed");
			else if (r.IsFull) JoinFailed("OnPhotonJoinRoomFailed", 32765, "Game full");
			else EnterRoom(r, false);
		});
		return true;
	}

	internal bool LeaveRoom()
	{
		if (OfflineMode)
		{
			CurrentRoom = null;
			SendMonoMessage("OnLeftRoom");
			return true;
		}
		if (CurrentRoom == null) Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one. State: " + State);
		if (State != ClientState.Joined) { Debug.LogWarning("Not sending leave operation. State is not 'Joined': " + State); return false; }
		State = ClientState.Leaving;
		Post(delegate
		{
			if (State != ClientState.Leaving) return;
			LeftRoomCleanup();
			State = ClientState.ConnectedToMaster;
			Post(JoinLobby);
		});
		return true;
	}

	// The server drops a room when its last player leaves; with CleanupCacheOnLeave the client destroys what it instantiated.
	void LeftRoomCleanup()
	{
		Room r = CurrentRoom;
		r.Remove(LocalPlayer);
		Room listed;
		if (r.PlayerCount == 0 && m_ServerRooms.TryGetValue(r.Name, out listed) && listed == r) m_ServerRooms.Remove(r.Name);
		CurrentRoom = null;
		ChangeLocalID(-1);
		if (r.m_AutoCleanUp)
		{
			DestroyAll();
			m_AllocatedIds.Clear();
		}
		SendMonoMessage("OnLeftRoom");
	}

	internal RoomInfo[] GetRoomList()
	{
		List<RoomInfo> l = new List<RoomInfo>();
		if (!OfflineMode && State == ClientState.JoinedLobby)
			foreach (Room r in m_ServerRooms.Values) if (r.IsVisible) l.Add(r.LobbyCopy());
		return l.ToArray();
	}

	internal void SetPlayerCustomProperties(Hashtable props)
	{
		if (props == null)
		{
			props = new Hashtable();
			foreach (object k in LocalPlayer.CustomProperties.Keys) props[(string)k] = null;
		}
		LocalPlayer.MergeProperties(props);
		if (CurrentRoom != null) SendMonoMessage("OnPhotonPlayerPropertiesChanged", LocalPlayer, props);
	}

	// ---------- views ----------
	internal void RegisterView(PhotonView v)
	{
		PhotonView old;
		if (m_Views.TryGetValue(v.viewID, out old) && old != null && old != v)
			Debug.LogError(string.Format("PhotonView ID duplicate found: {0}. New: {1} old: {2}. Maybe one wasn't destroyed on scene load?! Check for 'DontDestroyOnLoad'. Destroying old entry, adding new.", v.viewID, v, old));
		m_Views[v.viewID] = v;
	}

	internal void UnregisterView(PhotonView v)
	{
		PhotonView old;
		if (m_Views.TryGetValue(v.viewID, out old) && ReferenceEquals(old, v))
		{
			m_Views.Remove(v.viewID);
			m_AllocatedIds.Remove(v.viewID);
		}
	}

	// owner * MAX_VIEW_IDS + a free sub id; owner 0 makes scene view ids.
	internal int AllocateViewID(int owner)
	{
		int last = owner == 0 ? m_LastSceneSubId : m_LastPlayerSubId;
		for (int i = 1; i <= PhotonNetwork.MAX_VIEW_IDS; i++)
		{
			int sub = (last + i) % PhotonNetwork.MAX_VIEW_IDS;
			int id = owner * PhotonNetwork.MAX_VIEW_IDS + sub;
			if (sub == 0 || m_AllocatedIds.Contains(id) || m_Views.ContainsKey(id)) continue;
			if (owner == 0) m_LastSceneSubId = sub; else m_LastPlayerSubId = sub;
			m_AllocatedIds.Add(id);
			return id;
		}
		Debug.LogError("AllocateViewID() failed. User " + owner + " is out of subIds, as all viewIDs are used.");
		return 0;
	}

	internal object[] FetchInstantiationData(int instantiationId)
	{
		object[] data;
		m_TempInstantiationData.TryGetValue(instantiationId, out data);
		return data;
	}

	// As PUN: the prefab's views carry the new ids while it is copied, so the copy's scripts see them (and the data) in Awake.
	internal GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, object[] data, bool sceneObject)
	{
		string what = sceneObject ? "InstantiateSceneObject" : "Instantiate";
		if (!PhotonNetwork.connected || CurrentRoom == null) { Debug.LogError("Failed to " + what + " prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + (OfflineMode ? "offline" : State.ToString())); return null; }
		if (sceneObject && !PhotonNetwork.isMasterClient) { Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client is not the MasterClient in this room."); return null; }
		GameObject prefab = Resources.Load(prefabName, typeof(GameObject)) as GameObject;
		if (prefab == null) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)"); return null; }
		PhotonView[] pvs = prefab.GetComponentsInChildren<PhotonView>(true);
		if (pvs.Length == 0) { Debug.LogError("Failed to Instantiate prefab:" + prefabName + ". Prefab must have a PhotonView component."); return null; }
		int[] ids = new int[pvs.Length];
		for (int i = 0; i < ids.Length; i++)
		{
			ids[i] = AllocateViewID(sceneObject ? 0 : LocalPlayer.ID);
			if (ids[i] == 0) { foreach (int id in ids) m_AllocatedIds.Remove(id); return null; }
		}
		int instantiationId = ids[0];
		m_TempInstantiationData[instantiationId] = data;
		GameObject go;
		try
		{
			for (int i = 0; i < pvs.Length; i++) pvs[i].SetForInstantiation(ids[i], instantiationId);
			go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
		}
		finally
		{
			foreach (PhotonView pv in pvs) pv.SetForInstantiation(0, 0);
			m_TempInstantiationData.Remove(instantiationId);
		}
		foreach (PhotonView pv in go.GetComponentsInChildren<PhotonView>(true))
		{
			pv.instantiationData = data;
			RegisterView(pv);
		}
		m_Instantiated.RemoveAll(g => g == null);
		m_Instantiated.Add(go);
		go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo(LocalPlayer, Environment.TickCount, null), SendMessageOptions.DontRequireReceiver);
		return go;
	}

	internal void DestroyAll()
	{
		foreach (GameObject go in m_Instantiated) if (go != null) UnityEngine.Object.Destroy(go);
		m_Instantiated.Clear();
		m_LastSceneSubId = m_LastPlayerSubId = 0;
	}

	// ---------- RPCs ----------
	// Only this machine is in the room: a call meant for it runs now, one meant for others reaches nobody.
	internal void RPC(PhotonView view, string methodName, PhotonTargets target, PhotonPlayer player, object[] parameters)
	{
		if (!PhotonNetwork.connected) { Debug.LogError("Cannot send messages when not connected. Either connect to Photon OR use offline mode!"); return; }
		if (CurrentRoom == null) { Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all."); return; }
		bool here;
		if (player != null) here = player.ID == LocalPlayer.ID;
		else here = target == PhotonTargets.All || target == PhotonTargets.AllBuffered || target == PhotonTargets.AllViaServer
			|| target == PhotonTargets.AllBufferedViaServer || (target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient);
		if (here) ExecuteRpc(view, methodName, parameters ?? new object[0]);
	}

	static List<MethodInfo> RpcMethods(Type t)
	{
		List<MethodInfo> l;
		if (!s_RpcMethods.TryGetValue(t, out l))
		{
			l = new List<MethodInfo>();
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
				if (Attribute.IsDefined(m, typeof(PunRPC), true)) l.Add(m);
			s_RpcMethods[t] = l;
		}
		return l;
	}

	// An argument fits its parameter by type (null fits any; an enum's underlying value fits the enum).
	static bool Fit(ParameterInfo[] ps, object[] args, object[] call)
	{
		for (int i = 0; i < args.Length; i++)
		{
			Type t = ps[i].ParameterType;
			object a = args[i];
			if (a == null || t.IsInstanceOfType(a)) call[i] = a;
			else if (t.IsEnum && Enum.GetUnderlyingType(t) == a.GetType()) call[i] = Enum.ToObject(t, a);
			else return false;
		}
		return true;
	}

	void ExecuteRpc(PhotonView view, string methodName, object[] args)
	{
		if (view == null) return;
		PhotonMessageInfo info = new PhotonMessageInfo(LocalPlayer, Environment.TickCount, view);
		int receivers = 0, found = 0;
		// The game gives each network script of an object its own view (observing that script): such a view takes that script's RPCs.
		IEnumerable<MonoBehaviour> scripts = view.GetComponents<PhotonView>().Length > 1 && view.ObservedComponents != null && view.ObservedComponents.Count > 0
			? view.ObservedComponents.OfType<MonoBehaviour>() : view.GetComponents<MonoBehaviour>();
		foreach (MonoBehaviour mb in scripts)
		{
			if (mb == null) continue;
			foreach (MethodInfo m in RpcMethods(mb.GetType()))
			{
				if (m.Name != methodName) continue;
				found++;
				ParameterInfo[] ps = m.GetParameters();
				object[] call = null;
				if (ps.Length == args.Length)
				{
					call = new object[ps.Length];
					if (!Fit(ps, args, call)) call = null;
				}
				else if (ps.Length == args.Length + 1 && ps[args.Length].ParameterType == typeof(PhotonMessageInfo))
				{
					call = new object[ps.Length];
					if (Fit(ps, args, call)) call[args.Length] = info; else call = null;
				}
				if (call == null && ps.Length == 1 && ps[0].ParameterType.IsArray && args.All(x => x == null || ps[0].ParameterType.GetElementType().IsInstanceOfType(x)))
				{
					Array all = Array.CreateInstance(ps[0].ParameterType.GetElementType(), args.Length);
					Array.Copy(args, all, args.Length);
					call = new object[] { all };
				}
				if (call == null) continue;
				receivers++;
				object r;
				try { r = m.Invoke(mb, call); }
				catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
				if (r is IEnumerator) mb.StartCoroutine((IEnumerator)r);
				break;
			}
		}
		if (receivers == 1) return;
		string types = string.Empty;
		foreach (object a in args) types += (types.Length > 0 ? ", " : "") + (a == null ? "null" : a.GetType().Name);
		if (receivers > 1) Debug.LogError("PhotonView with ID " + view.viewID + " has " + receivers + " methods \"" + methodName + "\" that takes " + args.Length + " argument(s): " + types + ". Should be just one?");
		else if (found == 0) Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" marked with the [PunRPC](C#) or @PunRPC(JS) property! Args: " + types);
		else Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" that takes " + args.Length + " argument(s): " + types);
	}
}
