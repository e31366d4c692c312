using System;
using System.Collections.Generic;
using UnityEngine;

namespace GridEditor
{
	// a pool of enemies a group is drawn from (an enemy's crew, a mini-encounter's fight, a dungeon's exclusions)
	[Serializable]
	public class FTK_enemyCrew : GEDataBase
	{
		public enum ID
		{
			None = -1,
		}

		public static ID GetEnum(string _id)
		{
			try
			{
				return (ID)Enum.Parse(typeof(ID), _id, true);
			}
			catch (ArgumentException)
			{
				Debug.LogWarning(_id + "- not found in FTK_enemyCrew");
				return ID.None;
			}
		}

		public FTK_enemyCombat.ID[] m_CrewOptions;

		public FTK_enemyCrew()
		{
		}

		// _amount enemies drawn from the options whose level is within [_minLvl, _maxLvl]; from all options when none is
		public List<FTK_enemyCombat.ID> GetCrew(int _amount, int _minLvl, int _maxLvl)
		{
			List<FTK_enemyCombat.ID> options = new List<FTK_enemyCombat.ID>();
			List<FTK_enemyCombat.ID> crew = new List<FTK_enemyCombat.ID>();
			if (m_CrewOptions == null || m_CrewOptions.Length == 0)
			{
				Debug.LogError("No crew options in " + m_ID);
				return crew;
			}

			foreach (FTK_enemyCombat.ID id in m_CrewOptions)
			{
				FTK_enemyCombat combat = FTK_enemyCombatDB.GetDB().GetEntry(id);
				if (combat != null && combat.GetEnemyLevel() >= _minLvl && combat.GetEnemyLevel() <= _maxLvl)
					options.Add(id);
			}
			if (options.Count == 0)
				options.AddRange(m_CrewOptions);

			for (int i = 0; i < _amount; i++)
				crew.Add(options[UnityEngine.Random.Range(0, options.Count)]);
			return crew;
		}
	}
}
