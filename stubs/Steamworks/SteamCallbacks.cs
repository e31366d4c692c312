// Stand-in for Steamworks.NET (Callback<T>, CallResult<T> and the callback structs): what Steam answers is queued and handed out by
// SteamAPI.RunCallbacks (SteamManager calls it every frame), a callback to every Callback<T> of its type, a call's result to the
// CallResult<T> set on that call's handle (once).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
	internal static class SteamDispatch
	{
		static readonly List<object> s_Callbacks = new List<object>();
		static readonly Dictionary<ulong, object> s_CallResults = new Dictionary<ulong, object>();
		static readonly Queue<Action> s_Queue = new Queue<Action>();
		static ulong s_LastCall;

		static SteamDispatch() { UnityHost.Resetting += delegate { s_Callbacks.Clear(); s_CallResults.Clear(); s_Queue.Clear(); }; }

		internal static void Register(object cb, bool on) { if (on) s_Callbacks.Add(cb); else s_Callbacks.Remove(cb); }
		internal static void Await(ulong call, object cr, bool on) { if (on) s_CallResults[call] = cr; else s_CallResults.Remove(call); }

		// A callback, broadcast to the Callback<T>s of its type.
		internal static void Post<T>(T data) where T : struct
		{
			s_Queue.Enqueue(delegate { foreach (object cb in s_Callbacks.ToArray()) if (cb is Callback<T>) ((Callback<T>)cb).Dispatch(data); });
		}

		// An asynchronous call: its handle now, its result for the CallResult<T> set on it.
		internal static SteamAPICall_t Call<T>(T result) where T : struct
		{
			ulong call = ++s_LastCall;
			s_Queue.Enqueue(delegate
			{
				object cr;
				if (!s_CallResults.TryGetValue(call, out cr)) return;
				s_CallResults.Remove(call);
				((CallResult<T>)cr).Dispatch(result);
			});
			return new SteamAPICall_t(call);
		}

		internal static void Run()
		{
			for (int n = s_Queue.Count; n > 0 && s_Queue.Count > 0; n--) s_Queue.Dequeue()();
		}
	}

	public sealed class Callback<T> : IDisposable where T : struct
	{
		public delegate void DispatchDelegate(T param);

		DispatchDelegate m_Func;

		Callback(DispatchDelegate func) { m_Func = func; SteamDispatch.Register(this, true); }

		public static Callback<T> Create(DispatchDelegate func) { return new Callback<T>(func); }
		public void Dispose() { m_Func = null; SteamDispatch.Register(this, false); }
		internal void Dispatch(T data) { if (m_Func != null) m_Func(data); }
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
			if (m_hAPICall != SteamAPICall_t.Invalid) SteamDispatch.Await(m_hAPICall.m_SteamAPICall, this, false);
			m_hAPICall = hAPICall;
			if (hAPICall != SteamAPICall_t.Invalid) SteamDispatch.Await(hAPICall.m_SteamAPICall, this, true);
		}

		public void Dispose() { Set(SteamAPICall_t.Invalid); m_Func = null; }

		internal void Dispatch(T data)
		{
			m_hAPICall = SteamAPICall_t.Invalid;
			if (m_Func != null) m_Func(data, false);
		}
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
