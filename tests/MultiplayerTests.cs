using System;
using System.IO;
using System.Linq;
using FTKPlayer;
using GridEditor;
using Rewired;
using UnityEngine;
using Xunit;

// Multiplayer: online co-op through the lobby, signed in with Steam (the game's own error where Steam is not running); local co-op (hotseat) runs in an offline room, each seat claimed by a device: the keyboard and mouse, or a gamepad; in the game
// the RPCs reach the [PunRPC] methods on this machine.
public class MultiplayerTests
{
	static readonly string s_Home = Path.Combine(Path.GetTempPath(), "ftk-multiplayer-" + Guid.NewGuid().ToString("N"));

	public MultiplayerTests()
	{
		Environment.SetEnvironmentVariable("FTK_HOME", s_Home);
	}

	// Local co-op from the main menu to character creation, two gamepads plugged in, the keyboard and mouse claiming the first seat and
	// the first gamepad the second; returns that gamepad.
	static Joystick TwoSeats()
	{
		Start.Boot();
		Start.Run("call Rewired.ReInput.controllers.AddJoystick Gamepad");
		Start.Run("call Rewired.ReInput.controllers.AddJoystick Gamepad");
		Start.Click("m_MainScreen/NewGame");
		Start.Call("uiStartGame.ShowGameConfig");
		Start.Set("m_GameConfig/m_GameType", "Local Co-op");
		Start.Call("GameConfig.OnStartGame");
		// The graph's states after "PHOTON / JOINED ROOM": the room joined, the unlocks synced, character creation shown.
		Start.Call("uiStartGame._OnJoinedRoom");
		Start.Call("uiStartGame.SyncStats");
		Start.Call("uiStartGame.ShowCreateCharacterMC");
		for (int i = 0; i < 600 && !uiStartGame.Instance.m_CreateCharacterRoot.m_UIRoot.gameObject.activeSelf; i++) Start.Frames(1);

		Input.PressKey(KeyCode.Space);
		Start.Frames(3);
		// A gamepad's Start: SelectSlot, read on the system player that the menus gave every gamepad.
		Press(ReInput.controllers.Joysticks[0], "Start");
		return ReInput.controllers.Joysticks[0];
	}

	static void Press(Joystick _pad, string _button)
	{
		_pad.SetButton(_button, true);
		Start.Frames(1);
		_pad.SetButton(_button, false);
		Start.Frames(3);
	}

	static bool Mapped(CharacterOverworld _cow, int _category)
	{
		return _cow.m_RewiredPlayer.controllers.maps.GetAllMaps().Any(m => m.categoryId == _category && m.enabled);
	}

	[Fact]
	public void OnlineNeedsSteamAndLocalSeatsAreClaimedByDevices()
	{
		Steamworks.SteamAPI.Running = false;
		try
		{
			Start.Boot();
			Start.Click("m_MainScreen/JoinGame");
			Assert.Equal("Failed to Authenticate", uiSystemDialog.Instance.m_TitleText.text);
			Assert.StartsWith("Could not sign in with Steam", uiSystemDialog.Instance.m_QuestionText.text);
			Assert.False(PhotonNetwork.connected);
		}
		finally
		{
			Steamworks.SteamAPI.Running = true;
		}

		Joystick pad = TwoSeats();
		Assert.NotNull(PhotonNetwork.room);
		Assert.True(PhotonNetwork.offlineMode);
		Assert.Equal(2, uiStartGame.Instance.m_CreateUIs.Count);
		Assert.Equal(AssignDevice.Type.Mouse, uiStartGame.Instance.m_CreateUIs[0].m_ClaimDevice.m_Type);
		Assert.Equal(AssignDevice.Type.Controller, uiStartGame.Instance.m_CreateUIs[1].m_ClaimDevice.m_Type);
		Assert.Equal(pad.id, uiStartGame.Instance.m_CreateUIs[1].m_ClaimDevice.ControllerID);
		Assert.Equal("Player 2", Start.Find("CreatePlayerUI 1/m_PlayerInfoRoot/m_PlayerNameInput/m_ButtonText").GetComponent<UnityEngine.UI.Text>().text);

		// The gamepad's seat picks its main colour on its palette: down to Customize, A, down to the colour, A, to the next swatch (left from
		// the last of the seat's random colour), each swatch still in its colour, A; its A claims no other seat.
		Start.Frames(60);
		UnityEngine.UI.Image main = Start.Find("CreatePlayerUI 1/m_ImageColorMain").GetComponent<UnityEngine.UI.Image>();
		Color colour = main.color;
		uiQuickPlayerCreate seat = uiStartGame.Instance.m_CreateUIs[1];
		string next = seat.m_MainColorIndex < seat.m_MainColorArray.Length - 1 ? "DPadRight" : "DPadLeft";
		foreach (string button in new[] { "DPadDown", "DPadDown", "A", "DPadDown", "DPadDown", "DPadDown", "DPadDown", "A", next })
			Press(pad, button);
		for (int i = 0; i < seat.m_MainColorArray.Length; i++)
			Assert.Equal(seat.m_MainColorArray[i], Start.Find("m_SwatchRoot/m_SwatchPrefab(Clone)#" + (i + 1)).GetComponent<UnityEngine.UI.Image>().color);
		Press(pad, "A");
		Assert.NotEqual(colour, main.color);
		Assert.Equal("m_ButtonMainColor", uiStartGame.Instance.m_CreateUIs[1].m_InputFocus.m_CurrentSelected.name);
		Assert.Equal(2, uiStartGame.Instance.m_CreateUIs.Count);

		// The second gamepad claims the third seat and drives it only: down to the class, its shoulder steps the third seat's class.
		Joystick second = ReInput.controllers.Joysticks[1];
		Press(second, "Start");
		Start.Frames(60);
		Assert.Equal(second.id, uiStartGame.Instance.m_CreateUIs[2].m_ClaimDevice.ControllerID);
		Press(second, "DPadDown");
		UnityEngine.UI.Text third = Start.Find("CreatePlayerUI 2/m_PlayerInfoRoot/m_PlayerClass").GetComponent<UnityEngine.UI.Text>();
		string was = third.text;
		Press(second, "RightShoulder");
		Assert.Equal("Hunter", Start.Find("CreatePlayerUI 1/m_PlayerInfoRoot/m_PlayerClass").GetComponent<UnityEngine.UI.Text>().text);
		Assert.NotEqual(was, third.text);
		Assert.Empty(Start.Errors);
	}

