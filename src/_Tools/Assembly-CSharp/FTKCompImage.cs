using UnityEngine;

// Camera effect of the overworld camera: composites the greyscale camera's picture (the combat hex) over the world while on.
public class FTKCompImage : UnityStandardAssets.ImageEffects.PostEffectsBase
{
	public Camera m_SourceCamera;
}
