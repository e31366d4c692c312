using System;
using System.IO;
using System.Threading;
using FTKPlayer;
using Newtonsoft.Json.Linq;
using Xunit;

// Bug report: the form opened from the version text, composed and sent to the bug-report service (the local stand-in).
public class BugReportTests
{
	static readonly string s_Home = Path.Combine(Path.GetTempPath(), "ftk-bugreport-" + Guid.NewGuid().ToString("N"));

	public BugReportTests()
	{
		Environment.SetEnvironmentVariable("FTK_HOME", s_Home);
	}

	static bool FormShown() { return Start.Find("m_BugFormRoot").activeInHierarchy; }

	[Fact]
	public void ABugReportIsComposedAndArrivesAtTheService()
	{
		Start.Boot();
		Start.Click("FTKVersion");
		for (int i = 0; i < 100 && !FormShown(); i++) Start.Frames(1);
		Assert.True(FormShown());

		Start.Click("m_BugFormRoot/m_SendButton");
		Assert.Equal("Error", uiSystemDialog.Instance.m_BugFormStatus.text);
		Assert.True(FormShown());

		Start.Set("m_BugFormRoot/m_Email", "ada@example.com");
		Start.Set("m_BugFormRoot/m_Description", "The boat sank twice");
		Start.Click("m_BugFormRoot/m_SendButton");
		for (int i = 0; i < 500 && FormShown(); i++) { Start.Frames(1); Thread.Sleep(10); }
		Assert.False(FormShown());

		string[] reports = Directory.GetDirectories(DaltaRiaService.ReportsFolder);
		Assert.Single(reports);
		JObject report = JObject.Parse(File.ReadAllText(Path.Combine(reports[0], "report.json")));
		Assert.Equal("The boat sank twice", (string)report["m_Description"]);
		Assert.Equal("ada@example.com", (string)report["m_Email"]);
		Assert.Equal(FTKVersion.Instance.GetVersion() + ".0", (string)report["m_Version"]);
		Assert.True(File.Exists(Path.Combine(reports[0], "files", "screenshot.jpg")));
		Assert.True(File.Exists(Path.Combine(reports[0], "files", "player.db")));
		Assert.Empty(Start.Errors);
	}
}