	// Online co-op, as Join Game and then the lobby's Create Game: Steam's ticket taken by the server's custom authentication, the lobby
	// (a room that is not there: the game's error), a room made with a message and a password, the waiting room, two heroes claimed
	// by the keyboard, the game started online and its turn passing from the one hero to the other.
	[Fact]
	public void OnlineCoopThroughTheLobby()
	{
		Start.Boot();
		Start.Click("m_MainScreen/JoinGame");
		Start.Frames(3);                                      // fsm event PHOTON / JOINED LOBBY
		Start.Call("uiStartGame._OnJoinedLobby");             // fsm event ShowLobby
		Start.Call("uiStartGame.ShowLobby");
		Start.Call("PhotonNetwork.JoinRoom", "Nowhere");
		Start.Frames(3);
		Assert.StartsWith("32758 Game does not exist", uiStartGame.Instance.m_Lobby.m_ErrorText.text);
		Start.Click("m_Lobby/m_CreateGame");                  // fsm event HostGame
		Start.Call("uiStartGame.ShowGameConfig");
		Start.Set("m_GameConfig/RoomMessageRow/RoomMessage", "Kraken hunters");
		Start.Set("m_GameConfig/PasswordRow/Password", "sesame");
		Start.Click("m_GameConfig/m_CreateGame");
		Start.Frames(3);                                      // fsm event PHOTON / JOINED ROOM
		Assert.Equal(StartGameFE.Lobby.PasswordHash(GameStart.Instance.GetUserName(), "sesame"), PhotonNetwork.room.CustomProperties["pw"]);   // not the password, that every lobby client reads
		Assert.NotEqual("sesame", PhotonNetwork.room.CustomProperties["pw"]);
		Start.Call("uiStartGame._OnJoinedRoom");              // fsm event ShowWaitingRoom
		Start.Call("uiStartGame.ShowWaitingRoom");
		Assert.Equal("Europe Kraken hunters", uiStartGame.Instance.m_WaitRoom.m_GameRoomName.text);
		Start.Click("m_WaitRoom/m_StartGameButton");          // fsm event Continue
		Start.Call("uiStartGame.SyncStats");
		Start.Call("uiStartGame.ShowCreateCharacterMC");
		Start.Frames(60);
		for (int i = 0; i < 2; i++)
		{
			Input.PressKey(KeyCode.Space);
			Start.Frames(3);
		}
		Start.Click("CreatePlayerUI 0/m_PlayerInfoRoot/ReadyButton");
		Start.Click("CreatePlayerUI 1/m_PlayerInfoRoot/ReadyButton");
		Input.PressKey(KeyCode.Return);
		Play.IntoFahrul();
		Assert.True(GameLogic.Instance.IsMultiplayer() && !PhotonNetwork.offlineMode);
		CharacterOverworld first = Play.CurrentHero;
		Play.Roll();
		Play.EndTurn();
		Assert.NotSame(first, Play.CurrentHero);
		Assert.Empty(Start.Errors);
	}

