// Stand-in for Photon PUN (its enums): connection state, disconnect causes, RPC targets, cloud regions, lobby and auth types.
public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting, InitializingApplication }

public enum DisconnectCause
{
	ExceptionOnConnect = 1023, Exception = 1026, InvalidRegion = 32756, MaxCcuReached = 32757, InvalidAuthentication = 32767
}

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

public enum CloudRegionCode { eu = 0, us = 1, asia = 2, jp = 3, none = 4, au = 5, usw = 6, sa = 7, cae = 8, kr = 9, @in = 10, ru = 11, rue = 12, cn = 13 }

public enum LobbyType : byte { Default = 0, SqlLobby = 2, AsyncRandomLobby = 3 }

public enum CustomAuthenticationType : byte { Custom = 0, Steam = 1, None = byte.MaxValue }
