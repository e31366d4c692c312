/*
 * Marker variant that follows a MiniHexInfo instead of a HexLand and shows a turn countdown. It
 * replaces the base LateUpdate completely: it projects at ping height, applies no edge clamping
 * and has no branch that hides the children.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class uiMarkerTimer : uiMarkerHolder
{
	public Text m_TimerText;

	[NonSerialized]
	public MiniHexInfo m_MiniHexInfo;
	[NonSerialized]
	public int m_TurnCountFrom;

	public override void Start()
	{
		base.Start();
	}

	public override void LateUpdate()
	{
		float yHeight = uiQuestMarkerManager.Instance.m_PingMarkerHeight;
		UnityEngine.Vector3 vector = FTKHub.Instance.m_OverworldCamera.WorldToViewportPoint(m_MiniHexInfo.transform.position + new UnityEngine.Vector3(0f, yHeight, 0f));

		// For a point behind the camera, the viewport x is negated and no near-plane reprojection
		// is done.
		if (vector.z < 0f) //the marker is in the wrong direction
		{
			vector.x = vector.x * -1f;
		}

		UnityEngine.Vector3 localPosition = new UnityEngine.Vector3((FTKUI.Instance.m_MainCanvas.rect.width * vector.x) - FTKUI.Instance.m_MainCanvas.rect.width / 2f, (FTKUI.Instance.m_MainCanvas.rect.height * vector.y) - FTKUI.Instance.m_MainCanvas.rect.height / 2f, 0f);

		// Don't allow marker to head out of the screen.
		float maxWidth = FTKUI.Instance.m_MainCanvas.rect.width * 0.5f;
		float maxHeight = FTKUI.Instance.m_MainCanvas.rect.height * 0.5f;

		m_LayoutGroup.spacing = VisualParams.Instance.m_QuestMarkerSpacingVert;
		m_LayoutGroup.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
		m_LayoutGroup.constraintCount = 1;

		// These later assignments override the three above, so the group always ends as a single
		// row with normal spacing.
		m_LayoutGroup.spacing = VisualParams.Instance.m_QuestMarkerSpacingNormal;
		m_LayoutGroup.constraint = GridLayoutGroup.Constraint.FixedRowCount;
		m_LayoutGroup.constraintCount = 1;

		m_RectTransform.localPosition = localPosition;
		// Children are enabled on the first LateUpdate and stay enabled, because this override
		// never disables them.
		if (!m_HexLandLastReveal)
		{
			m_HexLandLastReveal = true;
			foreach (Transform item in base.transform)
			{
				item.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Shows the turns remaining, m_TurnCountFrom minus _currentTurns: 10 - 7 shows "3". The result
	/// can go negative.
	/// </summary>
	public void UpdateTimer(int _currentTurns)
	{
		m_TimerText.text = (m_TurnCountFrom - _currentTurns).ToString();
	}
}
