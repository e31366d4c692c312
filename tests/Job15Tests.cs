using System;
using System.IO;
using System.Linq;
using FTKPlayer;
using Rewired;
using UnityEngine;
using Xunit;

// Multiplayer: online rooms need a Steam sign-in, which this machine cannot give (the game says so and goes no further);
// local co-op (hotseat) runs in an offline room, each seat claimed by a device: the keyboard and mouse, or a gamepad.
public class Job15Tests
{
	static readonly string s_Home = Path.Combine(Path.GetTempPath(), "ftk-job15-" + Guid.NewGuid().ToString("N"));

	public Job15Tests()
	{
		Environment.SetEnvironmentVariable("FTK_HOME", s_Home);
	}

	[Fact]
	public void Job15_OnlineNeedsSteamAndLocalSeatsAreClaimedByDevices()
	{
		Start.Boot();
		Start.Call("MainScreen.OnJoinGame");
		Assert.Equal("Failed to Authenticate", uiSystemDialog.Instance.m_TitleText.text);
		Assert.StartsWith("Could not sign in with Steam", uiSystemDialog.Instance.m_QuestionText.text);
		Assert.False(PhotonNetwork.connected);

		Start.Boot();
		Start.Call("MainScreen.OnNewGame");
		Start.Call("uiStartGame.ShowGameConfig");
		Start.Set("m_GameConfig/m_GameType", "Local Co-op");
		Start.Call("GameConfig.OnStartGame");
		Assert.NotNull(PhotonNetwork.room);
		Assert.True(PhotonNetwork.offlineMode);
		// The graph's states after "PHOTON / JOINED ROOM": the room joined, the unlocks synced, character creation shown.
		Start.Call("uiStartGame._OnJoinedRoom");
		Start.Call("uiStartGame.SyncStats");
		Start.Call("uiStartGame.ShowCreateCharacterMC");
		for (int i = 0; i < 600 && !uiStartGame.Instance.m_CreateCharacterRoot.m_UIRoot.gameObject.activeSelf; i++) Start.Frames(1);

		Input.PressKey(KeyCode.Space);
		Start.Frames(3);
		Joystick pad = ReInput.controllers.AddJoystick("Gamepad");
		Player padPlayer = ReInput.players.Players.First(p => p.controllers.ContainsController<Joystick>(pad.id));
		pad.SetButton("A", true);
		padPlayer.SetButton("SelectSlot", true);
		Start.Frames(3);

		Assert.Equal(2, uiStartGame.Instance.m_CreateUIs.Count);
		Assert.Equal(AssignDevice.Type.Mouse, uiStartGame.Instance.m_CreateUIs[0].m_ClaimDevice.m_Type);
		Assert.Equal(AssignDevice.Type.Controller, uiStartGame.Instance.m_CreateUIs[1].m_ClaimDevice.m_Type);
		Assert.Equal(pad.id, uiStartGame.Instance.m_CreateUIs[1].m_ClaimDevice.ControllerID);
		Assert.Equal("Player 2", Start.Find("CreatePlayerUI 1/m_PlayerNameInput/m_ButtonText").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Empty(Start.Errors);
	}
}
