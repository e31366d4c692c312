using UnityEngine;

// Keyboard control of the overworld camera: arrows or WASD pan, page up/down zoom.
[RequireComponent(typeof(RtsCamera))]
public class RtsCameraKeys : MonoBehaviour
{
	public float PanSpeed = 25f;
	public float ZoomSpeed = 30f;

	private RtsCamera m_RtsCamera;

	void Awake()
	{
		m_RtsCamera = GetComponent<RtsCamera>();
	}

	void Update()
	{
		if (m_RtsCamera == null || !m_RtsCamera.enabled)
		{
			return;
		}
		float dt = m_RtsCamera.GetDeltaTime();
		Vector2 move = Vector2.zero;
		if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A)) move.x -= 1f;
		if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D)) move.x += 1f;
		if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S)) move.y -= 1f;
		if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W)) move.y += 1f;
		if (move != Vector2.zero)
		{
			m_RtsCamera.Pan(move.normalized * PanSpeed * dt);
		}
		float zoom = 0f;
		if (Input.GetKey(KeyCode.PageUp)) zoom += 1f;
		if (Input.GetKey(KeyCode.PageDown)) zoom -= 1f;
		if (zoom != 0f)
		{
			m_RtsCamera.Zoom(zoom * ZoomSpeed * dt);
		}
	}
}
