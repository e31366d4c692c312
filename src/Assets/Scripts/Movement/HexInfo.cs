using System.Collections.Generic;
using GridEditor;
using UnityEngine;

// A big hex of the overworld: a piece of a realm made of small hexes (HexLand). Instantiated by the map generator
// (instantiation data: isLoad, hexland reveal states, cloud states, realm, dark cloud states), registered by PostAwake.
public class HexInfo : MonoBehaviour
{
	public enum InstantiationData
	{
		IsDeserializing,
		HexLandReveal,
		CloudReveal,
		Realm,
		DarkCloud,
	}

	public FTK_realm.ID m_Realm = FTK_realm.ID.None;
	public HexLand[] m_HexLands;
	public FTK_townStats.ID m_TownID = FTK_townStats.ID.None;
	public HexLand m_TownHexLand;
	public HexLand m_SpecialHexLand;
	public bool m_RotateOn = true;
	public bool m_RotateLimit;
	public bool m_IsBorder;
	public GameObject m_OceanVisual;
	public string m_TownPrefabName = "MMtown";

	[System.NonSerialized]
	public int m_Index = -1;
	[System.NonSerialized]
	public HexInfo[] m_Neighbors = new HexInfo[6];
	[System.NonSerialized]
	public int m_NeighborCount;
	[System.NonSerialized]
	public int m_WaterSize;
	[System.NonSerialized]
	public List<HexLand> m_WaterRealmLandHexes;

	private bool m_PostAwakeDone;
	private int[] m_LoadHexLandReveal;
	private int[] m_LoadCloudReveal;
	private int[] m_LoadDarkCloud;
	private GameObject m_RainFX;
	private GameObject m_StormFX;
	private GameObject m_ChaosRainFX;

	public string m_RealmTypeValue
	{
		get { return m_Realm.ToString(); }
	}

	void Awake()
	{
		if (m_HexLands == null || m_HexLands.Length == 0)
		{
			m_HexLands = GetComponentsInChildren<HexLand>(true);
		}
		PhotonView pv = GetComponent<PhotonView>();
		object[] data = pv != null ? pv.instantiationData : null;
		if (data != null)
		{
			if (data.Length > (int)InstantiationData.HexLandReveal)
				m_LoadHexLandReveal = data[(int)InstantiationData.HexLandReveal] as int[];
			if (data.Length > (int)InstantiationData.CloudReveal)
				m_LoadCloudReveal = data[(int)InstantiationData.CloudReveal] as int[];
			if (data.Length > (int)InstantiationData.Realm && data[(int)InstantiationData.Realm] is FTK_realm.ID)
			{
				FTK_realm.ID realm = (FTK_realm.ID)data[(int)InstantiationData.Realm];
				if (realm != FTK_realm.ID.None)
				{
					m_Realm = realm;
				}
			}
			if (data.Length > (int)InstantiationData.DarkCloud)
				m_LoadDarkCloud = data[(int)InstantiationData.DarkCloud] as int[];
		}
	}

	// Registers this big hex and its small hexes with the game's map lists.
	public void PostAwake()
	{
		if (m_PostAwakeDone)
		{
			return;
		}
		m_PostAwakeDone = true;

		if (m_IsBorder || m_Realm == FTK_realm.ID.None)
		{
			GameFlowMC.Instance.AddBorderHexInfo(this);
			return;
		}

		GameFlowMC.Instance.AddHexInfo(this);
		GameLogic gl = GameLogic.Instance;
		if (!gl.m_BigHexInRealm.ContainsKey(m_Realm))
		{
			gl.m_BigHexInRealm[m_Realm] = new List<HexInfo>();
		}
		gl.m_BigHexInRealm[m_Realm].Add(this);
		if (!gl.m_HexInRealm.ContainsKey(m_Realm))
		{
			gl.m_HexInRealm[m_Realm] = new List<HexLand>();
		}

		m_WaterRealmLandHexes = new List<HexLand>();
		for (int i = 0; i < m_HexLands.Length; ++i)
		{
			HexLand hl = m_HexLands[i];
			hl.m_ParentIndex = m_Index;
			hl.m_Index = i;
			hl.Initialize(this);
			switch (hl.m_Type)
			{
				case HexLand.Type.Land:
					gl.m_AllLandHexes.Add(hl);
					if (m_Realm == FTK_realm.ID.WaterRealm)
					{
						m_WaterRealmLandHexes.Add(hl);
					}
					break;
				case HexLand.Type.Sea:
					gl.m_AllWaterHexes.Add(hl);
					break;
				default:
					gl.m_AllNonWalkableHexes.Add(hl);
					break;
			}
			gl.m_HexInRealm[m_Realm].Add(hl);

			if (m_LoadHexLandReveal != null && i < m_LoadHexLandReveal.Length)
			{
				hl.m_IsRevealed = (m_LoadHexLandReveal[i] & 1) != 0;
				hl.m_IsDiscovered = (m_LoadHexLandReveal[i] & 2) != 0;
			}
		}
	}

