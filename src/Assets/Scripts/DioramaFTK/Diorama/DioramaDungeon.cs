using UnityEngine;

public class DioramaDungeon : DioramaIndoor
{
	public Transform m_Room;
	public Transform m_Stair;
	public Transform m_EndRoom;
	public Transform m_ExitAsset;

	public DungeonDoor m_Door;
	public DungeonDoor m_BossDoor;

	// Trap1, Trap2, Trap3 in that order.
	public DungeonTrap[] m_Traps = new DungeonTrap[0];

	public DungeonEncounterReceiver m_DungeonEncounter;

	public bool m_CanSeeNextRoom;
	public float m_SwapRoomAt = 0.5f;

	[System.NonSerialized]
	public DungeonDoor m_DoorToBash;

	[System.NonSerialized]
	public DungeonTrap m_ActiveTrap;

	[System.NonSerialized]
	public EncounterProps m_EncounterProps;

	public Transform GetDefaultEnemyTarget()
	{
		return GetTargetEnemy(0);
	}

	public void Prepare(MiniHexDungeon.EncounterType _type)
	{
		int index = -1;
		switch (_type)
		{
			case MiniHexDungeon.EncounterType.Trap1: index = 0; break;
			case MiniHexDungeon.EncounterType.Trap2: index = 1; break;
			case MiniHexDungeon.EncounterType.Trap3: index = 2; break;
		}

		if (index < 0 || index >= m_Traps.Length || !m_Traps[index])
		{
			Debug.LogError("DioramaDungeon " + name + " has no trap for " + _type);
			return;
		}

		DungeonTrap trap = m_Traps[index];
		trap.Setup(this, _type);
		trap.Prepare();
	}

	public void TurnOffAllDoorsAndRooms()
	{
		SetOff(m_Room);
		SetOff(m_Stair);
		SetOff(m_EndRoom);
		SetOff(m_ExitAsset);
		if (m_Door)
			m_Door.gameObject.SetActive(false);
		if (m_BossDoor)
			m_BossDoor.gameObject.SetActive(false);
		m_DoorToBash = null;

		foreach (DungeonTrap trap in m_Traps)
		{
			if (trap)
				trap.TrapCleanup();
		}
		m_ActiveTrap = null;

		if (m_DungeonEncounter)
			m_DungeonEncounter.ResetDungeonEncounter();
	}

	public override void ClearCurrentEncounterProps()
	{
		if (m_EncounterProps)
		{
			m_DioramaCleanup.Remove(m_EncounterProps.gameObject);
			Destroy(m_EncounterProps.gameObject);
			m_EncounterProps = null;
		}
	}

	public override void CleanUpDiorama()
	{
		base.CleanUpDiorama();
		m_EncounterProps = null;
	}

	private static void SetOff(Transform _t)
	{
		if (_t)
			_t.gameObject.SetActive(false);
	}
}
