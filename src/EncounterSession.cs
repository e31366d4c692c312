using System;
using System.Collections;
using System.Collections.Generic;
using GridEditor;
using UnityEngine;

/// <summary>
/// The client side of an encounter (every machine has one): it loads the diorama, places and keeps the
/// dummies, shows the attack timeline and the loot, and answers EncounterSessionMC, which decides.
/// </summary>
public class EncounterSession : FTKNetworkNonMC
{
	public struct AnimEntryID : IEquatable<AnimEntryID>
	{
		public FTKPlayerID m_PID;
		public int m_EntryID;

		public AnimEntryID(FTKPlayerID _pid, int _entryID)
		{
			m_PID = _pid;
			m_EntryID = _entryID;
		}

		public bool Equals(AnimEntryID _other)
		{
			return m_EntryID == _other.m_EntryID && m_PID == _other.m_PID;
		}

		public override bool Equals(object _obj)
		{
			return _obj is AnimEntryID && Equals((AnimEntryID)_obj);
		}

		public override int GetHashCode()
		{
			return m_EntryID * 397 ^ m_PID.GetHashCode();
		}
	}

	// Positions of one timeline entry at each step of an animation; below 0: not on the timeline.
	public class AnimEntry
	{
		public float[] m_Pos;
		public bool m_Stunned;
	}

	public class CombatLog
	{
		public class Entry
		{
			public float m_Time;
			public List<string> m_Events = new List<string>();
		}

		public List<Entry> m_Entries = new List<Entry>();

		public void Clear()
		{
			m_Entries.Clear();
		}

		public void CreateNewEntry()
		{
			Entry e = new Entry();
			e.m_Time = Time.time;
			m_Entries.Add(e);
		}

		public void AddEvent(string _event, bool _detail)
		{
			if (m_Entries.Count == 0)
				CreateNewEntry();
			m_Entries[m_Entries.Count - 1].m_Events.Add(_detail ? "  " + _event : _event);
		}

