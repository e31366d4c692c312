using System;
using System.IO;
using FTKPlayer;
using UnityEngine;
using Xunit;

// Developer tools: the developer console (development builds only) running command lines through CommandLine with
// aliases; the debug options setting cheats and edge scrolling (kept in PlayerPrefs).
public class Job20Tests
{
	static readonly string s_Home = Path.Combine(Path.GetTempPath(), "ftk-job20-" + Guid.NewGuid().ToString("N"));

	public Job20Tests()
	{
		Environment.SetEnvironmentVariable("FTK_HOME", s_Home);
	}

	[Fact]
	public void Job20_TheConsoleRunsLinesAndDebugOptionsSetCheats()
	{
		Start.Boot();
		DeveloperConsole console = FTKHub.Instance.GetComponent<DeveloperConsole>();
		Input.PressKey(console.m_ToggleKey);
		Start.Frames(2);
		Assert.False(console.m_ConsoleRoot.gameObject.activeSelf);

		// What the toggle key does in a development build; this source's CommandLine has no [Cmd] commands.
		Start.Call("DeveloperConsole.SetShowing", "true");
		console.m_Aliases.Add(new DeveloperConsoleAlias { aliasName = "twice", aliasValue = "spawn gold; heal" });
		Start.Set("m_ConsoleRoot/m_InputField", "twice");
		Assert.Equal("> twice\nUnknown command or arguments: spawn\nUnknown command or arguments: heal", console.m_OutputText.text);
		Assert.Equal("", console.m_InputField.text);

		Assert.False(GameCheat.Instance.m_EnemyNoDamage);
		Start.Set("GUIMain/DebugOptionMenu/m_EnemyNoDamage", "true");
		Start.Set("GUIMain/DebugOptionMenu/m_AlwaysEffect", "true");
		Assert.True(GameCheat.Instance.m_EnemyNoDamage);
		Assert.True(GameCheat.Instance.m_AlwaysEffect);
		Start.Call("DebugOptionMenu.EdgeScroll", "false");

		Start.Boot();
		Assert.False(OverworldCamera.Instance.GetComponent<RtsCameraMouse>().AllowScreenEdgeMove);
		Assert.Empty(Start.Errors);
	}
}
