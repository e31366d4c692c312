/*
 * Singleton HUD holding a message on screen until DisableStaticMessage hides it; Pop plays a short
 * scale pulse over it. Instance is only assigned in Awake, so it is null before this object has
 * woken. Hiding the message also sends "Done" to the location menu state machine when that is in
 * its "SubMenu" state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class uiStaticMessageHud : MonoBehaviour
{
    private static uiStaticMessageHud guiStaticMessageHud;
    static public uiStaticMessageHud Instance
    {
        get
        {
            return guiStaticMessageHud;
        }
    }
    public bool m_StaticMessageOn = false;
    public GameObject m_DisplayRoot;
    public Text m_PrimaryMessage;
    public Text m_SecondaryMessage;
    public float m_WarnExpandTime = 0.5f;
    public float m_WarnExpandScale = 2.0f;
    private bool m_Animating = false;

    void Awake()
    {
        guiStaticMessageHud = this;
        m_DisplayRoot.gameObject.SetActive(false);
    }

    /// <summary>
    /// The secondary line is hidden when _secondary is null or empty, so a single-line message
    /// leaves no blank gap.
    /// </summary>
    public void ShowStaticMessage(string _primary, string _secondary = "")
    {
        m_StaticMessageOn = true;
        m_PrimaryMessage.text = _primary;
        m_SecondaryMessage.text = _secondary;
        m_DisplayRoot.gameObject.SetActive(true);
        m_PrimaryMessage.gameObject.SetActive(true);
        m_SecondaryMessage.gameObject.SetActive(!string.IsNullOrEmpty(_secondary));
    }

    /// <summary>
    /// Ignored while a pulse is running, so repeated calls do not stack coroutines.
    /// </summary>
    public void Pop()
    {
        if (!m_Animating)
        {
            StartCoroutine(PopCoroutine());
        }
    }

    /// <summary>
    /// Grows the root from scale 1 to m_WarnExpandScale over half of m_WarnExpandTime, then shrinks
    /// it back; with defaults 0.5 and 2 that is 0.25 s each way and a 2x peak. Uses scaled
    /// Time.time, so it stalls while time scale is zero.
    /// </summary>
    IEnumerator PopCoroutine()
    {
        m_Animating = true;

        float halfTime = m_WarnExpandTime / 2.0f;
        float stopTime = Time.time + halfTime;
        while (Time.time < stopTime)
        {
            // alpha climbs from 0 to 1 as the remaining time runs down to zero.
            float alpha = 1 - (stopTime - Time.time) / halfTime;
            float scale = Mathf.Lerp(1, m_WarnExpandScale, alpha);
            m_DisplayRoot.transform.localScale = new Vector3(scale, scale, scale);
            yield return null;
        }

        stopTime = Time.time + halfTime;
        while (Time.time < stopTime)
        {
            float alpha = 1 - (stopTime - Time.time) / halfTime;
            float scale = Mathf.Lerp(m_WarnExpandScale, 1, alpha);
            m_DisplayRoot.transform.localScale = new Vector3(scale, scale, scale);
            yield return null;
        }

        m_Animating = false;
    }

    public void DisableStaticMessage()
    {
        m_StaticMessageOn = false;
        m_DisplayRoot.gameObject.SetActive(false);
        m_PrimaryMessage.gameObject.SetActive(false);
        m_SecondaryMessage.gameObject.SetActive(false);
        // Closing the message also ends an open location submenu.
        if (uiLocationMenuDisplay.Instance.m_FSM.ActiveStateName == "SubMenu")
        {
            uiLocationMenuDisplay.Instance.m_FSM.SendEvent("Done");
        }
    }
}
