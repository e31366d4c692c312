/*
 * Places warning markers over overworld hexes: a single enemy image and a single enter image, plus
 * pooled hazard and sneak images. Awake seeds each pool with its Inspector image.
 * UpdateIsHazardHex and UpdateIsEnemyHexSneak each take an image from the free pool, cloning one
 * when the pool is empty, then show it, move it to a used list and position it over the hex.
 * Markers stay placed until UpdateAllOff, or SetEnable(false), hides every image and returns the
 * used ones to the free pools.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class uiPoiWarning : MonoBehaviour
{
    public Image m_Enemy;

    public Image m_Enter;

    public Image m_Hazard;

    public Image m_Sneak;

    private RectTransform m_ThisRect;

    private Vector3 m_TrackPos;

    public float m_HeightOffset;

    /// <summary>
    /// Free and used pools: after UpdateAllOff every pooled image sits in its free list, and each
    /// placement moves one image from free to used.
    /// </summary>
    private List<Image> m_HazardArray = new List<Image>();

    private List<Image> m_SneakArray = new List<Image>();

    private List<Image> m_UsedHazardArray = new List<Image>();

    private List<Image> m_UsedSneakArray = new List<Image>();

    public uiPoiWarning()
    {
    }

    private void Awake()
    {
        m_ThisRect = base.GetComponent<RectTransform>();
        m_HazardArray.Add(m_Hazard);
        m_SneakArray.Add(m_Sneak);

        m_Enemy.gameObject.SetActive(false);
        m_Enter.gameObject.SetActive(false);
        m_Hazard.gameObject.SetActive(false);
    }

    public void SetEnable(bool _en)
    {
        // Disabling also releases every marker; enabling shows nothing until markers are placed
        // again.
        enabled = _en;
        if (!_en)
        {
            UpdateAllOff();
        }
    }

    private Vector3 GetScreenPos(HexLand _hl)
    {
        // Projects the hex position plus the height offset through the overworld camera, then
        // shifts the viewport result so the canvas centre is the origin. Example: height 1080 and
        // y 0.5 give 0.
        Vector3 vector = FTKHub.Instance.m_OverworldCamera.WorldToViewportPoint(_hl.transform.position + new Vector3(0f, m_HeightOffset, 0f));
        Vector3 result;
        result.x = FTKUI.Instance.m_MainCanvas.rect.width * vector.x - FTKUI.Instance.m_MainCanvas.rect.width / 2f;
        result.y = FTKUI.Instance.m_MainCanvas.rect.height * vector.y - FTKUI.Instance.m_MainCanvas.rect.height / 2f;
        result.z = 0f;
        return result;
    }

    public void UpdateIsEnemyHex(HexLand _hl)
    {
        // The enemy image is moved over the hex but left hidden, and the enter image is hidden as
        // well.
        m_Enemy.gameObject.SetActive(false);
        m_Enemy.rectTransform.localPosition = GetScreenPos(_hl);
        m_Enter.gameObject.SetActive(false);
    }

    public void UpdateIsEnemyHexSneak(HexLand _hl)
    {
        Image sneakImage;
        if(m_SneakArray.Count == 0)
        {
            // A clone is made only when no free sneak image remains. It is created at this
            // object's position, reparented here keeping its world position, given the hazard
            // template's scale, and then taken straight away below.
            sneakImage = Instantiate(m_Sneak, m_ThisRect.position, Quaternion.identity);
            m_SneakArray.Add(sneakImage);
            sneakImage.rectTransform.SetParent(transform, true);
            sneakImage.rectTransform.localScale = m_Hazard.rectTransform.localScale;
            sneakImage.gameObject.SetActive(false);
        }
        Image aSneak = m_SneakArray[0];
        // Images are always taken from the front of the free list.
        m_SneakArray.RemoveAt(0);
        aSneak.gameObject.SetActive(true);
        m_UsedSneakArray.Add(aSneak);
        aSneak.rectTransform.localPosition = GetScreenPos(_hl);
    }

    public void UpdateIsEnterHex(HexLand _hl)
    {
    }

    public void UpdateIsHazardHex(HexLand _hl)
    {
        Image hazardImage;
        if (m_HazardArray.Count == 0)
        {
            // Same grow-on-demand step as for sneak markers: clone, reparent, copy the template
            // scale and add the clone to the free list.
            hazardImage = Instantiate(m_Hazard, m_ThisRect.position, Quaternion.identity);
            m_HazardArray.Add(hazardImage);
            hazardImage.rectTransform.SetParent(transform, true);
            hazardImage.rectTransform.localScale = m_Hazard.rectTransform.localScale;
            hazardImage.gameObject.SetActive(false);
        }
        Image aHazard = m_HazardArray[0];
        m_HazardArray.RemoveAt(0);
        aHazard.gameObject.SetActive(true);
        m_UsedHazardArray.Add(aHazard);
        aHazard.rectTransform.localPosition = GetScreenPos(_hl);
    }


    public void UpdateAllOff()
    {
        m_Enemy.gameObject.SetActive(false);
        m_Enter.gameObject.SetActive(false);
        // Example: with 1 free and 3 used hazard images, the free list ends with 4 images, all
        // hidden, and the used list is empty; images are never destroyed.
        m_HazardArray.AddRange(m_UsedHazardArray);
        foreach (Image anImg in m_HazardArray)
            anImg.gameObject.SetActive(false);
        m_UsedHazardArray.Clear();
        m_SneakArray.AddRange(m_UsedSneakArray);
        foreach (Image anImg in m_SneakArray)
            anImg.gameObject.SetActive(false);
        m_UsedSneakArray.Clear();
    }
}
