// Stand-in for Wwise (AkGameObj, AkAudioListener, AkBankManager): the components keep their settings; banks are a loaded set.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AkGameObj : MonoBehaviour
{
	public bool isEnvironmentAware;
}

public class AkAudioListener : MonoBehaviour
{
}

public static class AkBankManager
{
	static readonly Dictionary<string, int> s_Banks = new Dictionary<string, int>();

	public static void LoadBank(string name, bool decodeBank, bool saveDecodedBank)
	{
		AkSoundEngine.Hook();
		int n;
		s_Banks.TryGetValue(name, out n);
		s_Banks[name] = n + 1;
	}

	public static void UnloadBank(string name)
	{
		int n;
		if (!s_Banks.TryGetValue(name, out n)) return;
		if (n <= 1) s_Banks.Remove(name);
		else s_Banks[name] = n - 1;
	}

	// Stand-in only: the banks loaded now.
	public static IEnumerable<string> LoadedBanks { get { return s_Banks.Keys; } }
	public static bool IsLoaded(string name) { return s_Banks.ContainsKey(name); }

	internal static void Clear() { s_Banks.Clear(); }
}
