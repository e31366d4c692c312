/*
 * Animated trap in a dungeon diorama, driven by the dungeon state machine and by animator events.
 * Setup stores the parent diorama and type, and Prepare registers and shows the trap. Activate
 * either drops the victim from the encounter queue at once or triggers the trap animation, whose
 * hit event calls HitCharacterDummy. That hit reads m_TrapOutput, which must already be set. On a
 * failed roll it applies damage or death, plays reactions, and registers animation callbacks that
 * return the victim to idle or respawn it. Skilled characters get different proceed and disarm
 * slot outputs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GridEditor;

public class DungeonTrap : MonoBehaviour
{
    /// <summary>
    /// Runtime-only and not serialized with the prefab; assigned by Setup.
    /// </summary>
    [System.NonSerialized]
    public DioramaDungeon m_ParentDiorama;
    /// <summary>
    /// Assigned by Prepare from the current character's hex POI.
    /// </summary>
    [System.NonSerialized]
    public MiniHexDungeon m_DungeonHex;
    [System.NonSerialized]
    public MiniHexDungeon.EncounterType m_Type;
    /// <summary>
    /// Found among children in Awake; Activate sets its TrapActivate trigger.
    /// </summary>
    [System.NonSerialized]
    public Animator m_Animator;

    public Weapon.WeaponType m_WeaponType;
    public Weapon.WeaponSubType m_WeaponSubType;
    public FTK_dungeonTrap.ID m_ID;

    /// <summary>
    /// Set by Activate. HitCharacterDummy and the animation callbacks all act on this dummy.
    /// </summary>
    [System.NonSerialized]
    public CharacterDummy m_TrapVictim;

    public List<GameObject> m_ExtraAssets = new List<GameObject>();

    public float m_TrapTime = 0.15f; // this handles the sub animation sequence and audio (really just the hit timing)
    public float m_TrapRunFailDelay = 0.0f; // this is a delay before sending the call to end the trap encounter
    public float m_TrapMissOffset = 0.3f;
    /// <summary>
    /// Cleared by Prepare and set by DisarmTrap.
    /// </summary>
    [System.NonSerialized]
    public bool m_Disarmed = false;

    public GameObject m_ParticlePrefab;
    public Transform m_ParticleTarget;

    /// <summary>
    /// Roll result read by Activate and HitCharacterDummy through m_Passed, m_Value and m_Meaning,
    /// so it must be assigned before Activate.
    /// </summary>
    public uiSlotLegend.SlotOutput m_TrapOutput;

    public GameObject m_SoundObject;
    /// <summary>
    /// Set by Activate. When true, a failed roll still deals damage but skips the run-hit
    /// reactions.
    /// </summary>
    [System.NonSerialized]
    private bool m_IsDisarming = false;
    
    private void Awake()
    {
        m_Animator = GetComponentInChildren<Animator>();

        if (m_Animator == null)
        {
            Debug.LogError("No Animator Found On Trap");
        }
    }

    public FTK_slotOutput.ID GetProceedOutput(CharacterOverworld _cow)
    {
		// Characters with the trap-proceed skill use the skilled proceed output from the trap's
		// database entry.
		if( _cow.m_CharacterStats.m_CharacterSkills.m_TrapProceed )
			return GetDB().m_SkilledProceed;

        return GetDB().m_Proceed;
    }
    public FTK_slotOutput.ID GetDisarmOutput(CharacterOverworld _cow)
    {
		if( _cow.m_CharacterStats.m_CharacterSkills.m_TrapDisarm )
			return GetDB().m_SkilledDisarm;

        return GetDB().m_Disarm;
    }
    
    #region Setup Trap - Trap Use
    //Setup is called from Dioramadungeon to pass the parent into the trap
    public void Setup(DioramaDungeon _parent, MiniHexDungeon.EncounterType _type)
    {
        m_ParentDiorama = _parent;
        m_Type = _type;
    }
    //This is called only if the particular hit is encountered
    public void DisplayStaticMessage()
    {  
        string val = FTKHub.Localized<Google2u.TextMisc>(GetDB().m_Display);
        uiStaticMessageHud.Instance.ShowStaticMessage(val, string.Empty);
    }
    //Called in DungeonController.HandleState(DungeonEncounter)
    public void Prepare()
    {
        // Casts the current character's hex POI, so the character is expected to stand on a
        // dungeon hex.
        m_DungeonHex = (MiniHexDungeon)GameLogic.Instance.GetCurrentCOW().m_HexLand.m_POI;
        m_Disarmed = false;

        // Registers itself as the diorama's active trap before it is shown.
        m_ParentDiorama.m_ActiveTrap = this;
        gameObject.SetActive(true);

        ToggleExtraAssets(true);
    }
    //Called at the end of the proceed state in dungeon controller
    public void Activate(CharacterDummy _victim, bool _isDisarming)
    {
        m_TrapVictim = _victim;

        // If the roll passed and the trap does not fire on a successful run, the victim leaves the
        // queue at once with no sound or animation. Otherwise the sound plays and the animation
        // starts.
        if (m_TrapOutput.m_Passed && !GetDB().m_ActivateTrapOnSuccessfulRun)
        {
            EncounterSessionMC.Instance.RemoveFromQueue(m_TrapVictim.FID);
            return;
        }

        PlayTrapSound();
        m_IsDisarming = _isDisarming;
        m_Animator.SetTrigger("TrapActivate");
    }
    //This is called by the animator event when the trap "hits"
    public void HitCharacterDummy()
    {
        // We miss or dodge
        if (!m_TrapOutput.m_Passed)
        {
            PlayImpactSound();

            // Do Damage to Attacker
            DummyDamageInfo info = new DummyDamageInfo();
            // Damage is the roll value, except for a Death meaning, which uses the victim's full
            // health. Example: with health 12 and value 4, new health is 8; with Death, damage is
            // 12 and new health is 0.
            info.m_Damage = m_TrapOutput.m_Value;
            if (m_TrapOutput.m_Meaning == FTK_slotOutputMeaning.ID.Death)
                info.m_Damage = m_TrapVictim.m_CharacterOverworld.m_CharacterStats.m_HealthCurrent;

            info.m_NewHealth = m_TrapVictim.m_CharacterOverworld.m_CharacterStats.m_HealthCurrent - info.m_Damage;

			FTKUI.Instance.m_PlayerSlots.ApplyDungeonEventSlotOutputMeaning( m_TrapVictim.m_CharacterOverworld, m_TrapOutput );

			//Can directly call death sequence, as attacker dummy is always self, and attacker script is always local
			
			if( !m_IsDisarming )
            {
                // Running through the trap: the run is paused and marked as hit, then either the
                // death path or the heavy-hit path plays.
                m_TrapVictim.m_PauseRun = true;
                m_TrapVictim.m_RunHit = true;

				// A victim now waiting to respawn is removed from the queue and given the death
				// effects only when it has a sanctum ID; without one, this branch does nothing
				// more.
				if( m_TrapVictim.m_CharacterOverworld.m_WaitForRespawn )
				{
					StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved( FTK_achievement.ID.ACH_DIE_FROM_TRAP );
                    // Can only ressurect somewhere with a sancutuary... at least for now...
                    if (m_TrapVictim.m_CharacterOverworld.m_CharacterStats.m_MySanctumID != FTK_sanctumStats.ID.None)
                    {
                        EncounterSessionMC.Instance.RemoveFromQueue(m_TrapVictim.FID);
                        DefaultFXBundles.Instance.m_FXBundles["Death"].Play(m_TrapVictim.m_EventListener);
                        //Many Death Animations Last Different Amounts, so this will call back when done to respawn
                        FTKHub.Instance.m_CameraShakeManager.CameraShake(2, FTKHub.Instance.m_OverlayCamera);
                        // DeathAnimFinished is polled during the DeathLight state and respawns the
                        // victim near the end of it.
                        m_TrapVictim.RegisterAnimStateUpdate(CharacterEventListener.CombatAnimTrigger.DeathLight, DeathAnimFinished);
                    }
				}
                else
                {
				    EncounterSessionMC.Instance.RemoveFromQueue( m_TrapVictim.FID );
                    m_TrapVictim.m_EventListener.CombatTrigger( CharacterEventListener.CombatAnimTrigger.TrapHit );
                    DefaultFXBundles.Instance.m_FXBundles["DamagedHeavy"].Play(m_TrapVictim.m_EventListener);
                    FTKHub.Instance.m_CameraShakeManager.CameraShake(1, FTKHub.Instance.m_OverlayCamera);
                    // ReturnToIdleFinished runs once the dummy enters Idle and sets m_BackToIdle.
                    m_TrapVictim.RegisterAnimStateEnter( CharacterEventListener.CombatAnimTrigger.Idle, ReturnToIdleFinished);
                }
            }			
			else if( m_TrapVictim.m_CharacterOverworld.m_WaitForRespawn )
			{
				// A disarming victim who dies still earns the trap-death achievement but gets none
				// of the run reactions.
				StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved( FTK_achievement.ID.ACH_DIE_FROM_TRAP );
			}

			HitEffectManager.Instance.GetDefaultHitEffect(m_WeaponType, m_WeaponSubType).Play( m_TrapVictim.m_EventListener, info, HitEffect.Flag.Normal );


            // Only in the Disarm Trap Fail state does a hit schedule failFinished one second
            // later.
            if( EncounterSessionMC.Instance.m_VoteFSM.ActiveStateName == "Disarm Trap Fail" )
                StartCoroutine( DisarmFailSequence() );

        }
        else
        {
            // On a passed roll, only a running victim leaves the queue here; a disarming one does
            // not.
            if (!m_IsDisarming)
            {
                //Activate It
                EncounterSessionMC.Instance.RemoveFromQueue(m_TrapVictim.FID);
            }
        }
        
    }

	private void DeathAnimFinished( AnimatorStateInfo _sinfo )
	{
		// Waits until the state is past 90% of its length. Unregistering first stops later updates
		// from respawning the victim again.
		if( _sinfo.normalizedTime > 0.9f )
		{
			m_TrapVictim.UnregisterAnimStateUpdate( CharacterEventListener.CombatAnimTrigger.DeathLight, DeathAnimFinished );
            // Respawns at the victim's current hex as a sanctum resurrection, with
            // ReturnToIdleFinished as the continuation, waiting on this client only.
            m_TrapVictim.m_CharacterOverworld.RespawnRPC( m_TrapVictim.m_CharacterOverworld.m_HexLand.GetHexLandID(),
				CharacterOverworld.ResurrectionType.Sanctum, new ContinueFSM( ReturnToIdleFinished, ContinueFSM.WaitClients.Self ) );
		}
    }

    private void ReturnToIdleFinished()
	{
		m_TrapVictim.m_BackToIdle = true;
    }

    public IEnumerator DisarmFailSequence()
    {
        yield return new WaitForSeconds(1.0f);
        EncounterSessionMC.Instance.m_VoteFSM.SendEvent("failFinished");
    }

    public IEnumerator DestroyTrapSequence()
    {
        yield return new WaitForSeconds(1.0f);

		// Only the master client sends destroyTrapComplete, one second after the coroutine starts.
		if( EncounterSessionMC.Instance.IsMasterClient )
			EncounterSessionMC.Instance.m_VoteFSM.SendEvent( "destroyTrapComplete" );
    }

    private void ToggleExtraAssets(bool _toggle)
    {
        foreach (GameObject go in m_ExtraAssets)
        {
            go.SetActive(_toggle);
        }
    }
    
    public void TrapCleanup()
    {

        // Hides the trap and its extra assets; Prepare shows them again.
        gameObject.SetActive(false);
        ToggleExtraAssets(false);
    }

    public void DisarmTrap()
    {
        FTKHub.Instance.m_CameraShakeManager.CameraShake(1, FTKHub.Instance.m_OverlayCamera);

        m_Disarmed = true;
        // The disarm effect is parented to the trap but moved to the encounter's position in the
        // diorama.
        GameObject go = Instantiate(FTKHex.Instance.m_TrapDisarmFX, transform, false) as GameObject;
        go.transform.position = m_ParentDiorama.m_DungeonEncounter.transform.position;
        AudioManager.Instance.AudioEvent("Play_gui_ex_trap_disarm", null);
		StatsAchievements.StatsAchievements.TryPlayerStatisticAddValue(FTK_statistic.ID.STAT_TRAPS_DISARMED, 1);
    }
    //Called at t 0.1 in the case of a failed disarm
    public void DisarmTrapFail()
    {    
        FTKHub.Instance.m_CameraShakeManager.CameraShake(2, FTKHub.Instance.m_OverlayCamera);
    }
    #endregion

    #region Slot and legend
    public virtual void ProceedSlotsAndLegend(CharacterOverworld _cow)
    {
        // Looks up the slot output for its test skill. Both calls resolve the same skilled or
        // unskilled ID for this character.
        FTK_slotOutput output = FTK_slotOutputDB.GetDB().GetEntry(GetProceedOutput(_cow)); 
        uiSlotLegend.Instance.InitializeLegend(_cow, GetProceedOutput(_cow), output.m_TestSkill);             
    }
    public void DisarmSlotsAndLegend(CharacterOverworld _cow)
    {   
        FTK_slotOutput output = FTK_slotOutputDB.GetDB().GetEntry(GetDisarmOutput(_cow));
        uiSlotLegend.Instance.InitializeLegend(_cow, GetDisarmOutput(_cow), output.m_TestSkill);               
    }
    #endregion

    public void TrapCameraShake( int _lvl )
    {
        FTKHub.Instance.m_CameraShakeManager.CameraShake(_lvl, FTKHub.Instance.m_OverlayCamera);
    }

    public void PlayTrapSound()
    {   
        AudioManager.Instance.AudioEvent(GetDB().m_TrapSound, m_SoundObject);
    }

    public void PlayImpactSound()
    {
        AudioManager.Instance.AudioEvent(GetDB().m_ImpactSound, m_SoundObject);
    }

    public FTK_dungeonTrap GetDB()
    {
        return FTK_dungeonTrapDB.GetDB().GetEntry( m_ID );
    }

    public void PlayTrapFX()
    {
        // Spawns the particle only when both the prefab and the target are set. The instance is
        // not kept afterwards.
        if( m_ParticlePrefab && m_ParticleTarget )
        {
            GameObject go = (GameObject)Instantiate( m_ParticlePrefab, m_ParticleTarget.position, m_ParticleTarget.rotation );
        }
    }
}
