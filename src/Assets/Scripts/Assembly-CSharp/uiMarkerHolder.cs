/*
 * Places a screen-space marker group over a hex tile on every LateUpdate. It projects the tile's
 * world position through the overworld camera into main-canvas coordinates and keeps the result
 * inside the canvas edges. When the marker is pushed against a side edge, the grid layout switches
 * from a single row to a single column. Children are enabled when the hex becomes revealed and
 * disabled for as long as it is not. m_RectTransform is cached in Start and must be set before the
 * first LateUpdate. GetWorldPos uses the same raised-point rule as LateUpdate, but with zero as
 * its default height.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class uiMarkerHolder : MonoBehaviour
{
	public GridLayoutGroup m_LayoutGroup;
	/// <summary>
	/// Canvas-space lift applied when players stand in the hex, scaled by Screen.height over canvas
	/// height before it is added.
	/// </summary>
	public float m_PortraitOffset = 100f;

	[NonSerialized]
	public HexLand m_HexLand;
	[NonSerialized]
	public int m_MarkerCount;

	/// <summary>
	/// Remembers whether the children were enabled last frame, so SetActive(true) runs only when
	/// the hex changes from hidden to revealed.
	/// </summary>
	protected bool m_HexLandLastReveal = false;
	protected RectTransform m_RectTransform;

	public virtual void Start()
	{
		m_RectTransform = GetComponent<RectTransform>();
	}

	/// <summary>
	/// Returns the tile position raised by the generic marker height when the hex has a visible POI
	/// or any player in it, and unraised otherwise. A uiMarkerTimer always gets zero height.
	/// LateUpdate starts from the ping height instead.
	/// </summary>
	public Vector3 GetWorldPos()
	{
		float yHeight = 0f;
		if (!(this is uiMarkerTimer))
		{
			if ((m_HexLand.GetPOI() && !m_HexLand.GetPOI().m_Hidden)
				|| m_HexLand.m_PlayersInHex.Count > 0)
			{
				yHeight = VisualParams.Instance.m_MarkerHeightGeneric;
			}
		}
		return m_HexLand.transform.position + new Vector3(0f, yHeight, 0f);
	}

	public virtual void LateUpdate()
	{
		if (m_HexLand && m_HexLand.m_IsRevealed)
		{
			float yHeight = uiQuestMarkerManager.Instance.m_PingMarkerHeight;
			if (!(this is uiMarkerTimer))
			{
				if ((m_HexLand.GetPOI() && !m_HexLand.GetPOI().m_Hidden)
					|| m_HexLand.m_PlayersInHex.Count > 0)
				{
					yHeight = VisualParams.Instance.m_MarkerHeightGeneric;
				}
			}

			Vector3 worldPos = m_HexLand.transform.position + new Vector3(0f, yHeight, 0f);
			Vector3 viewportPos = FTKHub.Instance.m_OverworldCamera.WorldToViewportPoint(worldPos);

			// A viewport z of zero or less means the point is behind the camera, where projecting
			// it would give a mirrored screen position. The point is first moved onto camera plane
			// 4 and then pushed forward by nearClipPlane + 1 before it is projected again.
			if (viewportPos.z <= 0f)
			{
				Vector3 nearPlanePoint = OverworldCamera.Instance.m_Planes[4].ClosestPointOnPlane(worldPos);
				viewportPos = FTKHub.Instance.m_OverworldCamera.WorldToViewportPoint(nearPlanePoint + OverworldCamera.Instance.transform.forward * (OverworldCamera.Instance.m_Camera.nearClipPlane + 1f));
			}

			// Viewport 0..1 is mapped to a canvas centred on 0: with a width of 1920 and x = 0.75,
			// the result is 1440 - 960 = 480.
			Vector3 localPosition = new Vector3((FTKUI.Instance.m_MainCanvas.rect.width * viewportPos.x) - FTKUI.Instance.m_MainCanvas.rect.width / 2f, (FTKUI.Instance.m_MainCanvas.rect.height * viewportPos.y) - FTKUI.Instance.m_MainCanvas.rect.height / 2f, 0f);
			if (m_HexLand.m_PlayersInHex.Count > 0)
			{
				localPosition.y += m_PortraitOffset * (UnityEngine.Screen.height / FTKUI.Instance.m_MainCanvas.rect.height);
			}

			// Don't allow marker to head out of the screen.
			float maxWidth = FTKUI.Instance.m_MainCanvas.rect.width * 0.5f;
			float maxHeight = FTKUI.Instance.m_MainCanvas.rect.height * 0.5f;
			bool compactVert = false;
			bool compactBoth = false;
			// Horizontal overflow clamps x inside the boundary margin and sets compactVert.
			// Vertical overflow sets compactBoth, and the top edge also reserves
			// m_QuestMarkerTopBorder.
			if (localPosition.x > maxWidth)
			{
				compactVert = true;
				localPosition.x = maxWidth - VisualParams.Instance.m_QuestMarkerBoundary.x;
			}
			else if (localPosition.x < -maxWidth)
			{
				compactVert = true;
				localPosition.x = -maxWidth + VisualParams.Instance.m_QuestMarkerBoundary.x;
			}
			if (localPosition.y > maxHeight - VisualParams.Instance.m_QuestMarkerTopBorder)
			{
				compactBoth = true;
				localPosition.y = (maxHeight - VisualParams.Instance.m_QuestMarkerTopBorder) - VisualParams.Instance.m_QuestMarkerBoundary.y;
			}
			else if (localPosition.y < -maxHeight)
			{
				compactBoth = true;
				localPosition.y = -maxHeight + VisualParams.Instance.m_QuestMarkerBoundary.y;
			}

			// A side edge stacks markers into one column, using corner spacing when a vertical
			// edge is also hit. Otherwise they form one row with normal spacing.
			if (compactVert)
			{
				if (compactBoth)
				{
					m_LayoutGroup.spacing = VisualParams.Instance.m_QuestMarkerSpacingCorner;
					m_LayoutGroup.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
					m_LayoutGroup.constraintCount = 1;
				}
				else
				{
					m_LayoutGroup.spacing = VisualParams.Instance.m_QuestMarkerSpacingVert;
					m_LayoutGroup.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
					m_LayoutGroup.constraintCount = 1;
				}
			}
			else
			{
				m_LayoutGroup.spacing = VisualParams.Instance.m_QuestMarkerSpacingNormal;
				m_LayoutGroup.constraint = GridLayoutGroup.Constraint.FixedRowCount;
				m_LayoutGroup.constraintCount = 1;
			}

			m_RectTransform.localPosition = localPosition;
			if (!m_HexLandLastReveal)
			{
				m_HexLandLastReveal = true;
				foreach (Transform child in base.transform)
				{
					child.gameObject.SetActive(true);
				}
			}
		}
		else
		{
			// A missing or unrevealed hex hides every child each frame and clears the flag, so the
			// children are re-enabled on the next reveal.
			foreach (Transform child in base.transform)
			{
				child.gameObject.SetActive(false);
			}
			m_HexLandLastReveal = false;
		}
	}
}
