/*
 * Shows and clears the fog highlight around a hex. SetCombat and SetPickup are called repeatedly
 * with _on; while on they add to m_Timer, and once it passes VisualParams' m_InRangeDelay they
 * mark the hexes in range and dim the world, with the dim amount ramping over m_InRangeFull.
 * Turning off resets those hexes and undims. Both methods share m_IsOn and m_Timer. The static
 * lists hold hexes marked by pick and effect radii, and ClearRadiusEffect checks the pick list so
 * overlapping hexes keep their pick marking.
 */
using UnityEngine;
using System.Collections.Generic;

public class InRangeDrawer : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances. Only read and cleared in this class.
    /// </summary>
    static public List<HexLand> gPickRadiusHexList = new List<HexLand>();
    static public List<HexLand> gEffectRadiusHexList = new List<HexLand>();

    private bool m_IsOn = false;
    /// <summary>
    /// Grows by Time.deltaTime per call while on, so it tracks real time only when the owner calls
    /// once per frame.
    /// </summary>
    private float m_Timer = 0f;

    [System.NonSerialized]
    public HexLand m_HexLand = null;

    /// <summary>
    /// Pickup range captured on the first call after turning on, reused until turned off, then
    /// cleared.
    /// </summary>
    List<HexLand> m_PickupRangeHex = null;

    public bool IsOn
    {
        get { return m_IsOn; }
    }

    void Awake()
    {
        m_IsOn = false;
        m_Timer = 0f;
    }

    /// <summary>
    /// The first call with _on resets the timer, and later calls add frame time. When _delay is
    /// false the timer becomes infinite, so drawing is immediate and the dim amount clamps to 1.
    /// </summary>
    public void SetCombat(MiniHexInfo _en, bool _on, int _radius, bool _delay, bool _rangeBonus)
    {
        if (_on)
        {
            if (m_IsOn)
            {
                m_Timer += Time.deltaTime; 
            }
            else
            {
                m_IsOn = true;
                m_Timer = 0f;
            }
        }
        else
            m_IsOn = false;

        if (!_delay)
        {
            m_IsOn = _on;
            m_Timer = Mathf.Infinity;
        }

        // While on but still inside the delay, neither flag is set and the method returns without
        // touching any hex.
        bool drawt = (m_IsOn && m_Timer > VisualParams.Instance.m_InRangeDelay);
        bool wipe = (!m_IsOn);

        if (!(drawt | wipe))
            return;

        var hexes = new List<HexLand>();
        var bonusHexes = new List<HexLand>();
        // Fills hexes with the normal range and bonusHexes with the range-bonus ring.
        _en.m_HexLand.GetCombatRange(_radius, _rangeBonus, hexes, bonusHexes);

        //Draw the Transparent Fog
        if (drawt)
        {
            Movement.Instance.ClearAllPaths();

            var charEventListeners = new List<CharacterEventListener>();
            // A haunt source adds no listener of its own.
            var isCamp = _en is MiniHexEnemyCamp;
            var campSearchMulti = _en is MiniHexHaunt;

            if (!campSearchMulti)
            {
                var listener = _en.GetComponentInChildren<CharacterEventListener>();
                charEventListeners.Add(listener);
            }

            _en.m_HexLand.SetInRange(HexLand.InRangeType.Normal);

            for (int i = 0; i < hexes.Count; i++)
            {
                var setRange = false;
                // Only travelable hexes are considered. Their players' avatars are added before
                // the POI checks, so they are included even when the hex is skipped.
                if (hexes[i].CanTravel())
                {
                    if (hexes[i].m_PlayersInHex.Count > 0)
                    {
                        foreach (var cow in hexes[i].m_PlayersInHex)
                        {
                            if (!cow.IsInDungeon() && !cow.m_WaitForRespawn)
                                charEventListeners.Add(cow.m_Avatar);
                        }
                    }

                    // An empty hex is always marked. For a MiniEncounter or siege source, enemy
                    // hexes are skipped entirely. For a haunt or camp source, plain enemy hexes
                    // stay unmarked.
                    if (hexes[i].m_POI == null)
                        setRange = true;
                    else if (hexes[i].m_POI != null)
                    {
                        if((_en is MiniEncounter || _en.HasSiegeQuest()) 
                            && hexes[i].m_POI is MiniHexEnemy)
                            continue;
                        else if (!campSearchMulti 
                            && !isCamp
                            && hexes[i].m_POI is MiniHexEnemy
                            && !(hexes[i].m_POI is MiniHexEnemyCamp))
                        {
                            setRange = true;
                            var listener = hexes[i].m_POI.GetComponentInChildren<CharacterEventListener>();
                            // Avoids adding the same enemy listener twice.
                            if (listener != null && !charEventListeners.Contains(listener))
                                charEventListeners.Add(listener);
                        }
                        else if (!campSearchMulti && isCamp && !(hexes[i].m_POI is MiniHexEnemy))
                            setRange = true;
                        else if(!(hexes[i].m_POI is MiniHexEnemy))
                            setRange = true;
                    }

                    if(setRange)
                        hexes[i].SetInRange(HexLand.InRangeType.Normal);
                }
            }

            // Only players in support range, other than the current character, count. Their hex is
            // marked Bonus, but those hexes are not passed to DimWorld.
            if (_rangeBonus)
            {
                for(int i = 0; i < bonusHexes.Count; ++i)
                {
                    if(bonusHexes[i].CanTravel() && bonusHexes[i].m_PlayersInHex.Count > 0)
                    {
                        foreach(var cow in bonusHexes[i].m_PlayersInHex)
                        {
                            if(cow.IsInSupportCombatRange() && cow != GameLogic.Instance.GetCurrentCOW())
                            {
                                var listener = cow.GetComponentInChildren<CharacterEventListener>();
                                charEventListeners.Add(listener);
                                bonusHexes[i].SetInRange(HexLand.InRangeType.Bonus);
                            }
                        }
                    }
                }
            }

            // Example: delay 0.5, full 1, timer 1.0 gives (1.0 - 0.5) / 1 = 0.5.
            float a = Mathf.Clamp01((m_Timer - VisualParams.Instance.m_InRangeDelay) / VisualParams.Instance.m_InRangeFull);

            GameLogic.Instance.DimWorld(hexes, charEventListeners, a, _en);
        }
        //Wipe out the Transparent Fog
        else
        {
            // Clears both lists to None and idle. The current character's hex flashes when
            // movement is in the "Tracking" state.
            var listsOfCleanHexes = new List<HexLand>[]{ hexes, bonusHexes };

            foreach (var cleanList in listsOfCleanHexes)
            {
                for (int i = 0; i < cleanList.Count; i++)
                {
                    cleanList[i].SetInRange(HexLand.InRangeType.None);
                    cleanList[i].SetIdle();

                    if (cleanList[i].m_PlayersInHex.Contains(GameLogic.Instance.GetCurrentCOW()))
                    {
                        if (FTKHub.Instance.m_Movement.ActiveStateName == "Tracking")
                            cleanList[i].Flash();
                    }
                }
            }

            
            Movement.Instance.m_CursorHexRenderer.gameObject.SetActive(true);

            //Undim Players
            GameLogic.Instance.UndimWorld();
        }
    }

    /// <summary>
    /// Works like SetCombat, but the range comes from the cached pickup list, and hexes are marked
    /// Pickup with no travel or POI checks.
    /// </summary>
    public void SetPickup(MiniHexInfo _en, bool _on, int _radius, bool _delay)
    {
        if (_on)
        {
            if (m_IsOn)
            {
                m_Timer += Time.deltaTime;
            }
            else
            {
                m_IsOn = true;
                m_Timer = 0f;
            }
        }
        else
            m_IsOn = false;

        if (!_delay)
        {
            m_IsOn = _on;
            m_Timer = Mathf.Infinity;
        }

        bool drawt = (m_IsOn && m_Timer > VisualParams.Instance.m_InRangeDelay);
        bool wipe = (!m_IsOn);

        var hexes = new List<HexLand>();

        if (m_IsOn)
        {
            if (m_PickupRangeHex == null)
            {
                hexes = new List<HexLand>();
                _en.GetPickupRange(hexes);
                m_PickupRangeHex = new List<HexLand>(hexes);
            }
            else
            {
                hexes = new List<HexLand>(m_PickupRangeHex);
            }
        }
        else
        {
            // Turning off clears whatever was cached. With no cache the list is empty, and the
            // Count check below then returns before wiping or undimming.
            if (m_PickupRangeHex != null)
                hexes = new List<HexLand>(m_PickupRangeHex);
            else
            {
                Debug.Log("InRangeDrawer::Error");
                hexes = new List<HexLand>();
            }

            m_PickupRangeHex = null;
        }

        if (!(drawt | wipe))
        {
            return;
        }

        if (hexes.Count == 0)
            return;

        //Draw the Transparent Fog
        if (drawt)
        {
            Movement.Instance.ClearAllPaths();

            var charEventListeners = new List<CharacterEventListener>();

            _en.m_HexLand.SetInRange(HexLand.InRangeType.Pickup);

            for (int i = 0; i < hexes.Count; i++)
            {
                if (hexes[i].m_PlayersInHex.Count > 0)
                {
                    foreach (var cow in hexes[i].m_PlayersInHex)
                    {
                        // Players _en is carrying are left out of the listeners.
                        if (!cow.m_WaitForRespawn && !_en.m_CarryingPlayers.Contains(cow))
                            charEventListeners.Add(cow.m_Avatar);
                    }
                }
                hexes[i].SetInRange(HexLand.InRangeType.Pickup);
            }

            float a = Mathf.Clamp01((m_Timer - VisualParams.Instance.m_InRangeDelay) / VisualParams.Instance.m_InRangeFull);

            GameLogic.Instance.DimWorld(hexes, charEventListeners, a, _en);
        }
        //Wipe out the Transparent Fog
        else
        {
            var listsOfCleanHexes = new List<HexLand>[] { hexes };

            foreach (var cleanList in listsOfCleanHexes)
            {
                for (int i = 0; i < cleanList.Count; i++)
                {
                    cleanList[i].SetInRange(HexLand.InRangeType.None);
                    cleanList[i].SetIdle();

                    if (cleanList[i].m_PlayersInHex.Contains(GameLogic.Instance.GetCurrentCOW()))
                    {
                        if (FTKHub.Instance.m_Movement.ActiveStateName == "Tracking")
                            cleanList[i].Flash();
                    }
                }
            }

            Movement.Instance.m_CursorHexRenderer.gameObject.SetActive(true);

            //Undim Players
            GameLogic.Instance.UndimWorld();
        }
    }

    /// <summary>
    /// Resets the previous pick hexes to None, then has m_HexLand mark the new pick range.
    /// m_HexLand must be assigned first.
    /// </summary>
    public void SetPickRadiusOn(Movement.IPickHexClient _pickClient)
    {
        ClearRadiusPick();

        gPickRadiusHexList.Clear();
        m_HexLand.SetPickRangeOn(_pickClient);
    }

    /// <summary>
    /// Same pattern as SetPickRadiusOn, for the effect radius.
    /// </summary>
    public void SetEffectRadiusOn(int _radius)
    {
        ClearRadiusEffect();

        gEffectRadiusHexList.Clear();
        m_HexLand.SetEffectRangeOn(_radius);
    }

    static public void ClearRadiusPick()
    {
        foreach (var en in gPickRadiusHexList)
        {
            en.SetInRange(HexLand.InRangeType.None);
        }
        gPickRadiusHexList.Clear();
    }

    /// <summary>
    /// Hexes also in the pick list go back to Teleport instead of None, so the pick highlight
    /// survives. Clearing effect before pick keeps this behaviour.
    /// </summary>
    static public void ClearRadiusEffect()
    {
        foreach (var en in gEffectRadiusHexList)
        {
            if(gPickRadiusHexList.Contains(en))
                en.SetInRange(HexLand.InRangeType.Teleport);
            else
                en.SetInRange(HexLand.InRangeType.None);
        }
        gEffectRadiusHexList.Clear();
    }
}
