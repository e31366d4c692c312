using System.Collections.Generic;
using GridEditor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The location menu of a place: its entries are the place's methods, a failing check leaves one out,
// the place greys out the ones it refuses, and a click calls the method for the character.
[Collection("Persistence")]
public class LocationMenuTests
{
	public class TestPlace : MiniHexInfo
	{
		public List<string> m_Calls = new List<string>();

		public void OnVisit(CharacterOverworld _cow)
		{
			m_Calls.Add("OnVisit");
		}

		public void OnHidden(CharacterOverworld _cow)
		{
			m_Calls.Add("OnHidden");
		}

		public bool OnHiddenCheck(CharacterOverworld _cow, bool _isStartOfTurn)
		{
			return _isStartOfTurn;
		}

		public void OnLocked(CharacterOverworld _cow)
		{
			m_Calls.Add("OnLocked");
		}

		public bool CanLock(CharacterOverworld _cow, bool _isStartOfTurn)
		{
			return true;
		}

		public override void SetMenuEntryAppearance(CharacterOverworld _cow, bool _isStartOfTurn, uiLocationMenuEntry _entry, bool _isPeep)
		{
			if (_isPeep || _entry.m_MethodInfo.Name == "OnLocked")
			{
				_entry.DisableButton();
			}
		}
	}

	static uiLocationMenuDisplay MakeDisplay()
	{
		GameObject prefab = new GameObject("entry");
		prefab.SetActive(false);
		prefab.AddComponent<Button>();
		prefab.AddComponent<CanvasGroup>();
		GameObject label = new GameObject("label");
		label.transform.SetParent(prefab.transform, false);
		label.AddComponent<Text>();
		uiLocationMenuEntry entry = prefab.AddComponent<uiLocationMenuEntry>();

		GameObject go = new GameObject("display");
		go.SetActive(false);
		uiLocationMenuDisplay display = go.AddComponent<uiLocationMenuDisplay>();
		display.m_MenuPanel = new GameObject("panel").AddComponent<RectTransform>();
		display.m_EntryPrefab = entry;
		return display;
	}

	static TestPlace MakePlace()
	{
		GameObject go = new GameObject("place");
		go.AddComponent<PhotonView>();
		return go.AddComponent<TestPlace>();
	}

	static uiLocationMenu MakeMenu()
	{
		uiLocationMenu menu = new GameObject("menu").AddComponent<uiLocationMenu>();
		menu.m_Entries = new uiLocationMenu.Entry[]
		{
			new uiLocationMenu.Entry { m_Method = "OnVisit" },
			new uiLocationMenu.Entry { m_Method = "OnHidden" },
			new uiLocationMenu.Entry { m_Method = "OnLocked", m_CheckMethod = "CanLock" },
			new uiLocationMenu.Entry { m_Method = "OnNothingHere" }
		};
		return menu;
	}

	static List<uiLocationMenuEntry> Entries(uiLocationMenuDisplay _display)
	{
		List<uiLocationMenuEntry> list = new List<uiLocationMenuEntry>();
		foreach (uiLocationMenuEntry e in _display.m_MenuPanel.GetComponentsInChildren<uiLocationMenuEntry>())
		{
			if (e.gameObject.activeSelf)
			{
				list.Add(e);
			}
		}
		return list;
	}

	[Fact]
	public void EntriesFollowTheChecksAndClicksCallThePlace()
	{
		uiLocationMenuDisplay display = MakeDisplay();
		TestPlace place = MakePlace();
		uiLocationMenu menu = MakeMenu();

		menu.GenerateMenuEntries(display, place, null, false);
		List<uiLocationMenuEntry> entries = Entries(display);
		Assert.Equal(new[] { "OnVisit", "OnLocked" }, entries.ConvertAll(e => e.m_MethodInfo.Name));
		Assert.Equal("OnVisit", entries[0].m_Text0.text);
		Assert.False(entries[0].m_Disabled);
		Assert.True(entries[1].m_Disabled);

		foreach (uiLocationMenuEntry e in entries)
		{
			e.GetComponent<Button>().onClick.Invoke();
		}
		Assert.Equal(new[] { "OnVisit" }, place.m_Calls);

		menu.GenerateMenuEntries(display, place, null, true);
		entries = Entries(display);
		Assert.Equal(new[] { "OnVisit", "OnHidden", "OnLocked" }, entries.ConvertAll(e => e.m_MethodInfo.Name));
		entries[1].GetComponent<Button>().onClick.Invoke();
		Assert.Equal(new[] { "OnVisit", "OnHidden" }, place.m_Calls);
		Clear(display, place, menu);
	}

	[Fact]
	public void APeepShowsTheEntriesButRefusesThem()
	{
		uiLocationMenuDisplay display = MakeDisplay();
		TestPlace place = MakePlace();
		uiLocationMenu menu = MakeMenu();
		display.m_IsPeep = true;

		menu.GenerateMenuEntries(display, place, null, false);
		List<uiLocationMenuEntry> entries = Entries(display);
		Assert.Equal(2, entries.Count);
		Assert.All(entries, e => Assert.True(e.m_Disabled));
		entries[0].GetComponent<Button>().onClick.Invoke();
		Assert.Empty(place.m_Calls);
		Assert.False(entries[0].GetComponent<Button>().interactable);
		Assert.Equal(0.5f, entries[0].GetComponent<CanvasGroup>().alpha);
		Clear(display, place, menu);
	}

