/*
 * Drives the slot-roll panel and turns a finished roll's outcome into game effects. SetPreSlotRoll
 * shows the panel with the rolled number of slots and marks the ones backed by spent focus.
 * ResetSlots blanks every slot and hides the panel again. The Did* checks make random calls on
 * whether an ally encourages the attacker or an ally of the victim distracts them. The three
 * Apply* methods take a uiSlotLegend.SlotOutput and carry out its m_Meaning in the quick,
 * overworld-event or dungeon context; each one clears the character's spent focus afterwards,
 * although only the owning client changes that character's own state.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;
using GridEditor;
using UnityEngine.UI;

/// <summary>
/// Shared base for slot panels; it sits on FTKNetworkNonMC, and its sync and RPC helpers are used
/// on other networked objects below.
/// </summary>
public class SlotSystemBase : FTKNetworkNonMC
{
    /// <summary>
    /// Kinds of roll a slot system can serve; none is the enum's zero value.
    /// </summary>
    public enum SlotType
    {
        none,
        action,
        flee,
        shieldtaunt,
        attack,
        doorbash,
        trapproceed,
        trapdisarm,
        dungeonminiencounter
    }

    /// <summary>
    /// Root object of the slot row. ResetSlots hides it and SetPreSlotRoll shows it, and its
    /// RectTransform is what gets re-laid out.
    /// </summary>
    public GameObject m_SlotParent;
    /// <summary>
    /// Sprite that ResetSlots puts back into every slot's result image.
    /// </summary>
    public Sprite m_SlotBlank;
    public AkEventID m_SlotSuccessSoundID;
    public AkEventID m_SlotFailSoundID;
    /// <summary>
    /// Unity neither saves nor restores this flag, so it always starts false on a new instance.
    /// </summary>
    [NonSerialized]
    public bool m_Skip;
    /// <summary>
    /// Fixed pool of slot views. Its length caps how many slots can show; SetPreSlotRoll hides
    /// every index at or above the requested amount.
    /// </summary>
    public SlotProperty[] m_Slots = new SlotProperty[9];

    public static string RoyalDrollSlotValue= "scourgeCslot";

    /// <summary>
    /// Returns the panel to its idle state: every slot gets the blank sprite, the row is hidden,
    /// and the slot legend is closed if it was open. The legend check avoids disengaging a legend
    /// that is already off.
    /// </summary>
    public virtual void ResetSlots()
    {
        foreach (SlotProperty property in m_Slots)
        {
            property.m_result.sprite = m_SlotBlank;
        }

        m_SlotParent.SetActive(false);
        if (uiSlotLegend.Instance.m_LegendOn)
            uiSlotLegend.Instance.DisengageSlotLegend();

    }

    /// <summary>
    /// Per-slot hook that receives the success count so far and the focus spent. The base does
    /// nothing, so an override is optional.
    /// </summary>
    public virtual void OnEachSlotRolledEvent(int _currentSuccess, int _spentFocus)
    {

    }

    /// <summary>
    /// Shows the row with _amount visible slots, all given the same _goodSlot. Only the first
    /// _spentFocus slots get focus FX, and none do in a dead-slot preview. Only slot 0 can play a
    /// sound, and only when focus was spent and _allowSound is true. Example: _amount 5,
    /// _spentFocus 2 gives FX on slots 0 and 1, sound on slot 0, plain slots 2 to 4, and slots 5 to
    /// 8 hidden.
    /// </summary>
    public virtual void SetPreSlotRoll(int _amount, int _spentFocus, string _goodSlot, bool _deadSlotPreview = false, bool _allowSound = true)
    {
        m_SlotParent.SetActive(true);
        for (int i = 0; i < m_Slots.Length; i++)
        {
            string slot = _goodSlot;

            // FX marks the slots paid for with focus, which fill from the left. A dead-slot
            // preview suppresses them.
            bool fx = i < _spentFocus && !_deadSlotPreview;
            // Limiting the sound to index 0 plays one sound for the whole focused group instead of
            // one per slot.
            bool playSoundOnce = i == 0 && _spentFocus > 0;
            if(!_allowSound)
            {
                playSoundOnce = false;
            }

            if (i < _amount)
                m_Slots[i].Show(this, slot, false, true, _deadSlotPreview, fx, false, playSoundOnce);
            else
                m_Slots[i].gameObject.SetActive(false);
        }

        // Forces the layout group to place the newly shown and hidden slots in this frame, so the
        // row never draws for a frame with its old spacing.
        LayoutRebuilder.ForceRebuildLayoutImmediate(m_SlotParent.GetComponent<RectTransform>());
    }

    /// <summary>
    /// Rolls the encourage check for an attacker. Allies come from the attacker's own side: enemy
    /// members for an EnemyDummy, player members otherwise. Each ally that CanEncourage gets its
    /// own 35% chance, in list order. The first success plays that ally's encourage animation, text
    /// and sound, then returns true. With no eligible ally, or no success, it returns false.
    /// </summary>
    public bool DidAttackerGetEncouragedSlot(CharacterDummy _attacker)
    {
        List<CharacterDummy> combatCharacters = new List<CharacterDummy>();
        if (_attacker is EnemyDummy)
        {
            combatCharacters = EncounterSession.Instance.GetOtherCombatEnemyMembers((EnemyDummy)_attacker);
        }
        else
        {
            combatCharacters = EncounterSession.Instance.GetOtherCombatPlayerMembers(_attacker);
        }

        foreach (CharacterDummy dummy in combatCharacters) //-iterate over combat characters. This avoids enemies encouraging players isnt in encounter dungeon
        {
            if (dummy.CanEncourage() && UnityEngine.Random.value < 0.35f)
            {
                dummy.PlayCharacterAbilityEvent(CharacterEventListener.CombatAnimTrigger.ItemUse, false, FTKHub.Localized<Google2u.TextMisc>("STR_HudEncourage"), "Play_com_abi_encourage");               
                return true;
            }
        }
        return false;

    }

    /// <summary>
    /// Pure pass-through to HauntManager with the argument true. It adds no chance roll of its own.
    /// </summary>
    public bool DidRoyalDrollTakeSlot()
    {
        return HauntManager.IsRoyalDrollActive(true);
        
    }

    /// <summary>
    /// Rolls the distract check. Distraction comes from the victim's allies and is aimed at the
    /// attacker. An enemy attacker flagged m_ImmuneDistract is never distracted. A non-enemy
    /// attacker that spent any focus is also exempt.
    /// </summary>
    public bool DidAttackerGetDistractedSlot(CharacterDummy _attacker, CharacterDummy _victim, int _slotTotal)
    {

        if (_attacker is EnemyDummy)
        {
            EnemyDummy attackerEnemy = (EnemyDummy)_attacker;
            if (attackerEnemy.m_EnemyCombat.m_ImmuneDistract)
            {
                return false;
            }
        }
        else if (_attacker.m_CharacterOverworld.m_CharacterStats.SpentFocus > 0) //- Overworld characters cant be immune to distract,if they invested a focus
        {
            return false;
        }

        // Candidates come from the victim's side, not the attacker's, unlike the encourage check.
        List<CharacterDummy> combatCharacters = new List<CharacterDummy>();
        if (_victim is EnemyDummy)
        {
            combatCharacters = EncounterSession.Instance.GetOtherCombatEnemyMembers((EnemyDummy)_victim);
        }
        else
        {
            combatCharacters = EncounterSession.Instance.GetOtherCombatPlayerMembers(_victim);
        }

        FTKUtil.Shuffle(combatCharacters); //-shuffle characters so if theres multiple distractors, the check order is random
        // The chance per distractor shrinks by a factor of 0.8 for each slot in the roll. With
        // _slotTotal 0 it is 0.15. With 3 it is 0.15 × 0.512 ≈ 0.077, and with 10 it is about
        // 0.016.
        float slotMultiplier = 0.15f * Mathf.Pow(0.8f, _slotTotal);

        foreach (CharacterDummy dummy in combatCharacters) //-iterate over combat characters. This avoids enemies encouraging  players isnt in encounter dungeon
        {
            // Each eligible distractor gets its own independent roll. The shuffle above decides
            // who is tried first, so a success stops the loop and only that character plays the
            // distraction event.
            if (dummy.CanDistract() && UnityEngine.Random.value < slotMultiplier)
            {
                dummy.PlayCharacterAbilityEvent(CharacterEventListener.CombatAnimTrigger.ItemUse, false, FTKHub.Localized<Google2u.TextMisc>("STR_HudDistract"), "Play_com_abi_distraction");
                return true;
            }
        }

        return false;
    }

    //-------------------------------------
    public void ApplyQuickSlotOutputMeaning(CharacterOverworld _cow, uiSlotLegend.SlotOutput _output)
    {
        bool hasHudText = true;
        if (_cow.IsOwner)
        {
            _cow.m_CharacterStats.ResetSpentFocus(false);

            switch (_output.m_Meaning)
            {
                case FTK_slotOutputMeaning.ID.ChaosUp:
                    {
                        // Full chaos queues one chaos event per point, numbered 1, 2, 3 and so on
                        // by counter. Otherwise each point sends a SetChaos RPC of the m_Chaos
                        // read at that moment plus one.
                        int counter = 1;
                        for (int i = 0; i < _output.m_Value; i++)
                        {
                            if (GameFlow.Instance.FullChaos)
                            {
                                GameLogic.Instance.QueueEvent(GameLogic.EventType.Chaos, counter++);
                            }
                            else
                            {
                                GameFlow.Instance.RPCAllSelf("SetChaos", GameFlow.Instance.m_Chaos + 1);
                            }
                        }
                    }
                    break;
                case FTK_slotOutputMeaning.ID.ChaosDown:
                    {
                        int value = _output.m_Value;
                        // Abs makes the reduction work whether the data stores the amount as
                        // positive or negative.
                        GameFlow.Instance.RPCAllSelf("ReduceChaos", Mathf.Abs(value));
                    }
                    break;
                case FTK_slotOutputMeaning.ID.ResetChaos:
                    GameFlow.Instance.RPCAllSelf("SetChaos", 0);
                    break;
                case FTK_slotOutputMeaning.ID.MaxChaos:
                    {
                        // Raises chaos only up to MaxChaosCounter. Example: a max of 10 with chaos
                        // at 7 gives an increase of 3 and a SetChaos(10) call. At or above the
                        // max, nothing is sent.
                        int increase = GameFlow.Instance.MaxChaosCounter - GameFlow.Instance.m_Chaos;
                        if (increase > 0)
                            GameFlow.Instance.RPCAllSelf("SetChaos", GameFlow.Instance.m_Chaos + increase);
                    }
                    break;

                case FTK_slotOutputMeaning.ID.LifePoolUp:
                case FTK_slotOutputMeaning.ID.LifePoolDown:
                    {
                        // Both directions share one addition, so the sign of m_Value decides
                        // whether the pool grows or shrinks.
                        int newPool = GameFlow.Instance.m_LifePool + _output.m_Value;
                        GameFlow.Instance.RPCAllSelf("SetLifePool", newPool);
                    }
                    break;

                case FTK_slotOutputMeaning.ID.Unlucky:
                    _cow.m_CharacterStats.SetNewCurse(CharacterStats.CurseType.Unlucky);
                    break;
                case FTK_slotOutputMeaning.ID.Feeble:
                    _cow.m_CharacterStats.SetNewCurse(CharacterStats.CurseType.Feeble);
                    break;
                case FTK_slotOutputMeaning.ID.Blind:
                    _cow.m_CharacterStats.SetNewCurse(CharacterStats.CurseType.Blind);
                    break;
                case FTK_slotOutputMeaning.ID.Foolish:
                    _cow.m_CharacterStats.SetNewCurse(CharacterStats.CurseType.Foolish);
                    break;
                case FTK_slotOutputMeaning.ID.Clumsy:
                    _cow.m_CharacterStats.SetNewCurse(CharacterStats.CurseType.Clumsy);
                    break;
                case FTK_slotOutputMeaning.ID.Unwell:
                    _cow.m_CharacterStats.SetNewCurse(CharacterStats.CurseType.Unwell);
                    break;
                case FTK_slotOutputMeaning.ID.Lethargic:
                    _cow.m_CharacterStats.SetNewCurse(CharacterStats.CurseType.Lethargic);
                    break;
                case FTK_slotOutputMeaning.ID.RandomCurse:
                    _cow.m_CharacterStats.SetNewCurse(CharacterStats.GetRandomCurse());
                    break;

                case FTK_slotOutputMeaning.ID.Damage:
                    _cow.m_CharacterStats.TakeSecondaryDamageNonCombat(_output.m_Value, CharacterStats.SecondayDamageType.Default);
                    break;
                case FTK_slotOutputMeaning.ID.Death:
                    if (_cow.m_CharacterStats.HasImmunity(ProficiencyBase.Category.Death))
                    {
                        _cow.SpawnHudText(FTKHub.Localized<Google2u.TextMisc>("STR_ImmuneHud"));
                    }
                    else
                    {
                        // Death is applied as non-combat damage equal to current health. A Death
                        // immunity shows a HUD notice instead.
                        _cow.m_CharacterStats.TakeSecondaryDamageNonCombat(_cow.m_CharacterStats.m_HealthCurrent, CharacterStats.SecondayDamageType.Default);
                    }
                    break;

                case FTK_slotOutputMeaning.ID.GainHP:
                    _cow.m_CharacterStats.GainSpecificHealth(_output.m_Value);
                    break;
                case FTK_slotOutputMeaning.ID.FullHeal:
                    _cow.m_CharacterStats.PlayerFullHeal4();
                    break;
                case FTK_slotOutputMeaning.ID.FullPartyHeal:
                    EncounterSession.Instance.RPCAllSelf("OverworldFullPartyHeal");
                    break;

                case FTK_slotOutputMeaning.ID.GainXP:
                case FTK_slotOutputMeaning.ID.LoseXP:
                    // One call serves gain and loss, so the sign of m_Value sets the direction.
                    _cow.m_CharacterStats.UpdateXP(_output.m_Value, true);
                    break;
                case FTK_slotOutputMeaning.ID.NextLevel:
                    // Grants exactly the XP still missing for the next level.
                    _cow.m_CharacterStats.UpdateXP(_cow.m_CharacterStats.GetXpTillNextPlayerLevel(), true);
                    break;
                case FTK_slotOutputMeaning.ID.Poison:
                    _cow.m_CharacterStats.SetPoison(1, true, true);
                    break;
                case FTK_slotOutputMeaning.ID.GainAllFocus:
                    _cow.m_CharacterStats.UpdateFocusPoints(_cow.m_CharacterStats.MaxFocus);
                    break;
                case FTK_slotOutputMeaning.ID.LoseAllFocus:
                    _cow.m_CharacterStats.UpdateFocusPoints(-_cow.m_CharacterStats.MaxFocus);
                    break;

                case FTK_slotOutputMeaning.ID.DoubleGold:
                    // Doubling is done by adding the current gold. It is skipped when gold is zero
                    // or negative.
                    if (_cow.m_CharacterStats.m_Gold > 0)
                        _cow.m_CharacterStats.ChangeGold(_cow.m_CharacterStats.m_Gold, false);
                    break;
                case FTK_slotOutputMeaning.ID.LoseAllGold:
                    // Subtracts the whole current balance, so gold ends at zero.
                    _cow.m_CharacterStats.ChangeGold(-_cow.m_CharacterStats.m_Gold, false,true,false);
                    break;

                case FTK_slotOutputMeaning.ID.SkipTurn:
                    // The pending action is cleared first. Skip turns are then added only if the
                    // character stands on a POI, m_Value times, each tagged with that POI's
                    // display value.
                    _cow.ResetPlayerAction();
                    if (_cow.GetPOI())
                    {
                        for (int i = 0; i < _output.m_Value; i++)
                        {
                            _cow.AddSkipTurnsSync(_cow.GetPOI().GetPOIDisplayValue());
                        }
                    }
                    break;
                case FTK_slotOutputMeaning.ID.MaxFocus:
                    _cow.m_CharacterStats.AugmentCharacterOther(FTK_miniEncounter.TrainerType.MaxFocus, _output.m_Value);
                    break;

                case FTK_slotOutputMeaning.ID.LoseAllXP:
                    _cow.m_CharacterStats.ResetXP();
                    break;
                case FTK_slotOutputMeaning.ID.LoseBeltItem:
                    {
                        FTK_itembase.ID id = _cow.m_CharacterStats.GetRandomBeltItem(null);
                        if (id != FTK_itembase.ID.None)
                        {
                            string removeitem = "-" + FTKHub.Instance.GetItemDisplayName(id);
                            _cow.SpawnHudText(removeitem);
                            _cow.m_CharacterStats.StealBeltItem(id, true);
                        }
                    }
                    break;
                case FTK_slotOutputMeaning.ID.LosePackItem:
                    {
                        FTK_itembase.ID id = _cow.m_CharacterStats.GetRandomPackItem(new FTKRandom(), true);
                        if (id != FTK_itembase.ID.None)
                        {
                            string removeitem = "-" + FTKHub.Instance.GetItemDisplayName(id);
                            _cow.SpawnHudText(removeitem);
                            _cow.m_CharacterStats.StealPackItem(id, true);
                        }
                    }
                    break;
                case FTK_slotOutputMeaning.ID.LoseEquippedItem:
                    {
                        FTK_itembase.ID id = _cow.m_CharacterStats.GetRandomEquippedItem(null);
                        if (id != FTK_itembase.ID.None)
                        {
                            string removeitem = "-" + FTKHub.Instance.GetItemDisplayName(id);
                            _cow.SpawnHudText(removeitem);
                            _cow.m_CharacterStats.StealEquippedItem(id, true);
                        }
                    }
                    break;
                case FTK_slotOutputMeaning.ID.LoseGold:
                    // The value is passed as-is with the same extra flags used for LoseAllGold, so
                    // the amount's sign comes from the slot data.
                    _cow.m_CharacterStats.ChangeGold(_output.m_Value, false, true, false);
                    break;
                case FTK_slotOutputMeaning.ID.GainGold:
                    _cow.m_CharacterStats.ChangeGold(_output.m_Value, false);
                    break;

                case FTK_slotOutputMeaning.ID.ShipDamage:
                case FTK_slotOutputMeaning.ID.ShipRepair:
                    // Only acts when the character's last land hex holds a MiniHexBoat; anything
                    // else logs an error. The new health is synced to other clients. BreakShip
                    // fires only below zero, so a boat left at exactly 0 is not broken here.
                    if (_cow.m_LastHexLand.m_POI is MiniHexBoat)
                    {
                        MiniHexBoat boat = (MiniHexBoat)_cow.m_LastHexLand.m_POI;
                        if (_output.m_Meaning == FTK_slotOutputMeaning.ID.ShipRepair)
                        {
                            boat.m_Health += _output.m_Value;
                        }
                        else
                        {
                            boat.m_Health -= _output.m_Value;
                        }
                        boat.SyncMember(nameof(boat.m_Health));

                        if (boat.m_Health < 0)
                            boat.RPCAllSelf("BreakShip");
                    }
                    else
                    {
                        Debug.LogError("Boat error");
                    }
                    break;
                case FTK_slotOutputMeaning.ID.AddMovement:
                case FTK_slotOutputMeaning.ID.LoseMovement:
                    // A single call serves both meanings, so the sign of m_Value decides whether
                    // movement is added or removed.
                    _cow.UpdatePlayerAction(_output.m_Value);
                    break;
                case FTK_slotOutputMeaning.ID.PartyCurse:
                    // Party effects reach every overworld character in the hub except those
                    // waiting to respawn. The owner check above gates only whether this client
                    // runs the loop, not which members are hit.
                    foreach (CharacterOverworld member in FTKHub.Instance.m_CharacterOverworlds)
                    {
                        if (!member.m_WaitForRespawn)
                        {
                            member.m_CharacterStats.SetNewCurse(CharacterStats.GetRandomCurse());
                        }
                    }
                    break;
                case FTK_slotOutputMeaning.ID.PartyDeath:
                    foreach (CharacterOverworld member in FTKHub.Instance.m_CharacterOverworlds)
                    {
                        if (!member.m_WaitForRespawn)
                        {
                            if (member.m_CharacterStats.HasImmunity(ProficiencyBase.Category.Death))
                            {
                                member.SpawnHudText(FTKHub.Localized<Google2u.TextMisc>("STR_ImmuneHud"));
                            }
                            else
                            {
                                member.m_CharacterStats.TakeSecondaryDamageNonCombat(member.m_CharacterStats.m_HealthCurrent, CharacterStats.SecondayDamageType.Default);
                            }
                        }
                    }
                    break;
                case FTK_slotOutputMeaning.ID.PartyDamage:
                    foreach (CharacterOverworld member in FTKHub.Instance.m_CharacterOverworlds)
                    {
                        if (!member.m_WaitForRespawn)
                        {
                            member.m_CharacterStats.TakeSecondaryDamageNonCombat(_output.m_Value, CharacterStats.SecondayDamageType.Default);
                        }
                    }
                    break;

                default:
                    hasHudText = false;
                    break;
            }

            // The HUD text goes to the active dummy when there is one and the overlay camera is
            // showing; otherwise it goes to the overworld character.
            if (hasHudText && !FTK_slotOutputMeaningDB.Get(_output.m_Meaning).m_BypassOnlineHud)
            {
                if (_cow.m_CurrentDummy && OverlayCamera.Instance.gameObject.activeSelf)
                {

                    _cow.m_CurrentDummy.SpawnHudText(_output.GetDisplayName());
                }
                else
                {

                    _cow.SpawnHudText(_output.GetDisplayName());
                }
            }
        }

    }

    //-------------------------------------
    public void ApplyOverWorldEventSlotOutputMeaning(SubPanelBaseBase _subpanel, MiniEncounter _mhe, uiSlotLegend.SlotOutput _output, CharacterOverworld _cow, ContinueFSM _localCallBack = null)
    {
        if (_cow.IsOwner)
        {
            _cow.m_CharacterStats.ResetSpentFocus(false);

            switch (_output.m_Meaning)
            {
                case FTK_slotOutputMeaning.ID.TreasureChest:
                case FTK_slotOutputMeaning.ID.RoyalChest:
                    {
                        // Royal chests use the same treasure chest loot key and texts as ordinary
                        // chests.
                        MiniHexInfo.DeliverLootToPlayer(_cow, MiniHexDungeon.EncounterType.MiniEncounter, FTK_miniEncounter.ID.TreasureChest.ToString(), FTKHub.Localized<Google2u.TextMisc>(FTK.TextMisc.STR_TreasureChest), FTKHub.Localized<Google2u.TextMisc>(FTK.TextMisc.STR_TreasureChestMsg), new ContinueFSM(_subpanel.m_Owner.m_ContinueFSM, "continueMove", ContinueFSM.WaitClients.Self));
                    }
                    break;
                case FTK_slotOutputMeaning.ID.GainItem:
                    // The loot key is this encounter's own type, so each encounter draws from its
                    // own table.
                    MiniHexInfo.DeliverLootToPlayer(_cow, MiniHexDungeon.EncounterType.MiniEncounter, _mhe.m_Type.ToString(), FTKHub.Localized<Google2u.TextMisc>(FTK.TextMisc.STR_ItemReceived), FTKHub.Localized<Google2u.TextMisc>(FTK.TextMisc.STR_ItemReceivedMsg), new ContinueFSM(_subpanel.m_Owner.m_ContinueFSM, "continueMove", ContinueFSM.WaitClients.Self));
                    break;
                case FTK_slotOutputMeaning.ID.Fight:
                    _subpanel.m_Owner.m_ContinueFSM.Continue("fight");
                    break;
                case FTK_slotOutputMeaning.ID.RandomHex:
                    // Teleports within the encounter hex's realm. No move happens if no hex comes
                    // back.
                    HexLand randomHex = FTKHex.Instance.GetRandomRealmHex(_mhe.m_HexLand.m_HexInfo.m_Realm, false, true);
                    if (randomHex)
                        _cow.SnapTo(randomHex, false, true);
                    break;
                case FTK_slotOutputMeaning.ID.ShipWreck:
                    if (_cow.m_LastHexLand.m_POI is MiniHexBoat)
                    {
                        MiniHexBoat boat = (MiniHexBoat)_cow.m_LastHexLand.m_POI;
                        // Wrecking sets boat health straight to zero and syncs it. It does not
                        // send the BreakShip RPC used by ShipDamage.
                        boat.m_Health = 0;
                        boat.SyncMember(nameof(boat.m_Health));
                    }
                    else
                    {
                        Debug.LogError("Boat error");
                    }
                    break;


                default:
                    break;
            }

            if (_localCallBack != null)
                _localCallBack.Continue();

        }

    }

    /// <summary>
    /// Turns on the active dummy's focus FX only when the roll passed.
    /// </summary>
    public void FinishedDungeonEncounter(uiSlotLegend.SlotOutput _output, CharacterOverworld _cow)
    {
        if (_output.m_Passed)
        {
            _cow.m_CurrentDummy.m_DummyFX.FocusFXOn();
        }
    }

    //-------------------------------------
    public void ApplyDungeonEventSlotOutputMeaning(CharacterOverworld _cow, uiSlotLegend.SlotOutput _output)
    {
        // A direct cast, so a POI of another type throws. A null POI gives null, which takes the
        // No dungeon branch.
        MiniHexDungeon mhd = (MiniHexDungeon)_cow.m_HexLand.m_POI;
        bool hasHudText = true;

        // A set, so a dummy added twice still gets the hit effect once. The rolling character is
        // always included.
        HashSet<CharacterDummy> VFXtargets = new HashSet<CharacterDummy>();
        VFXtargets.Add(_cow.GetCurrentDummy());

        if (mhd)
        {
            switch (_output.m_Meaning)
            {
                case FTK_slotOutputMeaning.ID.RandomCurse:
                    if (_cow.IsOwner)
                        _cow.m_CharacterStats.SetNewCurse(CharacterStats.GetRandomCurse(), true);
                    break;
                case FTK_slotOutputMeaning.ID.PartyCurse:
                    foreach (CharacterOverworld item in mhd.GetAlivePlayersInside())
                    {
                        if (item.IsOwner)
                        {
                            // Party effects reach only players in the vote queue; alive players
                            // outside it are left alone.
                            if (EncounterSessionMC.Instance.m_VoteQueue.Contains(item.m_FTKPlayerID))
                            {
                                if (item.IsOwner)
                                    item.m_CharacterStats.SetNewCurse(CharacterStats.GetRandomCurse(), true);
                                VFXtargets.Add(item.GetCurrentDummy());
                            }
                        }
                    }
                    break;
                case FTK_slotOutputMeaning.ID.PartyDamage:
                    bool isTrap = mhd.m_EncounterType == MiniHexDungeon.EncounterType.Trap1
                       || mhd.m_EncounterType == MiniHexDungeon.EncounterType.Trap2
                       || mhd.m_EncounterType == MiniHexDungeon.EncounterType.Trap3;

                    foreach (CharacterOverworld item in mhd.GetAlivePlayersInside())
                    {
                        CharacterStats.SecondayDamageType sdt = CharacterStats.SecondayDamageType.Default;
                        // In trap dungeons only the roller takes Trap damage; everyone else hit
                        // takes Default damage.
                        if (isTrap && _cow == item) //for trap dungeons, the person making the wrong choice should be the only person trapped. 
                            sdt = CharacterStats.SecondayDamageType.Trap;

                        if (EncounterSessionMC.Instance.m_VoteQueue.Contains(item.m_FTKPlayerID))
                        {
                            item.m_CharacterStats.TakeSecondaryDamageNonCombatRPC(_output.m_Value, sdt, true);
                            VFXtargets.Add(item.GetCurrentDummy());
                        }
                    }
                    break;
                case FTK_slotOutputMeaning.ID.PartyDeath:
                    foreach (CharacterOverworld item in mhd.GetAlivePlayersInside())
                    {
                        if (EncounterSessionMC.Instance.m_VoteQueue.Contains(item.m_FTKPlayerID))
                        {
                            if (item.m_CharacterStats.HasImmunity(ProficiencyBase.Category.Death))
                            {
                                item.m_CurrentDummy.SpawnHudTextRPC(FTKHub.Localized<Google2u.TextMisc>("STR_ImmuneHud"));
                            }
                            else
                            {
                                item.m_CharacterStats.TakeSecondaryDamageNonCombatRPC(item.m_CharacterStats.m_HealthCurrent, CharacterStats.SecondayDamageType.Default, true);
                            }
                            VFXtargets.Add(item.GetCurrentDummy());
                        }
                    }
                    break;
                case FTK_slotOutputMeaning.ID.Damage:
                    // A zero amount means lethal: it is replaced by current health and written
                    // back into _output. Example: a character at 7 health takes 7.
                    if (_output.m_Value == 0)
                    {
                        _output.m_Value = _cow.m_CharacterStats.m_HealthCurrent;
                    }
                    bool trapType = mhd.m_EncounterType == MiniHexDungeon.EncounterType.Trap1
                        || mhd.m_EncounterType == MiniHexDungeon.EncounterType.Trap2
                        || mhd.m_EncounterType == MiniHexDungeon.EncounterType.Trap3;
                    CharacterStats.SecondayDamageType sdt2 = CharacterStats.SecondayDamageType.Default;
                    if (trapType)
                        sdt2 = CharacterStats.SecondayDamageType.Trap;
                    _cow.m_CharacterStats.TakeSecondaryDamageNonCombatRPC(_output.m_Value, sdt2, true);
                    break;
                case FTK_slotOutputMeaning.ID.Death:
                    if (_cow.m_CharacterStats.HasImmunity(ProficiencyBase.Category.Death))
                    {
                        _cow.m_CurrentDummy.SpawnHudTextRPC(FTKHub.Localized<Google2u.TextMisc>("STR_ImmuneHud"));
                    }
                    else
                    {
                        _cow.m_CharacterStats.TakeSecondaryDamageNonCombatRPC(_cow.m_CharacterStats.m_HealthCurrent, CharacterStats.SecondayDamageType.Default, true);
                    }
                    break;

                case FTK_slotOutputMeaning.ID.LoseAllFocus:
                    if (_cow.IsOwner)
                        _cow.m_CharacterStats.UpdateFocusPoints(-_cow.m_CharacterStats.MaxFocus);
                    break;
                case FTK_slotOutputMeaning.ID.Poison:
                    if (_cow.IsOwner)
                        _cow.m_CharacterStats.SetPoison(1, true, true);
                    break;

                case FTK_slotOutputMeaning.ID.LoseGold:
                    if (_cow.IsOwner)
                        _cow.m_CharacterStats.ChangeGold(_output.m_Value, false, true, false);
                    break;
                case FTK_slotOutputMeaning.ID.GainGold:
                    if (_cow.IsOwner)
                        _cow.m_CharacterStats.ChangeGold(_output.m_Value, false);
                    break;

                case FTK_slotOutputMeaning.ID.LoseBeltItem:
                    if (_cow.IsOwner)
                    {

                        FTK_itembase.ID id = _cow.m_CharacterStats.GetRandomBeltItem(null);
                        if (id != FTK_itembase.ID.None)
                        {
                            string removeitem = "-" + FTKHub.Instance.GetItemDisplayName(id);
                            _cow.GetCombatDummy().SpawnHudText(removeitem);
                            _cow.m_CharacterStats.StealBeltItem(id, true);
                        }
                    }
                    break;
                case FTK_slotOutputMeaning.ID.LosePackItem:
                    if (_cow.IsOwner)
                    {
                        FTK_itembase.ID id = _cow.m_CharacterStats.GetRandomPackItem(new FTKRandom(), true);
                        if (id != FTK_itembase.ID.None)
                        {
                            string removeitem = "-" + FTKHub.Instance.GetItemDisplayName(id);
                            _cow.GetCombatDummy().SpawnHudText(removeitem);
                            _cow.m_CharacterStats.StealPackItem(id, true);
                        }
                    }
                    break;
                case FTK_slotOutputMeaning.ID.LoseEquippedItem:
                    if (_cow.IsOwner)
                    {

                        FTK_itembase.ID id = _cow.m_CharacterStats.GetRandomEquippedItem(null);
                        if (id != FTK_itembase.ID.None)
                        {
                            string removeitem = "-" + FTKHub.Instance.GetItemDisplayName(id);
                            _cow.GetCombatDummy().SpawnHudText(removeitem);
                            _cow.m_CharacterStats.StealEquippedItem(id, true);
                        }
                    }
                    break;

                case FTK_slotOutputMeaning.ID.DungeonBack:
                    mhd.SkipRoomsAndShuffleDungeon(-_output.m_Value);
                    // Moving back or forward through rooms ends the mini-encounter for this player
                    // straight away.
                    EncounterSessionMC.Instance.CommenceMiniEncounterFinished(_cow.m_FTKPlayerID);
                    break;
                case FTK_slotOutputMeaning.ID.DungeonForward:
                    mhd.SkipRoomsAndShuffleDungeon(_output.m_Value);
                    EncounterSessionMC.Instance.CommenceMiniEncounterFinished(_cow.m_FTKPlayerID);
                    break;

                case FTK_slotOutputMeaning.ID.GainXP:
                case FTK_slotOutputMeaning.ID.LoseXP:
                    if (_cow.IsOwner)
                        _cow.m_CharacterStats.UpdateXP(_output.m_Value, true);
                    break;
                case FTK_slotOutputMeaning.ID.GainHP:
                    if (_cow.IsOwner)
                        _cow.m_CharacterStats.GainSpecificHealth(_output.m_Value);
                    break;
                case FTK_slotOutputMeaning.ID.FullHeal:
                    if (_cow.IsOwner)
                        _cow.m_CharacterStats.PlayerFullHeal4();
                    break;
                case FTK_slotOutputMeaning.ID.FullPartyHeal:
                    // Party heal is the combat version here, not the overworld RPC used by the
                    // quick path.
                    EncounterSession.Instance.CombatFullPartyHeal();
                    break;

                default:
                    hasHudText = false;
                    break;
            }
        }
        else
        {
            Debug.LogError("No dungeon");
        }

        // start VFX
        if (_output.m_Meaning != FTK_slotOutputMeaning.ID.None && FTK_slotOutputMeaningDB.Get(_output.m_Meaning).m_HitEffectOnResult != null)
        {
            foreach (CharacterDummy victim in VFXtargets)
            {
                FTK_slotOutputMeaningDB.Get(_output.m_Meaning).m_HitEffectOnResult.Play(victim.m_EventListener, null);
            }
        }

        // Only the master client, and only in DungeonMiniEncounter rooms, decides what happens
        // next. Fight starts a battle and every other result finishes the encounter.
        if (PhotonNetwork.isMasterClient && mhd && mhd.m_EncounterType == MiniHexDungeon.EncounterType.DungeonMiniEncounter)
        {

            switch (_output.m_Meaning)
            {
                case FTK_slotOutputMeaning.ID.GainItem:
                    EncounterSessionMC.Instance.CommenceMiniEncounterFinished(_cow.m_FTKPlayerID);
                    break;
                case FTK_slotOutputMeaning.ID.Fight:
                    {
                        FTK_enemyCombat.ID encounterId = mhd.GetDBEntry().m_FeaturedEnemy;
                        // Without a featured enemy in the dungeon's DB entry, the battle falls
                        // back to batA and logs an error.
                        if (encounterId == FTK_enemyCombat.ID.None)
                        {
                            Debug.LogError("NO FEATURED ENEMY SET");
                            encounterId = FTK_enemyCombat.ID.batA;
                        }
                        EncounterSessionMC.Instance.CommenceMiniEncounterBattle(_cow.m_FTKPlayerID, encounterId);
                    }
                    break;
                default:
                    EncounterSessionMC.Instance.CommenceMiniEncounterFinished(_cow.m_FTKPlayerID);
                    break;
            }
        }

        // HUD text and the spent-focus reset happen here only for the owner, after the effect
        // rather than before it as in the other two Apply methods.
        if (_cow.IsOwner)
        {
            if (hasHudText && !FTK_slotOutputMeaningDB.Get(_output.m_Meaning).m_BypassOnlineHud)
            {

                _cow.m_CurrentDummy.SpawnHudText(_output.GetDisplayName());

            }
            _cow.m_CharacterStats.ResetSpentFocus(false);
        }
    }

}
