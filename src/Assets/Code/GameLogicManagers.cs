/*
 * Runs the scourge (boss) side of each turn and the scourge ability and death effects. UpdateTurn
 * first advances every haunt point of interest, then starts a coroutine. On a new round, that
 * coroutine ticks the cooldown down and may queue a Scourge event for the nearest dormant haunt.
 * It then gives at most one active scourge the chance to fire its ability, invoked by name with
 * SendMessage. The coroutine waits on the shared m_ScourgeAbilityDone flag, so any ability reached
 * that way must eventually set it true, or the round stays on hold with the UI modal. The static
 * queries all read the dictionary on GameLogic.Instance.m_HauntManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GridEditor;

/// <summary>
/// Contract for per-game managers: Initialize runs with a flag for whether a save is being loaded,
/// and UpdateTurn runs with a flag marking the first turn of a new round.
/// </summary>
public abstract class GameLogicManagerBase : FTKNetworkMC
{
	public abstract void Initialize(bool _isLoadGame);
	public abstract void UpdateTurn(bool _isNewRound);
}

// Hunts => UI refers to them as Haunts
// Scourges => Bosses 
public class HauntManager : GameLogicManagerBase
{
	/// <summary>
	/// Rounds left before scourge abilities may fire again; AddHauntCoolDownTimer keeps it within
	/// 0..m_HauntCoolDown and syncs it.
	/// </summary>
	[FTKSerialize, ExplicitSync, HideInInspector]
	public int m_HauntCoolDownTimeCurrent;
	public int m_HauntCoolDown;
	public List<FTK_enemyCombat.ID> m_HangManEnemies;
	public AkEventID m_ActivateSound;
	[HideInInspector]
	public Dictionary<FTK_enemyCombat.ID, MiniHexHaunt> m_HauntDictionary = new Dictionary<FTK_enemyCombat.ID, MiniHexHaunt>();
	/// <summary>
	/// Handshake between the ability coroutines, which set it true when finished, and
	/// CleanUpAndCreateAndEngageHaunts, which yields until it is set.
	/// </summary>
	private bool m_ScourgeAbilityDone;

	/// <summary>
	/// Named shortcuts for IsScourgeActive, each fixed to one scourge ID.
	/// </summary>
	public static bool IsBanditKingActive(bool _testAbility = false)
	{
		return IsScourgeActive(FTK_enemyCombat.ID.scourgeB, _testAbility);
	}

	public static bool IsOldOneActive(bool _testAbility)
	{
		return IsScourgeActive(FTK_enemyCombat.ID.scourgeE, _testAbility);
	}

	public static bool IsDemisActive(bool _testAbility)
	{
		return IsScourgeActive(FTK_enemyCombat.ID.scourgeI, _testAbility);
	}

	public static bool IsDiscipleActive(bool _testAbility)
	{
		return IsScourgeActive(FTK_enemyCombat.ID.scourgeA, _testAbility);
	}

	public static bool IsHangManActive(bool _testAbility)
	{
		return IsScourgeActive(FTK_enemyCombat.ID.scourgeF, _testAbility);
	}

	public static bool IsRoyalDrollActive(bool _testAbility)
	{
		return IsScourgeActive(FTK_enemyCombat.ID.scourgeC, _testAbility);
	}

	public static bool IsFergusActive(bool _testAbility)
	{
		return IsScourgeActive(FTK_enemyCombat.ID.scourgeG, _testAbility);
	}

	public static bool IsSongstressActive(bool _testAbility)
	{
		return IsScourgeActive(FTK_enemyCombat.ID.scourgeK, _testAbility);
	}

	/// <summary>
	/// Without _testAbility, this only reports whether the scourge's haunt exists and is active.
	/// With it, the scourge must also be cooled down and win a roll: for example, with an
	/// m_AbilityChance of 0.25, a Random.value of 0.4 returns false. A success also calls
	/// HauntEngage as a side effect, so the test both checks and triggers.
	/// </summary>
	public static bool IsScourgeActive(FTK_enemyCombat.ID _scourge, bool _testAbility)
	{
		HauntManager hm = GameLogic.Instance.m_HauntManager;
		if( hm.m_HauntDictionary.ContainsKey(_scourge) == true && hm.m_HauntDictionary[_scourge].m_HauntActive == true )
		{
			MiniHexHaunt mhh = GetHaunt(_scourge);
			if( _testAbility == true )
			{
				if( mhh.IsScourgeCooledDown() == true && Random.value < mhh.GetHauntDBEntry().m_AbilityChance)
				{
					GetHaunt(_scourge).HauntEngage();
					return true;
				}
				else
					return false;
			}
			else
				return true;
		}
		return false;
	}

	public override void Initialize(bool _isLoadGame)
	{
	}

	/// <summary>
	/// Haunts get their own turn update before the coroutine decides on new scourge events and
	/// abilities.
	/// </summary>
	public override void UpdateTurn(bool _isNewRound)
	{
		foreach (var haunt in GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Haunt))
		{
			haunt.UpdateTurn(_isNewRound);
		}
		StartCoroutine(CleanUpAndCreateAndEngageHaunts(_isNewRound));
	}

	/// <summary>
	/// Holds the UI modal and the round wait from start to end. Both are released only at the
	/// bottom, inside the newScourge check.
	/// </summary>
	IEnumerator CleanUpAndCreateAndEngageHaunts(bool _isNewRound)
	{
		FTKUI.Instance.IsModalToggle(true);

		bool newScourge = false; //Separate from dialogue so Demis can animate from same text as Scourge

		//This method randomly engages Scourges
		if(_isNewRound)
		{
			// The cooldown counts down once per new round and stops at zero.
			if( m_HauntCoolDownTimeCurrent > 0 )
			{
				AddHauntCoolDownTimer(-1);
			}
			bool canHaveNewHauntEncounter = true;
			MiniHexHaunt mhh = GetClosestHauntToActivate();

			//Added false case so we don't wake up additional haunts if none are present
			if( mhh == null )
				canHaveNewHauntEncounter = false;

			// When m_ScourgeLimit is set, only one Scourge event may sit in the schedule at a
			// time.
			if( GameDefinition.Instance.m_ScourgeLimit && GameLogic.Instance.ScheduleEventsHasEventType( GameLogic.EventType.Scourge ) == true )
			    canHaveNewHauntEncounter = false;

			//Special New Game Plus Mode that should perma-lock scourges
			if( GameDefinition.Instance.GetGameStage().m_AllowScourgeAwake == false )
				canHaveNewHauntEncounter = false;

			// A new Scourge event is queued only on rounds that are a multiple of
			// m_ScourgeFrequency. With a frequency of 3, those are rounds 3, 6, 9 and so on. The
			// event is queued RoundsPerDay ahead for the chosen haunt's hex.
			if(canHaveNewHauntEncounter && GameFlow.Instance.m_RoundCount % GameDefinition.Instance.m_ScourgeFrequency == 0)
			{
				int conveyorBeltSize = uiGameTrackerHUD.Instance.m_ConveyorBelt.m_SquareDisplayCount;
				GameLogic.Instance.QueueEvent( GameLogic.EventType.Scourge, GameFlow.Instance.RoundsPerDay, mhh.m_HexLand.GetHexLandID() );
			}
		}

		if( newScourge == false  )
		{
			// Pauses round progression while an ability may be playing; ResumeWaitRound below
			// releases it.
			GameLogic.Instance.SetWaitRound();
			List<MiniHexHaunt> hauntShuffle = new List<MiniHexHaunt>(m_HauntDictionary.Values);
			// Shuffling varies which active scourge is offered the first chance each round.
			hauntShuffle.Shuffle();
			
			foreach(var haunt in hauntShuffle) 
			{
				FTK_hauntStats hs = haunt.GetHauntDBEntry();
				// A haunt qualifies only if it names an ability method and passes the cooldown and
				// chance roll, which also engages it.
				if(string.IsNullOrEmpty(hs.m_AbilityFunction) == false && IsScourgeActive( hs.m_Scourge, true) == true ) //Randomly Activiate Haunt Scourge Ability
				{
					m_ScourgeAbilityDone = false;
					// Calls the named method on this GameObject; the ability methods here start
					// coroutines that set m_ScourgeAbilityDone when finished.
					SendMessage(hs.m_AbilityFunction);
					while(!m_ScourgeAbilityDone)
					{
						yield return null;
					}
					// At most one scourge ability fires per round.
					break;//Exit scourge containment once we trigger and stop haunting us thereafter
				}
			}
			GameLogic.Instance.ResumeWaitRound();
			FTKUI.Instance.IsModalToggle(false);
		}
	}
	
	/// <summary>
	/// Adding m_HauntCoolDown and clamping to m_HauntCoolDown always sets the cooldown to its full
	/// value. For example, with a cooldown of 4, current values of 0 or 2 both become 4. The
	/// haunt's activate method, if named, is then called by name.
	/// </summary>
	public void ActivateHauntEvent(MiniHexHaunt _haunt) 
	{
		AddHauntCoolDownTimer(m_HauntCoolDown);

		FTKUI.Instance.m_ScourgeStatusHud.UpdateScourgeStatus(_haunt);
		FTKUI.Instance.m_ScourgeStatusHud.AlertScourge(_haunt);
		if(!string.IsNullOrEmpty(_haunt.GetHauntDBEntry().m_ActivateFunction))
		{
			SendMessage(_haunt.GetHauntDBEntry().m_ActivateFunction);
		}
	}

	/// <summary>
	/// Announces the seal and removes the first scheduled Scourge event on this haunt's hex. The
	/// loop breaks right after Remove, so the list is not enumerated after it changes. The conveyor
	/// belt is refreshed only when an event was removed.
	/// </summary>
	public void SealHauntEvent(MiniHexHaunt _haunt)
	{
		string alertText = FTKHub.Localized<Google2u.TextMisc>( "STR_GameAlert10" );
		alertText = string.Format( alertText, _haunt.GetPOIDisplayValue() );
		FTKUI.Instance.DisplayMessageAlert( new string[]{ alertText, string.Empty} );
		AudioManager.Instance.AudioEvent( "Play_sfx_gui_haunt_seal", null );

		bool hasUpdate = false;
		foreach( GameLogic.ScheduleEvent se in GameLogic.Instance.m_ScheduleEvents )
		{
			if( se.m_Type == GameLogic.EventType.Scourge 
			 && se.m_HexlandID == _haunt.m_HexLand.GetHexLandID() )
			{
				GameLogic.Instance.m_ScheduleEvents.Remove( se );
				hasUpdate = true;
				break;
			}
		}

		if( hasUpdate == true )
			uiGameTrackerHUD.Instance.m_ConveyorBelt.UpdateConveyorBelt();
	}

	/// <summary>
	/// Scores haunts by distance from the average position of players not waiting to respawn. Only
	/// unsealed, inactive haunts whose hex has no Scourge event already scheduled are eligible.
	/// Haunts 100000 units or farther away are never picked. Returns null when nothing qualifies.
	/// </summary>
	public MiniHexHaunt GetClosestHauntToActivate()
	{
		List<HexLandID> scheduleScourgeList = new List<HexLandID>();
		foreach(var se in GameLogic.Instance.m_ScheduleEvents)
		{
			if( se.m_Type == GameLogic.EventType.Scourge )
				scheduleScourgeList.Add( se.m_HexlandID );
		}

		var hauntsInGame = GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Haunt);
		MiniHexHaunt returnHaunt = null;
		if(hauntsInGame.Count > 0)
		{
			float closestDistance = 100000.0f;
			Vector3 playerMidPoint = Vector3.zero;
			int playerGroupSize = 0;
			foreach(var player in FTKHub.Instance.m_CharacterOverworlds)
			{
				if(player.m_WaitForRespawn == false)
				{
					playerMidPoint += player.transform.position;
					playerGroupSize ++;
				}
			}
			playerMidPoint = playerMidPoint / playerGroupSize;

			foreach(var inGame in hauntsInGame)
			{
				var hauntObj = inGame as MiniHexHaunt;
				float currentDistance = Vector3.Distance(playerMidPoint, hauntObj.transform.position); //Distance isn't accurate due to world radius, but rarely matters much
				var isCandidate = !hauntObj.m_HauntSealed && !hauntObj.m_HauntActive;
				if(isCandidate && currentDistance < closestDistance && !scheduleScourgeList.Contains( hauntObj.m_HexLand.GetHexLandID() ) )
				{
					closestDistance = currentDistance;
					returnHaunt = hauntObj;
				}
			}
		}
		return returnHaunt;
	}

	/// <summary>
	/// Picks the active haunt with the most turns active; on a tie, the first one in list order
	/// wins. Starting at -1 lets a haunt with zero turns still be chosen. Returns null if no haunt
	/// is active.
	/// </summary>
	public MiniHexHaunt GetOldestActiveHaunt()
	{
		var hauntsInGame = GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Haunt);
		MiniHexHaunt returnHaunt = null;
		int longestTimeActive = -1;
		foreach(var haunt in hauntsInGame)
		{
			var mhh = haunt as MiniHexHaunt;
			if(mhh.m_HauntActive && mhh.m_TurnsActiveFor > longestTimeActive)
			{
				returnHaunt = mhh;
				longestTimeActive = mhh.m_TurnsActiveFor;
			}
		}
		return returnHaunt;
	}

	/// <summary>
	/// Same eligibility filter as the candidate test in GetClosestHauntToActivate: not sealed and
	/// not yet active.
	/// </summary>
	List<MiniHexHaunt> GetValidHaunts(List<MiniHexInfo> _inGameHaunts)
	{
		List<MiniHexHaunt> mhhList = new List<MiniHexHaunt>();
		foreach(var inGame in _inGameHaunts)
		{
			var haunt = inGame as MiniHexHaunt;
			if( !haunt.m_HauntSealed && !haunt.m_HauntActive)
				mhhList.Add(haunt);
		}

		return mhhList;
	}

	/// <summary>
	/// Adds to the cooldown, clamps it to 0..m_HauntCoolDown and syncs it. For example, with a
	/// current value of 1, adding -1 gives 0, and a further -1 stays at 0.
	/// </summary>
	public void AddHauntCoolDownTimer (int _add) 
	{
		m_HauntCoolDownTimeCurrent = Mathf.Clamp( m_HauntCoolDownTimeCurrent + _add, 0, m_HauntCoolDown ) ;
		SyncMember("m_HauntCoolDownTimeCurrent");
	}

	/// <summary>
	/// Returns every configured enemy whose level lies in the inclusive range _min.._max; the list
	/// is empty if none match.
	/// </summary>
	public List<FTK_enemyCombat.ID> GetHangManEnemiesToSpawn(int _min, int _max)
	{
		List<FTK_enemyCombat.ID> spawnCandidates = new List<FTK_enemyCombat.ID>();
		foreach( var testEnemy in m_HangManEnemies )
		{
			if( FTK_enemyCombatDB.GetDB().GetEntry( testEnemy ).GetEnemyLevel() >= _min
			 && FTK_enemyCombatDB.GetDB().GetEntry( testEnemy ).GetEnemyLevel() <= _max )
			{
				spawnCandidates.Add( testEnemy );
			}
		}
		return spawnCandidates;
	}

	/// <summary>
	/// Returns null when no haunt is registered for the scourge ID.
	/// </summary>
	public static MiniHexHaunt GetHaunt(FTK_enemyCombat.ID _scourgeType)
	{
		HauntManager hm = GameLogic.Instance.m_HauntManager;
		if(hm.m_HauntDictionary.ContainsKey(_scourgeType))
		{
			return hm.m_HauntDictionary[_scourgeType];
		}
		return null;
	}

	//AbilityFunctions below -> Can change this to use reference if it gets to be too many different character abilities
	public void SpawnVolcanoes()
	{
		StartCoroutine(SpawnVolcanoesSequence());
	}

	/// <summary>
	/// Makes three attempts; an attempt where no hex is found spawns nothing and is not retried.
	/// Each volcano is a networked scene object placed by hex parent index and index, followed by a
	/// state RPC to all clients.
	/// </summary>
	private IEnumerator SpawnVolcanoesSequence()
	{
		int amount = 3;
		for(int i = 0; i < amount;++i)
		{
			HexLand newLand = FTKHex.Instance.GetRandomHexNearPlayers(30.0f, 0, true, true, false, true, true);
			if(newLand)
			{
				yield return new WaitForSeconds(0.5f);
				GameObject volcanoGO = PhotonNetwork.InstantiateSceneObject("MMvolcano", newLand.transform.position, Quaternion.identity, 0, new object[]{false, newLand.m_ParentIndex, newLand.m_Index});
				volcanoGO.GetComponent<MiniHexInfo>().RPCAllSelf("StateDataDeserialize", new object[]{string.Empty, true});
				yield return new WaitForSeconds(0.5f);
			}
		}
		m_ScourgeAbilityDone = true;
	}

	public void BlowUpSanctum()
	{
		StartCoroutine(BlowUpSanctumSequence());
	}

	/// <summary>
	/// Breaks only the first unbroken sanctum found, and waits longer if that sanctum is hidden.
	/// With none left unbroken, it finishes immediately.
	/// </summary>
	private IEnumerator BlowUpSanctumSequence()
	{
		foreach(MiniHexSanctum mhs in GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Sanctum))
		{
			if(mhs.m_SanctumBroken == false)
			{
				GameLogic.Instance.m_SanctumManager.RPCAllSelf("BreakSanctum", new object[]{mhs.m_ID, true, true});
				float wait = 1.5f;
				if(mhs.m_Hidden)
				{
					wait = 3f;
				}
				yield return new WaitForSeconds(wait);
				break;
			}
		}
		m_ScourgeAbilityDone = true;
	}

	public void CloudRegen()
	{
		StartCoroutine(CloudRegenSequence());
	}

	/// <summary>
	/// Aims at three hexes. Each gets up to five random picks to find one that is revealed or has
	/// players in it, and that hex is then unrevealed. If all five picks fail, that target is
	/// skipped.
	/// </summary>
	private IEnumerator CloudRegenSequence()
	{
		int hexTargets = 3;
		for(int i = 0; i < hexTargets; ++i)
		{
			HexLand randomHex = null;
			for (int maxAttempts = 0; maxAttempts < 5; maxAttempts++)
			{
				randomHex = FTKHex.Instance.GetRandomHexNearPlayers(20, 10, true, true, false, false, false);
				if (randomHex != null && (randomHex.m_IsRevealed || randomHex.m_PlayersInHex.Count > 0))
				{
					GameLogic.Instance.UnrevealHexLand(randomHex);
					yield return new WaitForSeconds(0.75f);
					break;
				}
			}
		}
		m_ScourgeAbilityDone = true;
	}

	/// <summary>
	/// Regenerates the hex asset of every enemy and enemy camp whose combat entry can be
	/// randomized; every entry in the list is cast to MiniHexEnemy.
	/// </summary>
	public void DemisActivated()
	{
		List<MiniHexInfo> genSpawnCandidates = new List<MiniHexInfo>();
		genSpawnCandidates.AddRange( GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Enemy) );
		genSpawnCandidates.AddRange( GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.EnemyCamp) );
		foreach( MiniHexEnemy mhe in genSpawnCandidates )
		{
			if( mhe.m_EnemyCombat.CanBeRandomized() )
			{
				mhe.GenerateEnemyHexAsset( false );
			}
		}
	}

	/// <summary>
	/// Shrinks the dark clouds on every hex info.
	/// </summary>
	public void DiscipleKilled() 
	{
		foreach (HexInfo hexInfo in GameFlowMC.Instance.m_HexInfos)
		{
			hexInfo.ScaleDownDarkClouds();
		}
	} 
	
	public void CoalHeartKilled() 
	{
		GameLogic.Instance.m_VolcanoManager.DestroyAllVolcanoes(); //Destroying all volcanoes
	} 
	
	/// <summary>
	/// Regenerates only the enemies and camps flagged with the Demis visual.
	/// </summary>
	public void DemisKilled() 
	{
		List<MiniHexInfo> eliteGen = new List<MiniHexInfo>();
		eliteGen.AddRange( GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Enemy) );
		eliteGen.AddRange( GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.EnemyCamp) );
		foreach( MiniHexEnemy mhe in eliteGen )
		{
			if( mhe.m_IsDemisVisual == true )
			{
				mhe.GenerateEnemyHexAsset( false );
			}
		}
	}
}
