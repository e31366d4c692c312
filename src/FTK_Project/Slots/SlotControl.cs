/*
 * Runs slot rolls for combat and dungeon checks. Each Compute…Results method builds one string per
 * slot and a pre-counted success total on the acting machine. It then sends them through
 * RPCAllSelf to the SetSlotResults RPC, which starts the DisplaySlots coroutine. DisplaySlots
 * waits for the dummy's state machine when needed, reveals slots one by one with skippable delays
 * and applies the combat or dungeon outcome. It then spends the focus and holds before ResetSlots.
 * The flags m_SlotRolling, m_SlotRolling2 and m_HasSlotRolled expose progress, and m_CheatAttack
 * forces attack outcomes until the next reset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GridEditor;
using HutongGames.PlayMaker;
using FTKHelp;

public class SlotControl : SlotSystemBase
{
	/// <summary>
	/// Miss makes every attack slot a miss. KillSingle and KillAll both make every attack slot a
	/// success in ComputeAttackSlotResults, and the value is also handed to the damage calculator
	/// in CalculateAttack.
	/// </summary>
	public enum AttackCheatType { None, Miss, KillSingle, KillAll }
	[HideInInspector]
	public SlotControl.AttackCheatType m_CheatAttack = SlotControl.AttackCheatType.None;
	[System.NonSerialized]
	public bool m_HasSlotRolled = false;
	[System.NonSerialized]
	public bool m_SlotRolling = false;
	[System.NonSerialized]
	public bool m_SlotRolling2 = false;
	[System.NonSerialized]
	public int m_CurrentSuccess = 0;

    /// <summary>
    /// Filled in through the out parameter of the FTKEventManager constructor and invoked with an
    /// event name in ComputeSkillTestResults.
    /// </summary>
    FTKEventManager.DCallEventsByName m_CallEventsByName;
    public FTKEventManager m_Events;

    protected override void Awake()
    {
        base.Awake();
        // Create a list of strings for event names
        List<string> l_eventNames = new List<string>();
        l_eventNames.Add("AfterSkillRoll");
        // AfterSkillRoll is the only event name registered; m_Events is the public side for
        // subscribers, and m_CallEventsByName is how this class raises the event.
        m_Events = new FTKEventManager(l_eventNames, out m_CallEventsByName);
    }







    /// <summary>
    /// On the player slot panel this resolves to the character's own dummy. Any other SlotControl
    /// instance reads the enemy dummy from the PlayMaker global variable, so the same character can
    /// give different dummies depending on which panel asks.
    /// </summary>
    CharacterDummy GetDummy(CharacterOverworld _cow)
	{
		if (FTKUI.Instance.m_PlayerSlots == this)
        {
            return _cow.m_CurrentDummy;
        }
        else
        {
            return (EnemyDummy)FsmVariables.GlobalVariables.GetFsmObject("compEnemyDummy").Value;
        }
	}
    
	/// <summary>
	/// Hides the panel and resets it, so it starts at rest and, for the player panel, at the combat
	/// target position.
	/// </summary>
	void Start()
	{
		m_SlotParent.SetActive(false);
		ResetSlots();
	}
	
	/// <summary>
	/// Routed through ActualReset so the cheat flag and the panel position are restored together
	/// with the base reset.
	/// </summary>
	public override void ResetSlots()
	{
		ActualReset();
	}

	public void ActualReset()
	{
		base.ResetSlots();
		m_CheatAttack = SlotControl.AttackCheatType.None;
		// Only the player panel moves back to the combat target; this undoes the move to the
		// action target made in SetSlotResults for action rolls.
		if (this == FTKUI.Instance.m_PlayerSlots)
		{
			transform.localPosition = FTKUI.Instance.m_CombatSlotTarget.localPosition;
		}
	}
	
	/// <summary>
	/// Network entry point reached through RPCAllSelf from each Compute method. It carries finished
	/// slot strings, so receivers display the same outcome without rolling again. _prof travels as
	/// an int and is cast back to the proficiency ID; the non-attack callers pass -1.
	/// </summary>
	[PunRPC]
	public void SetSlotResults(bool _skip, FTKPlayerID _player, int _spentFocus, string[] _slotResults, int _slotSuccess, string _goodSlot, SlotSystemBase.SlotType _slotType, int _prof = -1)
	{
        if (_slotType == SlotType.action)
        {
            transform.localPosition = FTKUI.Instance.m_ActionSlotTarget.localPosition;
        }

		if (_slotType == SlotSystemBase.SlotType.none)
		{
			Debug.LogError("No slot type assigned");
			return;
		}

		CharacterOverworld cow = FTKHub.Instance.GetCharacterOverworldByFID(_player);

		// Only attack, flee and shield-taunt rolls are written to the encounter's combat log.
		if (_slotType == SlotSystemBase.SlotType.attack || _slotType == SlotSystemBase.SlotType.flee || _slotType == SlotSystemBase.SlotType.shieldtaunt)
		{
			EncounterSession.Instance.AddCombatEventToActiveLogEntry(GetDummy(cow).GameLogID + " rolls slots (" + _slotType.ToString() + ")", false);
		}
		StartCoroutine(DisplaySlots(_skip, cow, _slotResults, _goodSlot, _slotSuccess, _slotType, _spentFocus, (FTK_proficiencyTable.ID)_prof));
	}
	
	/// <summary>
	/// Plays one finished roll end to end. Slots below _spentFocus are handed to SetPreSlotRoll,
	/// and the rest are revealed one per delay. The outcome is applied, focus is spent, and the
	/// panel holds before ResetSlots. A skip click sets m_Skip, which shortens every later delay in
	/// the same roll.
	/// </summary>
	IEnumerator DisplaySlots(bool _skip, CharacterOverworld _cow, string[] _slotResults, string _goodSlot, int _slotSuccess, SlotSystemBase.SlotType _slotType, int _spentFocus, FTK_proficiencyTable.ID _prof)
	{
		// Waits one frame, so everything below starts on the frame after the RPC arrives.
		yield return null;

        // Perfect means every slot succeeded, e.g. 3 successes out of 3 slots; it drives the tint
        // at the last slot and the flee handling later.
        bool perfectSlots = (_slotSuccess == _slotResults.Length);

        // *****************************************
        // This block gets the Character Dummy into the wait phase before the first slot display
        // *****************************************
        if (_slotType == SlotSystemBase.SlotType.flee || _slotType == SlotSystemBase.SlotType.attack)
		{
			GameLogic.DebugLog(FTKLog.LogGroup.Combat, "DisplaySlots Flee or Attack");
			float timeWarning = 5.0f;
			// Polls each frame until the dummy's state machine reaches Wait For Stance, logging
			// the current state every five seconds; there is no timeout.
			while (GetDummy(_cow).m_CharacterDummyFSM.ActiveStateName != "Wait For Stance")
			{
				if (timeWarning <= 0.0f)
				{
					GameLogic.DebugLog(FTKLog.LogGroup.Combat, string.Format("DisplaySlots wait A: {0}", GetDummy(_cow).m_CharacterDummyFSM.ActiveStateName));
					timeWarning = 5.0f;
				}
				timeWarning -= Time.deltaTime;
				yield return null;
			}
			
			// The event sent tells the dummy whether this roll is a flee or an attack, moving it
			// out of the waiting state.
			if (_slotType == SlotType.flee)
			{
				GetDummy(_cow).m_CharacterDummyFSM.SendEvent("FleeSelected");
			}
			else if (_slotType == SlotType.attack)
			{
				GetDummy(_cow).m_CharacterDummyFSM.SendEvent("StanceSelected");
			}

			// For an enemy dummy the roll also waits until the slot panel is inactive before it
			// starts showing.
			if (GetDummy(_cow) is EnemyDummy)
			{
				while (m_SlotParent.gameObject.activeSelf)
				{
					yield return null;
				}
			}
		}
        // *****************************************

        GameLogic.DebugLog(FTKLog.LogGroup.Combat, "DisplaySlots wait finished");
		m_SlotRolling = true;
		m_SlotRolling2 = false;
		// m_Skip is shared by every delay loop below; once true, each remaining wait ends at once.
		m_Skip = _skip;

		if (!m_Skip)
		{
			// Clears any pending left click before the skip checks below start polling.
			FTKInput.Instance.ResetLeftClick();
		}

		float t = VisualParams.Instance.m_SlotDelaySpeed;

        // Dungeon check types use the encounter pre-roll delay; every other type keeps the
        // standard slot delay.
        switch (_slotType)
        {
            case SlotSystemBase.SlotType.doorbash:
            case SlotSystemBase.SlotType.trapproceed:
            case SlotSystemBase.SlotType.trapdisarm:
            case SlotSystemBase.SlotType.dungeonminiencounter:
                t = VisualParams.Instance.m_EncounterSlotDelaySpeed;
                break;
        }

        // This is the delay for showing slot results
		while (t > 0.0f && !m_Skip)
		{
			m_Skip = FTKInput.Instance.CheckSkipClick();
			t -= Time.deltaTime;
			yield return null;
		}
		
		// Called with the slot count, the focus spent and the success icon before any reveal. The
		// loop below starts at index _spentFocus, so lower slots are never passed to Show here.
		SetPreSlotRoll(_slotResults.Length, _spentFocus, _goodSlot, false, true);
		OnEachSlotRolledEvent(m_CurrentSuccess, _spentFocus);

		// Apply immediate (non-display) changes based on results
		if (_spentFocus >= _slotResults.Length)
		{
			ApplySlotCombatAction(_cow, _slotType, _spentFocus, _slotResults.Length, _prof);
		}
		else
		{ 
			// actionExecuted makes sure ApplySlotCombatAction runs at most once inside the reveal
			// loop.
			bool actionExecuted = false;
			m_CurrentSuccess = 0;
			m_SlotRolling2 = true;
			for (int i = _spentFocus; i < _slotResults.Length; i++)
			{
				// Sound plays for every revealed slot except the first one after focused slots.
				// With 2 focus, slot 2 is silent and slots 3 onward play; with no focus, slot 0
				// plays too.
				bool playSound = (i >= _spentFocus );

                if ((i == _spentFocus) && (_spentFocus > 0))
                {
                    playSound = false;
                }

				// Show's return value counts a success; its third argument marks the last slot.
				if (m_Slots[i].Show(this, _slotResults[i], i == _slotResults.Length - 1, false, false, false, _skip, playSound))
				{
					m_CurrentSuccess++;
				}

				// The outcome fires at the second-to-last slot, or at the first revealed slot if
				// that is later. With 4 slots and no focus it fires at i == 2; with 1 slot at i ==
				// 0; with 4 slots and 3 focus at i == 3. It uses the sender's _slotSuccess, not
				// m_CurrentSuccess.
				if (!actionExecuted && i >= _slotResults.Length - 2)
				{
					actionExecuted = true;
					ApplySlotCombatAction(_cow, _slotType, _slotSuccess, _slotResults.Length, _prof);
				}

				if (i == _slotResults.Length - 1)
				{
					// A perfect roll tints all slots with the proficiency's colour, or with the
					// flee colour on a flee roll; other perfect rolls keep their colour.
					if (perfectSlots)
					{
						if (_prof != FTK_proficiencyTable.ID.None)
						{
							FullSlotsEvent(_prof.ToString());
						}
						else if (_slotType == SlotType.flee)
						{
							FullSlotsEvent("flee");
						}
					}
				}


				// *****************************************
				// This block is what allows one slot fade in to the next
				// *****************************************
				t = VisualParams.Instance.m_SlotDelaySpeed;
				// The delay restarts for every slot, and the running count is reported before
				// waiting, so listeners see it grow slot by slot.
				OnEachSlotRolledEvent(m_CurrentSuccess, _spentFocus);
				while (t > 0.0f && !m_Skip)
				{
					m_Skip = FTKInput.Instance.CheckSkipClick();
					t -= Time.deltaTime;
					yield return null;
				}
			}
		}

		// Final report after the reveals; the all-focus path also reaches it.
		OnEachSlotRolledEvent(m_CurrentSuccess, _spentFocus);

		float delaySlotReset = 0.0f;

		// delaySlotReset is how long finished slots stay up before ResetSlots. Dungeon checks,
		// flee and attack each have their own finish time. Other types leave it at 0 and reset
		// immediately, except action rolls, which wait in their own branch below.
		switch (_slotType)
		{
            case SlotSystemBase.SlotType.doorbash:
            case SlotSystemBase.SlotType.trapproceed:
            case SlotSystemBase.SlotType.trapdisarm:
            case SlotSystemBase.SlotType.dungeonminiencounter:
                delaySlotReset = VisualParams.Instance.m_EncounterSlotFinishSpeed;
                t = VisualParams.Instance.m_SlotDelaySpeed;
                break;
			case SlotSystemBase.SlotType.flee:
			    delaySlotReset = VisualParams.Instance.m_SlotFinishSpeed;
				t = VisualParams.Instance.m_SlotDelaySpeed;
				break;
            case SlotSystemBase.SlotType.attack:
                delaySlotReset = VisualParams.Instance.m_SlotFinishSpeedCombat;
                break;
            default:
				t = VisualParams.Instance.m_SlotFinishSpeed;
				break;
		}

		// Adds spent focus to the combat or encounter stat totals. An imperfect flee plays a
		// neutral cue, and only the owning machine makes the dummy flee, passing the perfect flag.
		// Dungeon types resolve their outcome here, after all reveals, rather than during the
		// reveal loop.
		switch (_slotType)
		{			
			case SlotType.shieldtaunt:
            case SlotType.attack:
				FTKGameStats.Inst.m_CombatFocus += _spentFocus;
				break;
			case SlotType.flee:
                if (!perfectSlots)
                {
                    AudioManager.Instance.AudioEvent(GridEditor.FTK_slotOutputMeaning.SlotSuccessAudioID.Play_mus_slot_success_neu.ToString());
                }
                if (_cow.m_PhotonView.isMine) {
                    GetDummy(_cow).Flee(perfectSlots, false);
                }

                FTKGameStats.Inst.m_CombatFocus += _spentFocus;
				break;
            case SlotSystemBase.SlotType.doorbash:
            case SlotSystemBase.SlotType.trapproceed:
            case SlotSystemBase.SlotType.trapdisarm:
            case SlotSystemBase.SlotType.dungeonminiencounter:
				FTKGameStats.Inst.m_EncounterFocus += _spentFocus;
                ApplySlotDungeonAction(_cow, _slotType, _slotSuccess);
				break;
		}

		// Only the machine that owns the character spends the focus, lowering SpentFocus by the
		// slot count before ResetSpentFocus(true).
		if (_cow.m_PhotonView.isMine)
		{
			_cow.m_CharacterStats.SpentFocus -= _slotResults.Length;
			_cow.m_CharacterStats.ResetSpentFocus(true);
		}
		
		m_SlotRolling2 = false;
		m_SlotRolling = false;
		m_HasSlotRolled = true;


        // Action rolls give the owner control back: movement input, input focus, and the
        // turn-start tutorial when no location menu is open. The result then stays visible for up
        // to the action display timeout unless skipped. Non-owners only wait.
        if (_slotType == SlotSystemBase.SlotType.action)
        {
            if (_cow.IsOwner)
            {
                _cow.Vibrate();
                _cow.m_InputFocus.m_InputMode = FTKInput.InputMode.InGameMovement;
                if (!uiLocationMenuDisplay.Instance.IsShowing())
                {
                    FTKInput.Instance.SetFocus(_cow.m_InputFocus, null);
                    FTKTutorial.Instance.ShowTutorial(FTKTutorial.Type.TurnStart, false);
                }
                t = VisualParams.Instance.m_ActionSlotDisplayTimeout;
                while (!m_Skip && t > 0.0f)
                {
                    t -= Time.deltaTime;
                    m_Skip = FTKInput.Instance.CheckSkipClick();
                    yield return null;
                }
            }
            else
            {
                t = VisualParams.Instance.m_ActionSlotDisplayTimeout;
                // Frame time is subtracted inside the condition, so the loop ends when the timeout
                // passes, a skip click arrives, or m_SlotRolling turns true for a new roll.
                while (!m_Skip && (t -= Time.deltaTime) > 0.0f && !m_SlotRolling)
                {
                    m_Skip = FTKInput.Instance.CheckSkipClick();
                    yield return null;
                }
            }
        }
        else 
		{ 
			// Non-action rolls with a finish time hold for it. Only a new roll cuts it short; skip
			// clicks do not.
			if (delaySlotReset > 0.0f)
			{
				float tt = delaySlotReset;
                while ((tt -= Time.deltaTime) > 0.0f && !m_SlotRolling)
                {
                    yield return null;
                }
			}
		}

		ResetSlots();
	}
	
	/// <summary>
	/// Attack damage is calculated only on the machine that owns the character. Shield taunt runs
	/// on every receiver, and other types do nothing here.
	/// </summary>
	void ApplySlotCombatAction(CharacterOverworld _cow, SlotSystemBase.SlotType _type, int _slotSuccess, int _slotAmount, FTK_proficiencyTable.ID _prof)
	{
		switch (_type)
		{
			case SlotSystemBase.SlotType.attack:

				if (_cow.m_PhotonView.isMine)
				{
					// Whether this instance is the player panel decides which side is attacker and
					// which is defender in CalculateAttack.
					CalculateAttack(	_cow, 
										this == FTKUI.Instance.m_PlayerSlots,
										_slotSuccess, 
										_slotAmount, 
										_prof);

					GetDummy(_cow).SetMarkersOff();
				}
				break;
			case SlotSystemBase.SlotType.shieldtaunt:
				CalculateShieldTaunt(	_cow, 
										_slotSuccess == _slotAmount);
				GetDummy(_cow).SetMarkersOff();
				break;
			default:
				break;
		}
	}
		
	/// <summary>
	/// Applies the vote result locally and sends the same five values to other clients through the
	/// EncounterSessionMC RPC.
	/// </summary>
	void SendVoteSlotOutput(SlotSystemBase.SlotType _type, uiSlotLegend.SlotOutput _slotOutput)
	{
        EncounterSession.Instance.VoteSlotFinished(_type, _slotOutput.m_Meaning, _slotOutput.m_Value, _slotOutput.m_Passed, _slotOutput.m_XpReward);
        EncounterSessionMC.Instance.RPC("VoteSlotFinished", _type, _slotOutput.m_Meaning, _slotOutput.m_Value, _slotOutput.m_Passed, _slotOutput.m_XpReward);
    }

    /// <summary>
    /// Turns a success count into a dungeon outcome. The legend highlights the entry for that
    /// count, and the active dungeon diorama supplies the output for the door, trap or encounter.
    /// uiSlotLegend maps the count and the dungeon's natural tier to a SlotOutput, which is voted
    /// on and, for the owner, converted to XP.
    /// </summary>
    void ApplySlotDungeonAction(CharacterOverworld _cow, SlotSystemBase.SlotType _type, int _success)
    {
        if (uiSlotLegend.Instance.m_LegendOn)
        {
            uiSlotLegend.Instance.HighLightLegendEntry(_success);
        }

        DioramaDungeon l_dd = null;
        // l_dd is set only when the active diorama is a DioramaDungeon.
        if (FTKHub.Instance.m_ActiveDiorama && FTKHub.Instance.m_ActiveDiorama is DioramaDungeon)
        {
            l_dd = FTKHub.Instance.GetDioramaDungeon();
        }

        uiSlotLegend.SlotOutput l_output = null;
        FTK_slotOutput.ID l_slotOut = FTK_slotOutput.ID.None;
        FTK_progressionTier.ID l_naturalTeirOfDungeon = FTK_progressionTier.ID.None;

        // The character's point of interest is treated as a dungeon. Its id, type, realm, level
        // and instance select the natural tier used for both the legend result and the XP reward.
        MiniHexDungeon mhd = (MiniHexDungeon)_cow.GetPOI();
        l_naturalTeirOfDungeon = FTK_progressionTierDB.GetDB().GetNaturalProgressionTierOfDungeon(
                    mhd.m_ID,
                    mhd.GetDungeonType(),
                    mhd.m_HexLand.GetRealm(),
                    mhd.m_Level,
                    mhd.m_InstanceID);

        switch (_type)
        {
            case SlotType.doorbash:
                l_slotOut = l_dd.m_DoorToBash.GetComponent<DungeonDoor>().GetDoorBashOutput(_cow);
                l_output = uiSlotLegend.Instance.GetSlotOutputResult(_success, l_slotOut, l_naturalTeirOfDungeon);
                SendVoteSlotOutput(SlotType.doorbash, l_output);
                break;
            case SlotType.trapproceed:
                l_slotOut = l_dd.m_ActiveTrap.GetProceedOutput(_cow);
                l_output = uiSlotLegend.Instance.GetSlotOutputResult(_success, l_slotOut, l_naturalTeirOfDungeon);
                SendVoteSlotOutput(SlotType.trapproceed, l_output);

                break;
            case SlotType.trapdisarm:
                l_slotOut = l_dd.m_ActiveTrap.GetDisarmOutput(_cow);
                l_output = uiSlotLegend.Instance.GetSlotOutputResult(_success, l_slotOut, l_naturalTeirOfDungeon);
                SendVoteSlotOutput(SlotType.trapdisarm, l_output);

                break;
            case SlotType.dungeonminiencounter:
                l_slotOut = l_dd.m_DungeonEncounter.m_EncounterObject.GetDBEntry().m_SlotRoll;
                l_output = uiSlotLegend.Instance.GetSlotOutputResult(_success, l_slotOut, l_naturalTeirOfDungeon);
                SendVoteSlotOutput(SlotType.dungeonminiencounter, l_output);

                break;
            case SlotType.none:
                Debug.LogError("Bad Slot Action");
                break;
            default:
                break;
        }
		
        // Only the owner resets spent focus and gains XP; l_output stays null for none or unlisted
        // types, and then no XP is given.
        if (_cow.IsOwner)
        {
            _cow.m_CharacterStats.ResetSpentFocus(false);
            
            if (l_output != null)
            {
                int XPAmount = GameDefinition.Instance.GetGameStage().GetXpReward(l_output.m_XpReward, l_naturalTeirOfDungeon);

                _cow.m_CharacterStats.UpdateXP(XPAmount, true); 
            }
        }

	}
	
	/// <summary>
	/// Looks up the colour tint named by _type and applies it to every slot's result graphic.
	/// </summary>
	void FullSlotsEvent(string _type)
	{
		Color c = VisualParams.Instance.m_ColorTints.GetColorTint(_type);

		RectTransform rt = m_SlotParent.GetComponent<RectTransform>();

		// Create the starting location because the slot move works in UI space
		Vector3 UIStart = rt.position;
		Vector3 WPosition = new Vector3(UIStart.x / Screen.width, rt.position.y / Screen.height, 10.0f);
		Vector3 SpawnPointP = FTKHub.Instance.m_UIFXCamera.ViewportToWorldPoint(WPosition);

        foreach (SlotProperty slot in m_Slots)
        {
            slot.m_result.color = c;
        }
	}
	
	/// <summary>
	/// Builds attack slot strings on the acting machine and sends them through
	/// SetSlotResultsSequence. Players use their weapon's slot count and skill roll; enemies use
	/// their combat stats and accuracy. A proficiency can override the slot count and, for enemies,
	/// the success icon. Each slot follows a fixed priority: cheats, focus, illuminated, darkness,
	/// shocked first slot, critical, then the per-slot roll.
	/// </summary>
	public void ComputeAttackSlotResults(CharacterOverworld _cow, bool _player, FTK_proficiencyTable.ID _prof = FTK_proficiencyTable.ID.None)
	{
		// This function pulls out previously declared variables that will be used to determine what slots to give you (correct or not):
		// Also grabs info on weapons and such as whether or not these values are predeclared like in an enemy monster encounter

		int spentFocus = 0;

		// Gets the opposing dummy
		CharacterDummy theirEnemy;
        // For a player roll the opponent is the current encounter enemy; for an enemy roll it is
        // the character's own dummy.
        if (_player)
		{
			spentFocus = _cow.m_CharacterStats.SpentFocus;
			theirEnemy = EncounterSession.Instance.GetCurrentEnemy();
		}
		else
		{
			theirEnemy = _cow.m_CurrentDummy;
		}

		// Temporary variables set later on
		string weaponType;
		bool isCritical = false;

		FTK_proficiencyTable rt = null;
        CharacterDummy.TargetType tt = CharacterDummy.TargetType.None;
		string[] slotResults = null;
		int numPreSuccess = 0;
		FTK_weaponStats2.SkillType skilltest = FTK_weaponStats2.SkillType.none;
		float perSlotSkillBonus = 0.0f;

		float accuracy = 0f;

		// Gets your determinant for slotResults: proficiency or weapon stats
		if (_prof != FTK_proficiencyTable.ID.None)
		{
			rt = FTK_proficiencyTableDB.Get(_prof);
            tt = rt.m_Target;
			perSlotSkillBonus = rt.m_PerSlotSkillRoll;
		}

		// Get slot dummy info, as well as skill test and weapon type
		if (_player)
		{
			FTK_weaponStats2 wsr = FTK_weaponStats2DB.GetDB().GetEntry(_cow.m_WeaponID);
			skilltest = wsr._skilltest;
			slotResults = new string[wsr._slots];
			weaponType = wsr._skilltest.ToString();

			// A single critical flag from any of the three abilities makes every slot a success
			// unless an earlier rule in the slot loop has already decided it.
			isCritical = CharacterAbility.CriticalStrike(GetDummy(_cow)) || CharacterAbility.CalledShot(_cow) || CharacterAbility.Justice(_cow);

			CharacterAbility.Discipline(_cow);

			if (_prof != FTK_proficiencyTable.ID.None)
			{
				if (rt.m_SlotOverride > 0)
				{
					slotResults = new string[rt.m_SlotOverride];
				}
			}
		}
		else
		{
			EnemyDummy ed = (EnemyDummy)GetDummy(_cow);

			CharacterDummy dummyToSet = _cow.m_CurrentDummy;
			if (_prof != FTK_proficiencyTable.ID.None)
			{
                // A friendly-target proficiency places the defend markers on the enemy dummy
                // instead of on the character's dummy.
                if (rt.m_TargetFriendly)
                {
                    dummyToSet = ed;
                }
			}

            EncounterSession.Instance.SetAllDefendMarkers(dummyToSet.FID, tt, true);

			slotResults = new string[ed.m_EnemyCombat._slots];
			if (ed.m_EnemyCombat.m_WeaponAsset != null)
			{
				weaponType = ed.m_EnemyCombat.m_WeaponAsset.m_WeaponType.ToString();
			}
			else
			{
				// With no weapon asset the icon falls back to bladed, so the roll still has a
				// success string.
				weaponType = Weapon.WeaponType.bladed.ToString();
				Debug.Log(" Error --- No Weapon Assigned");
			}

			accuracy = ed.m_EnemyCombat._accuracy;

			if (_prof == FTK_proficiencyTable.ID.None)
			{
				isCritical = CharacterAbility.CriticalStrike(GetDummy(_cow));
			}
			else
			{
				if (rt.m_SlotOverride > 0)
				{
					slotResults = new string[rt.m_SlotOverride];
				}

				weaponType = _prof.ToString();
			}

		}

		bool isDistracted = false;
		bool isEncouraged = false;
		bool didDrawRoyalDroll = false;
		bool[] playerRollResults = new bool[slotResults.Length];
		
		// Player skill rolls are redrawn while successes are at most half the slots and
		// CalcSkillValue's chance for that count is at or below 0.01. Each redraw is reported as a
		// custom stat with n, k and p. Enemy rolls never enter this loop.
		while(_player)
		{
			int numberOfSuccessSlots = 0;
			for (int i = 0; i < slotResults.Length; i++)
			{
                bool bRoll = _cow.m_CharacterStats.m_SkillRoll[skilltest].Roll(perSlotSkillBonus);
				playerRollResults[i] = bRoll;
                    
                if (bRoll)
				{
					numberOfSuccessSlots++;
				}
			}

			float fnumberOfSuccessSlots = (float)numberOfSuccessSlots;
			// Half the slot count as a float, e.g. 1.5 for 3 slots, so 2 successes out of 3 end
			// the loop at once.
			float tgtSuccessslots = (float)(slotResults.Length * 0.5f);
			// If you get an obvious success skill roll 
			if (fnumberOfSuccessSlots > tgtSuccessslots)  
				break;	// then break out of the while loop

			float chance = FTKUtil.CalcSkillValue (_cow.m_CharacterStats.GetSkillValue (skilltest, true, perSlotSkillBonus), slotResults.Length,numberOfSuccessSlots);  
			if (chance > 0.01f) 	// if you would have gotten at least something better than total failure
				break;									// then break

			// report you had a bad skill roll
			FTKGameStats.Inst.SendCustomStats("Wink", new Dictionary<string, object>()
			{
				{ "n", slotResults.Length }, { "k", numberOfSuccessSlots }, { "p", chance }

			});
		} // end while

		// so now we've gotten more successful skill rolls (or a certain amount equivalent to half the total slots)

		for (int i = 0; i < slotResults.Length; i++)
		{
			// Branch order sets precedence: the Miss cheat beats everything, and focus beats
			// status effects. A player with 2 focus on 4 slots always gets slots 0 and 1 as weapon
			// successes, even while darkened.
			if (m_CheatAttack == SlotControl.AttackCheatType.Miss)
			{
				slotResults[i] = "miss";
			}
			else if (IsSlotFocused(_cow, _player, i) || m_CheatAttack == SlotControl.AttackCheatType.KillSingle || m_CheatAttack == SlotControl.AttackCheatType.KillAll)
			{
				numPreSuccess++;
				slotResults[i] = weaponType;
			}
			else if (GetDummy(_cow).Illuminated)
			{
				numPreSuccess++;
				slotResults[i] = "illuminate";
			}
			else if (GetDummy(_cow).Darkness)
			{
				slotResults[i] = "darkness";
			}
			else if (i == 0 && GetDummy(_cow).Shocked)
			{
				slotResults[i] = "vexxed";
			}
			else if (isCritical)
			{
				numPreSuccess++;
				slotResults[i] = weaponType;
			}
			else
			{
				// Randomize characters attack rolls
				bool attackSkillRoll = false;
				if (_player) 
				{
					attackSkillRoll = playerRollResults[i];
				}
				else
				{
					attackSkillRoll =  Random.value < accuracy; 
				}

				if (attackSkillRoll)
				{
					// At most one distract slot per roll. It takes a slot that would have
					// succeeded and is not counted in numPreSuccess.
					if (!isDistracted && DidAttackerGetDistractedSlot(GetDummy(_cow), theirEnemy, slotResults.Length))
					{
						slotResults[i] = "distract";
						isDistracted = true;
					}
					else
					{
						// Only players can draw the royal droll slot, at most once; it also
						// replaces a success without counting it.
						if (_player && DidRoyalDrollTakeSlot() && !didDrawRoyalDroll)
						{
							slotResults[i] = SlotSystemBase.RoyalDrollSlotValue;
							didDrawRoyalDroll = true;
						}
						else
						{ 
							numPreSuccess++;
							slotResults[i] = weaponType;
						}
					}
				}
				else
				{
					// At most one encourage slot per roll. It turns a miss into a counted success.
					if (!isEncouraged && DidAttackerGetEncouragedSlot(GetDummy(_cow)))
					{
						slotResults[i] = "encourage";
						isEncouraged = true;
						numPreSuccess++;
					}
					else
					{	
						slotResults[i] = "miss";
					}
				}
			}
		}

		// A distract or encourage slot adds a half-second pause before the broadcast; the slot
		// type sent is always attack.
		StartCoroutine( SetSlotResultsSequence( _cow, isDistracted || isEncouraged, spentFocus, slotResults, numPreSuccess, weaponType, SlotSystemBase.SlotType.attack, (int)_prof) );
	}

	/// <summary>
	/// Enemy rolls arrive here with spentFocus 0, so their display reveals every slot.
	/// </summary>
	IEnumerator SetSlotResultsSequence( CharacterOverworld _cow, bool _pause, int _spentFocus, string[] _results, int _slotSuccess, string _skillIcon, SlotSystemBase.SlotType _slotType, int _proficiency)
	{
		if ( _pause )
		{
			yield return new WaitForSeconds( 0.50f );
		}
		RPCAllSelf( "SetSlotResults", false, _cow.m_FTKPlayerID, _spentFocus, _results, _slotSuccess, _skillIcon, _slotType, _proficiency );
	}
		
	/// <summary>
	/// Flee rolls test quickness on the default slot count, and a player with the flee skill rolls
	/// a single slot. There is no reroll loop, and only players can draw a royal droll slot.
	/// </summary>
	public void ComputeFleeSlotResults(CharacterOverworld _cow, bool _player)
	{
		FTK_weaponStats2.SkillType skilltest = FTK_weaponStats2.SkillType.quickness;

		int spentFocus = 0;
		int totalSlots = GameFlow.Instance.m_DefaultSlots;
		float quickness = 0.0f;

		if (_player)
		{
			spentFocus = _cow.m_CharacterStats.SpentFocus;

			if (_cow.m_CharacterStats.m_CharacterSkills.m_Flee)
			{
				totalSlots = 1;
			}
		}
		else
		{
			EnemyDummy ed = (EnemyDummy)GetDummy(_cow);
			quickness = ed.m_EnemyCombat._quickness;
		}

		string[] slotResults = new string[totalSlots];
		int numPreSuccess = 0;
		bool didDrawRoyalDroll = false;

		for (int i = 0; i < slotResults.Length; i++)
		{
			if (IsSlotFocused(_cow, _player, i))
			{
				numPreSuccess++;
				slotResults[i] = skilltest.ToString();
			}
			else if (GetDummy(_cow).Illuminated)
			{
				numPreSuccess++;
				slotResults[i] = "illuminate";
			}
			else if (GetDummy(_cow).Darkness)
			{
				slotResults[i] = "darkness";
			}
			else
			{
				bool fleeSkillRoll = false;
				if (_player)
				{
					fleeSkillRoll = _cow.m_CharacterStats.m_SkillRoll[skilltest].Roll(0.0f);
				}
				else
				{
					fleeSkillRoll =  Random.value < quickness; 
				}

				// The skill roll is drawn before the shocked test, so a shocked first slot still
				// consumes a roll.
				if (i == 0 && GetDummy(_cow).Shocked)
				{
					slotResults[i] = "vexxed";
				}
				else if (fleeSkillRoll)
				{
					if (_player && DidRoyalDrollTakeSlot() && !didDrawRoyalDroll)
					{
						slotResults[i] = SlotSystemBase.RoyalDrollSlotValue;
						didDrawRoyalDroll = true;
					}
					else
					{ 
						numPreSuccess++;
						slotResults[i] = skilltest.ToString();
					}
				}
				else
				{ 
					slotResults[i] = "miss";
				}
			}
		}
			
		RPCAllSelf("SetSlotResults", false, _cow.m_FTKPlayerID, spentFocus, slotResults, numPreSuccess, skilltest.ToString(), SlotSystemBase.SlotType.flee, -1);
	}

	/// <summary>
	/// Taunt rolls test vitality with the taunt proficiency's per-slot bonus on the default slot
	/// count. The royal droll check does not depend on _player and runs before the skill roll for
	/// each undecided slot. The taunt only succeeds in ApplySlotCombatAction when every slot
	/// succeeds.
	/// </summary>
	public void ComputeShieldTauntSlotResults(CharacterOverworld _cow, bool _player)
	{
		FTK_proficiencyTable.ID perficiency = FTK_proficiencyTable.ID.taunt;
		FTK_weaponStats2.SkillType skilltest = FTK_weaponStats2.SkillType.vitality;

		FTK_proficiencyTable rt = FTK_proficiencyTableDB.GetDB().GetEntry(perficiency);

		string[] slotResults = new string[GameFlow.Instance.m_DefaultSlots];
		int numPreSuccess = 0;
		bool didDrawRoyalDroll = false;

		for (int i = 0; i < slotResults.Length; i++)
		{
			if (IsSlotFocused(_cow, _player, i))
			{
				numPreSuccess++;
				slotResults[i] = skilltest.ToString();
			}
			else if (GetDummy(_cow).Illuminated)
			{
				numPreSuccess++;
				slotResults[i] = "illuminate";
			}
			else if (GetDummy(_cow).Darkness)
			{
				slotResults[i] = "darkness";
			}
			else if (i == 0 && GetDummy(_cow).Shocked)
			{
				slotResults[i] = "vexxed";
			}
			else if (DidRoyalDrollTakeSlot() && !didDrawRoyalDroll)
			{
				slotResults[i] = SlotSystemBase.RoyalDrollSlotValue;
				didDrawRoyalDroll = true;
			}
			else
			{
				if (_cow.m_CharacterStats.m_SkillRoll[skilltest].Roll(rt.m_PerSlotSkillRoll))
				{
					slotResults[i] = skilltest.ToString();
					numPreSuccess++;
				}
				else
				{
					slotResults[i] = "miss";
				}
			}
		}

		RPCAllSelf("SetSlotResults", false, _cow.m_FTKPlayerID, _cow.m_CharacterStats.SpentFocus, slotResults, numPreSuccess, skilltest.ToString(), SlotSystemBase.SlotType.shieldtaunt, -1);
	}
	
	/// <summary>
	/// General skill check with a caller-chosen slot type and slot count. The fail cheat forces
	/// misses, focus always applies because the character is treated as a player, then royal droll,
	/// then the skill roll. AfterSkillRoll listeners run before the results are broadcast.
	/// </summary>
	public void ComputeSkillTestResults(CharacterOverworld _cow, FTK_weaponStats2.SkillType _skill, SlotSystemBase.SlotType _slotType, int _slotAmount)
	{
		if (_slotType == SlotSystemBase.SlotType.none)
		{
			Debug.LogError("No slot type assigned");
			return;
		}

		string[] slotResults = new string[_slotAmount];
		int numPreSuccess = 0;
		bool didDrawRoyalDroll = false;

		for (int i = 0; i < slotResults.Length; i++)
		{
            if (GameCheat.Instance.m_FailSkillRoll)
            {
                slotResults[i] = "miss";
            }
            else if (IsSlotFocused(_cow, true, i))
			{
				numPreSuccess++;
				slotResults[i] = _skill.ToString();
			}
			else if (DidRoyalDrollTakeSlot() && !didDrawRoyalDroll)
			{
				slotResults[i] = SlotSystemBase.RoyalDrollSlotValue;
				didDrawRoyalDroll = true;
			}
			else
			{
				if (_cow.m_CharacterStats.m_SkillRoll[_skill].Roll(0.0f))
				{
					slotResults[i] = _skill.ToString();
					numPreSuccess++;
				}
				else
				{ 
					slotResults[i] = "miss";
				}
			}
		}
        m_CallEventsByName("AfterSkillRoll", null);
        RPCAllSelf("SetSlotResults", false, _cow.m_FTKPlayerID, _cow.m_CharacterStats.SpentFocus, slotResults, numPreSuccess, _skill.ToString(), _slotType, -1);
	}

	/// <summary>
	/// With SpentFocus 2, indices 0 and 1 are focused and 2 onward are not; enemy rolls never have
	/// focused slots.
	/// </summary>
	bool IsSlotFocused(CharacterOverworld _cow, bool _player, int _slotIndex)
	{
		if (!_player)
		{
			return false;
		}
		else if (_slotIndex < _cow.m_CharacterStats.SpentFocus)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only player attacks pass spent focus. Attacker and defender swap for enemy rolls, and the
	/// damage calculator receives successes over slots, e.g. 3 of 4 gives 0.75.
	/// </summary>
	public void CalculateAttack(	CharacterOverworld _cow, 
									bool _player, 
									int _slotSuccess, 
									int _slotAmount, 
									FTK_proficiencyTable.ID _prof)
	{
		// Only player will have these heavier equipment stats
		bool breaker = false;
		int spentFocus = 0;
		if (_player)
		{
			spentFocus =_cow.m_CharacterStats.SpentFocus;

			FTK_weaponStats2 wsr = FTK_weaponStats2DB.GetDB().GetEntry(_cow.m_WeaponID);
			breaker = wsr.m_CanBreak; 
		}

		CharacterDummy eDummy = EncounterSession.Instance.GetCurrentEnemy();
		CharacterDummy pDummy = _cow.m_CurrentDummy;

		CharacterDummy attackerDummy = null;
		CharacterDummy defenderDummy = null;

		if (_player)
		{
			attackerDummy = pDummy;
			defenderDummy = eDummy;
		}
		else
		{
			attackerDummy = eDummy;
			defenderDummy = pDummy;
		}
			
		// Damage string is sent to GameLogic class to execute calculate damage function
		float numSuccess = (float)_slotSuccess / (float)_slotAmount;
		GameLogic.Instance.m_DamageCalculator.StartEngageAttack(attackerDummy, defenderDummy, numSuccess, spentFocus, _prof, false, m_CheatAttack);
	}

	/// <summary>
	/// A taunt succeeds only when every slot succeeded, and then adds the taunt proficiency to the
	/// dummy. Either way the intro animation and taunt effect play, and the combat slots are
	/// bypassed without a reset.
	/// </summary>
	public void CalculateShieldTaunt(CharacterOverworld _cow, bool _successful)
	{
		if ( _successful )
		{
			GetDummy(_cow).AddProfToDummy(new FTK_proficiencyTable.ID[] { FTK_proficiencyTable.ID.taunt } );
		}

		GetDummy( _cow ).PlayCharacterAbilityEventRPC(CharacterEventListener.CombatAnimTrigger.Intro, false, string.Empty, string.Empty);
		GetDummy( _cow ).m_DummyFX.ProficiencyFXOn( FTK_proficiencyTable.ID.taunt );
		// Called locally rather than through BypassCombatSlots; CalculateShieldTaunt already runs
		// on each receiver of SetSlotResults, so each one starts its own bypass sequence.
		BypassCombatSlotsRPC(GetDummy(_cow).FID, false, false, false);
	}

	/// <summary>
	/// Sends the dummy's id rather than the dummy, so each receiver looks it up in
	/// EncounterSession.m_Dummies.
	/// </summary>
	public void BypassCombatSlots(CharacterDummy _dummy, bool _resetSlots, bool _leaveCombat, bool _alternateAttack)
	{
		RPCAllSelf("BypassCombatSlotsRPC", _dummy.FID, _resetSlots, _leaveCombat, _alternateAttack);
	}

	[PunRPC]
	public void BypassCombatSlotsRPC(FTKPlayerID _dummyID, bool _resetSlots, bool _leaveCombat, bool _alternateAttack)
	{
		StartCoroutine(BypassCombatSlotsSequence(EncounterSession.Instance.m_Dummies[_dummyID], _resetSlots, _leaveCombat, _alternateAttack));
	}
	
	/// <summary>
	/// Hides the battle stance buttons and waits, with no timeout, for the dummy to reach Wait For
	/// Stance. It optionally resets the slots and clears markers. Unless leaving combat or making
	/// an alternate attack, it sends SkipSelected and then SkipFinished 1.25 seconds later.
	/// </summary>
	IEnumerator BypassCombatSlotsSequence(CharacterDummy _dummy, bool _resetSlots, bool _leaveCombat, bool _alternateAttack)
	{
		FTKUI.Instance.m_BattleStanceButtons.BattleButtonsOff(false);

		float timeWarning = 5.0f;
		while (_dummy.m_CharacterDummyFSM.ActiveStateName != "Wait For Stance")
		{
			if (timeWarning <= 0.0f)
			{
				GameLogic.DebugLog(FTKLog.LogGroup.Combat, string.Format("BypassCombatSlotsSequence {0}", _dummy.m_CharacterDummyFSM.ActiveStateName));
				timeWarning = 5.0f;
			}
			timeWarning -= Time.deltaTime;
			yield return null;
		}
				
		if (_resetSlots)
		{
			ResetSlots();
		}

		// Clear any combat markers that may be getting displayed
		EncounterSession.Instance.TurnOffAllMarkers();

		if ( !_leaveCombat && !_alternateAttack )
		{
			_dummy.m_CharacterDummyFSM.SendEvent("SkipSelected");
			yield return new WaitForSeconds( 1.25f );
			_dummy.m_CharacterDummyFSM.SendEvent("SkipFinished");
		}
		EncounterSession.Instance.AddCombatEventToActiveLogEntry(string.Format("{0} bypasses slot roll", _dummy.GameLogID), true);
	}   
}
