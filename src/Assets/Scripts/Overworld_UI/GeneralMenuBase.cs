using UnityEngine;
using UnityEngine.UI;

// Base of the location sub menus (shop, quests, services, fast travel): the place and the character it is
// opened for, its list root, and how it opens in the location menu and closes back to it.
public class GeneralMenuBase : uiItemContainerBase, ILocationSubMenu
{
    public Text m_HeaderText;
    public Transform m_ListRoot;

    [System.NonSerialized]
    public CharacterOverworld m_CurrentCow;
    [System.NonSerialized]
    public MiniHexInfo m_ThisHex;
    [System.NonSerialized]
    public string m_Header;

    protected ContinueFSM m_ContinueFSM;

    // Sets the place and character, then brings this menu up in the location menu.
    public virtual void EnableMenu(string _header, ContinueFSM _cfsm, MiniHexInfo _hex, FTKPlayerID _fid)
    {
        m_Header = _header;
        if (m_HeaderText)
        {
            m_HeaderText.text = _header;
        }
        m_ThisHex = _hex;
        m_CurrentCow = FTKPlayerID.IsNull(_fid) ? GameLogic.Instance.GetCurrentCOW() : FTKHub.Instance.GetCharacterOverworldByFID(_fid);
        m_ContinueFSM = _cfsm;
        uiLocationMenuDisplay.Instance.SwitchToSubMenu(this, m_CurrentCow);
    }

    public virtual void Show(ContinueFSM _cfsm)
    {
        if (_cfsm != null)
        {
            m_ContinueFSM = _cfsm;
        }
        if (m_CurrentCow == null)
        {
            m_CurrentCow = GameLogic.Instance.GetCurrentCOW();
        }
        if (m_ThisHex == null)
        {
            m_ThisHex = m_CurrentCow.m_HexLand.m_POI;
        }
        gameObject.SetActive(true);
        FTKInput.Instance.SetFocus(this);
    }

    // Also forgets the place: a menu shown without EnableMenu is for the current character's place.
    public virtual void Hide()
    {
        m_ThisHex = null;
        m_CurrentCow = null;
        if (m_HasInputFocus)
        {
            FTKInput.Instance.LostFocus(this);
        }
        gameObject.SetActive(false);
    }

    public virtual void Refresh()
    {
        CheckUpdate();
    }

    public Transform GetTransform()
    {
        return transform;
    }

    // Leaves the menu: closes it and continues whoever opened it.
    public void DisableMenu()
    {
        FTKInput.Instance.Close(this);
        ContinueFSM cfsm = m_ContinueFSM;
        m_ContinueFSM = null;
        if (cfsm != null)
        {
            cfsm.Continue();
        }
    }
}
