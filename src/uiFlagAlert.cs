using UnityEngine;
using UnityEngine.UI;

// A short notice that drops from the tracker HUD for a few seconds.
public class uiFlagAlert : MonoBehaviour
{
	public Transform m_AlertRoot;
	public Text m_Text;
	public float m_DisplayTime = 3f;

	private float m_HideTime;

	public void DisplayFlagAlert(string _msg)
	{
		m_Text.text = _msg;
		m_AlertRoot.gameObject.SetActive(true);
		m_HideTime = Time.time + m_DisplayTime;
	}

	private void Update()
	{
		if (m_AlertRoot.gameObject.activeSelf && Time.time >= m_HideTime)
		{
			m_AlertRoot.gameObject.SetActive(false);
		}
	}
}
