/*
 * Handles a character's arrival on an overworld hex, dungeon stair choices, remote HUD text and
 * all equip, unequip and removal of items. Public methods such as EquipItem, UnequipItem and
 * MoveItemsToBackpack only validate and then broadcast a matching [PunRPC] method, so every peer
 * changes its own copy of the inventory the same way. The RPC bodies share one path: map the
 * item's object type to a container, add or remove it there, refresh the avatar, the combat dummy
 * and the portrait through CheckUpdateAvatarAndPortrait, apply or drop the item's character
 * modifier, and finally fire a named hub event. Arrival and turn flow report back to state
 * machines through ContinueFSM callbacks or FSM events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FTKHelp;
using Google2u;
using GridEditor;
using StatsAchievements;
using UnityEngine;

public partial class CharacterOverworld : FTKNetworkNonMC
{
	/// <summary>
	/// Picks which arrival event to send after a one-hex move. _drawEncounter is checked before the
	/// hex's own POI type, so a drawn "enemy" overrides whatever POI is on the hex. Only drawn
	/// encounters increase m_EncounterCountThisTurn; arriving at an existing POI does not.
	/// </summary>
	private IEnumerator OnMoveOneHexFinishCoroutine(string _drawEncounter)
	{
		// The hex's POI may not be assigned yet when the move ends, so the coroutine waits one
		// frame at a time until it is. Every later branch reads m_POI.
		while (this.m_HexLand.m_POI == null)
		{
			yield return null;
		}
		// The defaults describe an empty arrival. A character in the air keeps both defaults and
		// skips all encounter checks.
		bool somethingHappened = true;
		string arrivedEvent = "Arrive_NothingHappened";
		if (!this.IsInAir())
		{
			if (_drawEncounter == "enemy")
			{
				arrivedEvent = "Arrive_EnemyEncounter";
				this.m_EncounterCountThisTurn++;
			}
			else if (_drawEncounter == "healer" || _drawEncounter == "deadadventurer")
			{
				arrivedEvent = "Arrive_Encounter";
				this.m_EncounterCountThisTurn++;
			}
			else if (_drawEncounter == "miniencounter")
			{
				// The POI is cast to MiniEncounter without a type check. ShowLocationMenu decides
				// whether the location menu flow or the plain encounter flow is used.
				MiniEncounter miniEncounter = (MiniEncounter)this.m_HexLand.m_POI;
				if (miniEncounter.ShowLocationMenu())
				{
					arrivedEvent = "Arrive_LocationEncounter";
				}
				else
				{
					arrivedEvent = "Arrive_Encounter";
				}
				this.m_EncounterCountThisTurn++;
			}
			else if (this.m_HexLand.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.Enemy || this.m_HexLand.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.EnemyCamp)
			{
				// If the mode is neither Sneak nor Attack, arrivedEvent stays
				// "Arrive_NothingHappened", but somethingHappened is still true. That event then
				// goes through the waiting coroutine instead of being sent directly.
				if (this.m_MovementMode == CharacterOverworld.MovementMode.Sneak)
				{
					arrivedEvent = "Arrive_EnemyPOISneak";
				}
				else if (this.m_MovementMode == CharacterOverworld.MovementMode.Attack)
				{
					arrivedEvent = "Arrive_EnemyPOI";
				}
				else
				{
					Debug.LogWarning("OnMoveOneHexFinishCoroutine Error");
				}
			}
			else if (this.m_HexLand.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.MiniEncounter)
			{
				// A mini-encounter POI only triggers on arrival when the hex is water. On land it
				// counts as nothing happening.
				if (this.m_HexLand.IsWater())
				{
					MiniEncounter miniEncounter = (MiniEncounter)this.m_HexLand.m_POI;
					if (miniEncounter.ShowLocationMenu())
					{
						arrivedEvent = "Arrive_LocationEncounter";
					}
					else
					{
						arrivedEvent = "Arrive_Encounter";
					}
				}
				else
				{
					somethingHappened = false;
				}
			}
			else if (this.m_HexLand.m_POI.m_MiniHexType == MiniHexInfo.MiniHexType.DeadAdventurer)
			{
				// Dead-adventurer POIs follow the same rule: water hexes give an encounter, land
				// hexes give nothing.
				if (this.m_HexLand.IsWater())
				{
					arrivedEvent = "Arrive_Encounter";
				}
				else
				{
					somethingHappened = false;
				}
			}
			else
			{
				somethingHappened = false;
			}
		}
		// Real events go through WaitAllClientCowInPlace before they are delivered. Empty arrivals
		// go straight to the movement FSM without any wait.
		if (somethingHappened)
		{
			base.StartCoroutine(this.WaitAllClientCowInPlace(arrivedEvent));
		}
		else
		{
			FTKUtil.SendEventSubFSM(FTKHub.Instance.m_Movement, arrivedEvent);
		}
	}

	public Texture GetPortraitTexture()
	{
		return this.m_UIPlayMainHud.m_Portrait.texture;
	}

	[PunRPC]
	public void ShowDungeonMenu()
	{
		FTKUI.Instance.EnableExploreDungeonMenu();
	}

	/// <summary>
	/// Runs on every peer. A ground POI is preferred. If there is none, the air POI is used, but
	/// only when it has an air dock. Either one is cast to MiniHexDungeon.
	/// </summary>
	[PunRPC]
	public void DungeonStairDecision(bool _descend)
	{
		MiniHexDungeon miniHexDungeon = null;
		if (this.m_HexLand.m_POI)
		{
			miniHexDungeon = (MiniHexDungeon)this.m_HexLand.m_POI;
		}
		else if (this.m_HexLand.m_AirPOI && this.m_HexLand.m_AirPOI.m_AirDock)
		{
			miniHexDungeon = (MiniHexDungeon)this.m_HexLand.m_AirPOI;
		}
		// Descending resets the encounter type locally and on all other peers, then starts the
		// dungeon flow FSM with a fade transition.
		if (_descend)
		{
			miniHexDungeon.ResetEncounterType();
			miniHexDungeon.RPCAllButSelf("ResetEncounterType", null);
			GameLogic.Instance.m_DungeonFlow.enabled = true;
			GameLogic.Instance.m_DungeonFlow.SendEvent("fadeTransition");
		}
		else if (base.IsOwner)
		{
			if (miniHexDungeon)
			{
				// Clears the entered-dungeon flags locally and then remotely, so every peer's
				// dungeon agrees.
				miniHexDungeon.SetAllEnteredDungeon(false);
				miniHexDungeon.RPCAllButSelf("SetAllEnteredDungeon", new object[]
				{
					false
				});
				MiniHexDungeon.EncounterType encounterType = miniHexDungeon.m_EncounterType;
				// The encounter type is reset only when the party stood at an exit room or a
				// stair. Any other pending encounter type is kept for a later visit.
				if (encounterType == MiniHexDungeon.EncounterType.ExitRoom || encounterType == MiniHexDungeon.EncounterType.Stair)
				{
					miniHexDungeon.ResetEncounterType();
					miniHexDungeon.RPCAllButSelf("ResetEncounterType", null);
				}
			}
			if (GameLogic.Instance.GetCurrentCOW().m_TurnEngage.ActiveStateName == "Dungeon Encounter")
			{
				Debug.Log("Dungeon Encounter: leaveDungeon - Tell Robin!!!!!!!!!!!!!!!!!!!!");
			}
			// The event goes to the turn FSM of the current turn's character, which can differ
			// from this instance.
			GameLogic.Instance.GetCurrentCOW().m_TurnEngage.SendEvent("leaveDungeon");
		}
	}

	public override void OnSyncMember()
	{
		this.m_UIPlayMainHud.UpdateHud();
	}

	/// <summary>
	/// Continues with "false" in only one case: the character did not just enter the hex and
	/// perma-death is on. Every other case continues with "true".
	/// </summary>
	public void CheckShowRevive(ContinueFSM _cfsm)
	{
		if (this.m_JustEnterHex)
		{
			_cfsm.Continue("true");
		}
		else if (GameFlow.Instance.IsPermaDeath)
		{
			_cfsm.Continue("false");
		}
		else
		{
			_cfsm.Continue("true");
		}
	}

	public void CheckReviveOthers(ContinueFSM _cfsm)
	{
		FTKUI.Instance.m_ChooseRewardMenu.InitializeRevive(this, _cfsm);
	}

	public void StartMovementSlots()
	{
		FTKUI.Instance.m_MovementSlots.ComputeActionSlotResults(this);
	}

	public void ShowSkipTurnUI(ContinueFSM _cfsm)
	{
		SkipTurnUI.Instance.Show(_cfsm);
	}

	/// <summary>
	/// Sends the info text to the other peers only. The local HUD is not changed by this call.
	/// </summary>
	public void UpdateRemoteInfoText(CharacterOverworld.RemoteInfoText _rit)
	{
		this.RPCAllButSelf("UpdateRemoteInfoTextRPC", new object[]
		{
			_rit
		});
	}

	[PunRPC]
	public void UpdateRemoteInfoTextRPC(CharacterOverworld.RemoteInfoText _rit)
	{
		// None hides the label. Location fills in the POI's display value but does not change
		// whether the label is active.
		if (_rit == CharacterOverworld.RemoteInfoText.None)
		{
			this.m_UIPlayMainHud.m_RemoteInfo.gameObject.SetActive(false);
		}
		else if (_rit == CharacterOverworld.RemoteInfoText.Location)
		{
			if (this.GetPOI() != null)
			{
				this.m_UIPlayMainHud.m_RemoteInfo.text = this.GetPOI().GetPOIDisplayValue();
			}
			else
			{
				Debug.Log("Not in location");
			}
		}
		else
		{
			// Other values turn on the label and look up a localized string whose key is
			// "STR_RemoteMenu_" followed by the enum name.
			this.m_UIPlayMainHud.m_RemoteInfo.gameObject.SetActive(true);
			this.m_UIPlayMainHud.m_RemoteInfo.text = FTKHub.Localized<TextMenu>("STR_RemoteMenu_" + _rit.ToString());
		}
	}

	/// <summary>
	/// Calls Continue only when the airship has left the Between state. While it is still between
	/// states, no Continue call is made. The air POI is checked first, and the ground POI is cast
	/// to MiniHexAirShip only when no air POI exists.
	/// </summary>
	public void IsBalloonTransitionCompleted(ContinueFSM _cfsm)
	{
		if (this.m_HexLand.m_AirPOI)
		{
			MiniHexAirShip airShip = (MiniHexAirShip)this.m_HexLand.m_AirPOI;
			if (airShip.m_State != MiniHexAirShip.State.Between)
			{
				_cfsm.Continue(null);
			}
		}
		else
		{
			MiniHexAirShip airShip = (MiniHexAirShip)this.m_HexLand.m_POI;
			if (airShip.m_State != MiniHexAirShip.State.Between)
			{
				_cfsm.Continue(null);
			}
		}
	}

	[PunRPC]
	public void DoRemoteEndTurnAction(ContinueFSM _cfsm)
	{
		// The end-turn sequence runs as a coroutine hosted on m_CharacterStats. The ContinueFSM is
		// passed on so that sequence can resume the FSM.
		this.m_CharacterStats.StartCoroutine(this.m_CharacterStats.EndTurnActionSequence(_cfsm));
	}

	/// <summary>
	/// Gold sets every entry of m_DifficultyStat, silver every entry but the last, and bronze every
	/// entry but the last two. With four entries, gold sets indices 0–3, silver 0–2 and bronze 0–1.
	/// Other stone-hero types leave statCount at 0, so the loop does nothing.
	/// </summary>
	[PunRPC]
	public void TryAndSetStatisticRPC(MiniHexStoneHero.StoneHeroType _sh, FTK_achievement.ID _aid)
	{
		int statCount = 0;
		switch (_sh)
		{
		case MiniHexStoneHero.StoneHeroType.StoneHeroGold:
			statCount = GameDefinition.Instance.m_DifficultyStat.Count;
			break;
		case MiniHexStoneHero.StoneHeroType.StoneHeroSilver:
			statCount = GameDefinition.Instance.m_DifficultyStat.Count - 1;
			break;
		case MiniHexStoneHero.StoneHeroType.StoneHeroBronze:
			statCount = GameDefinition.Instance.m_DifficultyStat.Count - 2;
			break;
		}
		for (int i = 0; i < statCount; i++)
		{
			FTK_statistic.ID statId = FTK_statistic.GetEnum(GameDefinition.Instance.m_DifficultyStat[i]);
			StatsAchievements.StatsAchievements.TryPlayerStatisticSetValue(statId, 1);
		}
		// The achievement is optional. None skips it, but the statistics above are still set.
		if (_aid != FTK_achievement.ID.None)
		{
			StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved(_aid, true);
		}
	}

	/// <summary>
	/// Builds one line: "name, class", then " [sanctum]" if the character has one, then " [slot -
	/// item] " for each equipped slot that is not empty. Slots always appear in the array's fixed
	/// order, starting with the hands, and GetOne reports a single item per slot.
	/// </summary>
	public string GetEquipmentLog()
	{
		string log = this.m_CharacterStats.m_CharacterName + ", " + this.m_CharacterStats.m_CharacterClass.ToString();
		if (this.m_CharacterStats.m_MySanctumID != FTK_sanctumStats.ID.None)
		{
			log = log + " [" + this.m_CharacterStats.m_MySanctumID + "]";
		}
		PlayerInventory.ContainerID[] containerIds = new PlayerInventory.ContainerID[]
		{
			PlayerInventory.ContainerID.LeftHand,
			PlayerInventory.ContainerID.RightHand,
			PlayerInventory.ContainerID.Head,
			PlayerInventory.ContainerID.Body,
			PlayerInventory.ContainerID.Foot,
			PlayerInventory.ContainerID.Trinket,
			PlayerInventory.ContainerID.Neck
		};
		foreach (PlayerInventory.ContainerID containerID in containerIds)
		{
			if (!this.m_PlayerInventory.Get(containerID).IsEmpty())
			{
				ItemContainer itemContainer = this.m_PlayerInventory.Get(containerID);
				log = string.Concat(new object[]
				{
					log,
					" [",
					containerID.ToString(),
					" - ",
					itemContainer.GetOne(),
					"] "
				});
			}
		}
		return log;
	}

	/// <summary>
	/// Broadcasts to all peers so that each one empties the same equipment container into its own
	/// backpack.
	/// </summary>
	public void MoveItemsToBackpack(PlayerInventory.ContainerID _id)
	{
		this.RPCAllSelf("MoveItemsToBackpackRPC", new object[]
		{
			_id
		});
	}

	[PunRPC]
	public void MoveItemsToBackpackRPC(PlayerInventory.ContainerID _id)
	{
		ItemContainer itemContainer = this.m_PlayerInventory.Get(_id);
		// The keys are copied into an array first. UnequipItemRPC removes from this same
		// container, so removals cannot change the collection being iterated.
		FTK_itembase.ID[] itemIds = new FTK_itembase.ID[itemContainer.m_CountDictionary.Keys.Count];
		itemContainer.m_CountDictionary.Keys.CopyTo(itemIds, 0);
		foreach (FTK_itembase.ID item in itemIds)
		{
			this.UnequipItemRPC(item, true);
		}
	}

	/// <summary>
	/// Applies the removal locally at once and then sends it to the other peers. Equip and unequip
	/// methods instead route themselves through RPCAllSelf.
	/// </summary>
	public void RemoveItem(PlayerInventory.ContainerID _id, FTK_itembase.ID _item, bool _consumed = false)
	{
		this.RemoveItemRPC(_id, _item, _consumed);
		this.RPCAllButSelf("RemoveItemRPC", new object[]
		{
			_id,
			_item,
			_consumed
		});
	}

	[PunRPC]
	public void RemoveItemRPC(PlayerInventory.ContainerID _id, FTK_itembase.ID _item, bool _consumed = false)
	{
		// The seven equipment slots go through UnequipItemRPC with no backpack move. That also
		// drops the item's modifier, refreshes the avatar and fires "oncowunequip". Other
		// containers, such as the backpack or belt, just remove the item.
		if (_id == PlayerInventory.ContainerID.Body || _id == PlayerInventory.ContainerID.Foot || _id == PlayerInventory.ContainerID.Head || _id == PlayerInventory.ContainerID.LeftHand || _id == PlayerInventory.ContainerID.RightHand || _id == PlayerInventory.ContainerID.Neck || _id == PlayerInventory.ContainerID.Trinket)
		{
			this.UnequipItemRPC(_item, false);
		}
		else
		{
			this.m_PlayerInventory.Get(_id).Remove(_item);
		}
		this.m_UIPlayMainHud.RepopQuickItems();
		// Every peer repopulates its quick items, but only the owner fires the inventory-removed
		// hub event, so listeners run once.
		if (base.IsOwner)
		{
			FTKHub.Instance.m_CallEventsByName.Invoke("oncowinvremove", null);
		}
		// Usage statistics and the combat log entry apply only to consumed items, and only when
		// the item exists in the items database.
		if (!_consumed)
		{
			return;
		}
		if (FTK_itemsDB.GetDB().IsContain(_item))
		{
			FTK_items itemEntry = FTK_itemsDB.Get(_item);
			FTK_statistic.ID id = FTK_statistic.ID.None;
			switch (itemEntry.m_ObjectType)
			{
			case FTK_itembase.ObjectType.herb:
				id = FTK_statistic.ID.STAT_USED_HERBS;
				break;
			case FTK_itembase.ObjectType.scroll:
				id = FTK_statistic.ID.STAT_USED_SCROLLS;
				break;
			case FTK_itembase.ObjectType.candy:
				id = FTK_statistic.ID.STAT_USED_CANDIES;
				break;
			}
			StatsAchievements.StatsAchievements.TryPlayerStatisticAddValue(id, 1);
			// Only non-owner peers write the "used item" combat log line, tagged with the dummy's
			// GameLogID.
			if (!base.IsOwner)
			{
				if (_consumed && this.m_CharacterStats.m_IsInCombat)
				{
					EncounterSession.Instance.AddCombatEventToActiveLogEntry(this.m_CurrentDummy.GameLogID + " used item " + _item, false);
				}
			}
		}
	}

	public void ToggleHideItem(FTK_itembase.ObjectType _objectType)
	{
		this.RPCAllSelf("ToggleHideItemRPC", new object[]
		{
			_objectType
		});
	}

	/// <summary>
	/// Armor flips m_HideArmor and helmets flip m_HideHelmet. Any other type flips nothing but
	/// still refreshes the Body container. The call passes no item and a null item base, so it only
	/// reaches the Body or Head branches, and the final sound check skips the sound.
	/// </summary>
	[PunRPC]
	public void ToggleHideItemRPC(FTK_itembase.ObjectType _objectSlot)
	{
		FTK_itembase.ID item = FTK_itembase.ID.None;
		FTK_itembase itemBase = null;
		PlayerInventory.ContainerID containerID = PlayerInventory.ContainerID.Body;
		if (_objectSlot != FTK_itembase.ObjectType.armor)
		{
			if (_objectSlot == FTK_itembase.ObjectType.helmet)
			{
				this.m_HideHelmet = !this.m_HideHelmet;
				containerID = PlayerInventory.ContainerID.Head;
			}
		}
		else
		{
			this.m_HideArmor = !this.m_HideArmor;
			containerID = PlayerInventory.ContainerID.Body;
		}
		this.CheckUpdateAvatarAndPortrait(item, itemBase, containerID, false, false);
		uiPlayerInventory.Instance.m_IsUpdatePaperDoll = true;
	}

	/// <summary>
	/// Checks locally whether the target slot can take the item before broadcasting. If the slot
	/// cannot take it, nothing is sent. Equippable items whose type is not listed below fall back
	/// to the Trinket container.
	/// </summary>
	public void EquipItem(FTK_itembase.ID _item, bool _isSwapWeapon = false)
	{
		FTK_itembase itemBase = FTK_itembase.GetItemBase(_item);
		bool canEquip = false;
		if (itemBase.m_Equippable)
		{
			PlayerInventory.ContainerID containerID = PlayerInventory.ContainerID.Trinket;
			if (itemBase.m_ObjectType == FTK_itembase.ObjectType.helmet)
			{
				containerID = PlayerInventory.ContainerID.Head;
			}
			else if (itemBase.m_ObjectType == FTK_itembase.ObjectType.boots)
			{
				containerID = PlayerInventory.ContainerID.Foot;
			}
			else if (itemBase.m_ObjectType == FTK_itembase.ObjectType.armor)
			{
				containerID = PlayerInventory.ContainerID.Body;
			}
			else if (itemBase.m_ObjectType == FTK_itembase.ObjectType.necklace)
			{
				containerID = PlayerInventory.ContainerID.Neck;
			}
			else if (itemBase.m_ObjectType == FTK_itembase.ObjectType.shield)
			{
				containerID = PlayerInventory.ContainerID.LeftHand;
			}
			else if (itemBase.m_ObjectType == FTK_itembase.ObjectType.weapon)
			{
				containerID = PlayerInventory.ContainerID.RightHand;
			}
			ItemContainer itemContainer = this.m_PlayerInventory.Get(containerID);
			canEquip = itemContainer.CanAdd(_item);
		}
		else if (itemBase.m_Beltable)
		{
			canEquip = false;
		}
		else
		{
			Debug.LogFormat("Item {0} cannot be equip.", new object[]
			{
				_item.ToString()
			});
		}
		if (canEquip)
		{
			this.RPCAllSelf("EquipItemRPC", new object[]
			{
				_item,
				_isSwapWeapon
			});
		}
	}

	[PunRPC]
	public void EquipItemRPC(FTK_itembase.ID _item, bool _isSwapWeapon = false)
	{
		// Unarmed is never taken out of the backpack. It is a placeholder for having no weapon.
		if (_item != FTK_itembase.ID.unarmed)
		{
			this.m_PlayerInventory.m_ContainerBackpack.Remove(_item);
		}
		this.AddAndEquipItem(_item, _isSwapWeapon);
		FTKHub.Instance.m_CallEventsByName.Invoke("oncowequip", null);
	}

	/// <summary>
	/// Uses the same type-to-container mapping as EquipItem and UnequipItemRPC, so the three must
	/// change together.
	/// </summary>
	public void AddAndEquipItem(FTK_itembase.ID _item, bool _isSwapWeapon)
	{
		FTK_itembase itemBase = FTK_itembase.GetItemBase(_item);
		if (itemBase.m_Equippable)
		{
			PlayerInventory.ContainerID containerID = PlayerInventory.ContainerID.Trinket;
			if (itemBase.m_ObjectType == FTK_itembase.ObjectType.helmet)
			{
				containerID = PlayerInventory.ContainerID.Head;
			}
			else if (itemBase.m_ObjectType == FTK_itembase.ObjectType.boots)
			{
				containerID = PlayerInventory.ContainerID.Foot;
			}
			else if (itemBase.m_ObjectType == FTK_itembase.ObjectType.armor)
			{
				containerID = PlayerInventory.ContainerID.Body;
			}
			else if (itemBase.m_ObjectType == FTK_itembase.ObjectType.necklace)
			{
				containerID = PlayerInventory.ContainerID.Neck;
			}
			else if (itemBase.m_ObjectType == FTK_itembase.ObjectType.shield)
			{
				containerID = PlayerInventory.ContainerID.LeftHand;
			}
			else if (itemBase.m_ObjectType == FTK_itembase.ObjectType.weapon)
			{
				containerID = PlayerInventory.ContainerID.RightHand;
				FTK_weaponStats2 weaponStats = (FTK_weaponStats2)itemBase;
				// Breakable weapons show the breakable tutorial. Only unbreakable two-handed
				// firearms show the gun tutorial, because the checks are exclusive.
				if (weaponStats.m_CanBreak)
				{
					FTKTutorial.Instance.ShowTutorial(FTKTutorial.Type.Breakable, false, true);
				}
				else if (weaponStats.m_ObjectSlot == FTK_itembase.ObjectSlot.twoHands)
				{
					Weapon weapon = weaponStats.m_Prefab.GetComponentInChildren<Weapon>();
					if (weapon != null)
					{
						if (weapon.m_WeaponType == Weapon.WeaponType.firearm)
						{
							FTKTutorial.Instance.ShowTutorial(FTKTutorial.Type.Gun, false, true);
						}
					}
				}
			}
			// Unarmed is never stored in the RightHand container. The avatar refresh still runs,
			// which sets m_WeaponID to unarmed.
			if (_item != FTK_itembase.ID.unarmed)
			{
				this.m_PlayerInventory.Get(containerID).Add(_item, 1);
			}
			this.CheckUpdateAvatarAndPortrait(_item, itemBase, containerID, true, _isSwapWeapon);
		}
		else if (itemBase.m_Beltable)
		{
			this.m_PlayerInventory.Get(PlayerInventory.ContainerID.Belt).Add(_item, 1);
		}
		this.AddOrRemoveCharacterModifier(_item, true);
	}

	/// <summary>
	/// Refreshes the overworld avatar, the combat dummy and the portrait for the slot that changed,
	/// and may play a sound. When a combat dummy with a listener exists, its listener replaces the
	/// avatar as the sound source.
	/// </summary>
	private void CheckUpdateAvatarAndPortrait(FTK_itembase.ID _item, FTK_itembase _itembase, PlayerInventory.ContainerID _contID, bool _isEquip, bool _isWeaponSwap = false)
	{
		bool playEquipSound = false;
		CharacterEventListener soundListener = null;
		if (this.m_Avatar)
		{
			soundListener = this.m_Avatar;
		}
		// Body and Foot changes rebuild the whole avatar and the portrait, and recreate the
		// dummy's avatar. Nothing happens here when there is no overworld avatar.
		if (_contID == PlayerInventory.ContainerID.Foot || _contID == PlayerInventory.ContainerID.Body)
		{
			if (this.m_Avatar)
			{
				if (_contID == PlayerInventory.ContainerID.Body)
				{
					playEquipSound = true;
					this.AssignAvatar();
					this.m_UIPlayMainHud.AssignPortrait();
					if (this.m_CurrentDummy && this.m_CurrentDummy.m_EventListener)
					{
						bool hasEnemyPower = false;
						// The dummy avatar is created with enemy power only when the current
						// encounter takes place in the overworld.
						if (EncounterSession.Instance.m_EncounterLocation == EncounterSessionMC.EncounterLocation.Overworld)
						{
							hasEnemyPower = true;
						}
						this.m_CurrentDummy.CreateAvatar(hasEnemyPower);
						soundListener = this.m_CurrentDummy.m_EventListener;
					}
				}
				else if (_contID == PlayerInventory.ContainerID.Foot)
				{
					playEquipSound = true;
					this.AssignAvatar();
					this.m_UIPlayMainHud.AssignPortrait();
					if (this.m_CurrentDummy && this.m_CurrentDummy.m_EventListener)
					{
						bool hasEnemyPower = false;
						if (EncounterSession.Instance.m_EncounterLocation == EncounterSessionMC.EncounterLocation.Overworld)
						{
							hasEnemyPower = true;
						}
						this.m_CurrentDummy.CreateAvatar(hasEnemyPower);
						soundListener = this.m_CurrentDummy.m_EventListener;
					}
				}
			}
		}
		else if (_contID == PlayerInventory.ContainerID.Head && this.m_Avatar)
		{
			playEquipSound = true;
			this.m_Avatar.UpdateHelmet();
			this.m_Avatar.RefreshRenderers();
			this.m_Avatar.SetTintColor();
			if (this.m_CurrentDummy && this.m_CurrentDummy.m_EventListener)
			{
				this.m_CurrentDummy.m_EventListener.UpdateHelmet();
				this.m_CurrentDummy.m_EventListener.RefreshRenderers();
				this.m_CurrentDummy.m_EventListener.SetTintColor();
				soundListener = this.m_CurrentDummy.m_EventListener;
			}
			this.m_UIPlayMainHud.AssignPortrait();
		}
		else if (_itembase.m_IsShield)
		{
			if (_isEquip)
			{
				playEquipSound = true;
				this.m_ShieldID = _item;
			}
			else
			{
				this.m_ShieldID = FTK_itembase.ID.None;
			}
			if (this.m_Avatar)
			{
				this.m_Avatar.AssignShieldWithID(this.m_ShieldID);
				this.m_Avatar.RefreshRenderers();
			}
			if (this.m_CurrentDummy && this.m_CurrentDummy.m_EventListener)
			{
				this.m_CurrentDummy.m_EventListener.AssignShieldWithID(this.m_ShieldID);
				this.m_CurrentDummy.m_EventListener.RefreshRenderers();
				soundListener = this.m_CurrentDummy.m_EventListener;
			}
		}
		else if (_itembase.m_IsWeapon)
		{
			if (_isEquip)
			{
				playEquipSound = true;
				this.m_WeaponID = _item;
			}
			else
			{
				this.m_WeaponID = FTK_itembase.ID.unarmed;
			}
			if (this.m_Avatar)
			{
				this.m_Avatar.AssignWeaponWithID(this.m_WeaponID, false);
				this.m_Avatar.RefreshRenderers();
			}
			if (this.m_CurrentDummy && this.m_CurrentDummy.m_EventListener)
			{
				// The dummy gets true for the second argument and the avatar gets false. Battle
				// hookup is skipped when the character is unarmed.
				this.m_CurrentDummy.m_EventListener.AssignWeaponWithID(this.m_WeaponID, true);
				this.m_CurrentDummy.m_EventListener.RefreshRenderers();
				if (this.m_WeaponID != FTK_itembase.ID.unarmed)
				{
					this.m_CurrentDummy.m_EventListener.HookupWeaponForBattle();
				}
				// The dummy's current ammo is set to the new weapon's full capacity on every
				// weapon change, including unequipping.
				this.m_CurrentDummy.m_CurrentAmmo = this.m_CurrentDummy.m_EventListener.m_Weapon.m_AmmoCapacity;
				soundListener = this.m_CurrentDummy.m_EventListener;
			}
		}
		// A sound plays only if a branch asked for one, a listener exists and an item base was
		// given. Weapon swaps use the dedicated swap sound instead of the item-type sound.
		if (playEquipSound && soundListener && _itembase != null)
		{
			if (_isWeaponSwap)
			{
				soundListener.AudioEvent((int)AK.EVENTS.PLAY_GUI_EX_WEAPON_SWAP, null);
			}
			else
			{
				soundListener.PlayUseItemSound(_itembase.m_ObjectType);
			}
		}
	}

	public void UnequipItem(FTK_itembase.ID _item, bool _moveToBackpack)
	{
		this.RPCAllSelf("UnequipItemRPC", new object[]
		{
			_item,
			_moveToBackpack
		});
	}

	/// <summary>
	/// Uses the same container mapping as equipping. Beltable items leave the Belt instead. The
	/// modifier is removed and "oncowunequip" fires for every item, whether equippable or not.
	/// </summary>
	[PunRPC]
	public void UnequipItemRPC(FTK_itembase.ID _item, bool _moveToBackpack)
	{
		FTK_itembase itemBase = FTK_itembase.GetItemBase(_item);
		if (itemBase.m_Equippable)
		{
			PlayerInventory.ContainerID containerID = PlayerInventory.ContainerID.Trinket;
			if (itemBase.m_ObjectType == FTK_itembase.ObjectType.helmet)
			{
				containerID = PlayerInventory.ContainerID.Head;
			}
			else if (itemBase.m_ObjectType == FTK_itembase.ObjectType.boots)
			{
				containerID = PlayerInventory.ContainerID.Foot;
			}
			else if (itemBase.m_ObjectType == FTK_itembase.ObjectType.armor)
			{
				containerID = PlayerInventory.ContainerID.Body;
			}
			else if (itemBase.m_ObjectType == FTK_itembase.ObjectType.necklace)
			{
				containerID = PlayerInventory.ContainerID.Neck;
			}
			else if (itemBase.m_ObjectType == FTK_itembase.ObjectType.shield)
			{
				containerID = PlayerInventory.ContainerID.LeftHand;
			}
			else if (itemBase.m_ObjectType == FTK_itembase.ObjectType.weapon)
			{
				containerID = PlayerInventory.ContainerID.RightHand;
			}
			this.m_PlayerInventory.Get(containerID).Remove(_item);
			this.CheckUpdateAvatarAndPortrait(_item, itemBase, containerID, false, false);
		}
		else if (itemBase.m_Beltable)
		{
			this.m_PlayerInventory.Get(PlayerInventory.ContainerID.Belt).Remove(_item);
		}
		this.AddOrRemoveCharacterModifier(_item, false);
		if (_moveToBackpack)
		{
			this.m_PlayerInventory.Get(PlayerInventory.ContainerID.Backpack).Add(_item, 1);
		}
		FTKHub.Instance.m_CallEventsByName.Invoke("oncowunequip", null);
	}

	/// <summary>
	/// Clears whatever blocks the slot and then equips the item. For single-slot types, the whole
	/// container moves to the backpack only when CanAdd fails. Types with no case below are only
	/// logged as errors.
	/// </summary>
	public void ForceEquip(FTK_itembase.ID _itemID, bool _isWeaponSwap = false)
	{
		PlayerInventory playerInventory = this.m_PlayerInventory;
		FTK_itembase itemBase = FTK_itembase.GetItemBase(_itemID);
		switch (itemBase.m_ObjectType)
		{
		case FTK_itembase.ObjectType.armor:
			if (!playerInventory.Get(PlayerInventory.ContainerID.Body).CanAdd(_itemID))
			{
				this.MoveItemsToBackpack(PlayerInventory.ContainerID.Body);
			}
			this.EquipItem(_itemID, false);
			break;
		case FTK_itembase.ObjectType.boots:
			if (!playerInventory.Get(PlayerInventory.ContainerID.Foot).CanAdd(_itemID))
			{
				this.MoveItemsToBackpack(PlayerInventory.ContainerID.Foot);
			}
			this.EquipItem(_itemID, false);
			break;
		case FTK_itembase.ObjectType.helmet:
			if (!playerInventory.Get(PlayerInventory.ContainerID.Head).CanAdd(_itemID))
			{
				this.MoveItemsToBackpack(PlayerInventory.ContainerID.Head);
			}
			this.EquipItem(_itemID, false);
			break;
		case FTK_itembase.ObjectType.trinket:
			if (!playerInventory.Get(PlayerInventory.ContainerID.Trinket).CanAdd(_itemID))
			{
				this.MoveItemsToBackpack(PlayerInventory.ContainerID.Trinket);
			}
			this.EquipItem(_itemID, false);
			break;
		case FTK_itembase.ObjectType.necklace:
			if (!playerInventory.Get(PlayerInventory.ContainerID.Neck).CanAdd(_itemID))
			{
				this.MoveItemsToBackpack(PlayerInventory.ContainerID.Neck);
			}
			this.EquipItem(_itemID, false);
			break;
		case FTK_itembase.ObjectType.shield:
		{
			// A shield needs the left hand. Anything in the left hand is unequipped, but the right
			// hand is unequipped only when it holds a two-handed item. So a one-handed sword stays
			// in place, while a two-handed weapon goes to the backpack.
			bool unequipRightHand = false;
			bool unequipLeftHand = false;
			if (!playerInventory.Get(PlayerInventory.ContainerID.LeftHand).IsEmpty())
			{
				unequipLeftHand = true;
			}
			if (!playerInventory.Get(PlayerInventory.ContainerID.RightHand).IsEmpty())
			{
				Dictionary<FTK_itembase.ID, int> countDictionary = playerInventory.Get(PlayerInventory.ContainerID.RightHand).m_CountDictionary;
				FTK_itembase.ID[] rightHandIds = new FTK_itembase.ID[countDictionary.Keys.Count];
				playerInventory.Get(PlayerInventory.ContainerID.RightHand).m_CountDictionary.Keys.CopyTo(rightHandIds, 0);
				// Only the first key of the right hand is checked to decide whether it holds a
				// two-handed item.
				FTK_itembase rightHandItem = FTK_itembase.GetItemBase(rightHandIds[0]);
				if (rightHandItem.m_ObjectSlot == FTK_itembase.ObjectSlot.twoHands)
				{
					unequipRightHand = true;
				}
			}
			if (unequipRightHand)
			{
				this.UnequipItem(playerInventory.Get(PlayerInventory.ContainerID.RightHand).GetOne(), true);
			}
			if (unequipLeftHand)
			{
				this.UnequipItem(playerInventory.Get(PlayerInventory.ContainerID.LeftHand).GetOne(), true);
			}
			this.EquipItem(_itemID, false);
			break;
		}
		case FTK_itembase.ObjectType.weapon:
		{
			// A new weapon always displaces the current right-hand item. The left hand is cleared
			// only when the new weapon is two-handed; for example, a one-handed weapon keeps an
			// equipped shield.
			bool unequipRightHand = false;
			bool unequipLeftHand = false;
			if (!playerInventory.Get(PlayerInventory.ContainerID.RightHand).IsEmpty())
			{
				unequipRightHand = true;
			}
			if (itemBase.m_ObjectSlot == FTK_itembase.ObjectSlot.twoHands && !playerInventory.Get(PlayerInventory.ContainerID.LeftHand).IsEmpty())
			{
				unequipLeftHand = true;
			}
			if (unequipRightHand)
			{
				this.UnequipItem(playerInventory.Get(PlayerInventory.ContainerID.RightHand).GetOne(), true);
			}
			if (unequipLeftHand)
			{
				this.UnequipItem(playerInventory.Get(PlayerInventory.ContainerID.LeftHand).GetOne(), true);
			}
			// Only the weapon case passes _isWeaponSwap on, so only weapons can play the swap
			// sound.
			this.EquipItem(_itemID, _isWeaponSwap);
			break;
		}
		default:
			Debug.LogError("Error ForceEquip");
			break;
		}
	}

	/// <summary>
	/// Counts the backpack only. Equipped or belted copies of the item do not count.
	/// </summary>
	public bool HasInventoryItem(FTK_itembase.ID _item)
	{
		return this.m_PlayerInventory.GetItemCount(PlayerInventory.ContainerID.Backpack, _item) > 0;
	}

	public bool HasInventoryBoatItem()
	{
		List<FTK_itembase.ID> packItems = this.m_CharacterStats.GetPackItems(FTK_itembase.ObjectType.tool, false);
		foreach (FTK_itembase.ID item in packItems)
		{
			if (FTK_itembase.IsBoatItem(item))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Modifiers are looked up by the item enum's name string. Items with no matching entry in the
	/// modifier database change nothing except the HUD refresh, which always runs.
	/// </summary>
	public void AddOrRemoveCharacterModifier(FTK_itembase.ID _item, bool _add)
	{
		if (_add)
		{
			if (FTK_characterModifierDB.GetDB().IsContainID(_item.ToString()))
			{
				this.m_CharacterStats.AddCharacterMod(FTK_characterModifier.GetEnum(_item.ToString()));
			}
		}
		else if (FTK_characterModifierDB.GetDB().IsContainID(_item.ToString()))
		{
			this.m_CharacterStats.RemoveCharacterMod(FTK_characterModifier.GetEnum(_item.ToString()));
		}
		this.m_UIPlayMainHud.UpdateHud();
	}

	/// <summary>
	/// None is ignored before any RPC is sent.
	/// </summary>
	public void AddItemToBackpack(FTK_itembase.ID _item, bool _hud = true)
	{
		if (_item == FTK_itembase.ID.None)
		{
			return;
		}
		this.RPCAllSelf("AddItemToBackpackRPC", new object[]
		{
			_item,
			_hud
		});
	}
}
