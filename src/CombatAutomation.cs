using System.Collections.Generic;
using GridEditor;
using Newtonsoft.Json;
using UnityEngine;

// Runs combat without input (testing): the player dummies pick their action from a list, and the rules
// can be told to spare a dummy from damage, death or weapon breaks.
public class CombatAutomation : MonoBehaviour
{
	public class DummyInstructions
	{
		public bool m_AllowTakeDamage = true;
		public bool m_AllowSecondaryDie = true;
		public bool m_AllowDie = true;
		public bool m_AllowBreakWeapon = true;

		// Actions taken in turn, None being a normal attack; an empty list always attacks normally.
		public List<FTK_proficiencyTable.ID> m_Actions = new List<FTK_proficiencyTable.ID>();

		[JsonIgnore]
		public int m_ActionIndex;

		public FTK_proficiencyTable.ID GetNextAction()
		{
			if (m_Actions.Count == 0)
				return FTK_proficiencyTable.ID.None;

			FTK_proficiencyTable.ID action = m_Actions[m_ActionIndex % m_Actions.Count];
			m_ActionIndex = (m_ActionIndex + 1) % m_Actions.Count;
			return action;
		}
	}

	public bool m_Auto;

	// Player picks a few targets before deciding, and pauses between min and max seconds.
	public bool m_PlayerIndecisive;
	public float m_PlayerPauseMin = 0.25f;
	public float m_PlayerPauseMax = 1f;

	public DummyInstructions m_PlayerInstructions = new DummyInstructions();
	public DummyInstructions m_EnemyInstructions = new DummyInstructions();

	private static CombatAutomation gInstance;

	public static CombatAutomation Instance
	{
		get
		{
			if (gInstance == null)
				gInstance = FindObjectOfType<CombatAutomation>();
			return gInstance;
		}
	}

	public static bool Auto
	{
		get { return Instance != null && Instance.m_Auto && Instance.enabled; }
	}

	private void Awake()
	{
		gInstance = this;
	}

	public DummyInstructions GetInstructions(CharacterDummy _dummy)
	{
		if (_dummy is EnemyDummy)
			return m_EnemyInstructions;
		return m_PlayerInstructions;
	}

	// Master client sends its instructions so every client applies the same rules.
	public void SyncDummyInstructions()
	{
		GameFlow.Instance.RPCAllButSelf("SyncDummyInstructionsRPC", JsonConvert.SerializeObject(m_PlayerInstructions), JsonConvert.SerializeObject(m_EnemyInstructions));
	}

	public void ReceiveSyncDummyInstructions(string _player, string _enemy)
	{
		if (!string.IsNullOrEmpty(_player))
			m_PlayerInstructions = JsonConvert.DeserializeObject<DummyInstructions>(_player);
		if (!string.IsNullOrEmpty(_enemy))
			m_EnemyInstructions = JsonConvert.DeserializeObject<DummyInstructions>(_enemy);
	}
}
