/*
 * Exposes the last awakened instance and its assigned CanvasGroup through a static Instance, which
 * stays null until Awake runs.
 */
using UnityEngine;

public class uiCanvasGroupGameMain : MonoBehaviour {

	private static uiCanvasGroupGameMain guiCanvasGroupGameMain;
	public CanvasGroup m_CanvasGroup;

    public static uiCanvasGroupGameMain Instance
    {
        get
        {
            return guiCanvasGroupGameMain;
        }
    }

    // Use this for initialization
    void Awake () 
	{
		guiCanvasGroupGameMain = this;
	}
}
