/*
 * Runs one character's overworld turn and life-cycle flow: respawning by resurrection type,
 * beginning and ending turns, finishing encounters, and scattering boat passengers onto a nearby
 * shore when a boat sinks. Several steps start as Photon RPCs and do their timed work in
 * coroutines, which report completion through the passed ContinueFSM; each path ends by calling
 * Continue on it, either directly or in a coroutine it starts. Shared state such as
 * m_WaitForRespawn, m_BoatBeforeEncounter, m_MovementMode and m_CurrentDummy decides which branch
 * runs. Turn start also publishes this character into PlayMaker globals before the turn FSM
 * receives its event.
 */
using FTKHelp;
using Google2u;
using GridEditor;
using HutongGames.PlayMaker;
using Newtonsoft.Json;
using Photon;
using StatsAchievements;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class CharacterOverworld : FTKNetworkNonMC
{
  /// <summary>
  /// Multi-many quests add the current destination of each sub-quest, looked up by ID in the global
  /// quest table, to the list; any other quest adds only its own current destination.
  /// </summary>
  private void AddQuestLocation(Quest _quest, List<Vector3> _list)
  {
    if (_quest.IsMultiMany())
    {
      foreach (int subQuestId in _quest.m_SubQuestIDs)
        this.AddPostionList(_list, GameLogic.Instance.m_QuestTable[subQuestId].GetCurrentDestinationLocation());
    }
    else
      this.AddPostionList(_list, _quest.GetCurrentDestinationLocation());
  }

  /// <summary>
  /// Yields one frame first, so the inventory opens or closes on the frame after the coroutine
  /// starts rather than at once.
  /// </summary>
  public IEnumerator InventoryToggleSequence(bool _toggle)
  {
    CharacterOverworld characterOverworld = this;
    yield return (object) null;
    if (_toggle)
      FTKUI.Instance.m_PlayerInventory.ShowCharacterInventory(characterOverworld, false);
    else
      FTKUI.Instance.m_PlayerInventory.CloseInventory();
  }

  /// <summary>
  /// Interrupts the focus slot animation and refunds spent focus only when some was spent, then
  /// redraws the HUD so it shows the restored value.
  /// </summary>
  public void FocusInterrupt(IFocusSlotCallBack _IFocus)
  {
    _IFocus.FocusSlotAnimateInterrupt();
    if (this.m_CharacterStats.SpentFocus > 0)
      this.m_CharacterStats.ResetSpentFocus(true);
    this.m_UIPlayMainHud.UpdateHud();
  }

  /// <summary>
  /// The character's XP times the difficulty's town-respawn loss factor, rounded. For example, 250
  /// XP at a 0.2 factor gives 50. The result goes to UpdateXP during a Town respawn.
  /// </summary>
  public int GetTownRespawnXpPenalty()
  {
    return FTKUtil.RoundToInt((float) this.m_CharacterStats.m_PlayerXP * GameFlow.Instance.GameDifficulty.m_TownRespawnXpLoss);
  }

  /// <summary>
  /// The mimic-whisper skill turns a mimic chest into a plain chest with the same lock state. Every
  /// other encounter type, and every type when the skill is absent, is returned unchanged.
  /// </summary>
  public MiniHexDungeon.EncounterType GetActualDungeonEncounter(
    MiniHexDungeon.EncounterType _encounterType)
  {
    if (_encounterType == MiniHexDungeon.EncounterType.UnlockedChestMimic)
    {
      if (this.m_CharacterStats.m_CharacterSkills.m_MimicWhisper)
        return MiniHexDungeon.EncounterType.UnlockedChest;
    }
    else if (_encounterType == MiniHexDungeon.EncounterType.LockedChestMimic && this.m_CharacterStats.m_CharacterSkills.m_MimicWhisper)
      return MiniHexDungeon.EncounterType.LockedChest;
    return _encounterType;
  }

  /// <summary>
  /// Runs the respawn as a coroutine because some resurrection types wait on time or animation
  /// before the FSM may continue.
  /// </summary>
  [PunRPC]
  public void RespawnRPC(HexLandID _respawnHex, CharacterOverworld.ResurrectionType _type, ContinueFSM _cfsm)
  {
    this.StartCoroutine(this.RespawnSequence(_respawnHex, _type, _cfsm));
  }

  private IEnumerator RespawnSequence(
    HexLandID _respawnHex,
    CharacterOverworld.ResurrectionType _type,
    ContinueFSM _cfsm)
  {
    CharacterOverworld characterOverworld = this;
    // Clears death state first: the respawn flag, abandoned rounds, poison and active curses.
    characterOverworld.m_WaitForRespawn = false;
    characterOverworld.m_CharacterStats.m_RoundsAbandoned = 0;
    characterOverworld.m_CharacterStats.SetPoison(-3, false, false);
    characterOverworld.m_CharacterStats.RemoveAllActiveCurses(false);
    HexLand hl = FTKHub.Instance.GetHexLand(_respawnHex);
    // In a dungeon with the overlay view open, the combat dummy may still be ragdolled, so it is
    // restored before any revive animation plays.
    if (characterOverworld.IsInDungeon() && OverlayCamera.Instance.gameObject.activeSelf)
    {
      if (characterOverworld.m_CurrentDummy.m_EventListener == null)
        characterOverworld.m_CurrentDummy.RemoveAllProficiencies();
      else if (characterOverworld.m_CurrentDummy.m_EventListener.m_AnimRoot != null && characterOverworld.m_CurrentDummy.m_EventListener.m_DoRagdoll)
      {
        // Physics bodies go back to kinematic so the animator can drive the skeleton again. Bodies
        // holding an FTKArrow are left alone.
        characterOverworld.m_CurrentDummy.m_EventListener.m_DoRagdoll = false;
        Rigidbody[] rigidbodies = characterOverworld.m_CurrentDummy.m_EventListener.m_AnimRoot.GetComponentsInChildren<Rigidbody>();
        foreach (Rigidbody rigidbody in rigidbodies)
        {
          if (!rigidbody.GetComponent<FTKArrow>())
            rigidbody.isKinematic = true;
        }
        if (characterOverworld.m_CurrentDummy.m_EventListener.m_Backpack != null)
        {
          characterOverworld.m_CurrentDummy.m_EventListener.m_Backpack.localPosition = characterOverworld.m_CurrentDummy.m_EventListener.m_BackpackPos;
          characterOverworld.m_CurrentDummy.m_EventListener.m_Backpack.localRotation = characterOverworld.m_CurrentDummy.m_EventListener.m_BackpackRot;
        }
        // Restores the backpack's saved pose, then re-enables the animator that the ragdoll
        // switched off.
        characterOverworld.m_CurrentDummy.RemoveAllProficiencies();
        characterOverworld.m_CurrentDummy.m_EventListener.m_Animator.enabled = true;
      }
    }
    // These two values decide how the sequence ends. If waitResurrectAnim is false, the FSM
    // continues at once. Otherwise WaitResurrectAnim watches waitAnimator.
    bool waitResurrectAnim = false;
    Animator waitAnimator = (Animator) null;
    switch (_type)
    {
      case CharacterOverworld.ResurrectionType.Normal:
        // Normal revive snaps to the respawn hex. It then plays the revive on the combat dummy
        // when the overworld camera is off, or on the overworld avatar when it is on.
        characterOverworld.SnapToRPC(hl.m_ParentIndex, hl.m_Index, false, true);
        GameLogic.Instance.AnimateDecLife(hl.transform);
        waitResurrectAnim = true;
        if (!OverworldCamera.Instance.m_Camera.enabled)
        {
          // If the dummy has no event listener, waitAnimator stays null, and WaitResurrectAnim
          // then continues the FSM without waiting.
          if (characterOverworld.m_CurrentDummy.m_EventListener)
          {
            characterOverworld.m_CurrentDummy.PlayAnimRPC(CharacterEventListener.CombatAnimTrigger.Revive);
            characterOverworld.m_CurrentDummy.SpawnHudTextRPC(FTKHub.Localized<TextMisc>("STR_HudRespawn"), string.Empty, HudTextManager.HudTextID.CombatCommentary, FTK_proficiencyTable.ID.None);
            waitAnimator = characterOverworld.m_CurrentDummy.m_EventListener.m_Animator;
          }
        }
        else
        {
          characterOverworld.SetOverworldAnimRPC("revive");
          characterOverworld.SpawnHudTextRPC(FTKHub.Localized<TextMisc>("STR_HudRespawn"), string.Empty);
          waitAnimator = characterOverworld.m_Avatar.m_Animator;
          characterOverworld.SetCameraTarget(true);
        }
        StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved(FTK_achievement.ID.ACH_REVIVE, true);
        break;
      case CharacterOverworld.ResurrectionType.Town:
        // A dying airship pilot takes the ship down with them only when every other passenger is
        // also awaiting respawn; otherwise airShip stays null and the ship keeps flying.
        MiniHexAirShip airShip = (MiniHexAirShip) null;
        List<CharacterOverworld> otherPassengers = new List<CharacterOverworld>();
        if (characterOverworld.IsInAirShip() && characterOverworld.IsInAir())
        {
          int livingOthers = 0;
          foreach (CharacterOverworld carryingPlayer in characterOverworld.m_HexLand.m_AirPOI.m_CarryingPlayers)
          {
            if (carryingPlayer != characterOverworld)
            {
              otherPassengers.Add(carryingPlayer);
              if (!carryingPlayer.m_WaitForRespawn)
                ++livingOthers;
            }
          }
          if (livingOthers == 0)
            airShip = (MiniHexAirShip) characterOverworld.m_HexLand.m_AirPOI;
        }
        characterOverworld.SnapToRPC(hl.m_ParentIndex, hl.m_Index, false, true);
        // The ship is placed and landed on an empty hex near the respawn hex, and the other
        // passengers, all of them awaiting respawn here, are snapped onto it.
        if (airShip)
        {
          HexLand nearEmpty = hl.GetNearEmpty();
          airShip.PlaceAt(nearEmpty.m_ParentIndex, nearEmpty.m_Index);
          if (!airShip.IsOnLand())
            airShip.ForceLand();
          foreach (CharacterOverworld passenger in otherPassengers)
            passenger.SnapToRPC(nearEmpty.m_ParentIndex, nearEmpty.m_Index, false, true);
        }
        GameLogic.Instance.AnimateDecLife(hl.transform);
        characterOverworld.SetOverworldAnimRPC("idle");
        characterOverworld.SpawnHudTextRPC(FTKHub.Localized<TextMisc>("STR_HudRespawn"), string.Empty);
        characterOverworld.SetCameraTarget(false);
        // Town respawn passes the town-respawn XP penalty to UpdateXP and clears the
        // entered-dungeon flag. waitResurrectAnim stays false, so the FSM continues without
        // waiting for an animation.
        characterOverworld.m_CharacterStats.UpdateXP(characterOverworld.GetTownRespawnXpPenalty(), false, false);
        if (characterOverworld.m_EnteredDungeon)
        {
          characterOverworld.SetEnteredDungeon(false);
          break;
        }
        break;
      case CharacterOverworld.ResurrectionType.Sanctum:
        // The sanctum is consumed on use: broken in the manager and removed from the character's
        // stats.
        GameLogic.Instance.m_SanctumManager.BreakSanctum(characterOverworld.m_CharacterStats.m_MySanctumID, true, false);
        characterOverworld.m_CharacterStats.RemoveSanctum();
        // In combat view the dummy resurrects in place and the character is not snapped to the
        // sanctum hex. In the overworld it waits 2.5 seconds and then snaps there.
        if (!OverworldCamera.Instance.m_Camera.enabled)
        {
          characterOverworld.m_CurrentDummy.SpawnHudTextRPC(FTKHub.Localized<TextMisc>("STR_HudRespawn"), string.Empty, HudTextManager.HudTextID.CombatCommentary, FTK_proficiencyTable.ID.None);
          characterOverworld.m_CurrentDummy.PlayAnimRPC(CharacterEventListener.CombatAnimTrigger.Resurrect);
          waitResurrectAnim = true;
          waitAnimator = characterOverworld.m_CurrentDummy.m_EventListener.m_Animator;
          break;
        }
        yield return (object) new WaitForSeconds(2.5f);
        characterOverworld.SnapToRPC(hl.m_ParentIndex, hl.m_Index, false, true);
        characterOverworld.SetCameraTarget(true);
        characterOverworld.SetOverworldAnimRPC("resurrect");
        waitResurrectAnim = true;
        waitAnimator = characterOverworld.m_Avatar.m_Animator;
        break;
      case CharacterOverworld.ResurrectionType.Combat:
        characterOverworld.SetOverworldAnimRPC("idle");
        GameLogic.Instance.AnimateDecLife(characterOverworld.m_CurrentDummy.m_EventListener.m_TargetChest);
        characterOverworld.m_CurrentDummy.SpawnHudTextRPC(FTKHub.Localized<TextMisc>("STR_HudRespawn"), string.Empty, HudTextManager.HudTextID.CombatCommentary, FTK_proficiencyTable.ID.None);
        // A disabled animator means the dummy is ragdolled, so the ragdoll is undone before the
        // animator is turned back on.
        bool isRagdolled = !characterOverworld.m_CurrentDummy.m_EventListener.m_Animator.enabled;
        if (isRagdolled)
          characterOverworld.m_CurrentDummy.m_EventListener.UndoRagDoll();
        characterOverworld.m_CurrentDummy.m_EventListener.m_Animator.enabled = true;
        characterOverworld.m_CurrentDummy.m_TimeToAttack = -0.0001f;
        // Marks the dummy as alive and in combat again so combat logic includes it.
        characterOverworld.m_CurrentDummy.m_CharacterOverworld.m_CharacterStats.m_IsInCombat = true;
        characterOverworld.m_CurrentDummy.PlayAnimRPC(CharacterEventListener.CombatAnimTrigger.Revive);
        characterOverworld.m_CurrentDummy.m_IsAlive = true;
        waitResurrectAnim = true;
        waitAnimator = characterOverworld.m_CurrentDummy.m_EventListener.m_Animator;
        // Only the master client records the dummy in the encounter's living-combatant set.
        if (EncounterSessionMC.Instance.IsMasterClient)
          EncounterSessionMC.Instance.m_AllCombtatantsAlive.Add(characterOverworld.m_CurrentDummy.FID);
        StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved(FTK_achievement.ID.ACH_REVIVE, true);
        break;
    }
    // Every resurrection type heals a difficulty fraction of max health, rounded, and grants
    // revive focus. For example, MaxHealth 40 with a 0.5 gain heals 20.
    characterOverworld.m_CharacterStats.GainSpecificHealth(FTKUtil.RoundToInt((float) characterOverworld.m_CharacterStats.MaxHealth * GameFlow.Instance.GameDifficulty.m_ReviveMaxHealthGain), true, false);
    characterOverworld.m_CharacterStats.UpdateFocusPoints(GameFlow.Instance.GameDifficulty.m_ReviveFocusGain, false);
    if (waitResurrectAnim)
      characterOverworld.StartCoroutine(characterOverworld.WaitResurrectAnim(_cfsm, waitAnimator, _type));
    else
      _cfsm.Continue(null);
  }

  /// <summary>
  /// Holds the FSM until the watched animator's base layer reaches a state named IDLE or Idle. A
  /// null or inactive animator continues at once.
  /// </summary>
  private IEnumerator WaitResurrectAnim(
    ContinueFSM _cfsm,
    Animator _anim,
    CharacterOverworld.ResurrectionType _type)
  {
    if (_anim != null && _anim.isActiveAndEnabled)
    {
      AnimatorStateInfo info = _anim.GetCurrentAnimatorStateInfo(0);
      CharacterOverworld.CombatReviveLerp combatReviveLerp = null;
      if (_type == CharacterOverworld.ResurrectionType.Combat)
        combatReviveLerp = new CharacterOverworld.CombatReviveLerp(this.m_CurrentDummy);
      float lerpTime = VisualParams.Instance.m_CombatReviveLerpTime;
      float startTime = Time.time;
      while (!info.IsName("IDLE") && !info.IsName("Idle"))
      {
        yield return (object) null;
        // Alpha is elapsed time over the configured lerp time, clamped to 0..1. For example, with
        // a lerp time of 0.5, 0.25 s elapsed gives 0.5, and 0.6 s gives 1.
        float alpha = Mathf.Clamp01((Time.time - startTime) / lerpTime);
        info = _anim.GetCurrentAnimatorStateInfo(0);
        if (combatReviveLerp != null)
          combatReviveLerp.Lerp(alpha);
      }
      // After a combat revive the blend is finished and the dummy is reset for combat before the
      // FSM continues.
      if (_type == CharacterOverworld.ResurrectionType.Combat)
      {
        if (combatReviveLerp != null)
          combatReviveLerp.Done();
        this.m_CurrentDummy.ResetForCombat();
      }
    }
    _cfsm.Continue(null);
  }

  /// <summary>
  /// Moves the character to the town hex and applies the penalty computed from the current use
  /// count. The count is then raised and capped at 5, so the first teleport uses count 0.
  /// </summary>
  [PunRPC]
  public void TownTeleport(HexLandID _hl)
  {
    this.SnapToRPC(_hl.m_BigIndex, _hl.m_SmallIndex, false, true);
    this.m_CharacterStats.AugmentAllCharacterStats(this.GetCurrentTownTeleportPenalty());
    this.m_TownTeleportUses = Mathf.Min(this.m_TownTeleportUses + 1, 5);
  }

  /// <summary>
  /// Raises the skill mod times 100 to the use count, divides by 100 and negates it. For example,
  /// with a mod of 0.1: 0 uses gives -0.01, 1 use gives -0.1, and 2 uses give -1.
  /// </summary>
  public float GetCurrentTownTeleportPenalty()
  {
    float penaltyPercent = Mathf.Pow(GameLogic.Instance.m_TownTeleportSkillMod * 100f, (float) this.m_TownTeleportUses);
    return -(penaltyPercent / 100f);
  }

  [PunRPC]
  public void BeginTurn(bool _isLoadGame)
  {
    // Commits pending lore and flags the turn as this character's before anything reads turn
    // state.
    LorePersistence.Instance.CommitPendingLores();
    this.m_CharacterStats.SetIsMyTurn(true);
    // Publishes this character under several PlayMaker global names, plus any registered
    // variables, so FSMs started this turn resolve to the active player.
    FTKUtil.SetFSMGlobalGameObject("goOverworld", this.gameObject);
    FTKUtil.SetFSMGlobalGameObject("Player", this.gameObject);
    FTKUtil.SetFSMGlobalGameObject("goPlayer", this.gameObject);
    FTKUtil.SetFSMGlobalObject("compCharacterOverworld", this);
    foreach (RegisterFSMVar registerFsmVar in this.m_FSMVarsGlobal)
      FTKUtil.SetFSMGlobalObject(registerFsmVar.m_VariableName, registerFsmVar.m_Object);
    // When the encounter diorama is kept, HUD interaction stays off. Otherwise it is enabled.
    if (!EncounterSessionMC.Instance.m_DoKeepDiorama)
    {
      this.m_UIPlayMainHud.SetInteraction(true, true);
      this.m_UIPlayMainHud.SetOtherInteraction(true, true);
      // In a dungeon, the turn UI shows on the HUD of the character who entered the dungeon if
      // that character is still alive; otherwise it shows on this character's own HUD.
      if (this.IsInDungeon() && GameFlow.Instance.m_DungeonEnterCow && !GameFlow.Instance.m_DungeonEnterCow.m_WaitForRespawn)
        GameFlow.Instance.m_DungeonEnterCow.m_UIPlayMainHud.SetTurnUi(true);
      else
        this.m_UIPlayMainHud.SetTurnUi(true);
    }
    else
    {
      this.m_UIPlayMainHud.SetInteraction(false, false);
      this.m_UIPlayMainHud.SetOtherInteraction(false, false);
    }
    this.m_UIPlayMainHud.UpdateHud();
    this.StartCoroutine(this.BeginTurnTransition(_isLoadGame));
    uiGameTrackerHUD.Instance.SetCurrentPlayerLocationDisplay(this);
    // Story quest goals are refreshed only while a current quest exists.
    if (GameEventManager.Instance.m_CurrentQuest == null)
      return;
    uiGameTrackerHUD.Instance.SetStoryQuestGoals(GameDefinition.Instance.GetGameStage(), -1);
  }

  private IEnumerator BeginTurnTransition(bool _isLoadGame)
  {
    CharacterOverworld characterOverworld = this;
    // With the diorama kept, its objects are cleaned up and no camera wait happens. Otherwise the
    // coroutine waits for the overworld camera and, unless spectator follow is broken, pans to
    // this character.
    if (EncounterSessionMC.Instance.m_DoKeepDiorama)
    {
      FTKHub.Instance.CleanupDioramaObjects(false);
    }
    else
    {
      while (!FTKHub.Instance.m_OverworldCamera.enabled)
        yield return (object) null;
      bool followCurrentPlayer = true;
      if (GameFlow.Instance.m_SpectatorMode)
        followCurrentPlayer &= !GameFlow.Instance.m_SpectatorFollowBroken;
      if (followCurrentPlayer)
      {
        // After a 0.75 s pause, targets the camera on this character and waits until the camera is
        // within 0.1 of its target.
        yield return (object) new WaitForSeconds(0.75f);
        characterOverworld.SetCameraTarget(true);
        FollowHelper fh = (FollowHelper) null;
        if (characterOverworld.m_HexLand.GetPOI())
          fh = characterOverworld.m_HexLand.GetPOI().m_FollowHelper;
        else
          fh = characterOverworld.m_FollowHelper;
        CheckCameraToTargetDist checkDist = new CheckCameraToTargetDist(0.1f);
        while (!checkDist.CloseEnough())
          yield return (object) null;
      }
      else
        yield return (object) null;
    }
    // Only the owning client drives the turn FSM. Other clients just show the action point label.
    if (characterOverworld.m_PhotonView.isMine)
    {
      if (_isLoadGame)
      {
        // Loading marks the movement roll as already made. Resuming an autosave outside a dungeon
        // clears it again so the player rolls.
        FTKUI.Instance.m_MovementSlots.m_HasSlotRolled = true;
        if (characterOverworld.m_EnteredDungeon)
        {
          // A dungeon found cleared on turn start is set clear locally and on every other client,
          // then the FSM takes the LoadGame path. This applies on both the load and the non-load
          // branch.
          if (GameFlow.Instance.m_DungeonEntered.IsDungeonCleared())
          {
            GameFlow.Instance.m_DungeonEntered.SetClear();
            GameFlow.Instance.m_DungeonEntered.RPCAllButSelf("SetClear", null);
            characterOverworld.m_TurnEngage.SendEvent("LoadGame");
          }
          else
            characterOverworld.m_TurnEngage.SendEvent("LoadGameInDungeon");
        }
        else if (uiStartGame.Instance.m_IsResumingAutoSave)
        {
          FTKUI.Instance.m_MovementSlots.m_HasSlotRolled = false;
          characterOverworld.m_TurnEngage.SendEvent("LoadGame");
        }
        else
          characterOverworld.m_TurnEngage.SendEvent("LoadManualSaved");
      }
      else
      {
        FTKUI.Instance.m_MovementSlots.m_HasSlotRolled = false;
        if (characterOverworld.m_EnteredDungeon)
        {
          if (GameFlow.Instance.m_DungeonEntered.IsDungeonCleared())
          {
            GameFlow.Instance.m_DungeonEntered.SetClear();
            GameFlow.Instance.m_DungeonEntered.RPCAllButSelf("SetClear", null);
            characterOverworld.m_TurnEngage.SendEvent("LoadGame");
          }
          else
            characterOverworld.m_TurnEngage.SendEvent("Activate");
        }
        else
          characterOverworld.m_TurnEngage.SendEvent("Activate");
      }
    }
    else
    {
      // On other clients the roll flag simply mirrors whether this is a game load.
      FTKUI.Instance.m_MovementSlots.m_HasSlotRolled = false;
      if (_isLoadGame)
        FTKUI.Instance.m_MovementSlots.m_HasSlotRolled = true;
      uiActionPointLabel.Instance.Show(characterOverworld);
    }
  }

  /// <summary>
  /// Returns the dummy only when both the dummy and its event listener exist, using Unity's object
  /// checks.
  /// </summary>
  public CharacterDummy GetCurrentDummy()
  {
    return this.m_CurrentDummy && this.m_CurrentDummy.m_EventListener ? this.m_CurrentDummy : (CharacterDummy) null;
  }

  /// <summary>
  /// Returns the dummy only while the stats say the character is in combat.
  /// </summary>
  public CharacterDummy GetCombatDummy()
  {
    return this.m_CharacterStats.m_IsInCombat ? this.m_CurrentDummy : (CharacterDummy) null;
  }

  public void SetIsCombatTurn(bool _toggle)
  {
    this.m_CharacterStats.m_IsCombatTurn = _toggle;
  }

  [PunRPC]
  public void SetInCombat(bool _toggle)
  {
    this.m_CharacterStats.m_IsInCombat = _toggle;
  }

  [PunRPC]
  public void EndTurn()
  {
    // Clears the turn flag and deactivates the turn FSM, then disables all HUD interaction and
    // closes every menu, inventory and hex hover panel.
    this.m_CharacterStats.m_IsMyTurn = false;
    this.m_TurnEngage.SendEvent("Deactivate");
    this.m_UIPlayMainHud.SetInteraction(false, false);
    this.m_UIPlayMainHud.SetOtherInteraction(false, false);
    this.m_UIPlayMainHud.SetTurnUi(false);
    this.m_UIPlayMainHud.UpdateHud();
    uiLocationMenuDisplay.Instance.StartShutdown(null);
    FTKUI.Instance.m_PlayerMiniInventory.CloseMiniInventory();
    FTKUI.Instance.m_PlayerInventory.CloseInventory();
    FTKUI.Instance.m_HexStatusOverworld.MouseOff();
  }

  public void ScaleDownPlayer(bool _en)
  {
    // Broadcast to every client including this one.
    this.RPCAllSelf("ScaleDownPlayerRPC", (object) _en);
  }

  [PunRPC]
  public void ScaleDownPlayerRPC(bool _en)
  {
    // Enabling hides the player. Disabling resets the navigator scale to one and shows the player
    // again.
    if (_en)
    {
      this.SetVisible(false);
    }
    else
    {
      this.m_Navigator.transform.localScale = Vector3.one;
      this.SetVisible(true);
    }
  }

  [PunRPC]
  public void EncounterFinish(
    bool _leaveMiniEncounter,
    bool _isDungeon,
    bool _moveToFleeHex,
    ContinueFSM _cfsm)
  {
    // Leaving a mini encounter without having been on a boat needs no finishing animation, so the
    // FSM continues at once.
    if (_leaveMiniEncounter && !this.m_BoatBeforeEncounter.m_WasOnBoat)
    {
      _cfsm.Continue(null);
    }
    else
    {
      // Picks the finishing animation. None makes the coroutine continue the FSM directly.
      CharacterOverworld.EncounterFinishAnim finishAnim = CharacterOverworld.EncounterFinishAnim.None;
      if (_moveToFleeHex)
      {
        // A flee moves the character onto a random flee hex and plays no finishing animation.
        HexLand randomFleeHex = this.m_HexLand.GetRandomFleeHex();
        this.ArrivedOnHexLand(randomFleeHex);
      }
      else if (this.m_BoatBeforeEncounter.m_WasOnBoat)
      {
        // Attacking from a sea hex hides the player during the finish.
        if (this.m_MovementMode == CharacterOverworld.MovementMode.Attack && this.m_HexLand.m_Type == HexLand.Type.Sea)
          this.ScaleDownPlayer(true);
        MiniHexInfo poi = this.m_HexLand.GetPOI();
        // Mini encounters that never get destroyed, or aren't destroyed on leave, keep the player
        // in place and end the encounter here.
        if (poi is MiniEncounter miniEncounter && (miniEncounter.GetDBEntry().m_NeverDestroy || !miniEncounter.GetDBEntry().m_DestroyOnLeave))
        {
          if (_cfsm != null)
          {
            _cfsm.Continue(null);
            return;
          }
          return;
        }
        MiniHexBoat boat = (MiniHexBoat) this.m_BoatBeforeEncounter.m_WasBoatHex.GetHexLand().m_POI;
        // A boat with no health left always scatters its passengers.
        if ((double) boat.m_Health <= 0.0)
        {
          finishAnim = CharacterOverworld.EncounterFinishAnim.Scatter;
        }
        else if (this.m_WaitForRespawn)
        {
          // A dead character on water scatters everyone only if all players in the boat's hex are
          // awaiting respawn; otherwise it finishes the move. A dead character on land just
          // continues.
          if (this.m_HexLand.IsWater())
          {
            bool allDead = true;
            foreach (CharacterOverworld boatPlayer in boat.m_HexLand.m_PlayersInHex)
            {
              if (!boatPlayer.m_WaitForRespawn)
              {
                allDead = false;
                break;
              }
            }
            finishAnim = allDead ? CharacterOverworld.EncounterFinishAnim.Scatter : CharacterOverworld.EncounterFinishAnim.FinishMovement;
          }
          else
          {
            if (_cfsm != null)
            {
              _cfsm.Continue(null);
              return;
            }
            return;
          }
        }
        else if (this.m_MovementMode == CharacterOverworld.MovementMode.Attack)
        {
          finishAnim = CharacterOverworld.EncounterFinishAnim.FinishMovement;
        }
        else
        {
          if (_cfsm != null)
            _cfsm.Continue(null);
          return;
        }
      }
      else if (this.m_WaitForRespawn)
        finishAnim = CharacterOverworld.EncounterFinishAnim.SnapDeath;
      else if (this.m_MovementMode == CharacterOverworld.MovementMode.Attack)
        finishAnim = CharacterOverworld.EncounterFinishAnim.FinishMovement;
      this.StartCoroutine(this.WaitEncounterFinishSeqComplete(_isDungeon, finishAnim, _cfsm));
    }
  }

  private IEnumerator WaitEncounterFinishSeqComplete(
    bool _isDungeon,
    CharacterOverworld.EncounterFinishAnim _anim,
    ContinueFSM _cfsm)
  {
    CharacterOverworld characterOverworld = this;
    // Clears the camera's target shift before any finish animation runs.
    OverworldCamera.Instance.m_RtsCamera.m_TargetShift = 0.0f;
    if (_anim == CharacterOverworld.EncounterFinishAnim.SnapDeath)
      characterOverworld.SnapTo(characterOverworld.m_HexLand, true, false);
    // Waits for the overworld camera unless the diorama is kept, then for any tutorial flasher to
    // clear, so the finish plays in view.
    if (!EncounterSessionMC.Instance.m_DoKeepDiorama)
    {
      while (!FTKHub.Instance.m_OverworldCamera.enabled)
        yield return (object) null;
    }
    while (FTKTutorial.Instance.m_CurrentFlasher != null)
      yield return (object) null;
    if (_anim == CharacterOverworld.EncounterFinishAnim.Scatter)
    {
      characterOverworld.ScatterPlayer(_cfsm);
    }
    else if (_anim == CharacterOverworld.EncounterFinishAnim.FinishMovement)
    {
      characterOverworld.AttackMoveToFinish(characterOverworld.m_BoatBeforeEncounter.m_WasOnBoat, characterOverworld.m_BoatBeforeEncounter.m_WasBoatHex, characterOverworld.m_BoatBeforeEncounter.m_StartLook, _cfsm);
    }
    else
    {
      // None and SnapDeath just continue the FSM and clear the received-item flag.
      _cfsm.Continue(null);
      if (characterOverworld.m_RecievedItemThisTurn)
        characterOverworld.m_RecievedItemThisTurn = false;
    }
  }

  private void ScatterPlayer(ContinueFSM _cfsm)
  {
    // The boat is taken from the hex it stood on before the encounter, not the current hex, and is
    // broken on every client.
    MiniHexBoat boat = (MiniHexBoat) this.m_BoatBeforeEncounter.m_WasBoatHex.GetHexLand().m_POI;
    boat.RPCAllSelf("BreakShip", null);
    this.StartCoroutine(this.ScatterPlayerCoroutine(boat, _cfsm));
  }

  public void BreakShip()
  {
    // Same scatter, starting from the boat on the current hex, with a ContinueFSM that waits only
    // for this client.
    MiniHexBoat boat = (MiniHexBoat) this.m_HexLand.m_POI;
    boat.RPCAllSelf("BreakShip", null);
    this.StartCoroutine(this.ScatterPlayerCoroutine(boat, new ContinueFSM(ContinueFSM.WaitClients.Self)));
  }

  private IEnumerator ScatterPlayerCoroutine(MiniHexBoat _boat, ContinueFSM _cfsm)
  {
    CharacterOverworld characterOverworld = this;
    // Scattering waits until the boat has sunk.
    while (!_boat.m_Sunk)
      yield return (object) null;
    // This character comes first, then each other player in the boat's hex, with no duplicates.
    List<CharacterOverworld> players = new List<CharacterOverworld>();
    players.Add(characterOverworld);
    foreach (CharacterOverworld boatPlayer in _boat.m_HexLand.m_PlayersInHex)
    {
      if (!players.Contains(boatPlayer))
        players.Add(boatPlayer);
    }
    List<HexLand> shoreline = CharacterOverworld.GetPossibleShoreLine(characterOverworld.m_HexLand);
    if (shoreline.Count > 0)
    {
      bool landed = false;
      // Tries random shoreline hexes, removing each one tried, until one has no POI, can be
      // travelled and holds no players. All passengers are then snapped onto that one hex. If none
      // qualifies, nobody moves.
      do
      {
        int index = UnityEngine.Random.Range(0, shoreline.Count);
        HexLand landing = shoreline[index];
        shoreline.RemoveAt(index);
        if (landing.GetPOI() == null && landing.CanTravel() && landing.m_PlayersInHex.Count == 0)
        {
          foreach (CharacterOverworld player in players)
          {
            // Only players owned by this client have their action reset; every player is snapped
            // locally.
            if (player.m_PhotonView.isMine)
              player.ResetPlayerAction();
            player.SnapTo(landing, false, true);
          }
          landed = true;
        }
      }
      while (!landed && shoreline.Count > 0);
    }
    // After landing, or failing to land, the sunk boat is detached on every client before the FSM
    // continues.
    _boat.RPCAllSelf("DetachPOI", (object) true);
    characterOverworld.SetCameraTarget(true);
    _cfsm.Continue(null);
  }

  /// <summary>
  /// Finds shore hexes around _src by sphere-casting against them, returning them nearest first.
  /// The shore hex list must not be empty, since element 0 is read.
  /// </summary>
  public static List<HexLand> GetPossibleShoreLine(HexLand _src)
  {
    List<HexLand> allShoreHex = GameLogic.Instance.m_AllShoreHexes;
    // The layer of the first shore hex is saved and later written back to every shore hex.
    int originalLayer = allShoreHex[0].gameObject.layer;
    int shoreLayer = LayerMask.NameToLayer("shore");
    foreach (HexLand hexLand in allShoreHex)
    {
      // For the casts only, shore hexes are moved to the shore layer with colliders enabled. Both
      // changes are undone before returning.
      hexLand.gameObject.layer = shoreLayer;
      hexLand.GetComponent<SphereCollider>().enabled = true;
    }
    Ray ray = new Ray(_src.transform.position, Vector3.forward);
    // 32 casts, each rotated 11.25 degrees about Y, radius 0.8 and range 200. Only the nearest hit
    // per direction is kept, and directions with no hit are skipped.
    int rayCount = 32;
    float angle = 360f / (float) rayCount;
    List<RaycastHit?> closestHits = new List<RaycastHit?>();
    for (int index = 0; index < rayCount; ++index)
    {
      ray.direction = Quaternion.Euler(0.0f, angle * (float) index, 0.0f) * Vector3.forward;
      RaycastHit[] hits = Physics.SphereCastAll(ray, 0.8f, 200f, 1 << shoreLayer);
      float closestDist = float.MaxValue;
      RaycastHit? closestHit = new RaycastHit?();
      if (hits.Length > 0)
      {
        foreach (RaycastHit hit in hits)
        {
          if ((double) hit.distance < (double) closestDist)
          {
            closestDist = hit.distance;
            closestHit = new RaycastHit?(hit);
          }
        }
      }
      if (closestHit.HasValue)
        closestHits.Add(closestHit);
    }
    foreach (HexLand hexLand in allShoreHex)
    {
      hexLand.gameObject.layer = originalLayer;
      hexLand.GetComponent<SphereCollider>().enabled = false;
    }
    List<HexLand> shoreHexes = new List<HexLand>(closestHits.Count);
    // Sorted by hit distance. A hex that is nearest in several directions appears once per
    // direction.
    closestHits.Sort((Comparison<RaycastHit?>) ((x, y) => x.Value.distance.CompareTo(y.Value.distance)));
    foreach (RaycastHit? closestHit in closestHits)
      shoreHexes.Add(closestHit.Value.collider.GetComponent<HexLand>());
    return shoreHexes;
  }

  /// <summary>
  /// Collects _hexRequired free shore hexes around _startIndex: forward from the start index, then
  /// backward from the one before it. Returns null if too few exist.
  /// </summary>
  private static List<HexLand> GetEmptyHexFromShoreline(
    List<HexLand> _shoreLine,
    int _startIndex,
    int _hexRequired)
  {
    List<HexLand>[] sideHexes = new List<HexLand>[2]
    {
      new List<HexLand>(),
      new List<HexLand>()
    };
    int[] steps = new int[2]{ 1, -1 };
    int[] startSteps = new int[2]{ 0, 1 };
    for (int side = 0; side < steps.Length; ++side)
    {
      // Side 0 starts at offset 0 and steps +1. Side 1 starts at offset -1 and steps -1, so the
      // start hex is never counted twice.
      int offset = startSteps[side] * steps[side];
      bool enoughFound = false;
      while (offset + _startIndex >= 0 && offset + _startIndex < _shoreLine.Count)
      {
        HexLand shoreHex = _shoreLine[_startIndex + offset];
        if (shoreHex.CanTravel() && shoreHex.GetPOI() == null && shoreHex.m_PlayersInHex.Count == 0)
        {
          sideHexes[side].Add(shoreHex);
          // Stops scanning as soon as both sides together hold enough. If the forward side
          // suffices, the backward side is never scanned.
          if (sideHexes[0].Count + sideHexes[1].Count >= _hexRequired)
          {
            enoughFound = true;
            break;
          }
        }
        offset += steps[side];
      }
      if (enoughFound)
        break;
    }
    if (sideHexes[0].Count + sideHexes[1].Count >= _hexRequired)
    {
      List<HexLand> emptyHexes = new List<HexLand>();
      // Forward hexes are taken first, then backward ones. For example, needing 3 with 2 forward
      // and 1 backward gives [f0, f1, b0]. A requirement of 0 returns an empty list.
      for (int side = 0; side < steps.Length; ++side)
      {
        for (; _hexRequired > 0 && sideHexes[side].Count > 0; --_hexRequired)
        {
          emptyHexes.Add(sideHexes[side][0]);
          sideHexes[side].RemoveAt(0);
        }
      }
      return emptyHexes;
    }
    return (List<HexLand>) null;
  }

  /// <summary>
  /// Broadcast to every client including this one.
  /// </summary>
  public void PlayCharacterAbilityEvent(string _hud = "", string _audioevent = "")
  {
    this.RPCAllSelf("PlayCharacterAbilityEventRPC", (object) _hud, (object) _audioevent);
  }

  [PunRPC]
  public void PlayCharacterAbilityEventRPC(string _hud, string _audioevent)
  {
    // Empty or null strings skip the HUD text or the sound. The focus effect and the item-use
    // animation always play.
    if (!string.IsNullOrEmpty(_hud))
      this.SpawnHudTextRPC(_hud, string.Empty);
    if (!string.IsNullOrEmpty(_audioevent))
      AudioManager.Instance.AudioEvent(_audioevent, (GameObject) null);
    this.m_OverworldDummyFX.FocusFXOn();
    this.SetOverworldAnimRPC("itemUse");
  }

  /// <summary>
  /// Sends the item use, with its animation flag, to every client including this one.
  /// </summary>
  public void CharacterUseItem(FTK_itembase.ID _item, bool _animFx)
  {
    this.RPCAllSelf("CharacterUseItemRPC", (object) _item, (object) _animFx);
  }
}
