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

}