		public void PrintLogToOutput()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.AppendLine("[EncounterSession] combat log, " + m_Entries.Count + " turn(s)");
			for (int i = 0; i < m_Entries.Count; i++)
			{
				sb.AppendLine("Turn " + (i + 1) + " (" + m_Entries[i].m_Time.ToString("0.00") + ")");
				foreach (string s in m_Entries[i].m_Events)
					sb.AppendLine("  " + s);
			}
			Debug.Log(sb.ToString());
		}
	}

	private static EncounterSession gEncounterSession;

	public static EncounterSession Instance
	{
		get
		{
			if (gEncounterSession == null)
				gEncounterSession = FindObjectOfType<EncounterSession>();
			return gEncounterSession;
		}
	}

	public FTKInputFocus m_VoteInputFocus;

	[NonSerialized] public Dictionary<CharacterOverworld, FTKSelectable> m_VoteInputFocusFirstButtons = new Dictionary<CharacterOverworld, FTKSelectable>();

	[NonSerialized] public FTKRandom m_Random = new FTKRandom();

	[NonSerialized] public EncounterSessionMC.EncounterLocation m_EncounterLocation = EncounterSessionMC.EncounterLocation.Overworld;
	[NonSerialized] public MiniHexDungeon.EncounterType m_EncounterType = MiniHexDungeon.EncounterType.Enemy;
	[NonSerialized] public EncounterSessionMC.VoteType m_VoteType = EncounterSessionMC.VoteType.None;

	[NonSerialized] public FTKPlayerID[] m_Players = new FTKPlayerID[0];
	[NonSerialized] public FTKPlayerID m_CurrentPlayer = FTKPlayerID.Null;
	[NonSerialized] public HexLandID[] m_EncounterHexes = new HexLandID[0];
	[NonSerialized] public string[] m_EncounterObjects = new string[0];
	[NonSerialized] public MiniHexDungeon m_DungeonPOI;
	[NonSerialized] public MiniHexBoat m_Boat;
	[NonSerialized] public bool m_IsEnemyCamp;

	[NonSerialized] public Dictionary<FTKPlayerID, CharacterDummy> m_Dummies = new Dictionary<FTKPlayerID, CharacterDummy>();
	[NonSerialized] public Dictionary<FTKPlayerID, CharacterDummy> m_PlayerDummies = new Dictionary<FTKPlayerID, CharacterDummy>();
	[NonSerialized] public Dictionary<FTKPlayerID, EnemyDummy> m_EnemyDummies = new Dictionary<FTKPlayerID, EnemyDummy>();

	[NonSerialized] public bool m_IsInCombat;
	[NonSerialized] public bool m_IsTurnlessDungeon;
	[NonSerialized] public bool m_AlreadyInDiorama;
	[NonSerialized] public bool m_IsFirstEncounterAfterResume;
	[NonSerialized, ExplicitSync] public bool m_IsFakeEmptyGeneratedAlready;
	[NonSerialized, ExplicitSync] public bool m_PlayerJustDie;
	[NonSerialized] public bool m_SomeoneFledThisTurn;
	[NonSerialized] public bool m_HasEnemyAttacked;
	[NonSerialized] public bool m_CheerIfDie;

	[NonSerialized] public FTKPlayerID m_CurrentEnemy = FTKPlayerID.DefaultEnemy;
	[NonSerialized] public FTKPlayerID m_PreviousAttacker = FTKPlayerID.Null;
	[NonSerialized] public CharacterOverworld m_LastCowFocusRefund;
	[NonSerialized] public int m_CombatRoundCount;
	[NonSerialized] public int m_FlasherShownCounter;

	[NonSerialized] public string m_LootItem = string.Empty;
	[NonSerialized] public string m_LootTitle = string.Empty;
	[NonSerialized] public string m_LootMessage = string.Empty;

	[NonSerialized] public int m_TotalPartyArmor;
	[NonSerialized] public int m_TotalPartyResist;
	[NonSerialized] public float m_TotalPartyEvade;

	private string[] m_EnemyTypes = new string[0];
	private int m_EncounterContext = -1;
	private string m_PendingAck;
	private bool m_DioramaEntered;
	private bool m_JustFinishedKillVexor;
	private AudioManager.CombatLevel m_CombatMusicLevel = AudioManager.CombatLevel.Easy;
	private bool m_CombatMusicLevelSet;
	private readonly CombatLog m_Log = new CombatLog();

	public CombatLog EncounterSessionGameLog
	{
		get { return m_Log; }
	}

	protected override void Awake()
	{
		base.Awake();
		gEncounterSession = this;
		if (m_VoteInputFocus == null)
			m_VoteInputFocus = gameObject.AddComponent<FTKInputFocus>();
	}

	private void Acknowledge(string _ackID)
	{
		if (string.IsNullOrEmpty(_ackID))
			return;
		EncounterSessionMC.Instance.RPC("Acknowledge", _ackID, PhotonNetwork.player.ID);
	}

	#region Start and end of an encounter

	[PunRPC]
	public void StartEncounterSession(string _ackID, int _randomSeed, FTKPlayerID _thisPlayer, FTKPlayerID[] _players, string _diorama,
		EncounterSessionMC.EncounterLocation _location, HexLandID[] _hexLandIDs, string _dioramaExtra, MiniHexDungeon.EncounterType _encounterType,
		int _encounterContext, string[] _enemyTypes, string _lootTitle, string _lootMSG, HexLandID _boatHex)
	{
		GameLogic.DebugLog(FTKLog.LogGroup.Combat, "StartEncounterSession " + _encounterType + " at " + _location);

		m_Random = new FTKRandom(_randomSeed);
		m_Log.Clear();

		m_CurrentPlayer = _thisPlayer;
		m_Players = _players ?? new FTKPlayerID[0];
		m_EncounterLocation = _location;
		m_EncounterHexes = _hexLandIDs ?? new HexLandID[0];
		m_EncounterType = _encounterType;
		m_EncounterContext = _encounterContext;
		m_EnemyTypes = _encounterType == MiniHexDungeon.EncounterType.Enemy && _enemyTypes != null ? _enemyTypes : new string[0];
		m_EncounterObjects = _encounterType == MiniHexDungeon.EncounterType.Enemy || _enemyTypes == null ? new string[0] : _enemyTypes;
		m_LootTitle = _lootTitle ?? string.Empty;
		m_LootMessage = _lootMSG ?? string.Empty;
		m_LootItem = string.Empty;

		m_Boat = null;
		if (!HexLandID.IsNull(_boatHex) && _boatHex.GetHexLand())
			m_Boat = _boatHex.GetHexLand().m_POI as MiniHexBoat;

		m_DungeonPOI = null;
		m_IsEnemyCamp = false;
		HexLand hl = m_EncounterHexes.Length > 0 && !HexLandID.IsNull(m_EncounterHexes[0]) ? m_EncounterHexes[0].GetHexLand() : null;
		if (hl)
		{
			MiniHexInfo poi = hl.GetPOI();
			m_IsEnemyCamp = poi && poi.m_MiniHexType == MiniHexInfo.MiniHexType.EnemyCamp;
			if (_location == EncounterSessionMC.EncounterLocation.Dungeon)
				m_DungeonPOI = poi as MiniHexDungeon;
		}
		if (m_DungeonPOI && _encounterType == MiniHexDungeon.EncounterType.DungeonMiniEncounter && m_EncounterObjects.Length > 0)
			m_DungeonPOI.m_CurrentDungeonMiniEncounter = FTK_dungeonMiniEncounter.GetEnum(m_EncounterObjects[0]);

		m_PreviousAttacker = FTKPlayerID.Null;
		m_CurrentEnemy = FTKPlayerID.DefaultEnemy;
		m_CombatRoundCount = 0;
		m_HasEnemyAttacked = false;
		m_SomeoneFledThisTurn = false;
		m_PlayerJustDie = false;
		m_JustFinishedKillVexor = false;
		if (!m_CombatMusicLevelSet)
			m_CombatMusicLevel = AudioManager.CombatLevel.Easy;

		m_IsInCombat = _encounterType == MiniHexDungeon.EncounterType.Enemy;
		m_AlreadyInDiorama = string.IsNullOrEmpty(_diorama) && FTKHub.Instance.m_ActiveDiorama && FTKHub.Instance.m_ActiveDiorama.gameObject.activeSelf;

		SetLootWindowTitle();

		m_PendingAck = _ackID;
		if (_location == EncounterSessionMC.EncounterLocation.Dungeon)
		{
			StartCoroutine(DungeonRoomSequence(_diorama));
		}
		else
		{
			StartCoroutine(EnterEncounterSequence(_diorama, _dioramaExtra));
		}
	}

	private IEnumerator EnterEncounterSequence(string _diorama, string _dioramaExtra)
	{
		bool needsDiorama = m_EncounterType == MiniHexDungeon.EncounterType.Enemy || !string.IsNullOrEmpty(_diorama);
		if (needsDiorama)
		{
			if (!m_AlreadyInDiorama && !string.IsNullOrEmpty(_diorama))
			{
				EnterDiorama(_diorama, _dioramaExtra);
			}
			else if (FTKHub.Instance.m_ActiveDiorama)
			{
				FTKHub.Instance.m_ActiveDiorama.InitForCombat(GetStartPlayerCount(), GetStartEnemyCount());
				FTKHub.Instance.m_ActiveDiorama.ResetTargetQueue();
			}

			if (FTKHub.Instance.m_ActiveDiorama)
			{
				InitPlayerDummyForCombat();
				if (m_EncounterType == MiniHexDungeon.EncounterType.Enemy)
				{
					InitEnemyDummyForCombat(m_EnemyTypes);
					AudioManager.Instance.StartCombatMusic();
				}
			}
		}

		TallyPartyBuffs();
		yield return null;

		string ack = m_PendingAck;
		m_PendingAck = null;
		Acknowledge(ack);
	}

	private void EnterDiorama(string _diorama, string _dioramaExtra)
	{
		DioramaManager dm = DioramaManager.Instance;
		if (!dm.m_DioramaTable.ContainsKey(_diorama))
		{
			Debug.LogError("EncounterSession: no diorama '" + _diorama + "'");
			return;
		}

		if (FTKHub.Instance.m_ActiveDiorama && FTKHub.Instance.m_ActiveDiorama != dm.m_DioramaTable[_diorama])
			FTKHub.Instance.TurnOffDioramaObjects();

		dm.m_LoadDioramaName = _diorama;
		dm.m_DioramaExtras = _dioramaExtra ?? string.Empty;
		if (OverworldCamera.Instance)
			OverworldCamera.Instance.EnterCombat();
		dm.LoadDiorama();
		m_DioramaEntered = true;

		if (m_EncounterLocation == EncounterSessionMC.EncounterLocation.Cellar)
		{
			if (OverlayCamera.Instance && FTKHub.Instance.m_ActiveDiorama.GetComponent<DioramaIndoor>())
				OverlayCamera.Instance.StartFadeIn();
		}
		else if (OverlayCamera.Instance)
		{
			OverlayCamera.Instance.ApplyStartPosition();
		}
	}

	// A room of a dungeon: the dungeon scroller brings the party from the current section to the next,
	// sets up the room's encounter and places the dummies; DungeonScrollComplete then answers the master.
	private IEnumerator DungeonRoomSequence(string _diorama)
	{
		DungeonScroller ds = GameLogic.Instance.m_DungeonScroller;
		ds.m_CurrentPlayer = m_CurrentPlayer;
		ds.m_EncounterType = m_EncounterType;
		ds.m_EncounterContext = m_EncounterContext;

		if (!m_AlreadyInDiorama && !string.IsNullOrEmpty(_diorama))
		{
			DioramaDungeon first = null;
			Diorama d;
			if (DioramaManager.Instance.m_DioramaTable.TryGetValue(_diorama, out d))
				first = d as DioramaDungeon;
			if (first == null)
			{
				Debug.LogError("EncounterSession: no dungeon diorama '" + _diorama + "'");
				string ack = m_PendingAck;
				m_PendingAck = null;
				Acknowledge(ack);
				yield break;
			}

			if (FTKHub.Instance.m_ActiveDiorama && FTKHub.Instance.m_ActiveDiorama.gameObject.activeSelf)
				FTKHub.Instance.TurnOffDioramaObjects();

			ds.m_SectionCurrent = first;
			first.gameObject.SetActive(true);
			ds.m_FadeIn = true;
			ds.m_PlayStartCameraCut = false;
			if (OverworldCamera.Instance)
				OverworldCamera.Instance.EnterCombat();
			ds.EnableFog();
			m_DioramaEntered = true;
		}
		else
		{
			ds.m_PlayStartCameraCut = true;
		}

		ds.PrepareScroll();
		ds.StartScrolling();

		float start = Time.time;
		while (Time.time < start + Mathf.Max(ds.m_ScrollTime, ds.m_StairFadeTime))
			yield return null;
		yield return null;

		ds.ScrollComplete();
		yield return null;
		while (CameraCutManager.IsCameraCutRunning)
			yield return null;

		ds.FinishScrolling();
		TallyPartyBuffs();
		ds.TransitionComplete();
	}

	public void DungeonScrollComplete()
	{
		string ack = m_PendingAck;
		m_PendingAck = null;
		Acknowledge(ack);
	}

	// A battle that begins inside an encounter already on screen (a mimic, a dungeon mini-encounter).
	[PunRPC]
	public void StartEncounterRevealBattle(string _ackID, FTKPlayerID _thisPlayer, FTKPlayerID[] _players, string[] _enemyIDs,
		EncounterSessionMC.EncounterLocation _location, HexLandID _hexLandID, int _encounterContext)
	{
		m_CurrentPlayer = _thisPlayer;
		if (_players != null)
			m_Players = _players;
		m_EncounterLocation = _location;
		if (!HexLandID.IsNull(_hexLandID))
			m_EncounterHexes = new HexLandID[] { _hexLandID };
		m_EncounterContext = _encounterContext;
		m_EncounterType = MiniHexDungeon.EncounterType.Enemy;
		m_EnemyTypes = _enemyIDs ?? new string[0];
		m_EncounterObjects = new string[0];
		m_IsInCombat = true;
		m_VoteType = EncounterSessionMC.VoteType.None;

		Diorama dio = FTKHub.Instance.m_ActiveDiorama;
		if (dio)
		{
			dio.InitForCombat(GetStartPlayerCount(), GetStartEnemyCount());
			dio.ResetTargetQueue();
		}

		foreach (CharacterOverworld cow in GetActiveSessionCows())
		{
			cow.m_UIPlayMainHud.m_LootCollectionButtons.Hide();
		}

		InitEnemyDummyForCombat(m_EnemyTypes);
		AudioManager.Instance.StartCombatMusic();
		TallyPartyBuffs();

		Acknowledge(_ackID);
	}

	[PunRPC]
	public void StartEndCombatSequence(string _ackID, bool _partyDefeated, float _waitTime)
	{
		StartCoroutine(EndCombatSequence(_ackID, _partyDefeated, _waitTime));
	}

	private IEnumerator EndCombatSequence(string _ackID, bool _partyDefeated, float _waitTime)
	{
		if (_partyDefeated)
			AudioManager.Instance.CombatEnemyVictory();

		float end = Time.time + _waitTime;
		while (Time.time < end)
			yield return null;

		bool keepDiorama = EncounterSessionMC.Instance.m_DoKeepDiorama;

		if (uiActiveTime.Instance)
			uiActiveTime.Instance.Hide();
		if (uiEnemyHUD.Instance)
			uiEnemyHUD.Instance.TurnOffEachEnemyHuds();
		foreach (CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds)
		{
			if (cow.m_UIPlayMainHud && cow.m_UIPlayMainHud.m_LootCollectionButtons)
				cow.m_UIPlayMainHud.m_LootCollectionButtons.Hide();
		}

		if (FTKHub.Instance.m_ActiveDiorama)
		{
			if (keepDiorama)
			{
				FTKHub.Instance.CleanupDioramaObjects(false);
			}
			else if (m_DioramaEntered)
			{
				if (m_EncounterLocation == EncounterSessionMC.EncounterLocation.Dungeon && GameLogic.Instance.m_DungeonScroller)
					GameLogic.Instance.m_DungeonScroller.DungeonExit();
				FTKHub.Instance.TurnOffDioramaObjects();
				if (OverworldCamera.Instance)
					OverworldCamera.Instance.EnterNormal(false);
				m_DioramaEntered = false;
			}
		}

		foreach (CharacterDummy pd in m_PlayerDummies.Values)
			pd.m_IsAttacking = false;
		foreach (EnemyDummy ed in m_EnemyDummies.Values)
			m_Dummies.Remove(ed.FID);
		m_EnemyDummies.Clear();
		if (!keepDiorama)
		{
			m_PlayerDummies.Clear();
			m_Dummies.Clear();
		}

		m_IsInCombat = false;
		m_CombatMusicLevelSet = false;
		m_AlreadyInDiorama = keepDiorama;
		m_VoteType = EncounterSessionMC.VoteType.None;
		m_LootItem = string.Empty;
		TallyPartyBuffs();

		Acknowledge(_ackID);
	}

	#endregion

	#region Dummies

	public int GetStartPlayerCount()
	{
		int count = 0;
		foreach (FTKPlayerID pid in m_Players)
		{
			CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(pid);
			if (cow && !cow.m_WaitForRespawn)
				count++;
		}
		return Mathf.Max(count, 1);
	}

	public int GetStartEnemyCount()
	{
		return m_EnemyTypes.Length;
	}

	public void InitPlayerDummyForCombat()
	{
		foreach (FTKPlayerID pid in m_PlayerDummies.Keys)
			m_Dummies.Remove(pid);
		m_PlayerDummies.Clear();

		foreach (FTKPlayerID pid in m_Players)
		{
			CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(pid);
			if (!cow || cow.m_WaitForRespawn || !cow.m_CurrentDummy)
				continue;

			CharacterDummy dummy = cow.m_CurrentDummy;
			dummy.gameObject.SetActive(true);
			bool canFlee = m_EncounterType == MiniHexDungeon.EncounterType.Enemy && cow.CanFlee();
			dummy.InitDummyForCombat(canFlee, m_EncounterLocation != EncounterSessionMC.EncounterLocation.Diorama);
			m_PlayerDummies[pid] = dummy;
			m_Dummies[pid] = dummy;
		}
	}

	public void InitEnemyDummyForCombat(string[] _enemyTypes)
	{
		foreach (FTKPlayerID pid in m_EnemyDummies.Keys)
			m_Dummies.Remove(pid);
		m_EnemyDummies.Clear();

		if (_enemyTypes == null || _enemyTypes.Length == 0)
			return;

		m_EnemyTypes = _enemyTypes;
		List<EnemyDummy> free = new List<EnemyDummy>();
		foreach (GameObject go in FTKHub.Instance.m_Dummies)
		{
			EnemyDummy ed = go ? go.GetComponent<EnemyDummy>() : null;
			if (ed)
				free.Add(ed);
		}

		for (int i = 0; i < _enemyTypes.Length; i++)
		{
			if (i >= free.Count)
			{
				Debug.LogError("EncounterSession: not enough enemy dummies for " + _enemyTypes.Length + " enemies");
				break;
			}

			EnemyDummy ed = free[i];
			FTKPlayerID fid = new FTKPlayerID(i, -1);
			ed.gameObject.SetActive(true);
			ed.PreInit(fid, _enemyTypes[i]);
			ed.InitEnemyDummyForCombat(m_EncounterLocation != EncounterSessionMC.EncounterLocation.Diorama);
			m_EnemyDummies[fid] = ed;
			m_Dummies[fid] = ed;
		}

		m_CurrentEnemy = FTKPlayerID.DefaultEnemy;
	}

	public CharacterDummy GetDummyByFID(FTKPlayerID _fid)
	{
		CharacterDummy d;
		if (m_Dummies.TryGetValue(_fid, out d))
			return d;
		if (_fid.IsPlayer())
		{
			CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(_fid);
			if (cow)
				return cow.m_CurrentDummy;
		}
		return null;
	}

	public CharacterDummy GetPlayerDummyByDioramaTargetIndex(int _index)
	{
		foreach (CharacterDummy d in m_PlayerDummies.Values)
		{
			if (d.m_DioramaTargetIndex == _index)
				return d;
		}
		return null;
	}

	public EnemyDummy GetEnemyDummyByDioramaTargetIndex(int _index)
	{
		foreach (EnemyDummy d in m_EnemyDummies.Values)
		{
			if (d.m_DioramaTargetIndex == _index)
				return d;
		}
		return null;
	}

	private static bool IsFighting(EnemyDummy _ed)
	{
		return _ed && _ed.m_IsAlive && !_ed.m_DidFlee && _ed.m_CurrentHealth > 0;
	}

	private static bool IsFighting(CharacterDummy _d)
	{
		if (_d is EnemyDummy)
			return IsFighting((EnemyDummy)_d);
		return _d && _d.m_IsAlive && !_d.m_DidFlee && _d.m_CharacterOverworld && !_d.m_CharacterOverworld.m_WaitForRespawn
			&& _d.m_CharacterOverworld.m_CharacterStats.m_IsInCombat;
	}

	public List<EnemyDummy> GetAliveCombatEnemies()
	{
		List<EnemyDummy> l = new List<EnemyDummy>();
		foreach (EnemyDummy ed in m_EnemyDummies.Values)
		{
			if (IsFighting(ed))
				l.Add(ed);
		}
		return l;
	}

	public EnemyDummy GetCurrentEnemy()
	{
		EnemyDummy ed;
		if (m_EnemyDummies.TryGetValue(m_CurrentEnemy, out ed) && IsFighting(ed))
			return ed;

		List<EnemyDummy> alive = GetAliveCombatEnemies();
		if (alive.Count == 0)
			return m_EnemyDummies.TryGetValue(m_CurrentEnemy, out ed) ? ed : null;

		// The centre one first, then the others in diorama order.
		alive.Sort((a, b) => a.m_DioramaTargetIndex.CompareTo(b.m_DioramaTargetIndex));
		m_CurrentEnemy = alive[0].FID;
		return alive[0];
	}

	public EnemyDummy GetRandomEnemyTarget()
	{
		List<EnemyDummy> alive = GetAliveCombatEnemies();
		if (alive.Count == 0)
			return GetCurrentEnemy();
		return alive[UnityEngine.Random.Range(0, alive.Count)];
	}

	public List<CharacterDummy> GetOtherCombatPlayerMembers(CharacterDummy _dummy)
	{
		List<CharacterDummy> l = new List<CharacterDummy>();
		foreach (CharacterDummy d in m_PlayerDummies.Values)
		{
			if (d != _dummy && IsFighting(d))
				l.Add(d);
		}
		return l;
	}

	public List<CharacterDummy> GetOtherCombatEnemyMembers(EnemyDummy _dummy)
	{
		List<CharacterDummy> l = new List<CharacterDummy>();
		foreach (EnemyDummy d in m_EnemyDummies.Values)
		{
			if (d != _dummy && IsFighting(d))
				l.Add(d);
		}
		return l;
	}

	// The dummies hit besides _victim by an attack of _targetType.
	public List<CharacterDummy> GetAoeTargets(CharacterDummy _victim, CharacterDummy.TargetType _targetType, List<CharacterDummy> _exclude)
	{
		List<CharacterDummy> l = new List<CharacterDummy>();
		if (_victim == null)
			return l;

		switch (_targetType)
		{
			case CharacterDummy.TargetType.Splash:
				{
					CharacterDummy left = _victim.GetLeftDummy();
					CharacterDummy right = _victim.GetRightDummy();
					if (left && IsFighting(left))
						l.Add(left);
					if (right && IsFighting(right))
						l.Add(right);
				}
				break;
			case CharacterDummy.TargetType.Aoe:
			case CharacterDummy.TargetType.OthersFriendly:
				if (_victim is EnemyDummy)
					l.AddRange(GetOtherCombatEnemyMembers((EnemyDummy)_victim));
				else
					l.AddRange(GetOtherCombatPlayerMembers(_victim));
				break;
		}

		if (_exclude != null)
			l.RemoveAll(d => _exclude.Contains(d));
		return l;
	}

	public CharacterOverworld GetPlayerTargetByTendency(CharacterStats.EnemyTendency _tendency)
	{
		List<CharacterOverworld> cows = new List<CharacterOverworld>();
		foreach (CharacterDummy d in m_PlayerDummies.Values)
		{
			if (IsFighting(d))
				cows.Add(d.m_CharacterOverworld);
		}
		if (cows.Count == 0)
			return GameLogic.Instance.GetCurrentCOW();

		switch (_tendency)
		{
			case CharacterStats.EnemyTendency.AttackHasSanctum:
			case CharacterStats.EnemyTendency.AttackHasNoSanctum:
				{
					bool want = _tendency == CharacterStats.EnemyTendency.AttackHasSanctum;
					List<CharacterOverworld> match = cows.FindAll(c => (c.m_CharacterStats.m_MySanctumID != FTK_sanctumStats.ID.None) == want);
					return match.Count > 0 ? match[UnityEngine.Random.Range(0, match.Count)] : cows[UnityEngine.Random.Range(0, cows.Count)];
				}
		}

		CharacterOverworld best = cows[0];
		float bestValue = TendencyValue(best, _tendency);
		for (int i = 1; i < cows.Count; i++)
		{
			float v = TendencyValue(cows[i], _tendency);
			if (v > bestValue)
			{
				best = cows[i];
				bestValue = v;
			}
		}
		return best;
	}

	// Larger is the preferred target.
	private static float TendencyValue(CharacterOverworld _cow, CharacterStats.EnemyTendency _tendency)
	{
		CharacterStats s = _cow.m_CharacterStats;
		switch (_tendency)
		{
			case CharacterStats.EnemyTendency.AttackLeastHealth: return -s.m_HealthCurrent;
			case CharacterStats.EnemyTendency.AttackMostHealth: return s.m_HealthCurrent;
			case CharacterStats.EnemyTendency.AttackLeastResist: return -s.DefenseMagic;
			case CharacterStats.EnemyTendency.AttackMostResist: return s.DefenseMagic;
			case CharacterStats.EnemyTendency.AttackLeastArmor: return -s.DefensePhysical;
			case CharacterStats.EnemyTendency.AttackMostArmor: return s.DefensePhysical;
			case CharacterStats.EnemyTendency.AttackLeastEvade: return -s.EvadeRating;
			case CharacterStats.EnemyTendency.AttackMostEvade: return s.EvadeRating;
			case CharacterStats.EnemyTendency.AttackSlowest: return -s.Quickness;
			case CharacterStats.EnemyTendency.AttackFastest: return s.Quickness;
			case CharacterStats.EnemyTendency.AttackMostFocus: return s.m_FocusPoints;
			case CharacterStats.EnemyTendency.AttackMostGold: return s.m_Gold;
			case CharacterStats.EnemyTendency.AttackMostDamage: return s.GetWeaponMaxDamage(null);
			case CharacterStats.EnemyTendency.AttackLeastDamage: return -s.GetWeaponMaxDamage(null);
		}
		return 0f;
	}

	public bool AnyPlayersTaunting()
	{
		foreach (CharacterDummy d in m_PlayerDummies.Values)
		{
			if (IsFighting(d) && d.Taunting)
				return true;
		}
		return false;
	}

	public bool HasOtherCombatPlayers(CharacterOverworld _cow)
	{
		return GetOtherCombatPlayerMembers(_cow.m_CurrentDummy).Count > 0;
	}

	public bool HasOtherCombatDeadPlayers(CharacterOverworld _cow)
	{
		foreach (FTKPlayerID pid in m_Players)
		{
			CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(pid);
			if (cow && cow != _cow && cow.m_WaitForRespawn)
				return true;
		}
		return false;
	}

	public List<CharacterOverworld> GetActiveSessionCows()
	{
		List<CharacterOverworld> l = new List<CharacterOverworld>();
		foreach (FTKPlayerID pid in m_Players)
		{
			CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(pid);
			if (cow && !cow.m_WaitForRespawn)
				l.Add(cow);
		}
		return l;
	}

	public bool IsAllHealthBelow(float _fraction)
	{
		bool any = false;
		foreach (CharacterDummy d in m_PlayerDummies.Values)
		{
			if (!IsFighting(d))
				continue;
			any = true;
			CharacterStats s = d.m_CharacterOverworld.m_CharacterStats;
			if ((float)s.m_HealthCurrent / Mathf.Max(1, s.MaxHealth) >= _fraction)
				return false;
		}
		return any;
	}

	public bool IsAnyPlayerHealthBelow(float _fraction)
	{
		foreach (CharacterDummy d in m_PlayerDummies.Values)
		{
			if (!IsFighting(d))
				continue;
			CharacterStats s = d.m_CharacterOverworld.m_CharacterStats;
			if ((float)s.m_HealthCurrent / Mathf.Max(1, s.MaxHealth) < _fraction)
				return true;
		}
		return false;
	}

	public bool AnyEnemyHasArmor()
	{
		foreach (EnemyDummy ed in GetAliveCombatEnemies())
		{
			if (ed.GetArmor() > 0)
				return true;
		}
		return false;
	}

	public bool AnyEnemyHasResist()
	{
		foreach (EnemyDummy ed in GetAliveCombatEnemies())
		{
			if (ed.GetResist() > 0)
				return true;
		}
		return false;
	}

	public bool AnyEnemyHasTutorialImmmunities()
	{
		foreach (EnemyDummy ed in GetAliveCombatEnemies())
		{
			if (ed.m_EnemyCombat.HasTutorialImmunities())
				return true;
		}
		return false;
	}

	public void UpdateEnemyHealth(FTKPlayerID _fid, int _health)
	{
		EnemyDummy ed;
		if (!m_EnemyDummies.TryGetValue(_fid, out ed))
			return;

		ed.m_CurrentHealth = Mathf.Max(0, _health);
		if (uiEnemyHUD.Instance && uiEnemyHUD.Instance.m_EnemyHudDictionary.ContainsKey(ed))
			uiEnemyHUD.Instance.SetEnemyHealth(ed, ed.m_CurrentHealth, ed.m_EnemyCombat.GetHealthTotal());
	}

	[PunRPC]
	public void UpdateEnemyHealthRPC(FTKPlayerID _fid, int _health)
	{
		UpdateEnemyHealth(_fid, _health);
	}

	// An enemy left the fight (fled): it is no longer a target.
	public void SetEnemyDummyDead(FTKPlayerID _fid)
	{
		EnemyDummy ed;
		if (!m_EnemyDummies.TryGetValue(_fid, out ed))
			return;

		ed.m_IsAlive = false;
		ed.SetMarkersOffRPC();
		if (uiEnemyHUD.Instance && uiEnemyHUD.Instance.m_EnemyHudDictionary.ContainsKey(ed))
			uiEnemyHUD.Instance.m_EnemyHudDictionary[ed].gameObject.SetActive(false);
		if (m_CurrentEnemy == _fid)
			GetCurrentEnemy();
	}

	public void LookAtAllPlayerDummies(Transform _target)
	{
		if (_target == null)
			return;
		foreach (CharacterDummy d in m_PlayerDummies.Values)
		{
			Vector3 p = _target.position;
			p.y = d.transform.position.y;
			d.transform.LookAt(p);
		}
	}

	public void CheckCheerIfDie(CharacterDummy _killer, bool _victimIsPlayer)
	{
		if (!m_CheerIfDie)
			return;

		List<CharacterDummy> cheer = new List<CharacterDummy>();
		if (_victimIsPlayer)
		{
			foreach (EnemyDummy ed in GetAliveCombatEnemies())
				cheer.Add(ed);
		}
		else
		{
			foreach (CharacterDummy d in m_PlayerDummies.Values)
			{
				if (IsFighting(d))
					cheer.Add(d);
			}
		}

		foreach (CharacterDummy d in cheer)
		{
			if (d != _killer && d.m_EventListener)
				d.CombatTauntAnim();
		}
	}

	#endregion

	#region Markers

	public void SetAllDefendMarkers(FTKPlayerID _victim, CharacterDummy.TargetType _targetType, bool _broadcast)
	{
		CharacterDummy victim = GetDummyByFID(_victim);
		if (victim == null)
			return;

		switch (_targetType)
		{
			case CharacterDummy.TargetType.Splash:
				SetDefendMarker(victim, CharacterDummy.DefendMarkerType.SplashCentre, _broadcast);
				CharacterDummy left = victim.GetLeftDummy();
				CharacterDummy right = victim.GetRightDummy();
				if (left && IsFighting(left))
					SetDefendMarker(left, CharacterDummy.DefendMarkerType.SplashLeft, _broadcast);
				if (right && IsFighting(right))
					SetDefendMarker(right, CharacterDummy.DefendMarkerType.SplashRight, _broadcast);
				break;
			case CharacterDummy.TargetType.Aoe:
				SetDefendMarker(victim, CharacterDummy.DefendMarkerType.AOE, _broadcast);
				foreach (CharacterDummy d in GetAoeTargets(victim, _targetType, null))
					SetDefendMarker(d, CharacterDummy.DefendMarkerType.AOE, _broadcast);
				break;
			case CharacterDummy.TargetType.OthersFriendly:
				foreach (CharacterDummy d in GetAoeTargets(victim, _targetType, null))
					SetDefendMarker(d, CharacterDummy.DefendMarkerType.AOE, _broadcast);
				break;
			default:
				SetDefendMarker(victim, CharacterDummy.DefendMarkerType.Normal, _broadcast);
				break;
		}
	}

	private static void SetDefendMarker(CharacterDummy _d, CharacterDummy.DefendMarkerType _type, bool _broadcast)
	{
		if (_broadcast)
			_d.SetDefendMarker(_type);
		else
			_d.SetDefendMarkerRPC(_type);
	}

	public void TurnOffAllPlayerMarkers()
	{
		foreach (CharacterDummy d in m_PlayerDummies.Values)
			d.SetMarkersOffRPC();
	}

	public void TurnOffAllEnemyMarkers()
	{
		foreach (EnemyDummy d in m_EnemyDummies.Values)
			d.SetMarkersOffRPC();
	}

	public void TurnOffAllMarkers()
	{
		TurnOffAllPlayerMarkers();
		TurnOffAllEnemyMarkers();
	}

	#endregion

	#region Attack timeline

	[PunRPC]
	public void InitAttackTimeline(EncounterSessionMC.FightOrderEntry[] _fightOrder, ExitGames.Client.Photon.Hashtable _timeToAttack, ContinueFSM _cfsm)
	{
		if (_timeToAttack != null)
		{
			foreach (object key in _timeToAttack.Keys)
			{
				if (!(key is FTKPlayerID))
					continue;
				CharacterDummy d = GetDummyByFID((FTKPlayerID)key);
				if (d)
					d.m_TimeToAttack = Convert.ToSingle(_timeToAttack[key]);
			}
		}

		m_CombatRoundCount = 0;
		Dictionary<AnimEntryID, AnimEntry> anim = new Dictionary<AnimEntryID, AnimEntry>();
		float spacing = VisualParams.Instance.m_CombatTimelineSpacing;
		for (int i = 0; i < _fightOrder.Length; i++)
			anim[new AnimEntryID(_fightOrder[i].m_Pid, _fightOrder[i].m_EntryID)] = MakeAnimEntry(_fightOrder[i].m_Pid, i * spacing, i * spacing);

		if (uiActiveTime.Instance && _fightOrder.Length > 0)
			uiActiveTime.Instance.InitTimeline(anim, _fightOrder[0].m_Pid, _cfsm);
		else if (_cfsm != null)
			_cfsm.Continue();
	}

	private AnimEntry MakeAnimEntry(FTKPlayerID _pid, params float[] _pos)
	{
		AnimEntry e = new AnimEntry();
		e.m_Pos = _pos;
		CharacterDummy d = GetDummyByFID(_pid);
		e.m_Stunned = d && d.Stunned;
		return e;
	}

	// After an attack: the attacker's turn leaves the timeline, the list is refilled and time runs to the next turn.
	[PunRPC]
	public void UpdateAttackTimeline(bool _removeFirst, EncounterSessionMC.FightOrderEntry[] _fightOrder, int _activeTimePortraitID, ContinueFSM _cfsm)
	{
		List<EncounterSessionMC.FightOrderEntry> list = new List<EncounterSessionMC.FightOrderEntry>();
		foreach (EncounterSessionMC.FightOrderEntry e in _fightOrder)
			list.Add(new EncounterSessionMC.FightOrderEntry(e));

		Dictionary<AnimEntryID, float> oldPos = new Dictionary<AnimEntryID, float>();
		float spacing = VisualParams.Instance.m_CombatTimelineSpacing;
		for (int i = 0; i < list.Count; i++)
			oldPos[new AnimEntryID(list[i].m_Pid, list[i].m_EntryID)] = i * spacing;

		if (_removeFirst && list.Count > 0)
		{
			EncounterSessionMC.FightOrderEntry done = list[0];
			list.RemoveAt(0);
			CharacterDummy attacker = GetDummyByFID(done.m_Pid);
			if (attacker)
			{
				float speedModTime = 0f;
				if (attacker.m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Time))
					speedModTime = attacker.m_SufferingProficiencies[ProficiencyBase.Category.Time].m_Time;
				attacker.ResetTimeToAttack(done.m_TTA, speedModTime);
			}
		}

		List<FTKPlayerID> combatants = new List<FTKPlayerID>();
		float fastest = float.MaxValue;
		foreach (CharacterDummy d in m_Dummies.Values)
		{
			if (!IsFighting(d))
				continue;
			combatants.Add(d.FID);
			fastest = Mathf.Min(fastest, FTKUtil.GetQuicknessToTime(d.GetCombatQuickness(true)));
		}
		list.RemoveAll(e => !combatants.Contains(e.m_Pid));

		int portraitID = _activeTimePortraitID;
		float elapsed = 0f;
		if (combatants.Count > 0)
		{
			FTKUtil.ExpandFightOrderList(combatants, fastest, list, ref portraitID);
			list.Sort();
			elapsed = list.Count > 0 ? list[0].m_TTA : 0f;
			foreach (EncounterSessionMC.FightOrderEntry e in list)
				e.AdvanceTime(elapsed);
			foreach (FTKPlayerID pid in combatants)
			{
				CharacterDummy d = GetDummyByFID(pid);
				d.m_TimeToAttack = Mathf.Max(0f, d.m_TimeToAttack - elapsed);
			}
		}

		m_CombatRoundCount++;

		if (IsMasterClient)
		{
			EncounterSessionMC mc = EncounterSessionMC.Instance;
			mc.m_FightOrder = list;
			mc.m_CombatTimeElapsed = elapsed;
			mc.m_ActiveTimePortraitID = portraitID;
		}

		Dictionary<AnimEntryID, AnimEntry> anim = new Dictionary<AnimEntryID, AnimEntry>();
		for (int i = 0; i < list.Count; i++)
		{
			AnimEntryID id = new AnimEntryID(list[i].m_Pid, list[i].m_EntryID);
			float p = i * spacing;
			float from;
			anim[id] = oldPos.TryGetValue(id, out from) ? MakeAnimEntry(id.m_PID, from, p, p) : MakeAnimEntry(id.m_PID, -1f, p, p);
		}

		if (uiActiveTime.Instance && uiActiveTime.Instance.gameObject.activeSelf && list.Count > 0)
			uiActiveTime.Instance.UpdateTimeline(anim, null, 0, 2, _cfsm);
		else if (_cfsm != null)
			_cfsm.Continue();
	}

	// Time passes for everyone: lasting proficiencies (poison, burning, stun...) tick.
	[PunRPC]
	public void UpdateTime(float _elapsed, EncounterSessionMC.FightOrderEntry[] _fightOrder, int _activeTimePortraitID, ContinueFSM _cfsm)
	{
		if (_elapsed > 0f)
		{
			foreach (CharacterDummy d in new List<CharacterDummy>(m_Dummies.Values))
			{
				if (IsFighting(d))
					d.UpdateProficiency(_elapsed);
			}
		}

		if (IsMasterClient)
			EncounterSessionMC.Instance.m_CombatTimeElapsed = 0f;

		Dictionary<AnimEntryID, AnimEntry> anim = new Dictionary<AnimEntryID, AnimEntry>();
		float spacing = VisualParams.Instance.m_CombatTimelineSpacing;
		for (int i = 0; i < _fightOrder.Length; i++)
		{
			if (GetDummyByFID(_fightOrder[i].m_Pid) == null)
				continue;
			anim[new AnimEntryID(_fightOrder[i].m_Pid, _fightOrder[i].m_EntryID)] = MakeAnimEntry(_fightOrder[i].m_Pid, i * spacing, i * spacing);
		}

		if (uiActiveTime.Instance && uiActiveTime.Instance.gameObject.activeSelf && anim.Count > 0)
			uiActiveTime.Instance.UpdateTimeline(anim, null, 0, 1, _cfsm);
		else if (_cfsm != null)
			_cfsm.Continue();
	}

	#endregion

	#region Combat log

	public void CreateNewCombatLogEntry()
	{
		m_Log.CreateNewEntry();
	}

	public void AddCombatEventToActiveLogEntry(string _event, bool _detail = false)
	{
		m_Log.AddEvent(_event, _detail);
		GameLogic.DebugLog(FTKLog.LogGroup.Combat, _event);
	}

	#endregion

	#region Victory, loot and heals

	[PunRPC]
	public void CombatDummyVictory(FTKPlayerID[] _alive)
	{
		m_JustFinishedKillVexor = IsKillVexorBattle();
		foreach (FTKPlayerID pid in _alive)
		{
			CharacterDummy d = GetDummyByFID(pid);
			if (d && d.m_EventListener)
				d.CombatVictoryAnim();
		}

		TurnOffAllMarkers();
		if (uiActiveTime.Instance)
			uiActiveTime.Instance.Hide();
		if (uiEnemyHUD.Instance)
			uiEnemyHUD.Instance.TurnOffEachEnemyHuds();

		AudioManager.Instance.CombatPlayerVictory();
		m_IsInCombat = false;
		TallyPartyBuffs();
	}

	public void ShowVictorBannerFinished()
	{
		EncounterSessionMC.Instance.m_LootCollectionFSM.SendEvent("bannerFinished");
	}

	[PunRPC]
	public void GiveOutLootXPGold(string _ackID, FTKPlayerID _pid, int _xp, int _gold)
	{
		StartCoroutine(GiveOutLootXPGoldSequence(_ackID, _pid, _xp, _gold));
	}

	private IEnumerator GiveOutLootXPGoldSequence(string _ackID, FTKPlayerID _pid, int _xp, int _gold)
	{
		CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(_pid);
		if (cow)
		{
			if (_xp > 0)
				cow.m_CharacterStats.UpdateXP(_xp, true);
			if (_gold > 0 && cow.IsOwner)
				cow.m_CharacterStats.ChangeGold(_gold, false, true, true);

			uiRewardWindowHUD hud = GetRewardWindow();
			if (hud && _xp > 0)
				hud.ToggleXpPanel(_xp);
		}

		yield return new WaitForSeconds(0.5f);
		Acknowledge(_ackID);
	}

	private static uiRewardWindowHUD GetRewardWindow()
	{
		if (FTKUI.Instance == null || FTKUI.Instance.m_RewardWindow == null)
			return null;
		return FTKUI.Instance.m_RewardWindow.GetComponent<uiRewardWindowHUD>();
	}

	private void SetLootWindowTitle()
	{
		uiRewardWindowHUD hud = GetRewardWindow();
		if (hud == null)
			return;
		if (hud.m_LootScreenTitle)
			hud.m_LootScreenTitle.text = m_LootTitle;
		if (hud.m_LootScreenSubTitle)
			hud.m_LootScreenSubTitle.text = m_LootMessage;
	}

	// The owner of _pid takes the loot item on show.
	[PunRPC]
	public void LootAccept(FTKPlayerID _pid, VoteButton.VoteOption _option)
	{
		CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(_pid);
		if (cow == null || string.IsNullOrEmpty(m_LootItem))
			return;

		string item = m_LootItem;
		int amount = GetLootAmount(item);
		if (item.Contains("_gold_"))
		{
			if (_option == VoteButton.VoteOption.Share)
			{
				List<CharacterOverworld> cows = GetActiveSessionCows();
				if (cows.Count == 0)
					cows.Add(cow);
				int share = amount / cows.Count;
				int rest = amount - share * cows.Count;
				foreach (CharacterOverworld c in cows)
					c.m_CharacterStats.ChangeGold(share + (c == cow ? rest : 0), false, true, true);
			}
			else
			{
				cow.m_CharacterStats.ChangeGold(amount, false, true, true);
			}
		}
		else if (item.Contains("_xp_"))
		{
			cow.m_CharacterStats.UpdateXP(amount, true);
		}
		else if (item.Contains("_lore_"))
		{
			// The party's lore was given when the loot screen showed it (uiRewardWindowHUD.ToggleLootPanel, the lore book).
		}
		else if (item.Contains("_life_"))
		{
			GameFlow.Instance.RPCAllSelf("SetLifePool", GameFlow.Instance.m_LifePool + amount);
		}
		else if (item.Contains("_chaos_"))
		{
			GameFlow.Instance.RPCAllSelf("ReduceChaos", amount);
		}
		else
		{
			FTK_itembase.ID id = FTK_itembase.GetEnum(item);
			if (id == FTK_itembase.ID.None)
				return;
			if (_option == VoteButton.VoteOption.Equip)
				cow.ForceEquip(id);
			else
				cow.AddItemToBackpack(id);
		}

		AddCombatEventToActiveLogEntry(cow.m_CharacterStats.m_CharacterName + " takes " + item + " (" + _option + ")");
	}

	private static int GetLootAmount(string _item)
	{
		int last = _item.LastIndexOf('_');
		int amount;
		if (last >= 0 && int.TryParse(_item.Substring(last + 1), out amount))
			return amount;
		return 1;
	}

	[PunRPC]
	public void HideLootItem()
	{
		m_LootItem = string.Empty;
		uiRewardWindowHUD hud = GetRewardWindow();
		if (hud)
			hud.AllPanelsOff();
		foreach (CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds)
		{
			if (cow.m_UIPlayMainHud && cow.m_UIPlayMainHud.m_LootCollectionButtons)
				cow.m_UIPlayMainHud.m_LootCollectionButtons.Hide();
		}
	}

	[PunRPC]
	public void CombatPartyHeal(FTKPlayerID _healer, string _hudText, int _heal, int _focus)
	{
		CharacterOverworld healer = FTKHub.Instance.GetCharacterOverworldByFID(_healer);
		if (healer && healer.m_CurrentDummy && healer.m_CurrentDummy.m_EventListener)
			healer.m_CurrentDummy.PlayCharacterAbilityEventRPC(CharacterEventListener.CombatAnimTrigger.ItemUse, false, _hudText, string.Empty);

		foreach (CharacterOverworld cow in GetActiveSessionCows())
		{
			if (_heal > 0)
				cow.m_CharacterStats.GainSpecificHealth(_heal, true, false);
			if (_focus > 0)
				cow.m_CharacterStats.UpdateFocusPoints(_focus, false);
		}
	}

	[PunRPC]
	public void CombatFullPartyHeal()
	{
		foreach (CharacterOverworld cow in GetActiveSessionCows())
			cow.m_CharacterStats.PlayerFullHeal4(false);
	}

	[PunRPC]
	public void OverworldFullPartyHeal()
	{
		foreach (CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds)
		{
			if (!cow.m_WaitForRespawn)
				cow.m_CharacterStats.PlayerFullHeal4(false);
		}
	}

	public void TallyPartyBuffs()
	{
		m_TotalPartyArmor = 0;
		m_TotalPartyResist = 0;
		m_TotalPartyEvade = 0f;
		if (!m_IsInCombat)
			return;

		foreach (CharacterOverworld cow in GetActiveSessionCows())
		{
			m_TotalPartyArmor += cow.m_CharacterStats.m_PartyCombatArmor;
			m_TotalPartyResist += cow.m_CharacterStats.m_PartyCombatResist;
			m_TotalPartyEvade += cow.m_CharacterStats.m_PartyCombatEvade;
		}
	}

	private List<CharacterOverworld> GetPartyImmunityCows()
	{
		return m_IsInCombat ? GetActiveSessionCows() : FTKHub.Instance.m_CharacterOverworlds;
	}

	public HashSet<ProficiencyBase.Category> GetAllPartyImmunities()
	{
		HashSet<ProficiencyBase.Category> all = new HashSet<ProficiencyBase.Category>();
		foreach (CharacterOverworld cow in GetPartyImmunityCows())
			all.UnionWith(cow.m_CharacterStats.GetAllPartyImmunities());
		return all;
	}

	public bool HasPartyImmunity(ProficiencyBase.Category _category)
	{
		foreach (CharacterOverworld cow in GetPartyImmunityCows())
		{
			if (cow.m_CharacterStats.HasPartyImmunity(_category))
				return true;
		}
		return false;
	}

	#endregion

	#region Votes and dungeon encounters

	[PunRPC]
	public void ShowVoteButton(FTKPlayerID[] _players, EncounterSessionMC.VoteType _voteType, bool _show)
	{
		if (_show)
			m_VoteType = _voteType;

		foreach (FTKPlayerID pid in _players)
		{
			CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(pid);
			if (cow == null || cow.m_UIPlayMainHud == null)
				continue;

			if (!_show)
			{
				cow.m_UIPlayMainHud.m_LootCollectionButtons.Hide();
			}
			else if (cow.IsOwner)
			{
				cow.m_UIPlayMainHud.SetCombatTurnUi(false, false);
				cow.ShowVoteButtons(_voteType);
			}
			else
			{
				cow.ShowVoteDeciding(_voteType);
			}
		}
	}

	[PunRPC]
	public void TurnOffAllPlayerHuds()
	{
		foreach (CharacterOverworld cow in FTKHub.Instance.m_CharacterOverworlds)
		{
			if (cow.m_UIPlayMainHud == null)
				continue;
			cow.m_UIPlayMainHud.m_LootCollectionButtons.Hide();
			cow.m_UIPlayMainHud.SetInteraction(false, false);
		}
	}

	// The slot roll of a vote (door bash, trap, dungeon mini-encounter) is kept, on every machine, where the encounter reads it.
	public void VoteSlotFinished(SlotSystemBase.SlotType _type, FTK_slotOutputMeaning.ID _meaning, int _value, bool _passed, GameStage.GenericRewardTier _xpReward)
	{
		RPCAllSelf("SetVoteSlotOutput", _type, _meaning, _value, _passed, _xpReward);
	}

	[PunRPC]
	public void SetVoteSlotOutput(SlotSystemBase.SlotType _type, FTK_slotOutputMeaning.ID _meaning, int _value, bool _passed, GameStage.GenericRewardTier _xpReward)
	{
		uiSlotLegend.SlotOutput output = new uiSlotLegend.SlotOutput();
		output.m_Meaning = _meaning;
		output.m_Value = _value;
		output.m_Passed = _passed;
		output.m_XpReward = _xpReward;

		DioramaDungeon dd = FTKHub.Instance.m_ActiveDiorama as DioramaDungeon;
		if (dd == null)
			return;

		switch (_type)
		{
			case SlotSystemBase.SlotType.doorbash:
				if (dd.m_DoorToBash)
					dd.m_DoorToBash.m_BashOutput = output;
				break;
			case SlotSystemBase.SlotType.trapproceed:
			case SlotSystemBase.SlotType.trapdisarm:
				if (dd.m_ActiveTrap)
					dd.m_ActiveTrap.m_TrapOutput = output;
				break;
			case SlotSystemBase.SlotType.dungeonminiencounter:
				if (dd.m_DungeonEncounter)
					dd.m_DungeonEncounter.m_SlotOutput = output;
				break;
		}
	}

	[PunRPC]
	public void SetEncounterSlotResults(FTKPlayerID _pid, FTK_slotOutput.ID _slotOutputID, string[] _results, int _slotSuccess, int _spentFocus)
	{
		CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(_pid);
		uiEncounterSlots slots = FTKUI.Instance.m_EncounterMenu.m_SlotPanel;
		slots.StartCoroutine(slots.DisplaySlots(cow, _slotOutputID, _results, _slotSuccess, _spentFocus));
	}

	[PunRPC]
	public void DungeonMiniEncounterComplete(FTKPlayerID _pid)
	{
		DioramaDungeon dd = FTKHub.Instance.m_ActiveDiorama as DioramaDungeon;
		CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(_pid);
		if (dd == null || cow == null || dd.m_DungeonEncounter == null || dd.m_DungeonEncounter.m_EncounterObject == null)
			return;

		if (dd.m_DungeonEncounter.m_SlotOutput != null)
			dd.m_DungeonEncounter.AttemptCallBack(cow);
		else
			dd.m_DungeonEncounter.m_EncounterObject.AttemptSuccess(cow);
	}

	[PunRPC]
	public void ShowDungeonShopRPC(ContinueFSM _cfsm, FTKPlayerID _pid)
	{
		CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(_pid);
		uiLocationMenuDisplay.Instance.OpenSubMenu(uiBuyMenuHud.Instance, cow, _cfsm);
	}

	#endregion

	#region Music and special battles

	public void SetCombatMusicLevel(AudioManager.CombatLevel _level)
	{
		m_CombatMusicLevel = _level;
		m_CombatMusicLevelSet = true;
	}

	public AudioManager.CombatLevel GetCombatMusicLevel()
	{
		return m_CombatMusicLevel;
	}

	public void InitializeCombatMusicInfo()
	{
		AudioManager.CombatLevel level = AudioManager.CombatLevel.Easy;
		if (m_Boat)
		{
			level = AudioManager.CombatLevel.Naval;
		}
		else
		{
			float partyLevel = 0f;
			List<CharacterOverworld> cows = GetActiveSessionCows();
			foreach (CharacterOverworld cow in cows)
				partyLevel += cow.m_CharacterStats.m_PlayerLevel;
			partyLevel /= Mathf.Max(1, cows.Count);

			foreach (EnemyDummy ed in m_EnemyDummies.Values)
			{
				if (ed.m_EnemyCombat == null)
					continue;
				if (ed.m_EnemyCombat.m_IsBoss)
				{
					level = AudioManager.CombatLevel.Boss;
					break;
				}
				if (ed.m_EnemyCombat.m_EnemyLevel >= partyLevel)
					level = AudioManager.CombatLevel.Normal;
			}
		}

		// A level chosen before the fight (a haunt, a boss menu) is not lowered.
		if (!m_CombatMusicLevelSet || level > m_CombatMusicLevel)
			m_CombatMusicLevel = level;
	}

	public bool IsKillVexorBattle()
	{
		string vexor = FTK_enemyCombat.ID.vexor.ToString();
		foreach (EnemyDummy ed in m_EnemyDummies.Values)
		{
			if (ed.m_EnemyType == vexor)
				return true;
		}
		return false;
	}

	public bool IsJustFinishedKillVexor()
	{
		return m_JustFinishedKillVexor;
	}

	public FTK_dungeonEncounter.ID GetCurrentDungeon()
	{
		MiniHexDungeon dungeon = m_DungeonPOI;
		if (dungeon == null && GameLogic.Instance.GetCurrentCOW())
			dungeon = GameLogic.Instance.GetCurrentCOW().m_HexLand.GetPOI() as MiniHexDungeon;
		return dungeon ? dungeon.m_ID : FTK_dungeonEncounter.ID.None;
	}

	#endregion
}
