// Stand-in for Rewired (ControllerMap, ActionElementMap, ElementAssignment): which controller element drives which action,
// edited by the game's key remapping.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public enum Pole { Positive = 0, Negative = 1 }

	[Flags]
	public enum ModifierKeyFlags
	{
		None = 0, LeftControl = 0x01, RightControl = 0x02, LeftAlt = 0x04, RightAlt = 0x08,
		LeftShift = 0x10, RightShift = 0x20, LeftCommand = 0x40, RightCommand = 0x80,
	}

	public struct ElementAssignment
	{
		public int elementMapId;
		public int elementIdentifierId;
		public KeyCode keyboardKey;
		public ModifierKeyFlags modifierKeyFlags;
		public int actionId;
		public Pole axisContribution;

		public static ElementAssignment KeyboardKeyAssignment(KeyCode keyboardKey, ModifierKeyFlags modifierKeyFlags, int actionId, Pole axisContribution)
		{
			ElementAssignment ea = new ElementAssignment();
			ea.elementMapId = -1;
			ea.elementIdentifierId = (int)keyboardKey;
			ea.keyboardKey = keyboardKey;
			ea.modifierKeyFlags = modifierKeyFlags;
			ea.actionId = actionId;
			ea.axisContribution = axisContribution;
			return ea;
		}

		public static ElementAssignment ButtonAssignment(int elementIdentifierId, int actionId, Pole axisContribution)
		{
			ElementAssignment ea = new ElementAssignment();
			ea.elementMapId = -1;
			ea.elementIdentifierId = elementIdentifierId;
			ea.actionId = actionId;
			ea.axisContribution = axisContribution;
			return ea;
		}
	}

	public sealed class ActionElementMap
	{
		// Element map ids run in their own range, so that an action id passed where an element map id is expected finds nothing.
		static int s_NextId = 100000;

		readonly int m_Id = s_NextId++;
		readonly ControllerMap m_Map;

		internal ActionElementMap(ControllerMap map) { m_Map = map; }

		public int id { get { return m_Id; } }
		public ControllerMap controllerMap { get { return m_Map; } }
		public int actionId { get; internal set; }
		public int elementIdentifierId { get; internal set; }
		public KeyCode keyCode { get; internal set; }
		public ModifierKeyFlags modifierKeyFlags { get; internal set; }
		public Pole axisContribution { get; internal set; }

		public ControllerElementType elementType
		{
			get
			{
				if (m_Map.controllerType == ControllerType.Mouse) return elementIdentifierId < InputLayout.MouseAxisCount ? ControllerElementType.Axis : ControllerElementType.Button;
				if (m_Map.controllerType == ControllerType.Joystick) return elementIdentifierId < Joystick.AxisCount ? ControllerElementType.Axis : ControllerElementType.Button;
				return ControllerElementType.Button;
			}
		}

		public string elementIdentifierName
		{
			get
			{
				if (m_Map.controllerType == ControllerType.Mouse) return InputLayout.MouseElements[elementIdentifierId];
				if (m_Map.controllerType == ControllerType.Joystick) return Joystick.Elements[elementIdentifierId];
				return keyCode.ToString();
			}
		}
	}

	public sealed class ControllerMap
	{
		static int s_NextId;
		static readonly KeyCode[] s_ModifierKeys = { KeyCode.LeftControl, KeyCode.RightControl, KeyCode.LeftAlt, KeyCode.RightAlt, KeyCode.LeftShift, KeyCode.RightShift, KeyCode.LeftCommand, KeyCode.RightCommand };

		readonly int m_Id = s_NextId++;
		readonly int m_CategoryId;
		readonly Controller m_Controller;
		internal readonly List<ActionElementMap> m_Elements = new List<ActionElementMap>();

		internal ControllerMap(int categoryId, Controller controller)
		{
			m_CategoryId = categoryId;
			m_Controller = controller;
		}

		public int id { get { return m_Id; } }
		public int categoryId { get { return m_CategoryId; } }
		public ControllerType controllerType { get { return m_Controller.type; } }
		public int controllerId { get { return m_Controller.id; } }
		public bool enabled { get; set; }
		public IEnumerable<ActionElementMap> AllMaps { get { return m_Elements.AsReadOnly(); } }

		public ActionElementMap[] GetElementMapsWithAction(string actionName)
		{
			int actionId = ReInput.mapping.ActionId(actionName, false);
			return m_Elements.FindAll(e => e.actionId == actionId).ToArray();
		}

		public bool CreateElementMap(ElementAssignment assignment)
		{
			ActionElementMap e = new ActionElementMap(this);
			if (!Apply(e, assignment)) return false;
			m_Elements.Add(e);
			return true;
		}

		public bool ReplaceElementMap(ElementAssignment assignment)
		{
			ActionElementMap e = m_Elements.Find(x => x.id == assignment.elementMapId);
			return e != null && Apply(e, assignment);
		}

		public bool DeleteElementMap(int elementMapId) { return m_Elements.RemoveAll(x => x.id == elementMapId) > 0; }

		// Refuses an element this kind of controller does not have (a mouse button on a keyboard map, and so on).
		bool Apply(ActionElementMap e, ElementAssignment a)
		{
			if (a.actionId < 0 || a.actionId >= InputLayout.Actions.Length) return false;
			if (controllerType == ControllerType.Keyboard)
			{
				if (!Keyboard.IsKeyboardKey(a.keyboardKey)) return false;
				e.elementIdentifierId = (int)a.keyboardKey;
				e.keyCode = a.keyboardKey;
				e.modifierKeyFlags = a.modifierKeyFlags;
			}
			else
			{
				int count = controllerType == ControllerType.Mouse ? InputLayout.MouseElements.Length : Joystick.Elements.Length;
				if (a.elementIdentifierId < 0 || a.elementIdentifierId >= count) return false;
				e.elementIdentifierId = a.elementIdentifierId;
				e.keyCode = KeyCode.None;
				e.modifierKeyFlags = ModifierKeyFlags.None;
			}
			e.actionId = a.actionId;
			e.axisContribution = a.axisContribution;
			return true;
		}

		internal bool ElementButton(ActionElementMap e, int phase)
		{
			if (controllerType == ControllerType.Keyboard)
				return ModifiersHeld(e.modifierKeyFlags) && Keyboard.Key(e.keyCode, phase);
			int axes = controllerType == ControllerType.Mouse ? InputLayout.MouseAxisCount : Joystick.AxisCount;
			return m_Controller.Button(e.elementIdentifierId - axes, phase);
		}

		internal float ElementAxis(ActionElementMap e)
		{
			float sign = e.axisContribution == Pole.Negative ? -1f : 1f;
			if (e.elementType == ControllerElementType.Button) return ElementButton(e, 0) ? sign : 0f;
			Joystick j = m_Controller as Joystick;
			return j != null ? sign * j.Axis(e.elementIdentifierId) : 0f;
		}

		static bool ModifiersHeld(ModifierKeyFlags flags)
		{
			for (int i = 0; i < s_ModifierKeys.Length; i++)
				if (((int)flags & (1 << i)) != 0 && !Input.GetKey(s_ModifierKeys[i])) return false;
			return true;
		}
	}
}
