/*
 * Grows one realm over the hex grid during map generation. Prepare jitters and clamps the caster's
 * position, then picks a realm: its preferred one if still available, otherwise a random one. It
 * removes that realm from the shared list and reads the realm's target size and island flag.
 * MapLayout then calls Cast once per round. Cast sphere-casts down from the caster, or from a
 * random island sub-caster, and claims hex targets near the realm's existing hexes until the size
 * is reached. Claimed hexes move into the realm's target list and leave the Hex Target layer, so
 * no later cast can hit them.
 */
using System.Collections.Generic;
using UnityEngine;
using GridEditor;


public class RealmCaster : MonoBehaviour
{

    public int m_StageIndex = 0; //The index of the stage number the realm belongs to - we'll only place realm that belongs to the stage on this caster

    /// <summary>
    /// MapLayout.Generate may overwrite this so that some caster prefers the start realm.
    /// </summary>
    public FTK_realm.ID m_PreferredRealm = FTK_realm.ID.None;

    /// <summary>
    /// Used only when the realm generates islands: the number of sub-caster points and their
    /// distance from the caster.
    /// </summary>
    public int m_SubCasterCount = 3;
    public float m_SubCasterDistance = 20;

    [HideInInspector]
    public FTK_realm.ID m_RealmID;
    /// <summary>
    /// Reset to 0 by Prepare and raised by each hex that Cast claims.
    /// </summary>
    [HideInInspector]
    public int m_BigHexLandCount = 0;
    /// <summary>
    /// Target size taken from the realm's properties; Prepare leaves it unchanged if none are
    /// found.
    /// </summary>
    [HideInInspector]
    public int m_DesireBigHexCount = 0;

    [HideInInspector]
    public bool m_GenerateIslands;

    /// <summary>
    /// When set, the first Cast claims every remaining hex target.
    /// </summary>
    public bool m_FillMap = false;

    /// <summary>
    /// World positions of the island sub-casters, filled only when m_GenerateIslands is set.
    /// </summary>
    List<Vector3> m_SubCasterPosition;



    public void Prepare(List<FTK_realm.ID> _realmList, float _aspectRatio)
    {
        m_BigHexLandCount = 0;
        // Vary position
        Vector3 offset = transform.localPosition;
        // Scales x and z by a random factor in [1 - v, 1 + v], where v is MapLayout's
        // m_PositionVariation. With 0.2, an x of 50 becomes 40 to 60. y is flattened to 0.
        transform.localPosition = new Vector3(
            offset.x * (1 + Random.Range(-MapLayout.Instance.m_PositionVariation, MapLayout.Instance.m_PositionVariation))
            ,0
            ,offset.z * (1 + Random.Range(-MapLayout.Instance.m_PositionVariation, MapLayout.Instance.m_PositionVariation))
            );
        offset = transform.localPosition;
        // Clamps to GenerateHexGrid's caster bounds, whose y holds the z limits. It then stretches
        // z by the aspect ratio, which MapLayout divides out after all casters are prepared.
        offset.x = Mathf.Min(offset.x, GenerateHexGrid.Instance.m_CasterMax.x);
        offset.x = Mathf.Max(offset.x, GenerateHexGrid.Instance.m_CasterMin.x);
        offset.z = Mathf.Min(offset.z, GenerateHexGrid.Instance.m_CasterMax.y);
        offset.z = Mathf.Max(offset.z, GenerateHexGrid.Instance.m_CasterMin.y);
        offset = new Vector3(offset.x, offset.y, offset.z * _aspectRatio);
        transform.localPosition = offset;


        List<FTK_realm.ID> realmList = new List<FTK_realm.ID>();
        GameDefinition GameDef = GameDefinition.Instance;
        // In Staged mode, only realms whose stage matches m_StageIndex are candidates; realms with
        // no stage are dropped.
        if (GameDef.m_ModeType == GameDefinition.ModeType.Staged)
        {
            foreach (FTK_realm.ID id in _realmList)
            {
                GameStage gs = GameDef.GetRealmStage(id);
                if (gs != null && gs.m_StageIndex == m_StageIndex)
                {
                    realmList.Add(id);
                }
            }
        }
        else
        {
            //we're all equal geopolitically huh
            realmList.AddRange(_realmList);
        }

        // With no candidate, the caster keeps its previous m_RealmID and size values.
        if (realmList.Count == 0)
        {
            Debug.Log("No realm assignment for caster");
            return;
        }

        
        FTK_realm.ID chosenID = FTK_realm.ID.None;
        bool preferredFound = false;
        // The preferred realm wins if it is a candidate; otherwise one candidate is drawn at
        // random. Either way it is removed from the caller's list so later casters cannot take it.
        foreach (FTK_realm.ID id in realmList)
        {
            if (id == m_PreferredRealm)
            {
                chosenID = id;
                preferredFound = true;
                break;
            }
        }
        if (chosenID!= FTK_realm.ID.None)
        {
            m_RealmID = chosenID;
            _realmList.Remove(chosenID);
        }
        else
        { 
            m_RealmID = realmList[Random.Range(0, realmList.Count)];
            _realmList.Remove(m_RealmID);
        }

        // A missing properties entry leaves the size and island flag as they were.
        RealmProperties realmSetting = GameDef.GetRealmProperties(m_RealmID);
        if (realmSetting != null)
        {
            m_DesireBigHexCount = realmSetting.m_RealmSize;
            m_GenerateIslands = realmSetting.m_GenerateIslands;
        }
        

        if (m_GenerateIslands)
        {
            m_SubCasterPosition = new List<Vector3>();
            float initialAngle = Random.Range(0.0f, 360);
            for (int i = 0; i < m_SubCasterCount; i++)
            {
                // Spreads the sub-casters around the caster from a random start angle. The angle
                // step uses integer division: with 3 sub-casters the offsets are 0, 120 and 240
                // degrees; with 7 they are 0, 51, 102 and so on, truncated.
                Vector3 deltaPos = Quaternion.Euler(0, initialAngle + ((360 * i) / m_SubCasterCount), 0) * Vector3.forward * m_SubCasterDistance;
                m_SubCasterPosition.Add(transform.position + deltaPos);

                //make a dummy out of it
                GameObject go = new GameObject("SubCaster");
                go.transform.parent = transform;
                go.transform.position = transform.position + deltaPos;
            }
        } 
    }

