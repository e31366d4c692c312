using System;
using System.Collections.Generic;
using GridEditor;
using UnityEngine;

namespace RoomDef
{
	// a room of a dungeon level as the dungeon definition lists it: the encounter it holds, the levels it may be on,
	// and the room that stands in where it may not
	[Serializable]
	public class Base
	{
		public MiniHexDungeon.EncounterType m_Type = MiniHexDungeon.EncounterType.Enemy;
		// what the room holds (enemy IDs, the chest, the trap, the encounter...); an enemy room without any draws its enemies
		public List<string> m_EncounterObjects = new List<string>();
		public int m_Context = -1;
		// enemy room: the dungeon's boss for its instance, or the next set of its enemy schedule
		public bool m_InstanceBoss;
		public bool m_UseEnemySchedule;
		// first and last dungeon level (from 0) the room may be on, -1 for no bound
		public int m_MinLevel = -1;
		public int m_MaxLevel = -1;
		public Base m_Replacement;

		public virtual bool IsAllowed(GameDefinition _gdef, MiniHexDungeon _dungeon, int _lvl)
		{
			if (m_MinLevel >= 0 && _lvl < m_MinLevel)
				return false;
			if (m_MaxLevel >= 0 && _lvl > m_MaxLevel)
				return false;
			return true;
		}

		// the room put in this one's place: the one set, else a room of enemies drawn for the level
		public virtual Base GetReplacement(GameDefinition _gdef, MiniHexDungeon _dungeon, RoomsSoFar _randomSoFar)
		{
			if (m_Replacement != null)
				return m_Replacement;
			return new Base();
		}

		public virtual MiniHexDungeon.RoomInfo AddRoom(GameDefinition _gdef, MiniHexDungeon _dungeon, RoomsSoFar _randomSoFar, int _diff, int _lvl, FTKRandom _rand)
		{
			MiniHexDungeon.RoomInfo room;
			switch (m_Type)
			{
				case MiniHexDungeon.EncounterType.Enemy:
					room = MakeEnemyRoom(_dungeon, _diff, _rand);
					break;
				case MiniHexDungeon.EncounterType.UnlockedChest:
				case MiniHexDungeon.EncounterType.LockedChest:
					MiniHexDungeon.EncounterType chest = m_Type;
					if (_rand.NextFloat() < _dungeon.GetDungeonDefinition().m_MimicChance)
					{
						chest = m_Type == MiniHexDungeon.EncounterType.LockedChest ? MiniHexDungeon.EncounterType.LockedChestMimic : MiniHexDungeon.EncounterType.UnlockedChestMimic;
					}
					room = new MiniHexDungeon.RoomInfo(chest, m_EncounterObjects, m_Context);
					break;
				default:
					room = new MiniHexDungeon.RoomInfo(m_Type, m_EncounterObjects, m_Context);
					break;
			}
			_randomSoFar.Add(this, room);
			return room;
		}

		MiniHexDungeon.RoomInfo MakeEnemyRoom(MiniHexDungeon _dungeon, int _diff, FTKRandom _rand)
		{
			if (m_EncounterObjects.Count > 0)
				return new MiniHexDungeon.RoomInfo(MiniHexDungeon.EncounterType.Enemy, m_EncounterObjects, m_Context);

			FTK_enemySet.ID set = FTK_enemySet.ID.None;
			DungeonDefinition def = _dungeon.GetDungeonDefinition();
			if (m_InstanceBoss && def.m_InstanceBossEnemyLookup.Count > 0)
			{
				set = def.m_InstanceBossEnemyLookup[Mathf.Clamp(_dungeon.m_InstanceID, 0, def.m_InstanceBossEnemyLookup.Count - 1)];
			}
			else if (m_UseEnemySchedule)
			{
				set = _dungeon.GetNextEnemyFromSchedule();
			}
			if (set != FTK_enemySet.ID.None)
				return new MiniHexDungeon.RoomInfo(set);

			List<FTK_enemyCombat.ID> enemies = GameLogic.Instance.GetRandomDungeonEnemyEncounter(_dungeon, _diff, _rand);
			return new MiniHexDungeon.RoomInfo(MiniHexDungeon.EncounterType.Enemy, enemies, m_Context);
		}
	}
}
