/*
 * Shows a character's HUD portrait texture and name. An action point badge in the character's
 * colour appears only on its turn and only while it is not waiting to respawn.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiPortraitAndName : MonoBehaviour
{
    public RawImage m_RawImage;
    public Text m_PlayerName;
    public uiActionPoint m_ActionPoint;
    
    public void Show(CharacterOverworld _cow)
    {
        gameObject.SetActive(true);
        m_RawImage.texture = _cow.m_UIPlayMainHud.m_Portrait.texture;
        m_PlayerName.text = _cow.m_CharacterStats.m_CharacterName;
        if (_cow.m_CharacterStats.m_IsMyTurn && !_cow.m_WaitForRespawn)
        {
            m_ActionPoint.Show(_cow.m_CharacterStats.m_ActionPoints, VisualParams.Instance.m_ColorTints.GetColorCorrect(_cow.m_CharacterStats.m_ColorMain));
            return;
        }
        m_ActionPoint.Hide();
    }
    
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
