using System.Collections.Generic;
using System.Linq;
using FTKPlayer;
using HutongGames.PlayMaker;
using UnityEngine;

// Drives the start as a person does from the main menu to the first turn of a solo game of the first adventure (Kill Vexor,
// Easy), calling what the FSM states would call where the game sends an FSM event. Other jobs' tests start from here.
public static class Play
{
	// Boots, sets up a solo game with 1 to 3 heroes (the first named _name when given) and plays until the first hero's turn begins.
	public static void NewGame(int heroes, string name = null)
	{
		Start.Boot();
		ToCharacterCreation();
		while (uiStartGame.Instance.m_CreateUIs.Count > heroes)
			Start.Click(Start.PathOf(uiStartGame.Instance.m_CreateUIs.Last().m_RemoveButton.transform));
		if (name != null)
			Start.Set(Start.PathOf(uiStartGame.Instance.m_CreateUIs[0].m_PlayerNameInput.m_InputField.transform), name);
		EnterFahrul();
	}

	// Main menu -> new game -> game setup (its defaults) -> the character creation screen with the map generated.
	public static void ToCharacterCreation()
	{
		Start.Click("m_MainScreen/NewGame");              // fsm event NewGame
		Start.Call("uiStartGame.ShowGameConfig");
		Start.Call("GameConfig.OnStartGame");             // fsm event PHOTON / JOINED ROOM
		Start.Call("uiStartGame._OnJoinedRoom");          // fsm event Continue
		Start.Call("uiStartGame.SyncStats");              // fsm event Continue
		Start.Call("uiStartGame.ShowCreateCharacterMC");
		Start.Frames(60);
	}

	// The start button of character creation, then as IntoFahrul.
	public static void EnterFahrul()
	{
		Start.Click("GUIStart/uiStartGame/m_CreateCharacterRoot/StartButton");
		IntoFahrul();
	}

	// The party ready and gone into Fahrul: the adventure's intro, the heroes placed and the first turn begun.
	public static void IntoFahrul()
	{
		Start.Frames(30);
		Start.Click("GUIStart/uiStartGame/m_StoryIntroCycle/m_Button");
		Start.Frames(30);                                  // fsm event Continue
		Start.Call("uiStartGame.StartGame");
		Start.Frames(60);                                  // fsm event GameFlowMC BeginNewGame
		Start.Call("GameLogic.InitializeGame", "false");
		Start.Call("GameFlowMC.SyncBoardFirst");
		// The first game asks whether to play with the tutorial: no; a tutorial already up is closed.
		if (uiSystemDialog.Instance.m_DialogRoot.gameObject.activeInHierarchy)
			Start.Click("GUIStart/uiSystemDialog/m_DialogRoot/m_Button2");
		Start.Call("FTKTutorial.CloseCurrentTutorial");
		Start.Frames(60);
	}

	public static CharacterOverworld CurrentHero { get { return GameLogic.Instance.GetCurrentCOW(); } }

	// The object of _c as typed in a line, quoted (names hold spaces); with _then: PATH:Type.Method, or PATH:EVENT (a ContinueFSM).
	public static string Q(Component _c, string _then = null)
	{
		return "\"" + Start.NameOf(_c.gameObject) + (_then == null ? "" : ":" + _then) + "\"";
	}

	// What `fsm _path` shows of a variable (NAME = value) or a list (NAME: items), word by word.
	public static string[] Shown(string _path, string _name)
	{
		string line = Start.Run("fsm " + _path).Split('\n').Select(l => l.Trim()).First(l => l.StartsWith(_name + " = ") || l.StartsWith(_name + ":"));
		return Start.Words(line.Substring(_name.Length + 1).TrimStart('=', ' '));
	}

