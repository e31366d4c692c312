// Stand-in for Rewired (Controller, Keyboard, Mouse, Joystick): keyboard and mouse read the Unity stand-in's Input;
// a joystick holds the button and axis state the start gives it (SetButton/SetAxis) and the vibration the game sets.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public enum ControllerType { Keyboard = 0, Mouse = 1, Joystick = 2, Custom = 20 }

	public enum ControllerElementType { Axis = 0, Button = 1 }

	public sealed class ControllerStatusChangedEventArgs : EventArgs
	{
		readonly string m_Name;
		readonly int m_Id;
		readonly ControllerType m_Type;

		public ControllerStatusChangedEventArgs(string controllerName, int controllerId, ControllerType controllerType)
		{
			m_Name = controllerName; m_Id = controllerId; m_Type = controllerType;
		}

		public string controllerName { get { return m_Name; } }
		public int controllerId { get { return m_Id; } }
		public ControllerType controllerType { get { return m_Type; } }
	}

	public abstract class Controller
	{
		readonly int m_Id;
		readonly string m_Name;
		readonly ControllerType m_Type;

		internal Controller(int id, string name, ControllerType type) { m_Id = id; m_Name = name; m_Type = type; }

		public int id { get { return m_Id; } }
		public string name { get { return m_Name; } }
		public string hardwareName { get { return m_Name; } }
		public ControllerType type { get { return m_Type; } }
		public bool isConnected { get; internal set; } = true;

		public bool GetButton(int index) { return Button(index, 0); }
		public bool GetButtonDown(int index) { return Button(index, 1); }
		public bool GetButtonUp(int index) { return Button(index, 2); }
		public bool GetAnyButton() { return AnyButton(0); }
		public bool GetAnyButtonDown() { return AnyButton(1); }
		public bool GetAnyButtonUp() { return AnyButton(2); }

		// phase 0 = held, 1 = pressed this frame, 2 = released this frame.
		internal abstract bool Button(int index, int phase);
		internal abstract int buttonCount { get; }

		bool AnyButton(int phase)
		{
			for (int i = 0; i < buttonCount; i++) if (Button(i, phase)) return true;
			return false;
		}
	}

	public sealed class Keyboard : Controller
	{
		static KeyCode[] s_Keys;

		internal Keyboard() : base(0, "Keyboard", ControllerType.Keyboard) { }

		public bool GetKey(KeyCode key) { return Key(key, 0); }
		public bool GetKeyDown(KeyCode key) { return Key(key, 1); }

		internal static bool IsKeyboardKey(KeyCode key)
		{
			string n = key.ToString();
			return key != KeyCode.None && !n.StartsWith("Mouse") && !n.StartsWith("Joystick");
		}

		internal static bool Key(KeyCode key, int phase)
		{
			return phase == 0 ? Input.GetKey(key) : phase == 1 ? Input.GetKeyDown(key) : Input.GetKeyUp(key);
		}

		static KeyCode[] Keys
		{
			get
			{
				if (s_Keys == null)
				{
					List<KeyCode> keys = new List<KeyCode>();
					foreach (KeyCode k in Enum.GetValues(typeof(KeyCode))) if (IsKeyboardKey(k) && !keys.Contains(k)) keys.Add(k);
					s_Keys = keys.ToArray();
				}
				return s_Keys;
			}
		}

		internal override int buttonCount { get { return Keys.Length; } }
		internal override bool Button(int index, int phase) { return index >= 0 && index < Keys.Length && Key(Keys[index], phase); }
	}

	public sealed class Mouse : Controller
	{
		internal Mouse() : base(0, "Mouse", ControllerType.Mouse) { }

		internal override int buttonCount { get { return InputLayout.MouseElements.Length - InputLayout.MouseAxisCount; } }
		internal override bool Button(int index, int phase)
		{
			if (index < 0 || index >= buttonCount) return false;
			return phase == 0 ? Input.GetMouseButton(index) : phase == 1 ? Input.GetMouseButtonDown(index) : Input.GetMouseButtonUp(index);
		}
	}

	public sealed class Joystick : Controller
	{
		// Element identifier id = index: the axes first, then the buttons (button index = id - AxisCount).
		public static readonly string[] Elements =
		{
			"LeftStickX", "LeftStickY", "RightStickX", "RightStickY", "LeftTrigger", "RightTrigger",
			"A", "B", "X", "Y", "LeftShoulder", "RightShoulder", "Back", "Start", "LeftStickButton", "RightStickButton",
			"DPadUp", "DPadDown", "DPadLeft", "DPadRight",
		};
		internal const int AxisCount = 6;

		readonly float[] m_Axes = new float[AxisCount];
		readonly ButtonLatch[] m_Buttons = new ButtonLatch[Elements.Length - AxisCount];
		readonly float[] m_Motors = new float[2];

		internal Joystick(int id, string name) : base(id, name, ControllerType.Joystick)
		{
			for (int i = 0; i < m_Buttons.Length; i++) m_Buttons[i] = new ButtonLatch();
		}

		public bool supportsVibration { get { return true; } }
		public void SetVibration(float leftMotorLevel, float rightMotorLevel)
		{
			m_Motors[0] = Mathf.Clamp01(leftMotorLevel);
			m_Motors[1] = Mathf.Clamp01(rightMotorLevel);
		}
		public void StopVibration() { m_Motors[0] = m_Motors[1] = 0f; }
		public float GetVibration(int motorIndex) { return motorIndex >= 0 && motorIndex < m_Motors.Length ? m_Motors[motorIndex] : 0f; }

		// Stand-in only: presses or releases a button (an Elements name from "A" on); each change takes effect at the next
		// frame not yet given one, like Player.SetButton.
		public void SetButton(string element, bool pressed) { m_Buttons[ElementId(element) - AxisCount].Set(pressed); }

		// Stand-in only: sets an axis ("LeftStickX" ... "RightTrigger") to -1..1 until set again.
		public void SetAxis(string element, float value) { m_Axes[ElementId(element)] = Mathf.Clamp(value, -1f, 1f); }

		static int ElementId(string element)
		{
			int i = Array.IndexOf(Elements, element);
			if (i < 0) throw new ArgumentException("No joystick element named " + element);
			return i;
		}

		internal float Axis(int elementId) { return elementId >= 0 && elementId < AxisCount ? m_Axes[elementId] : 0f; }
		internal override int buttonCount { get { return m_Buttons.Length; } }
		internal override bool Button(int index, int phase) { return index >= 0 && index < m_Buttons.Length && m_Buttons[index].Get(phase); }
	}

	// A button state set from outside: each change waits for the next frame not yet given one (Time.frameCount),
	// so that Down and Up each last one frame.
	internal sealed class ButtonLatch
	{
		readonly Queue<bool> m_Pending = new Queue<bool>();
		bool m_Now, m_Before, m_Last;
		int m_Frame = Time.frameCount;

		void Sync()
		{
			int steps = Time.frameCount - m_Frame;
			m_Frame = Time.frameCount;
			for (int i = 0; i < steps; i++)
			{
				m_Before = m_Now;
				if (m_Pending.Count == 0) break;
				m_Now = m_Pending.Dequeue();
			}
		}

		public void Set(bool pressed)
		{
			Sync();
			if (pressed != m_Last) { m_Pending.Enqueue(pressed); m_Last = pressed; }
		}

		public bool Get(int phase)
		{
			Sync();
			return phase == 0 ? m_Now : phase == 1 ? m_Now && !m_Before : !m_Now && m_Before;
		}
	}
}
