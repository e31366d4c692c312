/*
 * A coroutine yield that keeps waiting until a set number of seconds passes or input is seen,
 * timed from construction in scaled game time or unscaled real time.
 */
using UnityEngine;

/// <summary>
/// クリックかアニメが終わるまで待つ
/// </summary>
class WaitOrClick : CustomYieldInstruction
{
    bool m_IsRealTime;
    float m_Time;
    float m_StartTime;
    /// <summary>
    /// Refreshed on each keepWaiting poll, so after the wait it shows whether input ended it.
    /// </summary>
    public bool m_Clicked=false;


    public WaitOrClick(float _sec, bool _realtime = false)
    {
        m_IsRealTime = _realtime;
        m_Time = _sec;
        if (m_IsRealTime)
        {
            m_StartTime = Time.realtimeSinceStartup;
        }
        else
        {
            m_StartTime = Time.time;
        }

    }

    public static bool CheckClicked()
    {
        // A held left mouse button counts, not only a new press.
        return Input.GetMouseButton(0) || FTKInput.Instance.GetAnyButtonDown();
    }

    public override bool keepWaiting
    {
        get
        {
            m_Clicked = CheckClicked();
            if (m_IsRealTime)
            {
                return ((Time.realtimeSinceStartup - m_StartTime) < m_Time) && !m_Clicked;
            }
            else
            {
                return ((Time.time - m_StartTime) < m_Time) && !m_Clicked;
            }
        }
    }
}
