/*
 * Runs a player character's overworld turn: entering and leaving points of interest, death, vote
 * buttons, action points, party heal and rest, flee checks, outfit prefabs, auto-save and arrival
 * after each hex step. After a single-hex move, OnMoveOneHexFinish runs on the owner,
 * CheckFindPOI_CR may coordinate a hidden-POI discovery and restart itself through a ContinueFSM
 * callback, and OnMoveOneHexFinish2 then ends the walk, reports that nothing happened, or starts
 * the encounter coroutine. OnStopAtHex2 clears the per-stop flags that OnStartTurn resets each
 * turn. State reaches other clients through PunRPC methods, RPCAllSelf/RPCAllButSelf and
 * SyncMember, and coroutines wait on m_SyncWalkingCow, which ClientWalkFinishedRPC decrements.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using StatsAchievements;
using Google2u;
using FTKHelp;
using GridEditor;
using Rewired;

public partial class CharacterOverworld : FTKNetworkNonMC
{
	/// <summary>
	/// On entry, the character is flagged as inside a POI, hidden and shrunk when
	/// ShouldShrinkPlayer allows, and an "enter POI" info text is shown. On leaving, the navigator
	/// scale goes back to one, the model is shown again and ToggleActiveFX runs. Both branches then
	/// update the portrait with the same flag and refresh the HUD.
	/// </summary>
	public void EnterPOIRPC(bool _isEnter)
	{
		if (_isEnter)
		{
			this.m_InPOI = true;
			if (this.ShouldShrinkPlayer())
			{
				this.SetVisible(false);
				GameLogic.Instance.SetCowShrinkWhileDim(this);
			}
			string infoText = FTKHub.Localized<TextMisc>(TextMisc.rowIds.STR_enter) + " POI";
			this.ShowInfoText(infoText);
			// Poison or curse effects are switched off only on entry; the leave branch calls
			// ToggleActiveFX instead.
			if (this.m_CharacterStats.m_PoisonLvl > 0 || this.m_CharacterStats.IsCursed)
			{
				this.m_OverworldDummyFX.AllOff();
			}
		}
		else
		{
			this.m_Navigator.transform.localScale = Vector3.one;
			this.SetVisible(true);
			this.m_InPOI = false;
			this.ToggleActiveFX();
		}
		this.UpdatePortraitStatus(_isEnter);
		this.m_UIPlayMainHud.UpdateHud();
	}

	/// <summary>
	/// Runs DieRPC locally first and then sends it to every other client, so each machine counts
	/// the death and applies the dead state once.
	/// </summary>
	public void Die()
	{
		this.DieRPC();
		this.RPCAllButSelf("DieRPC", null);
	}

	[PunRPC]
	public void DieRPC()
	{
		FTKGameStats.Inst.m_Death++;
		this.m_CharacterStats.StatTrack(CharacterStats.StatTrackType.DeathCount, CharacterStats.StatTrackRemember.Total, 1);
		AudioManager.Instance.AudioEvent("Play_mus_stinger_death", null);
		FTKGameStats.Inst.SendDeath(null);
		this.SetDeath(false);
	}

	/// <summary>
	/// If a vote is running and this player is still in the vote queue, they are removed from it
	/// unless a sanctum is bound to them. The character is then marked as waiting for respawn,
	/// action points are zeroed and synced, health is set to 0, abandoned rounds and spent focus
	/// are reset, and the skip-turn history is emptied.
	/// </summary>
	private void SetDeath(bool _isLoading)
	{
		if (EncounterSession.Instance.m_VoteType != EncounterSessionMC.VoteType.None && EncounterSessionMC.Instance.m_VoteQueue.Contains(this.m_FTKPlayerID) && this.m_CharacterStats.m_MySanctumID == FTK_sanctumStats.ID.None)
		{
			EncounterSessionMC.Instance.RemoveFromQueue(this.m_FTKPlayerID);
		}
		this.m_WaitForRespawn = true;
		this.SetOverworldAnimRPC("die");
		this.ResetPlayerAction();
		this.m_CharacterStats.SetSpecificHealthRPC(0);
		this.m_CharacterStats.m_RoundsAbandoned = 0;
		this.m_CharacterStats.ResetSpentFocus(false);
		this.m_CharacterStats.UpdateFocusPoints(-100, false);
		this.m_SkipTurnHistory.Clear();
		// An existing portrait holder on the hex is refreshed; otherwise one is added to the hex.
		if (this.m_HexLand.m_PortraitHolder)
		{
			this.m_HexLand.m_PortraitHolder.UpdateDisplay();
		}
		else
		{
			this.m_HexLand.AddPortraitHolder();
		}
	}

	/// <summary>
	/// In online or local multiplayer the device vibrates and input focus moves to the vote
	/// buttons, with this character recorded as the current voter. In single player only the
	/// buttons are shown.
	/// </summary>
	public void ShowVoteButtons(EncounterSessionMC.VoteType _voteType)
	{
		bool isMultiplayer = false;
		if (GameLogic.Instance.IsMultiplayer() || GameLogic.Instance.IsLocalMultiplayer())
		{
			this.Vibrate();
			isMultiplayer = true;
		}
		if (isMultiplayer && !EncounterSession.Instance.m_IsTurnlessDungeon)
		{
			// Selection state is cleared before Show, and FixNavigation runs after it, so keep
			// Show between those two steps.
			EncounterSession.Instance.m_VoteInputFocus.m_FirstSelected = null;
			EncounterSession.Instance.m_VoteInputFocus.m_Selectables.Clear();
		}
		this.m_UIPlayMainHud.m_LootCollectionButtons.Show(_voteType);
		if (isMultiplayer)
		{
			FTKInput.Instance.m_CurrentVoteCOW = this;
			if (!EncounterSession.Instance.m_IsTurnlessDungeon)
			{
				EncounterSession.Instance.m_VoteInputFocus.FixNavigation();
			}
			FTKInput.Instance.SetFocus(EncounterSession.Instance.m_VoteInputFocus, null, false, null, false);
			FTKUI.Instance.UpdatePlayerMouseInputStatus();
		}
	}

	public void ShowVoteDeciding(EncounterSessionMC.VoteType _voteType)
	{
		this.m_UIPlayMainHud.m_LootCollectionButtons.ShowDeciding(_voteType);
	}

	/// <summary>
	/// Texts arriving while the overlay camera is enabled are dropped rather than queued.
	/// </summary>
	[PunRPC]
	public void ShowInfoText(string _s)
	{
		if (!FTKHub.Instance.m_OverlayCamera.enabled)
		{
			this.m_UIPlayMainHud.m_InfoTextManager.AddTextInfo(_s);
		}
	}

	[PunRPC]
	public void ShowInfoTextColor(string _s, int _color)
	{
		if (!FTKHub.Instance.m_OverlayCamera.enabled)
		{
			this.m_UIPlayMainHud.m_InfoTextManager.AddTextInfoColor(_s, _color);
		}
	}

	/// <summary>
	/// Zeroes action points, refreshes the HUD and syncs the field by name to other clients.
	/// </summary>
	public void ResetPlayerAction()
	{
		this.m_CharacterStats.m_ActionPoints = 0;
		this.m_UIPlayMainHud.UpdateHud();
		this.m_CharacterStats.SyncMember("m_ActionPoints");
	}

	/// <summary>
	/// Adds a signed delta and clamps the result to 0..9; for example 8 + 3 gives 9, and 0 - 1
	/// gives 0. Unlike ResetPlayerAction, this does not refresh the HUD.
	/// </summary>
	public void UpdatePlayerAction(int _pts)
	{
		this.m_CharacterStats.m_ActionPoints += _pts;
		this.m_CharacterStats.m_ActionPoints = Mathf.Clamp(this.m_CharacterStats.m_ActionPoints, 0, 9);
		this.m_CharacterStats.SyncMember("m_ActionPoints");
	}

	/// <summary>
	/// Max health scaled by the difficulty's inn gain and rounded; for example 20 × 0.5 gives 10.
	/// </summary>
	public int GetInnHealAmount()
	{
		return FTKUtil.RoundToInt((float)this.m_CharacterStats.MaxHealth * GameFlow.Instance.GameDifficulty.m_InnMaxHealthGain);
	}

	public void DoCombatFullPartyHeal()
	{
		EncounterSession.Instance.RPCAllSelf("CombatFullPartyHeal", null);
	}

	/// <summary>
	/// Removes the herb from the backpack and takes the base heal from the equipped pipe. It adds
	/// the difficulty's health-gain bonus and then applies the party-heal multiplier, rounding at
	/// each step: base 4 with bonus 0.5 gives 6, and a multiplier of 1.5 gives 9. The amount goes
	/// to all clients including this one, and the last argument, which DoPartyRest fills with focus
	/// gain, is 0 here.
	/// </summary>
	public void DoPartyHeal()
	{
		this.RemoveItemFromBackpack(FTK_itembase.ID.herbGodsbeard1);
		int healAmount = FTK_pipeDB.GetDB().GetEntry(this.m_CharacterStats.m_Pipe).m_Heal;
		healAmount += FTKUtil.RoundToInt((float)healAmount * GameFlow.Instance.GameDifficulty.m_HealthGainBonus);
		healAmount = FTKUtil.RoundToInt((float)healAmount * GameFlow.Instance.GameDifficulty.m_PartyHealMultiplier);
		EncounterSession.Instance.RPCAllSelf("CombatPartyHeal", new object[]
		{
			this.m_FTKPlayerID,
			FTKHub.Localized<TextMisc>("STR_HudPartyHeal"),
			healAmount,
			0
		});
	}

	/// <summary>
	/// Uses the tinderbox item from the backpack container, then broadcasts the inn heal amount and
	/// the difficulty's inn focus gain as a party heal.
	/// </summary>
	public void DoPartyRest()
	{
		FTKItemName.FTKItem.Get(FTK_itembase.ID.conTinderbox).OnUse(this, this.m_PlayerInventory.m_ContainerBackpack.m_ID);
		int innHealAmount = this.GetInnHealAmount();
		int innFocusGain = GameFlow.Instance.GameDifficulty.m_InnFocusGain;
		EncounterSession.Instance.RPCAllSelf("CombatPartyHeal", new object[]
		{
			this.m_FTKPlayerID,
			FTKHub.Localized<TextMisc>("STR_HudPartyRest"),
			innHealAmount,
			innFocusGain
		});
	}

	/// <summary>
	/// Requires a living character, the party-heal skill and the herb in the inventory.
	/// </summary>
	public bool CanPartyHeal()
	{
		return !this.m_WaitForRespawn && (this.m_CharacterStats.m_CharacterSkills.m_PartyHeal && this.HasInventoryItem(FTK_itembase.ID.herbGodsbeard1));
	}

	public bool CanTaunt()
	{
		return !this.m_WaitForRespawn && this.m_CharacterStats.m_CharacterSkills.m_Taunt;
	}

	/// <summary>
	/// Checks run in order. Dead characters, dungeon POIs and water hexes never allow fleeing, and
	/// a character on a different hex from the encounter always can. On the encounter hex itself,
	/// fleeing is blocked only when the POI is a MiniHexEnemy and the hex has no flee hex.
	/// </summary>
	public bool CanFlee()
	{
		if (this.m_WaitForRespawn)
		{
			return false;
		}
		// Only the first encounter hex is considered, so the list must not be empty while this is
		// called.
		HexLand encounterHex = EncounterSession.Instance.m_EncounterHexes[0].GetHexLand();
		if (encounterHex.GetPOI() && encounterHex.GetPOI() is MiniHexDungeon)
		{
			return false;
		}
		if (encounterHex.IsWater())
		{
			return false;
		}
		if (this.m_HexLand != encounterHex)
		{
			return true;
		}
		if (!encounterHex.GetPOI() || !(encounterHex.GetPOI() is MiniHexEnemy))
		{
			return true;
		}
		if (this.m_HexLand.HasFleeHex())
		{
			return true;
		}
		return false;
	}

	public bool IsInDungeon()
	{
		return this.m_EnteredDungeon;
	}

	/// <summary>
	/// True only for a dungeon POI that is neither deactivated nor locked. The cast relies on every
	/// POI of type Dungeon being a MiniHexDungeon.
	/// </summary>
	public bool IsOnValidDungeon()
	{
		if (!this.m_HexLand.GetPOI())
		{
			return false;
		}
		if (this.m_HexLand.GetPOI().m_MiniHexType != MiniHexInfo.MiniHexType.Dungeon)
		{
			return false;
		}
		MiniHexDungeon miniHexDungeon = (MiniHexDungeon)this.m_HexLand.GetPOI();
		return !miniHexDungeon.m_Deactivated && !miniHexDungeon.m_Locked;
	}

	[PunRPC]
	public void SetEnteredDungeon(bool _entered)
	{
		this.m_EnteredDungeon = _entered;
		this.m_UIPlayMainHud.UpdateHud();
	}

	public void AddSkipTurns(string _entry)
	{
		this.m_SkipTurnHistory.Add(_entry);
	}

	/// <summary>
	/// Same as AddSkipTurns but also syncs the whole history list to other clients.
	/// </summary>
	public void AddSkipTurnsSync(string _entry)
	{
		this.AddSkipTurns(_entry);
		this.SyncMember(this.m_SkipTurnHistory);
	}

	/// <summary>
	/// Entries leave in insertion order, oldest first; an empty history is left unchanged.
	/// </summary>
	public void RemoveSkipTurn()
	{
		if (this.m_SkipTurnHistory.Count > 0)
		{
			this.m_SkipTurnHistory.RemoveAt(0);
		}
	}

	/// <summary>
	/// Chooses the air POI when the character is in the air and the ground POI otherwise. The cast
	/// assumes the chosen POI is a MiniHexDungeon.
	/// </summary>
	public void DungeonEncounter()
	{
		MiniHexDungeon miniHexDungeon;
		if (this.IsInAir())
		{
			miniHexDungeon = (MiniHexDungeon)this.m_HexLand.m_AirPOI;
		}
		else
		{
			miniHexDungeon = (MiniHexDungeon)this.m_HexLand.m_POI;
		}
		miniHexDungeon.Encounter(this.m_FTKPlayerID, null);
	}

	public void CharacterStartCombat()
	{
		if (this.m_PhotonView.isMine)
		{
		}
	}

	public void CharacterEndCombat()
	{
		if (this.m_PhotonView.isMine)
		{
		}
		// The survival achievement fires only when the character ends combat at exactly 1 health.
		if (this.m_CharacterStats.m_HealthCurrent == 1)
		{
			StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved(FTK_achievement.ID.ACH_SURVIVE_1_HP, true);
		}
	}

	/// <summary>
	/// True either when the ground POI is a boat carrying this character, or during combat with the
	/// overlay camera on and a boat diorama active.
	/// </summary>
	public bool IsInBoat()
	{
		return (this.m_HexLand.m_POI && this.m_HexLand.m_POI is MiniHexBoat && this.m_HexLand.m_POI.m_CarryingPlayers.Contains(this)) || (OverlayCamera.Instance.m_Camera.enabled && this.m_CharacterStats.m_IsInCombat && FTKHub.Instance.m_ActiveDiorama is DioramaBoat);
	}

	public bool IsInTown()
	{
		// Towns with a siege quest do not count as being in town.
		return this.m_HexLand.m_POI && this.m_HexLand.m_POI is MiniHexTown && !this.m_HexLand.m_POI.HasSiegeQuest();
	}

	public bool IsInSafeCamp()
	{
		return this.m_HexLand.m_POI && this.m_HexLand.m_POI is MiniHexSafeCamp;
	}

	public bool CanRevive()
	{
		return this.m_CharacterStats.m_MySanctumID != FTK_sanctumStats.ID.None;
	}

	public int GetHexCorpseCount()
	{
		return this.m_HexLand.GetDeadPlayerCount(this);
	}

	/// <summary>
	/// Clears the boat-before-encounter flag and defers discovery to a coroutine, passing the FSM
	/// through.
	/// </summary>
	public void CheckDiscoverHex(ContinueFSM _fsm)
	{
		this.m_BoatBeforeEncounter.m_WasOnBoat = false;
		base.StartCoroutine(this.CheckDiscoverHex_CR(_fsm));
	}

	private IEnumerator CheckDiscoverHex_CR(ContinueFSM _fsm)
	{
		// Waits until no client is still walking its character, so discovery starts with every
		// copy in place.
		while (this.m_SyncWalkingCow > 0)
		{
			yield return null;
		}
		// A discoverable POI runs its own discovery with the FSM. With no POI or an undiscoverable
		// one, quest status for this hex is checked instead.
		if (this.m_HexLand.m_POI && !this.m_HexLand.m_POI.m_Undiscoverable)
		{
			this.m_HexLand.m_POI.DiscoverHex(_fsm);
		}
		else
		{
			GameEventManager.Instance.CheckQuestStatus(_fsm, this.m_HexLand.GetHexLandID());
		}
		yield break;
	}

	/// <summary>
	/// Clears the moving flag and syncs it first. On the ground, the POI is told about the stop
	/// only on a fresh entry; otherwise the FSM continues at once. In the air, the air POI is told
	/// when the player clicked this hex and it is not an air dock, or on a fresh entry.
	/// </summary>
	public void OnStopAtHex(ContinueFSM _cfsm)
	{
		this.m_IsMoving = false;
		this.SyncMember("m_IsMoving");
		if (this.IsPlayerOnGround())
		{
			MiniHexInfo poi = this.m_HexLand.m_POI;
			if (poi && this.m_JustEnterHex)
			{
				poi.OnStopAtHex(this, this.m_FirstStopAtHex, _cfsm);
			}
			else
			{
				_cfsm.Continue(null);
			}
		}
		else if (this.m_ClickOnHex && !this.m_HexLand.m_AirPOI.m_AirDock)
		{
			this.m_HexLand.m_AirPOI.OnStopAtHex(this, this.m_FirstStopAtHex, _cfsm);
		}
		else if (this.m_JustEnterHex)
		{
			this.m_HexLand.m_AirPOI.OnStopAtHex(this, this.m_FirstStopAtHex, _cfsm);
		}
		else
		{
			_cfsm.Continue(null);
		}
	}

	/// <summary>
	/// Runs only on the master client. Outside dungeons, a save happens once the end-turn count is
	/// above 0. In a dungeon, a normal stop saves at any count other than 0. When loading a game,
	/// count 0 never saves, count 1 saves only if the fake empty encounter is not yet generated,
	/// and any higher count saves.
	/// </summary>
	public void CheckAutoSave(bool _isLoadGame)
	{
		if (!uiStartGame.Instance.IsMasterClient)
		{
			return;
		}
		bool doAutoSave = false;
		if (_isLoadGame)
		{
			if (this.m_EnteredDungeon)
			{
				if (GameFlowMC.Instance.m_EndTurnCount == 0)
				{
				}
				else if (GameFlowMC.Instance.m_EndTurnCount == 1)
				{
					if (!EncounterSession.Instance.m_IsFakeEmptyGeneratedAlready)
					{
						doAutoSave = true;
					}
				}
				else
				{
					doAutoSave = true;
				}
			}
			else if (GameFlowMC.Instance.m_EndTurnCount > 0)
			{
				doAutoSave = true;
			}
		}
		else if (this.m_EnteredDungeon)
		{
			if (GameFlowMC.Instance.m_EndTurnCount == 0)
			{
			}
			else
			{
				doAutoSave = true;
			}
		}
		else if (GameFlowMC.Instance.m_EndTurnCount > 0)
		{
			doAutoSave = true;
		}
		if (doAutoSave)
		{
			GameLogic.Instance.AutoSave();
		}
	}

	/// <summary>
	/// Sets the event the FSM fires next. With no action points it picks "EndTurnImmediate" when
	/// auto end turn is on and "ContinueEndTurn" otherwise; with points left it picks "Continue".
	/// </summary>
	private void SetLocationMenuEvent(ContinueFSM _cfsm)
	{
		if (this.m_CharacterStats.m_ActionPoints == 0)
		{
			_cfsm.SetEvent((!GameFlow.Instance.m_AutoEndTurnOverworld) ? "ContinueEndTurn" : "EndTurnImmediate");
		}
		else
		{
			_cfsm.SetEvent("Continue");
		}
	}

	public bool IsPlayerOnGround()
	{
		return !this.IsInAir();
	}

	/// <summary>
	/// Auto-walk hands the FSM a path to the target and continues with "AutoWalk". On the ground,
	/// the location menu opens on a fresh entry or on a boat with party members to load. In the
	/// air, an airship shows its menu when clicked or when members can be loaded, and other air
	/// POIs only when they are an air dock just entered. Without a menu, the FSM continues to
	/// "CheckExtraActions" at 0 action points and to "Continue" otherwise.
	/// </summary>
	public void OnStopAtHex2(ContinueFSM _cfsm)
	{
		bool showedMenu = false;
		if (this.m_IsAutoWalk)
		{
			// The walk path holds just two hexes: the current one and the auto-walk target.
			List<HexLand> fsmWalkPath = new List<HexLand>
			{
				this.m_HexLand,
				this.m_AutoWalkHex
			};
			Movement.SetFSMWalkPath(fsmWalkPath);
			_cfsm.Continue("AutoWalk");
		}
		else if (this.IsPlayerOnGround())
		{
			MiniHexInfo poi = this.m_HexLand.m_POI;
			bool hasPartyToLoad = false;
			if (poi && poi.m_MiniHexType == MiniHexInfo.MiniHexType.Boat)
			{
				List<FTKPlayerID> loadPartyPlayers = poi.GetLoadPartyPlayers(this);
				if (loadPartyPlayers.Count > 0)
				{
					hasPartyToLoad = true;
				}
			}
			if (this.m_JustEnterHex || hasPartyToLoad)
			{
				if (poi && poi.ShowLocationMenu())
				{
					showedMenu = true;
					this.SetLocationMenuEvent(_cfsm);
					poi.ShowLocationMenu(this, this.m_FirstStopAtHex, _cfsm, false);
				}
			}
		}
		else if (this.m_HexLand.m_AirPOI)
		{
			bool showAirMenu = false;
			bool isAirShip = this.m_HexLand.m_AirPOI is MiniHexAirShip;
			if (isAirShip)
			{
				if (this.m_ClickOnHex)
				{
					showAirMenu = true;
				}
				else
				{
					List<FTKPlayerID> loadPartyPlayers = this.m_HexLand.m_AirPOI.GetLoadPartyPlayers(this);
					if (loadPartyPlayers.Count > 0)
					{
						showAirMenu = true;
					}
				}
			}
			else if (this.m_HexLand.m_AirPOI.m_AirDock && this.m_JustEnterHex)
			{
				showAirMenu = true;
			}
			if (showAirMenu && this.m_HexLand.m_AirPOI.ShowLocationMenu())
			{
				showedMenu = true;
				this.SetLocationMenuEvent(_cfsm);
				this.m_HexLand.m_AirPOI.ShowLocationMenu(this, this.m_FirstStopAtHex, _cfsm, false);
			}
		}
		if (!showedMenu)
		{
			if (this.m_CharacterStats.m_ActionPoints == 0)
			{
				_cfsm.Continue("CheckExtraActions");
			}
			else
			{
				// Below the tutorial's health threshold, the player-health tutorial is shown
				// before continuing.
				if (this.m_CharacterStats.m_HealthCurrent < FTKHelp.FTKTutorial.Instance.m_HealthFlasherHP)
				{
					FTKHelp.FTKTutorial.Instance.ShowTutorial(FTKHelp.FTKTutorial.Type.PlayerHealth, false, true);
				}
				_cfsm.Continue("Continue");
			}
		}
		else
		{
			FTKUI.Instance.UpdatePlayerMouseInputStatus();
		}
		// These flags are cleared on every path, including auto-walk, so a later stop in the same
		// turn is not treated as a first stop or a fresh entry.
		this.m_FirstStopAtHex = false;
		this.m_JustEnterHex = false;
		this.m_ClickOnHex = false;
		this.m_IsAutoWalk = false;
	}

	/// <summary>
	/// Clears the fresh-entry and item-received flags and opens the ground POI's menu as a first
	/// stop. The POI must not be null here.
	/// </summary>
	public void OnEncounterLocation(ContinueFSM _cfsm)
	{
		this.m_JustEnterHex = false;
		this.m_RecievedItemThisTurn = false;
		MiniHexInfo poi = this.m_HexLand.m_POI;
		this.SetLocationMenuEvent(_cfsm);
		ContinueFSM cfsm = _cfsm;
		if (poi.m_MiniHexType == MiniHexInfo.MiniHexType.MiniEncounter && poi.m_HexLand.IsWater())
		{
			// This overrides the event that SetLocationMenuEvent chose just above, so the two
			// calls must stay in this order.
			cfsm.SetEvent("retreat");
		}
		poi.ShowLocationMenu(this, true, cfsm, false);
	}

	/// <summary>
	/// Stops movement tracking and opens the hex's menu with the last flag set to true, where
	/// OnStopAtHex2 passes false.
	/// </summary>
	public void PeepLocationMenu(HexLand _hexLand, ContinueFSM _cfsm)
	{
		Movement.Instance.m_Mode = Movement.TrackingMode.None;
		MiniHexInfo poi = _hexLand.m_POI;
		poi.ShowLocationMenu(this, true, _cfsm, true);
	}

	/// <summary>
	/// True only with auto end turn on and 0 action points, and then only when the hex has no POI,
	/// its POI shows no menu, or the character just arrived by portal on an alluring pool or
	/// portal.
	/// </summary>
	private bool ShouldForceEndTurn()
	{
		bool result = false;
		MiniHexInfo poi = this.m_HexLand.m_POI;
		if (poi)
		{
			if (!poi.ShowLocationMenu())
			{
				if (this.m_CharacterStats.m_ActionPoints == 0 && GameFlow.Instance.m_AutoEndTurnOverworld)
				{
					result = true;
				}
			}
			else if (this.m_JustPortalMoved && (poi.m_MiniHexType == MiniHexInfo.MiniHexType.AlluringPool || poi.m_MiniHexType == MiniHexInfo.MiniHexType.Portal) && this.m_CharacterStats.m_ActionPoints == 0 && GameFlow.Instance.m_AutoEndTurnOverworld)
			{
				result = true;
			}
		}
		else if (this.m_CharacterStats.m_ActionPoints == 0 && GameFlow.Instance.m_AutoEndTurnOverworld)
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// When forced, the end-turn button is disabled and movement continues. Otherwise the button is
	/// enabled, the end-turn sound plays and movement returns to mouse tracking.
	/// </summary>
	public void OnNoMoreActions()
	{
		if (this.ShouldForceEndTurn())
		{
			FTKUI.Instance.EnableEndTurnButton(false, this);
			FTKHub.Instance.m_Movement.SendEvent("Continue");
		}
		else
		{
			FTKUI.Instance.EnableEndTurnButton(true, this);
			FTKHub.Instance.m_Movement.SendEvent("TrackMouse");
			AudioManager.Instance.AudioEvent("Play_sfx_gui_end_turn", null);
		}
	}

	/// <summary>
	/// Same forced branch as OnNoMoreActions, but the other branch sends "EndTurnImmediate" and
	/// plays no sound.
	/// </summary>
	public void OnNoMoreActions2()
	{
		if (this.ShouldForceEndTurn())
		{
			FTKUI.Instance.EnableEndTurnButton(false, this);
			FTKHub.Instance.m_Movement.SendEvent("Continue");
		}
		else
		{
			FTKUI.Instance.EnableEndTurnButton(true, this);
			FTKHub.Instance.m_Movement.SendEvent("EndTurnImmediate");
		}
	}

	/// <summary>
	/// Keeps the FSM with the last event set, collects every other character that is waiting for
	/// respawn and has a bound sanctum, and starts reviving them.
	/// </summary>
	public void OnPostMiniEncounter(string _lastEvent, ContinueFSM _cfsm)
	{
		this.m_PostMiniEncounterCFSM = _cfsm;
		this.m_PostMiniEncounterCFSM.SetEvent(_lastEvent);
		this.m_SanctumRevieOtherCow = new List<CharacterOverworld>();
		foreach (CharacterOverworld otherCow in FTKHub.Instance.m_CharacterOverworlds)
		{
			if (otherCow != this && otherCow.m_WaitForRespawn && otherCow.m_CharacterStats.m_MySanctumID != FTK_sanctumStats.ID.None)
			{
				this.m_SanctumRevieOtherCow.Add(otherCow);
			}
		}
		this.PostMiniEnounterRevive();
	}

	/// <summary>
	/// Each call takes the first queued character and sends RespawnRPC to all clients with a
	/// callback that waits for every client and then calls this method again. With two characters
	/// queued, two respawn rounds run, and the third call continues the stored FSM and clears it.
	/// </summary>
	private void PostMiniEnounterRevive()
	{
		if (this.m_SanctumRevieOtherCow.Count == 0)
		{
			this.m_PostMiniEncounterCFSM.Continue(null);
			this.m_PostMiniEncounterCFSM = null;
			return;
		}
		CharacterOverworld reviveCow = this.m_SanctumRevieOtherCow[0];
		this.m_SanctumRevieOtherCow.RemoveAt(0);
		reviveCow.RPCAllSelf("RespawnRPC", new object[]
		{
			reviveCow.m_HexLand.GetHexLandID(),
			CharacterOverworld.ResurrectionType.Sanctum,
			new ContinueFSM(new Action(this.PostMiniEnounterRevive), ContinueFSM.WaitClients.All)
		});
	}

	public bool GetCheckedForExtraActionPoints()
	{
		return this.m_CheckedForExtraActionPoints;
	}

	/// <summary>
	/// Resets the per-turn counters and flags that the stop and encounter handlers read, shows the
	/// action-point label and switches audio to the current hex's realm.
	/// </summary>
	public void OnStartTurn()
	{
		this.m_EncounterCountThisTurn = 0;
		this.m_CheckedForExtraActionPoints = false;
		this.m_FirstStopAtHex = true;
		this.m_JustEnterHex = false;
		this.m_JustPortalMoved = false;
		this.m_ClickOnHex = false;
		this.m_RecievedItemThisTurn = false;
		this.m_HadEncounterThisHex = false;
		uiActionPointLabel.Instance.Show(this);
		AudioManager.Instance.ChangeRealm(this.m_HexLand.m_HexInfo.m_Realm);
	}

	public void Vibrate()
	{
		// Vibrates only for controller devices, and not in local multiplayer mode.
		if (this.m_AssignDevice.m_Type == AssignDevice.Type.Controller && GameLogic.Instance.m_GameMode != GameLogic.GameMode.LocalMultiplayer)
		{
			base.StartCoroutine(this.Vibrate(0.5f));
		}
	}

	/// <summary>
	/// Uses only the first joystick. The wait uses real time, so Time.timeScale does not shorten
	/// it, and it still runs when vibration is unsupported.
	/// </summary>
	private IEnumerator Vibrate(float _duration)
	{
		if (this.m_RewiredPlayer.controllers.Joysticks.Count > 0)
		{
			Joystick joystick = this.m_RewiredPlayer.controllers.Joysticks[0];
			if (joystick.supportsVibration)
			{
				joystick.SetVibration(2f, 2f);
			}
			float stopTime = Time.realtimeSinceStartup + _duration;
			while (Time.realtimeSinceStartup < stopTime)
			{
				yield return null;
			}
			if (joystick.supportsVibration)
			{
				joystick.StopVibration();
			}
		}
		yield break;
	}

	public FTK_playerGameStart GetDBEntry()
	{
		return FTK_playerGameStartDB.GetDB().GetEntry(this.m_CharacterStats.m_CharacterClass);
	}

	/// <summary>
	/// Starts from the class's default skin type and uses this character's skin type instead when
	/// one is set; the enum value indexes the class's skinset array.
	/// </summary>
	public FTK_skinset GetSkinset()
	{
		FTK_playerGameStart classEntry = FTK_playerGameStartDB.GetDB().GetEntry(this.m_CharacterStats.m_CharacterClass);
		FTK_skinset.ID skinsetId = classEntry.m_Skinsets[(int)classEntry.m_DefaultSkinType];
		if (this.m_SkinType != FTK_playerGameStart.SkinType.None)
		{
			skinsetId = classEntry.m_Skinsets[(int)this.m_SkinType];
		}
		return FTK_skinsetDB.GetDB().GetEntry(skinsetId);
	}

	/// <summary>
	/// With an empty body slot or hidden armor, the custom outfit armor for the requested gender is
	/// used, or the skinset armor when none is chosen. Otherwise the equipped item's wearable
	/// prefab supplies the Armor, using the male prefab when asked for and present, and the result
	/// is null when the item has no wearable prefab.
	/// </summary>
	public Armor GetArmor(bool _isMale)
	{
		ItemContainer itemContainer = this.m_PlayerInventory.Get(PlayerInventory.ContainerID.Body);
		if (itemContainer.IsEmpty() || this.m_HideArmor)
		{
			if (this.m_CustomOutfit.m_ArmorID != FTK_customizeArmor.ID.None)
			{
				if (_isMale)
				{
					return FTK_customizeArmorDB.Get(this.m_CustomOutfit.m_ArmorID).m_Male;
				}
				return FTK_customizeArmorDB.Get(this.m_CustomOutfit.m_ArmorID).m_Female;
			}
			else
			{
				return this.GetSkinset().m_Armor;
			}
		}
		else
		{
			FTK_itembase.ID armorId = itemContainer.GetOne();
			FTK_itembase itemBase = FTK_itembase.GetItemBase(armorId);
			if (itemBase.m_WearablePrefab)
			{
				if (_isMale && itemBase.m_WearablePrefabM)
				{
					return itemBase.m_WearablePrefabM.GetComponent<Armor>();
				}
				return itemBase.m_WearablePrefab.GetComponent<Armor>();
			}
			else
			{
				return null;
			}
		}
	}

	/// <summary>
	/// Like GetArmor but with no hide flag or custom outfit: an empty foot slot falls back to the
	/// skinset boot.
	/// </summary>
	public GameObject GetBoot(bool _isMale)
	{
		ItemContainer itemContainer = this.m_PlayerInventory.Get(PlayerInventory.ContainerID.Foot);
		if (itemContainer.IsEmpty())
		{
			return this.GetSkinset().m_Boot;
		}
		FTK_itembase.ID bootId = itemContainer.GetOne();
		FTK_itembase itemBase = FTK_itembase.GetItemBase(bootId);
		if (itemBase.m_WearablePrefab)
		{
			if (_isMale && itemBase.m_WearablePrefabM)
			{
				return itemBase.m_WearablePrefabM;
			}
			return itemBase.m_WearablePrefab;
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Always instantiates a new object, which the caller then owns. It returns null when the
	/// equipped item has neither a wearable prefab nor a _prefab.
	/// </summary>
	public GameObject CreateHelmet()
	{
		ItemContainer itemContainer = null;
		itemContainer = this.m_PlayerInventory.Get(PlayerInventory.ContainerID.Head);
		GameObject result = null;
		if (itemContainer.IsEmpty() || this.m_HideHelmet)
		{
			if (this.m_CustomOutfit.m_HelmetID != FTK_customizeHelmet.ID.None)
			{
				Helmet helmet = (Helmet)UnityEngine.Object.Instantiate(FTK_customizeHelmetDB.Get(this.m_CustomOutfit.m_HelmetID).m_Helmet);
				result = helmet.gameObject;
			}
			else
			{
				Helmet helmet = (Helmet)UnityEngine.Object.Instantiate(this.GetSkinset().m_Helmet);
				result = helmet.gameObject;
			}
		}
		else
		{
			FTK_itembase.ID helmetId = itemContainer.GetOne();
			FTK_itembase itemBase = FTK_itembase.GetItemBase(helmetId);
			if (itemBase.m_WearablePrefab)
			{
				result = UnityEngine.Object.Instantiate<GameObject>(itemBase.m_WearablePrefab);
			}
			else if (itemBase._prefab)
			{
				result = FTKHub.Instance.CreateHelmet(helmetId);
			}
		}
		return result;
	}

	/// <summary>
	/// Instantiates the custom outfit backpack when one is chosen, otherwise the skinset backpack.
	/// </summary>
	public GameObject CreateBackpack()
	{
		GameObject result = null;
		if (this.m_CustomOutfit.m_BackpackID != FTK_customizeBackpack.ID.None)
		{
			result = UnityEngine.Object.Instantiate<GameObject>(FTK_customizeBackpackDB.Get(this.m_CustomOutfit.m_BackpackID).m_Backpack);
		}
		else
		{
			result = UnityEngine.Object.Instantiate<GameObject>(this.GetSkinset().m_Backpack);
		}
		return result;
	}

	/// <summary>
	/// Non-owners only advance their queued move RPCs. The owner spends one action point when
	/// asked, stores the encounter draw for OnMoveOneHexFinish2, counts the step and looks for
	/// hidden POIs.
	/// </summary>
	public void OnMoveOneHexFinish(string _drawEncounter, bool _decActionPoint)
	{
		AudioManager.Instance.ChangeRealm(this.m_HexLand.m_HexInfo.m_Realm);
		if (!base.IsOwner)
		{
			this.m_MoveRPCQueue.Next(this);
			return;
		}
		if (_decActionPoint && base.IsOwner)
		{
			this.UpdatePlayerAction(-1);
		}
		this.m_DrawEncounterTmp = _drawEncounter;
		this.m_CharacterStats.StatTrack(CharacterStats.StatTrackType.Movement, CharacterStats.StatTrackRemember.Total, 1);
		this.CheckFindPOI();
	}

	private void CheckFindPOI()
	{
		base.StartCoroutine(this.CheckFindPOI_CR());
	}

	public void StopWalk()
	{
		this.m_EndWalk = true;
	}

	/// <summary>
	/// A hidden POI in range ends the walk and, one frame later, coordinates a discovery message
	/// whose callback calls CheckFindPOI again. The search therefore repeats after each discovery,
	/// and OnMoveOneHexFinish2 runs only once a search finds nothing.
	/// </summary>
	public IEnumerator CheckFindPOI_CR()
	{
		MiniHexInfo hiddenPoi = FTKHex.Instance.GetHiddenPoiInRange(this.m_HexLand, this);
		if (hiddenPoi != null)
		{
			this.m_EndWalk = true;
			yield return null;
			object[] args = new object[]
			{
				PhotonNetwork.player.ID,
				hiddenPoi.m_HexLand.GetHexLandID(),
				null
			};
			MessageCoordinator.Instance.CoordinateMsg(new ContinueFSM(new Action(this.CheckFindPOI), ContinueFSM.WaitClients.Self), MessageCoordinator.MessageType.POIDiscover, args);
		}
		else
		{
			this.OnMoveOneHexFinish2();
		}
		yield break;
	}

	/// <summary>
	/// Arriving on a boat from land stops the walk only if party members can be loaded. The
	/// encounter coroutine is skipped while in the air, when the draw is "nothing" and no
	/// encounterable POI is here, or at such a boat stop.
	/// </summary>
	public void OnMoveOneHexFinish2()
	{
		string drawEncounter = this.m_DrawEncounterTmp;
		bool stopToLoadBoat = this.m_HexLand.HasPOI() && this.m_HexLand.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.Boat && this.m_LastHexLand != null && this.m_LastHexLand.IsLand();
		if (stopToLoadBoat)
		{
			MiniHexBoat miniHexBoat = (MiniHexBoat)this.m_HexLand.m_POI;
			List<FTKPlayerID> loadPartyPlayers = miniHexBoat.GetLoadPartyPlayers(this);
			if (loadPartyPlayers.Count > 0)
			{
				this.m_EndWalk = true;
			}
			else
			{
				stopToLoadBoat = false;
			}
		}
		if (!this.IsPlayerOnGround() || (drawEncounter == "nothing" && (!this.m_HexLand.HasPOI() || !this.m_HexLand.m_POI.IsEncounterable())) || stopToLoadBoat)
		{
			// When the walk has ended, all clients wait to be in place first; a dead character
			// ends the turn instead of ending the walk.
			if (this.m_EndWalk)
			{
				if (!this.m_WaitForRespawn)
				{
					base.StartCoroutine(this.WaitAllClientCowInPlace("Arrive_EndWalk"));
				}
				else
				{
					base.StartCoroutine(this.WaitAllClientCowInPlace("Arrive_EndTurn"));
				}
			}
			else
			{
				FTKUtil.SendEventSubFSM(FTKHub.Instance.m_Movement, "Arrive_NothingHappened");
				// At 0 action points, the end-turn tutorial shows when its flasher is due,
				// otherwise the focus-movement tutorial.
				if (this.m_CharacterStats.m_ActionPoints == 0)
				{
					if (FTKTutorial.Instance.WillShowFlasher(FTKTutorial.Type.EndTurn))
					{
						FTKTutorial.Instance.ShowTutorial(FTKTutorial.Type.EndTurn, false, true);
					}
					else
					{
						FTKTutorial.Instance.ShowTutorial(FTKTutorial.Type.FocusMovement, false, true);
					}
				}
			}
			return;
		}
		base.StartCoroutine(this.OnMoveOneHexFinishCoroutine(drawEncounter));
	}

	[PunRPC]
	public void ClientWalkFinishedRPC()
	{
		this.m_SyncWalkingCow--;
	}

	/// <summary>
	/// Polls once per frame until no client is still walking, then sends the event to the movement
	/// sub-FSM.
	/// </summary>
	private IEnumerator WaitAllClientCowInPlace(string _event)
	{
		while (this.m_SyncWalkingCow > 0)
		{
			yield return null;
		}
		FTKUtil.SendEventSubFSM(FTKHub.Instance.m_Movement, _event);
		yield break;
	}
}
