/*
 * Holds a default position offset and Euler rotation for offscreen targets.
 */
using UnityEngine;

public class OffscreenCameraTarget : MonoBehaviour
{
	public Vector3 m_Offset = new Vector3(0f, -1.3f, 7.51f);
	public Vector3 m_Rotate = new Vector3(0f, 180f, 0f);
	
}
