// Stand-in for Unity (UnityEngine.Time): stepped by UnityHost a fixed step per frame so runs repeat exactly.
using System;

namespace UnityEngine
{
	public static class Time
	{
		static float s_TimeScale = 1f;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float timeSinceLevelLoad { get { return time - s_LevelLoadTime; } }
		public static float fixedTime { get { return time; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 1f / 3f;
		public static int frameCount { get; private set; }
		public static float timeScale
		{
			get { return s_TimeScale; }
			set { if (value < 0f) throw new ArgumentException("Time.timeScale is out of range"); s_TimeScale = value; }
		}
		static float s_LevelLoadTime;

		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			unscaledTime += step;
			deltaTime = Math.Min(step, maximumDeltaTime) * s_TimeScale;
			time += deltaTime;
		}
		internal static void LevelLoaded() { s_LevelLoadTime = time; }
		internal static void ResetTime()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
			frameCount = 0;
			s_TimeScale = 1f;
			s_LevelLoadTime = 0f;
			fixedDeltaTime = 0.02f;
			maximumDeltaTime = 1f / 3f;
		}
	}
}
