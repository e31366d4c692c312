/*
 * Pools status icon objects that live as children of this object. Awake publishes the static
 * Instance, hides the template prefab and calls Reset, which collects every current child into the
 * free list and deactivates each of them. Pop hands out the first pooled entry or, when the list
 * is empty, clones the template under this transform; either way the icons are turned off and the
 * object is activated. Only Reset refills the list, and it re-collects all children, including
 * ones handed out earlier.
 */
using System.Collections.Generic;
using FTKHelp;
using UnityEngine;
using UnityEngine.UI;
using GridEditor;

/// <summary>
/// Status Manager
/// This is being used for holding dummy Status
/// </summary>
public class DummyStatusManager : MonoBehaviour
{
    public CharacterDummyStatusIcons m_FirstPrefab;

    private static DummyStatusManager gDummyStatusManager;
    private List<CharacterDummyStatusIcons> m_DummyStatuses;

    public static DummyStatusManager Instance
    {
        get
        {
            return gDummyStatusManager;
        }
    }

    void Awake()
    {
        gDummyStatusManager = this;
        m_FirstPrefab.gameObject.SetActive(false);
        Reset();
    }

    public void Reset()
    {
        if (m_DummyStatuses == null)
        {
            m_DummyStatuses = new List<CharacterDummyStatusIcons>();
        }

        m_DummyStatuses.Clear();

        foreach (Transform item in transform)
        {
            // Every child must carry a CharacterDummyStatusIcons, since the next loop dereferences
            // each collected entry.
            m_DummyStatuses.Add(item.GetComponent<CharacterDummyStatusIcons>());
        }

        foreach (var item in m_DummyStatuses)
        {
            item.gameObject.SetActive(false);
        }
    }

    public CharacterDummyStatusIcons Pop()
    {
        if (m_DummyStatuses.Count > 0)
        {
            CharacterDummyStatusIcons ret = m_DummyStatuses[0];
            // Removing the element removes its first occurrence, which is index 0.
            m_DummyStatuses.Remove(m_DummyStatuses[0]);
            ret.AllIconsOff();
            ret.gameObject.SetActive(true);
            return ret;
        }

        CharacterDummyStatusIcons newitem = Instantiate(m_FirstPrefab) as CharacterDummyStatusIcons;
        // Passing false keeps the prefab's local layout values under the new parent; the scale is
        // then forced to one.
        newitem.transform.SetParent(transform, false);
        newitem.transform.localScale = Vector3.one;
        newitem.AllIconsOff();
        newitem.gameObject.SetActive(true);
        return newitem;
    }

}
