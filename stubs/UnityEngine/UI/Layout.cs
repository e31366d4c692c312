// Stand-in for Unity UI (UnityEngine.UI layout: LayoutGroup and its kinds, LayoutElement, LayoutRebuilder): children placed in a row, column or grid from the top-left, at their own size.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class LayoutGroup : UIBehaviour
	{
		protected RectTransform rectTransform { get { return transform as RectTransform; } }
		protected List<RectTransform> rectChildren
		{
			get
			{
				List<RectTransform> l = new List<RectTransform>();
				foreach (Transform t in transform)
				{
					RectTransform r = t as RectTransform;
					if (r == null || !r.gameObject.activeInHierarchy) continue;
					LayoutElement e = r.GetComponent<LayoutElement>();
					if (e == null || !e.enabled || !e.ignoreLayout) l.Add(r);
				}
				return l;
			}
		}

		// Anchors the child to the left (axis 0) or top (axis 1) edge of this rect at pos with the given size.
		protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
		{
			Vector2 amin = rect.anchorMin, amax = rect.anchorMax, sd = rect.sizeDelta;
			if (axis == 0) { amin.x = amax.x = 0f; sd.x = size; } else { amin.y = amax.y = 1f; sd.y = size; }
			rect.anchorMin = amin; rect.anchorMax = amax; rect.sizeDelta = sd;
			Vector2 ap = rect.anchoredPosition;
			if (axis == 0) ap.x = pos + size * rect.pivot.x; else ap.y = -pos - size * (1f - rect.pivot.y);
			rect.anchoredPosition = ap;
		}

		public abstract void SetLayoutHorizontal();
		public abstract void SetLayoutVertical();

		protected override void OnEnable() { base.OnEnable(); SetLayoutHorizontal(); SetLayoutVertical(); }
		// Unity lays out dirty groups before drawing each frame.
		protected virtual void LateUpdate() { SetLayoutHorizontal(); SetLayoutVertical(); }
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		[SerializeField] protected float m_Spacing;
		public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }

		protected void SetChildrenAlongAxis(int axis, bool isVertical)
		{
			float pos = 0f;
			foreach (RectTransform r in rectChildren)
			{
				float size = axis == 0 ? r.rect.width : r.rect.height;
				if ((axis == 1) == isVertical) { SetChildAlongAxis(r, axis, pos, size); pos += size + m_Spacing; }
				else SetChildAlongAxis(r, axis, 0f, size);
			}
		}
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
		public override void SetLayoutHorizontal() { SetChildrenAlongAxis(0, false); }
		public override void SetLayoutVertical() { SetChildrenAlongAxis(1, false); }
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
		public override void SetLayoutHorizontal() { SetChildrenAlongAxis(0, true); }
		public override void SetLayoutVertical() { SetChildrenAlongAxis(1, true); }
	}

	public class GridLayoutGroup : LayoutGroup
	{
		public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

		[SerializeField] protected Vector2 m_CellSize = new Vector2(100f, 100f);
		[SerializeField] protected Vector2 m_Spacing = Vector2.zero;
		[SerializeField] protected Constraint m_Constraint;
		[SerializeField] protected int m_ConstraintCount = 2;

		public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
		public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
		public Constraint constraint { get { return m_Constraint; } set { m_Constraint = value; } }
		public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = Mathf.Max(1, value); } }

		int Columns(int n)
		{
			if (m_Constraint == Constraint.FixedColumnCount) return m_ConstraintCount;
			if (m_Constraint == Constraint.FixedRowCount) return Mathf.Max(1, Mathf.CeilToInt(n / (float)m_ConstraintCount));
			return Mathf.Max(1, Mathf.FloorToInt((rectTransform.rect.width + m_Spacing.x + 0.001f) / (m_CellSize.x + m_Spacing.x)));
		}
		void SetCells(int axis)
		{
			List<RectTransform> l = rectChildren;
			int cols = Columns(l.Count);
			for (int i = 0; i < l.Count; i++)
			{
				if (axis == 0) SetChildAlongAxis(l[i], 0, (i % cols) * (m_CellSize.x + m_Spacing.x), m_CellSize.x);
				else SetChildAlongAxis(l[i], 1, (i / cols) * (m_CellSize.y + m_Spacing.y), m_CellSize.y);
			}
		}
		public override void SetLayoutHorizontal() { SetCells(0); }
		public override void SetLayoutVertical() { SetCells(1); }
	}

	public class LayoutElement : UIBehaviour
	{
		[SerializeField] bool m_IgnoreLayout;
		[SerializeField] float m_MinWidth = -1f;
		[SerializeField] float m_MinHeight = -1f;

		public bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }
		public float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; } }
		public float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; } }
	}

	public static class LayoutRebuilder
	{
		// Lays out every active group in the hierarchy, parents before children.
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
		{
			if (layoutRoot == null) return;
			foreach (LayoutGroup g in layoutRoot.GetComponentsInChildren<LayoutGroup>())
				if (g.isActiveAndEnabled) { g.SetLayoutHorizontal(); g.SetLayoutVertical(); }
		}
	}
}