	public MiniHexTown CreateTown(bool _isDeserializing, string _stateData)
	{
		HexLand hl = m_TownHexLand;
		if (hl == null)
		{
			foreach (HexLand h in m_HexLands)
			{
				if (h.m_Type == HexLand.Type.Land && !h.HasPOI())
				{
					hl = h;
					break;
				}
			}
			m_TownHexLand = hl;
		}
		if (hl == null)
		{
			Debug.LogError("CreateTown: no hex for town " + m_TownID + " in " + name);
			return null;
		}
		object[] data = new object[] { _isDeserializing, hl.m_ParentIndex, hl.m_Index, m_TownID };
		GameObject go = PhotonNetwork.InstantiateSceneObject(m_TownPrefabName, hl.transform.position, Quaternion.identity, 0, data);
		if (go == null)
		{
			return null;
		}
		MiniHexTown town = go.GetComponent<MiniHexTown>();
		town.RPCAllSelf("StateDataDeserialize", _stateData ?? string.Empty, true);
		return town;
	}

	public void CreateOceanVisual()
	{
		if (m_OceanVisual)
		{
			m_OceanVisual.SetActive(true);
		}
		foreach (HexLand hl in m_HexLands)
		{
			if (hl.m_Grass)
			{
				hl.m_Grass.SetActive(false);
			}
		}
	}

	// Gives every small hex its puffs of fog (the FTKHex cloud prefab) and sets them from the hex's reveal state or the loaded states.
	public void CollectClouds()
	{
		foreach (HexLand hl in m_HexLands)
		{
			if (hl.m_Clouds.Count == 0)
			{
				MiniCloud[] clouds = hl.GetComponentsInChildren<MiniCloud>(true);
				if (clouds.Length == 0)
				{
					GameObject cloudGO = FTKHex.Instance && FTKHex.Instance.m_Clouds
						? Instantiate(FTKHex.Instance.m_Clouds, hl.transform.position, Quaternion.identity)
						: new GameObject("MiniCloud");
					cloudGO.transform.position = hl.transform.position;
					cloudGO.transform.SetParent(hl.transform, true);
					clouds = cloudGO.GetComponentsInChildren<MiniCloud>(true);
					if (clouds.Length == 0)
					{
						clouds = new MiniCloud[] { cloudGO.AddComponent<MiniCloud>() };
					}
				}
				hl.m_Clouds.AddRange(clouds);
			}
		}

		int idx = 0;
		foreach (HexLand hl in m_HexLands)
		{
			foreach (MiniCloud cloud in hl.m_Clouds)
			{
				if (m_LoadCloudReveal != null && idx < m_LoadCloudReveal.Length)
				{
					cloud.m_IsUp = m_LoadCloudReveal[idx] != 0;
				}
				else
				{
					cloud.m_IsUp = !hl.m_IsRevealed;
				}
				if (m_LoadDarkCloud != null && idx < m_LoadDarkCloud.Length)
				{
					cloud.SetDark(m_LoadDarkCloud[idx] != 0);
				}
				cloud.SnapScale();
				idx++;
			}
			if (m_LoadCloudReveal != null && hl.m_Clouds.Count > 0)
			{
				hl.CheckCloud();
			}
		}
		m_LoadCloudReveal = null;
		m_LoadDarkCloud = null;
	}

	public int[] GetHexLandRevealArray()
	{
		int[] ret = new int[m_HexLands.Length];
		for (int i = 0; i < m_HexLands.Length; ++i)
		{
			ret[i] = (m_HexLands[i].m_IsRevealed ? 1 : 0) | (m_HexLands[i].m_IsDiscovered ? 2 : 0);
		}
		return ret;
	}

	public int[] GetCloudRevealArray()
	{
		List<int> ret = new List<int>();
		foreach (HexLand hl in m_HexLands)
		{
			foreach (MiniCloud cloud in hl.m_Clouds)
			{
				ret.Add(cloud.m_IsUp ? 1 : 0);
			}
		}
		return ret.ToArray();
	}

	public int[] GetDarkCloudArray()
	{
		List<int> ret = new List<int>();
		foreach (HexLand hl in m_HexLands)
		{
			foreach (MiniCloud cloud in hl.m_Clouds)
			{
				ret.Add(cloud.m_IsDark ? 1 : 0);
			}
		}
		return ret.ToArray();
	}

	public void ScaleDownDarkClouds()
	{
		foreach (HexLand hl in m_HexLands)
		{
			bool changed = false;
			foreach (MiniCloud cloud in hl.m_Clouds)
			{
				if (cloud.m_IsDark)
				{
					cloud.SetDark(false);
					cloud.ScaleCloudDown();
					changed = true;
				}
			}
			if (changed)
			{
				hl.CheckCloud();
			}
		}
	}

	public void EnableRain(bool _on)
	{
		GameObject prefab = _on && m_RainFX == null && FTKHex.Instance ? FTKHex.Instance.GetRainPrefab(m_Realm) : null;
		m_RainFX = ToggleFX(m_RainFX, prefab, _on);
	}

	public void EnableStorm(bool _on)
	{
		GameObject prefab = _on && m_StormFX == null && FTKHex.Instance ? FTKHex.Instance.GetStormPrefab(m_Realm) : null;
		m_StormFX = ToggleFX(m_StormFX, prefab, _on);
	}

	public void EnableChaosRain(bool _on)
	{
		m_ChaosRainFX = ToggleFX(m_ChaosRainFX, FTKHex.Instance ? FTKHex.Instance.m_ChaosRainFX : null, _on);
	}

	GameObject ToggleFX(GameObject _fx, GameObject _prefab, bool _on)
	{
		if (_fx == null && _on && _prefab != null)
		{
			_fx = Instantiate(_prefab, transform.position, Quaternion.identity);
			_fx.transform.SetParent(transform, true);
		}
		if (_fx != null)
		{
			_fx.SetActive(_on);
		}
		return _fx;
	}
}
