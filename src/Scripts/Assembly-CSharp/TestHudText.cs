using System;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class TestHudText : MonoBehaviour
{
    public float m_Xrange;
    public float m_Zdist;
    public FTKTimer m_Timer;

    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
        // if the timer is still going
        if (m_Timer.IsStillCounting() == true)
        {
            // Update returns true once the countdown ends. On that frame one text is spawned and
            // the timer restarts.
            var updateTimer = m_Timer.Update();
            if (updateTimer == true)
            {
                // spawn a hit text
                var cam = HudTextManager.Instance.m_OverWorldCamera;
                // The text spawns m_Zdist ahead of the overworld camera, shifted sideways by up to
                // m_Xrange in either direction.
                var pos = cam.transform.position + cam.transform.forward * m_Zdist;
                pos += cam.transform.right * UnityEngine.Random.Range(-m_Xrange, m_Xrange);
                HudTextManager.Instance.SpawnOverWorld(pos, "hi", HudTextManager.HudTextID.CritDamage);

                m_Timer.StartCountdown(); // loop it
            }
        }
        else
        {
            // start a new countdown
            m_Timer.StartCountdown();
        }
    }
}
