/*
 * Moves an overworld character between hexes and keeps every networked client showing the same
 * thing. MoveTo decides the movement mode (normal, attack, sneak, spot-sneak) and any random
 * encounter on the moving client, then broadcasts MoveToRPC. MoveToRPC queues the move on
 * non-owners and runs MoveToRPCActual directly on the owner, which computes the final position and
 * starts the walk coroutine. SnapTo and PortalMoveTo place a character instantly, updating hex
 * occupancy through OnPlayerStartLeaving, OnPlayerExit and OnPlayerEnter. The other methods handle
 * item-use effects, linked-player gathering, POI lookup and shuffling party members that share a
 * hex.
 */
using System;
using System.Collections.Generic;
using GridEditor;
using UnityEngine;

public partial class CharacterOverworld : FTKNetworkNonMC
{
    /// <summary>
    /// Plays the item-use feedback on whichever view is active, then counts the use in player
    /// statistics and refreshes the main HUD. When the overlay camera is active, the current dummy
    /// gets the hud text, and it gets the animation and FX only if _animFx is set. Otherwise the
    /// overworld avatar always plays both.
    /// </summary>
    [PunRPC]
    public void CharacterUseItemRPC(FTK_itembase.ID _item, bool _animFx)
    {
        string localizedName = GridEditor.FTK_itemsDB.GetDB().GetEntry(_item).GetLocalizedName();
        if (FTKHub.Instance.m_OverlayCamera.gameObject.activeSelf)
        {
            if (_animFx)
            {
                m_CurrentDummy.m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.ItemUse);
                m_CurrentDummy.m_DummyFX.ItemFXOn(_item);
            }
            m_CurrentDummy.SpawnHudTextRPC(localizedName, string.Empty, HudTextManager.HudTextID.CombatCommentary, FTK_proficiencyTable.ID.None);
        }
        else
        {
            m_Avatar.CombatTrigger(CharacterEventListener.CombatAnimTrigger.ItemUse);
            m_OverworldDummyFX.ItemFXOn(_item);
            SpawnHudTextRPC(localizedName, string.Empty);
        }
        // Only herbs, candies and scrolls map to a statistic. Any other object type leaves id at
        // None, and None is still passed to the statistics call.
        FTK_statistic.ID id = FTK_statistic.ID.None;
        switch (FTK_itemsDB.Get(_item).m_ObjectType)
        {
            case FTK_itembase.ObjectType.herb:
                id = FTK_statistic.ID.STAT_USED_HERBS;
                break;
            case FTK_itembase.ObjectType.candy:
                id = FTK_statistic.ID.STAT_USED_CANDIES;
                break;
            case FTK_itembase.ObjectType.scroll:
                id = FTK_statistic.ID.STAT_USED_SCROLLS;
                break;
        }
        StatsAchievements.StatsAchievements.TryPlayerStatisticAddValue(id, 1);
        m_UIPlayMainHud.UpdateHud();
    }

    /// <summary>
    /// Sends the hex as its parent/index pair, because SnapToRPC rebuilds the HexLand reference
    /// from those two ints on every client, including this one.
    /// </summary>
    public void SnapTo(HexLand _hexLand, bool _justVisual, bool _isOnGround)
    {
        base.RPCAllSelf("SnapToRPC", new object[]
        {
            _hexLand.m_ParentIndex,
            _hexLand.m_Index,
            _justVisual,
            _isOnGround
        });
    }

    /// <summary>
    /// Places the character on a hex without walking. With _justVisual it only calls SetHexLand and
    /// skips all occupancy callbacks. Otherwise it re-enters the hex when the hex changes, when
    /// there is no current hex, or when the ground/air state differs from _isOnGround.
    /// </summary>
    [PunRPC]
    public void SnapToRPC(int _bigIndex, int _smallIndex, bool _justVisual, bool _isOnGround)
    {
        HexLand hexLand = FTKHub.Instance.GetHexLand(_bigIndex, _smallIndex);
        // A snap is never treated as leaving from a boat, so the boat-return data from an earlier
        // MoveTo stops applying.
        m_BoatBeforeEncounter.m_WasOnBoat = false;
        if (_justVisual)
        {
            SetHexLand(hexLand);
        }
        else
        {
            bool wasOnGround = true;
            bool isValid = false;
            if (m_HexLand)
            {
                // The character counts as on the ground unless the current hex has an air POI that
                // is not a dock and that lists this character among its carried players.
                wasOnGround = m_HexLand.m_AirPOI == null || m_HexLand.m_AirPOI.m_AirDock || !m_HexLand.m_AirPOI.m_CarryingPlayers.Contains(this);
            }
            else
            {
                isValid = true;
            }
            if (wasOnGround != _isOnGround)
            {
                isValid = true;
            }
            if (m_HexLand != hexLand || isValid)
            {
                // The placement point is read from the destination hex before this character is
                // entered into it.
                Vector3 placementPos = hexLand.PartyPlacementAdd1();
                m_LastHexLand = m_HexLand;
                if (m_HexLand)
                {
                    m_HexLand.OnPlayerStartLeaving(this);
                    m_HexLand.OnPlayerExit(this);
                }
                // Going airborne onto a non-dock air POI registers this character as carried,
                // which GetPOI and the wasOnGround test above rely on. The Contains check keeps
                // the character from being listed twice.
                if (!_isOnGround && hexLand.m_AirPOI && !hexLand.m_AirPOI.m_AirDock && !hexLand.m_AirPOI.m_CarryingPlayers.Contains(this))
                {
                    hexLand.m_AirPOI.m_CarryingPlayers.Add(this);
                }
                hexLand.OnPlayerEnter(this, _isOnGround);
                base.transform.position = placementPos;
                // Only the client whose turn it is continues the stop-at-hex flow, so the FSM does
                // not advance once per client.
                if (GameLogic.Instance.m_CurrentPlayer == m_FTKPlayerID)
                {
                    OnStopAtHex(new ContinueFSM(ContinueFSM.WaitClients.Self));
                }
            }
        }
        // Whatever path was taken, the character is scaled back up unless its current POI asks for
        // scaled-down players.
        MiniHexInfo poi = GetPOI();
        if (poi == null || !poi.IsScaleDownPlayer())
        {
            ScaleDownPlayerRPC(false);
        }
    }

    /// <summary>
    /// A depth-first flood fill over neighbouring hexes. Each newly added player's hex is explored
    /// from in turn, so players in a chain of adjacent occupied hexes are all linked. The Contains
    /// check stops revisits and ends the recursion. With _checkHealth, players waiting to respawn
    /// are neither added nor used as stepping stones.
    /// </summary>
    private void GatherAdjacentPlayers(CharacterOverworld _from, List<CharacterOverworld> _linked, bool _checkHealth)
    {
        for (int i = 0; i < _from.m_HexLand.m_Neighbors.Length; i++)
        {
            HexLand neighbor = _from.m_HexLand.m_Neighbors[i];
            if (neighbor && neighbor.m_PlayersInHex.Count > 0)
            {
                foreach (CharacterOverworld neighborCow in neighbor.m_PlayersInHex)
                {
                    if (!_linked.Contains(neighborCow))
                    {
                        if (!_checkHealth || !neighborCow.m_WaitForRespawn)
                        {
                            _linked.Add(neighborCow);
                            this.GatherAdjacentPlayers(neighborCow, _linked, _checkHealth);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// During a trap vote the result is limited to the current hex and split by the vote queue. If
    /// this player is queued, it returns the queued players in the hex. If not, it returns the
    /// unqueued ones. Outside a trap vote it returns everyone in the hex plus all players reachable
    /// through adjacent occupied hexes.
    /// </summary>
    public List<CharacterOverworld> GetLinkedPlayers(bool _checkHealth = true)
    {
        List<CharacterOverworld> linked = new List<CharacterOverworld>();
        if (EncounterSession.Instance.m_VoteType == EncounterSessionMC.VoteType.Trap)
        {
            if (EncounterSessionMC.Instance.m_VoteQueue.Contains(m_FTKPlayerID))
            {
                using (List<CharacterOverworld>.Enumerator hexPlayers = m_HexLand.m_PlayersInHex.GetEnumerator())
                {
                    while (hexPlayers.MoveNext())
                    {
                        CharacterOverworld cow = hexPlayers.Current;
                        if ((!_checkHealth || !cow.m_WaitForRespawn) && EncounterSessionMC.Instance.m_VoteQueue.Contains(cow.m_FTKPlayerID))
                        {
                            linked.Add(cow);
                        }
                    }
                    // Returning here keeps the queued case from falling through to the unqueued
                    // filter below.
                    return linked;
                }
            }
            using (List<CharacterOverworld>.Enumerator hexPlayers = m_HexLand.m_PlayersInHex.GetEnumerator())
            {
                while (hexPlayers.MoveNext())
                {
                    CharacterOverworld cow = hexPlayers.Current;
                    if ((!_checkHealth || !cow.m_WaitForRespawn) && !EncounterSessionMC.Instance.m_VoteQueue.Contains(cow.m_FTKPlayerID))
                    {
                        linked.Add(cow);
                    }
                }
                return linked;
            }
        }
        // Players on the starting hex are added first. GatherAdjacentPlayers only walks neighbour
        // hexes, so it would not add them itself.
        foreach (CharacterOverworld cow in m_HexLand.m_PlayersInHex)
        {
            if (!_checkHealth || !cow.m_WaitForRespawn)
            {
                linked.Add(cow);
            }
        }
        this.GatherAdjacentPlayers(this, linked, _checkHealth);
        return linked;
    }

    /// <summary>
    /// The air POI takes precedence when it is a dock or is carrying this character. Otherwise the
    /// ground POI is returned, or null when the hex has neither.
    /// </summary>
    public MiniHexInfo GetPOI()
    {
        if (m_HexLand.m_AirPOI && (m_HexLand.m_AirPOI.m_AirDock || m_HexLand.m_AirPOI.m_CarryingPlayers.Contains(this)))
        {
            return m_HexLand.m_AirPOI;
        }
        if (m_HexLand.m_POI)
        {
            return m_HexLand.m_POI;
        }
        return null;
    }

    /// <summary>
    /// Teleports the character on the local client and tells the others to snap it there with
    /// _justVisual false and on ground. Choosing the current hex cancels the move through the
    /// movement FSM and the location menu instead.
    /// </summary>
    public void PortalMoveTo(HexLand _newLand)
    {
        if (m_HexLand == _newLand)
        {
            uiLocationMenuDisplay.Instance.StartShutdown(null);
            FTKUtil.SendEventSubFSM(FTKHub.Instance.m_Movement, "Cancel");
            return;
        }
        RPCAllButSelf("SnapToRPC", new object[]
        {
            _newLand.m_ParentIndex,
            _newLand.m_Index,
            false,
            true
        });
        Vector3 placementPos = _newLand.PartyPlacementAdd1();
        base.transform.position = placementPos;
        m_LastHexLand = m_HexLand;
        if (m_HexLand)
        {
            m_HexLand.OnPlayerStartLeaving(this);
            m_HexLand.OnPlayerExit(this);
        }
        _newLand.OnPlayerEnter(this, true);
        // With no action points left and overworld auto end turn off, m_JustEnterHex is set so
        // later turn logic knows the hex was just entered. Every other case clears it.
        if (m_CharacterStats.m_ActionPoints == 0 && !GameFlow.Instance.m_AutoEndTurnOverworld)
        {
            m_JustEnterHex = true;
        }
        else
        {
            m_JustEnterHex = false;
        }
        m_JustPortalMoved = true;
        m_HexLand.AddPortraitHolder();
        // Completes the movement FSM step that started the portal move. This runs only after
        // occupancy and the portrait holder are updated.
        FTKUtil.SendEventSubFSM(FTKHub.Instance.m_Movement, "PortalMoveComplete");
    }

    /// <summary>
    /// Both vectors point away from the sneak hex: one back toward the current hex and one toward
    /// the next hex. If their cross product has a y component near zero, the path runs straight
    /// through, so the sneak goes sideways. Turning toNextHex 90° about y gives the side direction,
    /// and it is mirrored if that points to +z. For example, toNextHex (1,0,0) turns to (0,0,-1)
    /// and is kept. On a bent path the sum of the two vectors points into the inside of the turn.
    /// </summary>
    private void CalcSneakVectors(HexLand _dest, HexLand _nextDest, int _moveCount, out Vector3 _destLookTarget, out Vector3 _sneakDir)
    {
        HexLand nextDest = _nextDest;
        Vector3 toCurrentHex = m_HexLand.transform.position - _dest.transform.position;
        Vector3 toNextHex = nextDest.transform.position - _dest.transform.position;
        _destLookTarget = nextDest.transform.position;
        Vector3 cross = Vector3.Cross(toCurrentHex, toNextHex);
        if (Mathf.Abs(cross.y) < 0.01f)
        {
            Vector3 sideDir = Quaternion.Euler(0f, 90f, 0f) * toNextHex;
            if (sideDir.z > 0f)
            {
                sideDir = Quaternion.Euler(0f, -90f, 0f) * toNextHex;
            }
            _sneakDir = sideDir.normalized;
        }
        else
        {
            Vector3 bisector = toCurrentHex + toNextHex;
            _sneakDir = bisector.normalized;
        }
    }

    /// <summary>
    /// Runs on the moving client. It decides the movement mode and rolls a random encounter, then
    /// broadcasts the result so every client animates the same step. _moveCount is the index of
    /// this step within a path of _pathLength hexes.
    /// </summary>
    public void MoveTo(HexLand _dest, int _moveCount, int _pathLength, bool _decActionPoint)
    {
        m_JustPortalMoved = false;
        // The boat state is captured before moving, so a later encounter can put the character
        // back on the boat at the same hex with the same facing.
        m_BoatBeforeEncounter.m_WasOnBoat = (m_HexLand.m_POI && m_HexLand.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.Boat);
        if (m_BoatBeforeEncounter.m_WasOnBoat)
        {
            m_BoatBeforeEncounter.m_WasBoatHex = m_HexLand.GetHexLandID();
            m_BoatBeforeEncounter.m_StartLook = m_HexLand.m_POI.transform.forward;
        }
        if (m_HexLand)
        {
            m_HexLand.SetIdle();
            m_LastHexLand = m_HexLand;
        }
        // For example, with _pathLength 3, step 2 is the end of the path, while steps 0 and 1 are
        // passing steps.
        bool isAtEnd = _moveCount >= _pathLength - 1;
        m_MovementMode = CharacterOverworld.MovementMode.Normal;
        HexLand nextDest = _dest;
        string encounter = "nothing";
        // Airborne movement keeps Normal mode and never rolls an encounter.
        if (IsInAir())
        {
            // nothing
        }
        else if (_dest.HasPOI())
        {
            // From a boat, water hexes holding a mini encounter or dead adventurer are attacked,
            // as are enemy and enemy-camp POIs on any hex.
            if (m_BoatBeforeEncounter.m_WasOnBoat)
            {
                if ((_dest.IsWater() && (_dest.m_POI is MiniEncounter || _dest.m_POI is MiniHexDeadAdventurer)) || _dest.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.Enemy || _dest.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.EnemyCamp)
                {
                    m_MovementMode = CharacterOverworld.MovementMode.Attack;
                }
            }
            else if (_dest.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.Enemy || _dest.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.EnemyCamp)
            {
                if (isAtEnd)
                {
                    m_MovementMode = CharacterOverworld.MovementMode.Attack;
                }
                else
                {
                    // Passing through an enemy hex mid-path sneaks around it. The following path
                    // entry is read so the sneak can face and offset toward where the path
                    // continues.
                    m_MovementMode = CharacterOverworld.MovementMode.Sneak;
                    PlayMakerArrayListProxy movePath = FTKUtil.GetPlaymakerListByName(FTKHub.Instance.m_Movement.gameObject, "Move Path");
                    nextDest = (HexLand)movePath._arrayList[_moveCount + 1];
                }
            }
        }
        else if (m_HexLand.m_POI && m_HexLand.m_POI.m_MiniHexType != MiniHexInfo.MiniHexType.Boat)
        {
            if (m_HexLand.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.Enemy || m_HexLand.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.EnemyCamp)
            {
                // Leaving an enemy hex uses SpotSneak. nextDest is read from the path at the
                // current step rather than the step after it.
                PlayMakerArrayListProxy movePath = FTKUtil.GetPlaymakerListByName(FTKHub.Instance.m_Movement.gameObject, "Move Path");
                nextDest = (HexLand)movePath._arrayList[_moveCount];
                m_MovementMode = CharacterOverworld.MovementMode.SpotSneak;
            }
        }
        else
        {
            // Only plain hexes roll a random encounter. The realm supplies a land or water chance,
            // which full chaos raises by 20% and demo mode at night replaces with 0.5. The global
            // multiplier then applies. For example, 0.1 becomes 0.12 under full chaos, then 0.06
            // with a multiplier of 0.5.
            float encounterChance = 0f;
            if (_dest.IsWater())
            {
                encounterChance = FTK_realmDB.GetDB().GetEntry(_dest.m_HexInfo.m_Realm).m_WaterEncounterChance;
            }
            else
            {
                encounterChance = FTK_realmDB.GetDB().GetEntry(_dest.m_HexInfo.m_Realm).m_EncounterChance;
            }
            if (GameFlow.Instance.FullChaos)
            {
                encounterChance *= 1.2f;
            }
            if (FTKHub.Instance.m_TimeOfDayProperties.IsItNight() && GameCheat.Instance.m_DemoMode)
            {
                encounterChance = 0.5f;
            }
            encounterChance *= GameDefinition.Instance.m_EncounterChanceMultiplier;
            // The random roll happens only if no encounter has occurred this turn yet. Any forced
            // cheat encounter bypasses both the roll and that limit.
            if ((m_EncounterCountThisTurn == 0 && UnityEngine.Random.value < encounterChance)
                || GameCheat.Instance.m_ForceMiniEncounter != FTK_miniEncounter.ID.None
                || GameCheat.Instance.m_ForceEnemyEncounter != FTK_enemyCombat.ID.None
                || GameCheat.Instance.m_ForceDeadAdventurer)
            {
                // DrawEncounter returns a type string. Only "enemy" forces an attack on land. From
                // a boat, mini encounters and dead adventurers on water also force one.
                encounter = GameLogic.Instance.DrawEncounter(_dest, false);
                if (m_BoatBeforeEncounter.m_WasOnBoat)
                {
                    if (encounter == "enemy" || (encounter == "miniencounter" && _dest.IsWater()) || (encounter == "deadadventurer" && _dest.IsWater()))
                    {
                        m_MovementMode = CharacterOverworld.MovementMode.Attack;
                    }
                }
                else if (encounter == "enemy")
                {
                    m_MovementMode = CharacterOverworld.MovementMode.Attack;
                }
            }
        }
        // Adds one per other connected player, since the move is animated on each of their clients
        // as well.
        m_SyncWalkingCow += PhotonNetwork.playerList.Length - 1;
        // nextDest equals _dest unless sneaking chose a different path hex. The encounter string
        // stays "nothing" when no roll succeeded.
        base.RPCAllSelf("MoveToRPC", new object[]
        {
            _dest.m_ParentIndex,
            _dest.m_Index,
            _moveCount,
            _pathLength,
            m_MovementMode,
            nextDest.m_ParentIndex,
            nextDest.m_Index,
            encounter,
            _decActionPoint
        });
    }

    /// <summary>
    /// Runs the attack-move finish locally with the continuation, and on every other client without
    /// one. This way only the caller resumes the FSM, and the walking counter grows by one per
    /// other player, as in MoveTo.
    /// </summary>
    public void AttackMoveToFinish(bool _wasOnBoat, HexLandID _boatID, Vector3 _lookAt, ContinueFSM _cfsm)
    {
        m_SyncWalkingCow += PhotonNetwork.playerList.Length - 1;
        base.RPCAllButSelf("AttackMoveToFinishRPC", new object[]
        {
            _wasOnBoat,
            _boatID,
            _lookAt
        });
        this.StartCoroutine(this.AttackMoveCoroutine(_wasOnBoat, _boatID, _lookAt, _cfsm));
    }

    [PunRPC]
    public void AttackMoveToFinishRPC(bool _wasOnBoat, HexLandID _boatID, Vector3 _lookAt)
    {
        this.StartCoroutine(this.AttackMoveCoroutine(_wasOnBoat, _boatID, _lookAt, null));
    }

    /// <summary>
    /// A character waiting to respawn keeps its current animation instead of going idle at the end
    /// of a walk cycle.
    /// </summary>
    public void HexWalkCycleTurnComplete()
    {
        if (!m_WaitForRespawn)
        {
            SetOverworldAnim("idle");
        }
    }

    public void SetOverworldAnim(string _s)
    {
        RPCAllSelf("SetOverworldAnimRPC", new object[] { _s });
    }

    [PunRPC]
    public void SetOverworldAnimRPC(string _s)
    {
        m_FSMOverworldAnim.SendEvent(_s);
    }

    /// <summary>
    /// Assigns two slot positions to two characters. dist00/dist01 are character 0's squared
    /// distances to pos0/pos1, and dist10/dist11 are character 1's. Character 0 takes the slot it
    /// is nearer to, unless character 1 is nearer to that slot. For example, dist00 1, dist01 4 and
    /// dist10 9 give character 0 pos0 and character 1 pos1. Both outputs always receive different
    /// positions.
    /// </summary>
    private void GetMinDist(out Vector3 otherPlayersDest0, out Vector3 otherPlayersDest1, float dist00, float dist01, float dist10, float dist11, Vector3 pos0, Vector3 pos1)
    {
        if (dist00 < dist01)
        {
            if (dist00 < dist10)
            {
                otherPlayersDest0 = pos0;
                otherPlayersDest1 = pos1;
            }
            else
            {
                otherPlayersDest0 = pos1;
                otherPlayersDest1 = pos0;
            }
        }
        else if (dist01 < dist11)
        {
            otherPlayersDest0 = pos1;
            otherPlayersDest1 = pos0;
        }
        else
        {
            otherPlayersDest0 = pos0;
            otherPlayersDest1 = pos1;
        }
    }

    /// <summary>
    /// Makes room for the mover. Characters left on the current hex step aside along the leave
    /// direction, and characters already on the destination spread into side slots. destPos is
    /// pushed forward on the final step so the arrivals form a triangle. Both hexes are skipped
    /// when their ground players are scaled down.
    /// </summary>
    private void LeaveHexPartyShuffle(ref Vector3 destPos, HexLand destHex, int _moveCount, int _pathLength)
    {
        bool shuffleCurrentHex = m_HexLand != null && m_HexLand.m_PlayersInHex.Count > 1 && !m_HexLand.IsScaleDownGroundPlayer();
        if (shuffleCurrentHex)
        {
            Vector3 leaveDir = destPos - m_HexLand.transform.position;
            leaveDir.Normalize();
            // With one companion left behind, it moves to the hex centre and turns to face where
            // the mover is going.
            if (m_HexLand.m_PlayersInHex.Count == 2)
            {
                CharacterOverworld otherCow = m_HexLand.m_PlayersInHex[0];
                if (otherCow == this)
                {
                    otherCow = m_HexLand.m_PlayersInHex[1];
                }
                otherCow.StartMicroMove(otherCow.transform.position, m_HexLand.transform.position, otherCow.transform.forward, leaveDir, this);
            }
            else if (m_HexLand.m_PlayersInHex.Count == 3)
            {
                // Of the three players in the hex, whichever slot holds this character is replaced
                // by index 2, so otherCow0 and otherCow1 are always the two others.
                CharacterOverworld otherCow0 = m_HexLand.m_PlayersInHex[0];
                CharacterOverworld otherCow1 = m_HexLand.m_PlayersInHex[1];
                if (otherCow0 == this)
                {
                    otherCow0 = m_HexLand.m_PlayersInHex[2];
                }
                else if (otherCow1 == this)
                {
                    otherCow1 = m_HexLand.m_PlayersInHex[2];
                }
                // The two remaining companions take positions left and right of the hex centre,
                // perpendicular to the leave direction at the group radius. GetMinDist decides who
                // takes which.
                Vector3 rightDir = Quaternion.Euler(0f, 90f, 0f) * leaveDir;
                Vector3 leftDir = Quaternion.Euler(0f, -90f, 0f) * leaveDir;
                Vector3 rightPos = m_HexLand.transform.position + rightDir * GameLogic.Instance.m_GroupRadius;
                Vector3 leftPos = m_HexLand.transform.position + leftDir * GameLogic.Instance.m_GroupRadius;
                float dist0Right = (rightPos - otherCow0.transform.position).sqrMagnitude;
                float dist0Left = (leftPos - otherCow0.transform.position).sqrMagnitude;
                float dist1Right = (rightPos - otherCow1.transform.position).sqrMagnitude;
                float dist1Left = (leftPos - otherCow1.transform.position).sqrMagnitude;
                Vector3 otherCow0Dest;
                Vector3 otherCow1Dest;
                this.GetMinDist(out otherCow0Dest, out otherCow1Dest, dist0Right, dist0Left, dist1Right, dist1Left, rightPos, leftPos);
                otherCow0.StartMicroMove(otherCow0.transform.position, otherCow0Dest, otherCow0.transform.forward, leaveDir, this);
                otherCow1.StartMicroMove(otherCow1.transform.position, otherCow1Dest, otherCow1.transform.forward, leaveDir, this);
            }
        }
        if (destHex.m_PlayersInHex.Count > 0 && !destHex.IsScaleDownGroundPlayer())
        {
            Vector3 moveDir = destHex.transform.position - base.transform.position;
            moveDir.y = 0f;
            moveDir.Normalize();
            bool isLastStep = _moveCount == _pathLength - 1;
            if (isLastStep)
            {
                // On the last step the mover stops one group radius past the centre in the travel
                // direction instead of at the centre.
                destPos = destPos + moveDir * GameLogic.Instance.m_GroupRadius;
            }
            // Arriving slots sit at ±120° from the travel direction, so with moveDir (0,0,1) the
            // right slot points to (0.866,0,-0.5), behind and to the side. Passing through uses
            // ±90° at 1.5 times the radius to open a wider lane.
            float spreadAngle = 120f;
            float radiusScale = 1f;
            if (!isLastStep)
            {
                spreadAngle = 90f;
                radiusScale = 1.5f;
            }
            Vector3 rightDir = Quaternion.Euler(0f, spreadAngle, 0f) * moveDir;
            Vector3 leftDir = Quaternion.Euler(0f, -spreadAngle, 0f) * moveDir;
            Vector3 rightPos = destHex.transform.position + rightDir * GameLogic.Instance.m_GroupRadius * radiusScale;
            Vector3 leftPos = destHex.transform.position + leftDir * GameLogic.Instance.m_GroupRadius * radiusScale;
            if (destHex.m_PlayersInHex.Count == 1)
            {
                CharacterOverworld otherCow = destHex.m_PlayersInHex[0];
                float distRight = (rightPos - otherCow.transform.position).sqrMagnitude;
                float distLeft = (leftPos - otherCow.transform.position).sqrMagnitude;
                Vector3 otherDest = rightPos;
                if (distLeft < distRight)
                {
                    otherDest = leftPos;
                }
                Vector3 otherLook = otherDest - destHex.transform.position;
                // When the mover only passes through, occupants face back toward the centre
                // instead of outward, and the mover is passed to StartMicroMove. On the final step
                // null is passed instead.
                if (!isLastStep)
                {
                    otherLook = -1f * otherLook;
                }
                otherLook.Normalize();
                otherCow.StartMicroMove(otherCow.transform.position, otherDest, otherCow.transform.forward, otherLook, ((!isLastStep) ? this : null));
            }
            else if (destHex.m_PlayersInHex.Count == 2)
            {
                CharacterOverworld otherCow0 = destHex.m_PlayersInHex[0];
                CharacterOverworld otherCow1 = destHex.m_PlayersInHex[1];
                float dist0Right = (rightPos - otherCow0.transform.position).sqrMagnitude;
                float dist0Left = (leftPos - otherCow0.transform.position).sqrMagnitude;
                float dist1Right = (rightPos - otherCow1.transform.position).sqrMagnitude;
                float dist1Left = (leftPos - otherCow1.transform.position).sqrMagnitude;
                Vector3 otherCow0Dest;
                Vector3 otherCow1Dest;
                this.GetMinDist(out otherCow0Dest, out otherCow1Dest, dist0Right, dist0Left, dist1Right, dist1Left, rightPos, leftPos);
                Vector3 otherCow0Look = otherCow0Dest - destHex.transform.position;
                otherCow0Look.Normalize();
                Vector3 otherCow1Look = otherCow1Dest - destHex.transform.position;
                otherCow1Look.Normalize();
                if (!isLastStep)
                {
                    otherCow0Look = -1f * otherCow0Look;
                    otherCow1Look = -1f * otherCow1Look;
                }
                otherCow0.StartMicroMove(otherCow0.transform.position, otherCow0Dest, otherCow0.transform.forward, otherCow0Look, ((!isLastStep) ? this : null));
                otherCow1.StartMicroMove(otherCow1.transform.position, otherCow1Dest, otherCow1.transform.forward, otherCow1Look, ((!isLastStep) ? this : null));
            }
        }
    }

    /// <summary>
    /// Sets the moving flag and pushes it to the other clients through member sync.
    /// </summary>
    public void StartMovementCycle()
    {
        m_IsMoving = true;
        base.SyncMember("m_IsMoving");
    }

    /// <summary>
    /// Non-owners queue the move in m_MoveRPCQueue instead of starting it at once. The owner plays
    /// it immediately through MoveToRPCActual.
    /// </summary>
    [PunRPC]
    public void MoveToRPC(int _destBigIndex,
                          int _destSmallIndex, 
                          int _moveCount, 
                          int _pathLength, 
                          CharacterOverworld.MovementMode _moveMode,
                          int _nextDestBigIndex,
                          int _nextDestSmallIndex,
                          string _encounter,
                          bool _decActionPoint)
    {
        if (!IsOwner)
        {
            MoveRPCToParam moveRPCToParam = new MoveRPCToParam();
            moveRPCToParam._destBigIndex = _destBigIndex;
            moveRPCToParam._destSmallIndex = _destSmallIndex;
            moveRPCToParam._moveCount = _moveCount;
            moveRPCToParam._pathLength = _pathLength;
            moveRPCToParam._moveMode = _moveMode;
            moveRPCToParam._nextDestBigIndex = _nextDestBigIndex;
            moveRPCToParam._nextDestSmallIndex = _nextDestSmallIndex;
            moveRPCToParam._encounter = _encounter;
            moveRPCToParam._decActionPoint = _decActionPoint;
            m_MoveRPCQueue.Add(this, moveRPCToParam);
        }
        else
        {
            MoveToRPCActual(_destBigIndex, _destSmallIndex, _moveCount, _pathLength, _moveMode, _nextDestBigIndex, _nextDestSmallIndex, _encounter, _decActionPoint);
        }
    }

    /// <summary>
    /// Turns the broadcast move into a world-space target and starts MoveCoroutine, passing in the
    /// start position, facing and time. Leaving is signalled to the current hex before anything
    /// else.
    /// </summary>
    public void MoveToRPCActual(
                          int _destBigIndex,
                          int _destSmallIndex,
                          int _moveCount,
                          int _pathLength,
                          CharacterOverworld.MovementMode _moveMode,
                          int _nextDestBigIndex,
                          int _nextDestSmallIndex,
                          string _encounter,
                          bool _decActionPoint)
    {
        HexLand destHex = FTKHub.Instance.GetHexLand(_destBigIndex, _destSmallIndex);
        m_HexLand.OnPlayerStartLeaving(this);
        Vector3 destPos = destHex.transform.position;
        // Sailing onto water keeps the character's offset from the hex centre, so the boat's crew
        // keeps its layout at the new hex.
        if (m_BoatBeforeEncounter.m_WasOnBoat && destHex.IsWater())
        {
            destPos = base.transform.position - m_HexLand.transform.position + destPos;
        }
        else if (!IsInAirShip() || !IsInAir())
        {
            this.LeaveHexPartyShuffle(ref destPos, destHex, _moveCount, _pathLength);
        }
        Vector3 sneakDir = Vector3.zero;
        Vector3 destLookTarget = Vector3.zero;
        m_MovementMode = _moveMode;
        // An attack stops short of the hex along the line to its centre, scaled by
        // m_HexAttackPosScale. A scale of 0.5 would stop halfway. This overrides any destPos shift
        // from the shuffle, although the other characters have already been told to move.
        if (m_MovementMode == CharacterOverworld.MovementMode.Attack)
        {
            Vector3 toDest = destHex.transform.position - base.transform.position;
            destPos = base.transform.position + GameLogic.Instance.m_HexAttackPosScale * toDest;
        }
        else if (m_MovementMode != CharacterOverworld.MovementMode.SpotSneak)
        {
            // A sneak lands m_HexSneakDist from the hex centre along the side or inner-turn
            // direction and looks toward the next hex. SpotSneak and Normal keep the position
            // worked out above.
            if (m_MovementMode == CharacterOverworld.MovementMode.Sneak)
            {
                HexLand nextDest = FTKHub.Instance.GetHexLand(_nextDestBigIndex, _nextDestSmallIndex);
                CalcSneakVectors(destHex, nextDest, _moveCount, out destLookTarget, out sneakDir);
                destPos = destHex.transform.position + sneakDir * GameLogic.Instance.m_HexSneakDist;
                SetOverworldAnimRPC("sneakWalk");
            }
        }
        // destLookTarget stays the zero vector unless sneaking computed one.
        base.StartCoroutine(this.MoveCoroutine(destHex, destPos, base.transform.position, base.transform.forward, Time.time, _moveCount, _pathLength, destLookTarget, _encounter, _decActionPoint));
    }
}
