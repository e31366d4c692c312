/*
 * Marks a spot in the UI where a button prompt appears and sets that prompt up. On first use it
 * creates a uiButtonPromptPrefab as a child. It then decides the input device and controller
 * model, and whether the local player may act, and passes all of these to the prefab's Initialize.
 * Initialize checks MessageCoordinator's close rules in multiplayer. InitializeActionSlot treats
 * the prompt as remote only when the given character is not local. OverrideDisplay replaces the
 * text after either call.
 */
using System;
using UnityEngine;

public class uiButtonPromptTag : MonoBehaviour
{
    public PromptType m_PromptType;
    /// <summary>
    /// Created at runtime on the first Initialize call and reused afterwards.
    /// </summary>
    [NonSerialized]
    public uiButtonPromptPrefab m_Prefab;
    /// <summary>
    /// When set, multiplayer ownership checks are skipped, so Initialize never shows the
    /// waiting-for-remote text.
    /// </summary>
    public bool m_AlwaysLocalPrompt = false;

    public enum PromptType
    {
        Continue,
        Focus,
        MoreInfo,
        StartGame,
        WeaponInfo,
        Equipped
    }

    public enum ControllerModel
    {
        Sony,
        Xbox,
        Logitech,
        Unknown
    }

    /// <summary>
    /// Matching is a case-insensitive substring test, and the first match wins in the order sony,
    /// xinput, logitech. For example, "XInput Gamepad" gives Xbox, and a name containing none of
    /// them gives Unknown.
    /// </summary>
    public static ControllerModel NameToModel(string _s)
    {
        string name = _s.ToLower();
        if(name.Contains("sony"))
        {
            return ControllerModel.Sony;
        }
        if (name.Contains("xinput"))
        {
            return ControllerModel.Xbox;
        }
        if (name.Contains("logitech"))
        {
            return ControllerModel.Logitech;
        }
        return ControllerModel.Unknown;
    }

    public void Initialize(CharacterOverworld _cow = null)
    {
        // SetParent with false keeps local values, which are then reset so the prompt sits at the
        // tag's origin at unit scale.
        if(!m_Prefab)
        {
            m_Prefab = Instantiate(FTKUI.Instance.m_ButtonPromptPrefab);
            m_Prefab.transform.SetParent(transform, false);
            m_Prefab.transform.localPosition = Vector3.zero;
            m_Prefab.transform.localScale = Vector3.one;
        }

        Rewired.ControllerType type = Rewired.ControllerType.Mouse;
        ControllerModel model = ControllerModel.Unknown;
        // In multiplayer mode the device comes from uiStartGame, and the model only for joysticks.
        // With a local character, a joystick is used only if the character uses a controller,
        // doesn't use the mouse and has at least one joystick; the model comes from the first
        // joystick's name. Any other case stays Mouse. With no character, uiStartGame supplies
        // both device and model.
        if (GameLogic.Instance.m_GameMode == GameLogic.GameMode.Multiplayer)
        {
            type = uiStartGame.Instance.m_PromptControllerType;
            if (type == Rewired.ControllerType.Joystick)
                model = uiStartGame.Instance.m_PromptControllerModel;
        }
        else if (_cow != null)
        {
            if (_cow.m_IsUseController && !_cow.m_IsUseMouse && _cow.m_RewiredPlayer.controllers.joystickCount > 0)
            {
                type = Rewired.ControllerType.Joystick;
                model = NameToModel(_cow.m_RewiredPlayer.controllers.Joysticks[0].name);
            }
            else if(_cow.m_IsUseMouse)
                type = Rewired.ControllerType.Mouse;
        }
        else
        {
            type = uiStartGame.Instance.m_PromptControllerType;
            model = uiStartGame.Instance.m_PromptControllerModel;
        }

        // StartGame has no mouse prompt. The widget is deactivated and the prefab isn't
        // initialized; nothing in this method turns it back on.
        if (m_PromptType == PromptType.StartGame && type == Rewired.ControllerType.Mouse)
        {
            m_Prefab.gameObject.SetActive(false);
            return;
        }

        // This gate uses IsMultiplayer() rather than the game-mode field checked above. With no
        // current message, anyone can close it, so the prompt is local. CurrentCOW needs a local
        // character passed in; Initator needs this Photon player to be the sender; MasterClient
        // needs this client to be master. Any other rule leaves the prompt remote except for
        // MoreInfo.
        bool isRemote = true;
        if (GameLogic.Instance.IsMultiplayer() && !m_AlwaysLocalPrompt)
        {
            MessageCoordinator.CanCloseBy closeBy = MessageCoordinator.CanCloseBy.Anyone;
            if (MessageCoordinator.Instance.CurrentMessageType() != MessageCoordinator.MessageType.None)
                closeBy = MessageCoordinator.Instance.CurrentMsgCloseBy();
            if (closeBy == MessageCoordinator.CanCloseBy.Anyone)
                isRemote = false;
            else if (closeBy == MessageCoordinator.CanCloseBy.CurrentCOW)
            {
                if(_cow != null && _cow.m_FTKPlayerID.IsLocal())
                    isRemote = false;
            }
            else if (closeBy == MessageCoordinator.CanCloseBy.Initator)
            {
                if (MessageCoordinator.Instance.CurrentMsgSender() == PhotonNetwork.player.ID)
                    isRemote = false;
            }
            else if (closeBy == MessageCoordinator.CanCloseBy.MasterClient)
            {
                if (uiStartGame.Instance.IsMasterClient)
                    isRemote = false;
            }
            else if (m_PromptType == PromptType.MoreInfo)
                isRemote = false;
        }
        else
            isRemote = false;
        m_Prefab.Initialize(m_PromptType, type, model, isRemote);
    }

