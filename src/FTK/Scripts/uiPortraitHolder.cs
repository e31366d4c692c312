/*
 * A floating marker shows portraits of the characters on a hex or aboard a carrier and sits over
 * that target each frame. SetHexLand or SetFollowCarrierPOI chooses the target and caches the
 * RectTransform, and one of them must run before Update, which reads it. UpdateDisplay hides all
 * action-point slots and shows one again for each character, or destroys the holder when no
 * carrier is followed and the hex has no players. Update projects the target into main-canvas
 * coordinates and clamps it to the canvas edges. When the point was clamped, Update also makes the
 * manager's shared canvas group block raycasts.
 */
using UnityEngine ;
using System.Collections.Generic ;
using UnityEngine.UI ;

public class uiPortraitHolder: MonoBehaviour
{
    public List<uiPortraitActionPoint> m_PortraitActionPoints ;
    public uiPortraitAndName m_PortraitAndName ;
    public RectTransform m_PortraitRoot ;
    public float m_HeightOffset ;
    public float m_DepthOffset ;

    [System.NonSerialized]
    public HexLand m_HexLand ;
    RectTransform m_RectTransform ;
    /// <summary>
    /// When set, the carrier replaces m_HexLand as the source of both the position and the
    /// passengers.
    /// </summary>
    MiniHexInfo m_FollowCarrier = null ;
    List<CharacterOverworld> m_CarrierPassengers ;

    #region Function

    public void SetFollowCarrierPOI (MiniHexInfo _carrier, List<CharacterOverworld> _passengers, bool _update = true)
    {
        m_FollowCarrier = _carrier ;
        m_RectTransform = GetComponent<RectTransform> () ;

        // The copy keeps later changes to the caller's list out of the display, and a null list
        // keeps any earlier copy.
        if (_passengers != null)
            m_CarrierPassengers = new List<CharacterOverworld> (_passengers) ;

        if (m_FollowCarrier)
        {
            if (_update)
                UpdateDisplay () ;
        }
    }

    public void SetHexLand (HexLand _hl, bool _update = true)
    {
        m_HexLand = _hl ;
        m_RectTransform = GetComponent<RectTransform> () ;

        if (_update)
            UpdateDisplay () ;
    }

    public bool UpdateDisplay ()
    {
        // When no carrier is followed, m_HexLand must be set, or this line throws.
        if (m_FollowCarrier == null && m_HexLand.m_PlayersInHex.Count == 0)
        {
            gameObject.SetActive (false) ;
            Destroy (gameObject) ;
            return false ;
        }

        gameObject.SetActive (true) ;
        m_PortraitAndName.Hide () ;
        m_PortraitRoot.gameObject.SetActive (true) ;
        foreach (uiPortraitActionPoint uiAP in m_PortraitActionPoints)
            uiAP.Hide () ;

        if (m_FollowCarrier)
        {
            int i = 0 ;
            // Slots are filled by index, so there must be at least as many slots as passengers.
            foreach (CharacterOverworld charOW in m_CarrierPassengers)
            {
                m_PortraitActionPoints [i].Show (charOW.m_UIPlayMainHud.m_Portrait.texture, charOW.m_CharacterStats.m_IsMyTurn, charOW, true) ;
                ++i ;
            }
        }
        else
        {
            int i = 0 ;
            foreach (CharacterOverworld charOW in m_HexLand.m_PlayersInHex)
            {
                m_PortraitActionPoints [i].Show (charOW.m_UIPlayMainHud.m_Portrait.texture, charOW.m_CharacterStats.m_IsMyTurn, charOW, false) ;
                ++i ;
            }
        }
        return true ;
    }

    #endregion
    #region MonoFunction

    void Update ()
    {
        Transform baseTransform = null ;

        if (m_FollowCarrier)
            baseTransform = m_FollowCarrier.transform ;
        else
            baseTransform = m_HexLand.transform ;

        // The depth offset is scaled by the camera's normalized height before projection.
        Vector3 tmpVec3 = baseTransform.position + new Vector3 (0, m_HeightOffset, m_DepthOffset * OverworldCamera.Instance.NormalizedHeight ()) ;
        Vector3 viewPortPosition = FTKHub.Instance.m_OverworldCamera.WorldToViewportPoint (tmpVec3) ;
        // A z of zero or less means the point is behind the camera. The point is then moved onto
        // the back bounds plane and pushed forward past the near clip plane, so the projection
        // gives a usable position.
        if (viewPortPosition.z <= 0)
        {
            tmpVec3 = OverworldCamera.Instance.m_Planes [(int) OverworldCamera.BoundsBorder.BACK].ClosestPointOnPlane (tmpVec3) ;
            viewPortPosition = FTKHub.Instance.m_OverworldCamera.WorldToViewportPoint (tmpVec3 + OverworldCamera.Instance.transform.forward * (OverworldCamera.Instance.m_Camera.nearClipPlane + 1.0f)) ;

        }

        Vector3 screenPosition ;
        screenPosition.x = FTKUI.Instance.m_MainCanvas.rect.width * viewPortPosition.x - FTKUI.Instance.m_MainCanvas.rect.width / 2 ;
        screenPosition.y = FTKUI.Instance.m_MainCanvas.rect.height * viewPortPosition.y - FTKUI.Instance.m_MainCanvas.rect.height / 2 ;
        screenPosition.z = 0 ;

        float halfWidth, halfHeight ;
        halfWidth = FTKUI.Instance.m_MainCanvas.rect.width * 0.5f ;
        halfHeight = FTKUI.Instance.m_MainCanvas.rect.height * 0.5f ;

        bool isOutside = false ;
        bool isOutside2 = false ;
        if (screenPosition.x > halfWidth)
        {
            isOutside = true ;
            screenPosition.x = halfWidth ;
        }
        else if (screenPosition.x < -halfWidth)
        {
            isOutside = true ;
            screenPosition.x = -halfWidth ;
        }

        if (screenPosition.y > halfHeight)
        {
            isOutside2 = true ;
            screenPosition.y = halfHeight ;
        }
        else if (screenPosition.y < -halfHeight)
        {
            isOutside2 = true ;
            screenPosition.y = -halfHeight ;
        }
        // Every holder sets this one shared canvas group each frame, so the holder that updates
        // last in a frame decides the value.
        uiPortraitHolderManager.Instance.m_CanvasGroup.blocksRaycasts = isOutside || isOutside2 ;

        m_RectTransform.localPosition = screenPosition ;
    }

    #endregion

    #region CallbackFunction

    public void OnClick ()
    {
        Transform baseTransform = m_FollowCarrier ? m_FollowCarrier.transform : m_HexLand.transform ;
        RtsCamera.Instance.FollowPosition (baseTransform.position, false, false) ;
    }

    #endregion
}
