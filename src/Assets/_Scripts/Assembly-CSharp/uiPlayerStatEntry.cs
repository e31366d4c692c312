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
}
