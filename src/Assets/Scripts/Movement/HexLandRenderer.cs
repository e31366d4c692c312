using UnityEngine;

// Draws one overlay on a hex (active, in range, POI colour, path number): a mesh renderer given a material, a property block and a tint; it can flash.
public class HexLandRenderer : MonoBehaviour
{
	public float m_FlashSpeed = 4f;

	[System.NonSerialized]
	public MeshRenderer m_MeshRenderer;

	private MaterialPropertyBlock m_Block;
	private Color m_Color = Color.white;
	private Color m_Tint = Color.white;
	private bool m_Flash;

	void Awake()
	{
		GetRenderer();
	}

	MeshRenderer GetRenderer()
	{
		if (m_MeshRenderer == null)
		{
			m_MeshRenderer = GetComponent<MeshRenderer>();
			if (m_MeshRenderer == null)
			{
				m_MeshRenderer = gameObject.AddComponent<MeshRenderer>();
			}
		}
		return m_MeshRenderer;
	}

	public void Initialize(Material _material, MaterialPropertyBlock _block, Color _color)
	{
		GetRenderer().sharedMaterial = _material;
		m_Block = new MaterialPropertyBlock();
		if (_block != null)
		{
			m_MeshRenderer.SetPropertyBlock(_block);
			m_MeshRenderer.GetPropertyBlock(m_Block);
		}
		m_Color = _color;
		m_Tint = m_Block.GetColor("_TintColor");
		m_MeshRenderer.SetPropertyBlock(m_Block);
	}

	public void Show(bool _flash)
	{
		m_Flash = _flash;
		gameObject.SetActive(true);
		GetRenderer().enabled = true;
		if (!m_Flash && m_Block != null)
		{
			m_Block.SetColor("_TintColor", m_Tint);
			m_MeshRenderer.SetPropertyBlock(m_Block);
		}
	}

	public void Hide()
	{
		m_Flash = false;
		GetRenderer().enabled = false;
		gameObject.SetActive(false);
	}

	void Update()
	{
		if (m_Flash && m_Block != null)
		{
			Color c = m_Color;
			c.a = m_Color.a * (0.5f + 0.5f * Mathf.Sin(Time.time * m_FlashSpeed));
			m_Block.SetColor("_TintColor", c);
			m_MeshRenderer.SetPropertyBlock(m_Block);
		}
	}
}
