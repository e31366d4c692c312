/*
 * Builds a whole save from the live game singletons, stores it as gzip-compressed UTF-16
 * FullSerializer text, and restores it. Save gathers GameInfo metadata, the map through
 * HexMapSerialize, the game states and the per-player data. Load decompresses a file, upgrades
 * saves that still carry a difficulty ID, and starts the asynchronous map rebuild.
 * OnMapDeserializeFinished hands this object to the caller's delegate, and DeserializeFinal is a
 * separate last step.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;

using GridEditor;
using FullInspector;


public class GameSerialize {
	/// <summary>
	/// Save metadata; GetGameInfo returns a copy of it without rebuilding anything.
	/// </summary>
	[System.Serializable]
	public class GameInfo {
		public GameInfo() {
		}

		/// <summary>
		/// The three player arrays are cloned so the copy does not share arrays with the source.
		/// </summary>
		public GameInfo(GameSerialize.GameInfo _gi) {
			m_GameDefinition = _gi.m_GameDefinition;
			m_GameRoomName = _gi.m_GameRoomName;
			m_GameType = _gi.m_GameType;
			m_SaveTime = _gi.m_SaveTime;
			m_Version = _gi.m_Version;
			m_TOD = _gi.m_TOD;
			m_Duration = _gi.m_Duration;
			m_GameDay = _gi.m_GameDay;
			m_PlayedWith = (string[])_gi.m_PlayedWith.Clone();
			m_PlayedWithClass = (FTK_playerGameStart.ID[])_gi.m_PlayedWithClass.Clone();
			m_PlayedWithLevel = (int[])_gi.m_PlayedWithLevel.Clone();
			m_IsAutoSave = _gi.m_IsAutoSave;

			m_Diff = _gi.m_Diff;
			// A save that still holds a difficulty ID is converted: Rules2 is built from the
			// obsolete m_Rules and that ID, and the type is derived from the ID. Save always
			// stores None, so its files take the else branch.
			if (m_Diff != FTK_gameDifficulty.ID.None) {
				m_Rules2 = new GameFlow.Rules2(_gi.m_Rules, m_Diff);
				m_DiffType = GameDifficulty.ConvertDiffType(m_Diff);
			} else {
				m_Rules2 = new GameFlow.Rules2(_gi.m_Rules2);
				m_DiffType = _gi.m_DiffType;
			}

			m_MapGenSeed = _gi.m_MapGenSeed;
		}

		public string m_Version;
		public string m_GameDefinition;
		public string m_GameRoomName;
		public GameLogic.GameMode m_GameType;
		public GameDifficulty.DifficultyType m_DiffType = GameDifficulty.DifficultyType.None;
		public FTK_gameDifficulty.ID m_Diff;
		public DateTime m_SaveTime;

		public int m_GameDay;
		public float m_Duration;

		public string[] m_PlayedWith = new string[0];
		public FTK_playerGameStart.ID[] m_PlayedWithClass = new FTK_playerGameStart.ID[0];
		public int[] m_PlayedWithLevel = new int[0];

		override
		public string ToString() {
			return string.Format("Version={0}\nGame Type={1}\nDay={2}\nDuration={3}", 
				m_Version, m_GameType, m_GameDay, m_Duration);
		}

		public TimeOfDayProperties.TimeOfDay m_TOD;
		public GameFlow.Rules m_Rules = new GameFlow.Rules(); // Obsolete
		public GameFlow.Rules2 m_Rules2 = new GameFlow.Rules2();
		public bool m_IsAutoSave;
		public int m_MapGenSeed;
	};

	public GameInfo m_GameInfo;
	public HexMapSerialize m_Map;
	public GameStatesSerialize m_GameStates;
	public float m_Duration;
	public string[] m_OnlinePlayerIDs;

	/// <summary>
	/// One entry per in-game player, in GameFlowMC.m_IngamePlayerIDs order at save time.
	/// </summary>
	public PlayerSerialize[] m_PlayerSerialize;

	uiStartGame.OnLoadGameFinishedDelegate m_LoadCallback;

	/// <summary>
	/// The played-with arrays are sized from m_CharacterOverworlds.Count and filled in its
	/// enumeration order, so index n of each describes the same character. The map is serialized
	/// with game data. If compression fails, no file is written and a zipError stat is sent.
	/// </summary>
	public static void Save(string _filename, Dictionary<FTKPlayerID, PlayerSerialize> _playerData, bool _isAutoSave) {
		GameSerialize gameSerialize = new GameSerialize();
		GameInfo info = new GameInfo();
		info.m_Version = FTKVersion.Instance.GetVersion();
		info.m_GameDefinition = GameDefinition.Instance.Name;
		info.m_GameRoomName = PlayerPrefs.GetString("RoomMsg");
		info.m_GameType = GameLogic.Instance.m_GameMode;
		info.m_Diff = FTK_gameDifficulty.ID.None;
		info.m_DiffType = GameFlow.Instance.m_GameDifficultyType;
		info.m_TOD = FTKHub.Instance.m_TimeOfDayProperties.m_CurrentTOD;
		info.m_Duration = GameLogic.Instance.m_Duration + FTKGameStats.Inst.m_GameDuration;
		info.m_SaveTime = DateTime.Now;
		info.m_GameDay = GameFlow.Instance.CurrentGameDay;
		info.m_PlayedWith = new string[FTKHub.Instance.m_CharacterOverworlds.Count];
		info.m_PlayedWithClass = new FTK_playerGameStart.ID[FTKHub.Instance.m_CharacterOverworlds.Count];
		info.m_PlayedWithLevel = new int[FTKHub.Instance.m_CharacterOverworlds.Count];
		info.m_Rules2 = new GameFlow.Rules2(GameFlow.Instance.m_Rules);
		info.m_IsAutoSave = _isAutoSave;
		info.m_MapGenSeed = GameLogic.Instance.m_MapGenRandomSeed;
		int idx = 0;
		foreach (var co in FTKHub.Instance.m_CharacterOverworlds) {
			info.m_PlayedWith[idx] = co.m_CharacterStats.m_CharacterName;
			info.m_PlayedWithClass[idx] = co.m_CharacterStats.m_CharacterClass;
			info.m_PlayedWithLevel[idx] = co.m_CharacterStats.m_PlayerLevel;
			idx++;
		}
		gameSerialize.m_GameInfo = info;
		gameSerialize.m_Duration = info.m_Duration;

		gameSerialize.m_Map = new HexMapSerialize();
		gameSerialize.m_Map.Serialize(true);
		gameSerialize.m_GameStates = new GameStatesSerialize();
		gameSerialize.m_GameStates.Serialize(_isAutoSave);
		gameSerialize.m_PlayerSerialize = new PlayerSerialize[GameFlowMC.Instance.m_IngamePlayerIDs.Count];
		idx = 0;
		foreach (FTKPlayerID pid in GameFlowMC.Instance.m_IngamePlayerIDs) {
			gameSerialize.m_PlayerSerialize[idx++] = _playerData[pid];
		}
		string serializedContent = SerializationHelpers.SerializeToContent<GameSerialize, FullSerializerSerializer>(gameSerialize);
		byte[] res = Compress(serializedContent);
		if (res != null) {
			File.WriteAllBytes(_filename, res);
		} else {
			Debug.Log("Save game compress failed");
			FTKGameStats.Inst.SendCustomStats("zipError", new Dictionary<string, System.Object>
  { {"Func","SaveGame"}	}
			);
		}
	}

	/// <summary>
	/// Gzips the UTF-16 bytes into a buffer 18 bytes larger than the input, then trims it to the
	/// bytes written. Returns null when lzip reports zero or less.
	/// </summary>
	public static byte[] Compress(string _s) {
		byte[] uncomArray = System.Text.Encoding.Unicode.GetBytes(_s);
		byte[] comArray = new byte[uncomArray.Length + 18];
		int bytesOut = lzip.gzip(uncomArray, comArray, 1, true, true);
		if (bytesOut > 0) {
			byte[] res = new byte[bytesOut];
			System.Buffer.BlockCopy(comArray, 0, res, 0, bytesOut);
			return res;
		} else {
			return null;
		}
	}

	/// <summary>
	/// Output size is read from the compressed data, and decoding uses UTF-16 to match Compress. On
	/// a result of zero or less, it logs and returns an empty string, so callers must check _gzres,
	/// not the text.
	/// </summary>
	public static string Decompress(byte[] _b, ref int _gzres) {
		byte[] uncomArray = new byte[lzip.gzipUncompressedSize(_b)];
		_gzres = lzip.unGzip(_b, uncomArray, true, true);
		if (_gzres > 0) {
			string res = System.Text.Encoding.Unicode.GetString(uncomArray);
			return res;
		} else {
			Debug.Log("Uncompress Error " + _gzres);
			return string.Empty;
		}
	}

	/// <summary>
	/// Applies the saved duration and map seed, syncing the seed to other clients, then starts the
	/// map rebuild; _onFinished runs only after the map and states are restored.
	/// </summary>
	public static void Load(GameSerialize _gs, uiStartGame.OnLoadGameFinishedDelegate _onFinished) {
		Debug.LogFormat("Resuming version {0}, difficulty {1}", _gs.m_GameInfo.m_Version, _gs.m_GameInfo.m_DiffType);
		GameLogic.Instance.m_Duration = _gs.m_GameInfo.m_Duration;
		GameLogic.Instance.m_MapGenRandomSeed = _gs.m_GameInfo.m_MapGenSeed;
		GameLogic.Instance.SyncMember("m_MapGenRandomSeed");
		_gs.DeserializeMapAndStates(_onFinished);
	}

	public static void Load(string _filename, uiStartGame.OnLoadGameFinishedDelegate _onFinished) {
		byte[] content = File.ReadAllBytes(_filename);
		int _gzres = 0;
		string unzipfile = Decompress(content, ref _gzres);
		// Only negative results are reported. A zero result also stops the load below, and in both
		// cases _onFinished is never called.
		if (_gzres < 0) {
			FTKGameStats.Inst.SendCustomStats("loadError", new Dictionary<string, System.Object>
  { {"Load",_gzres.ToString()}	}
			);
		}
		if (_gzres <= 0) return;
		GameSerialize gs = SerializationHelpers.DeserializeFromContent<GameSerialize, FullSerializerSerializer>(unzipfile);
		// The game flow states string is parsed to a dictionary. The obsolete Rules under m_Rules
		// is replaced by a Rules2 built with the saved ID, and the dictionary is serialized back
		// so that state restore sees Rules2.
		if (gs.m_GameInfo.m_Diff != FTK_gameDifficulty.ID.None) {
			Dictionary<string, object> gameFlowDict = SerializationHelpers.DeserializeFromContent<Dictionary<string, object>, FullSerializerSerializer>(gs.m_GameStates.m_GameFlowStates);
			var rules = (GameFlow.Rules)gameFlowDict["m_Rules"];
			var rules2 = new GameFlow.Rules2(rules, gs.m_GameInfo.m_Diff);
			gameFlowDict["m_Rules"] = rules2;
			gs.m_GameStates.m_GameFlowStates = SerializationHelpers.SerializeToContent<Dictionary<string, object>, FullSerializerSerializer>(gameFlowDict);
		}
		GameSerialize.Load(gs, _onFinished);
	}

	/// <summary>
	/// Reads and parses like Load, but skips the Rules upgrade and starts no rebuild.
	/// </summary>
	public static GameSerialize GetGameSerialize(string _filename) {
		byte[] content = File.ReadAllBytes(_filename);
		int _gzres = 0;
		string unzipfile = Decompress(content, ref _gzres);
		if (_gzres < 0) {
			FTKGameStats.Inst.SendCustomStats("loadError", new Dictionary<string, System.Object>
  { {"Load",_gzres.ToString()}	}
			);
		}
		GameSerialize gs = SerializationHelpers.DeserializeFromContent<GameSerialize, FullSerializerSerializer>(unzipfile);
		return gs;
	}

	/// <summary>
	/// Returns null on a negative lzip result or on any exception while reading or parsing.
	/// </summary>
	public static GameInfo GetGameInfo(string _filename) {
		try {
			byte[] content = File.ReadAllBytes(_filename);
			int _gzres = 0;
			string unzipfile = Decompress(content, ref _gzres);
			if (_gzres < 0) {
				FTKGameStats.Inst.SendCustomStats("loadError", new Dictionary<string, object> {
					{ "Load", _gzres.ToString() }
				} );
				return null;
			}
			GameSerialize gs = SerializationHelpers.DeserializeFromContent<GameSerialize, FullSerializerSerializer>(unzipfile);
			var gi = new GameInfo(gs.m_GameInfo);
			return gi;
		} catch (Exception) {
			return null;
		}
	}

	/// <summary>
	/// Stores the callback, then lets SerializeGO rebuild the map; its coroutine calls
	/// OnMapDeserializeFinished when done.
	/// </summary>
	public void DeserializeMapAndStates(uiStartGame.OnLoadGameFinishedDelegate _onFinished) {
		m_LoadCallback = _onFinished;
		m_Map.Deserialize(OnMapDeserializeFinished);
	}

	/// <summary>
	/// Map info is computed here and by RPC on the other clients before game states are applied on
	/// top of the finished map.
	/// </summary>
	public void OnMapDeserializeFinished() {
		GameDefinition.Instance.ComputeMapInfo();
		GameEventManager.Instance.RPCAllButSelf("ComputeMapInfo");
		m_GameStates.Deserialize();
		m_LoadCallback(this);
	}

	public void DeserializeFinal(Action _onFinished) {
		GameFlowMC.Instance.RPCAllSelf("SetPlayerCurrentTurn", m_GameStates.m_PlayerCurrentTurn);
		GameLogic.Instance.DeserializeFinal(this, _onFinished);
	}
}
