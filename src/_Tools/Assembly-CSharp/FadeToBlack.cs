using UnityEngine;

// Camera effect of the overworld camera: scales the picture's brightness (0 black, 1 normal).
public class FadeToBlack : UnityStandardAssets.ImageEffects.PostEffectsBase
{
	[Range(0f, 1f)]
	public float m_Brightness = 1f;
}
