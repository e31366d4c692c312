/*
 * Sets up an enemy combatant for a battle and picks its action each turn. PreInit stores the ID
 * and type key, then InitEnemyDummyForCombat spawns the model, resets per-fight state, places the
 * dummy at a diorama slot, loads stats and readies any attack schedule. On its turn, EngageAttack
 * reads the victim from a PlayMaker global and lets ReconsiderAttack replace the current decision.
 * It then flees, reloads or attacks. SetAttackDecision picks from automation, the weapon's
 * schedule or a weighted random roll. Health, cooldowns and the schedule reach other clients
 * through RPCs and SyncMember.
 */
using System.Collections.Generic;
using GridEditor;
using HutongGames.PlayMaker;
using UnityEngine;

public class EnemyDummy : EnemyInfo
{
	/// <summary>
	/// Set by PreInit and returned by the FID override.
	/// </summary>
	private FTKPlayerID m_EnemyFID;

	public Transform m_Colliders;

	/// <summary>
	/// Key for the enemy prefab, the combat table row and the weapon assignment.
	/// </summary>
	public string m_EnemyType;

	[System.NonSerialized]
	public float m_QuicknessRandomnes;

	[System.NonSerialized]
	public AttackSchedule m_AttackSchedule;

	/// <summary>
	/// Position of the next entry to read from m_AttackScheduleList. It resets to 0 on init and is
	/// sent to other clients after each scheduled pick.
	/// </summary>
	[ExplicitSync]
	public int m_AttackScheduleIndex;

	/// <summary>
	/// Schedule copy that picks are read from. The owner builds it and other clients receive it
	/// through SyncAttackScheduleRPC.
	/// </summary>
	public List<AttackSchedule.AttackType> m_AttackScheduleList;

	public CharacterDummy m_LastAttackedBy;

	/// <summary>
	/// The current decision, replaced by SetAttackDecision and read by ReconsiderAttack and
	/// EngageAttack.
	/// </summary>
	private EnemyAttackDecision m_EnemyAttackDecision = new EnemyAttackDecision();

	/// <summary>
	/// Must run before InitEnemyDummyForCombat, which reads both values.
	/// </summary>
	public void PreInit(FTKPlayerID _fid, string _enemyType)
	{
		m_EnemyFID = _fid;
		m_EnemyType = _enemyType;
	}

	public override FTKPlayerID FID
	{
		get
		{
			return m_EnemyFID;
		}
	}

	public EnemyInfo GetEnemyInfo()
	{
		return this;
	}

