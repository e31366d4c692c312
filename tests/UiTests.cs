using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Menus, HUD and input helpers: the rules their classes keep.
[Collection("Persistence")]
public class UiTests
{
	// Each test makes its own objects in a fresh world: a game left by another test would answer in their place.
	public UiTests()
	{
		UnityHost.Reset();
	}

	static T MakeInactive<T>(string _name, out GameObject _go) where T : Component
	{
		_go = new GameObject(_name);
		_go.SetActive(false);
		return _go.AddComponent<T>();
	}

	static T Child<T>(GameObject _parent, string _name) where T : Component
	{
		GameObject go = new GameObject(_name);
		go.transform.SetParent(_parent.transform, false);
		return go.AddComponent<T>();
	}

	class TipSource : IToolTipInfo
	{
		public bool m_Show = true;
		public string m_Tip = "Sword";
		public string m_More;
		public RectTransform m_Rect;
		public bool IsShowToolTip() { return m_Show; }
		public string GetToolTip() { return m_Tip; }
		public string GetMoreToolTip() { return m_More; }
		public RectTransform GetRectTransform() { return m_Rect; }
		public Vector2 GetToolTipOffset() { return new Vector2(1f, 2f); }
		public bool IsFollowHoriz() { return false; }
		public Sprite GetSprite() { return null; }
		public Sprite GetMouseSprite() { return null; }
		public bool IsFocus() { return true; }
		public uiPoiButton GetPoiButton() { return null; }
		public uiBattleButton GetBattleButton() { return null; }
	}

	[Fact]
	public void ToolTipShowsForThePointedThingAndClosesWhenItLeaves()
	{
		uiToolTipManager tm = MakeInactive<uiToolTipManager>("tooltips", out GameObject go);
		tm.m_ToolTipRoot = Child<RectTransform>(go, "root");
		tm.m_ToolTipText = Child<Text>(tm.m_ToolTipRoot.gameObject, "text");
		tm.m_MoreInfoRoot = Child<RectTransform>(tm.m_ToolTipRoot.gameObject, "more");
		tm.m_MoreInfoText = Child<Text>(tm.m_MoreInfoRoot.gameObject, "moreText");
		tm.m_FocusPrompt = Child<RectTransform>(tm.m_ToolTipRoot.gameObject, "focus");
		go.SetActive(true);
		Assert.False(tm.m_ToolTipRoot.gameObject.activeSelf);

		TipSource tip = new TipSource();
		tip.m_Rect = new GameObject("target").AddComponent<RectTransform>();
		tip.m_Rect.position = new Vector3(10f, 20f, 0f);
		tm.ClientOnPointerEnter(tip, null);
		Assert.True(tm.m_ToolTipRoot.gameObject.activeSelf);
		Assert.Equal("Sword", tm.m_ToolTipText.text);
		Assert.False(tm.m_MoreInfoRoot.gameObject.activeSelf);
		Assert.True(tm.m_FocusPrompt.gameObject.activeSelf);
		Assert.Equal(new Vector3(11f, 22f, 0f), tm.m_ToolTipRoot.position);
		Assert.Same(tip, tm.m_CurrentToolTip);

		tm.ClientOnPointerExit(new TipSource(), null);
		Assert.Same(tip, tm.m_CurrentToolTip);
		tm.ClientOnPointerExit(tip, null);
		Assert.Null(tm.m_CurrentToolTip);
		Assert.False(tm.m_ToolTipRoot.gameObject.activeSelf);

		tip.m_More = "Deals damage";
		tm.ShowControllerTooltip(tip);
		Assert.True(tm.m_MoreInfoRoot.gameObject.activeSelf);
		tip.m_Show = false;
		UnityHost.RunFrame();
		Assert.Null(tm.m_CurrentToolTip);

		TipSource hidden = new TipSource { m_Show = false };
		tm.ClientOnPointerEnter(hidden, null);
		Assert.Null(tm.m_CurrentToolTip);
		UnityEngine.Object.DestroyImmediate(go);
	}

	[Fact]
	public void GameOptionsAreKeptInPlayerPrefs()
	{
		PlayerPrefs.DeleteKey("LockCursor");
		PlayerPrefs.DeleteKey("IgnoreControllers");
		uiOptionsGame page = MakeInactive<uiOptionsGame>("gameOptions", out GameObject go);
		page.m_LockCursor = Child<Toggle>(go, "lock");
		page.m_IgnoreControllers = Child<Toggle>(go, "ignore");
		go.SetActive(true);
		Assert.False(page.m_LockCursor.isOn);

		page.m_LockCursor.isOn = true;
		page.m_IgnoreControllers.isOn = true;
		Assert.Equal(1, PlayerPrefs.GetInt("LockCursor"));
		Assert.Equal(1, PlayerPrefs.GetInt("IgnoreControllers"));
		page.m_IgnoreControllers.isOn = false;
		Assert.Equal(0, PlayerPrefs.GetInt("IgnoreControllers"));

		page.m_LockCursor.isOn = false;
		PlayerPrefs.SetInt("LockCursor", 1);
		page.LoadSetting();
		Assert.True(page.m_LockCursor.isOn);
		UnityEngine.Object.DestroyImmediate(go);
	}

