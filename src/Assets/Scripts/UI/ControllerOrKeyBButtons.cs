/*
 * Every frame, keeps the keyboard hint shown and shows the controller hint only when game options
 * do not ignore controllers and Rewired reports at least one joystick.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControllerOrKeyBButtons : MonoBehaviour 
{

    public GameObject m_KeyBoardImage;
    public GameObject m_ControllerImage;

    public void Set(bool _haveKB, bool _haveController)
    {
        m_KeyBoardImage.SetActive(_haveKB);
        m_ControllerImage.SetActive(_haveController);
    }

    private void Update()
    {
        Set(true, !uiOptionsMenu.Instance.m_GameOptions.m_IgnoreControllers.isOn && Rewired.ReInput.controllers.joystickCount > 0);
    }
}
