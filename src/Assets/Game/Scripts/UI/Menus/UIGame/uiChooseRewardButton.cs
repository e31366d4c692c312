/*
 * Implements a reward choice button that, when clicked, asks its owning reward menu to run the
 * handler named in its reward info, passing itself as the argument. InitializeButton must run
 * before any click or selection, because it is the only place the owner and info are stored. It
 * fills the label either with the raw display string or with the display string used as a format
 * around the reward value. Select and Deselect run the base behaviour first, then notify the
 * owner.
 */
using UnityEngine;
using UnityEngine.UI;
using GridEditor;

public class uiChooseRewardButton : uiFTKButton
{

    [HideInInspector]
    uiChooseRewardMenu m_Owner;
    [HideInInspector]
    public uiChooseRewardMenu.RewardButtonInfo m_Info;
    public Text m_Text;

    public override void Awake()
    {
        base.Awake();

        AssignButtonClickAction(UseButton);
    }

    public void InitializeButton(uiChooseRewardMenu.RewardButtonInfo _info, uiChooseRewardMenu _owner)
    {
        m_Owner = _owner;
        m_Info = _info;

        // These four reward types show m_Display unchanged, with no value substituted into it.
        if (_info.m_RewardType == uiChooseRewardMenu.RewardType.TownRespawn ||
            _info.m_RewardType == uiChooseRewardMenu.RewardType.PlayerDummySelect ||
            _info.m_RewardType == uiChooseRewardMenu.RewardType.AlluringPool ||
            _info.m_RewardType == uiChooseRewardMenu.RewardType.ReviveSelect)
        {
            m_Text.text = _info.m_Display;
        }
        else
        {
            var value = m_Info.m_Value.ToString();

            // A value with a fractional part is shown scaled by 100: 0.25 gives "25", while a
            // whole 3 stays "3".
            if (m_Info.m_Value % 1 != 0)
            {
                value = (m_Info.m_Value * 100).ToString();
            }

            var stuff = string.Format(_info.m_Display, value);
            m_Text.text = stuff;
        }
    }

    public void UseButton()
    {
        // SendMessage invokes the method named by m_Func on the owner's GameObject, with this
        // button as its argument.
        m_Owner.SendMessage(m_Info.m_Func, this);
    }

    public override void Select()
    {
        base.Select();
        m_Owner.OnRewardButtonSelect(this);
    }

    public override void Deselect()
    {
        base.Deselect();
        m_Owner.OnRewardButtonDeselect(this);
    }
}
