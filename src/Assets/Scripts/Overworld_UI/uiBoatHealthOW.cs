/*
 * Draws the same bar, number and armor display as the encounter version, but every LateUpdate and
 * for the boat in m_Boat, and pins it over that boat on the main canvas. Start caches the
 * RectTransform and seeds the bar list with the prefab. LateUpdate refreshes the bars, then
 * converts the boat position plus m_HeightOffset to a viewport point, then to a position relative
 * to the canvas centre. It also scales the widget down with distance. Nothing is updated while
 * m_Boat is unset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class uiBoatHealthOW : MonoBehaviour
{
    public float m_Size = 1.0f;
    public float m_HeightOffset;

    public Transform m_BarRoot;
    public RectTransform m_BarPrefab;
    public UnityEngine.UI.Text m_Text;

    public Transform m_ArmorRoot;
    public UnityEngine.UI.Text m_ArmorText;

    public MiniHexBoat m_Boat;

    private RectTransform m_RectTransform;

    private List<RectTransform> m_Bars = new List<RectTransform>();

    #region TrackingCode
    // Use this for initialization
    virtual public void Start()
    {
        m_RectTransform = GetComponent<RectTransform>();
        m_Bars.Add(m_BarPrefab);
    }

    public Vector3 GetWorldPos()
    {
        // Adding Vector3.zero leaves the boat position unchanged. LateUpdate builds its own anchor
        // with the height offset instead of calling this.
        return m_Boat.transform.position + Vector3.zero;
    }
    
    // Update is called once per frame
    virtual public void LateUpdate()
    {
        if (m_Boat)
        {
            int maxHealth = m_Boat.GetDBEntry().m_BoatHealth;

            // Grows the list the same way as the encounter display; extra bars are hidden, never
            // destroyed.
            while (m_Bars.Count < maxHealth)
            {
                m_Bars.Add(Instantiate(m_BarPrefab, m_BarRoot));
            }

            for (int i = 0; i < m_Bars.Count; i++)
            {
                RectTransform c = m_Bars[i];
                if (i < m_Boat.m_Health)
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

            m_Text.text = m_Boat.m_Health.ToString();

            int armor = m_Boat.GetDBEntry().m_BoatArmor;
            if (armor > 0)
            {
                m_ArmorRoot.gameObject.SetActive(true);
                m_ArmorText.text = armor.ToString();
            }
            else
            {
                m_ArmorRoot.gameObject.SetActive(false);
            }

            float height = m_HeightOffset;
            Vector3 worldPos = m_Boat.transform.position + new Vector3(0, height, 0);
            // The viewport point comes from the overworld camera held by FTKHub, while the
            // distance for scaling uses OverworldCamera.Instance.
            Vector3 ndcPos = FTKHub.Instance.m_OverworldCamera.WorldToViewportPoint(worldPos);
            // Scale is inversely proportional to distance: with m_Size 10 and the camera 20 units
            // away, the scale is 0.5.
            float size = m_Size / (worldPos - OverworldCamera.Instance.transform.position).magnitude;
            m_RectTransform.localScale = new Vector3(size, size, size);

            Vector3 screenPos;
            // Maps viewport 0..1 onto a range centred on the canvas: x 0.75 on a 1600-wide canvas
            // gives 1200 − 800 = 400.
            screenPos.x = FTKUI.Instance.m_MainCanvas.rect.width * ndcPos.x - FTKUI.Instance.m_MainCanvas.rect.width / 2;
            screenPos.y = FTKUI.Instance.m_MainCanvas.rect.height * ndcPos.y - FTKUI.Instance.m_MainCanvas.rect.height / 2;
            screenPos.z = 0;
            m_RectTransform.localPosition = screenPos;
        }
    }
    #endregion
}
