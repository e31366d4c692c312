using UnityEngine;

// Image effect on the overlay camera: blends the picture toward m_Color by m_Alpha while enabled (nothing is rendered here).
public class FadeToColor : MonoBehaviour
{
	public Color m_Color = Color.black;
	public float m_Alpha;
}
