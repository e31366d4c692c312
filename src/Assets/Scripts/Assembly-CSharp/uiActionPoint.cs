/*
 * A small badge that shows an action point number on a tinted Image. Show sets the number and
 * tint, Hide deactivates it, and Awake records the badge's starting local position.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiActionPoint : MonoBehaviour
{
    public RectTransform m_ActionPointRoot;
    public Text m_ActionPointText;
    [System.NonSerialized]
    public Vector2 m_StartPos;
    [System.NonSerialized]
    public RectTransform m_RectTransform;
    
    private void Awake()
    {
        m_RectTransform = GetComponent<RectTransform>();
        // Only the x and y of the local position at Awake are kept.
        m_StartPos.x = m_RectTransform.localPosition.x;
        m_StartPos.y = m_RectTransform.localPosition.y;
    }
    
    public void Show(int _point, Color _color)
    {
        gameObject.SetActive(true);
        m_ActionPointText.text = _point.ToString();
        GetComponent<Image>().color = _color;
    }
    
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
