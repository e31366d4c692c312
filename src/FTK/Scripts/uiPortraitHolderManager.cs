/*
 * Creates portrait holders from one prefab, either for a hex or for a carrier with passengers, and
 * parents them under itself. Awake registers the instance and deactivates the prefab, and until
 * then Instance falls back to a scene search.
 */
using UnityEngine ;
using System.Collections.Generic ;

public class uiPortraitHolderManager : MonoBehaviour
{
    public uiPortraitHolder m_Prefab ;

    public CanvasGroup m_CanvasGroup ;
    static uiPortraitHolderManager guiPortraitHolderManager ;
    public static uiPortraitHolderManager Instance
    {
        get
        {
            if (guiPortraitHolderManager == null)
                guiPortraitHolderManager = FindObjectOfType<uiPortraitHolderManager> () ;
            return guiPortraitHolderManager ;
        }
    }

    #region MonoFunction
    void Awake ()
    {
        guiPortraitHolderManager = this ;
        m_Prefab.gameObject.SetActive (false) ;
    }

    #endregion

    #region Function

    public uiPortraitHolder Create (HexLand _hl)
    {
        // Clones start inactive like the prefab; UpdateDisplay inside SetHexLand activates them,
        // or destroys them when the hex has no players.
        uiPortraitHolder phl = Instantiate (m_Prefab) ;
        phl.SetHexLand (_hl, true) ;
        phl.transform.SetParent (this.transform, false) ;

        return phl ;
    }

    public uiPortraitHolder Create (MiniHexInfo _carrier, List<CharacterOverworld> _passengerList)
    {
        uiPortraitHolder phl = Instantiate (m_Prefab) ;
        phl.SetFollowCarrierPOI (_carrier, _passengerList, true) ;
        phl.transform.SetParent (this.transform, false) ;

        return phl ;
    }

    #endregion
}
