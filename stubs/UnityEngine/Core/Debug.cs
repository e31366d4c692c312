// Stand-in for Unity (UnityEngine.Debug): logs to the console (errors to stderr), counts errors for UnityHost.Errors.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		// Stand-in-only: false silences plain logs (warnings and errors still print).
		public static bool LogEnabled = true;
		public static bool WarningsEnabled = true;
		public static bool isDebugBuild { get { return false; } }

		static void Write(LogType type, string text, string stack)
		{
			bool err = type == LogType.Error || type == LogType.Exception || type == LogType.Assert;
			if (err) UnityHost.Errors.Add(text);
			if (err) Console.Error.WriteLine(text);
			else if ((type == LogType.Log && LogEnabled) || (type == LogType.Warning && WarningsEnabled)) Console.WriteLine(type == LogType.Warning ? "Warning: " + text : text);
			Application.RaiseLog(text, stack ?? "", type);
		}
		static string Str(object o) { return o == null ? "Null" : o.ToString(); }

		public static void Log(object message) { Write(LogType.Log, Str(message), null); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogFormat(Object context, string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, Str(message), null); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogWarningFormat(Object context, string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogError(object message) { Write(LogType.Error, Str(message), null); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogErrorFormat(Object context, string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogException(Exception exception) { LogException(exception, null); }
		public static void LogException(Exception exception, Object context)
		{
			Write(LogType.Exception, exception.GetType().FullName + ": " + exception.Message, exception.StackTrace);
			Console.Error.WriteLine(exception.StackTrace);
		}
		public static void LogAssertion(object message) { Write(LogType.Assert, Str(message), null); }
		public static void Assert(bool condition) { if (!condition) LogAssertion("Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) LogAssertion(message); }
		public static void Assert(bool condition, string message) { if (!condition) LogAssertion(message); }
		public static void Break() { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}
}
