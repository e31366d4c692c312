// Stand-in for Rewired (Rewired.Player): actions answer from the enabled maps of the controllers the player holds,
// plus stand-in-only action state (SetButton/SetAxis) that the start can set directly.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public sealed class Player
	{
		internal const int SystemPlayerId = 9999999;

		readonly int m_Id;
		readonly string m_Name, m_DescriptiveName;
		readonly ControllerHelper m_Controllers;
		readonly Dictionary<int, ButtonLatch> m_Buttons = new Dictionary<int, ButtonLatch>();
		readonly Dictionary<int, float> m_Axes = new Dictionary<int, float>();

		internal Player(int id, string name, string descriptiveName)
		{
			m_Id = id; m_Name = name; m_DescriptiveName = descriptiveName;
			m_Controllers = new ControllerHelper(this);
		}

		public int id { get { return m_Id; } }
		public string name { get { return m_Name; } }
		public string descriptiveName { get { return m_DescriptiveName; } }
		public ControllerHelper controllers { get { return m_Controllers; } }

		public bool GetButton(string actionName) { return Button(ReInput.mapping.ActionId(actionName, true), 0); }
		public bool GetButtonDown(string actionName) { return Button(ReInput.mapping.ActionId(actionName, true), 1); }
		public bool GetButtonUp(string actionName) { return Button(ReInput.mapping.ActionId(actionName, true), 2); }

		public float GetAxis(string actionName)
		{
			int actionId = ReInput.mapping.ActionId(actionName, true);
			if (actionId < 0) return 0f;
			float v;
			m_Axes.TryGetValue(actionId, out v);
			foreach (ControllerMap m in m_Controllers.ActiveMaps())
				foreach (ActionElementMap e in m.m_Elements)
					if (e.actionId == actionId) v += m.ElementAxis(e);
			return Mathf.Clamp(v, -1f, 1f);
		}

		public bool GetAnyButtonUp()
		{
			for (int i = 0; i < InputLayout.Actions.Length; i++)
				if (!InputLayout.IsAxis(i) && Button(i, 2)) return true;
			return false;
		}

		// Stand-in only: presses or releases an action on this player, whatever its maps say. Each change takes effect at the
		// next frame not yet given one, so Down and Up each last one frame (press then release before running = a one-frame tap).
		public void SetButton(string actionName, bool pressed)
		{
			int actionId = ReInput.mapping.ActionId(actionName, true);
			if (actionId < 0) return;
			ButtonLatch l;
			if (!m_Buttons.TryGetValue(actionId, out l)) m_Buttons[actionId] = l = new ButtonLatch();
			l.Set(pressed);
		}

		// Stand-in only: sets an axis action's value (-1..1) on this player, added to what its maps give; holds until set again.
		public void SetAxis(string actionName, float value)
		{
			int actionId = ReInput.mapping.ActionId(actionName, true);
			if (actionId >= 0) m_Axes[actionId] = value;
		}

		// phase 0 = held, 1 = pressed this frame, 2 = released this frame.
		bool Button(int actionId, int phase)
		{
			if (actionId < 0) return false;
			ButtonLatch l;
			if (m_Buttons.TryGetValue(actionId, out l) && l.Get(phase)) return true;
			foreach (ControllerMap m in m_Controllers.ActiveMaps())
				foreach (ActionElementMap e in m.m_Elements)
					if (e.actionId == actionId && e.elementType == ControllerElementType.Button && m.ElementButton(e, phase)) return true;
			return false;
		}

		public sealed class ControllerHelper
		{
			readonly Player m_Player;
			readonly List<Joystick> m_Joysticks = new List<Joystick>();
			readonly MapHelper m_Maps;
			bool m_HasKeyboard, m_HasMouse;

			internal ControllerHelper(Player player)
			{
				m_Player = player;
				m_Maps = new MapHelper(this);
			}

			public bool hasKeyboard { get { return m_HasKeyboard; } set { m_HasKeyboard = value; } }
			public bool hasMouse { get { return m_HasMouse; } set { m_HasMouse = value; } }
			public int joystickCount { get { return m_Joysticks.Count; } }
			public IList<Joystick> Joysticks { get { return m_Joysticks.AsReadOnly(); } }
			public MapHelper maps { get { return m_Maps; } }

			public IEnumerable<Controller> Controllers
			{
				get
				{
					List<Controller> r = new List<Controller>();
					if (m_HasKeyboard) r.Add(ReInput.controllers.Keyboard);
					if (m_HasMouse) r.Add(ReInput.controllers.Mouse);
					r.AddRange(m_Joysticks);
					return r;
				}
			}

			public void AddController(Controller controller, bool removeFromOtherPlayers)
			{
				if (controller == null) return;
				if (controller.type == ControllerType.Keyboard) { m_HasKeyboard = true; return; }
				if (controller.type == ControllerType.Mouse) { m_HasMouse = true; return; }
				Joystick j = (Joystick)controller;
				if (removeFromOtherPlayers)
					foreach (Player p in ReInput.players.AllPlayers)
						if (p != m_Player) p.controllers.RemoveController(j);
				if (!m_Joysticks.Contains(j)) { m_Joysticks.Add(j); m_Maps.Attach(j); }
			}
			public void AddController<T>(int controllerId, bool removeFromOtherPlayers) where T : Controller
			{
				AddController(ReInput.controllers.GetController<T>(controllerId), removeFromOtherPlayers);
			}
			public void AddController(ControllerType controllerType, int controllerId, bool removeFromOtherPlayers)
			{
				AddController(ReInput.controllers.Find(controllerType, controllerId), removeFromOtherPlayers);
			}

			public bool RemoveController(Controller controller)
			{
				if (controller == null) return false;
				if (controller.type == ControllerType.Keyboard) { bool had = m_HasKeyboard; m_HasKeyboard = false; return had; }
				if (controller.type == ControllerType.Mouse) { bool had = m_HasMouse; m_HasMouse = false; return had; }
				return m_Joysticks.Remove((Joystick)controller);
			}
			public bool RemoveController<T>(int controllerId) where T : Controller { return RemoveController(GetController<T>(controllerId)); }

			public void ClearAllControllers()
			{
				m_HasKeyboard = m_HasMouse = false;
				m_Joysticks.Clear();
			}

			public bool ContainsController<T>(int controllerId) where T : Controller { return GetController<T>(controllerId) != null; }
			public T GetController<T>(int controllerId) where T : Controller
			{
				foreach (Controller c in Controllers) if (c is T && c.id == controllerId) return (T)c;
				return null;
			}

			internal IEnumerable<ControllerMap> ActiveMaps()
			{
				foreach (ControllerMap m in m_Maps.GetAllMaps())
					if (m.enabled && (m.controllerType != ControllerType.Keyboard || m_HasKeyboard) && (m.controllerType != ControllerType.Mouse || m_HasMouse))
						yield return m;
			}

			// A player's keyboard and mouse maps are always there; a joystick's maps exist while the player holds it
			// (kept aside when it is removed, so giving it back restores them).
			public sealed class MapHelper
			{
				readonly ControllerHelper m_Owner;
				readonly List<ControllerMap> m_KeyboardMouse = new List<ControllerMap>();
				readonly Dictionary<int, List<ControllerMap>> m_JoystickMaps = new Dictionary<int, List<ControllerMap>>();

				internal MapHelper(ControllerHelper owner)
				{
					m_Owner = owner;
					m_KeyboardMouse.AddRange(InputLayout.CreateMaps(owner.m_Player, ReInput.controllers.Keyboard));
					m_KeyboardMouse.AddRange(InputLayout.CreateMaps(owner.m_Player, ReInput.controllers.Mouse));
				}

				internal void Attach(Joystick j)
				{
					if (!m_JoystickMaps.ContainsKey(j.id)) m_JoystickMaps[j.id] = InputLayout.CreateMaps(m_Owner.m_Player, j);
				}

				public IEnumerable<ControllerMap> GetAllMaps()
				{
					List<ControllerMap> r = new List<ControllerMap>(m_KeyboardMouse);
					foreach (Joystick j in m_Owner.m_Joysticks) r.AddRange(m_JoystickMaps[j.id]);
					return r;
				}
			}
		}
	}
}
