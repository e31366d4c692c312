using System.Collections.Generic;
using GridEditor;
using UnityEngine;
using Xunit;

// The attack timeline kept by EncounterSession for the master's EncounterSessionMC: after each attack the
// attacker's turn leaves, the list is refilled and time runs to the next turn; lasting effects then tick.
[Collection("Persistence")]
public class EncounterSessionTests
{
	static T Make<T>(string _name) where T : Component
	{
		GameObject go = new GameObject(_name);
		go.SetActive(false);
		T c = go.AddComponent<T>();
		return c;
	}

	static EnemyDummy Enemy(EncounterSession _es, int _index, float _quickness)
	{
		EnemyDummy ed = Make<EnemyDummy>("Enemy " + _index);
		ed.m_DummyFX = new GameObject("fx").AddComponent<CharacterDummyStatusFX>();
		ed.gameObject.SetActive(true);
		FTKPlayerID fid = new FTKPlayerID(_index, -1);
		ed.PreInit(fid, "test" + _index);
		ed.m_EnemyCombat = new FTK_enemyCombat();
		ed.m_EnemyCombat._quickness = _quickness;
		ed.m_IsAlive = true;
		ed.m_CurrentHealth = 10;
		ed.m_DioramaTargetIndex = _index;
		_es.m_Dummies[fid] = ed;
		_es.m_EnemyDummies[fid] = ed;
		return ed;
	}

	[Fact]
	public void TheTimelineAdvancesToTheNextTurnAfterEachAttack()
	{
		PhotonNetwork.offlineMode = true;
		List<GameObject> made = new List<GameObject>();
		VisualParams vp = Make<VisualParams>("VisualParams");
		vp.gameObject.SetActive(true);
		GameFlow gf = Make<GameFlow>("GameFlow");
		gf.gameObject.SetActive(true);
		gf.m_MinCharacterStat = 0.1f;
		EncounterSessionMC mc = Make<EncounterSessionMC>("EncounterSessionMC");
		mc.m_VoteFSM = mc.gameObject.AddComponent<PlayMakerFSM>();
		mc.m_EncounterSessionMCFSM = mc.gameObject.AddComponent<PlayMakerFSM>();
		mc.m_LootCollectionFSM = mc.gameObject.AddComponent<PlayMakerFSM>();
		mc.gameObject.SetActive(true);
		EncounterSession es = Make<EncounterSession>("EncounterSession");
		es.gameObject.SetActive(true);
		made.AddRange(new[] { vp.gameObject, gf.gameObject, mc.gameObject, es.gameObject });

		EnemyDummy fast = Enemy(es, 0, 2f);
		EnemyDummy slow = Enemy(es, 1, 1f);
		made.Add(fast.gameObject);
		made.Add(slow.gameObject);

		// The first order, as EncounterSessionMC.CommenceBattleRPC builds it.
		List<FTKPlayerID> pids = new List<FTKPlayerID> { fast.FID, slow.FID };
		fast.m_TimeToAttack = 0.5f;
		slow.m_TimeToAttack = 1f;
		List<EncounterSessionMC.FightOrderEntry> order = new List<EncounterSessionMC.FightOrderEntry>();
		int id = 0;
		FTKUtil.ExpandFightOrderList(pids, 0.5f, order, ref id);
		order.Sort();
		Assert.Equal(vp.m_CombatTimelineMaxEntry, order.Count);
		Assert.Equal(fast.FID, order[0].m_Pid);

		es.UpdateAttackTimeline(true, order.ToArray(), id, null);

		List<EncounterSessionMC.FightOrderEntry> next = mc.m_FightOrder;
		Assert.Equal(vp.m_CombatTimelineMaxEntry, next.Count);
		Assert.Equal(0f, next[0].m_TTA);
		Assert.True(mc.m_CombatTimeElapsed > 0f);
		for (int i = 1; i < next.Count; i++)
			Assert.True(next[i - 1].m_TTA <= next[i].m_TTA);
		int fastTurns = next.FindAll(e => e.m_Pid == fast.FID).Count;
		int slowTurns = next.FindAll(e => e.m_Pid == slow.FID).Count;
		Assert.True(fastTurns > slowTurns);
		Assert.Equal(1, es.m_CombatRoundCount);
		Assert.True(mc.m_ActiveTimePortraitID > id);

		es.UpdateTime(mc.m_CombatTimeElapsed, next.ToArray(), mc.m_ActiveTimePortraitID, null);
		Assert.Equal(0f, mc.m_CombatTimeElapsed);

		// A fallen enemy leaves the timeline and stops being the target.
		es.m_CurrentEnemy = fast.FID;
		Assert.Same(fast, es.GetCurrentEnemy());
		fast.m_IsAlive = false;
		Assert.Same(slow, es.GetCurrentEnemy());
		Assert.Single(es.GetAliveCombatEnemies());
		es.UpdateAttackTimeline(true, next.ToArray(), mc.m_ActiveTimePortraitID, null);
		Assert.DoesNotContain(mc.m_FightOrder, e => e.m_Pid == fast.FID);
		Assert.Equal(slow.FID, mc.m_FightOrder[0].m_Pid);

		foreach (GameObject go in made)
			Object.DestroyImmediate(go);
		PhotonNetwork.offlineMode = false;
	}
}
