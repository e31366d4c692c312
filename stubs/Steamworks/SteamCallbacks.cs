// Stand-in for Steamworks.NET (Callback<T>, CallResult<T> and the callback structs): without Steam nothing is ever
// dispatched; a CallResult keeps the call handle it was given.
using System;

namespace Steamworks
{
	public sealed class Callback<T> : IDisposable where T : struct
	{
		public delegate void DispatchDelegate(T param);

		DispatchDelegate m_Func;

		Callback(DispatchDelegate func) { m_Func = func; }

		public static Callback<T> Create(DispatchDelegate func) { return new Callback<T>(func); }
		public void Dispose() { m_Func = null; }
	}

	public sealed class CallResult<T> : IDisposable where T : struct
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);

		APIDispatchDelegate m_Func;
		SteamAPICall_t m_hAPICall = SteamAPICall_t.Invalid;

		CallResult(APIDispatchDelegate func) { m_Func = func; }

		public static CallResult<T> Create(APIDispatchDelegate func = null) { return new CallResult<T>(func); }

		public SteamAPICall_t Handle { get { return m_hAPICall; } }

		public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
		{
			if (func != null) m_Func = func;
			m_hAPICall = hAPICall;
		}

		public void Dispose() { m_Func = null; m_hAPICall = SteamAPICall_t.Invalid; }
	}

	public struct LobbyCreated_t { public EResult m_eResult; public ulong m_ulSteamIDLobby; }
	public struct LobbyEnter_t { public ulong m_ulSteamIDLobby; }
	public struct GameLobbyJoinRequested_t { public CSteamID m_steamIDLobby; public CSteamID m_steamIDFriend; }
	public struct UserStatsReceived_t { public ulong m_nGameID; public EResult m_eResult; }
	public struct UserStatsStored_t { public ulong m_nGameID; public EResult m_eResult; }
	public struct UserAchievementStored_t { public ulong m_nGameID; public string m_rgchAchievementName; public uint m_nCurProgress; public uint m_nMaxProgress; }
	public struct GetAuthSessionTicketResponse_t { public HAuthTicket m_hAuthTicket; public EResult m_eResult; }
	public struct DlcInstalled_t { public AppId_t m_nAppID; }
	public struct CreateItemResult_t { public EResult m_eResult; public PublishedFileId_t m_nPublishedFileId; }
	public struct SubmitItemUpdateResult_t { public EResult m_eResult; }
	public struct SteamUGCQueryCompleted_t { public UGCQueryHandle_t m_handle; public EResult m_eResult; public uint m_unNumResultsReturned; }
	public struct SteamUGCDetails_t { public PublishedFileId_t m_nPublishedFileId; public EResult m_eResult; public string m_rgchTitle; public string m_rgchDescription; public string m_rgchTags; }
}
