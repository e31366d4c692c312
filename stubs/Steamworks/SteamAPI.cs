// Stand-in for Steamworks.NET (SteamAPI and the Steam interfaces the game calls) playing one signed-in Steam user on this machine:
// the user's name as persona name and a Steam id made from it; auth session tickets; the stats and achievements of the app's schema
// kept as set and stored to <FTK_HOME>/steam/stats.json by StoreStats; lobbies with their data; the workshop in SteamUGC.cs. Nothing is owned: no DLC is installed. Answers that Steam gives later come through
// RunCallbacks. Stand-in-only: SteamAPI.Running, true; false plays a machine where Steam is not running (nothing initialises,
// calls answer false / invalid handles / empty results).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Steamworks
{
	public static class SteamAPI
	{
		public static bool Running = true;
		internal static bool Initialized;

		static SteamAPI() { UnityHost.Resetting += delegate { Initialized = false; }; }

		// Steam's own files for this user: stats, workshop items.
		internal static string Folder(string name)
		{
			string f = Path.Combine(Application.persistentDataPath, "steam", name);
			Directory.CreateDirectory(f);
			return f;
		}

		public static bool Init() { Initialized = Running; return Initialized; }
		public static void RunCallbacks() { if (Initialized) SteamDispatch.Run(); }
		public static void Shutdown() { Initialized = false; }
	}

	public static class SteamUtils
	{
		// The app the stand-in runs: For The King's store id.
		public static AppId_t GetAppID() { return SteamAPI.Initialized ? new AppId_t(527230) : AppId_t.Invalid; }
	}

	public static class SteamFriends
	{
		public static string GetPersonaName()
		{
			string name = Environment.UserName;
			return string.IsNullOrEmpty(name) ? "Player" : name;
		}
	}

	public static class SteamUser
	{
		static readonly Dictionary<uint, string> s_Tickets = new Dictionary<uint, string>();
		static readonly System.Random s_Random = new System.Random();

		static SteamUser() { UnityHost.Resetting += delegate { s_Tickets.Clear(); }; }

		// An individual account in the public universe (76561197960265728 + account id); the account id is the persona name's FNV-1a hash.
		public static CSteamID GetSteamID()
		{
			if (!SteamAPI.Initialized) return CSteamID.Nil;
			uint h = 2166136261;
			foreach (char c in SteamFriends.GetPersonaName()) h = (h ^ c) * 16777619;
			return new CSteamID(76561197960265728UL + (h | 1));
		}

		// A ticket: the Steam id and 8 random bytes; answered by GetAuthSessionTicketResponse_t.
		public static HAuthTicket GetAuthSessionTicket(byte[] pTicket, int cbMaxTicket, out uint pcbTicket)
		{
			pcbTicket = 0;
			if (!SteamAPI.Initialized || cbMaxTicket < 16) return HAuthTicket.Invalid;
			byte[] ticket = new byte[16];
			BitConverter.GetBytes(GetSteamID().m_SteamID).CopyTo(ticket, 0);
			s_Random.NextBytes(new Span<byte>(ticket, 8, 8));
			ticket.CopyTo(pTicket, 0);
			pcbTicket = (uint)ticket.Length;
			HAuthTicket handle = new HAuthTicket((uint)s_Tickets.Count + 1);
			s_Tickets[handle.m_HAuthTicket] = Convert.ToHexString(ticket);
			SteamDispatch.Post(new GetAuthSessionTicketResponse_t { m_hAuthTicket = handle, m_eResult = EResult.k_EResultOK });
			return handle;
		}

		// For a web service checking a ticket (as Steam's web API does): the Steam id of a ticket that this user was given, else 0.
		internal static ulong TicketOwner(string hex)
		{
			return s_Tickets.ContainsValue((hex ?? string.Empty).ToUpperInvariant()) ? BitConverter.ToUInt64(Convert.FromHexString(hex), 0) : 0;
		}
	}

	public static class SteamApps
	{
		public static bool BIsDlcInstalled(AppId_t appID) { return false; }
		// Steam would open the DLC's store page; nothing is bought here, so no DlcInstalled_t comes.
		public static void InstallDLC(AppId_t nAppID) { }
	}

	// The app's stats and achievements are those its schema names (<FTK_HOME>/steam/schema.json, as Steam's client caches it).
	public static class SteamUserStats
	{
		class Kept { public Dictionary<string, int> stats = new Dictionary<string, int>(); public Dictionary<string, bool> achievements = new Dictionary<string, bool>(); }
		class Schema { public List<string> stats = new List<string>(), achievements = new List<string>(); }

		static Kept s_Kept, s_Stored;
		static Schema s_Schema;

		static SteamUserStats() { UnityHost.Resetting += delegate { s_Kept = s_Stored = null; s_Schema = null; }; }

		static string FileOf(string file) { return Path.Combine(SteamAPI.Folder(""), file); }
		static ulong Game { get { return (ulong)new CGameID(SteamUtils.GetAppID()); } }
		static T Read<T>(string file) where T : new() { return File.Exists(FileOf(file)) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(FileOf(file))) : new T(); }

		public static bool RequestCurrentStats()
		{
			if (!SteamAPI.Initialized) return false;
			s_Schema = Read<Schema>("schema.json");
			s_Stored = Read<Kept>("stats.json");
			s_Kept = Read<Kept>("stats.json");
			SteamDispatch.Post(new UserStatsReceived_t { m_nGameID = Game, m_eResult = s_Schema.achievements.Count + s_Schema.stats.Count > 0 ? EResult.k_EResultOK : EResult.k_EResultFail });
			return true;
		}

		// Writes what was set; each achievement newly achieved is told by UserAchievementStored_t.
		public static bool StoreStats()
		{
			if (!SteamAPI.Initialized || s_Kept == null) return false;
			bool was;
			foreach (KeyValuePair<string, bool> a in s_Kept.achievements)
				if (a.Value && !(s_Stored.achievements.TryGetValue(a.Key, out was) && was))
					SteamDispatch.Post(new UserAchievementStored_t { m_nGameID = Game, m_rgchAchievementName = a.Key });
			File.WriteAllText(FileOf("stats.json"), JsonConvert.SerializeObject(s_Kept, Formatting.Indented));
			s_Stored = Read<Kept>("stats.json");
			SteamDispatch.Post(new UserStatsStored_t { m_nGameID = Game, m_eResult = EResult.k_EResultOK });
			return true;
		}

		static bool Achievement(string name, bool? set, out bool achieved)
		{
			achieved = false;
			if (!SteamAPI.Initialized || s_Kept == null || !s_Schema.achievements.Contains(name)) return false;
			if (set.HasValue) s_Kept.achievements[name] = set.Value;
			s_Kept.achievements.TryGetValue(name, out achieved);
			return true;
		}

		public static uint GetNumAchievements() { return s_Schema == null ? 0 : (uint)s_Schema.achievements.Count; }
		public static string GetAchievementName(uint iAchievement) { return iAchievement < GetNumAchievements() ? s_Schema.achievements[(int)iAchievement] : string.Empty; }
		public static bool GetAchievement(string pchName, out bool pbAchieved) { return Achievement(pchName, null, out pbAchieved); }
		public static bool SetAchievement(string pchName) { bool a; return Achievement(pchName, true, out a); }
		public static bool ClearAchievement(string pchName) { bool a; return Achievement(pchName, false, out a); }

		public static bool GetStat(string pchName, out int pData)
		{
			pData = 0;
			if (!SteamAPI.Initialized || s_Kept == null || !s_Schema.stats.Contains(pchName)) return false;
			s_Kept.stats.TryGetValue(pchName, out pData);
			return true;
		}

		public static bool SetStat(string pchName, int nData)
		{
			if (!SteamAPI.Initialized || s_Kept == null || !s_Schema.stats.Contains(pchName)) return false;
			s_Kept.stats[pchName] = nData;
			return true;
		}
	}

	// Lobbies of this machine's Steam: made, their data kept, entered.
	public static class SteamMatchmaking
	{
		static readonly Dictionary<ulong, Dictionary<string, string>> s_Lobbies = new Dictionary<ulong, Dictionary<string, string>>();

		static SteamMatchmaking() { UnityHost.Resetting += delegate { s_Lobbies.Clear(); }; }

		// A lobby id: a chat-room-instance id in the public universe.
		public static SteamAPICall_t CreateLobby(ELobbyType eLobbyType, int cMaxMembers)
		{
			if (!SteamAPI.Initialized) return SteamAPICall_t.Invalid;
			ulong id = 109775240917319680UL + (ulong)s_Lobbies.Count + 1;
			s_Lobbies[id] = new Dictionary<string, string>();
			LobbyCreated_t created = new LobbyCreated_t { m_eResult = EResult.k_EResultOK, m_ulSteamIDLobby = id };
			SteamDispatch.Post(created);
			SteamDispatch.Post(new LobbyEnter_t { m_ulSteamIDLobby = id });
			return SteamDispatch.Call(created);
		}

		public static SteamAPICall_t JoinLobby(CSteamID steamIDLobby)
		{
			if (!SteamAPI.Initialized || !s_Lobbies.ContainsKey(steamIDLobby.m_SteamID)) return SteamAPICall_t.Invalid;
			LobbyEnter_t enter = new LobbyEnter_t { m_ulSteamIDLobby = steamIDLobby.m_SteamID };
			SteamDispatch.Post(enter);
			return SteamDispatch.Call(enter);
		}

		public static void LeaveLobby(CSteamID steamIDLobby) { s_Lobbies.Remove(steamIDLobby.m_SteamID); }

		public static bool SetLobbyData(CSteamID steamIDLobby, string pchKey, string pchValue)
		{
			Dictionary<string, string> data;
			if (!s_Lobbies.TryGetValue(steamIDLobby.m_SteamID, out data)) return false;
			data[pchKey] = pchValue;
			return true;
		}

		public static string GetLobbyData(CSteamID steamIDLobby, string pchKey)
		{
			Dictionary<string, string> data;
			string v;
			return s_Lobbies.TryGetValue(steamIDLobby.m_SteamID, out data) && data.TryGetValue(pchKey, out v) ? v : string.Empty;
		}
	}
}

// Stand-in for Steamworks.NET's SteamManager script: initialises Steam on Awake, kept across scene loads, runs the callbacks every frame.
public class SteamManager : MonoBehaviour
{
	static SteamManager s_Instance;
	bool m_bInitialized;

	public static bool Initialized { get { return s_Instance != null && s_Instance.m_bInitialized; } }

	void Awake()
	{
		if (s_Instance != null) { Destroy(gameObject); return; }
		s_Instance = this;
		DontDestroyOnLoad(gameObject);
		m_bInitialized = Steamworks.SteamAPI.Init();
	}

	void Update()
	{
		if (m_bInitialized) Steamworks.SteamAPI.RunCallbacks();
	}

	void OnDestroy()
	{
		if (s_Instance != this) return;
		s_Instance = null;
		if (m_bInitialized) Steamworks.SteamAPI.Shutdown();
	}
}
