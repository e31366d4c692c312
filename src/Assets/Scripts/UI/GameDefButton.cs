/*
 * Acts as one option in a radio-style group. Clicking hides the selector on every button in the
 * game config's list, shows its own, and passes its game definition name to the config.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameDefButton : uiFTKButton 
{
    public GameObject m_Selector;
    public Text m_GameDefNameText;
    public Sprite m_Sprite;

    [System.NonSerialized]
    public string m_GameDefName;

    public void OnClick()
    {

        foreach (GameDefButton gdb in uiStartGame.Instance.m_GameConfig.m_GameDefButtons)
        {
            gdb.m_Selector.gameObject.SetActive(false);
        }
        m_Selector.gameObject.SetActive(true);

        uiStartGame.Instance.m_GameConfig.OnChangeValueGameDef(m_GameDefName);
    }
}
