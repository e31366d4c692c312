using UnityEngine;

// Mouse control of the overworld camera: wheel zooms, the pan button drags the map, the screen edges scroll it.
[RequireComponent(typeof(RtsCamera))]
public class RtsCameraMouse : MonoBehaviour
{
	public int PanMouseButton = 1;
	public float PanSpeed = 0.08f;
	public float ZoomSpeed = 4f;
	public bool AllowScreenEdgeMove = true;
	public float ScreenEdgeBorder = 4f;
	public float ScreenEdgeSpeed = 25f;

	private RtsCamera m_RtsCamera;
	private Vector3 m_LastMousePos;

	void Awake()
	{
		m_RtsCamera = GetComponent<RtsCamera>();
	}

	public bool IsPanButtonDown()
	{
		return Input.GetMouseButton(PanMouseButton);
	}

	void Update()
	{
		if (m_RtsCamera == null || !m_RtsCamera.enabled)
		{
			return;
		}
		float dt = m_RtsCamera.GetDeltaTime();
		Vector3 mouse = Input.mousePosition;

		float scroll = Input.mouseScrollDelta.y;
		if (scroll != 0f)
		{
			m_RtsCamera.Zoom(scroll * ZoomSpeed);
		}

		if (IsPanButtonDown())
		{
			if (Input.GetMouseButtonDown(PanMouseButton))
			{
				m_LastMousePos = mouse;
			}
			Vector3 d = mouse - m_LastMousePos;
			if (d != Vector3.zero)
			{
				float scale = PanSpeed * m_RtsCamera._currDistance / Mathf.Max(m_RtsCamera.MinDistance, 1f);
				m_RtsCamera.Pan(new Vector2(-d.x, -d.y) * scale);
			}
		}
		else if (AllowScreenEdgeMove && Screen.width > 0 && Screen.height > 0)
		{
			Vector2 edge = Vector2.zero;
			if (mouse.x <= ScreenEdgeBorder) edge.x = -1f;
			else if (mouse.x >= Screen.width - ScreenEdgeBorder) edge.x = 1f;
			if (mouse.y <= ScreenEdgeBorder) edge.y = -1f;
			else if (mouse.y >= Screen.height - ScreenEdgeBorder) edge.y = 1f;
			if (edge != Vector2.zero)
			{
				m_RtsCamera.Pan(edge * ScreenEdgeSpeed * dt);
			}
		}
		m_LastMousePos = mouse;
	}
}
