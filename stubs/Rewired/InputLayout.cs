// Stand-in for Rewired (the Input Manager's data): the game's actions, map categories and default keyboard, mouse and gamepad maps.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	internal static class InputLayout
	{
		public const int PlayerCount = 4;

		// Action id = index. The names are the ones the game asks for.
		public static readonly string[] Actions =
		{
			"UIHorizontal", "UIVertical", "UISubmit", "UICancel", "Ok", "OkMouse", "MoreInfo", "KeyMoreInfo", "KeyPing", "PingMap",
			"Focus", "Inventory", "WeaponInfo", "EndTurn", "EnemyPrev", "EnemyNext", "NextLocation", "PrevLocation", "DUp", "DDown",
			"DLeft", "DRight", "HexMoveHorizontal", "HexMoveVertical", "TTHorizontal", "TTVertical", "ToolTip", "ClassInfo", "Randomize", "SelectLeft",
			"SelectRight", "SelectSlot", "LeftBumper", "RightBumper",
		};
		static readonly HashSet<string> s_Axes = new HashSet<string> { "UIHorizontal", "UIVertical", "HexMoveHorizontal", "HexMoveVertical", "TTHorizontal", "TTVertical" };

		// Category id = index (FTKInput.CategoryID follows the first five).
		public static readonly string[] Categories =
		{
			"Default", "SystemDialogMouse", "InGame", "Combat", "CameraControl", "ClassSelect", "SelectSlot", "ControllerTTNav",
			"SimulNavMap0", "SimulNavMap1", "SimulNavMap2", "SimulNavMap3",
		};

		// "Category: Action=Element" ("Action-=Element" for the negative pole). "SimulNav" is the player's own SimulNavMap<id>.
		static readonly string[] s_Keyboard =
		{
			"Default: Ok=Return Ok=KeypadEnter UICancel=Escape DUp=UpArrow DDown=DownArrow DLeft=LeftArrow DRight=RightArrow",
			"SystemDialogMouse: Ok=Return UICancel=Escape",
			"InGame: Inventory=I KeyMoreInfo=Tab KeyPing=P EndTurn=Space WeaponInfo=LeftAlt NextLocation=N PrevLocation=B",
			"Combat: Inventory=I EndTurn=Space EnemyPrev=Q EnemyNext=E WeaponInfo=LeftAlt",
			"CameraControl:",
			"ClassSelect: Ok=Return UICancel=Escape SelectLeft=LeftArrow SelectRight=RightArrow Randomize=R ClassInfo=Tab",
			"SelectSlot:",
			"SimulNav: Ok=Return UICancel=Escape DUp=UpArrow DDown=DownArrow DLeft=LeftArrow DRight=RightArrow",
		};
		static readonly string[] s_Mouse =
		{
			"Default: OkMouse=LeftButton Focus=RightButton",
			"SystemDialogMouse: OkMouse=LeftButton",
			"InGame: OkMouse=LeftButton Focus=RightButton",
			"Combat: OkMouse=LeftButton Focus=RightButton",
			"CameraControl:",
		};
		// No element for UISubmit: the game's FTKInputFocus presses the selected button, toggle or dropdown on Ok (as Return is on the
		// keyboard), so the input module's submit on the same element pressed it twice. The D-pad moves the selection through the
		// input module's UIHorizontal/UIVertical too: FTKInputFocus's DUp... only cross to the next section or call its callbacks.
		static readonly string[] s_Joystick =
		{
			"Default: Ok=A OkMouse=A UICancel=B DUp=DPadUp DDown=DPadDown DLeft=DPadLeft DRight=DPadRight UIHorizontal=LeftStickX UIVertical=LeftStickY UIHorizontal=DPadRight UIHorizontal-=DPadLeft UIVertical=DPadUp UIVertical-=DPadDown LeftBumper=LeftShoulder RightBumper=RightShoulder",
			"InGame: MoreInfo=X PingMap=Y Inventory=Back Focus=RightStickButton NextLocation=RightShoulder PrevLocation=LeftShoulder EndTurn=Start HexMoveHorizontal=LeftStickX HexMoveVertical=LeftStickY",
			"Combat: Inventory=Back EndTurn=Start EnemyPrev=LeftShoulder EnemyNext=RightShoulder Focus=RightStickButton",
			"ControllerTTNav: ToolTip=LeftStickButton TTHorizontal=RightStickX TTVertical=RightStickY",
			"ClassSelect: Ok=A UICancel=B SelectLeft=LeftShoulder SelectRight=RightShoulder Randomize=Y ClassInfo=X",
			"SelectSlot: SelectSlot=Start",
			"SimulNav: Ok=A UICancel=B DUp=DPadUp DDown=DPadDown DLeft=DPadLeft DRight=DPadRight",
		};

		public static readonly string[] MouseElements = { "X", "Y", "Wheel", "LeftButton", "RightButton", "MiddleButton", "Button4", "Button5", "Button6", "Button7" };
		public const int MouseAxisCount = 3;

		public static bool IsAxis(int actionId) { return s_Axes.Contains(Actions[actionId]); }

		// The maps a player gets for one controller, all disabled but the Default category.
		public static List<ControllerMap> CreateMaps(Player player, Controller controller)
		{
			string[] table = controller.type == ControllerType.Keyboard ? s_Keyboard : controller.type == ControllerType.Mouse ? s_Mouse : s_Joystick;
			List<ControllerMap> maps = new List<ControllerMap>();
			foreach (string line in table)
			{
				int colon = line.IndexOf(':');
				string category = line.Substring(0, colon);
				if (category == "SimulNav")
				{
					if (player.id == Player.SystemPlayerId) continue;
					category = "SimulNavMap" + player.id;
				}
				ControllerMap map = new ControllerMap(Array.IndexOf(Categories, category), controller);
				map.enabled = category == "Default";
				foreach (string binding in line.Substring(colon + 1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
				{
					int eq = binding.IndexOf('=');
					bool negative = binding[eq - 1] == '-';
					string action = binding.Substring(0, negative ? eq - 1 : eq);
					string element = binding.Substring(eq + 1);
					ElementAssignment ea = new ElementAssignment();
					ea.actionId = Array.IndexOf(Actions, action);
					ea.axisContribution = negative ? Pole.Negative : Pole.Positive;
					if (controller.type == ControllerType.Keyboard)
					{
						ea.keyboardKey = (KeyCode)Enum.Parse(typeof(KeyCode), element);
						ea.elementIdentifierId = (int)ea.keyboardKey;
					}
					else if (controller.type == ControllerType.Mouse)
						ea.elementIdentifierId = Array.IndexOf(MouseElements, element);
					else
						ea.elementIdentifierId = Array.IndexOf(Joystick.Elements, element);
					if (ea.actionId < 0 || ea.elementIdentifierId < 0 || !map.CreateElementMap(ea))
						throw new InvalidOperationException("Rewired stand-in: bad default binding " + binding);
				}
				maps.Add(map);
			}
			return maps;
		}
	}
}
