using UnityEngine;

// The hex cursor that marks the hex under the pointer while moving: it glides to the position it is given.
public class HexCursor : MonoBehaviour
{
	public float m_MoveSpeed = 20f;
	private Vector3 m_Target;
	private bool m_HasTarget;

	public void SetPosition(Vector3 _pos)
	{
		if (!m_HasTarget || !gameObject.activeInHierarchy)
		{
			transform.position = _pos;
		}
		m_Target = _pos;
		m_HasTarget = true;
	}

	void Update()
	{
		if (m_HasTarget)
		{
			transform.position = Vector3.Lerp(transform.position, m_Target, Mathf.Clamp01(Time.deltaTime * m_MoveSpeed));
		}
	}

	void OnDisable()
	{
		m_HasTarget = false;
	}
}
