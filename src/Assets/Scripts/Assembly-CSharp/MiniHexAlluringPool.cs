/*
 * Runs an alluring pool, a point of interest that moves a character by portal to another pool. A
 * pool offers its menu only while activated and while at least one other visible pool exists;
 * otherwise a global message names this pool instead. Entering opens a choose-reward menu, and
 * GoToThisPool is then called on the destination pool. That call deactivates the destination on
 * all clients and portals the character onto it. A deactivated pool reactivates in UpdateTurn once
 * its round counter matches the cooldown; both activation and deactivation reset that counter to
 * 0.
 */
using Google2u;
using GridEditor;
using StatsAchievements;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MiniHexAlluringPool : MiniHexInfo {
    public override void Initialize() {
        base.Initialize();

        if (m_Deactivated) {
            DeactivateHex();
        }
        else {
            ActivateHex();
        }

        // Fresh pools take their hidden flag from the game definition. Deserialized pools keep the
        // m_Hidden value they were saved with.
        if (m_IsDeserializing == false) {
            m_Hidden = GameDefinition.Instance.m_HideAlluringPools;
        }

        if (m_Hidden) {
            HidePoi();
        }
    }

    [PunRPC]
    public override void DeactivateHex() {
        // Resetting the counter here starts the cooldown from the moment of deactivation.
        m_Deactivated = true;
        m_RoundCount = 0;

        m_FX.SetActive(false);
        m_Water.material = m_PoolOff;
        m_Light.SetActive(false);
        ActiveFxToggle(false, false);
    }

    [PunRPC]
    public override void ActivateHex() {
        m_Deactivated = false;
        m_RoundCount = 0;

        m_FX.SetActive(true);
        m_Water.material = m_PoolOn;
        m_Light.SetActive(true);
        ActiveFxToggle(true, false);
    }

    public override bool ShowLocationMenu() {
        if (m_Deactivated) {
            return false;
        }

        if (FoundEnoughPools() == false) {
            return false;
        }

        return true;
    }

    public override void PreShowLocationMenu(CharacterOverworld _cow, bool _isStartTurn, ContinueFSM _cfsm) {
        if (FoundEnoughPools() == false) {
            // The localized template receives this pool's display name, tinted with the
            // story-quest color, as its {0} argument.
            string template = FTKHub.Localized<TextMisc>("STR_MoreAlluringPools");
            string matches = FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_StoryQuestColor, true, GetPOIDisplayValue());
            template = string.Format(template, matches);
            MessageCoordinator.Instance.CoordinateMsg(_cfsm, MessageCoordinator.MessageType.GlobalMessageCOW, new object[] { template, 0f });
        }
        else {
            base.PreShowLocationMenu(_cow, _isStartTurn, _cfsm);
        }
    }

    private bool FoundEnoughPools() {
        return GetAlluringPoolOptions().Count > 0;
    }

    public override string GetFoundInfoString() {
        return FTKHub.Localized<TextInfo>("STR_AlluringPoolFoundInfo1");
    }

    public override PoiProfile GetPOIProfile() {
        PoiProfile profile = new PoiProfile();

        profile.m_Title = GetPOIDisplayValue();
        profile.m_Effect = FTKHub.Localized<TextInfo>("STR_" + GetIDString() + "Effect");
        profile.m_EffectColor = VisualParams.Instance.m_ColorTints.m_CharacterModTypeColor[GridEditor.FTK_characterModifier.ModType.StatMod];
        profile.m_StateLocked = m_Deactivated;

        return profile;
    }

    public override void UpdateTurn(bool _isNewRound) {
        base.UpdateTurn(_isNewRound);

        // The check uses equality, so activation happens on the new round whose count equals
        // m_AlluringPoolCoolDownAmount.
        if (_isNewRound && m_Deactivated && m_RoundCount == GameFlow.Instance.m_AlluringPoolCoolDownAmount) {
            RPCAllSelf("ActivateHex", null);
        }
    }

    public void OnEnterPool(CharacterOverworld _cow) {
        uiLocationMenuDisplay.Instance.HideTemporarily();
        uiLocationMenuDisplay.Instance.m_ContinueFSM.SetEvent("EnterPortal");
        FTKUI.Instance.m_ChooseRewardMenu.InitializeAlluringPool(_cow);
    }

    public void GoToThisPool(CharacterOverworld _cow) {
        StartCoroutine(GoToThisPoolSequence(_cow));
    }

    /// <summary>
    /// Runs on the destination pool. It deactivates the pool everywhere, then waits 0.75 s before
    /// moving the character.
    /// </summary>
    private IEnumerator GoToThisPoolSequence(CharacterOverworld _cow) {
        RPCAllSelf("DeactivateHex", null);
        yield return new WaitForSeconds(0.75f);

        // The achievement is attempted only when the character arrives from a different hex.
        if (m_HexLand != _cow.m_HexLand) {
            GameFlow.Instance.RPCAllSelf("TryAndSetAchievementAllClients", GridEditor.FTK_achievement.ID.ACH_USE_ALLURING_POOL);
        }

        // m_BlockLocationMenu stays true only for the duration of the PortalMoveTo call.
        m_BlockLocationMenu = true;
        _cow.PortalMoveTo(m_HexLand);

        m_BlockLocationMenu = false;

        // The hex is compared again after the move; tracking is stopped only if the character's
        // hex still differs from this pool's.
        if (m_HexLand != _cow.m_HexLand) {
            Movement.Instance.StopTracking();
        }
    }

    public override void SetMenuEntryAppearance(CharacterOverworld _cow, bool _isStartOfTurn, uiLocationMenuEntry _entry, bool _isPeep) {
        base.SetMenuEntryAppearance(_cow, _isStartOfTurn, _entry, _isPeep);

        switch (_entry.m_MethodInfo.Name) {
            case "OnEnterPool":
                if (_isPeep) {
                    _entry.DisableButton();
                }
                break;
        }
    }

    /// <summary>
    /// Collects every AlluringPool POI except this one and any hidden pool. Deactivated pools are
    /// still included.
    /// </summary>
    public List<MiniHexAlluringPool> GetAlluringPoolOptions() {
        List<MiniHexAlluringPool> options = new List<MiniHexAlluringPool>();

        foreach (MiniHexInfo miniHex in GameLogic.Instance.GetPOIList(MiniHexType.AlluringPool)) {
            if (miniHex == this) {
                continue;
            }

            if (miniHex.m_Hidden) {
                continue;
            }

            options.Add((MiniHexAlluringPool)miniHex);
        }

        return options;
    }

    public GameObject m_FX;
    public GameObject m_Light;
    public MeshRenderer m_Water;
    public Material m_PoolOn;
    public Material m_PoolOff;
}
