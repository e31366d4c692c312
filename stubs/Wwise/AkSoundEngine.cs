// Stand-in for Wwise (AkSoundEngine): no sound; keeps the posted events, RTPC values, states and per-object switches,
// with stand-in-only read access for the start and tests. Ids are Wwise short ids (FNV-1 32-bit of the lower-cased name).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public enum AKRESULT { AK_NotImplemented = 0, AK_Success = 1, AK_Fail = 2 }

// Stand-in only: one PostEvent call. eventName is null when the game posted by id.
public sealed class AkPostedEvent
{
	public uint playingId;
	public uint eventId;
	public string eventName;
	public GameObject gameObject;
	public int frame;

	public override string ToString() { return (eventName ?? eventId.ToString()) + (gameObject != null ? " on " + gameObject.name : ""); }
}

public static class AkSoundEngine
{
	const int LogLimit = 10000;

	static readonly List<AkPostedEvent> s_Posted = new List<AkPostedEvent>();
	static readonly Dictionary<string, float> s_RTPC = new Dictionary<string, float>();
	static readonly Dictionary<string, string> s_States = new Dictionary<string, string>();
	static readonly Dictionary<int, Dictionary<uint, uint>> s_Switches = new Dictionary<int, Dictionary<uint, uint>>();
	static uint s_NextPlayingId;
	static bool s_Hooked;

	public static uint GetIDFromString(string name)
	{
		uint h = 2166136261;
		foreach (byte b in Encoding.UTF8.GetBytes(name.ToLowerInvariant())) h = (h * 16777619) ^ b;
		return h;
	}

	public static uint PostEvent(string eventName, GameObject gameObject) { return Post(GetIDFromString(eventName), eventName, gameObject); }
	public static uint PostEvent(uint eventId, GameObject gameObject) { return Post(eventId, null, gameObject); }

	public static AKRESULT SetRTPCValue(string name, float value) { Hook(); s_RTPC[name] = value; return AKRESULT.AK_Success; }

	public static AKRESULT SetState(string stateGroup, string state) { Hook(); s_States[stateGroup] = state; return AKRESULT.AK_Success; }

	public static AKRESULT SetSwitch(string switchGroup, string switchState, GameObject gameObject)
	{
		return SetSwitch(GetIDFromString(switchGroup), GetIDFromString(switchState), gameObject);
	}
	public static AKRESULT SetSwitch(uint switchGroup, uint switchState, GameObject gameObject)
	{
		Hook();
		int key = Key(gameObject);
		Dictionary<uint, uint> d;
		if (!s_Switches.TryGetValue(key, out d)) s_Switches[key] = d = new Dictionary<uint, uint>();
		d[switchGroup] = switchState;
		return AKRESULT.AK_Success;
	}

	public static AKRESULT GetSwitch(uint switchGroup, GameObject gameObject, out uint switchState)
	{
		Dictionary<uint, uint> d;
		if (s_Switches.TryGetValue(Key(gameObject), out d) && d.TryGetValue(switchGroup, out switchState)) return AKRESULT.AK_Success;
		switchState = 0;
		return AKRESULT.AK_Fail;
	}

	// Stand-in only: what the game has sent.
	public static IReadOnlyList<AkPostedEvent> PostedEvents { get { return s_Posted; } }
	public static IReadOnlyDictionary<string, float> RTPCValues { get { return s_RTPC; } }
	public static IReadOnlyDictionary<string, string> States { get { return s_States; } }
	public static bool TryGetRTPCValue(string name, out float value) { return s_RTPC.TryGetValue(name, out value); }
	public static string GetState(string stateGroup) { string s; return s_States.TryGetValue(stateGroup, out s) ? s : null; }

	// Stand-in only: forgets everything (UnityHost.Reset calls it).
	public static void Reset()
	{
		s_Posted.Clear(); s_RTPC.Clear(); s_States.Clear(); s_Switches.Clear();
		s_NextPlayingId = 0;
		AkBankManager.Clear();
	}

	static uint Post(uint eventId, string eventName, GameObject gameObject)
	{
		Hook();
		if (s_Posted.Count >= LogLimit) s_Posted.RemoveRange(0, LogLimit / 10);
		AkPostedEvent e = new AkPostedEvent { playingId = ++s_NextPlayingId, eventId = eventId, eventName = eventName, gameObject = gameObject, frame = Time.frameCount };
		s_Posted.Add(e);
		return e.playingId;
	}

	static int Key(GameObject gameObject) { return (object)gameObject == null ? 0 : gameObject.GetInstanceID(); }

	internal static void Hook()
	{
		if (s_Hooked) return;
		s_Hooked = true;
		UnityHost.Resetting += Reset;
	}
}
