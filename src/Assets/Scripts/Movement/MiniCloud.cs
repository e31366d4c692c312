using UnityEngine;

// One puff of the fog over a hex: up while the hex is unrevealed, scaled down when revealed. A dark cloud is the scourge's.
public class MiniCloud : MonoBehaviour
{
	public float m_ScaleSpeed = 2f;
	public bool m_IsUp = true;
	public bool m_IsDark;

	private Vector3 m_FullScale = Vector3.one;
	private bool m_HasFullScale;
	private Material m_NormalMaterial;

	void Awake()
	{
		RememberScale();
	}

	void RememberScale()
	{
		if (!m_HasFullScale)
		{
			m_FullScale = transform.localScale;
			m_HasFullScale = true;
		}
	}

	public void ScaleCloudUp()
	{
		RememberScale();
		m_IsUp = true;
		gameObject.SetActive(true);
	}

	public void ScaleCloudDown()
	{
		RememberScale();
		m_IsUp = false;
	}

	public void SnapScale()
	{
		RememberScale();
		transform.localScale = m_IsUp ? m_FullScale : Vector3.zero;
		gameObject.SetActive(m_IsUp);
	}

	public void SetDark(bool _dark)
	{
		m_IsDark = _dark;
		Renderer r = GetComponentInChildren<Renderer>();
		if (r == null)
		{
			return;
		}
		if (_dark)
		{
			if (m_NormalMaterial == null)
			{
				m_NormalMaterial = r.sharedMaterial;
			}
			if (FTKHex.Instance && FTKHex.Instance.m_ScourgeCloudMat)
			{
				r.sharedMaterial = FTKHex.Instance.m_ScourgeCloudMat;
			}
		}
		else if (m_NormalMaterial != null)
		{
			r.sharedMaterial = m_NormalMaterial;
		}
	}

	void Update()
	{
		Vector3 target = m_IsUp ? m_FullScale : Vector3.zero;
		transform.localScale = Vector3.MoveTowards(transform.localScale, target, m_ScaleSpeed * Time.deltaTime * Mathf.Max(m_FullScale.magnitude, 0.01f));
		if (!m_IsUp && transform.localScale == Vector3.zero)
		{
			gameObject.SetActive(false);
		}
	}
}