	public void InitEnemyDummyForCombat(bool _useLightProbe)
	{
		// Spawns the prefab chosen by m_EnemyType and parents it with a zero local transform, so
		// the model sits on the dummy's origin.
		CharacterEventListener listener = Object.Instantiate<GameObject>(FTKHub.Instance.GetEnemyPrefab(m_EnemyType)).GetComponent<CharacterEventListener>();
		listener.transform.parent = transform;
		listener.transform.localPosition = Vector3.zero;
		listener.transform.localRotation = Quaternion.identity;

		// Clears theft, life and flee state left from any earlier fight.
		m_StolenItems.Clear();
		m_StolenGold = 0;
		m_IsAlive = true;
		m_IsAttacking = false;
		m_AttemptToFlee = false;
		m_SanctumRevived = false;

		m_EventListener = listener;
		m_EventListener.m_UseLightProbe = _useLightProbe;
		m_EventListener.m_UpdateOffscreen = true;
		m_EventListener.RetrieveHolders();
		m_EventListener.m_Dummy = this;
		if (m_EventListener.m_Animator == null)
		{
			m_EventListener.m_Animator = m_EventListener.GetComponent<Animator>();
		}

		InitDummyIconsAndFx();
		m_EngageBattleFSM.FsmVariables.GetFsmObject("compCharacterDummy").Value = this;
		m_EventListener.AssignEnemyWeapon(m_EnemyType);
		m_EventListener.SetDisplayLayer(CharacterEventListener.DisplayLayer.Overlay, -1);
		FTKUtil.SetLightProbe(m_EventListener.gameObject, m_EventListener.m_UseLightProbe);
		FTKUtil.SetUpdateOffscreen(m_EventListener.gameObject, true);
		m_EventListener.PrepareDeathFade();
		SetFoleyMaterial();
		gameObject.layer = LayerMask.NameToLayer("DummyCapsule");

		Diorama diorama = FTKHub.Instance.m_ActiveDiorama;
		// Claims the next enemy slot in the active diorama. The dummy copies that slot's pose, and
		// m_StartRotation keeps the facing.
		diorama.EnemyPopTarget(out m_DioramaTargetIndex, out m_DioramaTargetID);
		Transform target = diorama.GetTargetEnemy(m_DioramaTargetID);
		transform.position = target.position;
		transform.rotation = target.rotation;
		m_StartRotation = transform.rotation;
		m_CurrentVictimID = FTKPlayerID.Null;

		// Loads stats from the combat table row for m_EnemyType. The marker and collider placement
		// below reads offsets and scale from m_EnemyCombat.
		SetEnemyStats(m_EnemyType, TableManager.Instance.Get<FTK_enemyCombatDB>().GetEntryByStringID(m_EnemyType));
		m_DummyFX.transform.localPosition = new Vector3(m_EnemyCombat.m_MarkerOffsetX, m_DummyFX.transform.localPosition.y, m_EnemyCombat.m_MarkerOffsetZ);
		m_Colliders.transform.localPosition = new Vector3(m_EnemyCombat.m_MarkerOffsetX, m_DummyFX.transform.localPosition.y, m_EnemyCombat.m_MarkerOffsetZ);
		m_Colliders.transform.localScale = new Vector3(m_EnemyCombat.m_MarkerScale, 1f, m_EnemyCombat.m_MarkerScale);
		StartCombat();

		m_HudMessageProfQue.Clear();
		m_HudMessageTypeQue.Clear();
		m_HudMessageQue.Clear();
		m_HudMessageDisplaying = false;
		FTKUI.Instance.m_EnemyHud.InitializeEnemyHud(this, m_EnemyFID.TurnIndex);

		m_AttackSlide = target.GetComponent<DummyAttackSlide>();
		RemoveAllProficiencies();
		m_QuicknessRandomnes = 1f;
		m_ActionAnimationPlayed = false;
		m_IsDeathAnimationPlayed = false;
		m_RushInterrupt = Proficiency_RushInterrupt.None;
		m_JustChangedSpeed = false;
		m_JustStunned = false;

		// A weapon with an AttackSchedule sends SetAttackDecision down the schedule path. Only the
		// owner broadcasts the list.
		m_AttackSchedule = m_EventListener.m_Weapon.GetComponent<AttackSchedule>();
		if (m_AttackSchedule)
		{
			m_AttackSchedule.Initialize();
			m_AttackScheduleIndex = 0;
			if (IsOwner)
			{
				SyncAttackSchedule();
			}
		}
		m_CurrentAmmo = 0;
	}

	/// <summary>
	/// Copies m_Schedule into a new list, so later shuffles of m_Schedule stay out of
	/// m_AttackScheduleList until the next sync. The list goes as an array to every other client.
	/// </summary>
	private void SyncAttackSchedule()
	{
		m_AttackScheduleList = new List<AttackSchedule.AttackType>(m_AttackSchedule.m_Schedule);
		AttackSchedule.AttackType[] schedule = FTKUtil.ListToArray<AttackSchedule.AttackType>(m_AttackScheduleList);
		RPCAllButSelf("SyncAttackScheduleRPC", new object[] { schedule });
	}

	[PunRPC]
	public void SyncAttackScheduleRPC(AttackSchedule.AttackType[] sch)
	{
		m_AttackScheduleList = FTKUtil.ArrayToList<AttackSchedule.AttackType>(sch);
	}

	public string GetEnemyWeaponType()
	{
		return m_EnemyCombat.m_WeaponAsset.m_WeaponType.ToString();
	}

	public void GainSpecificHealth(int _gain)
	{
		// Health is clamped to 0..total. For example, 95 of 100 with a gain of 10 ends at 100, and
		// the RPC sends the new value.
		m_CurrentHealth = Mathf.Clamp(m_CurrentHealth + _gain, 0, m_EnemyCombat.GetHealthTotal());
		EncounterSession.Instance.UpdateEnemyHealthRPC(FID, m_CurrentHealth);
		SpawnHudTextRPC("+" + _gain.ToString(), string.Empty, HudTextManager.HudTextID.ProfDamage, FTK_proficiencyTable.ID.None);
	}

