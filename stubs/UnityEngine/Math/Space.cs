// Stand-in for Unity (UnityEngine.Space): coordinate space for Transform.Translate/Rotate.
namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }
}
