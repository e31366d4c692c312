/*
 * Holds two flags for whether top and bottom hair stay on with this helmet.
 */
using UnityEngine;

public class Helmet : MonoBehaviour
{
	public bool m_IsHairTopOn;

	public bool m_IsHairBottomOn;
}
