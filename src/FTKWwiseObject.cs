/*
 * Each frame, copies m_FollowObject's position onto this object whenever one is assigned.
 */
using UnityEngine;

public class FTKWwiseObject : MonoBehaviour
{
	public Transform m_FollowObject;

	private void Update()
	{
		if (m_FollowObject)
		{
			transform.position = m_FollowObject.transform.position;
		}
	}
}