    /// <summary>
    /// The device choice matches Initialize, except that a joystick wins even when the character
    /// also uses the mouse. StartGame is not hidden for the mouse, and remoteness depends only on
    /// the character.
    /// </summary>
    public void InitializeActionSlot(CharacterOverworld _cow = null)
    {
        if (!m_Prefab)
        {
            m_Prefab = Instantiate(FTKUI.Instance.m_ButtonPromptPrefab);
            m_Prefab.transform.SetParent(transform, false);
            m_Prefab.transform.localPosition = Vector3.zero;
            m_Prefab.transform.localScale = Vector3.one;
        }

        Rewired.ControllerType type = Rewired.ControllerType.Mouse;
        // No character means local.
        bool isRemote = _cow != null && !_cow.m_FTKPlayerID.IsLocal();
        ControllerModel model = ControllerModel.Unknown;
        if (GameLogic.Instance.m_GameMode == GameLogic.GameMode.Multiplayer)
        {
            type = uiStartGame.Instance.m_PromptControllerType;
            if (type == Rewired.ControllerType.Joystick)
                model = uiStartGame.Instance.m_PromptControllerModel;
        }
        else if (_cow != null)
        {
            if (_cow.m_IsUseController && _cow.m_RewiredPlayer.controllers.joystickCount > 0)
            {
                type = Rewired.ControllerType.Joystick;
                model = NameToModel(_cow.m_RewiredPlayer.controllers.Joysticks[0].name);
            }
            else if (_cow.m_IsUseMouse)
                type = Rewired.ControllerType.Mouse;
        }
        else
        {
            type = uiStartGame.Instance.m_PromptControllerType;
            model = uiStartGame.Instance.m_PromptControllerModel;
        }
        
        m_Prefab.Initialize(m_PromptType, type, model, isRemote);
    }

    /// <summary>
    /// Does nothing before the prefab exists. It hides the icon and sets raw text, and the next
    /// Initialize call overwrites it.
    /// </summary>
    public void OverrideDisplay(string _display)
    {
        if (m_Prefab)
        {
            if (m_Prefab.m_Button)
                m_Prefab.m_Button.gameObject.SetActive(false);
            m_Prefab.m_Text.text = _display;
        }
    }
}
