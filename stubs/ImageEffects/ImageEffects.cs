// Stand-in for Unity's Standard Assets image effects (UnityStandardAssets.ImageEffects): inert camera effects keeping their settings.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class PostEffectsBase : MonoBehaviour
	{
	}
}

// The game names these without the namespace, as the older global Standard Assets did.
public class Blur : UnityStandardAssets.ImageEffects.PostEffectsBase
{
	public float blurSize;
}

public class Bloom : UnityStandardAssets.ImageEffects.PostEffectsBase
{
}

public class DepthOfFieldScatter : UnityStandardAssets.ImageEffects.PostEffectsBase
{
	public float focalLength;
}

public class ColorCorrectionCurves : UnityStandardAssets.ImageEffects.PostEffectsBase
{
}

public class TiltShiftHdr : UnityStandardAssets.ImageEffects.PostEffectsBase
{
}

public class MotionBlur : UnityStandardAssets.ImageEffects.PostEffectsBase
{
}

public class GlobalFog : UnityStandardAssets.ImageEffects.PostEffectsBase
{
}

public class AntialiasingAsPostEffect : UnityStandardAssets.ImageEffects.PostEffectsBase
{
}
