/*
 * Runs a boat point of interest that carries a party across water and has health, a
 * kraken-immunity countdown and a breakable model. Awake2 reads the boat item ID and sail color
 * from the instantiation data, builds the boat prefab from its database entry and tints the main
 * sail. m_Health and m_KrakenImmunity are serialized and explicitly synced. UpdateTurn counts the
 * immunity down and syncs it, and Update turns the caustic ink effect on or off to match.
 * BreakShip swaps in the wreck model and sets m_Sunk after m_DestroyTime.
 */
using GridEditor;
using Google2u;
using StatsAchievements;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MiniHexBoat : MiniHexInfo {
    public float m_DestroyTime = 3f;
    public uiBoatHealthOW m_BoathHealthBar;
    public GridEditor.FTK_itembase.ID m_BoatItemID;
    /// <summary>
    /// BreakShip sets this to false, and WaitForDestroy sets it to true once its delay ends.
    /// </summary>
    public bool m_Sunk;
    public ParticleSystem m_CausticInkFX;

    [FTKSerialize, ExplicitSync]
    public float m_Health;

    [FTKSerialize, ExplicitSync]
    public int m_KrakenImmunity;
    public BoatPrefab m_BoatPrefab;

    [NonSerialized]
    public bool m_DisableBoardingSound;

    public bool KrakenImmune {
        get { return (m_KrakenImmunity > 0); }
    }

    public override void Awake2() {
        base.Awake2();

        m_BoatItemID = (GridEditor.FTK_itembase.ID)m_PhotonView.instantiationData[(int)InstantiationDataBoat.BoatType];
        // Health starts at the database maximum for this boat type.
        m_Health = GetDBEntry().m_BoatHealth;

        m_BoatPrefab = Instantiate<BoatPrefab>(GetDBEntry().m_BoatPrefab);
        AttachGameObject(m_BoatPrefab.gameObject);

        m_AttachedObject.transform.localScale = Vector3.one * m_BoatPrefab.m_OverworldScale;
        FTKHub.SetOverworlLayer(m_AttachedObject);

        // Only sail materials whose name contains "_main" receive the color from slot BoatColor
        // (index 4).
        foreach (Material sailMaterial in m_BoatPrefab.m_SailRenderer.materials) {
            if (sailMaterial.name.Contains("_main")) {
                sailMaterial.SetColor("_Color", (Color)m_PhotonView.instantiationData[(int)InstantiationDataBoat.BoatColor]);
            }
        }

        m_Sunk = false;
        uiQuestMarkerManager.Instance.AttachBoatHealth(m_BoathHealthBar);
    }

    public override void Initialize() {
        base.Initialize();

        if (uiStartGame.Instance.m_GameStarted == true) {
            AudioManager.Instance.AudioEvent("Play_sfx_ship_appear");
        }

        // A nonzero saved immunity is re-applied locally through the RPC body, which rebuilds its
        // timer and resets m_TurnCount.
        if (m_KrakenImmunity > 0) {
            SetKrakenImmunityRPC(m_KrakenImmunity);

            if (uiStartGame.Instance.m_GameStarted == true) {
                uiGameTrackerHUD.Instance.SetCurrentPlayerLocationDisplay(GameLogic.Instance.GetCurrentCOW());
            }
        }
    }

    public override bool ShowLocationMenu() {
        // The menu appears only while at least one active player is on land within
        // m_PartyEnterRadius of the boat.
        if (GameLogic.Instance.GetActivePlayersInAreaOnLand(m_HexLand, GameFlow.Instance.m_PartyEnterRadius).Count > 0) {
            return true;
        }

        return false;
    }

    public void SetKrakenImmunity(int _immune) {
        RPCAllSelf("SetKrakenImmunityRPC", _immune);
    }

    [PunRPC]
    public void SetKrakenImmunityRPC(int _immune) {
        // Sets the remaining immunity turns, restarts the turn count at 0 and creates a timer of
        // the same length.
        m_KrakenImmunity = _immune;

        m_TurnCount = 0;
        CreateTimer(_immune);

        if (uiStartGame.Instance.m_GameStarted == true) {
            uiGameTrackerHUD.Instance.SetCurrentPlayerLocationDisplay(GameLogic.Instance.GetCurrentCOW());
        }
    }

    [PunRPC]
    public void BreakShip() {
        AudioManager.Instance.AudioEvent("Play_sfx_ship_destroy");

        // The wreck asset comes from the boat database entry for m_BoatItemID. It receives the
        // attached model's local rotation as its world rotation.
        FTK_boat boatDB = FTK_boatDB.Get(FTK_boatDB.GetDB().GetBoatFromItem(m_BoatItemID));
        GameObject brokenShip = (GameObject)Instantiate(boatDB.m_BrokenAsset);
        Quaternion savedRotation = m_AttachedObject.transform.localRotation;
        brokenShip.transform.parent = transform;
        brokenShip.transform.localPosition = Vector3.zero;
        brokenShip.transform.rotation = savedRotation;
        m_Sunk = false;

        if (m_BoathHealthBar) {
            Destroy(m_BoathHealthBar.gameObject);
        }

        AttachGameObject(brokenShip, true, 0f);
        // m_Sunk becomes true after m_DestroyTime seconds, which defaults to 3.
        StartCoroutine(WaitForDestroy(m_DestroyTime));

        StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved(GridEditor.FTK_achievement.ID.ACH_SHIPWRECK);
    }

    private IEnumerator WaitForDestroy(float waitTime) {
        yield return new WaitForSeconds(waitTime);
        m_Sunk = true;
    }

    public void OnLoadParty(CharacterOverworld _cow) {
        uiLocationMenuDisplay.Instance.StartShutdown(null);
        FTKPlayerID[] fids = FTKUtil.ListToArray(GetLoadPartyPlayers(_cow));
        RPCAllSelf("PartyEnterHex", new object[] { fids });
    }

    public override List<FTKPlayerID> GetLoadPartyPlayers(CharacterOverworld _source) {
        // The source player comes first, followed by every active grounded player within
        // m_PartyEnterRadius.
        List<FTKPlayerID> ret = new List<FTKPlayerID>();
        ret.Add(_source.m_FTKPlayerID);
        ret.AddRange(GameLogic.Instance.GetActivePlayersInAreaOnLand(m_HexLand, GameFlow.Instance.m_PartyEnterRadius));
        return (ret);
    }

    public override string GetPOIDisplayValue() {
        return FTKHub.Localized<TextLore>(GetDBEntry().m_DisplayName);
    }

    public override PoiProfile GetPOIProfile() {
        PoiProfile profile = new PoiProfile();

        profile.m_Title = GetPOIDisplayValue();
        profile.m_Effect = FTKHub.Localized<TextInfo>("STR_boatEffect");
        profile.m_EffectColor = VisualParams.Instance.m_ColorTints.m_CharacterModTypeColor[GridEditor.FTK_characterModifier.ModType.StatMod];

        return profile;
    }

    public override void OnPlayerEnter(CharacterOverworld _cow) {
        base.OnPlayerEnter(_cow);

        if (m_CarryingPlayers.Contains(_cow) == false) {
            m_CarryingPlayers.Add(_cow);

            if (uiStartGame.Instance.m_GameStarted == true && m_DisableBoardingSound == false) {
                AudioManager.Instance.AudioEvent("Play_sfx_ship_board");
            }
        }
    }

    public override MenuPOIDisplayValues GetMenuDisplayValues() {
        MenuPOIDisplayValues values = new MenuPOIDisplayValues(this);
        values.m_Title = FTKHub.Localized<TextLore>(GetDBEntry().m_DisplayName);
        values.m_Top = FTKHub.Localized<TextLore>(GetDBEntry().m_Top);
        values.m_Bottom = FTKHub.Localized<TextLore>(GetDBEntry().m_Bottom);
        return values;
    }

    public override void OnPlayerExit(CharacterOverworld _cow) {
        base.OnPlayerExit(_cow);

        m_CarryingPlayers.Remove(_cow);
    }

    [PunRPC]
    public void RepairBoat(int _repairAmount) {
        // Repair is capped at the database maximum. For example, with health 7, a repair of 5 and
        // a maximum of 10, the result is 10.
        m_Health = Mathf.Min(m_Health + _repairAmount, GetDBEntry().m_BoatHealth);

        // The health panel is shown only when the overlay camera is enabled and the active diorama
        // is a boat diorama.
        if (OverlayCamera.Instance.m_Camera.enabled == true && FTKHub.Instance.m_ActiveDiorama is DioramaBoat) {
            uiBoatHealth.Instance.Show();
        }

        AudioManager.Instance.AudioEvent((int)AK.EVENTS.PLAY_GUI_EX_BOAT_REPAIR, null);
        FlashPoiFx();
    }

    public override void StateDataSerializePrepare() {
        base.StateDataSerializePrepare();

        m_PhotonView.instantiationData[(int)InstantiationData.ParentIndex] = m_HexLand.m_ParentIndex;
        m_PhotonView.instantiationData[(int)InstantiationData.Index] = m_HexLand.m_Index;
    }

    public override void OnSyncMember() {
        base.OnSyncMember();
        uiGameTrackerHUD.Instance.SetCurrentPlayerLocationDisplay(GameLogic.Instance.GetCurrentCOW());
    }

    public override void OnShowLocationMenu(CharacterOverworld _cow) {
        DrawInRange(true);
    }

    public override void OnHideLocationMenu() {
        DrawInRange(false);
    }

    public override void SetMenuEntryAppearance(CharacterOverworld _cow, bool _isStartOfTurn, uiLocationMenuEntry _entry, bool _isPeep) {
        base.SetMenuEntryAppearance(_cow, _isStartOfTurn, _entry, _isPeep);

        switch (_entry.m_MethodInfo.Name) {
            case "OnLoadParty":
                if (_isPeep) {
                    _entry.DisableButton();
                }
                break;
        }
    }

    public override void UpdateTurn(bool _isNewRound) {
        base.UpdateTurn(_isNewRound);

        // Counts down once per UpdateTurn call, whether or not a new round started, and syncs the
        // value. Reaching 0 ends KrakenImmune.
        if (m_KrakenImmunity > 0) {
            m_KrakenImmunity -= 1;
            SyncMember("m_KrakenImmunity");
        }
    }

    private void Update() {
        // Every frame, the ink emission is switched to match KrakenImmune.
        ParticleSystem.EmissionModule causticInkEmission = m_CausticInkFX.emission;
        causticInkEmission.enabled = KrakenImmune;
    }

    public override bool ShowInRange() {
        return true;
    }

    public GridEditor.FTK_boat GetDBEntry() {
        return GridEditor.FTK_boatDB.Get(GridEditor.FTK_boatDB.GetDB().GetBoatFromItem(m_BoatItemID));
    }

    public override void GetPickupRange(List<HexLand> _list) {
        m_HexLand.GetRange(GameFlow.Instance.m_PartyEnterRadius, HexLand.SelectType.All, _list);
    }

    /// <summary>
    /// Slot indices in the instantiation data: BoatType = 3, BoatColor = 4 and COUNT = 5.
    /// </summary>
    public enum InstantiationDataBoat {
        BoatType = 3,
        BoatColor,
        COUNT
    }
}
