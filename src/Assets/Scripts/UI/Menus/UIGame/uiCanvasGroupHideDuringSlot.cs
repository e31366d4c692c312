/*
 * Applies alpha or interactable to a static list of CanvasGroups through static methods. Awake
 * recreates the list and adds this object's own CanvasGroup, so the list holds only the group of
 * the latest instance to awake. Instance searches the scene on first use and caches what it finds.
 */
using UnityEngine;
using System.Collections.Generic;

public class uiCanvasGroupHideDuringSlot : MonoBehaviour 
{
	private static uiCanvasGroupHideDuringSlot guiCanvasGroupHideDuringSlot;
	private static List<CanvasGroup> gCanvasGroupList;

    public static uiCanvasGroupHideDuringSlot Instance
    {
        get
        {
            if (guiCanvasGroupHideDuringSlot == null)
            {
                guiCanvasGroupHideDuringSlot = (uiCanvasGroupHideDuringSlot)FindObjectOfType(typeof(uiCanvasGroupHideDuringSlot));
            }
            return guiCanvasGroupHideDuringSlot;
        }
    }

    /// <summary>
    /// The list is created only in Awake, so an instance must have awoken before this or
    /// SetInteractable is called.
    /// </summary>
    public static void SetAlpha(float _alpha)
    {
        foreach( CanvasGroup cg in gCanvasGroupList)
        {
            cg.alpha = _alpha;
        }
    }

    /// <summary>
    /// This also clears ignoreParentGroups on the quest marker manager's CanvasGroup, so that group
    /// follows its parent groups again.
    /// </summary>
    public static void SetInteractable(bool _inter)
    {
        foreach (CanvasGroup cg in gCanvasGroupList)
        {
            cg.interactable = _inter;
        }

        //Just Attach this since it is not under this
        uiQuestMarkerManager.Instance.m_CanvasGroup.ignoreParentGroups = false;
        
    }

    void Awake()
    {
        gCanvasGroupList = new List<CanvasGroup>();
        CanvasGroup tmp = GetComponent<CanvasGroup>();

        if (tmp == null)
        {
            Debug.LogError("uiCanvasGroupHideDuringSlot Error");
        }

        // The component is added even when missing, after the error is logged.
        gCanvasGroupList.Add(tmp);
    }

    void Destroy()
    {
        gCanvasGroupList = null;
    }
}
