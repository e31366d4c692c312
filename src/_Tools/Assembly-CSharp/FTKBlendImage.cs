using UnityEngine;

// Camera effect of the overlay camera: radial blend of the combat picture over the overworld, by m_Amount (0 none, 1 full).
public class FTKBlendImage : UnityStandardAssets.ImageEffects.PostEffectsBase
{
	[Range(0f, 1f)]
	public float m_Amount;
}
