/*
 * Shows a row of portraits for overworld characters and keeps that row on screen above the first
 * character's hex. Add keeps the tracked list sorted by turn index and redraws every slot from it,
 * while Remove only hides the slots whose texture matches. Each LateUpdate projects the first
 * tracked character's hex through the overworld camera into canvas coordinates centred on the
 * canvas, then clamps them to the main canvas bounds. Awake registers the static instance, which
 * stays null until then.
 */
using System.Collections.Generic ;

using UnityEngine ;
using UnityEngine.UI ;

public class uiPortraitGroup : MonoBehaviour
{
    public List<RawImage> m_Portraits ;
    public float m_HeightOffset ;
    public float m_DepthOffset ;

    List<uiCharactPortraitOW> m_CharactPortrait ;
    RectTransform m_CanvasRectTransform ;
    RectTransform m_RectTransform ;

    public static uiPortraitGroup gPortraitGroup ;
    public static uiPortraitGroup Instance
    {
        get
        {
            return gPortraitGroup ;
        }
    }

    void Awake () {
        // If several groups wake, the last Awake overwrites the static instance.
        gPortraitGroup = this ;

        m_CharactPortrait = new List<uiCharactPortraitOW>() ;
        m_CanvasRectTransform = this.transform.root.GetComponent<RectTransform>() ;
        m_RectTransform = base.GetComponent<RectTransform>() ;

        foreach (RawImage portrait in m_Portraits)
        {
            LayoutElement layout = portrait.GetComponent<LayoutElement>() ;
            // Every slot gets the same minimum size from FTKUI, so FTKUI.Instance must exist
            // before this Awake runs.
            layout.minWidth = FTKUI.Instance.m_COWPortraitSize.x ;
            layout.minHeight = FTKUI.Instance.m_COWPortraitSize.y ;
        }
    }

    #region Function

    public bool IsContain (uiCharactPortraitOW _p)
    {
        return m_CharactPortrait.Contains (_p) ;
    }

    public void Add (uiCharactPortraitOW _p)
    {
        if (m_CharactPortrait.Contains (_p) == false)
        {
            m_CharactPortrait.Add (_p) ;
            // The ascending sort by TurnIndex puts the lowest turn index at index 0, and
            // LateUpdate follows that character.
            m_CharactPortrait.Sort (
                (uiCharactPortraitOW x, uiCharactPortraitOW y) =>
                    x.m_CharacterOW.m_FTKPlayerID.TurnIndex.CompareTo (y.m_CharacterOW.m_FTKPlayerID.TurnIndex)) ;

            // Hides all slots and then refills them from index 0, so m_Portraits needs at least as
            // many entries as tracked characters, or the indexer throws.
            foreach (RawImage rawImage in m_Portraits)
                rawImage.gameObject.SetActive (false) ;
            int i = 0 ;
            foreach (uiCharactPortraitOW charPortraitOW in m_CharactPortrait)
            {
                m_Portraits [i].gameObject.SetActive (true) ;
                m_Portraits [i].texture = charPortraitOW.m_CharacterPortrait.texture ;
                ++i ;
            }
        }
    }

    public void Remove (uiCharactPortraitOW _p)
    {
        if (m_CharactPortrait.Contains (_p) == true)
        {
            // Hides every slot showing the same texture and leaves the other slots in place, so
            // gaps can remain until the next Add redraws the row.
            foreach (RawImage rawImage in m_Portraits)
            {
                if (rawImage.texture == _p.m_CharacterPortrait.texture)
                    rawImage.gameObject.SetActive (false) ;
            }
            m_CharactPortrait.Remove (_p) ;
        }
    }
    #endregion
    #region MonoFunction
    void Start ()
    {
    }

    void LateUpdate ()
    {
        if (m_CharactPortrait.Count > 0)
        {
            uiCharactPortraitOW charPortraitOW = m_CharactPortrait [0] ;
            CharacterOverworld charOW = charPortraitOW.m_CharacterOW ;
            Vector3 tmpVec3 = charOW.m_HexLand.transform.position + new Vector3 (0, m_HeightOffset, m_DepthOffset) ;
            Vector3 viewPortPosition = FTKHub.Instance.m_OverworldCamera.WorldToViewportPoint (tmpVec3) ;

            Vector3 screenPosition ;
            // Maps viewport 0..1 to an origin at the centre: with width 1920 and viewport x 0.75,
            // x = 1440 - 960 = 480.
            screenPosition.x = m_CanvasRectTransform.rect.width * viewPortPosition.x - m_CanvasRectTransform.rect.width / 2 ;
            screenPosition.y = m_CanvasRectTransform.rect.height * viewPortPosition.y - m_CanvasRectTransform.rect.height / 2 ;
            screenPosition.z = 0 ;

            float halfWidth, halfHeight ;
            // Clamping uses half the main canvas size, while the mapping above uses the root
            // canvas rect.
            halfWidth = FTKUI.Instance.m_MainCanvas.rect.width * 0.5f ;
            halfHeight = FTKUI.Instance.m_MainCanvas.rect.height * 0.5f ;
            {
                if (screenPosition.x > halfWidth)
                {
                    screenPosition.x = halfWidth ;
                }
                else if (screenPosition.x < -halfWidth)
                {
                    screenPosition.x = -halfWidth ;
                }

                if (screenPosition.y > halfHeight)
                {
                    screenPosition.y = halfHeight ;
                }
                else if (screenPosition.y < -halfHeight)
                {
                    screenPosition.y = -halfHeight ;
                }

                m_RectTransform.localPosition = screenPosition ;
            }
        }
    }

    #endregion
}
