// Stand-in for Rewired (Rewired.ReInput, InputAction): the players, controllers, map categories and actions of one input layout (InputLayout), kept in memory.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public static class ReInput
	{
		static PlayerHelper s_Players;
		static ControllerHelper s_Controllers;
		static MappingHelper s_Mapping;
		static bool s_Hooked;

		public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
		public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;

		public static bool isReady { get { return true; } }
		public static PlayerHelper players { get { Init(); return s_Players; } }
		public static ControllerHelper controllers { get { Init(); return s_Controllers; } }
		public static MappingHelper mapping { get { Init(); return s_Mapping; } }

		static void Init()
		{
			if (s_Mapping != null) return;
			if (!s_Hooked) { UnityHost.Resetting += Reset; s_Hooked = true; }
			s_Mapping = new MappingHelper();
			s_Controllers = new ControllerHelper();
			s_Players = new PlayerHelper();
		}

		// Stand-in only: forgets players, joysticks, map changes and event subscribers (UnityHost.Reset calls it).
		public static void Reset()
		{
			s_Players = null; s_Controllers = null; s_Mapping = null;
			ControllerConnectedEvent = null; ControllerDisconnectedEvent = null;
		}

		public sealed class PlayerHelper
		{
			readonly List<Player> m_All = new List<Player>();
			readonly List<Player> m_Players = new List<Player>();
			readonly Player m_System;

			internal PlayerHelper()
			{
				m_System = new Player(Player.SystemPlayerId, "SYSTEM", "System");
				m_All.Add(m_System);
				for (int i = 0; i < InputLayout.PlayerCount; i++)
				{
					Player p = new Player(i, "Player" + i, "Player " + (i + 1));
					m_Players.Add(p);
					m_All.Add(p);
				}
				m_System.controllers.hasKeyboard = m_System.controllers.hasMouse = true;
				m_Players[0].controllers.hasKeyboard = m_Players[0].controllers.hasMouse = true;
			}

			public int playerCount { get { return m_Players.Count; } }
			public IList<Player> Players { get { return m_Players.AsReadOnly(); } }
			public IList<Player> AllPlayers { get { return m_All.AsReadOnly(); } }
			public Player GetSystemPlayer() { return m_System; }
			public Player GetPlayer(int playerId)
			{
				foreach (Player p in m_All) if (p.id == playerId) return p;
				return null;
			}
		}

		public sealed class ControllerHelper
		{
			readonly Keyboard m_Keyboard = new Keyboard();
			readonly Mouse m_Mouse = new Mouse();
			readonly List<Joystick> m_Joysticks = new List<Joystick>();
			int m_NextJoystickId;

			internal ControllerHelper() { }

			public Keyboard Keyboard { get { return m_Keyboard; } }
			public Mouse Mouse { get { return m_Mouse; } }
			public IList<Joystick> Joysticks { get { return m_Joysticks.AsReadOnly(); } }
			public int joystickCount { get { return m_Joysticks.Count; } }

			public Joystick GetJoystick(int joystickId) { return (Joystick)Find(ControllerType.Joystick, joystickId); }
			public T GetController<T>(int controllerId) where T : Controller { return Find(TypeOf(typeof(T)), controllerId) as T; }

			public bool GetAnyButtonDown()
			{
				if (m_Keyboard.GetAnyButtonDown() || m_Mouse.GetAnyButtonDown()) return true;
				foreach (Joystick j in m_Joysticks) if (j.GetAnyButtonDown()) return true;
				return false;
			}

			// Stand-in only: plugs in a gamepad, given to no player (the game hands pads out itself), and raises ControllerConnectedEvent.
			public Joystick AddJoystick(string name)
			{
				Joystick j = new Joystick(m_NextJoystickId++, name);
				m_Joysticks.Add(j);
				if (ControllerConnectedEvent != null) ControllerConnectedEvent(new ControllerStatusChangedEventArgs(j.name, j.id, ControllerType.Joystick));
				return j;
			}

			// Stand-in only: unplugs a gamepad, takes it from every player and raises ControllerDisconnectedEvent.
			public void RemoveJoystick(Joystick joystick)
			{
				if (!m_Joysticks.Remove(joystick)) return;
				foreach (Player p in players.AllPlayers) p.controllers.RemoveController(joystick);
				joystick.isConnected = false;
				if (ControllerDisconnectedEvent != null) ControllerDisconnectedEvent(new ControllerStatusChangedEventArgs(joystick.name, joystick.id, ControllerType.Joystick));
			}

			internal Controller Find(ControllerType type, int id)
			{
				if (type == ControllerType.Keyboard) return id == m_Keyboard.id ? m_Keyboard : null;
				if (type == ControllerType.Mouse) return id == m_Mouse.id ? m_Mouse : null;
				foreach (Joystick j in m_Joysticks) if (j.id == id) return j;
				return null;
			}

			internal static ControllerType TypeOf(Type t)
			{
				if (t == typeof(Keyboard)) return ControllerType.Keyboard;
				if (t == typeof(Mouse)) return ControllerType.Mouse;
				return ControllerType.Joystick;
			}
		}

		public sealed class MappingHelper
		{
			readonly HashSet<string> m_Warned = new HashSet<string>();

			internal MappingHelper() { }

			public int GetMapCategoryId(string name) { return Array.IndexOf(InputLayout.Categories, name); }
			public InputAction GetAction(string name) { int id = ActionId(name, true); return id < 0 ? null : new InputAction(id); }

			internal int ActionId(string name, bool logIfMissing)
			{
				int id = Array.IndexOf(InputLayout.Actions, name);
				if (id < 0 && logIfMissing && m_Warned.Add(name ?? ""))
					Debug.LogError("Rewired: No Action named \"" + name + "\" exists.");
				return id;
			}
		}
	}

	public sealed class InputAction
	{
		internal InputAction(int id) { this.id = id; }
		public int id { get; private set; }
	}
}
