/*
 * Exposes the last awakened instance and its assigned CanvasGroup through a static Instance, which
 * stays null until Awake runs.
 */
using UnityEngine;

public class uiCanvasGroupOtherPanel : MonoBehaviour
{
    private static uiCanvasGroupOtherPanel guiCanvasGroupOtherPanel;
    public CanvasGroup m_CanvasGroup;

    public static uiCanvasGroupOtherPanel Instance
    {
        get
        {
            return guiCanvasGroupOtherPanel;
        }
    }

    // Use this for initialization
    void Awake()
    {
        guiCanvasGroupOtherPanel = this;
    }
}