	static void Clear(uiLocationMenuDisplay _display, TestPlace _place, uiLocationMenu _menu)
	{
		Object.DestroyImmediate(_display.m_EntryPrefab.gameObject);
		Object.DestroyImmediate(_display.m_MenuPanel.gameObject);
		Object.DestroyImmediate(_display.gameObject);
		Object.DestroyImmediate(_place.gameObject);
		Object.DestroyImmediate(_menu.gameObject);
	}
}

// A mini-encounter: using it spends it unless it never is, one attempt a turn comes back with the turn,
// and coins thrown in the wishing well help its roll up to a cap.
[Collection("Persistence")]
public class MiniEncounterTests
{
	static T Make<T>(string _name) where T : Component
	{
		GameObject go = new GameObject(_name);
		go.AddComponent<PhotonView>();
		return go.AddComponent<T>();
	}

	// The rows go under the table manager in place (or a new one): other tests may hold the shared instances.
	static GameObject MakeTable(List<GameObject> _made, params FTK_miniEncounter[] _rows)
	{
		TableManager tables = TableManager.Instance;
		if (tables == null)
		{
			GameObject tm = new GameObject("TableManager");
			_made.Add(tm);
			tables = tm.AddComponent<TableManager>();
			tables.m_DatabasePrefabs = new List<GameObject>();
			tables.m_DictionaryPrefabs = new List<FTKDictionary>();
		}
		GameObject go = new GameObject("FTK_miniEncounterDB");
		go.SetActive(false);
		go.transform.SetParent(tables.transform, false);
		go.AddComponent<FTK_miniEncounterDB>().m_Array = _rows;
		go.SetActive(true);
		_made.Add(go);
		return go;
	}

	[Fact]
	public void UseSpendsItOncePerTurnAndCoinsHelpTheWell()
	{
		UnityHost.Reset();
		List<GameObject> made = new List<GameObject>();
		bool wasOffline = PhotonNetwork.offlineMode;
		PhotonNetwork.offlineMode = true;
		bool madeRoom = PhotonNetwork.room == null;
		if (madeRoom)
		{
			PhotonNetwork.CreateRoom("locations", null, null);
		}
		GameLogic gl = GameLogic.Instance;
		if (gl == null)
		{
			gl = Make<GameLogic>("GameLogic");
			made.Add(gl.gameObject);
		}
		MiniEncounterManager oldManager = gl.m_MiniEncounterManager;
		try
		{
			FTK_miniEncounter wellRow = new FTK_miniEncounter { m_ID = "WishingWell", m_SlotRoll = FTK_slotOutput.ID.wishingWell, m_OneAttemptPerTurn = true };
			FTK_miniEncounter denRow = new FTK_miniEncounter { m_ID = "GamblingDen", m_SlotRoll = FTK_slotOutput.ID.gamblingDen, m_NeverConsume = true };
			MakeTable(made, wellRow, denRow);
			MiniEncounterManager manager = Make<MiniEncounterManager>("MiniEncounterManager");
			made.Add(manager.gameObject);
			manager.m_BaseWellGain = 0.1f;
			manager.m_BaseWellChance = 0.25f;
			gl.m_MiniEncounterManager = manager;

			MiniEncounter well = Make<MiniEncounter>("well");
			made.Add(well.gameObject);
			well.m_Type = FTK_miniEncounter.ID.WishingWell;
			Assert.Equal(MiniHexInfo.MiniHexType.MiniEncounter, well.m_MiniHexType);
			Assert.Same(wellRow, well.GetDBEntry());

			well.UseMiniEncounterRPC(FTKPlayerID.Null, true, true, true);
			Assert.True(well.m_HasBeenConsumed);
			well.UpdateTurn(false);
			Assert.False(well.m_HasBeenConsumed);

			Assert.Equal(0f, well.GetSkillModifier(FTK_slotOutput.ID.wishingWell, null));
			well.UseMiniEncounterSecondaryRPC();
			well.UseMiniEncounterSecondaryRPC();
			Assert.Equal(0.2f, well.GetSkillModifier(FTK_slotOutput.ID.wishingWell, null), 4);
			Assert.Equal(0f, well.GetSkillModifier(FTK_slotOutput.ID.cave, null));
			well.UseMiniEncounterSecondaryRPC();
			Assert.Equal(0.25f, well.GetSkillModifier(FTK_slotOutput.ID.wishingWell, null), 4);

			MiniEncounter den = Make<MiniEncounter>("den");
			made.Add(den.gameObject);
			den.m_Type = FTK_miniEncounter.ID.GamblingDen;
			den.UseMiniEncounterRPC(FTKPlayerID.Null, true, true, true);
			Assert.False(den.m_HasBeenConsumed);
			Assert.Equal(0f, den.GetSkillModifier(FTK_slotOutput.ID.gamblingDen, null));
		}
		finally
		{
			gl.m_MiniEncounterManager = oldManager;
			if (madeRoom)
			{
				PhotonNetwork.LeaveRoom();
			}
			PhotonNetwork.offlineMode = wasOffline;
			foreach (GameObject go in made)
			{
				Object.DestroyImmediate(go);
			}
		}
	}
}
