using UnityEngine;

// A bow's string: its middle follows the drawing hand while the bow is drawn, and the nocked arrow with it.
public class BowStringRenderer : MonoBehaviour
{
	public Transform m_StringTop;
	public Transform m_StringBottom;
	public Transform m_Arrow;
	public Transform m_PullHand;

	[System.NonSerialized]
	public Vector3[] m_StringPoints = new Vector3[3];

	void LateUpdate()
	{
		UpdateString();
	}

	void UpdateString()
	{
		if (m_StringTop == null || m_StringBottom == null)
			return;
		m_StringPoints[0] = m_StringTop.position;
		m_StringPoints[2] = m_StringBottom.position;
		m_StringPoints[1] = m_PullHand ? m_PullHand.position : (m_StringTop.position + m_StringBottom.position) * 0.5f;
		if (m_Arrow && m_Arrow.gameObject.activeSelf)
			m_Arrow.position = m_StringPoints[1];
	}

	// the arrow leaves the string (the bow was dropped or shot)
	public void DropArrow()
	{
		m_PullHand = null;
		if (m_Arrow)
			m_Arrow.gameObject.SetActive(false);
	}

	// the string at rest, for a still picture of the bow
	public void GenMeshSnapShot()
	{
		Transform hand = m_PullHand;
		m_PullHand = null;
		UpdateString();
		m_PullHand = hand;
	}
}
