/*
 * Schedules, spawns and reveals mini encounters on the overworld as rounds advance. At the start
 * and whenever the game level rises, it picks m_SpawnCount distinct round numbers inside the
 * current level, and spawns a natural encounter when one of them comes up. UpdateTurn pauses the
 * round with SetWaitRound, then control passes UpdateTurn → UpdateTurn2 → UpdateTurn3, with
 * coroutines and message callbacks in between. Each branch must end in UpdateTurn3, which calls
 * ResumeWaitRound. Along the way it may point players to a hidden cult device or spawn a Vexor
 * statue under full chaos.
 */
using ExitGames.Client.Photon;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MiniEncounterManager : GameLogicManagerBase 
{
	public int m_BaseBuyIn;
	public int m_MaxGambleChances; 
	public int m_BaseTrainerCost;
	public float m_BaseTrainerGain;
	public int m_BaseWellCost;
	public float m_BaseWellChance;
	public float m_BaseWellGain;
	public float m_BaseFortuneTellerChance;
	[FTKSerialize] private int m_LastGameLevel;
	public int m_SpawnCount;
	/// <summary>
	/// Absolute round numbers still to spawn on; each entry is removed once it fires.
	/// </summary>
	[FTKSerialize] public List<int> m_SpawnOnTurns = new List<int>();

	/// <summary>
	/// Encounter types recorded by AddToOncePerSession; only HasOncePerSessionEntry reads it here.
	/// </summary>
	private List<GridEditor.FTK_miniEncounter.ID> m_OncePerSession = new List<GridEditor.FTK_miniEncounter.ID>();

	public override void Initialize(bool _isLoadGame)
	{
		GenerateSpawnOnTurnsThisLevel();
	}

	/// <summary>
	/// Clears the list before refilling, and remembers the level so UpdateTurn3 can tell when a new
	/// level starts. The retry loop keeps the entries distinct, so the list holds exactly
	/// m_SpawnCount rounds.
	/// </summary>
	private void GenerateSpawnOnTurnsThisLevel()
	{
		m_LastGameLevel = GameFlow.Instance.CurrentGameLevel;
		m_SpawnOnTurns.Clear();
		for (int i = 0; i < m_SpawnCount; i++)
		{
			int r = GetTurnMarkerNumber();
			while (m_SpawnOnTurns.Contains(r))
			{
				r = GetTurnMarkerNumber();				
			}
			m_SpawnOnTurns.Add(r);
		}
	}

	/// <summary>
	/// Integer Random.Range excludes its upper bound, so the offset is 1 to RoundsPerDay-1. For
	/// example, with RoundsPerDay 6 and level 2 the result is 12 plus 1 to 5, so 13 to 17.
	/// </summary>
	private int GetTurnMarkerNumber()
	{
		int r = UnityEngine.Random.Range(1, GameFlow.Instance.RoundsPerDay);
		r += GameFlow.Instance.CurrentGameLevel * GameFlow.Instance.RoundsPerDay;
		return r;
	}

	public override void UpdateTurn(bool _isNewRound)
	{
		// Holds the round open until UpdateTurn3 calls ResumeWaitRound.
		GameLogic.Instance.SetWaitRound();

		foreach (MiniEncounter mini in GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.MiniEncounter))
		{
			if (mini != null)
			{
				mini.UpdateTurn(_isNewRound);
			}
		}

		if (m_SpawnOnTurns.Contains(GameFlow.Instance.m_RoundCount))
		{
			// Removed before spawning so the same round cannot trigger a second spawn.
			m_SpawnOnTurns.Remove(GameFlow.Instance.m_RoundCount);
			// UpdateTurn2 runs as the continuation once the spawn coroutine finishes.
			StartCoroutine(SpawnMiniEncounter(new ContinueFSM(this.UpdateTurn2)));
		}
		else
		{
			UpdateTurn2();
		}
	}
	
	private void UpdateTurn2()
	{
		// A cult device reveal takes priority over the Vexor statue check. Only one of the two
		// happens in a turn.
		MiniEncounter reveal = GetRevealCultDevice();
		if(reveal != null)
		{
			GridEditor.FTK_talkingHead.ID talkerID = GameDefinition.Instance.m_GeneralMessageTalker;
			string msg = GridEditor.FTK_talkingHeadDB.Get(talkerID).m_RevealCultDevice;
			MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(this.UpdateTurn3), MessageCoordinator.MessageType.CultDeviceReveal, new System.Object[]{PhotonNetwork.player.ID, reveal.m_HexLand.GetHexLandID(), msg});
			return;
		}

		if (GameFlow.Instance.FullChaos)
		{
			StartCoroutine(SpawnVexorStatues(new ContinueFSM(this.UpdateTurn3)));
			return;
		}

		UpdateTurn3();			
	}

	private void UpdateTurn3()
	{
		// check day night things
		if (GameFlow.Instance.CurrentGameLevel > m_LastGameLevel)
		{
			GenerateSpawnOnTurnsThisLevel();				
		}

		GameLogic.Instance.ResumeWaitRound();
	}

	private IEnumerator SpawnMiniEncounter(ContinueFSM _cfsm)
	{		
		// Three random hexes within 12 units of the players are drawn up front. Only the first
		// usable one is spawned on.
		HexLand[] hexoptions = new HexLand[3];
		for (int i = 0; i < hexoptions.Length; i++)
		{
			hexoptions[i] = FTKHex.Instance.GetRandomHexNearPlayers(12f, 0f, true, true, false, true, true);
		}
		for (int i = 0; i < hexoptions.Length; i++)
		{
			if (hexoptions[i])
			{
				bool spawn = true;
				// Hexes on the water's edge are skipped, and the next candidate is tried.
				if(hexoptions[i].IsEdgeWater())
				{
					spawn = false;
				}
				if (spawn)
				{
					// Get a mini encounter
					GridEditor.FTK_miniEncounter.ID miniEncounterToSpawn = GameLogic.Instance.GetMiniEncounter(hexoptions[i], GridEditor.FTK_miniEncounter.SpawnOption.Natural);				
					if (miniEncounterToSpawn != GridEditor.FTK_miniEncounter.ID.None)
					{	
						GridEditor.FTK_miniEncounter meDB = GridEditor.FTK_miniEncounterDB.GetDB().GetEntry(miniEncounterToSpawn);	
						bool spawnAsKnown = false;
						// For example, an m_KnownChance of 0.25 spawns the encounter already known
						// about a quarter of the time.
						if (UnityEngine.Random.value < meDB.m_KnownChance)
						{
							spawnAsKnown = true;
						}
						GameFlowMC.Instance.RPC("SpawnMiniEncounterHex", hexoptions[i].m_ParentIndex, hexoptions[i].m_Index, (int)miniEncounterToSpawn, spawnAsKnown, false);
						// The RPC creates the POI asynchronously, so the coroutine polls each
						// frame until the hex has one.
						while (hexoptions[i].m_POI == null)
						{
							yield return null;
						}
						if (hexoptions[i].m_IsRevealed && FTKHub.Instance.m_OverworldCamera.gameObject.activeSelf)
						{
							// A short pause is added only when the spawn is visible on the active
							// overworld camera.
							yield return new WaitForSeconds(0.5f);
						}
					}
					// Stops after the first hex that is not edge water, even if GetMiniEncounter
					// returned None for it.
					break;
				}
			}
			else
			{
				Debug.LogError("No valid hex");
			}
		}

		_cfsm.Continue();
	}

	private IEnumerator SpawnVexorStatues(ContinueFSM _cfsm)
	{
		// First check if any are spawned at all
		bool spawnStatues = true;
		foreach (MiniEncounter mini in GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.MiniEncounter))
		{
			if (mini.m_Type == GridEditor.FTK_miniEncounter.ID.VexorStatue)
			{
				spawnStatues = false;
				break;
			}
		}
		if (spawnStatues)
		{
			if(!GameLogic.Instance.GetCurrentCOW().IsInDungeon())
			{
				float min = 6f;
				float max = 12f;

				// Looks for a hex between 6 and 12 units from the players.
				HexLand spawnHex = FTKHex.Instance.GetRandomHexNearPlayers(max, min, true, false, false, true, true);
				if(spawnHex!= null)
				{
					GameFlowMC.Instance.RPC("SpawnMiniEncounterHex", spawnHex.m_ParentIndex, spawnHex.m_Index, (int)GridEditor.FTK_miniEncounter.ID.VexorStatue, true, false);
					while (spawnHex.m_POI == null)
					{
						yield return null;
					}			
					// On success _cfsm is not continued here. Instead, the ChaosStatue message
					// calls ChaosStatueMessageComplete, which runs UpdateTurn3.
					spawnHex.m_POI.m_FollowHelper.SetCameraTarget(true);
					
					yield return new WaitForSeconds(0.5f);
					MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(this.ChaosStatueMessageComplete), MessageCoordinator.MessageType.ChaosStatue);
				}
				else
				{
					_cfsm.Continue();
				}
			}
			else
			{
				_cfsm.Continue();
			}
		}
		else
		{
			_cfsm.Continue();
		}
	}

	/// <summary>
	/// Returns a device only when every gate passes: the difficulty allows reveals, the life pool
	/// is at zero or below, some player is dead, and the current character is outside a dungeon.
	/// Otherwise it returns null.
	/// </summary>
	private MiniEncounter GetRevealCultDevice()
	{
		if (!GameFlow.Instance.GameDifficulty.m_AllowCultDeviceReveal)
		{
			return null;
		}

		if(GameFlow.Instance.m_LifePool > 0)
		{
			return null;
		}

		if(!FTKHub.Instance.AnyDeadPlayers())
		{
			return null;
		}
		
		if(GameLogic.Instance.GetCurrentCOW().IsInDungeon())
		{
			return null;
		}
		
		List<GridEditor.FTK_miniEncounter.ID> l =
			new List<GridEditor.FTK_miniEncounter.ID>()
				{
					GridEditor.FTK_miniEncounter.ID.CultDeviceA,
					GridEditor.FTK_miniEncounter.ID.CultDeviceB,
					GridEditor.FTK_miniEncounter.ID.fairyFountain
				};		

		List<MiniEncounter> list = GetMiniEncounterHexesOfType(l, true, false);
		// If any unconsumed device of these types is already visible, players already know where
		// one is, so nothing is revealed.
		foreach (MiniEncounter mini in list)
		{
			if (!mini.m_Hidden)
			{
				return null;
			}
		}

		return GetClosestMiniEncounterOfType(new List<GridEditor.FTK_miniEncounter.ID>(l), true, true);
	}

	/// <summary>
	/// Measures distance from the average position of the players not waiting to respawn, and
	/// returns the nearest match, or null when nothing matches. For example, players at x=0 and
	/// x=10 give a centre at x=5.
	/// </summary>
	public MiniEncounter GetClosestMiniEncounterOfType(
		List<GridEditor.FTK_miniEncounter.ID> _lookForType,
		bool _checkConsume,
		bool _onlyHidden)
	{
		List<MiniHexInfo> list = new List<MiniHexInfo>();
		foreach (MiniEncounter mini in GetMiniEncounterHexesOfType(_lookForType, _checkConsume, _onlyHidden))
		{
			list.Add(mini);
		}
		MiniEncounter nearest = null;
		if (list.Count > 0)
		{			
			float nearestDistance = 100000;
			Vector3 overallPlayerPosition = Vector3.zero;
			int playerCount = 0;
			foreach (CharacterOverworld co in FTKHub.Instance.m_CharacterOverworlds)
			{
				if (!co.m_WaitForRespawn)
				{
					overallPlayerPosition += co.transform.position;
					playerCount++;
				}
			}
			overallPlayerPosition /= playerCount;
			foreach (MiniEncounter info in list)
			{
				float distance = Vector3.Distance(overallPlayerPosition, info.transform.position);
				if (distance < nearestDistance)
				{
					nearestDistance = distance;
					nearest = info;
				}
			}
		}
		return nearest;
	}
	
	/// <summary>
	/// Filters the live mini-encounter POIs by type. Consumed ones are dropped when _checkConsume
	/// is set, and visible ones are dropped when _onlyHidden is set.
	/// </summary>
	public List<MiniEncounter> GetMiniEncounterHexesOfType(
		List<GridEditor.FTK_miniEncounter.ID> _lookFor, 
		bool _checkConsume,
		bool _onlyHidden)
	{
		List<MiniEncounter> list = new List<MiniEncounter>();

		foreach (MiniEncounter mini in GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.MiniEncounter))
		{
			if (_lookFor.Contains(mini.m_Type))
			{
				if(_checkConsume && mini.m_HasBeenConsumed)
				{
					continue;
				}
				if(_onlyHidden && !mini.m_Hidden)
				{
					continue;
				}
				list.Add(mini);
			}
		}

		return list;
	}

	public void ChaosStatueMessageComplete()
	{		
		OverworldCamera.Instance.m_RtsCamera.m_TargetShift = 0f; // Put camera back
		UpdateTurn3();
	}	

	/// <summary>
	/// Duplicates are ignored after logging, so each type appears at most once.
	/// </summary>
	public void AddToOncePerSession(GridEditor.FTK_miniEncounter.ID _mini)
	{
		if (m_OncePerSession.Contains(_mini))
		{
			// Already there, you may be adding things twice accidentally.
			Debug.Log("Mini Encounter Once Per Session already contains " + _mini + ", check code");
			return;
		}

		m_OncePerSession.Add(_mini);
	}

	public bool HasOncePerSessionEntry(GridEditor.FTK_miniEncounter.ID _mini)
	{
		return m_OncePerSession.Contains(_mini);
	}
}
