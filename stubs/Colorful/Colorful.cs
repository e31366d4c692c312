// Stand-in for Colorful FX (namespace Colorful): inert camera effects keeping their settings.
using UnityEngine;

namespace Colorful
{
	public class Grayscale : MonoBehaviour
	{
		public float Amount;
	}

	public class RadialBlur : MonoBehaviour
	{
		public float Strength;
	}

	public class FastVignette : MonoBehaviour
	{
	}
}
