// Stand-in for Unity (UnityEngine.RenderSettings, DynamicGI): inert scene lighting and fog settings, kept as set; back to defaults on UnityHost.Reset.
using UnityEngine.Rendering;

namespace UnityEngine
{
	public static class RenderSettings
	{
		static RenderSettings() { UnityHost.Resetting += Defaults; Defaults(); }
		static void Defaults()
		{
			ambientMode = AmbientMode.Skybox; ambientIntensity = 1f; ambientSkyColor = new Color(0.212f, 0.227f, 0.259f, 1f);
			ambientEquatorColor = new Color(0.114f, 0.125f, 0.133f, 1f); ambientGroundColor = new Color(0.047f, 0.043f, 0.035f, 1f);
			fog = false; fogMode = FogMode.ExponentialSquared; fogColor = new Color(0.5f, 0.5f, 0.5f, 1f); fogStartDistance = 0f; fogEndDistance = 300f;
		}

		public static AmbientMode ambientMode { get; set; }
		public static float ambientIntensity { get; set; }
		public static Color ambientLight { get { return ambientSkyColor; } set { ambientSkyColor = value; } }
		public static Color ambientSkyColor { get; set; }
		public static Color ambientEquatorColor { get; set; }
		public static Color ambientGroundColor { get; set; }
		public static bool fog { get; set; }
		public static FogMode fogMode { get; set; }
		public static Color fogColor { get; set; }
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; }
	}

	public static class DynamicGI
	{
		public static void UpdateEnvironment() { }
	}
}
