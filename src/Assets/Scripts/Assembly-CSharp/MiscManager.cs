/*
 * Runs the per-turn upkeep of overworld mini hexes. It toggles the Kraken Ward and Night Market,
 * decays fires, portals, safe camps and dead adventurers, and tops up or removes chaos hexes. It
 * also hands out dead-adventurer entries from three shuffled, refillable pools, and creates linked
 * portal pairs. UpdateTurn picks the chaos hexes and marks each with a placeholder POI. It then
 * pauses the round and waits until every client finishes decaying. TrickleChaosHexSequence then
 * spawns the chosen chaos hexes a few per frame and resumes the round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MiscManager : GameLogicManagerBase
{
	/// <summary>
	/// Counts non-ocean draws since the last backer entry. It is serialized, so the backer rhythm
	/// survives a save and load.
	/// </summary>
	[FTKSerialize] public int m_DeadAdvCount;
	public int m_StartFireCount;
	public int m_PortalDecay;
	public int m_SafeCampDecay;
	public int m_BaseBoatRepairCost;
	public int m_FireLifeTimeMin = 5;
	public int m_FireLifeTimeMax = 10;

	/// <summary>
	/// Each pool is consumed from index 0 and refilled and reshuffled from the database once empty.
	/// </summary>
	[FTKSerialize] public List<GridEditor.FTK_deadAdventurer.ID> m_BackerDeadAdventurers = new List<GridEditor.FTK_deadAdventurer.ID>();
	[FTKSerialize] public List<GridEditor.FTK_deadAdventurer.ID> m_NormalDeadAdventurers = new List<GridEditor.FTK_deadAdventurer.ID>();
	[FTKSerialize] public List<GridEditor.FTK_deadAdventurer.ID> m_OceanDeadAdventurers = new List<GridEditor.FTK_deadAdventurer.ID>();

	/// <summary>
	/// Hexes chosen by UpdateChaosHex that are waiting for TrickleChaosHexSequence to spawn a chaos
	/// hex on them.
	/// </summary>
	private List<HexLand> m_SpawnChaosHexList = new List<HexLand>();

	public override void Initialize(bool _isLoadGame) { }

	private void LoadBackerDeadAdventurers(FTKRandom _rand)
	{
		m_BackerDeadAdventurers.Clear();
		foreach (GridEditor.FTK_deadAdventurer dadv in GridEditor.FTK_deadAdventurerDB.GetDB().m_Array)
		{
			if (dadv.m_Backer)
			{
				m_BackerDeadAdventurers.Add(GridEditor.FTK_deadAdventurer.GetEnum(dadv.m_ID));
			}
		}
		FTKUtil.Shuffle(m_BackerDeadAdventurers, _rand);
	}

	private void LoadNormalDeadAdventurers(FTKRandom _rand)
	{
		m_NormalDeadAdventurers.Clear();
		foreach (GridEditor.FTK_deadAdventurer dadv in GridEditor.FTK_deadAdventurerDB.GetDB().m_Array)
		{
			if (!dadv.m_Backer)
			{
				m_NormalDeadAdventurers.Add(GridEditor.FTK_deadAdventurer.GetEnum(dadv.m_ID));
			}
		}
		FTKUtil.Shuffle(m_NormalDeadAdventurers, _rand);
	}

	private void LoadOceanDeadAdventurers(FTKRandom _rand)
	{
		m_OceanDeadAdventurers.Clear();
		foreach (GridEditor.FTK_deadAdventurer dadv in GridEditor.FTK_deadAdventurerDB.GetDB().m_Array)
		{
			// Ocean entries come only from non-backer records whose spawn option is Ocean.
			if (!dadv.m_Backer && dadv.m_Spawn == GridEditor.FTK_deadAdventurer.SpawnOption.Ocean)
			{
				m_OceanDeadAdventurers.Add(GridEditor.FTK_deadAdventurer.GetEnum(dadv.m_ID));
			}
		}
		FTKUtil.Shuffle(m_OceanDeadAdventurers, _rand);
	}

	private static int m_BackerDeadAdvFrequency = 2;

	/// <summary>
	/// Ocean requests draw straight from the ocean pool. Other requests alternate between pools by
	/// counter. With a frequency of 2, the count goes 1 (normal pool), then 2 (backer pool, reset
	/// to 0), and so on. A drawn entry whose spawn option conflicts with the requested place is
	/// discarded, and the method calls itself to draw again. Any and Dungeon or Overworld matches
	/// are accepted as they are.
	/// </summary>
	public GridEditor.FTK_deadAdventurer.ID GetDeadAdventurer(GridEditor.FTK_deadAdventurer.SpawnOption _s, FTKRandom _random)
	{		
		Debug.Log("GetDeadAdventurer Random "+_random.NextFloat());
		if (_s == GridEditor.FTK_deadAdventurer.SpawnOption.Ocean)
		{
			if(m_OceanDeadAdventurers.Count ==0)
			{
				LoadOceanDeadAdventurers(_random);
			}
			
			
			GridEditor.FTK_deadAdventurer.ID oceanID = m_OceanDeadAdventurers[0];
			m_OceanDeadAdventurers.RemoveAt(0);
			return oceanID;
		}
		
		m_DeadAdvCount++;
		GridEditor.FTK_deadAdventurer.ID dadvID = GridEditor.FTK_deadAdventurer.ID.None;
		
		if (m_DeadAdvCount == m_BackerDeadAdvFrequency)
		{
			m_DeadAdvCount = 0;
			if (m_BackerDeadAdventurers.Count == 0)
			{
				LoadBackerDeadAdventurers(_random);
			}
			dadvID = m_BackerDeadAdventurers[0];
			m_BackerDeadAdventurers.RemoveAt(0);
		}
		else
		{
			if (m_NormalDeadAdventurers.Count == 0)
			{
				LoadNormalDeadAdventurers(_random);
			}
			dadvID = m_NormalDeadAdventurers[0];			
			m_NormalDeadAdventurers.RemoveAt(0);
		}

		bool spawn_in_dungeon = true;
		GridEditor.FTK_deadAdventurer.SpawnOption spawnOption = GridEditor.FTK_deadAdventurerDB.Get(dadvID).m_Spawn;
		// When the request is Any, the entry is never rejected.
		if (spawnOption != GridEditor.FTK_deadAdventurer.SpawnOption.Any)
		{
			if (_s == GridEditor.FTK_deadAdventurer.SpawnOption.Dungeon)
			{
				if (spawnOption == GridEditor.FTK_deadAdventurer.SpawnOption.Overworld
				 || spawnOption == GridEditor.FTK_deadAdventurer.SpawnOption.Ocean)
				{
					spawn_in_dungeon = false;
				}
			}
			else if (_s == GridEditor.FTK_deadAdventurer.SpawnOption.Overworld)
			{
				if (spawnOption == GridEditor.FTK_deadAdventurer.SpawnOption.Dungeon
				|| spawnOption == GridEditor.FTK_deadAdventurer.SpawnOption.Ocean)
				{
					spawn_in_dungeon = false;
				}
			}
		}

		// The name spawn_in_dungeon is true here for any accepted entry, whatever the requested
		// place.
		if (spawn_in_dungeon)
		{
			return dadvID;
		}
		else
		{
			return GetDeadAdventurer(_s, _random);
		}
	}

	public override void UpdateTurn(bool _isNewRound)
	{		
		// Update hex decays
		foreach (MiniHexUtility utility in GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Utility))
		{
			utility.UpdateTurn(_isNewRound);
			switch (utility.m_ID)
			{
				case GridEditor.FTK_utility.ID.KrakenWard:
					// The Kraken Ward switches off while it is raining. Nothing here switches it
					// back on.
					if (utility.m_UtilityActivated && GameLogic.Instance.m_WeatherManager.IsItRaining())
					{
						utility.RPCAllSelf("ToggleActivateUtility", false, false);
					}
					break;
				case GridEditor.FTK_utility.ID.NightMarket:
					// The Night Market opens at night and closes during the day. It toggles only
					// when its state differs from the time of day.
					if (utility.m_Deactivated && FTKHub.Instance.m_TimeOfDayProperties.IsItNight())
					{
						utility.RPCAllSelf("ToggleActivateUtility", true, false);
					}
					else if (!utility.m_Deactivated && !FTKHub.Instance.m_TimeOfDayProperties.IsItNight())
					{
						utility.RPCAllSelf("ToggleActivateUtility", false, true);
					}
					break;
			}
		}

		UpdateChaosHex();

		// fire
		foreach (MiniHexFire fire in GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Fire))
		{
			fire.UpdateTurn(_isNewRound);
			// Fires use their own m_Destroy lifetime and pass _isNewRound. Portals and safe camps
			// use the manager's decay counts.
			if(GameLogic.Instance.IsCleanUpHex(fire.m_Destroy, fire, _isNewRound))
			{
				fire.RPCAllSelf("DecayHexRPC", GridEditor.FTK_hexDecayTime.ID.VerySlow);
			}			
		}

		// portal
		foreach (MiniHexPortal portal in GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Portal))
		{
			portal.UpdateTurn(_isNewRound);
			if(GameLogic.Instance.IsCleanUpHex(m_PortalDecay, portal))
			{
				portal.RPCAllSelf("DecayHexRPC", GridEditor.FTK_hexDecayTime.ID.Slow);
			}			
		}
		// safecamp
		foreach (MiniHexSafeCamp safecamp in GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.SafeCamp))
		{
			safecamp.UpdateTurn(_isNewRound);
			if(GameLogic.Instance.IsCleanUpHex(m_SafeCampDecay, safecamp))
			{
				safecamp.RPCAllSelf("DecayHexRPC", GridEditor.FTK_hexDecayTime.ID.Slow);
			}								
		}
		// dungeon
		foreach (MiniHexDungeon dungeon in GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Dungeon))
		{
			dungeon.UpdateTurn(_isNewRound);
		}
		// dead adventurer
		foreach (MiniHexDeadAdventurer dadv in GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.DeadAdventurer))
		{						
			// Dead-adventurer hexes are sent a decay on every turn, with no cleanup check.
			dadv.RPCAllSelf("DecayHexRPC", GridEditor.FTK_hexDecayTime.ID.Slow);
		}
		// Boats
		foreach (MiniHexBoat boat in GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Boat))
		{			
			boat.UpdateTurn(_isNewRound);
		}

		// wait until decay finish, then trickle up chaos hex
		GameLogic.Instance.SetWaitRound();
		// WaitClients.All makes TrickleChaosHex run only after every client reports its decay
		// finished.
		ContinueFSM cfsm = new ContinueFSM(TrickleChaosHex, ContinueFSM.WaitClients.All);
		GameLogic.Instance.RPCAllSelf("WaitForDecayFinishRPC", cfsm);
	}

	private void TrickleChaosHex()
	{
		StartCoroutine(TrickleChaosHexSequence());
	}

	private void UpdateChaosHex()
	{
		if (GameFlow.Instance.IsThereChaos)
		{
			int currentChaosHex = GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Chaos).Count;

			// The target is the big-hex count × chaos × difficulty multiplier, rounded. For
			// example, 100 × 0.3 × 1 = 30 hexes needed. With 12 present, diff is 18, so 8 spawn
			// this turn.
			int numChaosHexNeeded = FTKUtil.RoundToInt(GameLogic.Instance.m_BigHexInRealm.Keys.Count * GameFlow.Instance.m_Chaos * GameFlow.Instance.GameDifficulty.m_ChaosHexesMultiplier);
			int diff = numChaosHexNeeded - currentChaosHex;
			int numberToSpawn = 0;
			if (diff > 0)
			{
				// trickle up
				// level 2
				if (diff < 10)
				{
					numberToSpawn = 3;
				}
				// level 3
				else if (diff < 25)
				{
					numberToSpawn = 8;
				}
				// level 4
				else if (diff < 50)
				{
					numberToSpawn = 15;
				}
				else
				{
					numberToSpawn = 25;
				}
			}

			// Keeps the step from overshooting. With diff 2, the step of 3 becomes 2.
			numberToSpawn = Mathf.Clamp(numberToSpawn, 0, diff);

			// by this point, currently spawned + ones we want to spawn, should equal the numchaoshexneeded number.
			m_SpawnChaosHexList.Clear();
			// if there's any place to spawn
			for (int i = 0; i < numberToSpawn; ++i)
			{
				HexLand hexland = FTKHex.Instance.GetRandomAllLandHex();
				if (hexland)
				{
					m_SpawnChaosHexList.Add(hexland);
					// work around to prevent another spawn call while trickle up, because POI spawning takes a couple of frame.
					hexland.m_POI = FTKHub.Instance.m_StartPOI;
				}
			}

			// just in case something went really wrong, fix the extra hexes
			if (currentChaosHex > numChaosHexNeeded)
			{
				// to decay
				int numToDecay = currentChaosHex - numChaosHexNeeded;

				// The surplus is decayed from the front of the chaos POI list. The bounds check
				// skips indexes the list does not reach.
				for (int i = 0; i < numToDecay; ++i)
				{
					if (i < GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Chaos).Count)
					{
						GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Chaos)[i].RPCAllSelf("DecayHexRPC", GridEditor.FTK_hexDecayTime.ID.VerySlow);
					}
				}
			}
		}
		else
		{
			m_SpawnChaosHexList.Clear();

			// cleanup
			foreach (MiniHexChaos chaos in GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Chaos))
			{
				chaos.RPCAllSelf("DecayHexRPC", GridEditor.FTK_hexDecayTime.ID.VerySlow);
			}
		}
	}

	private IEnumerator TrickleChaosHexSequence()
	{
		// Spawns five hexes, then yields a frame. For example, 8 queued hexes spawn as 5, then 3
		// on the next frame.
		int numberToSpawnPerFrame = 5;
		int count = numberToSpawnPerFrame;
		foreach (HexLand hl in m_SpawnChaosHexList)
		{
			hl.m_POI = null;

			GameObject go = PhotonNetwork.InstantiateSceneObject("MMchaos", hl.transform.position, Quaternion.identity, 0, new object[]
				{
					false,
					hl.m_ParentIndex,
					hl.m_Index
				});
			
			go.GetComponent<MiniHexInfo>().RPCAllSelf("StateDataDeserialize", string.Empty, true);

			if (--count == 0)
			{
				count = numberToSpawnPerFrame;
				yield return null;
			}
		}

		// Ends the wait started in UpdateTurn.
		GameLogic.Instance.ResumeWaitRound();
	}
	
	public void CreateTwoPortals(HexLand _portal1, HexLand _portal2, ContinueFSM _cfsm)
	{
		// Sends hex IDs rather than HexLand objects so every receiver can resolve its own hexes.
		RPC("CreateTwoPortalsRPC", _portal1.GetHexLandID(), _portal2.GetHexLandID(), _cfsm);
	}
	
	[PunRPC]
	public void CreateTwoPortalsRPC(HexLandID _portalID1, HexLandID _portalID2, ContinueFSM _cfsm)
	{
		HexLand hexLand1 = _portalID1.GetHexLand();
		HexLand hexLand2 = _portalID2.GetHexLand();
		// Both hexes must be empty. Otherwise nothing is created, but _cfsm still continues.
		if (hexLand1.m_POI == null && hexLand2.m_POI == null)
		{
			InstantiatePortal(hexLand1, hexLand2);
			// Each portal is given the other hex as its destination, which links the pair both
			// ways.
			InstantiatePortal(hexLand2, hexLand1);
		}
		else
		{
			Debug.LogError("CreateTwoPortalsRPC");
		}
		_cfsm.Continue();
	}
	
	private void InstantiatePortal(HexLand _target, HexLand _destination)
	{
		// The instantiation data carries a flag, the hex's parent and own index, and the
		// destination hex ID.
		GameObject go = PhotonNetwork.InstantiateSceneObject("MMportal", _target.transform.position, Quaternion.identity, 0, new object[]
		{
			false,
			_target.m_ParentIndex,
			_target.m_Index,
			_destination.GetHexLandID()
		});
		go.GetComponent<MiniHexInfo>().RPCAllSelf("StateDataDeserialize", string.Empty, true);
	}
}
