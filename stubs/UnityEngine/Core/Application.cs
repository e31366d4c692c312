// Stand-in for Unity (UnityEngine.Application): paths under the folder named by env var FTK_HOME, platform, Quit, OpenURL recorded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static string s_Home;
		static readonly Dictionary<LogType, StackTraceLogType> s_StackTrace = new Dictionary<LogType, StackTraceLogType>();

		// Stand-in-only: URLs passed to OpenURL, and whether Quit was called.
		public static readonly List<string> OpenedURLs = new List<string>();
		public static bool QuitCalled { get; private set; }

		public static event LogCallback logMessageReceived;

		// FTK_HOME, or <local app data>/FTK; created on first use.
		public static string HomeFolder
		{
			get
			{
				if (s_Home == null)
				{
					string h = Environment.GetEnvironmentVariable("FTK_HOME");
					if (string.IsNullOrEmpty(h)) h = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "FTK");
					s_Home = Path.GetFullPath(h);
				}
				Directory.CreateDirectory(s_Home);
				return s_Home;
			}
		}
		public static string persistentDataPath { get { return HomeFolder; } }
		public static string dataPath { get { return Path.Combine(HomeFolder, "Data"); } }
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
		public static string temporaryCachePath { get { string p = Path.Combine(HomeFolder, "Temp"); Directory.CreateDirectory(p); return p; } }

		public static string version { get; set; } = "1.0";
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static SystemLanguage systemLanguage
		{
			get
			{
				SystemLanguage l;
				return Enum.TryParse(System.Globalization.CultureInfo.CurrentUICulture.Parent.EnglishName, out l) ? l : SystemLanguage.English;
			}
		}
		public static RuntimePlatform platform
		{
			get
			{
				if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return RuntimePlatform.WindowsPlayer;
				if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return RuntimePlatform.OSXPlayer;
				return RuntimePlatform.LinuxPlayer;
			}
		}

		public static void Quit()
		{
			QuitCalled = true;
			UnityHost.Quit();
		}
		public static void OpenURL(string url) { OpenedURLs.Add(url); }
		public static void SetStackTraceLogType(LogType logType, StackTraceLogType stackTraceType) { s_StackTrace[logType] = stackTraceType; }
		public static StackTraceLogType GetStackTraceLogType(LogType logType) { StackTraceLogType t; return s_StackTrace.TryGetValue(logType, out t) ? t : StackTraceLogType.ScriptOnly; }

		internal static void RaiseLog(string condition, string stack, LogType type)
		{
			if (logMessageReceived != null) logMessageReceived(condition, stack, type);
		}
		internal static void ResetState()
		{
			OpenedURLs.Clear();
			QuitCalled = false;
			s_Home = null;
			s_StackTrace.Clear();
		}
	}

}
