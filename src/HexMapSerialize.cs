/*
 * Captures the map layout in parallel arrays that FullSerializer can store: big hexes, border
 * hexes, towns and mini hexes. In each group, entry n of every array describes the same object.
 * Serialize reads the live lists from GameFlowMC and GameLogic, and Deserialize hands the filled
 * object to SerializeGO, which recreates the objects in the same order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

using GridEditor;
using FullInspector;


public class HexMapSerialize {
	public string[] m_BigHexArray;
	public bool[] m_BigHexIsOceanArray;
	public Vector3[] m_BigHexPosArray;
	public float[] m_BigHexRotArray;
	public int[][] m_CloudRevealArray;
	public int[][] m_DarkCloudArray;
	public int[][] m_HexLandRevealArray;
	public string[] m_MiniHexArray;
	public object[][] m_MiniHexInstArray;
	public string[] m_MiniHexStateDataArray;
	public Vector3[] m_BorderHexPosArray;
	public float[] m_BorderHexRotArray;

	public object[][] m_TownInstArray;
	public string[] m_TownStateDataArray;

	/// <summary>
	/// With _serialzeGameData false, only the layout is kept: enemy, camp, poison, fire, volcano
	/// and encounter mini hexes are skipped, and state strings are left empty.
	/// </summary>
	public void Serialize(bool _serialzeGameData) {
		m_BigHexArray = new string[GameFlowMC.Instance.m_HexInfos.Count];
		m_BigHexIsOceanArray = new bool[GameFlowMC.Instance.m_HexInfos.Count];
		m_BigHexPosArray = new Vector3[GameFlowMC.Instance.m_HexInfos.Count];
		m_BigHexRotArray = new float[GameFlowMC.Instance.m_HexInfos.Count];
		m_HexLandRevealArray = new int[GameFlowMC.Instance.m_HexInfos.Count][];
		m_CloudRevealArray = new int[GameFlowMC.Instance.m_HexInfos.Count][];
		m_DarkCloudArray = new int[GameFlowMC.Instance.m_HexInfos.Count][];
		m_BorderHexPosArray = new Vector3[GameFlowMC.Instance.m_BorderHexInfos.Count];
		m_BorderHexRotArray = new float[GameFlowMC.Instance.m_BorderHexInfos.Count];

		int idx = 0;
		foreach (var hi in GameFlowMC.Instance.m_HexInfos) {
			// Stripping the "(Clone)" suffix leaves the prefab name that loading passes to
			// PhotonNetwork instantiation.
			m_BigHexArray[idx] = hi.name.Replace("(Clone)", string.Empty);
			m_BigHexIsOceanArray[idx] = FTK_realmDB.Get(hi.m_Realm).m_IsOcean;
			m_BigHexPosArray[idx] = hi.transform.position;
			m_BigHexRotArray[idx] = hi.transform.rotation.eulerAngles.y;
			m_HexLandRevealArray[idx] = hi.GetHexLandRevealArray();
			m_CloudRevealArray[idx] = hi.GetCloudRevealArray();
			m_DarkCloudArray[idx++] = hi.GetDarkCloudArray();
		}
		idx = 0;
		foreach (var hi in GameFlowMC.Instance.m_BorderHexInfos) {
			m_BorderHexPosArray[idx] = hi.transform.position;
			m_BorderHexRotArray[idx++] = hi.transform.rotation.eulerAngles.y;
		}
		// The first pass only counts entries to size the arrays. It must skip the same types as
		// the fill loop below, or slots would stay unfilled.
		int pois = 0;
		int towns = 0;
		foreach (MiniHexInfo.MiniHexType hexType in GameLogic.Instance.m_MiniHexList.Keys) {

			if (!_serialzeGameData) {
				switch (hexType) {
				case MiniHexInfo.MiniHexType.Enemy:
				case MiniHexInfo.MiniHexType.EnemyCamp:

				case MiniHexInfo.MiniHexType.Poison:
				case MiniHexInfo.MiniHexType.Fire:
				case MiniHexInfo.MiniHexType.Volcano:
				case MiniHexInfo.MiniHexType.MiniEncounter:
					continue;
				}
			}

			List<MiniHexInfo> POIList = GameLogic.Instance.GetPOIList(hexType);
			if (hexType == MiniHexInfo.MiniHexType.Town) {
				towns += POIList.Count;
			} else {
				pois += POIList.Count;
			}
		}
		m_TownInstArray = new object[towns][];
		m_TownStateDataArray = new string[towns];

		// Serialize Towns
		idx = 0;
		// Towns are taken from hex infos with a town ID, not from the town list counted above, so
		// the two counts must agree. Loading reads the entries back by walking m_HexInfos the same
		// way.
		foreach (var hi in GameFlowMC.Instance.m_HexInfos) {
			if (hi.m_TownID != FTK_townStats.ID.None) {
				m_TownInstArray[idx] = hi.m_TownHexLand.m_POI.GetInstantiationData();

				if (_serialzeGameData) {
					m_TownStateDataArray[idx] = hi.m_TownHexLand.m_POI.StateDataSerialize(true);
				} else {
					m_TownStateDataArray[idx] = string.Empty;
				}
				idx++;
			}
		}
		m_MiniHexArray = new string[pois];
		m_MiniHexInstArray = new object[pois][];
		m_MiniHexStateDataArray = new string[pois];
		int arrayIndex = 0;
		foreach (var hexType in GameLogic.Instance.m_MiniHexList.Keys) {
			if (hexType == MiniHexInfo.MiniHexType.Town) {
				continue;
			}

			if (!_serialzeGameData) {
				switch (hexType) {
				case MiniHexInfo.MiniHexType.Enemy:
				case MiniHexInfo.MiniHexType.EnemyCamp:

				case MiniHexInfo.MiniHexType.Poison:
				case MiniHexInfo.MiniHexType.Fire:
				case MiniHexInfo.MiniHexType.Volcano:
				case MiniHexInfo.MiniHexType.MiniEncounter:
					continue;
				}
			}

			List<MiniHexInfo> POIList = GameLogic.Instance.GetPOIList(hexType);
			if (POIList == null) {
				// We currently don't have such a list
				continue;
			}
			// arrayIndex keeps running across types, so the entries are grouped by type in
			// m_MiniHexList key order.
			foreach (var hi in POIList) {
				m_MiniHexInstArray[arrayIndex] = hi.GetInstantiationData();
				if (_serialzeGameData) {
					m_MiniHexStateDataArray[arrayIndex] = hi.StateDataSerialize(true);
				} else {
					m_MiniHexStateDataArray[arrayIndex] = string.Empty;
				}
				m_MiniHexArray[arrayIndex] = hi.name.Replace("(Clone)", string.Empty);
				arrayIndex++;
			}
		}
	}

	/// <summary>
	/// Writes the map alone as uncompressed text, by default without game data.
	/// </summary>
	public static void Save(string _filename, bool _isSerializeGameData = false) {
		var hms = new HexMapSerialize();
		hms.Serialize(_isSerializeGameData);
		string serializedContent = SerializationHelpers.SerializeToContent<HexMapSerialize, FullSerializerSerializer>(hms);
		File.WriteAllText(_filename, serializedContent);
	}

	public void Deserialize(System.Action _onFinished) {
		SerializeGO.Instance.Deserialize(this, _onFinished);
	}
}