    /// <summary>
    /// Also true when m_DesireBigHexCount is 0, so MapLayout skips a caster with no size unless it
    /// fills the map.
    /// </summary>
    public bool ReachedMinBigHex()
    {
        return m_BigHexLandCount >= m_DesireBigHexCount;
    }

    public int Cast(float _radiusFactor, int _curIteration)
    {
        int grabbedCount = 0;
        // The realm's target list in GenerateHexGrid, changed in place as hexes are claimed.
        List<Transform> myTransformList = GenerateHexGrid.Instance.m_RealmToTargets[m_RealmID];

        #region FillMap
        //FILL HEX MAP
        if (m_FillMap)
        {
            // Claims every sibling of the centre hex whose collider is still on the Hex Target
            // layer, ignoring distance and size, and returns straight away.
            int hexLayer = LayerMask.NameToLayer("Hex Target");
            foreach (Transform t in GenerateHexGrid.Instance.m_CenterHex.transform.parent)
            {
                Collider c = t.GetComponentInChildren<Collider>();
                if (c != null && c.gameObject.layer == hexLayer)
                {
                    //same layer
                    myTransformList.Add(c.transform);
                    GenerateHexGrid.Instance.m_AllTargets.Remove(c.transform);
                    // Moving the hex off Hex Target keeps any later sphere cast, which masks that
                    // layer, from hitting it again.
                    c.gameObject.layer = LayerMask.NameToLayer("Default");
                    grabbedCount++;
                    m_BigHexLandCount++;
                }
            }
            return grabbedCount;
        }


        #endregion
        
        float sphereCastRadius = 0.5f * _radiusFactor;

        RaycastHit[] hits;
        bool islandMode = false;
        List<RaycastHit> hitsList = new List<RaycastHit>();
        if (m_GenerateIslands)
        {
            // Island mode halves the radius and casts from one randomly chosen sub-caster point.
            sphereCastRadius *= 0.5f;
            islandMode = true;
            hitsList = new List<RaycastHit>();
            int subCasterIndex = Random.Range(0, m_SubCasterCount);
            // Casts 500 units straight down, hitting only unclaimed hex targets.
            hits = Physics.SphereCastAll(m_SubCasterPosition[subCasterIndex], sphereCastRadius, Vector3.down, 500, 1 << LayerMask.NameToLayer("Hex Target"));

        }
        else
        {
            hits = Physics.SphereCastAll(transform.position, sphereCastRadius, Vector3.down, 500, 1 << LayerMask.NameToLayer("Hex Target"));
        }
        // Fraction of the desired size already reached, from 0 to 1; a hit is claimed only if
        // Random.value exceeds it. For example, 15 of 20 gives 0.75, so about a quarter of hits
        // pass. Past round 20 of 40 this is halved to 0.375, so growth speeds up near the end.
        float randomness = Mathf.Clamp01(m_BigHexLandCount / (float)m_DesireBigHexCount);
        if (_curIteration > MapLayout.MAX_ITERATION * 0.5f)
        {
            randomness = randomness * 0.5f;
        }
        
        List<RaycastHit> availableHits = FTKUtil.ArrayToList(hits);

        while (availableHits.Count > 0)
        {
            // Picks a random hit in island mode, when the realm holds exactly one hex, or on a
            // coin flip. Otherwise it picks the hit nearest the centroid of the realm's hexes,
            // which keeps the realm compact. The pick is removed either way, so the loop ends once
            // every hit has been tried.
            RaycastHit closest = availableHits[0];
            if (islandMode || m_BigHexLandCount == 1 || Random.value > 0.5f)
            {
                //random
                closest = availableHits[Random.Range(0, availableHits.Count)];
                availableHits.Remove(closest);
            }
            else
            {
                //find centroid 
                Vector3 centroid = Vector3.zero;
                foreach (Transform t in myTransformList)
                {
                    centroid += t.transform.position;
                }
                centroid /= myTransformList.Count;

                //grab closest
                float closestDist = float.PositiveInfinity;
                foreach (RaycastHit hit in availableHits)
                {
                    float dist = (hit.transform.position - centroid).magnitude;
                    if (dist < closestDist)
                    {
                        closestDist = dist;
                        closest = hit;
                    }
                }
                availableHits.Remove(closest);
            }

            float checkRandom = Random.value;
            if (checkRandom > randomness)
            {
                // Outside island mode, a hex must lie within 16 units of a hex the realm already
                // owns, which keeps the realm connected; the first hex of an empty realm is
                // accepted anywhere.
                bool validPos = false;
                if (myTransformList.Count > 0)
                {
                    //using distance, should remain consistent (using collider dimension make it blow up when cast to certain direction)
                    foreach (Transform myTrans in myTransformList)
                    {
                        float transDist = (closest.transform.position - myTrans.position).magnitude;
                        if (transDist < 16) //16 is horizontal distance between hex in FTK coordinate system
                        {
                            validPos = true;
                            break;
                        }
                    }
                }
                else
                {
                    validPos = true;
                }



                if (islandMode || validPos)
                {
                    // Claims the hex: moves it from the shared target pool into the realm and off
                    // the Hex Target layer.
                    myTransformList.Add(closest.collider.transform);
                    GenerateHexGrid.Instance.m_AllTargets.Remove(closest.collider.transform);
                    closest.collider.gameObject.layer = LayerMask.NameToLayer("Default");
                    grabbedCount++;
                    m_BigHexLandCount++;
                    // Stops once the desired size is met, leaving the remaining hits for other
                    // casters.
                    if (ReachedMinBigHex())
                    {
                        break;
                    }
                    
                }
            }

        }

        // Number of hexes claimed in this call; MapLayout sums these for its log.
        return grabbedCount;
    }

    /// <summary>
    /// The position is the negated centre from the data, at y = 0; the other fields are copied as
    /// they are.
    /// </summary>
    public void SetCustomRealmCaster(RealmCasterData _rcd)
    {
        transform.localPosition = new Vector3(-_rcd.m_CenterX, 0, -_rcd.m_CenterY);
        m_StageIndex = _rcd.m_StageIndex;

        m_PreferredRealm = _rcd.m_PreferredRealm;

        m_SubCasterCount = _rcd.m_SubCasterCount;
        m_SubCasterDistance = _rcd.m_SubCasterDistance;

        m_FillMap = _rcd.m_FillMap;
    }
}
