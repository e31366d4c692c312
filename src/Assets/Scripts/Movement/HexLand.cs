/*
 * Models one overworld map hex as a Unity component: its terrain type, the ground and air points
 * of interest on it, its links to neighbouring hexes, the characters standing on it and its cloud
 * and reveal state. Most queries walk m_Neighbors, reading only the first m_NeighborCount entries,
 * so neighbour links must be filled in before any range, shore or path query runs. GetRange is the
 * shared recursive radius gatherer behind reveal, kraken, combat and effect-range logic. FindPath
 * runs a capped A* search whose step rules come from IsPathConnected and whose costs come from
 * Distance. Initialize must run before the overlay meshes are shown or hidden, because it gives
 * them their materials and colours.
 */
using Google2u;
using GridEditor;
using System.Collections.Generic;
using UnityEngine;

public class HexLand : MonoBehaviour
{
    /// <summary>
    /// Terrain kind of the hex. Only Land and Sea can ever pass CanTravel, so Blocked hexes are
    /// never walked, fought on or chosen as empty targets.
    /// </summary>
    public enum Type
    {
        Land,
        Sea,
        Blocked,
    };

    /// <summary>
    /// Ground point of interest. GetPOI, travel, path and combat checks all read this before
    /// m_AirPOI.
    /// </summary>
    public MiniHexInfo m_POI;
    /// <summary>
    /// Air-level point of interest. It is used by the airship path rules, and it picks the overlay
    /// colour over the ground POI.
    /// </summary>
    public MiniHexInfo m_AirPOI;
    public HexInfo m_HexInfo;
    public GameObject m_Grass;
    [System.NonSerialized]
    public HexLandRenderer m_NumberMesh;
    public HexLandRenderer m_InRangeMesh;
    public HexLandRenderer m_ActiveMesh;
    public HexLandRenderer m_POIColor;
    public int m_ParentIndex;
    public int m_Index;
    [System.NonSerialized]
    public MeshRenderer m_MeshRenderer;
    [System.NonSerialized]
    public uiMarkerHolder m_MarkerHolder;
    public Type m_Type;
    [System.NonSerialized]
    public int m_inUse;
    [System.NonSerialized]
    public HexLand[] m_Neighbors;
    [System.NonSerialized]
    public int m_NeighborCount;
    public InRangeType m_InRangeType;
    [System.NonSerialized]
    public bool m_IsShore;
    [System.NonSerialized]
    public InRangeDrawer m_InRangeDrawer;
    [System.NonSerialized]
    public MiniHexInfo.MiniHexType m_LastPOIType = MiniHexInfo.MiniHexType.COUNT;
    /// <summary>
    /// Characters currently on this hex, in arrival order. Party placement reads the first two
    /// entries to decide where the next one stands.
    /// </summary>
    public List<CharacterOverworld> m_PlayersInHex = new List<CharacterOverworld>(GameFlowMC.gMaxPlayers);
    public bool m_IsRevealed;
    public bool m_IsDiscovered;
    [System.NonSerialized]
    public uiPortraitHolder m_PortraitHolder;
    [System.NonSerialized]
    public bool m_IsDecaying;
    [System.NonSerialized]
    public HexLand[] m_SpatialNeighbors = new HexLand[8];
    public List<MiniCloud> m_Clouds = new List<MiniCloud>();

    /// <summary>
    /// One list shared by every hex and reused by CheckReveal. It is cleared on each call, so its
    /// contents only hold until the next reveal.
    /// </summary>
    private static List<HexLand> gRevealList;

    /// <summary>
    /// Overlay state of the in-range mesh. SetInRange picks one material for each non-None value.
    /// </summary>
    public enum InRangeType
    {
        None,
        Normal,
        Bonus,
        Teleport,
        Effect,
        Pickup,
    }

    /// <summary>
    /// Movement cost factor that Distance applies when the destination holds a hostile or hazard
    /// POI.
    /// </summary>
    private const float ATTACK_MULT = 1.25f;

    /// <summary>
    /// Only Land and Sea hexes qualify, and then only if there is no ground POI or that POI allows
    /// travel. An air POI never blocks travel here.
    /// </summary>
    public bool CanTravel()
    {
        return (m_Type == HexLand.Type.Land || m_Type == HexLand.Type.Sea)
            && (m_POI == null || m_POI.CanTravel());
    }

    public HexLandID GetHexLandID()
    {
        return new HexLandID(m_ParentIndex, m_Index);
    }

    /// <summary>
    /// The deactivation test reads GetPOI, which prefers the ground POI. The colour type instead
    /// prefers the air POI when one exists, and gPOIMaterial is indexed by that type's enum value.
    /// </summary>
    public void SetPOIColor()
    {
        var poi = GetPOI();
        if (poi)
        {
            if(GetPOI().m_Deactivated)
            {
                m_POIColor.Hide();
                return;
            }

            MiniHexInfo.MiniHexType miniHexType;

            if (m_AirPOI)
            {
                miniHexType = m_AirPOI.m_MiniHexType;
            }
            else
            {
                miniHexType = m_POI.m_MiniHexType;
            }
            m_POIColor.Initialize(FTKHex.Instance.m_HexOverlayHL, FTKHex.gPOIMaterial[(int)miniHexType], Color.black);

            m_POIColor.Show(false);
        }
        else
        {
            Debug.LogFormat("trying to set poi color when there is no poi. last poi type = {0}", m_LastPOIType.ToString());
        }
    }

    /// <summary>
    /// Gives the active and in-range overlays their materials and colours, shows grass only in the
    /// GuardianForest realm, clears range state through SetIdle, and binds the InRangeDrawer
    /// component that must sit on the same GameObject.
    /// </summary>
    public void Initialize(HexInfo _hexInfo)
    {
        m_ActiveMesh.Initialize(FTKHex.Instance.m_HexOverlayHL, FTKHex.gActiveMaterial, FTKHex.Instance.m_ActiveColors[0]);
        m_InRangeMesh.Initialize(FTKHex.Instance.m_HexOverlayHLOS, FTKHex.gInRangeMaterial, FTKHex.Instance.m_RadiusColor);
        m_POIColor.gameObject.SetActive(false);
        m_HexInfo = _hexInfo;
        m_Grass.SetActive(false);
        if (m_HexInfo.m_Realm == FTK_realm.ID.GuardianForest)
        {
            m_Grass.SetActive(true);
        }
        m_InRangeType = InRangeType.None;
        SetIdle();

        m_InRangeDrawer = GetComponent<InRangeDrawer>();
        m_InRangeDrawer.m_HexLand = this;
    }

    public FTK_realm.ID GetRealm()
    {
        return m_HexInfo.m_Realm;
    }

