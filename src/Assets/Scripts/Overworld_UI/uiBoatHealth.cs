/*
 * Shows the encounter boat's health as a row of bar widgets and a number, plus its armor when it
 * is above zero. The display starts hidden in Awake and is drawn only when Show is called, reading
 * the boat from EncounterSession each time. The bar prefab itself serves as the first bar, and
 * further bars are cloned under m_BarRoot as needed, so one list holds all bars across calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class uiBoatHealth : MonoBehaviour
{
    public UnityEngine.UI.Text m_HealthText;
    public RectTransform m_BarRoot;
    public RectTransform m_BarPrefab;

    public RectTransform m_ArmorRoot;
    public UnityEngine.UI.Text m_ArmorText;

    private List<RectTransform> m_Bars = new List<RectTransform>();

    private static uiBoatHealth guiBoatHealth;
    /// <summary>
    /// Finds the component in the scene on first access and caches it; it stays null if none
    /// exists.
    /// </summary>
    public static uiBoatHealth Instance
    {
        get
        {
            if (guiBoatHealth == null)
            {
                guiBoatHealth = FindObjectOfType<uiBoatHealth>();
            }
            return guiBoatHealth;
        }
    }

    public GameObject m_DisplayRoot;

    // Use this for initialization
    void Awake()
    {
        Instance.Hide();
        // The prefab counts as bar 0, so a boat with 4 max health needs only 3 clones.
        m_Bars.Add(m_BarPrefab);
    }

    #region HealthDisplay
    public void Show()
    {
        MiniHexBoat boat = EncounterSession.Instance.m_Boat;
        int maxHealth = boat.GetDBEntry().m_BoatHealth;

        // The list only grows, so bars left over from a larger boat stay in it and are hidden
        // below.
        while (m_Bars.Count < maxHealth)
        {
            m_Bars.Add(Instantiate(m_BarPrefab, m_BarRoot));
        }

        for (int i = 0; i < m_Bars.Count; i++)
        {
            RectTransform c = m_Bars[i];
            // Child 0 of each bar is its fill. With health 2, max 4 and 5 bars, bars 0–1 are
            // filled, 2–3 show empty frames and bar 4 is hidden.
            if (i < boat.m_Health)
            {
                c.gameObject.SetActive(true);
                c.GetChild(0).gameObject.SetActive(true);
            }
            else if (i < maxHealth)
            {
                c.gameObject.SetActive(true);
                c.GetChild(0).gameObject.SetActive(false);
            }
            else
            {
                c.gameObject.SetActive(false);
            }
        }

        m_DisplayRoot.SetActive(true);
        m_HealthText.text = boat.m_Health.ToString();
        int armor = boat.GetDBEntry().m_BoatArmor;
        if (armor > 0)
        {
            m_ArmorRoot.gameObject.SetActive(true);
            m_ArmorText.text = armor.ToString();
        }
        else
        {
            m_ArmorRoot.gameObject.SetActive(false);
        }
    }

    public void Hide()
    {
        m_DisplayRoot.SetActive(false);
    }
    #endregion
}
