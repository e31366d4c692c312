using System;
using System.Collections.Generic;
using GridEditor;
using UnityEngine;

public partial class CharacterOverworld : FTKNetworkNonMC
{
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

    [PunRPC]
    public void SnapToRPC(int _bigIndex, int _smallIndex, bool _justVisual, bool _isOnGround)
    {
        HexLand hexLand = FTKHub.Instance.GetHexLand(_bigIndex, _smallIndex);
        m_BoatBeforeEncounter.m_WasOnBoat = false;
        if (_justVisual)
        {
            SetHexLand(hexLand);
        }
        else
        {
            bool flag = true;
            bool isValid = false;
            if (m_HexLand)
            {
                flag = m_HexLand.m_AirPOI == null || m_HexLand.m_AirPOI.m_AirDock || !m_HexLand.m_AirPOI.m_CarryingPlayers.Contains(this);
            }
            else
            {
                isValid = true;
            }
            if (flag != _isOnGround)
            {
                isValid = true;
            }
            if (m_HexLand != hexLand || isValid)
            {
                Vector3 vector = hexLand.PartyPlacementAdd1();
                m_LastHexLand = m_HexLand;
                if (m_HexLand)
                {
                    m_HexLand.OnPlayerStartLeaving(this);
                    m_HexLand.OnPlayerExit(this);
                }
                if (!_isOnGround && hexLand.m_AirPOI && !hexLand.m_AirPOI.m_AirDock && !hexLand.m_AirPOI.m_CarryingPlayers.Contains(this))
                {
                    hexLand.m_AirPOI.m_CarryingPlayers.Add(this);
                }
                hexLand.OnPlayerEnter(this, _isOnGround);
                base.transform.position = vector;
                if (GameLogic.Instance.m_CurrentPlayer == m_FTKPlayerID)
                {
                    OnStopAtHex(new ContinueFSM(ContinueFSM.WaitClients.Self));
                }
            }
        }
        MiniHexInfo pOI = GetPOI();
        if (pOI == null || !pOI.IsScaleDownPlayer())
        {
            ScaleDownPlayerRPC(false);
        }
    }

    private void GatherAdjacentPlayers(CharacterOverworld _from, List<CharacterOverworld> _linked, bool _checkHealth)
    {
        for (int i = 0; i < _from.m_HexLand.m_Neighbors.Length; i++)
        {
            HexLand hexLand = _from.m_HexLand.m_Neighbors[i];
            if (hexLand && hexLand.m_PlayersInHex.Count > 0)
            {
                foreach (CharacterOverworld characterOverworld in hexLand.m_PlayersInHex)
                {
                    if (!_linked.Contains(characterOverworld))
                    {
                        if (!_checkHealth || !characterOverworld.m_WaitForRespawn)
                        {
                            _linked.Add(characterOverworld);
                            this.GatherAdjacentPlayers(characterOverworld, _linked, _checkHealth);
                        }
                    }
                }
            }
        }
    }

