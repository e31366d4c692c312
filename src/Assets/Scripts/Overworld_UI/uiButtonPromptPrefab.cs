/*
 * Fills in a single button-prompt widget for one prompt type. The label is localized, and the
 * prompt either prefixes it with a key name for mouse users or shows a button icon for other
 * devices. Equipped and remote prompts return early with fixed text and no icon. A MoreInfo prompt
 * is relabelled "Inspect" and may act as Continue, depending on the town on the hex shown in the
 * overworld hex status panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiButtonPromptPrefab : MonoBehaviour
{
    public Text m_Text;
    public Image m_Button;

    public void Initialize(uiButtonPromptTag.PromptType _type, Rewired.ControllerType _controller, uiButtonPromptTag.ControllerModel _controllerModel, bool _isRemote)
    {
        // Equipped shows the same label for every device and ignores the remote flag.
        if (_type == uiButtonPromptTag.PromptType.Equipped)
        {
            m_Text.text = FTKHub.Localized<Google2u.TextInfo>("STR_equipped");
            m_Button.gameObject.SetActive(false);
            return;
        }
        // Another player must act, so only a waiting message is shown.
        if (_isRemote)
        {
            m_Button.gameObject.SetActive(false);
            m_Text.text = FTKHub.Localized<Google2u.TextMenu>("STR_waitRemotePlayer");
            return;
        }

        // The key is built from the enum name, e.g. MoreInfo gives "STR_ButtonPromptMoreInfo", so
        // renaming a PromptType member changes which string is looked up.
        string init = FTKHub.Localized<Google2u.TextMisc>("STR_ButtonPrompt" + _type.ToString());
        // For a town: in spectator mode, Inspect shows only if someone has visited it. If the
        // current character stands on that hex, it shows Inspect and is treated as Continue, which
        // gives a click hint or the continue icon. Otherwise, Inspect shows if the town was
        // visited. The label stays "Inspect" even when the type switches.
        if (_type == uiButtonPromptTag.PromptType.MoreInfo)
        {
            HexLand land = FTKUI.Instance.m_HexStatusOverworld.m_Target;
            CharacterOverworld cow = GameLogic.Instance.GetCurrentCOW();
            bool isContinue = false, isInspect = false;
            if(land && cow)
            {
                MiniHexInfo poi = land.GetPOI();
                if(poi && poi is MiniHexTown)
                {
                    MiniHexTown town = (MiniHexTown)poi;
                    if(GameFlow.Instance.m_SpectatorMode)
                    {
                        if (town.m_VisitedBy.Count > 0)
                            isInspect = true;
                    }
                    else if(cow.m_HexLand == land)
                    {
                        isInspect = true;
                        isContinue = true;
                    }
                    else if(town.m_VisitedBy.Count > 0)
                        isInspect = true;
                }
            }
            if (isInspect)
                init = FTKHub.Localized<Google2u.TextMisc>("STR_ButtonPromptInspect");
            if (isContinue)
                _type = uiButtonPromptTag.PromptType.Continue;
        }

        // With a mouse the icon is hidden, and the text is prefixed with the key. Types without a
        // case here, such as StartGame, leave the key empty, so the text starts with a single
        // space.
        if(_controller == Rewired.ControllerType.Mouse)
        {
            m_Button.gameObject.SetActive(false);

            string key = string.Empty;
            switch(_type)
            {
                case uiButtonPromptTag.PromptType.Continue:
                    key = FTKHub.Localized<Google2u.TextMisc>("STR_ButtonPromptClick");
                    break;
                case uiButtonPromptTag.PromptType.Focus:
                    key = FTKHub.Localized<Google2u.TextMisc>("STR_ButtonPromptRightClick");
                    break;
                case uiButtonPromptTag.PromptType.MoreInfo:
                    // MoreInfo and WeaponInfo show the player's current key binding; if no binding
                    // info is found, the prefix is empty.
                    FTKInput.RemapKeyInfo info = FTKInput.Instance.GetRemapKeyInfo("KeyMoreInfo");
                    if (info != null)
                        key = info.GetFullDisplayString();
                    break;
                case uiButtonPromptTag.PromptType.WeaponInfo:
                    FTKInput.RemapKeyInfo weapon = FTKInput.Instance.GetRemapKeyInfo("WeaponInfo");
                    if (weapon != null)
                        key = weapon.GetFullDisplayString();
                    break;
            }
            m_Text.text = key + " " + init;
        }
        else
        {
            m_Button.gameObject.SetActive(true);

            // Devices other than a joystick, such as a keyboard, use the mouse icon map. Joysticks
            // pick a map by ControllerModel, including Unknown.
            FTKUI.ButtonIconMap icons = FTKUI.Instance.m_MouseIconMap;
            if (_controller == Rewired.ControllerType.Joystick)
                icons = FTKUI.Instance.m_ControllerIconMaps[_controllerModel];
            
            // Types not listed keep whatever sprite the Image already had.
            switch (_type)
            {
                case uiButtonPromptTag.PromptType.Continue:
                    m_Button.sprite = icons.m_Continue;
                    break;
                case uiButtonPromptTag.PromptType.Focus:
                    m_Button.sprite = icons.m_Focus;
                    break;
                case uiButtonPromptTag.PromptType.MoreInfo:
                    m_Button.sprite = icons.m_MoreInfo;
                    break;
                case uiButtonPromptTag.PromptType.StartGame:
                    m_Button.sprite = icons.m_StartGame;
                    break;
                case uiButtonPromptTag.PromptType.WeaponInfo:
                    m_Button.sprite = icons.m_WeaponInfo;
                    break;
            }
            m_Text.text = init;
        }
    }
}
