// Stand-in for Photon PUN (RoomInfo, Room, RoomOptions, TypedLobby): a room of the in-process local server; the lobby sees a copy with the lobby-listed properties.
using System.Collections.Generic;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class RoomInfo
{
	internal string nameField;
	internal byte maxPlayersField;
	internal bool openField = true;
	internal bool visibleField = true;
	internal int playerCountField;
	internal Hashtable customPropertiesField = new Hashtable();

	internal RoomInfo(string roomName) { nameField = roomName; }

	public string Name { get { return nameField; } }
	public int PlayerCount { get { return playerCountField; } }
	public byte MaxPlayers { get { return maxPlayersField; } }
	public bool IsOpen { get { return openField; } }
	public bool IsVisible { get { return visibleField; } }
	public Hashtable CustomProperties { get { return customPropertiesField; } }

	public override string ToString() { return string.Format("Room: '{0}' {1},{2} {4}/{3} players.", nameField, visibleField ? "visible" : "hidden", openField ? "open" : "closed", maxPlayersField, playerCountField); }
}

public class Room : RoomInfo
{
	internal readonly List<PhotonPlayer> m_Players = new List<PhotonPlayer>();
	internal int m_MasterClientId = -1;
	internal int m_NextActorNr = 1;
	internal bool m_AutoCleanUp;
	internal string[] m_PropsListedInLobby;

	internal Room(string roomName, RoomOptions options) : base(roomName)
	{
		maxPlayersField = options.MaxPlayers;
		openField = options.IsOpen;
		visibleField = options.IsVisible;
		m_AutoCleanUp = options.CleanupCacheOnLeave;
		m_PropsListedInLobby = options.CustomRoomPropertiesForLobby ?? new string[0];
		if (options.CustomRoomProperties != null)
			foreach (KeyValuePair<object, object> kv in options.CustomRoomProperties) customPropertiesField[kv.Key] = kv.Value;
	}

	public bool open { get { return openField; } set { openField = value; } }
	public bool visible { get { return visibleField; } set { visibleField = value; } }

	internal bool IsFull { get { return maxPlayersField > 0 && m_Players.Count >= maxPlayersField; } }

	internal void Add(PhotonPlayer p)
	{
		m_Players.Add(p);
		if (m_MasterClientId < 0) m_MasterClientId = p.ID;
		playerCountField = m_Players.Count;
	}

	internal void Remove(PhotonPlayer p)
	{
		m_Players.Remove(p);
		playerCountField = m_Players.Count;
		if (m_MasterClientId == p.ID) m_MasterClientId = m_Players.Count > 0 ? m_Players[0].ID : -1;
	}

	internal RoomInfo LobbyCopy()
	{
		RoomInfo ri = new RoomInfo(nameField);
		ri.maxPlayersField = maxPlayersField;
		ri.openField = openField;
		ri.visibleField = visibleField;
		ri.playerCountField = playerCountField;
		foreach (string key in m_PropsListedInLobby)
			if (customPropertiesField.ContainsKey(key)) ri.customPropertiesField[key] = customPropertiesField[key];
		return ri;
	}
}

public class RoomOptions
{
	bool isVisibleField = true;
	bool isOpenField = true;

	public byte MaxPlayers;
	public bool CleanupCacheOnLeave = true;
	public Hashtable CustomRoomProperties;
	public string[] CustomRoomPropertiesForLobby = new string[0];

	public bool IsVisible { get { return isVisibleField; } set { isVisibleField = value; } }
	public bool IsOpen { get { return isOpenField; } set { isOpenField = value; } }
	public bool isVisible { get { return isVisibleField; } set { isVisibleField = value; } }
	public bool isOpen { get { return isOpenField; } set { isOpenField = value; } }
	public int maxPlayers { get { return MaxPlayers; } set { MaxPlayers = (byte)value; } }
}

public class TypedLobby
{
	public string Name = string.Empty;
	public LobbyType Type = LobbyType.Default;
}
