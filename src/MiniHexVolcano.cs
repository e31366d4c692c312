/*
 * Runs a volcano hazard hex that cannot be entered and picks a random eruption interval when it is
 * created. It counts new rounds, and when the count reaches that interval it resets and may set
 * fire to nearby hexes. Each fire is a networked scene object on a neighbouring hex.
 */
using System;
using UnityEngine;

public class MiniHexVolcano : MiniHexHazard
{
    [FTKSerialize]
    private int m_EruptionRoundCount;

    [FTKSerialize]
    private int m_Eruption;

    public GridEditor.FTK_enemyCombat.DestroyHex m_Destroy;

    public GridEditor.FTK_enemyCombat.DestroyHex m_OrDestroy;

    public override void Awake2()
    {
        base.Awake2();
        if (FTKHub.Instance.m_OverworldCamera.enabled)
        {
            FTKHub.Instance.m_CameraShakeManager.CameraShake(2, FTKHub.Instance.m_OverworldCamera);
        }
        this.AppearHex(GridEditor.FTK_hexDecayTime.ID.VerySlow, false);
        // The integer Random.Range excludes its maximum, so a minimum of 3 and a maximum of 6 give
        // an interval of 3 to 5 rounds.
        this.m_Eruption = UnityEngine.Random.Range(GameLogic.Instance.m_VolcanoManager.m_EruptionMin, GameLogic.Instance.m_VolcanoManager.m_EruptionMax);
    }

    public override void Initialize()
    {
        base.Initialize();
        this.AttachGameObject(null, false, 0f);
    }

    public override bool CanTravel()
    {
        return false;
    }

    public override void UpdateTurn(bool _isNewRound)
    {
        base.UpdateTurn(_isNewRound);
        if (_isNewRound)
        {
            this.m_EruptionRoundCount++;
            // With an interval of 4, eruptions fall on the 4th, 8th and later new rounds, because
            // the count resets to 0.
            if (this.m_EruptionRoundCount == this.m_Eruption)
            {
                this.m_EruptionRoundCount = 0;
                this.EruptVolcano();
            }
        }
    }

    private void EruptVolcano()
    {
        foreach (HexLand current in this.m_HexLand.m_Neighbors)
        {
            // Impassable, water, occupied and point-of-interest neighbours are skipped; each
            // remaining one catches fire with a 60% chance.
            if (!current.CanTravel() || current.GetPOI() || current.IsWater() || current.m_PlayersInHex.Count > 0)
            {
                continue;
            }
            if (UnityEngine.Random.value <= 0.6f)
            {
                this.CreateFireHex(current);
            }
        }
    }

    public void CreateFireHex(HexLand _hexland)
    {
        // This gives an integer from 3 to 5, which is passed as the last instantiation value of
        // the fire object.
        int num = UnityEngine.Random.Range(3, 6);
        GameObject gameObject = PhotonNetwork.InstantiateSceneObject("MMfire", _hexland.transform.position, Quaternion.identity, 0, new object[]
        {
            false,
            _hexland.m_ParentIndex,
            _hexland.m_Index,
            num
        });
        gameObject.GetComponent<MiniHexInfo>().RPCAllSelf("StateDataDeserialize", new object[]
        {
            string.Empty,
            true
        });
    }
}
