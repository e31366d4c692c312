// Stand-in for Steamworks.NET (SteamAPI and the Steam interfaces the game calls) as on a machine where Steam is not running:
// nothing initialises, calls answer false / invalid handles / empty results, nothing is owned, no callback ever fires.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
	public static class SteamAPI
	{
		public static bool Init() { return false; }
		public static void RunCallbacks() { }
		public static void Shutdown() { }
	}

	public static class SteamUtils
	{
		public static AppId_t GetAppID() { return AppId_t.Invalid; }
	}

	public static class SteamUser
	{
		public static CSteamID GetSteamID() { return CSteamID.Nil; }

		public static HAuthTicket GetAuthSessionTicket(byte[] pTicket, int cbMaxTicket, out uint pcbTicket)
		{
			pcbTicket = 0;
			return HAuthTicket.Invalid;
		}
	}

	public static class SteamApps
	{
		public static bool BIsDlcInstalled(AppId_t appID) { return false; }
		public static void InstallDLC(AppId_t nAppID) { }
	}

	public static class SteamUserStats
	{
		public static bool RequestCurrentStats() { return false; }
		public static bool StoreStats() { return false; }
		public static uint GetNumAchievements() { return 0; }
		public static string GetAchievementName(uint iAchievement) { return string.Empty; }
		public static bool GetAchievement(string pchName, out bool pbAchieved) { pbAchieved = false; return false; }
		public static bool SetAchievement(string pchName) { return false; }
		public static bool ClearAchievement(string pchName) { return false; }
		public static bool GetStat(string pchName, out int pData) { pData = 0; return false; }
		public static bool SetStat(string pchName, int nData) { return false; }
	}

	public static class SteamMatchmaking
	{
		public static SteamAPICall_t CreateLobby(ELobbyType eLobbyType, int cMaxMembers) { return SteamAPICall_t.Invalid; }
		public static SteamAPICall_t JoinLobby(CSteamID steamIDLobby) { return SteamAPICall_t.Invalid; }
		public static void LeaveLobby(CSteamID steamIDLobby) { }
		public static bool SetLobbyData(CSteamID steamIDLobby, string pchKey, string pchValue) { return false; }
		public static string GetLobbyData(CSteamID steamIDLobby, string pchKey) { return string.Empty; }
	}

	public static class SteamUGC
	{
		public static UGCQueryHandle_t CreateQueryUserUGCRequest(AccountID_t unAccountID, EUserUGCList eListType, EUGCMatchingUGCType eMatchingUGCType,
			EUserUGCListSortOrder eSortOrder, AppId_t nCreatorAppID, AppId_t nConsumerAppID, uint unPage)
		{
			return UGCQueryHandle_t.Invalid;
		}
		public static SteamAPICall_t SendQueryUGCRequest(UGCQueryHandle_t handle) { return SteamAPICall_t.Invalid; }
		public static bool GetQueryUGCResult(UGCQueryHandle_t handle, uint index, out SteamUGCDetails_t pDetails)
		{
			pDetails = new SteamUGCDetails_t();
			return false;
		}

		public static SteamAPICall_t CreateItem(AppId_t nConsumerAppId, EWorkshopFileType eFileType) { return SteamAPICall_t.Invalid; }
		public static UGCUpdateHandle_t StartItemUpdate(AppId_t nConsumerAppId, PublishedFileId_t nPublishedFileID) { return UGCUpdateHandle_t.Invalid; }
		public static bool SetItemTitle(UGCUpdateHandle_t handle, string pchTitle) { return false; }
		public static bool SetItemDescription(UGCUpdateHandle_t handle, string pchDescription) { return false; }
		public static bool SetItemUpdateLanguage(UGCUpdateHandle_t handle, string pchLanguage) { return false; }
		// The game passes its own visibility enum (same values as ERemoteStoragePublishedFileVisibility).
		public static bool SetItemVisibility(UGCUpdateHandle_t handle, Enum eVisibility) { return false; }
		public static bool SetItemTags(UGCUpdateHandle_t updateHandle, IList<string> pTags) { return false; }
		public static bool SetItemContent(UGCUpdateHandle_t handle, string pszContentFolder) { return false; }
		public static bool SetItemPreview(UGCUpdateHandle_t handle, string pszPreviewFile) { return false; }
		public static bool AddItemPreviewFile(UGCUpdateHandle_t handle, string pszPreviewFile, EItemPreviewType type) { return false; }
		public static bool UpdateItemPreviewFile(UGCUpdateHandle_t handle, uint index, string pszPreviewFile) { return false; }
		public static SteamAPICall_t SubmitItemUpdate(UGCUpdateHandle_t handle, string pchChangeNote) { return SteamAPICall_t.Invalid; }
	}
}

// Stand-in for Steamworks.NET's SteamManager script: Steam never initialises here, so Initialized stays false.
public class SteamManager : MonoBehaviour
{
	static SteamManager s_Instance;
	bool m_bInitialized;

	public static bool Initialized { get { return s_Instance != null && s_Instance.m_bInitialized; } }

	void Awake()
	{
		if (s_Instance != null) { Destroy(gameObject); return; }
		s_Instance = this;
		m_bInitialized = Steamworks.SteamAPI.Init();
	}

	void OnDestroy()
	{
		if (s_Instance != this) return;
		s_Instance = null;
		if (m_bInitialized) Steamworks.SteamAPI.Shutdown();
	}
}