	// The two seats ready, the game started: turns pass between the heroes by the game's RPCs (GameFlowMC's EndTurn,
	// SetPlayerCurrentTurn, BeginTurn), the turn's input going to its hero's device; the reward of the quest that the gamepad's hero
	// completes is put to that hero's vote (EncounterSession's ShowVoteButton, EncounterSessionMC's VoteButtonClick), cast on the gamepad.
	[Fact]
	public void HotseatTurnsAndVotesGoToEachHerosDevice()
	{
		UnityEngine.Random.InitState(int.Parse(Environment.GetEnvironmentVariable("FTK_SEED") ?? "1"));
		Joystick pad = TwoSeats();
		Start.Click("CreatePlayerUI 0/m_PlayerInfoRoot/ReadyButton");
		Start.Click("CreatePlayerUI 1/m_PlayerInfoRoot/ReadyButton");
		Input.PressKey(KeyCode.Return);                   // all seats ready: Enter starts
		Play.IntoFahrul();
		CharacterOverworld first = Play.CurrentHero;
		CharacterOverworld second = FTKHub.Instance.m_CharacterOverworlds.Single(c => c != first);
		Assert.True(second.m_RewiredPlayer.controllers.ContainsController<Joystick>(pad.id));
		Story story = new Story();
		Quest visit = story.Begin();

		Play.EndTurn();
		Assert.Same(second, Play.CurrentHero);
		Play.Roll();
		Assert.True(Mapped(second, FTKInput.Instance.m_MapIngame));
		Assert.False(Mapped(first, FTKInput.Instance.m_MapIngame));

		int herbs = second.m_PlayerInventory.GetItemCount(PlayerInventory.ContainerID.Backpack, FTK_itembase.ID.herbGodsbeard1);
		story.Press = b =>
		{
			Assert.Same(second, b.m_Hud.m_Cow);
			Assert.False(second.m_UIPlayMainHud.m_VoteButtonCanvasGroup.blocksRaycasts);    // not for the mouse
			Assert.Equal(EncounterSessionMC.VoteType.None, first.m_UIPlayMainHud.m_LootCollectionButtons.m_VoteType);
			Start.Frames(2);
			pad.SetButton("A", true);
			Start.Frames(1);
			pad.SetButton("A", false);
		};
		story.Reach(visit);
		Assert.True(visit.m_IsCompleted);
		Assert.Equal(herbs + 1, second.m_PlayerInventory.GetItemCount(PlayerInventory.ContainerID.Backpack, FTK_itembase.ID.herbGodsbeard1));

		Play.EndTurn();
		Assert.Same(first, Play.CurrentHero);

		// A fight on the gamepad's hero's turn (the enemy's hex walked onto as the movement FSM's Walk state does, without picking it with
		// the pad): one A on the Attack button it has selected attacks once.
		Play.EndTurn();
		Play.Roll();
		HexLand hex = Play.FreeNeighbor(second.m_HexLand);
		Fight.Spawn("batA", hex);
		Play.Track();
		Start.Run("fsm Movement Walk");
		Start.Run("call " + Play.Q(second, "CharacterOverworld.StartMovementCycle"));
		Start.Run("call " + Play.Q(second, "CharacterOverworld.MoveTo") + " \"" + Start.NameOf(hex.gameObject) + "\" 0 1 true");
		Start.Frames(120);
		Fight.OpenEnemyMenu(second);
		Fight.Engage();
		int attacks = 0, padTurns = 0;
		string turns = "";
		Application.LogCallback count = (m, s, t) => attacks += m.Contains("is attempting normal attack") ? 1 : 0;
		Fight.Run(d =>
		{
			turns += d.name + " ";
			if (Fight.Buttons.CombatCow != second)
				return Fight.Buttons.m_AttackButton;
			Start.Frames(5);
			Assert.Same(Fight.Buttons.m_AttackButton.gameObject, UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);
			attacks = 0;
			Application.logMessageReceived += count;
			pad.SetButton("A", true);
			Start.Frames(1);
			pad.SetButton("A", false);
			Start.Frames(1);
			Application.logMessageReceived -= count;
			Assert.Equal(1, attacks);
			padTurns++;
			return null;
		});
		Assert.True(padTurns > 0, "the fight's hero turns: " + turns);
		Assert.Empty(Start.Errors);
	}
}
