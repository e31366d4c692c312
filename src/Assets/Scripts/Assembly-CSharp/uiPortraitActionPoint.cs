/*
 * A portrait tile for a character. It appears when the character is not visible, its navigator is
 * scaled, the caller forces it, or the character is waiting to respawn, with a gravestone shown in
 * that last case. An optional action point badge uses the same roll-state count as the floating
 * label. Clicking the tile retargets the camera to the stored character.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiPortraitActionPoint : MonoBehaviour
{
    public RawImage m_Portrait;
    public Image m_GraveStone;
    public uiActionPoint m_ActionPoint;
    [System.NonSerialized]
    public CharacterOverworld m_Cow;

    public void Show(Texture _t, bool _showAction, CharacterOverworld _cow, bool _alwaysShowPortrait = false)
    {
        m_Cow = _cow;
        m_Portrait.texture = _t;
        // Active when the character is hidden, its navigator's scale differs from one, the caller
        // forces it, or it is waiting to respawn.
        var flag = !_cow.IsVisible() || _cow.m_Navigator.localScale != Vector3.one || _alwaysShowPortrait;
        gameObject.SetActive(flag || _cow.m_WaitForRespawn);
        m_GraveStone.gameObject.SetActive(_cow.m_WaitForRespawn);
        if (_showAction)
        {
            var num = 0;
            int m_BaseSlots;
            // Before a roll the count is 0. While rolling it is the realm's base slots, plus
            // m_CurrentSuccess in the second rolling phase, and after the roll it is
            // m_ActionPoints.
            if (!FTKUI.Instance.m_MovementSlots.m_HasSlotRolled)
            {
                if (FTKUI.Instance.m_MovementSlots.m_SlotRolling)
                {
                    if (FTKUI.Instance.m_MovementSlots.m_SlotRolling2)
                    {
                        m_BaseSlots = GridEditor.FTK_realmDB.Get(m_Cow.m_HexLand.m_HexInfo.m_Realm).m_BaseSlots;
                        num = FTKUI.Instance.m_MovementSlots.m_CurrentSuccess + m_BaseSlots;
                    }
                    else
                    {
                        var m_BaseSlots2 = GridEditor.FTK_realmDB.Get(m_Cow.m_HexLand.m_HexInfo.m_Realm).m_BaseSlots;
                        num = m_BaseSlots2;
                    }
                }
            }
            else
            {
                num = m_Cow.m_CharacterStats.m_ActionPoints;
            }
            // The badge colour comes from the current turn's character, not from _cow.
            m_ActionPoint.Show(num, VisualParams.Instance.m_ColorTints.GetColorCorrect(GameLogic.Instance.GetCurrentCOW().m_CharacterStats.m_ColorMain));
        }
        else
        {
            m_ActionPoint.Hide();
        }
    }
    
    public void Hide()
    {
        gameObject.SetActive(false);
    }
    
    public void OnClick()
    {
        m_Cow.SetCameraTarget(false);
    }
}
