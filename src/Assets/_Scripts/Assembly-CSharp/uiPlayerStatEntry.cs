/*
 * A stat row that sets its displayed text and fills the inherited tooltip fields m_Info,
 * m_DetailInfo and m_FollowHoriz from the caller.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiPlayerStatEntry : uiToolTipGeneral
{
    public Text m_Text;

    public uiPlayerStatEntry()
    {
    }

    public void SetTextValue(string _s)
    {
        this.m_Text.text = _s;
    }

    public void SetToolTipInfo(string _info, string _detail, bool _followHoriz = false)
    {
        this.m_Info = _info;
        this.m_DetailInfo = _detail;
        this.m_FollowHoriz = _followHoriz;
    }
}
