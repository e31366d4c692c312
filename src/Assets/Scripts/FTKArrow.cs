using UnityEngine;

// An arrow that sticks in a hit body: how far it goes in and how far from the aim point it may land.
public class FTKArrow : MonoBehaviour
{
	public float m_Length = 0.5f;
	public float m_PosRange = 0.1f;
}
