/*
 * Builds the map's realm layout from the RealmCaster children of this object. Generate first makes
 * sure some caster prefers the first stage's start realm. It then lets the casters claim realms in
 * order and runs up to MAX_ITERATION rounds. In each round every caster grows its realm by
 * claiming hex targets, and the caster order changes between rounds. SetCustomMapLayout rebuilds
 * the caster children from data, so it has to run before Generate for those casters to be used.
 * RealmCaster reads the static Instance, set in Awake, while it prepares.
 */
using System.Collections.Generic;
using UnityEngine;
using FullInspector;
using GridEditor;

public class MapLayout : BaseBehavior
{
    /// <summary>
    /// Upper bound on growth rounds in Generate. RealmCaster.Cast also halves its skip chance once
    /// the round passes half of this value (above 20 with the default).
    /// </summary>
    public static int MAX_ITERATION = 40;
    /// <summary>
    /// Rounds 0 and 1 shuffle the caster order; later rounds sort it.
    /// </summary>
    public static int SHUFFLE_ITERATION = 2;
    private static MapLayout gMapLayout;

    public float m_PositionVariation = 0.2f;
    public Vector2 m_MapSize = new Vector2(130, 90); //width-height aspect-ratio, use to correct flat map since length of z is usually shorter than x

    public static MapLayout Instance
    {
        get
        {
            return gMapLayout;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // The most recently awoken MapLayout becomes the shared instance.
        gMapLayout = this;
    }

    public void Generate(List<FTK_realm.ID> _realmList)
    {
        RealmCaster[] CasterList = GetComponentsInChildren<RealmCaster>();
        
        List<RealmCaster> ReorderedCasterList = new List<RealmCaster>();//will have preferred caster first
        List<RealmCaster> NeutralList = new List<RealmCaster>();//no preferred

        float aspectRatio = GenerateHexGrid.Instance.m_MapSize.x / GenerateHexGrid.Instance.m_MapSize.y;

        // Working copy: each caster's Prepare removes the realm it takes, so afterwards this holds
        // only the unclaimed realms.
        List<FTK_realm.ID> ReorderedRealmList = new List<FTK_realm.ID>(_realmList);

        FTK_realm.ID PreferredGate = GameDefinition.Instance.m_StagesArray[0].m_PreferredStartRealm;
        //Pref biased on first stage for now
        bool PreferredGateFound = false;
        // Each caster with a preference is inserted at index 0, so these come in reverse child
        // order. They run Prepare first and claim their preferred realms before neutral casters
        // draw at random from what is left.
        foreach (RealmCaster caster in CasterList)
        {
            if (caster.m_PreferredRealm == PreferredGate)
            {
                PreferredGateFound = true;
            }
            if (caster.m_PreferredRealm != FTK_realm.ID.None)
            {
                ReorderedCasterList.Insert(0, caster);
            }
            else
            {
                ReorderedCasterList.Add(caster);
                NeutralList.Add(caster);
            }

        }

        // Makes sure some caster asks for the start realm by overwriting the preference of a
        // random neutral caster, or of any caster if none is neutral.
        if (!PreferredGateFound)
        {
            //place realm on random caster
            if (NeutralList.Count > 0)
            {
                RealmCaster repCaster = NeutralList[Random.Range(0, NeutralList.Count)];
                repCaster.m_PreferredRealm = PreferredGate;
            }
            else
            {
                RealmCaster repCaster = ReorderedCasterList[Random.Range(0, ReorderedCasterList.Count)];
                repCaster.m_PreferredRealm = PreferredGate;
            }
        }

        foreach (RealmCaster caster in ReorderedCasterList)
        {
            caster.Prepare(ReorderedRealmList, aspectRatio);
        }
        // Removing the unclaimed realms leaves _realmList holding only the realms a caster took.
        foreach (FTK_realm.ID id in ReorderedRealmList)
        {
            _realmList.Remove(id);
        }

        #region Shuffle Caster
        //scale caster positions back by the aspect ratio
        foreach (RealmCaster caster in CasterList)
        {
            // Divides the z offset from this object by the aspect ratio, reversing the multiply
            // done at the end of Prepare.
            Vector3 pos = caster.transform.position;
            Vector3 dir = pos - transform.position;
            dir = new Vector3(dir.x, dir.y, dir.z / aspectRatio);
            caster.transform.position = dir + transform.position;
        } 
        #endregion

        #region Cast

        int movedLandCount = 0;
        int i = 0;
        // Grows by 2 per round, so the sphere cast radius in Cast is 2.5 in round 0, 3.5 in round
        // 1 and 21.5 in round 19.
        float radiusFactor = 5;
        bool done = false;
        while (!done && i < MAX_ITERATION)
        {
            //use done to check if all caster have finished
            done = true;
            foreach (RealmCaster caster in CasterList)
            {
                // A caster that has met its size is skipped, but a fill-map caster always casts.
                // Each caster that casts overwrites done, so the loop ends early only when every
                // caster was skipped or the last one to cast fills the map.
                if (!caster.m_FillMap && caster.ReachedMinBigHex())
                {
                    //this caster has reached its bighex count
                    continue;
                }
                //expand realms
                movedLandCount += caster.Cast(radiusFactor, i);
                //cast on all targets until everyone has finished
                done = caster.m_FillMap;
            }
            // The new order applies to the next round.
            if (i < SHUFFLE_ITERATION)
            {
                //shuffle up everything so nobody takes more than they should during the first rounds
                Shuffle(CasterList);
            }
            else
            {
                //sort from lowest to Highest bighex count, so smaller realms get to grow first
                Sort(CasterList);
            }
            radiusFactor += 2;
            i++;
        }

        // Reports each caster still short of its size after the round limit.
        if (!done)
        {
            foreach (RealmCaster powerless in CasterList)
            {
                if (!powerless.ReachedMinBigHex())
                {
                    Debug.LogError(powerless.m_RealmID + " did not reach min hex count of " + powerless.m_DesireBigHexCount + " (only had " + powerless.m_BigHexLandCount + ")");
                }
            }
        }

        Debug.LogFormat("Map generation iteration count {0}, {1} hex land generated ", i.ToString(), movedLandCount.ToString());
        #endregion
    }

    /// <summary>
    /// Selection sort, ascending by claimed big-hex count. It is not stable, so casters with equal
    /// counts may change order.
    /// </summary>
    void Sort(RealmCaster[] _realmCaster)
    {
        for (int i = 0; i < _realmCaster.Length - 1; i++)
        {
            int min = i;
            int minValue = _realmCaster[min].m_BigHexLandCount;
            for (int j = min + 1; j < _realmCaster.Length; j++)
            {
                if (_realmCaster[j].m_BigHexLandCount < minValue)
                {
                    minValue = _realmCaster[j].m_BigHexLandCount;
                    min = j;
                }
            }

            // Swap min and i.
            RealmCaster tmp = _realmCaster[i];
            _realmCaster[i] = _realmCaster[min];
            _realmCaster[min] = tmp;
        }


    }

    /// <summary>
    /// Fisher-Yates shuffle. Random.Range with int bounds excludes the upper bound, so j runs from
    /// 0 to i.
    /// </summary>
    void Shuffle(RealmCaster[] _realmCaster)
    {
        for (int i = _realmCaster.Length - 1; i > 0; --i)
        {
            int j = Random.Range(0, i + 1);
            RealmCaster tmp = _realmCaster[i];
            _realmCaster[i] = _realmCaster[j];
            _realmCaster[j] = tmp;
        }
    }

    /// <summary>
    /// Replaces all caster children with ones built from _mlad and returns this for chaining.
    /// </summary>
    public MapLayout SetCustomMapLayout(MapLayoutData _mlad)
    {
        m_PositionVariation = _mlad.m_PositionVariation;
        m_MapSize = new Vector2(_mlad.m_MapWidth, _mlad.m_MapHeight);
        // DestroyImmediate lets the loop end, because childCount drops at once; a deferred Destroy
        // would leave child 0 in place.
        while (transform.childCount > 0)
        {
            DestroyImmediate(transform.GetChild(0).gameObject);
        }
        foreach (KeyValuePair<string, RealmCasterData> caster in _mlad.m_RealmCasters)
        {
            // Each caster is named by its dictionary key, and its local transform is reset before
            // SetCustomRealmCaster places it.
            GameObject realmCaster = new GameObject(caster.Key, typeof(RealmCaster));
            realmCaster.transform.parent = transform;
            realmCaster.transform.localPosition = Vector3.zero;
            realmCaster.transform.localRotation = Quaternion.identity;
            realmCaster.transform.localScale = Vector3.one;
            realmCaster.GetComponent<RealmCaster>().SetCustomRealmCaster(caster.Value);
        }
        return this;
    }
}
