using System;
using UnityEngine;

// A countdown that its owner steps from its own Update.
[Serializable]
public class FTKTimer
{
    public float m_Duration = 1f;

    [NonSerialized]
    private float m_TimeLeft;
    [NonSerialized]
    private bool m_Counting;

    public void StartCountdown()
    {
        m_TimeLeft = m_Duration;
        m_Counting = true;
    }

    // Steps the countdown; true on the step it runs out.
    public bool Update()
    {
        if (!m_Counting)
        {
            return false;
        }
        m_TimeLeft -= Time.deltaTime;
        if (m_TimeLeft <= 0f)
        {
            m_TimeLeft = 0f;
            m_Counting = false;
            return true;
        }
        return false;
    }

    public bool IsStillCounting()
    {
        return m_Counting;
    }
}
