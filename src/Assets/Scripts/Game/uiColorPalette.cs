using UnityEngine;
using UnityEngine.UI;

// A pop-up of colour swatches for a create-character UI: picking one sets the colour image and continues.
// It takes input the way its owner has it: the owner's controller (simultaneous navigation) or the mouse.
public class uiColorPalette : FTKInputFocus
{
    public Button m_SwatchPrefab;
    public Transform m_SwatchRoot;

    private uiQuickPlayerCreate m_Owner;
    private GameObject m_OwnerButton;
    private Image m_Image;
    private ContinueFSM m_Continue;
    private bool m_SimulNav;

    public void Show(uiQuickPlayerCreate _owner, GameObject _button, Image _image, Color[] _colors, ContinueFSM _cfsm)
    {
        m_Owner = _owner;
        m_OwnerButton = _button;
        m_Image = _image;
        m_Continue = _cfsm;
        m_SelectableParent = m_SwatchRoot;
        m_Cancel = ForceClose;
        gameObject.SetActive(true);

        FTKSelectable first = null;
        Button previous = null;
        foreach (Color color in _colors)
        {
            Color c = color;
            Button swatch = Instantiate(m_SwatchPrefab);
            swatch.transform.SetParent(m_SwatchRoot, false);
            swatch.gameObject.SetActive(true);
            swatch.GetComponent<Image>().color = c;
            swatch.onClick.AddListener(delegate { OnPick(c); });
            if (previous)
            {
                uiItemIcon.SetNavigatePairLeftRight(previous.transform, swatch.transform);
            }
            FTKSelectable sel = swatch.GetComponent<FTKSelectable>();
            if (first == null || c == _image.color)
            {
                first = sel;
            }
            previous = swatch;
        }

        m_SimulNav = _owner.m_InputFocus.m_IsMPCharacterSelectMode;
        if (m_SimulNav)
        {
            _owner.m_InputFocus.m_IsMPCharacterSelectModeOn = false;
            SetSimulNavColorPalette(_owner.m_InputFocus, first);
            m_HasInputFocus = true;
        }
        else
        {
            FTKInput.Instance.SetFocus(this, first, true);
        }
    }

    private void OnPick(Color _color)
    {
        m_Image.color = _color;
        ContinueFSM cfsm = m_Continue;
        ClosePalette();
        if (cfsm != null)
        {
            cfsm.Continue();
        }
    }

    // Closes without picking.
    public void ForceClose()
    {
        ClosePalette();
    }

    private void ClosePalette()
    {
        m_Continue = null;
        if (m_SimulNav)
        {
            SetMPCSModeOff(FTKInput.InputMode.SimulNav, false);
            m_Owner.m_InputFocus.m_IsMPCharacterSelectModeOn = true;
            m_Owner.m_InputFocus.m_NewSelected = m_OwnerButton.GetComponent<FTKSelectable>();
            OnClose();
        }
        else
        {
            FTKInput.Instance.Close(this);
        }
    }

    public override void OnClose()
    {
        m_HasInputFocus = false;
        base.OnClose();
        Destroy(gameObject);
    }
}
