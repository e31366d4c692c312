/*
 * Chooses which input-device icon to show for a prompt: PlayStation, Xbox, mouse or none. The
 * choice follows the current input player's device settings. If there is no input player, it falls
 * back to the system player. For a gamepad, the first joystick's name picks a model. For keyboard
 * use, the icon depends on whether the "Focus" action is bound to the left mouse button.
 */
using System;
using UnityEngine;

[Serializable]
public class ControllerGraphic
{
    public Sprite m_MouseSprite;
    public Sprite m_PlayStation;
    public Sprite m_Xbox;

    /// <summary>
    /// A null return means no icon; each branch that finds no match ends in null.
    /// </summary>
    public Sprite GetSprite()
    {
        CharacterOverworld localPlayer = FTKInput.Instance.GetInputPlayer();
        if (localPlayer)
        {
            if (localPlayer.m_IsUseController)
            {
                // Counting joysticks first keeps the Joysticks[0] lookup below from indexing an
                // empty list.
                if (localPlayer.m_RewiredPlayer.controllers.joystickCount == 0)
                {
                    // No controller
                    return null;
                }

                // Only the first joystick decides the model; any other connected pads are ignored.
                uiButtonPromptTag.ControllerModel model = uiButtonPromptTag.NameToModel(localPlayer.m_RewiredPlayer.controllers.Joysticks[0].name);
                if (model == uiButtonPromptTag.ControllerModel.Sony)
                {
                    return m_PlayStation;
                }
                else if (model == uiButtonPromptTag.ControllerModel.Xbox)
                {
                    return m_Xbox;
                }
                else if (localPlayer.m_IsUseMouse)
                {
                    return m_MouseSprite;
                }
                return null;
            }
            else
            {
                // For keyboard users, Mouse0 being any of the "Focus" action's positive keys is
                // the only case that shows an icon.
                FTKInput.RemapKeyInfo info = FTKInput.Instance.GetRemapKeyInfo("Focus");
                if (info.IsAnyPosKey(KeyCode.Mouse0))
                {
                    return m_MouseSprite;
                }
                return null;
            }
        }
        else
        {
            // PLAYER NULL
            if (FTKInput.Instance.m_SystemPlayer.controllers.Joysticks.Count > 0)
            {
                uiButtonPromptTag.ControllerModel model = uiButtonPromptTag.NameToModel(FTKInput.Instance.m_SystemPlayer.controllers.Joysticks[0].name);
                if (model == uiButtonPromptTag.ControllerModel.Sony)
                {
                    return m_PlayStation;
                }
                else if (model == uiButtonPromptTag.ControllerModel.Xbox)
                {
                    return m_Xbox;
                }
            }
            else
            {
                FTKInput.RemapKeyInfo info = FTKInput.Instance.GetRemapKeyInfo("Focus");
                if (info.IsAnyPosKey(KeyCode.Mouse0))
                {
                    return m_MouseSprite;
                }
                return null;
            }
            return null;
        }
    }
}