	[Fact]
	public void PausingNestsAndGivesBackTheTimeScale()
	{
		uiOptionsMenu menu = new GameObject("options").AddComponent<uiOptionsMenu>();
		float before = Time.timeScale;
		Time.timeScale = 2f;
		Assert.False(menu.IsPaused);
		menu.PauseGame(true);
		menu.PauseGame(true);
		Assert.True(menu.IsPaused);
		Assert.Equal(0f, Time.timeScale);
		menu.PauseGame(false);
		Assert.True(menu.IsPaused);
		Assert.Equal(0f, Time.timeScale);
		menu.PauseGame(false);
		Assert.False(menu.IsPaused);
		Assert.Equal(2f, Time.timeScale);
		menu.PauseGame(false);
		Assert.False(menu.IsPaused);
		Assert.Equal(2f, Time.timeScale);
		Assert.Equal(1f, menu.InGameTimeScale);
		Time.timeScale = before;
		UnityEngine.Object.DestroyImmediate(menu.gameObject);
	}

	static FTKInput MakeInput()
	{
		FTKInput input = FTKInput.Instance;
		if (input)
		{
			return input;
		}
		input = MakeInactive<FTKInput>("input", out GameObject go);
		input.m_StandaloneInputModule = new GameObject("events").AddComponent<Rewired.Integration.UnityUI.RewiredStandaloneInputModule>();
		input.m_StandaloneInputModule.RewiredPlayerIds = new int[0];
		go.SetActive(true);
		input.m_SystemPlayer = Rewired.ReInput.players.GetSystemPlayer();
		input.m_InputMode = FTKInput.InputMode.SystemUI;
		return input;
	}

	static T Page<T>(GameObject _parent, string _name) where T : FTKInputFocus
	{
		GameObject go = new GameObject(_name);
		go.SetActive(false);
		go.transform.SetParent(_parent.transform, false);
		return go.AddComponent<T>();
	}

	[Fact]
	public void OptionsOpenOverTheScreenAndGiveItBackWhenClosed()
	{
		FTKInput input = MakeInput();
		uiScreen title = Page<uiScreen>(new GameObject("canvas"), "title");
		title.Show();
		Assert.Same(title, input.m_CurrentInputFocus);

		uiOptionsMenu menu = MakeInactive<uiOptionsMenu>("options", out GameObject go);
		menu.m_MainOptions = Page<uiScreen>(go, "main");
		menu.m_GameOptions = Page<uiOptionsGame>(go, "game");
		menu.m_GameOptions.m_LockCursor = Child<Toggle>(menu.m_GameOptions.gameObject, "lock");
		menu.m_GameOptions.m_IgnoreControllers = Child<Toggle>(menu.m_GameOptions.gameObject, "ignore");
		menu.m_AudioOptions = Page<uiOptionsAudio>(go, "audio");
		menu.m_DisplayOptions = Page<uiOptionsDisplay>(go, "display");
		menu.m_ControlOptions = Page<uiOptionsControl>(go, "control");
		menu.m_LanguageOptions = Page<LanguageScreen>(go, "language");
		menu.m_SaveAndQuitButton = Child<Button>(go, "saveQuit");
		menu.InitializeSingleton();
		Assert.Same(menu, uiOptionsMenu.Instance);

		menu.Show();
		Assert.True(menu.m_Showing);
		Assert.True(menu.m_MainOptions.gameObject.activeInHierarchy);
		Assert.False(menu.m_SaveAndQuitButton.gameObject.activeSelf);
		Assert.Same(menu.m_MainOptions, input.m_CurrentInputFocus);
		Assert.False(title.m_HasInputFocus);

		menu.OnGameOptions();
		Assert.True(menu.m_GameOptions.gameObject.activeInHierarchy);
		Assert.Same(menu.m_GameOptions, input.m_CurrentInputFocus);
		menu.m_GameOptions.m_Cancel();
		Assert.False(menu.m_GameOptions.gameObject.activeSelf);
		Assert.Same(menu.m_MainOptions, input.m_CurrentInputFocus);
		Assert.True(menu.m_Showing);

		menu.m_MainOptions.m_Cancel();
		Assert.False(menu.m_Showing);
		Assert.False(menu.m_MainOptions.gameObject.activeSelf);
		Assert.Same(title, input.m_CurrentInputFocus);
		Assert.True(title.m_HasInputFocus);

		input.Close(title);
		UnityEngine.Object.DestroyImmediate(go);
		UnityEngine.Object.DestroyImmediate(title.transform.parent.gameObject);
	}
	static void MakeContinueManager()
	{
		if (ContinueFSMManager.Instance == null)
		{
			GameObject cm = new GameObject("continue");
			cm.SetActive(false);
			cm.AddComponent<PhotonView>();
			cm.AddComponent<ContinueFSMManager>();
			cm.SetActive(true);
		}
	}