	// The turn's movement roll (the hero's turn FSM, on Activate): the slots are rolled and shown; returns the movement points.
	public static int Roll()
	{
		CharacterOverworld cow = CurrentHero;
		Start.Run("call " + Q(cow, "CharacterOverworld.OnStartTurn"));
		Start.Run("call " + Q(cow, "CharacterOverworld.StartMovementSlots"));
		for (int i = 0; i < 300 && !FTKUI.Instance.m_MovementSlots.m_HasSlotRolled; i++)
			Start.Frames(1);
		Start.Frames(10);
		return int.Parse(Start.Run("call " + Q(cow, "CharacterStats.m_ActionPoints")));
	}

	// The movement FSM's Tracking state: the hero picks where to go.
	public static void Track()
	{
		Start.Run("fsm Movement Tracking");
		Start.Run("call Movement.StartTracking " + Q(CurrentHero) + " false");
		Start.Frames(5);
	}

	// A mouse click on a hex of the map (through the overworld camera).
	public static void ClickHex(HexLand _hex)
	{
		Start.Run("click " + Start.NameOf(_hex.gameObject));
	}

	// Picks _hex as the destination and walks the path there (the movement FSM's walk on mouseUp), hex by hex until the hero
	// arrives or something happens on the way; returns the FSM events sent while walking.
	public static List<string> MoveTo(HexLand _hex)
	{
		FsmEventRecord mark = Mark();
		Track();
		ClickHex(_hex);                                   // fsm event Movement mouseUp
		List<string> events = Since(mark);
		CharacterOverworld cow = CurrentHero;
		string[] path = Shown("Movement", "Move Path");
		Start.Run("fsm Movement Walk");
		Start.Run("call " + Q(cow, "CharacterOverworld.StartMovementCycle"));
		for (int i = 0; i < path.Length; i++)
		{
			mark = Mark();
			Start.Run("call " + Q(cow, "CharacterOverworld.MoveTo") + " \"" + path[i] + "\" " + i + " " + path.Length + " true");
			for (int f = 0; f < 300 && !Since(mark).Any(e => e.StartsWith("Arrive")); f++)
				Start.Frames(1);
			events.AddRange(Since(mark));
			if (!Since(mark).Contains("Arrive_NothingHappened"))
				break;
		}
		Start.Frames(2);
		return events;
	}

	// The FSM events sent after the one marked (Fsm.EventLog keeps the last ones).
	// A land hex beside _hex with no place on it, that a hero can walk to.
	public static HexLand FreeNeighbor(HexLand _hex)
	{
		return _hex.m_Neighbors.Take(_hex.m_NeighborCount).First(h => h.m_Type == HexLand.Type.Land && !h.HasPOI() && h.CanTravel());
	}

	public static FsmEventRecord Mark() { return Fsm.EventLog.LastOrDefault(); }

	public static List<string> Since(FsmEventRecord _mark)
	{
		return Fsm.EventLog.Skip(Fsm.EventLog.IndexOf(_mark) + 1).Select(e => e.EventName).ToList();
	}

	// The end turn button (or _call, e.g. the debug options' skip round) while the hero is free to move, and the turn FSM's end of
	// turn: the hero's end-of-turn actions, then the next turn (the next hero, or a new round) until it begins.
	public static void EndTurn(string _call = null)
	{
		Track();
		if (_call == null)
			Start.Click("GUIMain/uiEndTurnButton");   // fsm event Movement forceEndTurn
		else
			Start.Call(_call);
		EndOfTurn();
	}

	// The turn FSM's end of turn, once the hero's turn is ended (e.g. by a place's menu); the next turn begins on Activate, or on
	// LoadGame (a dungeon cleared by its last room's fight).
	public static void EndOfTurn()
	{
		CharacterOverworld cow = CurrentHero;
		FsmEventRecord mark = Mark();
		Start.Run("call " + Q(cow, "CharacterStats.CheckEndTurnAction") + " " + Q(cow.m_TurnEngage, "actionComplete"));
		for (int f = 0; f < 300 && !Since(mark).Contains("actionComplete"); f++)
			Start.Frames(1);
		mark = Mark();
		Start.Call("GameFlow.EndTurn");
		for (int f = 0; f < 600 && !Since(mark).Contains("Activate") && !Since(mark).Contains("LoadGame"); f++)
			Start.Frames(1);
	}
}