	public void TakeSecondaryDamage(string _type, int _dmg, FTK_proficiencyTable.ID _profID, bool _spawnHud, FTKPlayerID _attackerID)
	{
		// When automation disallows damage, the damage becomes 0, but the animation, health RPC
		// and HUD text still run.
		if (CombatAutomation.Auto && !CombatAutomation.Instance.GetInstructions(this).m_AllowTakeDamage)
		{
			_dmg = 0;
		}

		m_CurrentHealth -= _dmg;
		if (m_CurrentHealth <= 0)
		{
			m_CurrentHealth = 0;
			m_IsAlive = false;
		}

		if (!m_IsAlive)
		{
			// Automation can forbid this death. Health is then set to 1 and a damaged reaction
			// plays instead.
			if (CombatAutomation.Auto && !CombatAutomation.Instance.GetInstructions(this).m_AllowSecondaryDie)
			{
				m_CurrentHealth = 1;
				m_IsAlive = true;
				m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Damaged);
			}
			else
			{
				m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.DeathLight);
				GameLogic.Instance.OnEnemyDie(this);
			}
		}
		else
		{
			m_EventListener.CombatTrigger(CharacterEventListener.CombatAnimTrigger.Damaged);
		}

		EncounterSession.Instance.UpdateEnemyHealthRPC(FID, m_CurrentHealth);
		if (_spawnHud)
		{
			SpawnHudTextRPC(_type + " -" + _dmg.ToString(), string.Empty, HudTextManager.HudTextID.RegularDamage, _profID);
		}
		// Only the owner announces the death, passing the attacker's ID along.
		if (!m_IsAlive && IsOwner)
		{
			EncounterSessionMC.Instance.RPC("CombatEnemyDie", new object[] { m_EnemyFID, _attackerID });
		}
		EncounterSession.Instance.AddCombatEventToActiveLogEntry(GameLogID + " takes secondary damage (" + _dmg + ") new health is " + m_CurrentHealth, false);
	}

	public override bool CanDistract()
	{
		return m_EnemyCombat.m_Distract;
	}

	public override bool CanEncourage()
	{
		return m_EnemyCombat.m_Encourage;
	}

	/// <summary>
	/// Quickness, with or without the proficiency modifier, is clamped between the minimum stat and
	/// the overdrive cap.
	/// </summary>
	public override float GetCombatQuickness(bool _withProfMod)
	{
		float maxQuickness = GameFlow.Instance.m_MaxQuicknessOverdrive;
		if (_withProfMod)
		{
			return Mathf.Clamp(FTKUtil.GetQuicknessMod(m_EnemyCombat._quickness, QuicknessMod), GameFlow.Instance.m_MinCharacterStat, maxQuickness);
		}
		return Mathf.Clamp(m_EnemyCombat._quickness, GameFlow.Instance.m_MinCharacterStat, maxQuickness);
	}

	public void ToggleProfCoolDown(bool _toggle)
	{
		// SyncMember pushes the new flag to the other clients.
		m_ProfCoolDown = _toggle;
		SyncMember("m_ProfCoolDown");
	}

	public void ToggleDodgeCoolDown(bool _toggle)
	{
		m_DodgeCoolDown = _toggle;
		SyncMember("m_DodgeCoolDown");
	}

	public void SetToFlee()
	{
		m_AttemptToFlee = true;
	}

	[PunRPC]
	public void AddStolen(FTK_itembase.ID _item, int _gold)
	{
		// An item of None adds gold only.
		if (_item != FTK_itembase.ID.None)
		{
			m_StolenItems.Add(_item);
		}
		m_StolenGold += _gold;
	}

	public override void EngageAttack()
	{
		LogPreAttackStatus();
		PreAttackDummyReset();
		CharacterDummy victim = (CharacterDummy)FsmVariables.GlobalVariables.GetFsmObject("compCombatDummy").Value;

		// The tries budget is shared across every ReconsiderAttack call made here.
		int tries = 5;
		bool reconsidered = false;
		do
		{
			reconsidered = ReconsiderAttack(victim, ref tries);
		}
		while (reconsidered);
		ReconsiderAttack(victim, ref tries);

		// Fleeing is blocked while any player taunts. A weapon with ammo capacity and no ammo
		// loaded reloads; otherwise the enemy attacks.
		if (m_AttemptToFlee && !EncounterSession.Instance.AnyPlayersTaunting())
		{
			m_EnemyAttackDecision.DoFlee(victim.m_CharacterOverworld, this);
		}
		else if (m_EventListener.m_Weapon.m_AmmoCapacity > 0 && m_CurrentAmmo == 0)
		{
			m_EnemyAttackDecision.DoReload(victim.m_CharacterOverworld, this);
		}
		else
		{
			m_EnemyAttackDecision.DoAttack(victim.m_CharacterOverworld, this);
		}
	}

	/// <summary>
	/// Automation instructions take priority, then the weapon's schedule, then a random roll. The
	/// result is stored in m_EnemyAttackDecision as well as returned.
	/// </summary>
	public EnemyAttackDecision SetAttackDecision()
	{
		m_EnemyAttackDecision = new EnemyAttackDecision();
		if (CombatAutomation.Auto)
		{
			FTK_proficiencyTable.ID nextAction = CombatAutomation.Instance.GetInstructions(this).GetNextAction();
			m_EnemyAttackDecision = new EnemyAttackDecision(nextAction);
		}
		else if (m_AttackSchedule != null)
		{
			m_EnemyAttackDecision = GetScheduleAttackDecision();
		}
		else
		{
			m_EnemyAttackDecision = GetRNGAttackDecision();
		}
		return m_EnemyAttackDecision;
	}

	private EnemyAttackDecision GetScheduleAttackDecision()
	{
		FTK_proficiencyTable.ID prof = FTK_proficiencyTable.ID.None;
		AttackSchedule.AttackType attackType = GetNextAttackScheduleItem();
		if (attackType == AttackSchedule.AttackType.Normal)
		{
			// A Normal entry carries no proficiency unless the enemy uses its weapon's first
			// proficiency as its regular attack.
			if (m_EnemyCombat.m_UseFirstProfAsReg)
			{
				prof = m_EventListener.m_Weapon.GetProficiencyIDs()[0];
			}
		}
		else
		{
			prof = m_AttackSchedule.GetProficiency(attackType);
		}
		EncounterSession.Instance.AddCombatEventToActiveLogEntry(GameLogID + " is attempting scheduled attack(" + attackType.ToString() + ")", true);
		// Pushes the index advanced by GetNextAttackScheduleItem.
		SyncMember("m_AttackScheduleIndex");
		return new EnemyAttackDecision(prof);
	}

	private EnemyAttackDecision GetRNGAttackDecision()
	{
		// For example, m_ChanceToProf 0.3 gives a normal weight of 0.7. With a chance above 1,
		// normalChance clamps to 0, and then neither the cooldown nor a taunt can zero profChance.
		float profChance = m_EnemyCombat.m_ChanceToProf;
		float normalChance = Mathf.Clamp(1f - profChance, 0f, 1f);
		FTK_proficiencyTable.ID prof = FTK_proficiencyTable.ID.None;

		// A proficiency used last pick sets the weight of "prof" to 0 for this roll and clears the
		// cooldown.
		if (m_ProfCoolDown && normalChance > 0f)
		{
			profChance = 0f;
			ToggleProfCoolDown(false);
		}
		else if (EncounterSession.Instance.AnyPlayersTaunting() && normalChance > 0f)
		{
			profChance = 0f;
		}

		// Weights go as label/weight pairs. With m_UseFirstProfAsReg, a "norm" result still
		// attacks with the first proficiency.
		string attackKind = (string)FTKUtil.RandomStringWeighted(null, new object[] { "norm", normalChance, "prof", profChance });
		if (attackKind == "norm" && m_EnemyCombat.m_UseFirstProfAsReg)
		{
			attackKind = "prof";
		}

		if (attackKind == "prof")
		{
			List<FTK_proficiencyTable.ID> profs = m_EventListener.m_Weapon.GetProficiencyIDs();
			if (profs.Count > 0)
			{
				if (m_EnemyCombat.m_UseFirstProfAsReg)
				{
					prof = profs[0];
				}
				else
				{
					// Picks an index in 0..Count-1, since the int overload of Random.Range
					// excludes its upper bound.
					prof = profs[Random.Range(0, profs.Count)];
				}
				if (prof != FTK_proficiencyTable.ID.None)
				{
					// Sets the cooldown that zeroes the next roll's proficiency weight.
					ToggleProfCoolDown(true);
				}
			}
		}

		EncounterSession.Instance.AddCombatEventToActiveLogEntry(GameLogID + " is attempting " + attackKind + "(" + prof.ToString() + ")", true);
		return new EnemyAttackDecision(prof);
	}

	private AttackSchedule.AttackType GetNextAttackScheduleItem()
	{
		// Reaching the end wraps to 0 and may reshuffle and resync. For example, with 3 entries
		// and index 3, the index resets, entry 0 is returned and the index becomes 1.
		if (m_AttackScheduleIndex == m_AttackSchedule.m_Schedule.Count)
		{
			m_AttackScheduleIndex = 0;
			if (m_AttackSchedule.m_Shuffle)
			{
				FTKUtil.Shuffle<AttackSchedule.AttackType>(m_AttackSchedule.m_Schedule, null);
				SyncAttackSchedule();
			}
		}
		AttackSchedule.AttackType attackType = m_AttackScheduleList[m_AttackScheduleIndex];
		m_AttackScheduleIndex++;
		return attackType;
	}

	/// <summary>
	/// Returns true only when the decision was replaced. It stops at once when no tries remain or
	/// the decision has no proficiency.
	/// </summary>
	public bool ReconsiderAttack(CharacterDummy _victim, ref int _try)
	{
		if (_try == 0)
		{
			return false;
		}
		if (m_EnemyAttackDecision.m_Prof == FTK_proficiencyTable.ID.None)
		{
			return false;
		}

		FTK_proficiencyTable profEntry = FTK_proficiencyTableDB.Get(m_EnemyAttackDecision.m_Prof);
		// Proficiencies aimed at friendlies are checked against this enemy and its allies.
		if (profEntry.m_TargetFriendly || profEntry.m_Target == CharacterDummy.TargetType.OthersFriendly)
		{
			_victim = this;
		}

		List<CharacterDummy> targets = EncounterSession.Instance.GetAoeTargets(_victim, profEntry.m_Target, null);
		// The primary target is checked first, then the area targets.
		targets.Insert(0, _victim);

		bool reconsider = false;
		string reason = string.Empty;
		foreach (CharacterDummy target in targets)
		{
			// Categories listed in m_LimitEnemyBehaviour are avoided on a target that was recently
			// hit with the same category.
			if (GameLogic.Instance.m_LimitEnemyBehaviour.Contains(profEntry.GetCategory()) && target.m_AttackProfHistory.Contains(profEntry.GetCategory()))
			{
				reason = target.GameLogID + " recently inflicted with " + profEntry.GetCategory() + ", " + GameLogID + " reconsidering " + m_EnemyAttackDecision.m_Prof.ToString();
				reconsider = true;
			}
			// Scare is skipped on a target that can't flee.
			if (profEntry.GetCategory() == ProficiencyBase.Category.Scare && target.m_CharacterOverworld && !target.m_CharacterOverworld.CanFlee())
			{
				reason = target.GameLogID + " can't flee, don't do " + m_EnemyAttackDecision.m_Prof.ToString();
				reconsider = true;
			}
			if (profEntry.m_Target == CharacterDummy.TargetType.OthersFriendly && EncounterSession.Instance.GetAoeTargets(this, profEntry.m_Target, null).Count == 0)
			{
				reason = target.GameLogID + " has no friendlies, don't do " + m_EnemyAttackDecision.m_Prof.ToString();
				reconsider = true;
			}
			// The first target that fails rerolls the decision through SetAttackDecision, spends
			// one try and logs the reason.
			if (reconsider)
			{
				SetAttackDecision();
				_try--;
				EncounterSession.Instance.AddCombatEventToActiveLogEntry(reason, true);
				break;
			}
		}
		return reconsider;
	}

	public override void EngageDirectAttack(FTK_proficiencyTable.ID _prof)
	{
		CharacterDummy attacker = this;
		// The victim is looked up by m_CurrentVictimID. Markers are turned off before the damage
		// calculator starts the attack with multiplier 1 and no cheat.
		CharacterDummy victim = EncounterSession.Instance.m_Dummies[m_CurrentVictimID];
		attacker.SetMarkersOff();
		GameLogic.Instance.m_DamageCalculator.StartEngageAttack(attacker, victim, 1f, 0, _prof, true, SlotControl.AttackCheatType.None);
	}

	public override void UpdateDummyStatusIcons()
	{
		FTKUI.Instance.m_EnemyHud.RefreshStatusIcons(this);
	}

	public override void LateUpdate()
	{
		base.LateUpdate();
	}
}
