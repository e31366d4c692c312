using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Shows one tooltip at a time: for the thing under the pointer, or the one a controller selected.
public class uiToolTipManager : MonoBehaviour
{
    private static uiToolTipManager gInstance;

    public static uiToolTipManager Instance
    {
        get
        {
            if (gInstance == null)
            {
                gInstance = FindObjectOfType<uiToolTipManager>();
            }
            return gInstance;
        }
    }

    public RectTransform m_ToolTipRoot;
    public Text m_ToolTipText;
    public Transform m_MoreInfoRoot;
    public Text m_MoreInfoText;
    public Image m_Icon;
    public Transform m_FocusPrompt;

    [System.NonSerialized]
    public IToolTipInfo m_CurrentToolTip;
    [System.NonSerialized]
    public bool m_IsControllerToolTip;

    private void Awake()
    {
        gInstance = this;
        if (m_ToolTipRoot)
        {
            m_ToolTipRoot.gameObject.SetActive(false);
        }
    }

    public void ClientOnPointerEnter(IToolTipInfo _info, PointerEventData _eventData)
    {
        if (_info != null && _info.IsShowToolTip())
        {
            Show(_info, false);
        }
    }

    public void ClientOnPointerExit(IToolTipInfo _info, PointerEventData _eventData)
    {
        if (m_CurrentToolTip == _info)
        {
            CloseToolTip();
        }
    }

    public void ShowControllerTooltip(IToolTipInfo _info)
    {
        Show(_info, true);
    }

    private void Show(IToolTipInfo _info, bool _isController)
    {
        string text = _info.GetToolTip();
        if (string.IsNullOrEmpty(text))
        {
            CloseToolTip();
            return;
        }
        m_CurrentToolTip = _info;
        m_IsControllerToolTip = _isController;
        if (m_ToolTipText)
        {
            m_ToolTipText.text = text;
        }
        string more = _info.GetMoreToolTip();
        if (m_MoreInfoText)
        {
            m_MoreInfoText.text = more ?? string.Empty;
        }
        if (m_MoreInfoRoot)
        {
            m_MoreInfoRoot.gameObject.SetActive(!string.IsNullOrEmpty(more));
        }
        if (m_Icon)
        {
            Sprite sprite = _isController ? _info.GetSprite() : _info.GetMouseSprite();
            m_Icon.sprite = sprite;
            m_Icon.gameObject.SetActive(sprite != null);
        }
        if (m_FocusPrompt)
        {
            m_FocusPrompt.gameObject.SetActive(_info.IsFocus());
        }
        if (m_ToolTipRoot)
        {
            m_ToolTipRoot.gameObject.SetActive(true);
            UpdatePosition();
        }
    }

    private void UpdatePosition()
    {
        RectTransform target = m_CurrentToolTip.GetRectTransform();
        if (target == null)
        {
            return;
        }
        Vector2 offset = m_CurrentToolTip.GetToolTipOffset();
        Vector3 pos = target.position + new Vector3(offset.x, offset.y, 0f);
        if (m_CurrentToolTip.IsFollowHoriz() && !m_IsControllerToolTip)
        {
            pos.x = Input.mousePosition.x + offset.x;
        }
        m_ToolTipRoot.position = pos;
    }

    public void CloseToolTip()
    {
        m_CurrentToolTip = null;
        m_IsControllerToolTip = false;
        if (m_ToolTipRoot)
        {
            m_ToolTipRoot.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        if (m_CurrentToolTip == null)
        {
            return;
        }
        Object unityObject = m_CurrentToolTip as Object;
        if ((unityObject is not null && unityObject == null) || !m_CurrentToolTip.IsShowToolTip())
        {
            CloseToolTip();
        }
        else if (m_ToolTipRoot)
        {
            UpdatePosition();
        }
    }
}