	static uiSystemDialog MakeDialog()
	{
		MakeContinueManager();
		uiSystemDialog dialog = MakeInactive<uiSystemDialog>("dialog", out GameObject go);
		dialog.m_DialogRoot = Child<RectTransform>(go, "dialogRoot");
		GameObject root = dialog.m_DialogRoot.gameObject;
		dialog.m_TitleText = Child<Text>(root, "title");
		dialog.m_MessageText = Child<Text>(root, "message");
		dialog.m_QuestionText = Child<Text>(root, "question");
		dialog.m_Button1 = Child<Button>(root, "button1");
		dialog.m_Button1Text = Child<Text>(dialog.m_Button1.gameObject, "text");
		dialog.m_Button2 = Child<Button>(root, "button2");
		dialog.m_Button2Text = Child<Text>(dialog.m_Button2.gameObject, "text");
		dialog.m_InputRoot = Child<RectTransform>(root, "inputRoot");
		dialog.m_InputField = Child<InputField>(dialog.m_InputRoot.gameObject, "input");
		dialog.m_BugFormRoot = Child<RectTransform>(go, "bugForm");
		dialog.InitializeSingleton();
		return dialog;
	}

	[Fact]
	public void DialogButtonsContinueAndGiveFocusBack()
	{
		FTKInput input = MakeInput();
		uiScreen screen = Page<uiScreen>(new GameObject("canvas"), "screen");
		screen.Show();
		uiSystemDialog dialog = MakeDialog();
		Assert.False(dialog.m_DialogRoot.gameObject.activeSelf);

		string answer = null;
		dialog.Show("Title", "Delete?", string.Empty, "Yes", "No",
			new ContinueFSM(() => answer = "yes", ContinueFSM.WaitClients.Self), new ContinueFSM(() => answer = "no", ContinueFSM.WaitClients.Self));
		Assert.True(dialog.m_DialogRoot.gameObject.activeInHierarchy);
		Assert.Same(dialog, input.m_CurrentInputFocus);
		Assert.Equal("Delete?", dialog.m_MessageText.text);
		Assert.False(dialog.m_QuestionText.gameObject.activeSelf);
		Assert.True(dialog.m_Button2.gameObject.activeSelf);
		dialog.m_Cancel();
		Assert.Equal("no", answer);
		Assert.False(dialog.m_DialogRoot.gameObject.activeSelf);
		Assert.Same(screen, input.m_CurrentInputFocus);

		dialog.Show("Note", "Out of range", "Try closer", "OK", new ContinueFSM(() => answer = "ok", ContinueFSM.WaitClients.Self));
		Assert.False(dialog.m_Button2.gameObject.activeSelf);
		Assert.Equal("Try closer", dialog.m_QuestionText.text);
		dialog.m_Cancel();
		Assert.Equal("ok", answer);

		dialog.ShowInput("Password", "This game needs a password", "abc", "OK", "Cancel", s => answer = s, null, null);
		Assert.True(dialog.m_InputRoot.gameObject.activeSelf);
		Assert.Equal("abc", dialog.m_InputField.text);
		dialog.m_InputField.text = "secret";
		dialog.OnButton1();
		Assert.Equal("secret", answer);
		Assert.Same(screen, input.m_CurrentInputFocus);

		input.Close(screen);
		UnityEngine.Object.DestroyImmediate(dialog.gameObject);
		UnityEngine.Object.DestroyImmediate(screen.transform.parent.gameObject);
	}
	static void MakeUI()
	{
		if (FTKUI.Instance)
		{
			return;
		}
		FTKUI ui = MakeInactive<FTKUI>("ftkui", out GameObject go);
		ui.m_BossEnemyNameGO = Child<Text>(go, "boss").gameObject;
		ui.m_MainCanvas = Child<RectTransform>(go, "main");
		ui.m_MainCanvas.gameObject.AddComponent<CanvasGroup>();
		ui.m_SystemCanvas = Child<RectTransform>(go, "system");
		go.SetActive(true);
	}

