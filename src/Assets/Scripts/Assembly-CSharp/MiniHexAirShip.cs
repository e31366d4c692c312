/*
 * Runs a networked airship point of interest that carries players between the ground and the air
 * over the hex map. The Check*Button methods decide which menu actions apply. Each chosen action
 * sets m_LandAck to the number of unique clients and calls AirShipLaunchRPC through RPCAllSelf. On
 * each client that receives it, the RPC can board nearby players, sets m_State to Between for
 * takeoff or landing, and starts a coroutine that animates height and then settles the state. Each
 * client's coroutine ends by acknowledging to the initiator, which counts its own acknowledgement
 * and waits until m_LandAck reaches zero. m_State is written into the Photon instantiation data
 * before serialization and read back in Awake2, so Initialize can restore a grounded or airborne
 * pose.
 */
using Google2u;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MiniHexAirShip : MiniHexInfo {
    [FTKSerialize]
    public State m_State;
    public AirShip m_AirShip;

    [NonSerialized]
    public Animator m_Animator;
    /// <summary>
    /// Acknowledgements still outstanding for the current launch, land or pickup. OnLaunch, OnLand
    /// and OnLoadPartyAndLaunch set it to the unique-client count, and each Acknowledge call lowers
    /// it by one.
    /// </summary>
    private int m_LandAck;

    public override bool HasMoreInfo {
        get { return m_State == State.Landed; }
    }

    public override void Awake2() {
        // Reads the saved state from slot InstantiationDataAirShip.State, which is index 4.
        m_State = (State)m_PhotonView.instantiationData[(int)InstantiationDataAirShip.State];
        base.Awake2();
        m_AirShip = m_AttachedObject.GetComponent<AirShip>();
        m_Animator = GetComponentInChildren<Animator>();
        if (m_Animator == null) {
            Debug.LogError("Airship animator doesn't exist");
        }

        // Reparents the model under this object and resets its local transform, so the coroutines
        // can treat localPosition.y as height above the hex.
        m_AttachedObject.transform.parent = transform;
        m_AttachedObject.transform.localPosition = Vector3.zero;
        m_AttachedObject.transform.localRotation = Quaternion.identity;
        m_AttachedObject.transform.localScale = Vector3.one;
    }

    public override void Initialize() {
        base.Initialize();

        // Only Landed counts as on land. Between and InAir both take the airborne branch, so a
        // state saved mid-transition is restored as fully InAir.
        if (IsOnLand()) {
            m_Animator.SetTrigger("groundIdle");
        }
        else {
            Vector3 pos = m_AttachedObject.transform.localPosition;
            m_AttachedObject.transform.localPosition = new Vector3(pos.x, VisualParams.Instance.m_AirShipHeight, pos.z);
            m_Animator.SetTrigger("idle");
            Launch();
            m_State = State.InAir;
        }
    }

    public override void StateDataSerializePrepare() {
        base.StateDataSerializePrepare();

        // Writes the current state and the hex's parent index and index back into the
        // instantiation data, so a rebuilt airship comes back in the same place and pose.
        m_PhotonView.instantiationData[(int)InstantiationDataAirShip.State] = m_State;
        m_PhotonView.instantiationData[(int)InstantiationData.ParentIndex] = m_HexLand.m_ParentIndex;
        m_PhotonView.instantiationData[(int)InstantiationData.Index] = m_HexLand.m_Index;
    }

    public override bool ShowLocationMenu() {
        // Landed always shows the menu. Otherwise it needs at least one carried player and a known
        // hex.
        return m_State == State.Landed || (m_CarryingPlayers.Count > 0 && m_HexLand != null);
    }

    public override PoiProfile GetPOIProfile() {
        PoiProfile profile = new PoiProfile();

        profile.m_Title = GetPOIDisplayValue();
        profile.m_Effect = FTKHub.Localized<TextInfo>("STR_airshipEffect");
        profile.m_EffectColor = VisualParams.Instance.m_ColorTints.m_CharacterModTypeColor[GridEditor.FTK_characterModifier.ModType.StatMod];

        return profile;
    }

    public void OnLoadParty(CharacterOverworld _cow) {
        uiLocationMenuDisplay.Instance.StartShutdown(null);
        FTKPlayerID[] fids = FTKUtil.ListToArray(GetLoadPartyPlayers(_cow));
        RPCAllSelf("PartyEnterHex", new object[] { fids });
    }

    public void OnLoadPartyAndLaunch(CharacterOverworld _cow) {
        // _pickupOthers is true here, so every client boards the nearby players before the launch
        // or air pickup starts.
        m_LandAck = uiStartGame.Instance.m_UniqueClients.Count;
        RPCAllSelf("AirShipLaunchRPC", true, _cow.m_FTKPlayerID, true);
    }

    /// <summary>
    /// In the air, this takes active airborne players within 1 hex; on the ground, active grounded
    /// players within m_PartyEnterRadius. Remove drops only the first entry for the source player.
    /// The list can be empty.
    /// </summary>
    public override List<FTKPlayerID> GetLoadPartyPlayers(CharacterOverworld _source) {
        List<FTKPlayerID> modified = new List<FTKPlayerID>();
        if (m_State == State.InAir) {
            modified.AddRange(GameLogic.Instance.GetActivePlayersInAreaInAir(m_HexLand, 1));
            modified.Remove(_source.m_FTKPlayerID);
        }
        else {
            modified.AddRange(GameLogic.Instance.GetActivePlayersInAreaOnLand(m_HexLand, GameFlow.Instance.m_PartyEnterRadius));
            modified.Remove(_source.m_FTKPlayerID);
        }
        return (modified);
    }

    public override void OnPlayerEnter(CharacterOverworld _cow) {
        base.OnPlayerEnter(_cow);

        if (m_CarryingPlayers.Contains(_cow) == false) {
            m_CarryingPlayers.Add(_cow);
        }
    }

    public override void OnPlayerExit(CharacterOverworld _cow) {
        base.OnPlayerExit(_cow);

        m_CarryingPlayers.Remove(_cow);
    }

    public void OnLaunch(CharacterOverworld _cow) {
        m_LandAck = uiStartGame.Instance.m_UniqueClients.Count;
        RPCAllSelf("AirShipLaunchRPC", true, _cow.m_FTKPlayerID, false);
    }

    [PunRPC]
    public void AirShipLaunchRPC(bool _isLaunch, FTKPlayerID _fid, bool _pickupOthers) {
        if (_pickupOthers) {
            CharacterOverworld source = FTKHub.Instance.GetCharacterOverworldByFID(_fid);
            FTKPlayerID[] modified = FTKUtil.ListToArray(GetLoadPartyPlayers(source));
            PartyEnterHex(modified);
        }

        if (_isLaunch) {
            if (m_State == State.Landed) {
                m_State = State.Between;
                if (_fid.IsLocal()) {
                    uiLocationMenuDisplay.Instance.StartShutdown("Launched");
                }

                StartCoroutine(LaunchCR(_fid));
            }
            else {
                if (_fid.IsLocal()) {
                    uiLocationMenuDisplay.Instance.StartShutdown("Launched");
                }

                StartCoroutine(AirPickupCR(_fid));
            }
        }
        else {
            m_State = State.Between;
            if (_fid.IsLocal()) {
                uiLocationMenuDisplay.Instance.StartShutdown("Landed");
            }

            StartCoroutine(LandCR(_fid));
        }

        // This achievement attempt runs for launches, pickups and landings alike, on each client
        // that executes the RPC.
        StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved(GridEditor.FTK_achievement.ID.ACH_FLY_BALLOON);
    }

    [PunRPC]
    public void Acknowledge() {
        // Only decrements; nothing clamps the count at zero.
        --m_LandAck;
    }

    public void OnLand(CharacterOverworld _cow) {
        m_LandAck = uiStartGame.Instance.m_UniqueClients.Count;
        RPCAllSelf("AirShipLaunchRPC", false, _cow.m_FTKPlayerID, false);
    }

    public bool CheckLoadPartyButton(CharacterOverworld _cow, bool _isStartOfTurn) {
        // Needs a landed airship and at least one other player to take aboard.
        if (m_State != State.Landed || GetLoadPartyPlayers(_cow).Count == 0)
            return false;

        return true;
    }

    public bool CheckLoadAndLaunchButton(CharacterOverworld _cow, bool _isStartOfTurn) {
        if (GetLoadPartyPlayers(_cow).Count == 0)
            return false;

        // A landed airship can load and launch only when the hex has no m_AirPOI. An airborne one
        // only needs passengers; Between matches neither case and returns false.
        if (m_State == State.Landed && m_HexLand.m_AirPOI == null)
            return true;

        if (m_State == State.InAir)
            return true;

        return false;
    }

    public bool CheckLaunchButton(CharacterOverworld _cow, bool _isStartOfTurn) {
        if (m_State != State.Landed || m_HexLand.m_AirPOI != null)
            return false;

        return true;
    }

    public bool CheckLandButton(CharacterOverworld _cow, bool _isStartOfTurn) {
        // Landing needs the airship in the air above a Land-type hex that has no ground POI.
        if (m_State != State.InAir || m_HexLand.m_POI != null || m_HexLand.m_Type != HexLand.Type.Land)
            return false;

        return true;
    }

    /// <summary>
    /// Waits one end of frame, then does the same acknowledgement exchange as the other coroutines.
    /// </summary>
    private IEnumerator AirPickupCR(FTKPlayerID _initator) {
        yield return new WaitForEndOfFrame();

        // The initiator counts its own acknowledgement and then yields every frame until all
        // clients have acknowledged. Every other client sends a single Acknowledge RPC to the
        // initiator.
        if (_initator.IsLocal()) {
            Acknowledge();
            while (m_LandAck > 0) {
                yield return null;
            }
        }
        else {
            RPC_Client("Acknowledge", _initator, null);
        }
    }

    private IEnumerator LaunchCR(FTKPlayerID _initator) {
        m_Animator.SetTrigger("takeoff");
        // The animation progress alpha runs from 0 to 1. For example, with a 2 s launch time and
        // 0.5 s elapsed, 1.5 s remain, so alpha = 1 - 0.75 = 0.25 and the height is curve(0.25) *
        // m_AirShipHeight.
        float stopTime = Time.time + VisualParams.Instance.m_AirShipLaunchTime;
        Vector3 pos = m_AttachedObject.transform.localPosition;
        AudioManager.Instance.AudioEvent("Play_sfx_airship_lift");

        // Carried players' avatars are hidden for the flight. This coroutine does not make them
        // visible again.
        foreach (CharacterOverworld cow in m_CarryingPlayers) {
            cow.m_Avatar.SetVisible(false);
        }

        while (Time.time < stopTime) {
            float alpha = Mathf.Clamp01(1f - ((stopTime - Time.time) / VisualParams.Instance.m_AirShipLaunchTime));
            float h = VisualParams.Instance.m_AirShipLaunchCurve.Evaluate(alpha) * VisualParams.Instance.m_AirShipHeight;
            pos = new Vector3(pos.x, h, pos.z);
            m_AttachedObject.transform.localPosition = pos;

            yield return null;
        }

        // Snaps to exactly full height, because the last frame's alpha can stop short of 1.
        m_AttachedObject.transform.localPosition = new Vector3(pos.x, VisualParams.Instance.m_AirShipHeight, pos.z);
        Launch();
        m_State = State.InAir;
        m_Animator.SetTrigger("idle");

        if (_initator.IsLocal()) {
            Acknowledge();
            while (m_LandAck > 0) {
                yield return null;
            }
        }
        else {
            RPC_Client("Acknowledge", _initator, null);
        }
    }

    private IEnumerator LandCR(FTKPlayerID _initator) {
        // Mirrors LaunchCR but uses the land curve, ends at height 0 and sets Landed.
        m_Animator.SetTrigger("land");
        float stopTime = Time.time + VisualParams.Instance.m_AirShipLaunchTime;
        Vector3 pos = m_AttachedObject.transform.localPosition;
        AudioManager.Instance.AudioEvent("Play_sfx_airship_land");

        while (Time.time < stopTime) {
            float alpha = Mathf.Clamp01(1f - ((stopTime - Time.time) / VisualParams.Instance.m_AirShipLaunchTime));
            float h = VisualParams.Instance.m_AirShipLandCurve.Evaluate(alpha) * VisualParams.Instance.m_AirShipHeight;
            pos = new Vector3(pos.x, h, pos.z);
            m_AttachedObject.transform.localPosition = pos;

            yield return null;
        }

        m_AttachedObject.transform.localPosition = new Vector3(pos.x, 0, pos.z);
        Land();
        m_State = State.Landed;
        m_Animator.SetTrigger("groundIdle");

        if (_initator.IsLocal()) {
            Acknowledge();
            while (m_LandAck > 0) {
                yield return null;
            }
        }
        else {
            RPC_Client("Acknowledge", _initator, null);
        }
    }

    /// <summary>
    /// Grounds the airship at once and only on this client: no animation, no RPC and no
    /// acknowledgement.
    /// </summary>
    public void ForceLand() {
        Vector3 pos = m_AttachedObject.transform.localPosition;
        m_AttachedObject.transform.localPosition = new Vector3(pos.x, 0, pos.z);
        m_State = State.Landed;
        Land();
    }

    public override bool IsScaleDownPlayer() {
        return true;
    }

    public override bool IsOnLand() {
        return m_State == State.Landed;
    }

    public override void SetMenuEntryAppearance(CharacterOverworld _cow, bool _isStartOfTurn, uiLocationMenuEntry _entry, bool _isPeep) {
        base.SetMenuEntryAppearance(_cow, _isStartOfTurn, _entry, _isPeep);

        switch (_entry.m_MethodInfo.Name) {
            case "OnLoadParty":
            case "OnLoadPartyAndLaunch":
            case "OnLaunch":
            case "OnLand":
                // While peeping, all four airship actions are visible but disabled.
                if (_isPeep) {
                    _entry.DisableButton();
                }
                break;
        }
    }

    public override void OnShowLocationMenu(CharacterOverworld _cow) {
        if (m_State == State.Landed) {
            DrawInRange(true);
        }
    }

    public override void OnHideLocationMenu() {
        // Hides the range display only when one is currently showing.
        if (GameLogic.Instance.InRangeShowing == true) {
			DrawInRange(false);
        }
    }

    public override bool ShowInRange() {
        return m_State == State.Landed;
    }

    /// <summary>
    /// In the air, only hexes within radius 1 that have an air POI count. On the ground, the whole
    /// party-enter radius is appended directly to _list.
    /// </summary>
    public override void GetPickupRange(List<HexLand> _list) {
        if (m_State == State.InAir) {
            List<HexLand> findHexes = new List<HexLand>();
            m_HexLand.GetRange(1, HexLand.SelectType.All, findHexes);

            foreach (HexLand hex in findHexes) {
                if (hex.m_AirPOI != null) {
                    _list.Add(hex);
                }
            }
        }
        else {
            m_HexLand.GetRange(GameFlow.Instance.m_PartyEnterRadius, HexLand.SelectType.All, _list);
        }
    }

    /// <summary>
    /// Slots in the Photon instantiation data array, starting at 3: Color = 3, State = 4, and COUNT
    /// = 5.
    /// </summary>
    public enum InstantiationDataAirShip {
        Color = 3,
        State,
        COUNT
    }

    public enum State {
        Landed,
        /// <summary>
        /// Set while a takeoff or landing coroutine is running.
        /// </summary>
        Between,
        InAir
    }
}
