/*
 * Splits a limb off a character. The limb's material slot is made invisible and its pre-placed
 * rigidbodies are shown and pushed outward.
 */
using UnityEngine;

public class FallOffLimb : MonoBehaviour
{
	public SkinnedMeshRenderer m_Renderer;

	public int m_FallOffMaterialIndex;

	public Material m_InvisibleMaterial;

	public Transform m_HideWhenFallOff;

	public Rigidbody[] m_Rigidbodies;

	/// <summary>
	/// Hides the rigidbodies until FallOff runs and looks up a renderer when none is set.
	/// </summary>
	public void Awake()
	{
		foreach (Rigidbody body in m_Rigidbodies)
		{
			body.gameObject.SetActive(false);
		}
		if (m_Renderer == null)
		{
			m_Renderer = GetComponentInChildren<SkinnedMeshRenderer>();
		}
		if (m_Renderer == null)
		{
			Debug.LogError("FallOffLimb - no SkinnedMeshRenderer");
		}
	}

	public void FallOff(Vector3 _struckDir)
	{
		// Unity's materials getter returns an array, so the edited array must be assigned back.
		Material[] materials = m_Renderer.materials;
		materials[m_FallOffMaterialIndex] = m_InvisibleMaterial;
		m_Renderer.materials = materials;

		Vector3 center = Vector3.zero;
		foreach (Rigidbody body in m_Rigidbodies)
		{
			body.gameObject.SetActive(true);
			center += body.transform.position;
		}
		// The center is the mean of the pieces' positions.
		center /= (float)m_Rigidbodies.Length;

		foreach (Rigidbody body in m_Rigidbodies)
		{
			// Each piece is pushed away from the center, blended with the strike direction.
			Vector3 direction = body.transform.position - center;
			direction.Normalize();
			direction += _struckDir;
			direction.Normalize();
			body.AddForce(direction * VisualParams.Instance.m_FallOffForce, ForceMode.VelocityChange);
		}

		if (m_HideWhenFallOff)
		{
			m_HideWhenFallOff.gameObject.SetActive(false);
		}
	}
}
