/*
 * Unity component that rebuilds a loaded map over Photon in coroutines; it also drops quest
 * markers and opens the bug form. LoadCR creates big hexes, border hexes, the marker, towns and
 * mini hexes in that order, then marks the map ready and calls back. Hexes and towns pause in
 * batches until every unique client has answered the shared LoadCRSync wait. Mini hexes go out as
 * list RPCs that each wait for all other clients.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

using GridEditor;

public class SerializeGO : MonoBehaviour {
	public float m_YieldTime = 1.0f/30.0f; //Make the ideal yield time frame rate
	/// <summary>
	/// Number of hexes or towns created between client syncs.
	/// </summary>
	public int m_InstantiateBatch = 20;
	/// <summary>
	/// Threshold for the mini hex batch size estimate.
	/// </summary>
	public int m_OnlineResumeBatchSize = 20;
	/// <summary>
	/// Number of mini hexes resumed locally per frame.
	/// </summary>
	public int m_OnlineResumeBatchSize2 = 10;
	public bool m_ShowLog = true;
	public PhotonLagSimulationGui m_LagSim;


	private static SerializeGO gSerializeGO;

	[System.NonSerialized]
	public bool m_BugFormShowing;

	public void Awake() {
		m_LagSim = GetComponent<PhotonLagSimulationGui>();
		if (m_LagSim && !FTKVersion.Instance.m_IsDevelopment) {
			m_LagSim.enabled = false;
		}
	}

	/// <summary>
	/// Found lazily in the scene and cached.
	/// </summary>
	public static SerializeGO Instance {
		get {
			if (gSerializeGO == null) {
				gSerializeGO = FindObjectOfType<SerializeGO>();
			}
			return gSerializeGO;
		}
	}

	private static string LoadCRSync = "LoadCRSync";
	
	public void Deserialize(HexMapSerialize _mapSerialize, System.Action _onFinished) {
		StartCoroutine(LoadCR(_mapSerialize, _onFinished));
	}

	IEnumerator LoadCR_HexInfo(HexMapSerialize _map) {
		float lastTime = Time.realtimeSinceStartup;
		int idx = 0;
		int instantiateCount = 0;
		
		if (m_ShowLog) {
			Debug.Log("Loading HexInfo");
		}

		// Ocean hexes get the definition's ocean realm, others None. dcParam stays null when the
		// save has no dark cloud array.
		foreach (var bigHex in _map.m_BigHexArray) {
			Vector3 pos = _map.m_BigHexPosArray[idx];
			bool isOcean = _map.m_BigHexIsOceanArray[idx];
			FTK_realm.ID realmID = FTK_realm.ID.None;
			if (isOcean) {
				realmID = GameDefinition.Instance.m_OceanRealm;
			}
			object dcParam = null;
			if (_map.m_DarkCloudArray != null) {
				dcParam = _map.m_DarkCloudArray[idx];
			}
			object[] param = new object[] { true, _map.m_HexLandRevealArray[idx], _map.m_CloudRevealArray[idx], realmID, dcParam };
			GameObject go = PhotonNetwork.InstantiateSceneObject(bigHex, pos, Quaternion.Euler(0, _map.m_BigHexRotArray[idx], 0), 0, param);
			go.GetComponent<HexInfo>().PostAwake();
			idx++;
			instantiateCount++;
			// With a batch size of 20, a pause happens after hex 20, 40 and so on: one frame
			// passes, a sync is requested, and the loop waits until the ready count reaches the
			// number of unique clients.
			int batchCount = instantiateCount % m_InstantiateBatch;
			if (batchCount == 0) {
				yield return null;
				GameLogic.Instance.WaitForClientRPCComplete(LoadCRSync, null);
				while (GameLogic.Instance.m_ClientsReady[LoadCRSync] < uiStartGame.Instance.m_UniqueClients.Count) {
					yield return null;
				}
				lastTime = Time.realtimeSinceStartup;
			}
		}	
	}

	IEnumerator LoadCR_Town(HexMapSerialize _map) {
		if (m_ShowLog) {
			Debug.Log("Loading Towns");
		}

		float lastTime = Time.realtimeSinceStartup;
		int idx = 0;
		int instantiateCount = 0;
		
		// Town state strings are consumed in m_HexInfos order, matching how Serialize wrote them.
		foreach (var hi in GameFlowMC.Instance.m_HexInfos) {
			if (hi.m_TownID != FTK_townStats.ID.None) {
				MiniHexTown t = hi.CreateTown(true, _map.m_TownStateDataArray[idx++]);
				instantiateCount++;
				int batchCount = instantiateCount%m_InstantiateBatch;
				if (batchCount == 0) {
					yield return null;
					GameLogic.Instance.WaitForClientRPCComplete(LoadCRSync, null);
					while (GameLogic.Instance.m_ClientsReady[LoadCRSync] < uiStartGame.Instance.m_UniqueClients.Count) {
						yield return null;
					}
					lastTime = Time.realtimeSinceStartup;
				}
			}
		}

	}

	/// <summary>
	/// Waits until the ContinueFSM invokes the action, which clears the captured flag once the
	/// other clients have answered.
	/// </summary>
	IEnumerator SendLoadObjectList<T>(GameLogic.ResumeListType _type, T[] _array, bool _createObject = false) {
		bool waiting = true;
		Action action = () => {
			waiting = false;
			return;
		};
		GameLogic.Instance.RPCAllButSelf("ResumeObjectList", _type, _array, _createObject, new ContinueFSM((action),ContinueFSM.WaitClients.AllButSelf));

		while (waiting) {
			yield return null;
		}
	}

	IEnumerator LoadCR_MiniHex(HexMapSerialize _map) {
		if (m_ShowLog) {
			Debug.Log("Loading MiniHex");
		}


		List<int> nonAirShipOrHazard = new List<int>();
		List<int> hazards = new List<int>();
		List<int> airships = new List<int>();
		int index = 0;
		// Ordinary mini hexes come first, hazards next and airships last. For example, an airship,
		// a fire and an other at 0, 1 and 2 give the order 2, 1, 0.
		foreach (var mh in _map.m_MiniHexArray) {
			if (mh == "MMairship") {
				airships.Add(index++);
			} else if (mh == "MMchaos" || mh == "MMpoison" || mh == "MMcurse" || mh == "MMfire" || mh == "MMvolcano") {
				hazards.Add(index++);
			} else {
				nonAirShipOrHazard.Add(index++);
			}
		}
		List<int> miniHexOrder = new List<int>(nonAirShipOrHazard);
		miniHexOrder.AddRange(hazards);
		miniHexOrder.AddRange(airships);

		List<object[]> initParams = new List<object[]>();
		List<string> prefabNames = new List<string>();
		List<int> vids = new List<int>();
		List<string> objectState = new List<string>();

		int batchSize = Instance.m_OnlineResumeBatchSize;
		int batchIndex = 0;
		int sizeCount = 0;

		foreach (var i in miniHexOrder) {
			_map.m_MiniHexInstArray[i][0] = true; // m_IsNetworkInstantiate = true
			string strItem = _map.m_MiniHexArray[i];
			prefabNames.Add(strItem);
			sizeCount += strItem.Length * 2;
			object[] instArray = _map.m_MiniHexInstArray[i];
			initParams.Add(instArray);
			sizeCount += instArray.Length * 4;
			strItem = _map.m_MiniHexStateDataArray[i];
			objectState.Add(strItem);
			sizeCount += strItem.Length * 2;
			vids.Add(PhotonNetwork.AllocateSceneViewID());
			sizeCount += sizeof(int);
			// sizeCount counts two per string character, four per init parameter and four for the
			// view ID. With the default 20, an eight-character name alone adds 16 + 4 + 4 = 24, so
			// that entry is sent as its own batch. The last index always flushes.
			if (sizeCount > batchSize || ((i == miniHexOrder[miniHexOrder.Count - 1]) && objectState.Count > 0)) {
				sizeCount = 0;
				object[] prefabArray = FTKUtil.ListToObjectArray(prefabNames);
				object[] initArray = FTKUtil.ListToObjectArray(initParams);
				object[] stateArray = FTKUtil.ListToObjectArray(objectState);
				object[] vidArray = FTKUtil.ListToObjectArray(vids);
				Debug.LogFormat("Sending batch {0} count = {1}", batchIndex++, prefabNames.Count);
				// With a single player, nothing is sent and the mini hexes are only resumed
				// locally.
				if (PhotonNetwork.playerList.Length > 1) {
					yield return SendLoadObjectList(GameLogic.ResumeListType.Prefab, prefabArray);
					yield return SendLoadObjectList(GameLogic.ResumeListType.ViewID, vidArray);
					yield return SendLoadObjectList(GameLogic.ResumeListType.StateParams, stateArray);
					yield return SendLoadObjectList(GameLogic.ResumeListType.InitParams, initArray, true);
				}
				// Must issue resume in the same order as being sent above, so that rpc orders are all the same!
				for (int j = 0; j < prefabNames.Count; ++j) {
					GameLogic.ResumeMiniHex(j, prefabArray, vidArray, stateArray, initArray);
					// With the default 10, a frame is yielded after j = 9, 19 and so on.
					if ((j + 1) % Instance.m_OnlineResumeBatchSize2 == 0) {
						yield return null;
					}
				}
				prefabNames.Clear();
				vids.Clear();
				objectState.Clear();
				initParams.Clear();
			}
		}
	}

	public IEnumerator LoadCR(HexMapSerialize _map, System.Action _onFinished) {

		yield return LoadCR_HexInfo(_map);

		HexGenerator.Instance.SpawnAllBorderHex(_map.m_BorderHexPosArray, _map.m_BorderHexRotArray);
		
		FTKHub.Instance.NetworkInstantisateMarker();

		yield return LoadCR_Town(_map);

		yield return LoadCR_MiniHex(_map);
		
		// A client sync happens here only if InitializePOIMapData took longer than m_YieldTime.
		float lastTime = Time.realtimeSinceStartup;
		GameLogic.Instance.InitializePOIMapData();
		if (m_ShowLog) {
			Debug.Log("InitalizePOIMapData time " + (Time.realtimeSinceStartup-lastTime));
		}
		if((Time.realtimeSinceStartup-lastTime) > m_YieldTime) {
			yield return null;
			GameLogic.Instance.WaitForClientRPCComplete(LoadCRSync, null);
			while (GameLogic.Instance.m_ClientsReady[LoadCRSync] < uiStartGame.Instance.m_UniqueClients.Count) {
				yield return null;
			}
			lastTime = Time.realtimeSinceStartup;
		}
		GameFlowMC.Instance.m_IsMapReady = true;
		yield return null;
		_onFinished();
	}

	/// <summary>
	/// Each frame, the velocity grows by the drop acceleration times the frame time, the height
	/// moves by velocity times the frame time, and x and z follow the marker. The loop ends when
	/// the height reaches the marker.
	/// </summary>
	public IEnumerator DropMarkerCoroutine(uiQuestMarker _marker, Vector3 _startPos) {
		float vel = VisualParams.Instance.m_QuestMarkDropStartVel;
		while (_startPos.y > _marker.m_WorldPos.y) {
			Vector3 fp = _startPos;
			vel += VisualParams.Instance.m_QuestMarkDropAcc * Time.deltaTime;
			fp.y = fp.y + vel * Time.deltaTime;
			Vector3 pp = _marker.m_WorldPos;
			_startPos = new Vector3(pp.x, fp.y, pp.z);


			// Viewport 0..1 maps to canvas coordinates centred at zero; for example, a width of
			// 1920 and x 0.75 give 1440 - 960 = 480.
			Vector3 _vpos = FTKHub.Instance.m_OverworldCamera.WorldToViewportPoint(_startPos);
			Vector3 pos;

			// Screen position
			pos.x = FTKUI.Instance.m_MainCanvas.rect.width * _vpos.x - FTKUI.Instance.m_MainCanvas.rect.width / 2.0f;
			pos.y = FTKUI.Instance.m_MainCanvas.rect.height * _vpos.y - FTKUI.Instance.m_MainCanvas.rect.height / 2.0f;
			pos.z = 0;
			var rt = _marker.GetComponent<RectTransform>();
			rt.localPosition = pos;
			yield return null;

		}

		// Reparented without keeping world position. The marker wait is released only for non-ping
		// markers.
		_marker.transform.SetParent(_marker.m_MarkerHolder.transform, false);
		_marker.transform.localScale = Vector3.one;

		if (!_marker.m_IsPing) {
			MessageCoordinator.gWaitForMarker = false;
		}
		_marker.m_MarkerLanded = true;
	}

	public void ShowBugForm(System.Action pAfterOpen = null) {
		if (m_BugFormShowing) {
			return;
		}
		m_BugFormShowing = true;
		StartCoroutine(ShowBugReport(pAfterOpen));
	}

	/// <summary>
	/// Waits a quarter second, then until no system dialog is active, creates the report, waits
	/// again and shows the form.
	/// </summary>
	public IEnumerator ShowBugReport(System.Action pAfterOpen = null) {
		yield return new WaitForSeconds(0.25f);
		while (uiSystemDialog.Instance.m_DialogRoot.gameObject.activeInHierarchy) {
			yield return null;
		}
		uiSystemDialog.Instance.CreateBugReport();

		yield return new WaitForSeconds(0.25f);
		uiSystemDialog.Instance.ShowBugForm(pAfterOpen);
	}
}
