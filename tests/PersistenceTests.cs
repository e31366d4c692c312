using System;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// PlayerPrefsElite, screenshots, and the web request runner against the local stand-in of the game's web service.
// (The statistics/achievements, platform and DaltaRiaApi tests join when their files enter the build.)
[Collection("Persistence")]
public class PersistenceTests
{
	static void RunFramesUntil(Func<bool> done)
	{
		for (int i = 0; i < 500 && !done(); i++)
		{
			UnityHost.RunFrame();
			System.Threading.Thread.Sleep(10);
		}
	}

	[Fact]
	public void PlayerPrefsEliteReadsBackOnlyWhatItWrote()
	{
		PlayerPrefsElite.SetInt("test_elite_int", 5);
		PlayerPrefsElite.SetString("test_elite_string", "Ada");
		Assert.Equal(5, PlayerPrefsElite.GetInt("test_elite_int"));
		Assert.Equal("Ada", PlayerPrefsElite.GetString("test_elite_string"));
		PlayerPrefs.SetInt("test_elite_int", 99);
		Assert.Equal(0, PlayerPrefsElite.GetInt("test_elite_int"));
		Assert.Equal(string.Empty, PlayerPrefsElite.GetString("test_elite_missing"));
	}

	[Fact]
	public void ScreenshotsAreWrittenNowOrWhenTheDelayedSaveIsAskedFor()
	{
		string dir = Path.Combine(Application.persistentDataPath, "test_shots");
		string delayed = Path.Combine(dir, "auto.jpg");
		if (File.Exists(delayed)) File.Delete(delayed);
		string called = null;
		FTKScreenshot.CaptureScreenshot(0.5f, FTKScreenshot.FILE_TYPE.JPG, delayed, 75, true, s => called = s);
		Assert.False(File.Exists(delayed));
		FTKScreenshot.DelaySaveNow();
		Assert.True(File.Exists(delayed));
		Assert.Equal(delayed, called);
		Texture2D tex = new Texture2D(1, 1);
		Assert.True(tex.LoadImage(File.ReadAllBytes(delayed)));
		Assert.Equal(Mathf.RoundToInt(Screen.width * 0.5f), tex.width);

		FTKScreenshot.CaptureScreenshot(1f, FTKScreenshot.FILE_TYPE.PNG, dir, "now");
		Assert.True(File.Exists(Path.Combine(dir, "now.png")));
		Assert.Equal(Convert.ToBase64String(File.ReadAllBytes(delayed)), FileSystemHelper.GetFileAsBase64(delayed));
	}

	[Fact]
	public void TheLocalServiceStoresReportsAndRefusesBadOnes()
	{
		string url = DaltaRiaService.Start();
		int before = Directory.Exists(DaltaRiaService.ReportsFolder) ? Directory.GetDirectories(DaltaRiaService.ReportsFolder).Length : 0;
		string answer = null;
		Exception error = null;
		string report = "{\"m_Description\":\"Test\",\"m_Version\":\"1.0\",\"m_Files\":{\"note.txt\":\"" + Convert.ToBase64String(new byte[] { 72, 105 }) + "\"}}";
		FTKWebRequest.Send("POST", url + "v1/bugreport", report, 20f, s => answer = s, e => error = e);
		RunFramesUntil(() => answer != null || error != null);
		Assert.Null(error);
		Assert.True((bool)JObject.Parse(answer)["success"]);
		string[] reports = Directory.GetDirectories(DaltaRiaService.ReportsFolder);
		Assert.Equal(before + 1, reports.Length);
		string stored = Path.Combine(DaltaRiaService.ReportsFolder, (string)JObject.Parse(answer)["id"]);
		Assert.Equal("Hi", File.ReadAllText(Path.Combine(stored, "files", "note.txt")));
		Assert.Equal("Test", (string)JObject.Parse(File.ReadAllText(Path.Combine(stored, "report.json")))["m_Description"]);

		answer = null;
		FTKWebRequest.Send("POST", url + "v1/bugreport", "{\"m_Description\":\"no version\"}", 20f, s => answer = s, e => error = e);
		RunFramesUntil(() => answer != null || error != null);
		Assert.Null(answer);
		FTKWebRequest.FTKWebRequestException x = Assert.IsType<FTKWebRequest.FTKWebRequestException>(error);
		Assert.Equal(400, x.m_StatusCode);
		Assert.Equal(url + "v1/bugreport", x.m_Endpoint);

		Directory.CreateDirectory(DaltaRiaService.Folder);
		File.WriteAllText(DaltaRiaService.WarningMessageFile, "Maintenance at noon");
		answer = null;
		error = null;
		FTKWebRequest.Send("GET", url + "v1/servermessage?region=eu", null, 20f, s => answer = s, e => error = e);
		RunFramesUntil(() => answer != null || error != null);
		File.Delete(DaltaRiaService.WarningMessageFile);
		Assert.Equal("Maintenance at noon", (string)JObject.Parse(answer)["message"]);
	}
}
