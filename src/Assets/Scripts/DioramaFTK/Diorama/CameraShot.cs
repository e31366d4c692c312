using UnityEngine;

// A camera placement in a diorama: the overlay camera takes its position, rotation and focal length.
public class CameraShot : MonoBehaviour
{
	public float m_FocalLength = 10f;
}
