/*
 * Runs one combatant in a diorama battle, player or enemy. It holds that combatant's turn state,
 * status effects (m_SufferingProficiencies), queued HUD text and movement on the stage. A turn
 * starts with the EngageBattle RPC. StepOut and EngageAttack then choose between scared, confused,
 * automated or manual input. The resulting damage records are played by PlayAttackSequence on the
 * attacker and by RespondToHit/RespondToDodge on each victim. Update watches the avatar animator's
 * base layer to detect attack start, slide movement and the return to IDLE, which leads to
 * ActionCompleted and the "AnimationFinished" event on the dummy's state machine. Most public
 * senders route by name through RPCAllSelf to a [PunRPC] method that does the work on each client.
 * Enemies are told apart by `this is EnemyDummy` or by m_CharacterOverworld being unset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using GridEditor;
using StatsAchievements;
using FTKHelp;
using FTKItemName;

public class CharacterDummy : FTKNetworkNonMC
{
	/// <summary>
	/// Static and shared by every dummy. SetAsDefender writes it when a Normal, AOE or SplashCentre
	/// defend marker is shown; the SplashLeft and SplashRight markers leave it unchanged.
	/// </summary>
	public static CharacterDummy gCurrentDefender;

	/// <summary>
	/// True while DisplayNextHud is showing a message. StartMessageQue checks it so that only one
	/// message is on screen at a time.
	/// </summary>
	[NonSerialized] public bool m_HudMessageDisplaying = false;
	/// <summary>
	/// The four lists below form one queue of parallel entries. SpawnHudTextRPC appends to all four
	/// and DisplayNextHud removes index 0 from all four, so index 0 in each list describes the same
	/// message and the lists must stay the same length.
	/// </summary>
	[NonSerialized] public List<string> m_HudMessageQue = new List<string>();
	[NonSerialized] public List<string> m_HudAudioQue = new List<string>();
	[NonSerialized] public List<HudTextManager.HudTextID> m_HudMessageTypeQue = new List<HudTextManager.HudTextID>();
	[NonSerialized] public List<FTK_proficiencyTable.ID> m_HudMessageProfQue = new List<FTK_proficiencyTable.ID>();

	public CharacterEventListener m_EventListener;
	public PlayMakerFSM m_EngageBattleFSM;
	public CharacterDummyStatusFX	m_DummyFX;

	/// <summary>
	/// Control flags for RunCoroutine, which clears them when it starts. m_PauseRun ends the first
	/// run loop early. m_RunHit makes the second phase wait until m_BackToIdle turns true before
	/// the dummy runs on.
	/// </summary>
	[NonSerialized] public bool m_PauseRun = false;
	[NonSerialized] public bool m_RunHit = false;
	[NonSerialized] public bool m_BackToIdle = false;

	/// <summary>
	/// m_CanFlee is copied from InitDummyForCombat. m_DidFlee is cleared in OnEnable and set to the
	/// success flag by FleeRPC_CR; GetLeftDummy and the confused belt-item path read it.
	/// </summary>
	[NonSerialized] public bool m_CanFlee = false;
	[NonSerialized] public bool m_DidFlee = false;
	public float m_FleeTurnBackTime = 1.0f;
	[NonSerialized] public bool m_CriticalStrike = false;

	[NonSerialized] public SpecialAttack m_SpecialAttack = SpecialAttack.None;

	/// <summary>
	/// Net health change applied to the attacker after its attack animation. PlayAttackSequence
	/// fills it. A positive value is dealt as damage and a negative value is healed by its absolute
	/// amount (see PostAttackHealthModSequence). Zero skips that step entirely.
	/// </summary>
	[NonSerialized] public int m_PostAttackHealthMod;
	/// <summary>
	/// Filled to the weapon's m_AmmoCapacity at combat start and on reload, and lowered by one for
	/// each gun-shot proficiency attack. Change it through SetCurrentAmmo.
	/// </summary>
	[NonSerialized, ExplicitSync] public int m_CurrentAmmo = 0;

	/// <summary>
	/// AddProfToDummy appends one category each time it applies a proficiency. The list is cleared
	/// at combat init and at every EngageBattle, so it covers only the current turn.
	/// </summary>
	[NonSerialized] public List<ProficiencyBase.Category> m_AttackProfHistory = new List<ProficiencyBase.Category>();
	/// <summary>
	/// Active status effects keyed by category, so at most one record per category exists at a
	/// time. Every status property below is just a key test on this map.
	/// </summary>
	[NonSerialized] public Dictionary<ProficiencyBase.Category, ProficiencyRecord> m_SufferingProficiencies = new Dictionary<ProficiencyBase.Category, ProficiencyRecord>();

	[NonSerialized] public CharacterOverworld	m_CharacterOverworld;

	/// <summary>
	/// StepOutRPC resets this before the dummy moves toward its victim.
	/// </summary>
	[NonSerialized] public bool m_IsArriveAtAttackPos = false;
	[NonSerialized] public bool m_IsArrivedAtStart = false;
	[NonSerialized] public Quaternion m_StartRotation;
	/// <summary>
	/// Position captured in StepOutRPC at the start of the turn. ActionMove interpolates between it
	/// and a point in front of the dummy, so the attack slide always returns to this spot.
	/// </summary>
	private Vector3 m_StartPos;
	private Vector3 m_EndPos;
	[NonSerialized] public bool m_IsMovingBack = false;
	
	[NonSerialized] public PlayMakerFSM m_CharacterDummyFSM;
	[NonSerialized] public bool m_CombatFinished;

	[NonSerialized] public FTKPlayerID m_CurrentVictimID;

	/// <summary>
	/// m_DioramaTargetID selects the stage marker that InitDummyForCombat places the dummy on.
	/// m_DioramaTargetIndex picks the entry in m_AttackSlide.m_Distances and the neighbour slot
	/// used by GetLeftDummy/GetRightDummy.
	/// </summary>
	[NonSerialized] public int m_DioramaTargetIndex;
	[NonSerialized] public int m_DioramaTargetID;

	/// <summary>
	/// Written from the EngageBattle argument each turn.
	/// </summary>
	bool					m_IsFirstAttack = true;

	/// <summary>
	/// EngageBattle clears this flag on every dummy in the session and then sets it on the one
	/// taking its turn. While it is set, Update turns that dummy toward its victim each frame.
	/// </summary>
	[NonSerialized] public bool m_IsAttacking = false;
	[NonSerialized] public bool m_IsAlive = false;

	/// <summary>
	/// Attack-slide timing used by ActionMove. m_SlideInit asks ActionMove to read the
	/// AttackSlideStart/AttackSlideStop clip events; it is cleared once read. Start, stop and
	/// duration are then stored as normalized state time. A negative m_CurrentJumpDir plays the
	/// slide backwards.
	/// </summary>
	[NonSerialized] public bool m_SlideInit = false;
	[NonSerialized] public float m_CurrentSlideStart;
	[NonSerialized] public float m_CurrentSlideStop;
	[NonSerialized] public float m_CurrentSlideDuration;
	[NonSerialized] public float m_CurrentAnimSpeed;
	[NonSerialized] public float m_CurrentJumpDir;
	/// <summary>
	/// Index into the current clip's event array where the next slide search begins. ActionStart
	/// resets it to 0 for each attack, and ActionMove moves it past each stop event it uses, so a
	/// clip with several start/stop pairs uses them in order.
	/// </summary>
	[NonSerialized] public int m_EventSearchIndex;
	[NonSerialized] public bool m_AttackFXPlayed = false;

	/// <summary>
	/// m_DamageInfo describes what this dummy suffers as a defender; SetDefendType fills it.
	/// m_AttackInfo is the main record of the attack this dummy is carrying out, set in
	/// PlayAttackSequence.
	/// </summary>
	[NonSerialized] public DummyDamageInfo m_DamageInfo;
	[NonSerialized] public DummyDamageInfo m_AttackInfo;

	[System.NonSerialized] public bool m_ActionAnimationPlayed = false;

	/// <summary>
	/// Set when a sanctum revive happens during a hit, a damage-over-time tick or post-attack
	/// damage. While it is set, RespondToHit does not apply the incoming proficiency.
	/// </summary>
	[System.NonSerialized] public bool m_SanctumRevived = false;
	/// <summary>
	/// Latch in Update. It turns on when an attack-like base-layer state is entered and off on the
	/// next IDLE, so ActionStart and ActionCompleted each run once per attack.
	/// </summary>
	bool m_IsAttackAnimation = false;
	protected bool m_IsDeathAnimationPlayed = false;

	/// <summary>
	/// Taunt bonuses added on top of the Armor/Resist proficiency values in ArmorMod and ResistMod.
	/// m_ResistDeathPoints is kept at zero or above by AddResistDeathPoints.
	/// </summary>
	[HideInInspector] public int m_TauntArmor;
	[HideInInspector] public int m_TauntResist;
	[HideInInspector] public int m_ResistDeathPoints;

	/// <summary>
	/// Extra victims of a splash or AOE hit, stored on the main victim by PlayAttackSequence.
	/// RespondToHit and RespondToDodge walk this list with _mainVictim false, so the extra victims
	/// never recurse further.
	/// </summary>
	[NonSerialized] public List<CharacterDummy> m_OtherVictims;
	/// <summary>
	/// The dummy whose attack is being received, set in SetDefendType. RespondToHit uses it for
	/// struck direction, ragdoll force and impact sound.
	/// </summary>
	CharacterDummy m_AttackByDummy;
	public DummyAttackSlide m_AttackSlide;
	public Proficiency_RushInterrupt m_RushInterrupt;

	/// <summary>
	/// Per-trigger multicast handler tables. CreateAvatar hooks OnAnimStateEnter/OnAnimStateUpdate
	/// to the avatar's events, and those two methods dispatch into these maps.
	/// </summary>
	Dictionary<CharacterEventListener.CombatAnimTrigger, AnimStateEnterDelegate> m_AnimStateEnterDelegates = new Dictionary<CharacterEventListener.CombatAnimTrigger, AnimStateEnterDelegate>();
	public delegate void AnimStateEnterDelegate();
	Dictionary<CharacterEventListener.CombatAnimTrigger, AnimStateUpdateDelegate> m_AnimStateUpdateDelegates = new Dictionary<CharacterEventListener.CombatAnimTrigger, AnimStateUpdateDelegate>();
	public delegate void AnimStateUpdateDelegate( AnimatorStateInfo _s );

	/// <summary>
	/// Log label made of the GameObject name and the character name, with "(Remote)" added on
	/// clients that do not own the character. It dereferences m_CharacterOverworld, so it needs one
	/// unless a subclass overrides it.
	/// </summary>
	public virtual string GameLogID
	{
		get
		{
			string id = name + "(" + m_CharacterOverworld.m_CharacterStats.m_CharacterName + ")";

			if( !m_CharacterOverworld.IsOwner )
				id += "(Remote)";
			return id;
		}
	}

	public bool IsResistDeath
	{
		// True while at least one death-resist point remains. RespondToHit's ResistDeath case uses
		// up one point per hit.
		get { return m_ResistDeathPoints > 0; }
	}

	/// <summary>
	/// The m_CustomValue of the active Attack-category proficiency, or 0 when there is none.
	/// EvadeMod and QuicknessMod below follow the same pattern for their categories.
	/// </summary>
	public float AttackDmgMod
	{
		get
		{
			if (m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Attack))
				return m_SufferingProficiencies[ProficiencyBase.Category.Attack].m_Proficiency.m_CustomValue;
			return 0f;
		}
	}

	/// <summary>
	/// Active Armor proficiency value, truncated toward zero, plus m_TauntArmor. Example: custom
	/// value 2.7 with taunt armor 1 gives 2 + 1 = 3; -1.5 with taunt armor 0 gives -1. Without an
	/// Armor effect the result is the taunt bonus alone.
	/// </summary>
	public int ArmorMod
	{
		get
		{
			if (m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Armor))
			{
				int armor = (int)m_SufferingProficiencies[ProficiencyBase.Category.Armor].m_Proficiency.m_CustomValue;
				return armor + m_TauntArmor;
			}
			return m_TauntArmor;
		}
	}

	/// <summary>
	/// Same rule as ArmorMod, applied to the Resist category and m_TauntResist.
	/// </summary>
	public int ResistMod
	{
		get
		{
			if (m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Resist))
			{
				int resist = (int)m_SufferingProficiencies[ProficiencyBase.Category.Resist].m_Proficiency.m_CustomValue;
				return resist + m_TauntResist;
			}
			return m_TauntResist;
		}
	}

	public float EvadeMod
	{
		get
		{
			if (m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Evade))
				return m_SufferingProficiencies[ProficiencyBase.Category.Evade].m_Proficiency.m_CustomValue;
			return 0f;
		}
	}

	/// <summary>
	/// GetCombatQuickness(true) feeds this value into the quickness calculation.
	/// </summary>
	public float QuicknessMod
	{
		get
		{
			if (m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Time))
				return m_SufferingProficiencies[ProficiencyBase.Category.Time].m_Proficiency.m_CustomValue;
			return 0f;
		}
	}

	/// <summary>
	/// Curse and poison are read from the character's stats, not from the proficiency map, and are
	/// always false for an EnemyDummy. ToggleActiveFx uses both to turn follow effects on or off.
	/// </summary>
	public bool Cursed
	{
		get
		{
			if (this is EnemyDummy)
				return false;
			return m_CharacterOverworld.m_CharacterStats.IsCursed;
		}
	}

	/// <summary>
	/// The flags from here to Wet are true exactly when a record of that category is present in
	/// m_SufferingProficiencies.
	/// </summary>
	public bool Bleed
	{
		get { return m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Bleed); }
	}

	public bool Poisoned
	{
		get
		{
			if (this is EnemyDummy)
				return false;
			return m_CharacterOverworld.m_CharacterStats.IsPoisoned;
		}
	}

	public bool Stunned
	{
		get { return m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Stunned); }
	}

	public bool Shocked
	{
		get { return m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Lightning); }
	}

	public bool Burning
	{
		get { return m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Fire); }
	}

	public bool Frozen
	{
		get { return m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Ice); }
	}

	public bool DeathMarked
	{
		get { return m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Death); }
	}

	public bool Taunting
	{
		get { return m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Taunt); }
	}

	public bool Confused
	{
		get { return m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Confuse); }
	}

	public bool Scared
	{
		get { return m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Scare); }
	}

	public bool Reflecting
	{
		get { return m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Reflect); }
	}

	public bool Protected
	{
		get { return m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Protect); }
	}

	public bool Illuminated
	{
		get { return m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Illuminate); }
	}

	public bool Darkness
	{
		get { return m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Darkness); }
	}

	public bool Acid
	{
		get { return m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Acid); }
	}

	public bool Entangled
	{
		get { return m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Entangle); }
	}

	public bool Wet
	{
		get { return m_SufferingProficiencies.ContainsKey(ProficiencyBase.Category.Water); }
	}

	public virtual int GetCurrentHealth()
	{
		// Player health comes from the overworld character's stats. The method is virtual so that
		// a subclass can supply its own health.
		return m_CharacterOverworld.m_CharacterStats.m_HealthCurrent;
	}

	/// <summary>
	/// Writes an "engages attack" line and, when effects are active, one line listing every
	/// category with a trailing ", " after each.
	/// </summary>
	public void LogPreAttackStatus()
	{
		EncounterSession.Instance.AddCombatEventToActiveLogEntry( GameLogID + " engages attack" );

		if( m_SufferingProficiencies.Count > 0 )
		{
			string status = GameLogID + " suffering from: ";
			foreach (ProficiencyBase.Category cat in m_SufferingProficiencies.Keys)
				status += cat + ", ";
			EncounterSession.Instance.AddCombatEventToActiveLogEntry( status );
		}
	}

	/// <summary>
	/// Clears per-attack state before a new attack. Illuminate is checked before Darkness, so a
	/// dummy that has both gets the Illuminate special attack. The used-item flag is cleared only
	/// when an overworld character exists.
	/// </summary>
	protected void PreAttackDummyReset()
	{
		if(m_CharacterOverworld != null)
			m_CharacterOverworld.m_UsedItemThisCombatTurn = false;

		m_CriticalStrike = false;
		m_SpecialAttack = CharacterDummy.SpecialAttack.None;
		if( Illuminated )
		{
			m_SpecialAttack = CharacterDummy.SpecialAttack.Illuminate;
		}
		else if( Darkness )
		{
			m_SpecialAttack = CharacterDummy.SpecialAttack.Darkness;			
		}
	}

	/// <summary>
	/// Full turn start: log, reset per-attack state, reset the focus spent this turn, then choose
	/// how the action is decided.
	/// </summary>
	public virtual void EngageAttack()
	{
		LogPreAttackStatus();

		GameLogic.DebugLog(FTKLog.LogGroup.Combat, "EngageAttack");
		PreAttackDummyReset();
		m_CharacterOverworld.m_CharacterStats.ResetSpentFocus();

		BeginActualEngageAttack();
	}

	/// <summary>
	/// Re-enters the decision step without the logging and resets, so state from the current turn
	/// (focus spent, special attack) carries over.
	/// </summary>
	public void EngageAttackUseCombatItem()
	{
		BeginActualEngageAttack();
	}

	/// <summary>
	/// Starts an attack on the session's current enemy at once with the given proficiency,
	/// bypassing the slot UI.
	/// </summary>
	public virtual void EngageDirectAttack( FTK_proficiencyTable.ID _prof )
	{
		FTKUI.Instance.m_PlayerSlots.BypassCombatSlots(this, true, false, true);

		CharacterDummy attacker = this;
		CharacterDummy victim = EncounterSession.Instance.GetCurrentEnemy();

		GameLogic.Instance.m_DamageCalculator.StartEngageAttack( attacker, victim, 1.0f, 0, _prof, true, SlotControl.AttackCheatType.None);
	}

	/// <summary>
	/// Input source, in priority order: Scared forces a flee, Confused runs a random action,
	/// automation picks actions, otherwise the stance buttons are enabled for the player. The
	/// battle buttons are switched off first, and only if they are initialized.
	/// </summary>
	void BeginActualEngageAttack()
	{
		if( FTKUI.Instance.m_BattleStanceButtons.m_Initialized )
			FTKUI.Instance.m_BattleStanceButtons.BattleButtonsOff(true);

		if( Scared )
		{
			EncounterSession.Instance.AddCombatEventToActiveLogEntry( GameLogID + " is scared" );
			SpawnHudText(FTKHub.Localized<Google2u.TextMisc>("STR_profScared"));
			Flee( true, true );
		}
		else if (Confused)
		{
			EncounterSession.Instance.AddCombatEventToActiveLogEntry( GameLogID + " is confused" );
			StartCoroutine( ConfusedSequence() );
		}
		else if( CombatAutomation.Auto )
		{
			EncounterSession.Instance.AddCombatEventToActiveLogEntry( GameLogID + " is auto" );
			StartCoroutine( AutoCombatPlayerSequence() );
		}
		else
		{
			EncounterSession.Instance.AddCombatEventToActiveLogEntry( GameLogID + " is deciding" );
			GameLogic.DebugLog(FTKLog.LogGroup.Combat, "EnableBattleStanceButtons");
			FTKUI.Instance.EnableBattleStanceButtons();
		}
	}

	IEnumerator AutoCombatPlayerSequence()
	{
		// The action is fetched before any delay so that the targeting info below matches it.
		FTK_proficiencyTable.ID autoAttack = CombatAutomation.Instance.GetInstructions( this ).GetNextAction();
		
		yield return new WaitForSeconds( 0.25f );
		
		// With more than one living enemy and an indecisive automation profile, the target is
		// re-picked 1 to 4 times (integer Random.Range excludes 5), with 0.5 s between picks, to
		// look like a player hesitating.
		int selectTargets = 0;
		if( EncounterSession.Instance.GetAliveCombatEnemies().Count > 1 && CombatAutomation.Instance.m_PlayerIndecisive )
			selectTargets = UnityEngine.Random.Range( 1, 5 );
		
		CharacterDummy.TargetType tt;
		bool targetFriendly;
		FTKUI.Instance.m_BattleStanceButtons.GetTargetInfo(autoAttack, out tt, out targetFriendly);

		for( int i = 0; i < selectTargets; ++i )
		{
			RPCAllSelf("SetEnemyDummy", EncounterSession.Instance.GetRandomEnemyTarget().FID, tt, targetFriendly );
			yield return new WaitForSeconds(0.5f);
		}
		
		// A random pause between the automation's min and max settings comes before the slot
		// result is computed.
		float min = CombatAutomation.Instance.m_PlayerPauseMin;
		float max = CombatAutomation.Instance.m_PlayerPauseMax;
		yield return new WaitForSeconds( UnityEngine.Random.Range(min, max) );
		
		if( autoAttack == FTK_proficiencyTable.ID.None )
			FTKUI.Instance.m_PlayerSlots.ComputeAttackSlotResults( m_CharacterOverworld, true, FTK_proficiencyTable.ID.None );
		else
			FTKUI.Instance.m_PlayerSlots.ComputeAttackSlotResults(m_CharacterOverworld, true, autoAttack);
	}
	
	/// <summary>
	/// Shows the confused text, waits 0.75 to 1.25 s, picks a random option from
	/// GetRandomConfuseOption, logs it, waits again, then carries it out.
	/// </summary>
	IEnumerator ConfusedSequence()
	{
		GameLogic.DebugLog(FTKLog.LogGroup.Combat, "ConfusedSequence");
		SpawnHudText(FTKHub.Localized<Google2u.TextMisc>("STR_HudConfused"));
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.75f, 1.25f));

		ConfuseOption confuseOption = GetRandomConfuseOption();
		EncounterSession.Instance.AddCombatEventToActiveLogEntry(GameLogID + " is confused and will try to " + confuseOption.ToString() );
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.75f, 1.25f));
		CharacterDummy.TargetType tt;
		bool tfriendly;
		switch (confuseOption)
		{
			case ConfuseOption.Attack:
				// A plain attack on a random enemy with no proficiency and single-target marking.
				RPCAllSelf("SetEnemyDummy", EncounterSession.Instance.GetRandomEnemyTarget().FID, TargetType.None, false);
				FTKUI.Instance.m_PlayerSlots.ComputeAttackSlotResults(m_CharacterOverworld, true, FTK_proficiencyTable.ID.None);
				break;
			case ConfuseOption.AttackProficiency:
				// A random proficiency of the equipped weapon. This option is offered only when
				// the weapon has at least one, so the index range is never empty.
				FTK_proficiencyTable.ID prof = m_EventListener.m_Weapon.GetProficiencyIDs()[UnityEngine.Random.Range(0, m_EventListener.m_Weapon.GetProficiencyIDs().Count)];
				FTKUI.Instance.m_BattleStanceButtons.GetTargetInfo(prof, out tt, out tfriendly);

				RPCAllSelf("SetEnemyDummy", EncounterSession.Instance.GetRandomEnemyTarget().FID, tt, tfriendly);
				FTKUI.Instance.m_PlayerSlots.ComputeAttackSlotResults(m_CharacterOverworld, true, prof);
				break;
			case ConfuseOption.Flee:
				FTKUI.Instance.m_PlayerSlots.ComputeFleeSlotResults(m_CharacterOverworld, true);
				break;
			case ConfuseOption.Taunt:
				FTKUI.Instance.m_PlayerSlots.ComputeShieldTauntSlotResults(m_CharacterOverworld, true);
				break;
			case ConfuseOption.UseBeltItem:
				// Rebuilds the usable belt list with the same filter GetRandomConfuseOption used:
				// no orbs, and CanUse must pass. The list is non-empty because that method added
				// this option only after finding a match.
				List<FTK_itembase.ID> canUseBeltItems = new List<FTK_itembase.ID>();
				foreach (FTK_itembase.ID item in m_CharacterOverworld.m_CharacterStats.GetBeltItems())
				{
					FTK_itembase ib = FTK_itembase.GetItemBase(item);
					if (ib.m_ObjectType != FTK_itembase.ObjectType.orb && FTKItem.Get(item).CanUse(m_CharacterOverworld, false))
						canUseBeltItems.Add(item);
				}

				FTKItem randomBeltItem = FTKItem.Get(canUseBeltItems[UnityEngine.Random.Range(0, canUseBeltItems.Count)]);
				randomBeltItem.OnUse(m_CharacterOverworld, m_CharacterOverworld.m_PlayerInventory.m_ContainerBackpack.m_ID);
				yield return new WaitForSeconds(0.25f);

				// After the item, the turn goes back through the normal decision step (which may
				// come out confused again) unless the item made the dummy flee.
				if( !m_DidFlee )
					BeginActualEngageAttack();
				break;

			case ConfuseOption.EquipWeapon:
				// Always takes the first offered weapon. The option exists only when
				// GetEquipWeaponCombatChoices returned at least one entry.
				List<MultiChoose> list = m_CharacterOverworld.m_CharacterStats.GetEquipWeaponCombatChoices();
				FTK_itembase.ID weaponItem = list[0].m_Item;
				m_CharacterOverworld.ForceEquip(weaponItem, false);
				SpawnHudText(FTKHub.Instance.GetItemDisplayName(weaponItem));

				FTKUI.Instance.m_PlayerSlots.BypassCombatSlots(this, false, false, false);

				break;

			case ConfuseOption.Nothing:
				FTKUI.Instance.m_PlayerSlots.BypassCombatSlots(this, false, false, false);
				break;

			// m_SpecialAttack is set before StartEngageAttack so that the resulting attack record
			// carries WeaponReload, which PlayAttackSequence turns into a reload animation instead
			// of a strike.
			case ConfuseOption.WeaponReload:
				FTKUI.Instance.m_PlayerSlots.BypassCombatSlots(this, true, false, true);
				m_SpecialAttack = SpecialAttack.WeaponReload;
				GameLogic.Instance.m_DamageCalculator.StartEngageAttack(this, EncounterSession.Instance.GetCurrentEnemy(), 1.0f, 0, FTK_proficiencyTable.ID.None, false, SlotControl.AttackCheatType.None);
				break;
		}
		
	}

	/// <summary>
	/// Builds a list with each eligible option at most once, then picks uniformly. An empty weapon
	/// that uses ammo offers WeaponReload instead of both attack options; otherwise Attack is
	/// always present, so the list is never empty. Example: 0 ammo, can flee, cannot taunt, no
	/// weapon choices, no usable belt item gives {WeaponReload, Flee}, 50% each. Nothing is never
	/// added here.
	/// </summary>
	ConfuseOption GetRandomConfuseOption()
	{
		List<ConfuseOption> options = new List<ConfuseOption>();

		if( m_CurrentAmmo == 0 && m_EventListener.m_Weapon.m_AmmoCapacity > 0 )
		{
			options.Add( ConfuseOption.WeaponReload );
		}
		else
		{
			options.Add(ConfuseOption.Attack);
			if( m_EventListener.m_Weapon.GetProficiencyIDs().Count > 0 )
				options.Add(ConfuseOption.AttackProficiency);
		}

		if (m_CharacterOverworld.CanFlee())
			options.Add(ConfuseOption.Flee);

		if (m_CharacterOverworld.CanTaunt())
			options.Add(ConfuseOption.Taunt);

		if (m_CharacterOverworld.m_CharacterStats.GetEquipWeaponCombatChoices().Count > 0)
			options.Add(ConfuseOption.EquipWeapon);

		// A character that already used an item this combat turn gets no belt option.
		if (m_CharacterOverworld.m_UsedItemThisCombatTurn)
		{
			Debug.Log("Can't use item again!");
		}
		else
		{
			foreach (FTK_itembase.ID item in m_CharacterOverworld.m_CharacterStats.GetBeltItems())
			{
				FTK_itembase ib = FTK_itembase.GetItemBase(item);
				if (ib.m_ObjectType != FTK_itembase.ObjectType.orb && FTKItem.Get(item).CanUse(m_CharacterOverworld, false))
				{
					options.Add(ConfuseOption.UseBeltItem);
					break;		// only add one belt option
				}
			}
		}
		return options[UnityEngine.Random.Range(0, options.Count)];
	}


	/// <summary>
	/// Finds the PlayMakerFSM whose FsmName is "CharacterDummy" among this object's components. It
	/// also creates a fresh damage record and the victim list. When no status FX object is
	/// assigned, it instantiates the hub's FX prefab under this transform at the local origin.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		PlayMakerFSM[] fsmComps = GetComponents<PlayMakerFSM>();
		foreach (PlayMakerFSM fsm in fsmComps)
		{
			if (fsm.FsmName == "CharacterDummy")
				m_CharacterDummyFSM = fsm;
		}
		if (m_CharacterDummyFSM == null)
			UnityEngine.Debug.LogError("");

		m_DamageInfo = new DummyDamageInfo();
		m_DamageInfo.Reset();
		m_OtherVictims = new List<CharacterDummy>();

		if( m_DummyFX == null )
		{
			m_DummyFX = Instantiate( FTKHub.Instance.m_DummyFX );
			m_DummyFX.transform.parent = transform;
			m_DummyFX.transform.localPosition = Vector3.zero;
		}
	}

	public bool CanUseAbility()
	{
		// Any of shock, burn, freeze, stun, confusion or fear blocks abilities. CanDistract and
		// CanEncourage also require the matching character skill.
		return !(Shocked || Burning || Frozen || Stunned || Confused || Scared);
	}

	public virtual bool CanDistract()
	{
		return CanUseAbility() && m_CharacterOverworld.m_CharacterStats.m_CharacterSkills.m_Distract;
	}

	public virtual bool CanEncourage()
	{
		return CanUseAbility() && m_CharacterOverworld.m_CharacterStats.m_CharacterSkills.m_Encourage;
	}
	
	/// <summary>
	/// Clears the flee result whenever the dummy is reactivated, so a dummy reused in a later fight
	/// does not start out counted as fled.
	/// </summary>
	void OnEnable()
	{
		m_DidFlee = false;
	}

	public FTKPlayerID GetCOWClientID()
	{
		// Builds an FTKPlayerID from 0 and the Photon player ID of the owning overworld character.
		return new FTKPlayerID( 0, m_CharacterOverworld.m_FTKPlayerID.m_PhotonPlayer.ID );
	}

	/// <summary>
	/// Links both ways: the dummy to its overworld character, and the character's m_CurrentDummy
	/// back to this dummy.
	/// </summary>
	public void SetCharacterOverworld( GameObject _player )
	{
		CharacterOverworld cow = _player.GetComponent<CharacterOverworld>();
		m_CharacterOverworld = cow;
		cow.m_CurrentDummy = this;
	}

	public void ToggleActiveFx()
	{		
		m_DummyFX.SetFollowFx(ProficiencyBase.Category.Curse, ProficiencyBase.SubCategory.None, Cursed );
		m_DummyFX.SetFollowFx(ProficiencyBase.Category.Poison, ProficiencyBase.SubCategory.None, Poisoned);
	}

	/// <summary>
	/// Replaces any existing avatar with a fresh instance of the character's avatar prefab. It is
	/// placed at this transform's origin, drawn on the overlay layer and handed to the FSM as
	/// "compMyEventListener". Handlers are attached to the new instance, and the weapon must be
	/// hooked up before m_DummyFX.Initialize and the ammo read in InitDummyForCombat.
	/// </summary>
	public void CreateAvatar( bool _useLightProbe )
	{
		m_DummyFX.AllOff();

		if (m_EventListener)
			Destroy(m_EventListener.gameObject);

		m_EventListener = Instantiate( m_CharacterOverworld.m_Avatar );
		m_EventListener.SetVisible( true );
		m_EventListener.transform.SetParent( transform );
		m_EventListener.transform.localPosition = Vector3.zero;
		m_EventListener.transform.localRotation = Quaternion.identity;
		m_EventListener.m_DungeonLookAtMode = CharacterEventListener.DungeonLookAtMode.Enemy;
		m_EventListener.SetDisplayLayer(CharacterEventListener.DisplayLayer.Overlay, 1);
		m_EventListener.name = "Avatar";

		m_EventListener.m_Dummy = this;
		m_EventListener.m_UseLightProbe = _useLightProbe;
		m_EventListener.m_UpdateOffscreen = true;

		m_CharacterDummyFSM.FsmVariables.GetFsmObject("compMyEventListener").Value = m_EventListener;
		m_EventListener.RetrieveHolders();
		m_EventListener.HookupWeaponForBattle();

		m_EventListener.m_AnimStateEnter += OnAnimStateEnter;
		m_EventListener.m_AnimStateUpdate += OnAnimStateUpdate;
		m_DummyFX.Initialize(m_EventListener);
		
		ToggleActiveFx();

		SetFoleyMaterial();
	}

	/// <summary>
	/// Footstep surface: wood on the boat diorama, the realm's combat ground for other dioramas
	/// (taken from the first encounter hex), stone in dungeons and cellars. Any other location
	/// leaves the listener's material unchanged.
	/// </summary>
	public void SetFoleyMaterial()
	{
		switch (EncounterSession.Instance.m_EncounterLocation)
		{
			case EncounterSessionMC.EncounterLocation.Diorama:
				if (FTKHub.Instance.m_ActiveDiorama is DioramaBoat)
				{
					m_EventListener.SetFoleyMaterial(GridEditor.FTK_realm.GroundMaterial.Wood);
				}
				else
				{
					FTK_realm.ID realm = EncounterSession.Instance.m_EncounterHexes[0].GetHexLand().GetRealm();
					m_EventListener.SetFoleyMaterial(FTK_realmDB.Get(realm).m_CombatGroundMaterial);	
				}
				break;

			case EncounterSessionMC.EncounterLocation.Dungeon:
			case EncounterSessionMC.EncounterLocation.Cellar:
				m_EventListener.SetFoleyMaterial(GridEditor.FTK_realm.GroundMaterial.Stone);
				break;
		}
	}

	/// <summary>
	/// Per-combat flags. The dummy starts alive, not attacking, with no revive, no rush interrupt
	/// and the default enemy as victim.
	/// </summary>
	public void ResetForCombat()
	{
		m_IsAlive = true;
		m_IsAttacking = false;
		m_IsDeathAnimationPlayed = false;
		m_IsAttackAnimation = false;
		m_SanctumRevived = false;
		m_ActionAnimationPlayed = false;
		m_CurrentVictimID = FTKPlayerID.DefaultEnemy;
		m_RushInterrupt = Proficiency_RushInterrupt.None;
		m_JustChangedSpeed = false;
		m_JustStunned = false;
	}

	/// <summary>
	/// Prepares the dummy for a fight. The order matters: the avatar must exist before ammo is read
	/// from its weapon, the stage target decides position and rotation, and effects are cleared
	/// only after the owner starts combat.
	/// </summary>
	public void InitDummyForCombat( bool _canFlee, bool _useLightprobe )
	{
		ResetForCombat();

		m_CanFlee = _canFlee;
		m_AttackProfHistory.Clear();

		PreAttackDummyReset();

		CreateAvatar( _useLightprobe );
		
		m_CurrentAmmo = m_EventListener.m_Weapon.m_AmmoCapacity;

		m_EngageBattleFSM.FsmVariables.GetFsmObject("compCharacterDummy").Value = this;
		m_EngageBattleFSM.FsmVariables.GetFsmObject("compCharacterStats").Value = m_CharacterOverworld.m_CharacterStats;

		m_CharacterDummyFSM.FsmVariables.GetFsmObject("compMyCharacterOverworld").Value = m_CharacterOverworld;
		m_CharacterDummyFSM.FsmVariables.GetFsmObject("goMyCharacterOverworld").Value = m_CharacterOverworld.gameObject;

		Diorama diorama = FTKHub.Instance.m_ActiveDiorama.GetComponent<Diorama>();

		string giftPath = m_CharacterOverworld.m_PlayerName + "_target";
		Transform target = null;

		// When the party stays in the same diorama with the same player count, the dummy keeps its
		// previous stage target. Otherwise it takes a new index and ID from the diorama.
		if (EncounterSession.Instance.m_AlreadyInDiorama && !diorama.m_PlayerCountChanged)
		{
			target = diorama.GetTarget( m_DioramaTargetID );
		}
		else
		{
			diorama.PopTarget( out m_DioramaTargetIndex, out m_DioramaTargetID );
			target = diorama.GetTarget( m_DioramaTargetID );
		}

		if (target == null)
		{
			Debug.LogError("Cannot find target " + giftPath);
		}

		// Stands on the target, faces the diorama's look-at point and remembers that rotation as
		// the idle facing.
		transform.position = target.position;
		transform.LookAt( diorama.GetLookAtPosition() );
		m_StartRotation = transform.rotation;

		m_CharacterDummyFSM = FTKUtil.GetPlaymakerFSMByName(gameObject, "CharacterDummy");

		m_HudMessageProfQue.Clear();
		m_HudMessageTypeQue.Clear();
		m_HudMessageQue.Clear();
		m_HudAudioQue.Clear();
		m_HudMessageDisplaying = false;

		// Forces the avatar straight into IDLE so the intro wait in PlayIntroAnim_CR starts from a
		// known state.
		Animator a = this.m_EventListener.GetComponent<Animator>();
		a.Play( "IDLE", 0 );

		InitDummyIconsAndFx();

		if (m_CharacterOverworld.m_PhotonView.isMine)
			m_CharacterOverworld.CharacterStartCombat();

		RemoveAllProficiencies();

		// The attack slide data comes from the stage target, so the slide distances depend on
		// where this dummy stands.
		m_AttackSlide = target.GetComponent<DummyAttackSlide>();
		
		FTKUtil.SetLightProbe(m_EventListener.gameObject, m_EventListener.m_UseLightProbe );
		FTKUtil.SetUpdateOffscreen(m_EventListener.gameObject, m_EventListener.m_UpdateOffscreen );
    }

    /// <summary>
    /// Sends the Intro trigger to every client and waits locally for it to begin before the dummy
    /// FSM is enabled.
    /// </summary>
    public void PlayIntroAnim()
    {
		PlayAnimRPC( CharacterEventListener.CombatAnimTrigger.Intro );
		StartCoroutine(PlayIntroAnim_CR());
    }

	/// <summary>
	/// When the base layer is IDLE, the first loop yields at least one frame and keeps waiting only
	/// while the state is not IDLE. The second loop waits until the base layer has left IDLE, which
	/// means the intro has begun, and only then enables the dummy FSM.
	/// </summary>
	IEnumerator PlayIntroAnim_CR()
	{
		AnimatorStateInfo stateInfo = m_EventListener.m_Animator.GetCurrentAnimatorStateInfo(0);
		if (stateInfo.IsName("Base Layer.IDLE"))
		{
			GameLogic.DebugLog(FTKLog.LogGroup.Combat, "PlayIntroAnim_CR 0");
			do
			{
				stateInfo = m_EventListener.m_Animator.GetCurrentAnimatorStateInfo(0);
				yield return null;
			} while (!stateInfo.IsName("Base Layer.IDLE"));
		}
		GameLogic.DebugLog(FTKLog.LogGroup.Combat, "PlayIntroAnim_CR 1");
		do
		{
			stateInfo = m_EventListener.m_Animator.GetCurrentAnimatorStateInfo(0);
			yield return null;
		} while (stateInfo.IsName("Base Layer.IDLE"));
		GameLogic.DebugLog(FTKLog.LogGroup.Combat, "PlayIntroAnim_CR 2");
		m_CharacterDummyFSM.enabled = true;
	}

	public void InitDummyIconsAndFx()
	{
		m_DummyFX.Initialize(m_EventListener, this);
		m_DummyFX.transform.localPosition = Vector3.zero;
	}

	[PunRPC]
	public void ResetDamageCalculate()
	{
		m_DamageInfo.Reset();
	}
	
	#region GROUP RESPONSE

	/// <summary>
	/// Stores the incoming attack on the defender. m_AttackFXPlayed is cleared so that RespondToHit
	/// can tell whether PlayAttackFX has already shown this hit's particles.
	/// </summary>
	public void SetDefendType( CharacterDummy _attacker, DummyDamageInfo _ddi )
	{
		m_AttackFXPlayed = false;
		m_AttackByDummy = _attacker;
		m_DamageInfo.Set( _ddi );
	}

	#endregion

	#region GAME

	#region DEATH

	[PunRPC]
	public void Disconnect()
	{
		// A disconnect is handled the same way as the end of combat for this dummy.
		CombatFinished();
	}

	#endregion

	#region RUN

	public void Flee( bool _success, bool _fireSelected )
	{
		RPCAllSelf("FleeRPC", _success, _fireSelected );
	}

	[PunRPC]
	public void FleeRPC( bool _success, bool _fireSelected )
	{
		StartCoroutine(FleeRPC_CR(_success, _fireSelected));
	}

	/// <summary>
	/// Records the result, then polls each frame until the dummy FSM reaches the state that matches
	/// how the flee was chosen. From "Wait For Stance" it sends FleeSelected and then FleeFinished;
	/// from "WaitForSlots" only FleeFinished. Markers are then cleared on all dummies.
	/// </summary>
	IEnumerator FleeRPC_CR(bool _success, bool _fireSelected)
	{
		m_DidFlee = _success;
		GameLogic.DebugLog(FTKLog.LogGroup.Combat, "FleeRPC_CR");
		EncounterSession.Instance.AddCombatEventToActiveLogEntry(GameLogID + " flees combat (success = " + m_DidFlee.ToString() + ")");

		GameLogic.DebugLog(FTKLog.LogGroup.Combat, "FleeRPC_CR wait");
		if (_fireSelected)
		{
			while (m_CharacterDummyFSM.ActiveStateName != "Wait For Stance")
			{
				yield return null;
			}

			m_CharacterDummyFSM.SendEvent("FleeSelected");
			m_CharacterDummyFSM.SendEvent("FleeFinished");
		}
		else
		{
			while (m_CharacterDummyFSM.ActiveStateName != "WaitForSlots")
			{
				yield return null;
			}

			m_CharacterDummyFSM.SendEvent("FleeFinished");
		}

		EncounterSession.Instance.TurnOffAllMarkers();

		// Only a successful flee removes the dummy. The master client reports it to the encounter,
		// and every client marks the flee for this turn. An enemy is set dead at once; a player
		// plays the Flee animation and, on the owning client, has its pending action reset.
		if (m_DidFlee)
		{
			if (this is EnemyDummy)
			{
				if (IsMasterClient)
				{
					EncounterSessionMC.Instance.CombatEnemyFlee(FID);
				}
				EncounterSession.Instance.m_SomeoneFledThisTurn = true;
				EncounterSession.Instance.SetEnemyDummyDead(FID);
				m_CharacterDummyFSM.SendEvent("FleeFinished");
			}
			else
			{
				if (IsMasterClient)
				{
					EncounterSessionMC.Instance.CombatPlayerFlee(FID);
				}
				EncounterSession.Instance.m_SomeoneFledThisTurn = true;

				if (m_CharacterOverworld.m_PhotonView.isMine)
					m_CharacterOverworld.ResetPlayerAction();

				m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Flee);
			}
		}
	}

	/// <summary>
	/// A player's avatar hides at once. An enemy plays the smoke-bomb effect, hides after 0.5 s and
	/// signals DisappearFinished 0.5 s later. Illuminate/Darkness and all other effects are cleared
	/// right away in both cases, before the enemy coroutine finishes.
	/// </summary>
	public void FleeDisappear()
	{
		if (FID.IsPlayer())
		{
			m_CharacterDummyFSM.SendEvent("DisappearFinished");
			m_EventListener.gameObject.SetActive(false);
		}
		else
		{
			StartCoroutine(FleeDisappearSequence());
		}

		DebuffSpecial();
        RemoveAllProficiencies();
    }

	IEnumerator FleeDisappearSequence()
	{
		m_DummyFX.FleeSmokeBombOn();
		yield return new WaitForSeconds(0.5f);
		m_EventListener.gameObject.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		m_CharacterDummyFSM.SendEvent("DisappearFinished");
	}

	public void PlayCharacterAbilityEvent(CharacterEventListener.CombatAnimTrigger _anim = CharacterEventListener.CombatAnimTrigger.ItemUse, bool _skipFX = false,  string _hud = "", string _audioevent = "")
	{
		RPCAllSelf("PlayCharacterAbilityEventRPC", _anim, _skipFX, _hud, _audioevent);
	}

	/// <summary>
	/// Empty HUD or audio strings are skipped, _skipFX suppresses the focus glow, and a None
	/// trigger plays no animation. WaitPlayCharacterAbilityEvent relies on that last rule for
	/// CalledShot.
	/// </summary>
	[PunRPC]
	public void PlayCharacterAbilityEventRPC(CharacterEventListener.CombatAnimTrigger _anim, bool _skipFX, string _hud, string _audioevent)
	{
		if (!string.IsNullOrEmpty( _hud ))
			SpawnHudTextRPC( _hud );

		if (!string.IsNullOrEmpty( _audioevent ))
			AudioManager.Instance.AudioEvent( _audioevent );

		if (!_skipFX)
			m_DummyFX.FocusFXOn();

		if(_anim != CharacterEventListener.CombatAnimTrigger.None)
			m_EventListener.CombatTrigger(_anim);
	}

	public void CombatTauntAnim()
	{
		m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Intro);		
	}

	public void CombatVictoryAnim()
	{
		m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Victory);
	}

	/// <summary>
	/// Turns off every status effect visual. Subclasses can extend this.
	/// </summary>
	public virtual void ResetDummyAilments()
	{
		if (m_DummyFX)
			m_DummyFX.AllOff();
	}
    #endregion

    #region DEATH RESIST

    /// <summary>
    /// Adds points (negative to consume) and clamps the total at zero. Example: 1 + (-1) = 0, and 0
    /// + (-1) stays 0. The HUD refresh needs an overworld character, so only player dummies can
    /// call this.
    /// </summary>
    public void AddResistDeathPoints(int _points)
    {
        m_ResistDeathPoints += _points;
        m_ResistDeathPoints = Mathf.Max(0, m_ResistDeathPoints);
		m_CharacterOverworld.m_UIPlayMainHud.UpdateHud();
    }

    #endregion

    #region END COMBAT	

    /// <summary>
    /// Ends this dummy's part in combat. m_CombatFinished makes ActionCompleted and ActionMove do
    /// nothing from now on. An enemy avatar in a dungeon is moved under the diorama and added to
    /// its cleanup list so that it stays visible; every other avatar is destroyed.
    /// </summary>
    public virtual void CombatFinished()
	{
		ResetDummyAilments();
		if (m_CharacterOverworld)
			m_CharacterOverworld.CharacterEndCombat();

		m_CombatFinished = true;

		if (m_EventListener)
		{
			if ( FTKHub.Instance.m_ActiveDiorama is DioramaDungeon && this is EnemyDummy)
			{
				FTKHub.Instance.m_ActiveDiorama.m_DioramaCleanup.Add(m_EventListener.gameObject);
				m_EventListener.transform.SetParent(FTKHub.Instance.m_ActiveDiorama.transform);
				m_EventListener = null;
			}
			else
			{
				Destroy(m_EventListener.gameObject);
			}
		}
	}
	
	/// <summary>
	/// A positive _mod is dealt to the attacker as secondary damage, and a negative one heals its
	/// absolute value with an Intro animation. Example: -5 heals 5. For a player, sanctum revive
	/// status comes from the damage call. After one second the FSM gets the "AnimationFinished"
	/// that ActionCompleted held back.
	/// </summary>
	public IEnumerator PostAttackHealthModSequence( int _mod  )
	{
		if (this is EnemyDummy)
		{
			EnemyDummy ed = (EnemyDummy)this;
			if( _mod > 0 )
				ed.TakeSecondaryDamage( string.Empty, _mod, FTK_proficiencyTable.ID.None, true, m_AttackInfo.m_VictimID);
			else
			{
				ed.GainSpecificHealth(_mod * -1);
				PlayAnim(CharacterEventListener.CombatAnimTrigger.Intro);
			}
		}
		else
		{
			if( _mod > 0 )
				m_SanctumRevived = m_CharacterOverworld.m_CharacterStats.TakeSecondaryDamageCombat( _mod, FTK_proficiencyTable.ID.None );
			else
			{
				m_CharacterOverworld.m_CharacterStats.GainSpecificHealth(_mod * -1, true, false);
				PlayAnim(CharacterEventListener.CombatAnimTrigger.Intro);
			}
		}
		yield return new WaitForSeconds(1.0f);
		m_CharacterDummyFSM.SendEvent("AnimationFinished");
	}

	#endregion

	#endregion

	#region ANIMATING

	/// <summary>
	/// Called from Update when an attack returns to IDLE. With no post-attack health change the FSM
	/// moves on at once; otherwise it enters PostAttackHealthMod and the coroutine finishes the
	/// step later.
	/// </summary>
	public void ActionCompleted()
	{	
		if( m_CombatFinished )
			return;
		
		if (m_PostAttackHealthMod == 0)
		{
			m_CharacterDummyFSM.SendEvent("AnimationFinished");
		}
		else
		{
			m_CharacterDummyFSM.SendEvent("PostAttackHealthMod");
			StartCoroutine(PostAttackHealthModSequence( m_PostAttackHealthMod ) );
		}
	}

	/// <summary>
	/// Slides the dummy toward its victim during the part of the attack clip marked by
	/// AttackSlideStart/AttackSlideStop events. Update calls it each frame while an attack state
	/// other than IDLE is playing.
	/// </summary>
	public void ActionMove( Animator _an, AnimatorStateInfo _info )
	{
		if( m_CombatFinished )
			return;
			
		if( m_AttackSlide && m_EventListener.m_AttackSlideStarted )
		{
			if (m_SlideInit)
			{
				m_SlideInit = false;
				// Reads the clip's events starting at m_EventSearchIndex. The last start found
				// before the next stop is used, and the index moves past that stop for the next
				// slide in the same clip.
				AnimatorClipInfo[] currentInfo = _an.GetCurrentAnimatorClipInfo(0);
				AnimationEvent[] events = currentInfo[0].clip.events;

				bool startFound = false;
				bool stopFound = false;
				for (int i = m_EventSearchIndex; i < events.Length; ++i)
				{
					if( events[i].functionName == "AttackSlideStart" )
					{
						m_CurrentSlideStart = events[i].time;
						startFound = true;
					}
					else if( events[i].functionName == "AttackSlideStop" )
					{
						m_CurrentSlideStop = events[i].time;
						stopFound = true;
						m_EventSearchIndex = i + 1;
						break;
					}
				}

				if( stopFound )
				{
					if (!startFound)
						Debug.LogError("ActionMove Error");

					// Converts event times from clip seconds to normalized state time. Example:
					// start 0.4 s and stop 1.2 s at speed 1 with state length 2 s give 0.2 and
					// 0.6, so the duration is 0.4.
					m_CurrentSlideStart = m_CurrentSlideStart / m_CurrentAnimSpeed / _info.length;
					m_CurrentSlideStop = m_CurrentSlideStop / m_CurrentAnimSpeed / _info.length;
					m_CurrentSlideDuration = m_CurrentSlideStop - m_CurrentSlideStart;
				}
			}

			// Progress through the slide window. In the example above, normalizedTime 0.4 gives
			// (0.4 - 0.2) / 0.4 = 0.5, so the dummy is halfway. Before the window the value clamps
			// to 0 and after it to 1.
			float alpha = _info.normalizedTime;
			float moveAlpha = Mathf.Clamp01((alpha - m_CurrentSlideStart) / m_CurrentSlideDuration);

			bool returning = false;
			// A negative jump direction mirrors the progress, so the same window carries the dummy
			// from the end point back to m_StartPos.
			if (m_CurrentJumpDir < 0)
			{
				moveAlpha = 1.0f - moveAlpha;
				returning = true;
			}

			CharacterDummy target = EncounterSession.Instance.m_Dummies[m_CurrentVictimID];
			// The slide length is this target's distance for the victim's stage index, minus the
			// standard attack gap scaled by the avatar's x scale. A larger avatar therefore stops
			// farther from its victim.
			float dist = m_AttackSlide.m_Distances[target.m_DioramaTargetIndex] - FTKHub.Instance.m_DioCombat.m_StandardAttackDistance * m_EventListener.transform.localScale.x;
			Vector3 end = m_StartPos + base.transform.forward * dist;

			transform.position = Vector3.Lerp(m_StartPos, end, moveAlpha);

			// The listener's slide flag is cleared when the motion reaches its end in either
			// direction, which stops further position updates until the next slide starts.
			if (moveAlpha == 1.0f && !returning)
			{
				m_EventListener.m_AttackSlideStarted = false;
			}

			if (returning && moveAlpha == 0.0f)
			{
				m_EventListener.m_AttackSlideStarted = false;
			}
		}
	}

	/// <summary>
	/// The search index is reset before the combat-finished check, so each new attack clip scans
	/// its events from the start.
	/// </summary>
	public void ActionStart( Animator _an )
	{
		m_EventSearchIndex = 0;
		if( m_CombatFinished )
			return;
	}

	public void SpawnHudText( string _txt, string _audioEvent = "", HudTextManager.HudTextID _txtType = HudTextManager.HudTextID.CombatCommentary, FTK_proficiencyTable.ID _profID = FTK_proficiencyTable.ID.None )
	{
		RPCAllSelf("SpawnHudTextRPC", _txt, _audioEvent, _txtType, _profID);
	}

	/// <summary>
	/// Text is upper-cased when queued. Each message keeps its own audio, type and proficiency
	/// entry in the parallel lists.
	/// </summary>
	[PunRPC]
	public void SpawnHudTextRPC(string _txt, string _audioEvent = "", HudTextManager.HudTextID _txtType = HudTextManager.HudTextID.CombatCommentary, FTK_proficiencyTable.ID _profID = FTK_proficiencyTable.ID.None)
	{
		m_HudMessageQue.Add( _txt.ToUpper() );
		m_HudAudioQue.Add(_audioEvent);
		m_HudMessageTypeQue.Add( _txtType);
		m_HudMessageProfQue.Add(_profID);

		StartMessageQue();
	}

	/// <summary>
	/// Starts the display coroutine only when messages are waiting, none is showing and the
	/// GameObject is active, because Unity cannot start coroutines on an inactive object. Messages
	/// queued while the object is inactive wait until a later call finds it active.
	/// </summary>
	void StartMessageQue()
	{
		if (m_HudMessageQue.Count > 0 && !m_HudMessageDisplaying && gameObject.activeSelf)
		{
			StartCoroutine(DisplayNextHud());
		}
	}

	/// <summary>
	/// Shows the head of the queue for one second, removes it from all four lists, then calls
	/// StartMessageQue to chain the next one.
	/// </summary>
	IEnumerator DisplayNextHud()
	{
		m_HudMessageDisplaying = true;
		m_EventListener.SpawnCombatHudText(m_HudMessageQue[0], m_HudMessageTypeQue[0], m_HudMessageProfQue[0]);
		if (!string.IsNullOrEmpty(m_HudAudioQue[0]))
			m_EventListener.Foley(m_HudAudioQue[0]);

		yield return new WaitForSeconds(1.0f);
		m_HudMessageDisplaying = false;
		m_HudMessageQue.RemoveAt(0);
		m_HudMessageTypeQue.RemoveAt(0);
		m_HudMessageProfQue.RemoveAt(0);
		m_HudAudioQue.RemoveAt(0);
		
		StartMessageQue();
	}

	public void SetAsDefender()
	{
		gCurrentDefender = this;
	}

	public void StepOut( ContinueFSM _cfsm )
	{
		// Every client receives a continuation that must complete on all clients (WaitClients.All)
		// before the caller's FSM continues.
		RPCAllSelf("StepOutRPC", new ContinueFSM(delegate () { _cfsm.Continue(); }, ContinueFSM.WaitClients.All));
	}

	/// <summary>
	/// Plays the players' or enemies' camera cut depending on whether the object name starts with
	/// "Player". The dummy's current position becomes the slide origin.
	/// </summary>
	[PunRPC]
	public void StepOutRPC(ContinueFSM _cfsm)
	{	
		if( this.name.StartsWith( "Player" ) )
			CameraCutManager.Instance.PlayCameraCutSequence( "PlayersTurn" );
		else
			CameraCutManager.Instance.PlayCameraCutSequence( "EnemysTurn" );

		m_IsArriveAtAttackPos = false;
		m_StartPos = transform.position;
		m_CombatFinished = false;

		// When no attacker has acted yet or the acting side switched between players and enemies,
		// the step-out waits for the camera cut; a second turn by the same side waits for IDLE
		// instead. The player-just-died flag is cleared and synced on a side change.
		if (EncounterSession.Instance.m_PreviousAttacker == FTKPlayerID.Null ||
			EncounterSession.Instance.m_PreviousAttacker.IsPlayer() != FID.IsPlayer())
		{
			if( EncounterSession.Instance.m_PlayerJustDie )
			{
				EncounterSession.Instance.m_PlayerJustDie = false;
				EncounterSession.Instance.SyncMember("m_PlayerJustDie");
			}

			StartCoroutine(WaitForCameraCut(_cfsm));
		}
		else
		{
			StartCoroutine(StepOutCR(_cfsm)); 
		}

		// Recorded after the branch so that the next StepOutRPC compares against this turn's side.
		EncounterSession.Instance.m_PreviousAttacker = FID;
	}

	/// <summary>
	/// Order: the FSM enters StepOut, the listener runs its start-of-turn logic, then the waiting
	/// caller continues.
	/// </summary>
	private void SendStepOut( ContinueFSM _cfsm )
	{
		GameLogic.DebugLog(FTKLog.LogGroup.Combat, "StepOut");
		m_CharacterDummyFSM.SendEvent("StepOut");
		m_EventListener.OnStartOfTurn();
		_cfsm.Continue();
	}

	/// <summary>
	/// Polls the avatar each frame until the base layer is IDLE, logging the current state hash
	/// every 5 s while waiting.
	/// </summary>
	IEnumerator StepOutCR( ContinueFSM _cfsm )
	{
		GameLogic.DebugLog(FTKLog.LogGroup.Combat, "StepOutCR");

		float timeWarning = 5.0f;
		AnimatorStateInfo stateInfo;
		do
		{
			stateInfo = this.m_EventListener.m_Animator.GetCurrentAnimatorStateInfo(0);
			yield return null;

			timeWarning -= Time.deltaTime;
			if(timeWarning <= 0.0f)
			{
				timeWarning = 5.0f;
				GameLogic.DebugLog(FTKLog.LogGroup.Combat, string.Format( "Time warning {0}", stateInfo.fullPathHash.ToString() ) );
			}

		} while (!stateInfo.IsName("Base Layer.IDLE"));

		GameLogic.DebugLog(FTKLog.LogGroup.Combat, "StepOutCR finished wait");

		SendStepOut(_cfsm);
		if (m_CharacterOverworld)
			m_CharacterOverworld.m_UIPlayMainHud.RefreshQuickItems();
	}

	/// <summary>
	/// True as soon as any HUD belt item reports it can be used; false for an empty belt.
	/// </summary>
	bool HasQuickItemToUse()
	{
		bool retVal = false;
		foreach (FTK_itembase.ID item in m_CharacterOverworld.m_UIPlayMainHud.m_HudBeltItems)
		{
			retVal = FTKItem.Get(item).CanUse(m_CharacterOverworld, false);
			if (retVal)
				break;
		}

		return retVal;
	}

	/// <summary>
	/// Waits while a camera cut is running and its blend alpha is below 0.65. A warning is logged
	/// after 8 s and then every 5 s. Once the cut is far enough along, the dummy steps out.
	/// </summary>
	IEnumerator WaitForCameraCut( ContinueFSM _cfsm )
	{
		GameLogic.DebugLog(FTKLog.LogGroup.Combat, "WaitForCameraCut");

		float timeWarning = 8.0f;
		while (CameraCutManager.IsCameraCutRunning && CameraCutManager.gCurrentCutAlpha < 0.65f)
		{
			yield return null;
			timeWarning -= Time.deltaTime;
			if (timeWarning <= 0.0f)
			{
				timeWarning = 5.0f;
				GameLogic.DebugLog(FTKLog.LogGroup.Combat, "Time warning WaitForCameraCut");
			}
		}

		SendStepOut(_cfsm);

		// Shows at most one combat tutorial flasher per side change, in this priority: slots,
		// enemy HUD, armor, resistance, immunities, combat UI, focus, quick item. The armor,
		// resistance, immunity and quick-item flashers also need a matching case in the current
		// fight.
		if (m_CharacterOverworld && EncounterSession.Instance.m_FlasherShownCounter <= 0 )
		{
			if (FTKTutorial.Instance.WillShowFlasher(FTKTutorial.Type.Slots))
			{
				FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.Slots, false, true);
				EncounterSession.Instance.m_FlasherShownCounter = VisualParams.Instance.m_CombatFlasherTurnSpacing;
			}
			else if (FTKTutorial.Instance.WillShowFlasher(FTKTutorial.Type.EnemyHUD))
			{
				FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.EnemyHUD, false, true);
				EncounterSession.Instance.m_FlasherShownCounter = VisualParams.Instance.m_CombatFlasherTurnSpacing;
			}
			else if (EncounterSession.Instance.AnyEnemyHasArmor() && FTKTutorial.Instance.WillShowFlasher(FTKTutorial.Type.EnemyArmor))
			{
				FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.EnemyArmor, false, true);
				EncounterSession.Instance.m_FlasherShownCounter = VisualParams.Instance.m_CombatFlasherTurnSpacing;
			}
			else if (EncounterSession.Instance.AnyEnemyHasResist() && FTKTutorial.Instance.WillShowFlasher(FTKTutorial.Type.EnemyResistance))
			{
				FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.EnemyResistance, false, true);
				EncounterSession.Instance.m_FlasherShownCounter = VisualParams.Instance.m_CombatFlasherTurnSpacing;
			}
			else if (EncounterSession.Instance.AnyEnemyHasTutorialImmmunities() && FTKTutorial.Instance.WillShowFlasher(FTKTutorial.Type.EnemyImmunities))
			{
				FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.EnemyImmunities, false, true);
				EncounterSession.Instance.m_FlasherShownCounter = VisualParams.Instance.m_CombatFlasherTurnSpacing;
			}
			else if (FTKTutorial.Instance.WillShowFlasher(FTKTutorial.Type.CombatUI))
			{
				FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.CombatUI, false, true);
				EncounterSession.Instance.m_FlasherShownCounter = VisualParams.Instance.m_CombatFlasherTurnSpacing;
			}
			else if (FTKTutorial.Instance.WillShowFlasher(FTKTutorial.Type.FocusCombat))
			{
				FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.FocusCombat, false, true);
				EncounterSession.Instance.m_FlasherShownCounter = VisualParams.Instance.m_CombatFlasherTurnSpacing;
			}
			else if (FTKTutorial.Instance.WillShowFlasher(FTKTutorial.Type.QuickItem) && HasQuickItemToUse() )
			{
				FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.QuickItem, false, true);
				EncounterSession.Instance.m_FlasherShownCounter = VisualParams.Instance.m_CombatFlasherTurnSpacing;
			}		
		}
		// Decremented on every side-change step-out, including ones without an overworld
		// character. Example: with a spacing of 3 the counter is set to 3 and drops to 2 at once,
		// then 1 and 0 on the next two side changes, so the third one after the flasher can show
		// another.
		EncounterSession.Instance.m_FlasherShownCounter--;

		if( m_CharacterOverworld )
			m_CharacterOverworld.m_UIPlayMainHud.RefreshQuickItems();
	}

	/// <summary>
	/// Sends the named RPC to the Photon player of each listed combatant, skipping any whose
	/// PhotonID matches the excluded player.
	/// </summary>
	public void RPCAllCombat( string _func, FTKPlayerID[] _combatant, PhotonPlayer except, object[] _param )
	{
		foreach (FTKPlayerID member in _combatant)
		{
			if (member.PhotonID != except.ID)
				m_PhotonView.RPC(_func, member.m_PhotonPlayer, _param);
		}
	}

	public void SetTurnMarker(bool _isAOE)
	{
		RPCAllSelf("SetTurnMarkerRPC", _isAOE);
	}

	public void SetDefendMarkersOff()
	{
		m_DummyFX.m_DefendMarker.SetActive(false);
		m_DummyFX.m_DefendMarkerAoe.SetActive(false);
		m_DummyFX.m_DefendMarkerSplashCentre.SetActive(false);
		m_DummyFX.m_DefendMarkerSplashLeft.SetActive(false);
		m_DummyFX.m_DefendMarkerSplashRight.SetActive(false);
	}

	public void SetTurnMarkersOff()
	{
		m_DummyFX.m_TurnMarker.SetActive(false);
		m_DummyFX.m_TurnMarkerAOE.SetActive(false);		
	}

    /// <summary>
    /// Clears all markers first so that only the single-target or the AOE turn marker is shown.
    /// </summary>
    [PunRPC]
	public void SetTurnMarkerRPC(bool _isAOE)
	{
		SetMarkersOffRPC();
		if (_isAOE)
		{
			m_DummyFX.RecursiveOn(m_DummyFX.m_TurnMarkerAOE.transform);
		}
		else
		{
			m_DummyFX.RecursiveOn(m_DummyFX.m_TurnMarker.transform);		
		}
	}

	public void SetDefendMarker(DefendMarkerType _dtype)
	{
		RPCAllSelf("SetDefendMarkerRPC", _dtype);
	}
	
    /// <summary>
    /// Replaces every marker with the requested defend marker. The Normal, AOE and SplashCentre
    /// markers also make this dummy gCurrentDefender; the side splash markers do not.
    /// </summary>
    [PunRPC]
	public void SetDefendMarkerRPC(DefendMarkerType _dtype )
	{
		SetMarkersOffRPC();

		switch (_dtype)
		{
			case DefendMarkerType.Normal:
				m_DummyFX.RecursiveOn(m_DummyFX.m_DefendMarker.transform);
				SetAsDefender();
				break;

			case DefendMarkerType.AOE:
				m_DummyFX.RecursiveOn(m_DummyFX.m_DefendMarkerAoe.transform);
				SetAsDefender();
				break;

			case DefendMarkerType.SplashCentre:
				m_DummyFX.RecursiveOn(m_DummyFX.m_DefendMarkerSplashCentre.transform);
				SetAsDefender();
				break;

			case DefendMarkerType.SplashLeft:
				m_DummyFX.RecursiveOn(m_DummyFX.m_DefendMarkerSplashLeft.transform);
				break;

			case DefendMarkerType.SplashRight:
				m_DummyFX.RecursiveOn(m_DummyFX.m_DefendMarkerSplashRight.transform);
				break;
		}
	}

	public void SetMarkersOff()
	{
		RPCAllSelf("SetMarkersOffRPC", null);
	}
	
    /// <summary>
    /// Does nothing when the status FX object is missing, so it can be called on a dummy whose
    /// effects were never created.
    /// </summary>
    [PunRPC]
	public void SetMarkersOffRPC()
	{
		if (m_DummyFX)
		{
			SetTurnMarkersOff();
			SetDefendMarkersOff();
		}
	}

	/// <summary>
	/// Defend marker kinds shown by SetDefendMarkerRPC.
	/// </summary>
	public enum DefendMarkerType
	{
		Normal,
		AOE,
		SplashCentre,
		SplashLeft,
		SplashRight
	}

	#endregion

	#region ATTACK

	/// <summary>
	/// Special attack kinds. PlayAttackSequence maps each one to an ability animation, HUD text and
	/// sound.
	/// </summary>
	public enum SpecialAttack
	{
		None,
		Justice,
		Encourage,
		Distract,
		ItemAttack,
		Frenzy,
		CalledShot,
		Illuminate,
		Darkness,
		Discipline,
		WeaponReload
	}

	/// <summary>
	/// Defender outcome carried in DummyDamageInfo. RespondToHit and RespondToDodge switch on it.
	/// </summary>
	public enum AttackResponse
	{
		None,
		Block,
		MagicBlock,
		Dodge,
		Damaged,
		DamagedHeavy,
		Death,
		SteadFast,
		HarmlessAttack,
		Reflect,
		ResistDeath,
		ResistDeathSanctum,
		Protect,
		Count
	}

	/// <summary>
	/// Random actions a confused player can take; GetRandomConfuseOption chooses among them.
	/// </summary>
	public enum ConfuseOption
	{
		Attack,
		AttackProficiency,
		Taunt,
		Flee,
		UseBeltItem,
		EquipWeapon,
		Nothing,
		WeaponReload
	}

	/// <summary>
	/// Targeting modes returned by GetTargetInfo. In SetEnemyDummy, None gives the single turn
	/// marker and any other mode the AOE turn marker.
	/// </summary>
	public enum TargetType
	{
		None,
		Splash,
		Aoe,
		PickFriendly,
		OthersFriendly
	}
	#endregion

	/// <summary>
	/// Starts a combatant's turn on every client. It checks the shared random stream, opens a new
	/// log entry, marks this dummy as the only attacker, clears end-on-turn effects, then sets up
	/// the FSM globals and HUD for either a player turn or an enemy turn.
	/// </summary>
	[PunRPC]
	public void EngageBattle( int _randomCheck, bool _isFirstAttack, FTKPlayerID _playerVictim, bool _cheerIfDie )
	{
		m_AttackProfHistory.Clear();

		// _randomCheck is compared with the encounter's last random value. A mismatch is only
		// logged and the turn continues.
		if (!EncounterSession.Instance.m_Random.CheckLast(_randomCheck))
			Debug.LogError("EngageBattle random mismatch");
		EncounterSession.Instance.CreateNewCombatLogEntry();
		FTKPlayerID fid = FID;
		string name;
		if (fid.IsPlayer())
			name = m_CharacterOverworld.m_CharacterStats.m_CharacterName;
		else
			name = ((EnemyDummy)this).m_EnemyType;
		GameLogic.DebugLog(FTKLog.LogGroup.Combat, string.Format("EngageBattle {0}",name));

		EncounterSession.Instance.m_CheerIfDie = _cheerIfDie;

		FTKUtil.SetFSMGlobalGameObject("goEngageCombat", m_EngageBattleFSM.gameObject);

		m_ActionAnimationPlayed = false;

		foreach (CharacterDummy d in EncounterSession.Instance.m_Dummies.Values)
		{
			d.m_IsAttacking = false;
		}
		m_IsAttacking = true;

		// End-on-turn effects last until their holder's next turn begins, and this is where they
		// end.
		ClearEndOnTurnProficiency();

		if (FID.IsPlayer())
		{
			FTKUtil.SetFSMGlobalGameObject("goCombatOverworld", m_CharacterOverworld.gameObject);
			FTKUtil.SetFSMGlobalObject("compCombatOverworld", m_CharacterOverworld);
			FTKUtil.SetFSMGlobalObject("compCombatDummy", this);
			FTKUtil.SetFSMGlobalGameObject("goCombatDummy", gameObject);

			if (m_CharacterOverworld.IsOwner)
				FTKInput.Instance.m_InputMode = FTKInput.InputMode.InCombatUI;

			// The player's HUD is made interactive and every party HUD shows whose turn it is.
			m_VictimChanged = true;
			m_CharacterOverworld.m_UIPlayMainHud.SetInteraction(true, true);
			m_CharacterOverworld.m_UIPlayMainHud.SetOtherInteraction(false, false);

			foreach (var fID in EncounterSession.Instance.m_PlayerDummies.Keys)
			{
				CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(fID);
				cow.m_UIPlayMainHud.SetCombatTurnUi(cow == m_CharacterOverworld,true);
			}

			// When the remembered victim has no health left, a living enemy is chosen. The loop
			// does not break, so the last living enemy in dictionary order is used.
			EnemyDummy enemy = (EnemyDummy)EncounterSession.Instance.m_Dummies[m_CurrentVictimID];
			if (enemy.m_CurrentHealth <= 0)
			{
				foreach (EnemyDummy ed in EncounterSession.Instance.m_EnemyDummies.Values)
				{
					if (ed.m_CurrentHealth > 0)
					{
						m_CurrentVictimID = ed.FID;
					}
				}
			}

            CharacterDummy.TargetType tt;
            bool tfriendly;
            // Target markers follow the targeting mode of whichever proficiency is currently
            // selected on the stance buttons.
            FTKUI.Instance.m_BattleStanceButtons.GetTargetInfo(FTKUI.Instance.m_BattleStanceButtons.GetCurrentSelectedProf(), out tt, out tfriendly);
            SetEnemyDummy(m_CurrentVictimID, tt, tfriendly);
			m_IsFirstAttack = _isFirstAttack;

			// Only the owning client activates the engage FSM, so the player's choice is made
			// once.
			if (m_CharacterOverworld.IsOwner)
			{
				m_EngageBattleFSM.gameObject.SetActive(true);
				m_EngageBattleFSM.SendEvent("BattleEngage");
			}
		}
		else
		{
			// On an enemy turn the victim player comes from _playerVictim, every party HUD is made
			// non-interactive, and this enemy becomes the session's current enemy.
			CharacterDummy player = EncounterSession.Instance.GetDummyByFID(_playerVictim);

			FTKUtil.SetFSMGlobalGameObject("goCombatDummy", player.gameObject);
			FTKUtil.SetFSMGlobalObject("compCombatDummy", player);

			FTKUtil.SetFSMGlobalGameObject("goCombatOverworld", EncounterSession.Instance.GetDummyByFID(_playerVictim).m_CharacterOverworld.gameObject);
			FTKUtil.SetFSMGlobalObject("compCombatOverworld", EncounterSession.Instance.GetDummyByFID(_playerVictim).m_CharacterOverworld);

			foreach( FTKPlayerID playerID in EncounterSession.Instance.m_Players )
			{
				CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(playerID);
				cow.m_UIPlayMainHud.SetInteraction(false, false);
				cow.m_UIPlayMainHud.SetCombatTurnUi(false, true);
			}

			EncounterSession.Instance.m_CurrentEnemy = FID;

			FTKUtil.SetFSMGlobalGameObject("goEnemyDummy", EncounterSession.Instance.m_EnemyDummies[FID].gameObject);
			FTKUtil.SetFSMGlobalObject("compEnemyDummy", EncounterSession.Instance.m_EnemyDummies[FID]);
			m_CurrentVictimID = _playerVictim;
			m_VictimChanged = true;
			m_ActionAnimationPlayed = false;

			m_IsFirstAttack = _isFirstAttack;

			if (IsOwner)
			{
				m_EngageBattleFSM.gameObject.SetActive(true);
				m_EngageBattleFSM.SendEvent("BattleEngage");
			}
		}
	}

	/// <summary>
	/// Clears all markers, then ignores the request if the chosen enemy has zero health or is not
	/// alive; in that case the markers stay off. Otherwise it sets the victim, the FSM globals and
	/// the turn marker, and shows defend markers on the enemy, or on this dummy when the target is
	/// friendly.
	/// </summary>
	[PunRPC]
	public void SetEnemyDummy( FTKPlayerID _enemyID, TargetType _targetType, bool _targetFriendly )
	{
		EncounterSession.Instance.TurnOffAllEnemyMarkers();
		EncounterSession.Instance.TurnOffAllPlayerMarkers();
		
		if( EncounterSession.Instance.m_EnemyDummies[ _enemyID ].m_CurrentHealth == 0 )
		    return;

	    if (!EncounterSession.Instance.m_EnemyDummies[_enemyID].m_IsAlive)
	        return;

		if (m_CurrentVictimID != _enemyID)
			m_VictimChanged = true;

		m_CurrentVictimID = _enemyID;
		EncounterSession.Instance.m_CurrentEnemy = m_CurrentVictimID;

		FTKUtil.SetFSMGlobalGameObject("goEnemyDummy", EncounterSession.Instance.m_EnemyDummies[m_CurrentVictimID].gameObject);
		FTKUtil.SetFSMGlobalObject("compEnemyDummy", EncounterSession.Instance.m_EnemyDummies[m_CurrentVictimID]);
		CharacterDummy victim = EncounterSession.Instance.m_EnemyDummies[_enemyID];

		// For a friendly target the defend markers centre on this dummy and no turn marker is
		// drawn.
		if (_targetFriendly)
		{
			victim = this;
		}
		else
		{
			SetTurnMarkerRPC(_targetType != TargetType.None);		
		}

        EncounterSession.Instance.SetAllDefendMarkers(victim.FID, _targetType, false);
	}

	[PunRPC]
    public void StopDummyFSM()
    {
        m_CharacterDummyFSM.enabled = false;
    }

	/// <summary>
	/// True unless the record is null, or is a failed proficiency that is harmless or did zero
	/// damage. Example: a failed proficiency that still dealt 4 damage counts as a hit.
	/// PlayAttackSequence uses this across up to three records to choose the lute's hit or miss.
	/// </summary>
	static bool IsSuccessLuteAttack(DummyDamageInfo _ddi)
	{
		if (_ddi == null) return false;

		if (_ddi.m_Prof != FTK_proficiencyTable.ID.None && !_ddi.m_ProfSuccess)
		{
			if (FTK_proficiencyTableDB.Get(_ddi.m_Prof).m_Harmless) return false;
			if (_ddi.m_Damage == 0) return false;
		}

		return true;
	}

    #region ATTACK ANIM  

    public enum AttackAnim
    {
        Attack,
        AttackCrit,
		AttackProf,
		WeaponBreak,
        DirectAttack
    }

	/// <summary>
	/// Plays this dummy's attack on every client from up to three damage records: main victim plus
	/// two extras, where the extras may be null. It logs, works out the post-attack health change,
	/// handles lute hit/miss and ammo, shows the perfect or fizzle text, hands each record to its
	/// victim, then plays the special-attack lead-in or goes straight to the strike.
	/// </summary>
	[PunRPC]
    public void PlayAttackSequence(AttackAnim _attackAnim, CharacterEventListener.CombatAnimTrigger _override, DummyDamageInfo _ddi, DummyDamageInfo _ddi1, DummyDamageInfo _ddi2)
    {
		Debug.Log("PlayAttackSequence");
		if (this is EnemyDummy)
			EncounterSession.Instance.m_HasEnemyAttacked = true;

		CharacterDummy victimDummy = EncounterSession.Instance.GetDummyByFID(_ddi.m_VictimID);
		string weapon = string.Empty;
		
		if (this is EnemyDummy)
		{
			EnemyDummy ed = (EnemyDummy)this;
			weapon = ed.m_EnemyCombat.m_WeaponAsset.name;
		}
		else
			weapon = m_CharacterOverworld.m_WeaponID.ToString();
						
		string gameLogID = "[PlayAttackSequence] " +  GameLogID + " attacking " + victimDummy.GameLogID;
		gameLogID += " with " + weapon + "(" + _ddi.m_Prof + ")";
		gameLogID += ", expected result: " + _ddi.m_AttackResponse;
		EncounterSession.Instance.AddCombatEventToActiveLogEntry( gameLogID );

		m_AttackInfo = _ddi;
	    m_PostAttackHealthMod = _ddi.m_AttackerHealthMod;
        bool gunShottype = false;
		
		if (m_AttackInfo.m_Prof != FTK_proficiencyTable.ID.None)
		{
			// A suicide proficiency sets the post-attack damage to the attacker's current health,
			// so ActionCompleted deals the attacker's full health to itself. Extra victims'
			// attacker health changes are still added below.
			if (FTK_proficiencyTableDB.Get(m_AttackInfo.m_Prof).m_Suicide)
			{
				if (this is EnemyDummy)
					m_PostAttackHealthMod = ((EnemyDummy)this).m_CurrentHealth;
				else
					m_PostAttackHealthMod = m_CharacterOverworld.m_CharacterStats.m_HealthCurrent;
			}

			// Only gun-shot proficiencies use up a round; plain firearm attacks leave the ammo
			// unchanged.
			if (FTK_proficiencyTableDB.Get(m_AttackInfo.m_Prof).m_GunShot)
				gunShottype = true;
		}

        m_ActionAnimationPlayed = true;

		if (_ddi.m_WeaponType == Weapon.WeaponType.music)
		{
			bool hit = IsSuccessLuteAttack(_ddi) || IsSuccessLuteAttack(_ddi1) || IsSuccessLuteAttack(_ddi2);
			m_EventListener.SetLuteHitMiss( hit );
		}
		else if (_ddi.m_WeaponType == Weapon.WeaponType.firearm)
		{
			if( gunShottype )
			{
				SetCurrentAmmo( m_CurrentAmmo - 1 );
				Debug.Log( m_CurrentAmmo + " ammo remaining" );
			}
		}

		// "Perfect" appears only for a successful player proficiency with no special attack, and
		// only when the proficiency needs full slots or there is none. Proficiency FX play on any
		// success, enemies included.
		bool showPerfect = false;
		if (_ddi.m_ProfSuccess)
		{
			showPerfect = true;
			if (this is EnemyDummy)
				showPerfect = false;
			else if (_ddi.m_SpecialAttack != SpecialAttack.None)
				showPerfect = false;
			else if ( _ddi.m_Prof != FTK_proficiencyTable.ID.None && !FTK_proficiencyTableDB.GetDB().GetEntry(_ddi.m_Prof).m_FullSlots)
				showPerfect = false;

			if (showPerfect)
				SpawnHudTextRPC(FTKHub.Localized<Google2u.TextMisc>("STR_HudPerfect"));

			m_DummyFX.ProficiencyFXOn(_ddi.m_Prof);
		}
		else if (_ddi.m_AttackResponse == AttackResponse.HarmlessAttack && _ddi.m_DamageType == FTK_weaponStats2.DamageType.magic)
		{
			HitEffectManager.Instance.GetFizzleEffect().Play(m_EventListener, _ddi, HitEffect.Flag.ParticleOnly);
			SpawnHudTextRPC(FTKHub.Localized<Google2u.TextMisc>("STR_HudFizzle"));
		}
	
        // The main victim gets its record and a fresh extra-victim list. Each non-null extra
        // record is handed to its own victim and added to that list, and its attacker health
        // change is added on.
        CharacterDummy victim = EncounterSession.Instance.GetDummyByFID(m_AttackInfo.m_VictimID);
		victim.SetDefendType(this, _ddi);
		victim.m_OtherVictims.Clear();

		DummyDamageInfo[] others = new DummyDamageInfo[] { _ddi1, _ddi2 };
		foreach (DummyDamageInfo odd in others)
		{
			if (odd == null) continue;

			m_PostAttackHealthMod += odd.m_AttackerHealthMod;

			CharacterDummy otherVic = EncounterSession.Instance.GetDummyByFID(odd.m_VictimID);
			otherVic.SetDefendType(this, odd);
			victim.m_OtherVictims.Add(otherVic);
		}

		// Every special attack except WeaponReload first plays an ability animation with HUD text,
		// then continues to the strike. WeaponReload also sends StanceSelected to the FSM first.
		// With no special attack the strike starts at once.
		switch (_ddi.m_SpecialAttack)
		{
			case SpecialAttack.Illuminate:
				StartCoroutine(WaitPlayCharacterAbilityEvent(_attackAnim, _override, _ddi, _ddi1, _ddi2, CharacterEventListener.CombatAnimTrigger.ItemUse, false, FTKHub.Localized<Google2u.TextMisc>("STR_HudIlluminate"), "Play_com_abi_justice"));
				break;
			case SpecialAttack.Justice:
				StartCoroutine(WaitPlayCharacterAbilityEvent(_attackAnim, _override, _ddi, _ddi1, _ddi2, CharacterEventListener.CombatAnimTrigger.ItemUse, false, FTKHub.Localized<Google2u.TextMisc>("STR_HudJustice"), "Play_com_abi_justice"));
				break;
			case SpecialAttack.Frenzy:
				StartCoroutine(WaitPlayCharacterAbilityEvent(_attackAnim, _override, _ddi, _ddi1, _ddi2, CharacterEventListener.CombatAnimTrigger.ItemUse, false, FTKHub.Localized<Google2u.TextMisc>("STR_HudFrenzy"), "Play_com_abi_justice"));
				break;
			case SpecialAttack.CalledShot:
				StartCoroutine(WaitPlayCharacterAbilityEvent(_attackAnim, _override, _ddi, _ddi1, _ddi2, CharacterEventListener.CombatAnimTrigger.None, false, FTKHub.Localized<Google2u.TextMisc>("STR_HudCalledShot"), "Play_com_abi_justice"));
				break;
			case SpecialAttack.ItemAttack:
				StartCoroutine(WaitPlayCharacterAbilityEvent(_attackAnim, _override, _ddi, _ddi1, _ddi2, CharacterEventListener.CombatAnimTrigger.ItemUse, false, string.Empty, string.Empty));
				break;
			case SpecialAttack.Darkness:
				StartCoroutine(WaitPlayCharacterAbilityEvent(_attackAnim, _override, _ddi, _ddi1, _ddi2, CharacterEventListener.CombatAnimTrigger.ItemUse, true, FTKHub.Localized<Google2u.TextMisc>("STR_HudDarkness"), string.Empty));
				break;
			case SpecialAttack.Discipline:
				StartCoroutine(WaitPlayCharacterAbilityEvent(_attackAnim, _override, _ddi, _ddi1, _ddi2, CharacterEventListener.CombatAnimTrigger.ItemUse, false, FTKHub.Localized<Google2u.TextMisc>("STR_HudDiscipline"), "Play_com_abi_justice"));
				break;
			case SpecialAttack.WeaponReload:
				m_CharacterDummyFSM.SendEvent("StanceSelected");
				StartCoroutine(WaitPlayCharacterAbilityEvent(_attackAnim, _override, _ddi, _ddi1, _ddi2, CharacterEventListener.CombatAnimTrigger.Reload, false, FTKHub.Localized<Google2u.TextMisc>("STR_HudReloading"), string.Empty));
				break;
			default:
				PlayAttackSequenceComplete(_attackAnim, _override, _ddi, _ddi1, _ddi2);
				break;
		}
    }

    /// <summary>
    /// Plays the ability lead-in, then waits until the base layer leaves IDLE so that the strike
    /// does not cut the ability animation off. A None animation (CalledShot) skips the wait.
    /// </summary>
    IEnumerator WaitPlayCharacterAbilityEvent(AttackAnim _attackAnim, CharacterEventListener.CombatAnimTrigger _override, DummyDamageInfo _ddi, DummyDamageInfo _ddi1, DummyDamageInfo _ddi2, CharacterEventListener.CombatAnimTrigger _abilityAnim, bool _skipFX, string _hud, string _audioevent )
    {        
		EncounterSession.Instance.AddCombatEventToActiveLogEntry( GameLogID + " attempting " + _ddi.m_SpecialAttack  );
        PlayCharacterAbilityEventRPC(_abilityAnim, _skipFX, _hud, _audioevent);
		GameLogic.DebugLog(FTKLog.LogGroup.Combat, "WaitPlayCharacterAbilityEvent wait");
		if (_abilityAnim != CharacterEventListener.CombatAnimTrigger.None)
		{
			AnimatorStateInfo stateInfo;
			do
			{
				stateInfo = this.m_EventListener.m_Animator.GetCurrentAnimatorStateInfo(0);
				yield return null;
			} while (stateInfo.IsName("Base Layer.IDLE"));
		}
		GameLogic.DebugLog(FTKLog.LogGroup.Combat, "WaitPlayCharacterAbilityEvent finished");

		PlayAttackSequenceComplete(_attackAnim, _override, _ddi, _ddi1, _ddi2);
	}

    /// <summary>
    /// WeaponBreak plays a normal attack with the break effect. WeaponReload refills ammo and
    /// finishes the FSM step without a strike. Otherwise a non-None override trigger wins over the
    /// mapping from _attackAnim.
    /// </summary>
    void PlayAttackSequenceComplete(AttackAnim _attackAnim, CharacterEventListener.CombatAnimTrigger _override, DummyDamageInfo _ddi, DummyDamageInfo _ddi1, DummyDamageInfo _ddi2)
	{
		bool showExp = true;
		if (_attackAnim == AttackAnim.WeaponBreak)
		{
			m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Attack);
			m_EventListener.SetWeaponBreakOn();
		}
		else if (_ddi.m_SpecialAttack == SpecialAttack.WeaponReload)
		{
			SetCurrentAmmo( m_EventListener.m_Weapon.m_AmmoCapacity );
			m_CharacterDummyFSM.SendEvent("AnimationFinished");
			EncounterSession.Instance.AddCombatEventToActiveLogEntry( GameLogID + " reloaded weapon" , true );
		}
		else if( _override != CharacterEventListener.CombatAnimTrigger.None )
		{
			m_EventListener.CombatTrigger(_override);
		}
		else
		{
			switch (_attackAnim)
			{
				case AttackAnim.Attack:
					m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Attack);
					break;
				case AttackAnim.AttackCrit:
					m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.AttackCrit);
					break;
				case AttackAnim.AttackProf:
					m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.AttackProf);
					break;
				case AttackAnim.DirectAttack:
					// A direct attack runs its own timed sequence, and Illuminate/Darkness are not
					// cleared on that path.
					showExp = false;
					StartCoroutine(PlayDirectAttackSequence());
					break;
			}
		}

		if (showExp)
		{
            DebuffSpecial();
        }
	}

    /// <summary>
    /// Illuminate and Darkness apply to a single attack and are removed once it has played.
    /// </summary>
    protected void DebuffSpecial()
	{
		if( Illuminated )
			RemoveSpecificProficiency( ProficiencyBase.Category.Illuminate );
		if( Darkness )
			RemoveSpecificProficiency( ProficiencyBase.Category.Darkness );
	}

	public void PlayAnim( CharacterEventListener.CombatAnimTrigger _trigger )
	{
		RPCAllSelf("PlayAnimRPC", _trigger);
	}

	[PunRPC]
	public void PlayAnimRPC( CharacterEventListener.CombatAnimTrigger _trigger )
	{
		m_EventListener.CombatTrigger(_trigger);
	}

	/// <summary>
	/// Plays the particle part of the hit effect on this defender when a proficiency is involved
	/// and either always-hit is set or the proficiency needs no full slots or succeeded. It marks
	/// m_AttackFXPlayed so that RespondToHit shows only the text part later.
	/// </summary>
	public void PlayAttackFX()
	{
		if (m_DamageInfo.m_Prof != FTK_proficiencyTable.ID.None)
		{
			bool success = false;
			FTK_proficiencyTable profTable = FTK_proficiencyTableDB.Get(m_DamageInfo.m_Prof);
			if (m_DamageInfo.m_AlwaysHitFx)
			{
				success = true;
			}
			else if (!profTable.m_FullSlots || m_DamageInfo.m_ProfSuccess)
			{
				success = true;
			}

			if (success)
			{
				GetHitEffect(m_DamageInfo).Play(m_EventListener, m_DamageInfo, HitEffect.Flag.ParticleOnly);
				m_AttackFXPlayed = true;
			}
		}
	}

	/// <summary>
	/// A failed proficiency is looked up as None. The effect comes from the proficiency table's
	/// override, then the attacker weapon's per-proficiency effect, then the default effect for the
	/// weapon type and subtype.
	/// </summary>
	HitEffect GetHitEffect(DummyDamageInfo _ddi)
	{
		FTK_proficiencyTable.ID profID = !_ddi.m_ProfSuccess ? FTK_proficiencyTable.ID.None : _ddi.m_Prof;
		FTK_proficiencyTable profTable = FTK_proficiencyTableDB.Get(profID);
		CharacterDummy attacker = EncounterSession.Instance.GetDummyByFID(_ddi.m_AttackerID);

		if (profTable != null && profTable.m_HitEffectOverride != null)
			return profTable.m_HitEffectOverride;
		else if (attacker.m_EventListener.m_Weapon.m_ProficiencyEffects.ContainsKey(new ProficiencyID(profID)))
			return attacker.m_EventListener.m_Weapon.m_ProficiencyEffects[new ProficiencyID(profID)];
		else
			return HitEffectManager.Instance.GetDefaultHitEffect(_ddi.m_WeaponType, _ddi.m_WeaponSubType);
	}

    /// <summary>
    /// A fixed timeline of about 3 s: stance event, item FX, attack FX after 1.5 s, the hit 0.5 s
    /// later, then "AnimationFinished" after one more second. Enemies also play Intro first.
    /// </summary>
    public virtual IEnumerator PlayDirectAttackSequence()
    {
        m_CharacterDummyFSM.SendEvent("StanceSelected");
        yield return new WaitForSeconds(0.5f);
		if(this is EnemyDummy)
			m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Intro);
		
		m_DummyFX.ItemFXOn(FTK_itembase.ID.None);
        yield return new WaitForSeconds(1.0f);
		m_EventListener.PlayAttackFX();
        yield return new WaitForSeconds(0.5f);
        m_EventListener.AttackHit();
        yield return new WaitForSeconds(1.0f);
        m_CharacterDummyFSM.SendEvent("AnimationFinished");
    }

    #endregion

    #region RESPONSE ANIM

    /// <summary>
    /// Plays the defender's avoid or block reaction for this dummy. A HarmlessAttack shows a dodge
    /// only for a non-friendly proficiency that failed or neither affected nor was resisted by the
    /// target. The main victim then passes the call on to each extra victim.
    /// </summary>
    public void RespondToDodge(bool _mainVictim)
    {
        switch (m_DamageInfo.m_AttackResponse)
        {
            case AttackResponse.Dodge:
		        m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Dodge);
		        if (this is EnemyDummy)
		        {
			        EnemyDummy ed = (EnemyDummy)this;
                    if (!ed.IsEvasive())
                        ed.ToggleDodgeCoolDown(true);
		        }
				break;
			case AttackResponse.HarmlessAttack:
				if( !m_DamageInfo.m_ProfSuccess || ( !m_DamageInfo.m_ProfAffect && !m_DamageInfo.m_ProfImmune ) )
					if(m_DamageInfo.m_Prof != FTK_proficiencyTable.ID.None && !FTK_proficiencyTableDB.Get(m_DamageInfo.m_Prof).m_TargetFriendly )
						m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Dodge);
				break;
			case AttackResponse.Block:
        		m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Defend);
        		break;
        	case AttackResponse.MagicBlock:
				m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Defend);
				break;
			case AttackResponse.SteadFast:
				PlayCharacterAbilityEventRPC(CharacterEventListener.CombatAnimTrigger.Steadfast, false, FTKHub.Localized<Google2u.TextMisc>("STR_HudSteadFast"), "Play_com_abi_steadfast");
				break;
		}

		if( _mainVictim )
			foreach (CharacterDummy c in m_OtherVictims)
				c.RespondToDodge( false );
	}

	public void AnimationFinished()
	{
		m_EventListener.SetLuteHitMiss(true);	// some lutes like Screamer can have no hit while the overall proficiency hits, so reset here
	}

    /// <summary>
    /// Works out the ragdoll impulse point and direction from the attacker's weapon. Bows use the
    /// last arrow hit on the victim. Music, magic, book and firearms aim from the weapon hand to
    /// the victim's chest. Weapons with a hit target use it. Everything else, unarmed included,
    /// uses the hand.
    /// </summary>
    public void GetHitPosAndVel( CharacterDummy _victimDummy, out FTK_ragdollDeath.ID _weaponSize, out Vector3 _pos, out Vector3 _vel)
    {
		if (m_EventListener.m_Weapon && m_EventListener.m_Weapon.m_WeaponType != Weapon.WeaponType.unarmed )
        {
			_weaponSize = m_EventListener.m_Weapon.m_WeaponSize;
			if (m_EventListener.m_Weapon.m_BowStringRenderer != null)
			{
				_pos = _victimDummy.m_EventListener.m_LastArrowHitPoint;
				_vel = _victimDummy.m_EventListener.m_LastArrowHitDir;
			}
			else if (m_EventListener.m_Weapon.m_WeaponType == Weapon.WeaponType.music || m_EventListener.m_Weapon.m_WeaponType == Weapon.WeaponType.magic || m_EventListener.m_Weapon.m_WeaponType == Weapon.WeaponType.book || m_EventListener.m_Weapon.m_WeaponType == Weapon.WeaponType.firearm)
			{
				_pos = _victimDummy.m_EventListener.m_TargetChest.position;
				_vel = (_pos - m_EventListener.m_WeaponHand.position).normalized;
			}
			else if( m_EventListener.m_Weapon.m_HitTarget )
			{
				_pos = m_EventListener.m_Weapon.m_HitTarget.position;
				_vel = m_EventListener.m_Weapon.m_HitTargetVel.normalized;
			}
			else
			{
				_pos = m_EventListener.m_WeaponHand.position;
				_vel = m_EventListener.m_WeaponHandVel.normalized;
			}	
        }
        else
        {
			_weaponSize = m_EventListener.m_UnarmedWeaponSize;
            _pos = m_EventListener.m_WeaponHand.position;
            _vel = m_EventListener.m_WeaponHandVel.normalized;
        }
        
    }

	/// <summary>
	/// Applies an incoming hit to this dummy on each client from m_DamageInfo. It plays the
	/// reaction for the response, applies the proficiency, shows hit effects, writes the new health
	/// and handles death. The main victim then repeats this for each extra victim.
	/// </summary>
	public void RespondToHit(bool _mainVictim)
	{
		// Direction from the attacker to this dummy, used by the avatar for knock-back facing.
		Vector3 struckDirection = transform.position - m_AttackByDummy.transform.position;
		struckDirection.Normalize();
		m_EventListener.m_StruckDirection = struckDirection;

		HitEffect hitEffect = null;
		if (m_DamageInfo.m_Prof != FTK_proficiencyTable.ID.None)
		{
			if (m_DamageInfo.m_ProfSuccess || m_DamageInfo.m_AlwaysHitFx)
			{
				hitEffect = GetHitEffect(m_DamageInfo);
			}
		}

		// Only the main victim handles proficiency side effects that should happen once: a suicide
		// proficiency hides the attacker avatar's children, and boat damage is applied.
		if (_mainVictim && m_DamageInfo.m_Prof != FTK_proficiencyTable.ID.None)
		{
            FTK_proficiencyTable prof = FTK_proficiencyTableDB.GetDB().GetEntry(m_DamageInfo.m_Prof);
			if( prof.m_Suicide )
			{
				CharacterDummy attacker = EncounterSession.Instance.GetDummyByFID( m_DamageInfo.m_AttackerID);
				foreach (Transform t in attacker.m_EventListener.transform)
					t.gameObject.SetActive(false);

				if (m_DamageInfo.m_ProfSuccess)
				{
					if(m_CharacterOverworld)
						if (m_DamageInfo.m_AttackResponse == AttackResponse.Death)
							StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved(FTK_achievement.ID.ACH_DEATH_KAMIKAZE);
				}
			}
			
			if( prof.m_BoatDamage > 0 && EncounterSession.Instance.m_Boat != null && m_CharacterOverworld)
			{
				MiniHexBoat mhb = EncounterSession.Instance.m_Boat;
				// Boat damage is reduced by boat armor and never goes negative. Example: 5 damage
				// against armor 2 removes 3 health; against armor 7 it removes 0.
				mhb.m_Health -= Mathf.Max(0, prof.m_BoatDamage - mhb.GetDBEntry().m_BoatArmor);
				uiBoatHealth.Instance.Show();
				SpawnHudTextRPC(FTKHub.Localized<Google2u.TextMisc>("STR_profBoatDamaged"));
				HitEffectManager.Instance.GetBoatDamageEffect().Play(m_EventListener, new DummyDamageInfo(), HitEffect.Flag.ParticleOnly, false);
			}

		}

		bool playDamageFx = false;
        switch (m_DamageInfo.m_AttackResponse)
        {
            case AttackResponse.Dodge:
				m_EventListener.PlayDodgeSound();
				DefaultFXBundles.Instance.m_FXBundles["Dodge"].Play(m_EventListener);
		        SpawnHudTextRPC(FTKHub.Localized<Google2u.TextMisc>("STR_HudDodged").ToUpper());
		        break;

            case AttackResponse.Damaged:
				m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Damaged);
				playDamageFx = true;
				m_EventListener.PlayParticleFX("Damaged");
                break;

            case AttackResponse.DamagedHeavy:
				m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.DamagedHeavy);
				playDamageFx = true;
				m_EventListener.PlayParticleFX("DamagedHeavy");
                break;

            case AttackResponse.Death:
				if (m_DamageInfo.m_WeaponType == Weapon.WeaponType.firearm)
					StatsAchievements.StatsAchievements.TryPlayerStatisticAddValue(FTK_statistic.ID.STAT_FIREARM_KILLS);

				m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Death);
				playDamageFx = true;
				m_EventListener.PlayParticleFX("Death");

                Vector3 pos;
                Vector3 vel;
				FTK_ragdollDeath.ID size;
                m_AttackByDummy.GetHitPosAndVel(this, out size, out pos, out vel);
                // A successful proficiency can override the ragdoll weapon size and force the fall
                // direction straight up or down.
                if (m_DamageInfo.m_Prof != FTK_proficiencyTable.ID.None && m_DamageInfo.m_ProfSuccess)
                {
                    FTK_proficiencyTable prof = FTK_proficiencyTableDB.Get(m_DamageInfo.m_Prof);

					FTK_ragdollDeath.ID profSize = prof.m_WeaponSizeOverride;
					if (profSize != FTK_ragdollDeath.ID.None)
					{
						size = profSize;
					}

					switch (prof.m_DirectionOverride)
					{
						case FTK_ragdollDeath.DirectionOverride.None:
							break;
						
						case FTK_ragdollDeath.DirectionOverride.Down:
							vel = Vector3.down;
							break;

						case FTK_ragdollDeath.DirectionOverride.Up:
							vel = Vector3.up; 
							break;
					}
				}

				m_EventListener.SetRagdollForce(size, vel, pos);

				m_IsAlive = false;

                // A Frenzy kill by a player gives each other party member an attack-up orb. Each
                // client applies it only to members whose character it owns.
                if (m_DamageInfo.m_SpecialAttack == SpecialAttack.Frenzy)
				{
					CharacterDummy attacker = EncounterSession.Instance.GetDummyByFID(m_DamageInfo.m_AttackerID);
					if( !(attacker is EnemyDummy) )
					{
						List<CharacterDummy> others = EncounterSession.Instance.GetOtherCombatPlayerMembers(attacker);
						foreach( CharacterDummy other in others )
						{
							if (other.m_CharacterOverworld.m_PhotonView.isMine)
								other.AddProfToDummy(new FTK_proficiencyTable.ID[] { FTK_proficiencyTable.ID.orbAttackUp });
						}
					}
				}

                break;

            case AttackResponse.ResistDeath:
				m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.DamagedHeavy);
				playDamageFx = true;
				m_EventListener.PlayParticleFX("DamagedHeavy");
				SpawnHudTextRPC(FTKHub.Localized<Google2u.TextMisc>("STR_StillAlive"));
                // Only player dummies use up a death-resist point here.
                if( m_CharacterOverworld != null )
                    AddResistDeathPoints(-1);
				break;

            // A sanctum revive clears all effects and sets m_SanctumRevived, which stops the
            // incoming proficiency from being applied below.
            case AttackResponse.ResistDeathSanctum:
				m_CharacterOverworld.m_CharacterStats.DioramaSanctumRevive(CharacterEventListener.CombatAnimTrigger.DeathRevive);
				m_SanctumRevived = true;
				RemoveAllProficiencies();
				playDamageFx = true;
				m_EventListener.PlayParticleFX("Death");

				break;

		    case AttackResponse.HarmlessAttack:
				// A physical harmless hit shows the dodge effect plus "no effect" when the
				// proficiency landed without affecting, or "whiff" over the attacker on a miss
				// against the main victim.
				if (m_DamageInfo.m_DamageType == FTK_weaponStats2.DamageType.physical)
				{
					if( !m_DamageInfo.m_ProfSuccess || ( !m_DamageInfo.m_ProfAffect && !m_DamageInfo.m_ProfImmune ) )
					{
						DefaultFXBundles.Instance.m_FXBundles["Dodge"].Play(m_EventListener);
						if (m_DamageInfo.m_ProfSuccess)
							SpawnHudTextRPC(FTKHub.Localized<Google2u.TextMisc>("STR_HudNoEffect"));
						else if( _mainVictim )
						{
							CharacterDummy attacker = EncounterSession.Instance.GetDummyByFID(m_DamageInfo.m_AttackerID);
							attacker.SpawnHudTextRPC(FTKHub.Localized<Google2u.TextMisc>("STR_HudWhiff"));
						}
					}
				}
		
				// For a victim other than the attacker, an immune target defends, and an affected
				// target plays Intro for friendly proficiencies or Damaged otherwise. An attacker
				// hitting itself only gets damage FX for a successful proficiency.
				if( EncounterSession.Instance.GetDummyByFID( m_DamageInfo.m_AttackerID ) != this )
				{
					if (m_DamageInfo.m_Prof != FTK_proficiencyTable.ID.None)
					{
						playDamageFx = m_DamageInfo.m_ProfSuccess && m_DamageInfo.m_ProfAffect;
						if (m_DamageInfo.m_ProfImmune)
							m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Defend);
						else if (m_DamageInfo.m_ProfAffect)
                        {
                            if (FTK_proficiencyTableDB.GetDB().GetEntry(m_DamageInfo.m_Prof).m_TargetFriendly)
                                m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Intro);
                            else
                                m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Damaged);
                        }
					}
				}
				else if (m_DamageInfo.m_Prof != FTK_proficiencyTable.ID.None && m_DamageInfo.m_ProfSuccess)
				{
					playDamageFx = true;
				}
				break;

			case AttackResponse.Block:
				playDamageFx = true;
				SpawnHudTextRPC(FTKHub.Localized<Google2u.TextMisc>("STR_HudBlocked").ToUpper());
				m_EventListener.PlayShieldBlockSound();
				break;

			case AttackResponse.MagicBlock:
				playDamageFx = true;
				SpawnHudTextRPC(FTKHub.Localized<Google2u.TextMisc>("STR_HudResisted").ToUpper());
				m_EventListener.PlayShieldBlockSound();
				break;

			case AttackResponse.SteadFast:
				playDamageFx = true;
				break;

			case AttackResponse.Reflect:
				PlayCharacterAbilityEventRPC(CharacterEventListener.CombatAnimTrigger.ItemUse, false, FTKHub.Localized<Google2u.TextMisc>("STR_HudReflect"), string.Empty);
				playDamageFx = true;
				RemoveSpecificProficiency(ProficiencyBase.Category.Reflect);
				break;

			case AttackResponse.Protect:
				PlayCharacterAbilityEventRPC(CharacterEventListener.CombatAnimTrigger.ItemUse, false, FTKHub.Localized<Google2u.TextMisc>("STR_HudProtected"), string.Empty);
				playDamageFx = true;
				RemoveSpecificProficiency(ProficiencyBase.Category.Protect);
				break;
		}

		if (_mainVictim)
		{
			// After a Frenzy or Discipline hit, each other party member who has no focus left
			// gains one focus point.
			switch (m_DamageInfo.m_SpecialAttack)
			{
				case SpecialAttack.Frenzy:
				case SpecialAttack.Discipline:
					CharacterDummy attacker = EncounterSession.Instance.GetDummyByFID(m_DamageInfo.m_AttackerID);
					List<CharacterDummy> others = EncounterSession.Instance.GetOtherCombatPlayerMembers(attacker);
					int fpUp = 1;
					string hudTxt = string.Format(FTKHub.Localized<Google2u.TextMisc>("STR_HudFocusGain"), fpUp);

					foreach (CharacterDummy other in others)
					{
						if (other.m_CharacterOverworld.m_CharacterStats.m_FocusPoints == 0)
						{
							other.m_CharacterOverworld.m_CharacterStats.UpdateFocusPoints(1, false);
							other.PlayCharacterAbilityEventRPC(CharacterEventListener.CombatAnimTrigger.ItemUse, false, hudTxt, "Play_exp_abi_refocus");
						}
					}
					break;
			}
		}

		// The proficiency is applied only when it succeeded and affected the target, was not
		// dodged, and no sanctum revive took place.
		if (m_DamageInfo.m_ProfAffect && m_DamageInfo.m_ProfSuccess && m_DamageInfo.m_AttackResponse != AttackResponse.Dodge && m_DamageInfo.m_ProfAffect && !m_SanctumRevived)
			AddProfToDummy(new FTK_proficiencyTable.ID[] { m_DamageInfo.m_Prof });
		
		// When PlayAttackFX already showed the particles, only the default effect's text plays.
		// Otherwise the chosen effect (or the default effect) plays in full, and the attacker's
		// impact sound plays for the main victim only.
		if(playDamageFx || m_DamageInfo.m_AlwaysHitFx )
		{
            if (hitEffect != null)
            {
				if ( m_AttackFXPlayed )
                {
                    HitEffectManager.Instance.GetDefaultHitEffect(m_DamageInfo.m_WeaponType, m_DamageInfo.m_WeaponSubType).Play(m_EventListener, m_DamageInfo, HitEffect.Flag.TextOnly);
                }
                else if (_mainVictim)
                {
                    hitEffect.Play(m_EventListener, m_DamageInfo);
					m_AttackByDummy.m_EventListener.PlayWeaponImpactSound();
				}
                else
                {
					hitEffect.Play(m_EventListener, m_DamageInfo);
				}

            }
			else
			{
				if (_mainVictim)
				{
					m_AttackByDummy.m_EventListener.PlayWeaponImpactSound();
				}
				HitEffectManager.Instance.GetDefaultHitEffect(m_DamageInfo.m_WeaponType, m_DamageInfo.m_WeaponSubType).Play(m_EventListener, m_DamageInfo);
			}
		}

		// "Immune" text appears only if the target survived.
		if (m_DamageInfo.m_ProfImmune && m_DamageInfo.m_NewHealth > 0)
		{

            SpawnHudTextRPC( FTKHub.Localized<Google2u.TextMisc>("STR_ImmuneHud"));
		}
		
		// Player health is set directly from the record's new health. On death, effects and sounds
		// stop and the owning client reports CombatPlayerDie to the encounter.
		if( m_CharacterOverworld )
		{
			m_CharacterOverworld.m_CharacterStats.SetSpecificHealthRPC(m_DamageInfo.m_NewHealth);
	
			if (!m_IsAlive)
			{
				m_DummyFX.AllOff();
				m_CharacterOverworld.DieRPC();
				m_EventListener.StopAllFollowEffectSound();
				if (IsOwner)
					EncounterSessionMC.Instance.RPC("CombatPlayerDie", m_CharacterOverworld.m_FTKPlayerID, m_DamageInfo.m_AttackerID);
			}
		}
		else
		{
			// Enemy health goes through the session. A player attacker's total damage, highest
			// damage and kill count are tracked. On death the owner reports CombatEnemyDie and
			// every client runs OnEnemyDie.
			EnemyDummy ed = (EnemyDummy)this;
			EncounterSession.Instance.UpdateEnemyHealth(ed.FID, m_DamageInfo.m_NewHealth);
			CharacterDummy attacker = EncounterSession.Instance.GetDummyByFID(m_DamageInfo.m_AttackerID);
			if( attacker.m_CharacterOverworld )
			{
				attacker.m_CharacterOverworld.m_CharacterStats.StatTrack(CharacterStats.StatTrackType.TotalDamage, CharacterStats.StatTrackRemember.Total, m_DamageInfo.m_Damage );
				attacker.m_CharacterOverworld.m_CharacterStats.StatTrack(CharacterStats.StatTrackType.HightestDamage, CharacterStats.StatTrackRemember.Highest, m_DamageInfo.m_Damage );
				if( !m_IsAlive )
					attacker.m_CharacterOverworld.m_CharacterStats.StatTrack(CharacterStats.StatTrackType.KillCount, CharacterStats.StatTrackRemember.Total, 1 );
			}

			if (!m_IsAlive)
			{
				m_DummyFX.AllOff();
				m_EventListener.StopAllFollowEffectSound();
				if (IsOwner)
					EncounterSessionMC.Instance.RPC("CombatEnemyDie", ed.FID, m_DamageInfo.m_AttackerID);

				GameLogic.Instance.OnEnemyDie( ed );
			}

			// A single hit of 100 damage or more tries to unlock the damage achievement.
			if (m_DamageInfo.m_Damage >= 100)
			{
				StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved(FTK_achievement.ID.ACH_DAMAGE_ATTACK_T1);
			}
		}

		if (_mainVictim)
		{
			//set last person who hit you
			CharacterDummy d = EncounterSession.Instance.GetDummyByFID(m_DamageInfo.m_AttackerID);
			if (d.m_CharacterOverworld != null && m_DamageInfo.m_AttackResponse != AttackResponse.HarmlessAttack)
			{
				EnemyDummy ed = (EnemyDummy)this;
				ed.m_LastAttackedBy = d;
			}
			foreach (CharacterDummy c in m_OtherVictims)
				c.RespondToHit( false );
		}

		// A death of the main victim checks whether the attacker's side should cheer.
		if (_mainVictim && !m_IsAlive)
			EncounterSession.Instance.CheckCheerIfDie(m_AttackByDummy, ! (this is EnemyDummy) );

		string gameLogID = "[RespondToHit] " + GameLogID + " hit (" + m_DamageInfo.m_AttackResponse + ")";
		EncounterSession.Instance.AddCombatEventToActiveLogEntry( gameLogID );
	}

	#endregion



	#region PROFICIENCIES

	/// <summary>
	/// One active effect. m_Count is the ticks left, m_Time counts down to the next tick, and
	/// m_FullTime is the interval it resets to.
	/// </summary>
	public class ProficiencyRecord
	{
		public int m_Count;
		public float m_Time;
		public float m_FullTime;
		public ProficiencyBase m_Proficiency;
	}

	/// <summary>
	/// The entry is removed before End runs, so status properties read during End already report
	/// the effect as gone.
	/// </summary>
	public void RemoveSpecificProficiency(ProficiencyBase.Category _c)
	{
		if (m_SufferingProficiencies.ContainsKey(_c))
		{
			ProficiencyRecord record = m_SufferingProficiencies[_c];
			m_SufferingProficiencies.Remove(_c);
			record.m_Proficiency.End(this);
		}
	}

	/// <summary>
	/// Removes only effects in the given categories whose custom value is zero or above, leaving
	/// negative (debuff) values in place.
	/// </summary>
	public void RemoveProficiencyBuffs( ProficiencyBase.Category[] _c )
	{
		foreach (ProficiencyBase.Category cat in _c)
		{
			if (m_SufferingProficiencies.ContainsKey(cat) && m_SufferingProficiencies[cat].m_Proficiency.m_CustomValue >= 0)
				RemoveSpecificProficiency(cat);
		}
	}

	public void RemoveProficiencyTypes( ProficiencyBase.Category[] _c )
	{
		foreach( ProficiencyBase.Category cat in _c )
			RemoveSpecificProficiency(cat);
	}

	/// <summary>
	/// Collects the keys first because removing entries while enumerating Dictionary.Keys would
	/// throw. Each removed effect gets its End call.
	/// </summary>
	public void RemoveAllProficiencies()
	{
		List<ProficiencyBase.Category> removal = new List<ProficiencyBase.Category>();

		foreach (ProficiencyBase.Category cat in m_SufferingProficiencies.Keys)
		{
			ProficiencyRecord record = m_SufferingProficiencies[cat];
			if (!removal.Contains(cat))
				removal.Add(cat);
		}

		foreach (ProficiencyBase.Category cat in removal)
		{
			ProficiencyRecord record = m_SufferingProficiencies[cat];
			m_SufferingProficiencies.Remove(cat);
			record.m_Proficiency.End(this);
		}
	}

	// Returns true if we've been healed, if that is the case we won't want to play duration effects.
	public bool UpdateProficiency( float _elapseTime)
	{
		// Ticks timed effects, skipping end-on-turn ones. Example: count 3 with full time 2,
		// called with 2 s each time, applies damage on three calls and is removed on the third. A
		// sanctum revive during a tick stops the loop and removes every effect.
		List<ProficiencyBase.Category> removal = new List<ProficiencyBase.Category>();
		foreach (ProficiencyBase.Category cat in m_SufferingProficiencies.Keys)
		{
			ProficiencyRecord record = m_SufferingProficiencies[cat];

            if (record.m_Proficiency.m_IsEndOnTurn)
                continue;

			record.m_Time -= _elapseTime;
			if (record.m_Time <= 0)
			{
				// Each tick's ApplyDamage result overwrites m_SanctumRevived, so the flag reflects
				// the latest tick.
				m_SanctumRevived = record.m_Proficiency.ApplyDamage( this );

				record.m_Proficiency.ProficiencyEvent( this );

				record.m_Count--;
				if (record.m_Count == 0)
					removal.Add(cat);
				else
					record.m_Time = record.m_FullTime;

				if (m_SanctumRevived)
					break;	// if we've been healed let them try the attack again
			}
		}

		if (m_SanctumRevived)
		{
			foreach (ProficiencyBase.Category cat in m_SufferingProficiencies.Keys)
			{
				ProficiencyRecord record = m_SufferingProficiencies[cat];
				if (!removal.Contains(cat))
					removal.Add(cat);
			}
		}

		foreach (ProficiencyBase.Category cat in removal)
		{
			ProficiencyRecord record = m_SufferingProficiencies[cat];
			m_SufferingProficiencies.Remove(cat);
			record.m_Proficiency.End(this);
		}


		// After ticking, a player at zero health or below is marked dead. An enemy at zero or
		// below is marked dead and OnEnemyDie runs here as well.
		if( m_CharacterOverworld && m_IsAlive )
		{
			if( m_CharacterOverworld.m_CharacterStats.m_HealthCurrent <= 0 )
				m_IsAlive = false;
		}
		else if( m_IsAlive )
		{
			EnemyDummy ed = (EnemyDummy)this;
			if( ed.m_CurrentHealth <= 0 )
			{
				m_IsAlive = false;
				GameLogic.Instance.OnEnemyDie( ed );
			}
		}
		
		return m_SanctumRevived;
	}

    /// <summary>
    /// Removes every end-on-turn effect. EngageBattle calls this at the start of the holder's turn.
    /// </summary>
    public void ClearEndOnTurnProficiency()
    {
        List<ProficiencyBase.Category> removal = new List<ProficiencyBase.Category>();
        foreach (ProficiencyBase.Category cat in m_SufferingProficiencies.Keys)
        {
            ProficiencyRecord record = m_SufferingProficiencies[cat];
            if (record.m_Proficiency.m_IsEndOnTurn)
                removal.Add(cat);
        }

        foreach (ProficiencyBase.Category cat in removal)
        {
            ProficiencyRecord record = m_SufferingProficiencies[cat];
            m_SufferingProficiencies.Remove(cat);
            record.m_Proficiency.End(this);
        }
    }

	/// <summary>
	/// With the modifier, raw quickness is combined with QuicknessMod; without it raw quickness is
	/// used as is. Both results are clamped between the game's minimum stat and the quickness
	/// overdrive cap.
	/// </summary>
	public virtual float GetCombatQuickness( bool _withProfMod )
	{
		if (_withProfMod)
		{
			float retVal = FTKUtil.GetQuicknessMod( m_CharacterOverworld.m_CharacterStats.RawQuickness, QuicknessMod );
			float maxQuickness = GameFlow.Instance.m_MaxQuicknessOverdrive;
			retVal = Mathf.Clamp( retVal, GameFlow.Instance.m_MinCharacterStat, maxQuickness );
			return retVal;
		}
		else
		{
			float maxQuickness = GameFlow.Instance.m_MaxQuicknessOverdrive;
			float retVal = Mathf.Clamp( m_CharacterOverworld.m_CharacterStats.RawQuickness, GameFlow.Instance.m_MinCharacterStat, maxQuickness);
			return retVal;
		}
	}

	public float GetTimeScale()
	{
		return 1.0f;
	}

	/// <summary>
	/// Applies each proficiency ID to this dummy. IDs the manager does not resolve are skipped.
	/// Each applied category is added to the attack history before AddToDummy runs.
	/// </summary>
	[PunRPC]
	public void AddProfToDummy(FTK_proficiencyTable.ID[] _prof)
	{
		for (int i = 0; i < _prof.Length; ++i)
		{
			CharacterDummy _characterDummy = this;
			ProficiencyBase pf = ProficiencyManager.Instance.Get(_prof[i]);	
			if( pf )
			{
				_characterDummy.m_AttackProfHistory.Add( pf.m_Category );
				pf.AddToDummy(_characterDummy);
			}
		}
	}

	#endregion

	#region RUNNING

	public virtual FTKPlayerID FID
	{
		// Players take their ID from the overworld character. The property is virtual so a
		// subclass can supply its own.
		get { return m_CharacterOverworld.m_FTKPlayerID; }
	}

	#region GAME ACTIONS

	public void Run( ContinueFSM _cfsm )
    {
        RPCAllSelf("RunRPC", _cfsm);
    }

    /// <summary>
    /// Stops with an error when the diorama has no exit target. Otherwise the run coroutine starts
    /// on this client.
    /// </summary>
    [PunRPC]
    public void RunRPC( ContinueFSM _cfsm )
    {
        Diorama diorama = FTKHub.Instance.m_ActiveDiorama;

        if (diorama.m_ExitTarget == null)
        {
            Debug.LogError("No Exit Target");
            return;
        }

        StartCoroutine( RunCoroutine(diorama, _cfsm) );
    }
	   
	/// <summary>
	/// Runs the dummy to the dungeon exit in two phases. The first phase goes along the run curve,
	/// may set off the active trap, and may be cut short by m_PauseRun. The second phase resumes
	/// from wherever the dummy stopped. The continuation is always called at the end.
	/// </summary>
	IEnumerator RunCoroutine(Diorama _dio, ContinueFSM _cfsm)
	{
		DioramaDungeon dd = (DioramaDungeon)_dio;

		// Without an active trap, trapTime stays 100, which progress (at most 1) never reaches, so
		// the trap test below never reads the missing trap.
		float trapTime = 100.0f;
		float trapRunStart = 0.0f;

		if (dd.m_ActiveTrap)
		{
			if(!dd.m_ActiveTrap.m_Disarmed)
			{
				// An armed trap that was failed delays the start of running by the trap's fail
				// delay. A passed trap shifts the trigger point by its miss offset, and the
				// trigger point is clamped to 0 to 1.
				if(!dd.m_ActiveTrap.m_TrapOutput.m_Passed)
				{
					trapRunStart = dd.m_ActiveTrap.m_TrapRunFailDelay;
				}
			}

			trapTime = dd.m_ActiveTrap.m_TrapTime;
			if(dd.m_ActiveTrap.m_TrapOutput != null)
			{
				if(dd.m_ActiveTrap.m_TrapOutput.m_Passed )
				{
					trapTime += dd.m_ActiveTrap.m_TrapMissOffset;
				}
			}

			trapTime = Mathf.Clamp( trapTime, 0.0f, 1.0f );
		}


		Vector3 diff = _dio.m_ExitTarget.position - transform.position;
		Vector3 dest = _dio.m_ExitTarget.position;
		float dist = diff.magnitude;
		float time = dist / GameLogic.Instance.m_DummyRunSpeed;

		float finishedTime = Time.time + time;
		Vector3 startPos = transform.position;
		
		bool playerRunning = false;
		bool trapSprung = false;
		m_PauseRun = false;
		m_RunHit = false;
		m_BackToIdle = false;

		trapRunStart = Mathf.Min(trapRunStart, finishedTime);
		while (Time.time < finishedTime + trapRunStart && !m_PauseRun )
		{
			// Progress from 0 to 1 over the straight-line distance divided by the run speed.
			// Running starts once progress reaches trapRunStart, and position follows the curve at
			// progress minus that delay.
			float alpha = 1.0f - Mathf.Clamp01((finishedTime - Time.time) / time);

			if (alpha >= trapRunStart && !playerRunning)
			{
				playerRunning = true;
				m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Run);
			}

			if (playerRunning)
				transform.position = Vector3.Lerp(startPos, dest, GameLogic.Instance.m_DummyRunCurve.Evaluate( alpha - trapRunStart ) );

			if (alpha >= trapTime && !trapSprung && !dd.m_ActiveTrap.m_Disarmed)
			{
				dd.m_ActiveTrap.Activate(this, false);
				trapSprung = true;
			}
				
			yield return null;
		}

		bool resume = false;
		// The dummy runs on unless it is waiting to respawn without a sanctum. A hit during the
		// run makes it wait for the return to idle plus 0.35 s first.
		if (!m_CharacterOverworld.m_WaitForRespawn || m_CharacterOverworld.m_CharacterStats.m_MySanctumID != FTK_sanctumStats.ID.None)
		{
			resume = true;
		}

		if( resume )
		{
			if (m_RunHit)
			{
				while (!m_BackToIdle)
					yield return null;

                yield return new WaitForSeconds(0.35f);
			}

			m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Run);

			// The path is recomputed from the current position, so a stop or knock-back during
			// phase one still ends at the exit.
			diff = _dio.m_ExitTarget.position - transform.position;
			dist = diff.magnitude;
			time = dist / GameLogic.Instance.m_DummyRunSpeed;
			finishedTime = Time.time + time;
			startPos = transform.position;

			while (Time.time < finishedTime)
			{
				float alpha = 1.0f - Mathf.Clamp01((finishedTime - Time.time) / time);
				transform.position = Vector3.Lerp(startPos, dest, GameLogic.Instance.m_DummyRunCurve.Evaluate( alpha ) );
				yield return null;
			}
		}

		// A dummy not waiting to respawn goes idle and is deactivated at the exit.
		if (!m_CharacterOverworld.m_WaitForRespawn)
		{
			m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Idle);
			gameObject.SetActive(false);
		}

		m_PauseRun = false;
		_cfsm.Continue();
	}
    #endregion
    #endregion

    #region DANGER / DIORAMA

    /// <summary>
    /// Each frame while the avatar animator is active, this detects the first DEATH state (once per
    /// combat) and latches the start of attack-like states. On the first IDLE after an attack it
    /// ends speed-up and calls ActionCompleted. In between it allows skip speed-up and drives
    /// ActionMove.
    /// </summary>
    public void Update()
	{
		if (m_EventListener.m_Animator == null || !m_EventListener.m_Animator.isActiveAndEnabled )
			return;

		AnimatorStateInfo currentPose = m_EventListener.m_Animator.GetCurrentAnimatorStateInfo(0);

		if (!m_IsDeathAnimationPlayed && currentPose.IsName("Base Layer.DEATH"))
		{
			m_IsDeathAnimationPlayed = true;
			if (EncounterSession.Instance.m_EncounterType == MiniHexDungeon.EncounterType.Enemy )
				m_EventListener.CheckRagdollDeathSound();
		}

		// The names listed are the base-layer states treated as attacks. A new attack state needs
		// adding here, or no slide, completion or speed-up will happen for it.
		if( !m_IsAttackAnimation )
		{
			if (!m_IsAttackAnimation && (currentPose.IsName("Base Layer.ATTACK") || currentPose.IsName("Base Layer.ATTACKCRIT") || currentPose.IsName("Base Layer.ATTACKPROF") || currentPose.IsName("Base Layer.ATTACKPROF1") || currentPose.IsName("Base Layer.ATTACKPROF2") || currentPose.IsName("Base Layer.CalledShot") || currentPose.IsName("Base Layer.Justice")))
			{
				m_IsAttackAnimation = true;
				GameFlow.Instance.m_CanSpeedUp = true;
				ActionStart(m_EventListener.m_Animator);
			}
		}
		else if( currentPose.IsName("Base Layer.IDLE") )
		{
			m_IsAttackAnimation = false;
			GameFlow.Instance.StopSpeedUp();
			ActionCompleted();
		}
		else
		{
            // Speed-up reads the skip flag of the slot system on the dummy's own side, or a skip
            // click.
            SlotSystemBase slots;
            if (this is EnemyDummy)
                slots = FTKUI.Instance.m_EnemySlots;
            else
                slots = FTKUI.Instance.m_PlayerSlots;

            if (slots.m_Skip || FTKInput.Instance.CheckSkipClick())
				GameFlow.Instance.EnableSpeedUp();

			ActionMove(m_EventListener.m_Animator, currentPose);
		}
		
		if( m_IsAttacking )
			UpdateLookAtVictim();
	}

	/// <summary>
	/// Turns toward the current victim by at most the configured rotate speed times deltaTime, in
	/// radians, each frame.
	/// </summary>
	void UpdateLookAtVictim()
	{
		CharacterDummy victim = EncounterSession.Instance.m_Dummies[ m_CurrentVictimID ];
		Vector3 posDiff = victim.transform.position - transform.position;
		posDiff.Normalize();

		Vector3 newDir = Vector3.RotateTowards(transform.forward, posDiff, VisualParams.Instance.m_DummyRotateSpeed * Time.deltaTime, float.PositiveInfinity);
		Vector3 at = transform.position + newDir;

		transform.LookAt(at);
	}

	public virtual void UpdateDummyStatusIcons()
	{
	}

	public virtual void LateUpdate()
	{
	}

	/// <summary>
	/// Finds the living neighbour to the left by stage index. Players run 0, 1, 2 from left to
	/// right; enemies run 1, 0, 2. A player neighbour must also still be in combat, and an enemy
	/// neighbour must not have fled. An index outside 0 to 2 gives null.
	/// </summary>
	public CharacterDummy GetLeftDummy()
	{		
		CharacterDummy retVal = null;
		if (m_CharacterOverworld)
		{
			switch (m_DioramaTargetIndex)
			{
				case 0: return null;
				case 1:
					retVal = EncounterSession.Instance.GetPlayerDummyByDioramaTargetIndex(0);
					if (retVal && retVal.m_IsAlive && retVal.m_CharacterOverworld.m_CharacterStats.m_IsInCombat)
						return retVal;
					break;
				case 2:
					retVal = EncounterSession.Instance.GetPlayerDummyByDioramaTargetIndex(1);
					if (retVal && retVal.m_IsAlive && retVal.m_CharacterOverworld.m_CharacterStats.m_IsInCombat)
						return retVal;
					break;
			}			
		}
		else
		{
			EnemyDummy ed = (EnemyDummy)this;
			switch (m_DioramaTargetIndex)
			{
				case 1: return null;

				case 0:
					retVal = EncounterSession.Instance.GetEnemyDummyByDioramaTargetIndex(1);
					if (retVal && retVal.m_IsAlive && !retVal.m_DidFlee)
						return retVal;
					break;

				case 2:
					retVal = EncounterSession.Instance.GetEnemyDummyByDioramaTargetIndex(0);
					if (retVal && retVal.m_IsAlive && !retVal.m_DidFlee)
						return retVal;
					break;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Mirror of GetLeftDummy with the same slot orders. A player neighbour must be alive and in
	/// combat; an enemy neighbour only needs to be alive.
	/// </summary>
	public CharacterDummy GetRightDummy()
	{
		CharacterDummy retVal = null;
		if (m_CharacterOverworld)
		{
			switch (m_DioramaTargetIndex)
			{
				case 2: return null;
				case 1:
					retVal = EncounterSession.Instance.GetPlayerDummyByDioramaTargetIndex(2);
					if (retVal && retVal.m_CharacterOverworld.m_CharacterStats.m_IsInCombat && retVal.m_IsAlive)
						return retVal;
					break;
				case 0:
					retVal = EncounterSession.Instance.GetPlayerDummyByDioramaTargetIndex(1);
					if (retVal && retVal.m_CharacterOverworld.m_CharacterStats.m_IsInCombat && retVal.m_IsAlive)
						return retVal;
					break;
			}
		}
		else
		{
			EnemyDummy ed = (EnemyDummy)this;
			switch (m_DioramaTargetIndex)
			{
				case 2: return null;

				case 0:
					retVal = EncounterSession.Instance.GetEnemyDummyByDioramaTargetIndex(2);
					if (retVal && retVal.m_IsAlive)
						return retVal;
					break;

				case 1:
					retVal = EncounterSession.Instance.GetEnemyDummyByDioramaTargetIndex(0);
					if (retVal && retVal.m_IsAlive)
						return retVal;
					break;
			}
		}
		return null;
	}

	#endregion

	#region ANIMATION DELEGATES

	/// <summary>
	/// Calls the handlers registered for the entered state's trigger, if any.
	/// </summary>
	private void OnAnimStateEnter(CharacterEventListener.CombatAnimTrigger _stateName, Animator _animator, AnimatorStateInfo _stateInfo, int _layerIndex)
	{
		if (m_AnimStateEnterDelegates.ContainsKey(_stateName))
		{
			m_AnimStateEnterDelegates[_stateName]();
		}
	}

	/// <summary>
	/// The first handler creates the entry; later ones are combined into the same multicast
	/// delegate.
	/// </summary>
	public void RegisterAnimStateEnter(CharacterEventListener.CombatAnimTrigger _stateName, AnimStateEnterDelegate _del)
	{
		if (!m_AnimStateEnterDelegates.ContainsKey(_stateName))
		{
			m_AnimStateEnterDelegates[_stateName] = _del;
		}
		else
		{
			m_AnimStateEnterDelegates[_stateName] += _del;
		}
	}

	/// <summary>
	/// When the last handler is removed the entry is deleted, so OnAnimStateEnter stops matching
	/// that trigger.
	/// </summary>
	public void UnregisterAnimStateEnter(CharacterEventListener.CombatAnimTrigger _stateName, AnimStateEnterDelegate _del)
	{
		m_AnimStateEnterDelegates[_stateName] -= _del;
		if (m_AnimStateEnterDelegates[_stateName] == null)
		{
			m_AnimStateEnterDelegates.Remove(_stateName);
		}
	}

	private void OnAnimStateUpdate(CharacterEventListener.CombatAnimTrigger _stateName, Animator _animator, AnimatorStateInfo _stateInfo, int _layerIndex)
	{
		if (m_AnimStateUpdateDelegates.ContainsKey(_stateName))
		{
			m_AnimStateUpdateDelegates[_stateName](_stateInfo);
		}
	}

	public void RegisterAnimStateUpdate(CharacterEventListener.CombatAnimTrigger _stateName, AnimStateUpdateDelegate _del)
	{
		if (!m_AnimStateUpdateDelegates.ContainsKey(_stateName))
		{
			m_AnimStateUpdateDelegates[_stateName] = _del;
		}
		else
		{
			m_AnimStateUpdateDelegates[_stateName] += _del;
		}
	}

	public void UnregisterAnimStateUpdate(CharacterEventListener.CombatAnimTrigger _stateName, AnimStateUpdateDelegate _del)
	{
		m_AnimStateUpdateDelegates[_stateName] -= _del;
		if (m_AnimStateUpdateDelegates[_stateName] == null)
		{
			m_AnimStateUpdateDelegates.Remove(_stateName);
		}
	}

	/// <summary>
	/// Set by a one-shot handler the next time the avatar enters Idle. WaitReturnToIdle arms it,
	/// and CheckIsReturnToIdle reads and clears it.
	/// </summary>
	bool m_IsReturnToIdleAfterSanctumRevive;

	/// <summary>
	/// Unregisters itself while being dispatched, so it fires only once per WaitReturnToIdle call.
	/// </summary>
	void OnReturnToIdle()
	{
		m_IsReturnToIdleAfterSanctumRevive = true;
		UnregisterAnimStateEnter( CharacterEventListener.CombatAnimTrigger.Idle, OnReturnToIdle );
	}

	public void WaitReturnToIdle()
	{
		m_IsReturnToIdleAfterSanctumRevive = false;
		RegisterAnimStateEnter(CharacterEventListener.CombatAnimTrigger.Idle, OnReturnToIdle);
	}

	public bool CheckIsReturnToIdle()
	{
		bool ret = m_IsReturnToIdleAfterSanctumRevive;
		m_IsReturnToIdleAfterSanctumRevive = false;
		return ret;
	}

	#endregion

	#region TURN

	/// <summary>
	/// Turn timing state. m_TimeToAttack is written by ResetTimeToAttack; the two "just" flags are
	/// cleared by ResetForCombat.
	/// </summary>
	public bool m_JustChangedSpeed;
	public bool m_JustStunned;
	public float m_LastQuickness;
	public float m_SpeedChangeTime;
	public float m_TimeToAttack;
	/// <summary>
	/// Set to true whenever the victim is assigned or changes, in EngageBattle and SetEnemyDummy.
	/// </summary>
	private bool m_VictimChanged;

	/// <summary>
	/// Base delay comes from unmodified quickness. The modified quickness is used only if the speed
	/// modifier outlasts that delay. Example: offset 0, base time 5, expiry 7 uses the modified
	/// quickness; expiry 4 keeps the base time.
	/// </summary>
	public void ResetTimeToAttack( float _offset, float _speedModExpireTime )
	{
		float newTime = _offset + FTKUtil.GetQuicknessToTime(GetCombatQuickness(false));
		
		if( _speedModExpireTime > newTime )
			m_TimeToAttack = _offset + FTKUtil.GetQuicknessToTime( GetCombatQuickness( true )  );
		else
		{
			m_TimeToAttack = newTime;
		}
	}

	/// <summary>
	/// Stores the value as given and only logs when it goes below zero.
	/// </summary>
	public void SetCurrentAmmo( int _ammo )
	{
		m_CurrentAmmo = _ammo;
		if (m_CurrentAmmo < 0)
			Debug.Log("Ammo should not drop below zero, check code.");
	}

	#endregion
}
