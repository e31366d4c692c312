/*
 * Spawns and updates overworld enemies each turn and keeps a cool-down list of hexes that new
 * enemies may not use. UpdateTurn ages that list first. Unless it is dusk, UpdateTrickleEnemy then
 * picks spawn hexes for each realm. Next, existing enemies and camps are updated. At dusk they are
 * cleaned up; otherwise a coroutine sends the spawn RPCs for the picks. For saving, the cool-down
 * hexes become HexLandIDs and are rebuilt on load, and realm kill counts are shared through
 * SyncMember.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GridEditor;

public class EnemyManager : GameLogicManagerBase
{
	#region Public Member Data

    /// <summary>
    /// Queue in order of arrival: each hex blocks spawning on itself and its neighbours, and the
    /// oldest entry leaves every m_TurnCountReset turns.
    /// </summary>
    public List<HexLand> m_EnemyTargetCoolDown = new List<HexLand>();
	int m_TurnCountReset = 3;

	#endregion

	#region Serialized
	[FTKSerialize]
	HexLandID[] m_EnemyTargetCoolDownSerialized;
	
	[FTKSerialize]
	int m_TurnCount;
	
	[FTKSerialize]
	[ExplicitSync]
	public Dictionary<FTK_realm.ID, int> m_RealmKillCount = new Dictionary<FTK_realm.ID, int>();
	#endregion //Serialized
	
	#region Private Member Data
	
    [System.NonSerialized]
	List<TrickleEnemy> m_TrickleEnemyList = new List<TrickleEnemy>();
	#endregion
	
	protected override void Awake()
	{
		base.Awake();
	}

#region Initialize

    public override void Initialize(bool _isLoadGame)
    {
		// A new game starts every realm at zero kills; a loaded game takes the serialized
		// dictionary.
		if( _isLoadGame == false )
		{
			foreach( FTK_realm.ID realm in GameLogic.Instance.m_BigHexInRealm.Keys )
			{
				m_RealmKillCount.Add(realm, 0);
			}
			SyncMember(m_RealmKillCount);
		}
	}

	/// <summary>
	/// The synced copy arrives with plain int keys, which are cast back to realm IDs. Values are
	/// overwritten or added, and keys missing from the copy are left as they are.
	/// </summary>
	public void SyncRealmKillCount(object _obj, object _val)
    {
		Dictionary<FTK_realm.ID, int> objRKC = (Dictionary<FTK_realm.ID, int>)_obj;
		Dictionary<int, int> valRKC = (Dictionary<int, int>)_val;
		
		foreach( KeyValuePair<int, int> kvp in valRKC)
		{
			objRKC[(FTK_realm.ID)kvp.Key] = kvp.Value;
		}
		
		return;
    }
#endregion //Initialize

	#region public API

    public void AddToEnemyTargetCoolDown( HexLand _hex )
    {
		// The timer restarts only when the list was empty, so adding a hex does not delay the
		// removal of older ones.
		if( m_EnemyTargetCoolDown.Count == 0 )
		{
			m_TurnCount = 0;
		}
        m_EnemyTargetCoolDown.Add(_hex);
    }
	
    public void AddToKillCount( FTK_realm.ID _realm )
    {
        // The realm must already have a key, which Initialize adds for every realm; the indexer
        // throws for a missing key.
        m_RealmKillCount[_realm]++;
    }


    public bool KillCountAchieved( FTK_realm.ID _realm )
    {
        return false; // No longer using realm kill count (Aug 31, 2016)
    }
	#endregion //Public API

    public override void UpdateTurn(bool _isNewRound)
    {
        List<MiniHexInfo> list = GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Enemy);
        List<MiniHexInfo> campList = GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.EnemyCamp);

        
		//Check this first so we don't kill off enemies that are about to spawn
		if (m_EnemyTargetCoolDown.Count > 0 )
		{
			m_TurnCount++;

			// Example: with a reset of 3, a hex added to an empty list is removed on the third
			// UpdateTurn after that.
			if( m_TurnCount >= m_TurnCountReset )
			{
				m_EnemyTargetCoolDown.RemoveAt(0);
				m_TurnCount = 0;
			}
		}
		else
		{
			m_TurnCount = 0;
		}

		//Don't spawn overworld enemies at dusk
		if (FTKHub.Instance.m_TimeOfDayProperties.m_CurrentTOD != TimeOfDayProperties.TimeOfDay.Dusk)
        {
            UpdateTrickleEnemy(_isNewRound);
        }
        
        // Entries are cast to the enemy type, and null entries are skipped.
        foreach (MiniHexEnemy mhe in list)
        {
            if( mhe != null )
            {
            	mhe.UpdateTurn(_isNewRound);
            }
        }

        foreach (MiniHexEnemyCamp mhe in campList)
        {
			if( mhe != null )
			{
          		  mhe.UpdateTurn(_isNewRound);
			}
        }

        // At dusk no spawns were picked this turn, so existing enemies are cleaned up instead and
        // no coroutine starts.
        if (FTKHub.Instance.m_TimeOfDayProperties.m_CurrentTOD == TimeOfDayProperties.TimeOfDay.Dusk)
        {
            foreach (MiniHexEnemy mhe in list)
                mhe.EnemyDayTimeCleanup();
            foreach (MiniHexEnemyCamp mhec in campList)
                mhec.EnemyDayTimeCleanup();
        }
        else
        {
            StartCoroutine(TrickleOverworldEnemies_CR(_isNewRound));
        }

        SyncMember(m_RealmKillCount);
    }

	void UpdateTrickleEnemy( bool _isNewRound )
    {
        m_TrickleEnemyList.Clear();
		foreach( FTK_realm.ID realm in GameLogic.Instance.m_BigHexInRealm.Keys )
        {
            int baseAmount = GameDefinition.Instance.GetRealmProperties(realm).m_BaseEnemyAmount;
            GameStage stage = GameDefinition.Instance.GetRealmStage(realm);
            bool useInitialPop = false;

            if (stage != null)
            {
                // A completed stage keeps a third of the base amount, rounded down by integer
                // division; 10 becomes 3.
                if (stage.IsCompleted)
                {
                    baseAmount /= 3;
                }
                else if (_isNewRound)
                {

                    // On a new round, the initial population applies only to stages no later than
                    // the current game stage.
                    if (stage.m_StageIndex <= GameDefinition.Instance.GetGameStage().m_StageIndex)
                        useInitialPop = true;
                }
            }

            // Counts the enemy POIs already in the realm, so only the shortfall is tried.
            int enemyCount = 0;
            foreach(HexLand hex in GameLogic.Instance.m_HexInRealm[realm])
            {
                if (hex.GetPOI() is MiniHexEnemy)
                {
                    enemyCount++;
                }
            }

            // Example: base 8 with 2 present gives 6 tries, each with a 1/6 chance raised to the
            // 0.25 floor; a single missing enemy spawns for certain. With no shortfall nothing is
            // tried.
            int numberToSpawn = baseAmount - enemyCount;
            float percentChance = 0;
            if (numberToSpawn > 0)
            {
                percentChance = 1f / numberToSpawn;
                percentChance = Mathf.Clamp(percentChance, 0.25f, 1);
            }

            // The initial population ignores enemies already present: every try succeeds, and the
            // count is a share of the base, for example 0.5 × 8 = 4.
            if( useInitialPop )
            {
                if (FTKHub.Instance.m_TimeOfDayProperties.IsFirstDayIndex() && (GameDefinition.Instance.m_NightRounds > 0 || GameFlow.Instance.m_RoundCount == 0))
                {
                    percentChance = 1;
                    numberToSpawn = FTKUtil.RoundToInt(GameLogic.Instance.m_StartMorningEnemyPercent * baseAmount);
                }
                else if (FTKHub.Instance.m_TimeOfDayProperties.IsFirstNightIndex() && (GameDefinition.Instance.m_DayRounds > 0 || GameFlow.Instance.m_RoundCount == 0))
                {
                    percentChance = 1;
                    numberToSpawn = FTKUtil.RoundToInt(GameLogic.Instance.m_StartNightEnemyPercent * baseAmount);
                }
            }
            for (int i = 0; i < numberToSpawn; i++)
            {
                if (Random.value < percentChance)
                {
                    // A null hex or a hex under cool-down just uses up that try.
                    HexLand randHex = FTKHex.Instance.GetAnyRandomRealmHex(realm, FTK_realmDB.Get(realm).m_SpreadOutEnemies, null, null, false);
                    if (randHex != null)
                    {
                        if (!IsCoolDownHex(randHex))
                        {
                            FTK_enemyCombat.ID enemy = GameLogic.Instance.GetRealmSpawnEnemy(randHex.m_HexInfo.m_Realm, randHex.m_Type);
                            if (enemy != FTK_enemyCombat.ID.None)
                            {
                                bool isCamp = false;
                                // A sea hex makes a camp when the enemy has a boat. A land hex
                                // makes one when the enemy has a camp type and a roll falls under
                                // the realm's camp chance.
                                if (randHex.m_Type == HexLand.Type.Sea)
                                {
                                    FTK_enemyCombat combat = FTK_enemyCombatDB.Get(enemy);
                                    if (combat.m_Boat != FTKDict_EnemyBoats.EnemyBoats.None)
                                    {
                                        isCamp = true;
                                    }
                                }
                                else
                                {
                                    if (FTK_enemyCombatDB.GetDB().GetEntry(enemy).m_Camp != GridEditor.FTK_enemyCombat.EnemyCampType.None && Random.value < GameDefinition.Instance.GetRealmProperties(randHex.m_HexInfo.m_Realm).m_EnemyCampChance)
                                    {
                                        isCamp = true;
                                    }
                                }
                                
                                randHex.m_POI = FTKHub.Instance.m_StartPOI; // temporarily put in a fake POI, which we then overwrite on the other side
                                m_TrickleEnemyList.Add(new TrickleEnemy(randHex, enemy, isCamp));   
                            }
                        }
                    }
                }
            }
       
        }
        
    }
    
    IEnumerator TrickleOverworldEnemies_CR( bool _isNewRound )
    {
	    // SetWaitRound and ResumeWaitRound enclose the whole spawn pass, and they are called as a
	    // pair.
	    GameLogic.Instance.SetWaitRound();

        // Sends two spawn RPCs per frame. With 5 picks, the coroutine yields after the 2nd and
        // after the 4th.
        int numberToSpawnPerFrame = 2;
        int count = numberToSpawnPerFrame;
        int spawnCount = 0;
        foreach (TrickleEnemy tr in m_TrickleEnemyList)
        {
            // The placeholder must be cleared before the spawn RPC puts the real POI on the hex.
            tr.m_HexLand.m_POI = null; // remove the temporary POI

            if( tr.m_IsCamp)
            {
                // Sends the hex's parent index, its index, and the enemy ID name as a string.
                GameFlowMC.Instance.RPC("SpawnEnemyCampHex", tr.m_HexLand.m_ParentIndex, tr.m_HexLand.m_Index, tr.m_Enemy.ToString());
            }else
            {
                GameFlowMC.Instance.RPC("SpawnEnemyHex", tr.m_HexLand.m_ParentIndex, tr.m_HexLand.m_Index, tr.m_Enemy.ToString());
            }
            if (--count == 0)
            {
                count = numberToSpawnPerFrame;
                yield return null;
            }
            spawnCount++;
        }
        
        // The enemy tutorial is shown only when at least one enemy was spawned.
        if( spawnCount > 0 )
        {
	        FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.EnemyInfo, false, true);	
        }
        
		GameLogic.Instance.ResumeWaitRound();
       
    }

    /// <summary>
    /// Blocked when the hex is in the cool-down list or is a neighbour of any hex in it. The n
    /// check skips null or destroyed neighbour objects.
    /// </summary>
    bool IsCoolDownHex(HexLand _hex)
    {
        if (m_EnemyTargetCoolDown.Contains(_hex))
        {
            return true;
        }

        foreach( HexLand hex in m_EnemyTargetCoolDown )
        {
            foreach( HexLand n in hex.m_Neighbors )
            {
                if (n && n == _hex)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// One pending spawn: the target hex, the enemy type, and whether it becomes a camp.
    /// </summary>
    struct TrickleEnemy
    {
        public HexLand m_HexLand;
        public FTK_enemyCombat.ID m_Enemy;
        public bool m_IsCamp;
        
        public TrickleEnemy(HexLand _hl, FTK_enemyCombat.ID _e, bool _isCamp)
        {
            m_HexLand = _hl;
            m_Enemy = _e;
            m_IsCamp = _isCamp;
        }
    }

    #region Serialize/Deserialize
    /// <summary>
    /// Turns each cool-down hex into its ID, in list order, so the order of removal survives a
    /// save.
    /// </summary>
    public override void StateDataSerializePrepare()
    {
        base.StateDataSerializePrepare();
        
        m_EnemyTargetCoolDownSerialized = new HexLandID[m_EnemyTargetCoolDown.Count];
        int i = 0;
		foreach (HexLand hex in m_EnemyTargetCoolDown)
		{
			m_EnemyTargetCoolDownSerialized[i++] = hex.GetHexLandID();
		}
    }

    /// <summary>
    /// Rebuilds the list from the saved IDs, where a null array means an empty list, and then
    /// releases the array.
    /// </summary>
    public override void StateDataDeserializeDone()
    {
        m_EnemyTargetCoolDown.Clear();
        if (m_EnemyTargetCoolDownSerialized != null)
        {
            foreach (HexLandID hlid in m_EnemyTargetCoolDownSerialized)
            {
                m_EnemyTargetCoolDown.Add( hlid.GetHexLand() );
            }
        }
        m_EnemyTargetCoolDownSerialized = null;
        base.StateDataDeserializeDone();
    }


    #endregion
}
