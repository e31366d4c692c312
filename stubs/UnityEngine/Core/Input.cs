// Stand-in for Unity (UnityEngine.Input): key, button, axis and mouse state set by the start through stand-in-only setters.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
		static readonly HashSet<string> s_ButtonHeld = new HashSet<string>(), s_ButtonDown = new HashSet<string>(), s_ButtonUp = new HashSet<string>();
		static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
		static readonly List<KeyCode> s_PendingDown = new List<KeyCode>(), s_PendingUp = new List<KeyCode>();
		static Vector3 s_MousePosition;
		static bool s_MouseMoved;
		static Vector2 s_Scroll;
		static string s_InputString = "", s_PendingString = "";

		public static string[] JoystickNames = new string[0];

		// ---- stand-in-only setters: a change made between frames shows as Down/Up during the next frame ----
		public static void SetKey(KeyCode key, bool held)
		{
			if (held == s_Held.Contains(key)) return;
			(held ? s_PendingDown : s_PendingUp).Add(key);
		}
		public static void PressKey(KeyCode key) { SetKey(key, true); s_PendingUp.Add(key); }
		public static void SetButton(string name, bool held)
		{
			if (held == s_ButtonHeld.Contains(name)) return;
			if (held) { s_ButtonHeld.Add(name); s_ButtonDown.Add(name); } else { s_ButtonHeld.Remove(name); s_ButtonUp.Add(name); }
		}
		public static void SetAxis(string name, float value) { s_Axes[name] = value; }
		public static void SetMousePosition(Vector3 position) { s_MousePosition = position; s_MouseMoved = true; }
		public static void SetMouseScrollDelta(Vector2 delta) { s_Scroll = delta; }
		public static void TypeString(string text) { s_PendingString += text; }

		internal static void BeginFrame()
		{
			s_Down.Clear(); s_Up.Clear();
			foreach (KeyCode k in s_PendingDown) { if (s_Held.Add(k)) s_Down.Add(k); }
			s_PendingDown.Clear();
			List<KeyCode> later = new List<KeyCode>();
			foreach (KeyCode k in s_PendingUp) { if (s_Down.Contains(k)) later.Add(k); else if (s_Held.Remove(k)) s_Up.Add(k); }
			s_PendingUp.Clear();
			s_PendingUp.AddRange(later);
			s_InputString = s_PendingString;
			s_PendingString = "";
		}
		internal static void EndFrame()
		{
			s_ButtonDown.Clear(); s_ButtonUp.Clear();
			s_Scroll = Vector2.zero;
		}
		internal static void ResetState()
		{
			s_Held.Clear(); s_Down.Clear(); s_Up.Clear(); s_PendingDown.Clear(); s_PendingUp.Clear();
			s_ButtonHeld.Clear(); s_ButtonDown.Clear(); s_ButtonUp.Clear(); s_Axes.Clear();
			s_MousePosition = Vector3.zero; s_MouseMoved = false; s_Scroll = Vector2.zero; s_InputString = s_PendingString = "";
		}

		public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
		public static bool GetButton(string buttonName) { return s_ButtonHeld.Contains(buttonName); }
		public static bool GetButtonDown(string buttonName) { return s_ButtonDown.Contains(buttonName); }
		public static bool GetButtonUp(string buttonName) { return s_ButtonUp.Contains(buttonName); }
		public static float GetAxis(string axisName) { float v; return s_Axes.TryGetValue(axisName, out v) ? v : 0f; }
		public static float GetAxisRaw(string axisName) { float v = GetAxis(axisName); return v > 0f ? 1f : v < 0f ? -1f : 0f; }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		public static string[] GetJoystickNames() { return (string[])JoystickNames.Clone(); }

		// The pointer rests in the middle of the window until it is moved.
		public static Vector3 mousePosition { get { return s_MouseMoved ? s_MousePosition : new Vector3(Screen.width / 2f, Screen.height / 2f, 0f); } }
		public static Vector2 mouseScrollDelta { get { return s_Scroll; } }
		public static bool anyKey { get { return s_Held.Count > 0 || s_ButtonHeld.Count > 0; } }
		public static bool anyKeyDown { get { return s_Down.Count > 0 || s_ButtonDown.Count > 0; } }
		public static string inputString { get { return s_InputString; } }
		public static bool mousePresent { get { return true; } }
	}

}
