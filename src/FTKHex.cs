/*
 * Holds the shared hex-map visuals and the random hex pickers used by world generation and event
 * placement. Awake builds static MaterialPropertyBlocks from inspector colours and textures, so
 * other code can read those statics only after this component has awoken. The Environment and
 * Colors lookups map realms and mini-hex types to prefabs and colours. The pickers draw random
 * HexLand tiles from GameLogic lists or from caller lists, redrawing while a tile holds a POI, has
 * players, cannot be travelled or sits on an avoid list. GetRandomHexNearPlayers filters by
 * distance to the overworld characters and can hand off to GetRandomHexSpaceOut.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using FullInspector;
using Random = UnityEngine.Random;
using HutongGames.PlayMaker;

/// <summary>
/// Scene component holding hex overlay materials, FX prefabs and weather prefab tables, plus the
/// random hex selection helpers.
/// </summary>
public class FTKHex : BaseBehavior
{
    /// <summary>
    /// Inspector pair linking a mini-hex type to the tint that FindPOIColor returns for it.
    /// </summary>
    [System.Serializable]
    public class POIColor
    {
        public MiniHexInfo.MiniHexType m_Type;
        public Color m_Color;
    }
    public POIColor[] m_HexColors;
    public Vector3[] m_HexMasterPos;
    /// <summary>
    /// Singleton cache, filled lazily by Instance; Awake does not assign it.
    /// </summary>
    static public FTKHex gFTKHex;
    /// <summary>
    /// Counted in hex units: IsTooCloseToAvoidList multiplies it by GameLogic.HEX_UNIT to get the
    /// minimum world distance from avoided hexes.
    /// </summary>
    static int DARK_CAVE_TOO_CLOSE = 6;

    public Dictionary<MiniHexStoneHero.StoneHeroType, Material> m_StoneHeroMaterials = new Dictionary<MiniHexStoneHero.StoneHeroType, Material>();

    public GameObject m_Clouds;
    public Material m_ScourgeCloudMat;

    public GameObject m_ChaosRainFX;
    public GameObject m_TrapDisarmFX;
    
    public GameObject m_WaterPoiBase;    
    public GameObject m_UnknownPrefab;

    public GameObject m_DemisEnemyPlaceHolderPrefab;
    public GameObject m_UnknownSpecialPrefab;
    public GameObject m_BrokenSanctum;
    public GameObject m_BrokenSanctumGrand;
    public GameObject m_hauntFX;
    public GameObject m_PoiActiveFX;
    public GameObject m_HexHighlightFX;
    public GameObject m_SanctumActivateFX;
    public GameObject m_PoiPuffFX;
    public GameObject m_FxQuestLock;
    public GameObject m_FxHarazuelQuestLock;

    public GameObject m_GenericPoiFlashFx;
    public AnimationCurve m_FlashingCurve;
    public float m_FlashingDuration;

    public Dictionary<WeatherManager.RainType, GameObject> m_RainPrefabs = new Dictionary<WeatherManager.RainType, GameObject>();
    public Dictionary<WeatherManager.StormType, GameObject> m_StormPrefabs = new Dictionary<WeatherManager.StormType, GameObject>();
    public Dictionary<DungeonMerchant.DungeonMerchantType, GameObject> m_DungeonMerchantPrefabs = new Dictionary<DungeonMerchant.DungeonMerchantType, GameObject>();

    public Material m_HexOverlay;
    public Material m_HexOverlayHL;
    public Material m_HexOverlayHLSea;
    public Material m_HexOverlayHLDark;
    public Material m_HexOverlayHLOS;
    public Material m_HexOverlayHLSeeThrough;
    public Texture2D m_IdleTexture;
    public Texture2D m_IdleHiddenTexture;
    public Texture2D m_ActiveTexture;
    public Texture2D m_RadiusTexture;
    public Texture2D m_BonusRadiusTexture;
    public Texture2D m_EffectRadiusTexture;
    public Texture2D m_PickupRadiusTexture;
    public Texture2D[] m_NumberTexture;
    public Texture2D[] m_NumberTextureSea;
    public Texture2D[] m_NumberTextureDark;

    public GameObject m_AmbientSnowFX;

    public Color m_ActiveColor;
    public Color[] m_ActiveColors;
    public Color m_IdleColor;
    public Color m_HiddenColor;
    public Color m_RadiusColor;
    public Color m_RadiusBonusColor = Color.green;
    public Color m_RadiusTeleportColor = Color.cyan;
    public Color m_RadiusEffectColor = Color.cyan;
    public Color m_RadiusPickupColor = Color.cyan;
    public Mesh m_HexLandMesh;
    public Material m_HexLandMaterial;

    static public MaterialPropertyBlock gFlashingMaterial;
    static public MaterialPropertyBlock gInRangeFlashingMaterial;
    static public MaterialPropertyBlock gIdleMaterial;
    static public MaterialPropertyBlock gIdleHiddenMaterial;
    static public MaterialPropertyBlock gActiveMaterial;
    static public MaterialPropertyBlock gInRangeMaterial;
    static public MaterialPropertyBlock gInRangeBonusMaterial;
    static public MaterialPropertyBlock gInRangeTeleportMaterial;
    static public MaterialPropertyBlock gInRangeEffectMaterial;
    static public MaterialPropertyBlock gInRangePickupMaterial;
    static public MaterialPropertyBlock[][] gNumberMaterial;
    static public MaterialPropertyBlock[][] gNumberMaterialSea;
    static public MaterialPropertyBlock[][] gNumberMaterialDark;
    static public MaterialPropertyBlock[] gPOIMaterial;
    /// <summary>
    /// Overlay states for number tiles; COUNT sizes the first dimension of the gNumberMaterial
    /// arrays and must match the entries in m_ActiveColors.
    /// </summary>
    public enum ActiveMode
    {
        Commited,
        Trying,
        OutOfRange,
        COUNT
    }


    /// <summary>
    /// Returns the cached instance, falling back to a scene search the first time or after the
    /// cached object is destroyed; returns null when none exists.
    /// </summary>
    public static FTKHex Instance
    {
        get
        {
            if (gFTKHex == null)
            {
                gFTKHex = FindObjectOfType<FTKHex>();
            }
            return gFTKHex;
        }
    }

#region Start
    /// <summary>
    /// Publishes this component to PlayMaker through the global FsmObject "compFTKHex", then
    /// rebuilds every static property block from the inspector values.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // GetFsmObject is used without a null check, so the global variable must exist in the
        // PlayMaker globals.
        FsmObject var = FsmVariables.GlobalVariables.GetFsmObject("compFTKHex");
        var.Value = this;
        gFlashingMaterial = new MaterialPropertyBlock();
        gInRangeFlashingMaterial = new MaterialPropertyBlock();
        gIdleMaterial = new MaterialPropertyBlock();
        gIdleHiddenMaterial = new MaterialPropertyBlock();
        gActiveMaterial = new MaterialPropertyBlock();
        gInRangeMaterial = new MaterialPropertyBlock();
        gInRangeBonusMaterial = new MaterialPropertyBlock();
        gInRangeTeleportMaterial = new MaterialPropertyBlock();
        gInRangeEffectMaterial = new MaterialPropertyBlock();
        gInRangePickupMaterial = new MaterialPropertyBlock();

        // Number blocks are indexed [mode][digit texture]; each mode row has as many entries as
        // m_NumberTexture.
        gNumberMaterial = new MaterialPropertyBlock[(int)ActiveMode.COUNT][];
        gNumberMaterialSea = new MaterialPropertyBlock[(int)ActiveMode.COUNT][];
        gNumberMaterialDark = new MaterialPropertyBlock[(int)ActiveMode.COUNT][];
        for (int o = 0; o < (int)ActiveMode.COUNT; o++)
        {
            gNumberMaterial[o] = new MaterialPropertyBlock[m_NumberTexture.Length];
            gNumberMaterialSea[o] = new MaterialPropertyBlock[m_NumberTexture.Length];
            gNumberMaterialDark[o] = new MaterialPropertyBlock[m_NumberTexture.Length];
        }

        gIdleMaterial.SetColor("_TintColor", m_IdleColor);
        gIdleHiddenMaterial.SetColor("_TintColor", m_HiddenColor);
        gActiveMaterial.SetColor("_TintColor", m_ActiveColor);
        gFlashingMaterial.SetColor("_TintColor", m_ActiveColor);
        gInRangeFlashingMaterial.SetColor("_TintColor", m_RadiusColor);
        gInRangeMaterial.SetColor("_TintColor", m_RadiusColor);
        gInRangeBonusMaterial.SetColor("_TintColor", m_RadiusBonusColor);
        gInRangeTeleportMaterial.SetColor("_TintColor", m_RadiusTeleportColor);
        gInRangeEffectMaterial.SetColor("_TintColor", m_RadiusEffectColor);
        gInRangePickupMaterial.SetColor("_TintColor", m_RadiusPickupColor);
        
        gIdleMaterial.SetTexture("_MainTex", m_IdleTexture);
        gIdleHiddenMaterial.SetTexture("_MainTex", m_IdleHiddenTexture);
        gActiveMaterial.SetTexture("_MainTex", m_ActiveTexture);
        gFlashingMaterial.SetTexture("_MainTex", m_ActiveTexture);
        gInRangeMaterial.SetTexture("_MainTex", m_RadiusTexture);
        gInRangeFlashingMaterial.SetTexture("_MainTex", m_RadiusTexture);
        gInRangeBonusMaterial.SetTexture("_MainTex", m_BonusRadiusTexture);
        gInRangeEffectMaterial.SetTexture("_MainTex", m_EffectRadiusTexture);
        gInRangePickupMaterial.SetTexture("_MainTex", m_PickupRadiusTexture);

        // Each digit texture gets one block per ActiveMode, tinted with m_ActiveColors[mode]; the
        // Sea and Dark texture arrays must be at least as long as m_NumberTexture.
        for (int x = 0; x < m_NumberTexture.Length; x++)
        {
            for (int o = 0; o < (int)ActiveMode.COUNT; o++)
            { 
                gNumberMaterial[o][x] = new MaterialPropertyBlock();
                gNumberMaterial[o][x].SetColor("_TintColor", m_ActiveColors[o]);
                gNumberMaterial[o][x].SetTexture("_MainTex", m_NumberTexture[x]);

                gNumberMaterialSea[o][x] = new MaterialPropertyBlock();
                gNumberMaterialSea[o][x].SetColor("_TintColor", m_ActiveColors[o]);
                gNumberMaterialSea[o][x].SetTexture("_MainTex", m_NumberTextureSea[x]);

                gNumberMaterialDark[o][x] = new MaterialPropertyBlock();
                gNumberMaterialDark[o][x].SetColor("_TintColor", m_ActiveColors[o]);
                gNumberMaterialDark[o][x].SetTexture("_MainTex", m_NumberTextureDark[x]);

            }
        }

        // One block per MiniHexType value from 0 to 20, each using the idle texture tinted by
        // FindPOIColor, so types without a colour entry render black.
        gPOIMaterial = new MaterialPropertyBlock[21];
        for (int x = 0; x < gPOIMaterial.Length; x++)
        {
            gPOIMaterial[(int)x] = new MaterialPropertyBlock();
            MiniHexInfo.MiniHexType mht = (MiniHexInfo.MiniHexType)x;
            gPOIMaterial[(int)x].SetColor("_TintColor", FindPOIColor(mht));
            gPOIMaterial[(int)x].SetTexture("_MainTex", m_IdleTexture);
        }

        // Render queues are written to the shared Material assets, so every renderer using these
        // materials is affected.
        m_HexOverlay.renderQueue = FTKHub.RenderQueueWorldGround;
        m_HexOverlayHL.renderQueue = FTKHub.RenderQueueHexOverlay;
        m_HexOverlayHLOS.renderQueue = FTKHub.RenderQueueHexOverlay;
        m_HexOverlayHLSeeThrough.renderQueue = FTKHub.RenderQueueHexOverlay;


    }
#endregion

#region Environment
    /// <summary>
    /// Maps the realm to a rain type through GameDefinition and returns its prefab, or null when no
    /// prefab is registered for that type.
    /// </summary>
    public GameObject GetRainPrefab(GridEditor.FTK_realm.ID _realm)
    {
        WeatherManager.RainType rt = GameDefinition.Instance.GetRainType(_realm);
        if (m_RainPrefabs.ContainsKey(rt))
        {
            return m_RainPrefabs[rt];
        }
        return null;
    }

    /// <summary>
    /// Same lookup as GetRainPrefab but for storm types; null when unmapped.
    /// </summary>
    public GameObject GetStormPrefab(GridEditor.FTK_realm.ID _realm)
    {
        WeatherManager.StormType st = GameDefinition.Instance.GetStormType(_realm);
        if (m_StormPrefabs.ContainsKey(st))
        {
            return m_StormPrefabs[st];
        }
        return null;
    }

#endregion
#region Colors
    /// <summary>
    /// Linear search that returns the colour of the first entry matching the type, or black when
    /// none matches.
    /// </summary>
    public Color FindPOIColor(MiniHexInfo.MiniHexType type)
    {
        for (int i = 0; i < m_HexColors.Length; ++i)
        {
            if (m_HexColors[i].m_Type == type)
            {
                return m_HexColors[i].m_Color;
            }
        }
        return Color.black;
    }

#endregion
#region WorldGen
    /// <summary>
    /// Returns a Y rotation in 60 degree steps when the hex allows rotation, otherwise zero.
    /// Random.Range with int arguments excludes its upper bound, so with m_RotateLimit the limit is
    /// 3 and the draw is 1 or 2, giving 300 or 0 degrees.
    /// </summary>
    public Vector3 RotateHexValue(HexInfo _hi)
    {
        float y = 0f;
        if (_hi.m_RotateOn)
        {
            int limit = 6;
            if (_hi.m_RotateLimit)
            {
                limit = 3;
            }
            switch (Random.Range(1, limit))
            {
                case 1:
                    y = 300f;
                    break;
                case 2:
                    y = 0f;
                    break;
                case 3:
                    y = 60f;
                    break;
                case 4:
                    y = 120f;
                    break;
                case 5:
                    y = 180f;
                    break;
                case 6:
                    y = 240f;
                    break;
            }
        }
        return new Vector3(0f, y, 0f);
    }

    /// <summary>
    /// Collects every hex within the character's realm-specific radius and returns the first POI
    /// that is hidden and not find-locked, or null.
    /// </summary>
    public MiniHexInfo GetHiddenPoiInRange(HexLand _from, CharacterOverworld _cow)
    {
        int radius = _cow.m_CharacterStats.FindRadiusInRealm(_from.GetRealm());
        List<HexLand> temp = new List<HexLand>();
        _from.GetRange(radius, HexLand.SelectType.All, temp);
        for (int i = 0; i < temp.Count; ++i)
        {
            // Marks hexes discovered as it scans, so only hexes up to the returned one are marked;
            // when nothing is found, the whole range is marked.
            temp[i].m_IsDiscovered = true;
            if (temp[i] && temp[i].m_POI && temp[i].m_POI.m_Hidden)
            {
                if (temp[i].m_POI && temp[i].m_POI.m_Hidden && !temp[i].m_POI.m_FindLock)
                {
                    return temp[i].m_POI;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Gets the random realm hex.
    /// </summary>
    /// <param name="_realm">Realm.</param>
    /// <param name="_noNeighbors">If set to <c>true</c> will pick a hex with no POI around.</param>
    public HexLand GetAnyRandomRealmHex(GridEditor.FTK_realm.ID _realm, bool _noNeighbors, List<HexLand> _hlList = null, List<HexLand> _avoidList = null, bool _awayFromAvoid = false)
    {
        List<HexLand> srcList = null;
        if (_hlList == null)
        {
            srcList = new List<HexLand>(GameLogic.Instance.m_HexInRealm[_realm]);
        }
        else
        {
            srcList = new List<HexLand>(_hlList);
        }

        if (srcList.Count == 0)
        {
            Debug.LogError("BAD HEX REQUEST: " + _realm.ToString() + ", No Neighbors: " + _noNeighbors);
        }

        return GetRandomHexSpaceOut(srcList, _noNeighbors, _avoidList, _awayFromAvoid);
    }
    /// <summary>
    /// Like GetAnyRandomRealmHex, but can first drop every non-Land hex. The copy made here is what
    /// allows removal without touching GameLogic.m_HexInRealm or the caller's list.
    /// </summary>
    public HexLand GetRandomRealmHex(GridEditor.FTK_realm.ID _realm, bool _noNeighbors, bool _onlyLand, List<HexLand> _hlList = null, List<HexLand> _avoidList = null, bool _awayFromAvoid = false)
    {
        List<HexLand> srcList = null;
        if (_hlList == null)
        {
            srcList = new List<HexLand>(GameLogic.Instance.m_HexInRealm[_realm]);
        }
        else
        {
            srcList = new List<HexLand>(_hlList);
        }
        if (_onlyLand)
        {
            // Removals are gathered first because a List cannot be modified while foreach
            // enumerates it.
            List<HexLand> toRemove = new List<HexLand>();
            foreach(HexLand it in srcList)
            {
                if (it.m_Type != HexLand.Type.Land)
                {
                    toRemove.Add(it);
                }
            }
            foreach(HexLand it in toRemove)
            {
                srcList.Remove(it);
            }
        }
        if (srcList.Count == 0)
        {
            Debug.LogError("BAD HEX REQUEST: " + _realm.ToString() + ", No Neighbors: " + _noNeighbors + ", Land Only: " + _onlyLand);
        }

        return GetRandomHexSpaceOut(srcList, _noNeighbors, _avoidList, _awayFromAvoid);
    }

    /// <summary>
    /// True when any avoided hex lies closer than DARK_CAVE_TOO_CLOSE hex units in world space; a
    /// null list never counts as too close.
    /// </summary>
    private bool IsTooCloseToAvoidList(HexLand _hl, List<HexLand> _avoidList)
    {
        if (_avoidList != null)
        {
            foreach (HexLand avoid in _avoidList)
            {
                float dist = ((avoid.transform.position - _hl.transform.position).magnitude);
                if (dist < GameLogic.HEX_UNIT * DARK_CAVE_TOO_CLOSE)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Picks a random free hex from the list. With _noNeighbors it makes up to three redraw passes,
    /// each allowing up to list-count redraws; if all fail it falls back to a linear scan, and it
    /// returns null when even that finds nothing.
    /// </summary>
    public HexLand GetRandomHexSpaceOut(List<HexLand> _hlList, bool _noNeighbors, List<HexLand> _avoidList = null, bool _awayFromAvoid = false)
    {
        // Index is Random.value scaled to Count - 1 and rounded, so it stays within 0 to Count - 1
        // for a non-empty list.
        int hexId = FTKUtil.RoundToInt(UnityEngine.Random.value * (_hlList.Count - 1));
        HexLand hexTile = _hlList[hexId];
        if (_noNeighbors)
        {
            const int MAX_CHECK_COUNT = 3;
            int maxHex = _hlList.Count;
            int checkCount = MAX_CHECK_COUNT;
            // checkCount goes 3, 2, 1 and is passed as the first argument of IsGoodPoiHex, so each
            // later pass asks a different value of that test.
            for (; checkCount > 0; checkCount--)
            {
                int safeCount = 0;
                // A candidate is rejected for a POI, players present, not travellable, failing
                // IsGoodPoiHex as Land, being on the avoid list, or, when _awayFromAvoid, being
                // within DARK_CAVE_TOO_CLOSE of an avoided hex.
                while (safeCount < maxHex
                    && (hexTile.m_POI
                    || hexTile.m_PlayersInHex.Count > 0
                    || !hexTile.CanTravel()
                    || !hexTile.IsGoodPoiHex(checkCount, HexLand.Type.Land, true, true)
                    || (_avoidList != null && _avoidList.Contains(hexTile))
                    || (_awayFromAvoid && IsTooCloseToAvoidList(hexTile, _avoidList))))
                {
                    hexId = FTKUtil.RoundToInt(UnityEngine.Random.value * (_hlList.Count - 1));
                    hexTile = _hlList[hexId];
                    safeCount++;
                }
                // Leaving the while loop before the redraw cap means hexTile passed every test, so
                // the pass succeeds and checkCount stays above zero.
                if (safeCount < maxHex)
                {
                    break;
                }
            }
            // All three passes failed. The fallback returns the first hex in list order that is
            // free, travellable and not avoided; it skips the IsGoodPoiHex and distance checks.
            if (checkCount == 0)
            { //Any hex is OK
                foreach (HexLand hl in _hlList)
                {
                    if (hl.m_POI == null
                        && hl.m_PlayersInHex.Count == 0
                        && hl.CanTravel())
                    {
                        if (_avoidList == null || !_avoidList.Contains(hl))
                        {
                            return hl;
                        }
                    }
                }
                return null;
            }
        }
        else
        {
            // Without _noNeighbors only the basic tests apply, with a single pass capped at the
            // list count.
            int safeCount = 0;
            while (safeCount < _hlList.Count
                && (hexTile.m_POI
                || (hexTile.m_PlayersInHex.Count > 0)
                || !hexTile.CanTravel()
                || (_avoidList != null && _avoidList.Contains(hexTile))))
            {
                hexId = FTKUtil.RoundToInt(UnityEngine.Random.value * (_hlList.Count - 1));
                hexTile = _hlList[hexId];
                safeCount++;
            }
            // The cap was hit without finding a hex, so a linear scan picks the first acceptable
            // hex in list order, or null.
            if (safeCount >= _hlList.Count)
            {
                foreach (HexLand hl in _hlList)
                {
                    if (hl.m_POI == null
                        && hl.m_PlayersInHex.Count == 0
                        && hl.CanTravel()
                        && (_avoidList == null || !_avoidList.Contains(hl)))
                    {
                        return hl;
                    }
                }
                return null;
            }
        }

        return hexTile;
    }
    
    /// <summary>
    /// Draws from all land hexes until one has no POI, no players and can be travelled. There is no
    /// retry cap or fallback scan, so it keeps drawing until some hex passes.
    /// </summary>
    public HexLand GetRandomAllLandHex()
    {

        int hexId = FTKUtil.RoundToInt(UnityEngine.Random.value * (GameLogic.Instance.m_AllLandHexes.Count - 1));
        HexLand hexTile = GameLogic.Instance.m_AllLandHexes[hexId];

        while (hexTile.GetPOI()
            || (hexTile.m_PlayersInHex.Count > 0)
            || !hexTile.CanTravel())
        {
            hexId = FTKUtil.RoundToInt(UnityEngine.Random.value * (GameLogic.Instance.m_AllLandHexes.Count - 1));
            hexTile = GameLogic.Instance.m_AllLandHexes[hexId];
        }
        return hexTile;
    }

    /// <summary>
    /// Water counterpart of GetRandomAllLandHex, with the same unbounded redraw; it tests m_POI
    /// directly rather than calling GetPOI().
    /// </summary>
    public HexLand GetRandomAllWaterHex()
    {

        int hexId = FTKUtil.RoundToInt(UnityEngine.Random.value * (GameLogic.Instance.m_AllWaterHexes.Count - 1));
        HexLand hexTile = GameLogic.Instance.m_AllWaterHexes[hexId];

        while (hexTile.m_POI
            || (hexTile.m_PlayersInHex.Count > 0)
            || !hexTile.CanTravel())
        {
            hexId = FTKUtil.RoundToInt(UnityEngine.Random.value * (GameLogic.Instance.m_AllWaterHexes.Count - 1));
            hexTile = GameLogic.Instance.m_AllWaterHexes[hexId];
        }
        return hexTile;
    }
    #endregion
    #region NextBestTarget
    /// <summary>
    /// Returns any hex from the requested pools without checking POIs, players or travel. When both
    /// pools are allowed, land is picked with probability proportional to its size: 300 land and
    /// 100 water hexes give land a 0.75 chance.
    /// </summary>
    public HexLand GetRandomHexTarget(bool _incLand, bool _incWater)
    {
        if (_incLand && _incWater)
        {
            int total = GameLogic.Instance.m_AllLandHexes.Count + GameLogic.Instance.m_AllWaterHexes.Count;
            float chance = UnityEngine.Random.value;
            if (chance < (float)GameLogic.Instance.m_AllLandHexes.Count / (float)total)
            { //Go Land
                // Random.Range with int bounds excludes the maximum, so the index always falls
                // inside the list.
                return GameLogic.Instance.m_AllLandHexes[Random.Range(0, GameLogic.Instance.m_AllLandHexes.Count)];
            }
            else
            { //Go Water
                return GameLogic.Instance.m_AllWaterHexes[Random.Range(0, GameLogic.Instance.m_AllWaterHexes.Count)];
            }
        }
        else if (_incLand)
        {
            return GameLogic.Instance.m_AllLandHexes[Random.Range(0, GameLogic.Instance.m_AllLandHexes.Count)];
        }
        else
        {
            return GameLogic.Instance.m_AllWaterHexes[Random.Range(0, GameLogic.Instance.m_AllWaterHexes.Count)];
        }
    }

    /// <summary>
    /// Builds a candidate list of hexes whose distance to at least one overworld character is at
    /// least _minRadius and below _dist, shuffles it, then returns a random pick or a spaced-out
    /// pick. Returns null when nothing qualifies.
    /// </summary>
    public HexLand GetRandomHexNearPlayers(float _dist, float _minRadius, bool _incLand, bool _incWater, bool _spaceOut, bool _emptyHex, bool _travelableOnly)
    {
        List<HexLand> temp = new List<HexLand>();
        // Slot 0 is land and slot 1 is water; the loop below relies on this order to match the
        // _incLand and _incWater flags.
        List<HexLand>[] foo = new List<HexLand>[] {
            GameLogic.Instance.m_AllLandHexes,
            GameLogic.Instance.m_AllWaterHexes,
        };

        for (int i = 0; i < foo.Length; i++)
        {
            if (_incLand && i == 0)
            {
                //Okay land in the list
            }
            else if (_incWater && i == 1)
            {
                //Okay water in the list
            }
            else
            {
                continue;
            }

            List<HexLand> all = foo[i];
            foreach (HexLand hl in all)
            {
                // Empty means no POI and no players present; the check is skipped entirely when
                // _emptyHex is false.
                if (_emptyHex)
                {
                    if (hl.GetPOI() != null || hl.m_PlayersInHex.Count > 0)
                        continue;
                }
                if (_travelableOnly)
                {
                    if (!hl.CanTravel())
                    {
                        continue;
                    }
                }

                // A hex passes if any single character is in the distance band. For example, with
                // _minRadius 2 and _dist 10, a hex 5 units from one hero and 20 from another is
                // kept.
                bool good = false;
                foreach (var col in FTKHub.Instance.m_CharacterOverworlds)
                {
                    Vector3 diff = (hl.transform.position - col.transform.position);
                    float mag = diff.magnitude;
                    if (mag < _dist && mag >= _minRadius)
                    {
                        good = true;
                        break;
                    }
                }
                if (good)
                {
                    temp.Add(hl);
                }
            }
        }

        // Fisher-Yates shuffle: each position i swaps with a random j in 0..i, so the spaced-out
        // search below starts from a random order.
        for (int i = temp.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            HexLand hl = temp[i];
            temp[i] = temp[j];
            temp[j] = hl;
        }

        if (temp.Count == 0)
        {
            Debug.LogFormat("GetRandomHexNearPlayers cannot find suitable hex. Max {0} Min {1} incLand {2} incWater {3}", _dist, _minRadius, _incLand, _incWater, _emptyHex, _travelableOnly);
            return null;
        }

        // Spacing out always uses the strict _noNeighbors rules of GetRandomHexSpaceOut with no
        // avoid list; it can still return null through that method's fallback.
        if (_spaceOut)
        {
            return GetRandomHexSpaceOut(temp, true);
        }
        else
        {
            // Upper bound is exclusive, so any candidate can be chosen.
            return temp[UnityEngine.Random.Range(0, temp.Count)];
        }
    }

    /// <summary>
    /// Direct index into GameFlowMC's HexInfo list; the caller must pass a valid index.
    /// </summary>
    public HexInfo GetBighex(int _index)
    {
        return GameFlowMC.Instance.m_HexInfos[_index];
    }
    #endregion //NextBestTarget



}
