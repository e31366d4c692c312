// Stand-in for Photon PUN (PhotonHandler, ServerSettings, AuthenticationValues, PhotonLagSimulationGui): the hidden "PhotonMono" object whose Update delivers the local server's answers, and the preferred region kept in PlayerPrefs.
using System;
using UnityEngine;

public class PhotonHandler : MonoBehaviour
{
	const string PlayerPrefsKey = "PUNCloudBestRegion";
	static PhotonHandler s_Instance;

	internal static void Ensure()
	{
		if (s_Instance != null) return;
		GameObject go = new GameObject("PhotonMono");
		go.hideFlags = HideFlags.HideInHierarchy;
		s_Instance = go.AddComponent<PhotonHandler>();
		DontDestroyOnLoad(go);
	}

	void Update()
	{
		PhotonNetwork.networkingPeer.DispatchIncoming();
	}

	public static CloudRegionCode BestRegionCodeInPreferences
	{
		get
		{
			CloudRegionCode code;
			string s = PlayerPrefs.GetString(PlayerPrefsKey, "");
			return !string.IsNullOrEmpty(s) && Enum.TryParse(s, true, out code) ? code : CloudRegionCode.none;
		}
		set
		{
			if (value == CloudRegionCode.none) PlayerPrefs.DeleteKey(PlayerPrefsKey);
			else PlayerPrefs.SetString(PlayerPrefsKey, value.ToString());
		}
	}
}

public class ServerSettings
{
	public static void ResetBestRegionCodeInPreferences()
	{
		PhotonHandler.BestRegionCodeInPreferences = CloudRegionCode.none;
	}
}

public class AuthenticationValues
{
	public CustomAuthenticationType AuthType = CustomAuthenticationType.None;
	public string AuthGetParameters = string.Empty;

	public void AddAuthParameter(string key, string value)
	{
		string ampersand = string.IsNullOrEmpty(AuthGetParameters) ? "" : "&";
		AuthGetParameters = string.Format("{0}{1}{2}={3}", AuthGetParameters, ampersand, Uri.EscapeDataString(key), Uri.EscapeDataString(value));
	}
}

// The lag-simulation window of PUN's demos; with no network there is nothing to delay.
public class PhotonLagSimulationGui : MonoBehaviour { }
