/*
 * Builds a hex-tile game board under this object in four stages. It picks a map layout and lays
 * out target points in hex rings around a center point. It orders realms and hands the layout the
 * realm list. A coroutine then spawns networked hex tiles a batch at a time, pausing until every
 * client reports ready. GenerateMap drives the whole run; its calls must stay in order because
 * each stage reads state set by the one before: m_CurrentLayout, the TargetRoot children,
 * m_RealmList and m_RealmToTargets. Two serializable classes at the end hold layout and
 * realm-caster settings.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FullInspector;
using GridEditor;

public class GenerateHexGrid : BaseBehavior {
	/// <summary>
	/// Width of the band outside the map rectangle in which points become "Border" targets instead
	/// of playable hexes; the band is skipped when m_Preview is true.
	/// </summary>
	public float m_BorderWidth=20f;

	public bool m_Regenerate = false;
	public bool m_Preview = false;
	/// <summary>
	/// When true, CheckGenerate clears and rebuilds the grid even if this object has more than one
	/// child.
	/// </summary>
	public bool m_GenerateAtRuntime = false;

    public bool m_IsForceLayout = false;
    /// <summary>
    /// Compared against layout names with their two-character "a:" or "b:" prefix removed.
    /// </summary>
    public string m_ForceLayoutName;

	[HideInInspector]
	public int m_Size = 5;
	[HideInInspector]
	public float m_ScaleFactor = 0.83333f;
	[HideInInspector]
	public Vector2 m_MapSize;
	[HideInInspector]
	public int m_BorderSize = 2;
	[HideInInspector]
	public GameObject m_CenterHex;
	[HideInInspector]
	public Transform m_TargetRoots;
	[HideInInspector]
	public Transform m_RealmCasterRoot;
	[HideInInspector]
	public float m_DistanceBetweenHex;
	[HideInInspector]
	public float m_ChangedRatio = 1f;
	[HideInInspector]
	public List<FTK_realm.ID> m_RealmList;
	[HideInInspector]
	public List<Transform> m_AllTargets;
	[HideInInspector]
	public Dictionary<FTK_realm.ID,List<Transform> > m_RealmToTargets;
	[HideInInspector]
	public Vector2 m_CasterMin;
	[HideInInspector]
	public Vector2 m_CasterMax;
	[HideInInspector]
	public MapLayout m_CurrentLayout;

	static GenerateHexGrid gGenerateHexGrid;

	/// <summary>
	/// These two fixed points set the ring spacing and orientation: twice their difference is
	/// (13.86, 0, 120), magnitude about 120.8, so the spacing is 120.8 / 8 ≈ 15.1, times the scale
	/// factor ≈ 12.58 with defaults.
	/// </summary>
	Vector3 topPoint = new Vector3(-54.2056f,0,94.64946f);
	Vector3 bottomPoint = new Vector3(-61.1338f,0,34.64949f);

	/// <summary>
	/// Looks the component up in the scene on first use and caches it in the static field.
	/// </summary>
	public static GenerateHexGrid Instance{
		get{
			if(gGenerateHexGrid==null){
				gGenerateHexGrid = FindObjectOfType<GenerateHexGrid>();
			}
			return gGenerateHexGrid;
		}
	}

	/// <summary>
	/// Makes sure a TargetRoot child and a HexCenter template exist. Generate clones the template,
	/// so every generated point inherits its radius-3 sphere collider and "Hex Target" layer.
	/// </summary>
	public void CheckGenerate(){
		if(m_TargetRoots==null){
			GameObject tr = new GameObject("TargetRoot");
			m_TargetRoots = tr.transform;
		}
		m_TargetRoots.parent = transform;
		m_TargetRoots.localPosition = Vector3.zero;
		m_TargetRoots.localScale = Vector3.one;
		m_TargetRoots.localRotation = Quaternion.identity;

		if(m_CenterHex==null){
			m_CenterHex = new GameObject("HexCenter");
			m_CenterHex.transform.parent = m_TargetRoots;
			m_CenterHex.transform.localPosition = Vector3.zero;
			m_CenterHex.transform.localScale = Vector3.one;
			m_CenterHex.transform.localRotation = Quaternion.identity;
			m_CenterHex.layer = LayerMask.NameToLayer("Hex Target");
			SphereCollider sc=m_CenterHex.AddComponent<SphereCollider>();
			sc.radius = 3;
		}
		// Rebuilds only when forced or when this object has exactly one child.
		if(m_GenerateAtRuntime || transform.childCount == 1){
			Clear();
			Generate();
		}
	}

	/// <summary>
	/// Collects the children into an array before destroying any of them, because DestroyImmediate
	/// removes a child at once and would shift the indices. The center template is kept so Generate
	/// can clone it again.
	/// </summary>
	public void Clear(){
		int childCount = m_TargetRoots.childCount;
		Transform[] transformCached = new Transform[childCount];
		for(int i =0; i < childCount; i++){
			transformCached[i] = m_TargetRoots.GetChild(i);
		}
		for(int i =0; i < childCount; i++){
			if(transformCached[i].gameObject != m_CenterHex){
                // Destroy is deferred to the end of the frame in play mode; in the editor
                // DestroyImmediate is used instead.
                if(Application.isPlaying)  {
                    Destroy(transformCached[i].gameObject);
                }
                else {
                    DestroyImmediate(transformCached[i].gameObject);
                }
			}
		}
	}

	/// <summary>
	/// Fills the plane with points in hex rings around the center, split into six 60° sectors. For
	/// ring j, a sector runs from the corner at curStart*j*spacing toward the corner at
	/// dir*j*spacing. It places j points at spacing steps, leaving out the end corner, which the
	/// next sector places as its start. So ring j holds 6j points, and the center itself is not
	/// re-placed.
	/// </summary>
	public void Generate(){
		m_MapSize = m_CurrentLayout.m_MapSize;
		m_ChangedRatio = ((float)m_Size)/5f*m_ScaleFactor;
		Vector3 topBottom = (topPoint*2-bottomPoint*2);
		m_DistanceBetweenHex = (topBottom.magnitude/8)*m_ScaleFactor;

		// Acos gives an unsigned angle, about 6.6° here (dot ≈ 120 / 120.8). The reference
		// direction is rebuilt as forward rotated by that angle about the up axis.
		float dt = Vector3.Dot(topBottom.normalized,Vector3.forward);
		float angle = Mathf.Acos(dt);
		topBottom = Quaternion.AngleAxis(angle*Mathf.Rad2Deg,Vector3.up)*Vector3.forward;
		Vector3 curStart = topBottom.normalized;
		int count = 0;
		m_CasterMin = new Vector2(System.Single.PositiveInfinity,System.Single.PositiveInfinity);
		m_CasterMax = new Vector2(System.Single.NegativeInfinity,System.Single.NegativeInfinity);
		for(int i =0; i < 6; i++){
			Vector3 dir = Quaternion.AngleAxis((60f*(i+1)),Vector3.up)*topBottom.normalized;
			int noOfHexTaken = 0;
			int j =1;
			// Each sector keeps adding rings until a whole ring edge yields no point inside the
			// map or its border band, so sectors can stop at different radii.
			do{
				noOfHexTaken = 0;
				Vector3 endPositionStart = m_CenterHex.transform.position + curStart*m_DistanceBetweenHex*j;
				Vector3 endPositionEnd = m_CenterHex.transform.position + dir*m_DistanceBetweenHex*j;
				Vector3 sub = endPositionEnd-endPositionStart;
				sub.Normalize();
				for(int k =0; k < j; k++){
					Vector3 endPosition = endPositionStart + sub*m_DistanceBetweenHex*k;
					Vector3 dp = endPosition - m_CenterHex.transform.position;
					GameObject obj = null;
					// Strictly inside the half-extents of m_MapSize (x across, y along z): a
					// playable point named with a running index, which also widens the caster
					// bounds.
					if(dp.x < m_MapSize.x*0.5f && dp.z < m_MapSize.y*0.5f && dp.x > -m_MapSize.x*0.5f && dp.z > -m_MapSize.y*0.5f){
						noOfHexTaken++;
						obj = GameObject.Instantiate(m_CenterHex,endPosition,Quaternion.identity) as GameObject;
						obj.name = "Hex"+(count++);
						m_CasterMax = new Vector2(Mathf.Max(dp.x,m_CasterMax.x),Mathf.Max(dp.z,m_CasterMax.y));
						m_CasterMin = new Vector2(Mathf.Min(dp.x,m_CasterMin.x),Mathf.Min(dp.z,m_CasterMin.y));
					}else if(!m_Preview && dp.x < m_MapSize.x*0.5f+m_BorderWidth && dp.z < m_MapSize.y*0.5f+m_BorderWidth && dp.x > -m_MapSize.x*0.5f-m_BorderWidth && dp.z > -m_MapSize.y*0.5f-m_BorderWidth){
						noOfHexTaken++;
						obj = GameObject.Instantiate(m_CenterHex,endPosition,Quaternion.identity) as GameObject;
						obj.layer = LayerMask.NameToLayer("Default");
						obj.name = "Border";
					}
					if(obj!=null){
						obj.transform.position = endPosition;
						obj.transform.localScale = new Vector3(1,1,1);
						// Parented after creation so the world position set just above is kept;
						// the points end up under TargetRoot.
						obj.transform.parent = m_CenterHex.transform.parent;
					}
				}
				j++;
			}while(noOfHexTaken !=0);
			curStart = dir;
		}
	}

	/// <summary>
	/// Shows only the layout children and TargetRoot, then builds candidate keys. Scene layouts
	/// named in the game definition get an "a:" prefix; user-defined layouts get a "b:" prefix.
	/// </summary>
	public void DetermineMapLayout() {
		// Show only the layouts and the target root
		foreach(Transform t in transform) {
			if(t.GetComponent<MapLayout>()!=null||t==m_TargetRoots) {
				t.gameObject.SetActive(true);
			} else {
				t.gameObject.SetActive(false);
			}
		}

		var layoutsInSceneList = GetComponentsInChildren<MapLayout>(true);

		List<string> availableLayouts = new List<string>();
		var gameDef = GameDefinition.Instance;

		foreach(var layout in layoutsInSceneList) {
			if(gameDef.m_MapLayouts.Contains(layout.name)) {
				// Scene Grid
				availableLayouts.Add("a:" + layout.name);
			}
		}

		foreach(var layoutKey in gameDef.m_UserDefinedMapLayout.Keys) {
			// User Grid
			availableLayouts.Add("b:" + layoutKey);
		}

		string chosenLayoutStr = string.Empty;
        if(m_IsForceLayout && !string.IsNullOrEmpty(m_ForceLayoutName)) {
            foreach(var availableLayout in availableLayouts) {
                // The loop does not stop at the first hit. If a scene layout and a user layout
                // share a name, the later "b:" entry wins.
                if(availableLayout.Substring(2) == m_ForceLayoutName) {
                    chosenLayoutStr = availableLayout;
                }
            }
            if(string.IsNullOrEmpty(chosenLayoutStr)) {
                Debug.LogError("Cannot find Map Layout: " + m_ForceLayoutName);
            }
        } 

		if(string.IsNullOrEmpty(chosenLayoutStr)) {
			// Falls back to a random layout when none was forced or the forced one was not found;
			// at least one candidate must exist.
			chosenLayoutStr = availableLayouts[UnityEngine.Random.Range(0, availableLayouts.Count)];
		}

		MapLayout chosenLayout = null;
		if(chosenLayoutStr.StartsWith("a:")) {
			var ltr = chosenLayoutStr.Substring(2);
			foreach(var lay in layoutsInSceneList) {
				if(lay.name == ltr) {
					chosenLayout = lay;
					break;
				}
			}
		} else {
			// A user layout gets a new child object at half scale. The MapLayout returned by
			// SetCustomMapLayout becomes the chosen layout.
			var ltr = chosenLayoutStr.Substring(2);
			var userDefinedLayout = gameDef.m_UserDefinedMapLayout[ltr];
			var goDi = new GameObject("User MapLayout: "+ltr, typeof(MapLayout));
			goDi.transform.parent = transform;
			goDi.transform.localPosition = Vector3.zero;
			goDi.transform.localRotation = Quaternion.identity;
			goDi.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			chosenLayout = goDi.GetComponent<MapLayout>().SetCustomMapLayout(userDefinedLayout);
		}

		m_RealmCasterRoot = chosenLayout.transform;
		Debug.Log("Map layout '" + chosenLayout.name + "' selected");
		m_CurrentLayout = chosenLayout;
	}

	/// <summary>
	/// Snapshots every TargetRoot child in order, which includes the center, hexes and borders. It
	/// then has the layout generate with the realm list and hides the caster root. m_RealmList must
	/// already be built, so ArrangeRealmBuildList runs first.
	/// </summary>
	public void CastRealms() {
		m_AllTargets = new List<Transform>(this.m_TargetRoots.transform.childCount);
		foreach(Transform t in this.m_TargetRoots.transform) {
			m_AllTargets.Add(t);
		}
		m_CurrentLayout.Generate(this.m_RealmList);
		this.m_RealmCasterRoot.gameObject.SetActive(false);
	}

	/// <summary>
	/// Realms whose priority is zero or more go first, sorted ascending by priority.
	/// Negative-priority realms are shuffled within their stage and appended stage by stage.
	/// Example: stage A has X(-1) and Y(2), stage B has Z(-1) and W(0); the list becomes W, Y, X,
	/// Z. A realm listed in several stages appears several times but gets one dictionary key.
	/// </summary>
	public void ArrangeRealmBuildList() {
		// Arrange the realms according to its priority, the build those grid in 
		// reverse order (those with low priority would have a higher chance to dominate the area
		// those with high priority have guarenteed in ways)
		m_RealmList = new List<FTK_realm.ID>();
		var highPriorityRealm = new List<FTK_realm.ID>();
		foreach(var stage in GameDefinition.Instance.m_Stages.Values) {
			var lowPrioritiesOfThisStage = new List<FTK_realm.ID>();
			foreach(var r in stage.m_RealmsInStage) {
				var s = (int)GameDefinition.Instance.m_RealmProperties[r].m_MapGenPriority;
				if(s >= 0) {
					highPriorityRealm.Add(r);
				} else {
					lowPrioritiesOfThisStage.Add(r);
				}
			}
			FTKUtil.Shuffle(lowPrioritiesOfThisStage, null);
			m_RealmList.AddRange(lowPrioritiesOfThisStage);
		}
		if(highPriorityRealm.Count > 0) {
			highPriorityRealm = highPriorityRealm.OrderBy(a =>
				(int)GameDefinition.Instance.m_RealmProperties[a].m_MapGenPriority
			).ToList();
			m_RealmList.InsertRange(0, highPriorityRealm);
		}

		m_RealmToTargets = new Dictionary<FTK_realm.ID, List<Transform>>();
		foreach(var realmId in this.m_RealmList) {
			m_RealmToTargets[realmId] = new List<Transform>();
		}
	}

	public void GenerateMap() {
        // Picks a seed and pushes it to other clients through the synced member before any
        // generation step.
        GameLogic.Instance.m_MapGenRandomSeed = UnityEngine.Random.Range(0, int.MaxValue);
        GameLogic.Instance.SyncMember("m_MapGenRandomSeed");

		this.DetermineMapLayout();
		this.CheckGenerate();
		this.ArrangeRealmBuildList();
		this.CastRealms();

		// Clear the rest
		var keysToRemove = new List<FTK_realm.ID>();
		// Removes any key whose realm is not in m_RealmList, so the coroutine builds only listed
		// realms.
		foreach(var realmId in m_RealmToTargets.Keys) {
			if(!m_RealmList.Contains(realmId)) {
				keysToRemove.Add(realmId);
			}
		}
		foreach(var keyToRemove in keysToRemove) {
			m_RealmToTargets.Remove(keyToRemove);
		}

		// Hidden
		foreach(Transform t in transform) {
			t.gameObject.SetActive(false);
		}
		Debug.Log("GenerateMap: Starting Coroutine");
		StartCoroutine(BuildHexCoroutine());
	}

    /// <summary>
    /// Key shared by every client-ready wait below; the coroutine waits until the ready count for
    /// it reaches the number of unique clients.
    /// </summary>
    const string BuildHexSync = "BuildHexSync";

	/// <summary>
	/// Spawns a scene-owned network object by prefab name. The rotation comes from FTKHex, and the
	/// realm id is passed last in the instantiation data. PostAwake is then called on the local
	/// copy.
	/// </summary>
	HexInfo Instaniate(HexInfo _prefab, Transform _t, FTK_realm.ID _rID) {
		Vector3 rot = FTKHex.Instance.RotateHexValue(_prefab);
		var hGO = PhotonNetwork.InstantiateSceneObject(_prefab.gameObject.name, _t.position,Quaternion.Euler(rot), 0,
			new object[]{false,null,null,_rID});
		var hex = hGO.GetComponent<HexInfo>();
        hex.PostAwake();
		return hex;
	}

	/// <summary>
	/// Caps the town count at the number of town prefabs and spawns at most two towns, on _t0 and
	/// _t1. It returns the capped count so the caller knows whether _t1 was used. Example:
	/// m_TownsToSpawn 3 with 2 prefabs gives 2.
	/// </summary>
	private int BuildHexTowns(FTK_realm.ID _realm, Transform _t0, Transform _t1) {
		int amount = GameDefinition.Instance.GetRealmProperties(_realm).m_TownsToSpawn;
		var towns = FTK_realmDB.Get(_realm).m_TownHexes;
		amount = Mathf.Min(amount, towns.Length);
		if(amount > 0) {
			Instaniate(towns[0], _t0, _realm);
		}
		if(amount > 1) {
			Instaniate(towns[1], _t1, _realm);
		}
		return amount;
	}
	private void BuildHexLand(FTK_realm.ID _realm, Transform _t) {
		HexInfo[] land = FTK_realmDB.Get(_realm).m_LandHexes;
		HexInfo prefab = land[Random.Range(0, land.Length)];
		Instaniate(prefab, _t, _realm);
	}

	/// <summary>
	/// Ocean hexes use the ocean realm from the game definition, are parented to this object, and
	/// have no extra rotation.
	/// </summary>
	private void BuildHexOcean(Transform _t) {
		var w = GameDefinition.Instance.m_OceanRealm;
		var obj = PhotonNetwork.InstantiateSceneObject(HexGenerator.Instance.m_WaterHexInfoPrefab.gameObject.name, _t.position, Quaternion.identity, 0,
			new object[]{false,null,null,w});
		obj.GetComponent<HexInfo>().PostAwake();
		obj.transform.parent = this.transform;
	}

	/// <summary>
	/// Builds one realm at a time: towns first, then land on the remaining targets in random order.
	/// Every 30 land hexes it yields until all clients confirm. The count restarts for each realm.
	/// </summary>
	IEnumerator BuildHexCoroutine() {
        bool success = true;

		//Cast town
		foreach(FTK_realm.ID realm in m_RealmToTargets.Keys) {
			var targets = m_RealmToTargets[realm];
			if(FTK_realmDB.Get(realm).m_TownHexes.Length > 0) {
				int ran=UnityEngine.Random.Range(0,targets.Count);
				Transform t0 = targets[ran];
				targets.RemoveAt(ran);

				// After the first town takes t0, an empty list makes Random.Range(0, 0) return 0,
				// which fails the index check. The whole board is then retried.
				ran = UnityEngine.Random.Range(0, targets.Count);
				if(ran >= targets.Count) {
					Debug.Log("Error BuildHexCoroutine");
					success = false;
					break;
				}

				Transform t1 = targets[ran];
				int townCount = BuildHexTowns(realm, t0, t1);
				// t1 is removed only when a second town was spawned on it; otherwise it stays and
				// receives land.
				if(townCount==2)
					targets.RemoveAt(ran);
			}

			int batchSize = 30;
			int count = 0;
			while(targets.Count>0){
				//random
				int ran=UnityEngine.Random.Range(0,targets.Count);
				Transform t0 = targets[ran];
				targets.RemoveAt(ran);

				//instantiate
				BuildHexLand(realm,t0);
				count++;
				if(count%batchSize==0) {
                    GameFlowMC.Instance.WaitForClientRPCCompleteNotSelf(BuildHexSync);
					while(GameFlowMC.Instance.m_ClientsReady[BuildHexSync]<uiStartGame.Instance.m_UniqueClients.Count)
						yield return null;
				}
			}
		}

		yield return new WaitForEndOfFrame();

		if(success) {
			Debug.Log("GenerateMap: Coroutine success");
			//Cast border and water
			int batchSize = 30;
			int count = 0;
			int oceanCount = 0;
			// Targets named "Border" get a local, non-networked mountain turned by a random
			// multiple of 60°. Every other target gets a networked ocean hex and is counted in
			// oceanCount.
			foreach(Transform t in m_AllTargets) {
				if(t.name == "Border") {
					var borderHex = GameObject.Instantiate(
						HexGenerator.Instance.m_BorderMountainPrefab,
						t.gameObject.transform.position,
						Quaternion.Euler(0, 60f * UnityEngine.Random.Range(0, 6), 0)
					);
					borderHex.GetComponent<HexInfo>().PostAwake();
				} else {
					BuildHexOcean(t);
					oceanCount++;
				}

				count++;
				if(count%batchSize==0) {
					GameFlowMC.Instance.WaitForClientRPCCompleteNotSelf(BuildHexSync);
					while(GameFlowMC.Instance.m_ClientsReady[BuildHexSync]<uiStartGame.Instance.m_UniqueClients.Count)
						yield return null;
				}

			}

            FTKHub.Instance.NetworkInstantisateMarker();

            GameLogic.Instance.CreateTown();
            GameFlowMC.Instance.WaitForClientRPCCompleteNotSelf(BuildHexSync);
            while(GameFlowMC.Instance.m_ClientsReady[BuildHexSync] < uiStartGame.Instance.m_UniqueClients.Count) {
                yield return null;
            }

            // Build points of interest
            var stoneTableAssignment = new Dictionary<FTK_realm.ID, int>();
            var fairyFountainAssignment = new Dictionary<FTK_realm.ID, int>();
            var stoneTableEntry = new List<FTK_realm.ID>();
            var fairyFountainEntry = new List<FTK_realm.ID>();

            for(int i = 0; i < m_RealmList.Count;i++){
                stoneTableAssignment[m_RealmList[i]]=0;
				fairyFountainAssignment[m_RealmList[i]]=0;
                
                for(var j = 0; j < GameDefinition.Instance.GetRealmProperties(m_RealmList[i]).m_StoneTables; j++) {
                    stoneTableEntry.Add(m_RealmList[i]);
                }
                for(var j = 0; j < GameDefinition.Instance.GetRealmProperties(m_RealmList[i]).m_FairyFountains; j++) {
                    fairyFountainEntry.Add(m_RealmList[i]);
                }
            }
            FTKUtil.Shuffle(stoneTableEntry, null);
            FTKUtil.Shuffle(fairyFountainEntry, null);

            // Count how many stone table / fairy fountain are to be allocated
            for(var i = 0; i < GameDefinition.Instance.m_MaxStoneTables; i++) {
                if(stoneTableEntry.Count > 0) {
                    var ra = stoneTableEntry[UnityEngine.Random.Range(0, stoneTableEntry.Count)];
                    stoneTableAssignment[ra]++;
                    stoneTableEntry.Remove(ra);
                }
            }
            for(var i = 0; i < GameDefinition.Instance.m_MaxFairyFountains; i++) {
                if(fairyFountainEntry.Count > 0) {
                    var ra = fairyFountainEntry[UnityEngine.Random.Range(0, fairyFountainEntry.Count)];
                    fairyFountainAssignment[ra]++;
                    fairyFountainEntry.Remove(ra);
                }
            }

            var allowedMainDungeons = new List<FTK_realm.ID>();
            // This loop ends only once that many distinct realms with a main dungeon are found, so
            // m_RealmList must contain at least that many.
            if(GameDefinition.Instance.m_LimitMainDungeons) {
                while(allowedMainDungeons.Count < GameDefinition.Instance.m_LimitMainDungeonsAmount) {
                    var i = UnityEngine.Random.Range(0, m_RealmList.Count);
                    var realmID = m_RealmList[i];
                    if(!allowedMainDungeons.Contains(realmID) && GameDefinition.Instance.GetRealmProperties(realmID).m_MainDungeon != FTK_dungeonEncounter.ID.None) {
                        allowedMainDungeons.Add(realmID);
                    }
                }
            } else {
                allowedMainDungeons = new List<FTK_realm.ID>(m_RealmList);
            }

            // The ocean realm gets POIs only when ocean hexes exist. Its fountain and table counts
            // are 0 unless it also appears in m_RealmList. All clients sync after each realm.
            var generatePoiRealms = new List<FTK_realm.ID>(m_RealmList);
            if(oceanCount > 0) {
                generatePoiRealms.Add(GameDefinition.Instance.m_OceanRealm);
            }
            foreach(var realm in generatePoiRealms) {
                var fairyFountains = fairyFountainAssignment.ContainsKey(realm) ? fairyFountainAssignment[realm] : 0;
                var stoneTables = stoneTableAssignment.ContainsKey(realm) ? stoneTableAssignment[realm] : 0;
                HexGenerator.Instance.GenerateRealmPOIs(realm, fairyFountains, stoneTables, allowedMainDungeons.Contains(realm));

                GameFlowMC.Instance.WaitForClientRPCCompleteNotSelf(BuildHexSync);
                while(GameFlowMC.Instance.m_ClientsReady[BuildHexSync] < uiStartGame.Instance.m_UniqueClients.Count) {
                    yield return null;
                }
            }

            if(oceanCount > 0) {
                GameLogic.Instance.CreatePorts();
            }
            // The ready wait happens even when no ports were created, so every client stays in
            // step.
            GameFlowMC.Instance.WaitForClientRPCCompleteNotSelf(BuildHexSync);
            while(GameFlowMC.Instance.m_ClientsReady[BuildHexSync] < uiStartGame.Instance.m_UniqueClients.Count) {
                yield return null;
            }
            if(oceanCount > 0) {
                GameLogic.Instance.CreateOceanPois();
            }
            GameFlowMC.Instance.WaitForClientRPCCompleteNotSelf(BuildHexSync);
            while(GameFlowMC.Instance.m_ClientsReady[BuildHexSync] < uiStartGame.Instance.m_UniqueClients.Count) {
                yield return null;
            }

			var mlo = GetComponentsInChildren<MapLayout>();
			foreach(var m in mlo) {
				m.gameObject.SetActive(false);
			}

            // Runs only after all POIs are placed. It finishes map data, reports completion to the
            // game flow and computes map info.
            GameLogic.Instance.InitializePOIMapData();
            GameFlowMC.Instance.MapGenerationCompleted();
			GameDefinition.Instance.ComputeMapInfo();
		}else {
			Debug.Log("Trying to generate map again...");
			// Recovery path when town placement failed: the board is created again from the start.
			GameStart.Instance.CreateGameBoard();
		}
	}
}

// A Map Layout is the description of a grid map
// It should contain a series of MapGenerators that
// create the terrain

// A generation of Map Layout should be like this:
// * Game setup the Map Layout
// * Each Realm Would have its own area to create the hex (Like one continents)
	[System.Serializable]
public class MapLayoutData {
	// A bit of random variation on the grid size
	public float		m_PositionVariation = 0.2f;

	// The size of the map (In case we have different sized map)
	public float		m_MapWidth = 130f;
	public float		m_MapHeight = 90f;

	/// <summary>
	/// Caster settings keyed by string; hidden in the maker UI.
	/// </summary>
	[FTKMakerHide]
	public Dictionary<string, RealmCasterData>	m_RealmCasters = new Dictionary<string, RealmCasterData>();
}

	/// <summary>
	/// Settings for a single realm caster, stored as the values of MapLayoutData.m_RealmCasters.
	/// </summary>
	[System.Serializable]
public class RealmCasterData {
	[FTKMakerHide]
	public float		m_CenterX;
	[FTKMakerHide]
	public float		m_CenterY;
	
	public int			m_StageIndex;
	
	public bool			m_FillMap = false;
	public FTK_realm.ID m_PreferredRealm = FTK_realm.ID.None;
	public int			m_SubCasterCount = 1;
	public int			m_SubCasterDistance = 1;
}
