/*
 * A button that slides in horizontally from an offset to its Awake position, and on hover fades in
 * a popup image. Awake has to run before Appear, because the end position is captured there.
 * Clicking brings forward any windows found by the text "Discord" when DiscordController reports a
 * connection; otherwise it opens a web page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class uiDiscordPopup : uiFTKButton 
{
    public Image m_PopupImage;
    public bool m_ShowImage;
    public float m_StartOffset = 10f;
    public float m_SlideInTime;
    public float m_FadeInTime;

    Vector3 m_StartPos;
    /// <summary>
    /// True while the slide runs. It blocks the hover fade until the slide finishes.
    /// </summary>
    bool m_Appearing = false;

    //////////////////////////////////
    public void Init()
    {
        // Hiding the image first lets a later hover fade it in again, since the fade needs it
        // inactive.
        if(m_PopupImage)
        {
            m_PopupImage.gameObject.SetActive(false);
        }
        Appear();
    }

    public override void Awake()
    {
        base.Awake();
        m_StartPos = this.transform.position;
    }

    public override void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);

        // Fades only once per activation, because an already active image is skipped.
        if ( m_ShowImage && 
             !m_Appearing    &&
             m_PopupImage    &&
             !m_PopupImage.gameObject.activeSelf)
        {
            StartCoroutine(FadeInImage());
        }
    }

    public void Appear()
    {
        StartCoroutine(Appear_CR());
    }

    IEnumerator FadeInImage()
    {
        m_PopupImage.gameObject.SetActive(true);
        
        float startTime = Time.time;
        float stopTime = startTime + m_FadeInTime;

        Color c = m_PopupImage.color;

        while (Time.time < stopTime)
        {
            // Alpha rises linearly. For example, a 0.5 s fade at 0.25 s in gives alpha 0.5. A zero
            // fade time skips the loop and goes straight to alpha 1.
            float percent = (Time.time - startTime) / m_FadeInTime;
            c = new Color(c.r, c.g, c.b, percent);
            m_PopupImage.color = c;
            yield return null;
        }

        // Sets full opacity exactly, since the last frame's percent can stop short of 1.
        c = new Color(c.r, c.g, c.b, 1f);
        m_PopupImage.color = c;
    }

    IEnumerator Appear_CR()
    {
        m_Appearing = true;

        float startTime = Time.time;
        float stopTime = startTime + m_SlideInTime;

        Vector3 endPos = m_StartPos;
        Vector3 startPos = m_StartPos;
        // Starts m_StartOffset world units to the right of the resting position. With the default
        // 10, it moves from x + 10 to x.
        startPos.x += m_StartOffset;

        while (Time.time < stopTime)
        {
            float percent = (Time.time - startTime) / m_SlideInTime;
            this.transform.position = Vector3.Lerp(startPos, endPos, percent);
            yield return null;
        }
        // Snaps to the resting position, because the last frame's lerp can stop short.
        this.transform.position = endPos;
        m_Appearing = false;
    }

    public void OnClick()
    {
        if (DiscordController.Instance.m_DiscordConnected)
        {
            List<System.IntPtr> winHandles = MSWindows.FindWindowsWithText("Discord");
            foreach (System.IntPtr h in winHandles)
            {
                MSWindows.RestoreWindow(h);
                MSWindows.SetForegroundWindow(h);
            }
        }
        else
        {
            Application.OpenURL("https://community.example/join"); 
        }
    }
}