	static FTKHelp.FTKTutorialInputFocus Flasher(GameObject _parent, FTKHelp.FTKTutorial.Spacing _spacing)
	{
		FTKHelp.FTKTutorialInputFocus f = Page<FTKHelp.FTKTutorialInputFocus>(_parent, "flasher");
		f.m_Text = Child<Text>(f.gameObject, "text");
		f.m_Spacing = _spacing;
		return f;
	}

	static FTKHelp.FTKTutorial MakeTutorial()
	{
		FTKHelp.FTKTutorial tut = MakeInactive<FTKHelp.FTKTutorial>("tutorial", out GameObject go);
		tut.m_Blocker = Child<Image>(go, "blocker");
		FTKHelp.FTKTutorial.Type[] types = { FTKHelp.FTKTutorial.Type.MapMovement, FTKHelp.FTKTutorial.Type.SideQuests, FTKHelp.FTKTutorial.Type.EndTurn };
		FTKHelp.FTKTutorial.Spacing[] spacing = { FTKHelp.FTKTutorial.Spacing.None, FTKHelp.FTKTutorial.Spacing.TurnCount, FTKHelp.FTKTutorial.Spacing.TurnCount };
		for (int i = 0; i < types.Length; i++)
		{
			tut.m_Flashers.Add(new FTKHelp.FTKTutorial.Flasher { m_Type = types[i], m_Focus = Flasher(go, spacing[i]) });
		}
		tut.InitializeSingleton();
		go.SetActive(true);
		return tut;
	}

	[Fact]
	public void TutorialShowsEachFlasherOnceAndOneAtATime()
	{
		FTKInput input = MakeInput();
		MakeUI();
		MakeContinueManager();
		uiOptionsMenu menu = uiOptionsMenu.Instance ? uiOptionsMenu.Instance : new GameObject("options").AddComponent<uiOptionsMenu>();
		string file = System.IO.Path.Combine(uiStartGame.GetSavePath(), "tutorial.bin");
		if (System.IO.File.Exists(file)) System.IO.File.Delete(file);
		PlayerPrefs.SetInt(FTKHelp.FTKTutorial.PREF_SHOW_TUTORIAL, 1);

		FTKHelp.FTKTutorial tut = MakeTutorial();
		Assert.Same(tut, FTKHelp.FTKTutorial.Instance);
		Assert.True(tut.WillShowFlasher(FTKHelp.FTKTutorial.Type.MapMovement));
		Assert.False(tut.WillShowFlasher(FTKHelp.FTKTutorial.Type.Gun));

		tut.ShowTutorial(FTKHelp.FTKTutorial.Type.MapMovement, false, true);
		FTKHelp.FTKTutorialInputFocus first = tut.m_CurrentFlasher;
		Assert.NotNull(first);
		Assert.Equal(FTKHelp.FTKTutorial.Type.MapMovement, tut.m_CurrentFlasherType);
		Assert.Same(first, input.m_CurrentInputFocus);
		Assert.True(tut.m_Blocker.enabled);
		Assert.True(menu.IsPaused);

		Assert.False(tut.WillShowFlasher(FTKHelp.FTKTutorial.Type.SideQuests));
		tut.ShowTutorial(FTKHelp.FTKTutorial.Type.SideQuests, false, true);
		tut.ShowTutorial(FTKHelp.FTKTutorial.Type.EndTurn);
		bool resumed = false;
		tut.ResumeAfterNextFlasher(new ContinueFSM(() => resumed = true, ContinueFSM.WaitClients.Self));

		first.m_Cancel();
		Assert.False(first.gameObject.activeSelf);
		Assert.False(menu.IsPaused);
		UnityHost.RunFrame();
		Assert.True(resumed);
		Assert.Equal(FTKHelp.FTKTutorial.Type.SideQuests, tut.m_CurrentFlasherType);
		tut.CloseCurrentTutorial();
		UnityHost.RunFrame();
		Assert.Null(tut.m_CurrentFlasher);

		Assert.False(tut.WillShowFlasher(FTKHelp.FTKTutorial.Type.MapMovement));
		Assert.False(tut.WillShowFlasher(FTKHelp.FTKTutorial.Type.EndTurn));
		Assert.Contains("MapMovement", System.IO.File.ReadAllText(file));

		UnityEngine.Object.DestroyImmediate(tut.gameObject);
		FTKHelp.FTKTutorial again = MakeTutorial();
		Assert.False(again.WillShowFlasher(FTKHelp.FTKTutorial.Type.SideQuests));
		Assert.True(again.WillShowFlasher(FTKHelp.FTKTutorial.Type.EndTurn));
		again.SetShowTutorial(false);
		Assert.False(again.WillShowFlasher(FTKHelp.FTKTutorial.Type.EndTurn));
		again.SetShowTutorial(true);
		UnityEngine.Object.DestroyImmediate(again.gameObject);
	}
}