    public List<CharacterOverworld> GetLinkedPlayers(bool _checkHealth = true)
    {
        List<CharacterOverworld> list = new List<CharacterOverworld>();
        if (EncounterSession.Instance.m_VoteType == EncounterSessionMC.VoteType.Trap)
        {
            if (EncounterSessionMC.Instance.m_VoteQueue.Contains(m_FTKPlayerID))
            {
                using (List<CharacterOverworld>.Enumerator enumerator = m_HexLand.m_PlayersInHex.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        CharacterOverworld characterOverworld = enumerator.Current;
                        if ((!_checkHealth || !characterOverworld.m_WaitForRespawn) && EncounterSessionMC.Instance.m_VoteQueue.Contains(characterOverworld.m_FTKPlayerID))
                        {
                            list.Add(characterOverworld);
                        }
                    }
                    return list;
                }
            }
            using (List<CharacterOverworld>.Enumerator enumerator = m_HexLand.m_PlayersInHex.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    CharacterOverworld characterOverworld2 = enumerator.Current;
                    if ((!_checkHealth || !characterOverworld2.m_WaitForRespawn) && !EncounterSessionMC.Instance.m_VoteQueue.Contains(characterOverworld2.m_FTKPlayerID))
                    {
                        list.Add(characterOverworld2);
                    }
                }
                return list;
            }
        }
        foreach (CharacterOverworld characterOverworld3 in m_HexLand.m_PlayersInHex)
        {
            if (!_checkHealth || !characterOverworld3.m_WaitForRespawn)
            {
                list.Add(characterOverworld3);
            }
        }
        this.GatherAdjacentPlayers(this, list, _checkHealth);
        return list;
    }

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
        Vector3 vector = _newLand.PartyPlacementAdd1();
        base.transform.position = vector;
        m_LastHexLand = m_HexLand;
        if (m_HexLand)
        {
            m_HexLand.OnPlayerStartLeaving(this);
            m_HexLand.OnPlayerExit(this);
        }
        _newLand.OnPlayerEnter(this, true);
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
        FTKUtil.SendEventSubFSM(FTKHub.Instance.m_Movement, "PortalMoveComplete");
    }

    private void CalcSneakVectors(HexLand _dest, HexLand _nextDest, int _moveCount, out Vector3 _destLookTarget, out Vector3 _sneakDir)
    {
        HexLand hexLand = _nextDest;
        Vector3 lhs = m_HexLand.transform.position - _dest.transform.position;
        Vector3 rhs = hexLand.transform.position - _dest.transform.position;
        _destLookTarget = hexLand.transform.position;
        Vector3 vector = Vector3.Cross(lhs, rhs);
        if (Mathf.Abs(vector.y) < 0.01f)
        {
            Vector3 vector2 = Quaternion.Euler(0f, 90f, 0f) * rhs;
            if (vector2.z > 0f)
            {
                vector2 = Quaternion.Euler(0f, -90f, 0f) * rhs;
            }
            _sneakDir = vector2.normalized;
        }
        else
        {
            Vector3 vector3 = lhs + rhs;
            _sneakDir = vector3.normalized;
        }
    }

    public void MoveTo(HexLand _dest, int _moveCount, int _pathLength, bool _decActionPoint)
    {
        m_JustPortalMoved = false;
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
        bool isAtEnd = _moveCount >= _pathLength - 1;
        m_MovementMode = CharacterOverworld.MovementMode.Normal;
        HexLand hexLand = _dest;
        string text = "nothing";
        if (IsInAir())
        {
            // nothing
        }
        else if (_dest.HasPOI())
        {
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
                    m_MovementMode = CharacterOverworld.MovementMode.Sneak;
                    PlayMakerArrayListProxy playmakerListByName = FTKUtil.GetPlaymakerListByName(FTKHub.Instance.m_Movement.gameObject, "Move Path");
                    hexLand = (HexLand)playmakerListByName._arrayList[_moveCount + 1];
                }
            }
        }
        else if (m_HexLand.m_POI && m_HexLand.m_POI.m_MiniHexType != MiniHexInfo.MiniHexType.Boat)
        {
            if (m_HexLand.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.Enemy || m_HexLand.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.EnemyCamp)
            {
                PlayMakerArrayListProxy playmakerListByName2 = FTKUtil.GetPlaymakerListByName(FTKHub.Instance.m_Movement.gameObject, "Move Path");
                hexLand = (HexLand)playmakerListByName2._arrayList[_moveCount];
                m_MovementMode = CharacterOverworld.MovementMode.SpotSneak;
            }
        }
        else
        {
            float num = 0f;
            if (_dest.IsWater())
            {
                num = FTK_realmDB.GetDB().GetEntry(_dest.m_HexInfo.m_Realm).m_WaterEncounterChance;
            }
            else
            {
                num = FTK_realmDB.GetDB().GetEntry(_dest.m_HexInfo.m_Realm).m_EncounterChance;
            }
            if (GameFlow.Instance.FullChaos)
            {
                num *= 1.2f;
            }
            if (FTKHub.Instance.m_TimeOfDayProperties.IsItNight() && GameCheat.Instance.m_DemoMode)
            {
                num = 0.5f;
            }
            num *= GameDefinition.Instance.m_EncounterChanceMultiplier;
            if ((m_EncounterCountThisTurn == 0 && UnityEngine.Random.value < num)
                || GameCheat.Instance.m_ForceMiniEncounter != FTK_miniEncounter.ID.None
                || GameCheat.Instance.m_ForceEnemyEncounter != FTK_enemyCombat.ID.None
                || GameCheat.Instance.m_ForceDeadAdventurer)
            {
                text = GameLogic.Instance.DrawEncounter(_dest, false);
                if (m_BoatBeforeEncounter.m_WasOnBoat)
                {
                    if (text == "enemy" || (text == "miniencounter" && _dest.IsWater()) || (text == "deadadventurer" && _dest.IsWater()))
                    {
                        m_MovementMode = CharacterOverworld.MovementMode.Attack;
                    }
                }
                else if (text == "enemy")
                {
                    m_MovementMode = CharacterOverworld.MovementMode.Attack;
                }
            }
        }
        m_SyncWalkingCow += PhotonNetwork.playerList.Length - 1;
        base.RPCAllSelf("MoveToRPC", new object[]
        {
            _dest.m_ParentIndex,
            _dest.m_Index,
            _moveCount,
            _pathLength,
            m_MovementMode,
            hexLand.m_ParentIndex,
            hexLand.m_Index,
            text,
            _decActionPoint
        });
    }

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

    private void LeaveHexPartyShuffle(ref Vector3 destPos, HexLand destHex, int _moveCount, int _pathLength)
    {
        bool flag = m_HexLand != null && m_HexLand.m_PlayersInHex.Count > 1 && !m_HexLand.IsScaleDownGroundPlayer();
        if (flag)
        {
            Vector3 vector = destPos - m_HexLand.transform.position;
            vector.Normalize();
            if (m_HexLand.m_PlayersInHex.Count == 2)
            {
                CharacterOverworld characterOverworld = m_HexLand.m_PlayersInHex[0];
                if (characterOverworld == this)
                {
                    characterOverworld = m_HexLand.m_PlayersInHex[1];
                }
                characterOverworld.StartMicroMove(characterOverworld.transform.position, m_HexLand.transform.position, characterOverworld.transform.forward, vector, this);
            }
            else if (m_HexLand.m_PlayersInHex.Count == 3)
            {
                CharacterOverworld characterOverworld2 = m_HexLand.m_PlayersInHex[0];
                CharacterOverworld characterOverworld3 = m_HexLand.m_PlayersInHex[1];
                if (characterOverworld2 == this)
                {
                    characterOverworld2 = m_HexLand.m_PlayersInHex[2];
                }
                else if (characterOverworld3 == this)
                {
                    characterOverworld3 = m_HexLand.m_PlayersInHex[2];
                }
                Vector3 vector2 = Quaternion.Euler(0f, 90f, 0f) * vector;
                Vector3 vector3 = Quaternion.Euler(0f, -90f, 0f) * vector;
                Vector3 vector4 = m_HexLand.transform.position + vector2 * GameLogic.Instance.m_GroupRadius;
                Vector3 vector5 = m_HexLand.transform.position + vector3 * GameLogic.Instance.m_GroupRadius;
                float num = (vector4 - characterOverworld2.transform.position).sqrMagnitude;
                float num2 = (vector5 - characterOverworld2.transform.position).sqrMagnitude;
                float num3 = (vector4 - characterOverworld3.transform.position).sqrMagnitude;
                float num4 = (vector5 - characterOverworld3.transform.position).sqrMagnitude;
                Vector3 vector6;
                Vector3 vector7;
                this.GetMinDist(out vector6, out vector7, num, num2, num3, num4, vector4, vector5);
                characterOverworld2.StartMicroMove(characterOverworld2.transform.position, vector6, characterOverworld2.transform.forward, vector, this);
                characterOverworld3.StartMicroMove(characterOverworld3.transform.position, vector7, characterOverworld3.transform.forward, vector, this);
            }
        }
        if (destHex.m_PlayersInHex.Count > 0 && !destHex.IsScaleDownGroundPlayer())
        {
            Vector3 vector8 = destHex.transform.position - base.transform.position;
            vector8.y = 0f;
            vector8.Normalize();
            bool flag2 = _moveCount == _pathLength - 1;
            if (flag2)
            {
                destPos = destPos + vector8 * GameLogic.Instance.m_GroupRadius;
            }
            float f = 120f;
            float num5 = 1f;
            if (!flag2)
            {
                f = 90f;
                num5 = 1.5f;
            }
            Vector3 vector9 = Quaternion.Euler(0f, f, 0f) * vector8;
            Vector3 vector10 = Quaternion.Euler(0f, -f, 0f) * vector8;
            Vector3 vector11 = destHex.transform.position + vector9 * GameLogic.Instance.m_GroupRadius * num5;
            Vector3 vector12 = destHex.transform.position + vector10 * GameLogic.Instance.m_GroupRadius * num5;
            if (destHex.m_PlayersInHex.Count == 1)
            {
                CharacterOverworld characterOverworld4 = destHex.m_PlayersInHex[0];
                float num6 = (vector11 - characterOverworld4.transform.position).sqrMagnitude;
                float num7 = (vector12 - characterOverworld4.transform.position).sqrMagnitude;
                Vector3 vector13 = vector11;
                if (num7 < num6)
                {
                    vector13 = vector12;
                }
                Vector3 vector14 = vector13 - destHex.transform.position;
                if (!flag2)
                {
                    vector14 = -1f * vector14;
                }
                vector14.Normalize();
                characterOverworld4.StartMicroMove(characterOverworld4.transform.position, vector13, characterOverworld4.transform.forward, vector14, ((!flag2) ? this : null));
            }
            else if (destHex.m_PlayersInHex.Count == 2)
            {
                CharacterOverworld characterOverworld5 = destHex.m_PlayersInHex[0];
                CharacterOverworld characterOverworld6 = destHex.m_PlayersInHex[1];
                float num8 = (vector11 - characterOverworld5.transform.position).sqrMagnitude;
                float num9 = (vector12 - characterOverworld5.transform.position).sqrMagnitude;
                float num10 = (vector11 - characterOverworld6.transform.position).sqrMagnitude;
                float num11 = (vector12 - characterOverworld6.transform.position).sqrMagnitude;
                Vector3 vector15;
                Vector3 vector16;
                this.GetMinDist(out vector15, out vector16, num8, num9, num10, num11, vector11, vector12);
                Vector3 vector17 = vector15 - destHex.transform.position;
                vector17.Normalize();
                Vector3 vector18 = vector16 - destHex.transform.position;
                vector18.Normalize();
                if (!flag2)
                {
                    vector17 = -1f * vector17;
                    vector18 = -1f * vector18;
                }
                characterOverworld5.StartMicroMove(characterOverworld5.transform.position, vector15, characterOverworld5.transform.forward, vector17, ((!flag2) ? this : null));
                characterOverworld6.StartMicroMove(characterOverworld6.transform.position, vector16, characterOverworld6.transform.forward, vector18, ((!flag2) ? this : null));
            }
        }
    }

    public void StartMovementCycle()
    {
        m_IsMoving = true;
        base.SyncMember("m_IsMoving");
    }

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
        HexLand hexLand = FTKHub.Instance.GetHexLand(_destBigIndex, _destSmallIndex);
        m_HexLand.OnPlayerStartLeaving(this);
        Vector3 vector = hexLand.transform.position;
        if (m_BoatBeforeEncounter.m_WasOnBoat && hexLand.IsWater())
        {
            vector = base.transform.position - m_HexLand.transform.position + vector;
        }
        else if (!IsInAirShip() || !IsInAir())
        {
            this.LeaveHexPartyShuffle(ref vector, hexLand, _moveCount, _pathLength);
        }
        Vector3 vector2 = Vector3.zero;
        Vector3 vector3 = Vector3.zero;
        m_MovementMode = _moveMode;
        if (m_MovementMode == CharacterOverworld.MovementMode.Attack)
        {
            Vector3 vector4 = hexLand.transform.position - base.transform.position;
            vector = base.transform.position + GameLogic.Instance.m_HexAttackPosScale * vector4;
        }
        else if (m_MovementMode != CharacterOverworld.MovementMode.SpotSneak)
        {
            if (m_MovementMode == CharacterOverworld.MovementMode.Sneak)
            {
                HexLand nextDest = FTKHub.Instance.GetHexLand(_nextDestBigIndex, _nextDestSmallIndex);
                CalcSneakVectors(hexLand, nextDest, _moveCount, out vector3, out vector2);
                vector = hexLand.transform.position + vector2 * GameLogic.Instance.m_HexSneakDist;
                SetOverworldAnimRPC("sneakWalk");
            }
        }
        base.StartCoroutine(this.MoveCoroutine(hexLand, vector, base.transform.position, base.transform.forward, Time.time, _moveCount, _pathLength, vector3, _encounter, _decActionPoint));
    }
}