    /// <summary>
    /// Needs the game's kraken flag and an interior water hex, meaning water with no non-water
    /// neighbour. In WaterRealm it also needs rain; in any other realm interior water qualifies
    /// straight away. The result is then cancelled if any activated KrakenWard utility lies within
    /// m_KrakenWardRadius.
    /// </summary>
    public bool IsKrakenWater()
    {
        if (!GameDefinition.Instance.m_HasKraken) return false;

        bool ret = false;

        if(IsWater() && !IsEdgeWater())
        {
            if(m_HexInfo.m_Realm == FTK_realm.ID.WaterRealm)
            {
                if (GameLogic.Instance.m_WeatherManager.IsItRaining())
                    ret = true;
            }
            else
            {
                ret = true;
            }

            //for all water hexes, see if there is any "kraken ward" utility in radius.
            if (ret)
            {
                var list = new List<HexLand>();
                // The ward search uses SelectType.All, so any travelable hex within the radius is
                // checked, land or sea.
                GetRange(GameFlow.Instance.m_KrakenWardRadius, SelectType.All, list);
                foreach (var hl in list)
                {
                    if (hl.m_POI && hl.m_POI is MiniHexUtility)
                    {
                        var hlu = (MiniHexUtility)hl.m_POI;
                        if(hlu.m_ID == FTK_utility.ID.KrakenWard && hlu.m_UtilityActivated)
                        {
                            ret = false;
                            break;
                        }
                    }
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// A Sea hex carrying a static POI counts as land. A Blocked hex counts as land only through
    /// such a POI.
    /// </summary>
    public bool IsLand()
    {
        return (m_Type == Type.Land) || (HasPOI() && m_POI.IsStaticPOI());
    }

    public bool IsWater()
    {
        // This is the exact inverse of IsLand for Sea hexes: a static POI turns the sea hex into
        // non-water.
        return (m_Type == Type.Sea && (!HasPOI() || !m_POI.IsStaticPOI()));
    }

    /// <summary>
    /// A Land-type hex inside a realm whose database entry is flagged as water, for example a land
    /// cell in an ocean realm.
    /// </summary>
    public bool IsIsland()
    {
        return (m_Type == Type.Land && IsWaterOrOceanRealm());
    }

    public bool IsWaterOrOceanRealm()
    {
        return FTK_realmDB.Get(m_HexInfo.m_Realm).m_IsWater;
    }

    /// <summary>
    /// True as soon as one adjacent water hex has no ground POI, such as free water to launch into.
    /// </summary>
    public bool HasVacantWaterNeighbor()
    {
        foreach (var hexLand in m_Neighbors)
        {
            if (hexLand.IsWater() && !hexLand.HasPOI()) return true;
        }
        return false;
    }

    /// <summary>
    /// A non-water hex with at least one water neighbour.
    /// </summary>
    public bool IsShore()
    {
        if (IsWater()) return false;
        for (int i = 0; i < m_NeighborCount; ++i)
        {
            if (m_Neighbors[i].IsWater()) return true;
        }
        return false;
    }

    /// <summary>
    /// A water hex with at least one non-water neighbour. IsKrakenWater excludes these.
    /// </summary>
    public bool IsEdgeWater()
    {
        if (!IsWater()) return false;
        for (int i = 0; i < m_NeighborCount; ++i)
        {
            if (!m_Neighbors[i].IsWater()) return true;
        }
        return false;
    }

    public bool IsNeighborTo(HexLand _thl)
    {
        for (int i = 0; i < m_NeighborCount; ++i)
        {
            if (m_Neighbors[i] == _thl) return true;
        }
        return false;
    }

    /// <summary>
    /// Each value other than None rebuilds the in-range mesh with its own material before showing
    /// it. None, or any value not listed, only hides the mesh.
    /// </summary>
    public void SetInRange(InRangeType _t)
    {
        m_InRangeType = _t;
        if (_t == InRangeType.Normal)
        {
            m_InRangeMesh.Initialize(FTKHex.Instance.m_HexOverlayHLOS, FTKHex.gInRangeMaterial, FTKHex.Instance.m_RadiusColor);
            m_InRangeMesh.Show(false);
        }
        else if (_t == InRangeType.Bonus)
        {
            m_InRangeMesh.Initialize(FTKHex.Instance.m_HexOverlayHLOS, FTKHex.gInRangeBonusMaterial, FTKHex.Instance.m_RadiusColor);
            m_InRangeMesh.Show(false);
        }
        else if (_t == InRangeType.Teleport)
        {
            m_InRangeMesh.Initialize(FTKHex.Instance.m_HexOverlayHLOS, FTKHex.gInRangeTeleportMaterial, FTKHex.Instance.m_RadiusColor);
            m_InRangeMesh.Show(false);
        }
        else if (_t == InRangeType.Effect)
        {
            m_InRangeMesh.Initialize(FTKHex.Instance.m_HexOverlayHLOS, FTKHex.gInRangeEffectMaterial, FTKHex.Instance.m_RadiusColor);
            m_InRangeMesh.Show(false);
        }
        else if(_t == InRangeType.Pickup)
        {
            m_InRangeMesh.Initialize(FTKHex.Instance.m_HexOverlayHLOS, FTKHex.gInRangePickupMaterial, FTKHex.Instance.m_RadiusColor);
            m_InRangeMesh.Show(false);
        }
        else
            m_InRangeMesh.Hide();
    }

    /// <summary>
    /// Clears every selection visual on the hex. The number mesh goes back to the shared pool and
    /// the reference is cleared, so a later call skips that step.
    /// </summary>
    public void SetIdle()
    {
        m_ActiveMesh.Hide();
        if (m_NumberMesh)
        {
            m_NumberMesh.Hide();
            Movement.Instance.m_NumberHexBuffer.Retire(m_NumberMesh);
            m_NumberMesh = null;
        }

        var poi = GetPOI();
        if (poi)
        {
            poi.SetSelectPathVisual(false);
        }
    }

    public bool IsBoat()
    {
        return m_POI != null && m_POI is MiniHexBoat;
    }

    /// <summary>
    /// HighLight and Flash show the same active mesh and differ only in the flag passed to Show.
    /// </summary>
    public void HighLight()
    {
        m_ActiveMesh.Show(false);
    }

    public void Flash()
    {
        m_ActiveMesh.Show(true);
    }

    /// <summary>
    /// Handles a character arriving. The character is added at most once, its hex link is set, and
    /// its last hex is seeded on first placement. For the acting player, it also reveals clouds in
    /// the player reveal radius and marks discovered every hex within the character's
    /// realm-specific radius.
    /// </summary>
    public void OnPlayerEnter(CharacterOverworld _cow, bool _enterGround)
    {
        if (!m_PlayersInHex.Contains(_cow)) m_PlayersInHex.Add(_cow);
        _cow.m_OverworldDummyFX.transform.position = transform.position;
        _cow.SetHexLand(this);

        if (!_cow.m_LastHexLand) _cow.m_LastHexLand = this;

        if (_cow.m_CharacterStats.m_IsMyTurn)
        {
            // The reveal here passes false, so hidden POIs in range are revealed but not found.
            CheckReveal(GameLogic.Instance.m_PlayerRevealRadius, false);
            var list = new List<HexLand>();
            GetRange(_cow.m_CharacterStats.FindRadiusInRealm(m_HexInfo.m_Realm), SelectType.All, list);
            for (int i = 0; i < list.Count; i++)
            {
                list[i].m_IsDiscovered = true;
            }
        }
        // Per-hex flags are reset so encounter and walk logic treats this as a fresh entry.
        _cow.m_JustEnterHex = true;
        _cow.m_HadEncounterThisHex = false;
        _cow.m_EndWalk = false;

        _cow.m_Avatar.SetRealm(m_HexInfo.m_Realm);

        //only update for my turn char
        if (_cow.m_CharacterStats.m_IsMyTurn)
        {
            uiGameTrackerHUD.Instance.SetCurrentPlayerLocationDisplay(_cow);
        }

        // _enterGround decides whether the ground POI or the air POI receives the entry event.
        // Only one of the two is notified.
        if (_enterGround && m_POI)
        {
            m_POI.OnPlayerEnter(_cow);
        }
        else if (!_enterGround && m_AirPOI)
        {
            m_AirPOI.OnPlayerEnter(_cow);
        }

        // The action point label is suppressed when the POI on the character's hex shrinks the
        // player model.
        var poi = _cow.m_HexLand.GetPOI();
        if (!poi || !poi.IsScaleDownPlayer())
        {
            uiActionPointLabel.Instance.Show(_cow);
        }
    }

    /// <summary>
    /// The last hex is recorded before the character's hex link is cleared. The air POI gets the
    /// exit only if it is carrying this character; otherwise the ground POI handles it.
    /// </summary>
    public void OnPlayerExit(CharacterOverworld _cow)
    {
        m_PlayersInHex.Remove(_cow);

        _cow.m_LastHexLand = this;
        _cow.SetHexLand(null);

        if (m_AirPOI && m_AirPOI.m_CarryingPlayers.Contains(_cow))
        {
            m_AirPOI.OnPlayerExit(_cow);
        }
        else if (m_POI)
        {
            m_POI.OnPlayerExit(_cow);
        }

        if (m_PortraitHolder != null)
        {
            m_PortraitHolder.UpdateDisplay();
        }
    }

    public void OnPlayerStartLeaving(CharacterOverworld _cow)
    {
        if (m_POI)
        {
            m_POI.OnPlayerStartLeaving(_cow);
        }
    }


    /// <summary>
    /// Checks the unchecked neighbours of this hex, then recurses into every neighbour with one
    /// less radius. All calls share _checkedList, so each hex is tested once, and any neighbour
    /// with a ground POI fails the whole check. The recursion stops only when the count reaches
    /// exactly zero, so callers pass at least 1.
    /// </summary>
    bool ExpandRadius(int _clearRadius, Type _landOrSea, HashSet<HexLand> _checkedList, bool _ignoreBlocked, bool _ignoreBoundary)
    {
        bool ret = true;
        // Without _ignoreBoundary, a hex with fewer than six neighbours, at the map edge, makes
        // the area fail.
        if (m_NeighborCount != 6 && !_ignoreBoundary) return false;
        for (int i = 0; i < m_NeighborCount; ++i)
        {
            var hl = m_Neighbors[i];
            if (!_checkedList.Contains(hl))
            {
                _checkedList.Add(hl);
                if (hl.m_POI != null)
                {
                    ret = false;
                }
                else if (!_ignoreBoundary && m_Type != _landOrSea)
                {
                    ret = false;
                }
                else if (!_ignoreBlocked && m_Type == Type.Blocked)
                {
                    ret = false;
                }
            }
            if (!ret) break;
        }
        if (!ret) return false;

        _clearRadius--;
        if (_clearRadius == 0) return true;

        for (int i = 0; i < m_NeighborCount; ++i)
        {
            var hl = m_Neighbors[i];
            if (!hl.ExpandRadius(_clearRadius, _landOrSea, _checkedList, _ignoreBlocked, _ignoreBoundary)) return false;
        }

        return true;
    }

    /// <summary>
    /// The centre must be free of POIs, of the requested type and not Blocked. It is then marked as
    /// checked so the ring checks do not revisit it. For example, radius 2 tests the six
    /// neighbours, then each neighbour's unchecked neighbours, then stops.
    /// </summary>
    bool IsClearRadius(int _clearRadius, Type _landOrSea, bool _ignoreBlocked = true, bool _ignoreBoundary = true)
    {
        if (m_POI != null) return false;
        if (m_Type != _landOrSea) return false;
        if (m_Type == Type.Blocked) return false;

        var checkedList = new HashSet<HexLand>();
        checkedList.Add(this);
        return ExpandRadius(_clearRadius, _landOrSea, checkedList, _ignoreBlocked, _ignoreBoundary);
    }

    public bool IsGoodPoiHex(int _clearRadius, Type _type = Type.Land, bool _ignoreBlocked = true, bool _ignoreBoundary = true)
    {
        return IsClearRadius(_clearRadius, _type, _ignoreBlocked, _ignoreBoundary);
    }

    /// <summary>
    /// With _emptyOnly, only neighbours with no ground POI, no characters and CanTravel are
    /// eligible, and null means none qualified. Otherwise any neighbour is returned, including
    /// blocked ones, and null is returned only when there are no neighbours.
    /// </summary>
    public HexLand GetRandomNeighbor(bool _emptyOnly)
    {
        if (m_NeighborCount == 0) return null;
        if (_emptyOnly)
        {
            HexLand[] hexArray = new HexLand[m_NeighborCount];
            int realCount = 0;
            for (int i = 0; i < m_NeighborCount; ++i)
            {
                if (!m_Neighbors[i].HasPOI() && m_Neighbors[i].CanTravel() && m_Neighbors[i].m_PlayersInHex.Count == 0)
                {
                    hexArray[realCount++] = m_Neighbors[i];
                }
            }
            if (realCount == 0) return null;
            return hexArray[UnityEngine.Random.Range(0, realCount)];
        }
        return m_Neighbors[UnityEngine.Random.Range(0, m_NeighborCount)];
    }

    public bool AreNeighborsEmpty()
    {
        if (m_POI)
            return false;

        for (int i = 0; i < m_NeighborCount; ++i)
        {
            if (m_Neighbors[i].HasPOI())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Requires a full ring of six Sea neighbours, none with a ground POI, and no ground POI on
    /// this hex itself.
    /// </summary>
    public bool AreAllNeighborsEmptyWater()
    {
        if (m_POI)
            return false;

        if (m_NeighborCount != 6)
            return false;
        for (int i = 0; i < m_NeighborCount; ++i)
        {
            if (m_Neighbors[i].m_Type != Type.Sea)
            {
                return false;
            }
            if (m_Neighbors[i].HasPOI())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// True when some neighbour is Land type, or holds a boat POI (ground or air, via GetPOI),
    /// giving a place to slip to.
    /// </summary>
    public bool HasSneakHex()
    {
        if (IsWater())
        { //cannot sneak if in water.
            return false;
        }

        for (int i = 0; i < m_NeighborCount; ++i)
        {
            if (m_Neighbors[i].m_Type == Type.Land)
            {
                return true;
            }

            MiniHexInfo hexInfo = m_Neighbors[i].GetPOI();
            if (hexInfo != null && hexInfo.m_MiniHexType == MiniHexInfo.MiniHexType.Boat)
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// Uses the same filter as GetRandomFleeHex: no ground POI, travelable and not water. Call it
    /// first, because GetRandomFleeHex logs an error and returns null when nothing qualifies.
    /// </summary>
    public bool HasFleeHex()
    {
        for (int i = 0; i < m_NeighborCount; ++i)
        {
            if (!m_Neighbors[i].HasPOI() && m_Neighbors[i].CanTravel() && !m_Neighbors[i].IsWater())
            {
                return true;
            }
        }
        return false;
    }

    public HexLand GetRandomFleeHex()
    {
        List<HexLand> fleeHexes = new List<HexLand>();
        for (int i = 0; i < m_NeighborCount; ++i)
        {
            if (!m_Neighbors[i].HasPOI() && m_Neighbors[i].CanTravel() && !m_Neighbors[i].IsWater())
            {
                fleeHexes.Add(m_Neighbors[i]);
            }
        }

        if (fleeHexes.Count == 0)
        {
            Debug.LogError("Error - no flee hexes.");
            return null;
        }
        
        return fleeHexes[UnityEngine.Random.Range(0, fleeHexes.Count)];
    }

    /// <summary>
    /// Returns the first qualifying direct neighbour in array order, not a random one. Otherwise it
    /// runs a breadth-first search outward, returning the nearest hex by step count that has no
    /// characters, no ground POI and passes CanTravel. Non-qualifying hexes are still expanded, so
    /// the search can cross blocked cells, and null means the whole connected map is occupied.
    /// </summary>
    public HexLand GetNearEmpty()
    {
        for (int i = 0; i < m_NeighborCount; ++i)
        {
            if (m_Neighbors[i].m_PlayersInHex.Count == 0 && !m_Neighbors[i].HasPOI() && m_Neighbors[i].CanTravel())
            {
                return m_Neighbors[i];
            }
        }

        var visited = new HashSet<HexLand>();
        var queue = new Queue<HexLand>();
        visited.Add(this);
        queue.Enqueue(this);
        while (queue.Count > 0)
        {
            var cur = queue.Dequeue();
            for (int i = 0; i < cur.m_NeighborCount; ++i)
            {
                var n = cur.m_Neighbors[i];
                if (!visited.Add(n)) continue;
                if (n.m_PlayersInHex.Count == 0 && !n.HasPOI() && n.CanTravel()) return n;
                queue.Enqueue(n);
            }
        }
        return null;
    }

    /// <summary>
    /// Only neighbours with the same water state as this hex are eligible, so a walk never crosses
    /// the shore. It returns null when none are free.
    /// </summary>
    public HexLand GetRandomWalkHex()
    {
        bool water = IsWater();
        HexLand[] hexArray = new HexLand[m_NeighborCount];
        int realCount = 0;
        for (int i = 0; i < m_NeighborCount; ++i)
        {
            if (!m_Neighbors[i].HasPOI() && m_Neighbors[i].CanTravel() && m_Neighbors[i].IsWater() == water)
            {
                hexArray[realCount++] = m_Neighbors[i];
            }
        }
        if (realCount == 0) return null;
        return hexArray[UnityEngine.Random.Range(0, realCount)];
    }

    bool IsIncludeInCombat()
    {
        return CanTravel();
    }

    /// <summary>
    /// Reveal adds every hex in range. Land, Water, Same and All add only hexes that also pass
    /// CanTravel.
    /// </summary>
    public enum SelectType
    {
        Land,
        Water,
        Same,
        All,
        Reveal,
    };

    /// <summary>
    /// Recursive radius walk. Radius 0 yields only this hex, and each level passes the radius minus
    /// one to every neighbour; duplicates are kept out by the Contains check. A hex that fails the
    /// filter still recurses. For example, a Land select of radius 2 skips water neighbours but
    /// still collects land two steps beyond them.
    /// </summary>
    public void GetRange(int _radius, SelectType _type, List<HexLand> _list)
    {
        bool addToList = false;
        SelectType childType = _type;
        if (_type == SelectType.Reveal || _type == SelectType.All || _type == SelectType.Same) addToList = true;
        if (_type == SelectType.Land && !IsWater()) addToList = true;
        if (_type == SelectType.Water && IsWater()) addToList = true;
        if (addToList)
        {
            if(_type == SelectType.Reveal || IsIncludeInCombat())
            {
                if (!_list.Contains(this))
                {
                    _list.Add(this);
                }
            }            
        }
        if (_radius == 0) return;

        _radius--;

        // For Same, the centre's water state fixes the filter for all children: a water centre
        // gathers only water, a land centre only land.
        if (_type == SelectType.Same)
        {
            if (IsWater())
            {
                childType = SelectType.Water;
            }
            else
            {
                childType = SelectType.Land;
            }
        }

        for (int i = 0; i < m_NeighborCount; ++i)
        {
            HexLand hl = m_Neighbors[i];
            hl.GetRange(_radius, childType, _list);
        }
    }

    /// <summary>
    /// Adds only hexes reached at the end of walks of exactly _radius steps that are Land, without
    /// a ground POI and without characters. Walks can step back, so hexes closer than _radius are
    /// reached as well.
    /// </summary>
    void GetRangeEmptyHex(int _radius, List<HexLand> _list)
    {
        if (_radius == 0)
        {
            if (m_Type == Type.Land && m_POI == null && m_PlayersInHex.Count == 0 && !_list.Contains(this))
            {
                _list.Add(this);
            }
            return;
        }

        _radius--;

        for (int i = 0; i < m_NeighborCount; ++i)
        {
            HexLand hl = m_Neighbors[i];
            hl.GetRangeEmptyHex(_radius, _list);
        }
    }

    /// <summary>
    /// Builds a ring of empty land. For example, min 2 and max 5 keeps the empty land hexes
    /// reachable by five-step walks that are not within two steps. Equal radii log an error and
    /// return without touching _list.
    /// </summary>
    public void GetDestSpeicalQuestBounty(int _minRadius, int _maxRadius, List<HexLand> _list)
    {
        if(_minRadius == _maxRadius)
        {            
            Debug.LogError("GetDestSpeicalQuestBounty");
            return;
        }
        var minList = new List<HexLand>();
        var maxList = new List<HexLand>();
        GetRange(_minRadius, SelectType.All, minList);
        GetRangeEmptyHex(_maxRadius, maxList);
        foreach (var minHL in minList)
        {
            maxList.Remove(minHL);
        }

        _list.Clear();
        _list.AddRange(maxList);
    }
    /// <summary>
    /// True if any neighbour's realm water flag matches _hl's realm water flag. It is used to pull
    /// boats into land combat only when they border matching terrain.
    /// </summary>
    public bool IsNextToSameRealmType(HexLand _hl)
    {
        var isWater = _hl.IsWaterOrOceanRealm();

        for (int i = 0; i < m_NeighborCount; ++i)
        {
            if (m_Neighbors[i].IsWaterOrOceanRealm() == isWater)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Three cases. On an island, the whole connected HexInfo group joins, plus occupied
    /// neighbours. On water, this hex plus occupied boats within the radius join. On other ground,
    /// hexes within the radius join, and with _bonusRadius the extra ring at radius plus one goes
    /// into _blist.
    /// </summary>
    public void GetCombatRange(int _radius, bool _bonusRadius, List<HexLand> _list, List<HexLand> _blist)
    {
        if (IsIsland())
        { //list will contain all of connected land hex.
            _list.Add(this);
            // Group members join if they are island hexes that can be travelled, or if they have
            // characters standing on them whatever their type.
            foreach (var subLand in m_HexInfo.m_HexLands)
            {
                if (!_list.Contains(subLand))
                {
                    if (subLand.IsIsland() && subLand.IsIncludeInCombat())
                    {
                        _list.Add(subLand);
                    }
                    else if (subLand.m_PlayersInHex.Count > 0)
                    {
                        _list.Add(subLand);
                    }
                }
            }

            for (int i = 0; i < m_NeighborCount; ++i)
            {
                if (!_list.Contains(m_Neighbors[i]) && m_Neighbors[i].m_PlayersInHex.Count > 0)
                {
                    _list.Add(m_Neighbors[i]);
                }
            }
        }
        else if (IsWater())  
        {
            _list.Add(this);
            var radList = new List<HexLand>();
            GetRange(_radius, SelectType.All, radList);
            foreach (var rad in radList)
            {
                if (rad.m_POI && rad.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.Boat && rad.m_PlayersInHex.Count > 0)
                {
                    _list.Add(rad);
                }
            }
        }
        else
        { //list will only include within radius
            var radList = new List<HexLand>();
            GetRange(_radius, SelectType.All, radList);
            foreach(var rad in radList)
            {
                if (rad.m_POI && rad.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.Boat)
                {
                    if (rad.m_PlayersInHex.Count > 0 && rad.IsNextToSameRealmType(this))
                    {
                        _list.Add(rad);
                    }
                }
                else if (!rad.IsWater() && !rad.IsWaterOrOceanRealm() && rad.CanTravel())
                {
                    _list.Add(rad);
                }
            }

            if (_bonusRadius)
            {
                var blist = new List<HexLand>();
                // The bonus ring is the radius plus one area with the base area removed, then
                // filtered by the same boat and land rules.
                GetRange(_radius + 1, SelectType.All, blist);
                foreach (var rad in radList)
                {
                    blist.Remove(rad);
                }
                foreach (var bl in blist)
                {
                    if (bl.m_POI && bl.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.Boat)
                    {
                        if(bl.m_PlayersInHex.Count > 0 && bl.IsNextToSameRealmType(this))
                        {
                            _blist.Add(bl);
                        }
                    }
                    else if (!bl.IsWater() && !bl.IsWaterOrOceanRealm() && bl.CanTravel())
                    {
                        _blist.Add(bl);
                    }
                }


            }
        }
    }

    //ground or tower
    public bool IsLandWithInRadius(int _radius)
    {
        // Any non-Sea hex, Land or Blocked, returns true at once. A Sea hex looks for a travelable
        // non-water hex within the radius.
        if (m_Type != Type.Sea)
            return true;

        var list = new List<HexLand>();
        GetRange(_radius, SelectType.Land, list);
        return (list.Count > 0);
    }

    public bool HasPOI()
    {
        return (m_POI != null);
    }

    /// <summary>
    /// Clears the ground POI. The overlay then falls back to the air POI's colour, or hides. Any
    /// characters here are laid out again around the centre.
    /// </summary>
    public void RemovePOI()
    {
        m_POI = null;
        if (m_AirPOI == null)
        {
            m_POIColor.Hide();
        }
        else
        {
            SetPOIColor();
        }
        if (m_PlayersInHex.Count > 0)
        {
            ArrangePlayer();
        }
    }

    public void RemoveAirPOI()
    {
        m_AirPOI = null;
        if (m_POI == null)
        {
            m_POIColor.Hide();
        }
        else
        {
            SetPOIColor();
        }
    }

    /// <summary>
    /// The dungeon name wins only when the POI is a dungeon and the character reports being in a
    /// dungeon; otherwise the realm name is shown.
    /// </summary>
    public string GetLocationDisplayValue(CharacterOverworld _cow)
    {
        // if in dungeon radius of dungeon, dungeon name will be displayed
        if ((GetPOI() is MiniHexDungeon) && _cow.IsInDungeon())
        {
            return GetPOI().GetPOIDisplayValue();
        }

        return GetRealmDisplayValue();
    }

    public string GetRealmDisplayValue()
    {
        // The localisation key is built as "STR_" + the realm type value + "Display".
        return FTKHub.Localized<TextLore>("STR_" + m_HexInfo.m_RealmTypeValue + "Display");
    }

    public Vector3 GetPosition()
    {
        return transform.position;
    }

    public GameObject GetGameObject()
    {
        return this.gameObject;
    }

    /// <summary>
    /// Returns 0 outright when the ground POI is an enemy or an enemy camp. Otherwise it counts
    /// characters here who are waiting to respawn, leaving out _currentPlayer.
    /// </summary>
    public int GetDeadPlayerCount(CharacterOverworld _currentPlayer = null)
    {
        if (m_POI)
        {
            if (m_POI is MiniHexEnemy || m_POI is MiniHexEnemyCamp)
            {
                return 0;
            }
        }
        int liveCount = 0;
        foreach (CharacterOverworld cow in m_PlayersInHex)
        {
            if (cow.m_WaitForRespawn && cow != _currentPlayer)
            {
                ++liveCount;
            }
        }
        return liveCount;
    }

    /// <summary>
    /// Reveals every hex within the radius using the Reveal filter, so untravelable hexes clear
    /// too. With _findPoi, a hidden POI that is not find-locked is also found.
    /// </summary>
    public void CheckReveal(int _rad, bool _findPoi = false)
    {
        if (gRevealList == null)
        {
            gRevealList = new List<HexLand>();
        }
        gRevealList.Clear();
        GetRange(_rad, SelectType.Reveal, gRevealList);
        foreach (HexLand hl in gRevealList)
        {
            hl.Reveal();
            if (hl.HasPOI())
            {
                if (hl.m_POI.m_Hidden && !hl.m_POI.m_FindLock)
                {
                    if (_findPoi)
                    {
                        hl.m_POI.FindPoi(true, false);
                    }
                }
            }
        }
    }

    public void Reveal()
    {
        m_IsRevealed = true;
        foreach (var cloud in m_Clouds)
        {
            cloud.ScaleCloudDown();
        }
    }

    /// <summary>
    /// Reveals this hex and its direct neighbours only, without the range walk.
    /// </summary>
    public void RevealNeighbor()
    {
        Reveal();
        for (int i = 0; i < m_NeighborCount; ++i)
        {
            m_Neighbors[i].Reveal();
        }
    }

    /// <summary>
    /// Only hexes currently revealed are unrevealed, so clouds already up are not scaled up again.
    /// </summary>
    public void CheckUnreveal(int _rad)
    {
        var list = new List<HexLand>();
        GetRange(_rad, SelectType.Reveal, list);
        foreach (HexLand hl in list)
        {
            if (hl.m_IsRevealed)
            {
                hl.Unreveal();
            }
        }
    }

    public void Unreveal()
    {
        m_IsRevealed = false;
        foreach (var cloud in m_Clouds)
        {
            cloud.ScaleCloudUp();
        }
    }

    /// <summary>
    /// Centre distance in hex units, raised by ATTACK_MULT when the destination holds an enemy,
    /// camp, curse, poison, chaos or fire POI. A plain step of 1.0 becomes 1.25, which makes the
    /// path search prefer going around hazards.
    /// </summary>
    public static float Distance(HexLand _from, HexLand _to)
    {
        float ret = (_from.transform.position - _to.transform.position).magnitude / GameLogic.HEX_UNIT;
        if (_to.m_POI)
        {
            if (_to.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.Enemy ||
                _to.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.EnemyCamp ||
                _to.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.Curse ||
                _to.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.Poison ||
                _to.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.Chaos ||
                _to.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.Fire)
            {
                ret *= ATTACK_MULT;
            }
        }
        return ret;
    }

    /// <summary>
    /// Linear scan of a non-empty list. On ties the earliest hex wins, and every hex in the list
    /// must have an f score.
    /// </summary>
    static HexLand GetLowestFScore(List<HexLand> _list, Dictionary<HexLand, float> _FScore)
    {
        HexLand ret = _list[0];
        foreach (HexLand hl in _list)
        {
            if (_FScore[hl] < _FScore[ret])
            {
                ret = hl;
            }
        }
        return ret;
    }

    /// <summary>
    /// Follows parent links from _cur back to a hex with no parent (the search start). It then
    /// reverses the list, so the path runs from start to _cur and includes both ends.
    /// </summary>
    static List<HexLand> ReconstructPath(Dictionary<HexLand, HexLand> _cameFrom, HexLand _cur)
    {
        List<HexLand> ret = new List<HexLand>();
        ret.Add(_cur);
        HexLand[] keys = new HexLand[_cameFrom.Keys.Count];
        _cameFrom.Keys.CopyTo(keys, 0);
        var keyList = FTKUtil.ArrayToList<HexLand>(keys);
        while (keyList.Contains(_cur))
        {
            _cur = _cameFrom[_cur];
            ret.Add(_cur);
        }

        ret.Reverse();
        return ret;
    }
    /// <summary>
    /// Used when the goal was not reached. It picks the explored hex with a parent that is closest
    /// to the goal and returns the path to it, or an empty list when nothing beyond the start was
    /// explored.
    /// </summary>
    static List<HexLand> ReconstructPath2(Dictionary<HexLand, HexLand> _cameFrom, HexLand _start, HexLand _goal)
    {
        List<HexLand> ret = new List<HexLand>();
        HexLand bHexLand = null;
        float dist = float.PositiveInfinity;
        foreach (var cur in _cameFrom.Keys)
        {
            var d = Distance(cur, _goal);
            if (d < dist)
            {
                dist = d;
                bHexLand = cur;
            }
        }
        if (bHexLand != null)
        {
            ret = ReconstructPath(_cameFrom, bHexLand);
        }
        return ret;
    }

    public enum PathFindingStartState
    {
        OnLand,
        OnBoat,
        InAirShip,
        OnTower,
    };

    /// <summary>
    /// Ground and boat moves need both hexes to be travelable. Going from water to land requires a
    /// boat on the source hex or a boat start state, and a water-to-land step into a boat hex is
    /// allowed. Going from land to water is allowed only into a boat hex. Air moves are free,
    /// except that from an air dock they may only go to another dock or an airship.
    /// </summary>
    private static bool IsPathConnected(HexLand _from, HexLand _to, PathFindingStartState _startState)
    {
        if (_startState == PathFindingStartState.OnBoat || _startState == PathFindingStartState.OnLand)
        {
            if (!_to.CanTravel() || !_from.CanTravel())
            {
                return false;
            }
            bool fromBoat = false;
            bool toBoat = false;
            if (_from.m_POI && _from.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.Boat)
            {
                fromBoat = true;
            }
            if (_to.m_POI && _to.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.Boat)
            {
                toBoat = true;
            }
            if (_from.IsWater() && !_to.IsWater())
            {
                if (!fromBoat && _startState != PathFindingStartState.OnBoat)
                {
                    return false;
                }
                if (toBoat)
                {
                    return true;
                }
            }
            if (!_from.IsWater() && _to.IsWater() && !toBoat)
            {
                return false;
            }

            return true;
        }
        else
        {
            bool fromAirDock = _from.m_AirPOI && _from.m_AirPOI.m_AirDock;

            bool toAirShip = _to.m_AirPOI && _to.m_AirPOI.m_MiniHexType == MiniHexInfo.MiniHexType.AirShip;
            bool toAirDock = _to.m_AirPOI && _to.m_AirPOI.m_AirDock;

            if(fromAirDock)
            {
                return (toAirDock || toAirShip);
            }

            return true;
        }
    }

    /// <summary>
    /// A* search with g as the summed Distance and f as g plus the straight Distance to the goal.
    /// It returns true with a full start-to-goal path. If the open set grows past 25 hexes or
    /// empties first, it returns false with a partial path toward the closest explored hex.
    /// </summary>
    public static bool FindPath(HexLand _start, HexLand _goal, PathFindingStartState _startState, ref List<HexLand> _path)
    {
        List<HexLand> closedSet = new List<HexLand>();
        List<HexLand> openSet = new List<HexLand>();
        Dictionary<HexLand, HexLand> cameFrom = new Dictionary<HexLand, HexLand>();
        Dictionary<HexLand, float> gScore = new Dictionary<HexLand, float>();
        Dictionary<HexLand, float> fScore = new Dictionary<HexLand, float>();
        gScore[_start] = 0;
        fScore[_start] = Distance(_start, _goal);
        openSet.Add(_start);
        while (openSet.Count != 0)
        {
            if (openSet.Count > 25) break;
            HexLand cur = GetLowestFScore(openSet, fScore);
            if (cur == _goal)
            {
                _path = ReconstructPath(cameFrom, cur);
                return true;
            }
            openSet.Remove(cur);
            closedSet.Add(cur);
            for (int i = 0; i < cur.m_NeighborCount; ++i)
            {
                HexLand hexLand = cur.m_Neighbors[i];
                if (!IsPathConnected(cur, hexLand, _startState))
                {
                    continue;
                }

                if (closedSet.Contains(hexLand)) continue;

                float tg = gScore[cur] + Distance(cur, hexLand);

                // A new neighbour is queued and scored straight away. A queued one is only
                // rescored when this route is strictly cheaper.
                if (!openSet.Contains(hexLand))
                {
                    openSet.Add(hexLand);
                }
                else if (tg >= gScore[hexLand])
                {
                    continue;
                }

                cameFrom[hexLand] = cur;
                gScore[hexLand] = tg;
                fScore[hexLand] = tg + Distance(hexLand, _goal);
            }
        }

        _path = ReconstructPath2(cameFrom, _start, _goal);

        return false;
    }


    /// <summary>
    /// Counts clouds that are up and marks the hex revealed while that fraction is below
    /// m_CloudRevealRatio. With no clouds, the division is 0/0 (NaN), the comparison is false, and
    /// the hex reads as unrevealed.
    /// </summary>
    public void CheckCloud()
    {
        int revealedCount = 0;
        foreach (var cloud in m_Clouds)
        {
            if (cloud.m_IsUp) revealedCount++;
        }

        var ratio = (float)revealedCount / (float)m_Clouds.Count;

        m_IsRevealed = ratio < GameLogic.Instance.m_CloudRevealRatio;
    }

    /// <summary>
    /// Classifies a nearby hex by its offset. Equal z goes to slot 6 for positive x, otherwise slot
    /// 2. Negative z goes to slot 7 for positive x, otherwise slot 1. Positive z goes to slot 5 for
    /// positive x, otherwise slot 3.
    /// </summary>
    public void AssignSpatialNeighbor(HexLand _hl)
    {
        Vector3 dv = _hl.transform.position - transform.position;
        //left or right
        if (Mathf.Abs(dv.z) < 0.001f)
        {
            if (dv.x > 0)
            {
                m_SpatialNeighbors[6] = _hl;
            }
            else
            {
                m_SpatialNeighbors[2] = _hl;
            }
        }
        //top or bottom
        else if (dv.z < 0)
        {
            if (dv.x > 0)
            {
                m_SpatialNeighbors[7] = _hl;
            }
            else
            {
                m_SpatialNeighbors[1] = _hl;
            }
        }
        else
        {
            if (dv.x > 0)
            {
                m_SpatialNeighbors[5] = _hl;
            }
            else
            {
                m_SpatialNeighbors[3] = _hl;
            }
        }
    }

    /// <summary>
    /// Derives slot 0 from the slot 7 hex's slot 1, falling back to the slot 1 hex's slot 7. Slot 4
    /// comes from slot 5's slot 3, or slot 3's slot 5. It must run after AssignSpatialNeighbor has
    /// filled every hex.
    /// </summary>
    public void ResolveTopAndBottom()
    {
        if (m_SpatialNeighbors[7] != null)
        {
            HexLand topRight = m_SpatialNeighbors[7];

            if (topRight.m_SpatialNeighbors[1] != null)
            {
                m_SpatialNeighbors[0] = topRight.m_SpatialNeighbors[1];
            }
        }
        else if (m_SpatialNeighbors[1] != null)
        {
            HexLand topLeft = m_SpatialNeighbors[1];

            if (topLeft.m_SpatialNeighbors[7] != null)
            {
                m_SpatialNeighbors[0] = topLeft.m_SpatialNeighbors[7];
            }
        }

        if (m_SpatialNeighbors[5] != null)
        {
            HexLand bottomRight = m_SpatialNeighbors[5];
            if (bottomRight.m_SpatialNeighbors[3] != null)
            {
                m_SpatialNeighbors[4] = bottomRight.m_SpatialNeighbors[3];
            }
        }
        else if (m_SpatialNeighbors[3] != null)
        {
            HexLand bottomLeft = m_SpatialNeighbors[3];
            if (bottomLeft.m_SpatialNeighbors[5] != null)
            {
                m_SpatialNeighbors[4] = bottomLeft.m_SpatialNeighbors[5];
            }
        }
    }

    /// <summary>
    /// Fraction of clouds that are up, from 0 to 1. An empty cloud list gives NaN from the float
    /// division.
    /// </summary>
    public float GetCloudCoverlRatio()
    {
        float ret = 0;
        foreach (var cloud in m_Clouds)
        {
            if (cloud.m_IsUp)
                ret++;
        }
        ret /= m_Clouds.Count;
        return ret;
    }

    public enum Neighbor
    {
        top = 0,
        topRight = 1,
        right = 2,
        bottomRight = 3,
        bottom = 4,
        bottomLeft = 5,
        left = 6,
        topLeft = 7,
    };

    /// <summary>
    /// Falls back to this hex when the slot is empty, so callers never receive null.
    /// </summary>
    public HexLand TryGetSpatialNeighbor(Neighbor _n)
    {
        if (m_SpatialNeighbors[(int)_n] != null)
            return m_SpatialNeighbors[(int)_n];
        return this;
    }

    public bool RealmHasPort()
    {
        var realmDB = FTK_realmDB.Get(m_HexInfo.m_Realm);
        return realmDB.m_HasPorts;
    }

    /// <summary>
    /// Largest m_WaterSize among water neighbours. It returns 0 when no neighbour is water.
    /// </summary>
    public int BodyOfWaterSize()
    {
        int bigSize = 0;
        for (int i = 0; i < m_NeighborCount; ++i)
        {
            var neighbor = m_Neighbors[i];
            if (!neighbor.IsWater()) continue;
            if (neighbor.m_HexInfo.m_WaterSize > bigSize)
            {
                bigSize = neighbor.m_HexInfo.m_WaterSize;
            }
        }
        return bigSize;
    }

    /// <summary>
    /// Returns where the next character should stand, given how many are already on the hex. With
    /// two or more, only the first two entries are moved.
    /// </summary>
    public Vector3 PartyPlacementAdd1()
    {
        if (m_PlayersInHex.Count == 0)
        {
            return transform.position;
        }
        else if (m_PlayersInHex.Count == 1)
        {
            return PartyPlacement1Add1();
        }
        else
        {
            return PartyPlacement2Add1();
        }
    }

    /// <summary>
    /// Pushes the existing character out to m_GroupRadius along its current bearing from the
    /// centre, choosing a random bearing if it stands on the centre. It returns the opposite point
    /// for the newcomer.
    /// </summary>
    Vector3 PartyPlacement1Add1()
    {
        CharacterOverworld cow = m_PlayersInHex[0];
        Vector3 dir = cow.transform.position - transform.position;
        Vector3 dNorm = Quaternion.Euler(0, Random.Range(0f, 360f), 0) * Vector3.forward;
        float mag = dir.magnitude;
        if (mag > 0.001f) dNorm = dir / mag;
        cow.transform.position = transform.position + dNorm * GameLogic.Instance.m_GroupRadius;
        Vector3 ret = transform.position - dNorm * GameLogic.Instance.m_GroupRadius;
        return ret;
    }

    /// <summary>
    /// Takes the bearing between the two characters and turns it 90 degrees to get the newcomer's
    /// spot. The two existing characters go to ±120 degrees from that spot, forming a triangle on
    /// the group radius. For example, a pair lying along +z gives the newcomer +x.
    /// </summary>
    Vector3 PartyPlacement2Add1()
    {
        CharacterOverworld cow0 = m_PlayersInHex[0];
        CharacterOverworld cow1 = m_PlayersInHex[1];
        Vector3 dir = cow0.transform.position - cow1.transform.position;
        float mag = dir.magnitude;
        Vector3 dNorm = Quaternion.Euler(0, Random.Range(0f, 360f), 0) * Vector3.forward;
        if (mag > 0.001f) dNorm = dir / mag;
        Vector3 newDNorm = Quaternion.Euler(0, 90, 0) * dNorm;
        Vector3 newCenter = transform.position + newDNorm * GameLogic.Instance.m_GroupRadius;
        dNorm = Quaternion.Euler(0, 120, 0) * newDNorm;
        cow0.transform.position = transform.position + dNorm * GameLogic.Instance.m_GroupRadius;
        dNorm = Quaternion.Euler(0, -120, 0) * newDNorm;
        cow1.transform.position = transform.position + dNorm * GameLogic.Instance.m_GroupRadius;
        return newCenter;
    }

    /// <summary>
    /// Rebuilds the list one character at a time so each placement sees only the characters already
    /// re-added, keeping the original order.
    /// </summary>
    public void ArrangePlayer()
    {
        List<CharacterOverworld> list = new List<CharacterOverworld>(m_PlayersInHex);

        m_PlayersInHex.Clear();
        foreach (CharacterOverworld cow in list)
        {
            cow.transform.position = PartyPlacementAdd1();
            m_PlayersInHex.Add(cow);
        }
    }

    public void AddPortraitHolder()
    {
        // Sends the request to every client, including this one, identified by the hex ID.
        GameFlow.Instance.RPCAllSelf("AddPortraitHolderRPC", GetHexLandID());
    }

    /// <summary>
    /// Creates the portrait holder at most once, then hides the action point label and refreshes
    /// the holder.
    /// </summary>
    public void AddPortraitHolder2()
    {
        if (m_PortraitHolder == null)
        {
            m_PortraitHolder = uiPortraitHolderManager.Instance.Create(this);
        }
        uiActionPointLabel.Instance.Hide();
        m_PortraitHolder.UpdateDisplay();
    }
    /// <summary>
    /// Only the ground POI decides whether characters here are drawn scaled down.
    /// </summary>
    public bool IsScaleDownGroundPlayer()
    {
        if (m_POI == null) return false;
        return m_POI.IsScaleDownPlayer();
    }

    public bool IsFullscaleGroundPlayer()
    {
        return !IsScaleDownGroundPlayer();
    }

    /// <summary>
    /// The ground POI takes priority; the air POI is returned only when there is no ground POI.
    /// </summary>
    public MiniHexInfo GetPOI()
    {
        if (m_POI)
        {
            return m_POI;
        }
        else if(m_AirPOI)
        {
            return m_AirPOI;
        }

        return null;
    }

    /// <summary>
    /// Scans the global land, water and non-walkable hex lists rather than this hex's
    /// neighbourhood. Every hex the client accepts gets the Teleport overlay and is recorded in the
    /// shared pick list.
    /// </summary>
    public void SetPickRangeOn(Movement.IPickHexClient _pickClient)
    {
        SetPickRangeList(GameLogic.Instance.m_AllLandHexes, _pickClient);
        SetPickRangeList(GameLogic.Instance.m_AllWaterHexes, _pickClient);
        SetPickRangeList(GameLogic.Instance.m_AllNonWalkableHexes, _pickClient);
    }

    void SetPickRangeList(List<HexLand> _hlList, Movement.IPickHexClient _pickClient)
    {
        foreach (var bhl in _hlList)
        {
            if (!_pickClient.PickHexValidCallback(bhl)) continue;

            bhl.SetInRange(InRangeType.Teleport);
            InRangeDrawer.gPickRadiusHexList.Add(bhl);
        }
    }

    /// <summary>
    /// Marks every travelable hex within the radius with the Effect overlay and records it in the
    /// shared effect list.
    /// </summary>
    public void SetEffectRangeOn(int _radius)
    {
        var hlList = new List<HexLand>();
        GetRange(_radius, SelectType.All, hlList);

        foreach (var hl in hlList)
        {
            hl.SetInRange(InRangeType.Effect);
            InRangeDrawer.gEffectRadiusHexList.Add(hl);
        }
    }

    /// <summary>
    /// An existing ping is always cleared first. If that ping was on this hex, the call stops
    /// there, toggling it off; otherwise the ping moves here, a chat line names the character, and
    /// the marker is shown.
    /// </summary>
    public void TogglePing(CharacterOverworld _cow)
    {
        if (_cow.m_PingHex != HexLandID.NullHexLandID)
        {
            bool duplicate = false;
            if (_cow.m_PingHex == GetHexLandID())
            {
                duplicate = true;
            }
            _cow.m_PingHex.GetHexLand().Ping(false, _cow);
            if (duplicate) return;
        }
        _cow.m_PingHex = GetHexLandID();

        var str = FTKHub.Localized<TextMisc>("STR_chat_drop_ping");
        str = string.Format(str, _cow.m_CharacterStats.m_CharacterName);

        if (uiChatBox.Instance)
            uiChatBox.Instance.AddMessage(Color.white, string.Empty, str);

        Ping(true, _cow);
    }

    /// <summary>
    /// Turning a ping on creates this hex's marker holder lazily, then reuses or assigns the
    /// character's marker, tints it with the character's colour, and plays a flash effect and
    /// sound. Turning it off clears the ping ID and detaches and hides the marker.
    /// </summary>
    public void Ping(bool _on, CharacterOverworld _cow)
    {
        if (_on)
        {
            if (m_MarkerHolder == null)
            {
                m_MarkerHolder = uiQuestMarkerManager.Instance.CreateHolder(this, false);
            }
            if (_cow.m_HexPingMarker == null)
                _cow.m_HexPingMarker = uiQuestMarkerManager.Instance.Assign(m_MarkerHolder);
            else
                _cow.m_HexPingMarker.SetMarker(m_MarkerHolder);
            _cow.m_HexPingMarker.m_IsPing = true;

            _cow.m_HexPingMarker.m_RawImage.color = VisualParams.Instance.m_ColorTints.GetColorCorrect(_cow.m_CharacterStats.m_ColorMain);

            //instantiate flash fx item
            GameObject.Instantiate(FTKHex.Instance.m_GenericPoiFlashFx, transform.position, Quaternion.identity);

            AudioManager.Instance.AudioEvent("Play_gui_ex_poi_flash");
        }
        else
        {
            _cow.m_PingHex = HexLandID.NullHexLandID;
            _cow.m_HexPingMarker.RemoveFromMarkerHolder(m_MarkerHolder);
            _cow.m_HexPingMarker.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Samples hex groups at random without replacement. It skips any group within
    /// m_ScourgeCloudMinDist hex units of a character's navigator. It accepts a group with more
    /// than half its hexes revealed, returning one of those revealed hexes at random: 4 of 7
    /// revealed passes, 3 of 7 does not. It returns null if no group qualifies.
    /// </summary>
    public static HexLand GetScourgeCloudHexLand()
    {
        var list = new LinkedList<HexInfo>(GameFlowMC.Instance.m_HexInfos);
        var tempList = new List<HexLand>();
        while (list.Count > 0)
        {
            int rand = Random.Range(0, list.Count);
            var node = list.First;
            int i;
            for (i = 0; i < rand; ++i)
            {
                node = node.Next;
            }

            //=============Check If Passed MinimumRadius==============
            float shortLength = float.MaxValue;
            foreach (CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds)
            {
                float d = (node.Value.transform.position - cow.m_Navigator.transform.position).magnitude;
                if (d < shortLength)
                {
                    shortLength = d;
                }
            }
            // With no characters, the shortest distance stays at float.MaxValue, so every group
            // passes the distance test.
            if (shortLength > GameLogic.HEX_UNIT * VisualParams.Instance.m_ScourgeCloudMinDist)
            {
                //=============Check If It is Revealed==============
                int revealed = 0;
                tempList.Clear();
                foreach (var hl in node.Value.m_HexLands)
                {
                    if (hl.m_IsRevealed)
                    {
                        tempList.Add(hl);
                        revealed++;
                    }
                }
                float ratio = (float)revealed / (float)node.Value.m_HexLands.Length;
                if (tempList.Count > 0 && ratio > 0.5f)
                {
                    return tempList[Random.Range(0, tempList.Count)];
                }
            }
            list.Remove(node);
        }
        return null;
    }

    /// <summary>
    /// False only for the Arctic, Tundra and GuardianForest realms.
    /// </summary>
    public bool IsNormalColor()
    {
        if (m_HexInfo.m_Realm == FTK_realm.ID.Arctic || m_HexInfo.m_Realm == FTK_realm.ID.Tundra
            || m_HexInfo.m_Realm == FTK_realm.ID.GuardianForest)
        {
            return false;
        }

        return true;
    }
}
