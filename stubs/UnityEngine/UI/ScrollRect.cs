// Stand-in for Unity UI (UnityEngine.UI.ScrollRect): the content and viewport, and the normalized scroll position computed from their rects.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		[SerializeField] RectTransform m_Content;
		[SerializeField] bool m_Horizontal = true;
		[SerializeField] bool m_Vertical = true;
		[SerializeField] RectTransform m_Viewport;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
		public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
		RectTransform viewRect { get { return m_Viewport != null ? m_Viewport : (RectTransform)transform; } }

		public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalized(value, 0); } }
		public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalized(value, 1); } }

		// The content's rect in the viewport's space, as min and size along the axis.
		void Bounds(int axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize)
		{
			Rect v = viewRect.rect;
			viewMin = axis == 0 ? v.xMin : v.yMin; viewSize = axis == 0 ? v.width : v.height;
			contentMin = viewMin; contentSize = 0f;
			if (m_Content == null) return;
			Vector3[] c = new Vector3[4];
			m_Content.GetWorldCorners(c);
			float lo = float.MaxValue, hi = float.MinValue;
			foreach (Vector3 w in c)
			{
				Vector3 p = viewRect.InverseTransformPoint(w);
				float a = axis == 0 ? p.x : p.y;
				lo = Mathf.Min(lo, a); hi = Mathf.Max(hi, a);
			}
			contentMin = lo; contentSize = hi - lo;
		}
		float GetNormalized(int axis)
		{
			float vMin, vSize, cMin, cSize;
			Bounds(axis, out vMin, out vSize, out cMin, out cSize);
			if (cSize <= vSize) return vMin > cMin ? 1f : 0f;
			return (vMin - cMin) / (cSize - vSize);
		}
		void SetNormalized(float value, int axis)
		{
			if (m_Content == null) return;
			float vMin, vSize, cMin, cSize;
			Bounds(axis, out vMin, out vSize, out cMin, out cSize);
			float delta = vMin - value * (cSize - vSize) - cMin;
			Vector3 lp = m_Content.localPosition;
			if (axis == 0) lp.x += delta; else lp.y += delta;
			if (Mathf.Abs(delta) > 0.01f) m_Content.localPosition = lp;
		}
	}
}
