/*
 * Shows a draggable marker for one realm caster on the map image. Set converts the caster's
 * map-space center to a local position by scaling by display size over map size. Dragging moves
 * the marker, clamped to the parent rect, and tints the cursor. Ending the drag writes the inverse
 * scaling back into the caster data, so Set must be called before any drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class RealmCasterUI : MonoBehaviour , IPointerClickHandler, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    public Text  m_Label;
    public Image m_Cursor;
    public Color m_DragColor;
    MapLayoutData   m_MapLayoutData;
    RealmCasterData m_RealmCasterData;
    Vector2         m_DisplayDimension;
    Color           m_OriginalColor;

    public void Set(MapLayoutData _ml, string _name,RealmCasterData _rcd, Vector2 _mapDisplayDimension)
    {
        m_MapLayoutData = _ml;
        m_Label.text = _name;
        m_DisplayDimension = _mapDisplayDimension;
        m_RealmCasterData = _rcd;
        

        // E.g. an 800x400 display, a 2000x1000 map and center (500,250) give (200,100).
        Vector3 position = new Vector3(m_DisplayDimension.x/ m_MapLayoutData.m_MapWidth * m_RealmCasterData.m_CenterX, m_DisplayDimension.y / m_MapLayoutData.m_MapHeight *  m_RealmCasterData.m_CenterY,0);
        transform.localPosition = position;

    }


    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
        // Saved so OnEndDrag can restore the cursor color.
        m_OriginalColor = m_Cursor.color;
        m_Cursor.color = m_DragColor;
    }

    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        RectTransform rt = transform.parent.GetComponent<RectTransform>();
        Vector2 localPt;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, eventData.position,null,out localPt);
        // Clamping keeps the marker inside the map image's rect.
        localPt = new Vector3(Mathf.Clamp(localPt.x, rt.rect.xMin, rt.rect.xMax), Mathf.Clamp(localPt.y, rt.rect.yMin, rt.rect.yMax), 0);
        transform.localPosition = localPt;


    }

    void IEndDragHandler.OnEndDrag(PointerEventData eventData)
    {
        Vector3 localPt = transform.localPosition;
        // Inverse of Set's scaling; e.g. x 200 on an 800-wide display of a 2000-wide map stores
        // 500.
        m_RealmCasterData.m_CenterX = localPt.x * m_MapLayoutData.m_MapWidth / m_DisplayDimension.x;
        m_RealmCasterData.m_CenterY = localPt.y * m_MapLayoutData.m_MapHeight / m_DisplayDimension.y;

        m_Cursor.color = m_OriginalColor;
    }
    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
    }
}
