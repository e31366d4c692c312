// Stand-in for Unity (Screen, Resolution, Cursor, QualitySettings, SystemInfo, Display, Profiler, Analytics): state kept, machine values where .NET gives them;
// the resolution and quality level kept in PlayerPrefs between runs, as the Unity player keeps them.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public static class Screen
	{
		static readonly Resolution[] s_Resolutions =
		{
			new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1366, height = 768, refreshRate = 60 },
			new Resolution { width = 1600, height = 900, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 },
		};
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static bool fullScreen { get; set; } = true;
		public static float dpi { get { return 96f; } }
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
		public static Resolution[] resolutions { get { return (Resolution[])s_Resolutions.Clone(); } }
		const string PrefWidth = "Screenmanager Resolution Width", PrefHeight = "Screenmanager Resolution Height", PrefFullScreen = "Screenmanager Is Fullscreen mode";
		internal static void ResetState()
		{
			width = PlayerPrefs.GetInt(PrefWidth, 1920); height = PlayerPrefs.GetInt(PrefHeight, 1080); fullScreen = PlayerPrefs.GetInt(PrefFullScreen, 1) != 0;
			Cursor.visible = true; Cursor.lockState = CursorLockMode.None;
			QualitySettings.ResetState();
		}
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width; Screen.height = height; fullScreen = fullscreen;
			PlayerPrefs.SetInt(PrefWidth, width); PlayerPrefs.SetInt(PrefHeight, height);
		}
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) { SetResolution(width, height, fullscreen); }
	}

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }
		// Stand-in-only: the last texture given to SetCursor.
		public static Texture2D CurrentTexture { get; private set; }
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { CurrentTexture = texture; }
	}

	public static class QualitySettings
	{
		static int s_Level = 3;
		// Stand-in-only set: the project's quality levels (Unity's defaults until the start sets them).
		public static string[] names { get; set; } = new string[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		public static int GetQualityLevel() { return s_Level; }
		public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			s_Level = Math.Max(0, Math.Min(index, names.Length - 1));
			PlayerPrefs.SetInt(PrefLevel, s_Level);
		}
		const string PrefLevel = "UnityGraphicsQuality";
		internal static void ResetState() { s_Level = PlayerPrefs.GetInt(PrefLevel, 3); }
		public static int vSyncCount { get; set; } = 1;
		public static int antiAliasing { get; set; }
		public static float shadowDistance { get; set; } = 150f;
	}

	public static class SystemInfo
	{
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
		public static OperatingSystemFamily operatingSystemFamily
		{
			get
			{
				if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return OperatingSystemFamily.Windows;
				if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return OperatingSystemFamily.MacOSX;
				return RuntimeInformation.IsOSPlatform(OSPlatform.Linux) ? OperatingSystemFamily.Linux : OperatingSystemFamily.Other;
			}
		}
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }
		public static int processorFrequency { get { return 0; } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static string deviceUniqueIdentifier { get { return Environment.MachineName + "-" + Environment.UserName; } }
		public static DeviceType deviceType { get { return DeviceType.Desktop; } }
		public static string graphicsDeviceName { get { return "None (console)"; } }
		public static int graphicsMemorySize { get { return 0; } }
	}

	public class Display
	{
		public static Display[] displays = { new Display() };
		public static Display main { get { return displays[0]; } }
		public int systemWidth { get { return Screen.width; } }
		public int systemHeight { get { return Screen.height; } }
		public int renderingWidth { get { return Screen.width; } }
		public int renderingHeight { get { return Screen.height; } }
		public bool active { get; private set; } = true;
		public void Activate() { active = true; }
		public void Activate(int width, int height, int refreshRate) { active = true; }
	}
}

namespace UnityEngine.Profiling
{
	public static class Profiler
	{
		public static bool enabled { get; set; }
		public static long GetMonoHeapSizeLong() { return GC.GetGCMemoryInfo().HeapSizeBytes; }
		public static long GetMonoUsedSizeLong() { return GC.GetTotalMemory(false); }
		public static long GetTotalReservedMemoryLong() { return GC.GetGCMemoryInfo().TotalCommittedBytes; }
		public static long GetTotalAllocatedMemoryLong() { return GC.GetTotalAllocatedBytes(); }
		public static void BeginSample(string name) { }
		public static void EndSample() { }
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok = 0, NotInitialized = 1, AnalyticsDisabled = 2, TooManyItems = 3, SizeLimitReached = 4, TooManyRequests = 5, InvalidData = 6, UnsupportedPlatform = 7 }

	public static class Analytics
	{
		// Stand-in-only: every custom event sent, in order.
		public static readonly List<KeyValuePair<string, IDictionary<string, object>>> Events = new List<KeyValuePair<string, IDictionary<string, object>>>();
		public static bool enabled { get; set; } = true;
		public static AnalyticsResult CustomEvent(string customEventName) { return CustomEvent(customEventName, null); }
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData == null ? null : new Dictionary<string, object>(eventData)));
			return AnalyticsResult.Ok;
		}
	}
}
