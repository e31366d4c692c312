using System.Collections.Generic;
using GridEditor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The combat pieces that stand on their own: attack schedules, automation instructions, diorama places
// and the health bar.
[Collection("Persistence")]
public class CombatTests
{
	[Fact]
	public void AttackScheduleMapsItsSlotsToTheWeaponProficiencies()
	{
		GameObject go = new GameObject("weapon");
		Weapon weapon = go.AddComponent<Weapon>();
		weapon.m_ProficiencyEffects = new Dictionary<ProficiencyID, HitEffect>
		{
			{ new ProficiencyID(FTK_proficiencyTable.ID.taunt), null },
			{ new ProficiencyID(FTK_proficiencyTable.ID.protect), null },
		};
		AttackSchedule schedule = go.AddComponent<AttackSchedule>();
		schedule.Initialize();

		Assert.Equal(new List<AttackSchedule.AttackType> { AttackSchedule.AttackType.Normal }, schedule.m_Schedule);
		Assert.Equal(FTK_proficiencyTable.ID.None, schedule.GetProficiency(AttackSchedule.AttackType.Normal));
		Assert.Equal(FTK_proficiencyTable.ID.taunt, schedule.GetProficiency(AttackSchedule.AttackType.Proficiency1));
		Assert.Equal(FTK_proficiencyTable.ID.protect, schedule.GetProficiency(AttackSchedule.AttackType.Proficiency2));
		Assert.Equal(FTK_proficiencyTable.ID.None, schedule.GetProficiency(AttackSchedule.AttackType.Proficiency3));
		Object.DestroyImmediate(go);
	}

	[Fact]
	public void AutomationCyclesItsActionsAndSyncsAsText()
	{
		GameObject go = new GameObject("automation");
		CombatAutomation auto = go.AddComponent<CombatAutomation>();
		Assert.False(CombatAutomation.Auto);
		auto.m_Auto = true;
		Assert.True(CombatAutomation.Auto);

		CombatAutomation.DummyInstructions player = new CombatAutomation.DummyInstructions();
		Assert.Equal(FTK_proficiencyTable.ID.None, player.GetNextAction());
		player.m_Actions.Add(FTK_proficiencyTable.ID.taunt);
		player.m_Actions.Add(FTK_proficiencyTable.ID.None);
		Assert.Equal(FTK_proficiencyTable.ID.taunt, player.GetNextAction());
		Assert.Equal(FTK_proficiencyTable.ID.None, player.GetNextAction());
		Assert.Equal(FTK_proficiencyTable.ID.taunt, player.GetNextAction());

		CombatAutomation.DummyInstructions enemy = new CombatAutomation.DummyInstructions { m_AllowDie = false, m_AllowTakeDamage = false };
		auto.ReceiveSyncDummyInstructions(Newtonsoft.Json.JsonConvert.SerializeObject(player), Newtonsoft.Json.JsonConvert.SerializeObject(enemy));
		Assert.Equal(2, auto.m_PlayerInstructions.m_Actions.Count);
		Assert.True(auto.m_PlayerInstructions.m_AllowDie);
		Assert.False(auto.m_EnemyInstructions.m_AllowDie);
		Assert.False(auto.m_EnemyInstructions.m_AllowTakeDamage);
		Assert.True(auto.m_EnemyInstructions.m_AllowBreakWeapon);

		Object.DestroyImmediate(go);
		Assert.False(CombatAutomation.Auto);
	}

	static Transform Child(Transform _parent, string _name)
	{
		Transform t = new GameObject(_name).transform;
		t.SetParent(_parent);
		return t;
	}

	[Fact]
	public void DioramaHandsOutPlacesByPartySize()
	{
		GameObject go = new GameObject("diorama");
		Diorama d = go.AddComponent<Diorama>();
		d.m_PlayerTargets = new[] { Child(go.transform, "p0"), Child(go.transform, "p1"), Child(go.transform, "p2") };
		d.m_EnemyTargets = new[] { Child(go.transform, "e0"), Child(go.transform, "e1"), Child(go.transform, "e2") };

		d.InitForCombat(1, 2);
		d.ResetTargetQueue();
		Assert.True(d.m_PlayerCountChanged);
		int index, id;
		d.PopTarget(out index, out id);
		Assert.Equal(1, index);
		Assert.Same(d.m_PlayerTargets[1], d.GetTarget(id));
		d.EnemyPopTarget(out index, out id);
		Assert.Equal(0, index);
		d.EnemyPopTarget(out index, out id);
		Assert.Equal(1, index);
		Assert.Same(d.m_EnemyTargets[1], d.GetTargetEnemy(id));

		d.InitForCombat(1, 3);
		Assert.False(d.m_PlayerCountChanged);
		d.InitForCombat(3, 3);
		d.ResetTargetQueue();
		Assert.True(d.m_PlayerCountChanged);
		List<int> places = new List<int>();
		for (int i = 0; i < 3; i++)
		{
			d.PopTarget(out index, out id);
			places.Add(index);
		}
		Assert.Equal(new List<int> { 0, 1, 2 }, places);

		Assert.Same(d.m_PlayerTargets[1], d.GetCenterTargetPlayer());
		Assert.Same(d.m_EnemyTargets[0], d.GetCenterTargetEnemy());
		Assert.Equal(d.m_EnemyTargets[0].position, d.GetLookAtPosition());
		Assert.Same(d.m_PlayerTargets[1], d.GetTarget(7));

		GameObject junk = new GameObject("junk");
		d.m_DioramaCleanup.Add(junk);
		d.CleanUpDiorama();
		Assert.Empty(d.m_DioramaCleanup);
		Object.DestroyImmediate(go);
	}

	[Fact]
	public void HealthBarDropsAtOnceAndItsTrailFollows()
	{
		GameObject go = new GameObject("bar");
		uiTransitionBar bar = go.AddComponent<uiTransitionBar>();
		bar.m_MainSlider = new GameObject("main").AddComponent<Slider>();
		bar.m_TransitionSlider = new GameObject("trail").AddComponent<Slider>();
		Text text = new GameObject("text").AddComponent<Text>();

		bar.SetValue(1f, new[] { text }, 10, 10, true);
		Assert.Equal("10 / 10", text.text);
		bar.SetValue(0.5f, new[] { text }, 5, 10, false);
		Assert.Equal(0.5f, bar.m_MainSlider.value);
		Assert.Equal(1f, bar.m_TransitionSlider.value);
		UnityHost.RunFrames(60);
		Assert.Equal(0.5f, bar.m_TransitionSlider.value, 3);
		Assert.Equal("5 / 10", text.text);
		Object.DestroyImmediate(go);
	}
}
